/*
 * Holds the four sizes A1, A2, B1 and B2 and the Anno flag of an end-marker style. These values
 * move between defaults, XML attributes and a "|"-terminated text record of two-letter codes.
 * XDataString produces the record with "tp" first and Init parses it back entry by entry, so the
 * two must keep the same codes. Both constructors and Init report the outcome through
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
    public class EndMarkerStyleClass : BaseStyleClass
    {
        /// <summary>
        /// Default values for a new style. Locked and the colour are not set here.
        /// </summary>
        public EndMarkerStyleClass()
            : base(EntityTypeEnum.EndMarker)
        {
            A1 = 3;
            A2 = 3;
            B1 = 3.5;
            B2 = 3.5;
            Anno = true;
            SetCorrectTrue();

        }
        /// <summary>
        /// Each value comes from the XML attribute named like its property. Locked is not read
        /// here.
        /// </summary>
        public EndMarkerStyleClass(XmlReader reader)
            : base(reader, EntityTypeEnum.EndMarker)
        {
            A1 = XmlReaderHelper.ReadDouble(reader, "A1");
            A2 = XmlReaderHelper.ReadDouble(reader, "A2");
            B1 = XmlReaderHelper.ReadDouble(reader, "B1");
            B2 = XmlReaderHelper.ReadDouble(reader, "B2");
            Anno = XmlReaderHelper.ReadBool(reader, "Anno");
            SetCorrectTrue();
        }

        /// <summary>
        /// Each entry is a two-letter code followed by its value. For example, "a13" sets A1 to 3
        /// and "b23.5" sets B2 to 3.5. Entries of two characters or fewer are skipped, unknown
        /// codes are ignored, and a repeated code keeps its last value. A conversion error or a
        /// null entry is caught and marks the style incorrect. Fields parsed before the failure
        /// keep their new values.
        /// </summary>
        public override void Init(string[] data)
        {
            try
            {
                ColorMethod colorMethod = ColorMethod.None;
                short colorIndex = 256;
                foreach (string vs in data)
                {
                    if (vs.Length > 2)
                    {
                        int codeSize = 2;
                        switch (vs.Substring(0, codeSize))
                        {
                            // A record for another entity type marks the style incorrect and stops
                            // without reading the remaining entries or calling SetCorrectTrue.
                            case "tp": { this.StyleType = (EntityTypeEnum)Convert.ToInt32(vs.Substring(codeSize, vs.Length - codeSize), CultureInfo.InvariantCulture); if (this.StyleType != EntityTypeEnum.EndMarker) { this.SetCorrectFalse(); return; } break; }
                            case "id": { this.SetID(Convert.ToInt64(vs.Substring(codeSize, vs.Length - codeSize), CultureInfo.InvariantCulture)); break; }
                            case "nm": { this.Name = vs.Substring(codeSize, vs.Length - codeSize); break; }
                            case "ln": { this.LayerName = vs.Substring(codeSize, vs.Length - codeSize); break; }
                            case "a1": { this.A1 = Convert.ToDouble(vs.Substring(codeSize, vs.Length - codeSize), CultureInfo.InvariantCulture); break; }
                            case "a2": { this.A2 = Convert.ToDouble(vs.Substring(codeSize, vs.Length - codeSize), CultureInfo.InvariantCulture); break; }
                            case "b1": { this.B1 = Convert.ToDouble(vs.Substring(codeSize, vs.Length - codeSize), CultureInfo.InvariantCulture); break; }
                            case "b2": { this.B2 = Convert.ToDouble(vs.Substring(codeSize, vs.Length - codeSize), CultureInfo.InvariantCulture); break; }
                            // Flags travel as integers, and Convert.ToBoolean turns any nonzero
                            // value into true.
                            case "lc": { this.Locked = Convert.ToBoolean(Convert.ToInt32(vs.Substring(codeSize, vs.Length - codeSize), CultureInfo.InvariantCulture)); break; }
                            case "cm": { colorMethod = (ColorMethod)Convert.ToInt32(vs.Substring(codeSize, vs.Length - codeSize), CultureInfo.InvariantCulture); break; }
                            case "ci": { colorIndex = Convert.ToInt16(vs.Substring(codeSize, vs.Length - codeSize), CultureInfo.InvariantCulture); break; }
                            case "an": { Anno = Convert.ToBoolean(Convert.ToInt32(vs.Substring(codeSize, vs.Length - codeSize), CultureInfo.InvariantCulture)); break; }
                            case "us": { this.UserScale = Convert.ToDouble(vs.Substring(codeSize, vs.Length - codeSize), CultureInfo.InvariantCulture); break; }
                        }
                    }
                    // The colour is rebuilt after each entry once "cm" has been seen. A later "ci"
                    // therefore replaces the index 256 used until then, and without any "cm" entry
                    // Color stays as it was.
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
        /// Writes the type as the constant EndMarker value, not the StyleType property. Each field
        /// is then written as code, value and "|", with numbers in the invariant culture and
        /// booleans as 0 or 1.
        /// </summary>
        public override string XDataString()
        {
            string returnValue = "tp" + ((int)EntityTypeEnum.EndMarker).ToString() + "|";
            returnValue += "id" + this.ID.ToString(CultureInfo.InvariantCulture) + "|";
            returnValue += "nm" + this.Name + "|";
            returnValue += "ln" + this.LayerName + "|";
            returnValue += "cm" + ((int)this.Color.ColorMethod).ToString(CultureInfo.InvariantCulture) + "|";
            returnValue += "ci" + this.Color.ColorIndex.ToString() + "|";
            returnValue += "a1" + this.A1.ToString(CultureInfo.InvariantCulture) + "|";
            returnValue += "a2" + this.A2.ToString(CultureInfo.InvariantCulture) + "|";
            returnValue += "b1" + this.B1.ToString(CultureInfo.InvariantCulture) + "|";
            returnValue += "b2" + this.B2.ToString(CultureInfo.InvariantCulture) + "|";
            returnValue += "lc" + Convert.ToInt32(this.Locked).ToString(CultureInfo.InvariantCulture) + "|";
            returnValue += "an" + Convert.ToInt32(this.Anno).ToString(CultureInfo.InvariantCulture) + "|";
            returnValue += "us" + this.UserScale.ToString(CultureInfo.InvariantCulture) + "|";

            return returnValue;
        }

          

        #region Параметры

        /// <summary>
        /// Written as "an" with 0 or 1 and restored through Convert.ToBoolean.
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

        /// <summary>
        /// Written under "a1". The default constructor sets both A1 and A2 to 3.
        /// </summary>
        [StylePropName("a1")]
        [Description("")]
        [StylePropCategory("bydef")]
        [XmlAttribute("A1")]
        public double A1
        {
            get;
            set;
        }

        [StylePropName("a2")]
        [Description("")]
        [StylePropCategory("bydef")]
        [XmlAttribute("A2")]
        public double A2
        {
            get;
            set;
        }

        /// <summary>
        /// Written under "b1". The default constructor sets both B1 and B2 to 3.5.
        /// </summary>
        [StylePropName("b1")]
        [Description("")]
        [StylePropCategory("bydef")]
        [XmlAttribute("B1")]
        public double B1
        {
            get;
            set;
        }

        [StylePropName("b2")]
        [Description("")]
        [StylePropCategory("bydef")]
        [XmlAttribute("B2")]
        public double B2
        {
            get;
            set;
        }

        #endregion
    }
}
