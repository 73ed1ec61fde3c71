/*
 * Turns a source Line or lightweight Polyline into a list of new entities: a polyline copy of the
 * curve, followed by the marker geometry chosen for its start and its end. The constructor folds
 * the user scale into _cf, and for annotative objects an overall scale as well, before GetEntities
 * runs. GetEntities takes the outward direction at each end from the segment that meets it. It
 * draws the chosen shape in a local frame whose origin is the end point, then rotates it into
 * place about the Z axis. Filled shapes are built as throwaway polylines whose points and bulges
 * become the loop of a solid hatch, and only the hatch is kept. Everything is appended to the
 * inherited _ents list, which is returned after SetEntitiesProps runs.
 */
using System;
using System.Collections.Generic;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Geometry;

namespace SPDS.NET.Entities
{
    /// <summary>
    /// Builder for EndMarkerClass objects. The marker kinds, the sizes (A1 and B1 for the start, A2
    /// and B2 for the end) and the Style all come from the wrapped _ent, and the output accumulates
    /// in the inherited _ents list.
    /// </summary>
    public class EndMarkerBuilder : BaseEntityBuilder<EndMarkerClass>
    {
        /// <summary>
        /// The base constructor runs first and receives the raw cf. Only afterwards is _cf
        /// reassigned in this body, so the base constructor never sees the user or annotative
        /// scale.
        /// </summary>
        public EndMarkerBuilder(EndMarkerClass ent, double cf) : base(ent, cf)
        {
            // With cf 2 and UserScale 1.5, _cf becomes 3.
            _cf = cf*ent.UserScale;
            if (ent.Anno)
            {
                // For annotative entities the value is multiplied once more by whatever
                // SupportClass.GetOverallScale returns; if that were 4, the 3 above would become
                // 12.
                _cf *= SupportClass.GetOverallScale();
            }
        }

        /// <summary>
        /// Appends the copy of curve and the two end markers to _ents and returns that same list.
        /// Only Polyline and Line inputs produce output. Any other curve type, or a polyline with
        /// fewer than two vertices, returns _ents untouched and also skips SetEntitiesProps. The
        /// method never clears _ents, so a second call on the same instance leaves both sets in the
        /// list. A marker kind that no switch case matches adds nothing for that end.
        /// </summary>
        public List<Entity> GetEntities(Curve curve)
        {
            // ps* hold the two end points where the markers are anchored. pb* hold the
            // neighbouring point just inside each end, and the segment from pb to ps gives the
            // outward direction there.
            Point3d psStart, psEnd, pbStart, pbEnd;

            // A Polyline is handled here and a Line in the next branch. Both branches leave an
            // equivalent polyline copy in _ents and fill all four points before the marker code
            // reads them.
            if (curve is Polyline)
            {
                var curvePoly = curve as Polyline;
                // A polyline with zero or one vertex has no segment and no vertex 1 to take a
                // direction from.
                if (curvePoly.NumberOfVertices <= 1)
                {
                    // This returns without adding anything, and SetEntitiesProps is not called.
                    return _ents;
                }

                // StartPoint and EndPoint are the first and last vertices, where the start and end
                // markers are drawn.
                psStart = curvePoly.StartPoint;
                psEnd = curvePoly.EndPoint;
                // Vertex 1 is the second vertex, so the start direction runs from it toward the
                // first vertex. For the vertices (0,0), (10,0), (10,5) this is (10,0), which gives
                // an outward direction along −X at the start.
                pbStart = curvePoly.GetPoint3dAt(1);
                // Index NumberOfVertices − 2 is the next-to-last vertex. In the same example it is
                // index 1, (10,0), so the end direction points from (10,0) to (10,5), along +Y.
                // With exactly two vertices, pbStart is the end point and pbEnd the start point,
                // which matches the Line branch.
                pbEnd = curvePoly.GetPoint3dAt(curvePoly.NumberOfVertices - 2);
                // The copy keeps each vertex's position, bulge and start and end widths, so arcs
                // and tapered segments survive in the output.
                var plNew = new Polyline(curvePoly.NumberOfVertices);
                for (var i = 0; i < curvePoly.NumberOfVertices; i++)
                {
                    plNew.AddVertexAt(i, curvePoly.GetPoint2dAt(i), curvePoly.GetBulgeAt(i), curvePoly.GetStartWidthAt(i),
                        curvePoly.GetEndWidthAt(i));
                }
                // Of the source's entity properties, only the linetype is copied onto the copy
                // here.
                plNew.LinetypeId = curvePoly.LinetypeId;
                // The copy is appended before any marker, so within this call it comes ahead of
                // the marker entities in _ents.
                _ents.Add(plNew);
            }
            else if (curve is Line)
            {
                // A Line carries no bulges or widths, so its copy is a plain straight polyline.
                var curveLine = curve as Line;
                psStart = curveLine.StartPoint;
                psEnd = curveLine.EndPoint;
                // For a Line, the inner neighbour of each end is simply the other end. The start
                // direction runs from EndPoint to StartPoint, and the end direction from
                // StartPoint to EndPoint.
                pbStart = curveLine.EndPoint;
                pbEnd = curveLine.StartPoint;
                var pl = new Polyline(2);
                // The two vertices get zero bulge and zero width, giving a single straight segment
                // between the line's ends.
                pl.AddVertexAt(0, SupportClass.Point3DTo2D(curveLine.StartPoint), 0, 0, 0);
                pl.AddVertexAt(1, SupportClass.Point3DTo2D(curveLine.EndPoint), 0, 0, 0);
                pl.LinetypeId = curveLine.LinetypeId;
                // As in the polyline branch, the copy enters _ents ahead of the markers.
                _ents.Add(pl);
            }
            else return _ents;

            // lineStart and lineEnd are temporary lines used only for their Angle, the direction
            // angle in the XY plane from the inner point to the end point. They are never added to
            // _ents, and the using blocks dispose of them once both markers are drawn.
            using (var lineStart = new Line(pbStart, psStart))
            {
                // lineStart runs against the curve's direction of travel and lineEnd runs along
                // it, so both angles point away from the curve body.
                using (var lineEnd = new Line(pbEnd, psEnd))
                {
                    // p and s are the two marker dimensions for the start: A1 and B1 multiplied by
                    // the inherited Scale. The hooks, Hoop and AnchorStrain use s as well as p.
                    // The other shapes use p alone, and some also use fixed multiples of Scale.
                    Double p = _ent.A1*Scale;
                    Double s = _ent.B1*Scale;
                    // curveAngle points outward, away from the curve. A rotation by curveAngle
                    // maps local +X outward, while a rotation by curveAngle ± π maps local +X back
                    // along the curve. The shapes below use one or the other.
                    Double curveAngle = lineStart.Angle;
                    // Every start shape is built around this point, and every rotation below is
                    // taken about it, so the end point stays fixed while the shape turns.
                    Point3d point = psStart;

                    // Each case builds its shape, appends it to _ents and breaks. A StartType that
                    // no case matches leaves the start without a marker.
                    switch (_ent.StartType)
                    {
                        // HookLeft is a semicircle of diameter p followed by a straight leg of
                        // length s. Example at the start of (0,0), (10,0), (10,5) with p = 2 and s
                        // = 5: curveAngle is π, so the total rotation is 2π and the vertices stay
                        // at (0,0), (0,−2) and (5,−2). The arc bulges out past x = 0, and the leg
                        // runs back beside the curve, 2 units to its left when facing outward.
                        case EndMarkerTypeEnum.HookLeft:
                            var pline1 = new Polyline();
                            pline1.SetPropertiesFrom(curve);
                            // A bulge is the tangent of a quarter of the arc's included angle, so
                            // tan(π/4) = 1 makes this first segment a 180° arc. The positive sign
                            // makes it counter-clockwise.
                            pline1.AddVertexAt(0, SupportClass.Point3DTo2D(point), Math.Tan(Math.PI*0.25), 0, 0);
                            pline1.AddVertexAt(1, SupportClass.Point2dIncrease(point, 0, -p), 0, 0, 0);
                            pline1.AddVertexAt(2, SupportClass.Point2dIncrease(point, s, -p), 0, 0, 0);
                            // Adding π turns local +X back along the curve and turns local −Y to
                            // the left of the outward direction.
                            pline1.TransformBy(Matrix3d.Rotation(curveAngle + Math.PI, Vector3d.ZAxis, point));
                            _ents.Add(pline1);
                            break;
                        // HookRight mirrors HookLeft. The bulge −1 turns the semicircle clockwise,
                        // and the +p offsets put the hook on the right of the outward direction
                        // after the same curveAngle + π rotation.
                        case EndMarkerTypeEnum.HookRight:
                            var pline2 = new Polyline();
                            pline2.SetPropertiesFrom(curve);
                            pline2.AddVertexAt(0, SupportClass.Point3DTo2D(point), -Math.Tan(Math.PI*0.25), 0, 0);
                            pline2.AddVertexAt(1, SupportClass.Point2dIncrease(point, 0, p), 0, 0, 0);
                            pline2.AddVertexAt(2, SupportClass.Point2dIncrease(point, s, p), 0, 0, 0);
                            pline2.TransformBy(Matrix3d.Rotation(curveAngle + Math.PI, Vector3d.ZAxis, point));
                            _ents.Add(pline2);
                            break;
                        // FoldLeft is a single tick of length p from the end point along local +Y.
                        // Rotating by curveAngle makes it perpendicular to the curve, on the left
                        // of the outward direction. At the example start (curveAngle π, p = 2) it
                        // runs from (0,0) to (0,−2).
                        case EndMarkerTypeEnum.FoldLeft:
                            var pline3 = new Polyline();
                            pline3.SetPropertiesFrom(curve);
                            pline3.AddVertexAt(0, SupportClass.Point3DTo2D(point), 0, 0, 0);
                            pline3.AddVertexAt(1, SupportClass.Point2dIncrease(point, 0, p), 0, 0, 0);
                            pline3.TransformBy(Matrix3d.Rotation(curveAngle, Vector3d.ZAxis, point));
                            _ents.Add(pline3);
                            break;
                        // FoldRight is the same tick on the other side, using −p.
                        case EndMarkerTypeEnum.FoldRight:
                            var pline4 = new Polyline();
                            pline4.SetPropertiesFrom(curve);
                            pline4.AddVertexAt(0, SupportClass.Point3DTo2D(point), 0, 0, 0);
                            pline4.AddVertexAt(1, SupportClass.Point2dIncrease(point, 0, -p), 0, 0, 0);
                            pline4.TransformBy(Matrix3d.Rotation(curveAngle, Vector3d.ZAxis, point));
                            _ents.Add(pline4);
                            break;
                        // Fold45Left turns the tick a further 45°, so it points at curveAngle +
                        // 135° and leans back over the curve rather than standing square to it.
                        case EndMarkerTypeEnum.Fold45Left:
                            var pline5 = new Polyline();
                            pline5.SetPropertiesFrom(curve);
                            pline5.AddVertexAt(0, SupportClass.Point3DTo2D(point), 0, 0, 0);
                            pline5.AddVertexAt(1, SupportClass.Point2dIncrease(point, 0, p), 0, 0, 0);
                            pline5.TransformBy(Matrix3d.Rotation(curveAngle + Math.PI*0.25, Vector3d.ZAxis, point));
                            _ents.Add(pline5);
                            break;
                        // Fold45Right rotates the −p tick by curveAngle − 45°, so it points at
                        // curveAngle − 135°, the mirror image of Fold45Left.
                        case EndMarkerTypeEnum.Fold45Right:
                            var pline6 = new Polyline();
                            pline6.SetPropertiesFrom(curve);
                            pline6.AddVertexAt(0, SupportClass.Point3DTo2D(point), 0, 0, 0);
                            pline6.AddVertexAt(1, SupportClass.Point2dIncrease(point, 0, -p), 0, 0, 0);
                            pline6.TransformBy(Matrix3d.Rotation(curveAngle - Math.PI*0.25, Vector3d.ZAxis, point));
                            _ents.Add(pline6);
                            break;
                        // FoldTo joins two bulge-1 semicircles between the points p/2 either side
                        // of the end. Together they make a full circle of diameter p centred on
                        // the end point. No rotation is applied because a centred circle looks the
                        // same at any angle.
                        case EndMarkerTypeEnum.FoldTo:
                            var pline7 = new Polyline();
                            pline7.SetPropertiesFrom(curve);
                            pline7.AddVertexAt(0, SupportClass.Point2dIncrease(point, -p/2, 0), 1, 0, 0);
                            pline7.AddVertexAt(1, SupportClass.Point2dIncrease(point, p/2, 0), 1, 0, 0);
                            pline7.AddVertexAt(2, SupportClass.Point2dIncrease(point, -p/2, 0), 1, 0, 0);
                            _ents.Add(pline7);
                            break;
                        // FoldOfType1 fills that same centred circle. The polyline only carries
                        // the boundary and is disposed when the block ends; a SOLID hatch built
                        // from its points and bulges is what goes into _ents. The third vertex
                        // repeats the first, closing the loop.
                        case EndMarkerTypeEnum.FoldOfType1:
                            using (var pline8 = new Polyline())
                            {
                                pline8.SetPropertiesFrom(curve);
                                pline8.AddVertexAt(0, SupportClass.Point2dIncrease(point, -p/2, 0), 1, 0, 0);
                                pline8.AddVertexAt(1, SupportClass.Point2dIncrease(point, p/2, 0), 1, 0, 0);
                                pline8.AddVertexAt(2, SupportClass.Point2dIncrease(point, -p/2, 0), 0, 0, 0);
                                // Points and bulges are read back in vertex order, so each point
                                // in the loop is paired with the bulge of the segment that starts
                                // at it.
                                var points = new Point2dCollection {pline8.GetPoint2dAt(0), pline8.GetPoint2dAt(1), pline8.GetPoint2dAt(2)};
                                var bulge = new DoubleCollection {pline8.GetBulgeAt(0), pline8.GetBulgeAt(1), pline8.GetBulgeAt(2)};
                                // The hatch gets no SetPropertiesFrom call of its own; only the
                                // temporary boundary polyline received the curve's properties.
                                var hatch = new Hatch {PatternScale = 1d};
                                hatch.SetHatchPattern(HatchPatternType.PreDefined, "SOLID");
                                // The loop is appended as an ordinary boundary from the copied
                                // collections. The hatch keeps those values, so disposing the
                                // polyline afterwards leaves it intact.
                                hatch.AppendLoop(HatchLoopTypes.Default, points, bulge);
                                _ents.Add(hatch);
                            }
                            break;
                        // FoldOfType2 draws two segments of length p centred on the end, one
                        // rotated +45° and one −45°. They cross each other at right angles,
                        // forming an X over the end point with each arm at 45° to the curve.
                        case EndMarkerTypeEnum.FoldOfType2:
                            var pline9 = new Polyline(2);
                            pline9.SetPropertiesFrom(curve);
                            pline9.AddVertexAt(0, SupportClass.Point2dIncrease(point, 0, -p/2), 0, 0, 0);
                            pline9.AddVertexAt(1, SupportClass.Point2dIncrease(point, 0, p/2), 0, 0, 0);
                            pline9.TransformBy(Matrix3d.Rotation(curveAngle + Math.PI*0.25, Vector3d.ZAxis, point));
                            _ents.Add(pline9);
                            var pline10 = new Polyline(2);
                            pline10.SetPropertiesFrom(curve);
                            pline10.AddVertexAt(0, SupportClass.Point2dIncrease(point, 0, -p/2), 0, 0, 0);
                            pline10.AddVertexAt(1, SupportClass.Point2dIncrease(point, 0, p/2), 0, 0, 0);
                            pline10.TransformBy(Matrix3d.Rotation(curveAngle - Math.PI*0.25, Vector3d.ZAxis, point));
                            _ents.Add(pline10);
                            break;
                        // Plate is a segment of length p centred on the end. After the extra 90°
                        // it lies square to the curve; for p = 2 it spans 1 unit on each side of
                        // the end.
                        case EndMarkerTypeEnum.Plate:
                            var pline11 = new Polyline(2);
                            pline11.SetPropertiesFrom(curve);
                            pline11.AddVertexAt(0, SupportClass.Point2dIncrease(point, -p/2, 0), 0, 0, 0);
                            pline11.AddVertexAt(1, SupportClass.Point2dIncrease(point, p/2, 0), 0, 0, 0);
                            pline11.TransformBy(Matrix3d.Rotation(curveAngle + Math.PI*0.5, Vector3d.ZAxis, point));
                            _ents.Add(pline11);
                            break;
                        // Hoop is a cross-bar of length p drawn at local x = −s. After rotating by
                        // curveAngle it sits s back from the end, across the curve.
                        case EndMarkerTypeEnum.Hoop:
                            var pline12 = new Polyline(2);
                            pline12.SetPropertiesFrom(curve);
                            pline12.AddVertexAt(0, SupportClass.Point2dIncrease(point, -s, -p/2), 0, 0, 0);
                            pline12.AddVertexAt(1, SupportClass.Point2dIncrease(point, -s, p/2), 0, 0, 0);
                            pline12.TransformBy(Matrix3d.Rotation(curveAngle, Vector3d.ZAxis, point));
                            _ents.Add(pline12);
                            break;
                        // AnchorStrain draws the Hoop cross-bar plus two lines from its ends to a
                        // point p further back along the curve. The result is a triangle whose
                        // apex lies at distance s + p from the end, built from three separate
                        // two-vertex polylines.
                        case EndMarkerTypeEnum.AnchorStrain:
                            var pline13 = new Polyline(2);
                            pline13.SetPropertiesFrom(curve);
                            pline13.AddVertexAt(0, SupportClass.Point2dIncrease(point, -s, -p/2), 0, 0, 0);
                            pline13.AddVertexAt(1, SupportClass.Point2dIncrease(point, -s, p/2), 0, 0, 0);
                            pline13.TransformBy(Matrix3d.Rotation(curveAngle, Vector3d.ZAxis, point));
                            _ents.Add(pline13);

                            // Both slanted lines share the vertex at local (−s − p, 0), which is
                            // where the triangle closes.
                            var pline14 = new Polyline(2);
                            pline14.SetPropertiesFrom(curve);
                            pline14.AddVertexAt(0, SupportClass.Point2dIncrease(point, -s, -p/2), 0, 0, 0);
                            pline14.AddVertexAt(1, SupportClass.Point2dIncrease(point, -s - p, 0), 0, 0, 0);
                            pline14.TransformBy(Matrix3d.Rotation(curveAngle, Vector3d.ZAxis, point));
                            _ents.Add(pline14);
                            var pline15 = new Polyline(2);
                            pline15.SetPropertiesFrom(curve);
                            pline15.AddVertexAt(0, SupportClass.Point2dIncrease(point, -s, p/2), 0, 0, 0);
                            pline15.AddVertexAt(1, SupportClass.Point2dIncrease(point, -s - p, 0), 0, 0, 0);
                            pline15.TransformBy(Matrix3d.Rotation(curveAngle, Vector3d.ZAxis, point));
                            _ents.Add(pline15);
                            break;
                        // AnchorSealed places a cross-bar of length p a distance p beyond the end:
                        // local x = +p, with the rotation by curveAngle sending +X outward. Two
                        // lines join the bar's ends back to the end point, forming a triangle with
                        // its apex on the end.
                        case EndMarkerTypeEnum.AnchorSealed:
                            var pline16 = new Polyline(2);
                            pline16.SetPropertiesFrom(curve);
                            pline16.AddVertexAt(0, SupportClass.Point2dIncrease(point, p, -p/2), 0, 0, 0);
                            pline16.AddVertexAt(1, SupportClass.Point2dIncrease(point, p, p/2), 0, 0, 0);
                            pline16.TransformBy(Matrix3d.Rotation(curveAngle, Vector3d.ZAxis, point));
                            _ents.Add(pline16);
                            // The two slanted lines end at local (0,0), which is the end point
                            // itself after rotation.
                            var pline17 = new Polyline(2);
                            pline17.SetPropertiesFrom(curve);
                            pline17.AddVertexAt(0, SupportClass.Point2dIncrease(point, p, -p/2), 0, 0, 0);
                            pline17.AddVertexAt(1, SupportClass.Point2dIncrease(point, 0, 0), 0, 0, 0);
                            pline17.TransformBy(Matrix3d.Rotation(curveAngle, Vector3d.ZAxis, point));
                            _ents.Add(pline17);
                            var pline18 = new Polyline(2);
                            pline18.SetPropertiesFrom(curve);
                            pline18.AddVertexAt(0, SupportClass.Point2dIncrease(point, p, p/2), 0, 0, 0);
                            pline18.AddVertexAt(1, SupportClass.Point2dIncrease(point, 0, 0), 0, 0, 0);
                            pline18.TransformBy(Matrix3d.Rotation(curveAngle, Vector3d.ZAxis, point));
                            _ents.Add(pline18);
                            break;
                        // Break is a wavy stroke of total length p across the end, tilted so that
                        // it lies 30° off the perpendicular to the curve.
                        case EndMarkerTypeEnum.Break:
                            var pline19 = new Polyline(3);
                            pline19.SetPropertiesFrom(curve);
                            // Bulges of ±tan(π/6) ≈ 0.577 make each half a 120° arc, and the
                            // alternating signs curve the halves opposite ways into an S. For p =
                            // 2, each half spans a chord of 1 with radius 1/√3 ≈ 0.577.
                            pline19.AddVertexAt(0, SupportClass.Point2dIncrease(point, 0, -p/2), Math.Tan(Math.PI/6), 0, 0);
                            pline19.AddVertexAt(1, SupportClass.Point2dIncrease(point, 0, 0), -Math.Tan(Math.PI/6), 0, 0);
                            pline19.AddVertexAt(2, SupportClass.Point2dIncrease(point, 0, p/2), -Math.Tan(Math.PI/6), 0, 0);
                            pline19.TransformBy(Matrix3d.Rotation(curveAngle - Math.PI/6, Vector3d.ZAxis, point));
                            _ents.Add(pline19);
                            break;
                        // Circle is made of two semicircles through the end point and the point p
                        // behind it in local coordinates. Rotating by curveAngle − π turns local
                        // −X outward, so the outline has diameter p, touches the end point and
                        // lies beyond the end. For p = 2 at the example start, its centre is at
                        // (−1,0).
                        case EndMarkerTypeEnum.Circle:
                            var pline20 = new Polyline(3);
                            pline20.SetPropertiesFrom(curve);
                            pline20.AddVertexAt(0, SupportClass.Point2dIncrease(point, 0, 0), 1, 0, 0);
                            pline20.AddVertexAt(1, SupportClass.Point2dIncrease(point, -p, 0), 1, 0, 0);
                            pline20.AddVertexAt(2, SupportClass.Point2dIncrease(point, 0, 0), 0, 0, 0);
                            pline20.TransformBy(Matrix3d.Rotation(curveAngle - Math.PI, Vector3d.ZAxis, point));
                            _ents.Add(pline20);
                            break;
                        // CircleFilled fills that same circle with a SOLID hatch.
                        case EndMarkerTypeEnum.CircleFilled:
                            using (var pline21 = new Polyline())
                            {
                                pline21.SetPropertiesFrom(curve);
                                pline21.AddVertexAt(0, SupportClass.Point2dIncrease(point, 0, 0), 1, 0, 0);
                                pline21.AddVertexAt(1, SupportClass.Point2dIncrease(point, -p, 0), 1, 0, 0);
                                pline21.AddVertexAt(2, SupportClass.Point2dIncrease(point, 0, 0), 0, 0, 0);
                                // Here the boundary is rotated before its points are read. Unlike
                                // FoldOfType1, this circle is off-centre, so its position depends
                                // on the direction.
                                pline21.TransformBy(Matrix3d.Rotation(curveAngle - Math.PI, Vector3d.ZAxis, point));
                                var points = new Point2dCollection { pline21.GetPoint2dAt(0), pline21.GetPoint2dAt(1), pline21.GetPoint2dAt(2) };
                                var bulge = new DoubleCollection { pline21.GetBulgeAt(0), pline21.GetBulgeAt(1), pline21.GetBulgeAt(2) };
                                var hatch = new Hatch { PatternScale = 1d };
                                hatch.SetHatchPattern(HatchPatternType.PreDefined, "SOLID");
                                hatch.AppendLoop(HatchLoopTypes.Default, points, bulge);
                                _ents.Add(hatch);
                            }
                            break;
                        // Square is a closed p × p outline with one side centred on the end point;
                        // the fifth vertex repeats the first to close it. After the curveAngle − π
                        // rotation it lies beyond the end. For p = 2 at the example start it spans
                        // x from −2 to 0 and y from −1 to 1.
                        case EndMarkerTypeEnum.Square:
                            var pline22 = new Polyline();
                            pline22.SetPropertiesFrom(curve);
                            pline22.AddVertexAt(0, SupportClass.Point2dIncrease(point, 0, p/2), 0, 0, 0);
                            pline22.AddVertexAt(1, SupportClass.Point2dIncrease(point, -p, p/2), 0, 0, 0);
                            pline22.AddVertexAt(2, SupportClass.Point2dIncrease(point, -p, -p/2), 0, 0, 0);
                            pline22.AddVertexAt(3, SupportClass.Point2dIncrease(point, 0, -p/2), 0, 0, 0);
                            pline22.AddVertexAt(4, SupportClass.Point2dIncrease(point, 0, p/2), 0, 0, 0);
                            pline22.TransformBy(Matrix3d.Rotation(curveAngle - Math.PI, Vector3d.ZAxis, point));
                            _ents.Add(pline22);
                            break;
                        // SquareFilled uses that square as the boundary of a SOLID hatch, with
                        // five points and five zero bulges.
                        case EndMarkerTypeEnum.SquareFilled:
                            using (var pline23 = new Polyline())
                            {
                                pline23.SetPropertiesFrom(curve);
                                pline23.AddVertexAt(0, SupportClass.Point2dIncrease(point, 0, p/2), 0, 0, 0);
                                pline23.AddVertexAt(1, SupportClass.Point2dIncrease(point, -p, p/2), 0, 0, 0);
                                pline23.AddVertexAt(2, SupportClass.Point2dIncrease(point, -p, -p/2), 0, 0, 0);
                                pline23.AddVertexAt(3, SupportClass.Point2dIncrease(point, 0, -p/2), 0, 0, 0);
                                pline23.AddVertexAt(4, SupportClass.Point2dIncrease(point, 0, p/2), 0, 0, 0);
                                pline23.TransformBy(Matrix3d.Rotation(curveAngle - Math.PI, Vector3d.ZAxis, point));
                                var points = new Point2dCollection { pline23.GetPoint2dAt(0), pline23.GetPoint2dAt(1), pline23.GetPoint2dAt(2), pline23.GetPoint2dAt(3), pline23.GetPoint2dAt(4) };
                                var bulge = new DoubleCollection { pline23.GetBulgeAt(0), pline23.GetBulgeAt(1), pline23.GetBulgeAt(2), pline23.GetBulgeAt(3), pline23.GetBulgeAt(4) };
                                var hatch = new Hatch { PatternScale = 1d };
                                hatch.SetHatchPattern(HatchPatternType.PreDefined, "SOLID");
                                hatch.AppendLoop(HatchLoopTypes.Default, points, bulge);
                                _ents.Add(hatch);
                            }
                            break;
                        // TriangleIn puts its apex on the end point and a base of length p at
                        // distance p beyond it, so the triangle widens away from the curve.
                        case EndMarkerTypeEnum.TriangleIn:
                            var pline24 = new Polyline();
                            pline24.SetPropertiesFrom(curve);
                            pline24.AddVertexAt(0, SupportClass.Point2dIncrease(point, 0, 0), 0, 0, 0);
                            pline24.AddVertexAt(1, SupportClass.Point2dIncrease(point, -p, -p/2), 0, 0, 0);
                            pline24.AddVertexAt(2, SupportClass.Point2dIncrease(point, -p, p/2), 0, 0, 0);
                            pline24.AddVertexAt(3, SupportClass.Point2dIncrease(point, 0, 0), 0, 0, 0);
                            pline24.TransformBy(Matrix3d.Rotation(curveAngle - Math.PI, Vector3d.ZAxis, point));
                            _ents.Add(pline24);
                            break;
                        // TriangleInFilled uses that triangle as a SOLID hatch boundary of four
                        // points, the last repeating the first.
                        case EndMarkerTypeEnum.TriangleInFilled:
                            using (var pline25 = new Polyline())
                            {
                                pline25.SetPropertiesFrom(curve);
                                pline25.AddVertexAt(0, SupportClass.Point2dIncrease(point, 0, 0), 0, 0, 0);
                                pline25.AddVertexAt(1, SupportClass.Point2dIncrease(point, -p, -p/2), 0, 0, 0);
                                pline25.AddVertexAt(2, SupportClass.Point2dIncrease(point, -p, p/2), 0, 0, 0);
                                pline25.AddVertexAt(3, SupportClass.Point2dIncrease(point, 0, 0), 0, 0, 0);
                                pline25.TransformBy(Matrix3d.Rotation(curveAngle - Math.PI, Vector3d.ZAxis, point));
                                var points = new Point2dCollection { pline25.GetPoint2dAt(0), pline25.GetPoint2dAt(1), pline25.GetPoint2dAt(2), pline25.GetPoint2dAt(3) };
                                var bulge = new DoubleCollection { pline25.GetBulgeAt(0), pline25.GetBulgeAt(1), pline25.GetBulgeAt(2), pline25.GetBulgeAt(3) };
                                var hatch = new Hatch { PatternScale = 1d };
                                hatch.SetHatchPattern(HatchPatternType.PreDefined, "SOLID");
                                hatch.AppendLoop(HatchLoopTypes.Default, points, bulge);
                                _ents.Add(hatch);
                            }
                            break;
                        // TriangleOut puts a base of length p across the end point and its apex p
                        // beyond it, so the triangle points away from the curve.
                        case EndMarkerTypeEnum.TriangleOut:
                            var pline26 = new Polyline();
                            pline26.SetPropertiesFrom(curve);
                            pline26.AddVertexAt(0, SupportClass.Point2dIncrease(point, 0, p/2), 0, 0, 0);
                            pline26.AddVertexAt(1, SupportClass.Point2dIncrease(point, -p, 0), 0, 0, 0);
                            pline26.AddVertexAt(2, SupportClass.Point2dIncrease(point, 0, -p/2), 0, 0, 0);
                            pline26.AddVertexAt(3, SupportClass.Point2dIncrease(point, 0, p/2), 0, 0, 0);
                            pline26.TransformBy(Matrix3d.Rotation(curveAngle - Math.PI, Vector3d.ZAxis, point));
                            _ents.Add(pline26);
                            break;
                        // TriangleOutFilled is that outward triangle as a SOLID hatch.
                        case EndMarkerTypeEnum.TriangleOutFilled:
                            using (var pline27 = new Polyline())
                            {
                                pline27.SetPropertiesFrom(curve);
                                pline27.AddVertexAt(0, SupportClass.Point2dIncrease(point, 0, p/2), 0, 0, 0);
                                pline27.AddVertexAt(1, SupportClass.Point2dIncrease(point, -p, 0), 0, 0, 0);
                                pline27.AddVertexAt(2, SupportClass.Point2dIncrease(point, 0, -p/2), 0, 0, 0);
                                pline27.AddVertexAt(3, SupportClass.Point2dIncrease(point, 0, p/2), 0, 0, 0);
                                pline27.TransformBy(Matrix3d.Rotation(curveAngle - Math.PI, Vector3d.ZAxis, point));
                                var points = new Point2dCollection { pline27.GetPoint2dAt(0), pline27.GetPoint2dAt(1), pline27.GetPoint2dAt(2), pline27.GetPoint2dAt(3) };
                                var bulge = new DoubleCollection { pline27.GetBulgeAt(0), pline27.GetBulgeAt(1), pline27.GetBulgeAt(2), pline27.GetBulgeAt(3) };
                                var hatch = new Hatch { PatternScale = 1d };
                                hatch.SetHatchPattern(HatchPatternType.PreDefined, "SOLID");
                                hatch.AppendLoop(HatchLoopTypes.Default, points, bulge);
                                _ents.Add(hatch);
                            }
                            break;
                        // Arrow45 draws two open barbs of length p from the end point. The
                        // rotations point them at curveAngle ± 135°, back over the curve, with 90°
                        // between them.
                        case EndMarkerTypeEnum.Arrow45:
                            var pline28 = new Polyline();
                            pline28.SetPropertiesFrom(curve);
                            pline28.AddVertexAt(0, SupportClass.Point3DTo2D(point), 0, 0, 0);
                            pline28.AddVertexAt(1, SupportClass.Point2dIncrease(point, 0, p), 0, 0, 0);
                            pline28.TransformBy(Matrix3d.Rotation(curveAngle + Math.PI*0.25, Vector3d.ZAxis, point));
                            _ents.Add(pline28);
                            var pline29 = new Polyline();
                            pline29.SetPropertiesFrom(curve);
                            pline29.AddVertexAt(0, SupportClass.Point3DTo2D(point), 0, 0, 0);
                            pline29.AddVertexAt(1, SupportClass.Point2dIncrease(point, 0, -p), 0, 0, 0);
                            pline29.TransformBy(Matrix3d.Rotation(curveAngle - Math.PI*0.25, Vector3d.ZAxis, point));
                            _ents.Add(pline29);
                            break;
                        // Arrow10 draws two Line entities rather than polylines. Each runs from
                        // the end point to a point p back along local −X.
                        case EndMarkerTypeEnum.Arrow10:
                            var pline30 = new Line();
                            pline30.SetPropertiesFrom(curve);
                            pline30.StartPoint = point;
                            pline30.EndPoint = SupportClass.Point3dIncrease(point, -p, 0, 0);
                            // The first rotation tilts the line by ±10° (π/18), and the second
                            // applies curveAngle, both about point, so the two lines open 20°
                            // apart back along the curve. For p = 3, their free ends are about 2 ×
                            // 3 × sin 10° ≈ 1.04 apart.
                            pline30.TransformBy(Matrix3d.Rotation(Math.PI/18, Vector3d.ZAxis, point));
                            pline30.TransformBy(Matrix3d.Rotation(curveAngle, Vector3d.ZAxis, point));
                            _ents.Add(pline30);
                            var pline31 = new Line();
                            pline31.SetPropertiesFrom(curve);
                            pline31.StartPoint = point;
                            pline31.EndPoint = SupportClass.Point3dIncrease(point, -p, 0, 0);
                            pline31.TransformBy(Matrix3d.Rotation(-Math.PI/18, Vector3d.ZAxis, point));
                            pline31.TransformBy(Matrix3d.Rotation(curveAngle, Vector3d.ZAxis, point));
                            _ents.Add(pline31);
                            break;
                        // ArrowSkewLeft is a filled half arrowhead with its tip on the end point.
                        // The curveAngle − π rotation turns local +X back along the curve and
                        // local −Y to the left of the outward direction.
                        case EndMarkerTypeEnum.ArrowSkewLeft:
                            using (var pline32 = new Polyline())
                            {
                                pline32.SetPropertiesFrom(curve);
                                pline32.AddVertexAt(0, SupportClass.Point2dIncrease(point, 0, 0), 0, 0, 0);
                                // The barb sits p back and 0.53 × Scale to the side, and the
                                // closing vertex is 2.69 × Scale back on the axis. These two
                                // offsets follow Scale only, not A1 or B1.
                                pline32.AddVertexAt(1, SupportClass.Point2dIncrease(point, p, -(0.53*Scale)), 0, 0, 0);
                                pline32.AddVertexAt(2, SupportClass.Point2dIncrease(point, (2.69*Scale), 0), 0, 0, 0);
                                pline32.AddVertexAt(3, SupportClass.Point2dIncrease(point, 0, 0), 0, 0, 0);
                                pline32.TransformBy(Matrix3d.Rotation(curveAngle - Math.PI, Vector3d.ZAxis, point));
                                var points = new Point2dCollection { pline32.GetPoint2dAt(0), pline32.GetPoint2dAt(1), pline32.GetPoint2dAt(2), pline32.GetPoint2dAt(3) };
                                var bulge = new DoubleCollection { pline32.GetBulgeAt(0), pline32.GetBulgeAt(1), pline32.GetBulgeAt(2), pline32.GetBulgeAt(3) };
                                var hatch = new Hatch { PatternScale = 1d };
                                hatch.SetHatchPattern(HatchPatternType.PreDefined, "SOLID");
                                hatch.AppendLoop(HatchLoopTypes.Default, points, bulge);
                                _ents.Add(hatch);
                            }
                            break;
                        // ArrowSkewRight mirrors ArrowSkewLeft: its barb sits at +0.53 × Scale, on
                        // the right of the outward direction.
                        case EndMarkerTypeEnum.ArrowSkewRight:
                            using (var pline33 = new Polyline())
                            {
                                pline33.SetPropertiesFrom(curve);
                                pline33.AddVertexAt(0, SupportClass.Point2dIncrease(point, 0, 0), 0, 0, 0);
                                pline33.AddVertexAt(1, SupportClass.Point2dIncrease(point, p, (0.53*Scale)), 0, 0, 0);
                                pline33.AddVertexAt(2, SupportClass.Point2dIncrease(point, (2.69*Scale), 0), 0, 0, 0);
                                pline33.AddVertexAt(3, SupportClass.Point2dIncrease(point, 0, 0), 0, 0, 0);
                                pline33.TransformBy(Matrix3d.Rotation(curveAngle - Math.PI, Vector3d.ZAxis, point));
                                var points = new Point2dCollection { pline33.GetPoint2dAt(0), pline33.GetPoint2dAt(1), pline33.GetPoint2dAt(2), pline33.GetPoint2dAt(3) };
                                var bulge = new DoubleCollection { pline33.GetBulgeAt(0), pline33.GetBulgeAt(1), pline33.GetBulgeAt(2), pline33.GetBulgeAt(3) };
                                var hatch = new Hatch { PatternScale = 1d };
                                hatch.SetHatchPattern(HatchPatternType.PreDefined, "SOLID");
                                hatch.AppendLoop(HatchLoopTypes.Default, points, bulge);
                                _ents.Add(hatch);
                            }
                            break;
                        // ArrowFilledNotch has both barbs and puts the rear vertex on the axis at
                        // 2.69 × Scale. When p is larger than 2.69 × Scale, that vertex lies
                        // inside the barbs and cuts a notch into the rear; when p is smaller, it
                        // sticks out behind them.
                        case EndMarkerTypeEnum.ArrowFilledNotch:
                            using (var pline34 = new Polyline())
                            {
                                pline34.SetPropertiesFrom(curve);
                                pline34.AddVertexAt(0, SupportClass.Point2dIncrease(point, 0, 0), 0, 0, 0);
                                pline34.AddVertexAt(1, SupportClass.Point2dIncrease(point, p, -(0.53*Scale)), 0, 0, 0);
                                pline34.AddVertexAt(2, SupportClass.Point2dIncrease(point, (2.69*Scale), 0), 0, 0, 0);
                                pline34.AddVertexAt(3, SupportClass.Point2dIncrease(point, p, (0.53*Scale)), 0, 0, 0);
                                pline34.AddVertexAt(4, SupportClass.Point2dIncrease(point, 0, 0), 0, 0, 0);
                                pline34.TransformBy(Matrix3d.Rotation(curveAngle - Math.PI, Vector3d.ZAxis, point));
                                var points = new Point2dCollection { pline34.GetPoint2dAt(0), pline34.GetPoint2dAt(1), pline34.GetPoint2dAt(2), pline34.GetPoint2dAt(3), pline34.GetPoint2dAt(4) };
                                var bulge = new DoubleCollection { pline34.GetBulgeAt(0), pline34.GetBulgeAt(1), pline34.GetBulgeAt(2), pline34.GetBulgeAt(3), pline34.GetBulgeAt(4) };
                                var hatch = new Hatch { PatternScale = 1d };
                                hatch.SetHatchPattern(HatchPatternType.PreDefined, "SOLID");
                                hatch.AppendLoop(HatchLoopTypes.Default, points, bulge);
                                _ents.Add(hatch);
                            }
                            break;
                        // ArrowFilled puts its middle rear vertex at (p, 0), on the straight line
                        // between the two barbs. The boundary is therefore a plain filled triangle
                        // of length p and width 1.06 × Scale.
                        case EndMarkerTypeEnum.ArrowFilled:
                            using (var pline35 = new Polyline())
                            {
                                pline35.SetPropertiesFrom(curve);
                                pline35.AddVertexAt(0, SupportClass.Point2dIncrease(point, 0, 0), 0, 0, 0);
                                pline35.AddVertexAt(1, SupportClass.Point2dIncrease(point, p, -(0.53*Scale)), 0, 0, 0);
                                pline35.AddVertexAt(2, SupportClass.Point2dIncrease(point, p, 0), 0, 0, 0);
                                pline35.AddVertexAt(3, SupportClass.Point2dIncrease(point, p, (0.53*Scale)), 0, 0, 0);
                                pline35.AddVertexAt(4, SupportClass.Point2dIncrease(point, 0, 0), 0, 0, 0);
                                pline35.TransformBy(Matrix3d.Rotation(curveAngle - Math.PI, Vector3d.ZAxis, point));
                                var points = new Point2dCollection { pline35.GetPoint2dAt(0), pline35.GetPoint2dAt(1), pline35.GetPoint2dAt(2), pline35.GetPoint2dAt(3), pline35.GetPoint2dAt(4) };
                                var bulge = new DoubleCollection { pline35.GetBulgeAt(0), pline35.GetBulgeAt(1), pline35.GetBulgeAt(2), pline35.GetBulgeAt(3), pline35.GetBulgeAt(4) };
                                var hatch = new Hatch { PatternScale = 1d };
                                hatch.SetHatchPattern(HatchPatternType.PreDefined, "SOLID");
                                hatch.AppendLoop(HatchLoopTypes.Default, points, bulge);
                                _ents.Add(hatch);
                            }
                            break;
                    }

                    // The end marker reuses p, s, curveAngle and point, now holding the end
                    // values: A2 and B2 scaled the same way, lineEnd's outward angle and psEnd. In
                    // the example polyline the end angle is π/2, so the shapes turn a quarter turn
                    // compared with drawing at angle 0.
                    p = _ent.A2*Scale;
                    s = _ent.B2*Scale;
                    curveAngle = lineEnd.Angle;
                    point = psEnd;
                    // This switch builds the same shapes case for case, so a change to one marker
                    // shape must be made in both switches to keep the two ends alike. Because
                    // curveAngle already points outward at this end, no mirroring is needed.
                    switch (_ent.EndType)
                    {
                        // HookLeft at the example end has curveAngle π/2 and a total rotation of
                        // 3π/2. Local −Y then lies along −X, which is the left side when facing
                        // outward along +Y, and the leg runs back down beside the last segment.
                        case EndMarkerTypeEnum.HookLeft:
                            var pline1 = new Polyline();
                            pline1.SetPropertiesFrom(curve);
                            pline1.AddVertexAt(0, SupportClass.Point3DTo2D(point), Math.Tan(Math.PI*0.25), 0, 0);
                            pline1.AddVertexAt(1, SupportClass.Point2dIncrease(point, 0, -p), 0, 0, 0);
                            pline1.AddVertexAt(2, SupportClass.Point2dIncrease(point, s, -p), 0, 0, 0);
                            pline1.TransformBy(Matrix3d.Rotation(curveAngle + Math.PI, Vector3d.ZAxis, point));
                            _ents.Add(pline1);
                            break;
                        // HookRight at the example end lands on the +X side, to the right of the
                        // outward direction.
                        case EndMarkerTypeEnum.HookRight:
                            var pline2 = new Polyline();
                            pline2.SetPropertiesFrom(curve);
                            pline2.AddVertexAt(0, SupportClass.Point3DTo2D(point), -Math.Tan(Math.PI*0.25), 0, 0);
                            pline2.AddVertexAt(1, SupportClass.Point2dIncrease(point, 0, p), 0, 0, 0);
                            pline2.AddVertexAt(2, SupportClass.Point2dIncrease(point, s, p), 0, 0, 0);
                            pline2.TransformBy(Matrix3d.Rotation(curveAngle + Math.PI, Vector3d.ZAxis, point));
                            _ents.Add(pline2);
                            break;
                        // FoldLeft at the example end (point (10,5), angle π/2): local (0,p)
                        // rotates to (−p,0), so the tick runs from (10,5) to (10−p,5).
                        case EndMarkerTypeEnum.FoldLeft:
                            var pline3 = new Polyline();
                            pline3.SetPropertiesFrom(curve);
                            pline3.AddVertexAt(0, SupportClass.Point3DTo2D(point), 0, 0, 0);
                            pline3.AddVertexAt(1, SupportClass.Point2dIncrease(point, 0, p), 0, 0, 0);
                            pline3.TransformBy(Matrix3d.Rotation(curveAngle, Vector3d.ZAxis, point));
                            _ents.Add(pline3);
                            break;
                        // FoldRight uses −p, so at the example end the tick goes to (10+p, 5).
                        case EndMarkerTypeEnum.FoldRight:
                            var pline4 = new Polyline();
                            pline4.SetPropertiesFrom(curve);
                            pline4.AddVertexAt(0, SupportClass.Point3DTo2D(point), 0, 0, 0);
                            pline4.AddVertexAt(1, SupportClass.Point2dIncrease(point, 0, -p), 0, 0, 0);
                            pline4.TransformBy(Matrix3d.Rotation(curveAngle, Vector3d.ZAxis, point));
                            _ents.Add(pline4);
                            break;
                        // Fold45Left at the end points at curveAngle + 135°, leaning back over the
                        // last segment.
                        case EndMarkerTypeEnum.Fold45Left:
                            var pline5 = new Polyline();
                            pline5.SetPropertiesFrom(curve);
                            pline5.AddVertexAt(0, SupportClass.Point3DTo2D(point), 0, 0, 0);
                            pline5.AddVertexAt(1, SupportClass.Point2dIncrease(point, 0, p), 0, 0, 0);
                            pline5.TransformBy(Matrix3d.Rotation(curveAngle + Math.PI*0.25, Vector3d.ZAxis, point));
                            _ents.Add(pline5);
                            break;
                        // Fold45Right is the mirrored tick at curveAngle − 135°.
                        case EndMarkerTypeEnum.Fold45Right:
                            var pline6 = new Polyline();
                            pline6.SetPropertiesFrom(curve);
                            pline6.AddVertexAt(0, SupportClass.Point3DTo2D(point), 0, 0, 0);
                            pline6.AddVertexAt(1, SupportClass.Point2dIncrease(point, 0, -p), 0, 0, 0);
                            pline6.TransformBy(Matrix3d.Rotation(curveAngle - Math.PI*0.25, Vector3d.ZAxis, point));
                            _ents.Add(pline6);
                            break;
                        // FoldTo is the unrotated circle of diameter p centred on psEnd.
                        case EndMarkerTypeEnum.FoldTo:
                            var pline7 = new Polyline();
                            pline7.SetPropertiesFrom(curve);
                            pline7.AddVertexAt(0, SupportClass.Point2dIncrease(point, -p/2, 0), 1, 0, 0);
                            pline7.AddVertexAt(1, SupportClass.Point2dIncrease(point, p/2, 0), 1, 0, 0);
                            pline7.AddVertexAt(2, SupportClass.Point2dIncrease(point, -p/2, 0), 1, 0, 0);
                            _ents.Add(pline7);
                            break;
                        // FoldOfType1 fills that centred circle; the boundary polyline is disposed
                        // and only the hatch is kept.
                        case EndMarkerTypeEnum.FoldOfType1:
                            using (var pline8 = new Polyline())
                            {
                                pline8.SetPropertiesFrom(curve);
                                pline8.AddVertexAt(0, SupportClass.Point2dIncrease(point, -p/2, 0), 1, 0, 0);
                                pline8.AddVertexAt(1, SupportClass.Point2dIncrease(point, p/2, 0), 1, 0, 0);
                                pline8.AddVertexAt(2, SupportClass.Point2dIncrease(point, -p/2, 0), 0, 0, 0);
                                var points = new Point2dCollection { pline8.GetPoint2dAt(0), pline8.GetPoint2dAt(1), pline8.GetPoint2dAt(2) };
                                var bulge = new DoubleCollection { pline8.GetBulgeAt(0), pline8.GetBulgeAt(1), pline8.GetBulgeAt(2) };
                                var hatch = new Hatch { PatternScale = 1d };
                                hatch.SetHatchPattern(HatchPatternType.PreDefined, "SOLID");
                                hatch.AppendLoop(HatchLoopTypes.Default, points, bulge);
                                _ents.Add(hatch);
                            }
                            break;
                        // FoldOfType2 is the X of two length-p segments centred on psEnd.
                        case EndMarkerTypeEnum.FoldOfType2:
                            var pline9 = new Polyline(2);
                            pline9.SetPropertiesFrom(curve);
                            pline9.AddVertexAt(0, SupportClass.Point2dIncrease(point, 0, -p/2), 0, 0, 0);
                            pline9.AddVertexAt(1, SupportClass.Point2dIncrease(point, 0, p/2), 0, 0, 0);
                            pline9.TransformBy(Matrix3d.Rotation(curveAngle + Math.PI*0.25, Vector3d.ZAxis, point));
                            _ents.Add(pline9);
                            var pline10 = new Polyline(2);
                            pline10.SetPropertiesFrom(curve);
                            pline10.AddVertexAt(0, SupportClass.Point2dIncrease(point, 0, -p/2), 0, 0, 0);
                            pline10.AddVertexAt(1, SupportClass.Point2dIncrease(point, 0, p/2), 0, 0, 0);
                            pline10.TransformBy(Matrix3d.Rotation(curveAngle - Math.PI*0.25, Vector3d.ZAxis, point));
                            _ents.Add(pline10);
                            break;
                        // Plate is the perpendicular bar centred on psEnd. At the example end it
                        // runs along X from 10 − p/2 to 10 + p/2.
                        case EndMarkerTypeEnum.Plate:
                            var pline11 = new Polyline(2);
                            pline11.SetPropertiesFrom(curve);
                            pline11.AddVertexAt(0, SupportClass.Point2dIncrease(point, -p/2, 0), 0, 0, 0);
                            pline11.AddVertexAt(1, SupportClass.Point2dIncrease(point, p/2, 0), 0, 0, 0);
                            pline11.TransformBy(Matrix3d.Rotation(curveAngle + Math.PI*0.5, Vector3d.ZAxis, point));
                            _ents.Add(pline11);
                            break;
                        // Hoop is the cross-bar placed s back from psEnd; with s = 1 at the
                        // example end it lies at y = 4.
                        case EndMarkerTypeEnum.Hoop:
                            var pline12 = new Polyline(2);
                            pline12.SetPropertiesFrom(curve);
                            pline12.AddVertexAt(0, SupportClass.Point2dIncrease(point, -s, -p/2), 0, 0, 0);
                            pline12.AddVertexAt(1, SupportClass.Point2dIncrease(point, -s, p/2), 0, 0, 0);
                            pline12.TransformBy(Matrix3d.Rotation(curveAngle, Vector3d.ZAxis, point));
                            _ents.Add(pline12);
                            break;
                        // AnchorStrain is the Hoop bar plus two lines converging on the point s +
                        // p back from psEnd.
                        case EndMarkerTypeEnum.AnchorStrain:
                            var pline13 = new Polyline(2);
                            pline13.SetPropertiesFrom(curve);
                            pline13.AddVertexAt(0, SupportClass.Point2dIncrease(point, -s, -p/2), 0, 0, 0);
                            pline13.AddVertexAt(1, SupportClass.Point2dIncrease(point, -s, p/2), 0, 0, 0);
                            pline13.TransformBy(Matrix3d.Rotation(curveAngle, Vector3d.ZAxis, point));
                            _ents.Add(pline13);

                            var pline14 = new Polyline(2);
                            pline14.SetPropertiesFrom(curve);
                            pline14.AddVertexAt(0, SupportClass.Point2dIncrease(point, -s, -p/2), 0, 0, 0);
                            pline14.AddVertexAt(1, SupportClass.Point2dIncrease(point, -s - p, 0), 0, 0, 0);
                            pline14.TransformBy(Matrix3d.Rotation(curveAngle, Vector3d.ZAxis, point));
                            _ents.Add(pline14);
                            var pline15 = new Polyline(2);
                            pline15.SetPropertiesFrom(curve);
                            pline15.AddVertexAt(0, SupportClass.Point2dIncrease(point, -s, p/2), 0, 0, 0);
                            pline15.AddVertexAt(1, SupportClass.Point2dIncrease(point, -s - p, 0), 0, 0, 0);
                            pline15.TransformBy(Matrix3d.Rotation(curveAngle, Vector3d.ZAxis, point));
                            _ents.Add(pline15);
                            break;
                        // AnchorSealed is a bar p beyond psEnd, joined by two lines to psEnd
                        // itself.
                        case EndMarkerTypeEnum.AnchorSealed:
                            var pline16 = new Polyline(2);
                            pline16.SetPropertiesFrom(curve);
                            pline16.AddVertexAt(0, SupportClass.Point2dIncrease(point, p, -p/2), 0, 0, 0);
                            pline16.AddVertexAt(1, SupportClass.Point2dIncrease(point, p, p/2), 0, 0, 0);
                            pline16.TransformBy(Matrix3d.Rotation(curveAngle, Vector3d.ZAxis, point));
                            _ents.Add(pline16);
                            var pline17 = new Polyline(2);
                            pline17.SetPropertiesFrom(curve);
                            pline17.AddVertexAt(0, SupportClass.Point2dIncrease(point, p, -p/2), 0, 0, 0);
                            pline17.AddVertexAt(1, SupportClass.Point2dIncrease(point, 0, 0), 0, 0, 0);
                            pline17.TransformBy(Matrix3d.Rotation(curveAngle, Vector3d.ZAxis, point));
                            _ents.Add(pline17);
                            var pline18 = new Polyline();
                            pline18.SetPropertiesFrom(curve);
                            pline18.AddVertexAt(0, SupportClass.Point2dIncrease(point, p, p/2), 0, 0, 0);
                            pline18.AddVertexAt(1, SupportClass.Point2dIncrease(point, 0, 0), 0, 0, 0);
                            pline18.TransformBy(Matrix3d.Rotation(curveAngle, Vector3d.ZAxis, point));
                            _ents.Add(pline18);
                            break;
                        // Break is the S-shaped stroke of length p across psEnd, tilted 30° off
                        // the perpendicular.
                        case EndMarkerTypeEnum.Break:
                            var pline19 = new Polyline();
                            pline19.SetPropertiesFrom(curve);
                            pline19.AddVertexAt(0, SupportClass.Point2dIncrease(point, 0, -p/2), Math.Tan(Math.PI/6), 0, 0);
                            pline19.AddVertexAt(1, SupportClass.Point2dIncrease(point, 0, 0), -Math.Tan(Math.PI/6), 0, 0);
                            pline19.AddVertexAt(2, SupportClass.Point2dIncrease(point, 0, p/2), -Math.Tan(Math.PI/6), 0, 0);
                            pline19.TransformBy(Matrix3d.Rotation(curveAngle - Math.PI/6, Vector3d.ZAxis, point));
                            _ents.Add(pline19);
                            break;
                        // Circle at this end is drawn with +p and rotated by curveAngle alone.
                        // Local +X is outward here, so this gives the same placement as the
                        // start's −p with curveAngle − π: a circle of diameter p that touches
                        // psEnd and lies beyond it. At the example end with p = 2, its centre is
                        // (10,6).
                        case EndMarkerTypeEnum.Circle:
                            var pline20 = new Polyline();
                            pline20.SetPropertiesFrom(curve);
                            pline20.AddVertexAt(0, SupportClass.Point2dIncrease(point, 0, 0), 1, 0, 0);
                            pline20.AddVertexAt(1, SupportClass.Point2dIncrease(point, p, 0), 1, 0, 0);
                            pline20.AddVertexAt(2, SupportClass.Point2dIncrease(point, 0, 0), 0, 0, 0);
                            pline20.TransformBy(Matrix3d.Rotation(curveAngle, Vector3d.ZAxis, point));
                            _ents.Add(pline20);
                            break;
                        // CircleFilled uses the same +p and curveAngle form as Circle at this end,
                        // rotating the boundary before its points are copied into the hatch.
                        case EndMarkerTypeEnum.CircleFilled:
                            using (var pline21 = new Polyline())
                            {
                                pline21.SetPropertiesFrom(curve);
                                pline21.AddVertexAt(0, SupportClass.Point2dIncrease(point, 0, 0), 1, 0, 0);
                                pline21.AddVertexAt(1, SupportClass.Point2dIncrease(point, p, 0), 1, 0, 0);
                                pline21.AddVertexAt(2, SupportClass.Point2dIncrease(point, 0, 0), 0, 0, 0);
                                pline21.TransformBy(Matrix3d.Rotation(curveAngle, Vector3d.ZAxis, point));
                                var points = new Point2dCollection { pline21.GetPoint2dAt(0), pline21.GetPoint2dAt(1), pline21.GetPoint2dAt(2) };
                                var bulge = new DoubleCollection { pline21.GetBulgeAt(0), pline21.GetBulgeAt(1), pline21.GetBulgeAt(2) };
                                var hatch = new Hatch { PatternScale = 1d };
                                hatch.SetHatchPattern(HatchPatternType.PreDefined, "SOLID");
                                hatch.AppendLoop(HatchLoopTypes.Default, points, bulge);
                                _ents.Add(hatch);
                            }
                            break;
                        // Square is the p × p outline beyond psEnd. At the example end with p = 2,
                        // it spans x from 9 to 11 and y from 5 to 7.
                        case EndMarkerTypeEnum.Square:
                            var pline22 = new Polyline();
                            pline22.SetPropertiesFrom(curve);
                            pline22.AddVertexAt(0, SupportClass.Point2dIncrease(point, 0, p/2), 0, 0, 0);
                            pline22.AddVertexAt(1, SupportClass.Point2dIncrease(point, -p, p/2), 0, 0, 0);
                            pline22.AddVertexAt(2, SupportClass.Point2dIncrease(point, -p, -p/2), 0, 0, 0);
                            pline22.AddVertexAt(3, SupportClass.Point2dIncrease(point, 0, -p/2), 0, 0, 0);
                            pline22.AddVertexAt(4, SupportClass.Point2dIncrease(point, 0, p/2), 0, 0, 0);
                            pline22.TransformBy(Matrix3d.Rotation(curveAngle - Math.PI, Vector3d.ZAxis, point));
                            _ents.Add(pline22);
                            break;
                        // SquareFilled is that square as a five-point SOLID hatch loop.
                        case EndMarkerTypeEnum.SquareFilled:
                            using (var pline23 = new Polyline())
                            {
                                pline23.SetPropertiesFrom(curve);
                                pline23.AddVertexAt(0, SupportClass.Point2dIncrease(point, 0, p/2), 0, 0, 0);
                                pline23.AddVertexAt(1, SupportClass.Point2dIncrease(point, -p, p/2), 0, 0, 0);
                                pline23.AddVertexAt(2, SupportClass.Point2dIncrease(point, -p, -p/2), 0, 0, 0);
                                pline23.AddVertexAt(3, SupportClass.Point2dIncrease(point, 0, -p/2), 0, 0, 0);
                                pline23.AddVertexAt(4, SupportClass.Point2dIncrease(point, 0, p/2), 0, 0, 0);
                                pline23.TransformBy(Matrix3d.Rotation(curveAngle - Math.PI, Vector3d.ZAxis, point));
                                var points = new Point2dCollection { pline23.GetPoint2dAt(0), pline23.GetPoint2dAt(1), pline23.GetPoint2dAt(2), pline23.GetPoint2dAt(3), pline23.GetPoint2dAt(4) };
                                var bulge = new DoubleCollection { pline23.GetBulgeAt(0), pline23.GetBulgeAt(1), pline23.GetBulgeAt(2), pline23.GetBulgeAt(3), pline23.GetBulgeAt(4) };
                                var hatch = new Hatch { PatternScale = 1d };
                                hatch.SetHatchPattern(HatchPatternType.PreDefined, "SOLID");
                                hatch.AppendLoop(HatchLoopTypes.Default, points, bulge);
                                _ents.Add(hatch);
                            }
                            break;
                        // TriangleIn has its apex on psEnd and its base p beyond it.
                        case EndMarkerTypeEnum.TriangleIn:
                            var pline24 = new Polyline();
                            pline24.SetPropertiesFrom(curve);
                            pline24.AddVertexAt(0, SupportClass.Point2dIncrease(point, 0, 0), 0, 0, 0);
                            pline24.AddVertexAt(1, SupportClass.Point2dIncrease(point, -p, -p/2), 0, 0, 0);
                            pline24.AddVertexAt(2, SupportClass.Point2dIncrease(point, -p, p/2), 0, 0, 0);
                            pline24.AddVertexAt(3, SupportClass.Point2dIncrease(point, 0, 0), 0, 0, 0);
                            pline24.TransformBy(Matrix3d.Rotation(curveAngle - Math.PI, Vector3d.ZAxis, point));
                            _ents.Add(pline24);
                            break;
                        // TriangleInFilled is that triangle filled with a SOLID hatch.
                        case EndMarkerTypeEnum.TriangleInFilled:
                            using (var pline25 = new Polyline())
                            {
                                pline25.SetPropertiesFrom(curve);
                                pline25.AddVertexAt(0, SupportClass.Point2dIncrease(point, 0, 0), 0, 0, 0);
                                pline25.AddVertexAt(1, SupportClass.Point2dIncrease(point, -p, -p/2), 0, 0, 0);
                                pline25.AddVertexAt(2, SupportClass.Point2dIncrease(point, -p, p/2), 0, 0, 0);
                                pline25.AddVertexAt(3, SupportClass.Point2dIncrease(point, 0, 0), 0, 0, 0);
                                pline25.TransformBy(Matrix3d.Rotation(curveAngle - Math.PI, Vector3d.ZAxis, point));
                                var points = new Point2dCollection { pline25.GetPoint2dAt(0), pline25.GetPoint2dAt(1), pline25.GetPoint2dAt(2), pline25.GetPoint2dAt(3) };
                                var bulge = new DoubleCollection { pline25.GetBulgeAt(0), pline25.GetBulgeAt(1), pline25.GetBulgeAt(2), pline25.GetBulgeAt(3) };
                                var hatch = new Hatch { PatternScale = 1d };
                                hatch.SetHatchPattern(HatchPatternType.PreDefined, "SOLID");
                                hatch.AppendLoop(HatchLoopTypes.Default, points, bulge);
                                _ents.Add(hatch);
                            }
                            break;
                        // TriangleOut has its base across psEnd and its apex p beyond it.
                        case EndMarkerTypeEnum.TriangleOut:
                            var pline26 = new Polyline();
                            pline26.SetPropertiesFrom(curve);
                            pline26.AddVertexAt(0, SupportClass.Point2dIncrease(point, 0, p/2), 0, 0, 0);
                            pline26.AddVertexAt(1, SupportClass.Point2dIncrease(point, -p, 0), 0, 0, 0);
                            pline26.AddVertexAt(2, SupportClass.Point2dIncrease(point, 0, -p/2), 0, 0, 0);
                            pline26.AddVertexAt(3, SupportClass.Point2dIncrease(point, 0, p/2), 0, 0, 0);
                            pline26.TransformBy(Matrix3d.Rotation(curveAngle - Math.PI, Vector3d.ZAxis, point));
                            _ents.Add(pline26);
                            break;
                        // TriangleOutFilled is the outward triangle filled with a SOLID hatch.
                        case EndMarkerTypeEnum.TriangleOutFilled:
                            using (var pline27 = new Polyline())
                            {
                                pline27.SetPropertiesFrom(curve);
                                pline27.AddVertexAt(0, SupportClass.Point2dIncrease(point, 0, p/2), 0, 0, 0);
                                pline27.AddVertexAt(1, SupportClass.Point2dIncrease(point, -p, 0), 0, 0, 0);
                                pline27.AddVertexAt(2, SupportClass.Point2dIncrease(point, 0, -p/2), 0, 0, 0);
                                pline27.AddVertexAt(3, SupportClass.Point2dIncrease(point, 0, p/2), 0, 0, 0);
                                pline27.TransformBy(Matrix3d.Rotation(curveAngle - Math.PI, Vector3d.ZAxis, point));
                                var points = new Point2dCollection { pline27.GetPoint2dAt(0), pline27.GetPoint2dAt(1), pline27.GetPoint2dAt(2), pline27.GetPoint2dAt(3) };
                                var bulge = new DoubleCollection { pline27.GetBulgeAt(0), pline27.GetBulgeAt(1), pline27.GetBulgeAt(2), pline27.GetBulgeAt(3) };
                                var hatch = new Hatch { PatternScale = 1d };
                                hatch.SetHatchPattern(HatchPatternType.PreDefined, "SOLID");
                                hatch.AppendLoop(HatchLoopTypes.Default, points, bulge);
                                _ents.Add(hatch);
                            }
                            break;
                        // Arrow45 draws two open barbs at curveAngle ± 135° from psEnd.
                        case EndMarkerTypeEnum.Arrow45:
                            var pline28 = new Polyline();
                            pline28.SetPropertiesFrom(curve);
                            pline28.AddVertexAt(0, SupportClass.Point3DTo2D(point), 0, 0, 0);
                            pline28.AddVertexAt(1, SupportClass.Point2dIncrease(point, 0, p), 0, 0, 0);
                            pline28.TransformBy(Matrix3d.Rotation(curveAngle + Math.PI*0.25, Vector3d.ZAxis, point));
                            _ents.Add(pline28);
                            var pline29 = new Polyline();
                            pline29.SetPropertiesFrom(curve);
                            pline29.AddVertexAt(0, SupportClass.Point3DTo2D(point), 0, 0, 0);
                            pline29.AddVertexAt(1, SupportClass.Point2dIncrease(point, 0, -p), 0, 0, 0);
                            pline29.TransformBy(Matrix3d.Rotation(curveAngle - Math.PI*0.25, Vector3d.ZAxis, point));
                            _ents.Add(pline29);
                            break;
                        // Arrow10 draws two Lines at ±10° back along the last segment. Each is
                        // rotated twice about psEnd, and since both rotations share the same
                        // centre and axis, their order does not change the result.
                        case EndMarkerTypeEnum.Arrow10:
                            var pline30 = new Line();
                            pline30.SetPropertiesFrom(curve);
                            pline30.StartPoint = point;
                            pline30.EndPoint = SupportClass.Point3dIncrease(point, -p, 0, 0);
                            pline30.TransformBy(Matrix3d.Rotation(Math.PI/18, Vector3d.ZAxis, point));
                            pline30.TransformBy(Matrix3d.Rotation(curveAngle, Vector3d.ZAxis, point));
                            _ents.Add(pline30);
                            var pline31 = new Line();
                            pline31.SetPropertiesFrom(curve);
                            pline31.StartPoint = point;
                            pline31.EndPoint = SupportClass.Point3dIncrease(point, -p, 0, 0);
                            pline31.TransformBy(Matrix3d.Rotation(-Math.PI/18, Vector3d.ZAxis, point));
                            pline31.TransformBy(Matrix3d.Rotation(curveAngle, Vector3d.ZAxis, point));
                            _ents.Add(pline31);
                            break;
                        // ArrowSkewLeft at this end is a half arrowhead with its tip on psEnd and
                        // the barb 0.53 × Scale to the left of the outward direction.
                        case EndMarkerTypeEnum.ArrowSkewLeft:
                            using (var pline32 = new Polyline())
                            {
                                pline32.SetPropertiesFrom(curve);
                                pline32.AddVertexAt(0, SupportClass.Point2dIncrease(point, 0, 0), 0, 0, 0);
                                pline32.AddVertexAt(1, SupportClass.Point2dIncrease(point, p, -(0.53*Scale)), 0,
                                    0, 0);
                                pline32.AddVertexAt(2, SupportClass.Point2dIncrease(point, (2.69*Scale), 0), 0, 0,
                                    0);
                                pline32.AddVertexAt(3, SupportClass.Point2dIncrease(point, 0, 0), 0, 0, 0);
                                pline32.TransformBy(Matrix3d.Rotation(curveAngle - Math.PI, Vector3d.ZAxis,
                                    point));
                                var points = new Point2dCollection {pline32.GetPoint2dAt(0), pline32.GetPoint2dAt(1), pline32.GetPoint2dAt(2), pline32.GetPoint2dAt(3)};
                                var bulge = new DoubleCollection {pline32.GetBulgeAt(0), pline32.GetBulgeAt(1), pline32.GetBulgeAt(2), pline32.GetBulgeAt(3)};
                                var hatch = new Hatch {PatternScale = 1d};
                                hatch.SetHatchPattern(HatchPatternType.PreDefined, "SOLID");
                                hatch.AppendLoop(HatchLoopTypes.Default, points, bulge);
                                _ents.Add(hatch);
                            }
                            break;
                        // ArrowSkewRight at this end puts the barb on the right of the outward
                        // direction.
                        case EndMarkerTypeEnum.ArrowSkewRight:
                            using (var pline33 = new Polyline())
                            {
                                pline33.SetPropertiesFrom(curve);
                                pline33.AddVertexAt(0, SupportClass.Point2dIncrease(point, 0, 0), 0, 0, 0);
                                pline33.AddVertexAt(1, SupportClass.Point2dIncrease(point, p, (0.53*Scale)), 0,
                                    0, 0);
                                pline33.AddVertexAt(2, SupportClass.Point2dIncrease(point, (2.69*Scale), 0), 0, 0,
                                    0);
                                pline33.AddVertexAt(3, SupportClass.Point2dIncrease(point, 0, 0), 0, 0, 0);
                                pline33.TransformBy(Matrix3d.Rotation(curveAngle - Math.PI, Vector3d.ZAxis,
                                    point));
                                var points = new Point2dCollection {pline33.GetPoint2dAt(0), pline33.GetPoint2dAt(1), pline33.GetPoint2dAt(2), pline33.GetPoint2dAt(3)};
                                var bulge = new DoubleCollection {pline33.GetBulgeAt(0), pline33.GetBulgeAt(1), pline33.GetBulgeAt(2), pline33.GetBulgeAt(3)};
                                var hatch = new Hatch {PatternScale = 1d};
                                hatch.SetHatchPattern(HatchPatternType.PreDefined, "SOLID");
                                hatch.AppendLoop(HatchLoopTypes.Default, points, bulge);
                                _ents.Add(hatch);
                            }
                            break;
                        // ArrowFilledNotch has its tip on psEnd, barbs p back and a rear vertex
                        // 2.69 × Scale back on the axis.
                        case EndMarkerTypeEnum.ArrowFilledNotch:
                            using (var pline34 = new Polyline())
                            {
                                pline34.SetPropertiesFrom(curve);
                                pline34.AddVertexAt(0, SupportClass.Point2dIncrease(point, 0, 0), 0, 0, 0);
                                pline34.AddVertexAt(1, SupportClass.Point2dIncrease(point, p, -(0.53*Scale)), 0,
                                    0, 0);
                                pline34.AddVertexAt(2, SupportClass.Point2dIncrease(point, (2.69*Scale), 0), 0, 0,
                                    0);
                                pline34.AddVertexAt(3, SupportClass.Point2dIncrease(point, p, (0.53*Scale)), 0,
                                    0, 0);
                                pline34.AddVertexAt(4, SupportClass.Point2dIncrease(point, 0, 0), 0, 0, 0);
                                pline34.TransformBy(Matrix3d.Rotation(curveAngle - Math.PI, Vector3d.ZAxis,
                                    point));
                                var points = new Point2dCollection {pline34.GetPoint2dAt(0), pline34.GetPoint2dAt(1), pline34.GetPoint2dAt(2), pline34.GetPoint2dAt(3), pline34.GetPoint2dAt(4)};
                                var bulge = new DoubleCollection {pline34.GetBulgeAt(0), pline34.GetBulgeAt(1), pline34.GetBulgeAt(2), pline34.GetBulgeAt(3), pline34.GetBulgeAt(4)};
                                var hatch = new Hatch {PatternScale = 1d};
                                hatch.SetHatchPattern(HatchPatternType.PreDefined, "SOLID");
                                hatch.AppendLoop(HatchLoopTypes.Default, points, bulge);
                                _ents.Add(hatch);
                            }
                            break;
                        // ArrowFilled is a solid triangle of length p and width 1.06 × Scale with
                        // its tip on psEnd.
                        case EndMarkerTypeEnum.ArrowFilled:
                            using (var pline35 = new Polyline())
                            {
                                pline35.SetPropertiesFrom(curve);
                                pline35.AddVertexAt(0, SupportClass.Point2dIncrease(point, 0, 0), 0, 0, 0);
                                pline35.AddVertexAt(1, SupportClass.Point2dIncrease(point, p, -(0.53*Scale)), 0,
                                    0, 0);
                                pline35.AddVertexAt(2, SupportClass.Point2dIncrease(point, p, 0), 0, 0, 0);
                                pline35.AddVertexAt(3, SupportClass.Point2dIncrease(point, p, (0.53*Scale)), 0,
                                    0, 0);
                                pline35.AddVertexAt(4, SupportClass.Point2dIncrease(point, 0, 0), 0, 0, 0);
                                pline35.TransformBy(Matrix3d.Rotation(curveAngle - Math.PI, Vector3d.ZAxis,
                                    point));
                                var points = new Point2dCollection {pline35.GetPoint2dAt(0), pline35.GetPoint2dAt(1), pline35.GetPoint2dAt(2), pline35.GetPoint2dAt(3), pline35.GetPoint2dAt(4)};
                                var bulge = new DoubleCollection {pline35.GetBulgeAt(0), pline35.GetBulgeAt(1), pline35.GetBulgeAt(2), pline35.GetBulgeAt(3), pline35.GetBulgeAt(4)};
                                var hatch = new Hatch {PatternScale = 1d};
                                hatch.SetHatchPattern(HatchPatternType.PreDefined, "SOLID");
                                hatch.AppendLoop(HatchLoopTypes.Default, points, bulge);
                                _ents.Add(hatch);
                            }
                            break;
                    }
                }
            }
            // SetEntitiesProps runs once, after the copy and both markers are in _ents, with the
            // source curve and the marker Style. The early returns above skip it.
            SetEntitiesProps(curve, _ent.Style);
            // The caller receives the builder's own _ents list, not a copy, so later calls on this
            // instance add to the same list the caller holds.
            return _ents;
        }
    }
}
