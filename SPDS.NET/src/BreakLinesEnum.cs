/*
 * Picks the first line, the second line, or both; First is the default value 0.
 */
namespace SPDS.NET
{
    public enum BreakLinesEnum
    {
        [BreakLineEnumDescription("first")]
        First = 0,

        [BreakLineEnumDescription("second")]
        Second = 1,

        [BreakLineEnumDescription("both")]
        Both = 2,
    }
}
