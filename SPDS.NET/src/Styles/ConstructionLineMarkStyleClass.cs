/*
 * Holds a construction-line mark style's settings on top of the shared BaseStyleClass fields: text
 * height, text style, alignment, vertical and horizontal offsets, and an annotative flag. The
 * default constructor sets fixed values, and the XmlReader constructor reads them from attributes,
 * with fallbacks for alignment and vertical offset. Init and XDataString form a round trip through
 * tokens made of a two-letter key and an invariant-culture value. XDataString joins these tokens
 * with '|', and Init takes them as separate array items. Init calls SetCorrectFalse on a foreign
 * 'tp' type or on any conversion error, and calls SetCorrectTrue otherwise.
 */
using System;
using Autodesk.AutoCAD.Colors;
using System.ComponentModel;
using System.Drawing.Design;
using System.Xml.Serialization;
using System.Xml;
using SPDS.NET.Helpers;

namespace SPDS.NET.Styles
{
public class ConstructionLineMarkStyleClass : BaseStyleClass
{
    #region Конструкторы
    /// <summary>
    /// Starting values for a new mark style, with the text style name taken from
    /// ConstantClass.TextStyleName.
    /// </summary>
    public ConstructionLineMarkStyleClass() : base(EntityTypeEnum.ConstructionMarkLine)
    {
        TextHeight = 3.5;
        TextStyle = ConstantClass.TextStyleName;
        TextAlignment = AlignmentSideEnum.Center;
        OffsetVertical = 0.9;
        OffsetHorizontal = 1.5;
        Anno = true;
        this.SetCorrectTrue();
    }
    /// <summary>
    /// TextAlignment and OffsetVertical test the raw attribute before reading it, so these two
    /// settings tolerate a missing attribute in their own ways.
    /// </summary>
    public ConstructionLineMarkStyleClass(XmlReader reader) : base(reader, EntityTypeEnum.ConstructionMarkLine)
    {
        TextHeight = XmlReaderHelper.ReadDouble(reader, "TextHeight");
        TextStyle = XmlReaderHelper.ReadText(reader, "TextStyle");
        // A missing or empty TextAlignment attribute gives Center, the same value the default
        // constructor uses.
        TextAlignment = !string.IsNullOrEmpty(reader.GetAttribute("TextAlignment"))
            ? XmlReaderHelper.ReadEnum<AlignmentSideEnum>(reader, "TextAlignment")
            : AlignmentSideEnum.Center;
        // When OffsetVertical is missing or empty, the value is read from the attribute spelled
        // 'OffesetVertical' instead.
        OffsetVertical = !string.IsNullOrEmpty(reader.GetAttribute("OffsetVertical"))
            ? XmlReaderHelper.ReadDouble(reader, "OffsetVertical")
            : XmlReaderHelper.ReadDouble(reader, "OffesetVertical");
        OffsetHorizontal = XmlReaderHelper.ReadDouble(reader, "OffsetHorizontal");
        Anno = XmlReaderHelper.ReadBool(reader, "Anno");

        this.SetCorrectTrue();
    }
    #endregion

    #region Методы
    /// <summary>
    /// Tokens apply in array order, so the last of any repeated key wins, unknown keys are ignored
    /// and tokens of two characters or fewer are skipped. 'ov0.9' splits at index 2 into key 'ov'
    /// and value 0.9. Assignments made before a failing token stay in place, since the catch only
    /// calls SetCorrectFalse.
    /// </summary>
    public override void Init(string[] data)
    {
        try
        {
            int i;
            string str;
            // Color stays unchanged unless a 'cm' token gives a method other than None; without a
            // 'ci' token, index 256 is passed.
            ColorMethod colorMethod = ColorMethod.None;
            int colorIndex = 256;
            foreach (string s in data)
            {
                if (s.Length > 2)
                {
                    i = 2;
                    str = s.Substring(0, i);
                    switch (str)
                    {
                        // The order of cases has no effect; what counts is token order, because a
                        // foreign type stops the loop after the earlier tokens are already
                        // applied.
                        case "tp":
                            StyleType = (EntityTypeEnum)Convert.ToInt32(s.Substring(i, s.Length - i),
                                System.Globalization.CultureInfo.InvariantCulture);
                            if (StyleType != EntityTypeEnum.ConstructionMarkLine)
                            {
                                // StyleType keeps the foreign value here, and the final
                                // SetCorrectTrue is skipped.
                                this.SetCorrectFalse();
                                return;
                            }
                            break;
                        case "id":
                            this.SetID(Convert.ToInt64(s.Substring(i, s.Length - i),
               System.Globalization.CultureInfo.InvariantCulture));
                            break;
                        case "nm":
                            Name = s.Substring(i, s.Length - i);
                            break;
                        case "th":
                            TextHeight = Convert.ToDouble(s.Substring(i, s.Length - i),
                                System.Globalization.CultureInfo.InvariantCulture);
                            break;
                        case "ts":
                            TextStyle = s.Substring(i, s.Length - i);
                            break;
                        case "ta":
                            // The integer is cast to AlignmentSideEnum without a range check.
                            TextAlignment =
                                (AlignmentSideEnum) Convert.ToInt32(s.Substring(i, s.Length - i),
                                System.Globalization.CultureInfo.InvariantCulture);
                            break;
                        case "ln":
                            LayerName = s.Substring(i, s.Length - i);
                            break;
                        case "lc":
                            Locked = Convert.ToBoolean(Convert.ToInt32(s.Substring(i, s.Length - i),
               System.Globalization.CultureInfo.InvariantCulture));
                            break;
                        case "ov": // OffsetVertical
                            OffsetVertical =Convert.ToDouble(s.Substring(i, s.Length - i),
               System.Globalization.CultureInfo.InvariantCulture);
                            break;
                        case "oh": // OffsetHorizontal
                            OffsetHorizontal = Convert.ToDouble(s.Substring(i, s.Length - i),
               System.Globalization.CultureInfo.InvariantCulture);
                            break;
                        case "cm":
                            colorMethod = (ColorMethod)Convert.ToInt32(s.Substring(i, s.Length - i), System.Globalization.CultureInfo.InvariantCulture);
                            break;
                        case "ci":
                            // Convert.ToInt16 throws OverflowException for values outside the
                            // short range, which the catch turns into SetCorrectFalse.
                            colorIndex = Convert.ToInt16(s.Substring(i, s.Length - i), System.Globalization.CultureInfo.InvariantCulture);
                            break;
                        // 'an' and 'us' use continue and skip the color step; the color was
                        // already rebuilt on the iterations that read 'cm' or 'ci'.
                        case "an":
                            Anno = Convert.ToBoolean(Convert.ToInt32(s.Substring(i, s.Length - i),
                                System.Globalization.CultureInfo.InvariantCulture));
                            continue;
                        case "us":
                            UserScale= Convert.ToDouble(s.Substring(i, s.Length - i), System.Globalization.CultureInfo.InvariantCulture);
                            continue;

                    }
                }
                // Runs after each token, so after 'cm' the color uses index 256 until a later 'ci'
                // token rebuilds it with that index.
                if (colorMethod != ColorMethod.None)
                {

                    Color = Color.FromColorIndex(colorMethod, (short)colorIndex);
                }
            }
            // Reached for an empty array too; a null array or a null item throws and ends in the
            // catch.
            this.SetCorrectTrue();
        }
        catch
        {
            this.SetCorrectFalse();
        }
    }

    /// <summary>
    /// Writes the ConstructionMarkLine constant as the type, so the result passes the type check in
    /// Init. With default values it contains 'th3.5', 'ov0.9', 'oh1.5' and 'an1', and only the
    /// final 'us' token has no trailing '|'.
    /// </summary>
    public override string XDataString()
    {
        string str = "tp" + ((int)EntityTypeEnum.ConstructionMarkLine).ToString(System.Globalization.CultureInfo.InvariantCulture) + "|";
        str += "id" + ID.ToString(System.Globalization.CultureInfo.InvariantCulture) + "|";
        str += "nm" + Name + "|";
        str += "th" + TextHeight.ToString(System.Globalization.CultureInfo.InvariantCulture) + "|";
        str += "ts" + TextStyle + "|";
        // The alignment is written as its integer, which Init casts back to AlignmentSideEnum.
        str += "ta" + ((int) TextAlignment).ToString() + "|";
        str += "ln" + LayerName + "|";
        str += "lc" + Convert.ToInt32(Locked).ToString
               (System.Globalization.CultureInfo.InvariantCulture) + "|";
        str += "cm" + ((int)Color.ColorMethod).ToString
               (System.Globalization.CultureInfo.InvariantCulture) + "|";
        str += "ci" + Color.ColorIndex.ToString
               (System.Globalization.CultureInfo.InvariantCulture) + "|";
        str += "ov" + OffsetVertical.ToString(System.Globalization.CultureInfo.InvariantCulture) + "|";
        str += "oh" + OffsetHorizontal.ToString(System.Globalization.CultureInfo.InvariantCulture) + "|";
        str += "an" + Convert.ToInt32(Anno).ToString(System.Globalization.CultureInfo.InvariantCulture) + "|";
        str += "us"+ UserScale.ToString
               (System.Globalization.CultureInfo.InvariantCulture);
        return str;
    }
    #endregion

    #region Параметры
    /// <summary>
    /// Stored as 0 or 1 in the 'an' token and as the 'Anno' attribute in XML.
    /// </summary>
    [StylePropName("anno")]
    [Description("")]
    [StylePropCategory("bydef")]
    [TypeConverter(typeof(BooleanTypeConverter))]
    [XmlAttribute("Anno")]
    public bool Anno { get; set; }

    [StylePropName("textheight")]
    [Description("")]
    [StylePropCategory("bydef")]
    [XmlAttribute("TextHeight")]
    public double TextHeight { get; set; }

    [StylePropName("textstyle")]
    [Description("")]
    [StylePropCategory("bydef")]
    [XmlAttribute("TextStyle")]
    [TypeConverter(typeof(TextStyleNameConverter))]
    public string TextStyle { get; set; }

    [StylePropName("textalign")]
    [Description("Выравнивание текста")]
    [StylePropCategory("bydef")]
    [TypeConverter(typeof(EnumTypesConverter))]
    [XmlAttribute("TextAlignment")]
    public AlignmentSideEnum TextAlignment { get; set; }

    /// <summary>
    /// Written as the 'OffsetVertical' attribute, while the XmlReader constructor also accepts
    /// 'OffesetVertical'.
    /// </summary>
    [StylePropName("offsetvert")]
    [Description("")]
    [StylePropCategory("global")]
    [XmlAttribute("OffsetVertical")]
    public double OffsetVertical { get; set; }


    [StylePropName("offsethor")]
    [Description("")]
    [StylePropCategory("global")]
    [XmlAttribute("OffsetHorizontal")]
    public double OffsetHorizontal { get; set; }

    #endregion
}

}
