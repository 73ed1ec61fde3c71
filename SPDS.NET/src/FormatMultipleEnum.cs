/*
 * Multipliers 1 to 9 whose numeric value equals the multiplier, so (int)By3 is 3. Each description
 * holds the same digit as text, and a zero value matches no member.
 */
namespace SPDS.NET
{
    public enum FormatMultipleEnum
    {
        [FormatMultipleEnumDescription("1")]
        By1 = 1,

        [FormatMultipleEnumDescription("2")]
        By2 = 2,

        [FormatMultipleEnumDescription("3")]
        By3 = 3,

        [FormatMultipleEnumDescription("4")]
        By4 = 4,

        [FormatMultipleEnumDescription("5")]
        By5 = 5,

        [FormatMultipleEnumDescription("6")]
        By6 = 6,

        [FormatMultipleEnumDescription("7")]
        By7 = 7,

        [FormatMultipleEnumDescription("8")]
        By8 = 8,

        [FormatMultipleEnumDescription("9")]
        By9 = 9
    }
}
