/*
 * Supplies the captions, menu texts and command-line prompts for the axis tools in one of two
 * languages chosen when the object is built. Each private list holds one phrase in several
 * languages, with the Russian text at index 0 and the English text at index 1. The constructor
 * stores the chosen language as an integer index. Every internal property then reads the entry at
 * that index from its list. A list gets its two entries either from its initializer or from Add
 * calls in the constructor, and the result is the same either way.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace SPDS.NET.Language
{
    /// <summary>
    /// Every list holds exactly two entries. To add a language, append a third entry to every list
    /// in the same position, whether the list is filled inline or in the constructor. A list left
    /// at two entries throws when its property is read with the new index.
    /// </summary>
    public class LanguageAxisClass
    {
        /// <summary>
        /// Index into every list, fixed for the object's lifetime because it is readonly and set
        /// only in the constructor. To change the language, build a new instance.
        /// </summary>
        private readonly int p_li;
        /// <summary>
        /// Lists with an initializer are already filled before the constructor body runs, so the
        /// constructor never touches them. Their order is Russian first, then English.
        /// </summary>
        private readonly List<string> p_pickoffset = new List<string>() { "\nУкажите отступ:", "Pick offset:" };
        /// <summary>
        /// The lists created empty here are filled by the constructor with the Russian text first
        /// and the English text second. That Add order sets the index each language maps to.
        /// </summary>
        private readonly List<string> p_pickpoint = new List<string>();
        private readonly List<string> p_pickaxis = new List<string>();
        private readonly List<string> p_pickenttoconvert = new List<string>();
        private readonly List<string> p_pickenttoconvert2 = new List<string>();
        private readonly List<string> p_pickenttoconvertrej = new List<string>();
        private readonly List<string> p_pickenttoconvertrej2 = new List<string>();
        private readonly List<string> p_converterror = new List<string>();

        /// <summary>
        /// Marker menu captions are read through AddMarker and DeleteMarker. The third marker
        /// command, delete last, is added in the constructor.
        /// </summary>
        private readonly List<string> p_addmarker = new List<string>() { "Добавить маркер...", "Add marker..." };
        private readonly List<string> p_deletemarker = new List<string>() { "Удалить маркер", "Delete marker" };
        private readonly List<string> p_deletelastmarker = new List<string>();

        private readonly List<string> p_marker0show = new List<string>();
        private readonly List<string> p_reflect = new List<string>() { "Отразить ось", "Reflect axis" };
        private readonly List<string> p_marker0hide = new List<string>();
        private readonly List<string> p_markertype = new List<string>();
        private readonly List<string> p_type1 = new List<string>();
        private readonly List<string> p_type2 = new List<string>();
        private readonly List<string> p_reflectmarker0 = new List<string>();
        /// <summary>
        /// Prompts that begin with "\n" start on a new line when they are printed. Only some of the
        /// English and Russian pairs match in this respect: p_pickoffset has the newline in Russian
        /// but not in English.
        /// </summary>
        private readonly List<string> p_pickcenter = new List<string>() { "\nУкажите центр:", "\nPick center point:" };
        private readonly List<string> p_enterradius = new List<string>() { "\nВведите радиус:", "\nEnter radius:" };
        private readonly List<string> p_picklinepos = new List<string>() { "\nУкажите положение оси или:", "\nPick line position or:" };
        private readonly List<string> p_enterangle = new List<string>() { "\nВведите угол:", "\nEnter angle:" };
        /// <summary>
        /// The -45 to 45 degree range appears only in this prompt text. No property or method in
        /// this class checks an angle value.
        /// </summary>
        private readonly List<string> p_pickangle = new List<string>() { "\nВведите угол от -45 до 45 град:", "\nPick angle from -45 to 45 degree:" };
        private readonly List<string> p_pickpoint1 = new List<string>();
        private readonly List<string> p_pickstartpoint = new List<string>() { "\nНачальная точка дуги или:", "\nStart arc point or:" };
        private readonly List<string> p_pickpoint2 = new List<string>();

        /// <summary>
        /// Titles for the marker add and edit forms, read through FormMarkerAddText and
        /// FormMarkerEditText. The field name p_foraddtext differs from the property name.
        /// </summary>
        private readonly List<string> p_foraddtext = new List<string>() { "Добавить маркер", "Add marker" };
        private readonly List<string> p_formedittext = new List<string>() { "Изменить маркер", "Edid marker" };

        /// <summary>
        /// The entries from here to p_autoposmarkers are property-grid style captions and carry no
        /// leading newline.
        /// </summary>
        private readonly List<string> p_offsets = new List<string>() { "Отступы", "Offsets" };
        private List<string> p_marker0offset = new List<string>() { "Отступ маркера ориентации", "Orientation marker offset" };
        private readonly List<string> p_marker_dbl_side = new List<string>() { "Маркер с двух сторон", "Double side markers" };
        private readonly List<string> p_marker0side = new List<string>() { "Сторона маркера ориентации", "Orientation marker side" };
        private readonly List<string> p_izlombeg = new List<string>() { "Угол маркера в начале оси", "Start marker angle" };
        private readonly List<string> p_izlomend = new List<string>() { "Угол маркера в конце оси", "End marker angle" };
        private readonly List<string> p_beginoffset = new List<string>() { "Выступ в начале оси", "Start offset" };
        private readonly List<string> p_endoffset = new List<string>() { "Выступ в конце оси", "End offset" };

        /// <summary>
        /// The suffix d pairs with the Digt properties and a pairs with the Alph properties. For
        /// example, p_dimoffsetd is read by DimOffsetDigt and p_dimstepa by DimStepAlph.
        /// </summary>
        private readonly List<string> p_dimoffsetd = new List<string>() { "Отступ размера цифровой оси", "Dimentional offset digital axis" };
        private readonly List<string> p_dimoffseta = new List<string>() { "Отступ размера буквенной оси", "Dimentional offset alphabetical axis" };
        private readonly List<string> p_dimstepd = new List<string>() { "Шаг размера цифровой оси", "Dimentional step digital axis" };
        private readonly List<string> p_dimstepa = new List<string>() { "Шаг размера буквенной оси", "Dimentional step alphabetical axis" };
        private readonly List<string> p_dimstyle = new List<string>() { "Размерный стиль", "Dimension style" };

        /// <summary>
        /// These entries repeat the start and end offset captions of p_beginoffset and p_endoffset,
        /// split into a digital-axis variant and an alphabetical-axis variant.
        /// </summary>
        private readonly List<string> p_beginoffsetdigt = new List<string>() { "Выступ в начале цифровой оси", "Start offset digital axis" };
        private readonly List<string> p_endoffsetdigt = new List<string>() { "Выступ в конце цифровой оси", "End offset digital axis" };
        private readonly List<string> p_beginoffsetalph = new List<string>() { "Выступ в начале буквенной оси", "Start offset alphabetical axis" };
        private readonly List<string> p_endoffsetalph = new List<string>() { "Выступ в конце буквенной оси", "End offset alphabetical axis" };

        /// <summary>
        /// Bend captions come in three sets: one for a single axis and separate ones for digital
        /// and alphabetical axes. Each set's fields end in nothing, d or a, and the matching
        /// properties end in nothing, Digt or Alph.
        /// </summary>
        private readonly List<string> p_begizlom = new List<string>() { "Излом в начале оси", "Start marker bend" };
        private readonly List<string> p_endizlom = new List<string>() { "Излом в конце оси", "End marker bend" };
        private readonly List<string> p_begizlomd = new List<string>() { "Излом в начале цифровой оси", "Start bend digital axis" };
        private readonly List<string> p_endizlomd = new List<string>() { "Излом в конце цифровой оси", "End bend digital axis" };
        private readonly List<string> p_begizloma = new List<string>() { "Излом в начале буквенной оси", "Start bend alphabetical axis" };
        private readonly List<string> p_endizloma = new List<string>() { "Излом в конце буквенной оси", "End bend alphabetical axis" };

        /// <summary>
        /// This field differs from p_marker_dbl_side above by one underscore. MarkerDoubleSide
        /// reads this one, while MarkerDblSide reads p_marker_dbl_side. Check which property a
        /// caller uses before editing either text.
        /// </summary>
        private readonly List<string> p_marker_dblside = new List<string>() { "Маркеры с двух сторон", "Markers on both sides" };
        private readonly List<string> p_autoposmarkers = new List<string>() { "Размещать маркеры автоматически", "Place markers automatically" };

        private readonly List<string> p_marker = new List<string>();
        private readonly List<string> p_markers = new List<string>() { "Маркеры", "Markers" };
        private readonly List<string> p_marker_dir = new List<string>();
        /// <summary>
        /// Prompts for a length value and a marker offset value. Each begins with "\n" in both
        /// languages.
        /// </summary>
        private readonly List<string> p_offsetlen = new List<string>() { "\nДлина выступа:", "\nOffset lenght:" };
        private readonly List<string> p_markeroffset = new List<string>() { "\nОтступ маркера:", "\nMarker offset:" };
        private readonly List<string> p_radial = new List<string>();
        private readonly List<string> p_polar = new List<string>();
        /// <summary>
        /// p_hor is read by the Digital property and p_vert by the Alphabetical property. The field
        /// names do not match the property names.
        /// </summary>
        private readonly List<string> p_hor = new List<string>() { "Цифровые оси", "Digital axis" };
        private readonly List<string> p_vert = new List<string>() { "Буквенные оси", "Alphabetical axis" };
        private readonly List<string> p_add = new List<string>();
        private readonly List<string> p_delete = new List<string>();
        private readonly List<string> p_allstep = new List<string>();
        private readonly List<string> p_fullname = new List<string>();
        private readonly List<string> p_prefix = new List<string>();
        private readonly List<string> p_name = new List<string>();
        private readonly List<string> p_index = new List<string>();
        private readonly List<string> p_offset = new List<string>() { "Отступ", "Offset" };
        private readonly List<string> p_angle = new List<string>() { "Угол", "Angle" };
        private readonly List<string> p_rotation = new List<string>() { "Поворот", "Rotation" };
        private readonly List<string> p_anglestep = new List<string>() { "Шаг угла", "Angle step" };
        private readonly List<string> p_step = new List<string>();
        private readonly List<string> p_ipoint = new List<string>();
        private readonly List<string> p_pickdwg = new List<string>();
        private readonly List<string> p_pick = new List<string>();
        private readonly List<string> p_cindexuse = new List<string>();
        private readonly List<string> p_cindex = new List<string>();
        private readonly List<string> p_axialdims = new List<string>() { "Осевые размеры", "Axial dimensions" };
        private readonly List<string> p_dimchain = new List<string>() { "Размерная цепь", "Dimensional chain" };
        private readonly List<string> p_totaldim = new List<string>() { "Общий размер", "Total dimension" };
        /// <summary>
        /// Tooltip texts read through TipsAngleCw and TipsAngleUcw. The second list initializer is
        /// wrapped onto a new line only for layout.
        /// </summary>
        private readonly List<string> p_angletipcw = new List<string>() { "Угол поворота массива осей ПО часовой стрелке",
                                                                     "Angle of rotation of an array of axes in a clockwise direction" };
        private readonly List<string> p_angletipucw = new List<string>() { "Угол поворота массива осей ПРОТИВ часовой стрелки",
                                                                     "Angle of rotation of an array of axes counterclockwise" };
        /// <summary>
        /// Converts the enum to int and fills the lists that have no initializer. If the enum value
        /// cast to int is not 0 or 1, the constructor still succeeds, but the first property read
        /// throws ArgumentOutOfRangeException from the List indexer.
        /// </summary>
        public LanguageAxisClass(LanguageEnum _li)
        {
            p_li = (int)_li;
            // Each pair of Add calls must stay in this order, Russian then English. Swapping them
            // would make every property show the other language for that phrase.
            p_pickpoint.Add("\nУкажите точку вставки:");
            p_pickpoint.Add("\nPick insertion point:");
            p_pickaxis.Add("\nВыберите объект 'Ось':");
            p_pickaxis.Add("\nSelect 'Separate Axis' entity:");
            p_pickenttoconvert.Add("\nВыберите линию:");
            p_pickenttoconvert.Add("\nSelect Line:");
            p_pickenttoconvert2.Add("\nВыберите дугу:");
            p_pickenttoconvert2.Add("\nselect Arc:");
            p_pickenttoconvertrej.Add("\nВыбранный объект должен быть линией.");
            p_pickenttoconvertrej.Add("\nSelected object must be Line entity.");
            p_pickenttoconvertrej2.Add("\nВыбранный объект должен быть дугой.");
            p_pickenttoconvertrej2.Add("\nSelected object must be Arc entity.");
            p_converterror.Add("\nНе удалось преобразовать объект...");
            p_converterror.Add("\nFailed to convert entity...");

            // This list completes the marker command group whose other two entries are set by
            // initializers.
            p_deletelastmarker.Add("Удалить последний маркер");
            p_deletelastmarker.Add("Delete last marker");

            p_marker0show.Add("Добавить маркер ориентации...");
            p_marker0show.Add("Add orientation marker...");
            p_marker0hide.Add("Удалить маркер ориентации...");
            p_marker0hide.Add("Delete orientation marker..");
            p_markertype.Add("Тип маркера");
            p_markertype.Add("Marker type");
            p_type1.Add("Тип 1");
            p_type1.Add("Type 1");
            p_type2.Add("Тип 2");
            p_type2.Add("Type 2");
            p_reflectmarker0.Add("Отразить маркер ориентации");
            p_reflectmarker0.Add("Reflect orientation marker");
            p_pickpoint1.Add("\nУкажите первую точку:");
            p_pickpoint1.Add("\nPick first point:");
            p_pickpoint2.Add("\nУкажите вторую точку:");
            p_pickpoint2.Add("\nPick second point:");

            // Marker and axis type names. p_polar and p_radial are filled here, but their
            // properties are declared in the opposite order further down, Radial before Polar.
            p_marker.Add("Маркер");
            p_marker.Add("Marker");
            p_marker_dir.Add("Маркер направления");
            p_marker_dir.Add("Direction marker");
            p_polar.Add("Полярные оси");
            p_polar.Add("Polar");
            p_radial.Add("Радиальные оси");
            p_radial.Add("Radial");

            // Generic button and column captions, read by Add, Delete, StepAll, FullName, Prefix,
            // Name and Index.
            p_add.Add("Добавить");
            p_add.Add("Add");
            p_delete.Add("Удалить");
            p_delete.Add("Delete");
            p_allstep.Add("Одинаковый шаг");
            p_allstep.Add("Same step");
            p_fullname.Add("Полное имя");
            p_fullname.Add("Full name");
            p_prefix.Add("Префикс");
            p_prefix.Add("Prefix");
            p_name.Add("Имя");
            p_name.Add("Name");
            p_index.Add("Индекс");
            p_index.Add("Index");

            // Step and InsertionPoint read these two lists. p_ipoint is the only source for
            // InsertionPoint.
            p_step.Add("Шаг");
            p_step.Add("Step");
            p_ipoint.Add("Точка вставки");
            p_ipoint.Add("Insertion point");

            // p_pickdwg holds the longer caption for picking in the drawing, and p_pick holds the
            // short one.
            p_pickdwg.Add("Указать на экране");
            p_pickdwg.Add("Pick into drawing");
            p_pick.Add("Указать");
            p_pick.Add("Pick");
            // Two captions about the 'c' index: a label read by CIndexUse and a command text read
            // by CIndex.
            p_cindexuse.Add("Использование индекса 'c'");
            p_cindexuse.Add("'c' index");
            p_cindex.Add("Добавить индекс 'с'");
            p_cindex.Add("Add 'c' index");
        }

        /// <summary>
        /// Each property indexes its list on every read and does not cache the result. For example,
        /// with an index of 1, PickCenter returns p_pickcenter[1], which is "\nPick center point:".
        /// </summary>
        internal string PickOffset => p_pickoffset[p_li];
        internal string PickPoint => p_pickpoint[p_li];
        internal string PickAxis => p_pickaxis[p_li];
        internal string PickEntToConvert => p_pickenttoconvert[p_li];
        internal string PickEntToConvert2 => p_pickenttoconvert2[p_li];
        internal string PickEntToConvertRej => p_pickenttoconvertrej[p_li];
        internal string PickEntToConvertRej2 => p_pickenttoconvertrej2[p_li];
        internal string ConvertError => p_converterror[p_li];
        internal string AddMarker => p_addmarker[p_li];
        internal string DeleteMarker => p_deletemarker[p_li];
        internal string DeleteLastMarker => p_deletelastmarker[p_li];
        internal string Marker0Show => p_marker0show[p_li];
        internal string Reflect => p_reflect[p_li];
        internal string Marker0Hide => p_marker0hide[p_li];
        internal string MarkerType => p_markertype[p_li];
        internal string Type1 => p_type1[p_li];
        internal string Type2 => p_type2[p_li];
        internal string ReflectMarker0 => p_reflectmarker0[p_li];
        internal string PickCenter => p_pickcenter[p_li];
        internal string EnterRadius => p_enterradius[p_li];
        internal string PickLinePosition => p_picklinepos[p_li];
        internal string EnterAngle => p_enterangle[p_li];
        internal string PickAngle => p_pickangle[p_li];
        internal string PickPoint1 => p_pickpoint1[p_li];
        internal string PickStartPoint => p_pickstartpoint[p_li];
        internal string PickPoint2 => p_pickpoint2[p_li];

        /// <summary>
        /// Form titles.
        /// </summary>
        internal string FormMarkerAddText => p_foraddtext[p_li];
        internal string FormMarkerEditText => p_formedittext[p_li];

        /// <summary>
        /// Captions for the offset and bend settings.
        /// </summary>
        internal string Offsets => p_offsets[p_li];
        internal string Marker0Offset => p_marker0offset[p_li];
        internal string MarkerDblSide => p_marker_dbl_side[p_li];
        internal string Marker0Side => p_marker0side[p_li];
        internal string IzlomBegAngle => p_izlombeg[p_li];
        internal string IzlomEndAngle => p_izlomend[p_li];
        internal string BeginOffset => p_beginoffset[p_li];
        internal string EndOffset => p_endoffset[p_li];
        internal string DimOffsetDigt => p_dimoffsetd[p_li];
        internal string DimOffsetAlph => p_dimoffseta[p_li];
        internal string DimStepDigt => p_dimstepd[p_li];
        internal string DimStepAlph => p_dimstepa[p_li];
        internal string DimStyle => p_dimstyle[p_li];
        internal string BeginOffsetDigt => p_beginoffsetdigt[p_li];
        internal string EndOffsetDigt => p_endoffsetdigt[p_li];
        internal string BeginOffsetAlph => p_beginoffsetalph[p_li];
        internal string EndOffsetAlph => p_endoffsetalph[p_li];
        internal string BegIzlom => p_begizlom[p_li];
        internal string EndIzlom => p_endizlom[p_li];
        internal string BegIzlomDigt => p_begizlomd[p_li];
        internal string EndIzlomDigt => p_endizlomd[p_li];
        internal string BegIzlomAlph => p_begizloma[p_li];
        internal string EndIzlomAlph => p_endizloma[p_li];
        internal string MarkerDoubleSide => p_marker_dblside[p_li];
        internal string AutoposMarkers => p_autoposmarkers[p_li];

        /// <summary>
        /// Captions for marker settings, axis kinds and general editing controls.
        /// </summary>
        internal string Marker => p_marker[p_li];
        internal string Markers => p_markers[p_li];
        internal string MarkerDir => p_marker_dir[p_li];
        internal string OffsetLen => p_offsetlen[p_li];
        internal string MarkerOffset => p_markeroffset[p_li];
        internal string Radial => p_radial[p_li];
        internal string Polar => p_polar[p_li];
        /// <summary>
        /// The expression-bodied form has no space before "=&gt;", which changes nothing.
        /// </summary>
        internal string Digital=> p_hor[p_li];
        internal string Alphabetical => p_vert[p_li];
        internal string Add => p_add[p_li];
        internal string Delete => p_delete[p_li];
        internal string StepAll => p_allstep[p_li];
        internal string FullName => p_fullname[p_li];
        internal string Prefix => p_prefix[p_li];
        internal string Name => p_name[p_li];
        internal string Index => p_index[p_li];
        internal string Offset => p_offset[p_li];
        internal string Angle => p_angle[p_li];
        internal string Rotation => p_rotation[p_li];
        internal string AngleStep => p_anglestep[p_li];
        internal string Step => p_step[p_li];
        internal string InsertionPoint => p_ipoint[p_li];
        internal string PickDWG => p_pickdwg[p_li];
        internal string Pick => p_pick[p_li];
        internal string CIndexUse => p_cindexuse[p_li];
        internal string CIndex => p_cindex[p_li];
        /// <summary>
        /// Captions for the axial dimension settings and the two rotation-direction tooltips.
        /// </summary>
        internal string AxialDimensions => p_axialdims[p_li];
        internal string DimensionalChain => p_dimchain[p_li];
        internal string TotalDimension => p_totaldim[p_li];
        internal string TipsAngleCw => p_angletipcw[p_li];
        internal string TipsAngleUcw => p_angletipucw[p_li];
    }
}
