/*
 * Holds one localized error message, returning the Russian or English text by the language index
 * stored in the constructor.
 */
using System.Collections.Generic;

namespace SPDS.NET.Language
{
    public class LanguageErrorsClass
    {
        private int p_li;

        private List<string> p_loadstyle = new List<string>();
        public LanguageErrorsClass(LanguageEnum _li)
        {
            p_li = (int)_li;

           
            p_loadstyle.Add("ОШИБКА: не удалось загрузить стили\n");
            p_loadstyle.Add("ERROR: can not load styles\n");

           
        }


        /// <summary>
        /// Throws if that index is outside 0–1.
        /// </summary>
        internal string LoadStyle => p_loadstyle[p_li];


    }
}
