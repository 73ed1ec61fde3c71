/*
 * Supplies the dialog captions, selection prompts, validation messages and sheet-position labels
 * for the basic inscription and table tools in one of two languages. As in the axis language
 * class, each list holds the Russian text at index 0 and the English text at index 1. The
 * constructor fills every list except p_notspds, and each internal property returns the entry at
 * the stored language index.
 */
using System.Collections.Generic;

namespace SPDS.NET.Language
{
    public class LanguageBasicInscriptionClass
    {
        /// <summary>
        /// Set only in the constructor. Every property reads it as the index into its list, so an
        /// enum value that casts to anything other than 0 or 1 makes every property throw when it
        /// is read.
        /// </summary>
        private int p_li;
        private List<string> p_pickinsertionpoint = new List<string>();
        private List<string> p_dialogname = new List<string>();
        private List<string> p_dialognametable = new List<string>();
        private List<string> p_selecttablearea = new List<string>();
        private List<string> p_picktable = new List<string>();
        private List<string> p_pickstamp = new List<string>();
        private List<string> p_cat = new List<string>();
        private List<string> p_name = new List<string>();
        private List<string> p_catnull = new List<string>();
        private List<string> p_namenull = new List<string>();
        private List<string> p_notrot = new List<string>();
        /// <summary>
        /// This is the only list here filled by an initializer. It keeps the same
        /// Russian-then-English order as the lists filled in the constructor.
        /// </summary>
        private List<string> p_notspds = new List<string> { "Блок не должен быть объектом СПДС", "The block must not be a SPDS object" };

        /// <summary>
        /// Labels for the four sides and four corners of a sheet. They are filled as pairs in the
        /// constructor.
        /// </summary>
        private List<string> p_bottom = new List<string>();
        private List<string> p_top = new List<string>();
        private List<string> p_left = new List<string>();
        private List<string> p_right = new List<string>();
        private List<string> p_bottomleft = new List<string>();
        private List<string> p_bottomright = new List<string>();
        private List<string> p_topleft = new List<string>();
        private List<string> p_topright = new List<string>();
        private List<string> p_side = new List<string>();
        private List<string> p_point = new List<string>();

        /// <summary>
        /// Every Add pair must keep the Russian text before the English text. To add a language,
        /// append one more Add to every list, including the initializer of p_notspds.
        /// </summary>
        public LanguageBasicInscriptionClass(LanguageEnum _li)
        {
            p_li = (int)_li;
            p_pickinsertionpoint.Add("\nУкажите точку вставки:");
            p_pickinsertionpoint.Add("\nPick insertion point:");
            p_dialogname.Add("Основные надписи");
            p_dialogname.Add("Basic Inscriptions");
            p_dialognametable.Add("Штампы/Ведомости");
            p_dialognametable.Add("Tables");
            p_selecttablearea.Add("\nУкажите область таблицы:");
            p_selecttablearea.Add("\nSelect table area:");
            p_picktable.Add("\nВыберите таблицу:");
            p_picktable.Add("\nSelect Table:");
            p_pickstamp.Add("\nВыберите штамп:");
            p_pickstamp.Add("\nSelect Stamp:");

            // p_catnull and p_namenull hold only the message texts. Checking for an empty category
            // or name happens wherever CatNull and NameNull are read.
            p_cat.Add("Категория:");
            p_cat.Add("Category:");
            p_name.Add("Название:");
            p_name.Add("Name:");
            p_catnull.Add("Категория не можкт быть пустой!");
            p_catnull.Add("Category should be not empty!");
            p_namenull.Add("Название не можетбыть пустым!");
            p_namenull.Add("Name should be not empty!");
            p_notrot.Add("Блок не должен быть повернутым");
            p_notrot.Add("Block can not be rotated");

            p_bottom.Add("Снизу");
            p_bottom.Add("Bottom");
            p_top.Add("Сверху");
            p_top.Add("Top");
            p_left.Add("Слева");
            p_left.Add("Left");
            p_right.Add("Справа");
            p_right.Add("Right");

            // The corner labels pair with the side labels above to cover eight placements.
            p_bottomleft.Add("Снизу слева");
            p_bottomleft.Add("Bottom left");
            p_bottomright.Add("Снизу справа");
            p_bottomright.Add("Bottom right");
            p_topleft.Add("Сверху слева");
            p_topleft.Add("Top left");
            p_topright.Add("Сверху справа");
            p_topright.Add("Top right");
            p_side.Add("Положение на листе:");
            p_side.Add("Position on sheet:");
            p_point.Add("Точка вставки:");
            p_point.Add("Insertion point:");
        }

        /// <summary>
        /// Each property reads its list at the stored index on every access.
        /// </summary>
        internal string PickInsertionPoint => p_pickinsertionpoint[p_li];
        internal string DialogName => p_dialogname[p_li];
        internal string DialogNameTable => p_dialognametable[p_li];
        internal string SelectTableArea => p_selecttablearea[p_li];
        internal string PickTable => p_picktable[p_li];
        internal string PickStamp => p_pickstamp[p_li];

        /// <summary>
        /// Labels and validation messages for saving a block. NotRot and NotSpds give the messages
        /// for a rotated block and for a block that is an SPDS object.
        /// </summary>
        internal string Cat => p_cat[p_li];
        internal string Name => p_name[p_li];
        internal string CatNull => p_catnull[p_li];
        internal string NameNull => p_namenull[p_li];
        internal string NotRot => p_notrot[p_li];
        internal string NotSpds => p_notspds[p_li];

        internal string Bottom => p_bottom[p_li];
        internal string Top => p_top[p_li];
        internal string Left => p_left[p_li];
        internal string Right => p_right[p_li];

        /// <summary>
        /// Corner and placement labels, followed by Side and Point, the two field captions.
        /// </summary>
        internal string BottomLeft => p_bottomleft[p_li];
        internal string BottomRight => p_bottomright[p_li];
        internal string TopLeft => p_topleft[p_li];
        internal string TopRight => p_topright[p_li];
        internal string Side => p_side[p_li];
        internal string Point => p_point[p_li];
    }
}
