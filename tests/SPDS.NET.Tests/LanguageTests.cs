using SPDS.NET;
using SPDS.NET.Language;
using Xunit;

namespace SPDS.NET.Tests
{
    public class LanguageTests
    {
        // A command's dialog caption and prompt come from MainClass.lang: Russian by default, English
        // when the plug-in's language is English (the shared language is restored afterwards).
        [Fact]
        public void CommandTextsInEachLanguage()
        {
            var field = typeof(MainClass).GetField(nameof(MainClass.lang));
            var rus = MainClass.lang;
            var eng = new LanguageClass(LanguageEnum.ENG);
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
    }
}
