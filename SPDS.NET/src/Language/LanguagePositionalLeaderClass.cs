/*
 * Holds the Russian and English prompts, arrow style names and alignment labels for the positional
 * leader commands. The constructor saves the integer value of the LanguageEnum argument and
 * appends two entries to each list in Russian-then-English order. Each internal property looks up
 * its list at that saved index, so one instance answers in a single, fixed language. The arrow and
 * alignment texts match those in LanguageMultiTextLeaderClass entry for entry.
 */
using System.Collections.Generic;

namespace SPDS.NET.Language
{
    public class LanguagePositionalLeaderClass
    {
        /// <summary>
        /// Read by every getter. Only 0 (Russian) and 1 (English) are valid, and any other value
        /// throws ArgumentOutOfRangeException only when a property is first read, not at
        /// construction.
        /// </summary>
        private int p_li;
        private List<string> p_pickpoint1 = new List<string>();
        private List<string> p_pickpoint2 = new List<string>();
        private List<string> p_entertext1 = new List<string>();
        private List<string> p_pickenttoconvert = new List<string>();
        private List<string> p_converterror = new List<string>();
        private List<string> p_convertok = new List<string>();
        private List<string> p_entertextvalue = new List<string>();
        private List<string> p_halfarrow = new List<string>();
        private List<string> p_point = new List<string>();
        private List<string> p_resection = new List<string>();
        private List<string> p_angle = new List<string>();
        private List<string> p_arrow = new List<string>();
        private List<string> p_openarrow = new List<string>();
        private List<string> p_closedarrow = new List<string>();
        private List<string> p_addarrow = new List<string>();
        private List<string> p_alignleft = new List<string>();
        private List<string> p_aligncenter = new List<string>();
        private List<string> p_alignright = new List<string>();

        public LanguagePositionalLeaderClass(LanguageEnum _li)
        {
            p_li = (int)_li;
            // Order matters: the first Add of each pair becomes index 0 (Russian) and the second
            // index 1 (English). Reversing a pair swaps its languages, and a missing Add makes the
            // English getter throw.
            p_pickpoint1.Add("\nУкажите точку вставки:");
            p_pickpoint1.Add("\nPick insertion point:");
            p_pickpoint2.Add("\nУкажите положение текста:");
            p_pickpoint2.Add("\nPick text position:");
            p_pickenttoconvert.Add("\nВыберите объект 'Позиционная выноска':");
            p_pickenttoconvert.Add("\nSelect 'Positional Leader' entity:");
            p_converterror.Add("\nНе удалось преобразовать объект 'Позиционная выноска'");
            p_converterror.Add("\nFailed to convert entity 'Positional Leader'");
            p_convertok.Add("\nОбъект 'Позиционная выноска' успешно преобразован.");
            p_convertok.Add("\nEntity 'Positional Leader' successfully converted.");
            p_entertext1.Add("\nВведите текст выноски:");
            p_entertext1.Add("\nEnter text:");
            // No leading newline here, unlike the EnterText1 prompt just above.
            p_entertextvalue.Add("Введите текст");
            p_entertextvalue.Add("Enter text");
            // Arrow style names are bare labels, and AddArrow below is the only prompt among them.
            p_halfarrow.Add("Полустрелка");
            p_halfarrow.Add("Half arrow");
            p_point.Add("Точка");
            p_point.Add("Point");
            p_resection.Add("Засечка");
            p_resection.Add("Resection");
            p_angle.Add("Угол");
            p_angle.Add("Angle");
            p_arrow.Add("Стрелка");
            p_arrow.Add("Arrow");
            p_openarrow.Add("Открытая стрелка");
            p_openarrow.Add("Open arrow");
            p_closedarrow.Add("Закрытая стрелка");
            p_closedarrow.Add("Closed arrow");
            // Starts with a newline like the other prompts.
            p_addarrow.Add("\nУкажити положение дополнительной стрелки:");
            p_addarrow.Add("\nPick point for additional arrow:");
            p_alignleft.Add("По левому краю");
            p_alignleft.Add("To the left");
            p_aligncenter.Add("По центру");
            p_aligncenter.Add("To the center");
            p_alignright.Add("По правому краю");
            p_alignright.Add("To the right");
        }

        /// <summary>
        /// Each property is a direct list index with no fallback to the other language.
        /// </summary>
        internal string PickPoint1 { get { return p_pickpoint1[p_li]; } }
        internal string PickPoint2 { get { return p_pickpoint2[p_li]; } }
        internal string EnterText1 { get { return p_entertext1[p_li]; } }
        internal string SelectEntToConvert { get { return p_pickenttoconvert[p_li]; } }
        internal string ConvertError { get { return p_converterror[p_li]; } }
        internal string ConvertOK { get { return p_convertok[p_li]; } }
        internal string EnterTextValue { get { return p_entertextvalue[p_li]; } }
        internal string HalfArrow { get { return p_halfarrow[p_li]; } }
        internal string Point { get { return p_point[p_li]; } }
        internal string Resection { get { return p_resection[p_li]; } }
        internal string Angle { get { return p_angle[p_li]; } }
        internal string Arrow { get { return p_arrow[p_li]; } }
        internal string OpenArrow { get { return p_openarrow[p_li]; } }
        internal string ClosedArrow { get { return p_closedarrow[p_li]; } }
        internal string AddArrow { get { return p_addarrow[p_li]; } }
        internal string AlignLeft { get { return p_alignleft[p_li]; } }
        internal string AlignCenter { get { return p_aligncenter[p_li]; } }
        internal string AlignRight { get { return p_alignright[p_li]; } }
    }
}
