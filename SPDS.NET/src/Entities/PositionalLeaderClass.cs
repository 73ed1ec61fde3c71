/*
 * Holds a positional leader's data and converts it to and from the pipe-separated tagged string
 * kept in the entity's extended data. Every constructor path except copying starts from the
 * document's default style through Init. An instance is then copied, imported from a Telrarex
 * PositionalLeader, filled by FromXDataString or restyled by ChangeStyle. ToXDataString and
 * FromXDataString must stay in step. Each field is a short tag plus an invariant-culture value,
 * and the parser dispatches on the first two and then the first three characters of each item. The
 * import constructor and FromXDataString set Correct to false when an exception interrupts them.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Globalization;
using System.Linq;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Geometry;
using Telrarex.Entities;
using SPDS.NET.Interfaces;
using SPDS.NET.Styles;

namespace SPDS.NET.Entities
{
    public class PositionalLeaderClass : BaseEntityClass, IAnnotative
    {
        private PositionalLeaderStyleClass _style;
        /// <summary>
        /// Main and secondary text properties. Style name, handle and rotation are kept alike
        /// through TextStyle, ChangeStyle and FromXDataString, while their heights stay separate.
        /// </summary>
        private TextPropClass _pTextprops = new TextPropClass();
        private TextPropClass _pTextprops2 = new TextPropClass();


        /// <summary>
        /// Arrow vertex offsets. Each is saved as one "av" item with X and Y separated by a
        /// semicolon, and the list order survives a save and load.
        /// </summary>
        [Browsable(false)]
        public List<Vector2d> ArrowPoints { get; set; } = new List<Vector2d>();

        public PositionalLeaderClass()
        {
            Init();
            Correct = true;
        }
        /// <summary>
        /// Style is shared by reference. The arrow list is new, and both text property objects are
        /// rebuilt through their copy constructor, so editing the copy's list or text property
        /// objects does not touch the source's.
        /// </summary>
        public PositionalLeaderClass(PositionalLeaderClass copy) : base(copy)
        {
            Style = copy.Style;
            Text1 = copy.Text1;
            Text2 = copy.Text2;
            Orientation = copy.Orientation;
            ArrowPoints = copy.ArrowPoints.ToList();
            TextRotation = copy.TextRotation;
            TextAlignment = copy.TextAlignment;
            TextProps = new TextPropClass(copy.TextProps);
            TextProps2 = new TextPropClass(copy.TextProps2);
            ArrowSize = copy.ArrowSize;
            ArrowType = copy.ArrowType;
            Anno = copy.Anno;
            UserScale = copy.UserScale;
        }
        /// <summary>
        /// Imports a Telrarex leader. Init supplies defaults, a style whose name exactly equals
        /// pl.StyleName replaces them when found, and texts, alignment, orientation, scale and
        /// arrow type are then taken from pl.
        /// </summary>
        public PositionalLeaderClass(Telrarex.Entities.PositionalLeader pl)
        {
            try
            {
                Init();
                var styles = MainClass.GetStylesByDoc().GetPosLeadStyles();
                var style = styles.FirstOrDefault(i => i.Name.Equals(pl.StyleName));
                // Without a match, the default style set by Init stays in place.
                if (style != null)
                {
                    ChangeStyle(style);
                }
                Text1 = "";
                Text2 = "";
                // This value is provisional. The switch below overwrites it for the seven listed
                // head types, so the converter's result survives only for other types.
                ArrowType = SupportClass.ArrowTypeConvert(pl.ArrowHeadType);
                Orientation = OrientationSideEnum.Rigth;
                TextAlignment = AlignmentSideEnum.Center;
                var ss = pl.Style;
                // The user scale is the ratio of the leader's text height to its style's; for
                // example 5 over 2.5 gives 2.
                UserScale = pl.TextHeight / ss.TextHeight;
                switch (pl.TextAlignment)
                {
                    case TextAlignmentType.LeftAlignment:
                        TextAlignment = AlignmentSideEnum.Left;
                        break;
                    case TextAlignmentType.CenterAlignment:
                        TextAlignment = AlignmentSideEnum.Center;
                        break;
                    case TextAlignmentType.RightAlignment:
                        TextAlignment = AlignmentSideEnum.Rigth;
                        break;
                }
                // A contents rotation within 0.01 of zero gives Left and anything else gives
                // Rigth, replacing the value set above. For example, 0.005 gives Left and 3.14
                // gives Rigth.
                Orientation = Math.Abs(pl.ContentsRotation) < 0.01 ? OrientationSideEnum.Left : OrientationSideEnum.Rigth;
                Text1 = pl.MainText;
                Text2 = pl.SecondaryText;
                // Empty texts become null, which ToXDataString later writes as a bare tag.
                if (Text1 != null && Text1 == "") Text1 = null;
                if (Text2 != null && Text2 == "") Text2 = null;

                switch (pl.ArrowHeadType)
                {
                    case ArrowHeadType.WitoutArrowHead:
                        ArrowType = ArrowEnum.HalfArrow;
                        break;
                    case ArrowHeadType.Point:
                        ArrowType = ArrowEnum.Point;
                        break;
                    case ArrowHeadType.Reflection:
                        ArrowType = ArrowEnum.Resection;
                        break;
                    case ArrowHeadType.Angular:
                        ArrowType = ArrowEnum.Angle;
                        break;
                    case ArrowHeadType.ClosedTriangular:
                        ArrowType = ArrowEnum.Arrow;
                        break;
                    case ArrowHeadType.OpenedTriangular:
                        ArrowType = ArrowEnum.OpenArrow;
                        break;
                    case ArrowHeadType.ClosedBlank:
                        ArrowType = ArrowEnum.CloseArrow;
                        break;
                }
                Correct = true;
            }
            catch (Exception )
            {
                // Fields keep whatever was assigned before the failure.
                Correct = false;
            }
        }

        /// <summary>
        /// Resets the leader to the document's default style, clears texts and arrow points and
        /// sets Version to 2. Style must be assigned first because the following lines read from
        /// it.
        /// </summary>
        private void Init()
        {
            EntityType = EntityTypeEnum.PositionalLeader;
            Style = (PositionalLeaderStyleClass)MainClass.GetStylesByDoc().GetDefaultStyle(EntityType);
            Version = 2;
            Text1 = "";
            Text2 = "";
            Orientation = OrientationSideEnum.Rigth;
            ArrowPoints.Clear();
            TextRotation = 0;
            TextAlignment = Style.TextAlignment;
            TextProps = new TextPropClass(Style.TextHeight, 0, Style.TextStyle);
            TextProps2 = new TextPropClass(Style.TextHeight2, 0, Style.TextStyle);
            ArrowSize = Style.ArrowSize;
            ArrowType = Style.ArrowType;
            Anno = Style.Anno;
            UserScale = Style.UserScale;
        }

        public override string ToXDataString(string delim = null)
        {
            // Only the main text properties' style handle and rotation are written. On reading,
            // they are applied to both text property objects, and only the heights are stored
            // separately.
            var points = new List<string>
            {
                "xd" + ((int)EntityTypeEnum.PositionalLeader).ToString(CultureInfo.InvariantCulture),                
                "vr" + Version.ToString(CultureInfo.InvariantCulture),
                "si" + Style.ID.ToString(CultureInfo.InvariantCulture),
                "t1" + Text1,
                "t2" + Text2,
                "at" + ((int)ArrowType).ToString(CultureInfo.InvariantCulture),
                "as" + ArrowSize.ToString(CultureInfo.InvariantCulture),
                "ta" + ((int)TextAlignment).ToString(CultureInfo.InvariantCulture),
                "or" + ((int)Orientation).ToString(CultureInfo.InvariantCulture),
                "tr" + TextRotation.ToString(CultureInfo.InvariantCulture),
                "tph" + TextProps.Height.ToString(CultureInfo.InvariantCulture),
                "tp2" + TextProps2.Height.ToString(CultureInfo.InvariantCulture),
                "tps" + TextProps.StyleHandle.ToString(CultureInfo.InvariantCulture),
                "tpr" + TextProps.Rotation.ToString(CultureInfo.InvariantCulture),
                "an" + Anno.ToString(CultureInfo.InvariantCulture),
                "us" + UserScale.ToString(CultureInfo.InvariantCulture)

            };
            // For example, a point (1.5, -2) becomes "av1.5;-2", added after the fixed fields.
            points.AddRange(ArrowPoints.Select(pnt => "av" + pnt.X.ToString(CultureInfo.InvariantCulture) + ";" +
                                                      pnt.Y.ToString(CultureInfo.InvariantCulture)));
            return string.Join("|", points);
        }
        /// <summary>
        /// A new builder is created on each call, using the current database's conversion factor.
        /// </summary>
        public void GetEntities(Polyline pline, out List<Entity> ents)
        {
            ents = new PositionalLeaderBuilder(this, Helpers.DatabaseHelper.GetConversionFactor()).GetEntities(pline);
        }

        /// <summary>
        /// Parses items in any order and ignores unknown tags. Texts and arrow points are reset
        /// first, and Version falls back to 1 when no "vr" item is present. Other fields without an
        /// item keep their current values. Any conversion error stops parsing partway.
        /// </summary>
        public override void FromXDataString(string[] data)
        {
            try
            {
                Text1 = "";
                Text2 = "";
                ArrowPoints.Clear();
                EntityType = EntityTypeEnum.PositionalLeader;
                Version = 1;
                int tagLength;
                const string apTag = "ap";
                string textTag;
                const string tr = "tr";
                const string tpr = "tpr";
                foreach (string tmp in data)
                {
                    // Items of two characters or fewer have a tag but no value and are skipped.
                    // For example, a null Text1 saved as "t1" reads back as an empty string.
                    if (tmp.Length > 2)
                    {
                        tagLength = 2;
                        // Each item goes through both switches. All three-letter tags begin with
                        // "tp", which no two-letter case matches, so at most one switch handles an
                        // item.
                        switch (tmp.Substring(0, tagLength))
                        {
                            case "xd":
                                break;
                            case "vr":
                                Version = Convert.ToInt32(tmp.Substring(tagLength, tmp.Length - tagLength), CultureInfo.InvariantCulture);
                                break;
                            case "si":
                                var id = Convert.ToInt64(tmp.Substring(tagLength, tmp.Length - tagLength), CultureInfo.InvariantCulture);
                                // An unknown id falls back to a new default-constructed style
                                // object instead of null.
                                Style = MainClass.GetStylesByDoc().GetStyle(EntityTypeEnum.PositionalLeader, id) as PositionalLeaderStyleClass ?? new PositionalLeaderStyleClass();
                                break;
                            case "t1":
                                Text1 = tmp.Substring(tagLength, tmp.Length - tagLength);
                                break;
                            case "t2":
                                Text2 = tmp.Substring(tagLength, tmp.Length - tagLength);
                                break;
                            case "ta":
                                TextAlignment = (AlignmentSideEnum)Convert.ToInt32(tmp.Substring(tagLength, tmp.Length - tagLength), CultureInfo.InvariantCulture);
                                break;
                            case "or":
                                Orientation = (OrientationSideEnum)Convert.ToInt32(tmp.Substring(tagLength, tmp.Length - tagLength), CultureInfo.InvariantCulture);
                                break;
                            case "at":
                                ArrowType = (ArrowEnum)Convert.ToInt32(tmp.Substring(tagLength, tmp.Length - tagLength), CultureInfo.InvariantCulture);
                                break;
                            case "as":
                                ArrowSize = Convert.ToDouble(tmp.Substring(tagLength, tmp.Length - tagLength), CultureInfo.InvariantCulture);
                                break;
                            case tr:
                                TextRotation = Convert.ToDouble(tmp.Substring(tagLength, tmp.Length - tagLength), CultureInfo.InvariantCulture);
                                break;
                            // Both "ap" and "av" items add an arrow point.
                            case apTag:
                            case "av":
                                textTag = tmp.Substring(tagLength, tmp.Length - tagLength);
                                string[] coords = textTag.Split(';');
                                // A value that does not split into exactly two parts is skipped
                                // silently. A non-numeric part throws and ends the parse.
                                if (coords.Length == 2)
                                {
                                    ArrowPoints.Add(new Vector2d(Convert.ToDouble(coords[0], CultureInfo.InvariantCulture), Convert.ToDouble(coords[1], CultureInfo.InvariantCulture)));
                                }
                                break;
                            case "an":
                                Anno = Convert.ToBoolean(tmp.Substring(tagLength, tmp.Length - tagLength), CultureInfo.InvariantCulture);
                                break;
                            case "us":
                                UserScale = Convert.ToDouble(tmp.Substring(tagLength, tmp.Length - tagLength), CultureInfo.InvariantCulture);
                                break;
                        }
                        tagLength = 3;
                        // The length check above guarantees at least three characters, so this
                        // Substring cannot throw.
                        switch (tmp.Substring(0, tagLength))
                        {
                            case "tph":
                                TextProps.Height = Convert.ToDouble(tmp.Substring(tagLength, tmp.Length - tagLength), CultureInfo.InvariantCulture);
                                break;
                            case "tp2":
                                TextProps2.Height = Convert.ToDouble(tmp.Substring(tagLength, tmp.Length - tagLength), CultureInfo.InvariantCulture);
                                break;
                            case "tps":
                                // The single stored handle goes to both text property objects, and
                                // the style name is then looked up from it.
                                TextProps.StyleHandle = TextProps2.StyleHandle = Convert.ToInt64(tmp.Substring(tagLength, tmp.Length - tagLength), CultureInfo.InvariantCulture);
                                TextProps.Name = TextProps2.Name = SupportClass.GetTextStyleNameFromHandle(TextProps);
                                break;
                            case tpr:
                                TextProps.Rotation = TextProps2.Rotation = Convert.ToDouble(tmp.Substring(tagLength, tmp.Length - tagLength), CultureInfo.InvariantCulture);
                                break;
                        }

                    }
                }
                Correct = true;
            }
            catch (Exception )
            {
                Correct = false;
            }
        }
        /// <summary>
        /// Replaces alignment, both heights, text style, arrow size and type, the annotative flag
        /// and user scale with the style's values. Texts, orientation, text rotation, arrow points
        /// and each text property's rotation are kept.
        /// </summary>
        public void ChangeStyle(PositionalLeaderStyleClass style)
        {
            _style = style;
            TextAlignment = _style.TextAlignment;
            // The height is set on the old object first so the rebuild below picks it up together
            // with the old rotation.
            TextProps.Height = _style.TextHeight;
            TextProps = new TextPropClass(TextProps.Height, TextProps.Rotation, _style.TextStyle);
            TextProps2.Height = _style.TextHeight2;
            TextProps2 = new TextPropClass(TextProps2.Height, TextProps2.Rotation, _style.TextStyle);
            ArrowSize = _style.ArrowSize;
            ArrowType = _style.ArrowType;
            Anno = _style.Anno;
            UserScale = _style.UserScale;
        }

        [PropName("anno")]
        [Description("")]
        [PropCategory("posleader")]
        [Browsable(true)]
        [TypeConverter(typeof(BooleanTypeConverter))]
        public bool Anno { get; set; }

        [PropName("uscale")]
        [Description("")]
        [PropCategory("posleader")]
        [Browsable(true)]
        public double UserScale { get; set; }

        [PropName("textstring1")]
        [Description("")]
        [PropCategory("posleader")]
        [Browsable(true)]
        [Find]
        public string Text1 { get; set; }

        [PropName("textstring2")]
        [Description("")]
        [PropCategory("posleader")]
        [Browsable(true)]
        [Find]
        public string Text2 { get; set; }

        [PropName("textalign")]
        [Description("")]
        [PropCategory("posleader")]
        [TypeConverter(typeof(EnumTypesConverter))]
        [Browsable(true)]
        public AlignmentSideEnum TextAlignment { get; set; }

        /// <summary>
        /// Getting returns the main name. Setting renames both text property objects; when a handle
        /// is found for the name it goes to both, otherwise the previous handles stay.
        /// </summary>
        [PropName("textstyle")]
        [Description("")]
        [PropCategory("posleader")]
        [Browsable(true)]
        [TypeConverter(typeof(TextStyleNameConverter))]
        public string TextStyle
        {
            get => TextProps.Name;
            set
            {
                TextProps.Name = value;
                TextProps2.Name = value;
                long stHandle = -1;
                if (SupportClass.GetTextStylesHandle(TextProps.Name, ref stHandle))
                {
                    TextProps.StyleHandle = stHandle;
                    TextProps2.StyleHandle = stHandle;
                }
            }
        }

        /// <summary>
        /// TextHeight and TextHeight2 pass straight through to the heights of the main and
        /// secondary text properties.
        /// </summary>
        [PropName("textheight")]
        [Description("")]
        [PropCategory("posleader")]
        [Browsable(true)]
        public double TextHeight
        {
            get => TextProps.Height;
            set => TextProps.Height = value;
        }

        [PropName("stextheight")]
        [Description("")]
        [PropCategory("posleader")]
        [Browsable(true)]
        public double TextHeight2
        {
            get => TextProps2.Height;
            set => TextProps2.Height = value;
        }

        [PropName("arrowstyle")]
        [Description("")]
        [PropCategory("posleader")]
        [TypeConverter(typeof(EnumTypesConverter))]
        [Browsable(true)]
        public ArrowEnum ArrowType { get; set; }

        [PropName("arrowsize")]
        [Description("")]
        [PropCategory("posleader")]
        [Browsable(true)]
        public double ArrowSize { get; set; }

        [PropName("textrot")]
        [Description("")]
        [PropCategory("posleader")]
        [Browsable(true)]
        public double TextRotation { get; set; }

        [PropName("lineorient")]
        [Description("")]
        [PropCategory("posleader")]
        [TypeConverter(typeof(EnumTypesConverter))]
        [Browsable(true)]
        public OrientationSideEnum Orientation { get; set; }

        /// <summary>
        /// Assigning Style only swaps the reference. The style's values reach the other properties
        /// only through Init or ChangeStyle.
        /// </summary>
        [PropName("style")]
        [Description("")]
        [PropCategory("posleader")]
        [Browsable(true)]
        public PositionalLeaderStyleClass Style
        {
            get => _style;
            set => _style = value;
        }

        [Browsable(false)]
        public TextPropClass TextProps
        {
            get => _pTextprops;
            set => _pTextprops = value;
        }

        [Browsable(false)]
        public TextPropClass TextProps2
        {
            get => _pTextprops2;
            set => _pTextprops2 = value;
        }
    }
}
