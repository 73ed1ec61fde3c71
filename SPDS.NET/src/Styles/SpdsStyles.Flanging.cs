/*
 * Holds the settings for three entity styles, FragmentMark, LevelMark and HoleFilling, each
 * derived from BaseStyleClass. Each class can be built three ways: with fixed defaults, from
 * attributes of an XML reader, or by Init from an array of entries that each start with a
 * two-letter key. XDataString writes the stored settings back as key-prefixed entries joined by
 * '|', using the same keys Init recognizes. Both sides use invariant-culture numbers, so decimals
 * always use a dot. Every construction path ends with SetCorrectTrue, while Init calls
 * SetCorrectFalse when the type entry names another entity kind or any conversion throws.
 */
using System;
using System.ComponentModel;
using System.Globalization;
using SPDS.NET.Properties;
using SPDS.NET.Entities;
using SPDS.NET.Helpers;
using Autodesk.AutoCAD.ApplicationServices;
using Autodesk.AutoCAD.Colors;

namespace SPDS.NET.Styles
{
    #region Flanging Classes
    /// <summary>
    /// Style bound to EntityTypeEnum.FragmentMark. Besides the common keys id, nm, ln, tp, lc, cm,
    /// ci and us, its Init and XDataString share the keys th, ts, ov, oh, ml, rd and an.
    /// </summary>
    public class FragmentMarkStyleClass : BaseStyleClass
    {
        /// <summary>
        /// Seeds fixed defaults and marks the object correct, so a fresh style is usable without
        /// any Init call. Locked is cleared explicitly.
        /// </summary>
        public FragmentMarkStyleClass() :
            base(EntityTypeEnum.FragmentMark)
        {
            this.TextHeight = 3.5;
            this.TextStyle = ConstantClass.TextStyleName;
            this.Locked = false;
            this.OffsetVertical = 0.9;
            this.OffsetHorizontal = 1.5;
            this.MinLine = 4;
            this.Radius = 5;
            this.Anno = true;
            this.SetCorrectTrue();
        }
        /// <summary>
        /// Loads settings from attributes of the current XML element. The attribute names match the
        /// XmlAttribute names on the properties below, so output written through those attributes
        /// reads back here. Locked and UserScale are not touched by this constructor.
        /// </summary>
        public FragmentMarkStyleClass(System.Xml.XmlReader reader) :
            base(reader, EntityTypeEnum.FragmentMark)
        {
            this.TextHeight = XmlReaderHelper.ReadDouble(reader, "TextHeight");
            this.TextStyle = XmlReaderHelper.ReadText(reader, "TextStyle");
            this.OffsetVertical = XmlReaderHelper.ReadDouble(reader, "OffsetVertical");
            this.OffsetHorizontal = XmlReaderHelper.ReadDouble(reader, "OffsetHorizontal");
            this.MinLine = XmlReaderHelper.ReadDouble(reader, "MinLine");
            this.Radius = XmlReaderHelper.ReadDouble(reader, "Radius");
            this.Anno = XmlReaderHelper.ReadBool(reader, "Anno");
            this.SetCorrectTrue();
        }
        /// <summary>
        /// Parses entries made of a two-letter key followed by the value: for example "th3.5" sets
        /// TextHeight to 3.5 and "lc1" sets Locked to true. A null array, a null entry or any
        /// failed conversion lands in the catch and marks the style incorrect. Values assigned
        /// before the failure are kept.
        /// </summary>
        public override void Init(string[] data)
        {
            try
            {
                // Color needs both a method and an index, so the two are buffered here instead of
                // being applied directly. ci stays 256 until a ci entry arrives. ColorMethod.None
                // means no cm entry has been seen yet, so Color keeps its current value.
                ColorMethod cm = ColorMethod.None;
                short ci = 256;
                // Entries are handled in array order, so when a key repeats, the later entry wins.
                foreach (string s in data)
                {
                    // Entries of two characters or fewer carry no value and are skipped. For
                    // example, a Name written empty comes out as "nm" and leaves the current Name
                    // in place.
                    if (s.Length > 2)
                    {
                        // Every key is exactly two characters; the value is the rest of the entry.
                        int len = 2;
                        switch (s.Substring(0, len))
                        {
                            case "id": this.SetID(Convert.ToInt64(s.Substring(len, s.Length - len), CultureInfo.InvariantCulture));
                                break;
                            // The name is taken verbatim, with no trimming.
                            case "nm": this.Name = s.Substring(len, s.Length - len);
                                break;
                            case "th": this.TextHeight = Convert.ToDouble(s.Substring(len, s.Length - len), CultureInfo.InvariantCulture);
                                break;
                            case "ts": this.TextStyle = s.Substring(len, s.Length - len);
                                break;
                            case "ln": this.LayerName = s.Substring(len, s.Length - len);
                                break;
                            // Guards against data written for another style kind. On a mismatch
                            // the object is marked incorrect and Init returns before
                            // SetCorrectTrue. The cast accepts any integer, so only this
                            // comparison rejects foreign data. XDataString writes tp first, so
                            // when its output is parsed nothing else is assigned before this
                            // check.
                            case "tp": this.StyleType = (EntityTypeEnum)Convert.ToInt32(s.Substring(len, s.Length - len), CultureInfo.InvariantCulture);
                                if (this.StyleType != EntityTypeEnum.FragmentMark)
                                {
                                    this.SetCorrectFalse();
                                    return;
                                }
                                break;
                            // Flags are stored as integers: any nonzero value such as "lc2"
                            // becomes true and "lc0" becomes false. A non-integer such as "lctrue"
                            // throws and fails the whole Init.
                            case "lc": this.Locked = Convert.ToBoolean(Convert.ToInt32(s.Substring(len, s.Length - len), CultureInfo.InvariantCulture));
                                break;
                            case "cm": cm = (ColorMethod)Convert.ToInt32(s.Substring(len, s.Length - len), CultureInfo.InvariantCulture);
                                break;
                            // ci is a short, so a value outside -32768..32767 throws
                            // OverflowException and fails Init.
                            case "ci": ci = Convert.ToInt16(s.Substring(len, s.Length - len), CultureInfo.InvariantCulture);
                                break;
                            case "ov": this.OffsetVertical = Convert.ToDouble(s.Substring(len, s.Length - len), CultureInfo.InvariantCulture);
                                break;
                            case "oh": this.OffsetHorizontal = Convert.ToDouble(s.Substring(len, s.Length - len), CultureInfo.InvariantCulture);
                                break;
                            case "ml": this.MinLine = Convert.ToDouble(s.Substring(len, s.Length - len), CultureInfo.InvariantCulture);
                                break;
                            case "rd": this.Radius = Convert.ToDouble(s.Substring(len, s.Length - len), CultureInfo.InvariantCulture);
                                break;
                            // an and us end with continue instead of break, so the color check
                            // below is skipped on those two entries. All the break cases above
                            // fall through to it.
                            case "an": this.Anno = Convert.ToBoolean(Convert.ToInt32(s.Substring(len, s.Length - len), CultureInfo.InvariantCulture));
                                continue;
                            case "us": this.UserScale = Convert.ToDouble(s.Substring(len, s.Length - len), CultureInfo.InvariantCulture);
                                continue;
                        }
                    }
                    // Runs after every entry that leaves the switch by break, has an unknown key,
                    // or is too short. Trace for XDataString order: after "cm…" Color becomes
                    // FromColorIndex(cm, 256), after "ci…" it is rebuilt with the real index, and
                    // later break entries rebuild it again from the same pair.
                    if (cm != ColorMethod.None)
                    {
                        this.Color = Color.FromColorIndex(cm, ci);
                    }
                }
                // Reached only when no entry threw and no type mismatch returned early.
                this.SetCorrectTrue();
            }
            catch
            {
                this.SetCorrectFalse();
            }
        }
        /// <summary>
        /// Builds the string Init parses: each setting is its key plus its value, separated by '|',
        /// with no separator after the final us entry. The type entry comes from the constant
        /// FragmentMark rather than from StyleType, so it always passes this class's Init type
        /// check.
        /// </summary>
        public override string XDataString()
        {
            // Invariant formatting keeps 1.5 as "1.5" in any locale, matching the invariant
            // Convert calls in Init.
            string data = string.Concat("tp", ((int)EntityTypeEnum.FragmentMark).ToString(CultureInfo.InvariantCulture), "|");
            data += "id" + this.ID.ToString(CultureInfo.InvariantCulture) + "|";
            data += "nm" + this.Name + "|";
            data += "th" + this.TextHeight.ToString(CultureInfo.InvariantCulture) + "|";
            data += "ts" + this.TextStyle + "|";
            data += "ln" + this.LayerName + "|";
            // Color is written as its method and index separately, the two pieces Init buffers and
            // then recombines with Color.FromColorIndex.
            data += "cm" + ((int)this.Color.ColorMethod).ToString(CultureInfo.InvariantCulture) + "|";
            data += "ci" + this.Color.ColorIndex.ToString(CultureInfo.InvariantCulture) + "|";
            // Booleans are written as 0 or 1 because Init reads them back through Convert.ToInt32.
            data += "lc" + Convert.ToInt32(this.Locked).ToString(CultureInfo.InvariantCulture) + "|";
            data += "ov" + this.OffsetVertical.ToString(CultureInfo.InvariantCulture) + "|";
            data += "oh" + this.OffsetHorizontal.ToString(CultureInfo.InvariantCulture) + "|";
            data += "ml" + this.MinLine.ToString(CultureInfo.InvariantCulture) + "|";
            data += "rd" + this.Radius.ToString(CultureInfo.InvariantCulture) + "|";
            data += "an" + Convert.ToInt32(this.Anno).ToString(CultureInfo.InvariantCulture) + "|";
            data += "us" + this.UserScale.ToString(CultureInfo.InvariantCulture);
            return data;
        }
        /// <summary>
        /// Annotative flag, stored as 0/1 under "an". XmlAttribute fixes the serialized name to the
        /// one the reader constructor reads. BooleanTypeConverter handles its type conversion.
        /// </summary>
        [StylePropCategory("bydef"), StylePropName("anno"), Description(ConstantClass.ReportAnnotativeParam), System.ComponentModel.TypeConverter(typeof(BooleanTypeConverter)),
            System.Xml.Serialization.XmlAttribute("Anno")]
        public bool Anno { get; set; }
        [StylePropCategory("bydef"), StylePropName("textheight"), Description(ConstantClass.ReportTextHeightParam), System.Xml.Serialization.XmlAttribute("TextHeight")]
        public double TextHeight { get; set; }
        /// <summary>
        /// Its type conversion goes through TextStyleNameConverter. XDataString writes the name
        /// as-is after "ts".
        /// </summary>
        [StylePropCategory("bydef"), StylePropName("textstyle"), Description(ConstantClass.ReportTextStyleParam), System.ComponentModel.TypeConverter(
            typeof(TextStyleNameConverter)), System.Xml.Serialization.XmlAttribute("TextStyle")]
        public string TextStyle { get; set; }
        /// <summary>
        /// Written under "rd"; the default constructor sets 5.
        /// </summary>
        [StylePropCategory("bydef"), StylePropName("fragmentradius"), Description(ConstantClass.ReportFragRadiusParam), System.Xml.Serialization.XmlAttribute
            ("Radius")]
        public double Radius { get; set; }
        /// <summary>
        /// Written under "ov". It sits in the "global" category rather than "bydef", like the two
        /// properties after it.
        /// </summary>
        [StylePropCategory("global"), StylePropName("offsetvert"), Description(ConstantClass.ReportOffsetVerticalParam), System.Xml.Serialization.XmlAttribute
            ("OffsetVertical")]
        public double OffsetVertical { get; set; }
        /// <summary>
        /// Written under "oh"; the default is 1.5, unlike the level-mark style's 0.9.
        /// </summary>
        [StylePropCategory("global"), StylePropName("offsethor"), Description(ConstantClass.ReportOffsetHorizontalParam), System.Xml.Serialization.XmlAttribute
            ("OffsetHorizontal")]
        public double OffsetHorizontal { get; set; }
        /// <summary>
        /// Written under "ml"; the default constructor sets 4.
        /// </summary>
        [StylePropCategory("global"), StylePropName("minline"), Description(ConstantClass.ReportMinLineParam), System.Xml.Serialization.XmlAttribute(
            "MinLine")]
        public double MinLine { get; set; }
    }
    /// <summary>
    /// Style bound to EntityTypeEnum.LevelMark, with the largest setting set here: two text
    /// heights, offsets, base and line extensions, arrow values, precision, a float measurement
    /// scale, ShowPlus and an integer Height.
    /// </summary>
    public class LevelMarkStyleClass : BaseStyleClass
    {
        /// <summary>
        /// Defaults: 0.001 needs the f suffix because MeasurementScale is a float. Precision 3 and
        /// Height 7 are integers.
        /// </summary>
        public LevelMarkStyleClass() :
            base(EntityTypeEnum.LevelMark)
        {
            this.TextHeight = 3.5;
            this.TextStyle = ConstantClass.TextStyleName;
            this.Locked = false;
            this.OffsetVertical = 0.9;
            this.OffsetHorizontal = 0.9;
            this.BaseLineExtension = 1.5;
            this.LineExtension = 1.5;
            this.ArrowThin = 0;
            this.ArrowSize = 3;
            this.MeasurementScale = 0.001f;
            this.SmallTextHeight = 2.5;
            this.ShowPlus = true;
            this.Precision = 3;
            this.Height = 7;
            this.Anno = true;
            this.SetCorrectTrue();
        }
        /// <summary>
        /// Precision and Height go through ReadInt and MeasurementScale through ReadFloat, matching
        /// the property types. The other numeric values are read as doubles.
        /// </summary>
        public LevelMarkStyleClass(System.Xml.XmlReader reader) :
            base(reader, EntityTypeEnum.LevelMark)
        {
            this.TextHeight = XmlReaderHelper.ReadDouble(reader, "TextHeight");
            this.TextStyle = XmlReaderHelper.ReadText(reader, "TextStyle");
            this.OffsetVertical = XmlReaderHelper.ReadDouble(reader, "OffsetVertical");
            this.OffsetHorizontal = XmlReaderHelper.ReadDouble(reader, "OffsetHorizontal");
            this.BaseLineExtension = XmlReaderHelper.ReadDouble(reader, "BaseLineExtension");
            this.LineExtension = XmlReaderHelper.ReadDouble(reader, "LineExtension");
            this.ArrowThin = XmlReaderHelper.ReadDouble(reader, "ArrowThin");
            this.ArrowSize = XmlReaderHelper.ReadDouble(reader, "ArrowSize");
            this.SmallTextHeight = XmlReaderHelper.ReadDouble(reader, "SmallTextHeight");
            this.Precision = XmlReaderHelper.ReadInt(reader, "Precision");
            this.MeasurementScale = XmlReaderHelper.ReadFloat(reader, "MeasurementScale");
            this.Height = XmlReaderHelper.ReadInt(reader, "Height");
            this.ShowPlus = XmlReaderHelper.ReadBool(reader, "ShowPlus");
            this.Anno = XmlReaderHelper.ReadBool(reader, "Anno");
            this.SetCorrectTrue();
        }
        /// <summary>
        /// Uses the same key scheme as the fragment-mark Init, adding be, le, at, as, sh, sp, pr,
        /// ht and ms. Here nearly every case ends with continue, which skips the color check below
        /// for that entry.
        /// </summary>
        public override void Init(string[] data)
        {
            try
            {
                ColorMethod cm = ColorMethod.None;
                short ci = 256;
                foreach (string s in data)
                {
                    if (s.Length > 2)
                    {
                        int len = 2;
                        switch (s.Substring(0, len))
                        {
                            case "id": this.SetID(Convert.ToInt64(s.Substring(len, s.Length - len), CultureInfo.InvariantCulture));
                                continue;
                            case "nm": this.Name = s.Substring(len, s.Length - len);
                                continue;
                            case "th": this.TextHeight = Convert.ToDouble(s.Substring(len, s.Length - len), CultureInfo.InvariantCulture);
                                continue;
                            case "ts": this.TextStyle = s.Substring(len, s.Length - len);
                                continue;
                            case "ln": this.LayerName = s.Substring(len, s.Length - len);
                                continue;
                            // Same guard as the other styles: a foreign type marks the object
                            // incorrect and returns early, before SetCorrectTrue.
                            case "tp": this.StyleType = (EntityTypeEnum)Convert.ToInt32(s.Substring(len, s.Length - len), CultureInfo.InvariantCulture);
                                if (this.StyleType != EntityTypeEnum.LevelMark)
                                {
                                    this.SetCorrectFalse();
                                    return;
                                }
                                continue;
                            case "lc": this.Locked = Convert.ToBoolean(Convert.ToInt32(s.Substring(len, s.Length - len), CultureInfo.InvariantCulture));
                                continue;
                            case "ov": this.OffsetVertical = Convert.ToDouble(s.Substring(len, s.Length - len), CultureInfo.InvariantCulture);
                                continue;
                            case "oh": this.OffsetHorizontal = Convert.ToDouble(s.Substring(len, s.Length - len), CultureInfo.InvariantCulture);
                                continue;
                            case "be": this.BaseLineExtension = Convert.ToDouble(s.Substring(len, s.Length - len), CultureInfo.InvariantCulture);
                                continue;
                            case "le": this.LineExtension = Convert.ToDouble(s.Substring(len, s.Length - len), CultureInfo.InvariantCulture);
                                continue;
                            case "at": this.ArrowThin = Convert.ToDouble(s.Substring(len, s.Length - len), CultureInfo.InvariantCulture);
                                continue;
                            // as is the only case ending with break, so it reaches the color
                            // check. Trace for XDataString order: cm and ci come before as, so
                            // handling "as3" builds Color from the stored pair.
                            case "as": this.ArrowSize = Convert.ToDouble(s.Substring(len, s.Length - len), CultureInfo.InvariantCulture);
                                break;
                            case "sh": this.SmallTextHeight = Convert.ToDouble(s.Substring(len, s.Length - len), CultureInfo.InvariantCulture);
                                continue;
                            case "sp": this.ShowPlus = Convert.ToBoolean(Convert.ToInt32(s.Substring(len, s.Length - len), CultureInfo.InvariantCulture));
                                continue;
                            // Precision and Height are parsed as integers, so an entry like
                            // "pr2.5" throws FormatException and the whole Init fails.
                            case "pr": this.Precision = Convert.ToInt32(s.Substring(len, s.Length - len), CultureInfo.InvariantCulture);
                                continue;
                            case "cm": cm = (ColorMethod)Convert.ToInt32(s.Substring(len, s.Length - len), CultureInfo.InvariantCulture);
                                continue;
                            case "ci": ci = Convert.ToInt16(s.Substring(len, s.Length - len), CultureInfo.InvariantCulture);
                                continue;
                            case "an": this.Anno = Convert.ToBoolean(Convert.ToInt32(s.Substring(len, s.Length - len), CultureInfo.InvariantCulture));
                                continue;
                            case "us": this.UserScale = Convert.ToDouble(s.Substring(len, s.Length - len), CultureInfo.InvariantCulture);
                                continue;
                            case "ht": this.Height = Convert.ToInt32(s.Substring(len, s.Length - len), CultureInfo.InvariantCulture);
                                continue;
                            // Parsed as a float to match the property: "ms0.001" gives 0.001f.
                            case "ms": this.MeasurementScale = Convert.ToSingle(s.Substring(len, s.Length - len), CultureInfo.InvariantCulture);
                                continue;
                        }
                    }
                    // Reached only after the as entry, an unknown key, or an entry of two
                    // characters or fewer, because every other case continues past it. Without one
                    // of those, a cm entry leaves Color unchanged.
                    if (cm != ColorMethod.None)
                    {
                        this.Color = Color.FromColorIndex(cm, ci);
                    }
                }
                this.SetCorrectTrue();
            }
            catch
            {
                this.SetCorrectFalse();
            }
        }
        /// <summary>
        /// Writes tp from StyleType, unlike the fragment-mark version, and ends every entry, the
        /// last included, with '|'. A split on '|' therefore yields a final empty entry, which Init
        /// skips by length; that entry still reaches the color check.
        /// </summary>
        public override string XDataString()
        {
            string data = "tp" + ((int)this.StyleType).ToString(CultureInfo.InvariantCulture) + "|";
            data += "id" + this.ID.ToString(CultureInfo.InvariantCulture) + "|";
            data += "nm" + this.Name + "|";
            data += "th" + this.TextHeight.ToString(CultureInfo.InvariantCulture) + "|";
            data += "ts" + this.TextStyle + "|";
            data += "ln" + this.LayerName + "|";
            data += "cm" + ((int)this.Color.ColorMethod).ToString(CultureInfo.InvariantCulture) + "|";
            data += "ci" + this.Color.ColorIndex.ToString() + "|";
            data += "lc" + Convert.ToInt32(this.Locked).ToString(CultureInfo.InvariantCulture) + "|";
            data += "ov" + this.OffsetVertical.ToString(CultureInfo.InvariantCulture) + "|";
            data += "oh" + this.OffsetHorizontal.ToString(CultureInfo.InvariantCulture) + "|";
            data += "be" + this.BaseLineExtension.ToString(CultureInfo.InvariantCulture) + "|";
            data += "le" + this.LineExtension.ToString(CultureInfo.InvariantCulture) + "|";
            data += "at" + this.ArrowThin.ToString(CultureInfo.InvariantCulture) + "|";
            data += "as" + this.ArrowSize.ToString(CultureInfo.InvariantCulture) + "|";
            data += "sh" + this.SmallTextHeight.ToString(CultureInfo.InvariantCulture) + "|";
            data += "sp" + Convert.ToInt32(this.ShowPlus).ToString(CultureInfo.InvariantCulture) + "|";
            data += "pr" + this.Precision.ToString(CultureInfo.InvariantCulture) + "|";
            data += "an" + Convert.ToInt32(this.Anno).ToString(CultureInfo.InvariantCulture) + "|";
            data += "us" + this.UserScale.ToString(CultureInfo.InvariantCulture) + "|";
            data += "ht" + this.Height.ToString(CultureInfo.InvariantCulture) + "|";
            // Written with invariant culture to match Convert.ToSingle in Init.
            data += "ms" + this.MeasurementScale.ToString(CultureInfo.InvariantCulture) + "|";
            return data;
        }
        /// <summary>
        /// Annotative flag, stored as 0/1 under "an".
        /// </summary>
        [StylePropCategory("bydef"), StylePropName("anno"), Description(ConstantClass.ReportAnnotativeParam), System.ComponentModel.TypeConverter(typeof(BooleanTypeConverter)),
            System.Xml.Serialization.XmlAttribute("Anno")]
        public bool Anno { get; set; }
        [StylePropCategory("bydef"), StylePropName("textheight"), Description(ConstantClass.ReportTextHeightParam), System.Xml.Serialization.XmlAttribute("TextHeight")]
        public double TextHeight { get; set; }
        [StylePropCategory("bydef"), StylePropName("textstyle"), Description(ConstantClass.ReportTextStyleParam), System.ComponentModel.TypeConverter(
            typeof(TextStyleNameConverter)), System.Xml.Serialization.XmlAttribute("TextStyle")]
        public string TextStyle { get; set; }
        /// <summary>
        /// Written under "as"; in Init it is the one entry whose handling also applies the buffered
        /// color.
        /// </summary>
        [StylePropCategory("bydef"), StylePropName("arrowsize"), Description(ConstantClass.ReportArrowSizeParam), System.Xml.Serialization.XmlAttribute("ArrowSize")]
        public double ArrowSize { get; set; }
        /// <summary>
        /// Written under "ov"; the default is 0.9 in both directions.
        /// </summary>
        [StylePropCategory("global"), StylePropName("offsetvert"), Description(ConstantClass.ReportVerticalOffsetParam), System.Xml.Serialization.XmlAttribute
            ("OffsetVertical")]
        public double OffsetVertical { get; set; }
        [StylePropCategory("global"), StylePropName("offsethor"), Description(ConstantClass.ReportHorizontalOffsetParam), System.Xml.Serialization.XmlAttribute
            ("OffsetHorizontal")]
        public double OffsetHorizontal { get; set; }
        /// <summary>
        /// Written under "be"; paired with LineExtension ("le"), and both default to 1.5.
        /// </summary>
        [StylePropCategory("global"), StylePropName("baselineext"), Description(ConstantClass.ReportBaseLineExtParam), System.Xml.Serialization.XmlAttribute
            ("BaseLineExtension")]
        public double BaseLineExtension { get; set; }
        [StylePropCategory("global"), StylePropName("lineext"), Description(ConstantClass.ReportLineExtParam), System.Xml.Serialization.XmlAttribute(
            "LineExtension")]
        public double LineExtension { get; set; }
        /// <summary>
        /// Written under "at"; the default constructor sets 0.
        /// </summary>
        [StylePropCategory("global"), StylePropName("arrowthin"), Description(ConstantClass.ReportArrowThin), System.Xml.Serialization.XmlAttribute(
            "ArrowThin")]
        public double ArrowThin { get; set; }
        /// <summary>
        /// Written under "sh"; defaults to 2.5, below the 3.5 of TextHeight.
        /// </summary>
        [StylePropCategory("global"), StylePropName("stextheight"), Description(ConstantClass.ReportSmallTextHeightParam), System.
            Xml.Serialization.XmlAttribute("SmallTextHeight")]
        public double SmallTextHeight { get; set; }
        /// <summary>
        /// Written as 0/1 under "sp"; Init treats any nonzero integer as true.
        /// </summary>
        [StylePropCategory("global"), StylePropName("showplus"), Description(ConstantClass.ReportShowPlusParam), System.ComponentModel.TypeConverter(
            typeof(BooleanTypeConverter)), System.Xml.Serialization.XmlAttribute("ShowPlus")]
        public bool ShowPlus { get; set; }
        /// <summary>
        /// Integer written under "pr". XML loading uses ReadInt, and a decimal value in the XData
        /// string fails Init.
        /// </summary>
        [StylePropCategory("bydef"), StylePropName("precision"), Description(ConstantClass.ReportPrecisionParam), System.Xml.Serialization.XmlAttribute
            ("Precision")]
        public int Precision { get; set; }
        /// <summary>
        /// Float written under "ms"; it is the only float setting in these styles.
        /// </summary>
        [StylePropCategory("bydef"), StylePropName("measurementscale"), Description(ConstantClass.ReportMeasurementScaleParam), System.Xml.Serialization.
            XmlAttribute("MeasurementScale")]
        public float MeasurementScale { get; set; }
        /// <summary>
        /// Integer written under "ht"; the default is 7.
        /// </summary>
        [StylePropCategory("bydef"), StylePropName("height"), Description(ConstantClass.ReportHeightParam), System.Xml.Serialization.XmlAttribute(
            "Height")]
        public int Height { get; set; }
    }
    /// <summary>
    /// Style bound to EntityTypeEnum.HoleFilling, with no text settings: an axis offset, a thread
    /// flag, a thread position and the annotative flag.
    /// </summary>
    public class HoleFillingStyleClass : BaseStyleClass
    {
        /// <summary>
        /// Defaults: axis offset 2, thread off, thread position 45, annotative on.
        /// </summary>
        public HoleFillingStyleClass() :
            base(EntityTypeEnum.HoleFilling)
        {
            this.OffsetAxis = 2;
            this.Thread = false;
            this.ThreadPosition = 45;
            this.Anno = true;
            this.SetCorrectTrue();
        }
        /// <summary>
        /// Reads the four style-specific attributes; the names match the XmlAttribute names on the
        /// properties below.
        /// </summary>
        public HoleFillingStyleClass(System.Xml.XmlReader reader) :
            base(reader, EntityTypeEnum.HoleFilling)
        {
            this.OffsetAxis = XmlReaderHelper.ReadDouble(reader, "OffsetAxis");
            this.ThreadPosition = XmlReaderHelper.ReadDouble(reader, "ThreadPosition");
            this.Thread = XmlReaderHelper.ReadBool(reader, "Thread");
            this.Anno = XmlReaderHelper.ReadBool(reader, "Anno");
            this.SetCorrectTrue();
        }
        /// <summary>
        /// Uses the same key scheme with the added keys oa, tr and td. Every case here ends with
        /// break, so the color check runs after each entry.
        /// </summary>
        public override void Init(string[] data)
        {
            try
            {
                ColorMethod cm = ColorMethod.None;
                short ci = 256;
                foreach (string s in data)
                {
                    if (s.Length > 2)
                    {
                        int len = 2;
                        switch (s.Substring(0, len))
                        {
                            case "id": this.SetID(Convert.ToInt64(s.Substring(len, s.Length - len), CultureInfo.InvariantCulture));
                                break;
                            case "nm": this.Name = s.Substring(len, s.Length - len);
                                break;
                            case "ln": this.LayerName = s.Substring(len, s.Length - len);
                                break;
                            case "tp": this.StyleType = (EntityTypeEnum)Convert.ToInt32(s.Substring(len, s.Length - len), CultureInfo.InvariantCulture);
                                if (this.StyleType != EntityTypeEnum.HoleFilling)
                                {
                                    this.SetCorrectFalse();
                                    return;
                                }
                                break;
                            case "lc": this.Locked = Convert.ToBoolean(Convert.ToInt32(s.Substring(len, s.Length - len), CultureInfo.InvariantCulture));
                                break;
                            case "oa": this.OffsetAxis = Convert.ToDouble(s.Substring(len, s.Length - len), CultureInfo.InvariantCulture);
                                break;
                            // Key pairing to watch: tr holds ThreadPosition, while td holds the
                            // Thread flag.
                            case "tr": this.ThreadPosition = Convert.ToDouble(s.Substring(len, s.Length - len), CultureInfo.InvariantCulture);
                                break;
                            case "td": this.Thread = Convert.ToBoolean(Convert.ToInt32(s.Substring(len, s.Length - len), CultureInfo.InvariantCulture));
                                break;
                            case "cm": cm = (ColorMethod)Convert.ToInt32(s.Substring(len, s.Length - len), CultureInfo.InvariantCulture);
                                break;
                            case "ci": ci = Convert.ToInt16(s.Substring(len, s.Length - len), CultureInfo.InvariantCulture);
                                break;
                            case "an": this.Anno = Convert.ToBoolean(Convert.ToInt32(s.Substring(len, s.Length - len), CultureInfo.InvariantCulture));
                                break;
                            case "us": this.UserScale = Convert.ToDouble(s.Substring(len, s.Length - len), CultureInfo.InvariantCulture);
                                break;
                        }
                    }
                    // Trace for XDataString order: cm is followed directly by ci, so Color is
                    // first built with index 256 and then rebuilt with the real index on the next
                    // entry.
                    if (cm != ColorMethod.None)
                    {
                        this.Color = Color.FromColorIndex(cm, ci);
                    }
                }
                this.SetCorrectTrue();
            }
            catch
            {
                this.SetCorrectFalse();
            }
        }
        /// <summary>
        /// Writes tp from StyleType and leaves no separator after the final us entry. There are no
        /// text keys, so th and ts are absent.
        /// </summary>
        public override string XDataString()
        {
            string data = "tp" + ((int)this.StyleType).ToString(CultureInfo.InvariantCulture) + "|";
            data += "id" + this.ID.ToString(CultureInfo.InvariantCulture) + "|";
            data += "nm" + this.Name + "|";
            data += "ln" + this.LayerName + "|";
            data += "cm" + ((int)this.Color.ColorMethod).ToString(CultureInfo.InvariantCulture) + "|";
            data += "ci" + this.Color.ColorIndex.ToString(CultureInfo.InvariantCulture) + "|";
            data += "lc" + Convert.ToInt32(this.Locked).ToString(CultureInfo.InvariantCulture) + "|";
            // OffsetAxis, ThreadPosition and Thread follow the color and lock entries, in the same
            // keys Init parses.
            data += "oa" + this.OffsetAxis.ToString(CultureInfo.InvariantCulture) + "|";
            data += "tr" + this.ThreadPosition.ToString(CultureInfo.InvariantCulture) + "|";
            data += "td" + Convert.ToInt32(this.Thread).ToString(CultureInfo.InvariantCulture) + "|";
            data += "an" + Convert.ToInt32(this.Anno).ToString(CultureInfo.InvariantCulture) + "|";
            data += "us" + this.UserScale.ToString(CultureInfo.InvariantCulture);
            return data;
        }
        /// <summary>
        /// Annotative flag, stored as 0/1 under "an".
        /// </summary>
        [StylePropCategory("bydef"), StylePropName("anno"), Description(ConstantClass.ReportAnnotativeParam), System.ComponentModel.TypeConverter(typeof(BooleanTypeConverter)),
            System.Xml.Serialization.XmlAttribute("Anno")]
        public bool Anno { get; set; }
        /// <summary>
        /// Written under "oa"; "global" category.
        /// </summary>
        [StylePropCategory("global"), StylePropName("offsetaxis"), Description(ConstantClass.ReportOffsetAxisParam), System.Xml.Serialization.XmlAttribute(
            "OffsetAxis")]
        public double OffsetAxis { get; set; }
        /// <summary>
        /// Written under "tr", not "td".
        /// </summary>
        [StylePropCategory("global"), StylePropName("tpos"), Description(ConstantClass.ReportThreadPositionParam), System.Xml.Serialization.XmlAttribute(
            "ThreadPosition")]
        public double ThreadPosition { get; set; }
        /// <summary>
        /// Written as 0/1 under "td"; Init maps any nonzero integer to true.
        /// </summary>
        [StylePropCategory("bydef"), StylePropName("thread"), Description(ConstantClass.ReportThreadParam), System.ComponentModel.TypeConverter(typeof(
            BooleanTypeConverter)), System.Xml.Serialization.XmlAttribute("Thread")]
        public bool Thread { get; set; }
    }
    #endregion
}
