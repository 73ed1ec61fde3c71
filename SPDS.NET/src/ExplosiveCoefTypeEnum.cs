/*
 * Maps eight coefficient kinds to values 1 to 8, each tagged with a short lowercase description
 * string.
 */
namespace SPDS.NET
{
    /// <summary>
    /// No member has the value 0, so a default-initialized variable of this type holds an unnamed
    /// value.
    /// </summary>
    public enum ExplosiveCoefTypeEnum
    {
        [ExplosiveCoefficientEnumDescription("a")]
        A = 1,

        [ExplosiveCoefficientEnumDescription("b")]
        B = 2,

        [ExplosiveCoefficientEnumDescription("v1")]
        V1 = 3,

        [ExplosiveCoefficientEnumDescription("v2")]
        V2 = 4,

        [ExplosiveCoefficientEnumDescription("v3")]
        V3 = 5,

        [ExplosiveCoefficientEnumDescription("v4")]
        V4 = 6,

        [ExplosiveCoefficientEnumDescription("g")]
        G = 7,

        [ExplosiveCoefficientEnumDescription("d")]
        D = 8
    }
}
