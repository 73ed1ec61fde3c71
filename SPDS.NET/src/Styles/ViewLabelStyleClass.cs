/*
 * Defines the style for view and section labels, holding an annotative flag, a main and a small
 * text height, and a text style. Values come from code defaults, from XML attributes read by the
 * XmlReader constructor, or from a pipe-separated record whose fields are a two-letter tag plus a
 * value. XDataString builds that record and Init parses it, so the two must share one tag set,
 * with sh carrying SmallTextHeight. Init marks the style not correct when the record is of another
 * type or a value cannot be converted, and correct otherwise.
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
    /// Style for view and section labels: the main and the small text.
    /// </summary>
    public class ViewLabelStyleClass : BaseStyleClass
    {
        public ViewLabelStyleClass() : base(EntityTypeEnum.ViewLabel)
        {
            this.Locked = false;
            this.Anno = true;
            // The defaults are a main text height of 5 and a small text height of 3.5. The style
            // is also annotative, unlocked and set to the plug-in's default text style.
            this.TextHeight = 5;
            this.SmallTextHeight = 3.5;
            this.TextStyle = ConstantClass.TextStyleName;
            this.SetCorrectTrue();
        }

        public ViewLabelStyleClass(XmlReader reader) : base(reader, EntityTypeEnum.ViewLabel)
        {
            // Common fields such as name, layer and color are read in the base constructor first.
            // These reads use the XmlAttribute names of this class's properties.
            this.Anno = reader.ReadBool("Anno");
            this.TextHeight = reader.ReadDouble("TextHeight");
            this.SmallTextHeight = reader.ReadDouble("SmallTextHeight");
            this.TextStyle = reader.ReadText("TextStyle");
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
                // This fallback index is used when a cm field arrives before a ci field or without
                // one.
                Int16 colorIndex = 256;

                foreach (string s in data)
                {
                    // Each tag is two characters, so a field must be longer than two to carry a
                    // value. For "sh3.5" the switch sees "sh", and Substring(2, 3) yields "3.5".
                    if (s.Length > 2)
                    {
                        iPrefix = 2;
                        switch (s.Substring(0, iPrefix))
                        {
                            case "tp":
                                this.StyleType = (EntityTypeEnum)System.Convert.ToInt32(s.Substring(iPrefix, s.Length - iPrefix), CultureInfo.InvariantCulture);
                                // A record whose tp names another style type stops parsing here.
                                // The style stays marked not correct because SetCorrectTrue is
                                // skipped.
                                if (this.StyleType != EntityTypeEnum.ViewLabel)
                                {
                                    this.SetCorrectFalse();
                                    return;
                                }
                                break;
                            case "id":
                                // The ID goes through SetID. A value that is not a valid Int64
                                // throws and ends in the catch.
                                this.SetID(System.Convert.ToInt64(s.Substring(iPrefix, s.Length - iPrefix), CultureInfo.InvariantCulture));
                                break;
                            case "nm":
                                this.Name = s.Substring(iPrefix, s.Length - iPrefix);
                                break;
                            case "ln":
                                this.LayerName = s.Substring(iPrefix, s.Length - iPrefix);
                                break;
                            case "lc":
                                // Zero reads as false and any other integer as true.
                                this.Locked = System.Convert.ToBoolean(System.Convert.ToInt32(s.Substring(iPrefix, s.Length - iPrefix), CultureInfo.InvariantCulture));
                                break;
                            case "cm":
                                colorMethod = (ColorMethod)System.Convert.ToInt32(s.Substring(iPrefix, s.Length - iPrefix), CultureInfo.InvariantCulture);
                                break;
                            case "ci":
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
                        }
                    }
                    // This check runs after each field, so once cm has been read Color is rebuilt
                    // on every later step and ends up with the last ci value. If cm is absent or
                    // None, the existing Color stays.
                    if (colorMethod != ColorMethod.None)
                    {
                        this.Color = Autodesk.AutoCAD.Colors.Color.FromColorIndex(colorMethod, colorIndex);
                    }
                }

                // This is reached even when the record lacks tp or some tags. Absent properties
                // keep their earlier values, and a repeated tag keeps its last value.
                this.SetCorrectTrue();
            }
            catch
            {
                // Format or overflow errors from any Convert call end here. Values assigned before
                // the error are not rolled back.
                this.SetCorrectFalse();
            }
        }

        /// <summary>
        /// "tp" and "id" must stay the first two fields: the style table finds a stored style by the
        /// ID in the second field.
        /// </summary>
        public override string XDataString()
        {
            // With the defaults, the result has the form
            // "tp…|id…|nm…|ln…|cm…|ci…|lc0|an1|th5|sh3.5|ts…|us…|". Each number is formatted with
            // the invariant culture so that Init's invariant parsing reads it back.
            var res = "tp" + ((Int32)(EntityTypeEnum.ViewLabel)).ToString(CultureInfo.InvariantCulture) + "|";
            res += "id" + this.ID.ToString(CultureInfo.InvariantCulture) + "|";
            res += "nm" + this.Name + "|";
            res += "ln" + this.LayerName + "|";
            res += "cm" + ((Int32)this.Color.ColorMethod).ToString(CultureInfo.InvariantCulture) + "|";
            res += "ci" + this.Color.ColorIndex.ToString(CultureInfo.InvariantCulture) + "|";
            res += "lc" + (Convert.ToInt32(this.Locked)).ToString(CultureInfo.InvariantCulture) + "|";
            res += "an" + (Convert.ToInt32(this.Anno)).ToString(CultureInfo.InvariantCulture) + "|";
            res += "th" + this.TextHeight.ToString(CultureInfo.InvariantCulture) + "|";
            // SmallTextHeight is written under sh, the tag Init matches for it.
            res += "sh" + this.SmallTextHeight.ToString(CultureInfo.InvariantCulture) + "|";
            res += "ts" + this.TextStyle + "|";
            res += "us" + this.UserScale.ToString(CultureInfo.InvariantCulture) + "|";
            return res;
        }

        #region Свойства

        /// <summary>
        /// Saved as an (0 or 1) in the tagged record and as the Anno attribute in XML.
        /// BooleanTypeConverter is the converter applied to it in the property grid.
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
        /// <summary>
        /// This is the second text height, 3.5 by default. It is stored as sh and as the
        /// SmallTextHeight XML attribute.
        /// </summary>
        [StylePropName("stextheight")]
        [Description("")]
        [StylePropCategory("bydef")]
        [XmlAttribute("SmallTextHeight")]
        public double SmallTextHeight { get; set; }
        /// <summary>
        /// The text style name is stored verbatim after ts. Its converter in the property grid is
        /// TextStyleNameConverter.
        /// </summary>
        [StylePropName("textstyle")]
        [Description("")]
        [StylePropCategory("bydef")]
        [TypeConverter(typeof(TextStyleNameConverter))]
        [XmlAttribute("TextStyle")]
        public String TextStyle { get; set; }

        #endregion
    }
}
