/*
 * Supplies the captions of the user's fields dialog in the chosen language. The constructor fills
 * four parallel lists, each holding the Russian text at index 0 and the English text at index 1.
 * Each property returns the entry at the index taken from the LanguageEnum value.
 */
using System.Collections.Generic;

namespace SPDS.NET.Language
{
    public class LanguageFieldClass
    {
        private int p_li;

        List<string> p_dialogname = new List<string>();

        List<string> p_cname = new List<string>();

        List<string> p_ccode = new List<string>();

        List<string> p_cvalue = new List<string>();


        public LanguageFieldClass(LanguageEnum _li)
        {
            // The enum value, cast to int, becomes the list index, and only indexes 0 and 1 have
            // entries; for example, value 1 makes CName return "Name".
            p_li = (int)_li;

            p_dialogname.Add("Пользовательские поля");
            p_dialogname.Add("User's Fields");

            p_cname.Add("Название");
            p_cname.Add("Name");

            p_ccode.Add("Код");
            p_ccode.Add("Code");

            p_cvalue.Add("Значение");
            p_cvalue.Add("Value");
        }

        /// <summary>
        /// Использовать в диалоге
        /// </summary>
        internal string DialogName
        {
            get { return p_dialogname[p_li]; }
        }

        internal string CName
        {
            get { return p_cname[p_li]; }
        }

        internal string CCode
        {
            get { return p_ccode[p_li]; }
        }

        internal string CValue
        {
            get { return p_cvalue[p_li]; }
        }
    }
}
