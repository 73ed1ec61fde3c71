/*
 * Represents a break-line annotation (linear, curvilinear or cylindrical) as a set of properties
 * that can be built from defaults, copied, converted from a Breaking entity, or round-tripped
 * through a pipe-delimited XData string. The assigned Style supplies zigzag length, height,
 * overhang and wave amplitude, so init or ChangeStyle has to set Style before those dimensions are
 * read from it. Failures during conversion or parsing are caught and reported through Correct
 * rather than thrown. GetEntities passes the finished settings to BreakBuilder to produce the
 * drawable entities for a polyline. Setting IsRec also toggles whether FormType and FormLine
 * appear in the property grid.
 */
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Geometry;
using Telrarex.Entities;
using SPDS.NET.Styles;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.Text;

namespace SPDS.NET.Entities
{
    /// <summary>
    /// Класс разрыва (Линия обрыва)
    /// </summary>
    public class BreakClass : BaseEntityClass, Interfaces.IAnnotative
    {
        /// <summary>
        /// Backing field for IsRec; the property setter adds a property-grid side effect, so assign
        /// through IsRec rather than writing this field directly.
        /// </summary>
        bool p_isrec;

        public BreakClass()
        {
            // init sets the default-style values first, so a newly created break is usable even
            // before any style is chosen.
            init();
            Correct = true;
        }

        /// <summary>
        /// Copies values one by one without calling init. Style is a reference type, so the copy
        /// points at the same style object as the source. Point3 is not among the copied values, so
        /// a copy starts with it null.
        /// </summary>
        public BreakClass(BreakClass copy)
        {
            EntityType = copy.EntityType;
            Style = copy.Style;
            FormType = copy.FormType;
            FormLine = copy.FormLine;
            Side = copy.Side;
            Length = copy.Length;
            Height = copy.Height;
            Offset = copy.Offset;
            WaveRatio = copy.WaveRatio;
            HatchAngle = copy.HatchAngle;
            HatchHeight = copy.HatchHeight;
            HatchLen = copy.HatchLen;
            // Assigning through the IsRec setter here also updates the grid visibility of FormType
            // and FormLine.
            IsRec = copy.IsRec;
            D_Ver = copy.D_Ver;
            D_Hor = copy.D_Hor;
            Anno = copy.Anno;
            UserScale = copy.UserScale;
            Correct = copy.Correct;
        }

        public BreakClass(Breaking _ent)
        {
            try
            {
                init();
                // The style is matched by exact, case-sensitive name. If no style matches, the
                // default style from init is kept together with its zigzag dimensions.
                List<BreakStyleClass> styles = MainClass.GetStylesByDoc().GetBreakStyles();
                BreakStyleClass style = styles.FirstOrDefault(s => s.Name.Equals(_ent.StyleName, StringComparison.Ordinal));
                if (style != null)
                {
                    // ChangeStyle updates only Style, Anno and UserScale, so the zigzag dimensions
                    // are copied from the style explicitly on the following lines.
                    ChangeStyle(style);
                    Length = style.ZigzagLen;
                    Height = style.ZigzagH;
                    Offset = style.Overhang;
                    WaveRatio = style.WaveAmpl;
                }
                // oLine is the break line itself. loc is a unit segment from its start point along
                // +X, used as a direction to project the Skew point.
                using (var oLine = new Line(_ent.FirstPoint, _ent.SecondPoint))
                using (var loc = new Line(oLine.StartPoint, SupportClass.Point3dIncrease(oLine.StartPoint, 1, 0, 0)))
                {
                    // Rotating loc by the break line's angle minus 90 degrees about Z makes it
                    // perpendicular to the break line at FirstPoint.
                    loc.TransformBy(Matrix3d.Rotation(oLine.Angle - Math.PI / 2, Vector3d.ZAxis, oLine.StartPoint));
                    // Passing true extends loc, so the projection of Skew onto the perpendicular
                    // is found even when it lies beyond the unit segment. Example: FirstPoint
                    // (0,0), SecondPoint (10,0), Skew (3,4) projects to (0,4).
                    Point3d cPoint = loc.GetClosestPointTo(_ent.Skew, true);
                    // HatchHeight is the distance of Skew from the break line measured along the
                    // perpendicular; for the example above it is 4.
                    HatchHeight = _ent.FirstPoint.DistanceTo(cPoint);
                    Side = SupportClass.GetSide(cPoint, oLine);
                    UserScale = _ent.OverallScale;
                    // The offsets are FirstPoint minus OutPoint. Example: FirstPoint (5,5) and
                    // OutPoint (2,1) give D_Hor 3 and D_Ver 4.
                    D_Hor = _ent.FirstPoint.X - _ent.OutPoint.X;
                    D_Ver = _ent.FirstPoint.Y - _ent.OutPoint.Y;

                    // A type value not listed here leaves the Linear default from init in place.
                    switch (_ent.Type)
                    {
                        case BreakingType.Linear:
                            FormType = BreakTypeEnum.Linear;
                            break;
                        case BreakingType.Curvilinear:
                            FormType = BreakTypeEnum.Curvilinear;
                            break;
                        case BreakingType.Cylindrical:
                            FormType = BreakTypeEnum.Cylindrical;
                            break;
                        default:
                            break;
                    }

                    // A lines value not listed here leaves the First default from init in place.
                    switch (_ent.Lines)
                    {
                        case BreakingLines.First:
                            FormLine = BreakLinesEnum.First;
                            break;
                        case BreakingLines.Second:
                            FormLine = BreakLinesEnum.Second;
                            break;
                        case BreakingLines.Both:
                            FormLine = BreakLinesEnum.Both;
                            break;
                        default:
                            break;
                    }

                    // Only the Fixed masking type sets IsRec; any other masking type clears it.
                    IsRec = _ent.MaskingType == BreakingMaskingType.Fixed;
                    Correct = true;
                }
            }
            catch (Exception)
            {
                // Properties assigned before the exception keep their values, so callers should
                // check Correct before using the object.
                Correct = false;
            }
        }

        /// <summary>
        /// Reads the current document's default break style. The cast throws if that default is not
        /// a BreakStyleClass.
        /// </summary>
        void init()
        {
            EntityType = EntityTypeEnum.Breaking;
            Style = (BreakStyleClass)MainClass.GetStylesByDoc().GetDefaultStyle(EntityType);
            FormType = BreakTypeEnum.Linear;
            FormLine = BreakLinesEnum.First;
            // The hatch angle is in radians; π/2 is 90 degrees.
            HatchAngle = Math.PI / 2;
            Length = Style.ZigzagLen;
            Height = Style.ZigzagH;
            Offset = Style.Overhang;
            WaveRatio = Style.WaveAmpl;
            HatchHeight = 1.0;
            IsRec = false;
            D_Ver = 10.0;
            D_Hor = 10.0;
            Anno = Style.Anno;
            UserScale = Style.UserScale;
        }

        /// <summary>
        /// Zigzag length, height, overhang and wave amplitude are left as they are; callers that
        /// want the style's values copy them afterwards.
        /// </summary>
        public void ChangeStyle(BreakStyleClass style)
        {
            Style = style;
            //нужно для переключения аннотативности и масштаба 
            //при смене стилей с окончательной формировкой списка классов из списка БД стилей
            Anno = style.Anno;
            UserScale = style.UserScale;
        }

        /// <summary>
        /// Each value is written as a two-letter marker followed by its text, with segments
        /// separated by "|" and a leading "xd27" class tag. InvariantCulture keeps "." as the
        /// decimal separator whatever the locale, which lets FromXDataString parse the values back.
        /// </summary>
        public override string ToXDataString(string delim = null)
        {
            StringBuilder sb = new StringBuilder();
            sb.Append("xd");
            //add class number
            sb.Append(27.ToString(CultureInfo.InvariantCulture));
            sb.Append("|si");
            sb.Append(Style.ID.ToString(CultureInfo.InvariantCulture));
            sb.Append("|ft");
            sb.Append(((int)FormType).ToString(CultureInfo.InvariantCulture));
            sb.Append("|fl");
            sb.Append(((int)FormLine).ToString(CultureInfo.InvariantCulture));
            sb.Append("|ln");
            sb.Append(Length.ToString(CultureInfo.InvariantCulture));
            sb.Append("|ht");
            sb.Append(Height.ToString(CultureInfo.InvariantCulture));
            sb.Append("|hh");
            sb.Append(HatchHeight.ToString(CultureInfo.InvariantCulture));
            sb.Append("|of");
            sb.Append(Offset.ToString(CultureInfo.InvariantCulture));
            sb.Append("|wr");
            sb.Append(WaveRatio.ToString(CultureInfo.InvariantCulture));
            sb.Append("|ir");
            // A bool is written as "True" or "False", giving segments such as "irTrue", which
            // Convert.ToBoolean reads back.
            sb.Append(IsRec.ToString(CultureInfo.InvariantCulture));
            sb.Append("|dh");
            sb.Append(D_Hor.ToString(CultureInfo.InvariantCulture));
            sb.Append("|dv");
            sb.Append(D_Ver.ToString(CultureInfo.InvariantCulture));
            sb.Append("|sd");
            sb.Append(((int)Side).ToString(CultureInfo.InvariantCulture));
            sb.Append("|ha");
            sb.Append(HatchAngle.ToString(CultureInfo.InvariantCulture));
            sb.Append("|hl");
            sb.Append(HatchLen.ToString(CultureInfo.InvariantCulture));
            sb.Append("|an");
            sb.Append(Anno.ToString(CultureInfo.InvariantCulture));
            sb.Append("|us");
            sb.Append(UserScale.ToString(CultureInfo.InvariantCulture));
            return sb.ToString();
        }

        public void GetEntities(Polyline pline, out List<Entity> ents)
        {
            // The white color is passed to BreakBuilder as a fixed 255,255,255 RGB value; the
            // conversion factor comes from the current database.
            ents = new BreakBuilder(this, Helpers.DatabaseHelper.GetConversionFactor(), new Autodesk.AutoCAD.Colors.EntityColor(255, 255, 255)).GetEntities(pline);
        }

        /// <summary>
        /// Expects the XData string already split into items such as "ft1" or "dh10.5". Markers
        /// that have no case below, including ln, ht and of, are ignored.
        /// </summary>
        public override void FromXDataString(string[] data)
        {
            try
            {
                EntityType = EntityTypeEnum.Breaking;
                string marker;
                double px = 0.0;
                double py = 0.0;
                double pz = 0.0;
                bool isSide = false;

                foreach (string item in data)
                {
                    // Items of two characters or fewer have no value after the marker and are
                    // skipped, so a bare "sd" does not count as a side.
                    if (item.Length <= 2)
                        continue;
                    marker = item.Substring(0, 2);
                    switch (marker)
                    {
                        case "xd":
                            continue;
                        case "si":
                            long styleID = Convert.ToInt64(item.Substring(2, item.Length - 2), CultureInfo.InvariantCulture);
                            // If no style with this ID is found, a new BreakStyleClass is used, so
                            // Style is never null after this case.
                            Style = MainClass.GetStylesByDoc().GetStyle(EntityTypeEnum.Breaking, styleID) as BreakStyleClass ?? new BreakStyleClass();
                            break;
                        case "hh":
                            HatchHeight = Convert.ToDouble(item.Substring(2, item.Length - 2), CultureInfo.InvariantCulture);
                            break;
                        case "ft":
                            // The integer is cast directly to the enum, so a number with no
                            // matching member is kept as that raw number.
                            FormType = (BreakTypeEnum)Convert.ToInt32(item.Substring(2, item.Length - 2), CultureInfo.InvariantCulture);
                            break;
                        case "fl":
                            FormLine = (BreakLinesEnum)Convert.ToInt32(item.Substring(2, item.Length - 2), CultureInfo.InvariantCulture);
                            break;
                        case "wr":
                            WaveRatio = Convert.ToDouble(item.Substring(2, item.Length - 2), CultureInfo.InvariantCulture);
                            break;
                        case "ir":
                            IsRec = Convert.ToBoolean(item.Substring(2, item.Length - 2), CultureInfo.InvariantCulture);
                            break;
                        case "dh":
                            D_Hor = Convert.ToDouble(item.Substring(2, item.Length - 2), CultureInfo.InvariantCulture);
                            break;
                        case "dv":
                            D_Ver = Convert.ToDouble(item.Substring(2, item.Length - 2), CultureInfo.InvariantCulture);
                            break;
                        case "sd":
                            Side = (OrientationSideEnum)Convert.ToInt32(item.Substring(2, item.Length - 2), CultureInfo.InvariantCulture);
                            // Records whether a side was stored; this decides below whether the
                            // px/py/pz point is used.
                            isSide = true;
                            break;
                        case "ha":
                            HatchAngle = Convert.ToDouble(item.Substring(2, item.Length - 2), CultureInfo.InvariantCulture);
                            break;
                        case "hl":
                            HatchLen = Convert.ToDouble(item.Substring(2, item.Length - 2), CultureInfo.InvariantCulture);
                            break;
                        case "px":
                            px = Convert.ToDouble(item.Substring(2, item.Length - 2), CultureInfo.InvariantCulture);
                            break;
                        case "py":
                            py = Convert.ToDouble(item.Substring(2, item.Length - 2), CultureInfo.InvariantCulture);
                            break;
                        case "pz":
                            pz = Convert.ToDouble(item.Substring(2, item.Length - 2), CultureInfo.InvariantCulture);
                            break;
                        case "an":
                            Anno = Convert.ToBoolean(item.Substring(2, item.Length - 2), CultureInfo.InvariantCulture);
                            break;
                        case "us":
                            UserScale = Convert.ToDouble(item.Substring(2, item.Length - 2), CultureInfo.InvariantCulture);
                            break;
                    }
                }
                //костыль для обратной совместимости до 2.9
                if (!isSide)
                {
                    // When no "sd" item was read, the reference point is built from px, py and pz,
                    // and any coordinate that was absent stays 0.
                    Point3 = new Point3d(px, py, pz);
                }

                // These four values always come from the resolved style, so a "wr" value read
                // above is replaced by Style.WaveAmpl.
                Height = Style.ZigzagH;
                Length = Style.ZigzagLen;
                Offset = Style.Overhang;
                WaveRatio = Style.WaveAmpl;
                Correct = true;
            }
            catch (Exception)
            {
                // A value that fails to convert stops parsing; items read before it keep their
                // values and later items are not applied.
                Correct = false;
            }
        }

        #region PropertyGridProps

        /// <summary>
        /// Аннотативность разрыва [имя свойства для PG: anno]
        /// </summary>
        [PropName("anno")]
        [Description("")]
        [PropCategory("break")]
        [Browsable(true)]
        [TypeConverter(typeof(BooleanTypeConverter))]
        public bool Anno { get; set; }

        /// <summary>
        /// Пользовательский масштаб разрыва [имя свойства для PG: uscale]
        /// </summary>
        [PropName("uscale")]
        [Description("")]
        [PropCategory("break")]
        [Browsable(true)]
        public double UserScale { get; set; }

        /// <summary>
        /// Форма разрыва [имя свойства для PG: breakform]
        /// </summary>
        [PropName("breakform")]
        [Description("")]
        [PropCategory("break")]
        [Browsable(true)]
        [TypeConverter(typeof(EnumTypesConverter))]
        public BreakTypeEnum FormType { get; set; }

        /// <summary>
        /// Количество линий обрыва [имя свойства для PG: breakline]
        /// </summary>
        [PropName("breakline")]
        [Description("")]
        [PropCategory("break")]
        [Browsable(true)]
        [TypeConverter(typeof(EnumTypesConverter))]
        public BreakLinesEnum FormLine { get; set; }

        #endregion PropertyGridProps

        #region NonBrowsableProps

        /// <summary>
        /// Holds the zigzag dimensions that init, the Breaking constructor and FromXDataString copy
        /// into Height, Length, Offset and WaveRatio.
        /// </summary>
        [Browsable(false)]
        public BreakStyleClass Style { get; set; }

        /// <summary>
        /// Тип маски
        /// </summary>
        [Browsable(false)]
        [RefreshProperties(RefreshProperties.All)]
        public bool IsRec
        {
            get
            { return p_isrec; }
            set
            {
                p_isrec = value;
                // The descriptors are looked up by the property names FormType and FormLine.
                PropertyDescriptor prop = TypeDescriptor.GetProperties(GetType())["FormType"];
                PropertyDescriptor prop1 = TypeDescriptor.GetProperties(GetType())["FormLine"];
                BrowsableAttribute attrib = (BrowsableAttribute)prop.Attributes[typeof(BrowsableAttribute)];
                BrowsableAttribute attrib1 = (BrowsableAttribute)prop1.Attributes[typeof(BrowsableAttribute)];
                // The attribute's flag field is read from the shared BrowsableAttribute instance
                // by reflection, so the change is seen by every BreakClass in the process, not
                // just this one; the last IsRec assignment decides visibility for all of them.
                var f1 = attrib.GetType().GetFields(BindingFlags.NonPublic | BindingFlags.Instance)[0];
                var f2 = attrib1.GetType().GetFields(BindingFlags.NonPublic | BindingFlags.Instance)[0];
                // IsRec true hides both properties from the property grid, and false shows them
                // again.
                if (IsRec)
                {
                    f1.SetValue(attrib, false);
                    f2.SetValue(attrib1, false);
                }
                else
                {
                    f1.SetValue(attrib, true);
                    f2.SetValue(attrib1, true);
                }
            }
        }

        /// <summary>
        /// Сторона заполнения/маскировки
        /// </summary>
        [Browsable(false)]
        public OrientationSideEnum Side { get; set; }

        /// <summary>
        /// Ширина (длина) зоны заполнения
        /// </summary>
        [Browsable(false)]
        public double HatchLen { get; set; }

        /// <summary>
        /// Угол штриоховки
        /// </summary>
        [Browsable(false)]
        public double HatchAngle { get; set; }

        /// <summary>
        /// Опорная точка для перезадавывания разрыва из AutoCAD
        /// </summary>
        [Browsable(false)]
        public Point3d? Point3 { get; set; }

        /// <summary>
        /// Высота зигзага
        /// </summary>
        [Browsable(false)]
        public double Height { get; set; }

        /// <summary>
        /// Длина зигзага
        /// </summary>
        [Browsable(false)]
        public double Length { get; set; }

        /// <summary>
        /// Ширина зоны заполнения
        /// </summary>
        [Browsable(false)]
        public double HatchHeight { get; set; }

        /// <summary>
        /// Горизонтальное смещение оси Z
        /// </summary>
        [Browsable(false)]
        public double D_Hor { get; set; }

        /// <summary>
        /// Вертикальное смещение оси Z
        /// </summary>
        [Browsable(false)]
        public double D_Ver { get; set; }

        /// <summary>
        /// Свес линии обрыва
        /// </summary>
        [Browsable(false)]
        public double Offset { get; set; }

        /// <summary>
        /// Wave amplitude for the break line, set from the style's WaveAmpl when a break is created
        /// or read from XData.
        /// </summary>
        [Browsable(false)]
        public double WaveRatio { get; set; }

        #endregion NonBrowsableProps
    }
}
