/*
 * Holds the Russian and English texts for the dip key commands: a line prompt, a text-point
 * prompt, the conversion prompt and messages, and five format names (ratio, decimal, percent,
 * permille, degree). The constructor stores the LanguageEnum value as the index and adds each
 * list's Russian text first and its English text second. Every getter returns the entry at that
 * index, so one instance gives one language.
 */
namespace SPDS.NET.Language
{
    public class LanguageDipKeyClass{
        /// <summary>
        /// Index taken from the enum's integer value and used by all getters; each list has two
        /// entries, so only 0 or 1 returns a text and other values throw on read.
        /// </summary>
        private int p_li;
        private System.Collections.Generic.List<string> p_selectline = new System.Collections.Generic.List<string>();
        private System.Collections.Generic.List<string> p_picktextpoint = new System.Collections.Generic.List<string>();
        private System.Collections.Generic.List<string> p_pickenttoconvert = new System.Collections.Generic.List<string>();
        private System.Collections.Generic.List<string> p_converterror = new System.Collections.Generic.List<string>();
        private System.Collections.Generic.List<string> p_convertok = new System.Collections.Generic.List<string>();
        private System.Collections.Generic.List<string> p_ratio = new System.Collections.Generic.List<string>();
        private System.Collections.Generic.List<string> p_decimal = new System.Collections.Generic.List<string>();
        private System.Collections.Generic.List<string> p_percent = new System.Collections.Generic.List<string>();
        private System.Collections.Generic.List<string> p_permille = new System.Collections.Generic.List<string>();
        private System.Collections.Generic.List<string> p_degree = new System.Collections.Generic.List<string>();

        /// <summary>
        /// No validation of _li here; an unusable value is noticed only when a getter runs.
        /// </summary>
        public LanguageDipKeyClass(LanguageEnum _li) {
            p_li = (int)_li;
            p_selectline.Add("\nВыберите линию:");
            p_selectline.Add("\nSelect line:");
            p_picktextpoint.Add("\nУкажите положение текста:");
            p_picktextpoint.Add("\nPick текст point:");
            // The Russian texts in this pair and the next two name the entity, while the English
            // ones are generic, so the two slots are not word-for-word matches.
            p_pickenttoconvert.Add("\nВыберите объект \'Обозначение уклона\':");
            p_pickenttoconvert.Add("\nSelect entity:");
            p_converterror.Add("\nНе удалось преобразовать объект \'Обозначение уклона\'");
            p_converterror.Add("\nFailed to convert entity...");
            p_convertok.Add("\nОбъект \'Обозначение уклона\' успешно преобразован.");
            p_convertok.Add("\nEntity successfully converted.");
            // From here the entries are bare names with no newline or colon.
            p_ratio.Add("Отношение");
            p_ratio.Add("Ratio");
            p_decimal.Add("Десятичный");
            p_decimal.Add("Decimal");
            p_percent.Add("Процент");
            p_percent.Add("Percent");
            p_permille.Add("Промилле");
            p_permille.Add("Permille");
            p_degree.Add("Градус");
            p_degree.Add("Degree");
        }
        internal string SelectLine { get { return p_selectline[p_li]; } }
        internal string PickTextPoint { get { return p_picktextpoint[p_li]; } }
        /// <summary>
        /// Reads p_pickenttoconvert even though the property is named differently.
        /// </summary>
        internal string SelectEntToConvert { get { return p_pickenttoconvert[p_li]; } }
        internal string ConvertError { get { return p_converterror[p_li]; } }
        internal string ConvertOK { get { return p_convertok[p_li]; } }
        internal string Ratio { get { return p_ratio[p_li]; } }
        internal string Decimal { get { return p_decimal[p_li]; } }
        internal string Percent { get { return p_percent[p_li]; } }
        internal string Permille { get { return p_permille[p_li]; } }
        internal string Degree { get { return p_degree[p_li]; } }
    }
}
