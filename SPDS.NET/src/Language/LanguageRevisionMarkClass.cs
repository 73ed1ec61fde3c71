/*
 * Supplies the Russian or English text for the revision mark feature: command-line prompts,
 * conversion result messages and property labels. The constructor fixes a language index once and
 * fills twelve parallel two-entry lists. Each getter then returns the entry at that index. Russian
 * text sits at index 0 and English at index 1 because of the order of the Add calls, so the enum's
 * integer value selects the language.
 */
using System.Collections.Generic;

namespace SPDS.NET.Language
{
    public class LanguageRevisionMarkClass
    {
        /// <summary>
        /// Index into every list below, set only in the constructor, so an instance speaks one
        /// language for its whole lifetime.
        /// </summary>
        private int p_li;

        /// <summary>
        /// Every list must end up with exactly two entries in the same language order, or a getter
        /// returns the wrong language or throws.
        /// </summary>
        private List<string> p_pickinsertionpoint = new List<string>();
        private List<string> p_pickmarkposition = new List<string>();
        private List<string> p_converterror = new List<string>();
        private List<string> p_convertok = new List<string>();
        private List<string> p_textverticaloffset = new List<string>();
        private List<string> p_texthorizontaloffset = new List<string>();
        private List<string> p_textheight = new List<string>();
        private List<string> p_smalltextheight = new List<string>();
        private List<string> p_stextstyle = new List<string>();
        private List<string> p_textvalue = new List<string>();
        private List<string> p_note = new List<string>();
        private List<string> p_angularstep = new List<string>();

        public LanguageRevisionMarkClass(LanguageEnum _li)
        {
            // The value is not range-checked here; an integer other than 0 or 1 only fails later,
            // when a getter indexes a list and List<T> throws ArgumentOutOfRangeException.
            p_li = (int)_li;

            // The Russian string must be added before the English one in each pair; swapping a
            // pair swaps which language that single getter returns.
            p_pickinsertionpoint.Add("\nУкажите точку вставки:");
            p_pickinsertionpoint.Add("\nPick insertion point:");

            p_pickmarkposition.Add("\nУкажите положение обозначения:");
            p_pickmarkposition.Add("\nPick marker position:");

            // Prompts and result messages start with a newline escape, while the property labels
            // from here on do not.
            p_converterror.Add("\nНе удалось преобразовать объект 'Маркер изменения'");
            p_converterror.Add("\nFailed to convert entity 'Revision Mark'");

            p_convertok.Add("\nОбъект 'Маркер изменения' успешно преобразован.");
            p_convertok.Add("\nEntity 'Revision Mark' successfully converted.");

            // The labels embed the symbol (e1, e2, h, h1) and the unit (mm) in brackets alongside
            // the text.
            p_textverticaloffset.Add("Вертикальное смещение текста (e1, мм)");
            p_textverticaloffset.Add("Text vertical offset (e1, mm)");

            p_texthorizontaloffset.Add("Горизонтальное смещение текста (e2, мм)");
            p_texthorizontaloffset.Add("Text horizontal offset (e2, mm)");

            p_textheight.Add("Высота текста (h, мм)");
            p_textheight.Add("Text height (h, mm)");

            p_smalltextheight.Add("Высота малого текста (h1, мм)");
            p_smalltextheight.Add("Small text height (h, mm)");

            p_stextstyle.Add("Стиль текста");
            p_stextstyle.Add("Text style");

            p_textvalue.Add("Текст");
            p_textvalue.Add("Text value");

            p_note.Add("Примечание");
            p_note.Add("Note");

            p_angularstep.Add("Угловой шаг");
            p_angularstep.Add("Angular step");
        }

        /// <summary>
        /// Each getter indexes its list on every access rather than caching, which is cheap because
        /// the lists never change after construction.
        /// </summary>
        internal string PickInsertionPoint => p_pickinsertionpoint[p_li];
        internal string PickMarkPosition => p_pickmarkposition[p_li];
        internal string ConvertError => p_converterror[p_li];
        internal string ConvertOK => p_convertok[p_li];
        internal string TextVerticalOffset => p_textverticaloffset[p_li];
        internal string TextHorizontalOffset => p_texthorizontaloffset[p_li];
        internal string TextHeight => p_textheight[p_li];
        internal string SmallTextHeight => p_smalltextheight[p_li];
        internal string sTextStyle => p_stextstyle[p_li];
        internal string TextValue => p_textvalue[p_li];
        internal string Note => p_note[p_li];
        internal string AngularStep => p_angularstep[p_li];
    }
}
