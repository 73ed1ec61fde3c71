/*
 * Holds the settings of a hole-filling mark and builds its entities from a circle through
 * HoleFillingBuilder. The settings are diameter, rotation, four quarter flags, the thread arc and
 * its offset, the axis overhang, an annotative flag and a scale. Instances come from the default
 * style, from another instance, from a plain circle or from an imported Telrarex entity. The
 * circle and import constructors report failure through Correct instead of throwing. ToXDataString
 * writes the settings as "|"-separated keyed fields, and FromXDataString reads them back by key,
 * so both must use the same two-letter keys.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Globalization;
using System.Linq;
using System.Text;
using Autodesk.AutoCAD.DatabaseServices;
using SPDS.NET.Helpers;
using SPDS.NET.Interfaces;
using SPDS.NET.Styles;

namespace SPDS.NET.Entities
{
    /// <summary>
    /// Обозначение заполнения отверстия: окружность с осями, залитыми четвертями и, по желанию,
    /// дугой резьбы. The data is kept on a Circle; its builder lives in HoleFillingClass.cs.
    /// </summary>
    public class HoleFillingClass : BaseEntityClass, IAnnotative
    {
        public HoleFillingClass()
        {
            // Unlike the circle and import constructors, this one has no try block, so an
            // exception from init reaches the caller.
            init();
            Correct = true;
        }

        /// <summary>
        /// Style is shared by reference with copy; every other setting is a value and is copied.
        /// </summary>
        public HoleFillingClass(HoleFillingClass copy) : base(copy)
        {
            Style = copy.Style;
            Diameter = copy.Diameter;
            Rotation = copy.Rotation;
            Quardant1 = copy.Quardant1;
            Quardant2 = copy.Quardant2;
            Quardant3 = copy.Quardant3;
            Quardant4 = copy.Quardant4;
            Thread = copy.Thread;
            ThreadOffset = copy.ThreadOffset;
            AxisOffset = copy.AxisOffset;
            Anno = copy.Anno;
            UserScale = copy.UserScale;
        }

        /// <summary>
        /// Turns a plain circle into a hole filling: default settings with the circle's diameter.
        /// </summary>
        public HoleFillingClass(ref Circle circle)
        {
            // Only the diameter is taken from the circle. Any exception in init, such as a default
            // style that is not a HoleFillingStyleClass, leaves Correct false.
            try
            {
                init();
                Diameter = circle.Diameter;
                Correct = true;
            }
            catch
            {
                Correct = false;
            }
        }

        /// <summary>
        /// Imports a hole filling from a Telrarex entity: its diameter, the style of the same name if
        /// this document has one, and the overall scale.
        /// </summary>
        public HoleFillingClass(Telrarex.Entities.HoleFilling ent)
        {
            try
            {
                init();
                // The name match uses string.Equals, which is ordinal and case-sensitive. Without
                // a match, the default style set by init is kept.
                var style = MainClass.GetStylesByDoc().GetHoleFillingStyles().FirstOrDefault(s => s.Name.Equals(ent.StyleName));
                if (style != null) ChangeStyle(style);
                // Diameter and scale are set after ChangeStyle, so the imported OverallScale
                // replaces the style's UserScale. Rotation and the quarter flags stay at the init
                // defaults.
                Diameter = ent.Diameter;
                UserScale = ent.OverallScale;
                Correct = true;
            }
            catch
            {
                Correct = false;
            }
        }

        /// <summary>
        /// A new mark is 10 across with the first and third quarters filled, the usual symbol for
        /// a hole; the thread follows the style.
        /// </summary>
        private void init()
        {
            EntityType = EntityTypeEnum.HoleFilling;
            // The explicit cast throws if the default style is of another type; the try blocks in
            // the circle and import constructors turn that into Correct = false.
            Style = (HoleFillingStyleClass)MainClass.GetStylesByDoc().GetDefaultStyle(EntityType);
            Diameter = 10;
            Rotation = 0;
            Quardant1 = true;
            Quardant2 = false;
            Quardant3 = true;
            Quardant4 = false;
            // ThreadOffset is a fixed 1, not a style value, while Thread and AxisOffset follow the
            // style.
            ThreadOffset = 1;
            Thread = Style.Thread;
            AxisOffset = Style.OffsetAxis;
            Anno = Style.Anno;
            UserScale = Style.UserScale;
        }

        /// <summary>
        /// Keeps the diameter, rotation, quarters and thread offset.
        /// </summary>
        public void ChangeStyle(HoleFillingStyleClass style)
        {
            Style = style;
            // These four assignments overwrite any per-object edits of thread, axis offset,
            // annotative flag and scale.
            Thread = style.Thread;
            AxisOffset = style.OffsetAxis;
            Anno = style.Anno;
            UserScale = style.UserScale;
        }

        public void GetEntities(Circle circle, out List<Entity> ents)
        {
            // The conversion factor is fetched from the current database for each build and passed
            // with this object to the builder.
            ents = new HoleFillingBuilder(this, DatabaseHelper.GetConversionFactor()).GetEntities(circle);
        }

        public override void FromXDataString(string[] data)
        {
            try
            {
                // Nothing is reset before the loop, so a key absent from data leaves its property
                // unchanged. For example, with no q2 field, an instance made by the default
                // constructor keeps Quardant2 false.
                EntityType = EntityTypeEnum.HoleFilling;
                foreach (string field in data)
                {
                    // Fields of two characters or fewer carry no value and are skipped. For
                    // example, "dm12.5" sets Diameter to 12.5 and "q1True" sets Quardant1. The
                    // "xd" header matches no case and is ignored.
                    if (field.Length <= 2) continue;
                    var v = field.Substring(2);
                    switch (field.Substring(0, 2))
                    {
                        case "si":
                            // An id with no style in this document falls back to a new
                            // HoleFillingStyleClass, so Style is not null after an si field.
                            Style = MainClass.GetStylesByDoc().GetStyle(EntityTypeEnum.HoleFilling, Convert.ToInt64(v, CultureInfo.InvariantCulture)) as HoleFillingStyleClass ?? new HoleFillingStyleClass();
                            break;
                        case "dm": Diameter = Convert.ToDouble(v, CultureInfo.InvariantCulture); break;
                        case "rt": Rotation = Convert.ToDouble(v, CultureInfo.InvariantCulture); break;
                        case "q1": Quardant1 = Convert.ToBoolean(v, CultureInfo.InvariantCulture); break;
                        case "q2": Quardant2 = Convert.ToBoolean(v, CultureInfo.InvariantCulture); break;
                        case "q3": Quardant3 = Convert.ToBoolean(v, CultureInfo.InvariantCulture); break;
                        case "q4": Quardant4 = Convert.ToBoolean(v, CultureInfo.InvariantCulture); break;
                        case "th": Thread = Convert.ToBoolean(v, CultureInfo.InvariantCulture); break;
                        case "to": ThreadOffset = Convert.ToDouble(v, CultureInfo.InvariantCulture); break;
                        case "ao": AxisOffset = Convert.ToDouble(v, CultureInfo.InvariantCulture); break;
                        case "an": Anno = Convert.ToBoolean(v, CultureInfo.InvariantCulture); break;
                        case "us": UserScale = Convert.ToDouble(v, CultureInfo.InvariantCulture); break;
                    }
                }
                Correct = true;
            }
            catch
            {
                // Fields read before the failing one keep their new values; only Correct reports
                // the failure. A q1 value other than True or False ends up here.
                Correct = false;
            }
        }

        public override string ToXDataString(string delim = null)
        {
            var sb = new StringBuilder();
            sb.Append("xd").Append(((int)XDataTypeEnum.HoleFilling).ToString(CultureInfo.InvariantCulture));
            sb.Append("|si").Append(Style.ID.ToString(CultureInfo.InvariantCulture));
            // Diameter and rotation use the round-trip format, so they read back as the same
            // doubles. The offsets and the scale use the default format.
            sb.Append("|dm").Append(Diameter.ToString("R", CultureInfo.InvariantCulture));
            sb.Append("|rt").Append(Rotation.ToString("R", CultureInfo.InvariantCulture));
            // A bool is written as True or False, the form Convert.ToBoolean reads back.
            sb.Append("|q1").Append(Quardant1.ToString(CultureInfo.InvariantCulture));
            sb.Append("|q2").Append(Quardant2.ToString(CultureInfo.InvariantCulture));
            sb.Append("|q3").Append(Quardant3.ToString(CultureInfo.InvariantCulture));
            sb.Append("|q4").Append(Quardant4.ToString(CultureInfo.InvariantCulture));
            sb.Append("|th").Append(Thread.ToString(CultureInfo.InvariantCulture));
            sb.Append("|to").Append(ThreadOffset.ToString(CultureInfo.InvariantCulture));
            sb.Append("|ao").Append(AxisOffset.ToString(CultureInfo.InvariantCulture));
            sb.Append("|an").Append(Anno.ToString(CultureInfo.InvariantCulture));
            sb.Append("|us").Append(UserScale.ToString(CultureInfo.InvariantCulture));
            return sb.ToString();
        }

        #region Свойства

        [PropName("anno")]
        [Description("")]
        [PropCategory("holefilling")]
        [Browsable(true)]
        [TypeConverter(typeof(BooleanTypeConverter))]
        public bool Anno { get; set; }

        [PropName("uscale")]
        [Description("")]
        [PropCategory("holefilling")]
        [Browsable(true)]
        public double UserScale { get; set; }

        /// <summary>
        /// Set from the circle or the import and never taken from a style, so ChangeStyle keeps it.
        /// </summary>
        [PropName("diameter")]
        [Description("")]
        [PropCategory("holefilling")]
        [Browsable(true)]
        public double Diameter { get; set; }

        /// <summary>
        /// Each quarter flag is independent and stored under its own key, q1 to q4. Any
        /// combination, including none or all four, is kept as given.
        /// </summary>
        [PropName("q1")]
        [Description("")]
        [PropCategory("holefilling")]
        [Browsable(true)]
        [TypeConverter(typeof(BooleanTypeConverter))]
        public bool Quardant1 { get; set; }

        [PropName("q2")]
        [Description("")]
        [PropCategory("holefilling")]
        [Browsable(true)]
        [TypeConverter(typeof(BooleanTypeConverter))]
        public bool Quardant2 { get; set; }

        [PropName("q3")]
        [Description("")]
        [PropCategory("holefilling")]
        [Browsable(true)]
        [TypeConverter(typeof(BooleanTypeConverter))]
        public bool Quardant3 { get; set; }

        [PropName("q4")]
        [Description("")]
        [PropCategory("holefilling")]
        [Browsable(true)]
        [TypeConverter(typeof(BooleanTypeConverter))]
        public bool Quardant4 { get; set; }

        /// <summary>
        /// Thread is taken from the style on creation and by ChangeStyle, can be switched per
        /// object afterwards, and is stored under th.
        /// </summary>
        [PropName("thread")]
        [Description("")]
        [PropCategory("holefilling")]
        [Browsable(true)]
        [TypeConverter(typeof(BooleanTypeConverter))]
        public bool Thread { get; set; }

        /// <summary>
        /// Зазор между окружностью и дугой резьбы
        /// </summary>
        [PropName("threadoffset")]
        [Description("")]
        [PropCategory("holefilling")]
        [Browsable(true)]
        public double ThreadOffset { get; set; }

        /// <summary>
        /// Выход осей за окружность
        /// </summary>
        [PropName("axisoffset")]
        [Description("")]
        [PropCategory("holefilling")]
        [Browsable(true)]
        public double AxisOffset { get; set; }

        /// <summary>
        /// Поворот осей и четвертей, радианы
        /// </summary>
        [Browsable(false)]
        public double Rotation { get; set; }

        /// <summary>
        /// Style is set by init, ChangeStyle or an si field. ToXDataString reads its ID, so it must
        /// be set before the data is written.
        /// </summary>
        [Browsable(false)]
        public HoleFillingStyleClass Style { get; set; }

        #endregion
    }
}
