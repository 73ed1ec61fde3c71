/*
 * Builds AutoCAD polyline outlines for weld assembly symbols, either from two circles or from a
 * joint line. GetPlineForWeldAssembly1 intersects two circles with each other, with the segment
 * between their centers, and with a circle drawn on that segment as diameter. It then chains those
 * points into a loop of arcs on the three circles. GetPlineForWeldAssembly4 picks a side of the
 * joint line from a given point and lays out one of four shapes chosen by WeldAssemblyFormEnum;
 * GetPlineForWeldAssembly5 lays straight segments along the line. The methods share no state, and
 * each returns a new Polyline that is not in any database, so the caller owns it.
 */
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Geometry;
using System;
using System.Windows.Forms;
using POINT = Autodesk.AutoCAD.Geometry.Point2d;
namespace SPDS.NET
{
    public static partial class SupportClass
    {
        #region GetPlineForWeldAssembly
        /// <summary>
        /// The vertex layout depends on how the center distance compares with the sum of the radii,
        /// measured against the global point tolerance. The temporary line, circle and point
        /// collections are disposed by the using blocks before the result is returned.
        /// </summary>
        public static Autodesk.AutoCAD.DatabaseServices.Polyline GetPlineForWeldAssembly1(Circle c1, Circle c2)
        {
            // Its Length is the center distance used by the case tests. Because intersections are
            // taken with OnBothOperands, points3 and points4 can only hold points lying between
            // the two centers.
            using (Line commonline = new Line(c1.Center, c2.Center))
            {
                Point3d line_midpoint = GetMidPoint3D(commonline);
                // c has the center segment as its diameter, so by Thales' theorem every point of c
                // sees both centers at a right angle. Where c meets c1, the line to c2's center is
                // therefore tangent to c1, and likewise where c meets c2.
                using (Circle c = new Circle(line_midpoint, Vector3d.ZAxis, commonline.Length / 2))
                using (Point3dCollection points1 = Intersections(c1, c2, Intersect.OnBothOperands))
                using (Point3dCollection points2 = Intersections(c, c1, Intersect.OnBothOperands))
                using (Point3dCollection points22 = Intersections(c, c2, Intersect.OnBothOperands))
                using (Point3dCollection points3 = Intersections(commonline, c1, Intersect.OnBothOperands))
                using (Point3dCollection points4 = Intersections(commonline, c2, Intersect.OnBothOperands))
                {
                    // The outline uses both crossings of c with each circle. It also anchors on
                    // points3[0] and points4[0], so any missing point makes the method return
                    // null.
                    if (points2.Count != 2 || points22.Count != 2 || points3.Count == 0 || points4.Count == 0) { return null; }
                    else
                    {
                        Polyline result = new Polyline();
                        // The circles count as touching when the center distance is at least the sum
                        // of the radii, less the global point tolerance. A small gap, which the bolt
                        // joint allows, takes the same outline: its two points on the center line are
                        // joined across the gap.
                        if (commonline.Length - c1.Radius - c2.Radius > -Autodesk.AutoCAD.Geometry.Tolerance.Global.EqualPoint)
                        {
                            // The crossings of c with c1 mirror each other across the center line,
                            // as do those with c2. Pairing points2[0] with the nearer of points22
                            // puts both on one side, so each arc on c stays on one side and the
                            // two arcs do not cross.
                            if (points2[0].DistanceTo(points22[0]) < points2[0].DistanceTo(points22[1]))
                            {
                                // The loop starts and ends at points4[0], c2's point on the center
                                // segment, so it closes by repeating that vertex rather than by
                                // the Closed flag.
                                result.AddVertexAt(0, Point3DTo2D(points4[0]), 0, 0, 0);
                                result.AddVertexAt(1, Point3DTo2D(points22[0]), 0, 0, 0);
                                result.AddVertexAt(2, Point3DTo2D(points2[0]), 0, 0, 0);
                                result.AddVertexAt(3, Point3DTo2D(points3[0]), 0, 0, 0);
                                result.AddVertexAt(4, Point3DTo2D(points2[1]), 0, 0, 0);
                                result.AddVertexAt(5, Point3DTo2D(points22[1]), 0, 0, 0);
                                result.AddVertexAt(6, Point3DTo2D(points4[0]), 0, 0, 0);
                            }
                            else
                            {
                                result.AddVertexAt(0, Point3DTo2D(points4[0]), 0, 0, 0);
                                result.AddVertexAt(1, Point3DTo2D(points22[0]), 0, 0, 0);
                                result.AddVertexAt(2, Point3DTo2D(points2[1]), 0, 0, 0);
                                result.AddVertexAt(3, Point3DTo2D(points3[0]), 0, 0, 0);
                                result.AddVertexAt(4, Point3DTo2D(points2[0]), 0, 0, 0);
                                result.AddVertexAt(5, Point3DTo2D(points22[1]), 0, 0, 0);
                                result.AddVertexAt(6, Point3DTo2D(points4[0]), 0, 0, 0);
                            }
                            // Each bulge applies to the segment from vertex i to vertex i+1, so
                            // the last vertex needs none. The value is negated for arcs on c1 and
                            // c2 and kept for arcs on c; in AutoCAD the sign of a bulge sets the
                            // turn, with negative running clockwise.
                            result.SetBulgeAt(0, -GetAbsBulgeForArc(result.GetPoint3dAt(0), result.GetPoint3dAt(1), c2.Center));
                            result.SetBulgeAt(1, GetAbsBulgeForArc(result.GetPoint3dAt(1), result.GetPoint3dAt(2), c.Center));
                            // Splitting the c1 arc at points3[0] makes the outline pass through
                            // c1's point on the center segment, rather than leaving the side of
                            // the circle to the bulge value alone.
                            result.SetBulgeAt(2, -GetAbsBulgeForArc(result.GetPoint3dAt(2), result.GetPoint3dAt(3), c1.Center));
                            result.SetBulgeAt(3, -GetAbsBulgeForArc(result.GetPoint3dAt(3), result.GetPoint3dAt(4), c1.Center));
                            result.SetBulgeAt(4, GetAbsBulgeForArc(result.GetPoint3dAt(4), result.GetPoint3dAt(5), c.Center));
                            result.SetBulgeAt(5, -GetAbsBulgeForArc(result.GetPoint3dAt(5), result.GetPoint3dAt(6), c2.Center));
                        }
                        else if (commonline.Length - c1.Radius - c2.Radius < 0)
                        {
                            // The circles overlap by more than the tolerance, so the loop uses
                            // points1, where c1 and c2 cross each other.
                            if (points2[0].DistanceTo(points22[0]) < points2[0].DistanceTo(points22[1]))
                            {
                                // Vertices 0 and 3 are both points1[1], closing a first lobe on
                                // c1, c and c2. Vertices 4 to 7 form the second lobe, ending on
                                // points1[0].
                                result.AddVertexAt(0, Point3DTo2D(points1[1]), 0, 0, 0);
                                result.AddVertexAt(1, Point3DTo2D(points2[0]), 0, 0, 0);
                                result.AddVertexAt(2, Point3DTo2D(points22[0]), 0, 0, 0);
                                result.AddVertexAt(3, Point3DTo2D(points1[1]), 0, 0, 0);
                                result.AddVertexAt(4, Point3DTo2D(points1[0]), 0, 0, 0);
                                result.AddVertexAt(5, Point3DTo2D(points22[1]), 0, 0, 0);
                                result.AddVertexAt(6, Point3DTo2D(points2[1]), 0, 0, 0);
                                result.AddVertexAt(7, Point3DTo2D(points1[0]), 0, 0, 0);
                            }
                            else
                            {
                                result.AddVertexAt(0, Point3DTo2D(points1[1]), 0, 0, 0);
                                result.AddVertexAt(1, Point3DTo2D(points2[0]), 0, 0, 0);
                                result.AddVertexAt(2, Point3DTo2D(points22[1]), 0, 0, 0);
                                result.AddVertexAt(3, Point3DTo2D(points1[1]), 0, 0, 0);
                                result.AddVertexAt(4, Point3DTo2D(points1[0]), 0, 0, 0);
                                result.AddVertexAt(5, Point3DTo2D(points22[0]), 0, 0, 0);
                                result.AddVertexAt(6, Point3DTo2D(points2[1]), 0, 0, 0);
                                result.AddVertexAt(7, Point3DTo2D(points1[0]), 0, 0, 0);
                            }
                            // No bulge is set for segment 3, so it stays the straight chord
                            // between the two crossings of c1 and c2.
                            result.SetBulgeAt(0, -GetAbsBulgeForArc(result.GetPoint3dAt(0), result.GetPoint3dAt(1), c1.Center));
                            result.SetBulgeAt(1, GetAbsBulgeForArc(result.GetPoint3dAt(1), result.GetPoint3dAt(2), c.Center));
                            result.SetBulgeAt(2, -GetAbsBulgeForArc(result.GetPoint3dAt(2), result.GetPoint3dAt(3), c2.Center));
                            result.SetBulgeAt(4, -GetAbsBulgeForArc(result.GetPoint3dAt(4), result.GetPoint3dAt(5), c2.Center));
                            result.SetBulgeAt(5, GetAbsBulgeForArc(result.GetPoint3dAt(5), result.GetPoint3dAt(6), c.Center));
                            result.SetBulgeAt(6, -GetAbsBulgeForArc(result.GetPoint3dAt(6), result.GetPoint3dAt(7), c1.Center));
                        }
                        else
                        {
                            if (points1.Count != 2)
                            {
                                result.Dispose();
                                return null;
                            }
                            else
                            {
                                Point3d p1 = new Point3d();
                                Point3d p2 = new Point3d();
                                if (points2[0].DistanceTo(points1[0]) < points2[0].DistanceTo(points1[1]))
                                {
                                    p1 = points1[0];
                                    p2 = points1[1];
                                }
                                else
                                {
                                    p1 = points1[1];
                                    p2 = points1[0];
                                }
                                if (points2[0].DistanceTo(points22[0]) < points2[0].DistanceTo(points22[1]))
                                {
                                    result.AddVertexAt(0, Point3DTo2D(points4[0]), 0, 0, 0);
                                    result.AddVertexAt(1, Point3DTo2D(p1), 0, 0, 0);
                                    result.AddVertexAt(2, Point3DTo2D(points22[0]), 0, 0, 0);
                                    result.AddVertexAt(3, Point3DTo2D(points2[0]), 0, 0, 0);
                                    result.AddVertexAt(4, Point3DTo2D(p1), 0, 0, 0);
                                    result.AddVertexAt(5, Point3DTo2D(points3[0]), 0, 0, 0);
                                    result.AddVertexAt(6, Point3DTo2D(p2), 0, 0, 0);
                                    result.AddVertexAt(7, Point3DTo2D(points2[1]), 0, 0, 0);
                                    result.AddVertexAt(8, Point3DTo2D(points22[1]), 0, 0, 0);
                                    result.AddVertexAt(9, Point3DTo2D(p2), 0, 0, 0);
                                    result.AddVertexAt(10, Point3DTo2D(points4[0]), 0, 0, 0);
                                }
                                else
                                {
                                    result.AddVertexAt(0, Point3DTo2D(points4[0]), 0, 0, 0);
                                    result.AddVertexAt(1, Point3DTo2D(p2), 0, 0, 0);
                                    result.AddVertexAt(2, Point3DTo2D(points22[0]), 0, 0, 0);
                                    result.AddVertexAt(3, Point3DTo2D(points2[1]), 0, 0, 0);
                                    result.AddVertexAt(4, Point3DTo2D(p2), 0, 0, 0);
                                    result.AddVertexAt(5, Point3DTo2D(points3[0]), 0, 0, 0);
                                    result.AddVertexAt(6, Point3DTo2D(p1), 0, 0, 0);
                                    result.AddVertexAt(7, Point3DTo2D(points2[0]), 0, 0, 0);
                                    result.AddVertexAt(8, Point3DTo2D(points22[1]), 0, 0, 0);
                                    result.AddVertexAt(9, Point3DTo2D(p1), 0, 0, 0);
                                    result.AddVertexAt(10, Point3DTo2D(points4[0]), 0, 0, 0);
                                }
                                result.SetBulgeAt(0, -GetAbsBulgeForArc(result.GetPoint3dAt(0), result.GetPoint3dAt(1), c2.Center));
                                result.SetBulgeAt(1, -GetAbsBulgeForArc(result.GetPoint3dAt(1), result.GetPoint3dAt(2), c2.Center));
                                result.SetBulgeAt(2, GetAbsBulgeForArc(result.GetPoint3dAt(2), result.GetPoint3dAt(3), c.Center));
                                result.SetBulgeAt(3, -GetAbsBulgeForArc(result.GetPoint3dAt(3), result.GetPoint3dAt(4), c1.Center));
                                result.SetBulgeAt(4, -GetAbsBulgeForArc(result.GetPoint3dAt(4), result.GetPoint3dAt(5), c1.Center));
                                result.SetBulgeAt(5, -GetAbsBulgeForArc(result.GetPoint3dAt(5), result.GetPoint3dAt(6), c1.Center));
                                result.SetBulgeAt(6, -GetAbsBulgeForArc(result.GetPoint3dAt(6), result.GetPoint3dAt(7), c1.Center));
                                result.SetBulgeAt(7, GetAbsBulgeForArc(result.GetPoint3dAt(7), result.GetPoint3dAt(8), c.Center));
                                result.SetBulgeAt(8, -GetAbsBulgeForArc(result.GetPoint3dAt(8), result.GetPoint3dAt(9), c2.Center));
                                result.SetBulgeAt(9, -GetAbsBulgeForArc(result.GetPoint3dAt(9), result.GetPoint3dAt(10), c2.Center));
                            }
                        }
                        return result;
                    }
                }
            }
        }
        /// <summary>
        /// Lays out a weld symbol on the side of commonline given by point, and only reads
        /// commonline. Each shape closes by repeating its first vertex.
        /// </summary>
        public static Autodesk.AutoCAD.DatabaseServices.Polyline GetPlineForWeldAssembly4(WeldAssemblyFormEnum pptype, Point3d point, ref Line commonline)
        {
            // sign stays 1 for a point on the clockwise side and for a turn of exactly 0 or π.
            int sign = 1;
            using (Line templine = new Line(commonline.StartPoint, point))
            {
                // Line.Angle lies in [0, 2π). When start→point turns counterclockwise from the
                // joint line by less than half a turn, the outline is mirrored to the other side by sign.
                double turn = templine.Angle - commonline.Angle;
                if (turn < 0) { turn += 2 * Math.PI; }
                if (turn > 0 && turn < Math.PI)
                {
                    sign = -1;
                }
            }
            Point3d start = new Point3d(commonline.StartPoint.X, commonline.StartPoint.Y, commonline.StartPoint.Z);
            // Rotating StartPoint by 90° about EndPoint gives a point at distance Length,
            // perpendicular to the line at its end. For example, with a line from (0,0) to (10,0)
            // and sign = 1, start becomes (10,-10).
            start = start.TransformBy(Matrix3d.Rotation(Math.PI / 2 * sign, Vector3d.ZAxis, commonline.EndPoint));
            Point3d end = new Point3d(commonline.EndPoint.X, commonline.EndPoint.Y, commonline.EndPoint.Z);
            // With the line from (0,0) to (10,0) and sign = 1, end becomes (0,-10). StartPoint,
            // EndPoint, start and end then form a square on one side of the line.
            end = end.TransformBy(Matrix3d.Rotation(-Math.PI / 2 * sign, Vector3d.ZAxis, commonline.StartPoint));
            // Each upward point starts 0.828 × Length / 2 along +X from a line end and is turned
            // by the line's angle ± 90°, which puts it that far out, perpendicular to the line.
            // For the same line and sign, upwardEnd1 is (10,4.14), upwardEnd2 (10,-4.14),
            // upwardStart1 (0,4.14) and upwardStart2 (0,-4.14).
            Point3d upwardEnd1 = new Point3d(commonline.EndPoint.X + commonline.Length * 0.828 / 2, commonline.EndPoint.Y, commonline.EndPoint.Z);
            upwardEnd1 = upwardEnd1.TransformBy(Matrix3d.Rotation(commonline.Angle + Math.PI / 2 * sign, Vector3d.ZAxis, commonline.EndPoint));
            Point3d upwardEnd2 = new Point3d(commonline.EndPoint.X + commonline.Length * 0.828 / 2, commonline.EndPoint.Y, commonline.EndPoint.Z);
            upwardEnd2 = upwardEnd2.TransformBy(Matrix3d.Rotation(commonline.Angle - Math.PI / 2 * sign, Vector3d.ZAxis, commonline.EndPoint));
            Point3d upwardStart1 = new Point3d(commonline.StartPoint.X + commonline.Length * 0.828 / 2, commonline.StartPoint.Y, commonline.StartPoint.Z);
            upwardStart1 = upwardStart1.TransformBy(Matrix3d.Rotation(commonline.Angle + Math.PI / 2 * sign, Vector3d.ZAxis, commonline.StartPoint));
            Point3d upwardStart2 = new Point3d(commonline.StartPoint.X + commonline.Length * 0.828 / 2, commonline.StartPoint.Y, commonline.StartPoint.Z);
            upwardStart2 = upwardStart2.TransformBy(Matrix3d.Rotation(commonline.Angle - Math.PI / 2 * sign, Vector3d.ZAxis, commonline.StartPoint));
            // raw stays empty, with no vertices, for any pptype the switch does not handle.
            Autodesk.AutoCAD.DatabaseServices.Polyline raw = new Autodesk.AutoCAD.DatabaseServices.Polyline();
            switch (pptype)
            {
                // Forms a triangle StartPoint, EndPoint, start whose side from EndPoint to start
                // is an arc. A bulge of 0.2 is the tangent of a quarter of the included angle,
                // about 45°, and sign flips the arc with the side.
                case WeldAssemblyFormEnum.OneSideBevel:
                    raw.AddVertexAt(0, Point3DTo2D(commonline.StartPoint), 0, 0, 0);
                    raw.AddVertexAt(1, Point3DTo2D(commonline.EndPoint), -0.2 * sign, 0, 0);
                    raw.AddVertexAt(2, Point3DTo2D(start), 0, 0, 0);
                    raw.AddVertexAt(3, Point3DTo2D(commonline.StartPoint), 0, 0, 0);
                    break;
                // Forms two half-size triangles meeting at the line's midpoint, on the side of
                // start and end. For the (0,0) to (10,0) line with sign = 1 the vertices run
                // (5,0), (10,0), (10,-5), (5,0), (0,-5), (0,0), (5,0), with arcs leaving (10,0)
                // and (0,-5).
                case WeldAssemblyFormEnum.TwoSideBevel:
                    raw.AddVertexAt(0, GetMidPoint2D(commonline), 0, 0, 0);
                    raw.AddVertexAt(1, Point3DTo2D(commonline.EndPoint), -0.2 * sign, 0, 0);
                    using (Line templine1 = new Line(commonline.EndPoint, start))
                    {
                        raw.AddVertexAt(2, GetMidPoint2D(templine1), 0, 0, 0);
                    }
                    raw.AddVertexAt(3, GetMidPoint2D(commonline), 0, 0, 0);
                    using (Line templine2 = new Line(commonline.StartPoint, end))
                    {
                        raw.AddVertexAt(4, GetMidPoint2D(templine2), -0.2 * sign, 0, 0);
                    }
                    raw.AddVertexAt(5, Point3DTo2D(commonline.StartPoint), 0, 0, 0);
                    raw.AddVertexAt(6, GetMidPoint2D(commonline), 0, 0, 0);
                    break;
                // The apex sits at StartPoint and the arced far side runs from upwardEnd1 to
                // upwardEnd2, across both sides of the line.
                case WeldAssemblyFormEnum.OneSideNoBevel:
                    raw.AddVertexAt(0, Point3DTo2D(commonline.StartPoint), 0, 0, 0);
                    raw.AddVertexAt(1, Point3DTo2D(upwardEnd1), -0.2 * sign, 0, 0);
                    raw.AddVertexAt(2, Point3DTo2D(upwardEnd2), 0, 0, 0);
                    raw.AddVertexAt(3, Point3DTo2D(commonline.StartPoint), 0, 0, 0);
                    break;
                // Forms two triangles with apexes at the midpoint whose far sides join the
                // midpoints of each end's two upward offsets. For the example line these sides lie
                // at x = 10 and at x = 0, from y = 2.07 to -2.07.
                case WeldAssemblyFormEnum.TwoSideNoBevel:
                    raw.AddVertexAt(0, GetMidPoint2D(commonline), 0, 0, 0);
                    using (Line templine1 = new Line(commonline.EndPoint, upwardEnd1))
                    {
                        raw.AddVertexAt(1, GetMidPoint2D(templine1), -0.2 * sign, 0, 0);
                    }
                    using (Line templine2 = new Line(commonline.EndPoint, upwardEnd2))
                    {
                        raw.AddVertexAt(2, GetMidPoint2D(templine2), 0, 0, 0);
                    }
                    raw.AddVertexAt(3, GetMidPoint2D(commonline), 0, 0, 0);
                    using (Line templine3 = new Line(commonline.StartPoint, upwardStart1))
                    {
                        // The sign is opposite to vertex 1's, so this arc mirrors the end arc
                        // across the perpendicular through the midpoint.
                        raw.AddVertexAt(4, GetMidPoint2D(templine3), 0.2 * sign, 0, 0);
                    }
                    using (Line templine4 = new Line(commonline.StartPoint, upwardStart2))
                    {
                        raw.AddVertexAt(5, GetMidPoint2D(templine4), 0, 0, 0);
                    }
                    raw.AddVertexAt(6, GetMidPoint2D(commonline), 0, 0, 0);
                    break;
            }
            return raw;
        }
        /// <summary>
        /// Builds an open polyline of three straight segments: from start1 to StartPoint, along
        /// commonline, then out to end1.
        /// </summary>
        public static Autodesk.AutoCAD.DatabaseServices.Polyline GetPlineForWeldAssembly5(Autodesk.AutoCAD.DatabaseServices.Polyline plate1, Autodesk.AutoCAD.DatabaseServices.Polyline plate2, Line commonline, Point3d point)
        {
            Autodesk.AutoCAD.DatabaseServices.Polyline result = new Autodesk.AutoCAD.DatabaseServices.Polyline();
            // The same counterclockwise turn about each end is applied to the same offset. This
            // gives end1 − EndPoint the same value as start1 − StartPoint, so both points fall on
            // one side of the line.
            Point3d start1 = Point3dIncrease(commonline.StartPoint, commonline.Length, 0, 0);
            start1 = start1.TransformBy(Matrix3d.Rotation(commonline.Angle + Math.PI / 2, Vector3d.ZAxis, commonline.StartPoint));
            Point3d end1 = Point3dIncrease(commonline.EndPoint, commonline.Length, 0, 0);
            end1 = end1.TransformBy(Matrix3d.Rotation(commonline.Angle + Math.PI / 2, Vector3d.ZAxis, commonline.EndPoint));
            // All bulges are zero and the first vertex is not repeated, so the shape stays open
            // between start1 and end1.
            result.AddVertexAt(0, Point3DTo2D(start1), 0, 0, 0);
            result.AddVertexAt(1, Point3DTo2D(commonline.StartPoint), 0, 0, 0);
            result.AddVertexAt(2, Point3DTo2D(commonline.EndPoint), 0, 0, 0);
            result.AddVertexAt(3, Point3DTo2D(end1), 0, 0, 0);
            return result;
        }
        #endregion
    }
}
