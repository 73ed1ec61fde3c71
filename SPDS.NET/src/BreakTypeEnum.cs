/*
 * Three break shapes numbered 0 to 2; each description repeats its member name exactly.
 */
namespace SPDS.NET
{
    public enum BreakTypeEnum
    {
        [BreakTypeEnumDescription("Linear")]
        Linear = 0,

        [BreakTypeEnumDescription("Curvilinear")]
        Curvilinear = 1,

        [BreakTypeEnumDescription("Cylindrical")]
        Cylindrical = 2,
    }
}
