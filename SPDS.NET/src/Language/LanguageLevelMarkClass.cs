/*
 * Holds the Russian and English prompts, labels and messages for the level-mark feature. The
 * constructor casts the LanguageEnum argument to an int index used by every property. Most lists
 * are filled by paired Add calls, Russian first and English second. Four lists get both entries
 * from collection initializers that run before the constructor body. Each property returns its
 * list's entry at the index, so all texts from one instance share one language.
 */
using System.Collections.Generic;
using System.Windows.Forms;

namespace SPDS.NET.Language
{
    public class LanguageLevelMarkClass
    {
        /// <summary>
        /// Index into every list; it is fixed at construction. Only 0 and 1 are valid, since each
        /// list has two entries.
        /// </summary>
        int p_li;
        List<string> p_pickpoint0 = new List<string>();
        List<string> p_pickpoint1 = new List<string>();
        List<string> p_pickpoint2 = new List<string>();
        List<string> p_pickenttoconvert = new List<string>();
        List<string> p_converterror = new List<string>();
        List<string> p_convertok = new List<string>();
        List<string> p_pickbase = new List<string>();
        List<string> p_pickalign = new List<string>();
        List<string> p_unableelev = new List<string>();
        List<string> p_basepointx = new List<string>();
        List<string> p_basepointy = new List<string>();
        /// <summary>
        /// These four lists are complete once field initialization ends, and the constructor does
        /// not touch them. Their initializers keep the same Russian-then-English order as the Add
        /// pairs, so index 0 returns "Отметка уровня" and index 1 returns "Level mark" for p_lm.
        /// </summary>
        List<string> p_lm = new List<string>() { "Отметка уровня", "Level mark" };
        List<string> p_comment = new List<string>() { "Примечание", "Comments" };
        List<string> p_plus = new List<string>() { "показывать плюс", "show plus" };
        List<string> p_arrowsize = new List<string>() { "Размер стрелки", "Arrow size" };
        public LanguageLevelMarkClass(LanguageEnum _li)
        {
            p_li = (int)_li;
            // The three point prompts are the base point, the insertion point and the text
            // position, read through PickPoint0, PickPoint1 and PickPoint2.
            p_pickpoint0.Add("\nУкажите точку отсчета:");
            p_pickpoint0.Add("\nPick base point:");
            p_pickpoint1.Add("\nУкажите точку вставки:");
            p_pickpoint1.Add("\nPick insertion point:");
            p_pickpoint2.Add("\nУкажите положение текста:");
            p_pickpoint2.Add("\nPick text point:");
            p_pickenttoconvert.Add("\nВыберите объект 'Отметка уровня':");
            p_pickenttoconvert.Add("\nSelect 'Level Mark' entity:");
            p_converterror.Add("\nНе удалось преобразовать объект 'Отметка уровня'");
            p_converterror.Add("\nFailed to convert entity 'Level Mark'");
            p_convertok.Add("\nОбъект 'Отметка уровня' успешно преобразован.");
            p_convertok.Add("\nEntity 'Level Mark' successfully converted.");
            // Prompts for choosing the base level mark and then the marks to align to it.
            p_pickbase.Add("\nВыберите базовую отметку уровня:");
            p_pickbase.Add("\nPick base Level Mark object:");
            p_pickalign.Add("\nВыберите отметки уровня для выравнивания:");
            p_pickalign.Add("\nPick Level Mark objects for alignment:");
            p_unableelev.Add("\nНевозможно определить отметку:");
            p_unableelev.Add("\nUnable to get elevation:");
            // Labels for the X and Y coordinates of the base point.
            p_basepointx.Add("Координата X базовой точки");
            p_basepointx.Add("Base Point X");
            p_basepointy.Add("Координата Y базовой точки");
            p_basepointy.Add("Base Point Y");
        }
        internal string PickPoint0 { get { return p_pickpoint0[p_li]; } }
        internal string PickPoint1 { get { return p_pickpoint1[p_li]; } }
        internal string PickPoint2 { get { return p_pickpoint2[p_li]; } }
        internal string SelectEntToConvert { get { return p_pickenttoconvert[p_li]; } }
        internal string ConvertError { get { return p_converterror[p_li]; } }
        internal string ConvertOK { get { return p_convertok[p_li]; } }
        internal string PickBase { get { return p_pickbase[p_li]; } }
        internal string PickAlign { get { return p_pickalign[p_li]; } }
        /// <summary>
        /// The property name UnablEelev is spelled differently from its field p_unableelev, so
        /// search by the property name to find its callers.
        /// </summary>
        internal string UnablEelev { get { return p_unableelev[p_li]; } }
        internal string BasePointX { get { return p_basepointx[p_li]; } }
        internal string BasePointY { get { return p_basepointy[p_li]; } }
        /// <summary>
        /// LevelMark reads p_lm, and the three properties below read their lists under the same
        /// name.
        /// </summary>
        internal string LevelMark { get { return p_lm[p_li]; } }
        internal string Comment { get { return p_comment[p_li]; } }
        internal string Plus { get { return p_plus[p_li]; } }
        internal string ArrowSize { get { return p_arrowsize[p_li]; } }
    }
}
