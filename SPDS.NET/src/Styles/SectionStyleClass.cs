/*
 * Holds the settings of a section style: main text height and text style, offsets, main and middle
 * line lengths, arrow length, offset and size, a Thin value, text alignment, a small text height
 * and an Anno flag. The settings come from defaults, from XML attributes, or from a '|'-joined
 * string of two-letter-prefixed segments. XDataString writes that string and Init parses it back.
 * The key table in the two methods must match, and some keys reuse letters that mean something
 * else in the other style classes. Init leaves any property it finds no segment for unchanged.
 */
using System;
using System.ComponentModel;
using System.Globalization;
using Autodesk.AutoCAD.Colors;
using SPDS.NET.Helpers;
using System.Xml;
using System.Xml.Serialization;

namespace SPDS.NET.Styles
{
    /// <summary>
    /// Keyed to EntityTypeEnum.Section. It has the most properties of the style classes here, most
    /// of them lengths for the section's lines and arrows.
    /// </summary>
    public class SectionStyleClass : BaseStyleClass
    {
        /// <summary>
        /// Assigns every property this class adds and also sets Locked explicitly, so the object is
        /// complete before any Init call.
        /// </summary>
        public SectionStyleClass() : base(EntityTypeEnum.Section)
        {         
            this.TextHeight = 3.5;
            this.TextStyle = ConstantClass.TextStyleName;
            this.Locked = false;
            // The section defaults are horizontal 0.9 and vertical 1.5, which is the reverse of
            // the revision mark defaults.
            this.OffsetHorizontal = 0.9;
            this.OffsetVertical = 1.5;
            this.MainLineLength = 10;
            this.MidLineLength = 8;
            this.ArrowLength = 10;
            this.ArrowOffset = 2;
            this.Thin = 0.5;
            this.TextAlignment = AlignmentSideEnum.Left;
            this.SmallTextHeight = 2.5;
            this.ArrowSize = 5; 
            this.Anno = true;
            this.SetCorrectTrue();
        }

        /// <summary>
        /// The base constructor reads the shared attributes from the reader first. Each name read
        /// below must equal the XmlAttribute name on the matching property. Exceptions from the
        /// reader helpers reach the caller unhandled.
        /// </summary>
        public SectionStyleClass(XmlReader reader) : base(reader, EntityTypeEnum.Section)
        {
            this.TextHeight = reader.ReadDouble("TextHeight");
            this.TextStyle = reader.ReadText("TextStyle");
            this.OffsetVertical = reader.ReadDouble("OffsetVertical");
            this.OffsetHorizontal = reader.ReadDouble("OffsetHorizontal");
            this.SmallTextHeight = reader.ReadDouble("SmallTextHeight");
            this.MainLineLength = reader.ReadDouble("MainLineLength");
            this.MidLineLength = reader.ReadDouble("MidLineLength");
            this.ArrowLength = reader.ReadDouble("ArrowLength");
            this.ArrowOffset = reader.ReadDouble("ArrowOffset");
            this.ArrowSize = reader.ReadDouble("ArrowSize");
            this.Thin = reader.ReadDouble("Thin");
            this.SmallTextHeight = reader.ReadDouble("SmallTextHeight");
            this.TextAlignment = reader.ReadEnum<AlignmentSideEnum>("TextAlignment");
            this.Anno = reader.ReadBool("Anno");
            this.SetCorrectTrue();
        }

        /// <summary>
        /// Splits each segment into a two-letter key and a value. For example, 'm18' sets
        /// MainLineLength to 8, 'ta0' sets TextAlignment to the enum value 0, and 'as5' sets
        /// ArrowSize to 5. Decimals need a dot because parsing uses the invariant culture. When a
        /// key repeats, the last occurrence wins, and unknown keys are ignored.
        /// </summary>
        public override void Init(string[] data)
        {
            try
            {
                Int32 iPrefix;
                ColorMethod colorMethod = ColorMethod.None;
                // Color inputs are kept in locals until a 'cm' segment makes the color buildable.
                // The index defaults to 256 when no 'ci' arrives.
                Int16 colorIndex = 256;

                foreach (string s in data)
                {
                    // A segment with nothing after its key, such as 'nm', is skipped, so an empty
                    // name or layer cannot be set through this path.
                    if (s.Length > 2)
                    {
                        iPrefix = 2;

                        switch (s.Substring(0, iPrefix))
                        {
                            case "tp":
                                this.StyleType = (EntityTypeEnum)System.Convert.ToInt32(s.Substring(iPrefix, s.Length - iPrefix), CultureInfo.InvariantCulture);
                                // Any other type code calls SetCorrectFalse and returns.
                                // Properties already assigned from earlier segments are not
                                // restored.
                                if (this.StyleType != EntityTypeEnum.Section)
                                {
                                    this.SetCorrectFalse();
                                    return;
                                }
                                break;
                            case "id":
                                this.SetID(System.Convert.ToInt64(s.Substring(iPrefix, s.Length - iPrefix), CultureInfo.InvariantCulture));
                            break;
                            case "nm":
                                this.Name = s.Substring(iPrefix, s.Length - iPrefix);
                                break;
                            case "th":
                                this.TextHeight = System.Convert.ToDouble(s.Substring(iPrefix, s.Length - iPrefix), CultureInfo.InvariantCulture);
                                break;
                            case "ts":
                                this.TextStyle = s.Substring(iPrefix, s.Length - iPrefix);
                                break;
                            case "ln":
                                this.LayerName = s.Substring(iPrefix, s.Length - iPrefix);
                                break;
                            case "lc":
                                this.Locked = System.Convert.ToBoolean(System.Convert.ToInt32(s.Substring(iPrefix, s.Length - iPrefix), CultureInfo.InvariantCulture));
                                break;
                            // In this class the offset keys are 'oh' and 'ov', not the 'ho' and
                            // 'vo' used by RevisionMarkStyleClass.
                            case "oh":
                                this.OffsetHorizontal = System.Convert.ToDouble(s.Substring(iPrefix, s.Length - iPrefix), CultureInfo.InvariantCulture);
                                break;
                            case "ov":
                                this.OffsetVertical = System.Convert.ToDouble(s.Substring(iPrefix, s.Length - iPrefix), CultureInfo.InvariantCulture);
                                break;
                            // 'm1' and 'm2' carry MainLineLength and MidLineLength.
                            case "m1":
                                this.MainLineLength = System.Convert.ToDouble(s.Substring(iPrefix, s.Length - iPrefix), CultureInfo.InvariantCulture);
                                break;
                            case "m2":
                                this.MidLineLength = System.Convert.ToDouble(s.Substring(iPrefix, s.Length - iPrefix), CultureInfo.InvariantCulture);
                                break;
                            // 'al' is ArrowLength and 'ao' is ArrowOffset. Both are parsed as
                            // doubles, so '2' and '2.0' give the same value.
                            case "al":
                                this.ArrowLength = System.Convert.ToDouble(s.Substring(iPrefix, s.Length - iPrefix), CultureInfo.InvariantCulture);
                                break;
                            case "ao":
                                this.ArrowOffset = System.Convert.ToDouble(s.Substring(iPrefix, s.Length - iPrefix), CultureInfo.InvariantCulture);
                                break;
                            case "tn":
                                this.Thin = System.Convert.ToDouble(s.Substring(iPrefix, s.Length - iPrefix), CultureInfo.InvariantCulture);
                                break;
                            // The cast does not check whether the integer is a defined
                            // AlignmentSideEnum member.
                            case "ta":
                                this.TextAlignment = (AlignmentSideEnum)System.Convert.ToInt32(s.Substring(iPrefix, s.Length - iPrefix), CultureInfo.InvariantCulture);
                                break;
                            case "sh":
                                this.SmallTextHeight = System.Convert.ToDouble(s.Substring(iPrefix, s.Length - iPrefix), CultureInfo.InvariantCulture);
                                break;
                            // Here 'as' is ArrowSize, while in RevisionMarkStyleClass the same key
                            // holds AngularStep. Only the 'tp' check keeps a string from one class
                            // from being applied to the other.
                            case "as":
                                this.ArrowSize = System.Convert.ToDouble(s.Substring(iPrefix, s.Length - iPrefix), CultureInfo.InvariantCulture);
                                break;
                            case "cm":
                                colorMethod = (ColorMethod)System.Convert.ToInt32(s.Substring(iPrefix, s.Length - iPrefix), CultureInfo.InvariantCulture);
                                break;
                            case "ci":
                                colorIndex = System.Convert.ToInt16(s.Substring(iPrefix, s.Length - iPrefix), CultureInfo.InvariantCulture);
                                break;
                            case "an":
                                // Any nonzero integer sets Anno to true.
                                this.Anno = System.Convert.ToBoolean(System.Convert.ToInt32(s.Substring(iPrefix, s.Length - iPrefix), CultureInfo.InvariantCulture));
                                break;
                            case "us":
                                this.UserScale = System.Convert.ToDouble(s.Substring(iPrefix, s.Length - iPrefix), CultureInfo.InvariantCulture);
                                break;
                            default:
                                break;
                        } 
                    }
                    // Once a 'cm' has been seen, the color is rebuilt after each segment from the
                    // latest method and index, so 'ci' can appear before or after 'cm'. If no 'cm'
                    // appears, the current Color remains.
                    if (colorMethod != ColorMethod.None)
                    {
                        this.Color = Autodesk.AutoCAD.Colors.Color.FromColorIndex(colorMethod, colorIndex);
                    }
                }

                // Only reached when every segment converted and the type code, if present, matched
                // Section.
                this.SetCorrectTrue();
            }
            catch
            {
                // A single bad value, for example 'tnx' or an Int16 overflow in 'ci', marks the
                // whole call as failed. Earlier assignments remain.
                this.SetCorrectFalse();
            }
        }

        /// <summary>
        /// With the default values the string contains, among others,
        /// 'oh0.9|ov1.5|m110|m28|al10|ao2|tn0.5|', all written in the invariant culture. The order
        /// of segments here does not need to match Init's case order.
        /// </summary>
        public override string XDataString()
        {
            var res = "tp" + ((Int32)(EntityTypeEnum.Section)).ToString(CultureInfo.InvariantCulture) + "|";
            res += "id" + this.ID.ToString(CultureInfo.InvariantCulture) + "|";
            res += "nm" + this.Name + "|";
            res += "th" + this.TextHeight.ToString(CultureInfo.InvariantCulture) + "|";
            res += "ts" + this.TextStyle + "|";
            res += "ln" + this.LayerName + "|";
            // Only the color method and index are saved, the two values Init hands to
            // FromColorIndex.
            res += "cm" + ((Int32)this.Color.ColorMethod).ToString(CultureInfo.InvariantCulture) + "|";
            res += "ci" + this.Color.ColorIndex.ToString(CultureInfo.InvariantCulture) + "|";
            res += "lc" + (Convert.ToInt32(this.Locked)).ToString(CultureInfo.InvariantCulture) + "|";
            res += "oh" + this.OffsetHorizontal.ToString(CultureInfo.InvariantCulture) + "|";
            res += "ov" + this.OffsetVertical.ToString(CultureInfo.InvariantCulture) + "|";
            res += "m1" + this.MainLineLength.ToString(CultureInfo.InvariantCulture) + "|";
            res += "m2" + this.MidLineLength.ToString(CultureInfo.InvariantCulture) + "|";
            res += "al" + this.ArrowLength.ToString(CultureInfo.InvariantCulture) + "|";
            res += "ao" + this.ArrowOffset.ToString(CultureInfo.InvariantCulture) + "|";
            res += "tn" + this.Thin.ToString(CultureInfo.InvariantCulture) + "|";
            // The enum is written as its underlying integer, the same number Init casts back.
            res += "ta" + (Convert.ToInt32(this.TextAlignment)).ToString(CultureInfo.InvariantCulture) + "|";
            res += "sh" + this.SmallTextHeight.ToString(CultureInfo.InvariantCulture) + "|";
            res += "as" + this.ArrowSize.ToString(CultureInfo.InvariantCulture) + "|";
            // Booleans become 0 or 1, which Init reads through ToInt32.
            res += "an" + (Convert.ToInt32(this.Anno)).ToString(CultureInfo.InvariantCulture) + "|";
            // Ends with '|'. Any empty trailing piece is no longer than two characters, so Init
            // skips it.
            res += "us" + this.UserScale.ToString(CultureInfo.InvariantCulture) + "|";
            return res;
        }

        #region Свойства

        /// <summary>
        /// Like every property in this region, Anno's XmlAttribute name must equal the string the
        /// XmlReader constructor reads for it.
        /// </summary>
        [StylePropName("anno")]
        [Description("")]
        [StylePropCategory("bydef")]
        [TypeConverter(typeof(BooleanTypeConverter))]
        [XmlAttribute("Anno")]
        public Boolean Anno { get; set; }
        [StylePropName("textheight")]
        [Description("")]
        [StylePropCategory("bydef")]
        [XmlAttribute("TextHeight")]
        public Double TextHeight { get; set; }
        [StylePropName("textstyle")]
        [Description("")]
        [StylePropCategory("bydef")]
        [TypeConverter(typeof(TextStyleNameConverter))]
        [XmlAttribute("TextStyle")]
        public String TextStyle { get; set; }
        [StylePropName("offsethor")]
        [Description("")]
        [StylePropCategory("global")]
        [XmlAttribute("OffsetHorizontal")]
        public Double OffsetHorizontal { get; set; }
        [StylePropName("offsetvert")]
        [Description("")]
        [StylePropCategory("global")]
        [XmlAttribute("OffsetVertical")]
        public Double OffsetVertical { get; set; }
        /// <summary>
        /// Default 10, saved under 'm1'.
        /// </summary>
        [StylePropName("mainlinelen")]
        [Description("")]
        [StylePropCategory("global")]
        [XmlAttribute("MainLineLength")]
        public Double MainLineLength { get; set; }
        /// <summary>
        /// Default 8, saved under 'm2'.
        /// </summary>
        [StylePropName("midlinelen")]
        [Description("")]
        [StylePropCategory("global")]
        [XmlAttribute("MidLineLength")]
        public Double MidLineLength { get; set; }
        /// <summary>
        /// Default 10, saved under 'al'.
        /// </summary>
        [StylePropName("arrowlen")]
        [Description("")]
        [StylePropCategory("global")]
        [XmlAttribute("ArrowLength")]
        public Double ArrowLength { get; set; }
        /// <summary>
        /// Default 2, saved under 'ao'.
        /// </summary>
        [StylePropName("arrowoffset")]
        [Description("")]
        [StylePropCategory("global")]
        [XmlAttribute("ArrowOffset")]
        public Double ArrowOffset { get; set; }
        /// <summary>
        /// Default 0.5, saved under 'tn'.
        /// </summary>
        [StylePropName("sectionthin")]
        [Description("")]
        [StylePropCategory("global")]
        [XmlAttribute("Thin")]
        public Double Thin { get; set; }
        /// <summary>
        /// Saved under 'ta' as its integer value. The default is Left.
        /// </summary>
        [StylePropName("textalign")]
        [Description("")]
        [StylePropCategory("bydef")]
        [TypeConverter(typeof(EnumTypesConverter))]
        [XmlAttribute("TextAlignment")]
        public AlignmentSideEnum TextAlignment { get; set; }
        [StylePropName("stextheight")]
        [Description("")]
        [StylePropCategory("bydef")]
        [XmlAttribute("SmallTextHeight")]
        public Double SmallTextHeight { get; set; }
        /// <summary>
        /// Default 5, saved under 'as', a key that means AngularStep in the revision mark style.
        /// </summary>
        [StylePropName("arrowsize")]
        [Description("")]
        [StylePropCategory("global")]
        [XmlAttribute("ArrowSize")]
        public Double ArrowSize { get; set; }

        #endregion
    }
}
