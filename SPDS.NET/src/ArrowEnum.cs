/*
 * Lists arrow styles numbered 0 to 7, with None at 0, so an unset value is None. Every description
 * repeats its member name, except that None is lowercase.
 */
namespace SPDS.NET
{
    public enum ArrowEnum
    {
        [ArrowEnumDescription("none")]
        None = 0,

        [ArrowEnumDescription("HalfArrow")]
        HalfArrow = 1,

        [ArrowEnumDescription("Point")]
        Point = 2,

        [ArrowEnumDescription("Resection")]
        Resection = 3,

        [ArrowEnumDescription("Angle")]
        Angle = 4,

        [ArrowEnumDescription("Arrow")]
        Arrow = 5,

        [ArrowEnumDescription("OpenArrow")]
        OpenArrow = 6,

        [ArrowEnumDescription("CloseArrow")]
        CloseArrow = 7,
    }
}
