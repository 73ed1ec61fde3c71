/*
 * Supplies the command-line prompts, result messages and property labels for the allocation range
 * entity, each in Russian and English. The constructor fills twelve parallel lists with two
 * entries each, Russian first, and stores the language as an index. Every property then returns
 * its list's entry at that index, so the language is fixed for the life of the object.
 */
using System;
using System.Collections.Generic;

namespace SPDS.NET.Language
{
    public class LanguageAllocationRangeClass
    {
        /// <summary>
        /// Index into each list, taken from the enum's numeric value; only 0 (Russian) and 1
        /// (English) have entries.
        /// </summary>
        int p_li;
        List<string> p_selectent = new List<string>();        // выбор объекта
        List<string> p_pickedge1 = new List<string>();        // выбор первой границы
        List<string> p_pickedge2 = new List<string>();        // выбор второй границы
        List<string> p_pickenttoconvert = new List<string>(); // выбор объекта 'Диапазон распределения' для преобразования
        List<string> p_converterror = new List<string>();     // объект не преобразован
        List<string> p_convertok = new List<string>();        // объект преобразован
        List<string> p_borderlength = new List<string>();     // длина границы
        List<string> p_pointradius = new List<string>();      // радиус точки
        List<string> p_arrowsize = new List<string>();        // размер стрелки
        List<string> p_style = new List<string>();            // стиль обозначения
        List<string> p_firstedge = new List<string>();        // первая граница
        List<string> p_secondedge = new List<string>();       // вторая граница

        public LanguageAllocationRangeClass(LanguageEnum _li)
        {
            p_li = (int)_li;
            // Prompts start with a newline so each one appears on its own line after earlier
            // output; the labels from p_borderlength onward have none.
            p_selectent.Add("\nВыберите объект:");
            p_selectent.Add("\nSelect entity:");
            p_pickedge1.Add("\nУкажите первую границу:");
            p_pickedge1.Add("\nPick first edge:");
            p_pickedge2.Add("\nУкажите вторую границу:");
            p_pickedge2.Add("\nPick second edge:");
            // The conversion prompt reads from p_pickenttoconvert but is exposed as
            // SelectEntToConvert, so search by field name when changing this text.
            p_pickenttoconvert.Add("\nВыберите объект 'Диапазон распределения':");
            p_pickenttoconvert.Add("\nSelect entity 'Allocation Range':");
            // The failure and success messages are paired so either outcome can be reported in the
            // same language as the prompt that started the conversion.
            p_converterror.Add("\nНе удалось преобразовать объект 'Диапазон распределения'");
            p_converterror.Add("\nFailed to convert entity 'Allocation Range'");
            p_convertok.Add("\nОбъект 'Диапазон распределения' успешно преобразован.");
            p_convertok.Add("\nEntity 'Allocation Range' successfully converted.");
            // These labels give their units in millimetres, with the letter in parentheses (l, r,
            // s) naming each value.
            p_borderlength.Add("Длина границы (l, мм)");
            p_borderlength.Add("Edge length (l, mm)");
            p_pointradius.Add("Радиус точки (r, мм)");
            p_pointradius.Add("Point radius (r, mm)");
            p_arrowsize.Add("Размер стрелки (s, мм)");
            p_arrowsize.Add("Arrow size (s, mm)");
            p_style.Add("Стиль");
            p_style.Add("Style");
            p_firstedge.Add("Первая граница");
            p_firstedge.Add("First Edge");
            p_secondedge.Add("Вторая граница");
            p_secondedge.Add("Second Edge");
        }
        /// <summary>
        /// Every getter indexes with p_li on each call; a p_li outside 0..1 throws
        /// ArgumentOutOfRangeException from the List indexer.
        /// </summary>
        internal string SelectEnt { get { return p_selectent[p_li]; } }
        internal string PickEdge1 { get { return p_pickedge1[p_li]; } }
        internal string PickEdge2 { get { return p_pickedge2[p_li]; } }
        internal string SelectEntToConvert { get { return p_pickenttoconvert[p_li]; } }
        internal string ConvertError { get { return p_converterror[p_li]; } }
        internal string ConvertOK { get { return p_convertok[p_li]; } }
        internal string BorderLength { get { return p_borderlength[p_li]; } }
        internal string PointRadius { get { return p_pointradius[p_li]; } }
        internal string ArrowSize { get { return p_arrowsize[p_li]; } }
        internal string Style { get { return p_style[p_li]; } }
        internal string FirstEdge { get { return p_firstedge[p_li]; } }
        internal string SecondEdge { get { return p_secondedge[p_li]; } }
    }
}
