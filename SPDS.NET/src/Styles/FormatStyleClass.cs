/*
 * Holds the settings of a Format style: two line weights, a CopyBy text, a Multi count, a
 * FormatValue and an Orientation. These move between defaults, XML attributes and a "|"-terminated
 * text record of two-letter codes. XDataString writes the record with "tp" first and Init reads it
 * back, so the codes on both sides must match. This record has no "an" or "us" entries, and Init
 * ignores them if they are present. Both constructors and Init report the outcome through
 * SetCorrectTrue or SetCorrectFalse.
 */
using System;
using System.ComponentModel;
using Autodesk.AutoCAD.Colors;
using Autodesk.AutoCAD.DatabaseServices;
using System.Drawing.Design;
using System.Globalization;
using System.Xml.Serialization;
using System.Xml;
using SPDS.NET.Helpers;

namespace SPDS.NET.Styles
{
    public class FormatStyleClass : BaseStyleClass
    {
        /// <summary>
        /// Default values for a new style: an A4 sheet in landscape, Multi set to 1 and an empty
        /// CopyBy.
        /// </summary>
        public FormatStyleClass()
            : base(EntityTypeEnum.Format)
        {
            OutLineWeight = LineWeight.LineWeight015;
            InLineWeight = LineWeight.LineWeight060;
            CopyBy = "";
            Multi = 1;
            FormatValue = FormatTypeEnum.A4;
            Orientation = FormatOrientationTypeEnum.landscape;
            SetCorrectTrue();
        }

        /// <summary>
        /// Reads each value from the XML attribute named like its property. Multi has no fallback
        /// here, so its value for a missing attribute depends on XmlReaderHelper.ReadInt.
        /// </summary>
        public FormatStyleClass(XmlReader reader)
            : base(reader, EntityTypeEnum.Format)
        {
            OutLineWeight = XmlReaderHelper.ReadEnum<LineWeight>(reader, "OutLineWeight");
            InLineWeight = XmlReaderHelper.ReadEnum<LineWeight>(reader, "InLineWeight");
            CopyBy = XmlReaderHelper.ReadText(reader, "CopyBy");
            Multi = XmlReaderHelper.ReadInt(reader, "Multi");
            FormatValue = XmlReaderHelper.ReadEnum<FormatTypeEnum>(reader, "FormatValue");
            Orientation = XmlReaderHelper.ReadEnum<FormatOrientationTypeEnum>(reader, "Orientation");

            SetCorrectTrue();
        }
        /// <summary>
        /// Applies entries in order: the first two characters select the field and the rest is the
        /// value. For example, "mt2" sets Multi to 2 and "cbText" sets CopyBy to "Text". Entries of
        /// two characters or fewer are skipped and unknown codes are ignored. Any exception from a
        /// conversion or a null entry is caught and marks the style incorrect. Fields parsed before
        /// the failure keep their new values.
        /// </summary>
        public override void Init(string[] data)
        {
            try
            {
                int codeSize;

                ColorMethod colorMethod = ColorMethod.None;
                // The colour parts are gathered across entries, and index 256 applies until a "ci"
                // entry arrives.
                short colorIndex = 256;
                foreach (string vs in data)
                {
                    if (vs.Length > 2)
                    {
                        codeSize = 2;
                        switch (vs.Substring(0, codeSize))
                        {
                            // A different entity type marks the style incorrect and returns,
                            // leaving the remaining entries unread.
                            case "tp": { this.StyleType = (EntityTypeEnum)Convert.ToInt32(vs.Substring(codeSize, vs.Length - codeSize), CultureInfo.InvariantCulture); if (this.StyleType != EntityTypeEnum.Format) { this.SetCorrectFalse(); return; } break; }
                            case "id": { this.SetID(Convert.ToInt64(vs.Substring(codeSize, vs.Length - codeSize), CultureInfo.InvariantCulture)); break; }
                            case "nm": { this.Name = vs.Substring(codeSize, vs.Length - codeSize); break; }
                            case "ln": { this.LayerName = vs.Substring(codeSize, vs.Length - codeSize); break; }
                            case "lc": { this.Locked = Convert.ToBoolean(Convert.ToInt32(vs.Substring(codeSize, vs.Length - codeSize), CultureInfo.InvariantCulture)); break; }
                            case "cm": { colorMethod = (ColorMethod)Convert.ToInt32(vs.Substring(codeSize, vs.Length - codeSize), CultureInfo.InvariantCulture); break; }
                            case "ci": { colorIndex = Convert.ToInt16(vs.Substring(codeSize, vs.Length - codeSize), CultureInfo.InvariantCulture); break; }

                            // Line weights travel as their LineWeight integer value and are cast
                            // back directly, so those numeric values must stay stable.
                            case "ol": { this.OutLineWeight = (LineWeight)Convert.ToInt32(vs.Substring(codeSize, vs.Length - codeSize), CultureInfo.InvariantCulture); break; }
                            case "il": { this.InLineWeight = (LineWeight)Convert.ToInt32(vs.Substring(codeSize, vs.Length - codeSize), CultureInfo.InvariantCulture); break; }
                            // An empty CopyBy is written as a bare "cb". The length check skips
                            // that entry, so Init leaves CopyBy at its current value.
                            case "cb": { this.CopyBy = vs.Substring(codeSize, vs.Length - codeSize); break; }
                            case "mt": { this.Multi = Convert.ToInt32(vs.Substring(codeSize, vs.Length - codeSize), CultureInfo.InvariantCulture); break; }
                            case "fv": { this.FormatValue = (FormatTypeEnum)Convert.ToInt32(vs.Substring(codeSize, vs.Length - codeSize), CultureInfo.InvariantCulture); break; }
                            case "or": { this.Orientation = (FormatOrientationTypeEnum)Convert.ToInt32(vs.Substring(codeSize, vs.Length - codeSize), CultureInfo.InvariantCulture); break; }
                        }
                    }
                    // The colour is rebuilt after each entry once a method is known, so the last
                    // "ci" seen wins. Without any "cm" entry, Color is left unchanged.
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
        /// Writes the type as the constant Format value, then each field as code, value and "|".
        /// Numbers use the invariant culture and Locked is written as 0 or 1.
        /// </summary>
        public override string XDataString()
        {
            string returnValue = "tp" + ((int)EntityTypeEnum.Format).ToString(CultureInfo.InvariantCulture) + "|";
            returnValue += "id" + this.ID.ToString(CultureInfo.InvariantCulture) + "|";
            returnValue += "nm" + this.Name + "|";
            returnValue += "ln" + this.LayerName + "|";
            returnValue += "lc" + Convert.ToInt32(this.Locked).ToString(CultureInfo.InvariantCulture) + "|";
            returnValue += "cm" + ((int)this.Color.ColorMethod).ToString(CultureInfo.InvariantCulture) + "|";
            returnValue += "ci" + this.Color.ColorIndex.ToString() + "|";
            returnValue += "ol" + ((int)this.OutLineWeight).ToString(CultureInfo.InvariantCulture) + "|";
            returnValue += "il" + ((int)this.InLineWeight).ToString(CultureInfo.InvariantCulture) + "|";
            returnValue += "cb" + this.CopyBy + "|";
            returnValue += "mt" + this.Multi.ToString(CultureInfo.InvariantCulture) + "|";
            returnValue += "fv" + ((int)this.FormatValue).ToString(CultureInfo.InvariantCulture) + "|";
            returnValue += "or" + ((int)this.Orientation).ToString(CultureInfo.InvariantCulture) + "|";
          
            return returnValue;
        }

        #region Параметры
        /// <summary>
        /// LineWeightConverter and LineWeightEditor serve property-grid display and editing. The
        /// value is stored under "ol" as an integer.
        /// </summary>
        [StylePropName("outlw")]
        [Description("")]
        [StylePropCategory("global")]
        [TypeConverter(typeof(LineWeightConverter))]
        [Editor(typeof(LineWeightEditor), typeof(UITypeEditor))]
        [XmlAttribute("OutLineWeight")]
        public LineWeight OutLineWeight
        {
            get;
            set;
        }

        [StylePropName("inlw")]
        [Description("")]
        [StylePropCategory("global")]
        [TypeConverter(typeof(LineWeightConverter))]
        [Editor(typeof(LineWeightEditor), typeof(UITypeEditor))]
        [XmlAttribute("InLineWeight")]
        public LineWeight InLineWeight
        {
            get;
            set;
        }

        [StylePropName("copyby")]
        [Description("")]
        [StylePropCategory("bydef")]
        [XmlAttribute("CopyBy")]
        public string CopyBy
        {
            get;
            set;
        }

        /// <summary>
        /// Written under "mt". The default constructor sets it to 1.
        /// </summary>
        [StylePropName("multi")]
        [Description("")]
        [StylePropCategory("bydef")]
        [XmlAttribute("Multi")]
        public int Multi
        {
            get;
            set;
        }

        /// <summary>
        /// Stored under "fv" as the enum's integer value. The default constructor picks A4.
        /// </summary>
        [StylePropName("fvalue")]
        [Description("")]
        [StylePropCategory("bydef")]
        [XmlAttribute("FormatValue")]
        public FormatTypeEnum FormatValue
        {
            get;
            set;
        }

        /// <summary>
        /// Stored under "or" as the enum's integer value. The default constructor picks landscape.
        /// </summary>
        [StylePropName("orient")]
        [Description("")]
        [StylePropCategory("bydef")]
        [TypeConverter(typeof(EnumTypesConverter))]
        [XmlAttribute("Orientation")]
        public FormatOrientationTypeEnum Orientation
        {
            get;
            set;
        }

        #endregion
    }
}
