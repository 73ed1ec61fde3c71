/*
 * Eight room categories numbered 1 to 8 in order. The descriptions are lowercase codes, with V1 to
 * V4 written "v1" to "v4", and a zero value matches no member.
 */
namespace SPDS.NET
{
    public enum RoomCategoryEnum
    {
        [RoomCategoryEnumDescription("a")]
        A = 1,

        [RoomCategoryEnumDescription("b")]
        B = 2,

        [RoomCategoryEnumDescription("v1")]
        V1 = 3,

        [RoomCategoryEnumDescription("v2")]
        V2 = 4,

        [RoomCategoryEnumDescription("v3")]
        V3 = 5,

        [RoomCategoryEnumDescription("v4")]
        V4 = 6,

        [RoomCategoryEnumDescription("g")]
        G = 7,

        [RoomCategoryEnumDescription("d")]
        D = 8
    }
}
