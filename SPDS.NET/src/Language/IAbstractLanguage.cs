using SPDS.NET.Language;

namespace SPDS.NET.AbstractLanguage
{
    /// <summary>
    /// The part of LanguageClass that the leader grips read through an interface.
    /// </summary>
    internal interface IAbstractLanguage
    {
        LanguagePositionalLeaderClass PosLeader { get; }
    }
}
