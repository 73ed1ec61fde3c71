/*
 * Supplies two-language text for the command-line prompts, messages, dialog captions and property
 * labels of an AutoCAD plug-in, grouped into one class per feature area. Each class takes a
 * LanguageEnum, casts it to an int once and stores it. Every property then reads that int as an
 * index into a private List<string>. Each list is filled either by a collection initializer on its
 * field or by Add calls in the constructor. Every list holds the Russian text at index 0 and the
 * English text at index 1, so the numeric enum value alone selects the language. Nothing in these
 * classes changes after construction.
 */
using Autodesk.AutoCAD.ApplicationServices;
using Autodesk.AutoCAD.DatabaseServices;
using System;
using System.Collections.Generic;
using System.Drawing.Design;
using System.Linq;
using System.Windows.Forms;

namespace SPDS.NET.Language
{
	/// <summary>
	/// Holds the captions, tooltips and message-box texts of the style editor dialog. The selected
	/// language is fixed for the lifetime of an instance, so a language switch needs a new
	/// instance.
	/// </summary>
	public class LanguageStyleUIClass
	{
		/// <summary>
		/// Field initializers run before this body, so the two lists filled here already exist when
		/// Add is called. The first Add for each list must be the Russian text so that it lands at
		/// index 0.
		/// </summary>
		public LanguageStyleUIClass(LanguageEnum _li)
		{
			// If the enum value cast here is not 0 or 1, construction still succeeds, but every
			// property getter then throws ArgumentOutOfRangeException from the List indexer. The
			// failure appears at first use, not here.
			p_li = (int)_li;
			p_dialogtext.Add("Редактор стилей СПДС");
			p_dialogtext.Add("SPDS styles editor");
			p_messcurstyledef.Add("Выбранный стиль используется по умолчанию и не может быть удален!");
			p_messcurstyledef.Add("Selected Style is used by default and cannot be deleted!");
		}
		/// <summary>
		/// Each getter follows the same pattern: it indexes one list by p_li and returns the string
		/// as stored. Nothing falls back to the other language if an entry is missing.
		/// </summary>
		internal string DialogText
		{
			get {return p_dialogtext[p_li];}
		}
		internal string MessCurStyleDef
		{
			get { return p_messcurstyledef[p_li]; }
		}
		internal string MessNameStyle
		{
			get { return p_messnamestyle[p_li]; }
		}
		internal string MessUsedStyle
		{
			get { return p_messusedstyle[p_li]; }
		}
		/// <summary>
		/// The property name differs from its backing field p_messdelstyle. The returned text holds
		/// a {0} slot, so it has to go through string.Format with the style name before it is
		/// shown.
		/// </summary>
		internal string MessDelCurStyle
		{
			get { return p_messdelstyle[p_li]; }
		}
		internal string MessCloseDlg
		{
			get { return p_messclose[p_li]; }
		}
		internal string DeleteStyle
		{
			get { return p_deletestyle[p_li]; }
		}
		internal string NewStyle
		{
			get { return p_newstyle[p_li]; }
		}
		internal string SaveStyle
		{
			get { return p_savestyle[p_li]; }
		}
		internal string ByDefStyle
		{
			get { return p_bydef[p_li]; }
		}
		internal string ImportDlgName
		{
			get { return p_importdlgname[p_li]; }
		}
		internal string ExportDlgName
		{
			get { return p_exportdlgname[p_li]; }
		}
		/// <summary>
		/// Returns the filter string that WinForms file dialogs parse as description|pattern pairs.
		/// For example, the English entry shows "SPDS styles (*.spds)" and matches *.spds.
		/// </summary>
		internal string SaveFilter
		{
			get { return p_savefilter[p_li]; }
		}
		internal string TsDeleteStyle
		{
			get { return p_tsdeletestyle[p_li]; }
		}
		internal string TsNewStyle
		{
			get { return p_tsnewstyle[p_li]; }
		}
		internal string TsByDefStyle
		{
			get { return p_tsbydef[p_li]; }
		}
		internal string ImportStyles
		{
			get { return p_importstyles[p_li]; }
		}
		internal string ExportStyles
		{
			get { return p_exportstyles[p_li]; }
		}
		/// <summary>
		/// Language index shared by every getter in this class. A value of 0 gives the Russian
		/// entries and 1 gives the English ones.
		/// </summary>
		private readonly int p_li;
		/// <summary>
		/// These two lists start empty and get their two entries from the constructor. The lists
		/// declared below are filled inline instead. Either way each list ends up with exactly two
		/// entries in the same Russian-then-English order.
		/// </summary>
		private readonly List<string> p_dialogtext = new List<string>();
		private readonly List<string> p_messcurstyledef = new List<string>();
		private readonly List<string> p_messnamestyle = new List<string>(new string[] { "Имя стиля должно быть уникальным", "The name of the style must be unique" });
		private readonly List<string> p_messusedstyle = new List<string>(new string[] { "Выбранный стиль используется в чертеже и поэтому не может быть удален.", "The selected style is used in the drawing and therefore cannot be deleted." });
		/// <summary>
		/// Both language variants carry the {0} placeholder. A translation that dropped it would
		/// silently omit the style name when formatted.
		/// </summary>
		private readonly List<string> p_messdelstyle = new List<string>(new string[] { "Удалить стиль \"{0}\"?", "Delete style \"{0}\"?" });
		/// <summary>
		/// The embedded \n sequences split the text into lines, with an empty line before the
		/// closing question when it is shown in a message box.
		/// </summary>
		private readonly List<string> p_messclose = new List<string>(new string[] { "Вы добавили или изменили некоторые стили.\nЕсли закрыть диалог, то все изменения будут потеряны.\n\nВыйти без сохранения стилий?", "You have added or changed some styles.\nIf you close the dialog, all changes will be lost.\n\nClose without saving styles?" });
		private readonly List<string> p_deletestyle = new List<string>(new string[] { "Удалить стиль...", "Delete style..." });
		private readonly List<string> p_newstyle = new List<string>(new string[] { "Создать новый стиль", "Add new style" });
		private readonly List<string> p_savestyle = new List<string>(new string[] { "Сохранить стиль", "Save style" });
		private readonly List<string> p_bydef = new List<string>(new string[] { "Установить по умолчанию", "Select by default" });
		private readonly List<string> p_importdlgname = new List<string>(new string[] { "Импорт стилей", "Import styles" });
		private readonly List<string> p_exportdlgname = new List<string>(new string[] { "Экспорт стилей", "Export styles" });
		/// <summary>
		/// Both entries use the same *.spds pattern after the pipe, so only the visible description
		/// depends on the language.
		/// </summary>
		private readonly List<string> p_savefilter = new List<string>(new string[] { "Стили СПДС (*.spds)|*.spds", "SPDS styles (*.spds)|*.spds" });
		private readonly List<string> p_tsdeletestyle = new List<string>(new string[] { "Удалить выбранный стиль", "Delete selected style" });
		private readonly List<string> p_tsnewstyle = new List<string>(new string[] { "Создать новый стиль", "Add new style" });
		private readonly List<string> p_tsbydef = new List<string>(new string[] { "Установить стиль по умолчанию", "Select style by default" });
		private readonly List<string> p_importstyles = new List<string>(new string[] { "Загрузить в чертеж стили из XML файла", "Load styles from XML file" });
		private readonly List<string> p_exportstyles = new List<string>(new string[] { "Сохранить стили в XML файл", "Export styles to XML file" });
	}
	/// <summary>
	/// Holds the command-line prompts and conversion status messages for view and view-label
	/// objects. It uses the same index-by-language pattern as the style editor texts.
	/// </summary>
	public class LanguageViewClass
	{
		/// <summary>
		/// The Add pairs here must stay Russian first, then English, matching the
		/// inline-initialized lists p_pickstartpoint and p_pickendpoint.
		/// </summary>
		public LanguageViewClass(LanguageEnum _li)
		{
			p_li = (int)_li;
			// Prompts begin with \n so that each one starts on a fresh line of the AutoCAD command
			// line rather than after earlier output.
			p_pickarrowpoint.Add("\nУкажите точку привязки второй стрелки:");
			p_pickarrowpoint.Add("\nPick second arrow point:");
			p_pickpoint.Add("\nУкажите положение обозначения:");
			p_pickpoint.Add("\nPick view label position:");
			p_converterror.Add("\nНе удалось преобразовать объект 'Вид'");
			p_converterror.Add("\nFailed to convert entity 'View'");
			// The success and failure messages come in two pairs. The unsuffixed pair names the
			// view object and the pair with suffix 2 names the view label, which lets callers
			// report each object type separately.
			p_convertok.Add("\nОбъект 'Вид' успешно преобразован.");
			p_convertok.Add("\nEntity 'View' successfully converted.");
			p_converterror2.Add("\nНе удалось преобразовать объект 'Обозначение вида'");
			p_converterror2.Add("\nFailed to convert entity 'View Label'");
			p_convertok2.Add("\nОбъект 'Обозначение вида' успешно преобразован.");
			p_convertok2.Add("\nEntity 'View Label' successfully converted.");
		}
		/// <summary>
		/// The getter returns the same index from the field initializer as the constructor-filled
		/// lists use, so both ways of filling stay interchangeable to callers.
		/// </summary>
		internal string PickStartPoint
		{
			get { return p_pickstartpoint[p_li]; }
		}
		internal string PickEndPoint
		{
			get { return p_pickendpoint[p_li]; }
		}
		internal string PickArrowPoint
		{
			get { return p_pickarrowpoint[p_li]; }
		}
		internal string PickPoint
		{
			get { return p_pickpoint[p_li]; }
		}
		internal string ConvertError
		{
			get { return p_converterror[p_li]; }
		}
		internal string ConvertOK
		{
			get { return p_convertok[p_li]; }
		}
		internal string ConvertError2
		{
			get { return p_converterror2[p_li]; }
		}
		internal string ConvertOK2
		{
			get { return p_convertok2[p_li]; }
		}
		/// <summary>
		/// Unlike the style editor class, these fields are not readonly. In the code shown they are
		/// still only assigned during construction.
		/// </summary>
		private int p_li;
		/// <summary>
		/// Inline-initialized pair: element 0 is the Russian prompt and element 1 the English one,
		/// matching the order of the Add calls in the constructor.
		/// </summary>
		private List<string> p_pickstartpoint = new List<string>(new string[] { "\nУкажите точку вставки:", "\nPick first point:" });
		private List<string> p_pickendpoint = new List<string>(new string[] { "\nУкажите направление вида:", "\nPick arrow direction:" });
		private List<string> p_pickarrowpoint = new List<string>();
		private List<string> p_pickpoint = new List<string>();
		private List<string> p_converterror = new List<string>();
		private List<string> p_convertok = new List<string>();
		private List<string> p_converterror2 = new List<string>();
		private List<string> p_convertok2 = new List<string>();
	}
	/// <summary>
	/// Holds the prompts, validation messages and property-grid labels used when building a weld
	/// assembly between two members. The side labels and bevel variants read as the choices offered
	/// for the assembly type.
	/// </summary>
	public class LanguageWeldAssemblyClass
	{
		/// <summary>
		/// Each pair of Add calls fills one list to two entries. If a pair lost its second Add,
		/// English users would get ArgumentOutOfRangeException from the matching getter while
		/// Russian users would not notice.
		/// </summary>
		public LanguageWeldAssemblyClass(LanguageEnum _li)
		{
			p_li = (int)_li;
			// The first- and second-member prompts are separate strings so that the selection
			// sequence can tell the user which of the two picks is expected.
			p_pickfirstent.Add("\nВыберите первый стержень:");
			p_pickfirstent.Add("\nPick first bolt:");
			p_picksecondent.Add("\nВыберите второй стержень:");
			p_picksecondent.Add("\nPick second bolt:");
			p_pickfirstplate.Add("\nВыберите первую пластину:");
			p_pickfirstplate.Add("\nPick first plate:");
			p_picksecondplate.Add("\nВыберите вторую пластину:");
			p_picksecondplate.Add("\nPick second plate:");
			p_pickbolt.Add("\nВыберите стержень:");
			p_pickbolt.Add("\nPick bolt:");
			p_pickplate.Add("\nВыберите пластину:");
			p_pickplate.Add("\nPick plate:");
			p_pickside.Add("\nВыберите сторону:");
			p_pickside.Add("\nPick _side:");
			p_notbolt.Add("\nОбъект не является стержнем");
			p_notbolt.Add("\nEntity is not bolt");
			p_notplate.Add("\nОбъект не является пластиной");
			p_notplate.Add("\nEntity is not plate");
			p_cantcreate.Add("\nНевозможно создать сварное соединение");
			p_cantcreate.Add("\nUnable create weld assembly");
			p_converterror.Add("\nНе удалось преобразовать объект 'Сварное соединение'");
			p_converterror.Add("\nFailed to convert entity 'Weld Assembly'");
			p_convertok.Add("\nОбъект 'Сварное соединение' успешно преобразован.");
			p_convertok.Add("\nEntity 'Weld Assembly' successfully converted.");
			// The labels from here on are short and carry no \n, unlike the command-line prompts
			// above.
			p_style.Add("Стиль");
			p_style.Add("Style");
			p_weldtype.Add("Тип сварного соединения");
			p_weldtype.Add("Weld assembly type");
			p_sideleft.Add("Слева");
			p_sideleft.Add("Left _side");
			p_sideright.Add("Справа");
			p_sideright.Add("Right _side");
			p_oppositeside.Add("Противоположная сторона");
			p_oppositeside.Add("Opposite _side");
			p_bevel.Add("Скос");
			p_bevel.Add("Bevel");
			// The four combinations of one or two sides with or without bevel each have their own
			// label. Their order in this constructor does not affect lookup, because each lives in
			// its own list.
			p_onesidebevel.Add("Односторонний со скосом");
			p_onesidebevel.Add("One _side with bevel");
			p_twosidebevel.Add("Двусторонний со скосом");
			p_twosidebevel.Add("Two _side with bevel");
			p_onesidenobevel.Add("Односторонний без скоса");
			p_onesidenobevel.Add("One _side without bevel");
			p_twosidenobevel.Add("Двусторонний без скоса");
			p_twosidenobevel.Add("Two _side without bevel");
			p_weldform.Add("Тип сварного шва");
			p_weldform.Add("Weld type");
		}
		internal string PickFirstEnt
		{
			get { return p_pickfirstent[p_li]; }
		}
		internal string PickSecondEnt
		{
			get { return p_picksecondent[p_li]; }
		}
		internal string PickFirstPlate
		{
			get { return p_pickfirstplate[p_li]; }
		}
		internal string PickSecondPlate
		{
			get { return p_picksecondplate[p_li]; }
		}
		internal string PickBolt
		{
			get { return p_pickbolt[p_li]; }
		}
		internal string PickPlate
		{
			get { return p_pickplate[p_li]; }
		}
		internal string PickSide
		{
			get { return p_pickside[p_li]; }
		}
		internal string NotBolt
		{
			get { return p_notbolt[p_li]; }
		}
		internal string NotPlate
		{
			get { return p_notplate[p_li]; }
		}
		internal string CantCreate
		{
			get { return p_cantcreate[p_li]; }
		}
		/// <summary>
		/// NotIntersect is the only text in this class whose list is filled by an initializer
		/// rather than in the constructor. Unlike the other messages, it has no leading \n.
		/// </summary>
		internal string NotIntersect
		{
			get { return p_notintersect[p_li]; }
		}
		internal string ConvertError
		{
			get { return p_converterror[p_li]; }
		}
		internal string ConvertOK
		{
			get { return p_convertok[p_li]; }
		}
		internal string Style
		{
			get { return p_style[p_li]; }
		}
		internal string WeldType
		{
			get { return p_weldtype[p_li]; }
		}
		internal string SideLeft
		{
			get { return p_sideleft[p_li]; }
		}
		internal string SideRight
		{
			get { return p_sideright[p_li]; }
		}
		internal string OppositeSide
		{
			get { return p_oppositeside[p_li]; }
		}
		internal string Bevel
		{
			get { return p_bevel[p_li]; }
		}
		internal string OneSideBevel
		{
			get { return p_onesidebevel[p_li]; }
		}
		internal string TwoSideBevel
		{
			get { return p_twosidebevel[p_li]; }
		}
		internal string OneSideNoBevel
		{
			get { return p_onesidenobevel[p_li]; }
		}
		internal string TwoSideNoBevel
		{
			get { return p_twosidenobevel[p_li]; }
		}
		internal string WeldForm
		{
			get { return p_weldform[p_li]; }
		}
		/// <summary>
		/// Shared language index for all getters of the weld assembly texts. It is set once in the
		/// constructor from the cast enum value.
		/// </summary>
		private int p_li;
		private List<string> p_pickfirstent = new List<string>();
		private List<string> p_picksecondent = new List<string>();
		private List<string> p_pickfirstplate = new List<string>();
		private List<string> p_picksecondplate = new List<string>();
		private List<string> p_pickbolt = new List<string>();
		private List<string> p_pickplate = new List<string>();
		private List<string> p_pickside = new List<string>();
		private List<string> p_notbolt = new List<string>();
		private List<string> p_notplate = new List<string>();
		private List<string> p_cantcreate = new List<string>();
		/// <summary>
		/// Initializer order matches the constructor convention: Russian text first, English
		/// second.
		/// </summary>
		private List<string> p_notintersect = new List<string>(new string[] { "Пластины не должны пересекаться", "The plates must not intersect" });
		private List<string> p_converterror = new List<string>();
		private List<string> p_convertok = new List<string>();
		private List<string> p_style = new List<string>();
		private List<string> p_weldtype = new List<string>();
		private List<string> p_sideleft = new List<string>();
		private List<string> p_sideright = new List<string>();
		private List<string> p_oppositeside = new List<string>();
		private List<string> p_bevel = new List<string>();
		private List<string> p_onesidebevel = new List<string>();
		private List<string> p_twosidebevel = new List<string>();
		private List<string> p_onesidenobevel = new List<string>();
		private List<string> p_twosidenobevel = new List<string>();
		private List<string> p_weldform = new List<string>();
	}
	/// <summary>
	/// Holds the prompts, the dialog caption, sixteen joint-type item labels, drawing-parameter
	/// labels and conversion messages for weld joints.
	/// </summary>
	public class LanguageWeldJointClass
	{
		/// <summary>
		/// The sixteen item lists Item0 to Item15 follow a fixed scheme. Corner joints come before
		/// butt joints, factory before mounting, solid before intermittent, and visible before
		/// invisible. Item5, for example, is corner, mounting, solid, invisible.
		/// </summary>
		public LanguageWeldJointClass(LanguageEnum _li)
		{
			p_li = (int)_li;
			p_selectpline.Add("\nВыберите полилинию:");
			p_selectpline.Add("\nPick polyline:");
			// Each ItemN getter is separate, so adding a joint type means adding a new field, a
			// new Add pair here and a new property.
			p_item0.Add("Угловые заводские - сплошные видимые");
			p_item0.Add("Angular Factory - solved visible");
			p_item1.Add("Угловые заводские - сплошные невидимые");
			p_item1.Add("Angular Factory - solved invisible");
			p_item2.Add("Угловые заводские - прерывистые видимые");
			p_item2.Add("Angular Factory - intermittent visible");
			p_item3.Add("Угловые заводские - прерывистые невидимые");
			p_item3.Add("Angular Factory - intermittent invisible");
			p_item4.Add("Угловые монтажные - сплошные видимые");
			p_item4.Add("Angular Mounting - solved visible");
			p_item5.Add("Угловые монтажные - сплошные невидимые");
			p_item5.Add("Angular Mounting - solved invisible");
			p_item6.Add("Угловые монтажные - прерывистые видимые");
			p_item6.Add("Angular Mounting - intermittent visible");
			p_item7.Add("Угловые монтажные - прерывистые невидимые");
			p_item7.Add("Angular Mounting - intermittent invisible");
			p_item8.Add("Стыковые заводские - сплошные видимые");
			p_item8.Add("Butt Joint Factory - solved visible");
			p_item9.Add("Стыковые заводские - сплошные невидимые");
			p_item9.Add("Butt Joint Factory - solved invisible");
			p_item10.Add("Стыковые заводские - прерывистые видимые");
			p_item10.Add("Butt Joint Factory - intermittent visible");
			p_item11.Add("Стыковые заводские - прерывистые невидимые");
			p_item11.Add("Butt Joint Factory - intermittent invisible");
			p_item12.Add("Стыковые монтажные - сплошные видимые");
			p_item12.Add("Butt Joint Mounting - solved visible");
			p_item13.Add("Стыковые монтажные - сплошные невидимые");
			p_item13.Add("Butt Joint Mounting - solved invisible");
			p_item14.Add("Стыковые монтажные - прерывистые видимые");
			p_item14.Add("Butt Joint Mounting - intermittent visible");
			p_item15.Add("Стыковые монтажные - прерывистые невидимые");
			p_item15.Add("Butt Joint Mounting - intermittent invisible");
			// The start-point and next-point prompts are split so that a contour can be picked
			// point by point: one text for the first vertex and another for each vertex after it.
			p_pickstartpoint.Add("\nУкажите первую точку контура:");
			p_pickstartpoint.Add("\nPick first point:");
			p_picknextpoint.Add("\nУкажите следующую точку контура:");
			p_picknextpoint.Add("\nPick next point:");
			p_style.Add("Стиль");
			p_style.Add("Style");
			p_jointtype.Add("Тип сварного шва");
			p_jointtype.Add("Joint type");
			// The strip and cross labels come in small and big variants, each with a size and a
			// step. The big variants are named as half-heights in both languages, while the small
			// ones are full heights.
			p_smallstripheight.Add("Высота малой засечки");
			p_smallstripheight.Add("Small strip height");
			p_smallstripstep.Add("Шаг засечки");
			p_smallstripstep.Add("strip step");
			p_spacelen.Add("Длина пробела");
			p_spacelen.Add("Space length");
			p_serieslen.Add("Длина серии");
			p_serieslen.Add("Series length");
			p_seriesinterval.Add("Интервал между сериями");
			p_seriesinterval.Add("Series interval");
			p_smallcrossheight.Add("Высота малого креста");
			p_smallcrossheight.Add("Small cross height");
			p_smallcrossstep.Add("Шаг малых крестов");
			p_smallcrossstep.Add("Small cross step");
			p_bigstripheight.Add("Полувысота большой засечки");
			p_bigstripheight.Add("Big strip semi height");
			p_bigstripstep.Add("Шаг засечки");
			p_bigstripstep.Add("Strip step");
			p_bigcrossheight.Add("Полувысота большого креста");
			p_bigcrossheight.Add("Big cross semi height");
			p_bigcrossstep.Add("Шаг больших крестов");
			p_bigcrossstep.Add("Big cross step");
			p_converterror.Add("\nНе удалось преобразовать объект 'Сварной шов'");
			p_converterror.Add("\nFailed to convert entity 'Weld Joint'");
			p_convertok.Add("\nОбъект 'Сварной шов' успешно преобразован.");
			p_convertok.Add("\nEntity 'Weld Joint' successfully converted.");
		}
		internal string SelectPline
		{
			get { return p_selectpline[p_li]; }
		}
		/// <summary>
		/// DialogName is filled by an initializer and returns the same caption text family as
		/// JointType, but from its own list, so the two can be changed independently.
		/// </summary>
		internal string DialogName
		{
			get { return p_dialogname[p_li]; }
		}
		/// <summary>
		/// Returns the label for the first joint type in the sequence described in the constructor.
		/// The index into the list is the language, not the item number.
		/// </summary>
		internal string Item0
		{
			get { return p_item0[p_li]; }
		}
		internal string Item1
		{
			get { return p_item1[p_li]; }
		}
		internal string Item2
		{
			get { return p_item2[p_li]; }
		}
		internal string Item3
		{
			get { return p_item3[p_li]; }
		}
		internal string Item4
		{
			get { return p_item4[p_li]; }
		}
		internal string Item5
		{
			get { return p_item5[p_li]; }
		}
		internal string Item6
		{
			get { return p_item6[p_li]; }
		}
		internal string Item7
		{
			get { return p_item7[p_li]; }
		}
		internal string Item8
		{
			get { return p_item8[p_li]; }
		}
		internal string Item9
		{
			get { return p_item9[p_li]; }
		}
		internal string Item10
		{
			get { return p_item10[p_li]; }
		}
		internal string Item11
		{
			get { return p_item11[p_li]; }
		}
		internal string Item12
		{
			get { return p_item12[p_li]; }
		}
		internal string Item13
		{
			get { return p_item13[p_li]; }
		}
		internal string Item14
		{
			get { return p_item14[p_li]; }
		}
		internal string Item15
		{
			get { return p_item15[p_li]; }
		}
		internal string PickStartPoint
		{
			get { return p_pickstartpoint[p_li]; }
		}
		internal string PickNextPoint
		{
			get { return p_picknextpoint[p_li]; }
		}
		internal string Style
		{
			get { return p_style[p_li]; }
		}
		internal string JointType
		{
			get { return p_jointtype[p_li]; }
		}
		internal string SmallStripHeight
		{
			get { return p_smallstripheight[p_li]; }
		}
		internal string SmallStripStep
		{
			get { return p_smallstripstep[p_li]; }
		}
		internal string SpaceLength
		{
			get { return p_spacelen[p_li]; }
		}
		internal string SeriesLength
		{
			get { return p_serieslen[p_li]; }
		}
		internal string SeriesInterval
		{
			get { return p_seriesinterval[p_li]; }
		}
		internal string SmallCrossHeight
		{
			get { return p_smallcrossheight[p_li]; }
		}
		internal string SmallCrossStep
		{
			get { return p_smallcrossstep[p_li]; }
		}
		internal string BigStripHeight
		{
			get { return p_bigstripheight[p_li]; }
		}
		internal string BigStripStep
		{
			get { return p_bigstripstep[p_li]; }
		}
		internal string BigCrossHeight
		{
			get { return p_bigcrossheight[p_li]; }
		}
		internal string BigCrossStep
		{
			get { return p_bigcrossstep[p_li]; }
		}
		internal string ConvertError
		{
			get { return p_converterror[p_li]; }
		}
		internal string ConvertOK
		{
			get { return p_convertok[p_li]; }
		}
		/// <summary>
		/// Language index used by every getter of the weld joint texts. Values outside 0 and 1 make
		/// every getter throw ArgumentOutOfRangeException.
		/// </summary>
		private int p_li;
		private List<string> p_selectpline = new List<string>();
		/// <summary>
		/// Inline pair with Russian at 0 and English at 1, the same layout as the lists filled in
		/// the constructor.
		/// </summary>
		private List<string> p_dialogname = new List<string>(new string[] { "Тип сварного шва", "Weld Joint Type" });
		private List<string> p_item0 = new List<string>();
		private List<string> p_item1 = new List<string>();
		private List<string> p_item2 = new List<string>();
		private List<string> p_item3 = new List<string>();
		private List<string> p_item4 = new List<string>();
		private List<string> p_item5 = new List<string>();
		private List<string> p_item6 = new List<string>();
		private List<string> p_item7 = new List<string>();
		private List<string> p_item8 = new List<string>();
		private List<string> p_item9 = new List<string>();
		private List<string> p_item10 = new List<string>();
		private List<string> p_item11 = new List<string>();
		private List<string> p_item12 = new List<string>();
		private List<string> p_item13 = new List<string>();
		private List<string> p_item14 = new List<string>();
		private List<string> p_item15 = new List<string>();
		private List<string> p_pickstartpoint = new List<string>();
		private List<string> p_picknextpoint = new List<string>();
		private List<string> p_style = new List<string>();
		private List<string> p_jointtype = new List<string>();
		private List<string> p_smallstripheight = new List<string>();
		private List<string> p_smallstripstep = new List<string>();
		private List<string> p_spacelen = new List<string>();
		private List<string> p_serieslen = new List<string>();
		private List<string> p_seriesinterval = new List<string>();
		private List<string> p_smallcrossheight = new List<string>();
		private List<string> p_smallcrossstep = new List<string>();
		private List<string> p_bigstripheight = new List<string>();
		private List<string> p_bigstripstep = new List<string>();
		private List<string> p_bigcrossheight = new List<string>();
		private List<string> p_bigcrossstep = new List<string>();
		private List<string> p_converterror = new List<string>();
		private List<string> p_convertok = new List<string>();
	}
	/// <summary>
	/// Holds the prompts, messages and property labels for weld leg objects built from two selected
	/// edges, including the label for the leg length value.
	/// </summary>
	public class LanguageWeldLegClass
	{
		/// <summary>
		/// Every list here is filled by constructor Add calls, and none by initializers. Each list
		/// ends with two entries, with Russian first.
		/// </summary>
		public LanguageWeldLegClass(LanguageEnum _li)
		{
			p_li = (int)_li;
			p_pickfirstent.Add("\nВыберите первое ребро:");
			p_pickfirstent.Add("\nPick first line:");
			p_picksecondent.Add("\nВыберите второе ребро:");
			p_picksecondent.Add("\nPick second line:");
			// The rejection message for a selected entity that is not linear is stored as
			// p_notline but exposed as NoLine.
			p_notline.Add("\nОбъект не имеет линейную форму");
			p_notline.Add("\nEntity is not linear");
			p_cantcreate.Add("\nНевозможно создать сварной катет");
			p_cantcreate.Add("\nUnable create weld leg");
			// A prompt for picking an existing weld leg to convert sits next to the conversion
			// success and failure messages. A conversion flow can therefore draw its prompt and
			// its result text from this one class.
			p_pickenttoconvert.Add("\nВыберите объект 'Сварной катет':");
			p_pickenttoconvert.Add("\nSelect 'Weld Leg' entity:");
			p_converterror.Add("\nНе удалось преобразовать объект 'Сварной катет'");
			p_converterror.Add("\nFailed to convert entity 'Weld Leg'");
			p_convertok.Add("\nОбъект 'Сварной катет' успешно преобразован.");
			p_convertok.Add("\nEntity 'Weld Leg' successfully converted.");
			p_style.Add("Стиль");
			p_style.Add("Style");
			p_catlen.Add("Длина катета");
			p_catlen.Add("Cathetus length");
		}
		internal string PickFirstEnt
		{
			get { return p_pickfirstent[p_li]; }
		}
		internal string PickSecondEnt
		{
			get { return p_picksecondent[p_li]; }
		}
		/// <summary>
		/// The getter name NoLine differs from its field p_notline. Callers use the property name.
		/// </summary>
		internal string NoLine
		{
			get { return p_notline[p_li]; }
		}
		internal string CantCreate
		{
			get { return p_cantcreate[p_li]; }
		}
		internal string SelectEntToConvert
		{
			get { return p_pickenttoconvert[p_li]; }
		}
		internal string ConvertError
		{
			get { return p_converterror[p_li]; }
		}
		internal string ConvertOK
		{
			get { return p_convertok[p_li]; }
		}
		internal string Style
		{
			get { return p_style[p_li]; }
		}
		internal string CatLen
		{
			get { return p_catlen[p_li]; }
		}
		/// <summary>
		/// Stored language index. It is read by every getter in this class.
		/// </summary>
		private int p_li;
		private List<string> p_pickfirstent = new List<string>();
		private List<string> p_picksecondent = new List<string>();
		private List<string> p_notline = new List<string>();
		private List<string> p_cantcreate = new List<string>();
		private List<string> p_pickenttoconvert = new List<string>();
		private List<string> p_converterror = new List<string>();
		private List<string> p_convertok = new List<string>();
		private List<string> p_style = new List<string>();
		/// <summary>
		/// Backing list for CatLen. It is filled in the constructor with the leg-length label in
		/// both languages.
		/// </summary>
		private List<string> p_catlen = new List<string>();
	}
}
