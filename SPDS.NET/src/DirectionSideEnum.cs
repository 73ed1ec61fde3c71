/*
 * Up = 3 and Down = 4 continue AlignmentSideEnum's 0–2 numbering under the same description
 * attribute.
 */
namespace SPDS.NET
{
    public enum DirectionSideEnum
    {
        [SideEnumDescription("up")]
        Up = 3,

        [SideEnumDescription("down")]
        Down = 4,
    }
}
