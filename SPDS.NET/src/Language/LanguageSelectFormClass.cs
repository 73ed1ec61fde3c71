/*
 * Supplies captions for a quick-select form for SPDS objects: scope choices, filter field labels,
 * comparison operators and the include, exclude and append modes. Each field holding text is a
 * two-entry list, Russian first, and every property reads its list at the index derived from the
 * language enum in the constructor, so an instance answers in one language throughout.
 */
using System.Collections.Generic;

namespace SPDS.NET.Language
{
    public class LanguageSelectFormClass
    {
        /// <summary>
        /// Fixed after construction; any value other than 0 or 1 makes every getter throw.
        /// </summary>
        private readonly int p_li;
        private readonly List<string> p_quickselect = new List<string> { "Быстрый выбор СПДС объектов", "Quick Select SPDS objects" };
        private readonly List<string> p_entiredrawing = new List<string> { "Ко всему чертежу", "Entire drawing" };
        private readonly List<string> p_currentsel = new List<string> { "К текущему набору", "Current selection" };
        private readonly List<string> p_applyto = new List<string> { "Применить:", "Apply to:" };
        private readonly List<string> p_objecttype = new List<string> { "Тип объектов:", "Object type:" };
        private readonly List<string> p_properties = new List<string> { "Свойства:", "Properties:" };
        private readonly List<string> p_operator = new List<string> { "Оператор:", "Operator:" };
        private readonly List<string> p_value = new List<string> { "Значение:", "Value:" };
        private readonly List<string> p_howtoapply = new List<string> { "Отобранные объекты", "How to apply" };
        /// <summary>
        /// The three mode captions are plain labels without placeholders, returned as is.
        /// </summary>
        private readonly List<string> p_include = new List<string> { "Включить в новый набор", "Include in new selection set" };
        private readonly List<string> p_exclude = new List<string> { "Исключить из нового набора", "Exclude from new selection set" };
        private readonly List<string> p_append = new List<string> { "Добавить в текущий набор", "Append to current selection set" };
        /// <summary>
        /// Operator captions begin with the symbol itself, so only the words after it change
        /// between languages.
        /// </summary>
        private readonly List<string> p_equal = new List<string> { "= Равно", "= Equals" };
        private readonly List<string> p_nonequal = new List<string> { "<> Не равно", "<> Non equal" };
        private readonly List<string> p_greater = new List<string> { "> Больше", "> Greater than" };
        private readonly List<string> p_less = new List<string> { "< Меньше", "< Less than" };
        private readonly List<string> p_selall = new List<string> { "Выбрать все", "Select All" };

        /// <summary>
        /// Performs only the enum-to-int conversion, with no validation.
        /// </summary>
        public LanguageSelectFormClass(LanguageEnum _li)
        {
            p_li = (int)_li;

        }

        internal string QuickSelect => p_quickselect[p_li];
        internal string EntireDrawing => p_entiredrawing[p_li];
        internal string CurrentSel => p_currentsel[p_li];
        internal string ApplyTo => p_applyto[p_li];
        internal string ObjectType => p_objecttype[p_li];
        internal string Properties => p_properties[p_li];
        internal string Operator => p_operator[p_li];
        internal string Value => p_value[p_li];
        internal string HowToApply => p_howtoapply[p_li];
        internal string Include => p_include[p_li];
        internal string Exclude => p_exclude[p_li];
        internal string Append => p_append[p_li];
        /// <summary>
        /// Returns the whole caption including the symbol, e.g. "= Equals" at index 1; nothing here
        /// strips the prefix for callers that need only the operator.
        /// </summary>
        internal string Equal => p_equal[p_li];
        internal string NonEqual => p_nonequal[p_li];
        internal string GreaterThan => p_greater[p_li];
        internal string LessThan => p_less[p_li];
        internal string SelectAll => p_selall[p_li];
    }
}
