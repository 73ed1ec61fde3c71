/*
 * Holds the settings of a nodal leader style, which add a node offset and a second, smaller text
 * height to the usual text height, text style and offsets. The parameterless constructor sets
 * defaults, and the XmlReader constructor takes every value from attributes. Init parses an array
 * of tokens keyed by their first two characters. XDataString emits those tokens with the type
 * first, so Init can refuse data meant for another entity type before assigning anything else. The
 * instance is marked invalid only by Init, on a type mismatch or a conversion exception.
 */
using System;
using System.Xml;
using SPDS.NET.Helpers;
using System.Globalization;
using Autodesk.AutoCAD.Colors;
using System.Xml.Serialization;
using System.ComponentModel;

namespace SPDS.NET.Styles
{
    /// <summary>
    /// Builds on BaseStyleClass, whose name, ID, layer, color, lock, type and scale members are
    /// serialized together with the nodal leader fields.
    /// </summary>
    public class NodalLeaderStyleClass : BaseStyleClass
    {
        public NodalLeaderStyleClass() : base(EntityTypeEnum.NodalLeader)
        {
            // These are the defaults for a style made in code, with the small text height 2.5
            // below the main 3.5.
            this.TextHeight = 3.5;
            this.TextStyle = ConstantClass.TextStyleName;
            this.Locked = false;
            this.OffsetVertical = 0.9;
            this.OffsetHorizontal = 1.5;
            this.OffsetNodes = 1;
            this.TextAlignment = AlignmentSideEnum.Center;
            this.SmallTextHeight = 2.5;
            this.Anno = true;
            this.SetCorrectTrue();
        }

        public NodalLeaderStyleClass(XmlReader reader) : base(reader, EntityTypeEnum.NodalLeader)
        {
            // Each attribute is read directly, with no fallback for an absent one.
            this.TextHeight = XmlReaderHelper.ReadDouble(reader, "TextHeight");
            this.TextStyle = XmlReaderHelper.ReadText(reader, "TextStyle");
            this.OffsetVertical = XmlReaderHelper.ReadDouble(reader, "OffsetVertical");
            this.OffsetHorizontal = XmlReaderHelper.ReadDouble(reader, "OffsetHorizontal");
            this.OffsetNodes = XmlReaderHelper.ReadDouble(reader, "OffsetNodes");
            this.TextAlignment = XmlReaderHelper.ReadEnum<AlignmentSideEnum>(reader, "TextAlignment");
            this.SmallTextHeight = XmlReaderHelper.ReadDouble(reader, "SmallTextHeight");
            this.Anno = XmlReaderHelper.ReadBool(reader, "Anno");
            this.SetCorrectTrue();
        }

        /// <summary>
        /// Walks the tokens in order, so a repeated key keeps its last value, and skips unknown
        /// keys and tokens of two characters or less. For example, "on1" sets OffsetNodes to 1 and
        /// "st2.5" sets SmallTextHeight to 2.5. A conversion failure anywhere sends control to the
        /// catch, which marks the style invalid but leaves the fields already assigned in place.
        /// </summary>
        public override void Init(string[] data)
        {
            try
            {
                const int l = 2;
                // None means no "cm" token has been seen yet; 256 is used as the index until a
                // "ci" token replaces it.
                var color = ColorMethod.None;
                short colorIndex = 256;
                foreach (var s in data)
                {
                    // A token that is only a key has no value to convert and is skipped.
                    if (s.Length <= 2) continue;

                    // The key is the first two characters; the value is everything after them.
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
                            // Mismatched type data invalidates the style and ends Init at once,
                            // before the final SetCorrectTrue. In XDataString order no other field
                            // has been set yet.
                            if (this.StyleType != EntityTypeEnum.NodalLeader)
                            {
                                this.SetCorrectFalse();
                                return;
                            }
                            break;
                        case "lc":
                            // Booleans travel as integers: "lc0" gives false and any nonzero value
                            // gives true.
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
                        case "on":
                            this.OffsetNodes = Convert.ToDouble(s.Substring(l, s.Length - l),
                                CultureInfo.InvariantCulture);
                            break;
                        case "ta":
                            this.TextAlignment = (AlignmentSideEnum)Convert.ToInt32(s.Substring(l, s.Length - l),
                                CultureInfo.InvariantCulture);
                            break;
                        case "st":
                            this.SmallTextHeight = Convert.ToDouble(s.Substring(l, s.Length - l),
                                CultureInfo.InvariantCulture);
                            break;
                        case "cm":
                            color = (ColorMethod)Convert.ToInt32(s.Substring(l, s.Length - l),
                                CultureInfo.InvariantCulture);
                            break;
                        case "ci":
                            // Convert.ToInt16 throws on values outside the short range, which
                            // invalidates the style through the catch.
                            colorIndex = Convert.ToInt16(s.Substring(l, s.Length - l),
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
                    // Evaluated after every token, so Color is rebuilt whenever the method is
                    // known. The last token processed decides the final method and index pair.
                    if (color != ColorMethod.None)
                    {
                        this.Color = Autodesk.AutoCAD.Colors.Color.FromColorIndex(color, colorIndex);
                    }
                }

                // Reached only after every token has been handled without mismatch or exception.
                this.SetCorrectTrue();
            }
            catch
            {
                this.SetCorrectFalse();
            }
        }

        /// <summary>
        /// Writes each field as key, value and "|", in the order Init expects, ending with "us" and
        /// no separator. All numbers, including the color index, use the invariant culture, so
        /// OffsetNodes 1 becomes "on1|". Booleans become 1 or 0.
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
            tmp += "ci" + this.Color.ColorIndex.ToString(CultureInfo.InvariantCulture) + "|";
            tmp += "lc" + Convert.ToInt32(this.Locked).ToString(CultureInfo.InvariantCulture) + "|";
            tmp += "ov" + this.OffsetVertical.ToString(CultureInfo.InvariantCulture) + "|";
            tmp += "oh" + this.OffsetHorizontal.ToString(CultureInfo.InvariantCulture) + "|";
            tmp += "on" + this.OffsetNodes.ToString(CultureInfo.InvariantCulture) + "|";
            tmp += "ta" + ((int)this.TextAlignment).ToString(CultureInfo.InvariantCulture) + "|";
            tmp += "st" + this.SmallTextHeight.ToString(CultureInfo.InvariantCulture) + "|";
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
        /// Stored as "on"; default 1.
        /// </summary>
        [StylePropName("offsetnodes")]
        [Description("")]
        [StylePropCategory("global")]
        [XmlAttribute("OffsetNodes")]
        public double OffsetNodes { get; set; }

        /// <summary>
        /// Stored as an integer under "ta" and by name in XML; default Center.
        /// </summary>
        [StylePropName("textalign")]
        [Description("")]
        [StylePropCategory("bydef")]
        [TypeConverter(typeof(EnumTypesConverter))]
        [XmlAttribute("TextAlignment")]
        public AlignmentSideEnum TextAlignment { get; set; }

        /// <summary>
        /// Stored as "st"; default 2.5.
        /// </summary>
        [StylePropName("stextheight")]
        [Description("")]
        [StylePropCategory("bydef")]
        [XmlAttribute("SmallTextHeight")]
        public double SmallTextHeight { get; set; }
    }
}
