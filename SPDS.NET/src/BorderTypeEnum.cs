/*
 * Three border choices. Bottom carries the description "underline", so its name and text differ.
 */
namespace SPDS.NET
{
    public enum BorderTypeEnum
    {
        [BorderTypeEnumDescription("none")]
        None = 0,

        [BorderTypeEnumDescription("underline")]
        Bottom = 1,

        [BorderTypeEnumDescription("frame")]
        Frame = 2,
    }
}
