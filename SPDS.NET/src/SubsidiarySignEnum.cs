/*
 * Four subsidiary sign options with None as the default 0; each description is the member name in
 * lowercase.
 */
namespace SPDS.NET
{
    public enum SubsidiarySignEnum
    {
        [SubsidiarySignEnumDescription("none")]
        None = 0,

        [SubsidiarySignEnumDescription("cutenforcement")]
        CutEnforcement = 1,

        [SubsidiarySignEnumDescription("noclosedcontour")]
        NoClosedContour = 2,

        [SubsidiarySignEnumDescription("smoothtransition")]
        SmoothTransition = 3,
    }
}
