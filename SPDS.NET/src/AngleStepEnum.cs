/*
 * Lists an arbitrary choice and four fixed angle steps. Each description holds the step as text,
 * such as "15", while the numeric value is only its position, 0 to 4.
 */
namespace SPDS.NET
{
    public enum AngleStepEnum
    {
        [AngleStepEnumDescription("arbitrary")]
        Arbitrary = 0,

        [AngleStepEnumDescription("15")]
        Angle_15 = 1,

        [AngleStepEnumDescription("30")]
        Angle_30 = 2,

        [AngleStepEnumDescription("45")]
        Angle_45 = 3,

        [AngleStepEnumDescription("90")]
        Angle_90 = 4,
    }
}
