/*
 * Right is the default 0 and left is 1, tagged with their own description attribute.
 */
namespace SPDS.NET
{
    public enum OrientationSideEnum
    {
        [OrientationEnumDescription("right")]
        Rigth = 0,

        [OrientationEnumDescription("left")]
        Left = 1
    }
}
