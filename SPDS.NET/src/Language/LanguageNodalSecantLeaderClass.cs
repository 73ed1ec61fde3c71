/*
 * Provides the Russian and English prompts and labels for the nodal secant leader commands. The
 * constructor converts the LanguageEnum argument to an int index and appends two texts to each
 * list, Russian first. Each internal property returns the text at that index, so all strings read
 * from one instance share one language.
 */
using System.Collections.Generic;

namespace SPDS.NET.Language
{
    public class LanguageNodalSecantLeaderClass
    {
        /// <summary>
        /// Must be 0 or 1 to match the two entries per list. Other values fail only when a property
        /// is read, with ArgumentOutOfRangeException.
        /// </summary>
        private int p_li;
        private List<string> p_pickpoint1 = new List<string>();
        private List<string> p_pickpoint2 = new List<string>();
        private List<string> p_pickpoint3 = new List<string>();
        private List<string> p_pickenttoconvert = new List<string>();
        private List<string> p_converterror = new List<string>();
        private List<string> p_convertok = new List<string>();
        private List<string> p_entertextvalue = new List<string>();
        private List<string> p_alignleft = new List<string>();
        private List<string> p_aligncenter = new List<string>();
        private List<string> p_alignright = new List<string>();

        public LanguageNodalSecantLeaderClass(LanguageEnum _li)
        {
            p_li = (int)_li;
            // The Russian prompts name the first and second stroke, while the English ones say
            // first and second point.
            p_pickpoint1.Add("\nУкажите положение первого штриха:");
            p_pickpoint1.Add("\nPick first point:");
            p_pickpoint2.Add("\nУкажите положение второго штриха:");
            p_pickpoint2.Add("\nPick second point:");
            p_pickpoint3.Add("\nУкажите положение текста:");
            p_pickpoint3.Add("\nPick text position:");
            p_pickenttoconvert.Add("\nВыберите объект 'Узловая секущая выноска':");
            p_pickenttoconvert.Add("\nSelect 'Nodal Secant Leader' entity:");
            p_converterror.Add("\nНе удалось преобразовать объект 'Узловая секущая выноска'");
            p_converterror.Add("\nFailed to convert entity 'Nodal Secant Leader'");
            p_convertok.Add("\nОбъект 'Узловая секущая выноска' успешно преобразован.");
            p_convertok.Add("\nEntity 'Nodal Secant Leader' successfully converted.");
            // EnterTextValue and the alignment labels lack the leading newline that the pick and
            // convert prompts carry.
            p_entertextvalue.Add("Введите текст");
            p_entertextvalue.Add("Enter text");
            p_alignleft.Add("По левому краю");
            p_alignleft.Add("To the left");
            p_aligncenter.Add("По центру");
            p_aligncenter.Add("To the center");
            p_alignright.Add("По правому краю");
            p_alignright.Add("To the right");
        }

        /// <summary>
        /// Getters read the private lists on every call. The lists are filled only in the
        /// constructor, so the returned texts never change for a given instance.
        /// </summary>
        internal string PickPoint1 { get { return p_pickpoint1[p_li]; } }
        internal string PickPoint2 { get { return p_pickpoint2[p_li]; } }
        internal string PickPoint3 { get { return p_pickpoint3[p_li]; } }
        internal string SelectEntToConvert { get { return p_pickenttoconvert[p_li]; } }
        internal string ConvertError { get { return p_converterror[p_li]; } }
        internal string ConvertOK { get { return p_convertok[p_li]; } }
        internal string EnterTextValue { get { return p_entertextvalue[p_li]; } }
        internal string AlignLeft { get { return p_alignleft[p_li]; } }
        internal string AlignCenter { get { return p_aligncenter[p_li]; } }
        internal string AlignRight { get { return p_alignright[p_li]; } }
    }
}
