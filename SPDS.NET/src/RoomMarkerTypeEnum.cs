/*
 * Five room marker types whose value equals the digit in their name, Type1 = 1 through Type5 = 5,
 * unlike MarkerTypeEnum, which starts at 0.
 */
namespace SPDS.NET
{
    public enum RoomMarkerTypeEnum
    {
        [RoomMarkerTypeEnumDescription("type1")]
        Type1 = 1,

        [RoomMarkerTypeEnumDescription("type2")]
        Type2 = 2,

        [RoomMarkerTypeEnumDescription("type3")]
        Type3 = 3,

        [RoomMarkerTypeEnumDescription("type4")]
        Type4 = 4,

        [RoomMarkerTypeEnumDescription("type5")]
        Type5 = 5,
    }
}
