/*
 * Four room types numbered 1 to 4; the descriptions are the lowercase English names.
 */
namespace SPDS.NET
{
    public enum RoomTypeEnum
    {
        [RoomTypeEnumDescription("living")]
        Living = 1,

        [RoomTypeEnumDescription("domestic")]
        Domestic = 2,

        [RoomTypeEnumDescription("office")]
        Office = 3,

        [RoomTypeEnumDescription("service")]
        Service = 4
    }
}
