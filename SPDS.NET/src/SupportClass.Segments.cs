/*
 * Geometry helpers for AutoCAD polylines, mostly for finding the edge where two plate outlines
 * meet and drawing a marker on it. GetCommonSegmentP, GetCommonSegmentT and GetCommonSegmentA each
 * return a new Line for the shared edge, or null, and each uses a different test. P pairs the
 * nearest short edges, T takes two intersection points that fall on vertices of one outline, and A
 * takes an intersection chord that coincides with an edge. GetPlineForWeldAssembly7 takes such a
 * line and builds a closed three-vertex polyline with one arc side. GetShortLineSegments feeds
 * GetCommonSegmentP, and the rest are stateless helpers for midpoints, intersections, the
 * annotation-scale factor and arc bulges. Returned Line, Polyline and Point3dCollection objects
 * are newly created and never added to a database here, so the caller owns them.
 */
using Autodesk.AutoCAD.ApplicationServices;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Geometry;
using SPDS.NET.Helpers;
using System;
using System.Collections.Generic;
using System.Linq;

namespace SPDS.NET
{
    public static partial class SupportClass
    {
        /// <summary>
        /// Searches plate1's edges first and then plate2's for one that coincides with commonline
        /// in either direction, using ConstantClass.Approx as the tolerance. On the first match it
        /// returns a new closed polyline start, end, mid, start. Here mid is commonline's start
        /// rotated a quarter turn about its end, so the shape is a right isosceles triangle with
        /// its right angle at the end point. It returns null when no edge matches, and commonline
        /// itself is not changed.
        /// </summary>
        public static Polyline GetPlineForWeldAssembly7(Polyline plate1, Polyline plate2, ref Line commonline)
        {
            // Only one match is ever processed because every match returns, so this value is set
            // at most once before use.
            int direction = 1;
            // Reads vertices i and i+1 for i = 0..3, so the plate is expected to have at least
            // five vertices.
            for (int i = 0; i < 4; i++)
            {
                Point3d p1 = plate1.GetPoint3dAt(i);
                Point3d p2 = plate1.GetPoint3dAt(i + 1);
                using (Line l1 = new Line(p1, p2))
                {
                    // Case for an edge running the same way as commonline.
                    if (l1.StartPoint.DistanceTo(commonline.StartPoint) < ConstantClass.Approx)
                    {
                        if (l1.EndPoint.DistanceTo(commonline.EndPoint) < ConstantClass.Approx)
                        {
                            // Example: commonline (0,0)->(10,0); rotating (0,0) by +90° about
                            // (10,0) gives mid (10,-10).
                            Point3d mid = new Point3d(commonline.StartPoint.X, commonline.StartPoint.Y, commonline.StartPoint.Z);
                            mid = mid.TransformBy(Matrix3d.Rotation(Math.PI / 2.0, Vector3d.ZAxis, commonline.EndPoint));
                            // If the first candidate lies off the plate, turning it by another
                            // 180° about the end point moves it to the mirror side, e.g. (10,-10)
                            // becomes (10,10).
                            if (!IsPointOnPline(plate1, mid))
                            {
                                mid = mid.TransformBy(Matrix3d.Rotation(Math.PI, Vector3d.ZAxis, commonline.EndPoint));
                                direction = -1;
                            }
                            var resPolyline = new Polyline();
                            resPolyline.AddVertexAt(0, new Point2d(commonline.StartPoint.X, commonline.StartPoint.Y), 0.0, 0, 0);
                            // The bulge belongs to the end->mid side. A magnitude of 0.2 gives an
                            // arc sweeping 4·atan(0.2), about 45°, and negative means clockwise,
                            // so flipping direction flips the bend to follow the side mid moved
                            // to.
                            resPolyline.AddVertexAt(1, new Point2d(commonline.EndPoint.X, commonline.EndPoint.Y), -0.2 * direction, 0, 0);
                            resPolyline.AddVertexAt(2, new Point2d(mid.X, mid.Y), 0.0, 0, 0);
                            resPolyline.AddVertexAt(3, new Point2d(commonline.StartPoint.X, commonline.StartPoint.Y), 0.0, 0, 0);
                            return resPolyline;
                        }
                    }
                    // Case for an edge running opposite to commonline. The triangle is still built
                    // from commonline's own start and end.
                    if (l1.StartPoint.DistanceTo(commonline.EndPoint) < ConstantClass.Approx)
                    {
                        if (l1.EndPoint.DistanceTo(commonline.StartPoint) < ConstantClass.Approx)
                        {
                            Point3d mid = new Point3d(commonline.StartPoint.X, commonline.StartPoint.Y, commonline.StartPoint.Z);
                            mid = mid.TransformBy(Matrix3d.Rotation(Math.PI / 2.0, Vector3d.ZAxis, commonline.EndPoint));
                            if (!IsPointOnPline(plate1, mid))
                            {
                                mid = mid.TransformBy(Matrix3d.Rotation(Math.PI, Vector3d.ZAxis, commonline.EndPoint));
                                direction = -1;
                            }
                            var resPolyline = new Polyline();
                            resPolyline.AddVertexAt(0, new Point2d(commonline.StartPoint.X, commonline.StartPoint.Y), 0.0, 0, 0);
                            resPolyline.AddVertexAt(1, new Point2d(commonline.EndPoint.X, commonline.EndPoint.Y), -0.2 * direction, 0, 0);
                            resPolyline.AddVertexAt(2, new Point2d(mid.X, mid.Y), 0.0, 0, 0);
                            resPolyline.AddVertexAt(3, new Point2d(commonline.StartPoint.X, commonline.StartPoint.Y), 0.0, 0, 0);
                            return resPolyline;
                        }
                    }
                }
            }
            // Same search on plate2, with the side test made against plate2, reached only when no
            // edge of plate1 matched.
            for (int i = 0; i < 4; i++)
            {
                Point3d p1 = plate2.GetPoint3dAt(i);
                Point3d p2 = plate2.GetPoint3dAt(i + 1);
                using (Line l1 = new Line(p1, p2))
                {
                    if (l1.StartPoint.DistanceTo(commonline.StartPoint) < ConstantClass.Approx)
                    {
                        if (l1.EndPoint.DistanceTo(commonline.EndPoint) < ConstantClass.Approx)
                        {
                            Point3d mid = new Point3d(commonline.StartPoint.X, commonline.StartPoint.Y, commonline.StartPoint.Z);
                            mid = mid.TransformBy(Matrix3d.Rotation(Math.PI / 2.0, Vector3d.ZAxis, commonline.EndPoint));
                            if (!IsPointOnPline(plate2, mid))
                            {
                                mid = mid.TransformBy(Matrix3d.Rotation(Math.PI, Vector3d.ZAxis, commonline.EndPoint));
                                direction = -1;
                            }
                            var resPolyline = new Polyline();
                            resPolyline.AddVertexAt(0, new Point2d(commonline.StartPoint.X, commonline.StartPoint.Y), 0.0, 0, 0);
                            resPolyline.AddVertexAt(1, new Point2d(commonline.EndPoint.X, commonline.EndPoint.Y), -0.2 * direction, 0, 0);
                            resPolyline.AddVertexAt(2, new Point2d(mid.X, mid.Y), 0.0, 0, 0);
                            resPolyline.AddVertexAt(3, new Point2d(commonline.StartPoint.X, commonline.StartPoint.Y), 0.0, 0, 0);
                            return resPolyline;
                        }
                    }
                    if (l1.StartPoint.DistanceTo(commonline.EndPoint) < ConstantClass.Approx)
                    {
                        if (l1.EndPoint.DistanceTo(commonline.StartPoint) < ConstantClass.Approx)
                        {
                            Point3d mid = new Point3d(commonline.StartPoint.X, commonline.StartPoint.Y, commonline.StartPoint.Z);
                            mid = mid.TransformBy(Matrix3d.Rotation(Math.PI / 2.0, Vector3d.ZAxis, commonline.EndPoint));
                            if (!IsPointOnPline(plate2, mid))
                            {
                                mid = mid.TransformBy(Matrix3d.Rotation(Math.PI, Vector3d.ZAxis, commonline.EndPoint));
                                direction = -1;
                            }
                            var resPolyline = new Polyline();
                            resPolyline.AddVertexAt(0, new Point2d(commonline.StartPoint.X, commonline.StartPoint.Y), 0.0, 0, 0);
                            resPolyline.AddVertexAt(1, new Point2d(commonline.EndPoint.X, commonline.EndPoint.Y), -0.2 * direction, 0, 0);
                            resPolyline.AddVertexAt(2, new Point2d(mid.X, mid.Y), 0.0, 0, 0);
                            resPolyline.AddVertexAt(3, new Point2d(commonline.StartPoint.X, commonline.StartPoint.Y), 0.0, 0, 0);
                            return resPolyline;
                        }
                    }
                }
            }
            return null;

        }

        /// <summary>
        /// Returns the straight segments between consecutive vertices whose length is within 0.5 of
        /// the shortest one. Arc segments are skipped. The loop ends at NumberOfVertices - 2, so a
        /// closed polyline's closing segment is not visited. Example: lengths 10, 10.3 and 40 keep
        /// the first two.
        /// </summary>
        public static List<LineSegment3d> GetShortLineSegments(Polyline pline)
        {
            List<LineSegment3d> lstLineSegments = new List<LineSegment3d>();
            for (int i = 0; i < pline.NumberOfVertices - 1; i++)
            {
                var segType = pline.GetSegmentType(i);
                if (segType == SegmentType.Line)
                {
                    lstLineSegments.Add(pline.GetLineSegmentAt(i));
                }
            }
            // Guards Min, which throws on an empty sequence.
            if (lstLineSegments.Count == 0) return lstLineSegments;
            var minLength = lstLineSegments.Min(i => i.Length);
            return lstLineSegments.Where(i => Math.Abs(i.Length - minLength) < 0.5).ToList();
        }

        /// <summary>
        /// Picks the short edge of each polyline whose midpoint is nearest the other polyline's
        /// start point. Each end of pline1's edge is joined to the nearer end of pline2's edge.
        /// When both joining lines are longer than Approx, the result runs through their midpoints,
        /// which is the centre line of the gap between the edges. Otherwise it is pline1's edge
        /// itself. Returns null if either polyline has no straight segment.
        /// </summary>
        public static Line GetCommonSegmentP(Polyline pline1, Polyline pline2)
        {
            double curApproxEps = ConstantClass.Approx;
            List<LineSegment3d> lstLineSeg1 = GetShortLineSegments(pline1);
            List<LineSegment3d> lstLineSeg2 = GetShortLineSegments(pline2);
            if (lstLineSeg1.Count == 0 || lstLineSeg2.Count == 0) return null;
            var u = lstLineSeg1.OrderBy(i => i.MidPoint.DistanceTo(pline2.StartPoint)).First();
            var x = lstLineSeg2.OrderBy(i => i.MidPoint.DistanceTo(pline1.StartPoint)).First();
            var c1 = u.StartPoint;
            var c2 = u.EndPoint;
            var f1 = x.StartPoint;
            var f2 = x.EndPoint;
            // Example: u = (0,0)-(0,10) and x = (2,0)-(2,10) give l1 = (0,0)-(2,0) and l2 =
            // (0,10)-(2,10), so the result is (1,0)-(1,10).
            using (Line l1 = new Line(c1, c1.DistanceTo(f1) < c1.DistanceTo(f2) ? f1 : f2))
            using (Line l2 = new Line(c2, c2.DistanceTo(f1) < c2.DistanceTo(f2) ? f1 : f2))
            {
                if (l1.Length > curApproxEps && l2.Length > curApproxEps)
                {
                    return new Line(l1.GetPointAtDist(l1.Length / 2.0), l2.GetPointAtDist(l2.Length / 2.0));
                }
                else
                {
                    // Reached when either end already touches the other edge within Approx, so the
                    // edges are treated as coincident.
                    return new Line(c1, c2);
                }
            }
        }

        /// <summary>
        /// Intersects the two polylines and needs exactly two crossing points. An integer curve
        /// parameter on a polyline marks a vertex. If both points are vertices of pline1, the line
        /// between them is oriented by pline1's vertex centroid; failing that, pline2 is tried the
        /// same way. Returns null otherwise.
        /// </summary>
        public static Line GetCommonSegmentT(Polyline pline1, Polyline pline2)
        {
            double curApproxEps = ConstantClass.Approx;
            using (Point3dCollection ptsCol = new Point3dCollection())
            {
                pline1.IntersectWith(pline2, Autodesk.AutoCAD.DatabaseServices.Intersect.OnBothOperands, ptsCol, IntPtr.Zero, IntPtr.Zero);
                if (ptsCol.Count != 2) return null;
                using (Line lResLine = new Line(ptsCol[0], ptsCol[1]))
                {
                    var par11 = pline1.GetParameterAtPoint(ptsCol[0]);
                    var par12 = pline1.GetParameterAtPoint(ptsCol[1]);
                    var par21 = pline2.GetParameterAtPoint(ptsCol[0]);
                    var par22 = pline2.GetParameterAtPoint(ptsCol[1]);
                    // Convert.ToInt32 rounds to the nearest integer, so comparing each parameter
                    // with its rounded value within Approx tests whether the point sits on a
                    // vertex.
                    var n11 = Convert.ToInt32(par11);
                    var n12 = Convert.ToInt32(par12);
                    var n21 = Convert.ToInt32(par21);
                    var n22 = Convert.ToInt32(par22);
                    // Average of the first four vertices is used as an interior reference point,
                    // with Z set to 0.
                    double midPline1x = (pline1.GetPoint2dAt(0).X + pline1.GetPoint2dAt(1).X + pline1.GetPoint2dAt(2).X + pline1.GetPoint2dAt(3).X) / 4.0;
                    double midPline1y = (pline1.GetPoint2dAt(0).Y + pline1.GetPoint2dAt(1).Y + pline1.GetPoint2dAt(2).Y + pline1.GetPoint2dAt(3).Y) / 4.0;
                    var midPoint1 = new Point3d(midPline1x, midPline1y, 0.0);
                    double midPline2x = (pline2.GetPoint2dAt(0).X + pline2.GetPoint2dAt(1).X + pline2.GetPoint2dAt(2).X + pline2.GetPoint2dAt(3).X) / 4.0;
                    double midPline2y = (pline2.GetPoint2dAt(0).Y + pline2.GetPoint2dAt(1).Y + pline2.GetPoint2dAt(2).Y + pline2.GetPoint2dAt(3).Y) / 4.0;
                    var midPoint2 = new Point3d(midPline2x, midPline2y, 0.0);

                    if (Math.Abs(par11 - n11) < curApproxEps && Math.Abs(par12 - n12) < curApproxEps)
                    {
                        // Reversing the line swaps the side the centroid lies on, so the returned
                        // direction depends only on which side GetSide reports for it.
                        if (GetSide(midPoint1, lResLine) == OrientationSideEnum.Left)
                        {
                            return new Line(ptsCol[1], ptsCol[0]);
                        }
                        else
                        {
                            return new Line(ptsCol[0], ptsCol[1]);
                        }
                    }
                    else if (Math.Abs(par21 - n21) < curApproxEps && Math.Abs(par22 - n22) < curApproxEps)
                    {
                        if (GetSide(midPoint2, lResLine) == OrientationSideEnum.Left)
                        {
                            return new Line(ptsCol[1], ptsCol[0]);
                        }
                        else
                        {
                            return new Line(ptsCol[0], ptsCol[1]);
                        }
                    }
                }
                return null;
            }
        }

        /// <summary>
        /// Builds l1 between the two intersection points, again requiring exactly two. It then
        /// looks for an edge of pline1 lying on l1 in l1's direction and, if found, checks pline2's
        /// first four vertices against l1's ends. A vertex at the start returns l1.Reverse() and a
        /// vertex at the end returns l1. The same check then runs with the roles swapped, and null
        /// is returned if nothing matches.
        /// </summary>
        public static Line GetCommonSegmentA(Polyline pline1, Polyline pline2)
        {
            using (Point3dCollection ptsCol = new Point3dCollection())
            {
                pline1.IntersectWith(pline2, Autodesk.AutoCAD.DatabaseServices.Intersect.OnBothOperands, ptsCol, IntPtr.Zero, IntPtr.Zero);
                if (ptsCol.Count != 2) return null;
                Line l1 = new Line(ptsCol[0], ptsCol[1]);
                for (int i = 0; i < 4; i++)
                {
                    var s1 = pline1.GetPoint3dAt(i);
                    var s2 = pline1.GetPoint3dAt(i + 1);
                    using (Line l2 = new Line(s1, s2))
                    {
                        // Line.Angle lies in [0, 2π), so an anti-parallel edge is found by
                        // subtracting π from angles of π or more and adding π to smaller ones.
                        // Example: edge 3π/2 against l1 at π/2 matches, and so does edge π/2
                        // against l1 at 3π/2.
                        if (l2.Angle >= Math.PI)
                        {
                            if (Math.Abs(l2.Angle - Math.PI - l1.Angle) < ConstantClass.Approx)
                            {
                                l1.Reverse();
                            }
                        }
                        else if (Math.Abs(l2.Angle + Math.PI - l1.Angle) < ConstantClass.Approx)
                        {
                            l1.Reverse();
                        }
                        // Endpoint comparison is made after the angle check, so it sees l1 after
                        // any Reverse call above.
                        if (l2.StartPoint.DistanceTo(l1.StartPoint) < ConstantClass.Approx && l2.EndPoint.DistanceTo(l1.EndPoint) < ConstantClass.Approx)
                        {
                            for (int j = 0; j < 4; j++)
                            {
                                var p = pline2.GetPoint3dAt(j);
                                if (p.DistanceTo(l1.StartPoint) < ConstantClass.Approx)
                                {
                                    return l1.Reverse();
                                }
                                else if (p.DistanceTo(l1.EndPoint) < ConstantClass.Approx)
                                {
                                    return l1;
                                }
                            }
                        }

                    }
                }

                // Same test with pline2's edges and pline1's vertices, reached only when the first
                // pass returned nothing.
                for (int i = 0; i < 4; i++)
                {
                    var s1 = pline2.GetPoint3dAt(i);
                    var s2 = pline2.GetPoint3dAt(i + 1);

                    using (Line l2 = new Line(s1, s2))
                    {
                        if (l2.Angle >= Math.PI)
                        {
                            if (Math.Abs(l2.Angle - Math.PI - l1.Angle) < ConstantClass.Approx)
                            {
                                l1.Reverse();
                            }
                        }
                        else if (Math.Abs(l2.Angle + Math.PI - l1.Angle) < ConstantClass.Approx)
                        {
                            l1.Reverse();
                        }
                        if (l2.StartPoint.DistanceTo(l1.StartPoint) < ConstantClass.Approx && l2.EndPoint.DistanceTo(l1.EndPoint) < ConstantClass.Approx)
                        {
                            for (int j = 0; j < 4; j++)
                            {
                                var p = pline1.GetPoint3dAt(j);
                                if (p.DistanceTo(l1.StartPoint) < ConstantClass.Approx)
                                {
                                    return l1.Reverse();
                                }
                                else if (p.DistanceTo(l1.EndPoint) < ConstantClass.Approx)
                                {
                                    return l1;
                                }
                            }
                        }

                    }
                }
                return null;
            }
        }

        /// <summary>
        /// Midpoint of two 2D points, e.g. (0,0) and (4,2) give (2,1).
        /// </summary>
        public static Point2d GetPoint2dMid(Point2d p1, Point2d p2)
        {
            double x = (p1.X + p2.X) * 0.5;
            double y = (p1.Y + p2.Y) * 0.5;
            return new Point2d(x, y);
        }

        /// <summary>
        /// Midpoint of two 3D points projected to the XY plane; Z is dropped.
        /// </summary>
        public static Point2d GetPoint2dMid(Point3d p1, Point3d p2)
        {
            double x = (p1.X + p2.X) * 0.5;
            double y = (p1.Y + p2.Y) * 0.5;
            return new Point2d(x, y);
        }

        /// <summary>
        /// Full 3D midpoint, averaging Z as well.
        /// </summary>
        public static Point3d GetPoint3dMid(Point3d p1, Point3d p2)
        {
            double x = (p1.X + p2.X) * 0.5;
            double y = (p1.Y + p2.Y) * 0.5;
            double z = (p1.Z + p2.Z) * 0.5;
            return new Point3d(x, y, z);
        }

        /// <summary>
        /// intersection points of two entities 
        /// </summary>
        public static Point3dCollection Intersections(this Entity ent1, Entity ent2, Intersect inters = Intersect.OnBothOperands)
        {
            // The caller owns and should dispose the returned collection; when the entities do not
            // meet it is empty.
            Point3dCollection pts = new Point3dCollection();
            ent1.IntersectWith(ent2, inters, pts, IntPtr.Zero, IntPtr.Zero);
            return pts;
        }

        /// <summary>
        /// Returns the reciprocal of the current annotation scale's Scale value, e.g. 0.02 gives
        /// 50. It returns 1.0 when db is null, the current context is not an AnnotationScale, or
        /// Scale is not above double.Epsilon, which also prevents division by zero.
        /// </summary>
        public static double GetOverallScale(Database db)
        {
            double scale = 1.0;
            if (db != null)
            {
                // annoScalesDict names the context collection to read and is defined elsewhere in
                // this partial class.
                ObjectContextCollection occ = db.ObjectContextManager.GetContextCollection(annoScalesDict);
                AnnotationScale annoscale;
                if ((annoscale = occ.CurrentContext as AnnotationScale) != null)
                {
                    if (annoscale.Scale > double.Epsilon)
                    {
                        scale = 1.0 / annoscale.Scale;
                    }
                }
            }
            return scale;
        }

        /// <summary>
        /// Same computation as the Database overload, applied to the active document's database.
        /// </summary>
        public static double GetOverallScale()
        {
            Document doc = Autodesk.AutoCAD.ApplicationServices.Core.Application.DocumentManager.MdiActiveDocument;
            Database db = doc.Database;
            double scale = 1.0;
            if (db != null)
            {
                ObjectContextCollection occ = db.ObjectContextManager.GetContextCollection(annoScalesDict);
                AnnotationScale annoscale;
                if ((annoscale = occ.CurrentContext as AnnotationScale) != null)
                {
                    if (annoscale.Scale > double.Epsilon)
                    {
                        scale = 1.0 / annoscale.Scale;
                    }
                }
            }
            return scale;
        }

        /// <summary>
        /// Converts an Arc to the polyline bulge tan(sweep/4), negated when clockwise is true. Any
        /// other curve gives 0, the bulge of a straight segment.
        /// </summary>
        public static double GetBulgeFromCurve(Curve cv, bool clockwise)
        {
            var bupl = 0.0;
            if (cv is Arc arc)
            {
                // AutoCAD arcs run counterclockwise from StartAngle to EndAngle. When the start
                // angle is the larger one, the arc wraps past zero, so 2π (8·atan(1)) is
                // subtracted to keep the sweep positive. Example: start 3π/2 and end π/2 become
                // -π/2 to π/2, a sweep of π and bulge tan(π/4) = 1, a semicircle.
                double dStartAngl = arc.StartAngle > arc.EndAngle ? arc.StartAngle - (8.0 * Math.Atan(1.0)) : arc.StartAngle;
                bupl = Math.Tan((arc.EndAngle - dStartAngl) / 4.0);
                if (clockwise) bupl = -bupl;
            }
            return bupl;
        }
    }
}
