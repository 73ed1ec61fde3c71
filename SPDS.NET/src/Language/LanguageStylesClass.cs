/*
 * Holds the display labels for drawing-style settings in two languages and returns the one for the
 * language chosen at construction. Each label lives in its own List<string>, with Russian text at
 * index 0 and English at index 1. Some lists are filled by collection initializers where the field
 * is declared, and the rest by Add calls in the constructor. The constructor turns the
 * LanguageEnum argument into an integer index and builds a LanguageStyleUIClass for the same
 * language. Every string property then indexes its list with that stored integer, so the language
 * is fixed for the life of the instance.
 */
using System.Collections.Generic;

namespace SPDS.NET.Language
{
	/// <summary>
	/// Callers create one instance for a language and read labels through the internal properties.
	/// Nothing in the class changes a list after the constructor finishes, so repeated reads of one
	/// property return the same string. A further language would need one more entry in every list,
	/// at the same index in each, for the properties to serve it.
	/// </summary>
	public class LanguageStylesClass
	{
		/// <summary>
		/// Integer value of the LanguageEnum given to the constructor, used unchanged as the list
		/// index by every string property. It is never range-checked here. A negative value, or one
		/// at or past a list's count, makes that property read throw ArgumentOutOfRangeException
		/// from the List indexer. Being readonly, it cannot be switched later; showing another
		/// language means building another instance.
		/// </summary>
		private readonly int p_li;
		/// <summary>
		/// Declared empty. Its two entries are added in the constructor, Russian first and then
		/// English, so the order of those two Add calls decides which text each index returns. Any
		/// caller holding an instance sees the filled list, because the constructor has finished
		/// before new returns.
		/// </summary>
		private readonly List<string> p_minangle = new List<string>();
		/// <summary>
		/// A list with a collection initializer already holds both entries before the constructor
		/// body starts, because field initializers run first. The order inside the braces gives the
		/// index: here Russian at 0 and English at 1, matching the lists filled by Add.
		/// </summary>
		private readonly List<string> p_mindist = new List<string>() { "Мин. расстояние между осями (s2, мм)", "Min. distance between axes (s2, mm)" };
		private readonly List<string> p_minmarkersdist = new List<string>() { "Мин. расстояние между маркерами (мм)", "Min. distance between markers (mm)" };
		private readonly List<string> p_dimoffseta = new List<string>() { "Отступ размера буквенной оси (e, мм)", "Alphabetic dimension offset (e, mm)" };
		private readonly List<string> p_dimoffsetd = new List<string>() { "Отступ размера цифровой оси (s, мм)", "Digital dimension offset (s, mm)" };
		private readonly List<string> p_dimtotal = new List<string>() { "Общий размер", "Total dimension" };
		private readonly List<string> p_dimchain = new List<string>() { "Размерная цепь", "Dimensional chain" };
		private readonly List<string> p_begizlom = new List<string>() { "Излом в начале оси (l4, мм)", "Bend at axis start (l4, mm)" };
		private readonly List<string> p_endizlom = new List<string>() { "Излом в конце оси (l3, мм)", "Bend at axis end (l3, mm)" };
		private readonly List<string> p_izlomangle = new List<string>() { "Угол излома маркера (град)", "Angle of marker bend (grad)" };
		private readonly List<string> p_begoffset = new List<string>() { "Выступ в начале оси (l1, мм)", "Start offset (l1, mm)" };
		private readonly List<string> p_endoffset = new List<string>() { "Выступ в конце оси (l2, мм)", "End offset (l2, mm)" };
		/// <summary>
		/// This list and the other empty declarations below depend on a matching pair of Add calls
		/// in the constructor. A list given only one Add would make its property throw whenever the
		/// index is 1.
		/// </summary>
		private readonly List<string> p_axislinestyle = new List<string>();
		private readonly List<string> p_dimstepa = new List<string>() { "Шаг размера буквенной оси (e1, мм)", "Alphabetic dimension step (e1, mm)" };
		private readonly List<string> p_dimstepd = new List<string>() { "Шаг размера цифровой оси (s1, мм)", "Digital dimension step (s1, mm)" };
		private readonly List<string> p_dimstyle = new List<string>() { "Стиль линейных размеров", "Linear dimensions style" };
		private readonly List<string> p_dimangstyle = new List<string>() { "Стиль угловых размеров", "Angular dimensions style" };
		private readonly List<string> p_newstyle = new List<string>();
		private readonly List<string> p_filter = new List<string>();
		private readonly List<string> p_global = new List<string>();
		private readonly List<string> p_bydef = new List<string>();
		private readonly List<string> p_bydefboundform = new List<string>();
		private readonly List<string> p_bydefwproof = new List<string>();
		private readonly List<string> p_bydefgroundboredr = new List<string>();
		private readonly List<string> p_bydeftproofing = new List<string>();
		private readonly List<string> p_bydefdashedline = new List<string>();
		private readonly List<string> p_name = new List<string>();
		private readonly List<string> p_textheight = new List<string>();
		private readonly List<string> p_smalltextheight = new List<string>();
		/// <summary>
		/// Filled inline, unlike the neighbouring text-height lists p_textheight and
		/// p_smalltextheight, which get their entries in the constructor. The way a list is filled
		/// does not affect how its property reads it.
		/// </summary>
		private readonly List<string> p_diameter = new List<string>() { "Диаметр", "Diameter" };
		private readonly List<string> p_textheightup = new List<string>() { "Высота текста верхней строки (h, мм)", "Text height upper line (h, mm)" };
		private readonly List<string> p_textheightdown = new List<string>() { "Высота текста нижней строки (h1,мм)", "Text height bottom line (h, mm)" };
		private readonly List<string> p_textstyle = new List<string>();
		private readonly List<string> p_layername = new List<string>();
		/// <summary>
		/// p_borderlayername and p_dimlayername are filled here, while p_layername above is filled
		/// in the constructor. Each is read through its own property, so the three texts can be
		/// edited separately.
		/// </summary>
		private readonly List<string> p_borderlayername = new List<string>() { "Слой контура", "Boundary layer" };
		private readonly List<string> p_dimlayername = new List<string>() { "Слой размеров", "Dimensional layer" };
		private readonly List<string> p_dimcolor = new List<string>() { "Цвет размеров", "Dimensional color" };
		private readonly List<string> p_color = new List<string>();
		private readonly List<string> p_offset0 = new List<string>();
		private readonly List<string> p_radius = new List<string>();
		private readonly List<string> p_arrowsize = new List<string>();
		private readonly List<string> p_arrowtype = new List<string>();
		private readonly List<string> p_symboltype = new List<string>() { "Тип символа", "Symbol type" };
		private readonly List<string> p_showborder = new List<string>() { "Показывать контур", "Show boundary" };
		/// <summary>
		/// Read through the RoomMarkerType property, whose name differs from the field's.
		/// </summary>
		private List<string> p_markertype = new List<string>() { "Тип маркера помещения", "Marker type" };
		private readonly List<string> p_offsetvert = new List<string>();
		private readonly List<string> p_offsethor = new List<string>();
		private readonly List<string> p_textalign = new List<string>();
		private readonly List<string> p_offsetnodes = new List<string>();
		private readonly List<string> p_offsethatch = new List<string>();
		/// <summary>
		/// Filled inline and read by OffsetLeader. The surrounding hatch and offset lists are
		/// filled in the constructor instead.
		/// </summary>
		private readonly List<string> p_offsetleader = new List<string>() { "Расстояние между штрихом и выноской (d, мм)", "Distance between hatch and leader (d, мм)" };
		private readonly List<string> p_hatchlen = new List<string>();
		private readonly List<string> p_hatchthin = new List<string>();
		private readonly List<string> p_offsetborder = new List<string>();
		/// <summary>
		/// Receives the same two texts as p_radius but is a separate list read by MarkerRadius.
		/// Editing one of them leaves the other label unchanged.
		/// </summary>
		private readonly List<string> p_markerradius = new List<string>();
		private readonly List<string> p_showplus = new List<string>();
		private readonly List<string> p_precision = new List<string>();
		private readonly List<string> p_measurementscale = new List<string>() { "Масштаб измерений", "Measurement scale" };
		private readonly List<string> p_mask = new List<string>() { "Маскировка", "Mask" };
		private readonly List<string> p_bordertype = new List<string>() { "Тип границы", "Border type" };
		private readonly List<string> p_arrowthin = new List<string>();
		private readonly List<string> p_lineext = new List<string>();
		private readonly List<string> p_baselineext = new List<string>();
		private readonly List<string> p_offsetaxis = new List<string>();
		private readonly List<string> p_tpos = new List<string>();
		private readonly List<string> p_thread = new List<string>() { "Резьба", "Thread" };
		private readonly List<string> p_current = new List<string>();
		private readonly List<string> p_white = new List<string>();
		private readonly List<string> p_black = new List<string>();
		private readonly List<string> p_bylayer = new List<string>();
		private readonly List<string> p_byblock = new List<string>();
		private readonly List<string> p_bydefault = new List<string>();
		private readonly List<string> p_mainlinelen = new List<string>();
		private readonly List<string> p_midlinelen = new List<string>();
		private readonly List<string> p_arrowlen = new List<string>();
		private readonly List<string> p_arrowoffset = new List<string>();
		private readonly List<string> p_sectionthin = new List<string>();
		private readonly List<string> p_gapline = new List<string>();
		private readonly List<string> p_linelen = new List<string>();
		/// <summary>
		/// Read by the LineThin property.
		/// </summary>
		private readonly List<string> p_lenthin = new List<string>();
		private readonly List<string> p_lineheight = new List<string>();
		private readonly List<string> p_height = new List<string>() { "Высота полки (мм)", "Height (mm)" };
		private readonly List<string> p_lineangle = new List<string>();
		private readonly List<string> p_linestep = new List<string>();
		private readonly List<string> p_leaderanglestep = new List<string>() { "Шаг угла наклона линии выноски", "Leader angle step" };
		private List<string> p_leaderangle = new List<string>() { "Угол линии выноски (град.)", "Leader line angle (deg.)" };
		/// <summary>
		/// Read by DblSideMarker.
		/// </summary>
		private readonly List<string> p_dblsdmarker = new List<string>();
		/// <summary>
		/// These three lists with the _boundingform suffix are separate from p_lineheight,
		/// p_lineangle and p_linestep. They have their own properties, LineHeight_boundingform,
		/// LineAngle_boundingform and LineStep_boundingform.
		/// </summary>
		private readonly List<string> p_lineheight_boundingform = new List<string>();
		private readonly List<string> p_lineangle_boundingform = new List<string>();
		private readonly List<string> p_linestep_boundingform = new List<string>();
		private readonly List<string> p_elementheight = new List<string>();
		private readonly List<string> p_elementrounding = new List<string>();
		private readonly List<string> p_elementstep = new List<string>();
		/// <summary>
		/// Separate dashed-line lists, read by LineHeight_DashedLine and LineStep_DashedLine.
		/// </summary>
		private readonly List<string> p_lineheight_dashedline = new List<string>();
		private readonly List<string> p_linestep_dashedline = new List<string>();
		/// <summary>
		/// Read by OutLineWeight, and the next list by InLineWeight.
		/// </summary>
		private readonly List<string> p_outlw = new List<string>();
		private readonly List<string> p_inlw = new List<string>();
		private readonly List<string> p_copyby = new List<string>();
		private readonly List<string> p_multiplicity = new List<string>();
		/// <summary>
		/// Holds the same texts as p_format further down, but each list has its own property:
		/// FormatValue here and Format there.
		/// </summary>
		private readonly List<string> p_formatvalue = new List<string>();
		private readonly List<string> p_orientation = new List<string>();
		private readonly List<string> p_shortside = new List<string>();
		private readonly List<string> p_smallcrossheight = new List<string>();
		private readonly List<string> p_smallresectionheight = new List<string>();
		private readonly List<string> p_gaplen = new List<string>();
		private readonly List<string> p_serlen = new List<string>();
		private readonly List<string> p_serlenbutt = new List<string>();
		private readonly List<string> p_serlenangular = new List<string>();
		private readonly List<string> p_serdist = new List<string>();
		private readonly List<string> p_bigcrossheight = new List<string>();
		private readonly List<string> p_bigresectionheight = new List<string>();
		private readonly List<string> p_weldtype = new List<string>();
		private readonly List<string> p_bigcrossstep = new List<string>();
		private readonly List<string> p_resectionstep = new List<string>();
		private readonly List<string> p_smallcrossstep = new List<string>();
		private readonly List<string> p_cathlen = new List<string>();
		private readonly List<string> p_supportsymbolface = new List<string>();
		private readonly List<string> p_supportsymbolback = new List<string>();
		private readonly List<string> p_gost = new List<string>();
		private readonly List<string> p_closedweld = new List<string>();
		private readonly List<string> p_sizesymbol = new List<string>();
		/// <summary>
		/// Read by ControlCategory.
		/// </summary>
		private readonly List<string> p_controlcat = new List<string>();
		private readonly List<string> p_mountingjoint = new List<string>();
		private readonly List<string> p_jointnumber = new List<string>();
		private readonly List<string> p_symbol = new List<string>();
		private readonly List<string> p_jointscount = new List<string>();
		/// <summary>
		/// Read by CathetusSize.
		/// </summary>
		private readonly List<string> p_catsize = new List<string>();
		private readonly List<string> p_jointstepsize = new List<string>();
		private readonly List<string> p_jointsize = new List<string>();
		private readonly List<string> p_weldingtype = new List<string>();
		/// <summary>
		/// Read by TechnicalRequirements.
		/// </summary>
		private readonly List<string> p_techreq = new List<string>();
		private readonly List<string> p_roughface = new List<string>();
		private readonly List<string> p_roughback = new List<string>();
		/// <summary>
		/// Read by WaveAmplitude.
		/// </summary>
		private readonly List<string> p_waveapl = new List<string>();
		private readonly List<string> p_overhang = new List<string>();
		private readonly List<string> p_zigzaglen = new List<string>();
		private readonly List<string> p_zigzagh = new List<string>();
		private readonly List<string> p_minline = new List<string>();
		private readonly List<string> p_fragmentradius = new List<string>();
		private readonly List<string> p_markersize = new List<string>();
		private readonly List<string> p_axisstyle = new List<string>();
		private readonly List<string> p_axislinegridstyle = new List<string>();
		private readonly List<string> p_axisarcgridstyle = new List<string>();
		/// <summary>
		/// Read by PositionalLeader. The next two lists are read by MTextLeader and
		/// ConstructionLineMark.
		/// </summary>
		private readonly List<string> p_poslead = new List<string>();
		private readonly List<string> p_mtextlead = new List<string>();
		private readonly List<string> p_constrmark = new List<string>();
		private readonly List<string> p_nodalleader = new List<string>();
		private readonly List<string> p_crestedleader = new List<string>();
		private readonly List<string> p_chainleader = new List<string>();
		private readonly List<string> p_nodalsecantleader = new List<string>();
		private readonly List<string> p_levelmark = new List<string>();
		/// <summary>
		/// Read by LevelPlanMark.
		/// </summary>
		private readonly List<string> p_levelpanmark = new List<string>();
		private readonly List<string> p_nodemark = new List<string>();
		private readonly List<string> p_dipkey = new List<string>();
		private readonly List<string> p_holefilling = new List<string>();
		private readonly List<string> p_section = new List<string>();
		private readonly List<string> p_view = new List<string>();
		private readonly List<string> p_viewlabel = new List<string>();
		private readonly List<string> p_boundingform = new List<string>();
		private readonly List<string> p_format = new List<string>();
		/// <summary>
		/// Read by BasicInscription, and the next list by RegisterTable.
		/// </summary>
		private readonly List<string> p_baseintr = new List<string>();
		private readonly List<string> p_regtable = new List<string>();
		private readonly List<string> p_technotes = new List<string>();
		private readonly List<string> p_weldjoint = new List<string>();
		private readonly List<string> p_weldleg = new List<string>();
		/// <summary>
		/// Read by WeldAssembly.
		/// </summary>
		private readonly List<string> p_weldass = new List<string>();
		private readonly List<string> p_deadjoin = new List<string>();
		private readonly List<string> p_breaking = new List<string>();
		private readonly List<string> p_endmarker = new List<string>();
		private readonly List<string> p_areamark = new List<string>();
		private readonly List<string> p_fragmentmark = new List<string>();
		private readonly List<string> p_revisionmark = new List<string>();
		/// <summary>
		/// Read by PositionalMark.
		/// </summary>
		private readonly List<string> p_posmark = new List<string>();
		/// <summary>
		/// Each of these two lists receives the same Russian text as p_axislinegridstyle or
		/// p_axisarcgridstyle. They stay separate lists behind GridPlanOrtho and GridPlanPolar.
		/// </summary>
		private readonly List<string> p_gridplanortho = new List<string>();
		private readonly List<string> p_gridplanpolar = new List<string>();
		private readonly List<string> p_allocationrange = new List<string>();
		/// <summary>
		/// Companion label object for the same language, created once by the constructor and
		/// returned as-is by the UI property. This class only creates it and hands it out.
		/// </summary>
		private readonly LanguageStyleUIClass p_ui;
		/// <summary>
		/// Stores the language index, builds the companion UI label object, then appends the labels
		/// that were not filled inline. Field initializers have already run by the time this body
		/// starts, so after it returns every list has been filled.
		/// </summary>
		public LanguageStylesClass(LanguageEnum _li)
		{
			// The enum's integer value is what the properties later use as a list index. For
			// example, a member whose value is 1 makes TextHeight return p_textheight[1], "Text
			// height (h, mm)".
			p_li = (int)_li;
			// Passes the original enum rather than p_li, so LanguageStyleUIClass takes the same
			// language argument this constructor received.
			p_ui = new LanguageStyleUIClass(_li);

			// From here on, each list gets its Russian Add before its English Add, which places
			// Russian at index 0 and English at index 1. Swapping a pair would swap which language
			// a property returns.
			p_minangle.Add("Мин. угол между осями (град.)");
			p_minangle.Add("Min. angle between axes (deg.)");
			p_axislinestyle.Add("Стиль отдельной оси");
			p_axislinestyle.Add("Separate Axis style");
			p_newstyle.Add("Новый стиль");
			p_newstyle.Add("New style");
			p_filter.Add("Фильтр:");
			p_filter.Add("Filter:");
			p_name.Add("Имя");
			p_name.Add("Name");
			p_textheight.Add("Высота текста (h, мм)");
			p_textheight.Add("Text height (h, mm)");
			p_smalltextheight.Add("Высота малого текста (h1, мм)");
			p_smalltextheight.Add("Small text height (h1, mm)");
			p_textstyle.Add("Стиль текста");
			p_textstyle.Add("Text style");
			p_layername.Add("Слой");
			p_layername.Add("Layer");
			p_offset0.Add("Отступ маркера ориентации (e2, мм)");
			p_offset0.Add("Orientation marker offset (e2, мм)");
			p_radius.Add("Радиус маркера (r, мм)");
			p_radius.Add("Marker radius (r, мм)");
			p_arrowsize.Add("Размер стрелки (s, мм)");
			p_arrowsize.Add("Arrow size (s, мм)");
			p_arrowtype.Add("Тип стрелки");
			p_arrowtype.Add("Arrow type");

			// Labels for the global and by-default style groupings. Each by-default list covers
			// one object family, such as bounding form, water proofing, ground border, thermo
			// proofing or dashed line.
			p_global.Add("Глобальные");
			p_global.Add("Global");
			p_bydef.Add("По умолчанию для новых объектов");
			p_bydef.Add("By default");
			p_bydefboundform.Add("По умолчанию для граничной штриховки");
			p_bydefboundform.Add("By default for Bounding Form");
			p_bydefwproof.Add("По умолчанию для гидроизоляции");
			p_bydefwproof.Add("By default for Water Proofing");
			p_bydefgroundboredr.Add("По умолчанию для границы грунта");
			p_bydefgroundboredr.Add("By default for Groung Border");
			p_bydeftproofing.Add("По умолчанию для термоизоляции");
			p_bydeftproofing.Add("By default for Thermo Proofing");
			p_bydefdashedline.Add("По умолчанию для штриховой линии");
			p_bydefdashedline.Add("By default for Dashed Line");

			// Single colour label. Dimension colour has its own inline-filled list, p_dimcolor.
			p_color.Add("Цвет");
			p_color.Add("Color");

			// Text offset, alignment, hatch and marker labels. Several of these share texts with
			// other lists but still get their own Add pairs.
			p_offsetvert.Add("Вертикальное смещение текста (e2, мм)");
			p_offsetvert.Add("Text vertical offset (e2, мм)");
			p_offsethor.Add("Горизонтальное смещение текста (e1, мм)");
			p_offsethor.Add("Text horizontal offset (e1, мм)");
			p_textalign.Add("Выравнивание текста");
			p_textalign.Add("Text alignment");
			p_offsetnodes.Add("Расстояние между номерами узла и листа (g, мм)");
			p_offsetnodes.Add("Distance between Node number and sheet number (g, мм)");
			p_offsethatch.Add("Выход штриха за линию (u, мм)");
			p_offsethatch.Add("Hatch out of line (u, мм)");
			p_hatchlen.Add("Длина штриха (l, мм)");
			p_hatchlen.Add("Hatch length (l, мм)");
			p_hatchthin.Add("Толщина штриха (t, мм)");
			p_hatchthin.Add("Hatch thickness (t, мм)");
			p_offsetborder.Add("Зазор вокруг текста (g, мм)");
			p_offsetborder.Add("Text offset (g, мм)");
			p_markerradius.Add("Радиус маркера (r, мм)");
			p_markerradius.Add("Marker radius (r, мм)");
			p_showplus.Add("Показывать плюс");
			p_showplus.Add("Show plus");
			p_precision.Add("Точность");
			p_precision.Add("Precision");

			// Arrow-line and extension labels, used by ArrowThin, LineExt and BaseLineExt.
			p_arrowthin.Add("Толщина линии стрелки (w, мм)");
			p_arrowthin.Add("Arrow thickness (w, мм)");
			p_lineext.Add("Продление полки (с2, мм)");
			p_lineext.Add("Line extension (с2, мм)");
			p_baselineext.Add("Продление базовой линии (с1, мм)");
			p_baselineext.Add("Baseline extension (с1, мм)");

			// Axis offset and thread position labels. The thread label itself, p_thread, is filled
			// inline.
			p_offsetaxis.Add("Выступ оси (e, мм)");
			p_offsetaxis.Add("Axis offset (e, мм)");
			p_tpos.Add("Позиция резьбы (а, град)");
			p_tpos.Add("Thread position (a, deg)");

			// Colour and placement choice labels. The asterisks and the joined words, as in
			// "ПоСлою" and "ByLayer", are part of the returned strings.
			p_current.Add("*Текущий*");
			p_current.Add("*Current*");
			p_white.Add("Белый");
			p_white.Add("White");
			p_black.Add("Черный");
			p_black.Add("Black");
			p_bylayer.Add("ПоСлою");
			p_bylayer.Add("ByLayer");
			p_byblock.Add("ПоБлоку");
			p_byblock.Add("ByBlock");
			p_bydefault.Add("ПоУмолчанию");
			p_bydefault.Add("ByDefault");

			// Section-line labels. The next few lists, down to p_lenthin, share the English text
			// "Section line thickness" while their Russian texts differ.
			p_mainlinelen.Add("Длина основной линии разреза (l2, мм)");
			p_mainlinelen.Add("Section main line length (l2, мм)");
			p_midlinelen.Add("Длина средней линии разреза (l3, мм)");
			p_midlinelen.Add("Section middle line length (l3, мм)");
			p_arrowlen.Add("Длина стрелки (l1, мм)");
			p_arrowlen.Add("Arrow length (l1, мм)");
			p_arrowoffset.Add("Отступ стрелки от начала линии разреза (e3, мм)");
			p_arrowoffset.Add("Arrow offset from section line start (e3, мм)");
			p_sectionthin.Add("Толщина линии разреза (w, мм)");
			p_sectionthin.Add("Section line thickness (w, мм)");
			p_gapline.Add("Длина пробела (l1, мм)");
			p_gapline.Add("Section line thickness (l1, мм)");
			p_linelen.Add("Длина штриха (l2, мм)");
			p_linelen.Add("Section line thickness (l2, мм)");
			p_lenthin.Add("Толщина линии (w, мм)");
			p_lenthin.Add("Section line thickness (w, мм)");
			p_lineheight.Add("Высота штриха (h2, мм)");
			p_lineheight.Add("Dash height (h2, мм)");
			p_lineangle.Add("Угол наклона штрихов (a2, мм)");
			p_lineangle.Add("Dash angle (a2, мм)");
			p_linestep.Add("Шаг штрихов (s2, мм)");
			p_linestep.Add("Dash step (s2, мм)");

			// Bounding-form dash labels, stored apart from the plain dash lists filled just above.
			// These use h1, a1 and s1 in their texts, where those use h2, a2 and s2.
			p_lineheight_boundingform.Add("Высота штриха (h1, мм)");
			p_lineheight_boundingform.Add("Dash height (h1, мм)");
			p_lineangle_boundingform.Add("Угол наклона штрихов (a1, мм)");
			p_lineangle_boundingform.Add("Dash angle (a1, мм)");
			p_linestep_boundingform.Add("Шаг штрихов (s1, мм)");
			p_linestep_boundingform.Add("Dash step (s1, мм)");

			// Element height, rounding and step labels, read by ElementHeight, ElementRounding and
			// ElementStep.
			p_elementheight.Add("Высота элемента (h4, мм)");
			p_elementheight.Add("Element height (h4, мм)");
			p_elementrounding.Add("Коэффициент скругления элементов (c1, мм)");
			p_elementrounding.Add("Element rounding (c1, мм)");
			p_elementstep.Add("Коэффициент шага элементов (c2, мм)");
			p_elementstep.Add("Element step (c2, мм)");

			// Dashed-line dash labels, using h3 and s3 in their texts.
			p_lineheight_dashedline.Add("Высота штриха (h3, мм)");
			p_lineheight_dashedline.Add("Dash height (h3, мм)");
			p_linestep_dashedline.Add("Шаг штрихов (s3, мм)");
			p_linestep_dashedline.Add("Dash step (s3, мм)");

			// Frame line-weight labels for the outer and inner frame.
			p_outlw.Add("Вес линии внешней рамки");
			p_outlw.Add("Outer frame line weight");
			p_inlw.Add("Вес линии внутренней рамки");
			p_inlw.Add("Inner frame line weight");

			// Labels for format and sheet settings. p_formatvalue receives the same texts that
			// p_format receives further down.
			p_copyby.Add("Копировал");
			p_copyby.Add("Copy by");
			p_multiplicity.Add("Кратность");
			p_multiplicity.Add("Multiplicity");
			p_formatvalue.Add("Формат");
			p_formatvalue.Add("Format");
			p_orientation.Add("Ориентация");
			p_orientation.Add("Orientation");
			p_shortside.Add("По короткой стороне");
			p_shortside.Add("By short _side");

			// Weld-marking labels: cross and resection sizes, series lengths and steps, then
			// symbol, joint and roughness fields. Each list again gets exactly one Russian and one
			// English entry, in that order.
			p_smallcrossheight.Add("Высота малого креста (h3, мм)");
			p_smallcrossheight.Add("Small cross height (h3, мм)");
			p_smallresectionheight.Add("Высота малой засечки (h4, мм)");
			p_smallresectionheight.Add("Small resection height (h4, мм)");
			p_gaplen.Add("Длина пробела (l4, мм)");
			p_gaplen.Add("Gap length (l4, мм)");
			p_serlen.Add("Длина серии (l1, мм)");
			p_serlen.Add("Series length (l1, мм)");
			p_serlenbutt.Add("Длина серии для стыковых швов (l3, мм)");
			p_serlenbutt.Add("Butt weld series length (l3, мм)");
			p_serlenangular.Add("Длина серии для угловых швов (l2, мм)");
			p_serlenangular.Add("Angular weld series length (l2, мм)");
			p_serdist.Add("Интервал между сериями (a, мм)");
			p_serdist.Add("Series interval (a, мм)");
			p_bigcrossheight.Add("Полувысота большого креста (h1, мм)");
			p_bigcrossheight.Add("Big cross half height (h1, мм)");
			p_bigresectionheight.Add("Полувысота большой засечки (h2, мм)");
			p_bigresectionheight.Add("Big resection half height (h2, мм)");
			p_weldtype.Add("Тип сварного шва");
			p_weldtype.Add("Weld type");
			p_bigcrossstep.Add("Шаг больших крестов (s1, мм)");
			p_bigcrossstep.Add("Big cross step (s1, мм)");
			p_resectionstep.Add("Шаг засечки (s2, мм)");
			p_resectionstep.Add("Resection step (s2, мм)");
			p_smallcrossstep.Add("Шаг малых крестов (s3, мм)");
			p_smallcrossstep.Add("Small cross step (s3, мм)");
			p_cathlen.Add("Длина катета (a, мм)");
			p_cathlen.Add("Cathetus length (a, мм)");
			p_supportsymbolface.Add("Вспомогательный знак лицевой");
			p_supportsymbolface.Add("Subsidiary symbol external");
			p_supportsymbolback.Add("Вспомогательный знак оборотный");
			p_supportsymbolback.Add("Subsidiary symbol internal");
			p_gost.Add("ГОСТ (m)");
			p_gost.Add("GOST (m)");
			p_closedweld.Add("Замкнутый шов");
			p_closedweld.Add("Closed joint");
			p_sizesymbol.Add("Знак размера");
			p_sizesymbol.Add("Symbol size");
			p_controlcat.Add("Категория контроля");
			p_controlcat.Add("Control Category");
			p_mountingjoint.Add("Монтажный шов");
			p_mountingjoint.Add("Mounting joint");
			p_jointnumber.Add("Номер шва");
			p_jointnumber.Add("Joint Number");
			p_symbol.Add("Обозначение (n)");
			p_symbol.Add("Symbol (n)");
			p_jointscount.Add("Общее количество швов");
			p_jointscount.Add("Joints count");
			p_catsize.Add("Размер катета");
			p_catsize.Add("Cathetus size");
			p_jointstepsize.Add("Размер шага шва");
			p_jointstepsize.Add("Joint step size");
			p_jointsize.Add("Размер шва");
			p_jointsize.Add("Joint size");
			p_weldingtype.Add("Способ сварки");
			p_weldingtype.Add("Welding method");
			p_techreq.Add("Технические требования");
			p_techreq.Add("Technical requirements");
			p_roughface.Add("Шероховатость лицевая");
			p_roughface.Add("Roughness external");
			p_roughback.Add("Шероховатость оборотная");
			p_roughback.Add("Roughness internal");

			// Labels for wave, overhang, zigzag, leader minimum line, fragment radius and marker
			// size settings.
			p_waveapl.Add("Амплитуда волны (r)");
			p_waveapl.Add("Wave amplitude (r)");
			p_overhang.Add("Выступ (e, мм)");
			p_overhang.Add("Overhang (e, мм)");
			p_zigzaglen.Add("Поперечный размер изгиба (l, мм)");
			p_zigzaglen.Add("Zigzag length (l, мм)");
			p_zigzagh.Add("Продольный размер изгиба (w, мм)");
			p_zigzagh.Add("Zigzag height (w, мм)");
			p_minline.Add("Минимальное расстояние для выноски (e3, мм)");
			p_minline.Add("Note min line (e3, мм)");
			p_fragmentradius.Add("Радиус обозначения фрагмента (r, мм)");
			p_fragmentradius.Add("Fragment radius (r, мм)");
			p_markersize.Add("Размер маркера");
			p_markersize.Add("Marker size");
			p_dblsdmarker.Add("Маркер с двух сторон");
			p_dblsdmarker.Add("Double side marker");
			// Style-name labels for a separate axis and for the polar and orthogonal axis arrays.
			p_axisstyle.Add("Отдельная ось");
			p_axisstyle.Add("Separate Axis");
			p_axisarcgridstyle.Add("Массив полярных осей");
			p_axisarcgridstyle.Add("Polar Grid Plan");
			p_axislinegridstyle.Add("Массив координационных осей");
			p_axislinegridstyle.Add("Ortogonal Grid Plan");

			p_axisstyle.Add("Массив полярных осей");
			p_axisstyle.Add("Polar Grid Plan");
			// Leader style names, read by PositionalLeader through NodalSecantLeader.
			p_poslead.Add("Позиционная выноска");
			p_poslead.Add("Positional Leader");
			p_mtextlead.Add("Выноска для многослойных конструкций");
			p_mtextlead.Add("Multi Text Leader");
			p_constrmark.Add("Маркировка линейных конструкций");
			p_constrmark.Add("Line Construction Mark");
			p_nodalleader.Add("Узловая выноска");
			p_nodalleader.Add("Nodal Leader");
			p_crestedleader.Add("Гребенчатая выноска");
			p_crestedleader.Add("Crested Leader");
			p_chainleader.Add("Цепная выноска");
			p_chainleader.Add("Chain Leader");
			p_nodalsecantleader.Add("Узловая секущая выноска");
			p_nodalsecantleader.Add("Nodal Secant Leader");

			// Names for level, node, dip, hole-filling, section, view and bounding-form styles.
			p_levelmark.Add("Отметка уровня");
			p_levelmark.Add("Level Mark");
			p_levelpanmark.Add("Отметка уровня на плане");
			p_levelpanmark.Add("Level Mark On Plan");
			p_nodemark.Add("Обозначение узла");
			p_nodemark.Add("Node Mark");
			p_dipkey.Add("Обозначение уклона");
			p_dipkey.Add("Dip Mark");
			p_holefilling.Add("Заливка отверстий");
			p_holefilling.Add("Hole Filling");
			p_section.Add("Сечение/Разрез");
			p_section.Add("Section");
			p_view.Add("Вид");
			p_view.Add("View");
			p_viewlabel.Add("Обозначение вида");
			p_viewlabel.Add("View Label");
			p_boundingform.Add("Граничные формы");
			p_boundingform.Add("Bounding Form");

			// Names for format, inscription, table, note, weld, breaking and marker styles, ending
			// with the two grid plans and the allocation range.
			p_format.Add("Формат");
			p_format.Add("Format");
			p_baseintr.Add("Основная надпись");
			p_baseintr.Add("Basic Inscription");
			p_regtable.Add("Штампы, ведомости");
			p_regtable.Add("Register Table");
			p_technotes.Add("Технические надписи");
			p_technotes.Add("Technical Notes");
			p_weldjoint.Add("Сварной шов");
			p_weldjoint.Add("Weld Joint");
			p_weldleg.Add("Сварной катет");
			p_weldleg.Add("Weld Leg");
			p_weldass.Add("Сварное соединение");
			p_weldass.Add("Weld Assembly");
			p_deadjoin.Add("Неразъемное соединение");
			p_deadjoin.Add("Dead Join");
			p_breaking.Add("Обрывы");
			p_breaking.Add("Breaking");
			p_endmarker.Add("Конечный маркер");
			p_endmarker.Add("End Marker");
			p_areamark.Add("Маркер помещения");
			p_areamark.Add("Area Mark");
			p_fragmentmark.Add("Обозначение фрагмента");
			p_fragmentmark.Add("Fragment Mark");
			p_revisionmark.Add("Маркер изменения");
			p_revisionmark.Add("Revision Mark");
			p_posmark.Add("Позиционный маркер");
			p_posmark.Add("Positional Mark");
			p_gridplanortho.Add("Массив координационных осей");
			p_gridplanortho.Add("Orthogonal Grid Plan");
			p_gridplanpolar.Add("Массив полярных осей");
			p_gridplanpolar.Add("Polar Grid Plan");
			p_allocationrange.Add("Диапазон распределений");
			p_allocationrange.Add("Allocation Range");
		}

		/// <summary>
		/// Returns the companion object created in the constructor. Every read yields that same
		/// instance.
		/// </summary>
		internal LanguageStyleUIClass UI { get { return p_ui; } }
		/// <summary>
		/// Returns the entry of p_minangle at index p_li: index 0 gives the Russian text and index
		/// 1 the English one. Every string property below follows this same single-index pattern
		/// with its own list.
		/// </summary>
		internal string MinAngle { get { return p_minangle[p_li]; } }
		internal string MinDist { get { return p_mindist[p_li]; } }
		internal string MinMarkersDist { get { return p_minmarkersdist[p_li]; } }
		internal string DimOffsetA { get { return p_dimoffseta[p_li]; } }
		internal string DimOffsetD { get { return p_dimoffsetd[p_li]; } }
		internal string DimTotal { get { return p_dimtotal[p_li]; } }
		internal string DimChain { get { return p_dimchain[p_li]; } }
		internal string BegIzlom { get { return p_begizlom[p_li]; } }
		internal string EndIzlom { get { return p_endizlom[p_li]; } }
		internal string IzlomAngle { get { return p_izlomangle[p_li]; } }
		internal string BegOffset { get { return p_begoffset[p_li]; } }
		internal string EndOffset { get { return p_endoffset[p_li]; } }
		/// <summary>
		/// Reads p_axislinestyle, which is filled in the constructor and holds "Separate Axis
		/// style" at index 1.
		/// </summary>
		internal string AxisLineStyle { get { return p_axislinestyle[p_li]; } }
		internal string DimStepA { get { return p_dimstepa[p_li]; } }
		internal string DimStepD { get { return p_dimstepd[p_li]; } }
		internal string DimStyle { get { return p_dimstyle[p_li]; } }
		internal string DimAngularStyle { get { return p_dimangstyle[p_li]; } }
		internal string NewStyle { get { return p_newstyle[p_li]; } }
		internal string Filter { get { return p_filter[p_li]; } }
		internal string Global { get { return p_global[p_li]; } }
		internal string ByDef { get { return p_bydef[p_li]; } }
		internal string ByDefBoundForm { get { return p_bydefboundform[p_li]; } }
		/// <summary>
		/// The property name is spelled ByDefWaterProffing; it reads p_bydefwproof.
		/// </summary>
		internal string ByDefWaterProffing { get { return p_bydefwproof[p_li]; } }
		internal string ByDefGroundBorder { get { return p_bydefgroundboredr[p_li]; } }
		internal string ByDefThermoProofing { get { return p_bydeftproofing[p_li]; } }
		internal string ByDefDashedLine { get { return p_bydefdashedline[p_li]; } }
		internal string Name { get { return p_name[p_li]; } }
		internal string TextHeight { get { return p_textheight[p_li]; } }
		internal string SmallTextHeight { get { return p_smalltextheight[p_li]; } }
		internal string Diameter { get { return p_diameter[p_li]; } }
		internal string TextHeightUp { get { return p_textheightup[p_li]; } }
		internal string TextHeightDown { get { return p_textheightdown[p_li]; } }
		internal string TextStyle { get { return p_textstyle[p_li]; } }
		internal string LayerName { get { return p_layername[p_li]; } }
		internal string BorderLayerName { get { return p_borderlayername[p_li]; } }
		internal string DimLayerName { get { return p_dimlayername[p_li]; } }
		internal string DimColor { get { return p_dimcolor[p_li]; } }
		internal string Color { get { return p_color[p_li]; } }
		internal string Offset0 { get { return p_offset0[p_li]; } }
		internal string Radius { get { return p_radius[p_li]; } }
		internal string ArrowSize { get { return p_arrowsize[p_li]; } }
		internal string ArrowType { get { return p_arrowtype[p_li]; } }
		internal string SymbolType { get { return p_symboltype[p_li]; } }
		internal string ShowBorder { get { return p_showborder[p_li]; } }
		/// <summary>
		/// Backed by p_markertype, which is filled inline with the room-marker label.
		/// </summary>
		internal string RoomMarkerType { get { return p_markertype[p_li]; } }
		internal string OffsetVert { get { return p_offsetvert[p_li]; } }
		internal string OffsetHor { get { return p_offsethor[p_li]; } }
		internal string TextAlign { get { return p_textalign[p_li]; } }
		internal string OffsetNodes { get { return p_offsetnodes[p_li]; } }
		internal string OffsetHatch { get { return p_offsethatch[p_li]; } }
		internal string OffsetLeader { get { return p_offsetleader[p_li]; } }
		internal string HatchLen { get { return p_hatchlen[p_li]; } }
		internal string HatchThin { get { return p_hatchthin[p_li]; } }
		internal string OffsetBorder { get { return p_offsetborder[p_li]; } }
		internal string MarkerRadius { get { return p_markerradius[p_li]; } }
		internal string ShowPlus { get { return p_showplus[p_li]; } }
		internal string Precision { get { return p_precision[p_li]; } }
		internal string MeasurementScale { get { return p_measurementscale[p_li]; } }
		internal string Mask { get { return p_mask[p_li]; } }
		internal string BorderType { get { return p_bordertype[p_li]; } }
		internal string ArrowThin { get { return p_arrowthin[p_li]; } }
		internal string LineExt { get { return p_lineext[p_li]; } }
		internal string BaseLineExt { get { return p_baselineext[p_li]; } }
		internal string OffsetAxis { get { return p_offsetaxis[p_li]; } }
		internal string TPos { get { return p_tpos[p_li]; } }
		internal string Thread { get { return p_thread[p_li]; } }
		/// <summary>
		/// Returns the text including its asterisks, for example "*Current*" at index 1.
		/// </summary>
		internal string Current { get { return p_current[p_li]; } }
		internal string White { get { return p_white[p_li]; } }
		internal string Black { get { return p_black[p_li]; } }
		internal string ByLayer { get { return p_bylayer[p_li]; } }
		internal string ByBlock { get { return p_byblock[p_li]; } }
		internal string ByDefault { get { return p_bydefault[p_li]; } }
		internal string MainLineLen { get { return p_mainlinelen[p_li]; } }
		internal string MidLineLen { get { return p_midlinelen[p_li]; } }
		internal string ArrowLen { get { return p_arrowlen[p_li]; } }
		internal string ArrowOffset { get { return p_arrowoffset[p_li]; } }
		internal string SectionThin { get { return p_sectionthin[p_li]; } }
		internal string GapLine { get { return p_gapline[p_li]; } }
		internal string LineLen { get { return p_linelen[p_li]; } }
		/// <summary>
		/// Backed by p_lenthin, whose English entry is "Section line thickness (w, мм)".
		/// </summary>
		internal string LineThin { get { return p_lenthin[p_li]; } }
		internal string LineHeight { get { return p_lineheight[p_li]; } }
		internal string Height { get { return p_height[p_li]; } }
		internal string LineAngle { get { return p_lineangle[p_li]; } }
		internal string LineStep { get { return p_linestep[p_li]; } }
		internal string LeaderAngleStep { get { return p_leaderanglestep[p_li]; } }
		internal string LeaderAngle { get { return p_leaderangle[p_li]; } }
		internal string DblSideMarker { get { return p_dblsdmarker[p_li]; } }
		internal string LineHeight_boundingform { get { return p_lineheight_boundingform[p_li]; } }
		internal string LineAngle_boundingform { get { return p_lineangle_boundingform[p_li]; } }
		internal string LineStep_boundingform { get { return p_linestep_boundingform[p_li]; } }
		internal string ElementHeight { get { return p_elementheight[p_li]; } }
		internal string ElementRounding { get { return p_elementrounding[p_li]; } }
		internal string ElementStep { get { return p_elementstep[p_li]; } }
		internal string LineHeight_DashedLine { get { return p_lineheight_dashedline[p_li]; } }
		internal string LineStep_DashedLine { get { return p_linestep_dashedline[p_li]; } }
		/// <summary>
		/// Outer frame line weight label. InLineWeight on the next line reads the inner frame list.
		/// </summary>
		internal string OutLineWeight { get { return p_outlw[p_li]; } }
		internal string InLineWeight { get { return p_inlw[p_li]; } }
		internal string CopyBy { get { return p_copyby[p_li]; } }
		internal string Multiplicity { get { return p_multiplicity[p_li]; } }
		internal string FormatValue { get { return p_formatvalue[p_li]; } }
		internal string Orientation { get { return p_orientation[p_li]; } }
		internal string ShortSide { get { return p_shortside[p_li]; } }
		internal string SmallCrossHeight { get { return p_smallcrossheight[p_li]; } }
		internal string SmallResectionHeight { get { return p_smallresectionheight[p_li]; } }
		internal string GapLen { get { return p_gaplen[p_li]; } }
		internal string SerLen { get { return p_serlen[p_li]; } }
		internal string SerLenButt { get { return p_serlenbutt[p_li]; } }
		internal string SerLenAngular { get { return p_serlenangular[p_li]; } }
		internal string SerDist { get { return p_serdist[p_li]; } }
		internal string BigCrossHeight { get { return p_bigcrossheight[p_li]; } }
		internal string BigResectionHeight { get { return p_bigresectionheight[p_li]; } }
		internal string WeldType { get { return p_weldtype[p_li]; } }
		internal string BigCrossStep { get { return p_bigcrossstep[p_li]; } }
		internal string ResectionStep { get { return p_resectionstep[p_li]; } }
		internal string SmallCrossStep { get { return p_smallcrossstep[p_li]; } }
		internal string CathLen { get { return p_cathlen[p_li]; } }
		internal string SupportSymbolFace { get { return p_supportsymbolface[p_li]; } }
		internal string SupportSymbolBack { get { return p_supportsymbolback[p_li]; } }
		internal string GOST { get { return p_gost[p_li]; } }
		internal string ClosedWeld { get { return p_closedweld[p_li]; } }
		internal string SizeSymbol { get { return p_sizesymbol[p_li]; } }
		internal string ControlCategory { get { return p_controlcat[p_li]; } }
		internal string MountingJoint { get { return p_mountingjoint[p_li]; } }
		internal string JointNumber { get { return p_jointnumber[p_li]; } }
		internal string Symbol { get { return p_symbol[p_li]; } }
		internal string JointsCount { get { return p_jointscount[p_li]; } }
		internal string CathetusSize { get { return p_catsize[p_li]; } }
		internal string JointStepSize { get { return p_jointstepsize[p_li]; } }
		internal string JointSize { get { return p_jointsize[p_li]; } }
		internal string WeldingType { get { return p_weldingtype[p_li]; } }
		internal string TechnicalRequirements { get { return p_techreq[p_li]; } }
		internal string RoughFace { get { return p_roughface[p_li]; } }
		internal string RoughBack { get { return p_roughback[p_li]; } }
		internal string WaveAmplitude { get { return p_waveapl[p_li]; } }
		internal string Overhang { get { return p_overhang[p_li]; } }
		internal string ZigzagLen { get { return p_zigzaglen[p_li]; } }
		internal string ZigzagH { get { return p_zigzagh[p_li]; } }
		internal string MinLine { get { return p_minline[p_li]; } }
		internal string FragmentRadius { get { return p_fragmentradius[p_li]; } }
		internal string MarkerSize { get { return p_markersize[p_li]; } }
		internal string AxisStyle { get { return p_axisstyle[p_li]; } }
		internal string AxisLineGridStyle { get { return p_axislinegridstyle[p_li]; } }
		internal string AxisArcGridStyle { get { return p_axisarcgridstyle[p_li]; } }
		internal string PositionalLeader { get { return p_poslead[p_li]; } }
		internal string MTextLeader { get { return p_mtextlead[p_li]; } }
		internal string ConstructionLineMark { get { return p_constrmark[p_li]; } }
		internal string NodalLeader { get { return p_nodalleader[p_li]; } }
		internal string CrestedLeader { get { return p_crestedleader[p_li]; } }
		internal string ChainLeader { get { return p_chainleader[p_li]; } }
		internal string NodalSecantLeader { get { return p_nodalsecantleader[p_li]; } }
		internal string LevelMark { get { return p_levelmark[p_li]; } }
		internal string LevelPlanMark { get { return p_levelpanmark[p_li]; } }
		internal string NodeMark { get { return p_nodemark[p_li]; } }
		internal string DipKey { get { return p_dipkey[p_li]; } }
		internal string HoleFilling { get { return p_holefilling[p_li]; } }
		internal string Section { get { return p_section[p_li]; } }
		internal string View { get { return p_view[p_li]; } }
		internal string ViewLabel { get { return p_viewlabel[p_li]; } }
		internal string BoundingForm { get { return p_boundingform[p_li]; } }
		/// <summary>
		/// Reads p_format, which holds the same texts as p_formatvalue behind FormatValue.
		/// </summary>
		internal string Format { get { return p_format[p_li]; } }
		internal string BasicInscription { get { return p_baseintr[p_li]; } }
		internal string RegisterTable { get { return p_regtable[p_li]; } }
		internal string TechnicalNotes { get { return p_technotes[p_li]; } }
		internal string WeldJoint { get { return p_weldjoint[p_li]; } }
		internal string WeldLeg { get { return p_weldleg[p_li]; } }
		internal string WeldAssembly { get { return p_weldass[p_li]; } }
		internal string DeadJoin { get { return p_deadjoin[p_li]; } }
		internal string Breaking { get { return p_breaking[p_li]; } }
		internal string EndMarker { get { return p_endmarker[p_li]; } }
		internal string AreaMark { get { return p_areamark[p_li]; } }
		internal string FragmentMark { get { return p_fragmentmark[p_li]; } }
		internal string RevisionMark { get { return p_revisionmark[p_li]; } }
		internal string PositionalMark { get { return p_posmark[p_li]; } }
		/// <summary>
		/// Reads p_gridplanortho. Its Russian text equals that of AxisLineGridStyle, but the two
		/// properties read separate lists.
		/// </summary>
		internal string GridPlanOrtho { get { return p_gridplanortho[p_li]; } }
		internal string GridPlanPolar { get { return p_gridplanpolar[p_li]; } }
		/// <summary>
		/// Last label property. At index 1 it returns "Allocation Range".
		/// </summary>
		internal string AllocationRange { get { return p_allocationrange[p_li]; } }
	}
}
