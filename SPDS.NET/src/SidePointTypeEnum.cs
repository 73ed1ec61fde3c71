/*
 * Each corner code is a vertical SideTypeEnum value times ten plus a horizontal one, for example
 * TopRight = 2 × 10 + 4 = 24.
 */
namespace SPDS.NET
{
    public enum SidePointTypeEnum
    {

        BottomLeft = 13,

        BottomRight = 14,

        TopLeft = 23,

        TopRight = 24,
    }
}
