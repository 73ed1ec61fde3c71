/*
 * Gives the node mark commands their pick and conversion messages in Russian or English. The
 * constructor stores the LanguageEnum value as an int and fills each list with a Russian then an
 * English entry. Every getter returns the entry at that index.
 */
using System.Collections.Generic;

namespace SPDS.NET.Language
{
    public class LanguageNodeMarkClass
    {
        /// <summary>
        /// Index 0 is Russian and 1 is English. Any other value throws ArgumentOutOfRangeException
        /// on property access.
        /// </summary>
        private int p_li;
        private List<string> p_pickpoint = new List<string>();
        private List<string> p_pickenttoconvert = new List<string>();
        private List<string> p_converterror = new List<string>();
        private List<string> p_convertok = new List<string>();

        public LanguageNodeMarkClass(LanguageEnum _li)
        {
            p_li = (int)_li;
            // Every text here starts with a newline so it begins on a fresh line when written out.
            p_pickpoint.Add("\nУкажите положение обозначения:");
            p_pickpoint.Add("\nPick point:");
            p_pickenttoconvert.Add("\nВыберите объект 'Обозначение узла':");
            p_pickenttoconvert.Add("\nSelect 'Node Mark' entity:");
            p_converterror.Add("\nНе удалось преобразовать объект 'Обозначение узла'");
            p_converterror.Add("\nFailed to convert entity 'Node Mark'");
            p_convertok.Add("\nОбъект 'Обозначение узла' успешно преобразован.");
            p_convertok.Add("\nEntity 'Node Mark' successfully converted.");
        }

        internal string PickPoint { get { return p_pickpoint[p_li]; } }
        internal string SelectEntToConvert { get { return p_pickenttoconvert[p_li]; } }
        internal string ConvertError { get { return p_converterror[p_li]; } }
        internal string ConvertOK { get { return p_convertok[p_li]; } }

    }
}
