/*
 * Holds the bounding form's texts as parallel two-entry lists, one per caption or prompt, and
 * picks one entry of each by a language index fixed when the object is built. Every getter reads
 * its list on each access, so all properties of one instance answer in the same language.
 */
using System.Collections.Generic;

namespace SPDS.NET.Language
{
    /// <summary>
    /// Prompts and property captions of the bounding form (boundary, waterproofing, ground border,
    /// thermal insulation, hatch strip); Russian at index 0, English at index 1.
    /// </summary>
    public class LanguageBoundingFormClass
    {
        /// <summary>
        /// Index into every list below, cast from the LanguageEnum value. The lists hold two
        /// entries, so only 0 and 1 resolve. Any other value throws ArgumentOutOfRangeException
        /// when a property is read, not when the object is built.
        /// </summary>
        private readonly int p_li;
        private readonly List<string> p_elementheight = new List<string> { "Высота элемента", "Element height" };
        private readonly List<string> p_elementrounding = new List<string> { "Радиус скругления элемента", "Element rounding" };
        private readonly List<string> p_elementstep = new List<string> { "Шаг элементов", "Element step" };
        private readonly List<string> p_formtype = new List<string> { "Тип линии", "Form type" };
        private readonly List<string> p_hatchpattern = new List<string> { "Тип штриховки", "Hatch pattern" };
        private readonly List<string> p_hatchspacelength = new List<string> { "Длина промежутка", "Space length" };
        private readonly List<string> p_hatchstripeangle = new List<string> { "Угол наклона штриха", "Stripe angle" };
        private readonly List<string> p_hatchstripeheight = new List<string> { "Высота штриха", "Stripe height" };
        private readonly List<string> p_hatchstripelength = new List<string> { "Длина штриха", "Stripe length" };
        private readonly List<string> p_hatchstripestep = new List<string> { "Шаг штрихов", "Stripe step" };
        private readonly List<string> p_linewidth = new List<string> { "Толщина линии", "Line width" };
        /// <summary>
        /// The prompts start with a line break so each one opens a fresh command line. The palette
        /// captions carry none.
        /// </summary>
        private readonly List<string> p_pickfirstpoint = new List<string> { "\nУкажите первую точку:", "\nPick first point:" };
        private readonly List<string> p_picknextpoint = new List<string> { "\nУкажите следующую точку:", "\nPick next point:" };
        private readonly List<string> p_pickside = new List<string> { "\nУкажите сторону:", "\nPick side:" };
        private readonly List<string> p_selectpline = new List<string> { "\nВыберите полилинию:", "\nSelect polyline:" };
        private readonly List<string> p_side = new List<string> { "Сторона", "Side" };
        private readonly List<string> p_style = new List<string> { "Стиль", "Style" };

        public LanguageBoundingFormClass(LanguageEnum _li)
        {
            // The cast is done once here and no list is copied or filtered: with index 1,
            // ElementStep returns "Element step".
            p_li = (int)_li;
        }

        /// <summary>
        /// Each getter indexes its own list with p_li. A new caption therefore needs both a
        /// two-entry list in the same language order and a getter reading it.
        /// </summary>
        internal string ElementHeight => p_elementheight[p_li];
        internal string ElementRounding => p_elementrounding[p_li];
        internal string ElementStep => p_elementstep[p_li];
        internal string FormType => p_formtype[p_li];
        internal string HatchPattern => p_hatchpattern[p_li];
        internal string HatchSpaceLength => p_hatchspacelength[p_li];
        internal string HatchStripeAngle => p_hatchstripeangle[p_li];
        internal string HatchStripeHeight => p_hatchstripeheight[p_li];
        internal string HatchStripeLength => p_hatchstripelength[p_li];
        internal string HatchStripeStep => p_hatchstripestep[p_li];
        internal string LineWidth => p_linewidth[p_li];
        internal string PickFirstPoint => p_pickfirstpoint[p_li];
        internal string PickNextPoint => p_picknextpoint[p_li];
        internal string PickSide => p_pickside[p_li];
        internal string SelectPline => p_selectpline[p_li];
        internal string Side => p_side[p_li];
        internal string Style => p_style[p_li];
    }
}
