/*
 * Holds the settings of a DipKey annotation entity and moves them between a style's defaults, a
 * Telrarex DipKey object and a pipe-delimited tagged string. These settings are arrow size, value
 * format and precision, on-plan and cone flags, text position and offset, text properties,
 * annotative flag and user scale. Construction starts either from the document's default DipKey
 * style through init or from another instance. ChangeStyle later overwrites only the style-derived
 * fields. ToXDataString writes each field as a short tag followed by its invariant-culture value,
 * and FromXDataString reads those items back in any order, reporting parse failures through
 * Correct. GetEntities passes the instance to DipKeyBuilder to produce drawing entities along a
 * polyline.
 */
using System;
using System.ComponentModel;
using System.Linq;
using System.Reflection;
using System.Text;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Geometry;
using SPDS.NET.Interfaces;
using SPDS.NET.Styles;

namespace SPDS.NET.Entities
{
    public class DipKeyClass : BaseEntityClass, IAnnotative
    {
        /// <summary>
        /// Backing field for OnPlan, kept explicit because the setter also changes how ConeView is
        /// shown in a property grid.
        /// </summary>
        private bool p_onplan;
        
        public DipKeyClass()
        {
            init();
            // Set to true unconditionally; unlike the Telrarex constructor, there is no catch
            // around init here.
            Correct = true;
        }
        
        /// <summary>
        /// TextProps is copied into a new TextPropClass, so editing the copy's text height, style
        /// or rotation leaves the source alone. Style is shared by reference, while TextPoint and
        /// Skew are structs and so are copied by value.
        /// </summary>
        public DipKeyClass(DipKeyClass copy) : base(copy)
        {
            Style = copy.Style;
            TextProps = new TextPropClass(copy.TextProps);
            ArrowSize = copy.ArrowSize;
            ValueType = copy.ValueType;
            Precision = copy.Precision;
            // Going through the OnPlan setter reruns its side effect on ConeView's Browsable
            // attribute.
            OnPlan = copy.OnPlan;
            ConeView = copy.ConeView;
            Skew = copy.Skew;
            TextPoint = copy.TextPoint;
            Anno = copy.Anno;
            UserScale = copy.UserScale;
        }
        
        public DipKeyClass(Telrarex.Entities.DipKey _ent)
        {
            // Any exception while reading the Telrarex entity or looking up styles is swallowed
            // and reported as Correct = false. Fields assigned before the failure keep their new
            // values.
            try
            {
                init();
                var st = MainClass.GetStylesByDoc().GetDipKeyStyles();
                // The style is matched by exact, case-sensitive name among the document's DipKey
                // styles. When none matches, the defaults set by init stay in place.
                DipKeyStyleClass sClass = st.FirstOrDefault(s => s.Name.Equals(_ent.StyleName));
                if(sClass != null)
                {
                    ChangeStyle(sClass);
                }
                // Applied after ChangeStyle, so the entity's own scale, arrow size and precision
                // take precedence over the style's.
                UserScale = _ent.OverallScale;
                EntityType = EntityTypeEnum.DipKey;
                ArrowSize = _ent.ArrowHeadSize;
                Precision = _ent.Precision;
                // This is a provisional value that the Units switch below replaces; a unit not
                // listed in the switch leaves it as Ratio.
                ValueType = AngleTypeEnum.Ratio;
                OnPlan = _ent.IsOnPlan;
                ConeView = _ent.Conicity;
                // The text position is ContentsPosition passed through
                // SupportClass.Point3dIncrease with 2, 2 and 0 for X, Y and Z.
                TextPoint = SupportClass.Point3dIncrease(_ent.ContentsPosition, 2, 2, 0);
                ArrowSize = _ent.ArrowHeadSize;
                Precision = _ent.Precision;
                switch (_ent.Units)
                {
                    case Telrarex.Entities.DipKeyUnits.Ratio:
                        ValueType = AngleTypeEnum.Ratio;
                        break;
                    case Telrarex.Entities.DipKeyUnits.Decimal:
                        ValueType = AngleTypeEnum.Decimal;
                        break;
                    case Telrarex.Entities.DipKeyUnits.Percents:
                        ValueType = AngleTypeEnum.Percent;
                        break;
                    case Telrarex.Entities.DipKeyUnits.Permille:
                        ValueType = AngleTypeEnum.Permille;
                        break;
                    case Telrarex.Entities.DipKeyUnits.Degrees:
                        ValueType = AngleTypeEnum.Degree;
                        break;
                    default:
                        break;
                }
                OnPlan = _ent.IsOnPlan;
                ConeView = _ent.Conicity;
                Correct = true;
            }
            catch
            {
                Correct = false;
            }
        }

        /// <summary>
        /// Resets every style-driven field from the document's default DipKey style and clears both
        /// flags, with text rotation starting at 0. Style must resolve to a DipKeyStyleClass,
        /// because the following lines read its properties.
        /// </summary>
        private void init()
        {
            EntityType = EntityTypeEnum.DipKey;
            Version = 2;
            Style = MainClass.GetStylesByDoc().GetDefaultStyle(EntityType) as DipKeyStyleClass;
            TextProps = new TextPropClass(Style.TextHeight, 0, Style.TextStyle);
            ArrowSize = Style.ArrowSize;
            ValueType = Style.ValueType;
            Precision = Style.Precision;
            // Assigning through the OnPlan setter rather than the field makes ConeView browsable
            // again.
            OnPlan = false;
            ConeView = false;
            Anno = Style.Anno;
            UserScale = Style.UserScale;
        }
        
        /// <summary>
        /// Replaces only the style-derived fields and leaves OnPlan, ConeView, TextPoint and Skew
        /// untouched. Text rotation is carried over from the current TextProps, so TextProps must
        /// not be null here.
        /// </summary>
        public void ChangeStyle(DipKeyStyleClass style)
        {
            Style = style;
            TextProps = new TextPropClass(style.TextHeight, TextProps.Rotation, style.TextStyle);
            ArrowSize = style.ArrowSize;
            ValueType = style.ValueType;
            Precision = style.Precision;
            Anno = style.Anno;
            UserScale = style.UserScale;
        }
        
        /// <summary>
        /// Values are written in the invariant culture, so an ArrowSize of 2.5 becomes as2.5 in any
        /// locale and parses back in FromXDataString. Items are joined with | and appear in a fixed
        /// order, but the reader does not depend on that order.
        /// </summary>
        public override string ToXDataString(string delim = null)
        {
            var sb = new StringBuilder();
            // The leading xd item carries a fixed number, and FromXDataString skips it when
            // reading.
            sb.Append("xd");
            sb.Append(13.ToString(System.Globalization.CultureInfo.InvariantCulture));
            sb.Append("|si");
            sb.Append(Style.ID.ToString(System.Globalization.CultureInfo.InvariantCulture));
            sb.Append("|vr");
            sb.Append(Version.ToString(System.Globalization.CultureInfo.InvariantCulture));
            sb.Append("|as");
            sb.Append(ArrowSize.ToString(System.Globalization.CultureInfo.InvariantCulture));
            sb.Append("|pr");
            sb.Append(Precision.ToString(System.Globalization.CultureInfo.InvariantCulture));
            sb.Append("|vt");
            // ValueType is stored as its underlying integer, so reordering AngleTypeEnum members
            // would change how existing strings are read.
            sb.Append(((int)ValueType).ToString(System.Globalization.CultureInfo.InvariantCulture));
            sb.Append("|op");
            // OnPlan and ConeView are stored as 0 or 1, while Anno below is written through
            // bool.ToString as True or False, and the reader parses each form differently.
            sb.Append(Convert.ToInt32(OnPlan).ToString(System.Globalization.CultureInfo.InvariantCulture));
            sb.Append("|cv");
            sb.Append(Convert.ToInt32(ConeView).ToString(System.Globalization.CultureInfo.InvariantCulture));
            sb.Append("|tpx");
            sb.Append(TextPoint.X.ToString(System.Globalization.CultureInfo.InvariantCulture));
            sb.Append("|tpy");
            sb.Append(TextPoint.Y.ToString(System.Globalization.CultureInfo.InvariantCulture));
            sb.Append("|tpz");
            sb.Append(TextPoint.Z.ToString(System.Globalization.CultureInfo.InvariantCulture));
            sb.Append("|tph");
            sb.Append(TextProps.Height.ToString(System.Globalization.CultureInfo.InvariantCulture));
            sb.Append("|tps");
            // Only the handle is stored; the reader recovers the style name from it.
            sb.Append(TextProps.StyleHandle.ToString(System.Globalization.CultureInfo.InvariantCulture));
            sb.Append("|tpr");
            sb.Append(TextProps.Rotation.ToString(System.Globalization.CultureInfo.InvariantCulture));
            sb.Append("|dx");
            sb.Append(Skew.X.ToString(System.Globalization.CultureInfo.InvariantCulture));
            sb.Append("|dy");
            sb.Append(Skew.Y.ToString(System.Globalization.CultureInfo.InvariantCulture));
            sb.Append("|an");
            sb.Append(Anno.ToString(System.Globalization.CultureInfo.InvariantCulture));
            sb.Append("|us");
            sb.Append(UserScale.ToString(System.Globalization.CultureInfo.InvariantCulture));
            return sb.ToString();
        }
        
        /// <summary>
        /// Builds the entities for the given polyline with DipKeyBuilder, which receives this
        /// instance and the database's conversion factor; ents is the list the builder returns.
        /// </summary>
        public void GetEntities(Polyline pline, out System.Collections.Generic.List<Entity> ents)
        {
            ents = new DipKeyBuilder(this, Helpers.DatabaseHelper.GetConversionFactor()).GetEntities(pline);
        }

        /// <summary>
        /// Expects the string already split into items, each a tag followed directly by its value.
        /// Version, arrow size, precision, value type, flags and TextProps are first reset to fixed
        /// defaults (Version 1, ArrowSize 3, Precision 2, Ratio, both flags off) so missing tags
        /// fall back to them. Style, Anno, UserScale, TextPoint and Skew keep their current values
        /// unless their tags appear.
        /// </summary>
        public override void FromXDataString(string[] _data)
        {
            // Text-point components start as NaN, so TextPoint is assigned only once all three
            // have been read.
            double px = double.NaN;
            double py = double.NaN;
            double pz = double.NaN;
            try
            {
                EntityType = EntityTypeEnum.DipKey;
                Version = 1;
                TextProps = new TextPropClass();
                ArrowSize = 3;
                Precision = 2;
                ValueType = AngleTypeEnum.Ratio;
                OnPlan = false;
                ConeView = false;
                double dx = double.NaN;
                double dy = double.NaN;
                foreach (var item in _data)
                {
                    // Items of two characters or fewer carry no value and are skipped.
                    if (item.Length > 2)
                    {
                        int pos = 2;
                        string verifyTag = item.Substring(0, pos);
                        // Two-letter tags are matched first, and a hit moves straight to the next
                        // item. Only unmatched items, such as tpx or tph, fall through to the
                        // three-letter checks below.
                        switch (verifyTag)
                        {
                            case "xd":
                                continue;
                            case "vr":
                                Version = Convert.ToInt32(item.Substring(pos, item.Length - pos), System.Globalization.CultureInfo.InvariantCulture);
                                continue;
                            case "si":
                                long sId = Convert.ToInt64(item.Substring(pos, item.Length - pos), System.Globalization.CultureInfo.InvariantCulture);
                                // If the lookup yields nothing of type DipKeyStyleClass, a new
                                // DipKeyStyleClass is used, so Style is not left null by this tag.
                                Style = MainClass.GetStylesByDoc().GetStyle(EntityTypeEnum.DipKey, sId) as DipKeyStyleClass ?? new DipKeyStyleClass();
                                continue;
                            case "as":
                                ArrowSize = Convert.ToDouble(item.Substring(pos, item.Length - pos), System.Globalization.CultureInfo.InvariantCulture);
                                continue;
                            case "pr":
                                Precision = Convert.ToInt32(item.Substring(pos, item.Length - pos), System.Globalization.CultureInfo.InvariantCulture);
                                continue;
                            case "vt":
                                ValueType = (AngleTypeEnum)(Convert.ToInt32(item.Substring(pos, item.Length - pos), System.Globalization.CultureInfo.InvariantCulture));
                                continue;
                            case "op":
                                // Any non-zero integer reads as true, and the assignment runs the
                                // OnPlan setter's Browsable change.
                                OnPlan = Convert.ToBoolean(Convert.ToInt32(item.Substring(pos, item.Length - pos), System.Globalization.CultureInfo.InvariantCulture));
                                continue;
                            case "cv":
                                ConeView = Convert.ToBoolean(Convert.ToInt32(item.Substring(pos, item.Length - pos), System.Globalization.CultureInfo.InvariantCulture));
                                continue;
                            case "dx":
                                dx = Convert.ToDouble(item.Substring(pos, item.Length - pos), System.Globalization.CultureInfo.InvariantCulture);
                                continue;
                            case "dy":
                                dy = Convert.ToDouble(item.Substring(pos, item.Length - pos), System.Globalization.CultureInfo.InvariantCulture);
                                continue;
                            case "an":
                                // Anno is stored as True or False text, so a value such as 1 makes
                                // Convert.ToBoolean throw and marks the entity incorrect.
                                Anno = Convert.ToBoolean(item.Substring(pos, item.Length - pos), System.Globalization.CultureInfo.InvariantCulture);
                                continue;
                            case "us":
                                UserScale = Convert.ToDouble(item.Substring(pos, item.Length - pos), System.Globalization.CultureInfo.InvariantCulture);
                                continue;
                            default:
                                break;
                        }
                        pos = 3;
                        // The item has at least three characters here, so this Substring cannot
                        // run past the end.
                        string tpTag = item.Substring(0, pos);
                        switch (tpTag)
                        {
                            case "tpx":
                                px = Convert.ToDouble(item.Substring(pos, item.Length - pos), System.Globalization.CultureInfo.InvariantCulture);
                                continue;
                            case "tpy":
                                py = Convert.ToDouble(item.Substring(pos, item.Length - pos), System.Globalization.CultureInfo.InvariantCulture);
                                continue;
                            case "tpz":
                                pz = Convert.ToDouble(item.Substring(pos, item.Length - pos), System.Globalization.CultureInfo.InvariantCulture);
                                continue;
                            default:
                                break;
                        }
                        // Checked after every item that reaches this point, so TextPoint is set as
                        // soon as the last of tpx, tpy and tpz arrives, in any order. If one is
                        // missing, TextPoint keeps its previous value.
                        if (!double.IsNaN(px) && !double.IsNaN(py) && !double.IsNaN(pz))
                        {
                            TextPoint = new Point3d(px, py, pz);
                        }
                        pos = 3;
                        // Requiring more than three characters skips bare tags with nothing to
                        // parse, and the default case ignores any tag that is not recognised.
                        if (item.Length > 3)
                        {
                            switch (item.Substring(0, pos))
                            {
                                case "tph":
                                    TextProps.Height = Convert.ToDouble(item.Substring(pos, item.Length - pos), System.Globalization.CultureInfo.InvariantCulture);
                                    continue;
                                case "tps":
                                    TextProps.StyleHandle = Convert.ToInt64(item.Substring(pos, item.Length - pos), System.Globalization.CultureInfo.InvariantCulture);
                                    // The style name is not stored; it is looked up from the
                                    // handle just read.
                                    TextProps.Name = SupportClass.GetTextStyleNameFromHandle(TextProps);
                                    continue;
                                case "tpr":
                                    TextProps.Rotation = Convert.ToDouble(item.Substring(pos, item.Length - pos), System.Globalization.CultureInfo.InvariantCulture);
                                    continue;
                                default:
                                    continue;
                            }
                        }
                    }
                }
                // Skew is replaced only when both dx and dy were present.
                if (!double.IsNaN(dx) && !double.IsNaN(dy))
                {
                    Skew = new Vector2d(dx, dy);
                }
                Correct = true;
            }
            catch
            {
                // Parsing stops at the first bad value: fields read before it keep their new
                // values, and the rest keep the defaults set above.
                Correct = false;
            }
        }

        [PropName("anno")]
        [Description("")]
        [PropCategory("dipkey")]
        [Browsable(true)]
        [TypeConverter(typeof(BooleanTypeConverter))]
        public bool Anno
        {
            get;
            set;
        }

        /// <summary>
        /// Persisted under the us tag and overwritten by ChangeStyle.
        /// </summary>
        [PropName("uscale")]
        [Description("")]
        [PropCategory("dipkey")]
        [Browsable(true)]
        public double UserScale
        {
            get;
            set;
        }

        /// <summary>
        /// Setting a name also looks up that style's handle. If the lookup fails, the name changes
        /// but StyleHandle keeps its previous value, and that old handle is what ToXDataString
        /// writes.
        /// </summary>
        [PropName("textstyle")]
        [Description("")]
        [PropCategory("dipkey")]
        [Browsable(true)]
        [TypeConverter(typeof(TextStyleNameConverter))]
        public string TextStyle
        {
            get
            {
                return TextProps.Name;
            }
            set
            {
                TextProps.Name = value;
                long id = -1;
                if (SupportClass.GetTextStylesHandle(TextProps.Name, ref id))
                {
                    TextProps.StyleHandle = id;
                }
            }
        }

        /// <summary>
        /// Writes through to TextProps, so this is the height stored under tph and replaced by
        /// ChangeStyle.
        /// </summary>
        [PropName("textheight")]
        [Description("")]
        [PropCategory("dipkey")]
        [Browsable(true)]
        public double TextHeight
        {
            get
            {
                return TextProps.Height;
            }
            set
            {
                TextProps.Height = value;
            }
        }

        /// <summary>
        /// Chooses the numeric form of the value: ratio, decimal, percent, permille or degree,
        /// matching the Telrarex units mapping.
        /// </summary>
        [PropName("angletype")]
        [Description("")]
        [PropCategory("dipkey")]
        [Browsable(true)]
        [TypeConverter(typeof(EnumTypesConverter))]
        public AngleTypeEnum ValueType
        {
            get;
            set;
        }

        [PropName("prec")]
        [Description("")]
        [PropCategory("dipkey")]
        [Browsable(true)]
        public int Precision
        {
            get;
            set;
        }
        
        /// <summary>
        /// RefreshProperties.All makes a property grid re-read all properties after a change, which
        /// is what makes the setter's ConeView visibility change show up.
        /// </summary>
        [PropName("onplan")]
        [Description("")]
        [PropCategory("dipkey")]
        [Browsable(true)]
        [TypeConverter(typeof(BooleanTypeConverter))]
        [RefreshProperties(RefreshProperties.All)]
        public bool OnPlan
        {
            get
            {
                return p_onplan;
            }
            set
            {
                p_onplan = value;
                // Overwrites the first non-public instance field of ConeView's BrowsableAttribute
                // with !OnPlan, so ConeView is shown only while OnPlan is false. The descriptor
                // comes from the type rather than this instance, so the change applies to every
                // DipKeyClass shown afterwards. The ConeView value itself is not changed.
                PropertyDescriptor propertyDescriptor   = TypeDescriptor.GetProperties(GetType())["ConeView"];
                BrowsableAttribute attribute = (BrowsableAttribute)propertyDescriptor.Attributes[typeof(BrowsableAttribute)];
                FieldInfo fieldToChange = attribute.GetType().GetFields(BindingFlags.Instance | BindingFlags.NonPublic)[0];
                fieldToChange?.SetValue(attribute, !p_onplan);
            }
        }

        [PropName("cone")]
        [Description("")]
        [PropCategory("dipkey")]
        [TypeConverter(typeof(BooleanTypeConverter))]
        [Browsable(true)]
        public bool ConeView
        {
            get;
            set;
        }
        
        [PropName("arrowsize")]
        [Description("")]
        [PropCategory("dipkey")]
        [Browsable(true)]
        public double ArrowSize
        {
            get;
            set;
        }

        /// <summary>
        /// Supplies the si ID on write and the defaults used by init and ChangeStyle.
        /// </summary>
        [Browsable(false)]
        public DipKeyStyleClass Style
        {
            get;
            set;
        }
        
        /// <summary>
        /// Persisted as tpx, tpy and tpz and restored only when all three are present.
        /// </summary>
        [Browsable(false)]
        public Point3d TextPoint
        {
            get;
            set;
        }
        
        /// <summary>
        /// Persisted as dx and dy and restored only when both are present.
        /// </summary>
        [Browsable(false)]
        public Vector2d Skew
        {
            get;
            set;
        }

        /// <summary>
        /// This instance exists before any constructor body runs; init, the copy constructor and
        /// FromXDataString each replace it.
        /// </summary>
        [Browsable(false)]
        public TextPropClass TextProps { get; set; } = new TextPropClass();
    }
}
