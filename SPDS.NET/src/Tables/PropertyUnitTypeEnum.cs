/*
 * Unit kinds for property values, from Linear at 0 to LineWeight at 9.
 */
namespace SPDS.NET.Tables
{
    public enum PropertyUnitTypeEnum
    {
        Linear,

        Nimeric,

        Angular,

        Area,

        Volume,

        String,

        Bool,

        Color,

        LineType,

        LineWeight
    }
}
