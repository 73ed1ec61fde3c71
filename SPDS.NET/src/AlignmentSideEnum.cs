/*
 * Lists right, left and center choices, numbered 0 to 2, each paired with a lowercase description
 * string.
 */
namespace SPDS.NET
{
    public enum AlignmentSideEnum
    {
        [SideEnumDescription("right")]
        Rigth = 0,

        [SideEnumDescription("left")]
        Left = 1,

        [SideEnumDescription("center")]
        Center = 2,
    }
}
