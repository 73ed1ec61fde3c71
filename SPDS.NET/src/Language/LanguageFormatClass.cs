/*
 * Supplies the Russian and English texts for the sheet-template feature: prompts, dialog captions,
 * orientation and inscription labels, and error and validation messages. A LanguageEnum value,
 * cast to an int once in the constructor, selects index 0 (Russian) or 1 (English) in every list.
 * Each internal property returns its list's entry at that index. Most lists are filled by paired
 * Add calls in the constructor. p_copyby instead gets both entries from a collection initializer,
 * which runs before the constructor body.
 */
using System.Collections.Generic;
using System.Windows.Forms;

namespace SPDS.NET.Language
{
    public class LanguageFormatClass
    {
        /// <summary>
        /// Shared index for every lookup. Only 0 and 1 are valid, because each list holds two
        /// entries; any other value throws ArgumentOutOfRangeException when a property is read.
        /// </summary>
        int p_li;
        List<string> p_pickinsertionpoint = new List<string>();
        List<string> p_dialogname = new List<string>();
        List<string> p_dialognewcat = new List<string>();
        List<string> p_deletequestion = new List<string>();
        List<string> p_style = new List<string>();
        List<string> p_format = new List<string>();
        List<string> p_orientation = new List<string>();
        List<string> p_multiply = new List<string>();
        /// <summary>
        /// Filled during field initialization, before the constructor body runs. The initializer
        /// lists Russian and then English, which gives the same layout as the paired Add calls.
        /// </summary>
        List<string> p_copyby = new List<string>() { "Копировал", "Copy by" };
        List<string> p_byshort = new List<string>();
        List<string> p_byshortside = new List<string>();
        List<string> p_bylong = new List<string>();
        List<string> p_notetop = new List<string>();
        List<string> p_notebottom = new List<string>();
        List<string> p_noteleft = new List<string>();
        List<string> p_noteright = new List<string>();
        List<string> p_none = new List<string>();
        List<string> p_landscape = new List<string>();
        List<string> p_portrait = new List<string>();
        List<string> p_cat = new List<string>();
        List<string> p_name = new List<string>();
        List<string> p_err1 = new List<string>();
        List<string> p_err2 = new List<string>();
        List<string> p_err3 = new List<string>();
        List<string> p_technotes = new List<string>();
        List<string> p_convertok = new List<string>();
        List<string> p_catnotsel = new List<string>();
        List<string> p_nameempty = new List<string>();
        List<string> p_catexist = new List<string>();
        /// <summary>
        /// Only the order inside each pair of Add calls sets which index holds which language. The
        /// order in which lists are filled does not matter: p_dialognewcat is filled last yet is
        /// read the same way as the others.
        /// </summary>
        public LanguageFormatClass(LanguageEnum _li)
        {
            p_li = (int)_li;
            p_pickinsertionpoint.Add("\nУкажите точку вставки:");
            p_pickinsertionpoint.Add("\nPick insertion point:");
            p_dialogname.Add("Шаблоны листов");
            p_dialogname.Add("Sheet Templates");
            p_style.Add("Стиль");
            p_style.Add("Style");
            p_format.Add("Формат");
            p_format.Add("Format");
            p_orientation.Add("Ориентация");
            p_orientation.Add("Orientation");
            p_multiply.Add("Кратность");
            p_multiply.Add("Multiply");
            // p_byshortside and p_byshort are separate lists with different wording, so
            // ByShortSide and ByShort return different texts.
            p_byshortside.Add("По короткой стороне");
            p_byshortside.Add("By short side");
            p_byshort.Add("По короткой");
            p_byshort.Add("By short");
            p_bylong.Add("По длинной");
            p_bylong.Add("By long");
            // Contains a {0} placeholder that a caller fills with string.Format. With index 1 and
            // a template named A4, string.Format(DeleteQuestion, "A4") gives "Delete template
            // 'A4'?".
            p_deletequestion.Add("Удалить шаблон листа '{0}'?");
            p_deletequestion.Add("Delete template '{0}'?");
            p_notetop.Add("Верхняя основная надпись:");
            p_notetop.Add("Top Basic Inscription:");
            p_notebottom.Add("Нижняя основная надпись:");
            p_notebottom.Add("Bottom Basic Inscription:");
            p_noteleft.Add("Боковая основная надпись:");
            p_noteleft.Add("Left Basic Inscription:");
            p_noteright.Add("Правая основная надпись:");
            p_noteright.Add("Right Basic Inscription:");
            p_none.Add("нет");
            p_none.Add("none");
            p_landscape.Add("Альбомная");
            p_landscape.Add("Landscape");
            p_portrait.Add("Книжная");
            p_portrait.Add("Portrait");
            p_cat.Add("Категория:");
            p_cat.Add("Category:");
            p_name.Add("Название:");
            p_name.Add("Name:");
            // Each error text contains \n, which splits the message over two lines. p_err1 asks
            // for a dictionary file to copy, p_err2 rejects a chosen file, and p_err3 reports that
            // the dictionary in use is damaged.
            p_err1.Add("Словарь технических надписей не найден!\nВыберите файл на жестком диске, чтобы скопировать его в исходную папку для корректной работы.");
            p_err1.Add("Technical notes dictionary not found!\nSelect file on computer for copy into working folder.");
            p_err2.Add("Выбранный файл не является библиотекой технических надписей или он повержден!\nПовторите команду и выберите другой файл.");
            p_err2.Add("Selected file is not technical notes dictionary or it corrupted!\nSelect correct file.");
            p_err3.Add("Файл библиотеки технических надписей повержден!\nЗамените его на корректный файл.");
            p_err3.Add("Technical notes dictionary is corrupted!\nReplace it with correct file.");
            p_technotes.Add("Технические надписи СПДС");
            p_technotes.Add("Technical notes");
            p_convertok.Add("\nОбъект 'Формат' успешно преобразован.");
            p_convertok.Add("\nEntity 'Format' successfully converted.");
            // Validation messages for the new-category input: no category chosen, an empty name,
            // and a category name already in the list.
            p_catnotsel.Add("Не выбрана категория");
            p_catnotsel.Add("Category is not selected");
            p_nameempty.Add("Введите название");
            p_nameempty.Add("Enter name");
            p_catexist.Add("Категория с таким названием уже есть в списке");
            p_catexist.Add("A category with same name is already exist");
            p_dialognewcat.Add("Новая категория");
            p_dialognewcat.Add("New category");
        }//LanguageFormatClass
        /// <summary>
        /// Every getter reads its list at p_li on each call. The index is fixed for the life of the
        /// instance, so a property's result never changes.
        /// </summary>
        internal string PickInsertionPoint { get { return p_pickinsertionpoint[p_li]; } }
        internal string DialogName { get { return p_dialogname[p_li]; } }
        internal string DialogNewCat { get { return p_dialognewcat[p_li]; } }
        /// <summary>
        /// Returns the template with {0} still in it. Passing it to string.Format without an
        /// argument throws FormatException.
        /// </summary>
        internal string DeleteQuestion { get { return p_deletequestion[p_li]; } }
        internal string Style { get { return p_style[p_li]; } }
        internal string Format { get { return p_format[p_li]; } }
        internal string Orientation { get { return p_orientation[p_li]; } }
        internal string Multiply { get { return p_multiply[p_li]; } }
        internal string CopyBy { get { return p_copyby[p_li]; } }
        internal string ByShort { get { return p_byshort[p_li]; } }
        internal string ByShortSide { get { return p_byshortside[p_li]; } }
        internal string ByLong { get { return p_bylong[p_li]; } }
        internal string NoteTop { get { return p_notetop[p_li]; } }
        internal string NoteBottom { get { return p_notebottom[p_li]; } }
        internal string NoteLeft { get { return p_noteleft[p_li]; } }
        internal string NoteRight { get { return p_noteright[p_li]; } }
        internal string None { get { return p_none[p_li]; } }
        internal string Landscape { get { return p_landscape[p_li]; } }
        internal string Portrait { get { return p_portrait[p_li]; } }
        internal string Cat { get { return p_cat[p_li]; } }
        internal string Name { get { return p_name[p_li]; } }
        internal string Err1 { get { return p_err1[p_li]; } }
        internal string Err2 { get { return p_err2[p_li]; } }
        internal string Err3 { get { return p_err3[p_li]; } }
        internal string TechNotes { get { return p_technotes[p_li]; } }
        internal string ConvertOK { get { return p_convertok[p_li]; } }
        internal string CatNotSel { get { return p_catnotsel[p_li]; } }
        internal string NameEmpty { get { return p_nameempty[p_li]; } }
        internal string CatExist { get { return p_catexist[p_li]; } }
    }
}
