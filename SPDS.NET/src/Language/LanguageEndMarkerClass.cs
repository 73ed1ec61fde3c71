/*
 * Holds the Russian and English texts for the end-marker feature and returns the one that matches
 * a language chosen once, at construction. The constructor casts the LanguageEnum argument to an
 * int kept in p_li. It then fills each list with two entries: the Russian text first, at index 0,
 * and the English text second, at index 1. Every internal property reads its own list at p_li, so
 * that one index drives every lookup on an instance. p_li is never reassigned, so showing the
 * texts in another language needs a new instance.
 */
using System.Collections.Generic;
using System.Windows.Forms;

namespace SPDS.NET.Language
{
    public class LanguageEndMarkerClass
    {
        /// <summary>
        /// Index used by every property to pick an entry; it is set only in the constructor. Each
        /// list holds exactly two entries, so any value other than 0 or 1 makes every property
        /// throw ArgumentOutOfRangeException when read, not when the object is built.
        /// </summary>
        int p_li;
        /// <summary>
        /// Each list holds one text in both languages, with Russian at index 0 and English at index
        /// 1. A new text needs its own list, two Add calls in that order, and a property that reads
        /// the list at p_li. Leaving out the second Add makes that property throw whenever p_li is
        /// 1.
        /// </summary>
        List<string> p_selectent = new List<string>();
        List<string> p_pickenttoconvert = new List<string>();
        List<string> p_converterror = new List<string>();
        List<string> p_convertok = new List<string>();
        List<string> p_a1 = new List<string>();
        List<string> p_a2 = new List<string>();
        List<string> p_b1 = new List<string>();
        List<string> p_b2 = new List<string>();
        /// <summary>
        /// The lists from p_nodraw through p_arrowfilled hold the names of the marker shapes. They
        /// follow the same two-entry layout as the prompt lists above.
        /// </summary>
        List<string> p_nodraw = new List<string>();
        List<string> p_hookleft = new List<string>();
        List<string> p_hookright = new List<string>();
        List<string> p_FoldLeft = new List<string>();
        List<string> p_FoldRight = new List<string>();
        List<string> p_Fold45Left = new List<string>();
        List<string> p_Fold45Right = new List<string>();
        List<string> p_FoldTo = new List<string>();
        List<string> p_FoldOfType1 = new List<string>();
        List<string> p_FoldOfType2 = new List<string>();
        List<string> p_Plate = new List<string>();
        List<string> p_Hoop = new List<string>();
        List<string> p_AnchorStrain = new List<string>();
        List<string> p_AnchorSealed = new List<string>();
        List<string> p_Break = new List<string>();
        List<string> p_Circle = new List<string>();
        List<string> p_CircleFilled = new List<string>();
        List<string> p_Square = new List<string>();
        List<string> p_SquareFilled = new List<string>();
        List<string> p_TriangleIn = new List<string>();
        List<string> p_TriangleInFilled = new List<string>();
        List<string> p_TriangleOut = new List<string>();
        List<string> p_TriangleOutFilled = new List<string>();
        List<string> p_Arrow45 = new List<string>();
        List<string> p_Arrow10 = new List<string>();
        List<string> p_ArrowSkewLeft = new List<string>();
        List<string> p_ArrowSkewRight = new List<string>();
        List<string> p_ArrowFilledNotch = new List<string>();
        List<string> p_arrowfilled = new List<string>();
        List<string> p_style = new List<string>();
        List<string> p_starttype = new List<string>();
        List<string> p_endtype = new List<string>();
        List<string> p_dialogname = new List<string>();
        List<string> p_head = new List<string>();
        List<string> p_sidea = new List<string>();
        List<string> p_sideb = new List<string>();
        List<string> p_red = new List<string>();
        List<string> p_blue = new List<string>();
        /// <summary>
        /// The order of the Add calls inside each pair decides which index returns which text; the
        /// order in which fields are declared or filled does not. For example, when _li casts to 1,
        /// p_selectent becomes ["\nВыберите полилинию:", "\nSelect polyline:"] and SelectEnt
        /// returns "\nSelect polyline:".
        /// </summary>
        public LanguageEndMarkerClass(LanguageEnum _li)
        {
            // The enum is cast directly and not mapped, so its integer values must line up with
            // the positions 0 and 1 that every list uses.
            p_li = (int)_li;
            // Prompt and status texts start with \n, so each one begins on a fresh line after any
            // text printed before it.
            p_selectent.Add("\nВыберите полилинию:");
            p_selectent.Add("\nSelect polyline:");
            p_pickenttoconvert.Add("\nВыберите объект 'Обозначение уклона':");
            p_pickenttoconvert.Add("\nSelect entity:");
            p_converterror.Add("\nНе удалось преобразовать объект 'Обозначение уклона'");
            p_converterror.Add("\nFailed to convert entity 'EndMarker'");
            p_convertok.Add("\nОбъект 'Обозначение уклона' успешно преобразован.");
            p_convertok.Add("\nEntity successfully converted.");
            // The a1, a2, b1 and b2 labels are the same in both languages. Each still gets two
            // entries, so that reading index 1 stays in range and these properties behave like the
            // others.
            p_a1.Add("a1");
            p_a1.Add("a1");
            p_a2.Add("a2");
            p_a2.Add("a2");
            p_b1.Add("b1");
            p_b1.Add("b1");
            p_b2.Add("b2");
            p_b2.Add("b2");
            p_style.Add("Стиль");
            p_style.Add("Style");
            p_starttype.Add("Начальный тип");
            p_starttype.Add("Starting type");
            p_endtype.Add("Конечный тип");
            p_endtype.Add("Ending type");

            // From here on, the lists hold the start and end marker type names. Each language's
            // entry is a separate literal, so renaming a type in one language leaves the other
            // unchanged until it is edited too.
            p_nodraw.Add("нет");
            p_nodraw.Add("none");
            p_hookleft.Add("Крюк левый");
            p_hookleft.Add("Arc left");
            p_hookright.Add("Крюк правый");
            p_hookright.Add("Arc right");
            p_FoldLeft.Add("Изгиб влево");
            p_FoldLeft.Add("Break left");
            p_FoldRight.Add("Изгиб вправо");
            p_FoldRight.Add("Break right");
            p_Fold45Left.Add("Изгиб 45° влево");
            p_Fold45Left.Add("Left");
            p_Fold45Right.Add("Изгиб 45° вправо");
            p_Fold45Right.Add("Right");
            p_FoldTo.Add("Изгиб к наблюдателю");
            p_FoldTo.Add("Fold to viewer");
            p_FoldOfType1.Add("Изгиб к наблюдателю, тип 1");
            p_FoldOfType1.Add("Fold to viewer, type 1");
            p_FoldOfType2.Add("Изгиб к наблюдателю, тип 2");
            p_FoldOfType2.Add("Fold to viewer, type 2");
            p_Plate.Add("Пластина");
            p_Plate.Add("Plate");
            p_Hoop.Add("Кольцо");
            p_Hoop.Add("Hoop");
            p_AnchorStrain.Add("Анкер напрягаемый");
            p_AnchorStrain.Add("Strained anchor");
            p_AnchorSealed.Add("Анкер заделанный");
            p_AnchorSealed.Add("Sealed anchor");
            p_Break.Add("Обрыв");
            p_Break.Add("Wave");
            p_Circle.Add("Круг");
            p_Circle.Add("Empty circle");
            p_CircleFilled.Add("Круг заполненный");
            p_CircleFilled.Add("Filled circle");
            p_Square.Add("Квадрат");
            p_Square.Add("Empty box");
            p_SquareFilled.Add("Квадрат заполненный");
            p_SquareFilled.Add("Filled box");
            p_TriangleIn.Add("Треугольник наружу");
            p_TriangleIn.Add("Triangle");
            p_TriangleInFilled.Add("Треугольник наружу заполненный");
            p_TriangleInFilled.Add("Filled triangle");
            p_TriangleOut.Add("Треугольник");
            p_TriangleOut.Add("Empty arrow");
            p_TriangleOutFilled.Add("Треугольник заполненный");
            p_TriangleOutFilled.Add("Filled arrow");
            p_Arrow45.Add("Стрелка 45°");
            p_Arrow45.Add("Left-right");
            p_Arrow10.Add("Стрелка 10°");
            p_Arrow10.Add("Left-right 10°");
            p_ArrowSkewLeft.Add("Стрелка засечкой левая");
            p_ArrowSkewLeft.Add("Skewed arrow left");
            p_ArrowSkewRight.Add("Стрелка засечкой правая");
            p_ArrowSkewRight.Add("Skewed arrow right");
            p_ArrowFilledNotch.Add("Стрелка засечкой заполненная");
            p_ArrowFilledNotch.Add("Skewed arrow");
            p_arrowfilled.Add("Стрелка заполненная");
            p_arrowfilled.Add("Arrow 10°");
            // Dialog caption, header, side labels and the two marker group labels follow. p_red
            // holds the armature-marker group text and p_blue holds the end-marker group text.
            p_dialogname.Add("Маркеры");
            p_dialogname.Add("Markers");
            p_head.Add("Стандарт: ГОСТ 21.501-93 арматурные и конечные маркеры");
            p_head.Add("GOST 21.501-93");
            p_sidea.Add("Сторона А");
            p_sidea.Add("Side A");
            p_sideb.Add("Сторона Б");
            p_sideb.Add("Side B");
            p_red.Add("арматурные маркеры");
            p_red.Add("armature markers");
            p_blue.Add("конечные маркеры");
            p_blue.Add("end markers");
        }//LanguageEndMarkerClass()
        /// <summary>
        /// Each getter indexes its list at p_li on every call and caches nothing. It returns
        /// whichever entry the constructor added at that position. An out-of-range p_li throws
        /// here, at the first property read.
        /// </summary>
        internal string SelectEnt { get { return p_selectent[p_li]; } }
        internal string SelectEntToConvert { get { return p_pickenttoconvert[p_li]; } }
        internal string ConvertError { get { return p_converterror[p_li]; } }
        internal string ConvertOK { get { return p_convertok[p_li]; } }
        internal string A1 { get { return p_a1[p_li]; } }
        internal string A2 { get { return p_a2[p_li]; } }
        internal string B1 { get { return p_b1[p_li]; } }
        internal string B2 { get { return p_b2[p_li]; } }
        internal string NoDraw { get { return p_nodraw[p_li]; } }
        internal string HookLeft { get { return p_hookleft[p_li]; } }
        internal string HookRight { get { return p_hookright[p_li]; } }
        internal string FoldLeft { get { return p_FoldLeft[p_li]; } }
        internal string FoldRight { get { return p_FoldRight[p_li]; } }
        internal string Fold45Left { get { return p_Fold45Left[p_li]; } }
        internal string Fold45Right { get { return p_Fold45Right[p_li]; } }
        internal string FoldTo { get { return p_FoldTo[p_li]; } }
        internal string FoldOfType1 { get { return p_FoldOfType1[p_li]; } }
        internal string FoldOfType2 { get { return p_FoldOfType2[p_li]; } }
        internal string Plate { get { return p_Plate[p_li]; } }
        internal string Hoop { get { return p_Hoop[p_li]; } }
        internal string AnchorStrain { get { return p_AnchorStrain[p_li]; } }
        internal string AnchorSealed { get { return p_AnchorSealed[p_li]; } }
        internal string Break { get { return p_Break[p_li]; } }
        internal string Circle { get { return p_Circle[p_li]; } }
        internal string CircleFilled { get { return p_CircleFilled[p_li]; } }
        internal string Square { get { return p_Square[p_li]; } }
        internal string SquareFilled { get { return p_SquareFilled[p_li]; } }
        internal string TriangleIn { get { return p_TriangleIn[p_li]; } }
        internal string TriangleInFilled { get { return p_TriangleInFilled[p_li]; } }
        internal string TriangleOut { get { return p_TriangleOut[p_li]; } }
        internal string TriangleOutFilled { get { return p_TriangleOutFilled[p_li]; } }
        internal string Arrow45 { get { return p_Arrow45[p_li]; } }
        internal string Arrow10 { get { return p_Arrow10[p_li]; } }
        internal string ArrowSkewLeft { get { return p_ArrowSkewLeft[p_li]; } }
        internal string ArrowSkewRight { get { return p_ArrowSkewRight[p_li]; } }
        internal string ArrowFilledNotch { get { return p_ArrowFilledNotch[p_li]; } }
        internal string ArrowFilled { get { return p_arrowfilled[p_li]; } }
        internal string Style { get { return p_style[p_li]; } }
        internal string StartType { get { return p_starttype[p_li]; } }
        internal string EndType { get { return p_endtype[p_li]; } }
        internal string DialogName { get { return p_dialogname[p_li]; } }
        internal string Head { get { return p_head[p_li]; } }
        internal string SideA { get { return p_sidea[p_li]; } }
        internal string SideB { get { return p_sideb[p_li]; } }
        /// <summary>
        /// Red and Blue return the group labels stored in p_red and p_blue. For example, with index
        /// 0 Red gives "арматурные маркеры" and Blue gives "конечные маркеры".
        /// </summary>
        internal string Red { get { return p_red[p_li]; } }
        internal string Blue { get { return p_blue[p_li]; } }
    }
}
