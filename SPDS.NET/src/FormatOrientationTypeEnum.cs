/*
 * Format orientation: portrait is the default 0 and landscape is 1.
 */
namespace SPDS.NET
{
    public enum FormatOrientationTypeEnum
    {
        [FormatOrientationEnumDescription("portrait")]
        portrait = 0,

        [FormatOrientationEnumDescription("landscape")]
        landscape = 1,
    }
}
