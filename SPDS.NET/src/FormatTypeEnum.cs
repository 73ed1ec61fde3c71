/*
 * Formats A0 to A5; each value matches its digit, so A3 = 3.
 */
namespace SPDS.NET
{
    public enum FormatTypeEnum
    {
        A0 = 0,

        A1 = 1,

        A2 = 2,

        A3 = 3,

        A4 = 4,

        A5 = 5
    }
}
