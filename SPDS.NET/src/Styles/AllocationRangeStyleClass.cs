/*
 * Defines the style for allocation range boundaries: an annotative flag plus edge length, point
 * radius and arrow size, on top of the shared BaseStyleClass settings. A style can be built three
 * ways. The parameterless constructor fills fixed defaults, the XmlReader constructor reads named
 * attributes, and Init parses tokens whose first two characters are a code and whose rest is the
 * value. XDataString writes the same codes back as one pipe-terminated string. Numbers use the
 * invariant culture both ways, so they read back the same on any locale.
 */
using SPDS.NET.Styles;
using System;
using System.ComponentModel;
using System.Globalization;
using System.Xml;
using System.Xml.Serialization;
using SPDS.NET.Helpers;

namespace SPDS.NET.Styles
{
    /*
	 * Класс стиля границы расчетных областей	
	 */
    public class AllocationRangeStyleClass : BaseStyleClass
    {
        /// <summary>
        /// Stored as the XML attribute Anno and as the XData token an, written 1 for true and 0 for
        /// false.
        /// </summary>
        [StylePropName("anno")]
        [Description("")]
        [StylePropCategory("bydef")]
        [TypeConverter(typeof(BooleanTypeConverter))]
        [XmlAttribute("Anno")]
        public bool Anno { get; set; }
        /// <summary>
        /// EdgeLength, PointRadius and ArrowSize are plain doubles with no range checks; the XData
        /// tokens el, pr and as carry them.
        /// </summary>
        [StylePropName("elen")]
        [Description("")]
        [StylePropCategory("global")]
        [XmlAttribute("EdgeLength")]
        public double EdgeLength { get; set; }
        [StylePropName("prad")]
        [Description("")]
        [StylePropCategory("global")]
        [XmlAttribute("PointRadius")]
        public double PointRadius { get; set; }
        [StylePropName("arrowsize")]
        [Description("")]
        [StylePropCategory("global")]
        [XmlAttribute("ArrowSize")]
        public double ArrowSize { get; set; }
        /// <summary>
        /// With these defaults XDataString emits el4.5, pr0.75, as3 and an1 among its tokens.
        /// </summary>
        public AllocationRangeStyleClass()
            : base(EntityTypeEnum.AllocationRange)
        {
            EdgeLength = 4.5;
            PointRadius = 0.75;
            ArrowSize = 3.0;
            Anno = true;
            SetCorrectTrue();
        }
        /// <summary>
        /// Reads all four attributes through XmlReaderHelper with no fallback defaults of its own,
        /// then calls SetCorrectTrue.
        /// </summary>
        public AllocationRangeStyleClass(XmlReader reader) : base(reader,EntityTypeEnum.AllocationRange)
        {
            Anno = XmlReaderHelper.ReadBool(reader, "Anno");
            EdgeLength = XmlReaderHelper.ReadDouble(reader, "EdgeLength");
            PointRadius = XmlReaderHelper.ReadDouble(reader, "PointRadius");
            ArrowSize = XmlReaderHelper.ReadDouble(reader, "ArrowSize");
            SetCorrectTrue();
        }
        /// <summary>
        /// Applies tokens in array order, so a repeated code ends with its last value, and unknown
        /// codes are ignored. A tp token naming another entity type, or any conversion that throws,
        /// ends in SetCorrectFalse. Fields already assigned before that point keep their new
        /// values.
        /// </summary>
        public override void Init(string[] data)
        {
            try
            {
                Autodesk.AutoCAD.Colors.ColorMethod colmeth = Autodesk.AutoCAD.Colors.ColorMethod.None;
                // The colour is assembled across tokens because cm and ci arrive as separate
                // items; 256 is used when no ci token is present.
                short colind = 256;
                foreach (var item in data)
                {
                    // Items of two characters or fewer are skipped, such as an empty element or a
                    // bare nm for an empty name, so the prior value stays.
                    if (item.Length > 2)
                    {
                        var cod = 2;
                        var str = item.Substring(0, cod);
                        switch (str)
                        {
                            case "tp":
                                StyleType = (EntityTypeEnum)Convert.ToInt32(item.Substring(cod, item.Length - cod), CultureInfo.InvariantCulture);
                                if (StyleType != EntityTypeEnum.AllocationRange)
                                {
                                    SetCorrectFalse();
                                    return;
                                }
                                break;
                            case "id":
                                SetID(Convert.ToInt64(item.Substring(cod, item.Length - cod), CultureInfo.InvariantCulture));
                                break;
                            case "nm":
                                Name = item.Substring(cod, item.Length - cod);
                                break;
                            case "ln":
                                LayerName = item.Substring(cod, item.Length - cod);
                                break;
                            case "el":
                                EdgeLength = Convert.ToDouble(item.Substring(cod, item.Length - cod), CultureInfo.InvariantCulture);
                                break;
                            case "pr":
                                PointRadius = Convert.ToDouble(item.Substring(cod, item.Length - cod), CultureInfo.InvariantCulture);
                                break;
                            case "as":
                                ArrowSize = Convert.ToDouble(item.Substring(cod, item.Length - cod), CultureInfo.InvariantCulture);
                                break;
                            case "lc":
                                // Any nonzero integer gives true: lc1 is true and lc0 is false; a
                                // non-numeric value throws and fails the whole Init.
                                Locked = Convert.ToBoolean(Convert.ToInt32(item.Substring(cod, item.Length - cod), CultureInfo.InvariantCulture));
                                break;
                            case "cm":
                                colmeth = (Autodesk.AutoCAD.Colors.ColorMethod)Convert.ToInt32(item.Substring(cod, item.Length - cod), CultureInfo.InvariantCulture);
                                break;
                            case "ci":
                                colind = Convert.ToInt16(item.Substring(cod, item.Length - cod), CultureInfo.InvariantCulture);
                                break;
                            case "an":
                                Anno = Convert.ToBoolean(Convert.ToInt32(item.Substring(cod, item.Length - cod), CultureInfo.InvariantCulture));
                                break;
                            case "us":
                                UserScale = Convert.ToDouble(item.Substring(cod, item.Length - cod), CultureInfo.InvariantCulture);
                                break;
                            default:
                                break;
                        }
                    }
                    // Runs after every item, so once cm has been seen the colour is rebuilt with
                    // the latest ci. If cm never appears, the existing Color is kept.
                    if (colmeth != Autodesk.AutoCAD.Colors.ColorMethod.None)
                    {
                        Color = Autodesk.AutoCAD.Colors.Color.FromColorIndex(colmeth, colind);
                    }
                }
                SetCorrectTrue();
            }
            catch
            {
                SetCorrectFalse();
            }
        }
        /// <summary>
        /// Builds the token string from fixed codes, each followed by a pipe. The tp value is
        /// always the AllocationRange type rather than StyleType, and text fields are written
        /// verbatim.
        /// </summary>
        public override string XDataString()
        {
            string result = "";
            result += "tp" + ((Int32)EntityTypeEnum.AllocationRange).ToString(CultureInfo.InvariantCulture) + "|";
            result += "id" + ID.ToString(CultureInfo.InvariantCulture) + "|";
            result += "nm" + Name + "|";
            result += "ln" + LayerName + "|";
            result += "el" + EdgeLength.ToString(CultureInfo.InvariantCulture) + "|";
            result += "pr" + PointRadius.ToString(CultureInfo.InvariantCulture) + "|";
            result += "as" + ArrowSize.ToString(CultureInfo.InvariantCulture) + "|";
            result += "lc" + Convert.ToInt32(Locked).ToString(CultureInfo.InvariantCulture) + "|";
            result += "cm" + ((Int32)(Color.ColorMethod)).ToString(CultureInfo.InvariantCulture) + "|";
            result += "ci" + Color.ColorIndex.ToString() + "|";
            result += "an" + Convert.ToInt32(Anno).ToString(CultureInfo.InvariantCulture) + "|";
            result += "us" + UserScale.ToString(CultureInfo.InvariantCulture) + "|";
            return result;
        }
    }
}
