/*
 * Models a view marker as a drawing object. The marker is a leader of fixed length that starts at
 * a polyline's first vertex and points toward its last, a solid triangular arrowhead with its tip
 * on the first vertex, and two text lines beside the leader's far end. ViewClass holds the
 * marker's style, texts, offsets and scale. It takes its starting values from the document's
 * default view style, from a Telrarex view or from another ViewClass, and round-trips them through
 * a pipe-separated XData string. ViewBuilder turns a ViewClass and a polyline into AutoCAD
 * entities, scaling lengths by a factor built from the conversion factor, the user scale and, for
 * annotative markers, the overall scale.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Linq;
using Autodesk.AutoCAD.Geometry;
using Autodesk.AutoCAD.DatabaseServices;
using Telrarex.Entities;
using SPDS.NET.Entities;
using SPDS.NET.Interfaces;
using SPDS.NET.Styles;

namespace SPDS.NET.Entities
{


    public class ViewClass : BaseEntityClass, IAnnotative
    {
        /// <summary>
        /// Параметры для 1-й строки текста
        /// </summary>
        [System.ComponentModel.Browsable(false)]
        public TextPropClass TextProps1 { get; set; } = new TextPropClass();

        /// <summary>
        /// Параметры для 2-й строки текста
        /// </summary>
        [System.ComponentModel.Browsable(false)]
        public TextPropClass TextProps2 { get; set; } = new TextPropClass();

        /// <summary>
        /// Fills every value from the document's default view style through init.
        /// </summary>
        public ViewClass()
            : base()
            {
                init();
                Correct = true;
            }

            /// <summary>
            /// Copies value by value without calling init; the text properties get new
            /// TextPropClass instances, while Style refers to the same style object as the source.
            /// </summary>
            public ViewClass(ViewClass copy)
                : base()
            {
                EntityType = copy.EntityType;
                Style = copy.Style;
                TextProps1 = new TextPropClass(copy.TextProps1);
                TextProps2 = new TextPropClass(copy.TextProps2);
                X1 = copy.X1;
                Y1 = copy.Y1;
                NamePrefix = copy.NamePrefix;
                Name = copy.Name;
                Sheet = copy.Sheet;
                Anno = copy.Anno;
                UserScale = copy.UserScale;
                Correct = copy.Correct;

            }

                /// <summary>
                /// Starts from init's defaults and switches to the style whose Name matches the
                /// view's StyleName, when there is one. It then overwrites text heights, text style
                /// name, scale and labels from the view. Both lines get rotation 0, X1 and Y1 are
                /// reset from whichever style is current, and Anno keeps that style's value.
                /// </summary>
                public ViewClass(Telrarex.Entities.View _ent)
                    : base()
                {
                    // Any error during conversion from the Telrarex view marks the object as not
                    // Correct.
                    try
                    {
                        init();

                        var styles = MainClass.GetStylesByDoc().GetViewStyles();
                        // string.Equals here is an ordinal, case-sensitive match; with no match,
                        // the default style set by init stays.
                        var curType = styles.FirstOrDefault(s => s.Name.Equals(_ent.StyleName));

                        if (curType != null)
                            ChangeStyle(curType);
                        //Параметры текста
                        TextProps1 = new TextPropClass(_ent.TextHeight, 0, _ent.TextStyleName);
                        TextProps2 = new TextPropClass(_ent.TextHeightSmall, 0, _ent.TextStyleName);

                        // Overrides the UserScale that init or ChangeStyle copied from the style.
                        UserScale = _ent.OverallScale;

                        //Параметры
                        NamePrefix = _ent.Prefix;
                        Name = _ent.Number;
                        Sheet = _ent.SheetNumber;

                        X1 = Style.OffsetHorizontal;
                        Y1 = Style.OffsetVertical;

                        Correct = true;
                    }
                    catch
                    {
                        Correct = false;
                    }
                }

        /// <summary>
        /// Resets type, style, text properties (rotation 0), offsets, annotative flag and scale
        /// from the document's default view style, which is cast to ViewStyleClass.
        /// </summary>
        private void init()
        {
            EntityType = EntityTypeEnum.View;
            Style = (ViewStyleClass)MainClass.GetStylesByDoc().GetDefaultStyle(EntityType);
            TextProps1 = new TextPropClass(Style.TextHeight, 0, Style.TextStyle);
            TextProps2 = new TextPropClass(Style.SmallTextHeight, 0, Style.TextStyle);

            X1 = Style.OffsetHorizontal;
            Y1 = Style.OffsetVertical;

            Anno = Style.Anno;
            UserScale = Style.UserScale;
        }

        /// <summary>
        /// Replaces text heights and text style name from the new style but keeps each line's
        /// current Rotation; X1, Y1 and the labels are not touched.
        /// </summary>
        public void ChangeStyle(ViewStyleClass style)
        {
            Style = style;
            TextProps1 = new TextPropClass(style.TextHeight, TextProps1.Rotation, style.TextStyle);
            TextProps2 = new TextPropClass(style.SmallTextHeight, TextProps2.Rotation, style.TextStyle);
            Anno = style.Anno;
            UserScale = style.UserScale;
        }

        /// <summary>
        /// Builds tokens joined by '|', each a fixed key followed directly by its value; e.g. X1 =
        /// 1.5 gives x11.5 and a first-line height of 2.5 gives th12.5. Numbers use the invariant
        /// culture, so the decimal separator is '.' in any locale, which matches the parsing in
        /// FromXDataString.
        /// </summary>
        public override string ToXDataString(string delim = null)
        {
            var ld = new StringBuilder();
            // The first token carries the numeric EntityTypeEnum.View value and the second the
            // style ID, which FromXDataString uses to find the style again.
            ld.Append("xd" + ((int)EntityTypeEnum.View).ToString(System.Globalization.CultureInfo.InvariantCulture));
            ld.Append("|si" + Style.ID.ToString(System.Globalization.CultureInfo.InvariantCulture));

            ld.Append("|pr" + this.NamePrefix);
            ld.Append("|sm" + this.Name);
            ld.Append("|sh" + this.Sheet);

            ld.Append("|th1" + this.TextProps1.Height.ToString(System.Globalization.CultureInfo.InvariantCulture));
            ld.Append("|ts1" + this.TextProps1.StyleHandle.ToString(System.Globalization.CultureInfo.InvariantCulture));
            ld.Append("|tr1" + this.TextProps1.Rotation.ToString(System.Globalization.CultureInfo.InvariantCulture));

            ld.Append("|th2" + this.TextProps2.Height.ToString(System.Globalization.CultureInfo.InvariantCulture));
            ld.Append("|ts2" + this.TextProps2.StyleHandle.ToString(System.Globalization.CultureInfo.InvariantCulture));
            ld.Append("|tr2" + this.TextProps2.Rotation.ToString(System.Globalization.CultureInfo.InvariantCulture));

            ld.Append("|x1" + this.X1.ToString(System.Globalization.CultureInfo.InvariantCulture));
            ld.Append("|y1" + this.Y1.ToString(System.Globalization.CultureInfo.InvariantCulture));

            // A bool formats as True or False, which Convert.ToBoolean reads back.
            ld.Append("|an" + this.Anno.ToString(System.Globalization.CultureInfo.InvariantCulture));
            ld.Append("|us" + this.UserScale.ToString(System.Globalization.CultureInfo.InvariantCulture));
            return ld.ToString();
        }

        public void GetEntities(Polyline pline, out List<Entity> ents)
        {
            // Passes the database conversion factor; the builder adds UserScale and, for
            // annotative views, the overall scale.
            ents = new ViewBuilder(this, Helpers.DatabaseHelper.GetConversionFactor()).GetEntities(pline);
        }

        /// <summary>
        /// Reads tokens in any order, matching each first on a two-character key and, if none fits,
        /// on a three-character key. Tokens with unknown keys are ignored, and properties with no
        /// token keep their current values.
        /// </summary>
        public override void FromXDataString(string[] data)
        {
            try
            {
                int ntake;
                foreach (var d in data)
                {
                    // Only tokens longer than two characters are read, so a key with an empty
                    // value, such as pr from an empty prefix, leaves that property unchanged; this
                    // test also keeps the three-character Substring below in range.
                    if (d.Length > 2)
                    {
                        ntake = 2;
                        // No two-character key shares its letters with the start of a
                        // three-character key, so a token such as th12.5 passes through this
                        // switch unmatched.
                        switch (d.Substring(0, ntake))
                        {
                            case "xd":
                                continue;
                            case "si":
                                long si = Convert.ToInt64(d.Substring(ntake, d.Length - ntake), System.Globalization.CultureInfo.InvariantCulture);
                                // An ID with no matching view style falls back to a new
                                // ViewStyleClass.
                                this.Style = MainClass.GetStylesByDoc().GetStyle(EntityTypeEnum.View, si) as ViewStyleClass ?? new ViewStyleClass();
                                continue;
                            case "pr":
                                NamePrefix = d.Substring(ntake, d.Length - ntake);
                                continue;
                            case "sm":
                                Name = d.Substring(ntake, d.Length - ntake);
                                continue;
                            case "sh":
                                Sheet = d.Substring(ntake, d.Length - ntake);
                                continue;
                            case "x1":
                                X1 = Convert.ToDouble(d.Substring(ntake, d.Length - ntake), System.Globalization.CultureInfo.InvariantCulture);
                                continue;
                            case "y1":
                                Y1 = Convert.ToDouble(d.Substring(ntake, d.Length - ntake), System.Globalization.CultureInfo.InvariantCulture);
                                continue;
                            case "an":
                                Anno = Convert.ToBoolean(d.Substring(ntake, d.Length - ntake), System.Globalization.CultureInfo.InvariantCulture);
                                continue;
                            case "us":
                                UserScale = Convert.ToDouble(d.Substring(ntake, d.Length - ntake), System.Globalization.CultureInfo.InvariantCulture);
                                continue;
                        }

                        ntake = 3;
                        switch (d.Substring(0, ntake))
                        {
                            case "th1":
                                TextProps1.Height = Convert.ToDouble(d.Substring(ntake, d.Length - ntake), System.Globalization.CultureInfo.InvariantCulture);
                                continue;
                            case "ts1":
                                TextProps1.StyleHandle = Convert.ToInt64(d.Substring(ntake, d.Length - ntake), System.Globalization.CultureInfo.InvariantCulture);
                                // Once the handle is set, the style name is resolved from it so
                                // that TextStyle shows the matching name.
                                TextProps1.Name = SupportClass.GetTextStyleNameFromHandle(TextProps1);
                                continue;
                            case "tr1":
                                TextProps1.Rotation = Convert.ToDouble(d.Substring(ntake, d.Length - ntake), System.Globalization.CultureInfo.InvariantCulture);
                                continue;

                            case "th2":
                                TextProps2.Height = Convert.ToDouble(d.Substring(ntake, d.Length - ntake), System.Globalization.CultureInfo.InvariantCulture);
                                continue;
                            case "ts2":
                                TextProps2.StyleHandle = Convert.ToInt64(d.Substring(ntake, d.Length - ntake), System.Globalization.CultureInfo.InvariantCulture);
                                TextProps2.Name = SupportClass.GetTextStyleNameFromHandle(TextProps2);
                                continue;
                            case "tr2":
                                TextProps2.Rotation = Convert.ToDouble(d.Substring(ntake, d.Length - ntake), System.Globalization.CultureInfo.InvariantCulture);
                                continue;
                        }
                    }
                }
                Correct = true;
            }
            catch
            {
                // A token that fails to parse ends the loop and clears Correct; values read before
                // it stay applied.
                Correct = false;
            }
        }

            /// <summary>
            /// Признак аннотативности
            /// </summary>
            [PropName("anno")]
            [System.ComponentModel.Description("")]
            [PropCategory("view")]
            [System.ComponentModel.Browsable(true)]
            [System.ComponentModel.TypeConverter(typeof(BooleanTypeConverter))]
            public bool Anno { get; set; }

            /// <summary>
            /// Multiplies marker lengths in ViewBuilder; e.g. 2 doubles the arrow, arrowhead and
            /// text size.
            /// </summary>
            [PropName("uscale")]
            [System.ComponentModel.Description("")]
            [PropCategory("view")]
            [System.ComponentModel.Browsable(true)]
            public double UserScale { get; set; }

            /// <summary>
            /// Сокращенное обозначение узла
            /// </summary>
            [PropName("prefix")]
            [System.ComponentModel.Description("")]
            [PropCategory("view")]
            [System.ComponentModel.Browsable(true)]
            public string NamePrefix { get; set; }

            /// <summary>
            /// Обозначение узла
            /// </summary>
            [PropName("symbol")]
            [System.ComponentModel.Description("")]
            [PropCategory("view")]
            [System.ComponentModel.Browsable(true)]
            public string Name { get; set; }

            /// <summary>
            /// Номер чертежа
            /// </summary>
            [PropName("sheetnumber")]
            [System.ComponentModel.Description("")]
            [PropCategory("view")]
            [System.ComponentModel.Browsable(true)]
            public string Sheet { get; set; }

            /// <summary>
            /// Стиль текста
            /// </summary>
            [PropName("textstyle")]
            [System.ComponentModel.Description("")]
            [PropCategory("view")]
            [System.ComponentModel.Browsable(true)]
            [System.ComponentModel.TypeConverter(typeof(TextStyleNameConverter))]
            public string TextStyle
            {
                // Reads only the first line's name; the setter keeps both lines on one text style.
                get { return TextProps1.Name; }
                set
                {
                    TextProps1.Name = value;
                    TextProps2.Name = value;

                    // The handle is looked up by name; if the lookup fails, both lines keep their
                    // previous handles even though their names have already changed.
                    long newStyleName = -1;
                    if (SupportClass.GetTextStylesHandle(TextProps1.Name, ref newStyleName))
                    {
                        TextProps1.StyleHandle = newStyleName;
                        TextProps2.StyleHandle = newStyleName;
                    }
                }
            }

            /// <summary>
            /// Высота 1-й строки текста
            /// </summary>
            [PropName("textheight")]
            [System.ComponentModel.Description("")]
            [PropCategory("view")]
            [System.ComponentModel.Browsable(true)]
            public double TextHeight
            {
                get { return TextProps1.Height; }
                set
                {
                    TextProps1.Height = value;
                }
            }

            /// <summary>
            /// Высота 2-й строки текста
            /// </summary>
            [PropName("stextheight")]
            [System.ComponentModel.Description("")]
            [PropCategory("view")]
            [System.ComponentModel.Browsable(true)]
            public double SmallTextHeight
            {
                get { return TextProps2.Height; }
                set { TextProps2.Height = value; }
            }

            /// <summary>
            /// Внешний вид вида
            /// </summary>
            [System.ComponentModel.Browsable(false)]
            public ViewStyleClass Style { get; set; }

            /// <summary>
            /// Смещение текста по оси X
            /// </summary>
            [System.ComponentModel.Browsable(false)]
            public double X1 { get; set; }

            /// <summary>
            /// Смещение текста по оси Y
            /// </summary>
            [System.ComponentModel.Browsable(false)]
            public double Y1 { get; set; }

        }


        /// <summary>
        /// Turns one ViewClass into a line, a solid hatch and two texts collected in _ents; the
        /// constructor fixes the scale factor used for every length.
        /// </summary>
        public class ViewBuilder : BaseEntityBuilder<ViewClass>
        {
            public ViewBuilder(ViewClass ent, double cf) : base(ent, cf)
            {
                // Annotative views also take the overall drawing scale; e.g. cf 1, UserScale 2 and
                // overall scale 50 give 100, against 2 when not annotative.
                if (ent.Anno)
                    _cf = cf * ent.UserScale * SupportClass.GetOverallScale();
                else
                    _cf = cf * ent.UserScale;
            }

            public List<Entity> GetEntities(Polyline pline)
            {
                // Divisor for the arrowhead's half-width: each base corner sits ArrowSize /
                // 5.67128181 * Scale from the leader axis.
                var sqrt3 = 5.67128181;

                // With fewer than two vertices nothing is drawn, and the list is returned as it
                // stands.
                if (pline.NumberOfVertices < 2) return _ents;
                // A temporary line from the first to the last vertex supplies only the direction;
                // intermediate vertices are ignored, and the line is disposed after use.
                using (var lMode = new Line(pline.StartPoint, pline.EndPoint))
                {
                    // The leader is built along +X with length ArrowLenght * Scale and then
                    // rotated about its start to the polyline's direction.
                    var arrow = new Line(lMode.StartPoint, new Point3d(lMode.StartPoint.X + (_ent.Style.ArrowLenght * Scale), lMode.StartPoint.Y, lMode.StartPoint.Z));
                    arrow.TransformBy(Matrix3d.Rotation(lMode.Angle, Vector3d.ZAxis, arrow.StartPoint));
                    _ents.Add(arrow);

                    Point2d pt = new Point2d(lMode.StartPoint.X, lMode.StartPoint.Y);
                    // The triangle has its tip on the start point and its base ArrowSize * Scale
                    // along the leader. The polyline only supplies the rotated points and is
                    // disposed; the solid hatch is the entity kept.
                    using (var arrowHead = new Polyline())
                    {
                        arrowHead.AddVertexAt(0, pt, 0, 0, 0);
                        arrowHead.AddVertexAt(1, new Point2d(pt.X + _ent.Style.ArrowSize * Scale, pt.Y + (_ent.Style.ArrowSize / sqrt3) * Scale), 0, 0, 0);
                        arrowHead.AddVertexAt(2, new Point2d(pt.X + _ent.Style.ArrowSize * Scale, pt.Y - (_ent.Style.ArrowSize / sqrt3) * Scale), 0, 0, 0);
                        arrowHead.TransformBy(Matrix3d.Rotation(lMode.Angle, Vector3d.ZAxis, lMode.StartPoint));

                        Point2dCollection trianglePath = new Point2dCollection();
                        for (int i = 0; i < arrowHead.NumberOfVertices; i++)
                            trianglePath.Add(arrowHead.GetPoint2dAt(i));

                        // Repeating the first point closes the loop: four points with four zero
                        // bulges, so all edges are straight.
                        trianglePath.Add(arrowHead.GetPoint2dAt(0));

                        DoubleCollection bulgeCollection = new DoubleCollection { 0, 0, 0, 0 };
                        Hatch solidHatch = new Hatch() { PatternScale = 1 };
                        solidHatch.SetHatchPattern(HatchPatternType.PreDefined, "SOLID");
                        solidHatch.AppendLoop(HatchLoopTypes.Default, trianglePath, bulgeCollection);
                        _ents.Add(solidHatch);
                    }

                    var text1 = new DBText();
                    var text2 = new DBText();
                    // The string "null" is drawn when prefix and name are both empty; text2 shows
                    // the sheet in brackets after a leading space, or "null" when there is no
                    // sheet.
                    text1.TextString = (string.IsNullOrEmpty(_ent.NamePrefix) && string.IsNullOrEmpty(_ent.Name)) ? "null" : _ent.NamePrefix + _ent.Name;
                    text2.TextString = string.IsNullOrEmpty(_ent.Sheet) ? "null" : " (" + _ent.Sheet + ")";
                    text1.Height = _ent.TextProps1.Height * Scale;
                    text2.Height = _ent.TextProps2.Height * Scale;

                    SupportClass.GetTextStyleIDFromHandle(_ent.TextProps1, text1);
                    SupportClass.GetTextStyleIDFromHandle(_ent.TextProps2, text2);

                    // Only the first text is measured; its width and height center it on the
                    // anchor point and place the second text directly after it.
                    var max = text1.GeometricExtents.MaxPoint;
                    var min = text1.GeometricExtents.MinPoint;
                    var tWidth = Math.Abs(max.X - min.X);
                    var tHeight = Math.Abs(max.Y - min.Y);

                    var orthoOffsetP = arrow.EndPoint;
                    // A line of 4 * Scale from the leader's far end, turned a quarter turn
                    // clockwise from the leader, gives the text anchor; for a leader pointing
                    // along +X, the anchor is 4 * Scale below the end.
                    using (var ortho = new Line(orthoOffsetP, new Point3d(orthoOffsetP.X + (4 * Scale), orthoOffsetP.Y, orthoOffsetP.Z)))
                    {
                        ortho.TransformBy(Matrix3d.Rotation((arrow.Angle) - (Math.PI / 2), Vector3d.ZAxis, orthoOffsetP));
                        var ip = ortho.EndPoint;
                        // text1's Position sits half its width left of and half its height below
                        // the anchor, then moves by the X1 and Y1 offsets; the texts themselves
                        // are not rotated with the leader.
                        var insp = new Point3d((ip.X - (tWidth / 2)) + _ent.X1, (ip.Y - (tHeight / 2)) + _ent.Y1, 0);

                        text1.Position = insp;
                        text2.Position = new Point3d(insp.X + tWidth, insp.Y, 0);
                    }
                    _ents.Add(text1);
                    _ents.Add(text2);
                }
                // Runs after all entities are collected, so SetEntitiesProps receives the polyline
                // and style together with the complete list.
                SetEntitiesProps(pline, _ent.Style);
                return _ents;
            }
        }
}
