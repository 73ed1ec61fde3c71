/*
 * Stores the drawing style of a crested leader and moves it between three forms: property
 * defaults, an XML element, and a pipe-separated extended-data string. The parameterless
 * constructor fills in defaults, while the XmlReader constructor reads each attribute by the same
 * name that its XmlAttribute declares. XDataString writes each field as a two-letter key followed
 * by its value. Init reads entries in that same form back into the object. Both Init and the
 * constructors finish by setting the validity flag through SetCorrectTrue or SetCorrectFalse, so
 * callers can check whether loading worked.
 */
using Autodesk.AutoCAD.Colors;
using Autodesk.AutoCAD.DatabaseServices;
using SPDS.NET.Helpers;
using System;
using System.ComponentModel;
using System.Globalization;
using System.Windows.Media;
using System.Xml;
using System.Xml.Serialization;

namespace SPDS.NET.Styles
{
    /// <summary>
    /// Extends the shared base style with the leader's text, offset, arrow and angle settings. The
    /// base supplies ID, Name, LayerName, Color, Locked, StyleType and UserScale, which the
    /// serialization methods here also read and write.
    /// </summary>
    public class CrestedLeaderStyleClass : BaseStyleClass
    {
        /// <summary>
        /// Written to extended data under the key "an" as 0 or 1, and read back as true for any
        /// nonzero integer.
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
        [TypeConverter(typeof(TextStyleNameConverter))]
        [XmlAttribute("TextStyle")]
        public string TextStyle { get; set; }

        /// <summary>
        /// The two offsets fall in the "global" category, while the other properties here fall in
        /// "bydef". Both offsets are written as invariant-culture doubles under "ov" and "oh".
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

        [StylePropName("arrowsize")]
        [Description("Размер стрелки")]
        [StylePropCategory("bydef")]
        [XmlAttribute("ArrowSize")]
        public double ArrowSize { get; set; }

        /// <summary>
        /// The XML attribute is named "AngularStep", not after the property. The XmlReader
        /// constructor reads that exact name, so renaming it here requires the same change there.
        /// </summary>
        [StylePropName("leaderanglestep")]
        [Description("Шаг угла наклона линии выноски")]
        [StylePropCategory("bydef")]
        [TypeConverter(typeof(EnumTypesConverter))]
        [XmlAttribute("AngularStep")]
        public AngleStepEnum AngleStep { get; set; }

        /// <summary>
        /// The XML attribute name is lower case, and the XmlReader constructor reads the same
        /// lower-case name.
        /// </summary>
        [StylePropName("leaderangle")]
        [Description("Угол линии выноски")]
        [StylePropCategory("bydef")]
        [XmlAttribute("leaderangle")]
        public double LeaderAngle { get; set; }
        
        [StylePropName("textalign")]
        [Description("Выравнивание текста")]
        [StylePropCategory("bydef")]
        [TypeConverter(typeof(EnumTypesConverter))]
        [XmlAttribute("TextAlignment")]
        public AlignmentSideEnum TextAlignment { get; set; }
        
        [StylePropName("symboltype")]
        [Description("Тип стрелки")]
        [StylePropCategory("bydef")]
        [TypeConverter(typeof(EnumTypesConverter))]
        [XmlAttribute("ArrowType")]
        public ArrowEnum ArrowType { get; set; }
        
        /// <summary>
        /// Passes CrestedLeader to the base as the style type, so Init later accepts only a "tp"
        /// entry with that type code. The object is marked valid as soon as the defaults are in
        /// place.
        /// </summary>
        public CrestedLeaderStyleClass() : base(EntityTypeEnum.CrestedLeader)
        {
            this.TextHeight = 3.5;
            this.TextStyle = ConstantClass.TextStyleName;
            this.Locked = false;
            this.OffsetVertical = 0.9;
            this.OffsetHorizontal = 1.5;
            this.TextAlignment = AlignmentSideEnum.Center;
            this.ArrowSize = 3;
            this.AngleStep = AngleStepEnum.Arbitrary;
            this.LeaderAngle = 45;
            this.ArrowType = ArrowEnum.Arrow;
            this.Anno = true;
            SetCorrectTrue();
        }

        /// <summary>
        /// The base constructor runs first on the same reader, and then this body reads this type's
        /// attributes. Every key here must match the property's XmlAttribute name exactly, such as
        /// "AngularStep" and "leaderangle".
        /// </summary>
        public CrestedLeaderStyleClass(XmlReader reader) : base(reader, EntityTypeEnum.CrestedLeader)
        {
            this.TextHeight = XmlReaderHelper.ReadDouble(reader, "TextHeight");
            this.TextStyle = XmlReaderHelper.ReadText(reader, "TextStyle");
            this.OffsetVertical = XmlReaderHelper.ReadDouble(reader, "OffsetVertical");
            this.OffsetHorizontal = XmlReaderHelper.ReadDouble(reader, "OffsetHorizontal");
            this.ArrowSize = XmlReaderHelper.ReadDouble(reader, "ArrowSize");
            this.AngleStep = XmlReaderHelper.ReadEnum<AngleStepEnum>(reader, "AngularStep");
            this.LeaderAngle = XmlReaderHelper.ReadDouble(reader, "leaderangle");
            this.TextAlignment = XmlReaderHelper.ReadEnum<AlignmentSideEnum>(reader, "TextAlignment");
            this.ArrowType = XmlReaderHelper.ReadEnum<ArrowEnum>(reader, "ArrowType");
            this.Anno = XmlReaderHelper.ReadBool(reader, "Anno");
            SetCorrectTrue();
        }

        /// <summary>
        /// Applies the entries in data one by one to the current object, so any key that is absent
        /// keeps its previous value. If parsing throws an exception, the properties set before the
        /// bad entry stay changed, and the object is marked incorrect.
        /// </summary>
        public override void Init(string[] data)
        {
            try
            {
                int index;
                // Color is left untouched until an entry sets colorMethod. Until a "ci" entry
                // arrives, the index stays at 256.
                ColorMethod colorMethod = ColorMethod.None;
                Int16 colorIndex = 256;
                foreach (string s in data)
                {
                    // An entry needs at least one character after its key. An empty value written
                    // as just "nm" or "ln" is therefore skipped, and the existing Name or
                    // LayerName is kept.
                    if (s.Length > 2)
                    {
                        index = 2;
                        switch (s.Substring(0, index))
                        {
                            case "id":
                                this.SetID(Convert.ToInt64(s.Substring(index, s.Length - index), CultureInfo.InvariantCulture));
                                break;
                            case "nm":
                                this.Name = s.Substring(index, s.Length - index);
                                break;
                            case "th":
                                this.TextHeight = Convert.ToDouble(s.Substring(index, s.Length - index), CultureInfo.InvariantCulture);
                                break;
                            case "ts":
                                this.TextStyle = s.Substring(index, s.Length - index);
                                break;
                            case "ln":
                                this.LayerName = s.Substring(index, s.Length - index);
                                break;
                            case "tp":
                                this.StyleType = (EntityTypeEnum)Convert.ToInt32(s.Substring(index, s.Length - index), CultureInfo.InvariantCulture);
                                // StyleType has already been overwritten at this point. Because
                                // XDataString writes "tp" first, a mismatched string stops here
                                // before any other field changes.
                                if (this.StyleType != EntityTypeEnum.CrestedLeader)
                                {
                                    SetCorrectFalse();
                                    return;
                                }
                                break;
                            case "lc":
                                // For example, "lc1" gives true and "lc0" gives false. Any nonzero
                                // number also gives true.
                                this.Locked = Convert.ToBoolean(Convert.ToInt32(s.Substring(index, s.Length - index), CultureInfo.InvariantCulture));
                                break;
                            case "ov":
                                this.OffsetVertical = Convert.ToDouble(s.Substring(index, s.Length - index), CultureInfo.InvariantCulture);
                                break;
                            case "oh":
                                this.OffsetHorizontal = Convert.ToDouble(s.Substring(index, s.Length - index), CultureInfo.InvariantCulture);
                                break;
                            case "ta":
                                // The cast does not check the value, so an integer with no
                                // matching member is stored as it is and does not throw.
                                this.TextAlignment = (AlignmentSideEnum)Convert.ToInt32(s.Substring(index, s.Length - index), CultureInfo.InvariantCulture);
                                break;
                            case "as":
                                this.ArrowSize = Convert.ToDouble(s.Substring(index, s.Length - index), CultureInfo.InvariantCulture);
                                break;
                            case "ls":
                                this.AngleStep = (AngleStepEnum)Convert.ToInt32(s.Substring(index, s.Length - index), CultureInfo.InvariantCulture);
                                break;
                            case "la":
                                this.LeaderAngle = Convert.ToDouble(s.Substring(index, s.Length - index), CultureInfo.InvariantCulture);
                                break;
                            case "at":
                                this.ArrowType = (ArrowEnum)Convert.ToInt32(s.Substring(index, s.Length - index), CultureInfo.InvariantCulture);
                                break;
                            case "cm":
                                colorMethod = (ColorMethod)Convert.ToInt32(s.Substring(index, s.Length - index), CultureInfo.InvariantCulture);
                                break;
                            case "ci":
                                // A value outside the Int16 range throws an OverflowException,
                                // which the catch turns into the incorrect state.
                                colorIndex = Convert.ToInt16(s.Substring(index, s.Length - index), CultureInfo.InvariantCulture);
                                break;
                            case "an":
                                this.Anno = Convert.ToBoolean(Convert.ToInt32(s.Substring(index, s.Length - index), CultureInfo.InvariantCulture));
                                // Skips the color step below. Color was already applied on the
                                // iterations that read "cm" and "ci", so skipping it here changes
                                // nothing.
                                continue;
                            case "us":
                                this.UserScale = Convert.ToDouble(s.Substring(index, s.Length - index), CultureInfo.InvariantCulture);
                                continue;
                        }
                    }
                    // Runs after every entry that does not use continue, once a color method is
                    // known. For example, with "cm" followed by "ci1", the color is first built
                    // with index 256 and then rebuilt with index 1.
                    if (colorMethod != ColorMethod.None)
                    {
                        this.Color = Autodesk.AutoCAD.Colors.Color.FromColorIndex(colorMethod, colorIndex);
                    }
                }
                // Reached only when every entry has parsed without an exception and no type
                // mismatch caused an early return.
                SetCorrectTrue();
            }
            catch
            {
                SetCorrectFalse();
            }
        }

        /// <summary>
        /// Writes the type code first so that Init can reject a string for another style before
        /// reading anything else. Every number uses the invariant culture, so a TextHeight of 3.5
        /// becomes "th3.5" in any locale. Name, TextStyle and LayerName are inserted verbatim.
        /// </summary>
        public override string XDataString()
        {
            string result;
            result = "tp" + ((int)StyleType).ToString(CultureInfo.InvariantCulture) + "|";
            result = result + "id" + ID.ToString(CultureInfo.InvariantCulture) + "|";
            result = result + "nm" + Name + "|";
            result = result + "th" + TextHeight.ToString(CultureInfo.InvariantCulture) + "|";
            result = result + "ts" + TextStyle + "|";
            result = result + "lc" + (Convert.ToInt32(Locked)).ToString(CultureInfo.InvariantCulture) + "|";
            result = result + "ov" + OffsetVertical.ToString(CultureInfo.InvariantCulture) + "|";
            result = result + "oh" + OffsetHorizontal.ToString(CultureInfo.InvariantCulture) + "|";
            result = result + "ta" + ((int)TextAlignment).ToString(CultureInfo.InvariantCulture) + "|";
            result = result + "as" + ArrowSize.ToString(CultureInfo.InvariantCulture) + "|";
            result = result + "ls" + ((int)AngleStep).ToString(CultureInfo.InvariantCulture) + "|";
            result = result + "la" + LeaderAngle.ToString(CultureInfo.InvariantCulture) + "|";
            result = result + "at" + ((int)ArrowType).ToString(CultureInfo.InvariantCulture) + "|";
            result = result + "ln" + LayerName + "|";
            // The color is stored as its method and index, in the same pair of entries that Init
            // combines through FromColorIndex.
            result = result + "cm" + ((int)Color.ColorMethod).ToString(CultureInfo.InvariantCulture) + "|";
            result = result + "ci" + Color.ColorIndex.ToString(CultureInfo.InvariantCulture) + "|";
            result = result + "an" + Convert.ToInt32(Anno).ToString(CultureInfo.InvariantCulture) + "|";
            // The last entry has no trailing separator.
            result = result + "us" + UserScale.ToString(CultureInfo.InvariantCulture);
            return result;
        }
    }

}
