/*
 * Holds the settings of a level plan mark style and moves them between three forms: built-in
 * defaults, XML attributes and a pipe-delimited token string. The parameterless constructor fills
 * defaults, and the XmlReader constructor reads attributes through XmlReaderHelper. Init parses
 * tokens whose first two characters pick the field. XDataString writes the same keys Init reads,
 * with the type token first, so Init can reject a string for another entity type before changing
 * any other field. Every path ends by marking the instance valid, except that Init marks it
 * invalid on a type mismatch or any parsing exception.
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
    /// Adds the level-mark fields to the name, ID, layer, color, lock, type and scale state
    /// inherited from BaseStyleClass, which Init and XDataString also read and write.
    /// </summary>
    public class LevelPlanMarkStyleClass:BaseStyleClass
    {
        public LevelPlanMarkStyleClass() : base(EntityTypeEnum.LevelPlanMark)
        {
            // These defaults apply to a style created from scratch. The XML constructor falls back
            // to the same Precision 3, Mask false and Frame border when those attributes are
            // absent.
            this.TextHeight = 3.5;
            this.TextStyle = ConstantClass.TextStyleName;
            this.Locked = false;
            this.BorderType = BorderTypeEnum.Frame;
            this.OffsetBorder = 0.9;
            this.MarkerRadius = 0.75;
            this.ShowPlus = false;
            this.Precision = 3;
            this.Mask = false;
            this.Anno = true;
            // Both constructors report the style as valid; Init is the only method here that can
            // mark it invalid.
            this.SetCorrectTrue();
        }

        public LevelPlanMarkStyleClass(XmlReader reader) : base(reader, EntityTypeEnum.LevelPlanMark)
        {
            // These attributes are read with no fallback, so whatever XmlReaderHelper yields for a
            // missing one is used as is.
            this.TextHeight = XmlReaderHelper.ReadDouble(reader, "TextHeight");
            this.TextStyle = XmlReaderHelper.ReadText(reader, "TextStyle");
            this.OffsetBorder = XmlReaderHelper.ReadDouble(reader, "OffsetBorder");
            this.MarkerRadius = XmlReaderHelper.ReadDouble(reader, "MarkerRadius");
            this.ShowPlus = XmlReaderHelper.ReadBool(reader, "ShowPlus");
            this.Anno = XmlReaderHelper.ReadBool(reader, "Anno");
            // Precision, Mask and BorderType are checked for presence first, so an element lacking
            // them gets 3, false and Frame. For Mask the && short-circuits, so ReadBool is not
            // called when the attribute is missing or empty.
            this.Precision = !string.IsNullOrEmpty(reader.GetAttribute("Precision"))
                ? XmlReaderHelper.ReadInt(reader, "Precision") : 3;
            this.Mask = !string.IsNullOrEmpty(reader.GetAttribute("Mask")) && XmlReaderHelper.ReadBool(reader, "Mask");

            this.BorderType = !string.IsNullOrEmpty(reader.GetAttribute("BorderType"))
                ? XmlReaderHelper.ReadEnum<BorderTypeEnum>(reader, "BorderType") : BorderTypeEnum.Frame;
            this.SetCorrectTrue();
        }


        /// <summary>
        /// Reads tokens in array order and skips unknown keys, so a duplicated key keeps its last
        /// value. For example, "th2.5" sets TextHeight to 2.5, and "sp1" sets ShowPlus to true
        /// because any nonzero integer converts to true. A failed conversion such as "prx" jumps to
        /// the catch, which leaves the fields already set in place and marks the style invalid.
        /// </summary>
        public override void Init(string[] data)
        {
            try
            {
                const int l = 2;
                // color stays None until a "cm" token arrives, and colorIndex stays 256 unless a
                // "ci" token gives another value.
                var color = ColorMethod.None;
                short colorIndex = 256;
                foreach (var s in data)
                {
                    // A token must be longer than its two-letter key, so a bare "th" is skipped
                    // instead of throwing when an empty value is converted.
                    if (s.Length <= 2) continue;

                    // The first l characters are the key; the rest of the token is the value.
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
                            // On a foreign type the style is marked invalid and Init returns at
                            // once, skipping later tokens and the final SetCorrectTrue. In the
                            // order XDataString writes, this happens before any other field is
                            // touched.
                            if (this.StyleType != EntityTypeEnum.LevelPlanMark)
                            {
                                SetCorrectFalse();
                                return;
                            }
                            break;
                        case "lc":
                            // The flag is parsed as an integer before it becomes a bool, so "lc1"
                            // gives true, "lc0" gives false, and "lctrue" throws and invalidates
                            // the style.
                            this.Locked = Convert.ToBoolean(Convert.ToInt32(s.Substring(l, s.Length - l),
                                CultureInfo.InvariantCulture));
                            break;
                        case "ob":
                            this.OffsetBorder = Convert.ToDouble(s.Substring(l, s.Length - l),
                                CultureInfo.InvariantCulture);
                            break;
                        case "mr":
                            this.MarkerRadius = Convert.ToDouble(s.Substring(l, s.Length - l),
                                CultureInfo.InvariantCulture);
                            break;
                        case "sp":
                            this.ShowPlus = Convert.ToBoolean(Convert.ToInt32(s.Substring(l, s.Length - l),
                                CultureInfo.InvariantCulture));
                            break;
                        case "ms":
                            this.Mask = Convert.ToBoolean(Convert.ToInt32(s.Substring(l, s.Length - l),
                                CultureInfo.InvariantCulture));
                            break;
                        case "cm":
                            // Only the method is recorded here; the Color object is built after
                            // the switch.
                            color = (ColorMethod)Convert.ToInt32(s.Substring(l, s.Length - l),
                                CultureInfo.InvariantCulture);
                            break;
                        case "bt":
                            this.BorderType = (BorderTypeEnum)Convert.ToInt32(s.Substring(l, s.Length - l),
                                CultureInfo.InvariantCulture);
                            break;
                        case "ci":
                            // Convert.ToInt16 throws for values outside -32768..32767, which ends
                            // in the catch.
                            colorIndex = Convert.ToInt16(s.Substring(l, s.Length - l),
                                CultureInfo.InvariantCulture);
                            break;
                        case "pr":
                            this.Precision = Convert.ToInt32(s.Substring(l, s.Length - l),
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
                    // Runs after every token, not once after the loop, so Color is rebuilt from
                    // the latest method and index each time. In XDataString order "cm" precedes
                    // "ci", so the first build uses index 256 and the "ci" token then replaces it.
                    if (color != ColorMethod.None)
                    {
                        this.Color = Autodesk.AutoCAD.Colors.Color.FromColorIndex(color, colorIndex);
                    }
                }
                // Reached only when the loop finishes with no type mismatch and no exception.
                this.SetCorrectTrue();
            }
            catch
            {
                this.SetCorrectFalse();
            }
        }

        /// <summary>
        /// Each field is written as its key, its value and a "|", except the final "us" token,
        /// which has no separator. Numbers use the invariant culture, so TextHeight 3.5 is always
        /// written "th3.5|". Booleans become 1 or 0 to match the integer parsing in Init; for
        /// example, a locked style yields "lc1|".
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
            tmp += "bt" + ((int)this.BorderType).ToString(CultureInfo.InvariantCulture) + "|";
            tmp += "ci" + this.Color.ColorIndex + "|";
            tmp += "lc" + Convert.ToInt32(this.Locked).ToString(CultureInfo.InvariantCulture) + "|";
            tmp += "pr" + this.Precision.ToString(CultureInfo.InvariantCulture) + "|";
            tmp += "ob" + this.OffsetBorder.ToString(CultureInfo.InvariantCulture) + "|";
            tmp += "mr" + this.MarkerRadius.ToString(CultureInfo.InvariantCulture) + "|";
            tmp += "ms" + Convert.ToInt32(this.Mask).ToString(CultureInfo.InvariantCulture) + "|";
            tmp += "sp" + Convert.ToInt32(this.ShowPlus).ToString(CultureInfo.InvariantCulture) + "|";
            tmp += "an" + Convert.ToInt32(this.Anno).ToString(CultureInfo.InvariantCulture) + "|";
            tmp += "us" + this.UserScale.ToString(CultureInfo.InvariantCulture);
            return tmp;
        }


        /// <summary>
        /// Stored as the "an" token and the Anno attribute; true by default.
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
        /// Assigned in the "global" category, unlike the text and flag settings; stored as "ob",
        /// default 0.9.
        /// </summary>
        [StylePropName("offsetborder")]
        [Description("")]
        [StylePropCategory("global")]
        [XmlAttribute("OffsetBorder")]
        public double OffsetBorder { get; set; }

        /// <summary>
        /// Stored as "mr", default 0.75.
        /// </summary>
        [StylePropName("markerradius")]
        [Description("")]
        [StylePropCategory("global")]
        [XmlAttribute("MarkerRadius")]
        public double MarkerRadius { get; set; }

        [StylePropName("showplus")]
        [Description("")]
        [StylePropCategory("bydef")]
        [TypeConverter(typeof(BooleanTypeConverter))]
        [XmlAttribute("ShowPlus")]
        public bool ShowPlus { get; set; }

        /// <summary>
        /// Stored as "ms" 1 or 0; false when the XML attribute is absent.
        /// </summary>
        [StylePropName("mask")]
        [Description("Маскировка")]
        [StylePropCategory("bydef")]
        [TypeConverter(typeof(BooleanTypeConverter))]
        [XmlAttribute("Mask")]
        public bool Mask { get; set; }

        /// <summary>
        /// Stored as "pr"; 3 both by default and as the XML fallback.
        /// </summary>
        [StylePropName("precision")]
        [Description("Точность")]
        [StylePropCategory("bydef")]
        [XmlAttribute("Precision")]
        public int Precision { get; set; }

        /// <summary>
        /// Kept in the token string as the enum's integer value under "bt", and read from XML by
        /// name through ReadEnum, defaulting to Frame.
        /// </summary>
        [StylePropName("bordertype")]
        [Description("Тип границы")]
        [StylePropCategory("bydef")]
        [TypeConverter(typeof(EnumTypesConverter))]
        [XmlAttribute("BorderType")]
        public BorderTypeEnum BorderType { get; set; }
    }
}
