/*
 * Supplies the Russian and English prompts, shape names, size label and arrow style names used by
 * the positional marker commands. The constructor records the LanguageEnum value as an int index
 * and adds a Russian then an English entry to every list. Each internal property returns its
 * list's entry at that index, so every text from one instance is in the same language. Circle2,
 * Square2 and Rhomb2 hold a second copy of the shape names beside Circle, Square and Rhomb.
 */
using System.Collections.Generic;

namespace SPDS.NET.Language
{
    public class LanguagePositionalMarkClass
    {
        /// <summary>
        /// Selects the language for every getter: 0 is Russian and 1 is English. Any other value
        /// throws ArgumentOutOfRangeException when a property is read.
        /// </summary>
        private int p_li;
        private List<string> p_pickinsertionpoint = new List<string>();
        private List<string> p_addarrow = new List<string>();
        private List<string> p_converterror = new List<string>();
        private List<string> p_convertok = new List<string>();
        private List<string> p_selectshape = new List<string>();
        private List<string> p_textvalue = new List<string>();
        private List<string> p_circle = new List<string>();
        private List<string> p_circle2 = new List<string>();
        private List<string> p_square = new List<string>();
        private List<string> p_square2 = new List<string>();
        private List<string> p_rhomb = new List<string>();
        private List<string> p_rhomb2 = new List<string>();
        private List<string> p_shape = new List<string>();
        private List<string> p_size = new List<string>();
        private List<string> p_halfarrow = new List<string>();
        private List<string> p_point = new List<string>();
        private List<string> p_resection = new List<string>();
        private List<string> p_angle = new List<string>();
        private List<string> p_arrow = new List<string>();
        private List<string> p_openarrow = new List<string>();
        private List<string> p_closedarrow = new List<string>();

        public LanguagePositionalMarkClass(LanguageEnum _li)
        {
            p_li = (int)_li;
            // Each pair must keep Russian first so that index 0 and 1 map to the two languages in
            // every list.
            p_pickinsertionpoint.Add("\nУкажите точку вставки:");
            p_pickinsertionpoint.Add("\nPick insertion point:");
            p_addarrow.Add("\nУкажити положение дополнительной стрелки:");
            p_addarrow.Add("\nPick point for additional arrow:");
            p_converterror.Add("\nНе удалось преобразовать объект 'Позиционный маркер'");
            p_converterror.Add("\nFailed to convert entity 'Positional Marker'");
            p_convertok.Add("\nОбъект 'Позиционный маркер' успешно преобразован.");
            p_convertok.Add("\nEntity 'Positional Marker' successfully converted.");
            // Both entries start with a newline, but only the English one ends with a colon.
            p_selectshape.Add("\nВыберите форму маркера");
            p_selectshape.Add("\nSelect marker shape:");
            // TextValue, the shape names, Shape and Size carry no leading newline, unlike the
            // prompts.
            p_textvalue.Add("Текст");
            p_textvalue.Add("Text");
            p_circle.Add("Круг");
            p_circle.Add("Circle");
            p_square.Add("Квадрат");
            p_square.Add("Square");
            p_rhomb.Add("Ромб");
            p_rhomb.Add("Rhomb");
            // These ...2 lists repeat the Circle, Square and Rhomb texts. The Russian square entry
            // differs only in letter case ('кВадрат'), so a case-sensitive comparison treats
            // Square and Square2 as different texts in Russian but equal in English.
            p_circle2.Add("Круг");
            p_circle2.Add("Circle");
            p_square2.Add("кВадрат");
            p_square2.Add("Square");
            p_rhomb2.Add("Ромб");
            p_rhomb2.Add("Rhomb");
            p_shape.Add("Форма");
            p_shape.Add("Shape");
            p_size.Add("Размер");
            p_size.Add("Size");
            // The arrow style names are identical to those built in the leader text classes.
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
        }
        /// <summary>
        /// Getters read the lists at the stored index on every call. The lists are private and
        /// filled only in the constructor, so the texts never change for an instance.
        /// </summary>
        internal string PickInsertionPoint { get { return p_pickinsertionpoint[p_li]; } }
        internal string AddArrow { get { return p_addarrow[p_li]; } }
        internal string ConvertError { get { return p_converterror[p_li]; } }
        internal string ConvertOK { get { return p_convertok[p_li]; } }
        internal string SelectShape { get { return p_selectshape[p_li]; } }
        internal string TextValue { get { return p_textvalue[p_li]; } }
        internal string Circle { get { return p_circle[p_li]; } }
        internal string Circle2 { get { return p_circle2[p_li]; } }
        internal string Square { get { return p_square[p_li]; } }
        internal string Square2 { get { return p_square2[p_li]; } }
        internal string Rhomb { get { return p_rhomb[p_li]; } }
        internal string Rhomb2 { get { return p_rhomb2[p_li]; } }
        internal string Shape { get { return p_shape[p_li]; } }
        internal string Size { get { return p_size[p_li]; } }
        internal string HalfArrow { get { return p_halfarrow[p_li]; } }
        internal string Point { get { return p_point[p_li]; } }
        internal string Resection { get { return p_resection[p_li]; } }
        internal string Angle { get { return p_angle[p_li]; } }
        internal string Arrow { get { return p_arrow[p_li]; } }
        internal string OpenArrow { get { return p_openarrow[p_li]; } }
        internal string ClosedArrow { get { return p_closedarrow[p_li]; } }
    }
}
