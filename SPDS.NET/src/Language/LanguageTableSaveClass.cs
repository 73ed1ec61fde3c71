/*
 * Holds Russian and English texts for saving table templates: the save dialog title, the template
 * name label, menu items for sections and tables, the add-section form and two delete
 * confirmations. Each property indexes its two-entry list with the integer from the language enum
 * given to the constructor.
 */
using System.Collections.Generic;

namespace SPDS.NET.Language
{
    internal class LanguageTableSaveClass
    {
        /// <summary>
        /// Not readonly, unlike the lists, but only the constructor assigns it in this class.
        /// </summary>
        private int p_li;

        private readonly List<string> p_exporttabledlg = new List<string> { "Сохранить шаблон таблицы", "Save Table Template" };
        private readonly List<string> p_labeltmplname = new List<string> { "Название шаблона:", "Template Name:" };


        /// <summary>
        /// Fields say category while the matching properties say section; MenuAddSection and
        /// MenuDelSection read these two lists.
        /// </summary>
        private readonly List<string> p_menuaddcategory = new List<string> { "Добавить раздел...", "Add section..." };
        private readonly List<string> p_menudelcategory = new List<string> { "Удалить раздел...", "Delete section..." };
        private readonly List<string> p_menudeltable = new List<string> { "Удалить шаблон таблицы...", "Delete table template..." };

        private readonly List<string> p_newsectionform = new List<string> { "Добавить раздел", "Add section" };
        private readonly List<string> p_sectionname = new List<string> { "Название раздела:", "Section name:" };

        /// <summary>
        /// Neither question carries a placeholder, so they need no formatting.
        /// </summary>
        private readonly List<string> p_delsectionquestion = new List<string> { "Удалить выбранный раздел?", "Delete selected section?" };
        private readonly List<string> p_deltablequestion = new List<string> { "Удалить выбранную таблицу?", "Delete selected table?" };

        public LanguageTableSaveClass(LanguageEnum _li)
        {
            p_li = (int)_li;
        }

        internal string TableSaveDlgTitle => p_exporttabledlg[p_li];
        internal string LabelTmplName => p_labeltmplname[p_li];
        internal string MenuAddSection => p_menuaddcategory[p_li];
        internal string MenuDelSection => p_menudelcategory[p_li];
        internal string MenuDelTable => p_menudeltable[p_li];
        internal string NewSectionForm => p_newsectionform[p_li];
        internal string SectionName => p_sectionname[p_li];

        internal string DelSectionQuestion => p_delsectionquestion[p_li];
        internal string DelTableQuestion => p_deltablequestion[p_li];
    }
}
