/*
 * Provides Russian or English titles for a table-template load dialog and four axis kinds, picking
 * each entry by the integer of the language enum passed to the constructor.
 */
using System.Collections.Generic;

namespace SPDS.NET.Language
{
    public  class LanguageFormsClass
    {
        private readonly int p_li;
        private readonly List<string> p_table_load_dlg_title = new List<string> { "Загрузить шаблон таблицы", "Load Table Template" };

        private readonly List<string> p_sepaxis = new List<string> { "Отдельная ось", "Separate axis" };
        private readonly List<string> p_arcaxis = new List<string> { "Дуговая ось", "Arc axis" };
        private readonly List<string> p_axislinegrid = new List<string> { "Массив координационных осей", "Ortogonal Grid Plan" };
        private readonly List<string> p_axisarcgrid = new List<string> { "Массив полярных осей", "Polar Grid Plan" };

        public LanguageFormsClass(LanguageEnum _li)
        {
            // Index 0 selects Russian and 1 English in every list here.
            p_li = (int)_li;
        }


        internal string TableLoadDlgTitle => p_table_load_dlg_title[p_li];

        /// <summary>
        /// Property and field names differ: LineAxis returns the separate-axis text.
        /// </summary>
        internal string LineAxis => p_sepaxis[p_li];
        internal string ArcAxis => p_arcaxis[p_li];
        internal string AxisLineGrid => p_axislinegrid[p_li];
        internal string AxisArcGrid => p_axisarcgrid[p_li];
    }
}
