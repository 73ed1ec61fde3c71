/*
 * Holds the editable data of a positional mark (label text and text properties, outline shape and
 * size, scale settings, style, and leader points stored as offsets from the host circle's centre)
 * and writes it to and reads it from a pipe-separated tagged string for extended data. An object
 * starts from the document's default style, from a copy, from a parsed string, or from a
 * PositionalMark entity whose leader start points wait as absolute points in PointsPrev until
 * GetMarkPoints converts them. The PositionalMark constructor and FromXDataString set Correct to
 * false when an exception occurs. Drawing is handed to PositionalMarkBuilder with the database
 * conversion factor.
 */
using Autodesk.AutoCAD.Geometry;
using Autodesk.AutoCAD.Runtime;
using Telrarex.Entities;
using SPDS.NET.Interfaces;
using SPDS.NET.Styles;
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Globalization;
using System.Linq;
using System.Text;

namespace SPDS.NET.Entities
{
    public class PositionalMarkClass : BaseEntityClass, IAnnotative
    {
        /// <summary>
        /// When set, the builder also multiplies its conversion factor by the drawing's overall
        /// scale.
        /// </summary>
        [PropName("anno")]
        [Description("")]
        [PropCategory("posmark")]
        [Browsable(true)]
        [TypeConverter(typeof(BooleanTypeConverter))]
        public bool Anno { get; set; }


        /// <summary>
        /// Multiplied into the builder's conversion factor.
        /// </summary>
        [PropName("uscale")]
        [Description("")]
        [PropCategory("posmark")]
        [Browsable(true)]
        public double UserScale { get; set; }

        [PropName("textstyle")]
        [Description("")]
        [PropCategory("posmark")]
        [Browsable(true)]
        [TypeConverter(typeof(TextStyleNameConverter))]
        public string TextStyle
        {
            get { return TextProp.Name; }
            // Setting the name also looks up the matching text style handle; if the lookup fails,
            // the previous handle stays in TextProp.
            set
            {
                TextProp.Name = value;
                long styleHandle = -1;
                if (SupportClass.GetTextStylesHandle(TextProp.Name, ref styleHandle))
                {
                    TextProp.StyleHandle = styleHandle;
                }
            }
        }

        [PropName("textvalue")]
        [Description("")]
        [PropCategory("posmark")]
        [Browsable(true)]
        [Find]
        public string TextValue { get; set; }

        /// <summary>
        /// TextStyle and TextHeight read and write through this object; init and ChangeStyle
        /// replace it with a new one.
        /// </summary>
        [Browsable(false)]
        public TextPropClass TextProp { get; set; } = new TextPropClass();

        [PropName("textheight")]
        [Description("")]
        [PropCategory("posmark")]
        [Browsable(true)]
        public double TextHeight
        {
            get { return TextProp.Height; }
            set { TextProp.Height = value; }
        }

        [PropName("shape")]
        [Description("")]
        [PropCategory("posmark")]
        [Browsable(true)]
        [TypeConverter(typeof(EnumTypesConverter))]
        public PositionalMarkShapeEnum Shape { get; set; }

        /// <summary>
        /// Outline width: circle diameter, square side or rhomb horizontal diagonal, each
        /// multiplied by the builder's Scale.
        /// </summary>
        [PropName("size")]
        [Description("")]
        [PropCategory("posmark")]
        [Browsable(true)]
        public double Size { get; set; }

        [Browsable(false)]
        public PositionalMarkStyleClass Style { get; set; }
        /// <summary>
        /// Leader end points as offsets from the circle centre, so they move with the mark; only X
        /// and Y are written to extended data.
        /// </summary>
        [Browsable(false)]
        public List<Vector3d> Points { get; } = new List<Vector3d>();

        /// <summary>
        /// Absolute leader points taken from a PositionalMark or from ap fields; GetMarkPoints
        /// converts them into Points while Points is empty, then clears this list.
        /// </summary>
        [Browsable(false)]
        public List<Point3d> PointsPrev { get; } = new List<Point3d>();

        public PositionalMarkClass()
        {
            init();
            Correct = true;
        }

        /// <summary>
        /// Copies Points but not PointsPrev, and builds a new TextPropClass from the source's;
        /// setting TextStyle again repeats the handle lookup.
        /// </summary>
        public PositionalMarkClass(PositionalMarkClass copy) : base(copy)
        {
            Style = copy.Style;
            Shape = copy.Shape;
            Size = copy.Size;
            TextProp = new TextPropClass(copy.TextProp);
            TextStyle = copy.TextStyle;
            TextValue = copy.TextValue;
            Anno = copy.Anno;
            UserScale = copy.UserScale;
            Points.AddRange(copy.Points);
        }

        /// <summary>
        /// Starts from the default style, switches to the style whose name matches the source's
        /// style name if one exists, then takes scale, label text and shape from the source.
        /// </summary>
        public PositionalMarkClass(PositionalMark _ent)
        {
            try
            {
                init();
                List<PositionalMarkStyleClass> positionalMarkStyles = MainClass.GetStylesByDoc().GetPositionalMarkStyles();
                PositionalMarkStyleClass style = positionalMarkStyles.FirstOrDefault(s => s.Name.Equals(_ent.StyleName));
                if (style != null) ChangeStyle(style);
                UserScale = _ent.OverallScale;
                // Every line of every leader adds its first vertex, in leader order, to
                // PointsPrev.
                List<int> indH = new List<int>();
                ArrayList inds = _ent.BaseEntity.GetLeaderIndexes();
                foreach (int indI in inds)
                {
                    foreach (int indJ in _ent.BaseEntity.GetLeaderLineIndexes(indI))
                    {
                        indH.Add(indJ);
                    }
                }
                foreach (Point3d p0 in indH.Select(index => _ent.BaseEntity.GetFirstVertex(index)))
                {
                    PointsPrev.Add(p0);
                }
                TextValue = _ent.NodeName;
                // A form outside these three keeps the style's shape.
                switch (_ent.MarkForm)
                {
                    case PositionalMarkForm.Circle:
                        Shape = PositionalMarkShapeEnum.Circle;
                        break;
                    case PositionalMarkForm.Rhomb:
                        Shape = PositionalMarkShapeEnum.Rhomb;
                        break;
                    case PositionalMarkForm.Square:
                        Shape = PositionalMarkShapeEnum.Square;
                        break;
                }
                Correct = true;
            }
            catch
            {
                Correct = false;
            }
        }

        /// <summary>
        /// Fills each style-driven field from the document's default positional mark style, with
        /// text rotation 0.
        /// </summary>
        void init()
        {
            EntityType = EntityTypeEnum.PositionalMark;
            Style = MainClass.GetStylesByDoc().GetDefaultStyle(EntityType) as PositionalMarkStyleClass;
            Shape = Style.Shape;
            Size = Style.MarkerSize;
            TextProp = new TextPropClass(Style.TextHeight, 0, Style.TextStyle);
            Anno = Style.Anno;
            UserScale = Style.UserScale;
        }
        /// <summary>
        /// Replaces the style-driven fields but keeps the current text rotation; TextValue and the
        /// leader points are left as they are.
        /// </summary>
        public void ChangeStyle(PositionalMarkStyleClass style)
        {
            Style = style;
            TextProp = new TextPropClass(style.TextHeight, TextProp.Rotation, style.TextStyle);
            Size = style.MarkerSize;
            Shape = style.Shape;
            Anno = style.Anno;
            UserScale = style.UserScale;

        }

        /// <summary>
        /// Writes "xd" plus the type code, then fields each introduced by "|" and a two- or
        /// three-letter tag, e.g. "|sz2.5"; the invariant culture keeps numbers parseable in any
        /// locale. FromXDataString does not read the ts field and restores the style name from the
        /// tps handle instead.
        /// </summary>
        public override string ToXDataString(string delim = null)
        {
            StringBuilder sb = new StringBuilder();
            sb.Append("xd");
            sb.Append(Convert.ToInt32(XDataTypeEnum.PositionalMark).ToString(CultureInfo.InvariantCulture));

            sb.Append("|si" + Style.ID.ToString(CultureInfo.InvariantCulture));
            sb.Append("|ts" + TextStyle);
            sb.Append("|tv" + TextValue);
            sb.Append("|sh" + ((int)Shape).ToString(CultureInfo.InvariantCulture));
            sb.Append("|sz" + Size.ToString(CultureInfo.InvariantCulture));
            sb.Append("|tph" + TextProp.Height.ToString(CultureInfo.InvariantCulture));
            sb.Append("|tps" + TextProp.StyleHandle.ToString(CultureInfo.InvariantCulture));
            sb.Append("|tpr" + TextProp.Rotation.ToString(CultureInfo.InvariantCulture));
            sb.Append("|an" + Anno.ToString(CultureInfo.InvariantCulture));
            sb.Append("|us" + UserScale.ToString(CultureInfo.InvariantCulture));
            // Offset (3,-1) is written as "|av3;-1"; Z is dropped and PointsPrev is not written.
            foreach (Vector3d p in Points)
            {
                sb.Append("|av");
                sb.Append(p.X.ToString(CultureInfo.InvariantCulture));
                sb.Append(";");
                sb.Append(p.Y.ToString(CultureInfo.InvariantCulture));
            }
            return sb.ToString();
        }
        /// <summary>
        /// A fresh builder with the database conversion factor is used, and the returned list is
        /// that builder's entity list.
        /// </summary>
        public void GetEntities(Autodesk.AutoCAD.DatabaseServices.Circle circle, out List<Autodesk.AutoCAD.DatabaseServices.Entity> ents)
        {
            ents = new PositionalMarkBuilder(this, Helpers.DatabaseHelper.GetConversionFactor()).GetEntities(circle);
        }

        /// <summary>
        /// Each token is matched first on its two-letter tag and then on its three-letter tag, so
        /// "tph1.5" falls through the first switch and sets TextProp.Height to 1.5 in the second.
        /// Tokens of two characters or fewer are ignored. An exception stops parsing and sets
        /// Correct to false, keeping the fields already set.
        /// </summary>
        public override void FromXDataString(string[] data)
        {
            try
            {
                EntityType = EntityTypeEnum.PositionalMark;
                foreach (string str in data)
                {
                    if (str.Length > 2)
                    {
                        int index = 2;
                        switch (str.Substring(0, index))
                        {
                            case "xd":
                                break;
                            case "si":
                                {
                                    long styleID = Convert.ToInt64(str.Substring(index, str.Length - index),
                                        CultureInfo.InvariantCulture);
                                    // A style ID with no matching style falls back to a new
                                    // PositionalMarkStyleClass.
                                    Style = (MainClass.GetStylesByDoc().GetStyle(EntityTypeEnum.PositionalMark,
                                        styleID) as PositionalMarkStyleClass) ?? new PositionalMarkStyleClass();
                                    break;
                                }
                            case "tv":
                                {
                                    TextValue = str.Substring(index, str.Length - index);
                                    break;
                                }
                            case "sh":
                                {
                                    Shape = (PositionalMarkShapeEnum)Convert.ToInt32(str.Substring(index, str.Length - index), CultureInfo.InvariantCulture);
                                    break;
                                }
                            case "sz":
                                {
                                    Size = Convert.ToDouble(str.Substring(index, str.Length - index), CultureInfo.InvariantCulture);
                                    break;
                                }
                            case "an":
                                {
                                    // ToXDataString writes True or False, which Convert.ToBoolean
                                    // reads back.
                                    Anno = Convert.ToBoolean(str.Substring(index, str.Length - index),CultureInfo.InvariantCulture);
                                    break;
                                }
                            case "us":
                                {
                                    UserScale = Convert.ToDouble(str.Substring(index, str.Length - index), CultureInfo.InvariantCulture);
                                    break;
                                }
                            // ap carries an absolute point stored in PointsPrev for later
                            // conversion, while av carries an offset added straight to Points; a
                            // value without exactly one ";" is skipped.
                            case "ap":
                                {
                                    string pntStr = str.Substring(index, str.Length - index);
                                    string[] xy = pntStr.Split(';');
                                    if (xy.Length != 2)
                                    {
                                        break;
                                    }

                                    double x = Convert.ToDouble(xy[0], CultureInfo.InvariantCulture);
                                    double y = Convert.ToDouble(xy[1], CultureInfo.InvariantCulture);
                                    PointsPrev.Add(new Point3d(x, y, 0));
                                    break;
                                }
                            case "av":
                                {
                                    string pntStr = str.Substring(index, str.Length - index);
                                    string[] xy = pntStr.Split(';');
                                    if (xy.Length != 2)
                                    {
                                        break;
                                    }

                                    double x = Convert.ToDouble(xy[0], CultureInfo.InvariantCulture);
                                    double y = Convert.ToDouble(xy[1], CultureInfo.InvariantCulture);
                                    // Offsets are appended to whatever Points already holds.
                                    Points.Add(new Vector3d(x, y, 0));
                                    break;
                                }
                        }
                        index = 3;
                        switch (str.Substring(0, index))
                        {
                            case "tph":
                                {
                                    TextProp.Height = Convert.ToDouble(str.Substring(index, str.Length - index), CultureInfo.InvariantCulture);
                                    break;
                                }
                            case "tps":
                                {
                                    // The style name comes from the handle lookup, not from the ts
                                    // field.
                                    TextProp.StyleHandle = Convert.ToInt64(str.Substring(index, str.Length - index), CultureInfo.InvariantCulture);
                                    TextProp.Name = SupportClass.GetTextStyleNameFromHandle(TextProp);
                                    break;
                                }
                            case "tpr":
                                {
                                    TextProp.Rotation = Convert.ToDouble(str.Substring(index, str.Length - index), CultureInfo.InvariantCulture);
                                    break;
                                }
                        }
                    }
                }
                Correct = true;
            }
            catch
            {
                Correct = false;
            }
        }

    }
}
