/*
 * Lists five forms an angle value can take (ratio, decimal, percent, permille and degree),
 * numbered 0 to 4, each with a lowercase description.
 */
namespace SPDS.NET
{
    public enum AngleTypeEnum
    {
        [AngleTypeEnumDescription("ratio")]
        Ratio = 0,

        [AngleTypeEnumDescription("decimal")]
        Decimal = 1,

        [AngleTypeEnumDescription("percent")]
        Percent = 2,

        [AngleTypeEnumDescription("permille")]
        Permille = 3,

        [AngleTypeEnumDescription("degree")]
        Degree = 4,
    }
}
