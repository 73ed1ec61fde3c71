/*
 * Supplies Russian and English texts for a dictionary of technical labels: edit dialogs for labels
 * and folders, input labels, messages about a missing or damaged dictionary file, delete
 * confirmations and an insertion-point prompt. Each list holds Russian at index 0 and English at
 * index 1, and each property reads its list at the integer taken from the language enum in the
 * constructor. Three texts are templates with a single {0} slot the caller must fill.
 */
using System.Collections.Generic;

namespace SPDS.NET.Language
{
    internal class LanguageTechnicalSpec
    {
        /// <summary>
        /// Plays the role the p_ index fields play in the sibling classes; a value outside 0–1
        /// makes every getter throw.
        /// </summary>
        private readonly int _li;

        /// <summary>
        /// These lists are not readonly, yet nothing in this class reassigns them.
        /// </summary>
        private List<string> p_lableedit = new List<string> { "Редактирование надписи", "Edit label" };
        private List<string> p_lblName = new List<string> { "Название:", "Label:" };

        private List<string> p_dlgtext = new List<string> { "Технические надписи", "Technical labels" };
        private List<string> p_dlgeditfolder= new List<string> { "Редактирование папки словаря", "Edit dictionary folder" };
        private List<string> p_lblentertext = new List<string> { "Введите текст:", "Enter text:" };
        private List<string> p_lblfoldername = new List<string> { "Название папки:", "Folder name:" };
        /// <summary>
        /// {0} takes the disallowed characters, e.g. formatting with "&lt;&gt;" yields "The folder
        /// name cannot contain characters: &lt;&gt;".
        /// </summary>
        private List<string> p_invalidfoldername = new List<string> { "Название папки не может содержать символы: {0}", "The folder name cannot contain characters: {0}" };

        private List<string> p_txtdicnotfind = new List<string> { "Словарь технических надписей не найден!\nВыберите файл на жестком диске, чтобы скопировать его в папку СПДС для корректной работы.", "Dictionary of technical labels not found!\nSelect the file on your hard disk to copy it to the SPDS folder for correct operation." };
        private List<string> p_textbadfile = new List<string> { "Выбранный файл не является библиотекой технических надписей или он поврежден!\nПовторите команду и выберите другой файл.", "The selected file is not a valid library of technical labels!\nRepeat the command and select a different file." };
        private List<string> p_textcnangefile = new List<string> { "Файл библиотеки технических надписей поврежден!\nЗамените его на корректный файл.", "The technical label library file is damaged!\nReplace it with the correct file." };

        private List<string> p_textdelroot = new List<string> { "Нельзя удалить корневой каталог.", "You cannot delete the root folder."};
        /// <summary>
        /// {0} sits inside quotes already, so the caller passes the bare folder or record name; the
        /// next template works the same way.
        /// </summary>
        private List<string> p_textdelfolder= new List<string> { "Удалить папку \"{0}\" из словаря?", "Delete the folder \"{0}\" from the dictionary?" };
        private List<string> p_textdelrecord = new List<string> { "Удалить запись \"{0}\" из словаря?", "Delete the record \"{0}\" from the dictionary?" };

        /// <summary>
        /// The leading newline is part of the returned text in both languages.
        /// </summary>
        private List<string> p_pickinsertionpoint = new List<string> { "\nУкажите точку вставки текста:", "\nPick text insertion point:" };


        public LanguageTechnicalSpec(LanguageEnum li)
        {
            _li = (int)li;
        }

        internal string LabelEditTitle => p_lableedit[_li];
        internal string LabelName => p_lblName[_li];

        internal string DialogTitle => p_dlgtext[_li];
        internal string EditFolderDlg => p_dlgeditfolder[_li];
        internal string LblEnterText => p_lblentertext[_li];
        internal string LblFolderName => p_lblfoldername[_li];
        internal string InvalidFolderName => p_invalidfoldername[_li];

        internal string TextDictionaryNotFind => p_txtdicnotfind[_li];
        internal string TextFileInvalid => p_textbadfile[_li];
        internal string TextChangeFile => p_textcnangefile[_li];

        internal string TextCannotDelRootFolder => p_textdelroot[_li];
        internal string TextDelFolder => p_textdelfolder[_li];
        internal string TextDelRecord => p_textdelrecord[_li];

        internal string PickInsertionPoint => p_pickinsertionpoint[_li];
    }
}
