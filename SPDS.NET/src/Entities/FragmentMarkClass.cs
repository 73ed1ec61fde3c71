/*
 * Holds the settings of a fragment mark and turns them into drawing entities for a polyline. A new
 * mark takes its text style, text height, radius, annotative flag and scale from the document's
 * default fragment style, and ChangeStyle later reapplies a chosen style. ToXDataString writes the
 * settings as "|"-separated fields, each led by a short key, and FromXDataString reads that list
 * back by key, so the two must keep the same keys. GetEntities passes this object to
 * FragmentMarkBuilder, which produces the entities.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Globalization;
using System.Text;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Geometry;
using SPDS.NET.Helpers;
using SPDS.NET.Interfaces;
using SPDS.NET.Styles;

namespace SPDS.NET.Entities
{
    /// <summary>
    /// Обозначение фрагмента: скобка по двум вершинам полилинии и надпись. Point4 is the offset of
    /// the label from the midpoint of the two vertices, so the label follows the ends.
    /// </summary>
    public class FragmentMarkClass : BaseEntityClass, IAnnotative
    {
        public FragmentMarkClass()
        {
            init();
            // Set only after init returns, so an exception while reading the default style reaches
            // the caller instead of leaving Correct false.
            Correct = true;
        }

        /// <summary>
        /// Style is shared with copy, not duplicated. TextProps gets its own TextPropClass, so
        /// changing the copy's text height or rotation leaves the source object's TextProps
        /// untouched.
        /// </summary>
        public FragmentMarkClass(FragmentMarkClass copy) : base(copy)
        {
            Style = copy.Style;
            FragmentValue = copy.FragmentValue;
            Radius = copy.Radius;
            Point4 = copy.Point4;
            TextProps = new TextPropClass(copy.TextProps);
            Anno = copy.Anno;
            UserScale = copy.UserScale;
        }

        private void init()
        {
            EntityType = EntityTypeEnum.FragmentMark;
            // The explicit cast throws if the document's default style for FragmentMark is not a
            // FragmentMarkStyleClass.
            Style = (FragmentMarkStyleClass)MainClass.GetStylesByDoc().GetDefaultStyle(EntityType);
            FragmentValue = "1";
            // A zero offset puts the label exactly on the midpoint between the two vertices. The
            // text starts with rotation 0.
            Point4 = new Vector2d();
            TextProps = new TextPropClass(Style.TextHeight, 0, Style.TextStyle);
            Radius = Style.Radius;
            Anno = Style.Anno;
            UserScale = Style.UserScale;
        }

        /// <summary>
        /// Keeps the label, its offset and the text rotation.
        /// </summary>
        public void ChangeStyle(FragmentMarkStyleClass style)
        {
            Style = style;
            // TextProps is replaced rather than edited. Height and text style come from the new
            // style and only the old rotation carries over, so a per-object text height is lost.
            TextProps = new TextPropClass(style.TextHeight, TextProps.Rotation, style.TextStyle);
            Radius = style.Radius;
            Anno = style.Anno;
            UserScale = style.UserScale;
        }

        public void GetEntities(Polyline pline, out List<Entity> ents)
        {
            // The conversion factor is read from the current database on each call and handed to
            // the builder together with this object.
            ents = new FragmentMarkBuilder(this, DatabaseHelper.GetConversionFactor()).GetEntities(pline);
        }

        public override void FromXDataString(string[] data)
        {
            try
            {
                EntityType = EntityTypeEnum.FragmentMark;
                // Label and text properties are reset before reading, so data without an fv field
                // gives an empty label. Style, Radius, Anno and UserScale are not reset and keep
                // whatever value the object already had.
                FragmentValue = "";
                TextProps = new TextPropClass();
                // A missing px or py leaves that component at 0, so with neither field the label
                // sits on the midpoint.
                double x = 0, y = 0;
                foreach (string field in data)
                {
                    // Each field is a two-letter key followed by its value; for example "rd2.5"
                    // sets Radius to 2.5. Keys that match no case, such as the leading "xd"
                    // header, are ignored.
                    if (field.Length < 2) continue;
                    var v = field.Substring(2);
                    switch (field.Substring(0, 2))
                    {
                        case "si":
                            // A style id with no matching style in this document gives a fresh
                            // FragmentMarkStyleClass instead of null.
                            Style = MainClass.GetStylesByDoc().GetStyle(EntityTypeEnum.FragmentMark, Convert.ToInt64(v, CultureInfo.InvariantCulture)) as FragmentMarkStyleClass ?? new FragmentMarkStyleClass();
                            break;
                        case "fv": FragmentValue = v; break;
                        case "rd": Radius = Convert.ToDouble(v, CultureInfo.InvariantCulture); break;
                        case "px": x = Convert.ToDouble(v, CultureInfo.InvariantCulture); break;
                        case "py": y = Convert.ToDouble(v, CultureInfo.InvariantCulture); break;
                        case "an": Anno = Convert.ToBoolean(v, CultureInfo.InvariantCulture); break;
                        case "us": UserScale = Convert.ToDouble(v, CultureInfo.InvariantCulture); break;
                        case "tp":
                            // Text properties use a three-character key: "tp" plus h, s or r. For
                            // example, "tph3" sets the height to 3. A field with nothing after the
                            // third character is skipped.
                            if (field.Length <= 3) break;
                            v = field.Substring(3);
                            switch (field[2])
                            {
                                case 'h': TextProps.Height = Convert.ToDouble(v, CultureInfo.InvariantCulture); break;
                                case 's':
                                    TextProps.StyleHandle = Convert.ToInt64(v, CultureInfo.InvariantCulture);
                                    // Name is derived from the handle just stored in TextProps;
                                    // the name itself is never written to the data.
                                    TextProps.Name = SupportClass.GetTextStyleNameFromHandle(TextProps);
                                    break;
                                case 'r': TextProps.Rotation = Convert.ToDouble(v, CultureInfo.InvariantCulture); break;
                            }
                            break;
                    }
                }
                // Point4 is assigned only after the loop. If a parse error aborts the read, Point4
                // keeps its old value, while fields read before the error keep their new ones and
                // Correct becomes false.
                Point4 = new Vector2d(x, y);
                Correct = true;
            }
            catch
            {
                Correct = false;
            }
        }

        /// <summary>
        /// The label is written raw, so a "|" inside it would split the field when read.
        /// </summary>
        public override string ToXDataString(string delim = null)
        {
            var sb = new StringBuilder();
            // The header holds the FragmentMark type number; FromXDataString in this class skips
            // it.
            sb.Append("xd").Append(((int)XDataTypeEnum.FragmentMark).ToString(CultureInfo.InvariantCulture));
            sb.Append("|si").Append(Style.ID.ToString(CultureInfo.InvariantCulture));
            sb.Append("|fv").Append(FragmentValue);
            // Radius and the label offset use the round-trip format, so they read back as the same
            // doubles. Text height, rotation and scale use the default format.
            sb.Append("|rd").Append(Radius.ToString("R", CultureInfo.InvariantCulture));
            sb.Append("|px").Append(Point4.X.ToString("R", CultureInfo.InvariantCulture));
            sb.Append("|py").Append(Point4.Y.ToString("R", CultureInfo.InvariantCulture));
            sb.Append("|tph").Append(TextProps.Height.ToString(CultureInfo.InvariantCulture));
            sb.Append("|tps").Append(TextProps.StyleHandle.ToString(CultureInfo.InvariantCulture));
            sb.Append("|tpr").Append(TextProps.Rotation.ToString(CultureInfo.InvariantCulture));
            // A bool is written as True or False, which Convert.ToBoolean accepts on reading.
            sb.Append("|an").Append(Anno.ToString(CultureInfo.InvariantCulture));
            sb.Append("|us").Append(UserScale.ToString(CultureInfo.InvariantCulture));
            return sb.ToString();
        }

        #region Свойства

        [PropName("anno")]
        [Description("")]
        [PropCategory("fragment")]
        [Browsable(true)]
        [TypeConverter(typeof(BooleanTypeConverter))]
        public bool Anno { get; set; }

        [PropName("uscale")]
        [Description("")]
        [PropCategory("fragment")]
        [Browsable(true)]
        public double UserScale { get; set; }

        /// <summary>
        /// Надпись фрагмента
        /// </summary>
        [PropName("fragmentvalue")]
        [Description("")]
        [PropCategory("fragment")]
        [Browsable(true)]
        [Find]
        public string FragmentValue { get; set; }

        [PropName("textstyle")]
        [Description("")]
        [PropCategory("fragment")]
        [Browsable(true)]
        [TypeConverter(typeof(TextStyleNameConverter))]
        public string TextStyle
        {
            get { return TextProps.Name; }
            set
            {
                // If no text style of this name is found, StyleHandle keeps its previous value
                // while Name already holds the new one.
                TextProps.Name = value;
                long id = -1;
                if (SupportClass.GetTextStylesHandle(TextProps.Name, ref id))
                    TextProps.StyleHandle = id;
            }
        }

        /// <summary>
        /// TextHeight reads and writes TextProps.Height directly; ChangeStyle later overwrites it
        /// with the style's height.
        /// </summary>
        [PropName("textheight")]
        [Description("")]
        [PropCategory("fragment")]
        [Browsable(true)]
        public double TextHeight { get { return TextProps.Height; } set { TextProps.Height = value; } }

        /// <summary>
        /// Радиус скругления скобки
        /// </summary>
        [Browsable(false)]
        public double Radius { get; set; }

        /// <summary>
        /// Смещение надписи от середины между вершинами
        /// </summary>
        [Browsable(false)]
        public Vector2d Point4 { get; set; }

        /// <summary>
        /// The initializer keeps TextProps non-null, so the TextStyle and TextHeight proxies work
        /// until init or FromXDataString replace it.
        /// </summary>
        [Browsable(false)]
        public TextPropClass TextProps { get; set; } = new TextPropClass();

        [Browsable(false)]
        public FragmentMarkStyleClass Style { get; set; }

        #endregion
    }
}
