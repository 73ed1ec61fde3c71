/*
 * Builds the drawable parts of a positional mark for a host circle: a label centred on the
 * circle's centre, an outline polyline shaped as a circle, square or rhomb of width Size*Scale,
 * and a leader from the outline's edge to each mark point. The constructor folds the user scale,
 * and for annotative marks the overall scale, into the conversion factor. GetEntities takes its
 * leader ends from GetMarkPoints, which turns stored offsets into absolute points.
 */
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Geometry;
using System;
using System.Collections.Generic;
using System.Linq;

namespace SPDS.NET.Entities
{
    public class PositionalMarkBuilder : BaseEntityBuilder<PositionalMarkClass>
    {
        public PositionalMarkBuilder(PositionalMarkClass ent, double cf)
            : base(ent, cf)
        {
            // Example: cf 1, UserScale 2 and an annotative mark with overall scale 50 give _cf =
            // 100.
            _cf = cf * ent.UserScale;
            if (ent.Anno)
            {
                _cf *= SupportClass.GetOverallScale();
            }
        }
        public List<Entity> GetEntities(Circle circle)
        {
            DBText txt = new DBText
            {
                TextString = _ent.TextValue,
                Height = _ent.TextProp.Height * Scale,
                Rotation = _ent.TextProp.Rotation
            };
            SupportClass.GetTextStyleIDFromHandle(_ent.TextProp, txt);
            // Extents are read before Position is set, so dx and dy are only the text's width and
            // height. The insertion point then moves left and down by half of each, e.g. text 10
            // by 5 around centre (100,50) gets position (95,47.5).
            Point3d min = txt.GeometricExtents.MinPoint;
            Point3d max = txt.GeometricExtents.MaxPoint;
            double dx = Math.Abs(max.X - min.X);
            double dy = Math.Abs(max.Y - min.Y);
            txt.Position = new Point3d(circle.Center.X - dx / 2, circle.Center.Y - dy / 2, circle.Center.Z);
            _ents.Add(txt);
            Polyline pline = new Polyline();
            Point2d p1, p2, p3, p4, p5;
            switch (_ent.Shape)
            {
                case PositionalMarkShapeEnum.Circle:
                    // Bulge 1.0 on the first two vertices makes each segment a half circle, so the
                    // path p1, p2, p1 traces a full circle of diameter Size*Scale.
                    p1 = circle.Center.Point2dIncrease(0, -_ent.Size * Scale / 2.0);
                    p2 = circle.Center.Point2dIncrease(0, _ent.Size * Scale / 2.0);
                    pline.AddVertexAt(0, p1, 1.0, 0.0, 0.0);
                    pline.AddVertexAt(1, p2, 1.0, 0.0, 0.0);
                    pline.AddVertexAt(2, p1, 0.0, 0.0, 0.0);
                    _ents.Add(pline);
                    break;
                case PositionalMarkShapeEnum.Square:
                    p1 = circle.Center.Point2dIncrease(-_ent.Size * Scale / 2.0, -_ent.Size * Scale / 2.0);
                    p2 = circle.Center.Point2dIncrease(-_ent.Size * Scale / 2.0, _ent.Size * Scale / 2.0);
                    p3 = circle.Center.Point2dIncrease(_ent.Size * Scale / 2.0, _ent.Size * Scale / 2.0);
                    p4 = circle.Center.Point2dIncrease(_ent.Size * Scale / 2.0, -_ent.Size * Scale / 2.0);
                    p5 = circle.Center.Point2dIncrease(-_ent.Size * Scale / 2.0, -_ent.Size * Scale / 2.0);
                    pline.AddVertexAt(0, p1, 0.0, 0.0, 0.0);
                    pline.AddVertexAt(1, p2, 0.0, 0.0, 0.0);
                    pline.AddVertexAt(2, p3, 0.0, 0.0, 0.0);
                    pline.AddVertexAt(3, p4, 0.0, 0.0, 0.0);
                    pline.AddVertexAt(4, p5, 0.0, 0.0, 0.0);
                    _ents.Add(pline);
                    break;
                case PositionalMarkShapeEnum.Rhomb:
                    // c is the height of an equilateral triangle with side Size, so the vertical
                    // half-diagonal is c*Scale and the horizontal one Size*Scale/2; Size 4 gives c
                    // ≈ 3.46.
                    double c = Math.Sqrt(Math.Pow(_ent.Size, 2) - Math.Pow(_ent.Size / 2.0, 2));
                    p1 = circle.Center.Point2dIncrease(-_ent.Size * Scale / 2.0, 0);
                    p2 = circle.Center.Point2dIncrease(0, c * Scale);
                    p3 = circle.Center.Point2dIncrease(_ent.Size * Scale / 2.0, 0);
                    p4 = circle.Center.Point2dIncrease(0, -c * Scale);
                    p5 = circle.Center.Point2dIncrease(-_ent.Size * Scale / 2.0, 0);
                    pline.AddVertexAt(0, p1, 0.0, 0.0, 0.0);
                    pline.AddVertexAt(1, p2, 0.0, 0.0, 0.0);
                    pline.AddVertexAt(2, p3, 0.0, 0.0, 0.0);
                    pline.AddVertexAt(3, p4, 0.0, 0.0, 0.0);
                    pline.AddVertexAt(4, p5, 0.0, 0.0, 0.0);
                    _ents.Add(pline);
                    break;
            }
            Point3d center = circle.Center;
            using (Line line2 = new Line())
            {
                // Each centre-to-point line is intersected with the outline, and only a single hit
                // yields a leader from that hit to the point, so a point inside the outline, with
                // no hit, gets no leader.
                foreach (Point3d p0 in GetMarkPoints(center))
                {
                    line2.StartPoint = center;
                    line2.EndPoint = p0;
                    using (Point3dCollection intPts = line2.Intersections(pline, Intersect.OnBothOperands))
                    {
                        if (intPts.Count != 1)
                        {
                            continue;
                        }
                        Line line = new Line(intPts[0], p0);
                        _ents.Add(line);
                    }
                }
            }

            // Entities accumulate in the inherited _ents list, and the callers shown create a new
            // builder for each call.
            SetEntitiesProps(circle, _ent.Style);
            return _ents;
        }

        public IEnumerable<Point3d> GetMarkPoints(Point3d p0)
        {
            // Absolute points in PointsPrev become offsets from p0 once, while Points is empty,
            // and are then cleared, so the centre given on that call fixes them; p0 (10,10) and
            // point (15,12) give offset (5,2), which then follows the centre.
            if (_ent.Points.Count == 0 && _ent.PointsPrev.Count != 0)
            {
                foreach (Point3d p in _ent.PointsPrev)
                {
                    _ent.Points.Add(p0.GetVectorTo(p));
                }
                _ent.PointsPrev.Clear();
            }
            return _ent.Points.Select(v => p0 + v);
        }
    }
}
