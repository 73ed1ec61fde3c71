/*
 * Stores the settings of a weld-joint mark style, including text sizes, subsidiary signs, standard
 * name, control category, joint numbering and arrow, and moves them between defaults, XML and a
 * pipe-separated extended-data string. XDataString writes each value behind a two-letter key. Init
 * reads those entries back into the current object, using one switch for keys shared with other
 * styles and a nested switch for keys specific to this type. Every load path reports its outcome
 * through SetCorrectTrue or SetCorrectFalse, and an entry with an unexpected type code stops Init
 * before any further change is made.
 */
using System;
using System.ComponentModel;
using System.Globalization;
using System.Windows.Media;
using Autodesk.AutoCAD.Colors;
using Autodesk.AutoCAD.DatabaseServices;
using System.Xml.Serialization;
using System.Xml;
using SPDS.NET.Helpers;

namespace SPDS.NET.Styles
{
    /// <summary>
    /// Adds joint-specific fields to the shared base style. The base supplies ID, Name, LayerName,
    /// Color, Locked, StyleType and UserScale, and XDataString includes all of these.
    /// </summary>
    public class DeadJointStyleClass : BaseStyleClass
    {
        [StylePropName("anno")]
        [Description("")]
        [StylePropCategory("bydef")]
        [TypeConverter(typeof(BooleanTypeConverter))]
        [XmlAttribute("Anno")]
        public bool Anno { get; set; }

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
        
        [StylePropName("textheight")]
        [Description("")]
        [StylePropCategory("bydef")]
        [XmlAttribute("TextHeight")]
        public double TextHeight { get; set; }

        /// <summary>
        /// Written under the key "sh", separately from TextHeight, which uses "th". Both are
        /// invariant-culture doubles.
        /// </summary>
        [StylePropName("stextheight")]
        [Description("")]
        [StylePropCategory("bydef")]
        [XmlAttribute("SmallTextHeight")]
        public double SmallTextHeight { get; set; }

        [StylePropName("textstyle")]
        [Description("")]
        [StylePropCategory("bydef")]
        [TypeConverter(typeof(TextStyleNameConverter))]
        [XmlAttribute("TextStyle")]
        public string TextStyle { get; set; }

        /// <summary>
        /// The face and back signs use the same enum but separate keys, "bf" and "bb". Each is
        /// stored as its integer value and cast back without checking the range.
        /// </summary>
        [StylePropName("ssface")]
        [Description("")]
        [StylePropCategory("bydef")]
        [TypeConverter(typeof(EnumTypesConverter))]
        [XmlAttribute("SubSignFace")]
        public SubsidiarySignEnum SubSignFace { get; set; }

        [StylePropName("ssback")]
        [Description("")]
        [StylePropCategory("bydef")]
        [TypeConverter(typeof(EnumTypesConverter))]
        [XmlAttribute("SubSignBack")]
        public SubsidiarySignEnum SubSignBack { get; set; }

        /// <summary>
        /// Held as free text and written verbatim under "gt". The default value contains Cyrillic
        /// characters, which pass through the extended-data string unchanged.
        /// </summary>
        [StylePropName("gost")]
        [Description("")]
        [StylePropCategory("bydef")]
        [XmlAttribute("GOST")]
        public string GOST { get; set; }

        [StylePropName("closedweld")]
        [Description("")]
        [StylePropCategory("bydef")]
        [TypeConverter(typeof(BooleanTypeConverter))]
        [XmlAttribute("ClosedWeld")]
        public bool ClosedWeld { get; set; }

        [StylePropName("sizesymbol")]
        [Description("")]
        [StylePropCategory("bydef")]
        [TypeConverter(typeof(EnumTypesConverter))]
        [XmlAttribute("SizeSymbol")]
        public RoughnessSignEnum SizeSymbol { get; set; }

        /// <summary>
        /// This property and the other string settings below, such as JointNumber, Symbol,
        /// JointsCount, CatetSize, JointStepSize, JointSize and WeldingType, are kept as text
        /// rather than numbers. An empty value is written as a bare key and read back as an empty
        /// string.
        /// </summary>
        [StylePropName("contrcat")]
        [Description("")]
        [StylePropCategory("bydef")]
        [XmlAttribute("ControlCategory")]
        public string ControlCategory { get; set; }

        [StylePropName("mountjoint")]
        [Description("")]
        [StylePropCategory("bydef")]
        [TypeConverter(typeof(BooleanTypeConverter))]
        [XmlAttribute("MountingJoint")]
        public bool MountingJoint { get; set; }

        [StylePropName("jointnum")]
        [Description("")]
        [StylePropCategory("bydef")]
        [XmlAttribute("JointNumber")]
        public string JointNumber { get; set; }

        [StylePropName("symbol")]
        [Description("")]
        [StylePropCategory("bydef")]
        [XmlAttribute("Symbol")]
        public string Symbol { get; set; }

        [StylePropName("jointscount")]
        [Description("")]
        [StylePropCategory("bydef")]
        [XmlAttribute("JointsCount")]
        public string JointsCount { get; set; }

        [StylePropName("catsize")]
        [Description("")]
        [StylePropCategory("bydef")]
        [XmlAttribute("CatetSize")]
        public string CatetSize { get; set; }

        /// <summary>
        /// The extended-data key for this size is "az". A stored string must use "az", because Init
        /// has no case for "as".
        /// </summary>
        [StylePropName("arrowsize")]
        [Description("")]
        [StylePropCategory("bydef")]
        [XmlAttribute("ArrowSize")]
        public double ArrowSize { get; set; }

        /// <summary>
        /// Written under "at" as the enum's integer value. The default for this style is HalfArrow.
        /// </summary>
        [StylePropName("arrowtype")]
        [Description("")]
        [StylePropCategory("bydef")]
        [TypeConverter(typeof(EnumTypesConverter))]
        [XmlAttribute("ArrowType")]
        public ArrowEnum ArrowType { get; set; }

        [StylePropName("jointstepsize")]
        [Description("")]
        [StylePropCategory("bydef")]
        [XmlAttribute("JointStepSize")]
        public string JointStepSize { get; set; }

        [StylePropName("jointsize")]
        [Description("")]
        [StylePropCategory("bydef")]
        [XmlAttribute("JointSize")]
        public string JointSize { get; set; }

        [StylePropName("weldingtype")]
        [Description("")]
        [StylePropCategory("bydef")]
        [XmlAttribute("WeldingType")]
        public string WeldingType { get; set; }
                
        /// <summary>
        /// Passes DeadJoint to the base as the style type. String settings start empty, except
        /// JointNumber, which starts as "1", and GOST, which starts with the standard name. Numeric
        /// sizes start at 3.5 for text, 2.5 for small text and 3 for the arrow.
        /// </summary>
        public DeadJointStyleClass() : base(EntityTypeEnum.DeadJoint)
        {
            this.TextStyle = ConstantClass.TextStyleName;
            this.TextHeight = 3.5;
            this.OffsetHorizontal = 1.5;
            this.OffsetVertical = 0.9;
            this.SmallTextHeight = 2.5;
            this.SubSignFace = SubsidiarySignEnum.None;
            this.SubSignBack = SubsidiarySignEnum.None;
            this.GOST = "ГОСТ 2.313-82";
            this.ClosedWeld = false;
            this.SizeSymbol = RoughnessSignEnum.None;
            this.ControlCategory = "";
            this.MountingJoint = false;
            this.Symbol = "";
            this.JointsCount = "";
            this.JointNumber = "1";
            this.CatetSize = "";
            this.ArrowSize = 3;
            this.ArrowType = ArrowEnum.HalfArrow;
            this.JointStepSize = "";
            this.JointSize = "";
            this.WeldingType = "";
            this.Anno = true;
            
        }

        /// <summary>
        /// The base constructor reads from the reader first. Each call here then reads the
        /// attribute under the name given by the property's XmlAttribute, so renaming an attribute
        /// requires changing it in both places.
        /// </summary>
        public DeadJointStyleClass(XmlReader reader) : base(reader, EntityTypeEnum.DeadJoint)
        {
            this.TextHeight = XmlReaderHelper.ReadDouble(reader, "TextHeight");
            this.TextStyle = XmlReaderHelper.ReadText(reader, "TextStyle");
            this.OffsetVertical = XmlReaderHelper.ReadDouble(reader, "OffsetVertical");
            this.OffsetHorizontal = XmlReaderHelper.ReadDouble(reader, "OffsetHorizontal");
            this.SmallTextHeight = XmlReaderHelper.ReadDouble(reader, "SmallTextHeight");
            this.SubSignFace = XmlReaderHelper.ReadEnum<SubsidiarySignEnum>(reader, "SubSignFace");
            this.SubSignBack = XmlReaderHelper.ReadEnum<SubsidiarySignEnum>(reader, "SubSignBack");
            this.GOST = XmlReaderHelper.ReadText(reader, "GOST");
            this.ClosedWeld = XmlReaderHelper.ReadBool(reader, "ClosedWeld");
            this.SizeSymbol = XmlReaderHelper.ReadEnum<RoughnessSignEnum>(reader, "SizeSymbol");
            this.ControlCategory = XmlReaderHelper.ReadText(reader, "ControlCategory");
            this.MountingJoint = XmlReaderHelper.ReadBool(reader, "MountingJoint");
            this.JointNumber = XmlReaderHelper.ReadText(reader, "JointNumber");
            this.Symbol = XmlReaderHelper.ReadText(reader, "Symbol");
            this.JointsCount = XmlReaderHelper.ReadText(reader, "JointsCount");
            this.CatetSize = XmlReaderHelper.ReadText(reader, "CatetSize");
            this.ArrowSize = XmlReaderHelper.ReadDouble(reader, "ArrowSize");
            this.ArrowType = XmlReaderHelper.ReadEnum<ArrowEnum>(reader, "ArrowType");
            this.JointStepSize = XmlReaderHelper.ReadText(reader, "JointStepSize");
            this.JointSize = XmlReaderHelper.ReadText(reader, "JointSize");
            this.WeldingType = XmlReaderHelper.ReadText(reader, "WeldingType");
            this.ArrowType = XmlReaderHelper.ReadEnum<ArrowEnum>(reader, "ArrowType");
            this.Anno = XmlReaderHelper.ReadBool(reader, "Anno");
            SetCorrectTrue();
        }

        /// <summary>
        /// Merges data into the current object entry by entry, so keys that are absent keep their
        /// present values. If a conversion throws, the fields already set stay changed, and the
        /// catch marks the object incorrect.
        /// </summary>
        public override void Init(string[] data)
        {
            try
            {
                int index;
                // No color change happens until a "cm" entry sets the method. The index stays at
                // 256 until a "ci" entry replaces it.
                Autodesk.AutoCAD.Colors.ColorMethod colorMethod = ColorMethod.None;
                Int16 colorIndex = 256;
                foreach (string s in data)
                {
                    // Entries shorter than two characters are skipped, so the trailing empty
                    // entry is ignored. A text field written empty, such as "cc" or "sm", is
                    // cleared, so a round trip preserves empty strings whatever the target
                    // held before.
                    if (s.Length >= 2)
                    {
                        index = 2;
                        // The outer switch handles keys that every style writes. Keys specific to
                        // this type go through the nested switch under default.
                        switch (s.Substring(0, index))
                        {
                            case "tp":
                                this.StyleType = (EntityTypeEnum)Convert.ToInt32(s.Substring(index, s.Length - index), CultureInfo.InvariantCulture);
                                // StyleType has already been assigned at this point. XDataString
                                // always writes the DeadJoint code first, so strings built by this
                                // class pass the check, and a string from another style stops here
                                // before any other field is touched.
                                if (this.StyleType != EntityTypeEnum.DeadJoint)
                                {
                                    SetCorrectFalse();
                                    return;
                                }
                                break;
                            case "id":
                                this.SetID(Convert.ToInt64(s.Substring(index, s.Length - index), CultureInfo.InvariantCulture));
                                break;
                            case "nm":
                                this.Name = s.Substring(index, s.Length - index);
                                break;
                            case "ln":
                                this.LayerName = s.Substring(index, s.Length - index);
                                break;
                            case "lc":
                                // "lc0" gives false and "lc1" gives true. Any other nonzero
                                // integer also reads as true.
                                this.Locked = Convert.ToBoolean(Convert.ToInt32(s.Substring(index, s.Length - index), CultureInfo.InvariantCulture));
                                break;
                            case "th":
                                this.TextHeight = Convert.ToDouble(s.Substring(index, s.Length - index), CultureInfo.InvariantCulture);
                                break;
                            case "ts":
                                this.TextStyle = s.Substring(index, s.Length - index);
                                break;
                            case "cm":
                                colorMethod = (ColorMethod)Convert.ToInt32(s.Substring(index, s.Length - index), CultureInfo.InvariantCulture);
                                break;
                            case "ci":
                                // A value outside the Int16 range throws an OverflowException and
                                // leaves the object marked incorrect.
                                colorIndex = Convert.ToInt16(s.Substring(index, s.Length - index), CultureInfo.InvariantCulture);
                                break;
                            case "an":
                                this.Anno = Convert.ToBoolean(Convert.ToInt32(s.Substring(index, s.Length - index), CultureInfo.InvariantCulture));
                                // Skips the color step at the bottom of the loop. The color was
                                // already built on the iterations that read "cm" and "ci", so
                                // nothing is lost.
                                continue;
                            case "us":
                                this.UserScale = Convert.ToDouble(s.Substring(index, s.Length - index), CultureInfo.InvariantCulture);
                                continue;
                            default:
                                // Reached only for keys that the outer switch does not match. Any
                                // key that neither switch knows is ignored, and the loop goes on
                                // to the color step.
                                switch (s.Substring(0, index))
                                {
                                    case "ov":
                                        this.OffsetVertical = Convert.ToDouble(s.Substring(index, s.Length - index), CultureInfo.InvariantCulture);
                                        break;
                                    case "oh":
                                        this.OffsetHorizontal = Convert.ToDouble(s.Substring(index, s.Length - index), CultureInfo.InvariantCulture);
                                        break;
                                    case "sh":
                                        this.SmallTextHeight = Convert.ToDouble(s.Substring(index, s.Length - index), CultureInfo.InvariantCulture);
                                        break;
                                    case "bf":
                                        // The integer is cast without any range check, so an
                                        // unknown number is stored as an enum value with no name
                                        // instead of throwing.
                                        this.SubSignFace = (SubsidiarySignEnum)Convert.ToInt32(s.Substring(index, s.Length - index), CultureInfo.InvariantCulture);
                                        break;
                                    case "bb":
                                        this.SubSignBack = (SubsidiarySignEnum)Convert.ToInt32(s.Substring(index, s.Length - index), CultureInfo.InvariantCulture);
                                        break;
                                    case "gt":
                                        this.GOST = s.Substring(index, s.Length - index);
                                        break;
                                    case "cw":
                                        // Converts the stored 0 or 1 through Int32 to a bool. For
                                        // example, "cw1" sets ClosedWeld to true.
                                        this.ClosedWeld = Convert.ToBoolean(Convert.ToInt32(s.Substring(index, s.Length - index), CultureInfo.InvariantCulture));
                                        break;
                                    case "sz":
                                        this.SizeSymbol = (RoughnessSignEnum)Convert.ToInt32(s.Substring(index, s.Length - index), CultureInfo.InvariantCulture);
                                        break;
                                    case "cc":
                                        this.ControlCategory = s.Substring(index, s.Length - index);
                                        break;
                                    case "mj":
                                        this.MountingJoint = Convert.ToBoolean(Convert.ToInt32(s.Substring(index, s.Length - index), CultureInfo.InvariantCulture));
                                        break;
                                    case "jn":
                                        this.JointNumber = s.Substring(index, s.Length - index);
                                        break;
                                    case "sm":
                                        this.Symbol = s.Substring(index, s.Length - index);
                                        break;
                                    case "jc":
                                        this.JointsCount = s.Substring(index, s.Length - index);
                                        break;
                                    case "cs":
                                        this.CatetSize = s.Substring(index, s.Length - index);
                                        break;
                                    case "az":
                                        // Parsed with the invariant culture, so "az3" gives 3.0
                                        // whatever the current locale's decimal separator is.
                                        this.ArrowSize = Convert.ToDouble(s.Substring(index, s.Length - index), CultureInfo.InvariantCulture);
                                        break;
                                    case "at":
                                        this.ArrowType = (ArrowEnum)Convert.ToInt32(s.Substring(index, s.Length - index), CultureInfo.InvariantCulture);
                                        break;
                                    case "js":
                                        this.JointStepSize = s.Substring(index, s.Length - index);
                                        break;
                                    case "jz":
                                        this.JointSize = s.Substring(index, s.Length - index);
                                        break;
                                    case "wt":
                                        this.WeldingType = s.Substring(index, s.Length - index);
                                        break;
                                }
                                // Leaves the outer switch after the nested one finishes. The inner
                                // break only exits the nested switch.
                                break;
                        }
                    }
                    // Runs after each entry that completes the switch. For example, on the "cm"
                    // entry the color is built with index 256, and on the following "ci7" entry it
                    // is built again with 7.
                    if (colorMethod != ColorMethod.None)
                    {
                        this.Color = Autodesk.AutoCAD.Colors.Color.FromColorIndex(colorMethod, colorIndex);
                    }
                }
                // Reached only after the last entry has been read without an exception or a type
                // mismatch.
                SetCorrectTrue();
            }
            catch
            {
                SetCorrectFalse();
            }
        }

        public override string XDataString()
        {
            string result;
            // Writes the fixed DeadJoint code instead of the current StyleType, so Init on this
            // output always passes the type check.
            result = "tp" + ((int)EntityTypeEnum.DeadJoint).ToString(CultureInfo.InvariantCulture) + "|";
            result = result + "id" + ID.ToString(CultureInfo.InvariantCulture) + "|";
            result = result + "nm" + Name + "|";
            result = result + "ln" + LayerName + "|";
            // The color method and index are written as separate integers. Init rebuilds the color
            // from them through FromColorIndex.
            result = result + "cm" + ((int)Color.ColorMethod).ToString(CultureInfo.InvariantCulture) + "|";
            result = result + "ci" + Color.ColorIndex.ToString(CultureInfo.InvariantCulture) + "|";
            result = result + "lc" + Convert.ToInt32(Locked).ToString(CultureInfo.InvariantCulture) + "|";
            result = result + "ts" + TextStyle + "|";
            result = result + "th" + TextHeight.ToString(CultureInfo.InvariantCulture) + "|";
            result = result + "ov" + OffsetVertical.ToString(CultureInfo.InvariantCulture) + "|";
            result = result + "oh" + OffsetHorizontal.ToString(CultureInfo.InvariantCulture) + "|";
            result = result + "sh" + SmallTextHeight.ToString(CultureInfo.InvariantCulture) + "|";
            result = result + "bf" + ((int)SubSignFace).ToString(CultureInfo.InvariantCulture) + "|";
            result = result + "bb" + ((int)SubSignBack).ToString(CultureInfo.InvariantCulture) + "|";
            // Text fields are appended without escaping, so each value appears exactly as it is
            // held.
            result = result + "gt" + GOST + "|";
            result = result + "cw" + Convert.ToInt32(ClosedWeld).ToString(CultureInfo.InvariantCulture) + "|";
            result = result + "sz" + ((int)SizeSymbol).ToString(CultureInfo.InvariantCulture) + "|";
            result = result + "cc" + ControlCategory + "|";
            result = result + "mj" + Convert.ToInt32(MountingJoint).ToString(CultureInfo.InvariantCulture) + "|";
            result = result + "jn" + JointNumber + "|";
            result = result + "sm" + Symbol + "|";
            result = result + "jc" + JointsCount + "|";
            result = result + "cs" + CatetSize + "|";
            // Numbers use the invariant culture, so an ArrowSize of 2.5 is written as "az2.5".
            result = result + "az" + ArrowSize.ToString(CultureInfo.InvariantCulture) + "|";
            result = result + "at" + ((int)ArrowType).ToString(CultureInfo.InvariantCulture) + "|";
            result = result + "js" + JointStepSize + "|";
            result = result + "jz" + JointSize + "|";
            result = result + "wt" + WeldingType + "|";
            result = result + "an" + Convert.ToInt32(Anno).ToString(CultureInfo.InvariantCulture) + "|";
            // Ends with a separator, so splitting on "|" produces an empty final entry.
            result = result + "us" + UserScale.ToString(CultureInfo.InvariantCulture) + "|";
            return result;
        }
    }
}
