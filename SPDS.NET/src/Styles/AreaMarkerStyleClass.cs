/*
 * Defines the style for area markers: text style and heights, marker radius, offsets, border
 * display and layer, precision with its decimal separator, and a marker type. Like
 * AllocationRangeStyleClass, it has three construction paths: fixed defaults, named XML
 * attributes, and Init parsing two-letter-coded tokens, with XDataString writing the same codes
 * back. The XML path supplies fallbacks for Precision, ShowBorder and RoomMarkerType when their
 * attributes are absent. Init maps out-of-range marker types to Type1. Numbers use the invariant
 * culture in both directions.
 */
using System;
using System.ComponentModel;
using System.Globalization;
using System.Xml;
using System.Xml.Serialization;
using SPDS.NET.Helpers;

namespace SPDS.NET.Styles
{
    /*
	 * Класс стиля маркера площади	
	 */
    public class AreaMarkerStyleClass : BaseStyleClass
    {
        /// <summary>
        /// Both flags are stored in XData as an and sb, 1 for true or 0 for false.
        /// </summary>
        [StylePropName("anno")]
        [Description("")]
        [StylePropCategory("bydef")]
        [TypeConverter(typeof(BooleanTypeConverter))]
        [XmlAttribute("Anno")]
        public bool Anno { get; set; }
        [StylePropName("showborder")]
        [Description("")]
        [StylePropCategory("bydef")]
        [TypeConverter(typeof(BooleanTypeConverter))]
        [XmlAttribute("ShowBorder")]
        public bool ShowBorder { get; set; }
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
        /// <summary>
        /// Kept as a raw string, default comma, and written unchanged as the ds token. An empty
        /// separator produces a bare ds, which Init skips, leaving the previous separator.
        /// </summary>
        [StylePropName("decseparator")]
        [Description("")]
        [StylePropCategory("global")]
        [TypeConverter(typeof(DecimalSeparatorConverter))]
        [XmlAttribute("DecimalSeparator")]
        public string DecimalSeparator { get; set; }
        [StylePropName("markerradius")]
        [Description("")]
        [StylePropCategory("global")]
        [XmlAttribute("MarkerRadius")]
        public double MarkerRadius { get; set; }
        /// <summary>
        /// SmallTextHeight travels in XData as sh and TextHeight as th.
        /// </summary>
        [StylePropName("stextheight")]
        [Description("")]
        [StylePropCategory("bydef")]
        [XmlAttribute("SmallTextHeight")]
        public double SmallTextHeight { get; set; }
        [StylePropName("textheight")]
        [Description("")]
        [StylePropCategory("bydef")]
        [XmlAttribute("TextHeight")]
        public double TextHeight { get; set; }
        /// <summary>
        /// Text style name, defaulting to ConstantClass.TextStyleName and written as the ts token.
        /// </summary>
        [StylePropName("textstyle")]
        [Description("")]
        [StylePropCategory("bydef")]
        [XmlAttribute("TextStyle")]
        [TypeConverter(typeof(TextStyleNameConverter))]
        public string TextStyle { get; set; }
        /// <summary>
        /// Layer for the border, separate from the inherited LayerName written as ln; carried by
        /// the bl token.
        /// </summary>
        [StylePropName("borderlayername")]
        [Description("")]
        [StylePropCategory("bydef")]
        [TypeConverter(typeof(LayerNameConverter))]
        [XmlAttribute("BorderLayerName")]
        public string BorderLayerName { get; set; }
        /// <summary>
        /// Integer precision, default 3; also the fallback when the XML attribute is missing or
        /// empty.
        /// </summary>
        [StylePropName("precision")]
        [Description("")]
        [StylePropCategory("bydef")]
        [XmlAttribute("Precision")]
        public int Precision { get; set; }
        /// <summary>
        /// Serialized as its integer value under rm; Init accepts only 1 to 5 and maps anything
        /// else to Type1.
        /// </summary>
        [StylePropName("roommarkertype")]
        [Description("")]
        [StylePropCategory("bydef")]
        [TypeConverter(typeof(EnumTypesConverter))]
        [XmlAttribute("RoomMarkerType")]
        public RoomMarkerTypeEnum RoomMarkerType { get; set; }
        /// <summary>
        /// With these defaults XDataString emits vo0.9, ho0.9, ds followed by a comma, mr6, sh2.5,
        /// th3.5, pr3, sb1 and an1 among its tokens.
        /// </summary>
        public AreaMarkerStyleClass()
            : base(EntityTypeEnum.AreaMark)
        {
            TextStyle = ConstantClass.TextStyleName;
            RoomMarkerType = RoomMarkerTypeEnum.Type1;
            OffsetVertical = 0.9;
            OffsetHorizontal = 0.9;
            DecimalSeparator = ",";
            MarkerRadius = 6.0;
            SmallTextHeight = 2.5;
            TextHeight = 3.5;
            // The border layer default is read from MainClass.lang.Styles.Current, so it depends
            // on that language object rather than on a constant.
            BorderLayerName = MainClass.lang.Styles.Current;
            ShowBorder = true;
            Precision = 3;
            Anno = true;
            SetCorrectTrue();
        }
        /// <summary>
        /// Offsets, separator, radius, heights, text style, border layer and Anno are read
        /// unconditionally; only Precision, ShowBorder and RoomMarkerType get fallbacks when
        /// absent.
        /// </summary>
        public AreaMarkerStyleClass(XmlReader reader) : base(reader,EntityTypeEnum.AreaMark)
        {
            OffsetVertical=XmlReaderHelper.ReadDouble(reader,"OffsetVertical");
            OffsetHorizontal=XmlReaderHelper.ReadDouble(reader,"OffsetHorizontal");
            DecimalSeparator=XmlReaderHelper.ReadText(reader,"DecimalSeparator");
            MarkerRadius=XmlReaderHelper.ReadDouble(reader,"MarkerRadius");
            SmallTextHeight=XmlReaderHelper.ReadDouble(reader,"SmallTextHeight");
            TextHeight=XmlReaderHelper.ReadDouble(reader,"TextHeight");
            TextStyle=XmlReaderHelper.ReadText(reader,"TextStyle");
            BorderLayerName = XmlReaderHelper.ReadText(reader, "BorderLayerName");
            
            // A missing or empty Precision attribute yields 3; a present value goes through
            // ReadInt.
            Precision = !String.IsNullOrEmpty(reader.GetAttribute("Precision")) ? XmlReaderHelper.ReadInt(reader, "Precision") : 3;
            // Short-circuit order matters here: an absent or empty ShowBorder gives true without
            // calling ReadBool, and otherwise the parsed value decides.
            ShowBorder = String.IsNullOrEmpty(reader.GetAttribute("ShowBorder")) || XmlReaderHelper.ReadBool(reader, "ShowBorder");
            // An absent marker type falls back to Type1, and there is no 1 to 5 range check here,
            // unlike in Init.
            RoomMarkerType = !String.IsNullOrEmpty(reader.GetAttribute("RoomMarkerType")) ? XmlReaderHelper.ReadEnum<RoomMarkerTypeEnum>(reader, "RoomMarkerType") : RoomMarkerTypeEnum.Type1;
            Anno = XmlReaderHelper.ReadBool(reader, "Anno");
            
            SetCorrectTrue();
        }
        /// <summary>
        /// Uses the same token scheme as the allocation range style: items are applied in order,
        /// the last duplicate wins, and unknown codes are ignored. A tp not equal to AreaMark stops
        /// parsing at once with SetCorrectFalse. Any conversion that throws lands in the catch, and
        /// fields already applied stay changed.
        /// </summary>
        public override void Init(string[] data)
        {
            try
            {
                Autodesk.AutoCAD.Colors.ColorMethod colmeth = Autodesk.AutoCAD.Colors.ColorMethod.None;
                // The cm and ci parts are combined into a colour only once cm is known; ci
                // defaults to 256 if it is never given.
                short colind = 256;
                foreach (var item in data)
                {
                    // Requires at least one character of value after the two-letter code: th alone
                    // is ignored, while th5 sets TextHeight to 5.
                    if (item.Length > 2)
                    {
                        var cod = 2;
                        var str = item.Substring(0, cod);
                        switch (str)
                        {
                            case "tp":
                                StyleType = (EntityTypeEnum)Convert.ToInt32(item.Substring(cod, item.Length - cod), CultureInfo.InvariantCulture);
                                if (StyleType != EntityTypeEnum.AreaMark)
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
                            case "ts":
                                TextStyle = item.Substring(cod, item.Length - cod);
                                break;
                            case "ln":
                                LayerName = item.Substring(cod, item.Length - cod);
                                break;
                            case "bl":
                                BorderLayerName = item.Substring(cod, item.Length - cod);
                                break;
                            case "vo":
                                OffsetVertical = Convert.ToDouble(item.Substring(cod, item.Length - cod), CultureInfo.InvariantCulture);
                                break;
                            case "ho":
                                OffsetHorizontal = Convert.ToDouble(item.Substring(cod, item.Length - cod), CultureInfo.InvariantCulture);
                                break;
                            case "ds":
                                // No validation is done: whatever follows ds becomes the
                                // separator, so ds. gives a dot.
                                DecimalSeparator = item.Substring(cod, item.Length - cod);
                                break;
                            case "mr":
                                MarkerRadius = Convert.ToDouble(item.Substring(cod, item.Length - cod), CultureInfo.InvariantCulture);
                                break;
                            case "th":
                                TextHeight = Convert.ToDouble(item.Substring(cod, item.Length - cod), CultureInfo.InvariantCulture);
                                break;
                            case "sh":
                                SmallTextHeight = Convert.ToDouble(item.Substring(cod, item.Length - cod), CultureInfo.InvariantCulture);
                                break;
                            case "lc":
                                Locked = Convert.ToBoolean(Convert.ToInt32(item.Substring(cod, item.Length - cod), CultureInfo.InvariantCulture));
                                break;
                            case "cm":
                                colmeth = (Autodesk.AutoCAD.Colors.ColorMethod)Convert.ToInt32(item.Substring(cod, item.Length - cod), CultureInfo.InvariantCulture);
                                break;
                            case "ci":
                                colind = Convert.ToInt16(item.Substring(cod, item.Length - cod), CultureInfo.InvariantCulture);
                                break;

                            case "pr":
                                // Here pr is the integer Precision, while in the allocation range
                                // style the same code holds PointRadius, so a code only has
                                // meaning together with its tp.
                                Precision = Convert.ToInt32(item.Substring(cod, item.Length - cod), CultureInfo.InvariantCulture);
                                break;
                            case "rm":
                                // Worked cases: rm3 casts to enum value 3, while rm0 or rm9 falls
                                // outside 1 to 5 and becomes Type1. A non-numeric value throws and
                                // fails the whole Init.
                                int markerType = Convert.ToInt32(item.Substring(cod, item.Length - cod), CultureInfo.InvariantCulture);
                                if (markerType < 1 || markerType > 5)
                                {
                                    RoomMarkerType = RoomMarkerTypeEnum.Type1;
                                    break;
                                }
                                RoomMarkerType = (RoomMarkerTypeEnum)markerType;
                                break;
                            case "sb":
                                ShowBorder = Convert.ToBoolean(Convert.ToInt32(item.Substring(cod, item.Length - cod), CultureInfo.InvariantCulture));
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
                    // Evaluated after each item, so the colour is rebuilt whenever a later ci
                    // follows cm; with no cm token the current Color is kept.
                    if (colmeth != Autodesk.AutoCAD.Colors.ColorMethod.None)
                    {
                        Color = Autodesk.AutoCAD.Colors.Color.FromColorIndex(colmeth, colind);
                    }
                }
                // Reached only when every item converted and no tp mismatch returned early.
                SetCorrectTrue();
            }
            catch
            {
                SetCorrectFalse();
            }
        }
        /// <summary>
        /// Emits tokens in a fixed order, and tp is always the AreaMark value. Text fields nm, ts,
        /// ln, bl and ds go in unchanged.
        /// </summary>
        public override string XDataString()
        {
            string result = "";
            result += "tp" + ((Int32)EntityTypeEnum.AreaMark).ToString(CultureInfo.InvariantCulture) + "|";
            result += "id" + ID.ToString(CultureInfo.InvariantCulture) + "|";
            // String.ToString with a format provider returns the same string, so this matches the
            // plain concatenation used for the other text fields.
            result += "nm" + Name.ToString(CultureInfo.InvariantCulture) + "|";
            result += "ts" + TextStyle + "|";
            result += "ln" + LayerName + "|";
            result += "bl" + BorderLayerName + "|";
            result += "vo" + OffsetVertical.ToString(CultureInfo.InvariantCulture) + "|";
            result += "ho" + OffsetHorizontal.ToString(CultureInfo.InvariantCulture) + "|";
            result += "ds" + DecimalSeparator + "|";
            result += "mr" + MarkerRadius.ToString(CultureInfo.InvariantCulture) + "|";
            result += "th" + TextHeight.ToString(CultureInfo.InvariantCulture) + "|";
            result += "sh" + SmallTextHeight.ToString(CultureInfo.InvariantCulture) + "|";
            result += "lc" + Convert.ToInt32(Locked).ToString(CultureInfo.InvariantCulture) + "|";
            result += "cm" + ((Int32)(Color.ColorMethod)).ToString(CultureInfo.InvariantCulture) + "|";
            result += "ci" + Color.ColorIndex.ToString() + "|";

            result += "pr" + Precision.ToString(CultureInfo.InvariantCulture) + "|";
            result += "rm" + ((Int32)RoomMarkerType).ToString(CultureInfo.InvariantCulture) + "|";
            result += "sb" + Convert.ToInt32(ShowBorder).ToString(CultureInfo.InvariantCulture) + "|";
            result += "an" + Convert.ToInt32(Anno).ToString(CultureInfo.InvariantCulture) + "|";
            // The final us token has no trailing pipe, unlike the allocation range output. Init
            // does not depend on the separator, since it receives items already split into an
            // array.
            result += "us" + UserScale.ToString(CultureInfo.InvariantCulture);
            return result;
        }
    }
}
