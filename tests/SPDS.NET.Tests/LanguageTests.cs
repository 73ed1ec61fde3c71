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

        // A command's dialog caption and prompt come from MainClass.lang: Russian by default, English
        // when the plug-in's language is English (the shared language is restored afterwards).
        [Fact]
        public void CommandTextsInEachLanguage()
        {
            var field = typeof(MainClass).GetField(nameof(MainClass.lang));
            var rus = MainClass.lang;
            var eng = new LanguageClass(LanguageEnum.ENG);
            Assert.NotEqual(rus.Axis.PickPoint1, eng.Axis.PickPoint1);
            foreach (var lang in new[] { rus, eng })
            {
                field.SetValue(null, lang);
                try
                {
                    var output = TestHost.Run("SPDSNET_AxisLine_Create", "@_button_ok", "ESC");
                    Assert.Contains(": " + lang.Forms.LineAxis + "]", output);
                    Assert.Contains(lang.Axis.PickPoint1.Trim(), output);
                }
                finally { field.SetValue(null, rus); }
            }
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
