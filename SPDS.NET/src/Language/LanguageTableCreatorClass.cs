/*
 * Provides the user-interface texts for the table constructor dialog, each in Russian and English:
 * dialog and column captions, sort and filter choices, selection labels, template messages,
 * toolbar tooltips, marker and coordinate property names, and the insertion-point prompt. Every
 * text is stored as a two-entry list, with Russian at index 0 and English at index 1, and the
 * constructor records the requested language as that index. Some lists are filled by collection
 * initializers at their declaration and the rest by Add calls in the constructor. Both run before
 * any getter can be called, so every list holds both entries by the time properties are read, and
 * each property returns its list's entry at the stored index.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace SPDS.NET.Language
{
    public class LanguageTableCreatorClass
    {
        /// <summary>
        /// Language index shared by all getters, set once in the constructor from the enum's
        /// numeric value; nothing else in the class changes it.
        /// </summary>
        int p_li;
        /// <summary>
        /// These caption lists get their entries only through the constructor's Add calls, so a new
        /// field here without matching Add calls stays empty and its getter throws.
        /// </summary>
        List<string> p_dialogname = new List<string>();
        List<string> p_objects = new List<string>();
        List<string> p_selectobject = new List<string>();
        List<string> p_selectprop = new List<string>();
        List<string> p_tablename = new List<string>();
        List<string> p_cheader = new List<string>();
        List<string> p_cobject = new List<string>();
        List<string> p_cprop = new List<string>();
        List<string> p_precision = new List<string>();
        List<string> p_cwidth = new List<string>();
        List<string> p_csort = new List<string>();
        /// <summary>
        /// Sort directions are initialized inline. The order, Russian then English, must match the
        /// other lists because they all share the single p_li index.
        /// </summary>
        List<string> p_sortasc = new List<string> { "По возрастанию", "Ascending" };
        List<string> p_sortdesc = new List<string> { "По убыванию", "Descending" };
        List<string> p_contains = new List<string>();
        List<string> p_notcontains = new List<string>();
        List<string> p_all = new List<string>();
        List<string> p_select = new List<string>();
        List<string> p_selected = new List<string>();
        List<string> p_filter = new List<string>();
        List<string> p_pickpoint = new List<string>();
        /// <summary>
        /// The confirmation text for replacing a template and the message for a failed save of the
        /// template list are set inline, like the sort options.
        /// </summary>
        List<string> p_replacetempl = new List<string> { "Заменить существующий шаблон?", "Replace existing template?" };
        List<string> p_savecolerror = new List<string> { "Не удалось сохранить список шаблонов.", "Couldn't save the list of templates" };
        /// <summary>
        /// Tooltip texts for the toolbar actions: header alignment, row auto-numbering, template
        /// load and save, and adding or removing an object.
        /// </summary>
        List<string> p_align_left = new List<string> { "Выровнять текст заголовка таблицы влево", "Align the table header text to the left" };
        List<string> p_align_mid = new List<string> { "Выровнять текст заголовка таблицы по центру", "Align the table title text to the center" };
        List<string> p_align_right = new List<string> { "Выровнять текст заголовка таблицы вправо", "Align the table title text to the right" };
        List<string> p_list_numbers = new List<string> { "Включить/выключить автонумерацию строк таблицы", "Enable/disable auto-numbering of table rows" };
        List<string> p_load_templ = new List<string> { "Загрузить шаблон таблицы", "Load a table template" };
        List<string> p_save_templ = new List<string> { "Сохранить шаблон таблицы", "Save the table template" };
        List<string> p_add_object = new List<string> { "Добавить объект в таблицу", "Add the object to the table" };
        List<string> p_del_object = new List<string> { "Удалить объект из таблицы", "Delete the object from the table" };
        /// <summary>
        /// Four marker groups, numbered 1 to 3 plus 0 for the orientation marker, each with the
        /// same four texts: full name, name prefix, name and name index.
        /// </summary>
        List<string> p_marker1namefull = new List<string>();
        List<string> p_marker1name1 = new List<string>();
        List<string> p_marker1name2 = new List<string>();
        List<string> p_marker1name3 = new List<string>();
        List<string> p_marker2namefull = new List<string>();
        List<string> p_marker2name1 = new List<string>();
        List<string> p_marker2name2 = new List<string>();
        List<string> p_marker2name3 = new List<string>();
        List<string> p_marker3namefull = new List<string>();
        List<string> p_marker3name1 = new List<string>();
        List<string> p_marker3name2 = new List<string>();
        List<string> p_marker3name3 = new List<string>();
        List<string> p_marker0namefull = new List<string>();
        List<string> p_marker0name1 = new List<string>();
        List<string> p_marker0name2 = new List<string>();
        List<string> p_marker0name3 = new List<string>();
        /// <summary>
        /// Labels for the start and end X/Y coordinates and the length, filled in the constructor.
        /// </summary>
        List<string> p_startx = new List<string>();
        List<string> p_starty = new List<string>();
        List<string> p_endx = new List<string>();
        List<string> p_endy = new List<string>();
        List<string> p_len = new List<string>();
        public LanguageTableCreatorClass(LanguageEnum _li)
        {
            // Stored before the Add calls, though the order does not matter here because the
            // getters read p_li only later.
            p_li = (int)_li;
            p_dialogname.Add("Конструктор таблиц");
            p_dialogname.Add("Table Constructor");
            p_objects.Add("Выберите объекты:");
            p_objects.Add("Select Objects:");
            p_selectobject.Add("Объект чертежа:");
            p_selectobject.Add("Drawing Object:");
            p_selectprop.Add("Свойство:");
            p_selectprop.Add("Property:");
            p_tablename.Add("Название таблицы:");
            p_tablename.Add("Table Name:");
            p_cheader.Add("Заголовок");
            p_cheader.Add("Header");
            p_cobject.Add("Объект");
            p_cobject.Add("Object");
            p_cprop.Add("Свойство");
            p_cprop.Add("Property");
            p_precision.Add("Точность");
            p_precision.Add("Precision");
            p_cwidth.Add("Ширина, мм");
            p_cwidth.Add("Width, mm");
            p_csort.Add("Сортировка");
            p_csort.Add("Order by");
            p_contains.Add("Содержит");
            p_contains.Add("Contains");
            p_notcontains.Add("Не содержит");
            p_notcontains.Add("Not contains");
            p_all.Add("Все");
            p_all.Add("All");
            p_select.Add("Выбрать:");
            p_select.Add("Select:");
            // Ends in a space, unlike the other labels, so text concatenated after it stays
            // separated from the colon.
            p_selected.Add("Выбрано: ");
            p_selected.Add("Selected: ");
            p_filter.Add("Фильтр:");
            p_filter.Add("Filter:");
            // The only command-line prompt in this class; the leading newline puts it on a fresh
            // line after earlier output.
            p_pickpoint.Add("\nУкажите точку вставки таблицы:");
            p_pickpoint.Add("\nPick insertion point:");
            // Marker texts are added group by group in the order 1, 2, 3, then 0 (orientation);
            // within each group Russian comes before English, as everywhere else.
            p_marker1namefull.Add("Полное имя маркера 1");
            p_marker1namefull.Add("Marker 1 full name");
            p_marker1name1.Add("Префикс имени маркера 1");
            p_marker1name1.Add("Marker 1 name prefix");
            p_marker1name2.Add("Имя оси маркера 1");
            p_marker1name2.Add("Marker 1 name");
            p_marker1name3.Add("Индекс имени маркера 1");
            p_marker1name3.Add("Marker 1 name index");
            p_marker2namefull.Add("Полное имя маркера 2");
            p_marker2namefull.Add("Marker 2 full name");
            p_marker2name1.Add("Префикс имени маркера 2");
            p_marker2name1.Add("Marker 2 name prefix");
            p_marker2name2.Add("Имя оси маркера 2");
            p_marker2name2.Add("Marker 2 name");
            p_marker2name3.Add("Индекс имени маркера 2");
            p_marker2name3.Add("Marker 2 name index");
            p_marker3namefull.Add("Полное имя маркера 3");
            p_marker3namefull.Add("Marker 3 full name");
            p_marker3name1.Add("Префикс имени маркера 3");
            p_marker3name1.Add("Marker 3 name prefix");
            p_marker3name2.Add("Имя оси маркера 3");
            p_marker3name2.Add("Marker 3 name");
            p_marker3name3.Add("Индекс имени маркера 3");
            p_marker3name3.Add("Marker 3 name index");
            p_marker0namefull.Add("Полное имя маркера ориентации");
            p_marker0namefull.Add("Orientation marker full name");
            p_marker0name1.Add("Префикс имени маркера ориентации");
            p_marker0name1.Add("Orientation marker name prefix");
            p_marker0name2.Add("Имя оси маркера ориентации");
            p_marker0name2.Add("Orientation marker name");
            p_marker0name3.Add("Индекс имени маркера ориентации");
            p_marker0name3.Add("Orientation marker name index");
            // The coordinate and length labels carry no unit, unlike the width caption.
            p_startx.Add("Начальная координата X");
            p_startx.Add("Starting X");
            p_starty.Add("Начальная координата Y");
            p_starty.Add("Starting Y");
            p_endx.Add("Конечная координата X");
            p_endx.Add("Ending X");
            p_endy.Add("Конечная координата Y");
            p_endy.Add("Ending Y");
            p_len.Add("Длина");
            p_len.Add("Length");
        }
        /// <summary>
        /// Each getter returns its list's entry at p_li; with a language value other than 0 or 1,
        /// every getter throws ArgumentOutOfRangeException because the constructor does not check
        /// the value.
        /// </summary>
        internal string DialogName { get { return p_dialogname[p_li]; } }
        internal string Objects { get { return p_objects[p_li]; } }
        internal string SelectObject { get { return p_selectobject[p_li]; } }
        internal string SelectProp { get { return p_selectprop[p_li]; } }
        internal string TableName { get { return p_tablename[p_li]; } }
        internal string CHeader { get { return p_cheader[p_li]; } }
        internal string CObject { get { return p_cobject[p_li]; } }
        internal string CProp { get { return p_cprop[p_li]; } }
        internal string Precision { get { return p_precision[p_li]; } }
        internal string CWidth { get { return p_cwidth[p_li]; } }
        internal string CSort { get { return p_csort[p_li]; } }
        /// <summary>
        /// SortAsc and SortDesc read the inline-initialized lists but otherwise behave like the
        /// other getters.
        /// </summary>
        internal string SortAsc { get { return p_sortasc[p_li]; } }
        internal string SortDesc { get { return p_sortdesc[p_li]; } }
        internal string Contains { get { return p_contains[p_li]; } }
        internal string NotContains { get { return p_notcontains[p_li]; } }
        internal string All { get { return p_all[p_li]; } }
        internal string Select { get { return p_select[p_li]; } }
        internal string Selected { get { return p_selected[p_li]; } }
        internal string Filter { get { return p_filter[p_li]; } }
        internal string PickPoint { get { return p_pickpoint[p_li]; } }
        /// <summary>
        /// These property names differ from their fields (ReplaceTemplate reads p_replacetempl,
        /// SaveColError reads p_savecolerror), so search by field name when changing a text.
        /// </summary>
        internal string ReplaceTemplate { get { return p_replacetempl[p_li]; } }
        internal string SaveColError { get { return p_savecolerror[p_li]; } }
        /// <summary>
        /// The tooltip getters map one to one onto the inline tooltip lists declared above, in the
        /// same order.
        /// </summary>
        internal string TooltipAlignLeft { get { return p_align_left[p_li]; } }
        internal string TooltipAlignMid { get { return p_align_mid[p_li]; } }
        internal string TooltipAlignRight { get { return p_align_right[p_li]; } }
        internal string TooltipListNumbers { get { return p_list_numbers[p_li]; } }
        internal string TooltipLoadTemplate { get { return p_load_templ[p_li]; } }
        internal string TooltipSaveTemplate { get { return p_save_templ[p_li]; } }
        internal string TooltipAddObject { get { return p_add_object[p_li]; } }
        internal string TooltipDelObject { get { return p_del_object[p_li]; } }
        /// <summary>
        /// The marker getters follow the same number-then-part pattern as their fields, and the
        /// Marker0 properties return the orientation marker texts.
        /// </summary>
        internal string Marker1NameFull { get { return p_marker1namefull[p_li]; } }
        internal string Marker1Name1 { get { return p_marker1name1[p_li]; } }
        internal string Marker1Name2 { get { return p_marker1name2[p_li]; } }
        internal string Marker1Name3 { get { return p_marker1name3[p_li]; } }
        internal string Marker2NameFull { get { return p_marker2namefull[p_li]; } }
        internal string Marker2Name1 { get { return p_marker2name1[p_li]; } }
        internal string Marker2Name2 { get { return p_marker2name2[p_li]; } }
        internal string Marker2Name3 { get { return p_marker2name3[p_li]; } }
        internal string Marker3NameFull { get { return p_marker3namefull[p_li]; } }
        internal string Marker3Name1 { get { return p_marker3name1[p_li]; } }
        internal string Marker3Name2 { get { return p_marker3name2[p_li]; } }
        internal string Marker3Name3 { get { return p_marker3name3[p_li]; } }
        internal string Marker0NameFull { get { return p_marker0namefull[p_li]; } }
        internal string Marker0Name1 { get { return p_marker0name1[p_li]; } }
        internal string Marker0Name2 { get { return p_marker0name2[p_li]; } }
        internal string Marker0Name3 { get { return p_marker0name3[p_li]; } }
        /// <summary>
        /// StartX through EndY return the coordinate labels in the order start X, start Y, end X,
        /// end Y, matching their fields, and Len returns the length label.
        /// </summary>
        internal string StartX { get { return p_startx[p_li]; } }
        internal string StartY { get { return p_starty[p_li]; } }
        internal string EndX { get { return p_endx[p_li]; } }
        internal string EndY { get { return p_endy[p_li]; } }
        internal string Len { get { return p_len[p_li]; } }
    }
}
