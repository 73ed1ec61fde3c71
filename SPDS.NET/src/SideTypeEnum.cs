/*
 * Sides numbered 1 to 4; SidePointTypeEnum builds its corner codes from these digits.
 */
namespace SPDS.NET
{
    public enum SideTypeEnum
    {
        Bottom = 1,

        Top = 2,

        Left = 3,

        Right = 4
    }
}
