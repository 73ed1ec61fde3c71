using SPDS.NET;
using SPDS.NET.Language;
using Xunit;

namespace SPDS.NET.Tests
{
    public class LanguageTests
    {
        // Every table of one LanguageClass answers in the language it was built with.
        [Theory]
        [InlineData(LanguageEnum.RUS, "Отмена", "\nУкажите первую точку:")]
        [InlineData(LanguageEnum.ENG, "Cancel", "\nPick first point:")]
        public void TablesAnswerInTheChosenLanguage(LanguageEnum li, string cancel, string breakPrompt)
        {
            var lang = new LanguageClass(li);
            Assert.Equal(cancel, lang.Common.Cancel);
            Assert.Equal(breakPrompt, lang.Break.PickFirstPoint);
        }

        // An enum description key resolves to the language table's text; an unknown key is shown as is.
        [Fact]
        public void EnumDescriptionInBothLanguages()
        {
            Assert.Equal("Вверх", SideEnumDescriptionAttribute.Describe("up", new LanguageClass(LanguageEnum.RUS)));
            Assert.Equal("Up", SideEnumDescriptionAttribute.Describe("up", new LanguageClass(LanguageEnum.ENG)));
            Assert.Equal("В1", ExplosiveCoefficientEnumDescriptionAttribute.Describe("v1", new LanguageClass(LanguageEnum.ENG)));
            Assert.Equal("nokey", SideEnumDescriptionAttribute.Describe("nokey", new LanguageClass()));
        }
    }
}
