/*
 * Holds the settings of an axis-line style (text height and style, offsets, Izlom lengths and
 * angles, radius, arrow size, annotative flag) and moves them between three forms. They can be
 * filled from defaults, from XML attributes, or from tokens that Init parses. XDataString writes
 * them back as tokens that Init can read again. Each token is a two-letter key followed by its
 * value, and XDataString joins them with '|'. Both constructors and a successful Init finish with
 * SetCorrectTrue. Init calls SetCorrectFalse on a foreign style type or a parse error. The colour
 * is rebuilt from the "cm" and "ci" tokens only after all tokens are read.
 */
using System;
using System.Windows.Forms;
using System.Drawing.Design;
using System.ComponentModel;
using System.Globalization;
using System.Xml.Serialization;
using System.Collections.Generic;

using ACAD=Autodesk.AutoCAD.ApplicationServices.Application;
using AcCm = Autodesk.AutoCAD.Colors;
using SPDS.NET.Helpers;

namespace SPDS.NET.Styles
{

    public class AxisStyleClass : BaseStyleClass
    {
        [XmlIgnore]
        public const string DASHDOT_AXIS = "DASHDOT_axis";
        [XmlIgnore]
        public const string INDEX_C = "c";
        #region Конструкторы
        /// <summary>
        /// Passing AxisLine to the base fixes the style type. Every axis field gets a starting
        /// value here, with Name empty and both Izlom angles at zero, and the object is then marked
        /// correct.
        /// </summary>
        public AxisStyleClass() : base(EntityTypeEnum.AxisLine)
        {
            Name = "";
            TextHeight = 3.5;
            TextStyle = ConstantClass.TextStyleName;
            ArrowSize = 3;
            Radius = 5;
            BegOffset = 5;
            EndOffset = 10;
            Offset0 = 10;
            BegIzlom = 5;
            EndIzlom = 15;
            IzlomBegAngle = 0;
            IzlomEndAngle = 0;
            Anno = true;
            SetCorrectTrue();
        }
        /// <summary>
        /// The base reads its shared data from the same reader. Each attribute read here uses the
        /// name its property declares in XmlAttribute, so a renamed attribute must change in both
        /// places.
        /// </summary>
        public AxisStyleClass(System.Xml.XmlReader reader) : base(reader, EntityTypeEnum.AxisLine)
        {
            BegOffset = XmlReaderHelper.ReadDouble(reader, "BegOffset");
            EndOffset = XmlReaderHelper.ReadDouble(reader, "EndOffset");
            BegIzlom = XmlReaderHelper.ReadDouble(reader, "BegIzlom");
            EndIzlom = XmlReaderHelper.ReadDouble(reader, "EndIzlom");
            Offset0 = XmlReaderHelper.ReadDouble(reader, "Offset0");
            Radius = XmlReaderHelper.ReadDouble(reader, "Radius");
            ArrowSize = XmlReaderHelper.ReadDouble(reader, "ArrowSize");
            IzlomBegAngle = XmlReaderHelper.ReadDouble(reader, "IzlomBegAngle");
            IzlomEndAngle = XmlReaderHelper.ReadDouble(reader, "IzlomEndAngle");
            TextHeight = XmlReaderHelper.ReadDouble(reader, "TextHeight");
            TextStyle = XmlReaderHelper.ReadText(reader, "TextStyle");
            Anno = XmlReaderHelper.ReadBool(reader, "Anno");
            SetCorrectTrue();
        }
        #endregion
        
        #region Методы
        /// <summary>
        /// Reads one style from tokens such as "th2.5", which sets TextHeight to 2.5. Invariant
        /// culture makes "2.5" parse the same whatever the machine's locale. Unknown keys are
        /// ignored, and a repeated key lets the later token win.
        /// </summary>
        public override void Init(string[] data)
        {
            try
            {
                int k;
                // Colour parts are gathered into locals and applied after the loop. A "ci" token
                // without a "cm" token therefore changes nothing, and a "cm" token without a "ci"
                // token uses 256 as the index.
                AcCm.ColorMethod cm = AcCm.ColorMethod.None;
                Int16 ci = 256;

                for (int i = 0; i < data.Length; i++)
                {
                    string p = data[i];
                    // Tokens of two characters or fewer are skipped. For example, an empty Name
                    // written as "nm" leaves Name as it was, and an empty trailing entry is
                    // ignored.
                    if (p.Length > 2)
                    {
                        k = 2;
                        switch (data[i].Substring(0, k))
                        {
                            case "tp":
                                // A type other than AxisLine stops parsing at once. Fields taken
                                // from earlier tokens stay set, later tokens are not read and the
                                // colour is not applied.
                                StyleType = (EntityTypeEnum)Convert.ToInt32(p.Substring(k, p.Length - k), CultureInfo.InvariantCulture);
                                if (StyleType != EntityTypeEnum.AxisLine) { SetCorrectFalse(); return; }
                                break;
                            case "id":
                                SetID(Convert.ToInt64(p.Substring(k, p.Length - k), CultureInfo.InvariantCulture));
                                break;
                            case "th":
                                TextHeight = Convert.ToDouble(p.Substring(k, p.Length - k), CultureInfo.InvariantCulture);
                                break;
                            case "ts":
                                TextStyle = p.Substring(k, p.Length - k);
                                break;
                            // Both "ef" and "fe" set EndOffset; XDataString writes "fe".
                            case "ef":
                                EndOffset = Convert.ToDouble(p.Substring(k, p.Length - k), CultureInfo.InvariantCulture);
                                break;
                            case "fb":
                                BegOffset = Convert.ToDouble(p.Substring(k, p.Length - k), CultureInfo.InvariantCulture);
                                break;
                            case "fe":
                                EndOffset = Convert.ToDouble(p.Substring(k, p.Length - k), CultureInfo.InvariantCulture);
                                break;
                            case "f0":
                                Offset0 = Convert.ToDouble(p.Substring(k, p.Length - k), CultureInfo.InvariantCulture);
                                break;
                            case "rd":
                                Radius = Convert.ToDouble(p.Substring(k, p.Length - k), CultureInfo.InvariantCulture);
                                break;
                            case "as":
                                ArrowSize = Convert.ToDouble(p.Substring(k, p.Length - k), CultureInfo.InvariantCulture);
                                break;
                            case "a1":
                                IzlomBegAngle = Convert.ToDouble(p.Substring(k, p.Length - k), CultureInfo.InvariantCulture);
                                break;
                            case "a2":
                                IzlomEndAngle = Convert.ToDouble(p.Substring(k, p.Length - k), CultureInfo.InvariantCulture);
                                break;
                            case "nm":
                                Name = p.Substring(k, p.Length - k);
                                break;
                            case "ln":
                                LayerName = p.Substring(k, p.Length - k);
                                break;
                            case "lc":
                                // The value is read as an integer, and any non-zero number counts
                                // as true. For example, "lc1" locks and "lc0" unlocks, while
                                // "lcyes" throws and marks the style incorrect.
                                Locked = Convert.ToBoolean(Convert.ToInt32(p.Substring(k, p.Length - k), CultureInfo.InvariantCulture));
                                break;
                            case "ib":
                                BegIzlom = Convert.ToDouble(p.Substring(k, p.Length - k), CultureInfo.InvariantCulture);
                                break;
                            case "ie":
                                EndIzlom = Convert.ToDouble(p.Substring(k, p.Length - k), CultureInfo.InvariantCulture);
                                break;
                            case "cm":
                                cm = (AcCm.ColorMethod)Convert.ToInt32(p.Substring(k, p.Length - k), CultureInfo.InvariantCulture);
                                break;
                            case "ci":
                                ci = Convert.ToInt16(p.Substring(k, p.Length - k), CultureInfo.InvariantCulture);
                                break;
                            case "an":
                                Anno = Convert.ToBoolean(Convert.ToInt32(p.Substring(k, p.Length - k), CultureInfo.InvariantCulture));
                                break;
                            case "us":
                                UserScale = Convert.ToDouble(p.Substring(k, p.Length - k), CultureInfo.InvariantCulture);
                            break;
                        }
                    }
                }
                // Applying the colour after the loop makes the order of the "cm" and "ci" tokens
                // irrelevant.
                if (cm != AcCm.ColorMethod.None)
                {
                    this.Color = AcCm.Color.FromColorIndex(cm, ci);
                }
                SetCorrectTrue();
            }
            catch (Exception)
            {
                // Any conversion failure (for example "thabc" or an Int16 overflow in "ci") lands
                // here. Values parsed before the bad token are kept, but the object is flagged
                // incorrect.
                SetCorrectFalse();
            }
        }
        /// <summary>
        /// Writes every field as key, value and '|', with a trailing separator after the last
        /// token. Numbers use invariant culture so Init on any locale reads them back unchanged.
        /// The keys are the ones Init recognises, so a field added here needs a matching case
        /// there.
        /// </summary>
        public override string XDataString()
        {
            System.Text.StringBuilder sb = new System.Text.StringBuilder();
            // The type is written as the AxisLine constant rather than from StyleType, so Init's
            // type check always passes for this output.
            sb.Append("tp" + ((int)EntityTypeEnum.AxisLine).ToString(CultureInfo.InvariantCulture) + "|");
            sb.Append("id" + ID.ToString(CultureInfo.InvariantCulture) + "|");
            sb.Append("nm" + Name + "|");
            sb.Append("th" + TextHeight.ToString(CultureInfo.InvariantCulture) + "|");
            sb.Append("ts" + TextStyle + "|");
            sb.Append("fb" + BegOffset.ToString(CultureInfo.InvariantCulture) + "|");
            sb.Append("fe" + EndOffset.ToString(CultureInfo.InvariantCulture) + "|");
            sb.Append("ib" + BegIzlom.ToString(CultureInfo.InvariantCulture) + "|");
            sb.Append("ie" + EndIzlom.ToString(CultureInfo.InvariantCulture) + "|");
            sb.Append("f0" + Offset0.ToString(CultureInfo.InvariantCulture) + "|");
            sb.Append("rd" + Radius.ToString(CultureInfo.InvariantCulture) + "|");
            sb.Append("as" + ArrowSize.ToString(CultureInfo.InvariantCulture) + "|");
            sb.Append("a1" + IzlomBegAngle.ToString(CultureInfo.InvariantCulture) + "|");
            sb.Append("a2" + IzlomEndAngle.ToString(CultureInfo.InvariantCulture) + "|");
            sb.Append("ln" + LayerName + "|");
            sb.Append("lc" + Convert.ToInt32(Locked).ToString(CultureInfo.InvariantCulture) + "|");
            // The colour is stored as its method and index, which Init turns back into a colour
            // through FromColorIndex.
            sb.Append("cm" + ((int)Color.ColorMethod).ToString(CultureInfo.InvariantCulture) + "|");
            sb.Append("ci" + Color.ColorIndex.ToString(CultureInfo.InvariantCulture) + "|");
            sb.Append("an" + Convert.ToInt32(Anno).ToString(CultureInfo.InvariantCulture) + "|");
            sb.Append("us" + UserScale.ToString(CultureInfo.InvariantCulture) + "|");
            return sb.ToString();
        }

        #endregion

        #region Свойства
        /// <summary>
        /// BooleanTypeConverter controls how this flag is shown and edited as a property; XML keeps
        /// it as the "Anno" attribute.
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
        /// <summary>
        /// TextStyleNameConverter supplies the editing conversion for the style name. The default
        /// comes from ConstantClass.TextStyleName.
        /// </summary>
        [StylePropName("textstyle")]
        [Description("")]
        [StylePropCategory("bydef")]
        [TypeConverter(typeof(TextStyleNameConverter))]
        [XmlAttribute("TextStyle")]
        public string TextStyle { get; set; }
        [StylePropName("begoffset")]
        [Description("")]
        [StylePropCategory("bydef")]
        [XmlAttribute("BegOffset")]
        public double BegOffset { get; set; }
        [StylePropName("endoffset")]
        [Description("")]
        [StylePropCategory("bydef")]
        [XmlAttribute("EndOffset")]
        public double EndOffset { get; set; }
        [StylePropName("begizlom")]
        [Description("")]
        [StylePropCategory("bydef")]
        [XmlAttribute("BegIzlom")]
        public double BegIzlom { get; set; }
        [StylePropName("endizlom")]
        [Description("")]
        [StylePropCategory("bydef")]
        [XmlAttribute("EndIzlom")]
        public double EndIzlom { get; set; }
        [StylePropName("offset0")]
        [Description("")]
        [StylePropCategory("bydef")]
        [XmlAttribute("Offset0")]
        public double Offset0 { get; set; }
        /// <summary>
        /// Radius and ArrowSize carry the category "global", while the other axis properties here
        /// carry "bydef".
        /// </summary>
        [StylePropName("radius")]
        [Description("")]
        [StylePropCategory("global")]
        [XmlAttribute("Radius")]
        public double Radius { get; set; }
        [StylePropName("arrowsize")]
        [Description("")]
        [StylePropCategory("global")]
        [XmlAttribute("ArrowSize")]
        public double ArrowSize { get; set; }
        [StylePropName("izlombegangle")]
        [Description("")]
        [StylePropCategory("bydef")]
        [XmlAttribute("IzlomBegAngle")]
        public double IzlomBegAngle { get; set; }
        [StylePropName("izlomendangle")]
        [Description("")]
        [StylePropCategory("bydef")]
        [XmlAttribute("IzlomEndAngle")]
        public double IzlomEndAngle { get; set; }
        /// <summary>
        /// A shared static list of 22 Cyrillic capital letters. Being public and mutable, any
        /// change to it is seen by every instance.
        /// </summary>
        [XmlIgnore]
        public static List<char> LettersRU = new List<char>() { 'А', 'Б', 'В', 'Г', 'Д', 'Е','Ж','И','К','Л','М','Н','П','Р','С','Т','У','Ф','Ш','Э','Ю','Я'};
        [XmlIgnore]
        public static List<char> LettersEN = new List<char>() {'A', 'B', 'C', 'D', 'E', 'F','G','H','J','K','L','M','N','P','Q','R','S','T','U','V','W','X','Y','Z'};

        #endregion
    }
}
