/*
 * Defines a style with fourteen numeric drawing settings in five prefixed groups (WP_, GB_, BF_,
 * TP_, DL_) and an Anno flag, on top of the base settings. A new instance gets fixed defaults. The
 * XmlReader constructor reads every setting by the attribute names declared on the properties.
 * XDataString writes all settings as "|"-terminated items, each a two-letter key and its value.
 * Init reads the same keys back into the object, including "us" for UserScale. Init then records
 * with SetCorrectTrue or SetCorrectFalse whether the data had this style type and parsed without
 * error.
 */
using System;
using System.Globalization;
using System.Xml;
using Autodesk.AutoCAD.Colors;
using SPDS.NET.Helpers;

namespace SPDS.NET.Styles
{
    public class BoundingFormStyleClass : BaseStyleClass
    {
        /// <summary>
        /// These are the defaults for a new style. Anno starts true, and UserScale and color come
        /// from the base constructor as 1 and ByLayer.
        /// </summary>
        public BoundingFormStyleClass()
            : base(EntityTypeEnum.BoundingForm)
        {
            WP_GapLen = 6;
            WP_LineLen = 8;
            WP_LineThin = 2;
            GB_LineHeight = 4;
            GB_LineAngle = 0;
            GB_LineStep = 4.5;
            BF_LineHeight = 4;
            BF_LineAngle = 0;
            BF_LineStep = 4.5;
            TP_ElementHeight = 10;
            TP_ElementRounding = 0.2;
            TP_ElementStep = 1.5;
            DL_LineHeight = 10;
            DL_LineStep = 5;
            Anno = true;
            SetCorrectTrue();
        }

        /// <summary>
        /// The base constructor reads the shared settings first. Then each setting here is read by
        /// the same name as its XmlAttribute, so renaming an attribute means changing both places.
        /// </summary>
        public BoundingFormStyleClass(XmlReader reader)
            : base(reader, EntityTypeEnum.BoundingForm)
        {
            WP_GapLen = reader.ReadDouble("WP_GapLen");
            WP_LineLen = reader.ReadDouble("WP_LineLen");
            WP_LineThin = reader.ReadDouble("WP_LineThin");
            GB_LineHeight = reader.ReadDouble("GB_LineHeight");
            GB_LineAngle = reader.ReadDouble("GB_LineAngle");
            GB_LineStep = reader.ReadDouble("GB_LineStep");
            BF_LineHeight = reader.ReadDouble("BF_LineHeight");
            BF_LineAngle = reader.ReadDouble("BF_LineAngle");
            BF_LineStep = reader.ReadDouble("BF_LineStep");
            TP_ElementHeight = reader.ReadDouble("TP_ElementHeight");
            TP_ElementRounding = reader.ReadDouble("TP_ElementRounding");
            TP_ElementStep = reader.ReadDouble("TP_ElementStep");
            DL_LineHeight = reader.ReadDouble("DL_LineHeight");
            DL_LineStep = reader.ReadDouble("DL_LineStep");
            Anno = reader.ReadBool("Anno");
            SetCorrectTrue();
        }

        /// <summary>
        /// Each element of data is one item such as "wg6" or "an1". The six switches below all test
        /// the same two-letter key. Since the keys are distinct, an item matches at most one case
        /// in total, and an unknown key matches none and is ignored.
        /// </summary>
        public override void Init(string[] data)
        {
            try
            {
                var lengthName = 2;
                ColorMethod cmethod = ColorMethod.None;
                short cindex = 256;
                foreach (var item in data)
                {
                    // Items of two characters or fewer hold no value and are skipped, so an empty
                    // Name written as "nm" leaves Name unchanged.
                    if (item.Length > 2)
                    {
                        lengthName = 2;

                        // The shared keys, plus "an" and "us", are handled here.
                        switch (item.Substring(0, lengthName))
                        {
                            case "tp":
                                StyleType = (EntityTypeEnum)Convert.ToInt32(item.Substring(lengthName, item.Length - lengthName), CultureInfo.InvariantCulture);
                                // A "tp" item with another style type stops parsing with Correct
                                // false. Fields already set by earlier items are not restored.
                                if (StyleType != EntityTypeEnum.BoundingForm)
                                {
                                    SetCorrectFalse();
                                    return;
                                }
                                break;
                            case "id":
                                SetID(Convert.ToInt64(item.Substring(lengthName, item.Length - lengthName), CultureInfo.InvariantCulture));
                                break;
                            case "nm":
                                Name = item.Substring(lengthName, item.Length - lengthName);
                                break;
                            case "ln":
                                LayerName = item.Substring(lengthName, item.Length - lengthName);
                                break;
                            case "lc":
                                // The value goes through an int, so "lc0" gives false and any
                                // other integer, such as "lc1", gives true.
                                Locked = Convert.ToBoolean(Convert.ToInt32(item.Substring(lengthName, item.Length - lengthName), CultureInfo.InvariantCulture));
                                break;
                            case "cm":
                                cmethod = (ColorMethod)Convert.ToInt32(item.Substring(lengthName, item.Length - lengthName), CultureInfo.InvariantCulture);
                                break;
                            case "ci":
                                cindex = Convert.ToInt16(item.Substring(lengthName, item.Length - lengthName), CultureInfo.InvariantCulture);
                                break;
                            case "an":
                                Anno = Convert.ToBoolean(Convert.ToInt32(item.Substring(lengthName, item.Length - lengthName), CultureInfo.InvariantCulture));
                                break;
                            case "us":
                                // Numbers are parsed with the invariant culture, so "us1.5" gives
                                // 1.5 in any locale. A comma counts as a thousands separator, so
                                // "us1,5" would give 15.
                                UserScale = Convert.ToDouble(item.Substring(lengthName, item.Length - lengthName), CultureInfo.InvariantCulture);
                                break;
                        }

                        // Keys for the WP_ settings.
                        switch (item.Substring(0, lengthName))
                        {
                            case "wg":
                                WP_GapLen = Convert.ToDouble(item.Substring(lengthName, item.Length - lengthName), CultureInfo.InvariantCulture);
                                break;
                            case "wl":
                                WP_LineLen = Convert.ToDouble(item.Substring(lengthName, item.Length - lengthName), CultureInfo.InvariantCulture);
                                break;
                            case "wt":
                                WP_LineThin = Convert.ToDouble(item.Substring(lengthName, item.Length - lengthName), CultureInfo.InvariantCulture);
                                break;
                        }

                        // Keys for the GB_ settings.
                        switch (item.Substring(0, lengthName))
                        {
                            case "gh":
                                GB_LineHeight = Convert.ToDouble(item.Substring(lengthName, item.Length - lengthName), CultureInfo.InvariantCulture);
                                break;
                            case "ga":
                                GB_LineAngle = Convert.ToDouble(item.Substring(lengthName, item.Length - lengthName), CultureInfo.InvariantCulture);
                                break;
                            case "gs":
                                GB_LineStep = Convert.ToDouble(item.Substring(lengthName, item.Length - lengthName), CultureInfo.InvariantCulture);
                                break;
                        }

                        // Keys for the BF_ settings.
                        switch (item.Substring(0, lengthName))
                        {
                            case "bh":
                                BF_LineHeight = Convert.ToDouble(item.Substring(lengthName, item.Length - lengthName), CultureInfo.InvariantCulture);
                                break;
                            case "ba":
                                BF_LineAngle = Convert.ToDouble(item.Substring(lengthName, item.Length - lengthName), CultureInfo.InvariantCulture);
                                break;
                            case "bs":
                                BF_LineStep = Convert.ToDouble(item.Substring(lengthName, item.Length - lengthName), CultureInfo.InvariantCulture);
                                break;
                        }

                        // Keys for the TP_ settings.
                        switch (item.Substring(0, lengthName))
                        {
                            case "th":
                                TP_ElementHeight = Convert.ToDouble(item.Substring(lengthName, item.Length - lengthName), CultureInfo.InvariantCulture);
                                break;
                            case "tr":
                                TP_ElementRounding = Convert.ToDouble(item.Substring(lengthName, item.Length - lengthName), CultureInfo.InvariantCulture);
                                break;
                            case "ts":
                                TP_ElementStep = Convert.ToDouble(item.Substring(lengthName, item.Length - lengthName), CultureInfo.InvariantCulture);
                                break;
                        }

                        // Keys for the DL_ settings.
                        switch (item.Substring(0, lengthName))
                        {
                            case "dh":
                                DL_LineHeight = Convert.ToDouble(item.Substring(lengthName, item.Length - lengthName), CultureInfo.InvariantCulture);
                                break;
                            case "ds":
                                DL_LineStep = Convert.ToDouble(item.Substring(lengthName, item.Length - lengthName), CultureInfo.InvariantCulture);
                                break;
                        }
                    }

                    // Color is rebuilt after every item once a method has been seen, so "cm" and
                    // "ci" can come in any order. If no "cm" item appears, the existing Color
                    // stays and any "ci" is ignored.
                    if (cmethod != ColorMethod.None)
                    {
                        Color = Color.FromColorIndex(cmethod, cindex);
                    }
                }

                SetCorrectTrue();
            }
            catch
            {
                // Any conversion failure, such as a non-numeric value or a "ci" beyond the short
                // range, ends parsing here with Correct false. Values set before the failure
                // remain.
                SetCorrectFalse();
            }
        }

        /// <summary>
        /// The output starts with the shared items, then the group keys in declaration order, then
        /// "an" and "us". Every key written here has a matching case in Init, so the output can be
        /// read straight back.
        /// </summary>
        public override string XDataString()
        {
            var str = @"tp" + ((int)EntityTypeEnum.BoundingForm).ToString(CultureInfo.InvariantCulture) + @"|";
            str += "id" + ID.ToString(CultureInfo.InvariantCulture) + @"|";
            str += "nm" + Name + @"|";
            str += "ln" + LayerName + @"|";
            str += "lc" + Convert.ToInt32(Locked).ToString(CultureInfo.InvariantCulture) + @"|";
            str += "cm" + ((int)Color.ColorMethod).ToString(CultureInfo.InvariantCulture) + @"|";
            str += "ci" + Color.ColorIndex.ToString(CultureInfo.InvariantCulture) + @"|";
            str += "wg" + WP_GapLen.ToString(CultureInfo.InvariantCulture) + @"|";
            str += "wl" + WP_LineLen.ToString(CultureInfo.InvariantCulture) + @"|";
            str += "wt" + WP_LineThin.ToString(CultureInfo.InvariantCulture) + @"|";
            str += "gh" + GB_LineHeight.ToString(CultureInfo.InvariantCulture) + @"|";
            str += "ga" + GB_LineAngle.ToString(CultureInfo.InvariantCulture) + @"|";
            str += "gs" + GB_LineStep.ToString(CultureInfo.InvariantCulture) + @"|";
            str += "bh" + BF_LineHeight.ToString(CultureInfo.InvariantCulture) + @"|";
            str += "ba" + BF_LineAngle.ToString(CultureInfo.InvariantCulture) + @"|";
            str += "bs" + BF_LineStep.ToString(CultureInfo.InvariantCulture) + @"|";
            str += "th" + TP_ElementHeight.ToString(CultureInfo.InvariantCulture) + @"|";
            str += "tr" + TP_ElementRounding.ToString(CultureInfo.InvariantCulture) + @"|";
            str += "ts" + TP_ElementStep.ToString(CultureInfo.InvariantCulture) + @"|";
            str += "dh" + DL_LineHeight.ToString(CultureInfo.InvariantCulture) + @"|";
            str += "ds" + DL_LineStep.ToString(CultureInfo.InvariantCulture) + @"|";
            // Anno is written as 1 or 0 so that Init's int-to-bool conversion reads it back.
            str += "an" + Convert.ToInt32(Anno).ToString(CultureInfo.InvariantCulture) + @"|";
            str += "us" + UserScale.ToString(CultureInfo.InvariantCulture) + @"|";
            return str;
        }

        /// <summary>
        /// Anno is stored in XData under the key "an" and defaults to true.
        /// </summary>
        [StylePropName("anno")]
        [System.ComponentModel.Description("")]
        [StylePropCategory("bydef")]
        [System.ComponentModel.TypeConverter(typeof(BooleanTypeConverter))]
        [System.Xml.Serialization.XmlAttribute("Anno")]
        public bool Anno { get; set; }

        /// <summary>
        /// WP_GapLen, WP_LineLen and WP_LineThin use the keys "wg", "wl" and "wt", with defaults 6,
        /// 8 and 2.
        /// </summary>
        [StylePropName("gapline")]
        [System.ComponentModel.Description("")]
        [StylePropCategory("bydefwproof")]
        [System.Xml.Serialization.XmlAttribute("WP_GapLen")]
        public double WP_GapLen { get; set; }

        [StylePropName("linelen")]
        [System.ComponentModel.Description("")]
        [StylePropCategory("bydefwproof")]
        [System.Xml.Serialization.XmlAttribute("WP_LineLen")]
        public double WP_LineLen { get; set; }

        [StylePropName("lenthin")]
        [System.ComponentModel.Description("")]
        [StylePropCategory("bydefwproof")]
        [System.Xml.Serialization.XmlAttribute("WP_LineThin")]
        public double WP_LineThin { get; set; }

        /// <summary>
        /// GB_LineHeight, GB_LineAngle and GB_LineStep use the keys "gh", "ga" and "gs", with
        /// defaults 4, 0 and 4.5.
        /// </summary>
        [StylePropName("lineheight")]
        [System.ComponentModel.Description("")]
        [StylePropCategory("bydefgroundboredr")]
        [System.Xml.Serialization.XmlAttribute("GB_LineHeight")]
        public double GB_LineHeight { get; set; }

        [StylePropName("lineangle")]
        [System.ComponentModel.Description("")]
        [StylePropCategory("bydefgroundboredr")]
        [System.Xml.Serialization.XmlAttribute("GB_LineAngle")]
        public double GB_LineAngle { get; set; }

        [StylePropName("linestep")]
        [System.ComponentModel.Description("")]
        [StylePropCategory("bydefgroundboredr")]
        [System.Xml.Serialization.XmlAttribute("GB_LineStep")]
        public double GB_LineStep { get; set; }

        /// <summary>
        /// BF_LineHeight, BF_LineAngle and BF_LineStep use the keys "bh", "ba" and "bs", with
        /// defaults 4, 0 and 4.5.
        /// </summary>
        [StylePropName("lineheight_boundingform")]
        [System.ComponentModel.Description("")]
        [StylePropCategory("bydefboundform")]
        [System.Xml.Serialization.XmlAttribute("BF_LineHeight")]
        public double BF_LineHeight { get; set; }

        [StylePropName("lineangle_boundingform")]
        [System.ComponentModel.Description("")]
        [StylePropCategory("bydefboundform")]
        [System.Xml.Serialization.XmlAttribute("BF_LineAngle")]
        public double BF_LineAngle { get; set; }

        [StylePropName("linestep_boundingform")]
        [System.ComponentModel.Description("")]
        [StylePropCategory("bydefboundform")]
        [System.Xml.Serialization.XmlAttribute("BF_LineStep")]
        public double BF_LineStep { get; set; }

        /// <summary>
        /// TP_ElementHeight, TP_ElementRounding and TP_ElementStep use the keys "th", "tr" and
        /// "ts", with defaults 10, 0.2 and 1.5.
        /// </summary>
        [StylePropName("elementheight")]
        [System.ComponentModel.Description("")]
        [StylePropCategory("bydeftproofing")]
        [System.Xml.Serialization.XmlAttribute("TP_ElementHeight")]
        public double TP_ElementHeight { get; set; }

        [StylePropName("elementraunding")]
        [System.ComponentModel.Description("")]
        [StylePropCategory("bydeftproofing")]
        [System.Xml.Serialization.XmlAttribute("TP_ElementRounding")]
        public double TP_ElementRounding { get; set; }

        [StylePropName("elementstep")]
        [System.ComponentModel.Description("")]
        [StylePropCategory("bydeftproofing")]
        [System.Xml.Serialization.XmlAttribute("TP_ElementStep")]
        public double TP_ElementStep { get; set; }

        /// <summary>
        /// DL_LineHeight and DL_LineStep use the keys "dh" and "ds", with defaults 10 and 5.
        /// </summary>
        [StylePropName("lineheight_dashedline")]
        [System.ComponentModel.Description("")]
        [StylePropCategory("bydefdashedline")]
        [System.Xml.Serialization.XmlAttribute("DL_LineHeight")]
        public double DL_LineHeight { get; set; }

        [StylePropName("linestep_dashedline")]
        [System.ComponentModel.Description("")]
        [StylePropCategory("bydefdashedline")]
        [System.Xml.Serialization.XmlAttribute("DL_LineStep")]
        public double DL_LineStep { get; set; }
    }
}
