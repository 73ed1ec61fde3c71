/*
 * Describes the weld-seam style: the common style settings plus a seam type, eleven sizes and an
 * annotative flag. The style moves between constructor defaults, an XML element and a
 * bar-separated tagged string. XDataString writes each setting as a two-letter tag and its
 * invariant-culture value, and Init reads the tags back in any order. The XmlReader constructor
 * reads the same settings by attribute names equal to the XmlAttribute names on the properties. A
 * setting added here needs a default, an XML read, an Init case and an XDataString field, or it
 * will be lost in one of these paths.
 */
using System;
using System.ComponentModel;
using System.Globalization;
using Autodesk.AutoCAD.Colors;
using SPDS.NET.Helpers;
using System.Xml;
using System.Xml.Serialization;

namespace SPDS.NET.Styles
{
    /// <summary>
    /// Style for weld seams: the seam type and the sizes of its strokes, crosses and series (the letters in the names are those of the dimension sketch).
    /// </summary>
    public class WeldJointStyleClass : BaseStyleClass
    {
        /// <summary>
        /// Defaults for a new style: the ButtFactorySolidVisible seam type, every resection size
        /// and GapLen at 2, both series lengths at 10 with SerDist 5, small crosses 1.5 high with
        /// step 2, big crosses 2 high with step 4, and annotative on.
        /// </summary>
        public WeldJointStyleClass() : base(EntityTypeEnum.WeldJoint)
        {
            this.Locked = false;
            this.WeldType = WeldTypeEnum.ButtFactorySolidVisible;
            this.SmallResectionHeight = 2;
            this.BigResectionHeight = 2;
            this.ResectionStep = 2;
            this.GapLen = 2;
            this.SerLenButt = 10;
            this.SerLenAngular = 10;
            this.SerDist = 5;
            this.SmallCrossHeight = 1.5;
            this.SmallCrossStep = 2;
            this.BigCrossHeight = 2;
            this.BigCrossStep = 4;
            this.Anno = true;
            this.SetCorrectTrue();
        }

        /// <summary>
        /// The names passed here must stay equal to the XmlAttribute names on the properties below,
        /// so a rename has to change both places. The common settings come from the base
        /// constructor.
        /// </summary>
        public WeldJointStyleClass(XmlReader reader) : base(reader, EntityTypeEnum.WeldJoint)
        {
            this.WeldType = reader.ReadEnum<WeldTypeEnum>("WeldType");
            this.SmallResectionHeight = reader.ReadDouble("SmallResectionHeight");
            this.BigResectionHeight = reader.ReadDouble("BigResectionHeight");
            this.ResectionStep = reader.ReadDouble("ResectionStep");
            this.GapLen = reader.ReadDouble("GapLen");
            this.SerLenButt = reader.ReadDouble("SerLenButt");
            this.SerLenAngular = reader.ReadDouble("SerLenAngular");
            this.SerDist = reader.ReadDouble("SerDist");
            this.SmallCrossHeight = reader.ReadDouble("SmallCrossHeight");
            this.SmallCrossStep = reader.ReadDouble("SmallCrossStep");
            this.BigCrossHeight = reader.ReadDouble("BigCrossHeight");
            this.BigCrossStep = reader.ReadDouble("BigCrossStep");
            this.Anno = reader.ReadBool("Anno");
            this.SetCorrectTrue();
        }

        /// <summary>
        /// Parses the tagged string from XDataString; tp, id, nm, ln, cm, ci, lc and us are the common
        /// tags of every style. A record of another style type leaves the style marked not correct.
        /// </summary>
        public override void Init(string[] data)
        {
            try
            {
                Int32 iPrefix;
                // The colour comes from two separate tags, cm and ci, so both are held here until
                // a method is known. The index starts at 256 for a record that has cm but no ci.
                ColorMethod colorMethod = ColorMethod.None;
                Int16 colorIndex = 256;

                foreach (string s in data)
                {
                    // A piece of two characters or fewer carries no value and is skipped, so such
                    // a field keeps its previous or default value.
                    if (s.Length > 2)
                    {
                        iPrefix = 2;
                        // Each tag maps to exactly one setting, and a tag repeated in this switch
                        // would not compile. A tag with no case is ignored.
                        switch (s.Substring(0, iPrefix))
                        {
                            case "tp":
                                this.StyleType = (EntityTypeEnum)System.Convert.ToInt32(s.Substring(iPrefix, s.Length - iPrefix), CultureInfo.InvariantCulture);
                                // A record for another style type stops parsing at once and leaves
                                // the style marked not correct. Since tp is written first, no
                                // other field of it has been applied.
                                if (this.StyleType != EntityTypeEnum.WeldJoint)
                                {
                                    this.SetCorrectFalse();
                                    return;
                                }
                                break;
                            case "id":
                                this.SetID(System.Convert.ToInt64(s.Substring(iPrefix, s.Length - iPrefix), CultureInfo.InvariantCulture));
                                break;
                            case "nm":
                                this.Name = s.Substring(iPrefix, s.Length - iPrefix);
                                break;
                            case "ln":
                                this.LayerName = s.Substring(iPrefix, s.Length - iPrefix);
                                break;
                            case "lc":
                                // Stored as an integer; any non-zero value reads back as true.
                                this.Locked = System.Convert.ToBoolean(System.Convert.ToInt32(s.Substring(iPrefix, s.Length - iPrefix), CultureInfo.InvariantCulture));
                                break;
                            case "cm":
                                colorMethod = (ColorMethod)System.Convert.ToInt32(s.Substring(iPrefix, s.Length - iPrefix), CultureInfo.InvariantCulture);
                                break;
                            case "ci":
                                colorIndex = System.Convert.ToInt16(s.Substring(iPrefix, s.Length - iPrefix), CultureInfo.InvariantCulture);
                                break;
                            case "us":
                                this.UserScale = System.Convert.ToDouble(s.Substring(iPrefix, s.Length - iPrefix), CultureInfo.InvariantCulture);
                                break;
                            case "wt":
                                // The seam type travels as the enum's integer value. Casting does
                                // not check the number, so a value with no matching member is
                                // still taken as it is.
                                this.WeldType = (WeldTypeEnum)System.Convert.ToInt32(s.Substring(iPrefix, s.Length - iPrefix), CultureInfo.InvariantCulture);
                                break;
                            case "sr":
                                // The tags from sr through bs each carry one double in invariant
                                // format; for example "sh1.5" sets SmallCrossHeight to 1.5.
                                this.SmallResectionHeight = System.Convert.ToDouble(s.Substring(iPrefix, s.Length - iPrefix), CultureInfo.InvariantCulture);
                                break;
                            case "br":
                                this.BigResectionHeight = System.Convert.ToDouble(s.Substring(iPrefix, s.Length - iPrefix), CultureInfo.InvariantCulture);
                                break;
                            case "rs":
                                this.ResectionStep = System.Convert.ToDouble(s.Substring(iPrefix, s.Length - iPrefix), CultureInfo.InvariantCulture);
                                break;
                            case "gl":
                                this.GapLen = System.Convert.ToDouble(s.Substring(iPrefix, s.Length - iPrefix), CultureInfo.InvariantCulture);
                                break;
                            case "sb":
                                this.SerLenButt = System.Convert.ToDouble(s.Substring(iPrefix, s.Length - iPrefix), CultureInfo.InvariantCulture);
                                break;
                            case "sa":
                                this.SerLenAngular = System.Convert.ToDouble(s.Substring(iPrefix, s.Length - iPrefix), CultureInfo.InvariantCulture);
                                break;
                            case "sd":
                                this.SerDist = System.Convert.ToDouble(s.Substring(iPrefix, s.Length - iPrefix), CultureInfo.InvariantCulture);
                                break;
                            case "sh":
                                this.SmallCrossHeight = System.Convert.ToDouble(s.Substring(iPrefix, s.Length - iPrefix), CultureInfo.InvariantCulture);
                                break;
                            case "ss":
                                this.SmallCrossStep = System.Convert.ToDouble(s.Substring(iPrefix, s.Length - iPrefix), CultureInfo.InvariantCulture);
                                break;
                            case "bh":
                                this.BigCrossHeight = System.Convert.ToDouble(s.Substring(iPrefix, s.Length - iPrefix), CultureInfo.InvariantCulture);
                                break;
                            case "bs":
                                this.BigCrossStep = System.Convert.ToDouble(s.Substring(iPrefix, s.Length - iPrefix), CultureInfo.InvariantCulture);
                                break;
                            case "an":
                                // Same 0/1 form as lc; "an0" turns the annotative flag off.
                                this.Anno = System.Convert.ToBoolean(System.Convert.ToInt32(s.Substring(iPrefix, s.Length - iPrefix), CultureInfo.InvariantCulture));
                                break;
                        }
                    }
                    // This runs after every piece, so once cm has appeared the colour is rebuilt
                    // from the latest cm and ci. Because XDataString writes cm before ci, the
                    // final rebuild has both. With no cm at all, the colour is left as it was.
                    if (colorMethod != ColorMethod.None)
                    {
                        this.Color = Autodesk.AutoCAD.Colors.Color.FromColorIndex(colorMethod, colorIndex);
                    }
                }

                // Reached only when every piece parsed; a record without tp is accepted as well.
                this.SetCorrectTrue();
            }
            catch
            {
                // Any failed conversion, such as "gl2,x" or an overflowing ci, marks the style not
                // correct. Fields parsed before the failing piece keep their new values.
                this.SetCorrectFalse();
            }
        }

        /// <summary>
        /// "tp" and "id" must stay the first two fields: the style table finds a stored style by the
        /// ID in the second field.
        /// </summary>
        public override string XDataString()
        {
            // All numbers use the invariant culture, so a value of 1.5 is written "1.5" in every
            // locale and Init parses it back unchanged.
            var res = "tp" + ((Int32)(EntityTypeEnum.WeldJoint)).ToString(CultureInfo.InvariantCulture) + "|";
            res += "id" + this.ID.ToString(CultureInfo.InvariantCulture) + "|";
            res += "nm" + this.Name + "|";
            res += "ln" + this.LayerName + "|";
            res += "cm" + ((Int32)this.Color.ColorMethod).ToString(CultureInfo.InvariantCulture) + "|";
            res += "ci" + this.Color.ColorIndex.ToString(CultureInfo.InvariantCulture) + "|";
            res += "lc" + (Convert.ToInt32(this.Locked)).ToString(CultureInfo.InvariantCulture) + "|";
            // The seam type goes out as its integer value, which Init casts back to the enum.
            res += "wt" + (Convert.ToInt32(this.WeldType)).ToString(CultureInfo.InvariantCulture) + "|";
            res += "sr" + this.SmallResectionHeight.ToString(CultureInfo.InvariantCulture) + "|";
            res += "br" + this.BigResectionHeight.ToString(CultureInfo.InvariantCulture) + "|";
            res += "rs" + this.ResectionStep.ToString(CultureInfo.InvariantCulture) + "|";
            res += "gl" + this.GapLen.ToString(CultureInfo.InvariantCulture) + "|";
            res += "sb" + this.SerLenButt.ToString(CultureInfo.InvariantCulture) + "|";
            res += "sa" + this.SerLenAngular.ToString(CultureInfo.InvariantCulture) + "|";
            res += "sd" + this.SerDist.ToString(CultureInfo.InvariantCulture) + "|";
            res += "sh" + this.SmallCrossHeight.ToString(CultureInfo.InvariantCulture) + "|";
            res += "ss" + this.SmallCrossStep.ToString(CultureInfo.InvariantCulture) + "|";
            res += "bh" + this.BigCrossHeight.ToString(CultureInfo.InvariantCulture) + "|";
            res += "bs" + this.BigCrossStep.ToString(CultureInfo.InvariantCulture) + "|";
            // The flag goes out as 0 or 1 through Convert.ToInt32.
            res += "an" + (Convert.ToInt32(this.Anno)).ToString(CultureInfo.InvariantCulture) + "|";
            // After tp and id, the order of fields does not matter to Init, so us can stay last.
            res += "us" + this.UserScale.ToString(CultureInfo.InvariantCulture) + "|";
            return res;
        }

        #region Свойства

        /// <summary>
        /// Tagged "wt" in the string form and read as an enum from XML; EnumTypesConverter is the
        /// converter declared for it.
        /// </summary>
        [StylePropName("weldtype")]
        [Description("")]
        [StylePropCategory("global")]
        [TypeConverter(typeof(EnumTypesConverter))]
        [XmlAttribute("WeldType")]
        public WeldTypeEnum WeldType { get; set; }
        /// <summary>
        /// Tagged "sr"; default 2.
        /// </summary>
        [StylePropName("smallresectionheight")]
        [Description("")]
        [StylePropCategory("global")]
        [XmlAttribute("SmallResectionHeight")]
        public double SmallResectionHeight { get; set; }
        /// <summary>
        /// Tagged "br"; default 2, the same as the small height.
        /// </summary>
        [StylePropName("bigresectionheight")]
        [Description("")]
        [StylePropCategory("global")]
        [XmlAttribute("BigResectionHeight")]
        public double BigResectionHeight { get; set; }
        /// <summary>
        /// Tagged "rs"; default 2.
        /// </summary>
        [StylePropName("resectionstep")]
        [Description("")]
        [StylePropCategory("global")]
        [XmlAttribute("ResectionStep")]
        public double ResectionStep { get; set; }
        /// <summary>
        /// Tagged "gl"; default 2.
        /// </summary>
        [StylePropName("gaplen")]
        [Description("")]
        [StylePropCategory("global")]
        [XmlAttribute("GapLen")]
        public double GapLen { get; set; }
        /// <summary>
        /// Tagged "sb"; default 10.
        /// </summary>
        [StylePropName("serlenbutt")]
        [Description("")]
        [StylePropCategory("global")]
        [XmlAttribute("SerLenButt")]
        public double SerLenButt { get; set; }
        /// <summary>
        /// Tagged "sa"; default 10, the same as the butt length.
        /// </summary>
        [StylePropName("serlenangular")]
        [Description("")]
        [StylePropCategory("global")]
        [XmlAttribute("SerLenAngular")]
        public double SerLenAngular { get; set; }
        /// <summary>
        /// Tagged "sd"; default 5.
        /// </summary>
        [StylePropName("serdist")]
        [Description("")]
        [StylePropCategory("global")]
        [XmlAttribute("SerDist")]
        public double SerDist { get; set; }
        /// <summary>
        /// Tagged "sh"; default 1.5, the only non-whole default.
        /// </summary>
        [StylePropName("smallcrossheight")]
        [Description("")]
        [StylePropCategory("global")]
        [XmlAttribute("SmallCrossHeight")]
        public double SmallCrossHeight { get; set; }
        /// <summary>
        /// Tagged "ss"; default 2.
        /// </summary>
        [StylePropName("smallcrossstep")]
        [Description("")]
        [StylePropCategory("global")]
        [XmlAttribute("SmallCrossStep")]
        public double SmallCrossStep { get; set; }
        /// <summary>
        /// Tagged "bh"; default 2.
        /// </summary>
        [StylePropName("bigcrossheight")]
        [Description("")]
        [StylePropCategory("global")]
        [XmlAttribute("BigCrossHeight")]
        public double BigCrossHeight { get; set; }
        /// <summary>
        /// Tagged "bs"; default 4, twice the small step.
        /// </summary>
        [StylePropName("bigcrossstep")]
        [Description("")]
        [StylePropCategory("global")]
        [XmlAttribute("BigCrossStep")]
        public double BigCrossStep { get; set; }
        /// <summary>
        /// This is the only property here in the "bydef" category and the only one with
        /// BooleanTypeConverter. It is tagged "an" as 0 or 1 and defaults to true.
        /// </summary>
        [StylePropName("anno")]
        [Description("")]
        [StylePropCategory("bydef")]
        [TypeConverter(typeof(BooleanTypeConverter))]
        [XmlAttribute("Anno")]
        public Boolean Anno { get; set; }

        #endregion
    }
}
