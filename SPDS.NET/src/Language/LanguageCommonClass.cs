/*
 * Gathers texts used across many commands, jigs and dialogs, each stored as a two-entry list. A
 * getter returns one entry of each by the language index set at construction. OffsetJig, for
 * example, prompts with PickNewPoint and offers Length and Lengthen as keywords, so those three
 * entries are read on every sample of a stretch-grip drag.
 */
using System.Collections.Generic;

namespace SPDS.NET.Language
{
    /// <summary>
    /// Texts shared by many commands and dialogs (buttons, keywords, menu items, input errors);
    /// each list holds Russian at index 0 and English at index 1.
    /// </summary>
    public class LanguageCommonClass
    {
        /// <summary>
        /// Index from LanguageEnum shared by all getters. Only 0 and 1 have entries, so any other
        /// value throws ArgumentOutOfRangeException at the first read rather than in the
        /// constructor.
        /// </summary>
        private readonly int p_li;
        private readonly List<string> p_add = new List<string> { "Добавить", "Add" };
        // Angle, Radius, Length and Lengthen are prompt keywords, so each stays one word.
        private readonly List<string> p_angle = new List<string> { "Угол", "Angle" };
        private readonly List<string> p_apply = new List<string> { "Применить", "Apply" };
        private readonly List<string> p_cancel = new List<string> { "Отмена", "Cancel" };
        // {0} is filled with the entity name.
        private readonly List<string> p_convertok = new List<string> { "\nОбъект '{0}' успешно преобразован.", "\nEntity '{0}' successfully converted." };
        private readonly List<string> p_currentlayer = new List<string> { "Текущий слой", "Current layer" };
        private readonly List<string> p_delete = new List<string> { "Удалить", "Delete" };
        private readonly List<string> p_done = new List<string> { "Готово", "Done" };
        private readonly List<string> p_editmenu = new List<string> { "Редактировать...", "Edit..." };
        private readonly List<string> p_entertextvalue = new List<string> { "Введите текст", "Enter text" };
        /// <summary>
        /// Holds its own line breaks, so it shows as multi-line text. Unlike the prompts, it does
        /// not begin with one.
        /// </summary>
        private readonly List<string> p_exportacadmsg = new List<string> { "Все объекты СПДС чертежа будут преобразованы в примитивы AutoCAD. Отменить это действие нельзя.\n\nПродолжить?", "All SPDS entities of the drawing will be converted to AutoCAD primitives. This cannot be undone.\n\nContinue?" };
        private readonly List<string> p_exportacadtitle = new List<string> { "Экспорт в примитивы AutoCAD", "Export to AutoCAD primitives" };
        private readonly List<string> p_length = new List<string> { "Длина", "Length" };
        private readonly List<string> p_lengthen = new List<string> { "Удлинить", "Lengthen" };
        private readonly List<string> p_line1 = new List<string> { "Строка 1", "Line 1" };
        private readonly List<string> p_line2 = new List<string> { "Строка 2", "Line 2" };
        private readonly List<string> p_multiple = new List<string> { "Несколько", "Multiple" };
        private readonly List<string> p_ok = new List<string> { "ОК", "OK" };
        /// <summary>
        /// Shares a leading line break only with ConvertOK, since both go to the command line. The
        /// other entries are captions, keywords or dialog texts.
        /// </summary>
        private readonly List<string> p_picknewpoint = new List<string> { "\nУкажите новую точку:", "\nPick new point:" };
        private readonly List<string> p_radius = new List<string> { "Радиус", "Radius" };
        private readonly List<string> p_reflectname = new List<string> { "Отразить обозначение", "Reflect name" };
        private readonly List<string> p_reset = new List<string> { "Сбросить", "Reset" };
        private readonly List<string> p_symboltype = new List<string> { "Тип символа", "Symbol type" };
        private readonly List<string> p_templates = new List<string> { "Шаблоны", "Templates" };
        private readonly List<string> p_text = new List<string> { "Текст", "Text" };
        /// <summary>
        /// The three coordinate messages differ only by axis, so an input check can report which of
        /// X, Y or Z was rejected.
        /// </summary>
        private readonly List<string> p_wrongpointx = new List<string> { "Неверное значение координаты X", "Wrong X coordinate" };
        private readonly List<string> p_wrongpointy = new List<string> { "Неверное значение координаты Y", "Wrong Y coordinate" };
        private readonly List<string> p_wrongpointz = new List<string> { "Неверное значение координаты Z", "Wrong Z coordinate" };
        private readonly List<string> p_wrongvalue = new List<string> { "Неверное значение", "Wrong value" };

        public LanguageCommonClass(LanguageEnum _li)
        {
            p_li = (int)_li;
        }

        /// <summary>
        /// Each getter reads its list at access time: with index 1, Add returns "Add" and Multiple
        /// returns "Multiple".
        /// </summary>
        internal string Add => p_add[p_li];
        internal string Angle => p_angle[p_li];
        internal string Apply => p_apply[p_li];
        internal string Cancel => p_cancel[p_li];
        /// <summary>
        /// A composite format string, so a caller passes it to string.Format with the entity name.
        /// Braces inside that name are inserted as plain text, because only the format string is
        /// parsed.
        /// </summary>
        internal string ConvertOK => p_convertok[p_li];
        internal string CurrentLayer => p_currentlayer[p_li];
        internal string Delete => p_delete[p_li];
        internal string Done => p_done[p_li];
        internal string EditMenu => p_editmenu[p_li];
        internal string EnterTextValue => p_entertextvalue[p_li];
        internal string ExportAcadMsg => p_exportacadmsg[p_li];
        internal string ExportAcadTitle => p_exportacadtitle[p_li];
        /// <summary>
        /// Both keywords of OffsetJig.Sampler. A keyword answer ends the drag with
        /// SamplerStatus.OK, so the two texts in one language must stay distinct for the grip to
        /// tell them apart.
        /// </summary>
        internal string Length => p_length[p_li];
        internal string Lengthen => p_lengthen[p_li];
        internal string Line1 => p_line1[p_li];
        internal string Line2 => p_line2[p_li];
        internal string Multiple => p_multiple[p_li];
        internal string OK => p_ok[p_li];
        internal string PickNewPoint => p_picknewpoint[p_li];
        internal string Radius => p_radius[p_li];
        internal string ReflectName => p_reflectname[p_li];
        internal string Reset => p_reset[p_li];
        internal string SymbolType => p_symboltype[p_li];
        internal string Templates => p_templates[p_li];
        internal string Text => p_text[p_li];
        internal string WrongPointX => p_wrongpointx[p_li];
        internal string WrongPointY => p_wrongpointy[p_li];
        internal string WrongPointZ => p_wrongpointz[p_li];
        internal string WrongValue => p_wrongvalue[p_li];
    }
}
