/*
 * Seven weld assembly types numbered 0 to 6, named by joint kind and then by the parts joined,
 * with bevel variants at the end. Each description equals its member name, so ToString() and the
 * description agree.
 */
namespace SPDS.NET
{
    public enum WeldAssemblyTypeEnum
    {
        [WeldTypeEnumDescription("LapBoltBolt")]
        LapBoltBolt = 0,

        [WeldTypeEnumDescription("LapBoltPlate")]
        LapBoltPlate = 1,

        [WeldTypeEnumDescription("LapPlatePlate")]
        LapPlatePlate = 2,

        [WeldTypeEnumDescription("ButtPlatePlate")]
        ButtPlatePlate = 3,

        [WeldTypeEnumDescription("TavrPlatePlate")]
        TavrPlatePlate = 4,

        [WeldTypeEnumDescription("AngularPlatePlateNoBevel")]
        AngularPlatePlateNoBevel = 5,

        [WeldTypeEnumDescription("AngularPlatePlateBevel")]
        AngularPlatePlateBevel = 6
    }
}
