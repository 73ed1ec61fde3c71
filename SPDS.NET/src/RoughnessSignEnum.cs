/*
 * No sign by default (0), or a chain or chess sign; each description adds a "sign" suffix.
 */
namespace SPDS.NET
{
    public enum RoughnessSignEnum
    {
        [RoughnessSignEnumDescription("nosign")]
        None = 0,

        [RoughnessSignEnumDescription("chainsign")]
        Chain = 1,

        [RoughnessSignEnumDescription("chesssign")]
        Chess = 2,
    }
}
