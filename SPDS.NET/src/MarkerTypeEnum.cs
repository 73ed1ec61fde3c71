/*
 * Two marker types: Type1 is the default 0 and Type2 is 1.
 */
namespace SPDS.NET
{
    public enum MarkerTypeEnum
    {
        [MarkerTypeEnumDescription("type1")]
        Type1 = 0,

        [MarkerTypeEnumDescription("type2")]
        Type2 = 1,
    }
}
