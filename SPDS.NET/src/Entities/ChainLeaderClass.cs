/*
 * Holds the settings of a chain leader annotation (two text lines, arrow type and size,
 * orientation, text properties, an annotative flag, a user scale and a flat list of arrow point
 * values) and moves them in and out of AutoCAD. Instances start from a document style (init or
 * ChangeStyle), from a copy, from a pipe-delimited XData string (FromXDataString, the reverse of
 * ToXDataString) or from a Telrarex ChainLeader entity. Geometry is not built here: GetEntities
 * hands the object to ChainLeaderBuilder. Each way of loading sets the Correct flag, which is
 * false whenever parsing or conversion threw.
 */
using Autodesk.AutoCAD.Colors;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Geometry;
using SPDS.NET.Interfaces;
using SPDS.NET.Properties;
using SPDS.NET.Styles;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing.Design;
using System.Globalization;
using System.Linq;
using System.Text;
using System.Windows.Forms;

namespace SPDS.NET.Entities
{
    /// <summary>
    /// Data model for one chain leader; browsable properties appear in a property grid under the
    /// "chainleader" category, and non-browsable ones hold the style link and raw data.
    /// </summary>
    public class ChainLeaderClass : BaseEntityClass, IAnnotative
    {
        /// <summary>
        /// Takes all values from the document's default chain leader style and marks the object
        /// valid.
        /// </summary>
        public ChainLeaderClass()
        {
            init();
            Correct = true;
        }

        /// <summary>
        /// The arrow point list and text properties get new instances, so editing the copy leaves
        /// the source unchanged, while Style stays the same shared style object.
        /// </summary>
        public ChainLeaderClass(ChainLeaderClass copy) : base(copy)
        {
            Style = copy.Style;
            Text1 = copy.Text1;
            Text2 = copy.Text2;
            ArrowPoints = copy.ArrowPoints.ToList();
            Orientation = copy.Orientation;
            TextProps = new TextPropClass(copy.TextProps);
            TextAlignment = copy.TextAlignment;
            ArrowSize = copy.ArrowSize;
            ArrowType = copy.ArrowType;
            Anno = copy.Anno;
            UserScale = copy.UserScale;
        }

        /// <summary>
        /// The builder gets this object and the database unit conversion factor; the caller's
        /// polyline supplies the path, and the list is created by the builder.
        /// </summary>
        public void GetEntities(Polyline pline, out List<Entity> ents)
        {
            ents = new ChainLeaderBuilder(this, Helpers.DatabaseHelper.GetConversionFactor()).GetEntities(pline);
        }

        /// <summary>
        /// Reads fields such as "si42" or "ap1.5", each a two- or three-letter tag followed by its
        /// value in invariant culture. Text1, Text2 and ArrowPoints are cleared first, but other
        /// properties keep their current values when their tag is absent. Any conversion error
        /// stops parsing, leaves the fields read so far assigned and sets Correct to false.
        /// </summary>
        public override void FromXDataString(string[] data)
        {
            try
            {
                EntityType = EntityTypeEnum.ChainLeader;
                Text1 = "";
                Text2 = "";
                ArrowPoints = new List<double>();
                foreach (string field in data)
                {
                    // Fields with no value after a two-letter tag are skipped; a three-letter tag
                    // with an empty value reaches a number conversion, which throws.
                    if (field.Length <= 2) continue;
                    var len = 2;
                    switch (field.Substring(0, len))
                    {
                        // The "xd" type marker written by ToXDataString carries no property value.
                        case "xd":
                            break;
                        case "si":
                            var styleID = Convert.ToInt64(field.Substring(len, field.Length - len), CultureInfo.InvariantCulture);
                            // An unknown style ID, or a style of another type, falls back to a new
                            // ChainLeaderStyleClass instead of leaving Style null.
                            Style = MainClass.GetStylesByDoc().GetStyle(EntityTypeEnum.ChainLeader, styleID) as ChainLeaderStyleClass ?? new ChainLeaderStyleClass();
                            break;
                        case "t1":
                            Text1 = field.Substring(len, field.Length - len);
                            break;
                        case "t2":
                            Text2 = field.Substring(len, field.Length - len);
                            break;
                        case "ta":
                            TextAlignment = (AlignmentSideEnum)Convert.ToInt32(field.Substring(len, field.Length - len), CultureInfo.InvariantCulture);
                            break;
                        case "or":
                            Orientation = (OrientationSideEnum)Convert.ToInt32(field.Substring(len, field.Length - len), CultureInfo.InvariantCulture);
                            break;
                        case "at":
                            ArrowType = (ArrowEnum)Convert.ToInt32(field.Substring(len, field.Length - len), CultureInfo.InvariantCulture);
                            break;
                        case "as":
                            ArrowSize = Convert.ToDouble(field.Substring(len, field.Length - len), CultureInfo.InvariantCulture);
                            break;
                        case "ap":
                            // Each "ap" field appends one value, so the list order is the order of
                            // the fields, which ToXDataString writes in list order.
                            ArrowPoints.Add(Convert.ToDouble(field.Substring(len, field.Length - len), CultureInfo.InvariantCulture));
                            break;
                        case "an":
                            Anno = Convert.ToBoolean(field.Substring(len, field.Length - len), CultureInfo.InvariantCulture);
                            break;
                        case "us":
                            UserScale = Convert.ToDouble(field.Substring(len, field.Length - len), CultureInfo.InvariantCulture);
                            break;
                        // The three-letter text property tags begin with "tp", which matches no
                        // two-letter case, so they land here; adding a "tp" case above would hide
                        // them. Unknown tags are ignored.
                        default:
                            len = 3;
                            switch (field.Substring(0, len))
                            {
                                case "tph":
                                    TextProps.Height = Convert.ToDouble(field.Substring(len, field.Length - len), CultureInfo.InvariantCulture);
                                    break;
                                case "tps":
                                    TextProps.StyleHandle = Convert.ToInt64(field.Substring(len, field.Length - len), CultureInfo.InvariantCulture);
                                    // The handle is resolved back to a text style name after it is
                                    // stored, so "tps" must be read before the name is used.
                                    TextProps.Name = SupportClass.GetTextStyleNameFromHandle(TextProps);
                                    break;
                                case "tpr":
                                    TextProps.Rotation = Convert.ToDouble(field.Substring(len, field.Length - len), CultureInfo.InvariantCulture);
                                    break;
                            }
                            break;
                    }
                }

                Correct = true;
            }
            catch
            {
                Correct = false;
            }
        }

        /// <summary>
        /// Writes the type marker, then fixed tags in a fixed order, then one "ap" field per arrow
        /// point. With points 1.5 and 2 the string ends "|ap1.5|ap2". Text1 and Text2 are appended
        /// as they are, without escaping.
        /// </summary>
        public override string ToXDataString(string delim = null)
        {
            var dataStr = new StringBuilder();
            dataStr.Append("xd");
            dataStr.Append(Convert.ToInt32(XDataTypeEnum.ChainLeader).ToString(CultureInfo.InvariantCulture));
            dataStr.Append("|si");
            dataStr.Append(Style.ID.ToString(CultureInfo.InvariantCulture));
            dataStr.Append("|t1");
            dataStr.Append(Text1);
            dataStr.Append("|t2");
            dataStr.Append(Text2);
            dataStr.Append("|at");
            dataStr.Append(((int)ArrowType).ToString(CultureInfo.InvariantCulture));
            dataStr.Append("|as");
            dataStr.Append(ArrowSize.ToString(CultureInfo.InvariantCulture));
            dataStr.Append("|ta");
            dataStr.Append(((int)TextAlignment).ToString(CultureInfo.InvariantCulture));
            dataStr.Append("|or");
            dataStr.Append(((int)Orientation).ToString(CultureInfo.InvariantCulture));
            dataStr.Append("|tph");
            dataStr.Append(TextProps.Height.ToString(CultureInfo.InvariantCulture));
            dataStr.Append("|tps");
            dataStr.Append(TextProps.StyleHandle.ToString(CultureInfo.InvariantCulture));
            dataStr.Append("|tpr");
            dataStr.Append(TextProps.Rotation.ToString(CultureInfo.InvariantCulture));
            dataStr.Append("|an");
            // bool.ToString gives "True" or "False", which Convert.ToBoolean accepts when reading
            // back.
            dataStr.Append(Anno.ToString(CultureInfo.InvariantCulture));
            dataStr.Append("|us");
            dataStr.Append(UserScale.ToString(CultureInfo.InvariantCulture));
            foreach (double coord in ArrowPoints)
            {
                dataStr.Append("|ap");
                dataStr.Append(coord.ToString(CultureInfo.InvariantCulture));
            }
            return dataStr.ToString();
        }

        /// <summary>
        /// Converts a Telrarex chain leader. Values taken from a style of the same name are partly
        /// replaced below by values read from the entity, while Anno stays as the matching style or
        /// the default style set it. Any exception sets Correct to false.
        /// </summary>
        public ChainLeaderClass(Telrarex.Entities.ChainLeader _ent)
        {
            try
            {
                init();
                List<ChainLeaderStyleClass> styles = MainClass.GetStylesByDoc().GetChainLeaderStyles();
                ChainLeaderStyleClass style = styles.FirstOrDefault(s => s.Name.Equals(_ent.StyleName));
                if (style != null)
                    ChangeStyle(style);
                // The entity's overall scale replaces the user scale the style just set.
                UserScale = _ent.OverallScale;

                Text1 = "";
                Text2 = "";
                // Replaces the text settings taken from the style, so a converted
                // leader starts from TextPropClass defaults even when a style with the same name
                // was found.
                TextProps = new TextPropClass();
                ArrowType = ArrowEnum.Arrow;
                Orientation = OrientationSideEnum.Rigth;
                TextAlignment = AlignmentSideEnum.Center;
                ArrowSize = _ent.ArrowHeadSize;
                ArrowPoints = new List<double>();
                // Alignment types with no case here keep the Center default set above.
                switch (_ent.TextAlignment)
                {
                    case Autodesk.AutoCAD.DatabaseServices.TextAlignmentType.LeftAlignment:
                        TextAlignment = AlignmentSideEnum.Left;
                        break;
                    case Autodesk.AutoCAD.DatabaseServices.TextAlignmentType.CenterAlignment:
                        TextAlignment = AlignmentSideEnum.Center;
                        break;
                    case Autodesk.AutoCAD.DatabaseServices.TextAlignmentType.RightAlignment:
                        TextAlignment = AlignmentSideEnum.Rigth;
                        break;
                }

                // Rotation within ConstantClass.Approx of zero gives enum value 0, any other gives
                // 1; the XData check below can still override this.
                Orientation =
                    (OrientationSideEnum)
                    (Math.Abs(_ent.ContentsRotation) < ConstantClass.Approx ? 0 : 1);
                Text1 = _ent.MainText;
                Text2 = _ent.SecondaryText;
                // Empty main or secondary text becomes null, unlike the empty strings used
                // elsewhere in the class.
                if (Text1 != null && Text1 == "") Text1 = null;
                if (Text2 != null && Text2 == "") Text2 = null;
                // Head types with no case keep the Arrow default.
                switch (_ent.ArrowHeadType)
                {
                    case Telrarex.Entities.ArrowHeadType.Blank:
                        ArrowType = ArrowEnum.HalfArrow;
                        break;
                    case Telrarex.Entities.ArrowHeadType.ClosedFilled:
                        ArrowType = ArrowEnum.Point;
                        break;
                    case Telrarex.Entities.ArrowHeadType.Datum:
                        ArrowType = ArrowEnum.Resection;
                        break;
                    case Telrarex.Entities.ArrowHeadType.Origin:
                        ArrowType = ArrowEnum.Angle;
                        break;
                    case Telrarex.Entities.ArrowHeadType.Default:
                        ArrowType = ArrowEnum.Arrow;
                        break;
                    case Telrarex.Entities.ArrowHeadType.Open:
                        ArrowType = ArrowEnum.OpenArrow;
                        break;
                    case Telrarex.Entities.ArrowHeadType.Closed:
                        ArrowType = ArrowEnum.CloseArrow;
                        break;
                }

                // An entity without XData gives an empty array, so the block below is skipped.
                ResultBuffer rb = _ent.BaseEntity.XData;
                TypedValue[] values = rb != null ? rb.AsArray() : new TypedValue[0];
                // Only a record of exactly nine values is read: entry 4 is an arrow type code and
                // entry 5 a rotation.
                if (values.Length == 9)
                {
                    // Codes 0 to 9 override the arrow type mapped from ArrowHeadType; codes 1 and
                    // 7 both give Arrow, 2 and 8 both OpenArrow, and any other code keeps the
                    // earlier value.
                    int type = Convert.ToInt32(values[4].Value);
                    switch (type)
                    {
                        case 0:
                            ArrowType = ArrowEnum.None;
                            break;
                        case 1:
                            ArrowType = ArrowEnum.Arrow;
                            break;
                        case 2:
                            ArrowType = ArrowEnum.OpenArrow;
                            break;
                        case 3:
                            ArrowType = ArrowEnum.HalfArrow;
                            break;
                        case 4:
                            ArrowType = ArrowEnum.Point;
                            break;
                        case 5:
                            ArrowType = ArrowEnum.Resection;
                            break;
                        case 6:
                            ArrowType = ArrowEnum.Angle;
                            break;
                        case 7:
                            ArrowType = ArrowEnum.Arrow;
                            break;
                        case 8:
                            ArrowType = ArrowEnum.OpenArrow;
                            break;
                        case 9:
                            ArrowType = ArrowEnum.CloseArrow;
                            break;
                    }
                    // Only an exact zero gives Rigth; unlike the ContentsRotation check above,
                    // there is no tolerance.
                    double rot = Convert.ToDouble(values[5].Value);
                    if (rot == 0.0)
                    {
                        Orientation = OrientationSideEnum.Rigth;
                    }
                    else
                    {
                        Orientation = OrientationSideEnum.Left;
                    }
                }

                Correct = true;
            }
            catch
            {
                Correct = false;
            }
        }

        /// <summary>
        /// Loads every style-driven property from the document's default style, with text rotation
        /// 0. The direct cast throws if the default style is not a ChainLeaderStyleClass.
        /// </summary>
        private void init()
        {
            EntityType = EntityTypeEnum.ChainLeader;
            Style = (ChainLeaderStyleClass)MainClass.GetStylesByDoc().GetDefaultStyle(EntityType);
            Text1 = "";
            Text2 = "";
            ArrowPoints = new List<double>();
            Orientation = OrientationSideEnum.Rigth;
            TextProps = new TextPropClass(Style.TextHeight, 0.0, Style.TextStyle);
            TextAlignment = Style.TextAlignment;
            ArrowSize = Style.ArrowSize;
            ArrowType = Style.ArrowType;
            Anno = Style.Anno;
            UserScale = Style.UserScale;
        }

        /// <summary>
        /// Applies a style's values while keeping the text rotation, both texts, arrow points and
        /// orientation.
        /// </summary>
        public void ChangeStyle(ChainLeaderStyleClass style)
        {
            Style = style;
            // A new TextPropClass takes height and text style from the style and rotation from the
            // current one, so TextProps must not be null here.
            TextProps = new TextPropClass(style.TextHeight, TextProps.Rotation, style.TextStyle);
            TextAlignment = style.TextAlignment;
            ArrowSize = style.ArrowSize;
            ArrowType = style.ArrowType;
            Anno = style.Anno;
            UserScale = style.UserScale;
        }

        [PropName("anno")]
        [Description("")]
        [PropCategory("chainleader")]
        [Browsable(true)]
        [TypeConverter(typeof(BooleanTypeConverter))]
        public bool Anno { get; set; }

        [PropName("uscale")]
        [Description("")]
        [PropCategory("chainleader")]
        [Browsable(true)]
        public double UserScale { get; set; }

        [PropName("textstring1")]
        [Description("")]
        [PropCategory("chainleader")]
        [Browsable(true)]
        [Find]
        public string Text1 { get; set; }

        [PropName("textstring2")]
        [Description("")]
        [PropCategory("chainleader")]
        [Browsable(true)]
        [Find]
        public string Text2 { get; set; }

        /// <summary>
        /// Proxies the name in TextProps and keeps StyleHandle in step with it.
        /// </summary>
        [PropName("textstyle")]
        [Description("")]
        [PropCategory("chainleader")]
        [Browsable(true)]
        [TypeConverter(typeof(TextStyleNameConverter))]
        public string TextStyle
        {
            get { return TextProps.Name; }
            set
            {
                TextProps.Name = value;
                long id = -1;
                // If no handle is found for the name, StyleHandle keeps its previous value, so
                // name and handle can then point to different styles.
                if (SupportClass.GetTextStylesHandle(TextProps.Name, ref id))
                    TextProps.StyleHandle = id;
            }
        }

        /// <summary>
        /// Reads and writes TextProps directly, so replacing TextProps also changes this value.
        /// </summary>
        [PropName("textheight")]
        [Description("")]
        [PropCategory("chainleader")]
        [Browsable(true)]
        public double TextHeight { get { return TextProps.Height; } set { TextProps.Height = value; } }

        [PropName("textalign")]
        [Description("")]
        [PropCategory("chainleader")]
        [Browsable(true)]
        [TypeConverter(typeof(EnumTypesConverter))]
        public AlignmentSideEnum TextAlignment { get; set; }

        [PropName("lineorient")]
        [Description("")]
        [PropCategory("chainleader")]
        [Browsable(true)]
        [TypeConverter(typeof(EnumTypesConverter))]
        public OrientationSideEnum Orientation { get; set; }

        [PropName("symbolstyle")]
        [Description("")]
        [PropCategory("chainleader")]
        [Browsable(true)]
        [TypeConverter(typeof(EnumTypesConverter))]
        public ArrowEnum ArrowType { get; set; }

        [PropName("arrowsize")]
        [Description("")]
        [PropCategory("chainleader")]
        [Browsable(true)]
        public double ArrowSize { get; set; }

        /// <summary>
        /// The style an object was loaded from or last changed to; ToXDataString stores only its
        /// ID.
        /// </summary>
        [Browsable(false)]
        public ChainLeaderStyleClass Style { get; set; }

        /// <summary>
        /// Starts as a default TextPropClass; init, ChangeStyle, the copy constructor and the
        /// converting constructor each replace it.
        /// </summary>
        private TextPropClass p_textprops = new TextPropClass();
        [Browsable(false)]
        public TextPropClass TextProps { get { return p_textprops; } set { p_textprops = value; } }
        /// <summary>
        /// Flat list of numbers; each value is saved as its own "ap" field.
        /// </summary>
        private List<double> p_arrowpoints = new List<double>();
        [Browsable(false)]
        public List<double> ArrowPoints { get { return p_arrowpoints; } set { p_arrowpoints = value; } }
    }
}
