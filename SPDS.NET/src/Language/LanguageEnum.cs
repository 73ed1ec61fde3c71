/*
 * Two languages: RUS is the default value 0 and ENG is 1.
 */
namespace SPDS.NET.Language
{
    public enum LanguageEnum
    {
        RUS,

        ENG,
    }
}
