using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using Autodesk.AutoCAD.Colors;

namespace SPDS.NET
{
    /// <summary>
    /// Names, tolerances and file paths shared by the whole plug-in.
    /// </summary>
    public static class ConstantClass
    {
        /// <summary>
        /// Application name under which every entity of the plug-in keeps its xdata.
        /// </summary>
        public const string RegAppName = "SPDSNET";
        // Application names of the 2018 to 2022 versions; drawings that carry them are converted.
        public const string RegAppName2018 = "SPDSNET2018";
        public const string RegAppName2019 = "SPDSNET2019";
        public const string RegAppName2020 = "SPDSNET2020";
        public const string RegAppName2021 = "SPDSNET2021";
        public const string RegAppName2022 = "SPDSNET2022";

        // Text styles on the GOST Common font: upright, italic, upright at 0.8 width.
        public const string TextStyleName = "SPDS";
        public const string TextStyle2Name = "SPDS Italic";
        public const string TextStyle3Name = "SPDS Narrow";
        // Dimension styles of the axis grids: linear and angular.
        public const string DimStyleName = "SPDS";
        public const string DimAngularStyleName = "SPDS Angular";

        /// <summary>
        /// Distance and angle tolerance for comparing computed points.
        /// </summary>
        public const double Approx = 1e-6;
        /// <summary>
        /// Bulge of a quarter circle arc segment (tan(90°/4)).
        /// </summary>
        public static readonly double Bulge = Math.Tan(Math.PI / 8);
        /// <summary>
        /// Outline colour of the grip glyphs.
        /// </summary>
        public static readonly EntityColor BorderColor = new EntityColor(0, 0, 0);

        /// <summary>
        /// Letters for naming axes: the Russian alphabet without Ё, З, Й, О, Х, Ц, Ч, Щ, Ъ, Ы, Ь.
        /// </summary>
        public static readonly List<string> LettersRU = new List<string> { "А", "Б", "В", "Г", "Д", "Е", "Ж", "И", "К", "Л", "М", "Н", "П", "Р", "С", "Т", "У", "Ф", "Ш", "Э", "Ю", "Я" };

        // Descriptions of style properties shown under the property grid.
        public const string ReportAnnotativeParam = "Масштабирование объекта в зависимости от масштаба аннотаций";
        public const string ReportTextStyleParam = "Текстовый стиль надписей";
        public const string ReportTextHeightParam = "Высота основного текста";
        public const string ReportSmallTextHeightParam = "Высота дополнительного текста";
        public const string ReportHeightParam = "Высота символа";
        public const string ReportArrowSizeParam = "Размер стрелки";
        public const string ReportArrowThin = "Толщина стрелки";
        public const string ReportShowPlusParam = "Показывать знак «+» у положительных значений";
        public const string ReportPrecisionParam = "Количество знаков после запятой";
        public const string ReportMeasurementScaleParam = "Масштабный коэффициент измеряемых значений";
        public const string ReportVerticalOffsetParam = "Отступ текста по вертикали";
        public const string ReportHorizontalOffsetParam = "Отступ текста по горизонтали";
        public const string ReportOffsetVerticalParam = "Отступ по вертикали";
        public const string ReportOffsetHorizontalParam = "Отступ по горизонтали";
        public const string ReportOffsetAxisParam = "Отступ от оси";
        public const string ReportLineExtParam = "Выступ линии";
        public const string ReportBaseLineExtParam = "Выступ базовой линии";
        public const string ReportMinLineParam = "Минимальная длина линии";
        public const string ReportFragRadiusParam = "Радиус фрагмента";
        public const string ReportThreadParam = "Отображение нити";
        public const string ReportThreadPositionParam = "Положение нити";

        /// <summary>
        /// Shipped files sit in the Template folder beside the plug-in; the user's copies and the
        /// files the plug-in writes sit in the user's application-data folder.
        /// </summary>
        public static class FilePathsClass
        {
            private static readonly string Template = Path.Combine(Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location), "Template");

            /// <summary>
            /// Ends with a directory separator: callers append names to it.
            /// </summary>
            public static readonly string SpdsFolderUser = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), "Autodesk", "SPDS Extension") + Path.DirectorySeparatorChar;
            public static readonly string TechNotes = Path.Combine(Template, "dictionaryNET.xml");
            public static readonly string TechNotesUser = SpdsFolderUser + "dictionaryNET.xml";
            public static readonly string Stamps = Path.Combine(Template, "Stamps", "Stamps.xml");
            public static readonly string StampsUser = Path.Combine(SpdsFolderUser + "Stamps", "Stamps.xml");
            public static readonly string Format = Path.Combine(Template, "Format.xml");
            public static readonly string FormatUser = SpdsFolderUser + "Format.xml";
            public static readonly string StylesUser = SpdsFolderUser + "Styles.xml";
            public static readonly string TablesUser = SpdsFolderUser + "Tables.xml";
            public static readonly string FieldsUser = SpdsFolderUser + "Fields.xml";
            public static readonly string LineTypeFile = Path.Combine(Template, "SPDS.lin");
        }

        /// <summary>
        /// Keys that the older objects carry in their "Telrarex" xdata, one per kind of object.
        /// </summary>
        public static class SPDSNamesClass
        {
            public const string AxisArc = "AxisArc";
            public const string AxisLine = "AxisLine";
            public const string ChainLeader = "ChainLeader";
            public const string CrestedLeader = "CrestedLeader";
            public const string DipKey = "DipKey";
            public const string HoleFilling = "HoleFilling";
            public const string LevelMark = "LevelMark";
            public const string LevelPlanMark = "LevelPlanMark";
            public const string MultiTextLeader = "MultiTextLeader";
            public const string NodalLeader = "NodalLeader";
            public const string NodalSecantLeader = "NodalSecantLeader";
            public const string NodeMark = "NodeMark";
            public const string PositionalLeader = "PositionalLeader";
            public const string WeldLeg = "WeldLeg";
        }
    }
}
