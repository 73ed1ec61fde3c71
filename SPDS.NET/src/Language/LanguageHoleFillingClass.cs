/*
 * Holds the Russian and English prompts, quadrant labels and conversion messages for the
 * hole-filling feature. The constructor casts the LanguageEnum argument to an int index and fills
 * each list with Russian at index 0 and English at index 1. Each property returns its list's entry
 * at that index, so one instance always answers in one language.
 */
using System.Collections.Generic;
using System.Windows.Forms;

namespace SPDS.NET.Language
{
    public class LanguageHoleFillingClass
    {
        int p_li;
        List<string> p_pickpoint = new List<string>();
        List<string> p_pickenttoconvert = new List<string>();
        List<string> p_converterror = new List<string>();
        List<string> p_convertok = new List<string>();
        List<string> p_q1 = new List<string>();
        List<string> p_q2 = new List<string>();
        List<string> p_q3 = new List<string>();
        List<string> p_q4 = new List<string>();
        List<string> p_pickcircle = new List<string>();
        public LanguageHoleFillingClass(LanguageEnum _li)
        {
            p_li = (int)_li;
            p_pickpoint.Add("\nУкажите уентр отверстия:");
            p_pickpoint.Add("\nPick hole center:");
            p_pickenttoconvert.Add("\nВыберите объект 'Заливка отверстий':");
            p_pickenttoconvert.Add("\nSelect 'Hole Filling' entity:");
            p_converterror.Add("\nНе удалось преобразовать объект 'Заливка отверстий'");
            p_converterror.Add("\nFailed to convert entity 'Hole Filling'");
            p_convertok.Add("\nОбъект 'Заливка отверстий' успешно преобразован.");
            p_convertok.Add("\nEntity 'Hole Filling' successfully converted.");
            // The four quadrant labels differ only by their number, and each is stored as its own
            // two-entry list.
            p_q1.Add("Квадрант 1");
            p_q1.Add("Quadrant 1");
            p_q2.Add("Квадрант 2");
            p_q2.Add("Quadrant 2");
            p_q3.Add("Квадрант 3");
            p_q3.Add("Quadrant 3");
            p_q4.Add("Квадрант 4");
            p_q4.Add("Quadrant 4");
            p_pickcircle.Add("\nВыберите окружность для заливки:");
            p_pickcircle.Add("\nSelect сircle to fill:");
        }
        /// <summary>
        /// Two property names differ from the fields they read: SelectEntToConvert reads
        /// p_pickenttoconvert, and SelectCircle reads p_pickcircle. Trace usage by the property
        /// name, not the field name.
        /// </summary>
        internal string PickPoint { get { return p_pickpoint[p_li]; } }
        internal string SelectEntToConvert { get { return p_pickenttoconvert[p_li]; } }
        internal string ConvertError { get { return p_converterror[p_li]; } }
        internal string ConvertOK { get { return p_convertok[p_li]; } }
        internal string Q1 { get { return p_q1[p_li]; } }
        internal string Q2 { get { return p_q2[p_li]; } }
        internal string Q3 { get { return p_q3[p_li]; } }
        internal string Q4 { get { return p_q4[p_li]; } }
        internal string SelectCircle { get { return p_pickcircle[p_li]; } }
    }
}
