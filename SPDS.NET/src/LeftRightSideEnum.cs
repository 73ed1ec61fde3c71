/*
 * Values 5 and 6 follow DirectionSideEnum's 3 and 4 under the same description attribute.
 */
namespace SPDS.NET
{
    public enum LeftRightSideEnum
    {
        [SideEnumDescription("lr")]
        LeftToRight = 5,

        [SideEnumDescription("rl")]
        RightToLeft = 6,
    }
}
