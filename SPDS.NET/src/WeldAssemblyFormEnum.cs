/*
 * Four forms numbered 1 to 4, one-sided or two-sided, each with or without a bevel; a zero value
 * matches none.
 */
namespace SPDS.NET
{
    public enum WeldAssemblyFormEnum
    {
        [WeldFormEnumDescription("onebevel")]
        OneSideBevel = 1,

        [WeldFormEnumDescription("twobevel")]
        TwoSideBevel = 2,

        [WeldFormEnumDescription("onenobevel")]
        OneSideNoBevel = 3,

        [WeldFormEnumDescription("twonobevel")]
        TwoSideNoBevel = 4,
    }
}
