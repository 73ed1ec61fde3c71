/*
 * Holds the labels for the plug-in's property entries and option values in two languages, and
 * returns the one chosen when the object is built. Each label lives in its own list of strings,
 * where entry 0 is the Russian text and entry 1 the English text. Some lists get their pair from a
 * field initializer and the rest from Add calls in the constructor. The constructor also turns the
 * LanguageEnum into an integer, p_li, and each property returns its list's entry at that index.
 * The shown code adds nothing after construction, so a property returns the same string on every
 * call.
 */
using System;
using System.Collections.Generic;

namespace SPDS.NET.Language
{
    /// <summary>
    /// Its labels are read only through internal properties, so code outside this assembly cannot
    /// reach them even though the class itself is public. LanguageClass builds it with the same
    /// enum value it gives its other tables, so one instance serves one language.
    /// </summary>
    public class LanguagePropClass
    {
        /// <summary>
        /// Index into every label list, set once in the constructor. A value of 0 selects the
        /// Russian entry and 1 the English one. A value with no entry in a list is not checked
        /// here. It shows up as an ArgumentOutOfRangeException from the list indexer the first time
        /// that label's property is read.
        /// </summary>
        readonly int p_li;
        /// <summary>
        /// These lists start empty and get their Russian and English entries from the constructor,
        /// in that order. readonly only stops the field from pointing at another list; the contents
        /// could still change. Keeping all Add calls in the constructor is what holds entry 0 as
        /// Russian and entry 1 as English.
        /// </summary>
        readonly List<string> p_app = new List<string>();
        readonly List<string> p_axisline = new List<string>();
        readonly List<string> p_axisarc = new List<string>();
        readonly List<string> p_axislinegrid = new List<string>();
        readonly List<string> p_axisarcgrid = new List<string>();
        readonly List<string> p_poslead = new List<string>();
        readonly List<string> p_mtextlead = new List<string>();
        readonly List<string> p_constrmark = new List<string>();
        readonly List<string> p_nodalleader = new List<string>();
        readonly List<string> p_crestedleader = new List<string>();
        readonly List<string> p_chainleader = new List<string>();
        readonly List<string> p_nodalsecantleader = new List<string>();
        /// <summary>
        /// These back LevelMark and LevelPlanMark. The second field name differs in spelling from
        /// its property, so search by the property name when tracing that label.
        /// </summary>
        readonly List<string> p_levelmark = new List<string>();
        readonly List<string> p_levelpanmark = new List<string>();
        readonly List<string> p_nodemark = new List<string>();
        readonly List<string> p_dipkey = new List<string>();
        readonly List<string> p_holefilling = new List<string>();
        readonly List<string> p_section = new List<string>();
        readonly List<string> p_view = new List<string>();
        readonly List<string> p_viewlabel = new List<string>();
        readonly List<string> p_weldleg = new List<string>();
        readonly List<string> p_weldassembly = new List<string>();
        readonly List<string> p_weldjoint = new List<string>();
        readonly List<string> p_break = new List<string>();
        readonly List<string> p_fragment = new List<string>();
        readonly List<string> p_areamark = new List<string>();
        readonly List<string> p_posmark = new List<string>();
        readonly List<string> p_allocationrange = new List<string>();
        readonly List<string> p_revisionmark = new List<string>();
        readonly List<string> p_endmarker = new List<string>();
        readonly List<string> p_deadjoint = new List<string>();
        /// <summary>
        /// From p_format on, the lists stop naming object types and start labelling single
        /// settings, beginning with the three insertion point coordinates.
        /// </summary>
        readonly List<string> p_format = new List<string>();
        readonly List<string> p_originx = new List<string>();
        readonly List<string> p_originy = new List<string>();
        readonly List<string> p_originz = new List<string>();
        /// <summary>
        /// This list is filled by its initializer, not by the constructor. Field initializers run
        /// before the constructor body, so the list already holds its Russian and English entries
        /// when the constructor starts. Adding to it again in the constructor would put the new
        /// strings at entries 2 and 3, which an index of 0 or 1 never reads.
        /// </summary>
        readonly List<string> p_rotation = new List<string>() { "Угол поворота", "Rotation angle" };
        readonly List<string> p_anno = new List<string>();
        readonly List<string> p_userscale = new List<string>();
        readonly List<string> p_angletype = new List<string>();
        /// <summary>
        /// Also filled by its initializer, and like p_rotation it has no Add call in the
        /// constructor. A label can be moved between the two styles only if its Russian text still
        /// ends up at entry 0.
        /// </summary>
        readonly List<string> p_anglestep = new List<string>() { "Шаг угла", "Angle step" };
        readonly List<string> p_style = new List<string>();
        readonly List<string> p_axisstyle = new List<string>();
        readonly List<string> p_markercount = new List<string>();

        /// <summary>
        /// The numbered marker lists, p_text1 to p_text3, and p_text0 for the orientation marker,
        /// are separate lists with separate properties. Changing one marker's wording leaves the
        /// others unchanged.
        /// </summary>
        readonly List<string> p_text1 = new List<string>();
        readonly List<string> p_text2 = new List<string>();
        readonly List<string> p_text3 = new List<string>();
        /// <summary>
        /// p_text sits among the numbered marker lists but is filled by its initializer and is
        /// general: it returns plain "Текст" or "Text" rather than a label for a particular marker.
        /// </summary>
        readonly List<string> p_text = new List<string>() { "Текст", "Text" };
        readonly List<string> p_text0 = new List<string>();
        /// <summary>
        /// p_name is the general name label, declared among the marker lists. The constructor fills
        /// it on marker 1's lines, together with the orientation marker name, not with the other
        /// general labels.
        /// </summary>
        readonly List<string> p_name = new List<string>();
        /// <summary>
        /// Prefix, name and index lists come in triples per marker: 1 to 3, and 0 for the
        /// orientation marker. A list left with no Add call and no initializer would make its
        /// property throw on first read, so a new triple needs all three pairs added.
        /// </summary>
        readonly List<string> p_prefix1 = new List<string>();
        readonly List<string> p_namemarker = new List<string>();
        readonly List<string> p_name1 = new List<string>();
        readonly List<string> p_index1 = new List<string>();
        readonly List<string> p_prefix2 = new List<string>();
        readonly List<string> p_name2 = new List<string>();
        readonly List<string> p_index2 = new List<string>();
        readonly List<string> p_prefix3 = new List<string>();
        readonly List<string> p_name3 = new List<string>();
        readonly List<string> p_index3 = new List<string>();
        readonly List<string> p_prefix0 = new List<string>();
        readonly List<string> p_name0 = new List<string>();
        readonly List<string> p_index0 = new List<string>();
        readonly List<string> p_textprop = new List<string>();
        readonly List<string> p_textheight = new List<string>();
        /// <summary>
        /// The upper-line and lower-line height labels are filled by their initializers, while
        /// p_textheight and p_stextheight above get their entries in the constructor. All four
        /// lists are separate, so each label can be reworded alone.
        /// </summary>
        readonly List<string> p_textheightup = new List<string>() { "Высота текста верхней строки", "Text height upper line" };
        readonly List<string> p_textheightdown = new List<string>() { "Высота текста нижней строки", "Text height bottom line" };
        readonly List<string> p_stextheight = new List<string>();
        readonly List<string> p_textstyle = new List<string>();
        readonly List<string> p_textrot = new List<string>();
        /// <summary>
        /// p_type1 and p_type2 hold plain "Type 1"/"Type 2" labels, while p_type_1 to p_type_3 hold
        /// marker style labels. The underscore is the only difference between the field names, so
        /// check the constructor line before using one.
        /// </summary>
        readonly List<string> p_type1 = new List<string>();
        readonly List<string> p_type2 = new List<string>();
        readonly List<string> p_type_1 = new List<string>();
        readonly List<string> p_type_2 = new List<string>();
        readonly List<string> p_type_3 = new List<string>();
        readonly List<string> p_yes = new List<string>();
        readonly List<string> p_no = new List<string>();
        readonly List<string> p_marker0 = new List<string>();
        readonly List<string> p_marker1 = new List<string>();
        readonly List<string> p_marker2 = new List<string>();
        readonly List<string> p_marker3 = new List<string>();
        /// <summary>
        /// p_markertype0 is filled by its initializer, while p_markertype1 to p_markertype3 are
        /// filled in the constructor. Their Russian text matches p_type_1 to p_type_3 word for
        /// word, but the English differs ("Marker 1 type" against "Marker 1 style"). The two sets
        /// therefore return equal text only when p_li is 0.
        /// </summary>
        readonly List<string> p_markertype0 = new List<string>() { "Оформление маркера ориентации", "Orientation marker type" };
        readonly List<string> p_markertype1 = new List<string>();
        readonly List<string> p_markertype2 = new List<string>();
        readonly List<string> p_markertype3 = new List<string>();
        readonly List<string> p_textstring = new List<string>();
        readonly List<string> p_textstring1 = new List<string> ();
        readonly List<string> p_textstring2 = new List<string>();
        /// <summary>
        /// The upper-line and bottom-line text labels are filled by their initializers.
        /// p_textstring1 and p_textstring2 just above are separate, constructor-filled lists with
        /// their own English wording ("Text string 1" and "Text string 2").
        /// </summary>
        readonly List<string> p_textupperline = new List<string> () { "Текст верхней строки", "Text upper line" };
        readonly List<string> p_textbotline = new List<string>() { "Текст нижней строки", "Text bottom line" };
        readonly List<string> p_textalignment = new List<string>();
        readonly List<string> p_arrowstyle = new List<string>();
        readonly List<string> p_arrowsize = new List<string>();
        /// <summary>
        /// Ten numbered string labels, plus p_strings for the group. Each has its own property,
        /// String1 to String10, and there is no indexed access, so a caller that needs line k picks
        /// the property by name.
        /// </summary>
        readonly List<string> p_string1 = new List<string>();
        readonly List<string> p_string2 = new List<string>();
        readonly List<string> p_string3 = new List<string>();
        readonly List<string> p_string4 = new List<string>();
        readonly List<string> p_string5 = new List<string>();
        readonly List<string> p_string6 = new List<string>();
        readonly List<string> p_string7 = new List<string>();
        readonly List<string> p_string8 = new List<string>();
        readonly List<string> p_string9 = new List<string>();
        readonly List<string> p_string10 = new List<string>();
        readonly List<string> p_strings = new List<string>();
        readonly List<string> p_nodenumber = new List<string>();
        readonly List<string> p_sheetnumber = new List<string>();
        readonly List<string> p_nodeaddress = new List<string>();
        readonly List<string> p_radiush = new List<string>();
        /// <summary>
        /// Filled by its initializer, between two radius lists that the constructor fills. The
        /// three lists are read by RadiusH, FragmentRadius and RadiusV and share nothing.
        /// </summary>
        readonly List<string> p_fragmentradius = new List<string>() { "Радиус обозначения фрагмента", "Fragment radius" };
        readonly List<string> p_radiusv = new List<string>();
        readonly List<string> p_lineorient = new List<string>();
        /// <summary>
        /// Filled by its initializer. It is a separate label from p_lineorient just above, which
        /// the constructor fills and LineOrientation reads.
        /// </summary>
        readonly List<string> p_shelfheight = new List<string>() { "Высота полки", "Shelf height" };
        readonly List<string> p_value = new List<string>();
        readonly List<string> p_newvalue = new List<string>();
        readonly List<string> p_comments = new List<string>();
        readonly List<string> p_showplus = new List<string>();
        readonly List<string> p_precision = new List<string>();
        readonly List<string> p_bordertype = new List<string>();
        readonly List<string> p_diameter = new List<string>() { "Диаметр", "Diameter" };
        readonly List<string> p_onplan = new List<string>();
        readonly List<string> p_cone = new List<string>();
        /// <summary>
        /// p_ratio to p_degree, with p_arbitrary declared just above them, are option labels read
        /// by Ratio, Arbitrary, Decimal, Percent, Permille and Degree. p_arbitrary is added in the
        /// constructor far from the others, among the arrow and alignment lines.
        /// </summary>
        readonly List<string> p_ratio = new List<string>();
        readonly List<string> p_arbitrary = new List<string>();
        readonly List<string> p_decimal = new List<string>();
        readonly List<string> p_percent = new List<string>();
        readonly List<string> p_permille = new List<string>();
        readonly List<string> p_degree = new List<string>();
        readonly List<string> p_q1 = new List<string>();
        readonly List<string> p_q2 = new List<string>();
        readonly List<string> p_q3 = new List<string>();
        readonly List<string> p_q4 = new List<string>();
        readonly List<string> p_thread = new List<string>();
        readonly List<string> p_threadoffset = new List<string>();
        readonly List<string> p_axisoffset = new List<string>();
        readonly List<string> p_startoffset = new List<string>();
        readonly List<string> p_marker0side = new List<string>();
        readonly List<string> p_lefttoright = new List<string>();
        readonly List<string> p_righttoleft = new List<string>();
        readonly List<string> p_prefix = new List<string>();
        readonly List<string> p_symbol = new List<string>();
        readonly List<string> p_sectiondir = new List<string>();
        readonly List<string> p_viewdir = new List<string>();
        /// <summary>
        /// p_view2 and p_section both hold "Section" as their English entry but differ in Russian
        /// ("Разрез" against "Сечение/разрез"). With p_li 1, View2 and Section return equal text.
        /// </summary>
        readonly List<string> p_view2 = new List<string>();
        readonly List<string> p_sectionlabel = new List<string>() { "Обозначение разреза", "Section Label" };
        readonly List<string> p_mask = new List<string>();
        /// <summary>
        /// The measurement scale, hatch type and symbol type labels are filled by their
        /// initializers and have no Add calls in the constructor.
        /// </summary>
        readonly List<string> p_measurementscale = new List<string>() { "Масштаб измерений", "Measurement scale" };
        readonly List<string> p_hatchtype = new List<string>() { "Тип штриха", "Hatch type" };
        readonly List<string> p_symboltype = new List<string>() { "Тип символа", "Symbol type" };
        /// <summary>
        /// Labels for the start and end marker angles. The text itself names the angles a1 and a2
        /// and gives the unit as degrees. Any change to how these angles are named or measured has
        /// to be made in both language entries of both lists.
        /// </summary>
        readonly List<string> p_izlombeg = new List<string> () { "Угол маркера в начале оси (a1, градусы)",  "Start marker angle (a1, degree)"};
        readonly List<string> p_izlomend = new List<string> () { "Угол маркера в конце оси (а2, градусы)", "End marker angle (a2, degree)" };
        readonly List<string> p_halfarrow = new List<string>();
        readonly List<string> p_point = new List<string>();
        readonly List<string> p_res = new List<string>();
        readonly List<string> p_angle = new List<string>();
        readonly List<string> p_arrow = new List<string>();
        readonly List<string> p_oarrow = new List<string>();
        readonly List<string> p_carrow = new List<string>();
        readonly List<string> p_right = new List<string>();
        readonly List<string> p_left = new List<string>();
        readonly List<string> p_right2 = new List<string>();
        readonly List<string> p_left2 = new List<string>();
        readonly List<string> p_center = new List<string>();
        readonly List<string> p_up = new List<string>();
        readonly List<string> p_down = new List<string>();
        /// <summary>
        /// Filled by their initializers, unlike the direction, alignment and frame lists around
        /// them, which the constructor fills.
        /// </summary>
        readonly List<string> p_intermittent = new List<string>() { "Прерывистый", "Intermittent" };
        readonly List<string> p_continuous = new List<string>() { "Непрерывный", "Continuous" };
        readonly List<string> p_none = new List<string>();
        readonly List<string> p_underline = new List<string>();
        readonly List<string> p_frame = new List<string>();
        /// <summary>
        /// Filled by their initializers with the same text the constructor adds to p_yes and p_no.
        /// They are still separate lists, so editing one pair leaves the other unchanged.
        /// </summary>
        readonly List<string> p_true = new List<string>() { "Да", "Yes" };
        readonly List<string> p_false = new List<string>() { "Нет", "No" };
        readonly List<string> p_portrait = new List<string>();
        readonly List<string> p_landscape = new List<string>();
        /// <summary>
        /// p_0 to p_15 hold sixteen weld seam labels whose order follows a fixed pattern. Adding 8
        /// switches angular to butt, 4 switches factory to mounting, 2 switches solid to discrete,
        /// and 1 switches visible to invisible. For example, 13 = 8 + 4 + 1 gives the butt,
        /// mounting, solid, invisible label, and 6 = 4 + 2 gives angular, mounting, discrete,
        /// visible.
        /// </summary>
        readonly List<string> p_0 = new List<string>();
        readonly List<string> p_1 = new List<string>();
        readonly List<string> p_2 = new List<string>();
        readonly List<string> p_3 = new List<string>();
        readonly List<string> p_4 = new List<string>();
        readonly List<string> p_5 = new List<string>();
        readonly List<string> p_6 = new List<string>();
        readonly List<string> p_7 = new List<string>();
        readonly List<string> p_8 = new List<string>();
        readonly List<string> p_9 = new List<string>();
        readonly List<string> p_10 = new List<string>();
        readonly List<string> p_11 = new List<string>();
        readonly List<string> p_12 = new List<string>();
        readonly List<string> p_13 = new List<string>();
        readonly List<string> p_14 = new List<string>();
        readonly List<string> p_15 = new List<string>();
        /// <summary>
        /// p_nosign and p_nosign2 get the same text in both languages ("Отсутствует" and "No sign")
        /// but are separate lists read by separate properties. In the field order, p_nosign comes
        /// before three seam option lists, and p_nosign2 comes before the chain and staggered
        /// intermittent lists.
        /// </summary>
        readonly List<string> p_nosign = new List<string>();
        readonly List<string> p_cutenforcement = new List<string>();
        readonly List<string> p_noclosedcontour = new List<string>();
        readonly List<string> p_smoothtransition = new List<string>();
        readonly List<string> p_nosign2 = new List<string>();
        readonly List<string> p_chainsign = new List<string>();
        readonly List<string> p_chesssign = new List<string>();
        /// <summary>
        /// Five hatch kind labels. They hold plain strings, and this class converts nothing between
        /// them and any enum.
        /// </summary>
        readonly List<string> p_boundingformenum = new List<string>();
        readonly List<string> p_waterproofingenum = new List<string>();
        readonly List<string> p_groundborderenum = new List<string>();
        readonly List<string> p_thermoinsulationenum = new List<string>();
        readonly List<string> p_hatchstripenum = new List<string>();
        /// <summary>
        /// Seven weld joint type labels, from a lap joint of two rods to angular joints of two
        /// plates with and without bevel. Each is read by the property whose name matches the
        /// field.
        /// </summary>
        readonly List<string> p_lapboltbolt = new List<string>();
        readonly List<string> p_lapboltplate = new List<string>();
        readonly List<string> p_lapPlatePlate = new List<string>();
        readonly List<string> p_buttplateplate = new List<string>();
        readonly List<string> p_tavrplateplate = new List<string>();
        readonly List<string> p_angularplateplatenobevel = new List<string>();
        readonly List<string> p_angularplateplatebevel = new List<string>();
        /// <summary>
        /// Linear, curvilinear and cylindrical labels, then first, second and both. All six are
        /// filled by the last Add lines of the constructor.
        /// </summary>
        readonly List<string> p_linear = new List<string>();
        readonly List<string> p_curvilinear = new List<string>();
        readonly List<string> p_cylindrical = new List<string>();
        readonly List<string> p_first = new List<string>();
        readonly List<string> p_second = new List<string>();
        readonly List<string> p_both = new List<string>();
        /// <summary>
        /// Fills the lists that their declarations leave empty, one line per label, with the
        /// Russian Add before the English Add. Only the order of the two calls within a list
        /// matters; where a line sits in the constructor does not, because every line runs before
        /// the object is returned. Lists that already have an initializer get no Add call here.
        /// </summary>
        public LanguagePropClass(LanguageEnum _li)
        {
            // The cast runs once. Every property then indexes with this integer, so the enum's
            // underlying number, not its name, decides which entry is read: 0 reads the Russian
            // text and 1 the English text.
            p_li = (int)_li;
            // Each line adds entry 0 (Russian) and then entry 1 (English) to one list. Swapping
            // the two calls on a line would swap the languages for that label only, and nothing
            // else would show it.
            p_app.Add("СПДС"); p_app.Add("SPDS");
            p_axisline.Add("Отдельная ось"); p_axisline.Add("Separate Axis");
            p_axisarc.Add("Дуговая ось"); p_axisarc.Add("Arc Axis");
            p_axislinegrid.Add("Массив координационных осей"); p_axislinegrid.Add("Orthogonal Grid Plan");
            p_axisarcgrid.Add("Массив полярных осей"); p_axisarcgrid.Add("Polar Grid Plan");
            p_poslead.Add("Позиционная выноска"); p_poslead.Add("Positional Leader");
            p_mtextlead.Add("Выноска для многослойных конструкций"); p_mtextlead.Add("Multi Text Leader");
            p_constrmark.Add("Маркировка линейных конструкций"); p_constrmark.Add("Line Construction Mark");
            p_nodalleader.Add("Узловая выноска"); p_nodalleader.Add("Nodal Leader");
            p_crestedleader.Add("Гребенчатая выноска"); p_crestedleader.Add("Crested Leader");
            p_chainleader.Add("Цепная выноска"); p_chainleader.Add("Chain Leader");
            p_nodalsecantleader.Add("Узловая секущая выноска"); p_nodalsecantleader.Add("Nodal Secant Leader");
            p_levelmark.Add("Отметка уровня"); p_levelmark.Add("Level Mark");
            p_levelpanmark.Add("Отметка уровня на плане"); p_levelpanmark.Add("Level Mark On Plan");
            p_nodemark.Add("Обозначение узла");p_nodemark.Add("Node Mark");
            p_dipkey.Add("Обозначение уклона"); p_dipkey.Add("Dip Mark");
            p_holefilling.Add("Заливка отверстий"); p_holefilling.Add("Hole Filling");
            p_section.Add("Сечение/разрез"); p_section.Add("Section");
            p_view.Add("Вид"); p_view.Add("View");
            p_viewlabel.Add("Обозначение вида");p_viewlabel.Add("View Label");
            p_weldleg.Add("Сварной катет"); p_weldleg.Add("Weld Leg");
            p_weldassembly.Add("Сварное соединение"); p_weldassembly.Add("Weld Assembly");
            p_weldjoint.Add("Сварной шов"); p_weldjoint.Add("Weld Joint");
            p_break.Add("Обрывы"); p_break.Add("Break");
            p_break.Add("Обрывы"); p_break.Add("Break");
            p_fragment.Add("Обозначение фрагмента"); p_fragment.Add("Fragment Mark");
            p_areamark.Add("Обозначение помещения"); p_areamark.Add("Area Mark");
            p_posmark.Add("Позиционный маркер"); p_posmark.Add("Positional Mark");
            p_allocationrange.Add("Диапазон рапсределения"); p_allocationrange.Add("Allocation Range");
            p_revisionmark.Add("Маркер изменения"); p_revisionmark.Add("Revision Mark");
            p_endmarker.Add("Конечный маркер"); p_endmarker.Add("End Marker");
            p_deadjoint.Add("Неразъемное соединение"); p_deadjoint.Add("Dead Joint");
            p_format.Add("Формат"); p_format.Add("Format");
            // The three insertion point labels differ only in the final axis letter, which is the
            // same in both languages.
            p_originx.Add("Точка вставки X"); p_originx.Add("Insertion point X");
            p_originy.Add("Точка вставки Y"); p_originy.Add("Insertion point Y");
            p_originz.Add("Точка вставки Z"); p_originz.Add("Insertion point Z");
            p_anno.Add("Аннотативный"); p_anno.Add("Annotative");
            p_userscale.Add("Масштаб"); p_userscale.Add("Scale");
            p_angletype.Add("Обозначение угла"); p_angletype.Add("Angle designation");
            p_style.Add("Стиль"); p_style.Add("Style");
            p_axisstyle.Add("Стиль отдельной оси"); p_axisstyle.Add("Separate Axis style");
            p_markercount.Add("Количество маркеров"); p_markercount.Add("Marker count");
            // Marker 1's text, prefix, name and index are added here, along with the general name
            // and the orientation marker name. Markers 2 and 3 and the orientation marker follow
            // below in the same grouping.
            p_text1.Add("Текст маркера 1"); p_text1.Add("Marker 1 text");
            p_prefix1.Add("Префикс имени 1"); p_prefix1.Add("Name 1 prefix");
            p_name.Add("Имя"); p_name.Add("Name");
            p_namemarker.Add("Имя маркера ориентации"); p_namemarker.Add("Orientation marker name");
            p_name1.Add("Имя оси 1"); p_name1.Add("Axis 1 name");
            p_index1.Add("Индекс имени 1"); p_index1.Add("Name 1 index");
            p_text2.Add("Текст маркера 2"); p_text2.Add("Marker 2 text");
            p_prefix2.Add("Префикс имени 2"); p_prefix2.Add("Name prefix 2");
            p_name2.Add("Имя оси 2"); p_name2.Add("Axis 2 name");
            p_index2.Add("Индекс имени 2"); p_index2.Add("Name index 2");
            p_text3.Add("Текст маркера 3"); p_text3.Add("Marker 3 text");
            p_prefix3.Add("Префикс имени 3"); p_prefix3.Add("Name prefix 3");
            p_name3.Add("Имя оси 3"); p_name3.Add("Axis 3 name");
            p_index3.Add("Индекс имени 3"); p_index3.Add("Name index 3");
            p_text0.Add("Текст маркера ориентации"); p_text0.Add("Orientation marker text");
            p_prefix0.Add("Префикс имени маркера ориентации"); p_prefix0.Add("Orientation marker prefix");
            p_name0.Add("Имя оси маркера ориентации"); p_name0.Add("Orientation marker axis name");
            p_index0.Add("Индекс имени маркера ориентации"); p_index0.Add("Orientation marker index");
            p_textprop.Add("Параметры текста"); p_textprop.Add("Text settings");
            p_textheight.Add("Высота текста"); p_textheight.Add("Text height");
            p_stextheight.Add("Высота малого текста"); p_stextheight.Add("Small text height");
            p_textstyle.Add("Стиль текста"); p_textstyle.Add("Text style");
            p_textrot.Add("Поворот текста"); p_textrot.Add("Text rotation");
            p_type1.Add("Тип 1");p_type1.Add("Type 1");
            p_type2.Add("Тип 2");p_type2.Add("Type 2");
            p_type_1.Add("Оформление маркера 1"); p_type_1.Add("Marker 1 style");
            p_type_2.Add("Оформление маркера 2"); p_type_2.Add("Marker 2 style");
            p_type_3.Add("Оформление маркера 3"); p_type_3.Add("Marker 3 style");
            p_yes.Add("Да"); p_yes.Add("Yes");
            p_no.Add("Нет"); p_no.Add("No");
            p_marker0.Add("Маркер ориентации"); p_marker0.Add("Orientation marker");
            p_marker1.Add("Маркер 1"); p_marker1.Add("Marker 1");
            p_marker2.Add("Маркер 2"); p_marker2.Add("Marker 2");
            p_marker3.Add("Маркер 3"); p_marker3.Add("Marker 3");
            p_markertype1.Add("Оформление маркера 1"); p_markertype1.Add("Marker 1 type");
            p_markertype2.Add("Оформление маркера 2"); p_markertype2.Add("Marker 2 type");
            p_markertype3.Add("Оформление маркера 3"); p_markertype3.Add("Marker 3 type");
            p_textstring.Add("Текстовая строка"); p_textstring.Add("Text string");
            p_textstring1.Add("Первая строка"); p_textstring1.Add("Text string 1");
            p_textstring2.Add("Вторая строка"); p_textstring2.Add("Text string 2");
            p_textalignment.Add("Выравнивание текста"); p_textalignment.Add("Text alignment");
            p_arrowstyle.Add("Тип стрелки"); p_arrowstyle.Add("Arrow type");
            p_arrowsize.Add("Размер стрелки"); p_arrowsize.Add("Arrow size");
            // Each string label is a word followed by its number in both languages, so String7
            // returns "Строка 7" or "String 7".
            p_string1.Add("Строка 1"); p_string1.Add("String 1");
            p_string2.Add("Строка 2"); p_string2.Add("String 2");
            p_string3.Add("Строка 3"); p_string3.Add("String 3");
            p_string4.Add("Строка 4"); p_string4.Add("String 4");
            p_string5.Add("Строка 5"); p_string5.Add("String 5");
            p_string6.Add("Строка 6"); p_string6.Add("String 6");
            p_string7.Add("Строка 7"); p_string7.Add("String 7");
            p_string8.Add("Строка 8"); p_string8.Add("String 8");
            p_string9.Add("Строка 9"); p_string9.Add("String 9");
            p_string10.Add("Строка 10"); p_string10.Add("String 10");
            p_strings.Add("Строки"); p_strings.Add("Strings");
            p_nodenumber.Add("Номер узла"); p_nodenumber.Add("Node number");
            p_sheetnumber.Add("Номер листа"); p_sheetnumber.Add("Sheet number");
            p_nodeaddress.Add("Адрес узла"); p_nodeaddress.Add("Node address");
            // The horizontal and vertical radius labels are added here. The fragment radius list
            // declared between them is filled by its initializer, so it has no line here.
            p_radiush.Add("Радиус горизонтальный"); p_radiush.Add("Horizontal radius");
            p_radiusv.Add("Радиус вертикальный"); p_radiusv.Add("Alphabetical radius");
            p_lineorient.Add("Положение полки"); p_lineorient.Add("Line orientation");
            // Value is the plain value label and NewValue the override text label. Both are only
            // captions; nothing here formats an actual value.
            p_value.Add("Значение"); p_value.Add("Value");
            p_newvalue.Add("Переопределение текста"); p_newvalue.Add("Override text");
            p_comments.Add("Примечание"); p_comments.Add("Comment");
            p_showplus.Add("Показывать плюс"); p_showplus.Add("Show plus");
            p_precision.Add("Точность"); p_precision.Add("Precision");
            p_bordertype.Add("Тип границы"); p_bordertype.Add("Border type");
            p_onplan.Add("На плане"); p_onplan.Add("On plane");
            p_cone.Add("Конусность"); p_cone.Add("Cone");
            p_ratio.Add("Отношение"); p_ratio.Add("Ratio");
            p_decimal.Add("Десятичный"); p_decimal.Add("Decimal");
            p_percent.Add("Процент"); p_percent.Add("Percent");
            p_permille.Add("Промилле"); p_permille.Add("Permille");
            p_degree.Add("Градус"); p_degree.Add("Degree");
            // The quadrant labels carry their number in both languages, so Q1 to Q4 can be told
            // apart in either language.
            p_q1.Add("Квадрант 1"); p_q1.Add("Quadrant 1");
            p_q2.Add("Квадрант 2"); p_q2.Add("Quadrant 2");
            p_q3.Add("Квадрант 3"); p_q3.Add("Quadrant 3");
            p_q4.Add("Квадрант 4"); p_q4.Add("Quadrant 4");
            p_thread.Add("Резьба"); p_thread.Add("Thread");
            p_threadoffset.Add("Смещение резьбы"); p_threadoffset.Add("Thread offset");
            p_axisoffset.Add("Выступ осей"); p_axisoffset.Add("Axis extension");
            p_startoffset.Add("Выступ в начале оси"); p_startoffset.Add("Start offset");
            p_marker0side.Add("Сторона маркера ориентации"); p_marker0side.Add("Orientation marker side");
            p_lefttoright.Add("Слева направо"); p_lefttoright.Add("Left To Right");
            p_righttoleft.Add("Справа налево"); p_righttoleft.Add("Right To Left");
            p_prefix.Add("Префикс"); p_prefix.Add("Prefix");
            p_symbol.Add("Обозначение"); p_symbol.Add("Symbol");
            // Section direction and view direction labels, then p_view2. Its English "Section"
            // equals the English entry of p_section, which is added further up.
            p_sectiondir.Add("Направление сечения"); p_sectiondir.Add("Section direction");
            p_viewdir.Add("Направление взгляда"); p_viewdir.Add("View direction");
            p_view2.Add("Разрез"); p_view2.Add("Section");
            p_mask.Add("Маскировка"); p_mask.Add("Mask");
            // The labels added from here to the closed arrow line are separate lists, read by
            // HalfArrow, Point, Resection, Angle, Arrow, OpenArrow and ClosedArrow.
            p_halfarrow.Add("Полустрелка"); p_halfarrow.Add("Half Arrow");
            p_point.Add("Точка"); p_point.Add("Point");
            p_res.Add("Засечка"); p_res.Add("Resection");
            p_angle.Add("Угол"); p_angle.Add("Angle");
            p_arrow.Add("Стрелка"); p_arrow.Add("Arrow");
            p_oarrow.Add("Открытая стрелка"); p_oarrow.Add("Open Arrow");
            p_carrow.Add("Закрытая стрелка"); p_carrow.Add("Closed Arrow");
            p_arbitrary.Add("Произвольный"); p_arbitrary.Add("Arbitrary");
            // p_right and p_left get alignment wording in Russian, and p_right2 and p_left2 get
            // direction wording. The English words are the same for both pairs.
            p_right.Add("По правому краю"); p_right.Add("Right");
            p_left.Add("По левому краю"); p_left.Add("Left");
            p_right2.Add("Вправо"); p_right2.Add("Right");
            p_left2.Add("Влево"); p_left2.Add("Left");
            p_center.Add("По центру"); p_center.Add("Center");
            p_up.Add("Вверх"); p_up.Add("Up");
            p_down.Add("Вниз"); p_down.Add("Down");
            // Added as "Нет", the same Russian text that p_no and p_false hold, while its English
            // entry is "None" rather than "No".
            p_none.Add("Нет"); p_none.Add("None");
            p_underline.Add("Подчеркнутая"); p_underline.Add("Underline");
            p_frame.Add("Рамка"); p_frame.Add("Frame");
            p_portrait.Add("Книжный"); p_portrait.Add("Portrait");
            p_landscape.Add("Альбомный"); p_landscape.Add("Landscape");
            // Each of the sixteen lines fills one of p_0 to p_15 in numeric order. The Russian and
            // English words come in the same order: joint kind, then place, then line type, then
            // visibility.
            p_0.Add("Угловой заводской сплошной видимый"); p_0.Add("Angular Factory Solid Visible");
            p_1.Add("Угловой заводской сплошной невидимый"); p_1.Add("Angular Factory Solid Invisible");
            p_2.Add("Угловой заводской прерывистый видимый"); p_2.Add("Angular Factory Discrete Visible");
            p_3.Add("Угловой заводской прерывистый невидимый"); p_3.Add("Angular Factory Discrete Invisible");
            p_4.Add("Угловой монтажный сплошной видимый"); p_4.Add("Angular Mounting Solid Visible");
            p_5.Add("Угловой монтажный сплошной невидимый"); p_5.Add("Angular Mounting Solid Invisible");
            p_6.Add("Угловой монтажный прерывистый видимый"); p_6.Add("Angular Mounting Discrete Visible");
            p_7.Add("Угловой монтажный прерывистый невидимый"); p_7.Add("Angular Mounting Discrete Invisible");
            p_8.Add("Стыковой заводской сплошной видимый"); p_8.Add("Butt Factory Solid Visible");
            p_9.Add("Стыковой заводской сплошной невидимый"); p_9.Add("Butt Factory Solid Invisible");
            p_10.Add("Стыковой заводской прерывистый видимый"); p_10.Add("Butt Factory Discrete Visible");
            p_11.Add("Стыковой заводской прерывистый невидимый"); p_11.Add("Butt Factory Discrete Invisible");
            p_12.Add("Стыковой монтажный сплошной видимый"); p_12.Add("Butt Mounting Solid Visible");
            p_13.Add("Стыковой монтажный сплошной невидимый"); p_13.Add("Butt Mounting Solid Invisible");
            p_14.Add("Стыковой монтажный прерывистый видимый"); p_14.Add("Butt Mounting Discrete Visible");
            p_15.Add("Стыковой монтажный прерывистый невидимый"); p_15.Add("Butt Mounting Discrete Invisible");
            p_nosign.Add("Отсутствует"); p_nosign.Add("No sign");
            p_cutenforcement.Add("Снять усилие шва"); p_cutenforcement.Add("Cut enforcement");
            p_noclosedcontour.Add("Шов по незамкнутой линии"); p_noclosedcontour.Add("No closed contour");
            p_smoothtransition.Add("Плавный переход"); p_smoothtransition.Add("Smooth transition");
            p_nosign2.Add("Отсутствует"); p_nosign2.Add("No sign");
            p_chainsign.Add("Прерывистый с цепным расположением"); p_chainsign.Add("Intermittent with chain location");
            p_chesssign.Add("Прерывистый с шахматным расположением"); p_chesssign.Add("Intermittent staggered");
            // The five hatch kind labels are added in the same order their fields are declared.
            p_boundingformenum.Add("Граничная штриховка"); p_boundingformenum.Add("Bounding form");
            p_waterproofingenum.Add("Гидроизоляция"); p_waterproofingenum.Add("Waterp proofing");
            p_groundborderenum.Add("Граница грунта"); p_groundborderenum.Add("Ground border");
            p_thermoinsulationenum.Add("Термоизоляция"); p_thermoinsulationenum.Add("Thermo insulation");
            p_hatchstripenum.Add("Штриховая полоса"); p_hatchstripenum.Add("Hatch strip");
            // The joint type lines are in the same order as their fields, from two rods to angular
            // plate joints.
            p_lapboltbolt.Add("Нахлесточное двух стержней"); p_lapboltbolt.Add("Lap Bolt-Bolt");
            p_lapboltplate.Add("Нахлесточное стержня и пластины"); p_lapboltplate.Add("Lap Bolt-Plate");
            p_lapPlatePlate.Add("Нахлесточное двух пластин"); p_lapPlatePlate.Add("Lap Plate-Plate");
            p_buttplateplate.Add("Стыковое двух пластин"); p_buttplateplate.Add("Butt Plate-Plate");
            p_tavrplateplate.Add("Тавровое двух пластин"); p_tavrplateplate.Add("Tavr Plate-Plate");
            p_angularplateplatenobevel.Add("Угловое двух пластин без скоса кромок"); p_angularplateplatenobevel.Add("Angular Plate-Plate With No Bevel");
            p_angularplateplatebevel.Add("Угловое двух пластин со скосом кромок"); p_angularplateplatebevel.Add("Angular Plate-Plate With Bevel");
            p_linear.Add("Линейный"); p_linear.Add("Linear");
            p_curvilinear.Add("Криволинейный"); p_curvilinear.Add("Curvilinear");
            p_cylindrical.Add("Цилиндрический"); p_cylindrical.Add("Cylindrical");
            // The last three lists filled. Anything added after this line still runs before any
            // property can be read, because the instance is not handed out until the constructor
            // ends.
            p_first.Add("Первая"); p_first.Add("First");
            p_second.Add("Вторая"); p_second.Add("Second");
            p_both.Add("Обе"); p_both.Add("Both");
        }
        /// <summary>
        /// Each property below reads its list at p_li and returns the string as stored. A list with
        /// no entry at that index makes the property throw ArgumentOutOfRangeException; it does not
        /// fall back to an empty string or to the other language.
        /// </summary>
        internal string App { get { return p_app[p_li]; } }//Имя приложения
        internal string AxisLine { get { return p_axisline[p_li]; } }
        internal string AxisArc { get { return p_axisarc[p_li]; } }
        internal string AxisLineGrid { get { return p_axislinegrid[p_li]; } }
        internal string AxisArcGrid { get { return p_axisarcgrid[p_li]; } }
        /// <summary>
        /// The object type labels here come only from this class's own lists. Nothing in this class
        /// reads from the sibling tables that LanguageClass holds, so the same name in two tables
        /// must be changed in both places.
        /// </summary>
        internal string PositionalLeader { get { return p_poslead[p_li]; } }//Позиционная выноска
        internal string MTextLeader { get { return p_mtextlead[p_li]; } }
        internal string ConstructionLineMark { get { return p_constrmark[p_li]; } }//Маркировка линейных конструкций
        internal string NodalLeader { get { return p_nodalleader[p_li]; } }//Узловая выноска
        internal string CrestedLeader { get { return p_crestedleader[p_li]; } }//Гребенчатая выноска
        internal string ChainLeader { get { return p_chainleader[p_li]; } }//Цепная выноска
        internal string NodalSecantLeader { get { return p_nodalsecantleader[p_li]; } }//Узловая секущая выноска
        internal string LevelMark { get { return p_levelmark[p_li]; } }//Отметка уровня
        internal string LevelPlanMark { get { return p_levelpanmark[p_li]; } }//Отметка уровня на плане
        internal string NodeMark { get { return p_nodemark[p_li]; } }//Обозначение узла
        internal string DipKey { get { return p_dipkey[p_li]; } }//Обозначение уклона
        internal string HoleFilling { get { return p_holefilling[p_li]; } }//Заливка отверстий
        internal string Section { get { return p_section[p_li]; } }//Сечение
        internal string View { get { return p_view[p_li]; } }//Вид
        internal string ViewLabel { get { return p_viewlabel[p_li]; } }//Обозначение вида
        internal string WeldLeg { get { return p_weldleg[p_li]; } }//Сварной катет
        internal string WeldAssembly { get { return p_weldassembly[p_li]; } }//Сварное соединение
        internal string WeldJoint { get { return p_weldjoint[p_li]; } }//Сварной шов
        internal string Break { get { return p_break[p_li]; } }//Обрывы
        internal string Fragment { get { return p_fragment[p_li]; } }//Обозначение фрагмента
        internal string AreaMark { get { return p_areamark[p_li]; } }//Обозначение помещения
        internal string PositionalMark { get { return p_posmark[p_li]; } }//Позиционный маркер
        internal string AllocationRange { get { return p_allocationrange[p_li]; } }//Диапазон рапсределения
        internal string RevisionMark { get { return p_revisionmark[p_li]; } }//Маркер изменения
        internal string EndMarker { get { return p_endmarker[p_li]; } }//Конечный маркер
        internal string DeadJoint { get { return p_deadjoint[p_li]; } }//Неразъемное соединение
        internal string Format { get { return p_format[p_li]; } }//Формат
        /// <summary>
        /// The insertion point labels are three separate properties rather than one indexed by
        /// axis, so each has to be read by name.
        /// </summary>
        internal string OriginX { get { return p_originx[p_li]; } }//Точка вставки X
        internal string OriginY { get { return p_originy[p_li]; } }//Точка вставки Y
        internal string OriginZ { get { return p_originz[p_li]; } }//Точка вствки Z
        /// <summary>
        /// Rotation and AngleStep read lists filled by their initializers. To a caller they behave
        /// like the constructor-filled properties.
        /// </summary>
        internal string Rotation { get { return p_rotation[p_li]; } }//Угол поворота блока
        internal string Anno { get { return p_anno[p_li]; } }//Аннотативный
        internal string UserScale { get { return p_userscale[p_li]; } }//Масштаб
        internal string AngleType { get { return p_angletype[p_li]; } }//Обозначение угла
        internal string AngleStep { get { return p_anglestep[p_li]; } }//Шаг угла
        internal string Style { get { return p_style[p_li]; } }//Стиль
        internal string AxisStyle { get { return p_axisstyle[p_li]; } }//Стиль отдельной оси
        internal string MarkerCount { get { return p_markercount[p_li]; } }//Количество маркеров
        /// <summary>
        /// Text1 to Text3 and Text0 return labels for particular markers, while Text returns the
        /// general text label from its prefilled list.
        /// </summary>
        internal string Text1 { get { return p_text1[p_li]; } }//Текст маркера 1
        internal string Text2 { get { return p_text2[p_li]; } }//Текст маркера 2
        internal string Text3 { get { return p_text3[p_li]; } }//Текст маркера 3
        internal string Text { get { return p_text[p_li]; } }//Текст
        internal string Text0 { get { return p_text0[p_li]; } }//Текст маркера ориентации
        internal string Name { get { return p_name[p_li]; } }//Имя
        internal string Prefix1 { get { return p_prefix1[p_li]; } }//Префикс имени 1
        internal string NameMarker { get { return p_namemarker[p_li]; } }//Имя маркера ориентации
        internal string Name1 { get { return p_name1[p_li]; } }//Имя оси 1
        internal string Index1 { get { return p_index1[p_li]; } }//Индекс имени 1
        internal string Prefix2 { get { return p_prefix2[p_li]; } }//Префикс имени 2
        internal string Name2 { get { return p_name2[p_li]; } }//Имя оси 2
        internal string Index2 { get { return p_index2[p_li]; } }//Индекс имени 2
        internal string Prefix3 { get { return p_prefix3[p_li]; } }//Префикс имени 3
        internal string Name3 { get { return p_name3[p_li]; } }//Имя оси 3
        internal string Index3 { get { return p_index3[p_li]; } }//Индекс имени 3
        internal string Prefix0 { get { return p_prefix0[p_li]; } }//Префикс имени маркера ориентации
        internal string Name0 { get { return p_name0[p_li]; } }//Имя оси маркера ориентации
        internal string Index0 { get { return p_index0[p_li]; } }//Индекс имени маркера ориентации
        internal string TextProp { get { return p_textprop[p_li]; } }//Параметры текста
        /// <summary>
        /// These four height labels have four backing lists that share no storage, so changing one
        /// leaves the others as they are.
        /// </summary>
        internal string TextHeight { get { return p_textheight[p_li]; } }//Высота текста
        internal string TextHeightUp { get { return p_textheightup[p_li]; } }//Высота текста верхней строки
        internal string TextHeightDown { get { return p_textheightdown[p_li]; } }//Высота текста нижней строки
        internal string SmallTextHeight { get { return p_stextheight[p_li]; } }//Высота малого текста
        internal string TextStyle { get { return p_textstyle[p_li]; } }//Стиль текста
        internal string TextRot { get { return p_textrot[p_li]; } }//Поворот текста
        /// <summary>
        /// Type1 and Type2 return plain type numbers, and Type_1 to Type_3 return marker style
        /// labels. With p_li 1, Type_2 returns "Marker 2 style", not "Type 2".
        /// </summary>
        internal string Type1 { get { return p_type1[p_li]; } }//Тип 1
        internal string Type2 { get { return p_type2[p_li]; } }//Тип 2
        internal string Type_1 { get { return p_type_1[p_li]; } }//Оформление маркера 1
        internal string Type_2 { get { return p_type_2[p_li]; } }//Офомрление маркера 2
        internal string Type_3 { get { return p_type_3[p_li]; } }//Оформление маркера 3
        /// <summary>
        /// Yes and No return the same text as True and False in both languages, though they read
        /// different lists. Editing one pair's strings leaves the other pair unchanged.
        /// </summary>
        internal string Yes { get { return p_yes[p_li]; } }//Да
        internal string No { get { return p_no[p_li]; } }//Нет
        internal string Marker0 { get { return p_marker0[p_li]; } }//Маркер ориентации
        internal string Marker1 { get { return p_marker1[p_li]; } }//Маркер 1
        internal string Marker2 { get { return p_marker2[p_li]; } }//Маркер 2
        internal string Marker3 { get { return p_marker3[p_li]; } }//Маркер 3
        /// <summary>
        /// MarkerType0 reads a prefilled list and MarkerType1 to MarkerType3 read
        /// constructor-filled ones; callers see no difference. With p_li 0, MarkerType2 returns the
        /// same text as Type_2.
        /// </summary>
        internal string MarkerType0 { get { return p_markertype0[p_li]; } }//Оформление маркера ориентации
        internal string MarkerType1 { get { return p_markertype1[p_li]; } }//Оформление маркера 1
        internal string MarkerType2 { get { return p_markertype2[p_li]; } }//Оформление маркера 2
        internal string MarkerType3 { get { return p_markertype3[p_li]; } }//Оформление маркера 3
        internal string TextString { get { return p_textstring[p_li]; } }//Текстовая строка
        internal string TextString1 { get { return p_textstring1[p_li]; } }//Первая строка
        internal string TextString2 { get { return p_textstring2[p_li]; } }//Вторая строка
        /// <summary>
        /// TextUpperLine and TextBottomLine read prefilled lists. TextString1 and TextString2 just
        /// above read constructor-filled ones with different wording.
        /// </summary>
        internal string TextUpperLine { get { return p_textupperline[p_li]; } }//Текст верхней строки
        internal string TextBottomLine { get { return p_textbotline[p_li]; } }//Текст нижней строки
        internal string TextAlignment { get { return p_textalignment[p_li]; } }//Выравнивание текста
        internal string ArrowStyle { get { return p_arrowstyle[p_li]; } }//Тип стрелки
        internal string ArrowSize { get { return p_arrowsize[p_li]; } }//Размер стрелки
        /// <summary>
        /// The ten string properties differ only in which list they read. With p_li 1, String10
        /// returns "String 10".
        /// </summary>
        internal string String1 { get { return p_string1[p_li]; } }//Строка 1
        internal string String2 { get { return p_string2[p_li]; } }//Строка 2
        internal string String3 { get { return p_string3[p_li]; } }//Строка 3
        internal string String4 { get { return p_string4[p_li]; } }//Строка 4
        internal string String5 { get { return p_string5[p_li]; } }//Строка 5
        internal string String6 { get { return p_string6[p_li]; } }//Строка 6
        internal string String7 { get { return p_string7[p_li]; } }//Строка 7
        internal string String8 { get { return p_string8[p_li]; } }//Строка 8
        internal string String9 { get { return p_string9[p_li]; } }//Строка 9
        internal string String10 { get { return p_string10[p_li]; } }//Строка 10
        internal string Strings { get { return p_strings[p_li]; } }//Строки
        internal string NodeNumber { get { return p_nodenumber[p_li]; } }//Номер узла
        internal string SheetNumber { get { return p_sheetnumber[p_li]; } }//Номер листа
        internal string NodeAddress { get { return p_nodeaddress[p_li]; } }//Адрес узла
        internal string RadiusH { get { return p_radiush[p_li]; } }//Горизонтальный радиус
        /// <summary>
        /// FragmentRadius reads a prefilled list and sits between RadiusH and RadiusV, whose lists
        /// the constructor fills.
        /// </summary>
        internal string FragmentRadius { get { return p_fragmentradius[p_li]; } }//Радиус обозначения фрагмента
        internal string RadiusV { get { return p_radiusv[p_li]; } }//Вертикальный радиус
        internal string LineOrientation { get { return p_lineorient[p_li]; } }//Положение полки
        internal string ShelfHeight { get { return p_shelfheight[p_li]; } }//высота полки
        internal string Value { get { return p_value[p_li]; } }//Значение
        internal string NewValue { get { return p_newvalue[p_li]; } }//Переопределение текста
        internal string Comments { get { return p_comments[p_li]; } }//Примечание
        internal string ShowPlus { get { return p_showplus[p_li]; } }//Показывать плюс
        internal string Precision { get { return p_precision[p_li]; } }//Точность
        internal string BorderType { get { return p_bordertype[p_li]; } }//Тип границы
        internal string Diameter { get { return p_diameter[p_li]; } }//Диаметр
        internal string OnPlan { get { return p_onplan[p_li]; } }//На плане
        internal string Cone { get { return p_cone[p_li]; } }//Конусность
        internal string Ratio { get { return p_ratio[p_li]; } }//Отношение
        internal string Arbitrary { get { return p_arbitrary[p_li]; } }//Произвольный
        internal string Decimal { get { return p_decimal[p_li]; } }//Десятичный
        internal string Percent { get { return p_percent[p_li]; } }//Процент
        internal string Permille { get { return p_permille[p_li]; } }//Промилле
        internal string Degree { get { return p_degree[p_li]; } }//Градус
        /// <summary>
        /// The trailing comments on Q1 to Q4 all read the same, but each list holds its own number:
        /// with p_li 0, Q4 returns "Квадрант 4".
        /// </summary>
        internal string Q1 { get { return p_q1[p_li]; } }//Квадрант
        internal string Q2 { get { return p_q2[p_li]; } }//Квадрант
        internal string Q3 { get { return p_q3[p_li]; } }//Квадрант
        internal string Q4 { get { return p_q4[p_li]; } }//Квадрант
        internal string Thread { get { return p_thread[p_li]; } }//Резьба
        internal string ThreadOffset { get { return p_threadoffset[p_li]; } }//Смещение резьбы
        internal string AxisOffset { get { return p_axisoffset[p_li]; } }//Выступ осей
        internal string StartOffset { get { return p_startoffset[p_li]; } }//Выступ в начале оси
        internal string Marker0Side { get { return p_marker0side[p_li]; } }//Сторона маркера ориентации
        internal string LeftToRight { get { return p_lefttoright[p_li]; } }//Слева Направо
        internal string RightToLeft { get { return p_righttoleft[p_li]; } }//Справа налево
        internal string Prefix { get { return p_prefix[p_li]; } }//Префикс
        internal string Symbol { get { return p_symbol[p_li]; } }//Обозначение
        internal string SectionDirection { get { return p_sectiondir[p_li]; } }//Направление сечения
        internal string ViewDirection { get { return p_viewdir[p_li]; } }//Направление взгляда
        internal string View2 { get { return p_view2[p_li]; } }//Разрез
        /// <summary>
        /// Section returns "Сечение/разрез" or "Section", View2 returns "Разрез" or "Section", and
        /// SectionLabel returns "Обозначение разреза" or "Section Label". Only the English entries
        /// of the first two are equal.
        /// </summary>
        internal string SectionLabel { get { return p_sectionlabel[p_li]; } }//Обозначение Разреза
        internal string Mask { get { return p_mask[p_li]; } }//Маскировка
        internal string MeasurementScale { get { return p_measurementscale[p_li]; } }//Масштаб измерений
        internal string HatchType { get { return p_hatchtype[p_li]; } }//Тип штриха
        internal string SymbolType { get { return p_symboltype[p_li]; } }//Тип символа
        /// <summary>
        /// Both return angle labels that carry the names a1 and a2 and the degree unit in the text.
        /// With p_li 1, IzlomBegAngle returns "Start marker angle (a1, degree)".
        /// </summary>
        internal string IzlomBegAngle { get { return p_izlombeg[p_li]; } }//Маркер в начале оси
        internal string IzlomEndAngle { get { return p_izlomend[p_li]; } }//Маркер в конце оси
        internal string HalfArrow { get { return p_halfarrow[p_li]; } }//Полустрелка
        internal string Point { get { return p_point[p_li]; } }//Точка
        internal string Resection { get { return p_res[p_li]; } }//Засечка
        internal string Angle { get { return p_angle[p_li]; } }//Угол
        internal string Arrow { get { return p_arrow[p_li]; } }//Стрелка
        internal string OpenArrow { get { return p_oarrow[p_li]; } }//Открытая стрелка
        internal string ClosedArrow { get { return p_carrow[p_li]; } }//Закрытая стрелка
        /// <summary>
        /// Right and Left are alignment labels, and Right2 and Left2 are direction labels. In
        /// English, Right and Right2 both return "Right", and Left and Left2 both return "Left",
        /// while in Russian all four differ. Returned text alone cannot tell the pairs apart when
        /// p_li is 1.
        /// </summary>
        internal string Right { get { return p_right[p_li]; } }//По правому краю
        internal string Left { get { return p_left[p_li]; } }//По левому краю
        internal string Right2 { get { return p_right2[p_li]; } }//Вправо
        internal string Left2 { get { return p_left2[p_li]; } }//Влево
        internal string Center { get { return p_center[p_li]; } }//По центру
        internal string Up { get { return p_up[p_li]; } }//Вверх
        internal string Down { get { return p_down[p_li]; } }//Вниз
        internal string Intermittent { get { return p_intermittent[p_li]; } }//Прерывистый
        internal string Continuous { get { return p_continuous[p_li]; } }//Непрерывный
        /// <summary>
        /// With p_li 0, None returns "Нет", the same text as No and False. With p_li 1 it returns
        /// "None", while No and False return "No".
        /// </summary>
        internal string None { get { return p_none[p_li]; } }//Отсутствует
        internal string Underline { get { return p_underline[p_li]; } }//Подчеркнутая
        internal string Frame { get { return p_frame[p_li]; } }//Рамка
        internal string True { get { return p_true[p_li]; } }//Да
        internal string False { get { return p_false[p_li]; } }//Нет
        internal string Portrait { get { return p_portrait[p_li]; } }//Книжный
        internal string Landscape { get { return p_landscape[p_li]; } }//Альбомный
        /// <summary>
        /// The sixteen weld seam properties map to p_0 through p_15 in order, so
        /// AngularMountingDiscreteInvisible reads p_7 and ButtFactorySolidVisible reads p_8.
        /// </summary>
        internal string AngularFactorySolidVisible { get { return p_0[p_li]; } }//Угловой заводской сплошной видимый
        internal string AngularFactorySolidInvisible { get { return p_1[p_li]; } }//Угловой заводской сплошной невидимый
        internal string AngularFactoryDiscreteVisible { get { return p_2[p_li]; } }//Угловой заводской прерывистый видимый
        internal string AngularFactoryDiscreteInvisible { get { return p_3[p_li]; } }//Угловой заводской прерывистый невидимый
        internal string AngularMountingSolidVisible { get { return p_4[p_li]; } }//Угловой монтажный сплошной видимый
        internal string AngularMountingSolidInvisible { get { return p_5[p_li]; } }//Угловой монтажный сплошной невидимый
        internal string AngularMountingDiscreteVisible { get { return p_6[p_li]; } }//Угловой монтажный прерывистый видимый
        internal string AngularMountingDiscreteInvisible { get { return p_7[p_li]; } }//Угловой монтажный прерывистый невидимый
        internal string ButtFactorySolidVisible { get { return p_8[p_li]; } }//Стыковой заводской сплошной видимый
        internal string ButtFactorySolidInvisible { get { return p_9[p_li]; } }//Стыковой заводской сплошной невидимый
        internal string ButtFactoryDiscreteVisible { get { return p_10[p_li]; } }//Стыковой заводской прерывистый видимый
        internal string ButtFactoryDiscreteInvisible { get { return p_11[p_li]; } }//Стыковой заводской прерывистый невидимый
        internal string ButtMountingSolidVisible { get { return p_12[p_li]; } }//Стыковой монтажный сплошной видимый
        internal string ButtMountingSolidInvisible { get { return p_13[p_li]; } }//Стыковой монтажный сплошной невидимый
        internal string ButtMountingDiscreteVisible { get { return p_14[p_li]; } }//Стыковой монтажный прерывистый видимый
        internal string ButtMountingDiscreteInvisible { get { return p_15[p_li]; } }//Стыковой монтажный прерывистый невидимый
        /// <summary>
        /// NoSign and NoSign2 return equal text in both languages. They differ only in which list
        /// backs them.
        /// </summary>
        internal string NoSign { get { return p_nosign[p_li]; } }//Отсутствует
        internal string CutEnforcement { get { return p_cutenforcement[p_li]; } }//Снять усиление шва
        internal string NoClosedContour { get { return p_noclosedcontour[p_li]; } }//Шов по незамкнутому контуру
        internal string SmoothTransition { get { return p_smoothtransition[p_li]; } }//Плавнный переход
        internal string NoSign2 { get { return p_nosign2[p_li]; } }//Отсутствует
        internal string ChainSign { get { return p_chainsign[p_li]; } }//Прерывистый с цепным расположением
        internal string ChessSign { get { return p_chesssign[p_li]; } }//Прерывистый с шахматным расположением
        /// <summary>
        /// These properties return display text only. Each one reads a single string list and
        /// converts nothing to or from an enum.
        /// </summary>
        internal string BoundingFormEnum { get { return p_boundingformenum[p_li]; } } //Граничная штриховка
        internal string WaterpProofingEnum { get { return p_waterproofingenum[p_li]; } } //Гидроизоляция
        internal string GroundBorderEnum { get { return p_groundborderenum[p_li]; } } //Граница грунта
        internal string ThermoInsulationEnum { get { return p_thermoinsulationenum[p_li]; } } //Термоизоляция
        internal string HatchStripEnum { get { return p_hatchstripenum[p_li]; } } //Штриховая полоса
        /// <summary>
        /// These return joint type labels in declaration order. With p_li 1, TavrPlatePlate returns
        /// "Tavr Plate-Plate", as added in the constructor.
        /// </summary>
        internal string LapBoltBolt { get { return p_lapboltbolt[p_li]; } } //Нахлесточное двух стержней
        internal string LapBoltPlate { get { return p_lapboltplate[p_li]; } } //Нахлесточное стержня и пластины
        internal string LapPlatePlate { get { return p_lapPlatePlate[p_li]; } } //Нахлесточное двух пластин
        internal string ButtPlatePlate { get { return p_buttplateplate[p_li]; } } //Стыковое двух пластин
        internal string TavrPlatePlate { get { return p_tavrplateplate[p_li]; } } //Тавровое двух пластин
        internal string AngularPlatePlateNoBevel { get { return p_angularplateplatenobevel[p_li]; } } //Угловое двух пластин без скоса кромок
        internal string AngularPlatePlateBevel { get { return p_angularplateplatebevel[p_li]; } } //Угловое двух пластин со скосом кромок
        /// <summary>
        /// Linear, Curvilinear and Cylindrical, like First, Second and Both below, read lists
        /// filled by the last Add lines of the constructor.
        /// </summary>
        internal string Linear { get { return p_linear[p_li]; } } //Линейный
        internal string Curvilinear { get { return p_curvilinear[p_li]; } } //Криволинейный
        internal string Cylindrical { get { return p_cylindrical[p_li]; } } //Цилиндрический
        internal string First { get { return p_first[p_li]; } } //Первая
        internal string Second { get { return p_second[p_li]; } } //Вторая
        /// <summary>
        /// Both is the last label. A new label needs a field, a Russian-then-English pair from an
        /// initializer or from the constructor, and a property that reads the list at p_li.
        /// </summary>
        internal string Both { get { return p_both[p_li]; } } //Обе
    }

}
