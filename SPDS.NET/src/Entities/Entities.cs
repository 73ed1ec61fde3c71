/*
 * Implements two pieces of drawing annotation support for AutoCAD. The first is a grip that
 * deletes one point from a revision mark's stored point list when clicked, then rewrites the
 * entity's XData and regenerates it. The second is the data class behind a section designation:
 * prefix, name, sheet, two text property sets, direction, offsets, start symbol, annotative flag
 * and user scale. The section class can be filled from the document's default section style,
 * copied, or converted from an AutoCAD Section object. It round-trips through a tagged,
 * pipe-separated string for XData, and SectionBuilder turns it into drawable entities along a
 * polyline.
 */
using Acad = Autodesk.AutoCAD.Interop;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.EditorInput;
using Autodesk.AutoCAD.Geometry;
using SPDS.NET.Entities;
using SPDS.NET.Styles;
using System;
using System.Collections.Generic;
using Telrarex.Entities;


using System.Linq;
using System.Text;
using System.ComponentModel;
using SPDS.NET.Interfaces;
using System.Globalization;
using Autodesk.AutoCAD.GraphicsInterface;
using Autodesk.AutoCAD.Internal;
using Autodesk.AutoCAD.Colors;
using System.Drawing;
using FontStyle = System.Drawing.FontStyle;

namespace SPDS.NET.Entities
{
    #region Grips
    /// <summary>
    /// Ручка отмечающая конец одного облака и начало следующего облака
    /// </summary>
    public class RevisionMarkRemoveGrip : RevisionMarkGrip
    {
        /// <summary>
        /// Position in the revision mark's Points list that OnHotGrip removes; it is fixed when the
        /// grip is created and is not adjusted afterwards.
        /// </summary>
        private int _index;
        /// <summary>
        /// Конструктор ручки
        /// </summary>
        /// <param name="point">Координата ручки</param>
        /// <param name="index">Индекс точки первого сегмента</param>
        public RevisionMarkRemoveGrip(Point3d point, int index)
            : base(point, GripTypeEnum.None)
        {
            _index = index;
        }

        /// <summary>
        /// Действие выполняемое при выполнении действия над ручкой <see cref="RevisionMarkGrip"/>
        /// </summary>
        /// <param name="entid">Id сущности</param>
        /// <param name="contextFlags">Контекст</param>
        /// <returns>Перевод ручки из горячего состояния в тёплое</returns>
        public override GripData.ReturnValue OnHotGrip(ObjectId entid, GripData.Context contextFlags)
        {
            // A null id means there is no entity to edit, so the grip just cools down without
            // touching any data.
            if (entid.IsNull)
                return GripData.ReturnValue.GripHotToWarm;

            RevisionMarkClass data;
            // The point list lives in the entity's XData, so it is read, edited and written back
            // rather than changed on the entity directly.
            if (XDataClass.XDataRead(entid, out data))
            {
                // Removing the point at _index merges the two neighbouring segments into one,
                // because the grip marks where one cloud ends and the next begins.
                data.Points.RemoveAt(_index);
                // The write-back must come before RegenEntity, otherwise the regeneration would
                // draw from the old, unchanged XData.
                XDataClass.XDataUpdate(entid, data);
                Utils.RegenEntity(entid);
            }

            // The grip always returns to the warm state, whether or not the XData could be read
            // and edited.
            return GripData.ReturnValue.GripHotToWarm;
        }

        /// <summary>
        /// Отрисовка ручки
        /// </summary>
        /// <param name="wd">Графика, предназначенная для отрисовки</param>
        /// <param name="entid">ObjectId сущности</param>
        /// <param name="type">Тип отрисовки</param>
        /// <param name="gripSizeInPixels">Размер ручки в пикселях</param>
        public override bool ViewportDraw(ViewportDraw wd, ObjectId entid, GripData.DrawType type, Point3d? imageGripPoint, int gripSizeInPixels)
        {
            // The polygon vertices come from GripGeometryClass.GripMinus, sized in pixels at
            // GripPoint; the using block disposes the collection once both polygons are drawn.
            using (Point3dCollection points = GripGeometryClass.GripMinus(wd, entid, gripSizeInPixels, GripPoint))
            {
                // Filling first and outlining second matters: the border colour is set only after
                // the fill, so the fill keeps the current colour and the outline is drawn on top
                // of it.
                wd.SubEntityTraits.FillType = FillType.FillAlways;
                wd.Geometry.Polygon(points);
                // Fill is switched back off before the second polygon, so the same points yield
                // only an outline in ConstantClass.BorderColor.
                wd.SubEntityTraits.FillType = FillType.FillNever;
                wd.SubEntityTraits.TrueColor = ConstantClass.BorderColor;
                wd.Geometry.Polygon(points);
            }

            // Returning true reports that the grip drew itself.
            return true;
        }
    }
    #endregion

    /// <summary>
    /// Класс сечения
    /// </summary>
    public class SectionClass : BaseEntityClass, IAnnotative
    {
        #region Fields
        /// <summary>
        /// Свойства текста с именем обозначения
        /// </summary>
        private TextPropClass p_textprops1 = new TextPropClass();
        /// <summary>
        /// Свойства текстов с именем листа
        /// </summary>
        private TextPropClass p_textprops2 = new TextPropClass();
        #endregion

        #region Constructor
        /// <summary>
        /// Конструктор сечения
        /// </summary>
        public SectionClass()
        {
            // Defaults come entirely from the document's default section style; Correct is then
            // set unconditionally because nothing here is parsed.
            init();
            Correct = true;
        }

        /// <summary>
        /// Конструктор сечения
        /// </summary>
        public SectionClass(SectionClass copy)
        {
            // This constructor does not call init, so every field must be copied explicitly; a
            // field added to the class and missed here would be left at its type default.
            EntityType = copy.EntityType;
            Style = copy.Style;
            NamePrefix = copy.NamePrefix;
            Name = copy.Name;
            Sheet = copy.Sheet;
            StartSymbol = copy.StartSymbol;
            // Text properties are rebuilt through the TextPropClass copy constructor, so later
            // edits to the copy's TextProps1 and TextProps2 objects do not go through the source's
            // objects.
            TextProps1 = new TextPropClass(copy.TextProps1);
            TextProps2 = new TextPropClass(copy.TextProps2);
            Direction = copy.Direction;
            X1 = copy.X1;
            Y1 = copy.Y1;
            X2 = copy.X2;
            Y2 = copy.Y2;
            Anno = copy.Anno;
            UserScale = copy.UserScale;
            Correct = copy.Correct;
        }

        /// <summary>
        /// Конструктор
        /// </summary>
        public SectionClass(Section _ent)
        {
            try
            {
                // init fills every field from the document's default section style first. Values
                // that the source section does not provide, such as StartSymbol, keep those
                // defaults.
                init();

                // A section style is matched by comparing its Name with the Section's
                // TextStyleName. If nothing matches, the default style chosen by init stays in
                // place.
                List<SectionStyleClass> sectionStyles = MainClass.GetStylesByDoc().GetSectionStyles();
                SectionStyleClass foundStyle = sectionStyles.FirstOrDefault(s => s.Name.Equals(_ent.TextStyleName));
                if (foundStyle != null)
                    ChangeStyle(foundStyle);
                // These assignments run after ChangeStyle, so the text heights and style name from
                // the Section override those from the matched style, and both rotations are reset
                // to 0.
                NamePrefix = _ent.Prefix;
                Name = _ent.Number;
                Sheet = _ent.SheetNumber;
                TextProps1 = new TextPropClass(_ent.TextHeight, 0, _ent.TextStyleName);
                TextProps2 = new TextPropClass(_ent.TextHeightSmall, 0, _ent.TextStyleName);
                UserScale = _ent.OverallScale;
                Direction = _ent.Direction == SectionLookDirection.LeftToRight
                    ? LeftRightSideEnum.LeftToRight
                    : LeftRightSideEnum.RightToLeft;
                // All four offsets take the current Style's values. With a matched style they
                // follow that style; otherwise they repeat init's defaults.
                X1 = Style.OffsetHorizontal;
                Y1 = Style.OffsetVertical;
                X2 = Style.OffsetHorizontal;
                Y2 = Style.OffsetVertical;
                Correct = true;
            }
            catch
            {
                // Any exception marks the object as incorrect, but fields already assigned before
                // the failure keep their new values.
                Correct = false;
            }
        }

        /// <summary>
        /// Resets every field except the name strings to the document's default section style, and
        /// is shared by the parameterless and Section-based constructors.
        /// </summary>
        private void init()
        {
            // EntityType has to be set before the next line, because GetDefaultStyle is asked for
            // the style of base.EntityType.
            EntityType = EntityTypeEnum.Section;
            Style = MainClass.GetStylesByDoc().GetDefaultStyle(base.EntityType) as SectionStyleClass;
            TextProps1 = new TextPropClass(Style.TextHeight, 0, Style.TextStyle);
            TextProps2 = new TextPropClass(Style.SmallTextHeight, 0, Style.TextStyle);

            // By default the section reads left to right and draws the start triangle. All four
            // offsets take the style's horizontal and vertical values, so X1 equals X2 and Y1
            // equals Y2 at this point.
            Direction = LeftRightSideEnum.LeftToRight;
            StartSymbol = true;
            X1 = Style.OffsetHorizontal;
            Y1 = Style.OffsetVertical;
            X2 = Style.OffsetHorizontal;
            Y2 = Style.OffsetVertical;
            Anno = Style.Anno;
            UserScale = Style.UserScale;
        }

        /// <summary>
        /// Сменить стиль на переданный
        /// </summary>
        public void ChangeStyle(SectionStyleClass style)
        {
            // Replaces the style-driven values only: text heights, text style, annotative flag and
            // user scale. Name, prefix, sheet, direction, offsets and StartSymbol stay as they
            // are.
            Style = style;

            // Rotations are carried over from the current text props. Because new TextPropClass
            // objects are created, any earlier reference to the old TextProps1 or TextProps2 no
            // longer reflects this object.
            TextProps1 = new TextPropClass(style.TextHeight, TextProps1.Rotation, style.TextStyle);
            TextProps2 = new TextPropClass(style.SmallTextHeight, TextProps2.Rotation, style.TextStyle);

            Anno = style.Anno;
            UserScale = style.UserScale;
        }
        #endregion

        #region Methods
        /// <summary>
        /// Создание из класса строки
        /// </summary>
        /// <param name="delim">Разделитель</param>
        /// <returns>Строка только с параметрами сущности</returns>
        public override string ToXDataString(string delim = null)
        {
            // Every value is written as a tag followed by its value, with fields separated by "|".
            // Numbers and booleans use the invariant culture, so FromXDataString can parse them on
            // any locale.
            StringBuilder sb = new StringBuilder();
            // The "xd" tag carries the number 15, so the string starts with "xd15".
            sb.Append("xd");
            sb.Append(15.ToString(CultureInfo.InvariantCulture));
            sb.Append("|si");
            sb.Append(Style.ID.ToString(CultureInfo.InvariantCulture));
            sb.Append("|pr");
            // Strings are appended as they are. For example, NamePrefix "A" and Name "1" give
            // "|prA|sm1".
            sb.Append(NamePrefix);
            sb.Append("|sm");
            sb.Append(Name);
            sb.Append("|sh");
            sb.Append(Sheet);
            // The text property tags have three characters (th1, ts1, tr1, th2, ts2, tr2);
            // FromXDataString matches these only after none of its two-character tags fit.
            sb.Append("|th1");
            sb.Append(TextProps1.Height.ToString(CultureInfo.InvariantCulture));
            sb.Append("|ts1");
            sb.Append(TextProps1.StyleHandle.ToString(CultureInfo.InvariantCulture));
            sb.Append("|tr1");
            sb.Append(TextProps1.Rotation.ToString(CultureInfo.InvariantCulture));
            sb.Append("|th2");
            sb.Append(TextProps2.Height.ToString(CultureInfo.InvariantCulture));
            sb.Append("|ts2");
            sb.Append(TextProps2.StyleHandle.ToString(CultureInfo.InvariantCulture));
            sb.Append("|tr2");
            sb.Append(TextProps2.Rotation.ToString(CultureInfo.InvariantCulture));
            sb.Append("|dr");
            // Direction is stored as its integer enum value and cast back when read.
            sb.Append(((int)Direction).ToString(CultureInfo.InvariantCulture));
            sb.Append("|x1");
            sb.Append(X1.ToString(CultureInfo.InvariantCulture));
            sb.Append("|y1");
            sb.Append(Y1.ToString(CultureInfo.InvariantCulture));
            sb.Append("|x2");
            sb.Append(X2.ToString(CultureInfo.InvariantCulture));
            sb.Append("|y2");
            sb.Append(Y2.ToString(CultureInfo.InvariantCulture));
            sb.Append("|ss");
            // bool.ToString yields "True" or "False", which Convert.ToBoolean accepts when
            // reading.
            sb.Append(StartSymbol.ToString(CultureInfo.InvariantCulture));
            sb.Append("|an");
            sb.Append(Anno.ToString(CultureInfo.InvariantCulture));
            sb.Append("|us");
            sb.Append(UserScale.ToString(CultureInfo.InvariantCulture));

            return sb.ToString();
        }
        public void GetEntities(Polyline pline, out List<Entity> ents)
        {
            // The entities are produced by SectionBuilder from this object, the polyline and the
            // database's conversion factor, and are returned through ents.
            ents = new SectionBuilder(this, Helpers.DatabaseHelper.GetConversionFactor()).GetEntities(pline);
        }

        /// <summary>
        /// Создание класса из строки
        /// </summary>
        /// <param name="data">Строка с параметрами, идентификатор в начале строки</param>
        public override void FromXDataString(string[] data)
        {
            // Each element of data is expected to be one field from ToXDataString: a tag
            // immediately followed by its value.
            try
            {
                foreach (string item in data)
                {
                    // Elements of two characters or fewer are skipped, so a tag with an empty
                    // value, such as "pr" for an empty prefix, leaves the current value unchanged.
                    if (item.Length > 2)
                    {
                        int current = 2;
                        var identifier = item.Substring(0, current);
                        switch (identifier)
                        {
                            // The leading "xd" element is accepted but its number is not used.
                            case "xd":
                                break;
                            case "si":
                                long style = Convert.ToInt64(item.Substring(current, item.Length - current), CultureInfo.InvariantCulture);
                                // The style is looked up by ID among the document's section
                                // styles. If none is found, a new SectionStyleClass is used; in
                                // either case the text props are not refreshed from it, unlike in
                                // ChangeStyle.
                                Style = MainClass.GetStylesByDoc().GetStyle(EntityTypeEnum.Section, style) as SectionStyleClass ?? new SectionStyleClass();
                                break;
                            case "pr":
                                NamePrefix = item.Substring(current, item.Length - current);
                                break;
                            case "sm":
                                Name = item.Substring(current, item.Length - current);
                                break;
                            case "sh":
                                Sheet = item.Substring(current, item.Length - current);
                                break;
                            case "dr":
                                Direction =
                                    (LeftRightSideEnum)
                                        Convert.ToInt32(item.Substring(current, item.Length - current),
                                            CultureInfo.InvariantCulture);
                                break;
                            case "ss":
                                StartSymbol =
                                    Convert.ToBoolean(item.Substring(current, item.Length - current),
                                        CultureInfo.InvariantCulture);
                                break;
                            case "x1":
                                X1 = Convert.ToDouble(item.Substring(current, item.Length - current), CultureInfo.InvariantCulture);
                                break;
                            case "y1":
                                Y1 = Convert.ToDouble(item.Substring(current, item.Length - current), CultureInfo.InvariantCulture);
                                break;
                            case "x2":
                                X2 = Convert.ToDouble(item.Substring(current, item.Length - current), CultureInfo.InvariantCulture);
                                break;
                            case "y2":
                                Y2 = Convert.ToDouble(item.Substring(current, item.Length - current), CultureInfo.InvariantCulture);
                                break;
                            case "an":
                                Anno = Convert.ToBoolean(item.Substring(current, item.Length - current), CultureInfo.InvariantCulture);
                                break;
                            case "us":
                                UserScale = Convert.ToDouble(item.Substring(current, item.Length - current), CultureInfo.InvariantCulture);
                                break;
                            // Items whose first two characters match no tag are tried as
                            // three-character tags. For example, "th12.5" falls through "th" and
                            // is read as "th1" with value 2.5; unrecognised tags are ignored.
                            default:
                                {
                                    current = 3;
                                    identifier = item.Substring(0, current);
                                    switch (identifier)
                                    {
                                        case "th1":
                                            // These cases change the existing TextProps1 and
                                            // TextProps2 objects in place rather than replacing
                                            // them.
                                            TextProps1.Height = Convert.ToDouble(item.Substring(current, item.Length - current), CultureInfo.InvariantCulture);
                                            break;
                                        case "ts1":
                                            TextProps1.StyleHandle =
                                                Convert.ToInt64(item.Substring(current, item.Length - current), CultureInfo.InvariantCulture);
                                            // After the handle is parsed, the style name is
                                            // derived from it, so the stored handle takes priority
                                            // over any earlier name.
                                            TextProps1.Name = TextProps1.GetTextStyleNameFromHandle();
                                            break;
                                        case "tr1":
                                            TextProps1.Rotation =
                                                Convert.ToDouble(item.Substring(current, item.Length - current), CultureInfo.InvariantCulture);
                                            break;
                                        case "th2":
                                            TextProps2.Height = Convert.ToDouble(item.Substring(current, item.Length - current), CultureInfo.InvariantCulture);
                                            break;
                                        case "ts2":
                                            TextProps2.StyleHandle =
                                                Convert.ToInt64(item.Substring(current, item.Length - current), CultureInfo.InvariantCulture);
                                            TextProps2.Name = TextProps2.GetTextStyleNameFromHandle();
                                            break;
                                        case "tr2":
                                            TextProps2.Rotation =
                                                Convert.ToDouble(item.Substring(current, item.Length - current), CultureInfo.InvariantCulture);
                                            break;
                                    }
                                    break;
                                }
                        }
                    }
                }
                // Correct becomes true only when every element parsed. A failing conversion jumps
                // to the catch, and fields read before it keep their new values.
                Correct = true;
            }
            catch
            {
                Correct = false;
            }
        }
        #endregion

        #region Properties
		/// <summary>
		/// Флаг, текст аннотативный
		/// </summary>
		[PropName("anno")]
		[Description("")]
		[PropCategory("section")]
		[Browsable(true)]
		[TypeConverter(typeof(BooleanTypeConverter))]
		public bool Anno
		{
			// Set from the style in init and ChangeStyle; the section is serialised under the "an"
			// tag.
			get;
			set;
		}
		/// <summary>
		/// Пользовательский масштаб
		/// </summary>
		[PropName("uscale")]
		[Description("")]
		[PropCategory("section")]
		[Browsable(true)]
		public double UserScale
		{
			// Set from the style in init and ChangeStyle, from OverallScale when converted from a
			// Section, and stored under the "us" tag.
			get;
			set;
		}


		/// <summary>
        /// Префикс имени
        /// </summary>
        [PropName("prefix")]
        [Description("")]
        [PropCategory("section")]
        [Browsable(true)]
        public string NamePrefix { get; set; }
        /// <summary>
        /// Имя обозначения
        /// </summary>
        [PropName("symbol")]
        [Description("")]
        [PropCategory("section")]
        [Browsable(true)]
        public string Name { get; set; }
        /// <summary>
        /// Имя листа
        /// </summary>
        [PropName("sheetnumber")]
        [Description("")]
        [PropCategory("section")]
        [Browsable(true)]
        public string Sheet { get; set; }
        /// <summary>
        /// Текстовый стиль обоих текстов
        /// </summary>
        [PropName("textstyle")]
        [Description("")]
        [PropCategory("section")]
        [Browsable(true)]
        [TypeConverter(typeof(TextStyleNameConverter))]
        public string TextStyle
        {
            // Only the first text's name is reported; the setter keeps both texts on the same
            // style.
            get { return TextProps1.Name; }
            set
            {
                // Both names are updated before the handle lookup, so if the lookup fails, the
                // names change while both StyleHandle values keep their previous handle.
                TextProps1.Name = value;
                TextProps2.Name = value;
                // -1 is only the starting value passed by reference; it is copied into the text
                // props only when GetTextStylesHandle returns true.
                long handle = -1;
                if (SupportClass.GetTextStylesHandle(TextProps1.Name, ref handle))
                {
                    TextProps1.StyleHandle = handle;
                    TextProps2.StyleHandle = handle;
                }
            }
        }

        /// <summary>
        /// Индивидуальные данные для текста 1
        /// </summary>
        [PropName("textheight")]
        [Description("")]
        [PropCategory("section")]
        [Browsable(true)]
        public double TextHeight
        {
            // Exposes the first text's height in the property grid; writing it changes TextProps1
            // directly.
            get { return TextProps1.Height; }
            set { TextProps1.Height = value; }
        }
        /// <summary>
        /// Индивидуальные данные для текста 2
        /// </summary>
        [PropName("stextheight")]
        [Description("")]
        [PropCategory("section")]
        [Browsable(true)]
        public double SmallTextHeight
        {
            // Exposes the second text's height in the property grid; writing it changes TextProps2
            // directly.
            get { return TextProps2.Height; }
            set { TextProps2.Height = value; }
        }

        /// <summary>
        /// Направление сечения
        /// </summary>
        [PropName("sectiondir")]
        [Description("")]
        [PropCategory("section")]
        [Browsable(true)]
        [TypeConverter(typeof(EnumTypesConverter))]
        public LeftRightSideEnum Direction { get; set; }

        /// <summary>
        /// Стиль
        /// </summary>
        [Browsable(false)]
        public SectionStyleClass Style { get; set; }
        /// <summary>
        /// Индивидуальные данные для текста 1
        /// </summary>
        [Browsable(false)]
        public TextPropClass TextProps1 { get { return p_textprops1; } set { p_textprops1 = value; } }
        /// <summary>
        /// Индивидуальные данные для текста 2
        /// </summary>
        [Browsable(false)]
        public TextPropClass TextProps2 { get { return p_textprops2; } set { p_textprops2 = value; } }
        /// <summary>
        /// Для задания позиции сечения на разметочном листе
        /// </summary>
        [Browsable(false)]
        public double X1 { get; set; }
        /// <summary>
        /// Для задания позиции сечения на разметочном листе
        /// </summary>
        [Browsable(false)]
        public double Y1 { get; set; }
        /// <summary>
        /// Для задания позиции сечения на разметочном листе
        /// </summary>
        [Browsable(false)]
        public double X2 { get; set; }
        /// <summary>
        /// Для задания позиции сечения на разметочном листе
        /// </summary>
        [Browsable(false)]
        public double Y2 { get; set; }
        /// <summary>
        /// Формировать обозначающий треугольник
        /// </summary>
        [Browsable(false)]
        public bool StartSymbol { get; set; }
        #endregion
    }
}
