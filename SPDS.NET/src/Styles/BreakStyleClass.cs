/*
 * Holds the settings of a break-line style on top of the shared BaseStyleClass fields: wave
 * amplitude, overhang, zigzag length and height, and an annotative flag. The XmlReader constructor
 * loads these settings from attributes, and Init and XDataString carry them through a list of
 * tokens. Each token is a two-letter key followed by its value in invariant culture. XDataString
 * joins the tokens with '|', and Init expects them already split into separate array items. Both
 * constructors end with SetCorrectTrue, while Init calls SetCorrectFalse on a foreign type token
 * or on any conversion failure.
 */
using System;
using System.ComponentModel;
using System.Drawing.Design;
using System.Xml.Serialization;
using System.Xml;
using Autodesk.AutoCAD.Colors;
using SPDS.NET.Helpers;

namespace SPDS.NET.Styles
{
public class BreakStyleClass : BaseStyleClass
{
    #region Конструкторы
    /// <summary>
    /// Fixed starting values for a new break style; the base constructor receives
    /// EntityTypeEnum.Breaking as the style type.
    /// </summary>
    public BreakStyleClass() : base(EntityTypeEnum.Breaking)
    {

        WaveAmpl = 10.0;
        Overhang = 3.0;
        ZigzagLen = 5.0;
        ZigzagH = 10.0;
        Anno = true;

        this.SetCorrectTrue();
    }
    /// <summary>
    /// Each attribute name read here matches the XmlAttribute name on its property, so both names
    /// must change together.
    /// </summary>
    public BreakStyleClass(XmlReader reader) : base(reader, EntityTypeEnum.Breaking)
    {
        WaveAmpl = XmlReaderHelper.ReadDouble(reader, "WaveAmpl");
        Overhang = XmlReaderHelper.ReadDouble(reader, "Overhang");
        ZigzagLen = XmlReaderHelper.ReadDouble(reader, "ZigzagLen");
        ZigzagH = XmlReaderHelper.ReadDouble(reader, "ZigzagH");
        Anno = XmlReaderHelper.ReadBool(reader, "Anno");

        this.SetCorrectTrue();
    }
    #endregion

    #region Методы
    /// <summary>
    /// Applies tokens in array order, so a repeated key keeps its last value, and unknown keys are
    /// ignored. Each token splits at index 2, so 'wa12.5' gives key 'wa' and value 12.5. Values set
    /// before a failing token keep their new values, because the catch only calls SetCorrectFalse
    /// and rolls nothing back.
    /// </summary>
    public override void Init(string[] data)
    {
        try
        {
            int i;
            string str;
            // Color stays untouched unless a 'cm' token gives a method other than None; without a
            // 'ci' token, index 256 is passed.
            ColorMethod colorMethod = ColorMethod.None;
            int colorIndex = 256;
            foreach (string s in data)
            {
                // Tokens of two characters or fewer carry no value and are skipped, but the color
                // step below still runs for them.
                if (s.Length > 2)
                {
                    i = 2;
                    str = s.Substring(0, i);
                    switch (str)
                    {
                        case "id":
                            this.SetID(Convert.ToInt64(s.Substring(i, s.Length - i),
                                System.Globalization.CultureInfo.InvariantCulture));
                            break;
                        case "nm":
                            Name = s.Substring(i, s.Length - i);
                            break;
                        case "ln":
                            LayerName = s.Substring(i, s.Length - i);
                            break;
                        case "tp":
                            StyleType =
                        (EntityTypeEnum)
                        Convert.ToInt32(s.Substring(i, s.Length - i),
System.Globalization.CultureInfo.InvariantCulture);
                            // A type token for another entity stops parsing at once: StyleType
                            // keeps the foreign value, later tokens are ignored and the final
                            // SetCorrectTrue is not reached.
                            if (StyleType != EntityTypeEnum.Breaking)
                            {
                                this.SetCorrectFalse();
                                return;
                            }
                            break;
                        case "lc":
                            // 'lc1' gives true and 'lc0' false; any nonzero integer maps to true.
                            Locked = Convert.ToBoolean(Convert.ToInt32(s.Substring(i, s.Length - i),
               System.Globalization.CultureInfo.InvariantCulture));
                            break;

                        case "cm":
                            colorMethod = (ColorMethod)Convert.ToInt32(s.Substring(i, s.Length - i), System.Globalization.CultureInfo.InvariantCulture);
                            break;
                        case "ci":
                            // Convert.ToInt16 throws OverflowException for values outside the
                            // short range, which ends in the catch.
                            colorIndex = Convert.ToInt16(s.Substring(i, s.Length - i), System.Globalization.CultureInfo.InvariantCulture);
                            break;
                        // 'an' and 'us' use continue, so the second switch and the color step are
                        // skipped for them; the color was already rebuilt on the iterations that
                        // read 'cm' or 'ci'.
                        case "an":
                            Anno = Convert.ToBoolean(Convert.ToInt32(s.Substring(i, s.Length - i),
                                System.Globalization.CultureInfo.InvariantCulture));
                           continue;
                        case "us":
                            UserScale= Convert.ToDouble(s.Substring(i, s.Length - i), System.Globalization.CultureInfo.InvariantCulture);
                            continue;
                    }
                   
                    // Keys not matched above reach this second switch for the break-specific
                    // values; here 'oh' means Overhang, whereas the chain leader style reads 'oh'
                    // as a horizontal offset.
                    switch (s.Substring(0, i))
                    {
                        case "wa": //WaveAmpl
                            WaveAmpl = Convert.ToDouble(s.Substring(i, s.Length - i),
                                   System.Globalization.CultureInfo.InvariantCulture);
                            break;
                        case "oh": //Overhang
                            Overhang = Convert.ToDouble(s.Substring(i, s.Length - i),
                                   System.Globalization.CultureInfo.InvariantCulture);
                            break;
                        case "zl": // ZigzagLen
                            ZigzagLen = Convert.ToDouble(s.Substring(i, s.Length - i),
                                   System.Globalization.CultureInfo.InvariantCulture);
                            break;
                        case "zh": // ZigzagH
                            ZigzagH = Convert.ToDouble(s.Substring(i, s.Length - i),
                                   System.Globalization.CultureInfo.InvariantCulture);
                            break;
                    }
                }
                // Runs after every token, not once after the loop: after a 'cm' token the color is
                // built with index 256, then rebuilt once 'ci5' arrives.
                if (colorMethod != ColorMethod.None)
                {
                    Color = Color.FromColorIndex(colorMethod, (short)colorIndex);
                }
            }
            // Also reached for an empty array; a null array or a null item throws inside the loop
            // and lands in the catch instead.
            this.SetCorrectTrue();
        }
        catch
        {
            this.SetCorrectFalse();
        }
    }
    /// <summary>
    /// With default values the tail reads 'wa10|oh3|zl5|zh10|an1|us' plus UserScale, because the
    /// doubles format without trailing zeros and only the last token has no trailing '|'.
    /// </summary>
    public override string XDataString()
    {

        // Writes the Breaking constant rather than StyleType, so the output always passes the type
        // check in Init.
        string str = "tp" + ((int)EntityTypeEnum.Breaking).ToString(System.Globalization.CultureInfo.InvariantCulture) + "|";
        str += "id" + ID.ToString
               (System.Globalization.CultureInfo.InvariantCulture) + "|";
        str += "nm" + Name + "|";
        str += "ln" + LayerName + "|";
        str += "lc" + Convert.ToInt32(Locked).ToString
               (System.Globalization.CultureInfo.InvariantCulture) + "|";
        // Method and index are written as separate tokens so that Init can rebuild the color with
        // Color.FromColorIndex.
        str += "cm" + ((int)Color.ColorMethod).ToString
               (System.Globalization.CultureInfo.InvariantCulture) + "|";
        str += "ci" + Color.ColorIndex.ToString
               (System.Globalization.CultureInfo.InvariantCulture) + "|";
        str += "wa" + WaveAmpl.ToString(System.Globalization.CultureInfo.InvariantCulture) + "|";
        str += "oh" + Overhang.ToString(System.Globalization.CultureInfo.InvariantCulture) + "|";
        str += "zl" + ZigzagLen.ToString(System.Globalization.CultureInfo.InvariantCulture) + "|";
        str += "zh" + ZigzagH.ToString(System.Globalization.CultureInfo.InvariantCulture) + "|";
        str += "an" + Convert.ToInt32(Anno).ToString(System.Globalization.CultureInfo.InvariantCulture) + "|";
        str += "us"+UserScale.ToString(System.Globalization.CultureInfo.InvariantCulture);
       
        return str;

    }
    #endregion

    #region Параметры
    /// <summary>
    /// Stored as 0 or 1 in the 'an' token and through the 'Anno' attribute in XML.
    /// </summary>
    [StylePropName("anno")]
    [Description("")]
    [StylePropCategory("bydef")]
    [TypeConverter(typeof (BooleanTypeConverter))]
    [XmlAttribute("Anno")]
    public bool Anno { get; set; }
    /// <summary>
    /// Written as 'wa' and read back by the second switch in Init.
    /// </summary>
    [StylePropName("waveampl")]
    [Description("")]
    [StylePropCategory("global")]
    [XmlAttribute("WaveAmpl")]
    public double WaveAmpl { get; set; }


    [StylePropName("overhang")]
    [Description("")]
    [StylePropCategory("global")]
    [XmlAttribute("Overhang")]
    public double Overhang { get; set; }


    [StylePropName("zigzaglen")]
    [Description("")]
    [StylePropCategory("global")]
    [XmlAttribute("ZigzagLen")]
    public double ZigzagLen { get; set; }

    [StylePropName("zigzagh")]
    [Description("")]
    [StylePropCategory("global")]
    [XmlAttribute("ZigzagH")]
    public double ZigzagH { get; set; }

   

    #endregion
}
}
