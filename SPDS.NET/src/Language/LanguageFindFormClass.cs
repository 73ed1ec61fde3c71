/*
 * Supplies the captions, prompts, tooltips and message templates of a find-and-replace form for
 * SPDS objects, each in Russian and English. Every text field is a two-entry list with Russian at
 * index 0 and English at index 1. Every property reads its list at the integer taken from the
 * language enum in the constructor, so one instance answers in a single language for its whole
 * life.
 */
using System.Collections.Generic;

namespace SPDS.NET.Language
{
    public class LanguageFindFormClass
    {
        /// <summary>
        /// The list index shared by all properties; a value outside 0–1 makes any getter throw
        /// ArgumentOutOfRangeException instead of falling back to a default language.
        /// </summary>
        private readonly int p_li;
        private readonly List<string> p_findandreplace = new List<string> { "Поиск и замена текста в СПДС объектах", "Find and Replace text in SPDS objects" };
        /// <summary>
        /// The leading newline belongs to the returned text in both languages, so the caller does
        /// not add one.
        /// </summary>
        private readonly List<string> p_pickobj = new List<string> { "\nВыберите СПДС объекты", "\nSelect SPDS objects" };
        private readonly List<string> p_entiredrawing = new List<string> { "Весь чертеж", "Entire drawing" };
        private readonly List<string> p_currentspace = new List<string> { "Текущее простр-во/лист", "Current space/layout" };
        private readonly List<string> p_selectedobj = new List<string> { "Выбранные объекты", "Selected objects" };
        private readonly List<string> p_findwhat = new List<string> { "Найти:", "Find what:" };
        private readonly List<string> p_replacewith = new List<string> { "Заменить на:", "Replace with:" };
        private readonly List<string> p_findwhere = new List<string> { "Область поиска:", "Find where:" };
        private readonly List<string> p_listresults = new List<string> { "Результаты", "List results" };
        private readonly List<string> p_matchcase = new List<string> { "Учитывать регистр", "Match Сase" };
        private readonly List<string> p_wholewords = new List<string> { "Слово целиком", "Find Whole Words Only" };
        private readonly List<string> p_location = new List<string> { "Расположение", "Location" };
        private readonly List<string> p_objecttype = new List<string> { "Тип объекта", "Object type" };
        private readonly List<string> p_property = new List<string> { "Свойство", "Property" };
        private readonly List<string> p_text = new List<string> { "Текст", "Text" };
        private readonly List<string> p_replace = new List<string> { "Заменить", "Replace" };
        private readonly List<string> p_replaceall = new List<string> { "Заменить все", "Replace All" };
        private readonly List<string> p_find = new List<string> { "Найти", "Find" };
        private readonly List<string> p_findnext = new List<string> { "Найти далее", "Find Next" };
        /// <summary>
        /// Composite-format template with two slots: {0} takes the number of objects found and {1}
        /// the number of changed matches, e.g. string.Format with 3 and 5 gives "3 objects found",
        /// a blank line, then "5 matches changed".
        /// </summary>
        private readonly List<string> p_replacemsg = new List<string> { "Найдено объектов: {0}\n\nИзменено совпадений: {1}", "{0} objects found\n\n{1} matches changed"};
        /// <summary>
        /// Takes one format argument, the found-object count; the doubled newline puts a blank line
        /// between the two sentences.
        /// </summary>
        private readonly List<string> p_findmsg = new List<string> { "Система закончила поиск.\n\nНайдено объектов: {0}", "The system has finished searching.\n\n{0} objects found" };
        /// <summary>
        /// Tooltip texts carry embedded newlines, so each comes back as two lines in either
        /// language.
        /// </summary>
        private readonly List<string> p_tooltipSelect = new List<string> { "Временный выход из диалогового окна для выбора объектов СПДС на чертеже.\nНажмите клавишу ENTER для возвращения в диалоговое окно.", "Temporarily exits the dialog box for selecting SPDS objects in the drawing.\nPress ENTER to return to the dialog box."};
        private readonly List<string> p_tooltipShow = new List<string> { "Показать на чертеже выбранный в списке объект СПДС.\nТакже можно посмотреть объект СПДС, дважды щелкнув в списке на выделенном объекте.", "Show SPDS object selected in the list in the drawing.\nYou can also view the SPDS object by double-clicking on the selected object in the list."};
        private readonly List<string> p_tooltipCreateSel = new List<string> { "Создать набор из объектов СПДС, содержащих текст, выделенный в списке результатов.\nВыбранные оъекты должны все располагаться в пространстве модели или на одном листе.", "Create a set of SPDS objects containing the text highlighted in the results list.\nThe selected objects must all be located in the model space or on the same layout." };
        private readonly List<string> p_tooltipCreateSelAll = new List<string> { "Создать набор из всех объектов СПДС, содержащих текст в списке результатов.\nВыбранные оъекты должны все располагаться в пространстве модели или на одном листе.", "Create a set of all the SPDS objects that contain the text in the results list.\nThe selected objects must all be located in the model space or on the same layout." };


        /// <summary>
        /// Only converts the enum to its integer; there is no range check here, so a bad value
        /// shows up on the first property read.
        /// </summary>
        public LanguageFindFormClass(LanguageEnum _li)
        {
            p_li = (int)_li;
        }

        /// <summary>
        /// Each property indexes its list on every call and caches nothing, so the result always
        /// matches the stored index.
        /// </summary>
        internal string FindAndReplace => p_findandreplace[p_li];
        internal string PickObjects => p_pickobj[p_li];
        internal string EntireDrawing => p_entiredrawing[p_li];
        internal string CurrentSpace => p_currentspace[p_li];
        internal string SelectedObjects => p_selectedobj[p_li];
        internal string FindWhat => p_findwhat[p_li];
        internal string ReplaceWith => p_replacewith[p_li];
        internal string FindWhere => p_findwhere[p_li];
        internal string ListResults => p_listresults[p_li];
        internal string MatchCase => p_matchcase[p_li];
        internal string WholeWords => p_wholewords[p_li];
        internal string Location => p_location[p_li];
        internal string ObjectType => p_objecttype[p_li];
        internal string Property => p_property[p_li];
        internal string Text => p_text[p_li];
        internal string Replace => p_replace[p_li];
        internal string ReplaceAll => p_replaceall[p_li];
        internal string Find => p_find[p_li];
        internal string FindNext => p_findnext[p_li];
        /// <summary>
        /// Returns the raw template; the caller formats it with two arguments.
        /// </summary>
        internal string ReplaceMessage => p_replacemsg[p_li];
        /// <summary>
        /// Also unformatted, with one slot for the object count.
        /// </summary>
        internal string FindMessage => p_findmsg[p_li];
        internal string ToolTipSelect => p_tooltipSelect[p_li];
        internal string ToolTipShow => p_tooltipShow[p_li];
        internal string ToolTipCreateSel => p_tooltipCreateSel[p_li];
        internal string ToolTipCreateSelAll => p_tooltipCreateSelAll[p_li];
    }
}
