/*
 * Holds a level mark's settings and moves them between three sources: the document's styles, an
 * imported Telrarex entity, and a "|"-separated xdata string of two-letter keys. Every
 * construction path except reading xdata first runs init, which fills all fields from the
 * document's default level-mark style. Later steps then override those fields. ChangeStyle swaps
 * the style-driven fields and keeps the mark's own data. ToXDataString and FromXDataString are a
 * matched pair, and the key-by-key switch lets fields come in any order. Drawing is handed to
 * LevelMarkBuilder, and Correct records whether construction or reading succeeded.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Globalization;
using System.Linq;
using System.Text;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Geometry;
using SPDS.NET.Helpers;
using SPDS.NET.Interfaces;
using SPDS.NET.Styles;

namespace SPDS.NET.Entities
{
    /// <summary>
    /// Отметка уровня на разрезе/фасаде. Vertex 0 of the polyline is the marked point, vertex 1
    /// the shelf; Point0 is the base point that the level is measured from.
    /// </summary>
    public class LevelMarkClass : BaseEntityClass, IAnnotative
    {
        /// <summary>
        /// A new mark takes every value from the default style, with Value 0 and the direction Up.
        /// </summary>
        public LevelMarkClass()
        {
            init();
            Correct = true;
        }

        /// <summary>
        /// TextProp1 and TextProp2 are rebuilt as new objects, so editing the copy's text settings
        /// leaves the source alone. Style stays a shared reference.
        /// </summary>
        public LevelMarkClass(LevelMarkClass copy) : base(copy)
        {
            Style = copy.Style;
            Point0 = copy.Point0;
            Value = copy.Value;
            NewTextValue = copy.NewTextValue;
            Comments = copy.Comments;
            Direction = copy.Direction;
            ArrowHeight = copy.ArrowHeight;
            Height = copy.Height;
            Precision = copy.Precision;
            ShowPlus = copy.ShowPlus;
            MeasurementScale = copy.MeasurementScale;
            TextProp1 = new TextPropClass(copy.TextProp1);
            TextProp2 = new TextPropClass(copy.TextProp2);
            Anno = copy.Anno;
            UserScale = copy.UserScale;
        }

        /// <summary>
        /// Imports a mark from a Telrarex entity: its value, the base point that value lies above,
        /// its symbol height as the arrow height, the style of the same name if this document has
        /// one, and the overall scale.
        /// </summary>
        public LevelMarkClass(Telrarex.Entities.LevelMark ent)
        {
            try
            {
                // init runs first, so any field the Telrarex entity does not supply still has a
                // default-style value.
                init();
                // Equals compares names exactly and is case-sensitive; with no match the default
                // style from init stays.
                var style = MainClass.GetStylesByDoc().GetLevelMarkStyles().FirstOrDefault(s => s.Name.Equals(ent.StyleName));
                if (style != null) ChangeStyle(style);
                Value = ent.Value;
                // Value is the height of the insertion point above Point0, so Point0 lies Value
                // units straight below it. For example, an insertion point of (10,5,0) and a Value
                // of 3 give a Point0 of (10,2,0). This is the inverse of the jig's Value = pnt1.Y
                // - Point0.Y.
                Point0 = ent.InsertionPoint - Vector3d.YAxis * ent.Value;
                // These two run after ChangeStyle, so the entity's symbol height and overall scale
                // win over the style's values.
                ArrowHeight = ent.SymbolHeight;
                UserScale = ent.OverallScale;
                Correct = true;
            }
            catch
            {
                // Fields set before the exception keep their values; callers must check Correct.
                Correct = false;
            }
        }

        private void init()
        {
            EntityType = EntityTypeEnum.LevelMark;
            // New marks are version 2; FromXDataString assumes version 1 when no "vr" key is
            // present.
            Version = 2;
            // The cast throws if the default style for this entity type is not a
            // LevelMarkStyleClass.
            Style = (LevelMarkStyleClass)MainClass.GetStylesByDoc().GetDefaultStyle(EntityType);
            Value = 0;
            NewTextValue = "";
            Comments = "";
            Direction = DirectionSideEnum.Up;
            // TextProp1 uses the main text height and TextProp2 the small height, both with the
            // style's text style and a rotation of 0.
            TextProp1 = new TextPropClass(Style.TextHeight, 0, Style.TextStyle);
            TextProp2 = new TextPropClass(Style.SmallTextHeight, 0, Style.TextStyle);
            SetStyleValues(Style);
        }

        /// <summary>
        /// Shared by init and ChangeStyle, this copies every style value that is not a text
        /// setting.
        /// </summary>
        private void SetStyleValues(LevelMarkStyleClass style)
        {
            ArrowHeight = style.ArrowSize;
            Height = style.Height;
            Precision = style.Precision;
            ShowPlus = style.ShowPlus;
            MeasurementScale = style.MeasurementScale;
            Anno = style.Anno;
            UserScale = style.UserScale;
        }

        /// <summary>
        /// Keeps the value, texts, base point and text rotations.
        /// </summary>
        public void ChangeStyle(LevelMarkStyleClass style)
        {
            // Only the rotations of the old text settings carry over into the new TextPropClass
            // objects.
            Style = style;
            TextProp1 = new TextPropClass(style.TextHeight, TextProp1.Rotation, style.TextStyle);
            TextProp2 = new TextPropClass(style.SmallTextHeight, TextProp2.Rotation, style.TextStyle);
            SetStyleValues(style);
        }

        /// <summary>
        /// A builder is created for each call with the current conversion factor, so changes to
        /// units are picked up.
        /// </summary>
        public void GetEntities(Polyline pline, out List<Entity> ents)
        {
            ents = new LevelMarkBuilder(this, DatabaseHelper.GetConversionFactor()).GetEntities(pline);
        }

        /// <summary>
        /// Records without "vr" are version 1, and records without "vl" keep Value as NaN, which the
        /// load-time conversion takes as "level not stored yet".
        /// </summary>
        public override void FromXDataString(string[] data)
        {
            // A malformed number makes Convert throw, which sets Correct to false with the fields
            // read so far kept.
            try
            {
                // Only these fields are reset. Direction, the sizes, Precision, ShowPlus, the
                // scales and Anno keep their current values when their keys are missing.
                EntityType = EntityTypeEnum.LevelMark;
                Version = 1;
                Value = double.NaN;
                NewTextValue = "";
                Comments = "";
                TextProp1 = new TextPropClass();
                TextProp2 = new TextPropClass(2.5);
                // Each coordinate starts from the current Point0, so a missing px, py or pz key
                // keeps that coordinate. Point0 is assembled once after the loop.
                double x = Point0.X, y = Point0.Y, z = Point0.Z;
                foreach (string field in data)
                {
                    // Fields shorter than two characters, such as the empty one from "||", are
                    // skipped.
                    if (field.Length < 2) continue;
                    // The key is the first two characters and the value is the rest; for example,
                    // "vl3.5" gives the key "vl" and the value "3.5".
                    var v = field.Substring(2);
                    switch (field.Substring(0, 2))
                    {
                        case "si":
                            // An unknown ID, or a style of another type, falls back to a new
                            // LevelMarkStyleClass.
                            Style = MainClass.GetStylesByDoc().GetStyle(EntityTypeEnum.LevelMark, Convert.ToInt64(v, CultureInfo.InvariantCulture)) as LevelMarkStyleClass ?? new LevelMarkStyleClass();
                            break;
                        case "vr": Version = Convert.ToInt32(v, CultureInfo.InvariantCulture); break;
                        case "vl": Value = Convert.ToDouble(v, CultureInfo.InvariantCulture); break;
                        case "nv": NewTextValue = v; break;
                        case "cm": Comments = v; break;
                        // The integer is cast to the enum without a range check.
                        case "dr": Direction = (DirectionSideEnum)Convert.ToInt32(v, CultureInfo.InvariantCulture); break;
                        case "ah": ArrowHeight = Convert.ToDouble(v, CultureInfo.InvariantCulture); break;
                        case "hg": Height = Convert.ToDouble(v, CultureInfo.InvariantCulture); break;
                        case "pr": Precision = Convert.ToInt32(v, CultureInfo.InvariantCulture); break;
                        // Convert.ToBoolean reads back the "True" and "False" that bool.ToString
                        // writes.
                        case "sp": ShowPlus = Convert.ToBoolean(v, CultureInfo.InvariantCulture); break;
                        case "ms": MeasurementScale = Convert.ToDouble(v, CultureInfo.InvariantCulture); break;
                        case "px": x = Convert.ToDouble(v, CultureInfo.InvariantCulture); break;
                        case "py": y = Convert.ToDouble(v, CultureInfo.InvariantCulture); break;
                        case "pz": z = Convert.ToDouble(v, CultureInfo.InvariantCulture); break;
                        case "an": Anno = Convert.ToBoolean(v, CultureInfo.InvariantCulture); break;
                        case "us": UserScale = Convert.ToDouble(v, CultureInfo.InvariantCulture); break;
                        // Every other key goes to TextPropsXData.Read, including the leading "xd"
                        // type field.
                        default: TextPropsXData.Read(field, TextProp1, TextProp2); break;
                    }
                }
                Point0 = new Point3d(x, y, z);
                Correct = true;
            }
            catch
            {
                Correct = false;
            }
        }

        /// <summary>
        /// The "xd" type code comes first and the style ID second; the remaining order does not
        /// matter to FromXDataString.
        /// </summary>
        public override string ToXDataString(string delim = null)
        {
            var sb = new StringBuilder();
            sb.Append("xd").Append(((int)XDataTypeEnum.LevelMark).ToString(CultureInfo.InvariantCulture));
            sb.Append("|si").Append(Style.ID.ToString(CultureInfo.InvariantCulture));
            sb.Append("|vr").Append(Version.ToString(CultureInfo.InvariantCulture));
            // A NaN value is not written, so it reads back as NaN.
            if (!double.IsNaN(Value)) sb.Append("|vl").Append(Value.ToString("R", CultureInfo.InvariantCulture));
            sb.Append("|nv").Append(NewTextValue);
            sb.Append("|cm").Append(Comments);
            sb.Append("|dr").Append(((int)Direction).ToString(CultureInfo.InvariantCulture));
            sb.Append("|ah").Append(ArrowHeight.ToString(CultureInfo.InvariantCulture));
            sb.Append("|hg").Append(Height.ToString(CultureInfo.InvariantCulture));
            sb.Append("|pr").Append(Precision.ToString(CultureInfo.InvariantCulture));
            sb.Append("|sp").Append(ShowPlus.ToString(CultureInfo.InvariantCulture));
            sb.Append("|ms").Append(MeasurementScale.ToString("R", CultureInfo.InvariantCulture));
            sb.Append("|px").Append(Point0.X.ToString("R", CultureInfo.InvariantCulture));
            sb.Append("|py").Append(Point0.Y.ToString("R", CultureInfo.InvariantCulture));
            sb.Append("|pz").Append(Point0.Z.ToString("R", CultureInfo.InvariantCulture));
            // The text settings are written between the point and Anno. Their keys fall through to
            // the default branch when read.
            TextPropsXData.Write(sb, TextProp1, TextProp2);
            sb.Append("|an").Append(Anno.ToString(CultureInfo.InvariantCulture));
            sb.Append("|us").Append(UserScale.ToString(CultureInfo.InvariantCulture));
            return sb.ToString();
        }

        #region Свойства

        /// <summary>
        /// Anno is reset from the style by both init and ChangeStyle and is stored under "an".
        /// </summary>
        [PropName("anno")]
        [Description("")]
        [PropCategory("levelmark")]
        [Browsable(true)]
        [TypeConverter(typeof(BooleanTypeConverter))]
        public bool Anno { get; set; }

        /// <summary>
        /// UserScale comes from the style, but a Telrarex import overrides it with the entity's
        /// overall scale.
        /// </summary>
        [PropName("uscale")]
        [Description("")]
        [PropCategory("levelmark")]
        [Browsable(true)]
        public double UserScale { get; set; }

        /// <summary>
        /// Значение отметки (в единицах чертежа, до умножения на MeasurementScale)
        /// </summary>
        [PropName("value")]
        [Description("")]
        [PropCategory("levelmark")]
        [Browsable(true)]
        [Find]
        public double Value { get; set; }

        /// <summary>
        /// Текст вместо значения; пустой - выводится значение
        /// </summary>
        [PropName("newvalue")]
        [Description("")]
        [PropCategory("levelmark")]
        [Browsable(true)]
        [Find]
        public string NewTextValue { get; set; }

        /// <summary>
        /// Comments are empty by default and are written unescaped under "cm".
        /// </summary>
        [PropName("comments")]
        [Description("")]
        [PropCategory("levelmark")]
        [Browsable(true)]
        [Find]
        public string Comments { get; set; }

        [PropName("prec")]
        [Description("")]
        [PropCategory("levelmark")]
        [Browsable(true)]
        public int Precision { get; set; }

        [PropName("showplus")]
        [Description("")]
        [PropCategory("levelmark")]
        [Browsable(true)]
        [TypeConverter(typeof(BooleanTypeConverter))]
        public bool ShowPlus { get; set; }

        [PropName("textstyle")]
        [Description("")]
        [PropCategory("levelmark")]
        [Browsable(true)]
        [TypeConverter(typeof(TextStyleNameConverter))]
        public string TextStyle
        {
            // Both text settings are kept on the same text style, so reading from TextProp1 is
            // enough.
            get { return TextProp1.Name; }
            set
            {
                // The name changes on both text settings first. The handles change only if the
                // lookup finds that style; otherwise the old handles stay with the new name.
                TextProp1.Name = value;
                TextProp2.Name = value;
                long s = -1;
                if (!SupportClass.GetTextStylesHandle(TextProp1.Name, ref s)) return;
                TextProp1.StyleHandle = s;
                TextProp2.StyleHandle = s;
            }
        }

        /// <summary>
        /// TextHeight maps to TextProp1, and SmallTextHeight on the next property maps to
        /// TextProp2.
        /// </summary>
        [PropName("textheight")]
        [Description("")]
        [PropCategory("levelmark")]
        [Browsable(true)]
        public double TextHeight { get { return TextProp1.Height; } set { TextProp1.Height = value; } }

        [PropName("stextheight")]
        [Description("")]
        [PropCategory("levelmark")]
        [Browsable(true)]
        public double SmallTextHeight { get { return TextProp2.Height; } set { TextProp2.Height = value; } }

        /// <summary>
        /// Point3d coordinates cannot be set one at a time, so the whole point is rebuilt with the
        /// other two kept.
        /// </summary>
        [PropName("basepointx")]
        [Description("")]
        [PropCategory("levelmark")]
        [Browsable(true)]
        public double Point0_X { get { return Point0.X; } set { Point0 = new Point3d(value, Point0.Y, Point0.Z); } }

        [PropName("basepointy")]
        [Description("")]
        [PropCategory("levelmark")]
        [Browsable(true)]
        public double Point0_Y { get { return Point0.Y; } set { Point0 = new Point3d(Point0.X, value, Point0.Z); } }

        /// <summary>
        /// Базовая точка, от которой отсчитывается значение
        /// </summary>
        [Browsable(false)]
        public Point3d Point0 { get; set; }

        /// <summary>
        /// The default is Up; the jig sets Down when the shelf end is below the mark point.
        /// </summary>
        [Browsable(false)]
        public DirectionSideEnum Direction { get; set; }

        /// <summary>
        /// Высота стрелки (треугольника) отметки
        /// </summary>
        [Browsable(false)]
        public double ArrowHeight { get; set; }

        /// <summary>
        /// Наименьшая высота полки над базовой линией
        /// </summary>
        [Browsable(false)]
        public double Height { get; set; }

        /// <summary>
        /// This comes from the style and is stored under "ms".
        /// </summary>
        [Browsable(false)]
        public double MeasurementScale { get; set; }

        /// <summary>
        /// These initializers keep both text settings non-null until init or FromXDataString
        /// replaces them.
        /// </summary>
        [Browsable(false)]
        public TextPropClass TextProp1 { get; set; } = new TextPropClass();

        [Browsable(false)]
        public TextPropClass TextProp2 { get; set; } = new TextPropClass();

        /// <summary>
        /// The style is shared by reference, and only its ID is written, under "si".
        /// </summary>
        [Browsable(false)]
        public LevelMarkStyleClass Style { get; set; }

        #endregion
    }
}
