/*
 * Keeps the settings of a revision mark style: a main and a small text height, the text style,
 * vertical and horizontal offsets, an angular step and an Anno flag. The settings come from
 * defaults in code, from XML attributes, or from a string of two-letter-prefixed segments.
 * XDataString joins those segments with '|', and Init parses them back, so the key tables in these
 * two methods must stay in step. Init changes only the properties that appear in the segments; all
 * others keep their current values.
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
    /// Keyed to EntityTypeEnum.RevisionMark. Compared with the positional mark style, it adds two
    /// offsets, a second, smaller text height and an angular step.
    /// </summary>
    public class RevisionMarkStyleClass : BaseStyleClass
    {
        /// <summary>
        /// Defaults: main text 3.5 and small text 2.5, vertical offset 0.9 and horizontal offset
        /// 1.5, and AngularStep set to Arbitrary.
        /// </summary>
        public RevisionMarkStyleClass() : base(EntityTypeEnum.RevisionMark)
        {
            this.TextStyle = ConstantClass.TextStyleName;
            this.OffsetVertical = 0.9;
            this.OffsetHorizontal = 1.5;
            this.SmallTextHeight = 2.5;
            this.TextHeight = 3.5;
            this.AngularStep = AngleStepEnum.Arbitrary;
            this.Anno = true;
            this.SetCorrectTrue();
        }

        /// <summary>
        /// The base constructor reads the shared attributes first. This body reads the seven
        /// attributes this class adds, each by the name in its property's XmlAttribute. Exceptions
        /// from the reader helpers are not caught here.
        /// </summary>
        public RevisionMarkStyleClass(XmlReader reader) : base(reader, EntityTypeEnum.RevisionMark)
        {
            this.TextHeight = reader.ReadDouble("TextHeight");
            this.TextStyle = reader.ReadText("TextStyle");
            this.OffsetVertical = reader.ReadDouble("OffsetVertical");
            this.OffsetHorizontal = reader.ReadDouble("OffsetHorizontal");
            this.SmallTextHeight = reader.ReadDouble("SmallTextHeight");
            this.AngularStep = reader.ReadEnum<AngleStepEnum>("AngularStep");
            this.Anno = reader.ReadBool("Anno");
            this.SetCorrectTrue();
        }

        /// <summary>
        /// For example, 'vo0.9' sets OffsetVertical to 0.9 and 'as2' sets AngularStep to the enum
        /// value 2. Keys not listed reach the default branch and change nothing. The whole loop
        /// runs inside one try, so a single bad segment fails the entire call.
        /// </summary>
        public override void Init(string[] data)
        {
            try
            {
                Int32 iPrefix;
                ColorMethod colorMethod = ColorMethod.None;
                // Collected separately because the color needs both parts. The index starts at 256
                // when no 'ci' segment is present.
                Int16 colorIndex = 256;

                foreach (string s in data)
                {
                    // Segments with no characters after the key are skipped. A null entry throws
                    // and is handled by the catch.
                    if (s.Length > 2)
                    {
                        iPrefix = 2;
                        switch (s.Substring(0, iPrefix))
                        {
                            case "tp":
                                this.StyleType = (EntityTypeEnum)System.Convert.ToInt32(s.Substring(iPrefix, s.Length - iPrefix), CultureInfo.InvariantCulture);
                                // A foreign type code calls SetCorrectFalse and returns
                                // immediately. Changes already made by earlier segments stay in
                                // place.
                                if (this.StyleType != EntityTypeEnum.RevisionMark)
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
                            // This class uses 'vo' and 'ho' for its offsets. SectionStyleClass
                            // uses 'ov' and 'oh' for its properties of the same names.
                            case "vo":
                                this.OffsetVertical = System.Convert.ToDouble(s.Substring(iPrefix, s.Length - iPrefix), CultureInfo.InvariantCulture);
                                break;
                            case "ho":
                                this.OffsetHorizontal = System.Convert.ToDouble(s.Substring(iPrefix, s.Length - iPrefix), CultureInfo.InvariantCulture);
                                break;
                            case "th":
                                this.TextHeight = System.Convert.ToDouble(s.Substring(iPrefix, s.Length - iPrefix), CultureInfo.InvariantCulture);
                                break;
                            case "sh":
                                this.SmallTextHeight = System.Convert.ToDouble(s.Substring(iPrefix, s.Length - iPrefix), CultureInfo.InvariantCulture);
                                break;
                            case "lc":
                                // Any nonzero integer counts as locked. Text such as 'lcyes' fails
                                // ToInt32 and ends in the catch.
                                this.Locked = System.Convert.ToBoolean(System.Convert.ToInt32(s.Substring(iPrefix, s.Length - iPrefix), CultureInfo.InvariantCulture));
                                break;
                            case "cm":
                                colorMethod = (ColorMethod)System.Convert.ToInt32(s.Substring(iPrefix, s.Length - iPrefix), CultureInfo.InvariantCulture);
                                break;
                            // In this class 'as' means AngularStep. The integer is cast without a
                            // range check, so a value not defined in AngleStepEnum is stored as
                            // given.
                            case "as":
                                this.AngularStep = (AngleStepEnum)System.Convert.ToInt32(s.Substring(iPrefix, s.Length - iPrefix), CultureInfo.InvariantCulture);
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
                            default:
                                break;
                        } 
                    }
                    // After the first 'cm' segment, the color is rebuilt on every later pass, so
                    // the final color uses the last method and index, whatever their order.
                    if (colorMethod != ColorMethod.None)
                    {
                        this.Color = Autodesk.AutoCAD.Colors.Color.FromColorIndex(colorMethod, colorIndex);
                    }
                }

                // Reached only if no segment threw and no type mismatch returned early.
                this.SetCorrectTrue();
            }
            catch
            {
                // Covers format errors, overflow (for example a 'ci' value above 32767) and null
                // segments alike.
                this.SetCorrectFalse();
            }
        }

        /// <summary>
        /// With the default values the string includes 'vo0.9|ho1.5|th3.5|sh2.5|'. The keys are
        /// written in a different order from Init's cases, which does not matter because Init
        /// matches each key on its own.
        /// </summary>
        public override string XDataString()
        {
            var res = "";
            res += "tp" + ((Int32)(EntityTypeEnum.RevisionMark)).ToString(CultureInfo.InvariantCulture) + "|";
            res += "id" + this.ID.ToString(CultureInfo.InvariantCulture) + "|";
            res += "nm" + this.Name + "|";
            res += "ts" + this.TextStyle + "|";
            res += "ln" + this.LayerName + "|";
            // Only the color method and index are saved, which is enough for Init to rebuild the
            // color through FromColorIndex.
            res += "cm" + ((Int32)this.Color.ColorMethod).ToString(CultureInfo.InvariantCulture) + "|";
            res += "as" + ((Int32)(this.AngularStep)).ToString(CultureInfo.InvariantCulture) + "|";
            res += "ci" + this.Color.ColorIndex.ToString(CultureInfo.InvariantCulture) + "|";
            res += "vo" + this.OffsetVertical.ToString(CultureInfo.InvariantCulture) + "|";
            res += "ho" + this.OffsetHorizontal.ToString(CultureInfo.InvariantCulture) + "|";
            res += "th" + this.TextHeight.ToString(CultureInfo.InvariantCulture) + "|";
            res += "sh" + this.SmallTextHeight.ToString(CultureInfo.InvariantCulture) + "|";
            // Booleans become 0 or 1, which Init reads back through an integer.
            res += "lc" + (Convert.ToInt32(this.Locked)).ToString(CultureInfo.InvariantCulture) + "|";
            res += "an" + (Convert.ToInt32(this.Anno)).ToString(CultureInfo.InvariantCulture) + "|";
            // The string ends with '|'. If it is split on that character, the resulting empty
            // piece is below Init's length limit and is skipped.
            res += "us" + this.UserScale.ToString(CultureInfo.InvariantCulture) + "|";
            return res;
        }

        #region Свойства

        [StylePropName("anno")]
        [Description("")]
        [StylePropCategory("bydef")]
        [TypeConverter(typeof(BooleanTypeConverter))]
        [XmlAttribute("Anno")]
        public Boolean Anno { get; set; }

        /// <summary>
        /// The two offsets carry the category 'global', while the text settings carry 'bydef'.
        /// </summary>
        [StylePropName("offsetvert")]
        [Description("")]
        [StylePropCategory("global")]
        [XmlAttribute("OffsetVertical")]
        public Double OffsetVertical { get; set; }
        [StylePropName("offsethor")]
        [Description("")]
        [StylePropCategory("global")]
        [XmlAttribute("OffsetHorizontal")]
        public Double OffsetHorizontal { get; set; }

        [StylePropName("textstyle")]
        [Description("")]
        [StylePropCategory("bydef")]
        [TypeConverter(typeof(TextStyleNameConverter))]
        [XmlAttribute("TextStyle")]
        public String TextStyle { get; set; }
        [StylePropName("textheight")]
        [Description("")]
        [StylePropCategory("bydef")]
        [XmlAttribute("TextHeight")]
        public Double TextHeight { get; set; }
        [StylePropName("stextheight")]
        [Description("")]
        [StylePropCategory("bydef")]
        [XmlAttribute("SmallTextHeight")]
        public Double SmallTextHeight { get; set; }

        /// <summary>
        /// Saved as its integer value under 'as'.
        /// </summary>
        [StylePropName("angularstep")]
        [Description("Угловой шаг")]
        [StylePropCategory("bydef")]
        [TypeConverter(typeof(EnumTypesConverter))]
        [XmlAttribute("AngularStep")]
        public AngleStepEnum AngularStep { get; set; }

        #endregion
    }
}
