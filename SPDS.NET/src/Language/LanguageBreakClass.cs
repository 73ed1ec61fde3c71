/*
 * Keeps the break line's command prompts and palette captions as two-entry lists. It returns the
 * entry chosen by the language index set in the constructor.
 */
using System.Collections.Generic;

namespace SPDS.NET.Language
{
    /// <summary>
    /// Prompts and property captions of the break line; Russian at index 0, English at index 1.
    /// </summary>
    public class LanguageBreakClass
    {
        /// <summary>
        /// Taken once from LanguageEnum. An index other than 0 or 1 fails with
        /// ArgumentOutOfRangeException on the first property read.
        /// </summary>
        private readonly int p_li;
        private readonly List<string> p_breakline = new List<string> { "Линии обрыва", "Break lines" };
        private readonly List<string> p_breaktype = new List<string> { "Тип обрыва", "Break type" };
        /// <summary>
        /// PickFirstPoint, PickSecondPoint and PickWidth are command-line prompts, hence the
        /// leading line break. The other entries are captions.
        /// </summary>
        private readonly List<string> p_pickfirstpoint = new List<string> { "\nУкажите первую точку:", "\nPick first point:" };
        private readonly List<string> p_picksecondpoint = new List<string> { "\nУкажите вторую точку:", "\nPick second point:" };
        private readonly List<string> p_pickwidth = new List<string> { "\nУкажите ширину обрыва:", "\nPick break width:" };
        private readonly List<string> p_style = new List<string> { "Стиль", "Style" };

        public LanguageBreakClass(LanguageEnum _li)
        {
            p_li = (int)_li;
        }

        internal string BreakLine => p_breakline[p_li];
        internal string BreakType => p_breaktype[p_li];
        internal string PickFirstPoint => p_pickfirstpoint[p_li];
        internal string PickSecondPoint => p_picksecondpoint[p_li];
        internal string PickWidth => p_pickwidth[p_li];
        internal string Style => p_style[p_li];
    }
}
