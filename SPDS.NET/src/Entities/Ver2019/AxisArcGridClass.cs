/*
 * Builds an arc-shaped axis grid: straight axes radiating from a centre at given angles,
 * concentric arc axes at given radii, and angular and aligned dimensions for them. The object
 * starts from document defaults or is restored from text records. In each record a 12-character
 * prefix selects shared settings, one angular axis or one radius axis, and the rest is
 * '|'-separated fields keyed by three letters. GetEntities takes a polyline whose start point is
 * the centre and calls UpdateCoords. It then turns GridPolar entries into AxisLineClass lines and
 * GridRadial entries into AxisArcClass arcs, and appends dimensions coloured from the polyline and
 * Style. Both grid lists must be non-empty before GetEntities or UpdateCoords runs, since both
 * read First and Last.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Geometry;
using SPDS.NET;
using SPDS.NET.Styles;

namespace SPDS.NET.Entities.Ver2019
{
    /// <summary>
    /// Holds two ordered lists of AxisGridClass, the styles, text and scale settings, and the
    /// validity flag set by the constructors. List order matters: the first and last entries bound
    /// the angular span and give the outer radius.
    /// </summary>
    class AxisArcGridClass: BaseEntityClass
    {
        /// <summary>
        /// Starts from the document defaults set by init and is marked correct.
        /// </summary>
        public AxisArcGridClass()
        {
            init();
            p_correct = true;
        }
        /// <summary>
        /// Restores a grid from stored records, handled in order. A later field with the same key
        /// overwrites an earlier one, and each axis record appends one entry to its list in the
        /// order met. Any exception while parsing marks the object incorrect, such as a
        /// FormatException from Convert on a bad number or boolean. The lists may then hold the
        /// axes read before the failure.
        /// </summary>
        public AxisArcGridClass(string[] _data)
        {
            // Null or empty input gives an incorrect object with no defaults applied, because init
            // is never reached.
            if (_data == null || _data.Length == 0)
            {
                p_correct = false;
                return;
            }
            try
            {
                // Defaults come first so that fields missing from the records keep document
                // default values rather than zeros or nulls.
                init();
                EntityType = EntityTypeEnum.AxisArcGrid;
                int prefixLength;
                foreach (string record in _data)
                {
                    // A record must be longer than 13 characters: 12 for the kind prefix plus at
                    // least two more. Shorter records and unknown prefixes are skipped without
                    // error.
                    if (record.Length > 13)
                    {
                        prefixLength = 12;
                        switch (record.Substring(0, prefixLength))
                        {
                            // Shared settings record. Its first '|' field begins with the prefix,
                            // whose first three letters match no key, so only the fields after it
                            // take effect.
                            case "spdsnetalgcm":
                            {
                                foreach (string field in record.Split(new char[] { '|' }))
                                {
                                    // A field needs a three-letter key and at least one value
                                    // character; a key with an empty value is ignored and the
                                    // current value stays.
                                    if (field.Length > 3)
                                    {
                                        int index = 3;
                                        switch (field.Substring(0, index))
                                        {
                                            // Style handle lookup in the current document's style
                                            // table. If no matching grid style is found, a fresh
                                            // AxisArcGridStyleClass is used instead of the default
                                            // from init.
                                            case "sti":
                                                long stylehandle = Convert.ToInt64(field.Substring(index, field.Length - index), CultureInfo.InvariantCulture);
                                                Style = MainClass.GetStylesByDoc(null).GetStyle(EntityTypeEnum.AxisArcGrid, stylehandle) as AxisArcGridStyleClass;
                                                if (Style == null)
                                                {
                                                    Style = new AxisArcGridStyleClass();
                                                }
                                                break;

                                            // Axis style handle, looked up under the AxisLine
                                            // entity type, with the same fall-back to a new
                                            // AxisStyleClass when nothing matches.
                                            case "asi":
                                                AxisStyle = MainClass.GetStylesByDoc(null).GetStyle(EntityTypeEnum.AxisLine, Convert.ToInt64(field.Substring(index, field.Length - index), CultureInfo.InvariantCulture)) as AxisStyleClass;
                                                if (AxisStyle == null)
                                                {
                                                    AxisStyle = new AxisStyleClass();
                                                }
                                                break;

                                            case "ipx":
                                                InsertionPointX = Convert.ToDouble(field.Substring(index, field.Length - index), CultureInfo.InvariantCulture);
                                                break;

                                            case "ipy":
                                                InsertionPointY = Convert.ToDouble(field.Substring(index, field.Length - index), CultureInfo.InvariantCulture);
                                                break;

                                            case "ipz":
                                                InsertionPointZ = Convert.ToDouble(field.Substring(index, field.Length - index), CultureInfo.InvariantCulture);
                                                break;

                                            // Convert.ToBoolean accepts only "True" or "False" in
                                            // any letter case; anything else throws and marks the
                                            // object incorrect.
                                            case "ann":
                                                Anno = Convert.ToBoolean(field.Substring(index, field.Length - index), CultureInfo.InvariantCulture);
                                                break;

                                            case "scl":
                                                Scale = Convert.ToDouble(field.Substring(index, field.Length - index), CultureInfo.InvariantCulture);
                                                break;

                                            case "uss":
                                                UserScale = Convert.ToDouble(field.Substring(index, field.Length - index), CultureInfo.InvariantCulture);
                                                break;

                                            // Assigning DimStyleName resolves a DimStyle object by
                                            // name through SupportClass, replacing the one taken
                                            // from the grid style in init.
                                            case "dst":
                                                DimStyleName = field.Substring(index, field.Length - index);
                                                break;

                                            case "tph":
                                                TextProps.Height = Convert.ToDouble(field.Substring(index, field.Length - index), CultureInfo.InvariantCulture);
                                                break;

                                            // The handle is set before the name is derived, since
                                            // the lookup is given the whole TextProps object
                                            // carrying that handle.
                                            case "tps":
                                                TextProps.StyleHandle = Convert.ToInt64(field.Substring(index, field.Length - index), CultureInfo.InvariantCulture);
                                                TextProps.Name = SupportClass.GetTextStyleNameFromHandle(TextProps);
                                                break;

                                            case "tpr":
                                                TextProps.Rotation = Convert.ToDouble(field.Substring(index, field.Length - index), CultureInfo.InvariantCulture);
                                                break;
                                        }
                                    }
                                }
                                continue;
                            }
                            // Angular axis record. Its fields fill a new AxisGridClass whose
                            // Offset GetEntities later reads as an angle in degrees,
                            // counter-clockwise from the X axis about the centre.
                            case "spdsnetalghg":
                            {
                                AxisGridClass polarAxis = new AxisGridClass();
                                // Coordinates are gathered first and combined into points only
                                // after every field is read, so fields may come in any order;
                                // missing coordinates stay 0.
                                double startX = 0.0;
                                double startY = 0.0;
                                double startZ = 0.0;
                                double endX = 0.0;
                                double endY = 0.0;
                                double endZ = 0.0;
                                foreach (string field in record.Split(new char[] { '|' }))
                                {
                                    if (field.Length > 3)
                                    {
                                        int length = 3;
                                        switch (field.Substring(0, length))
                                        {
                                            case "prf":
                                                polarAxis.Prefix = field.Substring(length, field.Length - length);
                                                break;

                                            case "nma":
                                                polarAxis.Name = field.Substring(length, field.Length - length);
                                                break;

                                            // The "ind" key fills Suffix.
                                            case "ind":
                                                polarAxis.Suffix = field.Substring(length, field.Length - length);
                                                break;

                                            case "ofs":
                                                polarAxis.Offset = Convert.ToDouble(field.Substring(length, field.Length - length), CultureInfo.InvariantCulture);
                                                break;

                                            case "stp":
                                                polarAxis.Step = Convert.ToDouble(field.Substring(length, field.Length - length), CultureInfo.InvariantCulture);
                                                break;

                                            case "stx":
                                                startX = Convert.ToDouble(field.Substring(length, field.Length - length), CultureInfo.InvariantCulture);
                                                break;

                                            case "sty":
                                                startY = Convert.ToDouble(field.Substring(length, field.Length - length), CultureInfo.InvariantCulture);
                                                break;

                                            case "stz":
                                                startZ = Convert.ToDouble(field.Substring(length, field.Length - length), CultureInfo.InvariantCulture);
                                                break;

                                            case "enx":
                                                endX = Convert.ToDouble(field.Substring(length, field.Length - length), CultureInfo.InvariantCulture);
                                                break;

                                            case "eny":
                                                endY = Convert.ToDouble(field.Substring(length, field.Length - length), CultureInfo.InvariantCulture);
                                                break;

                                            case "enz":
                                                endZ = Convert.ToDouble(field.Substring(length, field.Length - length), CultureInfo.InvariantCulture);
                                                break;

                                            case "sof":
                                                polarAxis.StartOffset = Convert.ToDouble(field.Substring(length, field.Length - length), CultureInfo.InvariantCulture);
                                                break;

                                            case "eof":
                                                polarAxis.EndOffset = Convert.ToDouble(field.Substring(length, field.Length - length), CultureInfo.InvariantCulture);
                                                break;
                                        }
                                    }
                                }
                                // These stored points are overwritten by UpdateCoords before
                                // GetEntities builds any geometry.
                                polarAxis.StartPoint = new Point3d(startX, startY, startZ);
                                polarAxis.EndPoint = new Point3d(endX, endY, endZ);
                                GridPolar.Add(polarAxis);
                                continue;
                            }
                            // Radius axis record, parsed the same way as the angular one;
                            // GetEntities uses its Offset as a radius measured from the centre.
                            case "spdsnetalgvg":
                            {
                                AxisGridClass radialAxis = new AxisGridClass();
                                double startX = 0.0;
                                double startY = 0.0;
                                double startZ = 0.0;
                                double endX = 0.0;
                                double endY = 0.0;
                                double endZ = 0.0;
                                foreach (string field in record.Split(new char[] { '|' }))
                                {
                                    if (field.Length > 3)
                                    {
                                        int length = 3;
                                        switch (field.Substring(0, length))
                                        {
                                            case "prf":
                                                radialAxis.Prefix = field.Substring(length, field.Length - length);
                                                break;

                                            case "nma":
                                                radialAxis.Name = field.Substring(length, field.Length - length);
                                                break;

                                            case "ind":
                                                radialAxis.Suffix = field.Substring(length, field.Length - length);
                                                break;

                                            case "ofs":
                                                radialAxis.Offset = Convert.ToDouble(field.Substring(length, field.Length - length), CultureInfo.InvariantCulture);
                                                break;

                                            case "stp":
                                                radialAxis.Step = Convert.ToDouble(field.Substring(length, field.Length - length), CultureInfo.InvariantCulture);
                                                break;

                                            case "stx":
                                                startX = Convert.ToDouble(field.Substring(length, field.Length - length), CultureInfo.InvariantCulture);
                                                break;

                                            case "sty":
                                                startY = Convert.ToDouble(field.Substring(length, field.Length - length), CultureInfo.InvariantCulture);
                                                break;

                                            case "stz":
                                                startZ = Convert.ToDouble(field.Substring(length, field.Length - length), CultureInfo.InvariantCulture);
                                                break;

                                            case "enx":
                                                endX = Convert.ToDouble(field.Substring(length, field.Length - length), CultureInfo.InvariantCulture);
                                                break;

                                            case "eny":
                                                endY = Convert.ToDouble(field.Substring(length, field.Length - length), CultureInfo.InvariantCulture);
                                                break;

                                            case "enz":
                                                endZ = Convert.ToDouble(field.Substring(length, field.Length - length), CultureInfo.InvariantCulture);
                                                break;

                                            case "sof":
                                                radialAxis.StartOffset = Convert.ToDouble(field.Substring(length, field.Length - length), CultureInfo.InvariantCulture);
                                                break;

                                            case "eof":
                                                radialAxis.EndOffset = Convert.ToDouble(field.Substring(length, field.Length - length), CultureInfo.InvariantCulture);
                                                break;
                                        }
                                    }
                                }
                                radialAxis.StartPoint = new Point3d(startX, startY, startZ);
                                radialAxis.EndPoint = new Point3d(endX, endY, endZ);
                                GridRadial.Add(radialAxis);
                                continue;
                            }
                        }
                    }
                }
                // Reached only when every record parsed without throwing.
                p_correct = true;
            }
            catch
            {
                p_correct = false;
            }
        }
        /// <summary>
        /// Fills every setting with document defaults: grid and axis styles from the current
        /// document's style table, origin insertion point, annotative scaling on and user scale 1.
        /// Text properties come from the axis style and the dimension style is the one named by the
        /// grid style. The axis style is fetched for AxisArc and cast directly, so a default of
        /// another type throws InvalidCastException.
        /// </summary>
        private void init()
        {
            EntityType = EntityTypeEnum.AxisArcGrid;
            Style = (AxisArcGridStyleClass)MainClass.GetStylesByDoc(null).GetDefaultStyle(EntityType);
            AxisStyle = (AxisStyleClass)MainClass.GetStylesByDoc(null).GetDefaultStyle(EntityTypeEnum.AxisArc);
            InsertionPointX = 0.0;
            InsertionPointY = 0.0;
            InsertionPointZ = 0.0;
            Anno = true;
            // Text height and style come from the axis style, with zero rotation; this replaces
            // the TextPropClass created by the field initialiser.
            TextProps = new TextPropClass(AxisStyle.TextHeight, 0.0, AxisStyle.TextStyle);
            UserScale = 1.0;
            DimStyleName = Style.DimStyleName;
        }
        /// <summary>
        /// Returns new entities for the grid around _pline.StartPoint: one AxisLineClass result per
        /// angular axis and one AxisArcClass result per radius axis whose chord is non-zero.
        /// Angular dimensions are added when there are two or more angular axes. Aligned radius
        /// dimensions and a leader line are added when there are two or more radius axes. Only the
        /// start point, colour and layer of _pline are read, and the temporary polylines, lines and
        /// arcs are disposed before returning.
        /// </summary>
        public List<Entity> GetEntities(Polyline _pline)
        {
            // Every later read of Scale in this method goes through the getter: the overall scale
            // when Anno is set (otherwise 1), times UserScale. For example, 100 × 0.5 = 50.
            if (Anno)
            {
                Scale = SupportClass.GetOverallScale();
            }
            Scale = Scale * UserScale;
            Point3d startPoint = _pline.StartPoint;
            List<Entity> list = new List<Entity>();
            // UpdateCoords rewrites the axes' StartPoint and EndPoint, but the geometry below is
            // built from Offset values only.
            UpdateCoords(_pline);
            // offset is the radius of the last radius axis; firstAngle and lastAngle are the
            // angles of the first and last angular axes in list order. The lists are not sorted
            // here, so list order fixes the span. First and Last throw InvalidOperationException
            // on an empty list.
            double offset = GridRadial.Last<AxisGridClass>().Offset;
            double firstAngle = GridPolar.First<AxisGridClass>().Offset;
            double lastAngle = GridPolar.Last<AxisGridClass>().Offset;
            // Each angular axis is a segment of length offset along +X from the centre, rotated
            // about Z by its angle converted from degrees. Example: offset 6000 at 30° ends at
            // centre + (5196.2, 3000).
            foreach (AxisGridClass polarAxis in GridPolar)
            {
                Point2d lineStart = new Point2d(_pline.StartPoint.X, _pline.StartPoint.Y);
                Point2d lineEnd = new Point2d(_pline.StartPoint.X + offset, _pline.StartPoint.Y);
                using (Polyline polyline = new Polyline())
                {
                    polyline.AddVertexAt(0, lineStart, 0.0, 0.0, 0.0);
                    polyline.AddVertexAt(1, lineEnd, 0.0, 0.0, 0.0);
                    polyline.TransformBy(Matrix3d.Rotation((polarAxis.Offset * Math.PI) / 180.0, Vector3d.ZAxis, _pline.StartPoint));
                    // The offsets cross over. The line's EndOffset takes the axis StartOffset plus
                    // the DimOffsetA and DimStepA terms that also place the angular dimensions,
                    // and its StartOffset takes the axis EndOffset.
                    AxisLineClass axisLine = new AxisLineClass
                    {
                        Style = AxisStyle,
                        Text1 = new AxisLineClass.AxisName1Class(polarAxis.Prefix, polarAxis.Name, polarAxis.Suffix),
                        EndOffset = (polarAxis.StartOffset + Style.DimOffsetA) + Style.DimStepA,
                        StartOffset = polarAxis.EndOffset,
                        TextHeight = TextHeight,
                        Anno = Anno,
                        UserScale = UserScale
                    };
                    list.AddRange(axisLine.GetEntities(polyline));
                }
            }
            // For each radius axis, the arc is found from the two outermost angular rays. Each ray
            // is lengthened beyond offset by that angular axis's StartOffset, so with a
            // non-negative StartOffset any radius up to offset lies on it.
            foreach (AxisGridClass radialAxis in GridRadial)
            {
                using (Polyline lastRay = new Polyline())
                {
                    using (Polyline firstRay = new Polyline())
                    {
                        Point2d lastRayStart = new Point2d(_pline.StartPoint.X, _pline.StartPoint.Y);
                        Point2d lastRayEnd = new Point2d(((_pline.StartPoint.X + offset) + GridPolar.Last<AxisGridClass>().StartOffset), _pline.StartPoint.Y);
                        lastRay.AddVertexAt(0, lastRayStart, 0.0, 0.0, 0.0);
                        lastRay.AddVertexAt(1, lastRayEnd, 0.0, 0.0, 0.0);
                        lastRay.TransformBy(Matrix3d.Rotation((GridPolar.Last<AxisGridClass>().Offset * Math.PI) / 180.0, Vector3d.ZAxis, _pline.StartPoint));
                        Point2d firstRayStart = new Point2d(_pline.StartPoint.X, _pline.StartPoint.Y);
                        Point2d firstRayEnd = new Point2d(((_pline.StartPoint.X + offset) + GridPolar.First<AxisGridClass>().StartOffset), _pline.StartPoint.Y);
                        firstRay.AddVertexAt(0, firstRayStart, 0.0, 0.0, 0.0);
                        firstRay.AddVertexAt(1, firstRayEnd, 0.0, 0.0, 0.0);
                        firstRay.TransformBy(Matrix3d.Rotation((GridPolar.First<AxisGridClass>().Offset * Math.PI) / 180.0, Vector3d.ZAxis, _pline.StartPoint));
                        // ptA sits on the last angular ray and ptB on the first, both at this
                        // axis's radius.
                        Point3d ptA = lastRay.GetPointAtDist(radialAxis.Offset);
                        Point3d ptB = firstRay.GetPointAtDist(radialAxis.Offset);
                        using (Line chord = new Line(ptA, ptB))
                        {
                            // A zero chord gets no arc, since the bulge below divides by the chord
                            // length. This happens when the first and last angles are equal or the
                            // radius is 0.
                            if (chord.Length > 0.0)
                            {
                                // The helper arc runs counter-clockwise from firstAngle to
                                // lastAngle; only its midpoint is used, to measure the sagitta
                                // against the chord midpoint.
                                using (Arc arc = new Arc(startPoint, radialAxis.Offset, (firstAngle * Math.PI) / 180.0, (lastAngle * Math.PI) / 180.0))
                                {
                                    using (Line sagitta = new Line(chord.GetPointAtDist(chord.Length / 2.0), arc.GetPointAtDist(arc.Length / 2.0)))
                                    {
                                        using (Polyline arcPline = new Polyline())
                                        {
                                            // Bulge −2·sagitta/chord equals −tan(θ/4) for the
                                            // swept angle θ. The minus sign turns the segment
                                            // clockwise from ptA (last angle) back to ptB (first
                                            // angle). Example: angles 0° and 90°, radius 1000:
                                            // chord 1414.2, sagitta 1000 − 707.1 = 292.9, bulge
                                            // −0.4142.
                                            arcPline.AddVertexAt(0, SupportClass.Point3DTo2D(ptA), (-2.0 * sagitta.Length) / chord.Length, 0.0, 0.0);
                                            arcPline.AddVertexAt(1, SupportClass.Point3DTo2D(ptB), 0.0, 0.0, 0.0);
                                            // As with the lines, the offsets cross over: EndOffset
                                            // takes StartOffset plus DimOffsetD and DimStepD, and
                                            // StartOffset is the negated axis EndOffset.
                                            AxisArcClass axisArc = new AxisArcClass
                                            {
                                                Style = AxisStyle,
                                                Text1 = new AxisArcClass.AxisName1Class(radialAxis.Prefix, radialAxis.Name, radialAxis.Suffix),
                                                EndOffset = (radialAxis.StartOffset + Style.DimOffsetD) + Style.DimStepD,
                                                StartOffset = -radialAxis.EndOffset,
                                                TextHeight = TextHeight,
                                                Anno = Anno,
                                                UserScale = UserScale
                                            };
                                            list.AddRange(axisArc.GetEntities(arcPline));
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
            }
            // Angular dimensions need two or more angular axes: one overall dimension from the
            // first to the last angle, then a chain between neighbours.
            if (GridPolar.Count > 1)
            {
                AxisGridClass firstPolar = GridPolar.First<AxisGridClass>();
                AxisGridClass lastPolar = GridPolar.Last<AxisGridClass>();
                // The three lines share one length, offset plus (DimOffsetA + DimStepA)·Scale.
                // Their rotated ends therefore lie on the circle where the overall dimension arc
                // is drawn, outside the chain arcs that use DimOffsetA alone.
                using (Line firstLine = new Line(_pline.StartPoint, SupportClass.Point3dIncrease(_pline.StartPoint, offset + ((Style.DimOffsetA + Style.DimStepA) * Scale), 0.0, 0.0)))
                {
                    using (Line lastLine = new Line(_pline.StartPoint, SupportClass.Point3dIncrease(_pline.StartPoint, offset + ((Style.DimOffsetA + Style.DimStepA) * Scale), 0.0, 0.0)))
                    {
                        using (Line midLine = new Line(_pline.StartPoint, SupportClass.Point3dIncrease(_pline.StartPoint, offset + ((Style.DimOffsetA + Style.DimStepA) * Scale), 0.0, 0.0)))
                        {
                            firstLine.TransformBy(Matrix3d.Rotation((firstPolar.Offset * Math.PI) / 180.0, Vector3d.ZAxis, _pline.StartPoint));
                            lastLine.TransformBy(Matrix3d.Rotation((lastPolar.Offset * Math.PI) / 180.0, Vector3d.ZAxis, _pline.StartPoint));
                            // Dividing by 360 rather than 180 halves the sum, giving the bisector
                            // angle: first 0° and last 90° put the arc point at 45°.
                            midLine.TransformBy(Matrix3d.Rotation(((firstPolar.Offset + lastPolar.Offset) * Math.PI) / 360.0, Vector3d.ZAxis, _pline.StartPoint));
                            // Dimtih false keeps text aligned with the dimension, Dimjust 0
                            // centres it, Dimtad 1 puts it above the dimension line and Dimdec 2
                            // shows two decimals.
                            Point3AngularDimension angularDim = new Point3AngularDimension {
                                DimensionStyle = DimStyle.Id,
                                Dimtih = false,
                                Dimjust = 0,
                                Dimtad = 1,
                                Dimdec = 2,
                                CenterPoint = _pline.StartPoint,
                                XLine1Point = firstLine.EndPoint,
                                XLine2Point = lastLine.EndPoint,
                                ArcPoint = midLine.EndPoint,
                                Color = _pline.Color
                            };
                            // RescaleDim and SetLayer follow construction so each dimension takes
                            // the grid scale and the polyline's layer.
                            SupportClass.RescaleDim(angularDim, Scale);
                            SupportClass.SetLayer(angularDim, _pline.Layer);
                            list.Add(angularDim);
                        }
                    }
                }
                // One chain dimension per adjacent pair of angular axes, in list order. They sit
                // on radius offset + DimOffsetA·Scale, which is DimStepA·Scale inside the overall
                // one.
                for (int i = 0; i < (GridPolar.Count - 1); i++)
                {
                    AxisGridClass currentPolar = GridPolar[i];
                    AxisGridClass nextPolar = GridPolar[i + 1];
                    using (Line firstLine = new Line(_pline.StartPoint, SupportClass.Point3dIncrease(_pline.StartPoint, offset + (Style.DimOffsetA * Scale), 0.0, 0.0)))
                    {
                        using (Line lastLine = new Line(_pline.StartPoint, SupportClass.Point3dIncrease(_pline.StartPoint, offset + (Style.DimOffsetA * Scale), 0.0, 0.0)))
                        {
                            using (Line midLine = new Line(_pline.StartPoint, SupportClass.Point3dIncrease(_pline.StartPoint, offset + (Style.DimOffsetA * Scale), 0.0, 0.0)))
                            {
                                firstLine.TransformBy(Matrix3d.Rotation((currentPolar.Offset * Math.PI) / 180.0, Vector3d.ZAxis, _pline.StartPoint));
                                lastLine.TransformBy(Matrix3d.Rotation((nextPolar.Offset * Math.PI) / 180.0, Vector3d.ZAxis, _pline.StartPoint));
                                midLine.TransformBy(Matrix3d.Rotation(((currentPolar.Offset + nextPolar.Offset) * Math.PI) / 360.0, Vector3d.ZAxis, _pline.StartPoint));
                                Point3AngularDimension angularDim = new Point3AngularDimension
                                {
                                    DimensionStyle = DimStyle.Id,
                                    Dimtih = false,
                                    Dimjust = 0,
                                    Dimtad = 1,
                                    Dimdec = 2,
                                    CenterPoint = _pline.StartPoint,
                                    XLine1Point = firstLine.EndPoint,
                                    XLine2Point = lastLine.EndPoint,
                                    ArcPoint = midLine.EndPoint,
                                    Color = _pline.Color
                                };
                                SupportClass.RescaleDim(angularDim, Scale);
                                SupportClass.SetLayer(angularDim, _pline.Layer);
                                list.Add(angularDim);
                            }
                        }
                    }
                }
            }
            // Radius dimensions need two or more radius axes. They are laid out along +X from the
            // centre at negative Y, then rotated onto the first angular ray. With positive offsets
            // they fall on its clockwise side.
            if (GridRadial.Count > 1)
            {
                double baseAngle = (GridPolar.First<AxisGridClass>().Offset * Math.PI) / 180.0;
                AxisGridClass firstRadial = GridRadial.First<AxisGridClass>();
                AxisGridClass lastRadial = GridRadial.Last<AxisGridClass>();
                // The overall dimension lies (DimOffsetD − DimStepD)·Scale from the ray, while the
                // first and chain dimensions lie DimOffsetD·Scale from it. Example: DimOffsetD 10,
                // DimStepD 7, Scale 100 give 300 and 1000.
                Point3d overallStart = new Point3d(_pline.StartPoint.X, _pline.StartPoint.Y - ((Style.DimOffsetD - Style.DimStepD) * Scale), _pline.StartPoint.Z);
                Point3d overallEnd = new Point3d(_pline.StartPoint.X + lastRadial.Offset, _pline.StartPoint.Y - ((Style.DimOffsetD - Style.DimStepD) * Scale), _pline.StartPoint.Z);
                Point3d firstStart = new Point3d(_pline.StartPoint.X, _pline.StartPoint.Y - (Style.DimOffsetD * Scale), _pline.StartPoint.Z);
                Point3d firstEnd = new Point3d(_pline.StartPoint.X + firstRadial.Offset, _pline.StartPoint.Y - (Style.DimOffsetD * Scale), _pline.StartPoint.Z);
                // DimLinePoint equals XLine1Point, so the dimension line runs through the measured
                // points on their offset line.
                AlignedDimension overallDim = new AlignedDimension {
                    DimensionStyle = DimStyle.Id,
                    Dimtih = false,
                    Dimjust = 0,
                    Dimtad = 1,
                    Dimdec = 2,
                    XLine1Point = overallStart,
                    XLine2Point = overallEnd,
                    DimLinePoint = overallStart
                };
                overallDim.TransformBy(Matrix3d.Rotation(baseAngle, Vector3d.ZAxis, _pline.StartPoint));
                overallDim.Color = _pline.Color;
                SupportClass.RescaleDim(overallDim, Scale);
                SupportClass.SetLayer(overallDim, _pline.Layer);
                list.Add(overallDim);
                // Measures from the centre to the first radius; with the chain below, this covers
                // the full outer radius piece by piece.
                AlignedDimension firstDim = new AlignedDimension {
                    DimensionStyle = DimStyle.Id,
                    Dimtih = false,
                    Dimjust = 0,
                    Dimtad = 1,
                    Dimdec = 2,
                    XLine1Point = firstStart,
                    XLine2Point = firstEnd,
                    DimLinePoint = firstStart
                };
                firstDim.TransformBy(Matrix3d.Rotation(baseAngle, Vector3d.ZAxis, _pline.StartPoint));
                firstDim.Color = _pline.Color;
                SupportClass.RescaleDim(firstDim, Scale);
                SupportClass.SetLayer(firstDim, _pline.Layer);
                list.Add(firstDim);
                // Short line from the centre to the start of the overall dimension, rotated with
                // the dimensions. It is added without RescaleDim or SetLayer, and is coloured only
                // by the final SetColor.
                Line leader = new Line(_pline.StartPoint, overallStart);
                leader.TransformBy(Matrix3d.Rotation(baseAngle, Vector3d.ZAxis, _pline.StartPoint));
                list.Add(leader);
                // One aligned dimension per adjacent pair of radius axes, in list order, measuring
                // the difference of their radii.
                int k = 0;
                while (k < (GridRadial.Count - 1))
                {
                    AlignedDimension stepDim;
                    AxisGridClass currentRadial = GridRadial[k];
                    AxisGridClass nextRadial = GridRadial[k + 1];
                    Point3d stepStart = new Point3d((_pline.StartPoint.X + currentRadial.Offset), _pline.StartPoint.Y - (Style.DimOffsetD * Scale), _pline.StartPoint.Z);
                    Point3d stepEnd = new Point3d((_pline.StartPoint.X + nextRadial.Offset), _pline.StartPoint.Y - (Style.DimOffsetD * Scale), _pline.StartPoint.Z);
                    stepDim = new AlignedDimension {
                        DimensionStyle = DimStyle.Id,
                        Dimtih = false,
                        Dimjust = 0,
                        Dimtad = 1,
                        Dimdec = 2,
                        XLine1Point = stepStart,
                        XLine2Point = stepEnd,
                        DimLinePoint = stepStart
                    };
                    stepDim.TransformBy(Matrix3d.Rotation(baseAngle, Vector3d.ZAxis, _pline.StartPoint));
                    stepDim.Color = _pline.Color;
                    SupportClass.RescaleDim(stepDim, Scale);
                    SupportClass.SetLayer(stepDim, _pline.Layer);
                    list.Add(stepDim);
                    k++;
                }
            }
            // Colours the whole list from the polyline colour and the grid style colour, after all
            // entities are collected.
            SupportClass.SetColor(list, _pline.Color, Style.Color);
            return list;
        }
        /// <summary>
        /// Stores a rectangular layout of the axes relative to the polyline start. Each angular
        /// axis becomes a horizontal segment at Y = start.Y + Offset, from X = start.X + last
        /// angular Offset back to start.X. Each radius axis becomes a vertical segment at X =
        /// start.X + Offset, from Y = start.Y + last radius Offset down to start.Y; Z is 0.
        /// Example: start (0,0), angles [0,30,60] and radii [1000,2000] give (60,30,0)→(0,30,0) for
        /// the 30 axis and (1000,2000,0)→(1000,0,0) for the 1000 axis.
        /// </summary>
        internal void UpdateCoords(Polyline _pline)
        {
            Point3d startPoint = _pline.StartPoint;
            double polarLength = Convert.ToDouble(GridPolar.Last<AxisGridClass>().Offset);
            double radialLength = Convert.ToDouble(GridRadial.Last<AxisGridClass>().Offset);
            foreach (AxisGridClass polarAxis in GridPolar)
            {
                polarAxis.StartPoint = new Point3d((startPoint.X + polarLength), (startPoint.Y + polarAxis.Offset), 0.0);
                polarAxis.EndPoint = new Point3d(startPoint.X, (startPoint.Y + polarAxis.Offset), 0.0);
            }
            foreach (AxisGridClass radialAxis in GridRadial)
            {
                radialAxis.StartPoint = new Point3d((startPoint.X + radialAxis.Offset), (startPoint.Y + radialLength), 0.0);
                radialAxis.EndPoint = new Point3d((startPoint.X + radialAxis.Offset), startPoint.Y, 0.0);
            }
        }
        public bool Anno { get; set; }
        public double UserScale { get; set; }
        /// <summary>
        /// The stored value keeps full precision; only reads are rounded to three decimals, so
        /// 12.34567 reads as 12.346.
        /// </summary>
        public double InsertionPointX
        {
            get
            {
                return Math.Round(p_insertionpointx, 3);
            }
            set
            {
                p_insertionpointx = value;
            }
        }
        /// <summary>
        /// Rounded on read like InsertionPointX.
        /// </summary>
        public double InsertionPointY
        {
            get
            {
                return Math.Round(p_insertionpointy, 3);
            }
            set
            {
                p_insertionpointy = value;
            }
        }
        /// <summary>
        /// Rounded on read like InsertionPointX.
        /// </summary>
        public double InsertionPointZ
        {
            get
            {
                return Math.Round(p_insertionpointz, 3);
            }
            set
            {
                p_insertionpointz = value;
            }
        }
        /// <summary>
        /// Reads and writes go straight to TextProps, so replacing TextProps changes this value
        /// too.
        /// </summary>
        public double TextHeight
        {
            get
            {
                return TextProps.Height;
            }
            set
            {
                TextProps.Height = value;
            }
        }
        /// <summary>
        /// Setting the name also looks up its handle. If the lookup fails, the previous StyleHandle
        /// is kept rather than set to −1.
        /// </summary>
        public string TextStyle
        {
            get
            {
                return TextProps.Name;
            }
            set
            {
                TextProps.Name = value;
                long texthandle = -1L;
                if (SupportClass.GetTextStylesHandle(TextProps.Name, ref texthandle))
                {
                    TextProps.StyleHandle = texthandle;
                }
            }
        }
        /// <summary>
        /// The name is not stored: reads come from DimStyle, and writes replace DimStyle with the
        /// style found by that name.
        /// </summary>
        public string DimStyleName
        {
            get
            {
                return DimStyle.Name;
            }
            set
            {
                DimStyle = SupportClass.GetDimStyleByName(value);
            }
        }
        public DimStyle DimStyle { get; set; }
        public AxisStyleClass AxisStyle { get; set; }
        public AxisArcGridStyleClass Style { get; set; }
        /// <summary>
        /// Hidden from property browsers; TextHeight and TextStyle expose its parts.
        /// </summary>
        [System.ComponentModel.Browsable(false)]
        public TextPropClass TextProps
        {
            get
            {
                return p_textprops;
            }
            set
            {
                p_textprops = value;
            }
        }
        /// <summary>
        /// Angular axes; list order decides which entries are treated as the first and last angles
        /// for the arc span and dimensions.
        /// </summary>
        public List<AxisGridClass> GridPolar
        {
            get
            {
                return p_gridpolar;
            }
            set
            {
                p_gridpolar = value;
            }
        }
        /// <summary>
        /// Radius axes; the last entry's Offset is the outer radius used for ray lengths and the
        /// overall radius dimension.
        /// </summary>
        public List<AxisGridClass> GridRadial
        {
            get
            {
                return p_gridradial;
            }
            set
            {
                p_gridradial = value;
            }
        }
        /// <summary>
        /// Computed on every read, never cached: the overall scale when Anno is true, otherwise 1,
        /// times UserScale. Example: Anno false and UserScale 2 give 2.
        /// </summary>
        public override double Scale
        {
            get
            {
                double scale = 1.0;
                if (Anno)
                {
                    scale = SupportClass.GetOverallScale();
                }
                return (scale * UserScale);
            }
        }
        /// <summary>
        /// False after a null or empty record set or any parse exception; true otherwise.
        /// </summary>
        public bool Correct
        {
            get
            {
                return p_correct;
            }
        }
        private double p_insertionpointx;
        private double p_insertionpointy;
        private double p_insertionpointz;
        private bool p_correct;
        /// <summary>
        /// init replaces this object, so it remains only when the record constructor returns early
        /// on null or empty data.
        /// </summary>
        private TextPropClass p_textprops = new TextPropClass();
        /// <summary>
        /// Both lists start empty; the record constructor appends to them in record order.
        /// </summary>
        private List<AxisGridClass> p_gridpolar = new List<AxisGridClass>();
        private List<AxisGridClass> p_gridradial = new List<AxisGridClass>();

        /// <summary>
        /// One grid axis: label parts, Offset, Step, extension offsets and stored end points.
        /// GetEntities reads Offset as an angle in degrees for angular axes and as a radius for
        /// radius axes.
        /// </summary>
        internal class AxisGridClass
        {
            /// <summary>
            /// Default extensions of 10 for StartOffset and 5 for EndOffset, applied by both
            /// constructors before any other value.
            /// </summary>
            private void init()
            {
                StartOffset = 10.0;
                EndOffset = 5.0;
            }
            public AxisGridClass()
            {
                init();
            }
            /// <summary>
            /// Sets all data except StartOffset and EndOffset, which keep the defaults from init.
            /// </summary>
            public AxisGridClass(string _prefix, string _name, string _suffix, double _offset, double _step, Point3d _startpoint, Point3d _endpoint)
            {
                init();
                Prefix = _prefix;
                Name = _name;
                Suffix = _suffix;
                Offset = _offset;
                Step = _step;
                StartPoint = _startpoint;
                EndPoint = _endpoint;
            }
            public double StartOffset { get; set; }
            public double EndOffset { get; set; }
            public string Prefix { get; set; }
            public string Name { get; set; }
            public string Suffix { get; set; }
            public double Offset { get; set; }
            /// <summary>
            /// Step is stored and shown by ToString but not read by GetEntities.
            /// </summary>
            public double Step { get; set; }
            public Point3d StartPoint { get; set; }
            public Point3d EndPoint { get; set; }
            /// <summary>
            /// Label followed by Step and Offset. Prefix empty, name "A", suffix "1", Step 3000 and
            /// Offset 6000 give "A1 [3000 | 6000]". The numbers use the current culture, unlike the
            /// invariant parsing in the record constructor.
            /// </summary>
            public override string ToString()
            {
                return (Prefix + Name + Suffix + " [" + Step.ToString() + " | " + Offset.ToString() + "]");
            }
        }
    }
}
