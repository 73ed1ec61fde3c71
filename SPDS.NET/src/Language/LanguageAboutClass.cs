/*
 * Holds the about-box texts (window title, module full name and description) in Russian and
 * English, and returns the one chosen by the language passed to the constructor.
 */
using System.Collections.Generic;

namespace SPDS.NET.Language
{
    public class LanguageAboutClass
    {
        /// <summary>
        /// Position in every list below: 0 selects the Russian text and 1 the English one, matching
        /// the order of the Add calls in the constructor.
        /// </summary>
        int p_li;
        List<string> p_title = new List<string>();              // Заголовок окна
        List<string> p_appfullname = new List<string>();        // Полное название модуля
        List<string> p_desc = new List<string>();               // Пояснительный текст

        public LanguageAboutClass(LanguageEnum _li)
        {
            p_li = (int)_li;
            p_title.Add("О программе");
            p_title.Add("About");
            p_appfullname.Add("Модуль СПДС");
            p_appfullname.Add("SPDS Extension");
            p_desc.Add("Модуль СПДС Extension для AutoCAD предоставляет расширение приложений AutoCAD для " +
                                  "работы с российским стандартом СПДС – Системой проектной документации " +
                                  "для строительства");
            p_desc.Add("SPDS Extension for AutoCAD is designed to extend AutoCAD and its Alphabetical products " +
                                  "with SPDS - Russian AEC (Architectural, Engineering and Construction) standard");
        }
        /// <summary>
        /// Each getter reads its list at p_li, so a language value other than 0 or 1 throws
        /// ArgumentOutOfRangeException here rather than in the constructor.
        /// </summary>
        internal string Title { get { return p_title[p_li]; } }
        internal string AppFullName { get { return p_appfullname[p_li]; } }
        internal string Description { get { return p_desc[p_li]; } }
    }
}
