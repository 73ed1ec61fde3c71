/*
 * Supplies the two-language prompts and labels for the nodal leader commands. Three lists get both
 * entries from field initializers, and the rest are filled in the constructor, always with Russian
 * at index 0 and English at index 1. The constructor stores the LanguageEnum value as an int.
 * Every property returns its list's entry at that int, so one instance serves a single language
 * for its lifetime.
 */
using System.Collections.Generic;

namespace SPDS.NET.Language
{
    public class LanguageNodalLeaderClass
    {
        /// <summary>
        /// Shared index for all getters. A value of 0 selects Russian and 1 selects English, while
        /// anything else throws ArgumentOutOfRangeException when a property is read.
        /// </summary>
        private int p_li;
        /// <summary>
        /// Field initializers run before the constructor body, so these lists are already complete
        /// when p_li is assigned.
        /// </summary>
        private List<string> p_pickpoint1 = new List<string>() { "\nУкажите центр узла:", "\nPick node center:" };
        /// <summary>
        /// The Russian prompt asks for the size and shape, the English one for the size only, so
        /// the two entries are not word-for-word matches.
        /// </summary>
        private List<string> p_picksize = new List<string>() { "\nУкажите размер и форму выноски:", "\nPick node size:" };
        private List<string> p_pickpoint2 = new List<string>();
        private List<string> p_entertext1 = new List<string>();
        private List<string> p_pickenttoconvert = new List<string>();
        private List<string> p_converterror = new List<string>();
        private List<string> p_convertok = new List<string>();
        private List<string> p_entertextvalue = new List<string>();
        private List<string> p_alignleft = new List<string>();
        private List<string> p_aligncenter = new List<string>();
        private List<string> p_alignright = new List<string>();
        private List<string> p_nodenum = new List<string>() { "Номер узла", "Node number" };
        private List<string> p_nodeaddress = new List<string>() { "Адрес узла", "Node address" };

        public LanguageNodalLeaderClass(LanguageEnum _li)
        {
            // The remaining lists start empty and depend on this Russian-then-English Add order to
            // line up with p_li.
            p_li = (int)_li;
            p_pickpoint2.Add("\nУкажите положение текста:");
            p_pickpoint2.Add("\nPick text position:");
            p_pickenttoconvert.Add("\nВыберите объект 'Узловая выноска':");
            p_pickenttoconvert.Add("\nSelect 'Nodal Leader' entity:");
            p_converterror.Add("\nНе удалось преобразовать объект 'Узловая выноска'");
            p_converterror.Add("\nFailed to convert entity 'Nodal Leader'");
            p_convertok.Add("\nОбъект 'Узловая выноска' успешно преобразован.");
            p_convertok.Add("\nEntity 'Nodal Leader' successfully converted.");
            p_entertext1.Add("\nВведите текст выноски:");
            p_entertext1.Add("\nEnter text:");
            p_entertextvalue.Add("Введите текст");
            p_entertextvalue.Add("Enter text");
            p_alignleft.Add("По левому краю");
            p_alignleft.Add("To the left");
            p_aligncenter.Add("По центру");
            p_aligncenter.Add("To the center");
            p_alignright.Add("По правому краю");
            p_alignright.Add("To the right");
        }

        internal string PickPoint1 { get { return p_pickpoint1[p_li]; } }
        internal string PickSize { get { return p_picksize[p_li]; } }
        internal string PickPoint2 { get { return p_pickpoint2[p_li]; } }
        internal string EnterText1 { get { return p_entertext1[p_li]; } }
        internal string SelectEntToConvert { get { return p_pickenttoconvert[p_li]; } }
        internal string ConvertError { get { return p_converterror[p_li]; } }
        internal string ConvertOK { get { return p_convertok[p_li]; } }
        internal string EnterTextValue { get { return p_entertextvalue[p_li]; } }
        internal string AlignLeft { get { return p_alignleft[p_li]; } }
        internal string AlignCenter { get { return p_aligncenter[p_li]; } }
        internal string AlignRight { get { return p_alignright[p_li]; } }
        /// <summary>
        /// NodeNum and NodeAddress have no leading newline, like the alignment labels.
        /// </summary>
        internal string NodeNum { get { return p_nodenum[p_li]; } }
        internal string NodeAddress { get { return p_nodeaddress[p_li]; } }
    }
}
