/*
 * Turns a weld-joint entity's polyline path into drawing entities: either a copy of the path or
 * its dashes, plus rows of short strips or X-shaped crosses along it, chosen by the joint type.
 * GetEntities first splits the polyline into per-vertex line and arc records that carry their
 * distance range along the whole path. It then either lays out the solid-visible variants inline
 * or hands the other variants to one of four builders, which cut the path into dashes with
 * GetLineSegments and decorate each dash. Every result is appended to the inherited _ents list.
 * Marks that cross the path twice or collide with neighbouring marks at corners are disposed
 * instead of kept.
 */
using System;
using System.Collections.Generic;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Geometry;
using System.Linq;

namespace SPDS.NET.Entities
{
    /// <summary>
    /// Reads the joint parameters from the inherited _ent and appends output to the inherited
    /// _ents. Neither field is declared here; the same holds for Scale, _cf and SetEntitiesProps.
    /// </summary>
    public class WeldJointBuilder : BaseEntityBuilder<WeldJointClass>
    {
        /// <summary>
        /// Passes cf unchanged to the base and then overwrites _cf with a combined factor.
        /// </summary>
        public WeldJointBuilder(WeldJointClass ent, double cf)
            : base(ent, cf)
        {
            // Example: cf 2 and UserScale 1.5 give 3. If the entity is annotative and SupportClass
            // reports an overall scale of 10, the result becomes 30.
            _cf = cf * ent.UserScale;
            if (ent.Anno)
                _cf *= SupportClass.GetOverallScale();
        }

        #region Class implementation
        /// <summary>
        /// One record per polyline vertex that starts a line or arc. It holds the AutoCAD geometry
        /// object, the end points and the length. It also holds the distance range the segment
        /// covers along the whole polyline.
        /// </summary>
        private class PolylineSegment : IDisposable
        {
            public SegmentType SegmentType;
            public LineSegment3d LineSegment;
            public CircularArc3d ArcSegment;
            public Point3d StartPoint;
            public Point3d EndPoint;
            public double Len;
            /// <summary>
            /// BegDist and EndDist are measured along the whole source polyline, not along this
            /// segment. Example: a second segment of length 4 after a first of length 6 gets 6 and
            /// 10. Several layouts compare these with polyline-wide distances to decide which
            /// segment a mark belongs to.
            /// </summary>
            public double BegDist;
            public double EndDist;
            //for arc segments
            public double Bulge;
            
            ~PolylineSegment()
            {
            }

            /// <summary>
            /// Disposes whichever geometry object was set: LineSegment for line records, ArcSegment
            /// for arc records.
            /// </summary>
            public void Dispose()
            {
                if (LineSegment != null)
                    LineSegment.Dispose();
                if (ArcSegment != null)
                    ArcSegment.Dispose();
                GC.SuppressFinalize(this);
            }
        }

        /// <summary>
        /// Pairs one dash produced by GetLineSegments with the segment record it was cut from. The
        /// dash is a Line for straight segments and a two-vertex Polyline for arcs, so callers cast
        /// Line according to Segment.SegmentType.
        /// </summary>
        private class LineSegment : IDisposable
        {
            public PolylineSegment Segment;
            public Entity Line;

            ~LineSegment()
            {
            }

            /// <summary>
            /// Hands the dash entity to the caller and clears Line, so the later Dispose no longer
            /// disposes it. Builders call this before adding the dash to _ents.
            /// </summary>
            public Entity DetachEntity()
            {
                Entity line = Line;
                Line = null;
                return line;
            }

            /// <summary>
            /// Disposes the referenced segment record's geometry as well as the dash, unless
            /// DetachEntity already removed the dash.
            /// </summary>
            public void Dispose()
            {
                Segment.Dispose();
                if (Line != null)
                    Line.Dispose();
                GC.SuppressFinalize(this);
            }
        }

        /// <summary>
        /// Cuts every segment into dashes of length len separated by gaps of length space. Each
        /// segment restarts its pattern at its own start point, so a dash never spans a vertex.
        /// Line segments yield Line dashes. Arc segments yield two-vertex polylines whose bulge
        /// reproduces the sub-arc.
        /// </summary>
        private static List<LineSegment> GetLineSegments(PolylineSegment[] segments, int nsegments, double len,
                                                         double space)
        {
            // Each new dash starts one dash plus one gap after the previous start.
            double lenSpace = len + space;
            List<LineSegment> list = new List<LineSegment>();
            for (int i = 0; i < nsegments; i++)
            {
                PolylineSegment segment = segments[i];
                if (segment.SegmentType == SegmentType.Line)
                {
                    using (Line line1 = new Line(segment.StartPoint, segment.EndPoint))
                    {
                        double d = 0.0;
                        // Example: a 10-unit line with len 3 and space 1 gives d = 0, 4 and 8, and
                        // so the dashes [0,3], [4,7] and [8,10]. The last dash is cut at the
                        // segment end because 8 + 3 exceeds 10.
                        while (d < segment.Len)
                        {
                            Point3d startPoint = line1.GetPointAtDist(d);
                            Point3d endPoint = d + len <= line1.Length
                                                  ? line1.GetPointAtDist(d + len)
                                                  : segment.EndPoint;
                            // If the gap left before the segment end would be shorter than one gap
                            // plus a quarter dash, the dash is stretched to the end, so no sliver
                            // is left uncovered. With len 3 and space 1, the threshold is 1.75.
                            if (endPoint.DistanceTo(segment.EndPoint) < space + 0.25 * len)
                                endPoint = segment.EndPoint;

                            list.Add(new LineSegment
                                         {
                                             Line =
                                                 new Line {StartPoint = startPoint, EndPoint = endPoint},
                                             Segment = segment
                                         });
                            d = d + lenSpace;
                        }
                    }
                }
                else if (segment.SegmentType == SegmentType.Arc)
                {
                    // A temporary two-vertex polyline with the segment's bulge reproduces the arc.
                    // Distances and points along the arc can then be taken with GetPointAtDist and
                    // GetDistAtPoint.
                    using (Polyline polyline = new Polyline(2))
                    {
                        polyline.AddVertexAt(0, segment.StartPoint.Point3DTo2D(), segment.Bulge, 0, 0);
                        polyline.AddVertexAt(1, segment.EndPoint.Point3DTo2D(), 0, 0, 0);
                        double d = 0.0;
                        while (d < segment.Len)
                        {
                            Point3d startPoint = polyline.GetPointAtDist(d);
                            // This test is strict, unlike the <= used for lines. A dash that would
                            // end exactly at the arc end takes the polyline's end point directly.
                            Point3d endPoint = d + len < segment.Len
                                                  ? polyline.GetPointAtDist(d + len)
                                                  : polyline.EndPoint;
                            // Uses the same snapping rule as the line branch. The remaining length
                            // is measured along the arc rather than as a straight distance.
                            if (polyline.Length - polyline.GetDistAtPoint(endPoint) < space + 0.25 * len)
                                endPoint = polyline.EndPoint;

                            Polyline polyline1 = new Polyline(2);
                            // The sub-arc bends the same way as the whole arc, so its bulge takes
                            // the sign of the segment's bulge.
                            int bulgeSign = segment.Bulge > 0.0 ? 1 : -1;
                            using (Line line1 = new Line(startPoint, endPoint))
                            {
                                // The chord midpoint and the arc point halfway along the dash are
                                // found here. The distance between them is the sagitta of the
                                // sub-arc.
                                Point3d chordMiddle = line1.GetPointAtDist(line1.Length/2.0);
                                Point3d arcMiddle = polyline.GetPointAtDist(d +
                                                                            (polyline.GetDistAtPoint(endPoint) -
                                                                             polyline.GetDistAtPoint(startPoint))/2.0);
                                using (Line line2 = new Line(arcMiddle, chordMiddle))
                                {
                                    // A bulge equals twice the sagitta divided by the chord.
                                    // Example: a semicircle of radius 1 has chord 2 and sagitta 1,
                                    // giving bulge 1. The sign chosen above sets the direction of
                                    // the bend.
                                    polyline1.AddVertexAt(0, startPoint.Point3DTo2D(),
                                                          (bulgeSign*2*line2.Length/line1.Length),
                                                          0, 0);
                                    polyline1.AddVertexAt(1, endPoint.Point3DTo2D(),
                                                          0, 0, 0);
                                }
                            }

                            list.Add(new LineSegment {Line = polyline1, Segment = segment});
                            d = d + lenSpace;
                        }
                    }
                }
            }
            return list;
        }

        /// <summary>
        /// The last strip kept by a solid-visible strip layout, with the segment it was placed on.
        /// It is used to detect the first strip on a new segment and to test it against its
        /// predecessor.
        /// </summary>
        private class PrevStrip
        {
            public Line Line;
            public PolylineSegment Segment;
        }

        /// <summary>
        /// Builds a new polyline with the same vertices, bulges, start and end widths and closed
        /// flag. The copy can be added to _ents without handing over the caller's polyline.
        /// </summary>
        private static Polyline ClonePolyline(Polyline pline)
        {
            int nverts = pline.NumberOfVertices;
            Polyline polyline = new Polyline(nverts);
            for (int i = 0; i < nverts; i++)
                polyline.AddVertexAt(i, pline.GetPoint3dAt(i).Point3DTo2D(), pline.GetBulgeAt(i), pline.GetStartWidthAt(i),
                                            pline.GetEndWidthAt(i));
            polyline.Closed = pline.Closed;
            return polyline;
        }
        #endregion

        #region Angular factory

        /// <summary>
        /// Lays out strips for the three non-solid-visible angular factory variants. The path is
        /// cut into dashes of SeriesLengthA, and a centred row of strips is placed on each dash
        /// that is marked visible. Strips from neighbouring rows that cross each other are then
        /// trimmed before all rows are appended.
        /// </summary>
        private void BuildAngularFactory(Polyline pline, WeldTypeEnum jointType, PolylineSegment[] segments, int nsegments)
        {
            // Right side gives offs 1 and Left gives -1. In the rotations below, this changes the
            // angle by half a turn, so the strips point to the opposite side of the path.
            int offs = 1;
            if (_ent.Side == OrientationSideEnum.Left) offs = -1;

            double serieslen = _ent.SeriesLengthA * Scale;
            // The invisible variants separate dashes by SpaceLength. The discrete-visible variant
            // uses SeriesInterval.
            double spacelen = jointType == WeldTypeEnum.AngularFactoryDiscreteInvisible ||
                              jointType == WeldTypeEnum.AngularFactorySolidInvisible ?
                                                                                         _ent.SpaceLength * Scale
                                                                                         : _ent.SeriesInterval * Scale;
            double smstripstep = _ent.SmallStripStep * Scale;
            double smstripheight = _ent.SmallStripHeight * Scale;

            bool vis = true;

            // For discrete-visible, the whole path is drawn once as a copy. Its dashes are used
            // only to place strips and are not added themselves (see below).
            if (jointType == WeldTypeEnum.AngularFactoryDiscreteVisible)
                _ents.Add(ClonePolyline(pline));

            List<List<Line>> rowlines = new List<List<Line>>();
            // vis is reset to true whenever a dash comes from a new segment. The on/off
            // alternation of the discrete-invisible variant therefore restarts at every vertex,
            // and each segment's first dash always gets strips.
            PolylineSegment prevsegment = segments[0];
            foreach (var linesegment in GetLineSegments(segments, nsegments, serieslen, spacelen))
            {
                List<Line> newlist = new List<Line>();
                if (prevsegment != null && linesegment.Segment != prevsegment)
                {
                    prevsegment = linesegment.Segment;
                    vis = true;
                }
                if (vis)
                {
                    if (linesegment.Segment.SegmentType == SegmentType.Line)
                    {
                        Line origline = (Line) linesegment.Line;
                        double length = Math.Min(origline.Length, serieslen);

                        // The row is centred in the dash. Example: length 10 and step 3 give 3
                        // strips and pad (10 - 6) / 2 = 2, so strips at 2, 5 and 8. A dash shorter
                        // than one step gets none.
                        int nstrips = Convert.ToInt32(Math.Floor(length/smstripstep));
                        if (nstrips > 0)
                        {
                            double pad = (length - (nstrips - 1)*smstripstep)/2;
                            for (int i = 0; i < nstrips; i++)
                            {
                                if (pad + i*smstripstep < length)
                                {
                                    // Each strip starts on the dash and is first built along +X
                                    // with length SmallStripHeight. It is then rotated about its
                                    // start by the GetNormal angle, minus a quarter turn, minus
                                    // offs quarter turns.
                                    Line line = new Line {StartPoint = origline.GetPointAtDist(pad + i*smstripstep)};
                                    line.EndPoint = new Point3d(line.StartPoint.X + smstripheight,
                                                                line.StartPoint.Y, line.StartPoint.Z);
                                    line.TransformBy(
                                        Matrix3d.Rotation(
                                            origline.GetNormal(origline.StartPoint, OrientationSideEnum.Rigth) -
                                            Math.PI/2 - offs*Math.PI/2, Vector3d.ZAxis, line.StartPoint));
                                    // The strip starts on the path, so one intersection is
                                    // expected. Two or more mean it reaches across another part of
                                    // the outline, for example inside a tight corner, and it is
                                    // dropped.
                                    using (
                                        Point3dCollection ints = SupportClass.Intersections(line, pline, Intersect.OnBothOperands))
                                    {
                                        if (ints.Count < 2)
                                            newlist.Add(line);
                                        else
                                            line.Dispose();
                                    }
                                }
                            }
                        }
                    }
                    else
                    {
                        // The local direction for an arc dash is taken from p, a polyline rebuilt
                        // over the whole arc segment. The dash itself only supplies the points.
                        Polyline pl = (Polyline) linesegment.Line;
                        double length = Math.Min(pl.Length, serieslen);
                        using (Polyline p = new Polyline(2))
                        {
                            p.AddVertexAt(0, linesegment.Segment.StartPoint.Point3DTo2D(),
                                          linesegment.Segment.Bulge, 0, 0);
                            p.AddVertexAt(1, linesegment.Segment.EndPoint.Point3DTo2D(), 0, 0, 0);
                            int nstrips = Convert.ToInt32(Math.Floor(length/smstripstep));
                            if (nstrips > 0)
                            {
                                double pad = (length - (nstrips - 1)*smstripstep)/2;
                                for (int i = 0; i < nstrips; i++)
                                {
                                    if (pad + i*smstripstep < length)
                                    {
                                        Line line = new Line {StartPoint = pl.GetPointAtDist(pad + i*smstripstep)};
                                        line.EndPoint = new Point3d(line.StartPoint.X + smstripheight,
                                                                    line.StartPoint.Y, line.StartPoint.Z);
                                        line.TransformBy(
                                            Matrix3d.Rotation(
                                                p.GetNormal(line.StartPoint, OrientationSideEnum.Rigth) -
                                                Math.PI/2 - offs*Math.PI/2, Vector3d.ZAxis, line.StartPoint));
                                        if (SupportClass.Intersections(line, pline, Intersect.OnBothOperands).Count < 2)
                                            newlist.Add(line);
                                        else
                                            line.Dispose();
                                    }
                                }
                            }
                        }
                    }
                }

                // Every variant except discrete-visible draws the dashes themselves. Detaching
                // keeps the Dispose below from destroying an entity that is now in _ents.
                if (jointType != WeldTypeEnum.AngularFactoryDiscreteVisible)
                    _ents.Add(linesegment.DetachEntity());

                // Only the discrete-invisible variant toggles, so dashes with and without strips
                // alternate within a segment. The solid-invisible variant decorates every dash.
                if (jointType == WeldTypeEnum.AngularFactoryDiscreteInvisible)
                    vis = !vis;
                // Each non-empty row is kept separately, so neighbouring rows can be trimmed
                // against each other afterwards.
                if (newlist.Count != 0)
                    rowlines.Add(newlist);

                linesegment.Dispose();
            }

            // At a corner, the last strip of one row can cross the first strip of the next. The
            // earlier row loses strips from its end until the two no longer intersect or one row
            // is empty.
            if (rowlines.Count > 1)
            {
                for (int i = 0; i < rowlines.Count - 1; i++)
                {
                    List<Line> list1 = rowlines[i];
                    List<Line> list2 = rowlines[i + 1];
                    while (list1.Count != 0 && list2.Count != 0 &&
                           SupportClass.Intersections(list1[list1.Count - 1], list2[0], Intersect.OnBothOperands).Count !=
                           0)
                    {
                        list1[list1.Count - 1].Dispose();
                        list1.RemoveAt(list1.Count - 1);
                    }
                }

                // With three or more rows, the last row is also trimmed against the first. This
                // covers an outline that returns to its starting point.
                if (rowlines.Count > 2)
                {
                    List<Line> list1 = rowlines[rowlines.Count - 1];
                    List<Line> list2 = rowlines[0];
                    while (list1.Count != 0 && list2.Count != 0 &&
                           SupportClass.Intersections(list1[list1.Count - 1], list2[0], Intersect.OnBothOperands).Count !=
                           0)
                    {
                        list1[list1.Count - 1].Dispose();
                        list1.RemoveAt(list1.Count - 1);
                    }
                }
            }

            foreach (var line in rowlines.SelectMany(list => list))
                _ents.Add(line);
        }

        #endregion

        #region Angular mounting

        /// <summary>
        /// Lays out crosses for the three non-solid-visible angular mounting variants. The path is
        /// cut into dashes of SeriesLengthA, and each visible dash gets a centred series of
        /// crosses, each made of two 45-degree legs.
        /// </summary>
        private void BuildAngularMounting(Polyline pline, WeldTypeEnum jointType, PolylineSegment[] segments, int nsegments)
        {
            // k is sin 45 degrees, about 0.7071. A leg of length h / k, turned 45 degrees from the
            // path, spans exactly h along the path and h across it.
            double k = Math.Sin(Math.PI/4);
            int offs = 1;

            if (_ent.Side == OrientationSideEnum.Left) offs = -1;

            double serieslen = _ent.SeriesLengthA * Scale;
            double spacelen = jointType == WeldTypeEnum.AngularMountingDiscreteInvisible ||
                              jointType == WeldTypeEnum.AngularMountingSolidInvisible
                                  ? _ent.SpaceLength * Scale
                                  : _ent.SeriesInterval * Scale;
            double smcrossstep = _ent.SmallCrossStep * Scale;
            double smcrossheight = _ent.SmallCrossHeight * Scale;

            // Rounding to four places before flooring keeps a length such as 9.99999999 counted as
            // 10. Example: series length 10, step 3 and height 1 give 3 crosses, a span of 3 + 2 *
            // 2 = 7 and prepad 1.5. This prepad is computed once from the full series length and
            // reused for every dash.
            int nmounting = Convert.ToInt32(Math.Floor(Math.Round(serieslen, 4)/smcrossstep));
            double prepad = (serieslen - (nmounting*smcrossheight + (nmounting - 1)*(smcrossstep - smcrossheight)))/2;

            bool vis = true;

            if (jointType == WeldTypeEnum.AngularMountingDiscreteVisible)
                _ents.Add(ClonePolyline(pline));            

            PolylineSegment prevsegment = segments[0];

            foreach (var linesegment in GetLineSegments(segments, nsegments, serieslen, spacelen))
            {
                if (prevsegment != null && linesegment.Segment != prevsegment)
                {
                    prevsegment = linesegment.Segment;
                    vis = true;                    
                };
                if (vis)
                {
                    if (linesegment.Segment.SegmentType == SegmentType.Line)
                    {
                        Line origline = (Line) linesegment.Line;
                        double length = Math.Min(origline.Length, serieslen);

                        // The count is recomputed per dash only to skip dashes shorter than one
                        // cross step. Placement below uses the prepad from the full series length.
                        nmounting = Convert.ToInt32(Math.Floor(Math.Round(length, 4) / smcrossstep));
                        // A dash shorter than one cross step gets no crosses. Its own entity is
                        // still added in the invisible variants, and the vis toggle still applies.
                        if (nmounting == 0)
                        {
                            if (jointType != WeldTypeEnum.AngularMountingDiscreteVisible)
                                _ents.Add(linesegment.DetachEntity());
                            if (jointType == WeldTypeEnum.AngularMountingDiscreteInvisible)
                                vis = !vis;
                            linesegment.Dispose();
                            continue;
                        }

                        // Crosses are centred at prepad + h/2, then advance by one cross step
                        // while the whole cross still fits on the dash. With the numbers above,
                        // the centres are 2, 5 and 8 on a 10-unit dash.
                        for (double i = prepad + smcrossheight/2; i + smcrossheight/2 <= origline.Length; i += smcrossstep)
                        {
                            Point3d p1 = origline.GetPointAtDist(i - smcrossheight/2);
                            Point3d p2 = new Point3d(p1.X + smcrossheight/k, p1.Y, p1.Z);
                            Line l1 = new Line {StartPoint = p1, EndPoint = p2};

                            // The first leg starts half a height before the centre and is turned
                            // +offs quarter-turn-halves. The second starts half a height after it
                            // and is turned the other way. The two legs end up perpendicular and
                            // span the same stretch of path.
                            l1.TransformBy(
                                Matrix3d.Rotation(
                                    origline.GetNormal(l1.StartPoint, OrientationSideEnum.Rigth) - Math.PI/2 -
                                    offs*Math.PI/2 + offs*Math.PI/4, Vector3d.ZAxis, l1.StartPoint));

                            p1 = origline.GetPointAtDist(i + smcrossheight/2);
                            p2 = new Point3d(p1.X + smcrossheight/k, p1.Y, p1.Z);

                            Line l2 = new Line {StartPoint = p1, EndPoint = p2};

                            l2.TransformBy(
                                Matrix3d.Rotation(
                                    origline.GetNormal(l2.StartPoint, OrientationSideEnum.Rigth) - Math.PI/2 -
                                    offs*Math.PI/2 - offs*Math.PI/4, Vector3d.ZAxis, l2.StartPoint));


                            // Both legs are kept or both are dropped, so a cross is never drawn
                            // half. Either leg crossing the path twice discards the pair.
                            using (Point3dCollection ints1 = SupportClass.Intersections(l1, pline, Intersect.OnBothOperands))
                            {
                                using (Point3dCollection ints2 = SupportClass.Intersections(l2, pline, Intersect.OnBothOperands))
                                {
                                    if (ints1.Count < 2 && ints2.Count < 2)
                                    {
                                        _ents.Add(l1);
                                        _ents.Add(l2);
                                    }
                                    else
                                    {
                                        l1.Dispose();
                                        l2.Dispose();
                                    }
                                }
                            }
                        }
                    }
                    else
                    {
                        // On an arc dash, the local direction is not taken from GetNormal. Crosses
                        // are placed by index at prepad plus whole steps.
                        Polyline pl = (Polyline) linesegment.Line;
                        double length = Math.Min(pl.Length, serieslen);
                        nmounting = Convert.ToInt32(Math.Floor(Math.Round(length, 4)/smcrossstep));
                        if (nmounting == 0)
                        {
                            if (jointType != WeldTypeEnum.AngularMountingDiscreteVisible)
                                _ents.Add(linesegment.DetachEntity());
                            if (jointType == WeldTypeEnum.AngularMountingDiscreteInvisible)
                                vis = !vis;
                            linesegment.Dispose();
                            continue;
                        }

                        // Unlike the line branch, the first leg starts at prepad + i * step and
                        // the second one height later. Both are measured along the dash polyline.
                        for (int i = 0; i < nmounting; i++)
                        {
                            if (prepad + i*smcrossstep < length)
                            {
                                double l = prepad + i*smcrossstep;
                                Point3d p1 = pl.GetPointAtDist(l);
                                Point3d p2 = new Point3d(p1.X + smcrossheight/k, p1.Y, p1.Z);
                                Point3d p3 = pl.GetPointAtDist(l + smcrossheight);
                                Point3d p4 = new Point3d(p3.X + smcrossheight/k, p3.Y, p3.Z);

                                Line l1 = new Line {StartPoint = p1, EndPoint = p2};
                                Line l2 = new Line {StartPoint = p3, EndPoint = p4};
                                // A circle of radius h around the first leg's start meets the
                                // path. The chord to the farthest of these points gives the
                                // direction the legs are turned against. No intersection means the
                                // cross is skipped.
                                using (Circle c = new Circle(p1, Vector3d.ZAxis, smcrossheight))
                                {
                                    using (Point3dCollection ints = SupportClass.Intersections(pline, c, Intersect.OnBothOperands))
                                    {
                                        if (ints.Count == 0)
                                        {
                                            l1.Dispose();
                                            l2.Dispose();
                                            continue;
                                        }
                                        
                                        // max is a distance along the whole path, so it is
                                        // compared with the segment's EndDist. A chord that would
                                        // reach past the end of this arc drops the cross rather
                                        // than bending it around the next vertex.
                                        double max = ints.Cast<Point3d>().Max(p => pline.GetDistAtPoint(p));
                                        if (max > linesegment.Segment.EndDist)
                                        {
                                            l1.Dispose();
                                            l2.Dispose();
                                            continue;
                                        }
                                        
                                        using (Line line = new Line(p1, pline.GetPointAtDist(max)))
                                        {
                                            double a = line.GetNormal(line.StartPoint, OrientationSideEnum.Rigth);

                                            l1.TransformBy(
                                                Matrix3d.Rotation(
                                                    a - Math.PI/2 -
                                                    offs*Math.PI/2 + offs*Math.PI/4, Vector3d.ZAxis,
                                                    l1.StartPoint));
                                            l2.TransformBy(
                                                Matrix3d.Rotation(
                                                    a - Math.PI/2 -
                                                    offs*Math.PI/2 - offs*Math.PI/4, Vector3d.ZAxis,
                                                    l2.StartPoint));
                                        }
                                    }
                                }

                                using (Point3dCollection ints1 = SupportClass.Intersections(l1, pline, Intersect.OnBothOperands))
                                {
                                    using (Point3dCollection ints2 = SupportClass.Intersections(l2, pline, Intersect.OnBothOperands))
                                    {
                                        if (ints1.Count < 2 && ints2.Count < 2)
                                        {
                                            _ents.Add(l1);
                                            _ents.Add(l2);
                                        }
                                        else
                                        {
                                            l1.Dispose();
                                            l2.Dispose();
                                        }
                                    }
                                }
                            }
                        }
                    }
                }

                // Same dash handling as in the strip builders: the dash is detached for all
                // variants but discrete-visible, and discrete-invisible alternates decorated
                // dashes.
                if (jointType != WeldTypeEnum.AngularMountingDiscreteVisible)
                    _ents.Add(linesegment.DetachEntity());

                if (jointType == WeldTypeEnum.AngularMountingDiscreteInvisible)
                    vis = !vis;
                    
                linesegment.Dispose();
            }
        }
        #endregion

        #region Butt factory

        /// <summary>
        /// Butt counterpart of BuildAngularFactory. It uses SeriesLengthB and the big strip sizes,
        /// and each strip is centred across the path instead of starting on it.
        /// </summary>
        private void BuildButtFactory(Polyline pline, WeldTypeEnum jointType, PolylineSegment[] segments, int nsegments)
        {
            if (nsegments == 0)
                return;

            int offs = 1;
            if (_ent.Side == OrientationSideEnum.Left) 
                offs = -1;

            double serieslen = _ent.SeriesLengthB * Scale;
            double spacelen = jointType == WeldTypeEnum.ButtFactoryDiscreteInvisible ||
                              jointType == WeldTypeEnum.ButtFactorySolidInvisible
                                  ? _ent.SpaceLength * Scale
                                  : _ent.SeriesInterval * Scale;
            double bigstripstep = _ent.BigStripStep * Scale;
            double bigstripheight = _ent.BigStripHeight * Scale;

            bool vis = true;

            if (jointType == WeldTypeEnum.ButtFactoryDiscreteVisible)
                _ents.Add(ClonePolyline(pline));

            List<List<Line>> rowlines = new List<List<Line>>();
            PolylineSegment prevsegment = segments[0];
            foreach (var linesegment in GetLineSegments(segments, nsegments, serieslen, spacelen))
            {
                List<Line> newlist = new List<Line>();
                if (prevsegment != null && linesegment.Segment != prevsegment)
                {
                    prevsegment = linesegment.Segment;
                    vis = true;
                }
                if (vis)
                {
                    if (linesegment.Segment.SegmentType == SegmentType.Line)
                    {
                        Line origline = (Line) linesegment.Line;
                        double length = Math.Min(origline.Length, serieslen);

                        int nstrips = Convert.ToInt32(Math.Floor(length/bigstripstep));
                        if (nstrips > 0)
                        {
                            double pad = (length - (nstrips - 1)*bigstripstep)/2;
                            for (int i = 0; i < nstrips; i++)
                            {
                                if (pad + i*bigstripstep < length)
                                {
                                    // The strip runs from one height before p1 to one height after
                                    // it and is rotated about p1. Because it is centred on p1, the
                                    // half-turn between Left and Right only reverses its
                                    // direction.
                                    Point3d p1 = origline.GetPointAtDist(pad + i*bigstripstep);
                                    Point3d p2 = p1.Point3dIncrease(-bigstripheight, 0, 0);
                                    Point3d p3 = p1.Point3dIncrease(bigstripheight, 0, 0);

                                    Line line = new Line {StartPoint = p2, EndPoint = p3};
                                    line.TransformBy(
                                        Matrix3d.Rotation(
                                            origline.GetNormal(p1, OrientationSideEnum.Rigth) - Math.PI/2 -
                                            offs*Math.PI/2, Vector3d.ZAxis, p1));

                                    // The strip's middle lies on the path, so one intersection is
                                    // expected. Two or more drop the strip.
                                    if (SupportClass.Intersections(line, pline, Intersect.OnBothOperands).Count < 2)
                                        newlist.Add(line);
                                    else
                                        line.Dispose();
                                }
                            }
                        }
                    }
                    else
                    {
                        Polyline pl = (Polyline) linesegment.Line;
                        double length = Math.Min(pl.Length, serieslen);
                        int nstrips = Convert.ToInt32(Math.Floor(length/bigstripstep));
                        if (nstrips > 0)
                        {
                            double pad = (length - (nstrips - 1)*bigstripstep)/2;
                            for (int i = 0; i < nstrips; i++)
                            {
                                if (pad + i*bigstripstep < length)
                                {
                                    Point3d p1 = pl.GetPointAtDist(pad + i*bigstripstep);
                                    Point3d p2 = p1.Point3dIncrease(-bigstripheight, 0, 0);
                                    Point3d p3 = p1.Point3dIncrease(bigstripheight, 0, 0);
                                    Line line = new Line {StartPoint = p2, EndPoint = p3};
                                    line.TransformBy(
                                        Matrix3d.Rotation(
                                            pl.GetNormal(p1, OrientationSideEnum.Rigth) - Math.PI/2 -
                                            offs*Math.PI/2, Vector3d.ZAxis, p1));
                                    using (Point3dCollection ints = SupportClass.Intersections(line, pline, Intersect.OnBothOperands))
                                    {
                                        if (ints.Count < 2)
                                            newlist.Add(line);
                                        else
                                            line.Dispose();
                                    }
                                }
                            }
                        }
                    }
                }

                if (jointType != WeldTypeEnum.ButtFactoryDiscreteVisible)
                    _ents.Add(linesegment.DetachEntity());
                if (jointType == WeldTypeEnum.ButtFactoryDiscreteInvisible)
                    vis = !vis;

                if (newlist.Count != 0)
                    rowlines.Add(newlist);

                linesegment.Dispose();
            }

            // Same trimming as in the angular builder: strips are removed from the end of each
            // earlier row while they still cross the first strip of the next row, including the
            // wrap from the last row to the first.
            if (rowlines.Count > 1)
            {
                for (int i = 0; i < rowlines.Count - 1; i++)
                {
                    List<Line> list1 = rowlines[i];
                    List<Line> list2 = rowlines[i + 1];
                    while (list1.Count != 0 && list2.Count != 0)
                    {
                        using (
                            Point3dCollection ints = SupportClass.Intersections(list1[list1.Count - 1], list2[0],
                                                                   Intersect.OnBothOperands))
                            if (ints.Count == 0)
                                break;

                        list1[list1.Count - 1].Dispose();
                        list1.RemoveAt(list1.Count - 1);
                    }
                }

                if (rowlines.Count > 2)
                {
                    List<Line> list1 = rowlines[rowlines.Count - 1];
                    List<Line> list2 = rowlines[0];
                    while (list1.Count != 0 && list2.Count != 0)
                    {
                        using (
                            Point3dCollection ints = SupportClass.Intersections(list1[list1.Count - 1], list2[0],
                                                                   Intersect.OnBothOperands))
                            if (ints.Count == 0)
                                break;

                        list1[list1.Count - 1].Dispose();
                        list1.RemoveAt(list1.Count - 1);
                    }
                }
            }

            foreach (var line in rowlines.SelectMany(list => list))
                _ents.Add(line);
        }

        #endregion Butt factory

        #region Butt mounting

        /// <summary>
        /// Butt counterpart of BuildAngularMounting. Each cross is an X centred on the path, with
        /// two perpendicular legs meeting at one point, and spacing comes from SeriesLengthB and
        /// the big cross sizes.
        /// </summary>
        private void ButtMountingFactory(Polyline pline, WeldTypeEnum jointType, PolylineSegment[] segments, int nsegments)
        {
            double k = Math.Sin(Math.PI/4);

            int offs = 1;
            if (_ent.Side == OrientationSideEnum.Left) 
                offs = -1;

            double serieslen = _ent.SeriesLengthB * Scale;
            double spacelen = jointType == WeldTypeEnum.ButtMountingDiscreteInvisible ||
                              jointType == WeldTypeEnum.ButtMountingSolidInvisible
                                  ? _ent.SpaceLength * Scale
                                  : _ent.SeriesInterval * Scale;
            double bmcrossstep = _ent.BigCrossStep * Scale;
            double bmcrossheight = _ent.BigCrossHeight * Scale;

            // Each cross here occupies twice its height along the path. Example: series length 10,
            // step 4 and height 1 give 2 crosses, a span of 2 * 2 + 1 * (4 - 2) = 6 and prepad 2.
            // A negative prepad, from crosses wider than the series, is clamped to 0.
            int nmounting = Convert.ToInt32(Math.Floor(Math.Round(serieslen, 4)/bmcrossstep));
            double prepad =
                (serieslen - (nmounting*2*bmcrossheight + (nmounting - 1)*(bmcrossstep - 2*bmcrossheight)))/2;
            if (prepad < 0)
                prepad = 0;
            // Half-length of each leg: h / k, so an arm turned 45 degrees reaches h along the path
            // and h across it from the centre.
            double smcrossheight = _ent.BigCrossHeight/k * Scale;

            bool vis = true;

            if (jointType == WeldTypeEnum.ButtMountingDiscreteVisible)
                _ents.Add(ClonePolyline(pline));    
            
            PolylineSegment prevsegment = segments[0];

            foreach (var linesegment in GetLineSegments(segments, nsegments, serieslen, spacelen))
            {
                if (prevsegment != null && linesegment.Segment != prevsegment)
                {
                    prevsegment = linesegment.Segment;
                    vis = true;
                }
                if (vis)
                {
                    if (linesegment.Segment.SegmentType == SegmentType.Line)
                    {
                        Line origline = (Line) linesegment.Line;
                        double length = Math.Min(origline.Length, serieslen);

                        nmounting = Convert.ToInt32(Math.Floor(Math.Round(length, 4) / bmcrossstep));
                        if (nmounting == 0)
                        {
                            if (jointType != WeldTypeEnum.ButtMountingDiscreteVisible)
                                _ents.Add(linesegment.DetachEntity());
                            if (jointType == WeldTypeEnum.ButtMountingDiscreteInvisible)
                                vis = !vis;
                            linesegment.Dispose();
                            continue;
                        }
                        
                        // Crosses are centred from prepad + h and stepped while the cross still
                        // ends inside the dash. With the numbers above, on a 10-unit dash the
                        // centres are 3 and 7, covering [2,4] and [6,8].
                        for (double i = prepad + bmcrossheight; i + bmcrossheight <= origline.Length; i += bmcrossstep)
                        {
                            Point3d p1 = origline.GetPointAtDist(i);
                            Point3d p2 = p1.Point3dIncrease(-smcrossheight, 0, 0);
                            Point3d p3 = p1.Point3dIncrease(smcrossheight, 0, 0);

                            Line l1 = new Line {StartPoint = p2, EndPoint = p3};
                            // Both legs start as the same horizontal line through p1. They are
                            // turned by the base angle plus and minus an eighth turn, so they are
                            // perpendicular and cross at p1.
                            l1.TransformBy(
                                Matrix3d.Rotation(
                                    origline.GetNormal(p1, OrientationSideEnum.Rigth) - Math.PI/2 + offs*Math.PI/2 +
                                    offs*Math.PI/4, Vector3d.ZAxis, p1));
                            Line l2 = new Line {StartPoint = p2, EndPoint = p3};
                            l2.TransformBy(
                                Matrix3d.Rotation(
                                    origline.GetNormal(p1, OrientationSideEnum.Rigth) - Math.PI/2 + offs*Math.PI/2 -
                                    offs*Math.PI/4, Vector3d.ZAxis, p1));


                            using (Point3dCollection ints1 = SupportClass.Intersections(l1, pline, Intersect.OnBothOperands))
                            {
                                using (Point3dCollection ints2 = SupportClass.Intersections(l2, pline, Intersect.OnBothOperands))
                                {
                                    if (ints1.Count < 2 && ints2.Count < 2)
                                    {
                                        _ents.Add(l1);
                                        _ents.Add(l2);
                                    }
                                    else
                                    {
                                        l1.Dispose();
                                        l2.Dispose();
                                    }
                                }
                            }
                        }
                    }
                    else
                    {
                        Polyline pl = (Polyline) linesegment.Line;
                        double length = Math.Min(pl.Length, serieslen);

                        nmounting = Convert.ToInt32(Math.Floor(Math.Round(length, 4) / bmcrossstep));
                        if (nmounting == 0)
                        {
                            if (jointType != WeldTypeEnum.ButtMountingDiscreteVisible)
                                _ents.Add(linesegment.DetachEntity());
                            if (jointType == WeldTypeEnum.ButtMountingDiscreteInvisible)
                                vis = !vis;
                            linesegment.Dispose();
                            continue;
                        }

                        // Arc dashes place crosses by index at the same offsets as the line
                        // branch. They keep only centres that lie within the dash length.
                        for (int i = 0; i < nmounting; i++)
                        {
                            if (prepad + bmcrossheight + i*bmcrossstep < length)
                            {
                                double l = prepad + bmcrossheight + i*bmcrossstep;
                                Point3d p1 = pl.GetPointAtDist(l);
                                Point3d p2 = p1.Point3dIncrease(-smcrossheight, 0, 0);
                                Point3d p3 = p1.Point3dIncrease(smcrossheight, 0, 0);

                                Line l1 = new Line {StartPoint = p2, EndPoint = p3};
                                l1.TransformBy(
                                    Matrix3d.Rotation(
                                        pl.GetNormal(p1, OrientationSideEnum.Rigth) - Math.PI/2 + offs*Math.PI/2 +
                                        offs*Math.PI/4, Vector3d.ZAxis, p1));
                                Line l2 = new Line {StartPoint = p2, EndPoint = p3};
                                l2.TransformBy(
                                    Matrix3d.Rotation(
                                        pl.GetNormal(p1, OrientationSideEnum.Rigth) - Math.PI/2 + offs*Math.PI/2 -
                                        offs*Math.PI/4, Vector3d.ZAxis, p1));

                                using (Point3dCollection ints1 = SupportClass.Intersections(l1, pline, Intersect.OnBothOperands))
                                {
                                    using (Point3dCollection ints2 = SupportClass.Intersections(l2, pline, Intersect.OnBothOperands))
                                    {
                                        if (ints1.Count < 2 && ints2.Count < 2)
                                        {
                                            _ents.Add(l1);
                                            _ents.Add(l2);
                                        }
                                        else
                                        {
                                            l1.Dispose();
                                            l2.Dispose();
                                        }
                                    }
                                }
                            }
                        }
                    }
                }

                if (jointType != WeldTypeEnum.ButtMountingDiscreteVisible)
                {
                    _ents.Add(linesegment.DetachEntity());

                }
                if (jointType == WeldTypeEnum.ButtMountingDiscreteInvisible)
                    vis = !vis;
                linesegment.Dispose();
            }
        }

        /// <summary>
        /// Builds a closed rectangle around a line. Each end gets a crossbar of total length 2 *
        /// width, turned a quarter turn from the line's angle, and the bar ends are joined.
        /// </summary>
        private static Polyline GetStripBounds(Line line, double width)
        {
            using (Line l1 = new Line(line.StartPoint.Point3dIncrease(-width, 0, 0), line.StartPoint.Point3dIncrease(width, 0, 0)))
            using(Line l2  =new Line(line.EndPoint.Point3dIncrease(-width, 0, 0), line.EndPoint.Point3dIncrease(width, 0, 0)))
            {
                // Each crossbar is rotated about its own end point of the line, so it stays
                // centred there and perpendicular to the line.
                l1.TransformBy(Matrix3d.Rotation(line.Angle - Math.PI/2, Vector3d.ZAxis, line.StartPoint));
                l2.TransformBy(Matrix3d.Rotation(line.Angle - Math.PI/2, Vector3d.ZAxis,
                                                 line.EndPoint));
                Polyline polyline = new Polyline();
                polyline.AddVertexAt(0, l1.StartPoint.Point3DTo2D(), 0, 0, 0);
                polyline.AddVertexAt(1, l1.EndPoint.Point3DTo2D(), 0, 0, 0);
                polyline.AddVertexAt(2, l2.EndPoint.Point3DTo2D(), 0, 0, 0);
                polyline.AddVertexAt(3, l2.StartPoint.Point3DTo2D(), 0, 0, 0);
                // The first point is repeated as a fifth vertex even though Closed is also set.
                polyline.AddVertexAt(4, l1.StartPoint.Point3DTo2D(), 0, 0, 0);
                polyline.Closed = true;
                return polyline;
            }
        }

        /// <summary>
        /// Builds a closed quadrilateral through the four points in the given order, again
        /// repeating the first point. Callers pass both leg starts and then both leg ends to
        /// outline the footprint of a cross.
        /// </summary>
        private static Polyline GetStripBounds(Point3d p1, Point3d p2, Point3d p3, Point3d p4)
        {
            Polyline polyline = new Polyline();
            polyline.AddVertexAt(0, p1.Point3DTo2D(), 0, 0, 0);
            polyline.AddVertexAt(1, p2.Point3DTo2D(), 0, 0, 0);
            polyline.AddVertexAt(2, p3.Point3DTo2D(), 0, 0, 0);
            polyline.AddVertexAt(3, p4.Point3DTo2D(), 0, 0, 0);
            polyline.AddVertexAt(4, p1.Point3DTo2D(), 0, 0, 0);
            polyline.Closed = true;
            return polyline;
        }
        #endregion

        #region Public methods

        /// <summary>
        /// The last cross kept by a solid-visible mounting layout. Its legs are used to build the
        /// footprint that the next cross is tested against.
        /// </summary>
        private class PrevCross
        {
            public Line Line1;
            public Line Line2;
            public PolylineSegment Segment;
        }

        /// <summary>
        /// Main entry point. It validates the path, records its segments, builds the entities for
        /// _ent.JointType into _ents and returns that same list.
        /// </summary>
        public List<Entity> GetEntities(Polyline pline)
        {
            if (pline == null)
                throw new ArgumentNullException("pline");

            // A path with no measurable length, either NaN or shorter than the global point
            // tolerance, returns _ents without adding anything or applying SetEntitiesProps.
            if (double.IsNaN(pline.Length) || Math.Abs(pline.Length) < Tolerance.Global.EqualPoint)
                return _ents;

            int offs = 1;
            if (_ent.Side == OrientationSideEnum.Left) 
                offs = -1;
            PrevStrip prevstrip = null;
            PrevStrip firststrip = null;
            PrevCross prevcross = null;
            double k = Math.Sin(Math.PI/4);

            const double quarterPi = Math.PI/4;

            // The array is sized by vertex count. Vertices whose segment type is neither Line nor
            // Arc get no record, so only the first nsegments entries are filled.
            PolylineSegment[] segments = new PolylineSegment[pline.NumberOfVertices];
            int nsegments = 0;
            for (int i = 0; i < pline.NumberOfVertices; i++)
            {
                if (pline.GetSegmentType(i) == SegmentType.Line)
                {
                    LineSegment3d linesegment = pline.GetLineSegmentAt(i);
                    // The start distance is found by locating the segment's start point on the
                    // whole path. The end distance is the start plus the segment length.
                    double sLen = pline.GetDistAtPoint(linesegment.StartPoint);
                    PolylineSegment segment = new PolylineSegment
                                                  {
                                                      SegmentType = SegmentType.Line,
                                                      LineSegment = linesegment,
                                                      StartPoint = linesegment.StartPoint,
                                                      EndPoint = linesegment.EndPoint,
                                                      Len = linesegment.Length,
                                                      BegDist = sLen,
                                                      EndDist = sLen + linesegment.Length
                                                  };
                    segments[nsegments++] = segment;
                }
                else if (pline.GetSegmentType(i) == SegmentType.Arc)
                {
                    CircularArc3d arcSegment = pline.GetArcSegmentAt(i);
                    PolylineSegment segment = new PolylineSegment
                                                  {SegmentType = SegmentType.Arc, ArcSegment = arcSegment};
                    // The arc length is read from a temporary Arc built from the segment's centre,
                    // radius and angles. The bulge is copied so GetLineSegments and the butt
                    // mounting layout can rebuild the arc as a polyline.
                    using (Arc arc = new Arc(arcSegment.Center, arcSegment.Radius, arcSegment.StartAngle, arcSegment.EndAngle))
                    {
                        segment.StartPoint = arcSegment.StartPoint;
                        segment.EndPoint = arcSegment.EndPoint;
                        segment.Len = arc.Length;
                        segment.BegDist = pline.GetDistAtPoint(segment.StartPoint);
                        segment.EndDist = segment.BegDist + segment.Len;
                        segment.Bulge = pline.GetBulgeAt(i);
                    }
                    segments[nsegments++] = segment;
                }
            }

            // With no line or arc segments, nothing is drawn and no segment records need
            // disposing.
            if (nsegments == 0) return _ents;

            // Each solid-visible variant is laid out inline over the whole path, continuously
            // across vertices. The other three variants of each family go to the dash-based
            // builders.
            switch (_ent.JointType)
            {
                #region One strip factory
                // Draws a copy of the path, then places angular strips at one strip step apart
                // from half a step in. Strips at corners are shifted until they clear the previous
                // strip.
                case WeldTypeEnum.AngularFactorySolidVisible:
                    _ents.Add(ClonePolyline(pline));                  

                    #region
                    double serieslen = pline.Length;
                    double smstripstep = _ent.SmallStripStep*Scale;
                    double smstripheight = _ent.SmallStripHeight*Scale;

                    // Example: one 10-unit segment with step 2 gives cur = 1, 3, 5 and 7. The loop
                    // stops before 9 because 9 + 1 is not less than 10.
                    double cur = smstripstep / 2;
                    int prevsegment = 0;

                    while (((cur + smstripstep/2) < serieslen))
                    {
                        // When cur passes the current segment's end, the segment containing cur is
                        // found and cur restarts half a step after that segment's start. Example:
                        // segments [0,5] and [5,10] with step 2: cur 7 moves to segment 1 and
                        // becomes 6.
                        if (cur > segments[prevsegment].EndDist)
                        {
                            while ((prevsegment < nsegments && !(cur >= segments[prevsegment].BegDist && cur <= segments[prevsegment].EndDist)))
                                prevsegment++;
                            if (prevsegment < nsegments)
                                cur = segments[prevsegment].BegDist + smstripstep / 2;
                        }

                        if (prevsegment == nsegments) break;
                        // No strip is placed when less than a quarter step of the segment remains.
                        // In the example above, cur 5 at the end of [0,5] is skipped.
                        if (!(segments[prevsegment].EndDist - cur < 0.25 * smstripstep))
                        {
                            Point3d p = pline.GetPointAtDist(cur);
                            Point3d p1 = new Point3d(p.X + smstripheight, p.Y, p.Z);
                            Line l = new Line { StartPoint = p, EndPoint = p1 };

                            l.TransformBy(Matrix3d.Rotation(pline.GetNormal(l.StartPoint, OrientationSideEnum.Rigth) - Math.PI / 2 - offs * Math.PI / 2, Vector3d.ZAxis, l.StartPoint));

                            // Only the first strip on a new segment is tested against the previous
                            // strip, since that is where strips on either side of a vertex can
                            // cross.
                            if (prevstrip != null && prevstrip.Segment != segments[prevsegment])
                            {
                                while (SupportClass.Intersections(l, prevstrip.Line, Intersect.OnBothOperands).Count != 0)
                                {
                                    // The strip moves forward a quarter step at a time. Because
                                    // cur is the loop position, the shift also moves every later
                                    // strip on this path. If the path runs out, the strip is
                                    // dropped.
                                    cur += smstripstep * 0.25;
                                    if (cur + 0.25 * smstripstep <= serieslen)
                                    {
                                        l.StartPoint = pline.GetPointAtDist(cur);
                                        l.EndPoint = new Point3d(l.StartPoint.X + smstripheight,
                                            l.StartPoint.Y,
                                            l.StartPoint.Z);
                                        l.TransformBy(Matrix3d.Rotation(pline.GetNormal(l.StartPoint, OrientationSideEnum.Rigth) - Math.PI / 2 - offs * Math.PI / 2, Vector3d.ZAxis, l.StartPoint));
                                    }
                                    else
                                    {
                                        l.Dispose();
                                        l = null;
                                        break;
                                    }
                                }
                            }

                            // A kept strip must touch the path only once and must not cross the
                            // very first strip, which can happen where a path returns to its
                            // start. The first kept strip is remembered for that test.
                            if (l != null && SupportClass.Intersections(l, pline, Intersect.OnBothOperands).Count < 2)
                            {
                                if (firststrip == null || SupportClass.Intersections(l, firststrip.Line, Intersect.OnBothOperands).Count == 0)
                                {
                                    _ents.Add(l);
                                    if (firststrip == null)
                                        firststrip = new PrevStrip { Line = l, Segment = segments[prevsegment] };
                                    if (prevstrip == null)
                                        prevstrip = new PrevStrip();
                                    prevstrip.Line = l;
                                    prevstrip.Segment = segments[prevsegment];
                                    l = null;
                                }
                            }
                            if (l != null) l.Dispose();
                        }
                        cur += smstripstep;
                    }

                    #endregion
                    break;

                #endregion

                case WeldTypeEnum.AngularFactorySolidInvisible:
                case WeldTypeEnum.AngularFactoryDiscreteVisible:
                case WeldTypeEnum.AngularFactoryDiscreteInvisible:
                    BuildAngularFactory(pline, _ent.JointType, segments, nsegments);
                    break;

                #region One-directional angular mounting, solid visible

                // Draws a copy of the path, then places angular crosses at one cross step apart.
                // Each cross spans one cross height along the path starting at i.
                case WeldTypeEnum.AngularMountingSolidVisible:
                    _ents.Add(ClonePolyline(pline));

                    #region 
                    serieslen = pline.Length;
                    double smcrossstep = _ent.SmallCrossStep * Scale;
                    double smcrossheight = _ent.SmallCrossHeight*Scale;

                    cur = 0;
                    prevsegment = 0;
                    // cur stays 0 throughout this case, so its terms add nothing. Example: one
                    // 10-unit segment with height 1 and step 3 gives crosses over [0,1], [3,4] and
                    // [6,7].
                    for (double i = cur; (i + smcrossheight + cur) < serieslen; i += smcrossstep)
                    {
                        // When a cross would run past the segment end, the layout jumps to the
                        // next segment at least one cross height long. Shorter segments get no
                        // crosses, and i restarts at that segment's start.
                        if (i + smcrossheight + cur > segments[prevsegment].EndDist)
                        {
                            do
                            {
                                prevsegment++;
                            }
                            while (prevsegment < nsegments && segments[prevsegment].Len < cur*2 + smcrossheight);

                            if (prevsegment == nsegments) break;
                            i = segments[prevsegment].BegDist + cur;
                        }

                        Point3d p1 = pline.GetPointAtDist(i);
                        Point3d p2 = new Point3d(p1.X + smcrossheight/k, p1.Y, p1.Z);
                        Point3d p3 = pline.GetPointAtDist(i + smcrossheight);
                        Point3d p4 = new Point3d(p3.X + smcrossheight/k, p3.Y, p3.Z);
                        Line side1 = new Line {StartPoint = p1, EndPoint = p2};
                        Line side2 = new Line {StartPoint = p3, EndPoint = p4};

                        // On a line segment, both legs are turned from the GetNormal angle at the
                        // first leg's start, by plus and minus an eighth turn around the
                        // side-dependent base angle.
                        if (segments[prevsegment].SegmentType == SegmentType.Line)
                        {
                            double a1 = pline.GetNormal(side1.StartPoint, OrientationSideEnum.Rigth);
                            side1.TransformBy(Matrix3d.Rotation(a1 - Math.PI/2 - offs*Math.PI/2 + offs*Math.PI/4,
                                                                Vector3d.ZAxis, side1.StartPoint));
                            side2.TransformBy(Matrix3d.Rotation(a1 - Math.PI/2 - offs*Math.PI/2 - offs*Math.PI/4,
                                                                Vector3d.ZAxis, side2.StartPoint));
                        }
                        else if (segments[prevsegment].SegmentType == SegmentType.Arc)
                        {
                            // On an arc, the legs are turned against the chord from p1 to the
                            // farthest point where a circle of radius h meets the path. A cross
                            // whose chord finds no point, or passes the segment's end, is skipped.
                            using (
                                Circle circle = new Circle(p1, Vector3d.ZAxis, smcrossheight))
                            {
                                using (Point3dCollection p3dCol = SupportClass.Intersections(pline, circle, Intersect.OnBothOperands))
                                {
                                    if (p3dCol.Count == 0)
                                    {
                                        side1.Dispose();
                                        side2.Dispose();
                                        continue;
                                    }

                                    double max = p3dCol.Cast<Point3d>().Max(p => pline.GetDistAtPoint(p));

                                    if (max > segments[prevsegment].EndDist)
                                    {
                                        side1.Dispose();
                                        side2.Dispose();
                                        continue;
                                    }

                                    using (Line l1 = new Line(p1, pline.GetPointAtDist(max)))
                                    {
                                        double a = l1.GetNormal(l1.StartPoint, OrientationSideEnum.Rigth);

                                        side1.TransformBy(
                                            Matrix3d.Rotation(
                                                a - Math.PI/2 - offs*Math.PI/2 +
                                                offs*Math.PI/4, Vector3d.ZAxis, side1.StartPoint));
                                        side2.TransformBy(
                                            Matrix3d.Rotation(
                                                a - Math.PI/2 - offs*Math.PI/2 -
                                                offs*Math.PI/4, Vector3d.ZAxis, side2.StartPoint));
                                    }
                                }
                            }
                        }

                        // The footprints of the previous and current crosses are compared as
                        // quadrilaterals from their leg end points. Overlap means the crosses
                        // collide.
                        if (prevcross != null && prevcross.Segment != segments[prevsegment])
                        {
                            Polyline prevbnd = GetStripBounds(prevcross.Line1.StartPoint, prevcross.Line2.StartPoint,
                                                              prevcross.Line2.EndPoint, prevcross.Line1.EndPoint);

                            Polyline curbnd = GetStripBounds(side1.StartPoint, side2.StartPoint,
                                                             side2.EndPoint, side1.EndPoint);

                            while (SupportClass.Intersections(prevbnd, curbnd, Intersect.OnBothOperands).Count != 0)
                            {
                                // The cross moves a quarter height at a time and both legs are
                                // rebuilt and re-aimed. Because i is the loop variable, later
                                // crosses shift too. Running off the path or losing the arc chord
                                // drops the cross.
                                i += 0.25*smcrossheight;
                                if (i + smcrossheight + cur <= pline.Length)
                                {
                                    side1.StartPoint = pline.GetPointAtDist(i);
                                    side1.EndPoint = new Point3d(side1.StartPoint.X + smcrossheight / k, side1.StartPoint.Y,
                                                                 side1.StartPoint.Z);
                                    side2.StartPoint = pline.GetPointAtDist(i + smcrossheight);
                                    side2.EndPoint = new Point3d(side2.StartPoint.X + smcrossheight / k, side2.StartPoint.Y,
                                                                 side2.StartPoint.Z);

                                    if (segments[prevsegment].SegmentType == SegmentType.Line)
                                    {
                                        double a = pline.GetNormal(side1.StartPoint, OrientationSideEnum.Rigth);
                                        side1.TransformBy(Matrix3d.Rotation(a - Math.PI / 2 - offs * Math.PI / 2 + offs * Math.PI / 4, Vector3d.ZAxis, side1.StartPoint));
                                        side2.TransformBy(Matrix3d.Rotation(a - Math.PI / 2 - offs * Math.PI / 2 - offs * Math.PI / 4, Vector3d.ZAxis, side2.StartPoint));
                                    }
                                    else if (segments[prevsegment].SegmentType == SegmentType.Arc)
                                    {
                                        using (Circle circle = new Circle(side1.StartPoint, Vector3d.ZAxis, smcrossheight))
                                        {
                                            using (Point3dCollection points = SupportClass.Intersections(pline, circle, Intersect.OnBothOperands))
                                            {
                                                if (points.Count == 0)
                                                {
                                                    side1.Dispose();
                                                    side2.Dispose();
                                                    side1 = null;
                                                    side2 = null;
                                                    break;
                                                }
                                                
                                                double max = points.Cast<Point3d>().Max(p => pline.GetDistAtPoint(p));

                                                if (max > segments[prevsegment].EndDist)
                                                {
                                                    side1.Dispose();
                                                    side2.Dispose();
                                                    side1 = null;
                                                    side2 = null;
                                                    break;
                                                }

                                                using (
                                                    Line line = new Line(side1.StartPoint, pline.GetPointAtDist(max)))
                                                {
                                                    double a = line.GetNormal(line.StartPoint, OrientationSideEnum.Rigth);
                                                    side1.TransformBy(
                                                        Matrix3d.Rotation(
                                                            a - Math.PI/2 -
                                                            offs*Math.PI/2 +
                                                            offs*Math.PI/4, Vector3d.ZAxis, side1.StartPoint));
                                                    side2.TransformBy(
                                                        Matrix3d.Rotation(
                                                            a - Math.PI/2 -
                                                            offs*Math.PI/2 -
                                                            offs*Math.PI/4, Vector3d.ZAxis, side2.StartPoint));
                                                }
                                            }
                                        }
                                    }

                                    curbnd.Dispose();
                                    curbnd = GetStripBounds(side1.StartPoint, side2.StartPoint,
                                                  side2.EndPoint, side1.EndPoint);
                                }
                                else
                                {
                                    side1.Dispose();
                                    side2.Dispose();
                                    side1 = null;
                                    side2 = null;
                                    break;
                                }
                            }
                            prevbnd.Dispose();
                            curbnd.Dispose();
                        }

                        // Both legs must touch the path fewer than twice. A kept cross becomes the
                        // reference for the footprint test of the next cross.
                        if (side1 != null && SupportClass.Intersections(side1, pline, Intersect.OnBothOperands).Count < 2 &&
                                SupportClass.Intersections(side2, pline, Intersect.OnBothOperands).Count < 2)
                        {
                            _ents.Add(side1);
                            _ents.Add(side2);
                            if (prevcross == null)
                                prevcross = new PrevCross();
                            prevcross.Line1 = side1;
                            prevcross.Line2 = side2;
                        }
                        else
                        {
                            if (side1 != null) side1.Dispose();
                            if (side2 != null) side2.Dispose();
                        }
                    }
                    #endregion
                    break;
                #endregion

                #region One directional angular mounting

                case WeldTypeEnum.AngularMountingSolidInvisible:
                case WeldTypeEnum.AngularMountingDiscreteVisible:
                case WeldTypeEnum.AngularMountingDiscreteInvisible:
                    BuildAngularMounting(pline, _ent.JointType, segments, nsegments);
                    break;
                #endregion

                #region Butt factory, solid and visible
                // Draws a copy of the path, then places butt strips centred across it at one big
                // strip step apart. Strips are shifted forward past a corner until their bands
                // clear the previous strip.
                case WeldTypeEnum.ButtFactorySolidVisible:

                    _ents.Add(ClonePolyline(pline));

                    serieslen = pline.Length;
                    double bigstripstep = _ent.BigStripStep*Scale;

                    cur = bigstripstep/2;
                    prevsegment = 0;
                    while (((cur + bigstripstep/2) < serieslen))
                    {
                        // Unlike the angular strip case, cur is not restarted at the new segment's
                        // start. Example: segments [0,5] and [5,10] with step 2 give cur 1, 3, 5
                        // and 7; cur 5 is skipped by the rule below, and cur 7 lands on segment 1.
                        if (cur > segments[prevsegment].EndDist)
                            while (prevsegment < nsegments && !(cur >= segments[prevsegment].BegDist && cur <= segments[prevsegment].EndDist))
                                prevsegment++;

                        if (prevsegment == nsegments) break; 
                        double bigbufheight = _ent.BigStripHeight*Scale;
                        
                        // A strip needs at least three tenths of a step left in its segment.
                        if (segments[prevsegment].EndDist - cur >= 0.3 * bigstripstep)
                        {
                            Point3d left1 = pline.GetPointAtDist(cur);
                            Point3d left2 = left1.Point3dIncrease(-bigbufheight, 0, 0);
                            Point3d right = left1.Point3dIncrease(bigbufheight, 0, 0);
                            Line l = new Line {StartPoint = left2, EndPoint = right};
                            l.TransformBy(
                                Matrix3d.Rotation(
                                    pline.GetNormal(left1, OrientationSideEnum.Rigth) - Math.PI/2 - offs*Math.PI/2,
                                    Vector3d.ZAxis, left1));
                            // Only the first strip on a new segment is tested, and not when
                            // IsLinesParallels reports it parallel to the previous strip.
                            if (prevstrip != null && prevstrip.Segment != segments[prevsegment] && !l.IsLinesParallels(prevstrip.Line))
                            {
                                // Each strip is widened into a band one step wide, half a step on
                                // each side. Bands that overlap mean the strips are too close
                                // across the corner.
                                using (Polyline prevbnd = GetStripBounds(prevstrip.Line, bigstripstep/2))
                                {
                                    while (true)
                                    {
                                        using (Polyline curbnd = GetStripBounds(l, bigstripstep/2))
                                        {
                                            if (SupportClass.Intersections(prevbnd, curbnd, Intersect.OnBothOperands).Count == 0)
                                                break;

                                            // The strip moves half a step at a time. It is dropped
                                            // once less than three tenths of a step of its segment
                                            // would remain.
                                            cur += bigstripstep/2;
                                            if (cur + 0.3*bigstripstep > segments[prevsegment].EndDist)
                                            {
                                                l.Dispose();
                                                l = null;
                                                break;
                                            }
                                            left1 = pline.GetPointAtDist(cur);
                                            l.StartPoint = left1.Point3dIncrease(-bigbufheight, 0, 0);
                                            l.EndPoint = left1.Point3dIncrease(bigbufheight, 0, 0);
                                            l.TransformBy(
                                                Matrix3d.Rotation(
                                                    pline.GetNormal(left1, OrientationSideEnum.Rigth) - Math.PI/2 -
                                                    offs*Math.PI/2, Vector3d.ZAxis, left1));
                                        }
                                    }
                                }
                            }
                            // Same keep rules as the angular strip case: the strip must touch the
                            // path fewer than twice and must not cross the first kept strip.
                            if (l != null && SupportClass.Intersections(l, pline, Intersect.OnBothOperands).Count < 2)
                            {
                                if (firststrip == null || SupportClass.Intersections(l, firststrip.Line, Intersect.OnBothOperands).Count == 0)
                                {
                                    _ents.Add(l);
                                    if (firststrip == null)
                                        firststrip = new PrevStrip {Line = l, Segment = segments[prevsegment]};
                                    if (prevstrip == null)
                                        prevstrip = new PrevStrip();
                                    prevstrip.Line = l;
                                    prevstrip.Segment = segments[prevsegment];
                                    l = null;
                                }
                            }
                            if (l != null) l.Dispose();
                        }
                        cur += bigstripstep;
                    }
                    break;
                #endregion

                #region Butt factory
                case WeldTypeEnum.ButtFactorySolidInvisible:
                case WeldTypeEnum.ButtFactoryDiscreteVisible:
                case WeldTypeEnum.ButtFactoryDiscreteInvisible:
                    BuildButtFactory(pline, _ent.JointType, segments, nsegments);
                    break;
                #endregion

                #region one-directional butt mounting
                // Draws a copy of the path, then places butt crosses segment by segment. Each
                // segment is measured on its own two-vertex copy, so positions restart at every
                // vertex.
                case WeldTypeEnum.ButtMountingSolidVisible:

                    _ents.Add(ClonePolyline(pline));

                    #region
                    
                    double bmcrossstep = _ent.BigCrossStep * Scale;
                    double bmcrossheight = _ent.BigCrossHeight * Scale;
                    for (int i = 0; i < nsegments; i++)
                    {
                        PolylineSegment segment = segments[i];
                        // Only the sign of this count is used: segments no longer than twice the
                        // cross height are skipped. Example: height 1 and step 4 give ceil(8 / 4)
                        // = 2 for a 10-unit segment, and 0 for a 2-unit one.
                        int nmounting = Convert.ToInt32(Math.Ceiling((segment.Len - 2*bmcrossheight)/bmcrossstep));
                        
                        if (nmounting <= 0)
                            continue;

                        // The segment is rebuilt as a two-vertex polyline, with the bulge for
                        // arcs, so distances and directions are measured along this segment alone.
                        Polyline curve = null;
                        if (segment.SegmentType == SegmentType.Line)
                        {
                            curve = new Polyline(2);
                            curve.AddVertexAt(0, segment.StartPoint.Point3DTo2D(), 0, 0, 0);
                            curve.AddVertexAt(1, segment.EndPoint.Point3DTo2D(), 0, 0, 0);
                        }
                        else if (segment.SegmentType == SegmentType.Arc)
                        {
                            curve = new Polyline(2);
                            curve.AddVertexAt(0, segment.StartPoint.Point3DTo2D(), segment.Bulge, 0, 0);
                            curve.AddVertexAt(1, segment.EndPoint.Point3DTo2D(), 0, 0, 0);
                        }

                        // Half-length of each leg, so each 45-degree arm reaches one cross height
                        // along and across the path.
                        double half = _ent.BigCrossHeight/k*Scale;
                        // Crosses start 1.25 heights in and advance one step while a full height
                        // still fits before the end. Example: length 10, height 1 and step 4 give
                        // centres 1.25 and 5.25; 9.25 is rejected.
                        double cur2 = 0.25*bmcrossheight + bmcrossheight;

                        while ((cur2 + bmcrossheight < segment.Len))
                        {
                            Point3d l = curve.GetPointAtDist(cur2);
                            Point3d left1 = left1 = l.Point3dIncrease(-half, 0, 0);
                            Point3d right1 = right1 = l.Point3dIncrease(half, 0, 0);

                            Line l1 = new Line {StartPoint = left1, EndPoint = right1};
                            l1.TransformBy(
                                Matrix3d.Rotation(
                                    curve.GetNormal(l, OrientationSideEnum.Rigth) - Math.PI/2 + offs*Math.PI/2 +
                                    offs*quarterPi, Vector3d.ZAxis, l));
                            
                            Line l2 = new Line {StartPoint = left1, EndPoint = right1};
                            l2.TransformBy(
                                Matrix3d.Rotation(
                                    curve.GetNormal(l, OrientationSideEnum.Rigth) - Math.PI/2 + offs*Math.PI/2 -
                                    offs*quarterPi, Vector3d.ZAxis, l));

                            // Only a cross on a different segment than the previous one is tested.
                            // Overlapping footprints move it forward a quarter height at a time,
                            // which also shifts later crosses on this segment.
                            if (prevcross != null && prevcross.Segment != segments[i])
                            {
                                Polyline prevbnd = GetStripBounds(prevcross.Line1.StartPoint, prevcross.Line2.StartPoint,
                                                                  prevcross.Line2.EndPoint,
                                                                  prevcross.Line1.EndPoint);
                                Polyline curbnd = GetStripBounds(l1.StartPoint, l2.StartPoint,
                                                                 l2.EndPoint, l1.EndPoint);

                                while (SupportClass.Intersections(prevbnd, curbnd, Intersect.OnBothOperands).Count != 0)
                                {
                                    cur2 += bmcrossheight*0.25;

                                    // A moved cross must still leave 1.25 heights before the
                                    // segment end, or it is dropped.
                                    if (cur2 + 1.25*bmcrossheight <= segment.Len)
                                    {
                                        l = curve.GetPointAtDist(cur2);
                                        left1 = left1 = l.Point3dIncrease(-half, 0, 0);
                                        right1 = right1 = l.Point3dIncrease(half, 0, 0);
                                        l1.StartPoint = left1;
                                        l1.EndPoint = right1;
                                        l1.TransformBy(
                                            Matrix3d.Rotation(
                                                curve.GetNormal(l, OrientationSideEnum.Rigth) - Math.PI/2 +
                                                offs*Math.PI/2 +
                                                offs*quarterPi, Vector3d.ZAxis, l));
                                        l2.StartPoint = left1;
                                        l2.EndPoint =  right1;
                                        l2.TransformBy(
                                            Matrix3d.Rotation(
                                                curve.GetNormal(l, OrientationSideEnum.Rigth) - Math.PI/2 +
                                                offs*Math.PI/2 -
                                                offs*quarterPi, Vector3d.ZAxis, l));
                                        curbnd.Dispose();
                                        curbnd = GetStripBounds(l1.StartPoint, l2.StartPoint,
                                                                     l2.EndPoint, l1.EndPoint);
                                    }
                                    else
                                    {
                                        l1.Dispose();
                                        l2.Dispose();
                                        l1 = null;
                                        l2 = null;
                                        break;
                                    }
                                }
                                prevbnd.Dispose();
                                curbnd.Dispose();
                            }

                            // Both legs must touch the path fewer than twice. The segment is
                            // recorded with the kept cross, so the corner test runs only once per
                            // new segment.
                            if (l1 != null && SupportClass.Intersections(l1, pline, Intersect.OnBothOperands).Count < 2 &&
                                    SupportClass.Intersections(l2, pline, Intersect.OnBothOperands).Count < 2)
                            {
                                _ents.Add(l1);
                                _ents.Add(l2);
                                if (prevcross == null)
                                    prevcross = new PrevCross();
                                prevcross.Line1 = l1;
                                prevcross.Line2 = l2;
                                prevcross.Segment = segment;
                            }
                            else
                            {
                                if (l1 != null)
                                    l1.Dispose();
                                if (l2 != null)
                                    l2.Dispose();
                            }
                            cur2 += bmcrossstep;
                        }
                        if (curve != null)
                            curve.Dispose();
                    }
                    #endregion
                    break;
                #endregion

                #region one-directional butt mounting invisibe, discrete visible, discrete invisible
                case WeldTypeEnum.ButtMountingSolidInvisible:
                case WeldTypeEnum.ButtMountingDiscreteVisible:
                case WeldTypeEnum.ButtMountingDiscreteInvisible:
                    ButtMountingFactory(pline, _ent.JointType, segments, nsegments);
                    break;
                #endregion
            }

            #region Clean up
            // Each segment record's geometry is released once the layout is finished. The returned
            // entities are separate objects.
            for (int i = 0; i < nsegments; i++)
                segments[i].Dispose();
            #endregion

            // The inherited SetEntitiesProps is applied with the path and the entity's Style once
            // every mark has been added.
            SetEntitiesProps(pline, _ent.Style);
            
            return _ents;
        }
        #endregion
    }
}
