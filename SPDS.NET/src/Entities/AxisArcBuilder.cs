/*
 * Builds the drawing entities for an axis drawn along an arc: the base arc, straight leaders that
 * continue it tangentially past its ends, and the axis markers. The end directions come from a
 * circular arc fitted through the polyline's start, mid-length and end points. Each leader can be
 * kinked by an angle and runs until it meets a line perpendicular to the tangent, where the first
 * marker is centred. Further markers, an arrowed side marker and a start-side marker are added
 * according to flags on the axis object. All output collects in the _ents list, which is cleared
 * on each call.
 */
using System;
using System.Collections.Generic;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Geometry;

namespace SPDS.NET.Entities
{
    class AxisArcBuilder : AxisBuilder<AxisArcClass>
    {
        public AxisArcBuilder(AxisArcClass axis, double cf) : base(axis, cf)
        {
            // Offsets, radii and arrow sizes below are multiplied by this factor: the passed
            // factor times the axis's UserScale, and for annotative axes also the overall scale
            // from SupportClass.
            _cf = cf * axis.UserScale;
            if (axis.Anno)
                _cf *= SupportClass.GetOverallScale();
        }


        /// <summary>
        /// Creates a one-off builder, so each call gets its own scale factor and entity list.
        /// </summary>
        public static List<Entity> GetEntities(Polyline pline, AxisArcClass axis, double cf)
        {
            AxisArcBuilder b = new AxisArcBuilder(axis,cf);
            return b.GetEntities(pline);
        }

        public List<Entity> GetEntities(Polyline pline)
        {
            // Clearing first keeps entities from an earlier call on the same builder out of the
            // result; a null or zero-length polyline then returns that empty list.
            _ents.Clear();

            if (pline == null || Math.Abs(pline.Length) < Tolerance.Global.EqualPoint)
                return _ents;
            ObjectId continuousId = SupportClass.GetLineTypeId("Continuous");
            Vector3d vA;
            Vector3d vB;
            Vector3d pa = pline.StartPoint.GetAsVector();
            Vector3d pb = pline.EndPoint.GetAsVector();
            // The tangent at the mid-length point is intersected with the tangent at each end. The
            // vector from that corner to the end point is the outward tangent direction, so vA and
            // vB point away from the arc and continue it past its start and end.
            using (var arc = new CircularArc3d(pline.StartPoint, pline.GetPointAtDist(pline.Length / 2), pline.EndPoint))
            using (var tangArc = arc.GetTangent(pline.GetPointAtDist(pline.Length / 2)))
            using (var lineA1 = arc.GetTangent(pline.StartPoint))
            {
                Point3d[] pts3d = tangArc.IntersectWith(lineA1, Tolerance.Global);
                vA = (pts3d[0].GetVectorTo(pline.StartPoint)).GetNormal();
                using (var lineB1 = arc.GetTangent(pline.EndPoint))
                {
                    pts3d = tangArc.IntersectWith(lineB1, Tolerance.Global);
                    vB = (pts3d[0].GetVectorTo(pline.EndPoint)).GetNormal();
                }
            }

            Polyline pBase = new Polyline()
            {
                LinetypeId = pline.LinetypeId,
                LineWeight = pline.LineWeight
            };
            // Only the first vertex's bulge and the first two vertices are copied, so pBase is the
            // polyline's first segment, with its linetype and lineweight.
            pBase.AddVertexAt(0, pline.GetPoint2dAt(0), pline.GetBulgeAt(0), 0D, 0D);
            pBase.AddVertexAt(1, pline.GetPoint2dAt(1), 0D, 0D, 0D);
            _ents.Add(pBase);
            _ents.Add(new Line(pline.StartPoint, pline.StartPoint + vA * _ent.BeginOffset * _cf) { LinetypeId = continuousId});
            _ents.Add(new Line(pline.EndPoint, pline.EndPoint + vB * _ent.EndOffset * _cf) { LinetypeId = continuousId});
            // pc is where the straight end extension stops, and pcl lies further out by the kink
            // length, which is never less than the marker radius. For example, EndOffset 5,
            // EndIzlom 2, Radius 4 and scale 1 put pc 5 and pcl 9 units beyond the end.
            Vector3d pc = pb + vB * _ent.EndOffset * _cf;
            Vector3d pcl = pb + vB * (_ent.EndOffset + (_ent.EndIzlom < _ent.Radius ? _ent.Radius : _ent.EndIzlom)) * _cf;


            // ls runs from pc to pcl, and la is turned a quarter turn about pcl so it is
            // perpendicular to the tangent. la's length of 10 only sets its direction, because the
            // intersection extends both lines.
            using (var ls = new Line(SupportClass.ToPoint(pc),
                                     SupportClass.ToPoint(pcl)))
            using (var la = new Line(SupportClass.ToPoint(pcl),
                                     SupportClass.ToPoint(pcl + vB * 10)))
            {
                la.TransformBy(Matrix3d.Rotation(Math.PI / 2, Vector3d.ZAxis, la.StartPoint));
                // A non-zero kink angle rotates the leader about pc, so the marker centre slides
                // along the perpendicular line through pcl.
                if (Math.Abs(_ent.IzlomEndAngle) > 0)
                    ls.TransformBy(Matrix3d.Rotation(_ent.IzlomEndAngle, Vector3d.ZAxis, ls.StartPoint));
                using (Point3dCollection p3col = SupportClass.Intersections(ls, la, Intersect.ExtendBoth))
                {
                    // If the lines do not meet, a new empty list is returned instead of _ents, so
                    // no partial geometry comes back.
                    if (p3col.Count == 0)
                        return new List<Entity>();
                    Vector3d p3colv = p3col[0].GetAsVector() - pc;
                    Vector3d rdv = p3colv.GetNormal();
                    // The leader is shortened by one marker radius so it ends on the marker's edge
                    // rather than its centre. With the point 9 away and radius 4 at scale 1, the
                    // line is 5 long.
                    Vector3d pk = pc + rdv * (p3colv.Length - _ent.Radius * _cf);
                    _ents.Add(new Line(SupportClass.ToPoint(pc), SupportClass.ToPoint(pk)) { LinetypeId = continuousId});
                    GetMarkerEntities(p3col[0], _ent.Radius, _ent.Text1, _ent.TextProps, _ent.Type1, _ents);
                    if (_ent.Marker2)
                    {
                        // Extra markers continue in the same direction, each two radii further on.
                        // With radius 4, the second and third centres sit 8 and 16 beyond the
                        // first, so neighbouring markers touch.
                        pk = pc + rdv * (p3colv.Length + _ent.Radius * 2 * _cf);
                        GetMarkerEntities(SupportClass.ToPoint(pk), _ent.Radius, _ent.Text2, _ent.TextProps, _ent.Type2, _ents);
                    }
                    if (_ent.Marker3)
                    {
                        pk = pc + rdv * (p3colv.Length + _ent.Radius * 4 * _cf);
                        GetMarkerEntities(SupportClass.ToPoint(pk), _ent.Radius, _ent.Text3, _ent.TextProps, _ent.Type3, _ents);
                    }


                    if (_ent.Marker0)
                    {
                        Vector3d v1 = la.StartPoint.GetAsVector();
                        Vector3d v2 = la.EndPoint.GetAsVector();

                        // The side marker goes along la, to the side chosen by Marker0Side. Its
                        // line starts at the first marker's edge and runs Marker0Offset further.
                        Vector3d v = _ent.Marker0Side == OrientationSideEnum.Left ? (v1 - v2).GetNormal() : (v2 - v1).GetNormal();
                        v1 = p3col[0].GetAsVector() + v * _ent.Radius * _cf;
                        v2 = p3col[0].GetAsVector() + v * (_ent.Radius + _ent.Marker0Offset) * _cf;
                        var l1 = new Line(SupportClass.ToPoint(v1), SupportClass.ToPoint(v2));
                        _ents.Add(l1);
                        Point3d p0 = l1.EndPoint;
                        Polyline arrl0 = new Polyline() { LinetypeId = continuousId };
                        arrl0.AddVertexAt(0, SupportClass.Point3DTo2D(p0), 0D, 0D, 0D);
                        // The triangle is drawn tip-up at p0, with a fixed base width of one
                        // scaled unit and a height of ArrowSize. It is then turned by the line's
                        // angle minus a quarter turn, so the tip points along l1, away from the
                        // first marker.
                        arrl0.AddVertexAt(1, new Point2d(p0.X + 0.5 * _cf, p0.Y - _ent.ArrowSize * _cf), 0D, 0D, 0D);
                        arrl0.AddVertexAt(2, new Point2d(p0.X - 0.5 * _cf, p0.Y - _ent.ArrowSize * _cf), 0D, 0D, 0D);
                        arrl0.AddVertexAt(3, SupportClass.Point3DTo2D(p0), 0D, 0D, 0D);
                        arrl0.TransformBy(Matrix3d.Rotation(l1.Angle - Math.PI / 2, Vector3d.ZAxis, p0));
                        _ents.Add(arrl0);
                        Point2dCollection p2col = new Point2dCollection();
                        for (int i = 0; i < arrl0.NumberOfVertices - 1; i++)
                            p2col.Add(arrl0.GetPoint2dAt(i));
                        // The vertex list takes the triangle's three corners and repeats the first
                        // to close it, and the four zero bulges fill the hatch loop as straight edges.
                        p2col.Add(arrl0.GetPoint2dAt(0));
                        DoubleCollection dc = new DoubleCollection();
                        dc.Add(0);
                        dc.Add(0);
                        dc.Add(0);
                        dc.Add(0);
                        Hatch hatch = new Hatch { PatternScale = 1 };
                        hatch.SetHatchPattern(HatchPatternType.PreDefined, "SOLID");
                        hatch.AppendLoop(HatchLoopTypes.Default, p2col, dc);
                        _ents.Add(hatch);
                        // The side marker's centre lies one radius past the arrow tip.
                        Vector3d plast = v2 + v * _ent.Radius * _cf;
                        GetMarkerEntities(SupportClass.ToPoint(plast), _ent.Radius, _ent.Text0, _ent.TextProps, _ent.Type0, _ents);
                    }
                }
            }
            // With markers on both sides, the start gets the same kinked leader, built from vA,
            // BeginOffset, BegIzlom and IzlomBegAngle, and a single marker that reuses Text1 and
            // Type1.
            if (_ent.MarkersDblSide)
            {
                Vector3d p = pa + vA * _ent.BeginOffset * _cf;
                Vector3d pl = pa + vA * (_ent.BeginOffset + (_ent.BegIzlom < _ent.Radius ? _ent.Radius : _ent.BegIzlom)) * _cf;
                using (var ls = new Line(SupportClass.ToPoint(p),
                                         SupportClass.ToPoint(pl)))
                using (var la = new Line(SupportClass.ToPoint(pl),
                                         SupportClass.ToPoint(pl + vA * 10)))
                {
                    la.TransformBy(Matrix3d.Rotation(Math.PI / 2, Vector3d.ZAxis, la.StartPoint));
                    if (Math.Abs(_ent.IzlomBegAngle) > 0)
                        ls.TransformBy(Matrix3d.Rotation(_ent.IzlomBegAngle, Vector3d.ZAxis, ls.StartPoint));
                    using (Point3dCollection p3col = SupportClass.Intersections(ls, la, Intersect.ExtendBoth))
                    {
                        if (p3col.Count == 0)
                            return new List<Entity>();
                        Vector3d p3colv = p3col[0].GetAsVector() - p;
                        Vector3d rdv = p3colv.GetNormal();
                        Vector3d pk = p + rdv * (p3colv.Length - _ent.Radius * _cf);
                        _ents.Add(new Line(SupportClass.ToPoint(p), SupportClass.ToPoint(pk)) { LinetypeId = continuousId});
                        GetMarkerEntities(p3col[0], _ent.Radius, _ent.Text1, _ent.TextProps, _ent.Type1, _ents);
                    }
                }
            }
            SetEntitiesProps(pline, _ent.Style);
            return _ents;
        }
    }
}
