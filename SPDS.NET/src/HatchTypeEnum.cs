/*
 * Two hatch kinds: Intermittent is the default 0 and Continuous is 1.
 */
namespace SPDS.NET
{
    public enum HatchTypeEnum
    {
        [HatchTypeEnumDescription("intermittent")]
        Intermittent = 0,

        [HatchTypeEnumDescription("continuous")]
        Continuous = 1,
    }
}
