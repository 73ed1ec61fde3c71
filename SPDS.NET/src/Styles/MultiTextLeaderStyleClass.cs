/*
 * Holds the settings of a multi-line text leader style: text height and style, vertical and
 * horizontal offsets, text alignment, and arrow size and type. A new instance starts from fixed
 * defaults, or reads every value from XML attributes, or is filled by Init from two-letter-key
 * tokens. XDataString writes those same tokens, type first, so that Init can rebuild the style and
 * reject data for another entity type. Init marks the style invalid on a type mismatch or on any
 * conversion failure; every other path ends valid.
 */
using System;
using System.Xml;
using System.ComponentModel;
using SPDS.NET.Helpers;
using System.Xml.Serialization;
using System.Globalization;
using Autodesk.AutoCAD.Colors;

namespace SPDS.NET.Styles
{
    /// <summary>
    /// Extends BaseStyleClass, whose name, ID, layer, color, lock, type and scale members are
    /// serialized here next to the leader-specific ones.
    /// </summary>
    public class MultiTextLeaderStyleClass : BaseStyleClass
    {
        public MultiTextLeaderStyleClass() : base(EntityTypeEnum.MultiTextLeader)
        {
            // These are the starting values for a style created in code. The XML constructor has
            // no fallbacks and reads each attribute directly.
            this.TextHeight = 3.5;
            this.TextStyle = ConstantClass.TextStyleName;
            this.Locked = false;
            this.OffsetVertical = 0.9;
            this.OffsetHorizontal = 1.5;
            this.TextAlignment = AlignmentSideEnum.Center;
            this.ArrowSize = 3;
            this.ArrowType = ArrowEnum.Arrow;
            this.Anno = true;
            this.SetCorrectTrue();
        }

        public MultiTextLeaderStyleClass(XmlReader reader) : base(reader, EntityTypeEnum.MultiTextLeader)
        {
            // Unlike the level mark style, no attribute here is checked for presence before
            // reading.
            this.TextHeight = XmlReaderHelper.ReadDouble(reader, "TextHeight");
            this.TextStyle = XmlReaderHelper.ReadText(reader, "TextStyle");
            this.OffsetVertical = XmlReaderHelper.ReadDouble(reader, "OffsetVertical");
            this.OffsetHorizontal = XmlReaderHelper.ReadDouble(reader, "OffsetHorizontal");
            this.TextAlignment = XmlReaderHelper.ReadEnum<AlignmentSideEnum>(reader, "TextAlignment");
            this.ArrowSize = XmlReaderHelper.ReadDouble(reader, "ArrowSize");
            this.ArrowType = XmlReaderHelper.ReadEnum<ArrowEnum>(reader, "ArrowType");
            this.Anno = XmlReaderHelper.ReadBool(reader, "Anno");
            this.SetCorrectTrue();
        }


        /// <summary>
        /// Tokens are applied in array order, with later duplicates overwriting earlier ones.
        /// Unknown keys and tokens of two characters or less are ignored. For example, "ov0.9" sets
        /// OffsetVertical to 0.9 and "at2" casts 2 to ArrowEnum. Any exception in the loop is
        /// caught, keeping the fields set so far and marking the style invalid.
        /// </summary>
        public override void Init(string[] data)
        {
            try
            {
                const int l = 2;
                // The color method starts as None and the index as 256; both change only through
                // "cm" and "ci" tokens.
                var color = ColorMethod.None;
                short colorIndex = 256;
                foreach (var s in data)
                {
                    // Skips tokens that are only a key with no value.
                    if (s.Length <= 2) continue;

                    switch (s.Substring(0, l))
                    {
                        case "id":
                            this.SetID(Convert.ToInt64(s.Substring(l, s.Length - l),
                                CultureInfo.InvariantCulture));
                            break;
                        case "nm":
                            this.Name = s.Substring(l, s.Length - l);
                            break;
                        case "th":
                            this.TextHeight = Convert.ToDouble(s.Substring(l, s.Length - l),
                                CultureInfo.InvariantCulture);
                            break;
                        case "ts":
                            this.TextStyle = s.Substring(l, s.Length - l);
                            break;
                        case "ln":
                            this.LayerName = s.Substring(l, s.Length - l);
                            break;
                        case "tp":
                            this.StyleType = (EntityTypeEnum)Convert.ToInt32(s.Substring(l, s.Length - l),
                                CultureInfo.InvariantCulture);
                            // A different entity type invalidates the style and stops parsing
                            // immediately. Because XDataString puts "tp" first, nothing else has
                            // been assigned by then.
                            if (this.StyleType != EntityTypeEnum.MultiTextLeader)
                            {
                                this.SetCorrectFalse();
                                return;
                            }
                            break;
                        case "lc":
                            // "lc" and "an" hold integers, so any nonzero number means true and a
                            // non-numeric value throws.
                            this.Locked = Convert.ToBoolean(Convert.ToInt32(s.Substring(l, s.Length - l),
                                CultureInfo.InvariantCulture));
                            break;
                        case "ov":
                            this.OffsetVertical = Convert.ToDouble(s.Substring(l, s.Length - l),
                                CultureInfo.InvariantCulture);
                            break;
                        case "oh":
                            this.OffsetHorizontal = Convert.ToDouble(s.Substring(l, s.Length - l),
                                CultureInfo.InvariantCulture);
                            break;
                        case "ta":
                            // The alignment arrives as the enum's integer value, which XDataString
                            // writes with the same cast.
                            this.TextAlignment = (AlignmentSideEnum)Convert.ToInt32(s.Substring(l, s.Length - l),
                                CultureInfo.InvariantCulture);
                            break;
                        case "as":
                            this.ArrowSize = Convert.ToDouble(s.Substring(l, s.Length - l),
                                CultureInfo.InvariantCulture);
                            break;
                        case "at":
                            this.ArrowType = (ArrowEnum)Convert.ToInt32(s.Substring(l, s.Length - l),
                                CultureInfo.InvariantCulture);
                            break;
                        case "cm":
                            color = (ColorMethod)Convert.ToInt32(s.Substring(l, s.Length - l),
                                CultureInfo.InvariantCulture);
                            break;
                        case "ci":
                            // The value is parsed as a 32-bit integer and then narrowed to short.
                            colorIndex = (short)Convert.ToInt32(s.Substring(l, s.Length - l),
                                CultureInfo.InvariantCulture);
                            break;
                        case "an":
                            this.Anno = Convert.ToBoolean(Convert.ToInt32(s.Substring(l, s.Length - l),
                                CultureInfo.InvariantCulture));
                            break;
                        case "us":
                            this.UserScale = Convert.ToDouble(s.Substring(l, s.Length - l),
                                CultureInfo.InvariantCulture);
                            break;
                    }
                    // Checked after each token, so once a color method is known, each later token
                    // rebuilds Color with the current index. The "ci" that follows "cm" in
                    // XDataString order therefore ends up in the final color.
                    if (color != ColorMethod.None)
                    {
                        this.Color = Autodesk.AutoCAD.Colors.Color.FromColorIndex(color, colorIndex);
                    }
                }

                // Only a full pass without a type mismatch or exception marks the style valid.
                this.SetCorrectTrue();
            }
            catch
            {
                this.SetCorrectFalse();
            }
        }

        /// <summary>
        /// Produces the token string that Init consumes. The keys follow in a fixed order,
        /// separated by "|" with none after the closing "us" token. Doubles and enums are formatted
        /// with the invariant culture, so an ArrowSize of 3 and an Anno of true appear as "as3|"
        /// and "an1|".
        /// </summary>
        public override string XDataString()
        {
            string tmp = "tp" + ((int)this.StyleType).ToString(CultureInfo.InvariantCulture) + "|";
            tmp += "id" + this.ID.ToString(CultureInfo.InvariantCulture) + "|";
            tmp += "nm" + this.Name + "|";
            tmp += "th" + this.TextHeight.ToString(CultureInfo.InvariantCulture) + "|";
            tmp += "ts" + this.TextStyle + "|";
            tmp += "ln" + this.LayerName + "|";
            tmp += "cm" + ((int)this.Color.ColorMethod).ToString(CultureInfo.InvariantCulture) + "|";
            tmp += "ci" + this.Color.ColorIndex + "|";
            tmp += "lc" + Convert.ToInt32(this.Locked).ToString(CultureInfo.InvariantCulture) + "|";
            tmp += "ov" + this.OffsetVertical.ToString(CultureInfo.InvariantCulture) + "|";
            tmp += "oh" + this.OffsetHorizontal.ToString(CultureInfo.InvariantCulture) + "|";
            tmp += "ta" + ((int)this.TextAlignment).ToString(CultureInfo.InvariantCulture) + "|";
            tmp += "as" + this.ArrowSize.ToString(CultureInfo.InvariantCulture) + "|";
            tmp += "at" + ((int)this.ArrowType).ToString(CultureInfo.InvariantCulture) + "|";
            tmp += "an" + Convert.ToInt32(this.Anno).ToString(CultureInfo.InvariantCulture) + "|";
            tmp += "us" + this.UserScale.ToString(CultureInfo.InvariantCulture);
            return tmp;
        }


        /// <summary>
        /// Stored as the "an" token; true by default.
        /// </summary>
        [StylePropName("anno")]
        [Description("")]
        [StylePropCategory("bydef")]
        [TypeConverter(typeof(BooleanTypeConverter))]
        [XmlAttribute("Anno")]
        public bool Anno { get; set; }

        [StylePropName("textheight")]
        [Description("")]
        [StylePropCategory("bydef")]
        [XmlAttribute("TextHeight")]
        public double TextHeight { get; set; }

        [StylePropName("textstyle")]
        [Description("")]
        [StylePropCategory("bydef")]
        [TypeConverter(typeof(TextStyleNameConverter))]
        [XmlAttribute("TextStyle")]
        public string TextStyle { get; set; }

        /// <summary>
        /// Stored as "ov" in the "global" category; default 0.9.
        /// </summary>
        [StylePropName("offsetvert")]
        [Description("")]
        [StylePropCategory("global")]
        [XmlAttribute("OffsetVertical")]
        public double OffsetVertical { get; set; }

        /// <summary>
        /// Stored as "oh"; default 1.5.
        /// </summary>
        [StylePropName("offsethor")]
        [Description("")]
        [StylePropCategory("global")]
        [XmlAttribute("OffsetHorizontal")]
        public double OffsetHorizontal { get; set; }

        /// <summary>
        /// Round-trips as an integer under "ta", and in XML by name through ReadEnum; default
        /// Center.
        /// </summary>
        [StylePropName("textalign")]
        [Description("")]
        [StylePropCategory("bydef")]
        [TypeConverter(typeof(EnumTypesConverter))]
        [XmlAttribute("TextAlignment")]
        public AlignmentSideEnum TextAlignment { get; set; }

        /// <summary>
        /// Stored as "as"; default 3.
        /// </summary>
        [StylePropName("arrowsize")]
        [Description("")]
        [StylePropCategory("bydef")]
        [XmlAttribute("ArrowSize")]
        public double ArrowSize { get; set; }

        /// <summary>
        /// Stored as "at" as an integer; default Arrow.
        /// </summary>
        [StylePropName("symboltype")]
        [Description("")]
        [StylePropCategory("bydef")]
        [TypeConverter(typeof(EnumTypesConverter))]
        [XmlAttribute("ArrowType")]
        public ArrowEnum ArrowType { get; set; }



    }
}
