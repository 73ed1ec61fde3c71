/*
 * Holds a chain-leader style's settings on top of the shared BaseStyleClass fields: text height
 * and style, vertical and horizontal text offsets, alignment, arrow size and type, and an
 * annotative flag. The default constructor sets fixed starting values, and the XmlReader
 * constructor reads attributes named like the properties' XmlAttribute names. Init and XDataString
 * carry the settings through two-letter-key tokens with invariant-culture values. XDataString
 * joins those tokens with '|', and Init expects them as separate array items. Init calls
 * SetCorrectFalse when a 'tp' token names another entity type or when any value fails to convert,
 * and calls SetCorrectTrue otherwise.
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
public class ChainLeaderStyleClass : BaseStyleClass
{
    #region Конструкторы
    /// <summary>
    /// Starting values for a new chain leader style; the text style name comes from
    /// ConstantClass.TextStyleName, and StyleType is assigned here as well as through the base
    /// constructor argument.
    /// </summary>
    public ChainLeaderStyleClass() : base(EntityTypeEnum.ChainLeader)
    {
        TextHeight = 3.5;
        TextStyle = ConstantClass.TextStyleName;
        StyleType = EntityTypeEnum.ChainLeader;
        Locked = false;
        OffsetVertical = 0.9;
        OffsetHorizontal = 1.5;
        TextAlignment = AlignmentSideEnum.Center;
        ArrowSize = 3.0;
        ArrowType=ArrowEnum.Arrow;
        Anno = true;
        this.SetCorrectTrue();
    }
    /// <summary>
    /// The attribute names must match the XmlAttribute names on the properties; enum values are
    /// read through XmlReaderHelper.ReadEnum.
    /// </summary>
    public ChainLeaderStyleClass(XmlReader reader) : base(reader, EntityTypeEnum.ChainLeader)
    {
        TextHeight = XmlReaderHelper.ReadDouble(reader, "TextHeight");
        TextStyle =XmlReaderHelper.ReadText(reader, "TextStyle");     
        OffsetVertical = XmlReaderHelper.ReadDouble(reader, "OffsetVertical");
        OffsetHorizontal = XmlReaderHelper.ReadDouble(reader, "OffsetHorizontal");
        TextAlignment = XmlReaderHelper.ReadEnum<AlignmentSideEnum>(reader, "TextAlignment");
        ArrowSize = XmlReaderHelper.ReadDouble(reader, "ArrowSize");
        ArrowType =XmlReaderHelper.ReadEnum<ArrowEnum>(reader, "ArrowType");
        Anno = XmlReaderHelper.ReadBool(reader, "Anno");

        this.SetCorrectTrue();
    }
    #endregion

    #region Методы
    /// <summary>
    /// A single switch on the first two characters of each token sets the matching property, so the
    /// last of any repeated key wins and unknown keys are ignored. For example, 'th2.5' sets
    /// TextHeight to 2.5 and 'ta1' casts 1 to AlignmentSideEnum. Properties assigned before a
    /// failing token keep those values, because the catch only calls SetCorrectFalse.
    /// </summary>
    public override void Init(string[] data)
    {
        try
        {
            int i;
            string str;
            ColorMethod colorMethod = ColorMethod.None;
            // Color is left alone while colorMethod stays None, and index 256 is used when a 'cm'
            // token comes without a 'ci' token.
            int colorIndex = 256;
            foreach (string s in data)
            {
                // Tokens of length two or less are skipped, though the color step below still runs
                // on their iteration.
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
                        case "th":
                            TextHeight = Convert.ToDouble(s.Substring(i, s.Length - i),
                                System.Globalization.CultureInfo.InvariantCulture);
                            break;
                        case "ts":
                            TextStyle = s.Substring(i, s.Length - i);
                            break;
                        case "ln":
                            LayerName = s.Substring(i, s.Length - i);
                            break;
                        case "tp":
                            StyleType =
                        (EntityTypeEnum)
                        Convert.ToInt32(s.Substring(i, s.Length - i),
System.Globalization.CultureInfo.InvariantCulture);
                            // A foreign entity type ends parsing: StyleType keeps that value, the
                            // remaining tokens are ignored and SetCorrectTrue is not reached.
                            if (StyleType != EntityTypeEnum.ChainLeader)
                            {
                                this.SetCorrectFalse();
                                return;
                            }
                            break;
                        case "lc":
                            Locked = Convert.ToBoolean(Convert.ToInt32(s.Substring(i, s.Length - i),
               System.Globalization.CultureInfo.InvariantCulture));
                            break;

                        case "ov":
                            OffsetVertical = Convert.ToDouble(s.Substring(i, s.Length - i),
                                System.Globalization.CultureInfo.InvariantCulture);
                            break;
                        // Here 'oh' is OffsetHorizontal; in the break style the same key means
                        // Overhang, so a key means something only within its own class.
                        case "oh":
                            OffsetHorizontal = Convert.ToDouble(s.Substring(i, s.Length - i),
                                System.Globalization.CultureInfo.InvariantCulture);
                            break;
                        case "ta":
                            // The integer is cast with no range check, so a number without a named
                            // AlignmentSideEnum member is stored as it is; the same holds for
                            // ArrowType below.
                            TextAlignment =
                                (AlignmentSideEnum) Convert.ToInt32(s.Substring(i, s.Length - i),
                                System.Globalization.CultureInfo.InvariantCulture);
                            break;
                        case "as":
                            ArrowSize = Convert.ToDouble(s.Substring(i, s.Length - i),
                                System.Globalization.CultureInfo.InvariantCulture);
                            break;
                        case "at":
                            ArrowType =(ArrowEnum) Convert.ToInt32(s.Substring(i, s.Length - i),
                                System.Globalization.CultureInfo.InvariantCulture);
                            break;

                        case "cm":
                            colorMethod = (ColorMethod)Convert.ToInt32(s.Substring(i, s.Length - i), System.Globalization.CultureInfo.InvariantCulture);
                            break;
                        case "ci":
                            // Convert.ToInt16 throws OverflowException for values outside the
                            // short range, and the catch then calls SetCorrectFalse.
                            colorIndex = Convert.ToInt16(s.Substring(i, s.Length - i), System.Globalization.CultureInfo.InvariantCulture);
                            break;
                        // 'an' and 'us' use continue, skipping the color step on their iteration;
                        // the color was already rebuilt on the iterations that read 'cm' or 'ci'.
                        case "an":
                            Anno = Convert.ToBoolean(Convert.ToInt32(s.Substring(i, s.Length - i),
                                System.Globalization.CultureInfo.InvariantCulture));
                            continue;
                        case "us":
                                UserScale= Convert.ToDouble(s.Substring(i, s.Length - i), System.Globalization.CultureInfo.InvariantCulture);
                            continue;

                    }
                }
                // Rebuilt after every token rather than once at the end, so a 'cm' token first
                // gives index 256, and a following 'ci' token replaces that index.
                if (colorMethod != ColorMethod.None)
                {
                    Color = Color.FromColorIndex(colorMethod, (short)colorIndex);
                }
            }
            // Also reached for an empty array; a null array or a null item throws inside the loop
            // and ends in the catch.
            this.SetCorrectTrue();
        }
        catch
        {
            this.SetCorrectFalse();
        }
    }

    /// <summary>
    /// With default values the tokens include 'th3.5', 'ov0.9', 'oh1.5', 'ta' plus the integer of
    /// Center, 'as3', the integer of Arrow after 'at', and 'an1'. Only the final 'us' token has no
    /// trailing '|'.
    /// </summary>
    public override string XDataString()
    {
        // The type comes from the current StyleType, and Init accepts it back only when it equals
        // ChainLeader.
        string str = "tp" + ((int)StyleType).ToString(System.Globalization.CultureInfo.InvariantCulture) + "|";
        str += "id" + ID.ToString(System.Globalization.CultureInfo.InvariantCulture) + "|";
        str += "nm" + Name + "|";
        str += "th" + TextHeight.ToString(System.Globalization.CultureInfo.InvariantCulture) + "|";
        str += "ts" + TextStyle + "|";
        str += "ln" + LayerName + "|";
        str += "lc" + Convert.ToInt32(Locked).ToString
               (System.Globalization.CultureInfo.InvariantCulture) + "|";
        // Method and index are written separately so that Init can pass them to
        // Color.FromColorIndex.
        str += "cm" + ((int)Color.ColorMethod).ToString
               (System.Globalization.CultureInfo.InvariantCulture) + "|";
        str += "ci" + Color.ColorIndex.ToString
               (System.Globalization.CultureInfo.InvariantCulture) + "|";
        str += "ov" + OffsetVertical.ToString
               (System.Globalization.CultureInfo.InvariantCulture) + "|";
        str += "oh" + OffsetHorizontal.ToString
               (System.Globalization.CultureInfo.InvariantCulture) + "|";
        // Enums are written as integers to match the integer casts in Init.
        str += "ta" + ((int)TextAlignment).ToString
               (System.Globalization.CultureInfo.InvariantCulture) + "|";
        str += "as" + ArrowSize.ToString
               (System.Globalization.CultureInfo.InvariantCulture) + "|";
        str += "at" + ((int)ArrowType).ToString
               (System.Globalization.CultureInfo.InvariantCulture) + "|";
        str += "an" + Convert.ToInt32(Anno).ToString
               (System.Globalization.CultureInfo.InvariantCulture) + "|";
        str += "us" + UserScale.ToString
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
    [TypeConverter(typeof (BooleanTypeConverter))]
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
    [TypeConverter(typeof(TextStyleNameConverter))]
    [XmlAttribute("TextStyle")]
    public string TextStyle { get; set; }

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

    [StylePropName("textalign")]
    [Description("")]
    [StylePropCategory("bydef")]
    [TypeConverter(typeof(EnumTypesConverter))]
    [XmlAttribute("TextAlignment")]
    public AlignmentSideEnum TextAlignment { get; set; }

    [StylePropName("arrowsize")]
    [Description("")]
    [StylePropCategory("bydef")]
    [XmlAttribute("ArrowSize")]
    public double ArrowSize { get; set; }

    /// <summary>
    /// Shown under the 'symboltype' property name, stored as the 'ArrowType' attribute in XML and
    /// as the 'at' token.
    /// </summary>
    [StylePropName("symboltype")]
    [Description("")]
    [StylePropCategory("bydef")]
    [TypeConverter(typeof(EnumTypesConverter))]

    [XmlAttribute("ArrowType")]
    public ArrowEnum ArrowType { get; set; }
 

    #endregion
}

}
