/*
 * Holds the prompts, labels and conversion messages for the fragment-mark feature in Russian and
 * English. The constructor turns the LanguageEnum argument into an int index and fills each list
 * with the Russian text at index 0 and the English text at index 1. Every property then returns
 * its list's entry at that index.
 */
using System.Collections.Generic;
using System.Windows.Forms;

namespace SPDS.NET.Language
{
    public class LanguageFragmentMarkClass
    {
        int p_li;
        List<string> p_pickfirstpoint = new List<string>();
        List<string> p_picksecondpoint = new List<string>();
        List<string> p_picktextposition = new List<string>();
        List<string> p_style = new List<string>();
        List<string> p_fragmentvalue = new List<string>();
        List<string> p_converterror = new List<string>();
        List<string> p_convertok = new List<string>();
        public LanguageFragmentMarkClass(LanguageEnum _li)
        {
            p_li = (int)_li;
            // Prompts for two points and a text position. The leading \n starts each prompt on a
            // new line.
            p_pickfirstpoint.Add("\nУкажите первую точку:");
            p_pickfirstpoint.Add("\nPick first point:");
            p_picksecondpoint.Add("\nУкажите вторую точку:");
            p_picksecondpoint.Add("\nPick second point:");
            p_picktextposition.Add("\nУкажите положение текста:");
            p_picktextposition.Add("\nPick text position:");
            p_style.Add("Стиль");
            p_style.Add("Style");
            // FragmentValue returns this word, "Фрагмент" at index 0 and "Fragment" at index 1.
            p_fragmentvalue.Add("Фрагмент");
            p_fragmentvalue.Add("Fragment");
            p_converterror.Add("\nНе удалось преобразовать объект 'Обозначение фрагмента'");
            p_converterror.Add("\nFailed to convert entity 'Fragment Mark'");
            p_convertok.Add("\nОбъект 'Обозначение фрагмента' успешно преобразован.");
            p_convertok.Add("\nEntity 'Fragment Mark' successfully converted.");
        }
        /// <summary>
        /// Each property indexes its list at p_li; any index other than 0 or 1 throws
        /// ArgumentOutOfRangeException.
        /// </summary>
        internal string PickFirstPoint { get { return p_pickfirstpoint[p_li]; } }
        internal string PickSecondPoint { get { return p_picksecondpoint[p_li]; } }
        internal string PickTextPosition { get { return p_picktextposition[p_li]; } }
        internal string Style { get { return p_style[p_li]; } }
        internal string FragmentValue { get { return p_fragmentvalue[p_li]; } }
        internal string ConvertError { get { return p_converterror[p_li]; } }
        internal string ConvertOK { get { return p_convertok[p_li]; } }
    }
}
