/*
 * Holds the settings of a DipKey style and moves them between three forms: defaults, attributes of
 * an XML element read through XmlReader, and a flat text record of two-letter codes, each followed
 * by a value and a "|". XDataString writes that record and Init parses it back, so the two must
 * keep the same codes. XDataString writes "tp" first, so Init checks the type of a written record
 * before it changes any other field. Both constructors and Init report the outcome through
 * SetCorrectTrue or SetCorrectFalse.
 */
using System;
using System.ComponentModel;
using System.Xml.Serialization;
using System.Xml;
using Autodesk.AutoCAD.Colors;
using Autodesk.AutoCAD.DatabaseServices;
using System.Globalization;
using SPDS.NET.Helpers;

namespace SPDS.NET.Styles
{
    public class DipKeyStyleClass : BaseStyleClass
    {
        /// <summary>
        /// Default values for a new style. Precision 2 here matches the fallback the XML
        /// constructor uses when the attribute is missing.
        /// </summary>
        public DipKeyStyleClass()
            : base(EntityTypeEnum.DipKey)
        {
            TextHeight = 3.5;
            TextStyle = ConstantClass.TextStyleName;
            Locked = false;
            OffsetVertical = 0.9;
            OffsetHorizontal = 1.5;
            ArrowSize = 3;
            ValueType = AngleTypeEnum.Ratio;
            Precision = 2;
            Anno = true;
            SetCorrectTrue();
        }
        /// <summary>
        /// Reads each setting from the attribute named like its property, matching the XmlAttribute
        /// names below. Locked is not read here.
        /// </summary>
        public DipKeyStyleClass(XmlReader reader)
            : base(reader, EntityTypeEnum.DipKey)
        {
            TextHeight = XmlReaderHelper.ReadDouble(reader, "TextHeight");
            TextStyle = XmlReaderHelper.ReadText(reader, "TextStyle");
            OffsetVertical = XmlReaderHelper.ReadDouble(reader, "OffsetVertical");
            OffsetHorizontal = XmlReaderHelper.ReadDouble(reader, "OffsetHorizontal");
            ArrowSize = XmlReaderHelper.ReadDouble(reader, "ArrowSize");
            ValueType = XmlReaderHelper.ReadEnum<AngleTypeEnum>(reader, "ValueType");
            Anno = XmlReaderHelper.ReadBool(reader, "Anno");
                // GetAttribute returns null for an absent attribute, so a missing or empty
                // Precision falls back to 2 instead of being parsed.
                Precision = !String.IsNullOrEmpty(reader.GetAttribute("Precision")) ? XmlReaderHelper.ReadInt(reader, "Precision") : 2;
            SetCorrectTrue();
        }

        /// <summary>
        /// Parses entries such as "th3.5" or "pr2": the first two characters pick the field and the
        /// rest is the value. Numbers are converted with the invariant culture, so "3.5" is read
        /// with a dot on any machine. Entries are applied in array order, so a repeated code keeps
        /// its last value, and unknown codes are ignored. Any exception is caught and marks the
        /// style incorrect, whether from a null array or element or from a value that will not
        /// convert. Fields set before the failure keep their new values.
        /// </summary>
        public override void Init(string[] data)
        {
            try
            {
                ColorMethod colorMethod = ColorMethod.None;
                // The colour parts are collected across entries because "cm" and "ci" arrive
                // separately. The index stays 256 until a "ci" entry is read.
                short colorIndex = 256;
                foreach (string vs in data)
                {
                    // Entries of two characters or fewer are skipped, such as an empty string or a
                    // bare code with no value.
                    if (vs.Length > 2)
                    {
                        int codeSize = 2;
                        switch (vs.Substring(0, codeSize))
                        {
                            case "id": { SetID(Convert.ToInt64(vs.Substring(codeSize, vs.Length - codeSize), CultureInfo.InvariantCulture)); break; }
                            case "nm": { this.Name = vs.Substring(codeSize, vs.Length - codeSize); break; }
                            case "th": { this.TextHeight = Convert.ToDouble(vs.Substring(codeSize, vs.Length - codeSize), CultureInfo.InvariantCulture); break; }
                            case "ts": { this.TextStyle = vs.Substring(codeSize, vs.Length - codeSize); break; }
                            case "ln": { this.LayerName = vs.Substring(codeSize, vs.Length - codeSize); break; }
                            // A type code other than DipKey marks the style incorrect and returns
                            // at once, skipping the remaining entries and the final
                            // SetCorrectTrue.
                            case "tp": { this.StyleType = (EntityTypeEnum)Convert.ToInt32(vs.Substring(codeSize, vs.Length - codeSize), CultureInfo.InvariantCulture); if (this.StyleType != EntityTypeEnum.DipKey) { this.SetCorrectFalse(); return; } break; }
                            // Flags travel as integers. Convert.ToBoolean treats any nonzero value
                            // as true, so "lc1" and "lc5" both lock the style.
                            case "lc": { this.Locked = Convert.ToBoolean(Convert.ToInt32(vs.Substring(codeSize, vs.Length - codeSize), CultureInfo.InvariantCulture)); break; }
                            case "ov": { this.OffsetVertical = Convert.ToDouble(vs.Substring(codeSize, vs.Length - codeSize), CultureInfo.InvariantCulture); break; }
                            case "oh": { this.OffsetHorizontal = Convert.ToDouble(vs.Substring(codeSize, vs.Length - codeSize), CultureInfo.InvariantCulture); break; }
                            case "as": { this.ArrowSize = Convert.ToDouble(vs.Substring(codeSize, vs.Length - codeSize), CultureInfo.InvariantCulture); break; }
                            case "cm": { colorMethod = (ColorMethod)Convert.ToInt32(vs.Substring(codeSize, vs.Length - codeSize), CultureInfo.InvariantCulture); break; }
                            case "ci": { colorIndex = Convert.ToInt16(vs.Substring(codeSize, vs.Length - codeSize), CultureInfo.InvariantCulture); break; }
                            case "pr": { this.Precision = Convert.ToInt32(vs.Substring(codeSize, vs.Length - codeSize), CultureInfo.InvariantCulture); break; }
                            // The enum travels as its integer value and is cast straight back, so
                            // the numeric values of AngleTypeEnum must stay stable for stored
                            // records to read correctly.
                            case "vt": { this.ValueType = (AngleTypeEnum)Convert.ToInt32(vs.Substring(codeSize, vs.Length - codeSize), CultureInfo.InvariantCulture); break; }
                            case "an": { Anno = Convert.ToBoolean(Convert.ToInt32(vs.Substring(codeSize, vs.Length - codeSize), CultureInfo.InvariantCulture)); break; }
                            case "us": { this.UserScale = Convert.ToDouble(vs.Substring(codeSize, vs.Length - codeSize), CultureInfo.InvariantCulture); break; }
                        }
                    }
                    // Color is rebuilt after every entry once a method is known, so the final
                    // colour uses the last index seen. In XDataString's order, a "cm" entry builds
                    // the colour with index 256, and the following "ci7" entry rebuilds it with 7.
                    // If no "cm" entry appears, Color keeps its previous value.
                    if (colorMethod != ColorMethod.None)
                        this.Color = Autodesk.AutoCAD.Colors.Color.FromColorIndex(colorMethod, colorIndex);
                }
                this.SetCorrectTrue();
            }
            catch
            {
                this.SetCorrectFalse();
            }
        }

        /// <summary>
        /// Writes every setting as code, value and "|", including after the last pair, so the
        /// record ends with "|". Init skips the resulting empty entry through its length check.
        /// Numbers use the invariant culture so Init can read them back on any locale, and booleans
        /// are written as 0 or 1. Name, TextStyle and LayerName are written as they stand.
        /// </summary>
        public override string XDataString()
        {
            string returnValue = "tp" + ((int)this.StyleType).ToString(CultureInfo.InvariantCulture) + "|";
            returnValue += "id" + this.ID.ToString(CultureInfo.InvariantCulture) + "|";
            returnValue += "nm" + this.Name + "|";
            returnValue += "th" + this.TextHeight.ToString(CultureInfo.InvariantCulture) + "|";
            returnValue += "ts" + this.TextStyle + "|";
            returnValue += "ln" + this.LayerName + "|";
            returnValue += "cm" + ((int)this.Color.ColorMethod).ToString(CultureInfo.InvariantCulture) + "|";
            returnValue += "ci" + this.Color.ColorIndex.ToString(CultureInfo.InvariantCulture) + "|";
            returnValue += "lc" + Convert.ToInt32(this.Locked).ToString(CultureInfo.InvariantCulture) + "|";
            returnValue += "vt" + ((int)this.ValueType).ToString(CultureInfo.InvariantCulture) + "|";
            returnValue += "ov" + this.OffsetVertical.ToString(CultureInfo.InvariantCulture) + "|";
            returnValue += "oh" + this.OffsetHorizontal.ToString(CultureInfo.InvariantCulture) + "|";
            returnValue += "pr" + this.Precision.ToString(CultureInfo.InvariantCulture) + "|";
            returnValue += "as" + this.ArrowSize.ToString(CultureInfo.InvariantCulture) + "|";
            returnValue += "an" + Convert.ToInt32(this.Anno).ToString(CultureInfo.InvariantCulture) + "|";
            returnValue += "us" + this.UserScale.ToString(CultureInfo.InvariantCulture) + "|";

            return returnValue;
        }

        #region Параметры

        /// <summary>
        /// Written to the record as "an" with 0 or 1.
        /// </summary>
        [StylePropName("anno")]
        [Description("")]
        [StylePropCategory("bydef")]
        [TypeConverter(typeof(BooleanTypeConverter))]
        [XmlAttribute("Anno")]
        public bool Anno
        {
            get;
            set;
        }

        [StylePropName("textheight")]
        [Description("")]
        [StylePropCategory("bydef")]
        [XmlAttribute("TextHeight")]
        public double TextHeight
        {
            get;
            set;
        }

        [StylePropName("textstyle")]
        [Description("")]
        [StylePropCategory("bydef")]
        [XmlAttribute("TextStyle")]
        [TypeConverter(typeof(TextStyleNameConverter))]
        public string TextStyle
        {
            get;
            set;
        }

        [StylePropName("offsetvert")]
        [Description("")]
        [StylePropCategory("global")]
        [XmlAttribute("OffsetVertical")]
        public double OffsetVertical
        {
            get;
            set;
        }

        [StylePropName("offsethor")]
        [Description("")]
        [StylePropCategory("global")]
        [XmlAttribute("OffsetHorizontal")]
        public double OffsetHorizontal
        {
            get;
            set;
        }

        [StylePropName("arrowsize")]
        [Description("")]
        [StylePropCategory("global")]
        [XmlAttribute("ArrowSize")]
        public double ArrowSize
        {
            get;
            set;
        }

        [StylePropName("angletype")]
        [Description("")]
        [StylePropCategory("bydef")]
        [XmlAttribute("ValueType")]
        [TypeConverter(typeof(EnumTypesConverter))]
        public AngleTypeEnum ValueType
        {
            get;
            set;
        }

        /// <summary>
        /// Written under "pr". The default constructor and the XML fallback both use 2.
        /// </summary>
        [StylePropName("precision")]
        [Description("")]
        [StylePropCategory("bydef")]
        [XmlAttribute("Precision")]
        public int Precision
        {
            get;
            set;
        }
        #endregion
    }
}
