/*
 * Builds the drawable parts of a crested leader from a polyline and the stored entity data. For
 * each arrow point, the leader runs at a set angle to a horizontal shelf through the polyline's
 * second vertex, and the builder adds a shelf extension, arrowheads and two text lines above and
 * below that extension. GetEntities is the main path. It disposes and clears the previous output
 * in _ents, turns the stored arrow offsets into absolute points, and calls BuildCrestedLeader to
 * meet each ray with the shelf. It then measures both texts to size the extension and place them
 * by orientation and alignment. Arrow points are stored as vectors from the polyline's first
 * vertex, so moving that vertex carries every arrow with it. MirrorOrientation rebuilds the
 * leaders for the other side and rewrites the polyline's first three vertices and the stored
 * vectors.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Geometry;

using SPDS.NET.Exceptions;
using SPDS.NET.Helpers;

namespace SPDS.NET.Entities {
    public class CrestedLeaderBuilder : BaseEntityBuilder<CrestedLeaderClass> {
        /// <summary>
        /// ArrowSize divided by this gives the arrowhead's half-width, i.e. the sideways offset of
        /// its wing points. This keeps the head's proportions fixed whatever its size.
        /// </summary>
        const double ArrowWidthFactor = 5.67128181;
        public CrestedLeaderBuilder(CrestedLeaderClass ent, double cf) : base(ent, cf) {
            // Every length in this builder (offsets, text height, arrow size, stroke width) is
            // multiplied by this factor. It is cf times the entity's UserScale, and also times the
            // overall scale for annotative entities.
            _cf = cf*ent.UserScale;
            if(ent.Anno) {
                _cf = _cf * SupportClass.GetOverallScale();
            }
        }
        public List<Entity> GetEntities(Polyline pline) {
            double horOffsetVal = _ent.Style.OffsetHorizontal*_cf;
            double textHorOffsetVal = _ent.Style.OffsetHorizontal*_cf;
            // Vertical gap between the shelf and each text line.
            double textOffsetVal = _ent.Style.OffsetVertical*_cf;
            // The returned list is _ents itself. A caller still holding the list from an earlier
            // call will see it emptied and its entities disposed.
            foreach(var item in _ents) {
                item.Dispose();
            }
            _ents.Clear();
            double leaderAngleUp, leaderAngleDown;
            GetAngles(pline, out leaderAngleUp, out leaderAngleDown);
            var points = GetArrowPoints(pline);
            // Each leader has the arrow point and its shelf crossing as vertices. Exactly one
            // leader also gets a third vertex that runs along the shelf to its far end.
            var leaders = BuildCrestedLeader(pline.GetPoint2dAt(1), points,
                                            _ent.LeaderAngle, _ent.Orientation);
            // For Left, BuildCrestedLeader puts the leader with the shelf vertex last, so
            // reversing makes leaders[0] the shelf carrier for both sides. Its EndPoint is then
            // the far shelf end: minimum X for Left, maximum X for Right. Everything below is
            // placed from that end.
            if(_ent.Orientation == OrientationSideEnum.Left) {
                leaders.Reverse();
            }
            _ents.AddRange(leaders);
            // An empty text becomes the literal "null", which is measured and drawn. This keeps
            // GeometricExtents from being taken on an empty string.
            DBText text = new DBText { TextString = _ent.Text1.Length == 0 ? "null" : _ent.Text1,
                                       Height = _ent.TextProps.Height * _cf * 1 };
            // The text style must be set before reading GeometricExtents, because the measured
            // widths depend on the font.
            SupportClass.GetTextStyleIDFromHandle(_ent.TextProps, text);
            var textMaxPoint = text.GeometricExtents.MaxPoint;
            var textMinPoint = text.GeometricExtents.MinPoint;
            double width1 = (textMaxPoint.X - textMinPoint.X);
            DBText text2 = new DBText { TextString = _ent.Text2.Length == 0 ? "null" : _ent.Text2,
                                        Height = _ent.TextProps.Height * _cf * 1 };
            SupportClass.GetTextStyleIDFromHandle(_ent.TextProps, text2);
            var textMaxPoint2 = text2.GeometricExtents.MaxPoint;
            var textMinPoint2 = text2.GeometricExtents.MinPoint;
            double width2 = (textMaxPoint2.X - textMinPoint2.X);
            // The wider text sets the length of the shelf extension, and both lines align within
            // that width.
            double maxWidth = Math.Max(width1, width2);
            double textHorOffsetX = 0;
            double textHorOffsetX2 = 0;
            // Right: the extension runs from the shelf end toward +X over horOffsetVal + maxWidth
            // + textHorOffsetVal. Example, with offsets 2, maxWidth 20 and width1 12, so the
            // extension spans 0..24: Left puts text at 2..14, Center at (20-12+2+2)/2 = 6, i.e.
            // 6..18, and Rigth at 2+20-12 = 10, i.e. 10..22.
            if(_ent.Orientation==OrientationSideEnum.Rigth) {
                switch (_ent.TextAlignment) {
                    case AlignmentSideEnum.Left:
                        textHorOffsetX = horOffsetVal;
                        textHorOffsetX2 = horOffsetVal;
                        break;
                    case AlignmentSideEnum.Center:
                        textHorOffsetX = (maxWidth - width1 + horOffsetVal + textHorOffsetVal) / 2;
                        textHorOffsetX2 = (maxWidth - width2 + horOffsetVal + textHorOffsetVal) / 2;
                        break;
                    case AlignmentSideEnum.Rigth:
                        textHorOffsetX = horOffsetVal + maxWidth - width1;
                        textHorOffsetX2 = horOffsetVal + maxWidth - width2;
                        break;
                }
            } else {
                switch (_ent.TextAlignment) {
                    case AlignmentSideEnum.Left:
                        textHorOffsetX = -textHorOffsetVal - maxWidth;
                        textHorOffsetX2 = -textHorOffsetVal - maxWidth;
                        break;
                    case AlignmentSideEnum.Center:
                        textHorOffsetX = -(maxWidth + horOffsetVal + textHorOffsetVal) / 2 - width1 / 2;
                        textHorOffsetX2 = -(maxWidth + horOffsetVal + textHorOffsetVal) / 2 - width2 / 2;
                        break;
                    case AlignmentSideEnum.Rigth:
                        textHorOffsetX = -horOffsetVal - width1;
                        textHorOffsetX2 = -horOffsetVal - width2;
                        break;
                }
            }
            text.Position = new Point3d(leaders[0].EndPoint.X + textHorOffsetX,
                                        leaders[0].EndPoint.Y + textOffsetVal,
                                        leaders[0].EndPoint.Z);
            // Text2 is moved down by its own measured extents height as well as the gap, so it
            // hangs under the shelf instead of sitting on it.
            text2.Position = new Point3d(leaders[0].EndPoint.X + textHorOffsetX2,
                                         leaders[0].EndPoint.Y - textOffsetVal - (textMaxPoint2.Y - textMinPoint2.Y),
                                         leaders[0].EndPoint.Z);

            // Shelf extension from the shelf end out past the text block; its length matches the
            // spans worked out above.
            Polyline ent1 = new Polyline(2);
            ent1.AddVertexAt(0, SupportClass.Point3DTo2D(leaders[0].EndPoint), 0, 0, 0);
            if (_ent.Orientation == OrientationSideEnum.Rigth) {
                ent1.AddVertexAt(1, new Point2d(leaders[0].EndPoint.X + horOffsetVal + maxWidth + textHorOffsetVal, 
                                                leaders[0].EndPoint.Y), 0, 0, 0);
            } else {
                ent1.AddVertexAt(1, new Point2d(leaders[0].EndPoint.X - horOffsetVal - maxWidth - textHorOffsetVal, 
                                                leaders[0].EndPoint.Y), 0, 0, 0);
            }
            _ents.Add(ent1);
            // Each arrowhead sits at the leader's first vertex, which is the arrow point. The
            // angle of the temporary line toward the shelf crossing rotates the head so its body
            // lies along the leader.
            for(int i = 0; i < leaders.Count; i++) {
                var point = leaders[i].GetPoint3dAt(0);
                using(var l = new Line(point, leaders[i].GetPoint3dAt(1))) {
                    _ents.AddRange(GetArrowEntities(point, l.Angle));
                }
            }
            _ents.Add(text);
            _ents.Add(text2);
            SetEntitiesProps(pline, _ent.Style);
            return _ents;
        }
        /// <summary>
        /// Returns the polyline's first vertex followed by every stored offset added to it. The
        /// first vertex is always included, so the list is never empty.
        /// </summary>
        public List<Point2d> GetArrowPoints(Polyline pline) {
            var p0 = pline.GetPoint2dAt(0);
            // One-time conversion of absolute points held in ArrowPointsOld into offsets from
            // vertex 0. For example, p0 (10,5) and an old point (12,8) give (2,3). The old list is
            // then cleared, so this changes the entity.
            if(_ent.ArrowPoints.Count == 0 && _ent.ArrowPointsOld.Count != 0) {
                foreach(var item in _ent.ArrowPointsOld) {
                    _ent.ArrowPoints.Add(p0.GetVectorTo(item));
                }
                _ent.ArrowPointsOld.Clear();
            }
            var points = new List<Point2d>(_ent.ArrowPoints.Count + 1) { p0 };
            points.AddRange(_ent.ArrowPoints.Select(pv => p0 + pv));
            return points;
        }
        public bool MirrorOrientation(Polyline pline) {
            try {
                // Everything that can throw runs before any change to pline or Orientation. A ray
                // that misses the shelf therefore leaves the geometry and side as they were.
                var points = GetArrowPoints(pline);
                var newOrientation = _ent.Orientation == OrientationSideEnum.Left ? OrientationSideEnum.Rigth : OrientationSideEnum.Left;
                var leaders = BuildCrestedLeader(pline.GetPoint2dAt(1), points, _ent.LeaderAngle, newOrientation);
                using (new DisposableEntityList(leaders.Cast<Entity>().ToList())) {
                    // Picks the leader that carries the third, shelf vertex. The list is not
                    // reversed here, so for Left it is the last one. Its three vertices become the
                    // polyline's arrow point, shelf crossing and shelf end.
                    var pl = newOrientation == OrientationSideEnum.Rigth ? leaders[0] : leaders[leaders.Count - 1];
                    pline.SetPointAt(0, pl.GetPoint2dAt(0));
                    pline.SetPointAt(1, pl.GetPoint2dAt(1));
                    pline.SetPointAt(2, pl.GetPoint2dAt(2));
                    _ent.Orientation = newOrientation;
                    var p0 = pline.GetPoint2dAt(0);
                    _ent.ArrowPoints.Clear();
                    // Offsets are rebuilt from the new vertex 0. Zero-length ones are dropped: the
                    // point that became vertex 0 is among these points, and GetArrowPoints always
                    // adds vertex 0 back.
                    _ent.ArrowPoints.AddRange(points
                        .Select(i => p0.GetVectorTo(i))
                        .Where(i => i.Length > 0));
                }
                // Left and Rigth alignment swap so the text keeps its place relative to the
                // mirrored leaders; Center is unchanged.
                if(_ent.TextAlignment != AlignmentSideEnum.Center) {
                    _ent.TextAlignment = _ent.TextAlignment == AlignmentSideEnum.Left ? AlignmentSideEnum.Rigth : AlignmentSideEnum.Left;
                }
                return true;
            } catch(CrestedLeaderBuildException) {
                return false;
            }
        }
        /// <summary>
        /// Line.Angle is measured from the first vertex to the second. The result goes to the
        /// "down" output when the first vertex is lower, and π minus it to the other. Example:
        /// (0,0) to (1,1) gives down = π/4 and up = 3π/4.
        /// </summary>
        public static void GetAngles(Polyline pline, out double leaderAngleUp, out double leaderAngleDown) {
            using(Line line = new Line(pline.GetPoint3dAt(0), pline.GetPoint3dAt(1))) {
                if(line.StartPoint.Y < line.EndPoint.Y) {
                    leaderAngleDown = line.Angle;
                    leaderAngleUp = Math.PI - line.Angle;

                } else {
                    leaderAngleUp = line.Angle;
                    leaderAngleDown = Math.PI - line.Angle;
                }
            }
        }
        /// <summary>
        /// Right mirrors the angle about the vertical. Example: angle π/3 gives π/3 for Left and
        /// 2π/3 for Right.
        /// </summary>
        public static double GetUpArrowAngle(double angle, OrientationSideEnum orientation) {
            return orientation == OrientationSideEnum.Left ? angle : Math.PI - angle;
        }
        public static double GetDownArrowAngle(double angle, OrientationSideEnum orientation) {
            return orientation == OrientationSideEnum.Left ? Math.PI - angle : angle;
        }
        /// <summary>
        /// points must be non-empty, since the sorted list is indexed at 0 and at Count-1. Throws
        /// CrestedLeaderBuildException when a ray has no crossing with the shelf.
        /// </summary>
        public List<Polyline> BuildCrestedLeader(Point2d leader, List<Point2d> points, double angle,
                                                 OrientationSideEnum orientation) {
            double leaderAngleUp = GetUpArrowAngle(angle, orientation);
            double leaderAngleDown = GetDownArrowAngle(angle, orientation);
            List<Polyline> leaders = new List<Polyline>();
            // A 10-unit horizontal line through the shelf point. The crossing test extends both
            // lines, so only its direction matters.
            using (var line = new Line(SupportClass.Point2DTo3D(leader),
                                       SupportClass.Point3dIncrease(SupportClass.Point2DTo3D(leader), 10.0, 0, 0))) {
                var lines = new List<Polyline>();
                for (int j = 0; j < points.Count; j++) {
                    Point3d p = SupportClass.Point2DTo3D(points[j]);
                    // Points above the shelf use the up angle; points below it, or exactly level
                    // with it, use the down angle.
                    var ang = p.Y > line.StartPoint.Y ? leaderAngleUp : leaderAngleDown;
                    using (var l = new Line(p, SupportClass.Point3dIncrease(p, 10.0, 0, 0))) {
                        l.TransformBy(Matrix3d.Rotation(ang, Vector3d.ZAxis, l.StartPoint));
                        Point3dCollection pc = SupportClass.Intersections(line, l, Intersect.ExtendBoth);
                        // A ray parallel to the shelf, such as a level point with an angle of 0 or
                        // π, has no crossing. The exception reports that point's index and value.
                        if (pc.Count == 0)
                            throw new CrestedLeaderBuildException(CrestedLeaderBuildException.Reasons.NoIntersections, points[j],
                                                                  $"Нет пересечения с полкой из точки №{j} {points[j]}");
                        Polyline pl1 = new Polyline();
                        pl1.AddVertexAt(0, SupportClass.Point3DTo2D(p), 0, 0, 0);
                        pl1.AddVertexAt(1, SupportClass.Point3DTo2D(pc[0]), 0, 0, 0);
                        lines.Add(pl1);
                    }
                }
                // Sorting by where each leader meets the shelf puts the leftmost crossing first
                // and the rightmost last.
                lines.Sort((x, y) => x.GetPoint2dAt(1).X.CompareTo(y.GetPoint2dAt(1).X));
                // The shelf is drawn once, on one leader, spanning from the farthest crossing to
                // the nearest. With a single point, lines[0] is also the last one, so the added
                // vertex repeats its crossing and adds a zero-length segment.
                if (orientation == OrientationSideEnum.Left) {
                    var pl1 = lines[lines.Count - 1];//Find max x end vertex
                    pl1.AddVertexAt(2, lines[0].GetPoint2dAt(1), 0, 0, 0);
                } else {
                    var pl1 = lines[0];//Find min x end vertex
                    pl1.AddVertexAt(2, lines[lines.Count - 1].GetPoint2dAt(1), 0, 0, 0);
                }
                leaders.AddRange(lines);
            }
            return leaders;
        }
        /// <summary>
        /// Shapes are drawn with the tip at pnt and the body toward +X, then rotated about pnt by
        /// angle. A NaN tail, the default, draws no tail line.
        /// </summary>
        public List<Entity> GetArrowEntities(Point3d pnt, double angle, double tail = double.NaN) {
            List<Entity> arrowEntities = new List<Entity>();
            if (!double.IsNaN(tail)) {
                Polyline tailLine = new Polyline();
                tailLine.AddVertexAt(0, SupportClass.Point3DTo2D(pnt), 0, 0, 0);
                tailLine.AddVertexAt(1, new Point2d(pnt.X + tail, pnt.Y), 0, 0, 0);
                tailLine.TransformBy(Matrix3d.Rotation(angle, Vector3d.ZAxis, pnt));
                arrowEntities.Add(tailLine);
            }
            switch (_ent.ArrowType) {
                case ArrowEnum.HalfArrow: {
                    // One-sided head: a filled triangle on the +Y side of the shaft only.
                    Polyline halfArrow = new Polyline();
                    halfArrow.AddVertexAt(0, SupportClass.Point3DTo2D(pnt), 0, 0, 0);
                    halfArrow.AddVertexAt(1, new Point2d(pnt.X + _ent.ArrowSize * _cf, pnt.Y + _ent.ArrowSize / ArrowWidthFactor * _cf), 0, 0, 0);
                    halfArrow.AddVertexAt(2, new Point2d(pnt.X + _ent.ArrowSize * _cf, pnt.Y), 0, 0, 0);
                    halfArrow.TransformBy(Matrix3d.Rotation(angle, Vector3d.ZAxis, pnt));
                    arrowEntities.Add(halfArrow);
                    arrowEntities.Add(CreateSolidHatch(halfArrow, 0));
                    break;
                }
                case ArrowEnum.Point: {
                    // A diamond centred on pnt and left unrotated. Its hatch gets a non-zero bulge
                    // on every edge, so the fill is bounded by arcs while the outline stays
                    // straight-edged.
                    Polyline polyline1 = new Polyline();
                    polyline1.AddVertexAt(0, new Point2d(pnt.X + _ent.ArrowSize * _cf / 2, pnt.Y), 0, 0, 0);
                    polyline1.AddVertexAt(1, new Point2d(pnt.X, pnt.Y + _ent.ArrowSize * _cf / 2), 0, 0, 0);
                    polyline1.AddVertexAt(2, new Point2d(pnt.X - _ent.ArrowSize * _cf / 2, pnt.Y), 0, 0, 0);
                    polyline1.AddVertexAt(3, new Point2d(pnt.X, pnt.Y - _ent.ArrowSize * _cf / 2), 0, 0, 0);
                    arrowEntities.Add(polyline1);
                    arrowEntities.Add(CreateSolidHatch(polyline1, 0.4143));
                    break;
                }
                case ArrowEnum.Resection: {
                    // A short stroke of length ArrowSize at 45° to the leader through pnt, given
                    // width 0.3 times the scale factor.
                    Polyline polyline2 = new Polyline();
                    polyline2.AddVertexAt(0, new Point2d(pnt.X + Math.Sin(Math.PI / 4) * _ent.ArrowSize * _cf / 2,
                                                         pnt.Y + Math.Sin(Math.PI / 4) * _ent.ArrowSize * _cf / 2), 0, 0, 0);
                    polyline2.AddVertexAt(1, new Point2d(pnt.X - Math.Sin(Math.PI / 4) * _ent.ArrowSize * _cf / 2,
                                                         pnt.Y - Math.Sin(Math.PI / 4) * _ent.ArrowSize * _cf / 2), 0, 0, 0);
                    polyline2.SetStartWidthAt(0, 0.3 * _cf);
                    polyline2.SetEndWidthAt(0, 0.3 * _cf);
                    polyline2.TransformBy(Matrix3d.Rotation(angle, Vector3d.ZAxis, pnt));
                    arrowEntities.Add(polyline2);
                    break;
                }
                case ArrowEnum.Angle: {
                    // An open 90° chevron with its legs ArrowSize/2 along and across the leader.
                    Polyline polyline3 = new Polyline();
                    polyline3.AddVertexAt(0, new Point2d(pnt.X + _ent.ArrowSize * _cf / 2, pnt.Y + _ent.ArrowSize / 2 * _cf), 0, 0, 0);
                    polyline3.AddVertexAt(1, SupportClass.Point3DTo2D(pnt), 0, 0, 0);
                    polyline3.AddVertexAt(2, new Point2d(pnt.X + _ent.ArrowSize * _cf / 2, pnt.Y - _ent.ArrowSize / 2 * _cf), 0, 0, 0);
                    polyline3.Closed = false;
                    polyline3.TransformBy(Matrix3d.Rotation(angle, Vector3d.ZAxis, pnt));
                    arrowEntities.Add(polyline3);
                    break;
                }
                case ArrowEnum.Arrow: {
                    Polyline arrow = new Polyline();
                    arrow.AddVertexAt(0, SupportClass.Point3DTo2D(pnt), 0, 0, 0);
                    arrow.AddVertexAt(1, new Point2d(pnt.X + _ent.ArrowSize * _cf, pnt.Y + _ent.ArrowSize / ArrowWidthFactor * _cf), 0, 0, 0);
                    arrow.AddVertexAt(2, new Point2d(pnt.X + _ent.ArrowSize * _cf, pnt.Y - _ent.ArrowSize / ArrowWidthFactor * _cf), 0, 0, 0);
                    arrow.Closed = true;
                    arrow.TransformBy(Matrix3d.Rotation(angle, Vector3d.ZAxis, pnt));
                    arrowEntities.Add(arrow);
                    arrowEntities.Add(CreateSolidHatch(arrow, 0));
                    break;
                }
                case ArrowEnum.OpenArrow: {
                    Polyline polyline4 = new Polyline();
                    polyline4.AddVertexAt(0, new Point2d(pnt.X + _ent.ArrowSize * _cf, pnt.Y + _ent.ArrowSize / ArrowWidthFactor * _cf), 0, 0, 0);
                    polyline4.AddVertexAt(1, SupportClass.Point3DTo2D(pnt), 0, 0, 0);
                    polyline4.AddVertexAt(2, new Point2d(pnt.X + _ent.ArrowSize * _cf, pnt.Y - _ent.ArrowSize / ArrowWidthFactor * _cf), 0, 0, 0);
                    polyline4.Closed = false;
                    polyline4.TransformBy(Matrix3d.Rotation(angle, Vector3d.ZAxis, pnt));
                    arrowEntities.Add(polyline4);
                    break;
                }
                case ArrowEnum.CloseArrow: {
                    Polyline polyline5 = new Polyline();
                    polyline5.AddVertexAt(0, new Point2d(pnt.X + _ent.ArrowSize * _cf, pnt.Y + _ent.ArrowSize / ArrowWidthFactor * _cf), 0, 0, 0);
                    polyline5.AddVertexAt(1, SupportClass.Point3DTo2D(pnt), 0, 0, 0);
                    polyline5.AddVertexAt(2, new Point2d(pnt.X + _ent.ArrowSize * _cf, pnt.Y - _ent.ArrowSize / ArrowWidthFactor * _cf), 0, 0, 0);
                    polyline5.Closed = true;
                    polyline5.TransformBy(Matrix3d.Rotation(angle, Vector3d.ZAxis, pnt));
                    arrowEntities.Add(polyline5);
                    break;
                }
                // No head is drawn; the list holds only the tail, if one was requested.
                case ArrowEnum.None: {
                    break;
                }
            }
            return arrowEntities;
        }
        /// <summary>
        /// Repeats the first vertex to close the loop, giving one more point than bulges. That is
        /// one bulge per edge, and the same bulge is used on every edge.
        /// </summary>
        private static Hatch CreateSolidHatch(Polyline outline, double bulge) {
            Point2dCollection pts = new Point2dCollection();
            DoubleCollection bulges = new DoubleCollection();
            for (int i = 0; i < outline.NumberOfVertices; i++) {
                pts.Add(outline.GetPoint2dAt(i));
                bulges.Add(bulge);
            }
            pts.Add(outline.GetPoint2dAt(0));
            Hatch hatch = new Hatch() { PatternScale = 1 };
            hatch.SetHatchPattern(HatchPatternType.PreDefined, "SOLID");
            hatch.AppendLoop(HatchLoopTypes.Default, pts, bulges);
            return hatch;
        }
    }
}
