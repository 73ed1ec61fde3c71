/*
 * Holds the settings of a positional mark style: text height and text style, marker size and
 * shape, and an Anno flag. The settings arrive in one of three ways: defaults set in code,
 * attributes read from an XmlReader, or a compact string of two-letter prefixes followed by
 * values. XDataString writes that string with '|' between segments. Init takes an array of such
 * segments and sets the same properties, plus the base-class ID, name, layer, color, lock and user
 * scale. Each constructor ends by calling SetCorrectTrue, and Init ends by calling SetCorrectTrue
 * or, on failure, SetCorrectFalse.
 */
using System;
using System.ComponentModel;
using System.Globalization;
using System.Xml;
using System.Xml.Serialization;
using Autodesk.AutoCAD.Colors;
using SPDS.NET.Helpers;

namespace SPDS.NET.Styles
{
    /// <summary>
    /// Every prefix XDataString writes is one that Init recognises, so a string produced here can
    /// be parsed back into an equal set of properties.
    /// </summary>
    public class PositionalMarkStyleClass : BaseStyleClass
    {
        /// <summary>
        /// The base constructor receives EntityTypeEnum.PositionalMark, and the body then assigns
        /// all five properties this class adds, so the object is usable before any Init or XML
        /// load.
        /// </summary>
        public PositionalMarkStyleClass() : base(EntityTypeEnum.PositionalMark)
        {
            this.TextStyle = ConstantClass.TextStyleName;
            this.Shape = PositionalMarkShapeEnum.Circle;
            this.MarkerSize = 12;
            this.TextHeight = 3.5;
            this.Anno = true;
            this.SetCorrectTrue();
        }

        /// <summary>
        /// The base constructor reads the shared attributes from the same reader first. This body
        /// then reads five attributes by the names given in the XmlAttribute tags below. Nothing
        /// here catches exceptions, so any failure in the reader helpers goes to the caller.
        /// </summary>
        public PositionalMarkStyleClass(XmlReader reader) : base(reader, EntityTypeEnum.PositionalMark)
        {
            this.TextHeight = reader.ReadDouble("TextHeight");
            this.TextStyle = reader.ReadText("TextStyle");
            this.MarkerSize = reader.ReadDouble("MarkerSize");
            this.Shape = reader.ReadEnum<PositionalMarkShapeEnum>("Shape");
            this.Anno = reader.ReadBool("Anno");
            this.SetCorrectTrue();
        }

        /// <summary>
        /// Each segment is a two-letter key followed by a value, for example 'th3.5' or 'ms12'.
        /// Numbers are parsed with the invariant culture, so decimals always use a dot. Unknown
        /// keys match no case and are ignored. When a key repeats, the later segment wins.
        /// </summary>
        public override void Init(string[] data)
        {
            try
            {
                Int32 iPrefix;
                // Method and index are kept in locals because building the color needs both of
                // them. The index starts at 256 for strings that contain 'cm' but no 'ci'.
                ColorMethod colorMethod = ColorMethod.None;
                Int16 colorIndex = 256;

                foreach (var s in data)
                {
                    // A segment of two characters or fewer has no value and is skipped, so 'nm'
                    // alone leaves Name as it was. A null segment throws here and ends in the
                    // catch block.
                    if (s.Length > 2)
                    {
                        iPrefix = 2;

                        switch (s.Substring(0, iPrefix))
                        {
                            case "tp":
                                // A type code other than PositionalMark calls SetCorrectFalse and
                                // returns at once. Properties set by earlier segments keep their
                                // new values. The enum cast accepts any integer, so this
                                // comparison is the only type check.
                                this.StyleType = (EntityTypeEnum)System.Convert.ToInt32(s.Substring(iPrefix, s.Length - iPrefix), CultureInfo.InvariantCulture);
                                if (this.StyleType != EntityTypeEnum.PositionalMark)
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
                            case "ts":
                                this.TextStyle = s.Substring(iPrefix, s.Length - iPrefix);
                                break;
                            case "ln":
                                this.LayerName = s.Substring(iPrefix, s.Length - iPrefix);
                                break;
                            case "th":
                                this.TextHeight = System.Convert.ToDouble(s.Substring(iPrefix, s.Length - iPrefix), CultureInfo.InvariantCulture);
                                break;
                            case "lc":
                                // The flag is stored as an integer: 0 gives false and any other
                                // integer gives true, so 'lc1' and 'lc7' both lock the style.
                                this.Locked = System.Convert.ToBoolean(System.Convert.ToInt32(s.Substring(iPrefix, s.Length - iPrefix), CultureInfo.InvariantCulture));
                                break;
                            case "ms":
                                this.MarkerSize = System.Convert.ToDouble(s.Substring(iPrefix, s.Length - iPrefix), CultureInfo.InvariantCulture);
                                break;
                            case "cm":
                                colorMethod = (ColorMethod)System.Convert.ToInt32(s.Substring(iPrefix, s.Length - iPrefix), CultureInfo.InvariantCulture);
                                break;
                            case "sp":
                                this.Shape = (PositionalMarkShapeEnum)System.Convert.ToInt32(s.Substring(iPrefix, s.Length - iPrefix), CultureInfo.InvariantCulture);
                                break;
                            case "ci":
                                colorIndex = System.Convert.ToInt16(s.Substring(iPrefix, s.Length - iPrefix), CultureInfo.InvariantCulture);
                                break;
                            case "an":
                                this.Anno = System.Convert.ToBoolean(System.Convert.ToInt32(s.Substring(iPrefix, s.Length - iPrefix), CultureInfo.InvariantCulture));
                                break;
                            case "us":
                                this.UserScale = System.Convert.ToDouble(s.Substring(iPrefix, s.Length - iPrefix), CultureInfo.InvariantCulture);
                                break;
                        } 
                    }

                    // Once a 'cm' segment has been seen, the color is rebuilt after every segment
                    // from the latest method and index. Because the last pass uses the final
                    // values of both, 'ci' may come before or after 'cm'. With no 'cm' segment at
                    // all, Color keeps its previous value.
                    if (colorMethod != ColorMethod.None)
                    {
                        this.Color = Autodesk.AutoCAD.Colors.Color.FromColorIndex(colorMethod, colorIndex);
                    }
                }

                this.SetCorrectTrue();
            }
            catch
            {
                // Any failed conversion lands here, such as 'msabc' or a 'ci' value outside the
                // Int16 range. Fields set before the failing segment are not rolled back.
                this.SetCorrectFalse();
            }
        }

        /// <summary>
        /// Builds the string in the prefix-and-value form that Init reads. With the default values
        /// it contains, among others, 'ms12|' and 'th3.5|', written with a dot whatever the system
        /// locale.
        /// </summary>
        public override string XDataString()
        {
            var res = "";
            res += "tp" + ((Int32) (EntityTypeEnum.PositionalMark)).ToString(CultureInfo.InvariantCulture) + "|";
            res += "id" + this.ID.ToString(CultureInfo.InvariantCulture) + "|";
            res += "nm" + this.Name + "|";
            res += "ln" + this.LayerName + "|";
            // Only the color method and index are written, which are the two inputs Init passes to
            // FromColorIndex.
            res += "cm" + ((Int32)this.Color.ColorMethod).ToString(CultureInfo.InvariantCulture) + "|";
            res += "ci" + this.Color.ColorIndex.ToString(CultureInfo.InvariantCulture) + "|";
            res += "ms" + this.MarkerSize.ToString(CultureInfo.InvariantCulture) + "|";
            res += "sp" + ((Int32)(this.Shape)).ToString(CultureInfo.InvariantCulture) + "|";
            res += "th" + this.TextHeight.ToString(CultureInfo.InvariantCulture) + "|";
            res += "ts" + this.TextStyle + "|";
            // Booleans are written as 0 or 1, the integer form Init converts back.
            res += "lc" + (Convert.ToInt32(this.Locked)).ToString(CultureInfo.InvariantCulture) + "|";
            res += "an" + (Convert.ToInt32(this.Anno)).ToString(CultureInfo.InvariantCulture) + "|";
            res += "us" + this.UserScale.ToString(CultureInfo.InvariantCulture);
            return res;
        }

        #region Свойства

        /// <summary>
        /// Each XmlAttribute name in this region must equal the string the XmlReader constructor
        /// reads for that property; otherwise that property will not load.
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
        [StylePropName("markersize")]
        [Description("")]
        [StylePropCategory("bydef")]
        [XmlAttribute("MarkerSize")]
        public Double MarkerSize { get; set; }
        /// <summary>
        /// Saved as its integer value under 'sp'. The code default is Circle.
        /// </summary>
        [StylePropName("shape")]
        [Description("Форма")]
        [StylePropCategory("bydef")]
        [TypeConverter(typeof(EnumTypesConverter))]
        [XmlAttribute("Shape")]
        public PositionalMarkShapeEnum Shape { get; set; }

        #endregion
    }
}
