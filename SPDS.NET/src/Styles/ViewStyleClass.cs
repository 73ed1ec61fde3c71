/*
 * Defines the style for view arrows: an annotative flag, main and small text heights, a text
 * style, two offsets, and the arrow length and size. The default constructor sets fixed starting
 * values, and the XmlReader constructor reads each value from an attribute of the same name.
 * XDataString and Init turn the style into and out of a pipe-separated record of two-letter tags
 * followed by invariant-culture values. The two must keep the same tags, here extended with oh,
 * ov, al and as for the four geometry values. Init marks the style not correct when a field fails
 * to convert or the record's type is not View.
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
    /// Style for view arrows: arrow geometry and the texts of the view letter and sheet.
    /// </summary>
    public class ViewStyleClass : BaseStyleClass
    {
        public ViewStyleClass() : base(EntityTypeEnum.View)
        {
            // The start values are a text height of 3.5, a small text height of 2.5, offsets of
            // 0.9 and 1.5, an arrow length of 10 and an arrow size of 5. The style starts
            // annotative and unlocked.
            this.Locked = false;
            this.Anno = true;
            this.TextHeight = 3.5;
            this.SmallTextHeight = 2.5;
            this.TextStyle = ConstantClass.TextStyleName;
            this.OffsetHorizontal = 0.9;
            this.OffsetVertical = 1.5;
            this.ArrowLenght = 10;
            this.ArrowSize = 5;
            this.SetCorrectTrue();
        }

        public ViewStyleClass(XmlReader reader) : base(reader, EntityTypeEnum.View)
        {
            // The base constructor has already read the common fields. The names read here equal
            // the XmlAttribute names on the properties below, so a rename must change both places.
            this.Anno = reader.ReadBool("Anno");
            this.TextHeight = reader.ReadDouble("TextHeight");
            this.SmallTextHeight = reader.ReadDouble("SmallTextHeight");
            this.TextStyle = reader.ReadText("TextStyle");
            this.OffsetHorizontal = reader.ReadDouble("OffsetHorizontal");
            this.OffsetVertical = reader.ReadDouble("OffsetVertical");
            this.ArrowLenght = reader.ReadDouble("ArrowLenght");
            this.ArrowSize = reader.ReadDouble("ArrowSize");
            this.SetCorrectTrue();
        }

        /// <summary>
        /// Parses the tagged string from XDataString; tp, id, nm, ln, cm, ci, lc and us are the common
        /// tags of every style. A record of another style type leaves the style marked not correct.
        /// </summary>
        public override void Init(string[] data)
        {
            try
            {
                Int32 iPrefix;
                ColorMethod colorMethod = ColorMethod.None;
                // 256 stays as the index if the record has cm but no ci.
                Int16 colorIndex = 256;

                foreach (string s in data)
                {
                    // Tags are two characters and the rest is the value, so "al10" sets
                    // ArrowLenght to 10. A field of two characters or fewer has no value and is
                    // skipped, and an unknown tag falls through the switch with no effect.
                    if (s.Length > 2)
                    {
                        iPrefix = 2;
                        switch (s.Substring(0, iPrefix))
                        {
                            case "tp":
                                this.StyleType = (EntityTypeEnum)System.Convert.ToInt32(s.Substring(iPrefix, s.Length - iPrefix), CultureInfo.InvariantCulture);
                                // On a type mismatch the method returns before SetCorrectTrue, so
                                // the style stays marked not correct. Since tp is the first field
                                // XDataString writes, nothing else has been parsed by then.
                                if (this.StyleType != EntityTypeEnum.View)
                                {
                                    this.SetCorrectFalse();
                                    return;
                                }
                                break;
                            case "id":
                                // SetID takes the Int64 parsed from the value. A malformed ID
                                // throws and sends control to the catch.
                                this.SetID(System.Convert.ToInt64(s.Substring(iPrefix, s.Length - iPrefix), CultureInfo.InvariantCulture));
                                break;
                            case "nm":
                                this.Name = s.Substring(iPrefix, s.Length - iPrefix);
                                break;
                            case "ln":
                                this.LayerName = s.Substring(iPrefix, s.Length - iPrefix);
                                break;
                            case "lc":
                                // Convert.ToBoolean maps 0 to false and any other integer to true.
                                this.Locked = System.Convert.ToBoolean(System.Convert.ToInt32(s.Substring(iPrefix, s.Length - iPrefix), CultureInfo.InvariantCulture));
                                break;
                            case "cm":
                                colorMethod = (ColorMethod)System.Convert.ToInt32(s.Substring(iPrefix, s.Length - iPrefix), CultureInfo.InvariantCulture);
                                break;
                            case "ci":
                                // A value such as 70000 is outside the Int16 range and throws,
                                // which marks the style not correct.
                                colorIndex = System.Convert.ToInt16(s.Substring(iPrefix, s.Length - iPrefix), CultureInfo.InvariantCulture);
                                break;
                            case "us":
                                this.UserScale = System.Convert.ToDouble(s.Substring(iPrefix, s.Length - iPrefix), CultureInfo.InvariantCulture);
                                break;
                            case "an":
                                this.Anno = System.Convert.ToBoolean(System.Convert.ToInt32(s.Substring(iPrefix, s.Length - iPrefix), CultureInfo.InvariantCulture));
                                break;
                            case "th":
                                this.TextHeight = System.Convert.ToDouble(s.Substring(iPrefix, s.Length - iPrefix), CultureInfo.InvariantCulture);
                                break;
                            case "sh":
                                this.SmallTextHeight = System.Convert.ToDouble(s.Substring(iPrefix, s.Length - iPrefix), CultureInfo.InvariantCulture);
                                break;
                            case "ts":
                                this.TextStyle = s.Substring(iPrefix, s.Length - iPrefix);
                                break;
                            // The four geometry tags from here on are the ones this style adds to
                            // the shared set. Each value is parsed with the invariant culture, so
                            // "oh0.9" gives 0.9 whatever the machine's locale.
                            case "oh":
                                this.OffsetHorizontal = System.Convert.ToDouble(s.Substring(iPrefix, s.Length - iPrefix), CultureInfo.InvariantCulture);
                                break;
                            case "ov":
                                this.OffsetVertical = System.Convert.ToDouble(s.Substring(iPrefix, s.Length - iPrefix), CultureInfo.InvariantCulture);
                                break;
                            case "al":
                                this.ArrowLenght = System.Convert.ToDouble(s.Substring(iPrefix, s.Length - iPrefix), CultureInfo.InvariantCulture);
                                break;
                            case "as":
                                this.ArrowSize = System.Convert.ToDouble(s.Substring(iPrefix, s.Length - iPrefix), CultureInfo.InvariantCulture);
                                break;
                        }
                    }
                    // This check runs after every field, so once cm is known Color is rebuilt from
                    // the current cm and ci pair each time. Whichever order the two tags come in,
                    // the last build uses both stored values.
                    if (colorMethod != ColorMethod.None)
                    {
                        this.Color = Autodesk.AutoCAD.Colors.Color.FromColorIndex(colorMethod, colorIndex);
                    }
                }

                // This is also reached for a record lacking tp or any other tag. Properties not in
                // the record keep their earlier values, and a repeated tag keeps its last value.
                this.SetCorrectTrue();
            }
            catch
            {
                // Every exception from the conversions is caught here. Properties set before the
                // failing field are not restored.
                this.SetCorrectFalse();
            }
        }

        /// <summary>
        /// "tp" and "id" must stay the first two fields: the style table finds a stored style by the
        /// ID in the second field.
        /// </summary>
        public override string XDataString()
        {
            // Each field is followed by "|", and numbers use the invariant culture. With the
            // defaults, the geometry part reads "oh0.9|ov1.5|al10|as5|".
            var res = "tp" + ((Int32)(EntityTypeEnum.View)).ToString(CultureInfo.InvariantCulture) + "|";
            res += "id" + this.ID.ToString(CultureInfo.InvariantCulture) + "|";
            res += "nm" + this.Name + "|";
            res += "ln" + this.LayerName + "|";
            res += "cm" + ((Int32)this.Color.ColorMethod).ToString(CultureInfo.InvariantCulture) + "|";
            res += "ci" + this.Color.ColorIndex.ToString(CultureInfo.InvariantCulture) + "|";
            // Locked and Anno are written as 0 or 1, the form Init converts back with
            // Convert.ToBoolean.
            res += "lc" + (Convert.ToInt32(this.Locked)).ToString(CultureInfo.InvariantCulture) + "|";
            res += "an" + (Convert.ToInt32(this.Anno)).ToString(CultureInfo.InvariantCulture) + "|";
            res += "th" + this.TextHeight.ToString(CultureInfo.InvariantCulture) + "|";
            res += "sh" + this.SmallTextHeight.ToString(CultureInfo.InvariantCulture) + "|";
            res += "ts" + this.TextStyle + "|";
            res += "oh" + this.OffsetHorizontal.ToString(CultureInfo.InvariantCulture) + "|";
            res += "ov" + this.OffsetVertical.ToString(CultureInfo.InvariantCulture) + "|";
            res += "al" + this.ArrowLenght.ToString(CultureInfo.InvariantCulture) + "|";
            res += "as" + this.ArrowSize.ToString(CultureInfo.InvariantCulture) + "|";
            // us is written last. Init does not depend on field order, except that tp must come
            // before the rest for a record of another type to stop parsing early.
            res += "us" + this.UserScale.ToString(CultureInfo.InvariantCulture) + "|";
            return res;
        }

        #region Свойства

        /// <summary>
        /// Written as an (0 or 1) in the record and as the Anno attribute in XML.
        /// BooleanTypeConverter is its converter in the property grid.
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
        public double TextHeight { get; set; }
        [StylePropName("stextheight")]
        [Description("")]
        [StylePropCategory("bydef")]
        [XmlAttribute("SmallTextHeight")]
        public double SmallTextHeight { get; set; }
        [StylePropName("textstyle")]
        [Description("")]
        [StylePropCategory("bydef")]
        [TypeConverter(typeof(TextStyleNameConverter))]
        [XmlAttribute("TextStyle")]
        public String TextStyle { get; set; }
        /// <summary>
        /// OffsetHorizontal, OffsetVertical, ArrowLenght and ArrowSize are in the global category,
        /// while the text settings are in bydef. Each is saved under its own tag (oh, ov, al, as)
        /// and its own XML attribute.
        /// </summary>
        [StylePropName("offsethor")]
        [Description("")]
        [StylePropCategory("global")]
        [XmlAttribute("OffsetHorizontal")]
        public double OffsetHorizontal { get; set; }
        [StylePropName("offsetvert")]
        [Description("")]
        [StylePropCategory("global")]
        [XmlAttribute("OffsetVertical")]
        public double OffsetVertical { get; set; }
        /// <summary>
        /// The name ArrowLenght is used as it stands for the property, the XML attribute and the
        /// ReadDouble key in the XmlReader constructor. These must stay equal for the value to be
        /// read back.
        /// </summary>
        [StylePropName("arrowlen")]
        [Description("")]
        [StylePropCategory("global")]
        [XmlAttribute("ArrowLenght")]
        public double ArrowLenght { get; set; }
        [StylePropName("arrowsize")]
        [Description("")]
        [StylePropCategory("global")]
        [XmlAttribute("ArrowSize")]
        public double ArrowSize { get; set; }

        #endregion
    }
}
