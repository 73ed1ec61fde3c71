/*
 * Supplies the prompt and option texts for the level plan mark commands in one of two languages.
 * The constructor stores the integer value of the given LanguageEnum and fills the prompt lists.
 * The border option lists are filled by their field initializers, which run before the constructor
 * body. Each read-only property returns the entry at that stored index in its list.
 */
using System.Collections.Generic;

namespace SPDS.NET.Language
{
    public class LanguageLevelPlanMarkClass
    {
        /// <summary>
        /// Index into every list: 0 gives the Russian text and 1 the English text. Any other value
        /// makes each getter throw ArgumentOutOfRangeException.
        /// </summary>
        private int p_li;
        private List<string> p_pickpoint1 = new List<string>();
        private List<string> p_picknode = new List<string>();
        private List<string> p_pickenttoconvert = new List<string>();
        private List<string> p_converterror = new List<string>();
        private List<string> p_convertok = new List<string>();
        private List<string> p_border = new List<string>() { "Оформление", "Border" };
        private List<string> p_frame = new List<string>() { "в рамке", "with border" };
        private List<string> p_bottom = new List<string>() { "подчеркнуто", "underlined" };
        private List<string> p_none = new List<string>() { "только текст", "text only" };

        public LanguageLevelPlanMarkClass(LanguageEnum _li)
        {
            p_li = (int)_li;
            // Each Russian entry must be added before its English pair so the two land at index 0
            // and 1.
            p_pickpoint1.Add("\nУкажите точку вставки:");
            p_pickpoint1.Add("\nPick insertion point:");
            p_picknode.Add("\nУкажите точку растягивания:");
            p_picknode.Add("\nPick node point:");
            p_pickenttoconvert.Add("\nВыберите объект 'Отметка уровня на плане':");
            p_pickenttoconvert.Add("\nSelect 'Level Plan Mark' entity:");
            p_converterror.Add("\nНе удалось преобразовать объект 'Отметка уровня на плане'");
            p_converterror.Add("\nFailed to convert entity 'Level Plan Mark'");
            p_convertok.Add("\nОбъект 'Отметка уровня на плане' успешно преобразован.");
            p_convertok.Add("\nEntity 'Level Plan Mark' successfully converted.");
        }

        internal string PickPoint1 { get { return p_pickpoint1[p_li]; } }
        internal string PickNode { get { return p_picknode[p_li]; } }
        internal string SelectEntToConvert { get { return p_pickenttoconvert[p_li]; } }
        internal string ConvertError { get { return p_converterror[p_li]; } }
        internal string ConvertOK { get { return p_convertok[p_li]; } }
        /// <summary>
        /// The border texts carry no leading newline, unlike the prompts above.
        /// </summary>
        internal string Border { get { return p_border[p_li]; } }
        internal string BorderFrame { get { return p_frame[p_li]; } }
        internal string BorderBottom { get { return p_bottom[p_li]; } }
        internal string BorderNone { get { return p_none[p_li]; } }

    }
}
