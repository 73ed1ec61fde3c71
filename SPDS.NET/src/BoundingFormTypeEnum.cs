/*
 * Lists five bounding form kinds numbered 0 to 4, each tagged with a two-letter description code
 * such as "wp" for WaterProofing.
 */
namespace SPDS.NET
{
    public enum BoundingFormTypeEnum
    {
        [BoundingFormEnumDescription("bf")]
        BoundingForm = 0,

        [BoundingFormEnumDescription("wp")]
        WaterProofing = 1,

        [BoundingFormEnumDescription("gb")]
        GroundBorder = 2,

        [BoundingFormEnumDescription("ti")]
        ThermoInsulation = 3,

        [BoundingFormEnumDescription("hs")]
        HatchStrip = 4
    }
}
