/*
 * Builds axis-line annotations for AutoCAD drawings: an entity holds marker radii, labels, text
 * properties, offsets and scale, and GetEntities turns a polyline into a list of new lines,
 * circles, texts, an arrow polyline and a solid hatch. Each of the three constructors first calls
 * init to load defaults from the document's default axis style. Two of them then override those
 * defaults, either from an array of prefixed strings or from a SeparateAxis object. The Correct
 * flag records whether those constructors finished without an exception. MarkerCount keeps the
 * Marker1–Marker3 flags in step and changes the Browsable state of the matching label and type
 * properties. Four nested name classes each join a prefix, name and suffix into one marker label.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.ComponentModel;
using System.Drawing;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Geometry;

using Telrarex.Entities;

namespace SPDS.NET.Entities.Ver2019
{
    /// <summary>
    /// An axis entity whose geometry is produced on demand by GetEntities. Members marked
    /// [Browsable(false)] carry the numeric drawing state, while the unmarked ones (labels, marker
    /// types, offsets, text style and height, Anno, UserScale) stay browsable by default.
    /// </summary>
    class AxisLineClass : BaseEntityClass
    {
        #region Variables

        /// <summary>
        /// Last marker count accepted by the MarkerCount setter, 1 to 3. It is 0 until a valid
        /// count is set, and the setter reapplies the marker flags from it even when a new value is
        /// rejected.
        /// </summary>
        int p_markercount;
        /// <summary>
        /// Label parts for the first to third markers and the orientation marker. init replaces
        /// these initial instances, so a constructed entity starts with Text1 named "1" and the
        /// other labels empty.
        /// </summary>
        AxisName1Class p_text1 = new AxisName1Class();
        AxisName2Class p_text2 = new AxisName2Class();
        AxisName3Class p_text3 = new AxisName3Class();
        /// <summary>
        /// Backing store for Marker0, which turns on the orientation marker together with its
        /// leader line, arrow and label in GetEntities.
        /// </summary>
        bool p_marker0;
        AxisName0Class p_text0 = new AxisName0Class();
        /// <summary>
        /// Text height, rotation, style handle and style name shared by all four marker labels.
        /// </summary>
        TextPropClass p_textprops = new TextPropClass();
        /// <summary>
        /// Result of construction: false when parsing or copying values threw, in which case the
        /// entity may hold only some of the requested values.
        /// </summary>
        bool p_correct;

        #endregion

        #region Constructors

        /// <summary>
        /// Defaults only. An exception inside init is not caught here; it escapes to the caller
        /// instead of clearing Correct.
        /// </summary>
        public AxisLineClass()
        {
            init();
            p_correct = true;
        }

        /// <summary>
        /// Reads a serialized entity where each element is a code followed by its value, e.g.
        /// "tn1A" sets Text1.Name to "A" and "m2True" turns Marker2 on. Unknown codes are ignored,
        /// and a later duplicate overwrites an earlier one. Numbers and booleans use the invariant
        /// culture, so "r02.5" parses as 2.5 whatever the user's locale.
        /// </summary>
        public AxisLineClass(string[] data)
        {
            try
            {
                // init runs first, so any code missing from data keeps its style or fixed default.
                init();

                this.EntityType = EntityTypeEnum.AxisLine;

                foreach (string d in data)
                {
                    // Requiring more than 2 characters keeps both the 2- and 3-character Substring
                    // calls below inside the string; shorter elements are skipped.
                    if (d.Length > 2)
                    {
                        int length = 2;

                        // Every switch below is tried against every element, and a code matches
                        // only the switch of its own length. For example, "tph12" has the
                        // 2-character prefix "tp", which no 2-character case uses, so it is picked
                        // up later by the "tph" case.
                        switch (d.Substring(0, length))
                        {
                            case "si":
                                // A handle with no matching axis style, or one that resolves to
                                // another type, falls back to a fresh AxisStyleClass rather than
                                // leaving Style null.
                                long styleHandle = Convert.ToInt64(d.Substring(length, d.Length - length),
                                    System.Globalization.CultureInfo.InvariantCulture);

                                object style = MainClass.GetStylesByDoc().GetStyle(EntityTypeEnum.AxisLine, styleHandle);

                                this.Style = style as SPDS.NET.Styles.AxisStyleClass;

                                if (this.Style == null)
                                    this.Style = new SPDS.NET.Styles.AxisStyleClass();
                                break;
                            case "r0":
                                this.Radius0 = Convert.ToDouble(d.Substring(length, d.Length - length),
                                    System.Globalization.CultureInfo.InvariantCulture);
                                break;
                            case "r1":
                                this.Radius1 = Convert.ToDouble(d.Substring(length, d.Length - length),
                                    System.Globalization.CultureInfo.InvariantCulture);
                                break;
                            case "r2":
                                this.Radius2 = Convert.ToDouble(d.Substring(length, d.Length - length),
                                    System.Globalization.CultureInfo.InvariantCulture);
                                break;
                            case "r3":
                                this.Radius3 = Convert.ToDouble(d.Substring(length, d.Length - length),
                                    System.Globalization.CultureInfo.InvariantCulture);
                                break;
                            case "as":
                                this.ArrowSize = Convert.ToDouble(d.Substring(length, d.Length - length),
                                    System.Globalization.CultureInfo.InvariantCulture);
                                break;
                        }

                        // Label codes end in the marker index: 0 for the orientation marker and 1
                        // to 3 for the axis markers. Values are taken verbatim, so "tp0" with
                        // nothing after it gives an empty prefix.
                        length = 3;

                        switch (d.Substring(0, length))
                        {
                            case "tp0":
                                this.Text0.Prefix = d.Substring(length, d.Length - length);
                                break;
                            case "tp1":
                                this.Text1.Prefix = d.Substring(length, d.Length - length);
                                break;
                            case "tp2":
                                this.Text2.Prefix = d.Substring(length, d.Length - length);
                                break;
                            case "tp3":
                                this.Text3.Prefix = d.Substring(length, d.Length - length);
                                break;
                        }

                        length = 3;

                        switch (d.Substring(0, length))
                        {
                            case "tn0":
                                this.Text0.Name = d.Substring(length, d.Length - length);
                                break;
                            case "tn1":
                                this.Text1.Name = d.Substring(length, d.Length - length);
                                break;
                            case "tn2":
                                this.Text2.Name = d.Substring(length, d.Length - length);
                                break;
                            case "tn3":
                                this.Text3.Name = d.Substring(length, d.Length - length);
                                break;
                        }

                        length = 3;

                        switch (d.Substring(0, length))
                        {
                            case "ts0":
                                this.Text0.Suffix = d.Substring(length, d.Length - length);
                                break;
                            case "ts1":
                                this.Text1.Suffix = d.Substring(length, d.Length - length);
                                break;
                            case "ts2":
                                this.Text2.Suffix = d.Substring(length, d.Length - length);
                                break;
                            case "ts3":
                                this.Text3.Suffix = d.Substring(length, d.Length - length);
                                break;
                        }

                        length = 3;

                        switch (d.Substring(0, length))
                        {
                            case "tph":
                                this.TextProps.Height = Convert.ToDouble(d.Substring(length, d.Length - length),
                                    System.Globalization.CultureInfo.InvariantCulture);
                                break;
                            case "tps":
                                // The style name is looked up from the handle just stored, keeping
                                // Name and StyleHandle in step.
                                this.TextProps.StyleHandle = Convert.ToInt64(d.Substring(length, d.Length - length),
                                    System.Globalization.CultureInfo.InvariantCulture);
                                this.TextProps.Name = SupportClass.GetTextStyleNameFromHandle(this.TextProps);
                                break;
                            case "tpr":
                                this.TextProps.Rotation = Convert.ToDouble(d.Substring(length, d.Length - length),
                                    System.Globalization.CultureInfo.InvariantCulture);
                                break;
                        }

                        length = 2;

                        switch (d.Substring(0, length))
                        {
                            case "m0":
                                // Marker flags take the text forms Convert.ToBoolean accepts, such
                                // as "True" or "false". Anything else throws and leaves Correct
                                // false.
                                this.Marker0 = Convert.ToBoolean(d.Substring(length, d.Length - length),
                                    System.Globalization.CultureInfo.InvariantCulture);
                                break;
                            case "m1":
                                this.Marker1 = Convert.ToBoolean(d.Substring(length, d.Length - length),
                                    System.Globalization.CultureInfo.InvariantCulture);
                                break;
                            case "m2":
                                this.Marker2 = Convert.ToBoolean(d.Substring(length, d.Length - length),
                                    System.Globalization.CultureInfo.InvariantCulture);
                                break;
                            case "m3":
                                this.Marker3 = Convert.ToBoolean(d.Substring(length, d.Length - length),
                                    System.Globalization.CultureInfo.InvariantCulture);
                                break;
                        }

                        length = 3;

                        switch (d.Substring(0, length))
                        {
                            case "ms0":
                                // The side code is cast straight to OrientationSideEnum, so an
                                // integer outside the enum's defined values is stored as it is.
                                this.Marker0Side = (OrientationSideEnum)Convert.ToInt32(d.Substring(length, d.Length - length),
                                                                                        System.Globalization.CultureInfo.InvariantCulture);
                                break;
                        }

                        length = 2;

                        switch (d.Substring(0, length))
                        {
                            case "t0":
                                // Type codes are kept as raw integers; GetEntities draws a second
                                // inner circle only when the value is exactly 1.
                                this.Type0 = Convert.ToInt32(d.Substring(length, d.Length - length), System.Globalization.CultureInfo.InvariantCulture);
                                break;
                            case "t1":
                                this.Type1 = Convert.ToInt32(d.Substring(length, d.Length - length), System.Globalization.CultureInfo.InvariantCulture);
                                break;
                            case "t2":
                                this.Type2 = Convert.ToInt32(d.Substring(length, d.Length - length), System.Globalization.CultureInfo.InvariantCulture);
                                break;
                            case "t3":
                                this.Type3 = Convert.ToInt32(d.Substring(length, d.Length - length), System.Globalization.CultureInfo.InvariantCulture);
                                break;
                        }

                        length = 2;

                        switch (d.Substring(0, length))
                        {
                            case "so":
                                this.StartOffset = Convert.ToDouble(d.Substring(length, d.Length - length), System.Globalization.CultureInfo.InvariantCulture);
                                break;
                            case "eo":
                                this.EndOffset = Convert.ToDouble(d.Substring(length, d.Length - length), System.Globalization.CultureInfo.InvariantCulture);
                                break;
                            case "o0":
                                this.Offset0 = Convert.ToDouble(d.Substring(length, d.Length - length), System.Globalization.CultureInfo.InvariantCulture);
                                break;
                        }

                        length = 2;

                        switch (d.Substring(0, length))
                        {
                            case "an":
                                // With Anno true, GetEntities refreshes Scale from the overall
                                // drawing scale at draw time, so a parsed "sc" value does not
                                // survive that refresh.
                                this.Anno = Convert.ToBoolean(d.Substring(length, d.Length - length), System.Globalization.CultureInfo.InvariantCulture);
                                break;
                            case "sc":
                                this.Scale = Convert.ToDouble(d.Substring(length, d.Length - length), System.Globalization.CultureInfo.InvariantCulture);
                                break;
                            case "us":
                                this.UserScale = Convert.ToDouble(d.Substring(length, d.Length - length), System.Globalization.CultureInfo.InvariantCulture);
                                break;
                        }
                    }
                }

                // After parsing, the four radii, Offset0 and ArrowSize are copied from the
                // resolved style. They therefore follow the style chosen by "si", not any r0–r3,
                // o0 or as codes in data.
                this.Radius0 = this.Style.Radius;
                this.Radius1 = this.Style.Radius;
                this.Radius2 = this.Style.Radius;
                this.Radius3 = this.Style.Radius;
                this.Offset0 = this.Style.Offset0;
                this.ArrowSize = this.Style.ArrowSize;

                p_correct = true;
            }
            catch
            {
                // Any parse or lookup failure lands here, and the values set before the failure
                // remain on the entity.
                p_correct = false;
            }
        }

        /// <summary>
        /// Builds the entity from a SeparateAxis object, mapping its marker count, labels,
        /// decorations, points and overall scale onto this entity's properties.
        /// </summary>
        public AxisLineClass(SeparateAxis _s)
        {
            try
            {
                init();

                this.EntityType = EntityTypeEnum.AxisLine;

                // Markers in use get radius 5 and unused ones NaN. A count other than 1 to 3
                // matches no case and keeps init's style radii, with only Marker1 on.
                switch (_s.NumberOfMarkers)
                {
                    case 1:
                        this.Radius1 = 5;

                        this.Radius2 = double.NaN;
                        this.Radius3 = double.NaN;

                        this.Marker1 = true;
                        this.Marker2 = false;
                        this.Marker3 = false;
                        break;
                    case 2:
                        this.Radius1 = 5;
                        this.Radius2 = 5;

                        this.Radius3 = double.NaN;

                        this.Marker1 = true;
                        this.Marker2 = true;
                        this.Marker3 = false;
                        break;
                    case 3:
                        this.Radius1 = 5;
                        this.Radius2 = 5;
                        this.Radius3 = 5;

                        this.Marker1 = true;
                        this.Marker2 = true;
                        this.Marker3 = true;
                        break;
                }

                // A positive second offset turns on the orientation marker with a radius of half
                // that offset. For example, an offset of 8 gives radius 4, and Offset0 below
                // becomes 8. Zero or a negative offset leaves the marker off with a NaN radius.
                if (_s.OrientationMarkerOffsetSecond > 0)
                {
                    this.Radius0 = _s.OrientationMarkerOffsetSecond / 2;
                    this.Marker0 = true;
                }
                else
                {
                    this.Radius0 = double.NaN;
                    this.Marker0 = false;
                }

                this.Text0 = new AxisName0Class(_s.OrientationMarkerPrefixSecond,
                                                _s.OrientationMarkerNameSecond,
                                                _s.OrientationMarkerSuffixSecond);
                this.Text1 = new AxisName1Class(_s.AxisPrefix1,
                                                _s.AxisName1,
                                                _s.AxisSuffix1);
                this.Text2 = new AxisName2Class(_s.AxisPrefix2,
                                                _s.AxisName2,
                                                _s.AxisSuffix2);
                this.Text3 = new AxisName3Class(_s.AxisPrefix3,
                                                _s.AxisName3,
                                                _s.AxisSuffix3);
                // Text properties are rebuilt from the style name alone, replacing the instance
                // init built from the style's text height and text style.
                this.TextProps = new TextPropClass(_s.TextStyleName);
                this.Type0 = _s.MarkerDecorationOrientation2;
                this.Type1 = _s.MarkerDecoration1;
                this.Type2 = _s.MarkerDecoration2;
                this.Type3 = _s.MarkerDecoration3;
                // The start and end extensions are fixed at 3 and 10, the same values init uses.
                this.StartOffset = 3;
                this.EndOffset = 10;
                this.Offset0 = _s.OrientationMarkerOffsetSecond;
                // StartPoint and EndPoint feed LineAngle only; GetEntities takes its geometry from
                // the polyline passed to it.
                this.StartPoint = _s.FirstPoint;
                this.EndPoint = _s.SecondPoint;
                this.UserScale = _s.OverallScale;

                p_correct = true;
            }
            catch
            {
                p_correct = false;
            }
        }

        /// <summary>
        /// Loads every drawing setting from the document's default axis style plus fixed defaults:
        /// one marker labelled "1", plain circles, orientation marker off and on the
        /// OrientationSideEnum.Rigth side, extensions 3 and 10, annotative scaling on and user
        /// scale 1. The constructors call it before applying their own values, so it must set every
        /// property they rely on.
        /// </summary>
        void init()
        {
            this.EntityType = EntityTypeEnum.AxisLine;
            // The cast expects the default AxisLine style to be an AxisStyleClass. Style must be
            // assigned before the following lines read its radius, text and offset values.
            this.Style = (SPDS.NET.Styles.AxisStyleClass)MainClass.GetStylesByDoc().GetDefaultStyle(this.EntityType);
            this.Radius0 = this.Style.Radius;
            this.Radius1 = this.Style.Radius;
            this.Radius2 = this.Style.Radius;
            this.Radius3 = this.Style.Radius;
            this.TextProps = new TextPropClass(this.Style.TextHeight, 0, this.Style.TextStyle);
            this.Offset0 = this.Style.Offset0;
            this.ArrowSize = this.Style.ArrowSize;
            this.Text0 = new AxisName0Class("", "", "");
            this.Text1 = new AxisName1Class("", "1", "");
            this.Text2 = new AxisName2Class("", "", "");
            this.Text3 = new AxisName3Class("", "", "");
            this.Marker0 = false;
            this.Marker1 = true;
            this.Marker2 = false;
            this.Marker3 = false;
            this.Type0 = 0;
            this.Type1 = 0;
            this.Type2 = 0;
            this.Type3 = 0;
            this.Marker0Side = OrientationSideEnum.Rigth;
            this.StartOffset = 3;
            this.EndOffset = 10;
            this.Anno = true;
            this.Scale = SupportClass.GetOverallScale();
            this.UserScale = 1;
        }

        #endregion

        #region Methods

        /// <summary>
        /// Returns new entities for the axis drawn along the chord from the polyline's first vertex
        /// to its last. They are the dash-dot axis, a start and an end extension, the marker
        /// circles with labels placed outward past the end, and optionally the orientation marker
        /// beside the first circle. Each part is built along +X from its anchor point and then
        /// rotated about that anchor by the chord angle. Nothing is added to a database here; the
        /// returned entities belong to the caller, and only the helper chord line is disposed.
        /// </summary>
        public List<Autodesk.AutoCAD.DatabaseServices.Entity> GetEntities(Autodesk.AutoCAD.DatabaseServices.Polyline _pline)
        {
            // With Anno on, Scale is refreshed from the overall drawing scale. The user scale is
            // then multiplied in and the product stored back in Scale, e.g. overall 100 and
            // UserScale 0.5 give 50, which every size below is multiplied by.
            if (this.Anno)
                this.Scale = SupportClass.GetOverallScale();

            Scale *= this.UserScale;

            Database db = Autodesk.AutoCAD.ApplicationServices.Core.Application.DocumentManager.MdiActiveDocument.Database;
            List<Autodesk.AutoCAD.DatabaseServices.Entity> ents = new List<Autodesk.AutoCAD.DatabaseServices.Entity>();

            // Intermediate vertices are ignored. The chord's Angle is its direction in the XY
            // plane, in radians.
            Line l = new Line(_pline.GetPoint3dAt(0), _pline.GetPoint3dAt(_pline.NumberOfVertices - 1));
            double angle = l.Angle;

            Point3d startPoint = new Point3d(l.StartPoint.X, l.StartPoint.Y, l.StartPoint.Z);
            Point3d endPoint = new Point3d(l.EndPoint.X, l.EndPoint.Y, l.EndPoint.Z);

            ObjectId dashDotAxis = SupportClass.GetLineTypeId("DASHDOT_axis");

            // The main axis keeps its own length; only its linetype scale follows UserScale.
            Line tl = new Line(startPoint, endPoint);
            tl.LinetypeId = dashDotAxis;
            tl.LinetypeScale = this.UserScale;
            ents.Add(tl);

            startPoint = new Point3d(l.StartPoint.X, l.StartPoint.Y, l.StartPoint.Z);
            // Start extension: built StartOffset*Scale along +X from the start point, then rotated
            // by angle minus pi so it points backward along the chord. For example, 3*50 gives 150
            // units before the start.
            endPoint = new Point3d(l.StartPoint.X + this.StartOffset * Scale, l.StartPoint.Y, l.StartPoint.Z);

            Line ll = new Line(startPoint, endPoint);
            ll.LinetypeId = dashDotAxis;
            ll.TransformBy(Matrix3d.Rotation(angle - Math.PI, Vector3d.ZAxis, startPoint));
            ents.Add(ll);

            startPoint = new Point3d(l.EndPoint.X, l.EndPoint.Y, l.EndPoint.Z);
            // End extension: EndOffset*Scale beyond the end point, in the chord's own direction.
            endPoint = new Point3d(l.EndPoint.X + this.EndOffset * Scale, l.EndPoint.Y, l.EndPoint.Z);

            Line br = new Line(startPoint, endPoint);
            br.LinetypeId = dashDotAxis;
            br.TransformBy(Matrix3d.Rotation(angle, Vector3d.ZAxis, startPoint));
            ents.Add(br);

            startPoint = new Point3d(l.EndPoint.X, l.EndPoint.Y, l.EndPoint.Z);
            // The first marker's centre sits EndOffset+Radius1 past the end, so the circle touches
            // the tip of the end extension; with EndOffset 10, Radius1 5 and Scale 1 the centre is
            // 15 units out. This circle is added on every call, whatever Marker1 holds.
            endPoint = new Point3d(l.EndPoint.X + (this.EndOffset + this.Radius1) * Scale, l.EndPoint.Y, l.EndPoint.Z);

            Circle C = new Circle(endPoint, Vector3d.ZAxis, this.Radius1 * Scale);
            C.LinetypeId = SupportClass.GetLineTypeId("Continuous");
            C.TransformBy(Matrix3d.Rotation(angle, Vector3d.ZAxis, startPoint));
            ents.Add(C);

            // Type 1 adds a concentric circle one unit (times Scale) smaller, giving a double
            // ring. It is created around the already rotated centre, so it needs no transform of
            // its own.
            if (this.Type1 == 1)
                ents.Add(new Circle(C.Center, Vector3d.ZAxis, (this.Radius1 - 1) * Scale));

            // The label build is wrapped so that any failure drops only this label and leaves the
            // rest of the geometry in place.
            try
            {
                DBText markerText = new DBText();
                // An empty label is drawn as the literal text "null", so the marker is not left
                // blank.
                markerText.TextString = this.Text1.ToString().Length == 0 ? "null" : this.Text1.ToString();
                markerText.Height = this.TextProps.Height * Scale;
                markerText.Rotation = this.TextProps.Rotation;
                SupportClass.GetTextStyleIDFromHandle(this.TextProps, markerText);

                // Extents are measured while the text still has its default position. Subtracting
                // half the width and half the height from the circle centre then places the text
                // roughly centred in the circle.
                Point3d max = markerText.GeometricExtents.MaxPoint;
                Point3d min = markerText.GeometricExtents.MinPoint;

                markerText.Position = new Point3d(C.Center.X - (max.X - min.X) / 2, C.Center.Y - (max.Y - min.Y) / 2, C.Center.Z);
                ents.Add(markerText);
            }
            catch { }

            // Second marker: its centre is at EndOffset + 2*Radius1 + Radius2, so it touches the
            // first circle, e.g. 10 + 10 + 5 = 25 with radii of 5.
            if (this.Marker2)
            {
                startPoint = new Point3d(l.EndPoint.X, l.EndPoint.Y, l.EndPoint.Z);
                endPoint = new Point3d(l.EndPoint.X + (this.EndOffset + this.Radius1 * 2 + this.Radius2) * Scale, l.EndPoint.Y, l.EndPoint.Z);

                Circle CS = new Circle(endPoint, Vector3d.ZAxis, this.Radius2 * Scale);
                CS.LinetypeId = SupportClass.GetLineTypeId("Continuous");
                CS.TransformBy(Matrix3d.Rotation(angle, Vector3d.ZAxis, startPoint));
                ents.Add(CS);

                if (this.Type2 == 1)
                    ents.Add(new Circle(CS.Center, Vector3d.ZAxis, (this.Radius2 - 1) * Scale));

                try
                {
                    DBText markerText = new DBText();
                    markerText.TextString = this.Text2.ToString().Length == 0 ? "null" : this.Text2.ToString();
                    markerText.Height = this.TextProps.Height * Scale;
                    markerText.Rotation = this.TextProps.Rotation;
                    SupportClass.GetTextStyleIDFromHandle(this.TextProps, markerText);

                    Point3d max = markerText.GeometricExtents.MaxPoint;
                    Point3d min = markerText.GeometricExtents.MinPoint;

                    markerText.Position = new Point3d(CS.Center.X - (max.X - min.X) / 2, CS.Center.Y - (max.Y - min.Y) / 2, CS.Center.Z);
                    ents.Add(markerText);
                }
                catch { }
            }

            // The third marker continues the chain past both earlier diameters, e.g. 10 + 10 + 10
            // + 5 = 35 with radii of 5.
            if (this.Marker3)
            {
                startPoint = new Point3d(l.EndPoint.X, l.EndPoint.Y, l.EndPoint.Z);
                endPoint = new Point3d(l.EndPoint.X + (this.EndOffset + this.Radius1 * 2 + this.Radius2 * 2 + this.Radius3) * Scale, l.EndPoint.Y, l.EndPoint.Z);

                Circle CT = new Circle(endPoint, Vector3d.ZAxis, this.Radius3 * Scale);
                CT.LinetypeId = SupportClass.GetLineTypeId("Continuous");
                CT.TransformBy(Matrix3d.Rotation(angle, Vector3d.ZAxis, startPoint));
                ents.Add(CT);

                if (this.Type3 == 1)
                    ents.Add(new Circle(CT.Center, Vector3d.ZAxis, (this.Radius3 - 1) * Scale));

                try
                {
                    DBText markerText = new DBText();
                    markerText.TextString = this.Text3.ToString().Length == 0 ? "null" : this.Text3.ToString();
                    markerText.Height = this.TextProps.Height * Scale;
                    markerText.Rotation = this.TextProps.Rotation;
                    SupportClass.GetTextStyleIDFromHandle(this.TextProps, markerText);

                    Point3d max = markerText.GeometricExtents.MaxPoint;
                    Point3d min = markerText.GeometricExtents.MinPoint;

                    markerText.Position = new Point3d(CT.Center.X - (max.X - min.X) / 2, CT.Center.Y - (max.Y - min.Y) / 2, CT.Center.Z);
                    ents.Add(markerText);
                }
                catch { }
            }

            // Orientation marker beside the first circle: par is +1 for the right side and -1 for
            // Left, which flips every perpendicular offset to the other side of the axis.
            if (this.Marker0)
            {
                int par = 1;
                if (this.Marker0Side == OrientationSideEnum.Left)
                    par = -1;

                startPoint = new Point3d(l.EndPoint.X, l.EndPoint.Y, l.EndPoint.Z);
                // Centre of the orientation circle: offset from the first marker's centre by
                // Radius1 + Offset0 + Radius0, e.g. 5 + 8 + 4 = 17 units with Scale 1.
                endPoint = new Point3d(l.EndPoint.X + (this.EndOffset + this.Radius1) * Scale,
                                       l.EndPoint.Y + (this.Radius1 + this.Offset0 + this.Radius0) * par * Scale,
                                       l.EndPoint.Z);

                // The leader runs from the first circle's edge at Radius1 out to Radius1 +
                // Offset0, e.g. from 5 to 13, so it ends on the near edge of the orientation
                // circle.
                Point3d browStart = new Point3d(l.EndPoint.X + (this.EndOffset + this.Radius1) * Scale,
                                                l.EndPoint.Y + (this.Radius1) * par * Scale,
                                                l.EndPoint.Z);
                Point3d browEnd = new Point3d(l.EndPoint.X + (this.EndOffset + this.Radius1) * Scale,
                                              l.EndPoint.Y + (this.Radius1 + this.Offset0) * par * Scale,
                                              l.EndPoint.Z);

                Line browLine = new Line(browStart, browEnd);
                browLine.TransformBy(Matrix3d.Rotation(angle, Vector3d.ZAxis, startPoint));
                ents.Add(browLine);

                // Arrow triangle: its tip is at the leader end, and its base lies ArrowSize*Scale
                // back toward the first circle and is 1*Scale wide. The vertices are computed
                // before rotation, and the whole outline is then rotated about the axis end.
                Polyline arrow = new Polyline();
                arrow.LinetypeId = SupportClass.GetLineTypeId("Continuous");
                arrow.AddVertexAt(0, SupportClass.Point3DTo2D(browEnd), 0, 0, 0);
                arrow.AddVertexAt(1, new Point2d(endPoint.X + 0.5 * Scale, browEnd.Y - this.ArrowSize * par * Scale), 0, 0, 0);
                arrow.AddVertexAt(2, new Point2d(endPoint.X - 0.5 * Scale, browEnd.Y - this.ArrowSize * par * Scale), 0, 0, 0);
                arrow.TransformBy(Matrix3d.Rotation(angle, Vector3d.ZAxis, startPoint));

                ents.Add(arrow);

                // The hatch boundary reuses the rotated arrow vertices and repeats the first one
                // to close the loop. That gives four points, each paired with a zero bulge so
                // every edge is straight.
                Point2dCollection arrowpoints = new Point2dCollection();

                for (int i = 0; i < arrow.NumberOfVertices; i++)
                    arrowpoints.Add(arrow.GetPoint2dAt(i));

                arrowpoints.Add(arrow.GetPoint2dAt(0));

                DoubleCollection bulges = new DoubleCollection();
                bulges.Add(0);
                bulges.Add(0);
                bulges.Add(0);
                bulges.Add(0);

                // The SOLID pattern fills the triangle, turning the outline into a filled
                // arrowhead.
                Hatch hatch = new Hatch();
                hatch.PatternScale = 1;
                hatch.SetHatchPattern(HatchPatternType.PreDefined, "SOLID");
                hatch.AppendLoop(HatchLoopTypes.Default, arrowpoints, bulges);

                ents.Add(hatch);

                // Orientation circle of radius Radius0 at the offset centre, rotated with the rest
                // of the marker.
                Circle DC = new Circle(endPoint, Vector3d.ZAxis, this.Radius0 * Scale);
                DC.LinetypeId = SupportClass.GetLineTypeId("Continuous");
                DC.TransformBy(Matrix3d.Rotation(angle, Vector3d.ZAxis, startPoint));
                ents.Add(DC);

                if (this.Type0 == 1)
                    ents.Add(new Circle(DC.Center, Vector3d.ZAxis, (this.Radius0 - 1) * Scale));

                try
                {
                    DBText markerText = new DBText();
                    markerText.TextString = this.Text0.ToString().Length == 0 ? "null" : this.Text0.ToString();
                    markerText.Height = this.TextProps.Height * Scale;
                    markerText.Rotation = this.TextProps.Rotation;
                    SupportClass.GetTextStyleIDFromHandle(this.TextProps, markerText);

                    Point3d max = markerText.GeometricExtents.MaxPoint;
                    Point3d min = markerText.GeometricExtents.MinPoint;

                    markerText.Position = new Point3d(DC.Center.X - (max.X - min.X) / 2, DC.Center.Y - (max.Y - min.Y) / 2, DC.Center.Z);
                    ents.Add(markerText);
                }
                catch { }
            }

            // SupportClass.SetColor decides the colour of all produced entities from the
            // polyline's colour and the style colour.
            SupportClass.SetColor(ents, _pline.Color, this.Style.Color);

            l.Dispose();

            return ents;
        }

        #endregion

        #region Properties

        /// <summary>
        /// When true, GetEntities replaces Scale with the current overall scale on each call; when
        /// false, the stored Scale is used as it is.
        /// </summary>
        public bool Anno { get; set; }
        /// <summary>
        /// Multiplier applied on top of Scale in GetEntities, and used directly as the main axis's
        /// linetype scale.
        /// </summary>
        public double UserScale { get; set; }

        /// <summary>
        /// Number of axis markers shown, computed from Marker1–Marker3.
        /// </summary>
        public int MarkerCount
        {
            get
            {
                int markerCount = 0;

                if (Marker1)
                    markerCount += 1;
                if (Marker2)
                    markerCount += 1;
                if (Marker3)
                    markerCount += 1;

                // Reading the count also runs the setter, so each read rewrites the flags to match
                // the count. For example, Marker1 off with Marker2 on counts as 1 and becomes
                // Marker1 on, Marker2 off.
                MarkerCount = markerCount;

                return markerCount;
            }
            set
            {
                // Only 1 to 3 are stored. Any other value keeps the previous count, whose flags
                // are then reapplied, so setting 0 does not turn the markers off.
                if (value > 0 & value < 4)
                    p_markercount = value;
                if (p_markercount == 1)
                {
                    Marker1 = true;
                    Marker2 = false;
                    Marker3 = false;
                }
                if (p_markercount == 2)
                {
                    Marker1 = true;
                    Marker2 = true;
                    Marker3 = false;
                }
                if (p_markercount == 3)
                {
                    Marker1 = true;
                    Marker2 = true;
                    Marker3 = true;
                }

                // The remaining steps flip the Browsable flag that TypeDescriptor reports for
                // Text1–Text3 and Marker1Type–Marker3Type, so a marker's label and type properties
                // are browsable only while that marker is on. The flag is written through the
                // first non-public instance field of each attribute object, found by reflection.
                PropertyDescriptor Marker1desc = TypeDescriptor.GetProperties(GetType())["Text1"];
                PropertyDescriptor Marker2desc = TypeDescriptor.GetProperties(GetType())["Text2"];
                PropertyDescriptor Marker3desc = TypeDescriptor.GetProperties(GetType())["Text3"];
                PropertyDescriptor Marker1Typedesc = TypeDescriptor.GetProperties(GetType())["Marker1Type"];
                PropertyDescriptor Marker2Typedesc = TypeDescriptor.GetProperties(GetType())["Marker2Type"];
                PropertyDescriptor Marker3Typedesc = TypeDescriptor.GetProperties(GetType())["Marker3Type"];

                BrowsableAttribute Marker1browsable = (BrowsableAttribute)Marker1desc.Attributes[typeof(BrowsableAttribute)];
                BrowsableAttribute Marker2browsable = (BrowsableAttribute)Marker2desc.Attributes[typeof(BrowsableAttribute)];
                BrowsableAttribute Marker3browsable = (BrowsableAttribute)Marker3desc.Attributes[typeof(BrowsableAttribute)];
                BrowsableAttribute Marker1Typebrowsable = (BrowsableAttribute)Marker1Typedesc.Attributes[typeof(BrowsableAttribute)];
                BrowsableAttribute Marker2Typebrowsable = (BrowsableAttribute)Marker2Typedesc.Attributes[typeof(BrowsableAttribute)];
                BrowsableAttribute Marker3Typebrowsable = (BrowsableAttribute)Marker3Typedesc.Attributes[typeof(BrowsableAttribute)];

                System.Reflection.FieldInfo browsableField1 = Marker1browsable.GetType().GetFields(System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance)[0];
                System.Reflection.FieldInfo browsableField2 = Marker2browsable.GetType().GetFields(System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance)[0];
                System.Reflection.FieldInfo browsableField3 = Marker3browsable.GetType().GetFields(System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance)[0];
                System.Reflection.FieldInfo browsableField4 = Marker1Typebrowsable.GetType().GetFields(System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance)[0];
                System.Reflection.FieldInfo browsableField5 = Marker2Typebrowsable.GetType().GetFields(System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance)[0];
                System.Reflection.FieldInfo browsableField6 = Marker3Typebrowsable.GetType().GetFields(System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance)[0];

                browsableField1.SetValue(Marker1browsable, this.Marker1);
                browsableField2.SetValue(Marker2browsable, this.Marker2);
                browsableField3.SetValue(Marker3browsable, this.Marker3);
                browsableField4.SetValue(Marker1Typebrowsable, this.Marker1);
                browsableField5.SetValue(Marker2Typebrowsable, this.Marker2);
                browsableField6.SetValue(Marker3Typebrowsable, this.Marker3);
            }
        }
        public AxisName1Class Text1
        {
            get { return p_text1; }
            set { p_text1 = value; }
        }
        public AxisName2Class Text2
        {
            get { return p_text2; }
            set { p_text2 = value; }
        }
        public AxisName3Class Text3
        {
            get { return p_text3; }
            set { p_text3 = value; }
        }
        /// <summary>
        /// Setting a name also looks up its handle. If the lookup returns false, StyleHandle keeps
        /// its previous value.
        /// </summary>
        public string TextStyle
        {
            get
            {
                return this.TextProps.Name;
            }
            set
            {
                this.TextProps.Name = value;
                long handle = -1;
                if (SupportClass.GetTextStylesHandle(this.TextProps.Name, ref handle))
                    this.TextProps.StyleHandle = handle;
            }
        }
        /// <summary>
        /// Unscaled label height; GetEntities multiplies it by Scale.
        /// </summary>
        public double TextHeight
        {
            get { return this.TextProps.Height; }
            set { this.TextProps.Height = value; }
        }
        public bool Marker0
        {
            get { return p_marker0; }
            set { p_marker0 = value; }
        }
        public AxisName0Class Text0
        {
            get { return p_text0; }
            set { p_text0 = value; }
        }
        /// <summary>
        /// Side of the axis on which the orientation marker is drawn; only Left flips it, and any
        /// other value draws it on the default side.
        /// </summary>
        public OrientationSideEnum Marker0Side { get; set; }
        /// <summary>
        /// Length of the extension before the axis start, in units multiplied by Scale.
        /// </summary>
        public double StartOffset { get; set; }
        /// <summary>
        /// Maps the stored integer Type0 to the enum: 0 reads as Type1 and any other value as
        /// Type2, while writing Type1 stores 0 and any other value stores 1. A stored 2 therefore
        /// reads as Type2, although GetEntities draws the inner circle only for exactly 1.
        /// </summary>
        public MarkerTypeEnum Marker0Type
        {
            get
            {
                switch (this.Type0)
                {
                    case 0:
                        return MarkerTypeEnum.Type1;
                    default:
                        return MarkerTypeEnum.Type2;
                }
            }
            set
            {
                switch (value)
                {
                    case MarkerTypeEnum.Type1:
                        {
                            this.Type0 = 0;
                        }
                        break;
                    default:
                        {
                            this.Type0 = 1;
                        }
                        break;
                }
            }
        }
        /// <summary>
        /// Same mapping as Marker0Type, applied to Type1 for the first marker.
        /// </summary>
        public MarkerTypeEnum Marker1Type
        {
            get
            {
                switch (this.Type1)
                {
                    case 0:
                        return MarkerTypeEnum.Type1;
                    default:
                        return MarkerTypeEnum.Type2;
                }
            }
            set
            {
                switch (value)
                {
                    case MarkerTypeEnum.Type1:
                        {
                            this.Type1 = 0;
                        }
                        break;
                    default:
                        {
                            this.Type1 = 1;
                        }
                        break;
                }
            }
        }
        /// <summary>
        /// Same mapping as Marker0Type, applied to Type2 for the second marker.
        /// </summary>
        public MarkerTypeEnum Marker2Type
        {
            get
            {
                switch (this.Type2)
                {
                    case 0:
                        return MarkerTypeEnum.Type1;
                    default:
                        return MarkerTypeEnum.Type2;
                }
            }
            set
            {
                switch (value)
                {
                    case MarkerTypeEnum.Type1:
                        {
                            this.Type2 = 0;
                        }
                        break;
                    default:
                        {
                            this.Type2 = 1;
                        }
                        break;
                }
            }
        }
        /// <summary>
        /// Same mapping as Marker0Type, applied to Type3 for the third marker.
        /// </summary>
        public MarkerTypeEnum Marker3Type
        {
            get
            {
                switch (this.Type3)
                {
                    case 0:
                        return MarkerTypeEnum.Type1;
                    default:
                        return MarkerTypeEnum.Type2;
                }
            }
            set
            {
                switch (value)
                {
                    case MarkerTypeEnum.Type1:
                        {
                            this.Type3 = 0;
                        }
                        break;
                    default:
                        {
                            this.Type3 = 1;
                        }
                        break;
                }
            }
        }

        /// <summary>
        /// Style that supplies the defaults, the colour and the values the string constructor falls
        /// back to.
        /// </summary>
        [Browsable(false)]
        public SPDS.NET.Styles.AxisStyleClass Style { get; set; }
        [Browsable(false)]
        public TextPropClass TextProps
        {
            get { return p_textprops; }
            set { p_textprops = value; }
        }
        /// <summary>
        /// Raw ring types behind the MarkerNType properties; a value of 1 draws a double ring.
        /// </summary>
        [Browsable(false)]
        public int Type0 { get; set; }
        [Browsable(false)]
        public int Type1 { get; set; }
        [Browsable(false)]
        public int Type2 { get; set; }
        [Browsable(false)]
        public int Type3 { get; set; }
        /// <summary>
        /// Marker radii in unscaled units; unused markers may hold NaN when built by the
        /// SeparateAxis constructor.
        /// </summary>
        [Browsable(false)]
        public double Radius0 { get; set; }
        [Browsable(false)]
        public double Radius1 { get; set; }
        [Browsable(false)]
        public double Radius2 { get; set; }
        [Browsable(false)]
        public double Radius3 { get; set; }
        /// <summary>
        /// Flags kept in step through MarkerCount; GetEntities checks only Marker2 and Marker3
        /// among them.
        /// </summary>
        [Browsable(false)]
        public bool Marker1 { get; set; }
        [Browsable(false)]
        public bool Marker2 { get; set; }
        [Browsable(false)]
        public bool Marker3 { get; set; }
        [Browsable(false)]
        public bool Correct { get { return p_correct; } }
        /// <summary>
        /// Length of the extension past the axis end, which is also the gap between the axis end
        /// and the first marker circle.
        /// </summary>
        [Browsable(false)]
        public double EndOffset { get; set; }
        /// <summary>
        /// Length of the leader between the first marker circle and the orientation circle, before
        /// scaling.
        /// </summary>
        [Browsable(false)]
        public double Offset0 { get; set; }
        /// <summary>
        /// Length of the orientation arrowhead along the leader, before scaling.
        /// </summary>
        [Browsable(false)]
        public double ArrowSize { get; set; }
        [Browsable(false)]
        public Point3d StartPoint { get; set; }
        [Browsable(false)]
        public Point3d EndPoint { get; set; }
        /// <summary>
        /// Direction from StartPoint to EndPoint in degrees, taken from a temporary Line that is
        /// disposed after use, e.g. (0,0,0) to (0,10,0) gives 90.
        /// </summary>
        [Browsable(false)]
        public double LineAngle
        {
            get
            {
                Point3d startPoint = this.StartPoint;
                Point3d endPoint = this.EndPoint;

                using (Autodesk.AutoCAD.DatabaseServices.Line l = new Autodesk.AutoCAD.DatabaseServices.Line(startPoint, endPoint))
                {
                    return l.Angle * (180 / Math.PI);
                }
            }
        }

        #endregion

	#region SubClasses

		/// <summary>
		/// Label for the orientation marker. The parameterless constructor leaves all three parts
		/// null, and because C# concatenation treats null as empty, ToString then returns an empty
		/// string.
		/// </summary>
		internal class AxisName0Class
		{
			public AxisName0Class(){}

			public AxisName0Class(string _prefix, string _name, string _suffix)
			{
				this.Prefix = _prefix;
				this.Name = _name;
				this.Suffix = _suffix;
			}

			#region Properties

			public string Prefix { get; set; }
			public string Name { get; set; }
			public string Suffix { get; set; }

			#endregion

			#region Methods

			/// <summary>
			/// Joined text used as the marker label, e.g. prefix "A", name "1" and suffix "a" give
			/// "A1a".
			/// </summary>
			public override string ToString()
			{
				return this.Prefix + this.Name + this.Suffix;
			}

			#endregion
		}

		/// <summary>
		/// Label for the first axis marker, joining prefix, name and suffix the same way as
		/// AxisName0Class.
		/// </summary>
		internal class AxisName1Class
		{
			public AxisName1Class(){}

			public AxisName1Class(string _prefix, string _name, string _suffix)
			{
				this.Prefix = _prefix;
				this.Name = _name;
				this.Suffix = _suffix;
			}

			#region Properties

			public string Prefix { get; set; }
			public string Name { get; set; }
			public string Suffix { get; set; }

			#endregion

			#region Methods

			public override string ToString()
			{
				return this.Prefix + this.Name + this.Suffix;
			}

			#endregion
		}

		/// <summary>
		/// Label for the second axis marker, with the same layout and joining rule as
		/// AxisName0Class.
		/// </summary>
		internal class AxisName2Class
		{
			public AxisName2Class(){}

			public AxisName2Class(string _prefix, string _name, string _suffix)
			{
				this.Prefix = _prefix;
				this.Name = _name;
				this.Suffix = _suffix;
			}

			#region Properties

			public string Prefix { get; set; }
			public string Name { get; set; }
			public string Suffix { get; set; }

			#endregion

			#region Methods

			public override string ToString()
			{
				return this.Prefix + this.Name + this.Suffix;
			}

			#endregion
		}

		/// <summary>
		/// Label for the third axis marker, with the same layout and joining rule as
		/// AxisName0Class.
		/// </summary>
		internal class AxisName3Class
		{
			public AxisName3Class(){}

			public AxisName3Class(string _prefix, string _name, string _suffix)
			{
				this.Prefix = _prefix;
				this.Name = _name;
				this.Suffix = _suffix;
			}

			#region Properties

			public string Prefix { get; set; }
			public string Name { get; set; }
			public string Suffix { get; set; }

			#endregion

			#region Methods

			public override string ToString()
			{
				return this.Prefix + this.Name + this.Suffix;
			}

			#endregion
		}

	#endregion
    }
}
