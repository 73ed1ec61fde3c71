/*
 * Supplies AutoCAD grips for polylines that carry an arc axis grid in their XData. GetGripPoints
 * reads the grid and sets up an AxisArcGridBuilder for it. It adds an edit grip and a move grip at
 * the polyline start, then gathers grips for every arc axis in GridAlph and every radial axis in
 * GridDigt. Each helper asks the builder for the axis's drawing entities and walks that list with
 * a running index, so the reading order must match the order in which the builder emits entities.
 * Stretch and angle grips carry delegates that later write offsets, break lengths and angles back
 * into the grid object they are handed.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Geometry;
using SPDS.NET.Helpers;

namespace SPDS.NET.Entities
{
    /// <summary>
    /// Grip overrule for axis grid polylines. The cast in GetGripPoints means it only works on
    /// entities that are Polyline instances.
    /// </summary>
    internal class AxisArcGridGripOverrule:GripOverrule
    {
        #region Overrule
        /// <summary>
        /// Unit conversion factor from the current database. It is refreshed on every GetGripPoints
        /// call and passed to the builder, so calls through the shared Instance overwrite it each
        /// time.
        /// </summary>
        private double _cf;

        /// <summary>
        /// Returns early, with no grips, when the polyline has fewer than two vertices or its XData
        /// cannot be read as a grid. The helpers below call SetPointAt on vertices 0 and 1 of a
        /// clone, so two vertices are required.
        /// </summary>
        public override void GetGripPoints(Entity entity, GripDataCollection grips, double curViewUnitSize, int gripSize, Vector3d curViewDir, GetGripPointsFlags bitFlags)
        {
            var pline = (Polyline)entity;
            if (pline.NumberOfVertices < 2) return;
            AxisArcGridClass grid;
            // Only polylines whose XData can be read as AxisArcGridClass get grips; any other
            // polyline falls through with an empty collection.
            if (!XDataClass.XDataRead(pline, out grid)) return;
            _cf = DatabaseHelper.GetConversionFactor();
            using (var builder = new AxisArcGridBuilder(grid,_cf))
            {
                // UpdateCoords receives the live polyline before any per-axis geometry is read
                // from the grid.
                builder.UpdateCoords(pline);
                Vector3d axisNormal;
                var p = pline.StartPoint;
                var axOffset = p.GetVectorTo(pline.EndPoint);
                // The direction from start point to end point is turned about Z by a fixed angle.
                // The edit grip is then placed along it at three grip sizes in view units, so its
                // on-screen distance from the start stays the same at any zoom. Example:
                // curViewUnitSize 0.5 and gripSize 5 put it 7.5 drawing units from the start.
                axOffset = axOffset.RotateBy(0.7479982508547126, Vector3d.ZAxis);
                axisNormal = axOffset.GetNormal();
                grips.Add(new AxisArcGridEditGrip(pline, pline.StartPoint + axisNormal * curViewUnitSize * gripSize * 3.0));
                grips.Add(new AxisArcGridMoveGrip(pline, pline.StartPoint));
                // Each arc axis adds its own batch of grips, in list order.
                foreach (var ax in grid.GridAlph)
                {
                    foreach (var grip in GetArcsGripPoints(pline, builder, grid, ax))
                        grips.Add(grip);
                }
                // Each radial line axis adds its batch after all the arc axes.
                foreach (var ax in grid.GridDigt)
                {
                    foreach (var grip in GetLinesGripPoints(pline, builder, grid, ax))
                        grips.Add(grip);
                }
            }
        }

        /// <summary>
        /// Builds the grips for one arc axis. The first segment of a cloned polyline is reshaped to
        /// the axis's start, end and bulge, and the builder is asked for that axis's entities. The
        /// list is then consumed in this order: polyline, begin offset line, end offset line, break
        /// line, marker circle, optional extras, markers 2, 3 and 0, and finally the begin-side
        /// break line and circle when markers are double-sided. The mid grip reads GridDigt[0] and
        /// GridDigt[1], so at least two radial axes must exist.
        /// </summary>
        private List<GripData> GetArcsGripPoints(Polyline pline, AxisArcGridBuilder builder, AxisArcGridClass grid, AxisArcGridLine axis)
        {
            var ret = new List<GripData>();
            // Unscaled distance from the axis end to the total-dimension line. It is DimOffsetAlph
            // when either dimension kind is shown, plus DimStepAlph when both are. Example: offset
            // 10 and step 7 give 17 with chain and total both on, 10 with only one, and 0 with
            // neither.
            var dimStepAlph = 0.0;
            if (grid.DimChainAlph || grid.DimTotalAlph) dimStepAlph += grid.DimOffsetAlph;
            if (grid.DimChainAlph && grid.DimTotalAlph) dimStepAlph += grid.DimStepAlph;
            // A clone is edited so the entity being gripped keeps its vertices; the using block
            // disposes the clone.
            using (var copyPoly = (Polyline)pline.Clone())
            {
                copyPoly.SetPointAt(0, axis.StartPoint.Point3DTo2D());
                copyPoly.SetPointAt(1, axis.EndPoint.Point3DTo2D());
                copyPoly.SetBulgeAt(0, axis.Bulge);
                var lst = builder.GetAxisArcEntities(copyPoly, axis);
                var i = 0;
                var radius = (Polyline)lst[i++];
                // An arc is centred on the first radial axis start with radius equal to this
                // axis's Offset, running from the second radial axis's angle to the first's. Its
                // midpoint by length places the move grip. The grip direction is the bisector
                // angle plus a quarter turn, which is the arc's tangent at that point.
                using (var l1 = new Line(grid.GridDigt[0].StartPoint, grid.GridDigt[0].EndPoint))
                using (var l2 = new Line(grid.GridDigt[1].StartPoint, grid.GridDigt[1].EndPoint))
                using (var arc = new Arc(grid.GridDigt[0].StartPoint, axis.Offset, l2.Angle, l1.Angle))
                {
                    var mp = arc.GetPointAtDist(arc.Length / 2.0);
                    using (var lBisect = new Line(grid.GridDigt[0].StartPoint, mp))
                        ret.Add(new AxisArcGridMoveMidGrip(axis.Id, lBisect.Angle + Math.PI / 2.0, mp, GripTypeEnum.AxisAlphMid));
                }
                // The begin offset line runs outward from the axis start. Its grip sits at the
                // line's far end and is only added when the line has positive length. Stretch adds
                // the drag to BeginOffsetAlph and clamps it at zero; Length assigns the typed
                // value directly with no clamp.
                var offset = (Line)lst[i++];
                // Kept for the begin-side marker angle grip in the double-sided branch further
                // down.
                var beginNormal = offset.StartPoint.GetVectorTo(offset.EndPoint).GetNormal();
                if (offset.Length > 0.0)
                {
                    ret.Add(new AxisArcGridStretchGrip(pline, offset.EndPoint, offset.StartPoint, offset.Angle - Math.PI / 2.0)
                    {
                        Stretch = (ax, off) => { ((AxisArcGridClass)ax).BeginOffsetAlph = Math.Max(((AxisArcGridClass)ax).BeginOffsetAlph + off, 0.0); },
                        Length = (ax, len) => { ((AxisArcGridClass)ax).BeginOffsetAlph = len; }
                    });
                }
                // The end offset grip measures from a base moved past the dimension lines by
                // dimStepAlph times the builder scale. Example: dimStepAlph 17 at scale 2 moves
                // the base 34 units out from the axis end.
                offset = (Line)lst[i++];
                var endNormal = offset.StartPoint.GetVectorTo(offset.EndPoint).GetNormal();
                if (offset.Length > 0.0)
                {
                    ret.Add(new AxisArcGridStretchGrip(pline, offset.EndPoint, offset.StartPoint + endNormal * (dimStepAlph * builder.Scale), offset.Angle - Math.PI / 2.0)
                    {
                        Stretch = (ax, off) => { ((AxisArcGridClass)ax).EndOffsetAlph = Math.Max(((AxisArcGridClass)ax).EndOffsetAlph + off, 0.0); },
                        Length = (ax, len) => { ((AxisArcGridClass)ax).EndOffsetAlph = len; }
                    });
                }
                // Direction along the end offset line, used to push the dimension grips out from
                // the axis end.
                var axNormal = offset.StartPoint.GetVectorTo(offset.EndPoint).GetNormal();
                // Chain dimension grip, placed DimOffsetAlph scaled units out from the axis end.
                // Dragging it edits DimOffsetAlph, clamped at zero.
                if (grid.DimChainAlph)
                {
                    ret.Add(new AxisArcGridStretchGrip(pline,  offset.StartPoint + axNormal * grid.DimOffsetAlph * builder.Scale, offset.StartPoint, offset.Angle - Math.PI / 2.0)
                    {
                        Stretch = (ax, off) => { ((AxisArcGridClass)ax).DimOffsetAlph = Math.Max(((AxisArcGridClass)ax).DimOffsetAlph + off, 0.0); },
                        Length = (ax, len) => { ((AxisArcGridClass)ax).DimOffsetAlph = len; }
                    });
                }
                // Total dimension grips go only on the first and last arc axes, matched by Id.
                // Without chain dimensions the grip sits at DimOffsetAlph but edits DimStepAlph.
                // With chain dimensions it sits at the full dimStepAlph distance, based on the
                // chain line.
                if (grid.DimTotalAlph && (grid.GridAlph.First().Id == axis.Id || grid.GridAlph.Last().Id == axis.Id))
                {
                    if (!grid.DimChainAlph)
                    {
                        ret.Add(new AxisArcGridStretchGrip(pline, offset.StartPoint + axNormal * grid.DimOffsetAlph * builder.Scale, offset.StartPoint, offset.Angle - Math.PI / 2.0)
                        {
                            Stretch = (ax, off) => { ((AxisArcGridClass)ax).DimStepAlph = Math.Max(((AxisArcGridClass)ax).DimStepAlph + off, 0.0); },
                            Length = (ax, len) => { ((AxisArcGridClass)ax).DimStepAlph = len; }
                        });
                    }
                    else
                    {
                        ret.Add(new AxisArcGridStretchGrip(pline,offset.StartPoint + axNormal * (dimStepAlph * builder.Scale),offset.StartPoint + axNormal * grid.DimOffsetAlph * builder.Scale, offset.Angle - Math.PI / 2.0)
                        {
                            Stretch = (ax, off) => { ((AxisArcGridClass)ax).DimStepAlph = Math.Max(((AxisArcGridClass)ax).DimStepAlph + off, 0.0); },
                            Length = (ax, len) => { ((AxisArcGridClass)ax).DimStepAlph = len; }
                        });
                    }
                }
                // Break (leader) line followed by the end marker circle. The direction is then
                // reset to point from the break start toward the circle centre.
                var izlomL = (Line)lst[i++];
                var c = (Circle)lst[i++];
                axNormal = izlomL.StartPoint.GetVectorTo(c.Center).GetNormal();
                // A break longer than the axis radius gets a grip at the break end. Stretch
                // converts the stored value to a length along the leader by dividing by the cosine
                // of IzlomEndAngle, adds the drag, multiplies back and clamps at zero. Example: 20
                // at 60 degrees is 40 along the leader; dragging 10 gives 50, stored as 25. The
                // angle is reset to zero when the result drops below the radius.
                if (axis.EndIzlom > axis.Radius)
                    ret.Add(new AxisArcGridStretchGrip(pline, izlomL.EndPoint, izlomL.StartPoint, izlomL.Angle - Math.PI / 2.0)
                    {
                        Stretch = (ax, off) =>
                        {
                            var cf = ((AxisArcGridClass)ax).GridAlph.FirstOrDefault(o => o.Id == axis.Id);
                            if (cf == null) return;
                            ((AxisArcGridClass)ax).EndIzlomAlph = Math.Max(Math.Cos(cf.IzlomEndAngle) * (((AxisArcGridClass)ax).EndIzlomAlph / Math.Cos(cf.IzlomEndAngle) + off), 0.0);
                            if (((AxisArcGridClass)ax).EndIzlomAlph < axis.Radius) cf.IzlomEndAngle = 0.0;
                        },
                        Length = (ax, len) =>
                        {
                            var cf = ((AxisArcGridClass)ax).GridAlph.FirstOrDefault(o => o.Id == axis.Id);
                            if (cf == null) return;
                            ((AxisArcGridClass)ax).EndIzlomAlph = Math.Max(Math.Cos(cf.IzlomEndAngle) * (len + axis.Radius), 0.0);
                            if (((AxisArcGridClass)ax).EndIzlomAlph < axis.Radius) cf.IzlomEndAngle = 0.0;
                        }
                    });
                else
                {
                    // With no real break, the grip is placed half a unit beyond the break end
                    // toward the circle, so it does not sit on top of another point. The drag plus
                    // the axis radius becomes the new EndIzlomAlph, scaled by the cosine of the
                    // current angle.
                    using (var l = new Line(izlomL.StartPoint, c.Center))
                        ret.Add(new AxisArcGridStretchGrip(pline, izlomL.EndPoint + axNormal * (0.5), izlomL.StartPoint, l.Angle - Math.PI / 2.0)
                        {
                            Stretch = (ax, off) =>
                            {
                                var cf = ((AxisArcGridClass)ax).GridAlph.FirstOrDefault(o => o.Id == axis.Id);
                                if (cf == null) return;
                                ((AxisArcGridClass)ax).EndIzlomAlph = Math.Max(Math.Cos(cf.IzlomEndAngle) * (off + cf.Radius), 0.0);
                                if (((AxisArcGridClass)ax).EndIzlomAlph < cf.Radius) cf.IzlomEndAngle = 0.0;
                            },
                            Length = (ax, len) =>
                            {
                                var cf = ((AxisArcGridClass)ax).GridAlph.FirstOrDefault(o => o.Id == axis.Id);
                                if (cf == null) return;
                                ((AxisArcGridClass)ax).EndIzlomAlph = Math.Max(Math.Cos(cf.IzlomEndAngle) * (len + cf.Radius), 0.0);
                                if (((AxisArcGridClass)ax).EndIzlomAlph < axis.Radius) cf.IzlomEndAngle = 0.0;
                            }
                        });
                }
                // The angle grip sits on the marker circle edge farthest from the break start. It
                // is only offered when a real break exists. Its delegates look up the axis by Id;
                // GetAngle falls back to 0.0 when no axis matches.
                if (axis.EndIzlom > axis.Radius)
                    ret.Add(new AxisArcGridMarkerAngleGrip(pline,
                        axis.Id,
                        c.Center + axNormal * c.Radius,
                        endNormal,
                        izlomL.StartPoint,
                        c.Center,
                        offset.Angle)
                    {
                        GetAngle =
                            (AxisArcGridClass ent, int id) =>
                            {
                                var a = ent.GridAlph.FirstOrDefault(item => item.Id == id);
                                return a?.IzlomEndAngle ?? 0.0;
                            },
                        SetAngle =
                            (AxisArcGridClass ent, int id, double angle) =>
                            {
                                var a = ent.GridAlph.First(item => item.Id == id);
                                if (a != null) a.IzlomEndAngle = angle;
                            }
                    });
                // Context menu grip placed 0.65 radius below the circle centre. Example: radius 4
                // puts it 2.6 units below. The same offset is used for every marker.
                ret.Add(new AxisArcGridMarker1ContextMenuGrip(pline, axis.Id, AxisGridTypeEnum.Alphabetical, 
                    SupportClass.Point3dIncrease( c.Center, 0.0, -(c.Radius / 2.0) * 1.3, 0.0)));
                // When Type1 is 1, the builder emits one more entity after the circle, and it is
                // skipped; a following DBText, if any, is skipped too.
                if (axis.Type1 == 1) i++;
                if ((i < lst.Count) && lst[i] is DBText) i++;
                if (axis.Marker2)
                {
                    var c2 = (Circle)lst[i++];
                    ret.Add(new AxisArcGridMarker2ContextMenuGrip(pline, axis.Id, AxisGridTypeEnum.Alphabetical, SupportClass.Point3dIncrease(c2.Center, 0.0, -(c2.Radius / 2.0) * 1.3, 0.0)));
                    if (axis.Type2 == 1) i++;
                    // Each marker checks the bound because the list may end right after the
                    // circle.
                    if ((i < lst.Count) && lst[i] is DBText) i++;
                }
                // Marker 3 follows marker 2 and uses the same circle, optional extra and optional
                // text layout.
                if (axis.Marker3)
                {
                    var c3 = (Circle)lst[i++];
                    ret.Add(new AxisArcGridMarker3ContextMenuGrip(pline, axis.Id, AxisGridTypeEnum.Alphabetical, 
                        SupportClass.Point3dIncrease(c3.Center, 0.0, -(c3.Radius / 2.0) * 1.3, 0.0)));
                    if (axis.Type3 == 1) i++;
                    if ((i < lst.Count) && lst[i] is DBText) i++;
                }
                // Marker 0 is laid out as a line, two entities that are skipped, then its circle.
                // The line's end gets a stretch grip that edits this axis's Marker0Offset, clamped
                // at zero on drag and assigned directly when a length is typed.
                if (axis.Marker0)
                {
                    var l0 = (Line)lst[i++];
                    i++;
                    i++;
                    var c0 = (Circle)lst[i++];
                    ret.Add(new AxisArcGridStretchGrip(pline, l0.EndPoint, l0.StartPoint, l0.Angle - Math.PI / 2.0)
                    {
                        Stretch = (ax, off) => {
                            var cf = ((AxisArcGridClass)ax).GridAlph.FirstOrDefault(o => o.Id == axis.Id);
                            if (cf != null) cf.Marker0Offset = Math.Max(cf.Marker0Offset + off, 0.0);
                        },
                        Length = (ax, len) =>
                        {
                            var cf = ((AxisArcGridClass)ax).GridAlph.FirstOrDefault(o => o.Id == axis.Id);
                            if (cf != null) cf.Marker0Offset = len;
                        }
                    });
                    ret.Add(new AxisArcGridMarker0ContextMenuGrip(pline, axis.Id, AxisGridTypeEnum.Alphabetical, 
                        SupportClass.Point3dIncrease(c0.Center, 0.0, -(c0.Radius / 2.0) * 1.3, 0.0)));
                    if (axis.Type0 == 1) i++;
                    if ((i < lst.Count) && lst[i] is DBText) i++;
                }
                // Double-sided markers add a second break line and circle at the axis start, read
                // in the same order as at the end.
                if (axis.MarkersDblSide)
                {
                    izlomL = (Line)lst[i++];
                    c = (Circle)lst[i++];
                    axNormal = izlomL.StartPoint.GetVectorTo(c.Center).GetNormal();
                    // With a real break, the drag edits the axis's own BegIzlom through the same
                    // divide, add, multiply cosine round trip. The Length path here has no zero
                    // clamp.
                    if (Math.Abs(axis.BegIzlom) > axis.Radius)
                        ret.Add(new AxisArcGridStretchGrip(pline, izlomL.EndPoint, izlomL.StartPoint,
                                                       izlomL.Angle - Math.PI / 2.0)
                        {
                            Stretch = (ax, off) =>
                            {
                                var cf = ((AxisArcGridClass)ax).GridAlph.FirstOrDefault(o => o.Id == axis.Id);
                                if (cf == null) return;
                                cf.BegIzlom = Math.Max(Math.Cos(cf.IzlomBegAngle) * (cf.BegIzlom / Math.Cos(cf.IzlomBegAngle) + off), 0.0);
                                if (cf.BegIzlom < axis.Radius) cf.IzlomBegAngle = 0.0;
                            },
                            Length = (ax, len) =>
                            {
                                var cf = ((AxisArcGridClass)ax).GridAlph.FirstOrDefault(o => o.Id == axis.Id);
                                if (cf == null) return;
                                cf.BegIzlom = Math.Cos(cf.IzlomBegAngle) * (len + cf.Radius);
                                if (cf.BegIzlom < axis.Radius) cf.IzlomBegAngle = 0.0;
                            }
                        });
                    else
                    {
                        // Without a break, the grip is half a unit beyond the break end, and the
                        // drag writes the grid-wide BegIzlomAlph rather than the axis field.
                        using (var l = new Line(izlomL.EndPoint, c.Center))
                            ret.Add(new AxisArcGridStretchGrip(pline, izlomL.EndPoint + axNormal * (0.5), izlomL.EndPoint,
                                                                   l.Angle - Math.PI / 2.0)
                            {
                                Stretch = (ax, off) =>
                                {
                                    var cf = ((AxisArcGridClass)ax).GridAlph.FirstOrDefault(o => o.Id == axis.Id);
                                    if (cf == null) return;
                                    ((AxisArcGridClass)ax).BegIzlomAlph = Math.Max(Math.Cos(cf.IzlomBegAngle) * (cf.BegIzlom / Math.Cos(cf.IzlomBegAngle) + off), 0.0);
                                    if (((AxisArcGridClass)ax).BegIzlomAlph < axis.Radius) cf.IzlomBegAngle = 0.0;
                                },
                                Length = (ax, len) =>
                                {
                                    var cf = ((AxisArcGridClass)ax).GridAlph.FirstOrDefault(o => o.Id == axis.Id);
                                    if (cf == null) return;
                                    ((AxisArcGridClass)ax).BegIzlomAlph = Math.Cos(cf.IzlomBegAngle) * (len + cf.Radius);
                                    if (((AxisArcGridClass)ax).BegIzlomAlph < axis.Radius) cf.IzlomBegAngle = 0.0;
                                }
                            });
                    }
                    // The begin angle grip uses the begin offset direction. Its reference angle is
                    // the end offset line's angle plus a quarter turn, because offset still holds
                    // the end offset line.
                    if (axis.BegIzlom > axis.Radius)
                        ret.Add(new AxisArcGridMarkerAngleGrip(pline,
                            axis.Id,
                            c.Center + axNormal * c.Radius,
                            beginNormal,
                            izlomL.StartPoint,
                            c.Center,
                            offset.Angle+Math.PI / 2.0)
                        {
                            GetAngle =
                                (AxisArcGridClass ent, int id) =>
                                {
                                    var a = ent.GridAlph.FirstOrDefault(item => item.Id == id);
                                    return a?.IzlomBegAngle ?? 0.0;
                                },
                            SetAngle =
                                (AxisArcGridClass ent, int id, double angle) =>
                                {
                                    var a = ent.GridAlph.First(item => item.Id == id);
                                    if (a != null) a.IzlomBegAngle = angle;
                                }
                        });
                }
                // Grips keep only point values, Ids and the polyline, so the builder's temporary
                // entities are disposed once the walk is finished.
                lst.ForEach(e => e.Dispose());
            }
            return ret;
        }

        /// <summary>
        /// Builds the grips for one radial line axis. The clone's first segment is made straight,
        /// because its bulge is cleared before the points are set. The builder's list is then read
        /// as: axis line, two offset lines, break line, circle, then markers 1, 2, 3 and 0 as in
        /// the arc helper. There is no double-sided branch.
        /// </summary>
        private List<GripData> GetLinesGripPoints(Polyline pline, AxisArcGridBuilder builder, AxisArcGridClass grid, AxisPolarGridLine axis)
        {
            var ret = new List<GripData>();
            var dimStepDigt = 0.0;
            if (grid.DimChainDigt || grid.DimTotalDigt) dimStepDigt += grid.DimOffsetDigt;
            if (grid.DimChainDigt && grid.DimTotalDigt) dimStepDigt += grid.DimStepDigt;
            using (var copyPoly = (Polyline)pline.Clone())
            {
                copyPoly.SetBulgeAt(0, 0.0);
                copyPoly.SetPointAt(0, axis.StartPoint.Point3DTo2D());
                copyPoly.SetPointAt(1, axis.EndPoint.Point3DTo2D());
                var lst = builder.GetAxisLineEntities(copyPoly, axis);
                var i = 0;
                var l = (Line)lst[i++];
                var axNormal = l.StartPoint.GetVectorTo(l.EndPoint).GetNormal();
                // With a single arc axis, the move grip is at the line's midpoint. Otherwise it is
                // set back from the line end by half the gap between the last two arc offsets.
                // Example: length 150 with offsets 100 and 60 puts it 130 along the line.
                if (grid.GridAlph.Count == 1)
                {
                    var mp = l.GetPointAtDist(l.Length / 2.0);
                    ret.Add(new AxisArcGridMoveMidGrip(axis.Id, l.Angle, mp, GripTypeEnum.AxisDigitMid));
                }
                else
                {
                    var ar = grid.GridAlph[grid.GridAlph.Count - 1];
                    var ar1 = grid.GridAlph[grid.GridAlph.Count - 2];
                    var mp = l.GetPointAtDist(l.Length - (ar.Offset - ar1.Offset) / 2.0);
                    ret.Add(new AxisArcGridMoveMidGrip(axis.Id, l.Angle, mp, GripTypeEnum.AxisDigitMid));
                }
                // Chain dimension grip, placed DimOffsetDigt scaled units beyond the line end
                // along the axis direction.
                if (grid.DimChainDigt)
                {
                    ret.Add(new AxisArcGridStretchGrip(pline,
                                                       l.EndPoint + axNormal * grid.DimOffsetDigt * builder.Scale,
                                                       l.EndPoint, l.Angle - Math.PI / 2.0)
                    {
                        Stretch = (ax, off) => { ((AxisArcGridClass)ax).DimOffsetDigt = Math.Max(((AxisArcGridClass)ax).DimOffsetDigt + off, 0.0); },
                        Length = (ax, len) => { ((AxisArcGridClass)ax).DimOffsetDigt = len; }
                    });
                }
                // Total dimension grips appear only on the first and last radial axes, matched by
                // Id. They use the same placement rules as the arc version, with the Digt fields.
                if (grid.DimTotalDigt && (grid.GridDigt.First().Id == axis.Id || 
                    grid.GridDigt.Last().Id == axis.Id))
                {
                    if (!grid.DimChainDigt)
                    {
                        ret.Add(new AxisArcGridStretchGrip(pline, l.EndPoint + axNormal * grid.DimOffsetDigt * builder.Scale,
                            l.EndPoint, l.Angle - Math.PI / 2.0)
                        {
                            Stretch = (ax, off) => { ((AxisArcGridClass)ax).DimStepDigt = Math.Max(((AxisArcGridClass)ax).DimStepDigt + off, 0.0); },
                            Length = (ax, len) => { ((AxisArcGridClass)ax).DimStepDigt = len; }
                        });
                    }
                    else
                    {
                        ret.Add(new AxisArcGridStretchGrip(pline, l.EndPoint + axNormal  * (dimStepDigt * builder.Scale),
                                                           l.EndPoint + axNormal * grid.DimOffsetDigt * builder.Scale, l.Angle - Math.PI / 2.0)
                        {
                            Stretch = (ax, off) => { ((AxisArcGridClass)ax).DimStepDigt = Math.Max(((AxisArcGridClass)ax).DimStepDigt + off, 0.0); },
                            Length = (ax, len) => { ((AxisArcGridClass)ax).DimStepDigt = len; }
                        });
                    }
                }
                // The first offset line is skipped; only the second, the end offset, gets a grip.
                var offset = (Line)lst[i++];
                offset = (Line)lst[i++];
                var axNormal1 = offset.StartPoint.GetVectorTo(offset.EndPoint).GetNormal();
                if (offset.Length > 0.0)
                {
                    // The base is moved along the axis line by dimStepDigt times the scale, so the
                    // grip edits EndOffsetDigt measured beyond the dimension lines.
                    ret.Add(new AxisArcGridStretchGrip(pline, offset.EndPoint, offset.StartPoint + axNormal * (dimStepDigt * builder.Scale),
                                                       l.Angle - Math.PI / 2.0)
                    {
                        Stretch = (ax, off) => { ((AxisArcGridClass)ax).EndOffsetDigt = Math.Max(((AxisArcGridClass)ax).EndOffsetDigt + off, 0.0); },
                        Length = (ax, len) => { ((AxisArcGridClass)ax).EndOffsetDigt = len; }
                    });
                }
                var izlomL = (Line)lst[i++];
                var c = (Circle)lst[i++];
                axNormal = izlomL.StartPoint.GetVectorTo(c.Center).GetNormal();
                // Same break-length round trip through the cosine of IzlomEndAngle as for arcs,
                // here writing EndIzlomDigt.
                if (axis.EndIzlom > axis.Radius)
                    ret.Add(new AxisArcGridStretchGrip(pline, izlomL.EndPoint, izlomL.StartPoint, izlomL.Angle - Math.PI / 2.0)
                    {
                        Stretch = (ax, off) =>
                        {
                            var cf = ((AxisArcGridClass)ax).GridDigt.FirstOrDefault(o => o.Id == axis.Id);
                            if (cf == null) return;
                            ((AxisArcGridClass)ax).EndIzlomDigt = Math.Max(Math.Cos(cf.IzlomEndAngle) * (((AxisArcGridClass)ax).EndIzlomDigt / Math.Cos(cf.IzlomEndAngle) + off), 0.0);
                            if (((AxisArcGridClass)ax).EndIzlomDigt < axis.Radius) cf.IzlomEndAngle = 0.0;
                        },
                        Length = (ax, len) =>
                        {
                            var cf = ((AxisArcGridClass)ax).GridDigt.FirstOrDefault(o => o.Id == axis.Id);
                            if (cf == null) return;
                            ((AxisArcGridClass)ax).EndIzlomDigt = Math.Max(Math.Cos(cf.IzlomEndAngle) * (len + axis.Radius), 0.0);
                            if (((AxisArcGridClass)ax).EndIzlomDigt < axis.Radius) cf.IzlomEndAngle = 0.0;
                        }
                    });
                else
                {
                    // With no real break, the grip sits half a unit past the break end toward the
                    // circle, and the drag plus the axis radius sets EndIzlomDigt.
                    using (var tmpL = new Line(izlomL.StartPoint, c.Center))
                        ret.Add(new AxisArcGridStretchGrip(pline, izlomL.EndPoint + axNormal * (0.5), izlomL.StartPoint, tmpL.Angle - Math.PI / 2.0)
                        {
                            Stretch = (ax, off) =>
                            {
                                var cf = ((AxisArcGridClass)ax).GridDigt.FirstOrDefault(o => o.Id == axis.Id);
                                if (cf == null) return;
                                ((AxisArcGridClass)ax).EndIzlomDigt = Math.Max(Math.Cos(cf.IzlomEndAngle) * (off + cf.Radius), 0.0);
                                if (((AxisArcGridClass)ax).EndIzlomDigt < cf.Radius) cf.IzlomEndAngle = 0.0;
                            },
                            Length = (ax, len) =>
                            {
                                var cf = ((AxisArcGridClass)ax).GridDigt.FirstOrDefault(o => o.Id == axis.Id);
                                if (cf == null) return;
                                ((AxisArcGridClass)ax).EndIzlomDigt = Math.Max(Math.Cos(cf.IzlomEndAngle) * (len + cf.Radius), 0.0);
                                if (((AxisArcGridClass)ax).EndIzlomDigt < axis.Radius) cf.IzlomEndAngle = 0.0;
                            }
                        });
                }
                // The angle grip uses the end offset direction and the axis line angle as its
                // reference, and reads and writes IzlomEndAngle on the matching GridDigt entry.
                if (axis.EndIzlom > axis.Radius)
                    ret.Add(new AxisArcGridMarkerAngleGrip(pline,
                        axis.Id,
                        c.Center + axNormal * c.Radius,
                        axNormal1,
                        izlomL.StartPoint,
                        c.Center,
                        l.Angle)
                    {
                        GetAngle =
                            (AxisArcGridClass ent, int id) =>
                            {
                                var a = ent.GridDigt.FirstOrDefault(item => item.Id == id);
                                return a?.IzlomEndAngle ?? 0.0;
                            },
                        SetAngle =
                            (AxisArcGridClass ent, int id, double angle) =>
                            {
                                var a = ent.GridDigt.First(item => item.Id == id);
                                if (a != null) a.IzlomEndAngle = angle;
                            }
                    });
                // Marker context menu grips are tagged Digital so the menus act on GridDigt
                // entries.
                ret.Add(new AxisArcGridMarker1ContextMenuGrip(pline, axis.Id, AxisGridTypeEnum.Digital,
                    SupportClass.Point3dIncrease(c.Center, 0.0, -(c.Radius / 2.0) * 1.3, 0.0)));
                if (axis.Type1 == 1) i++;
                if ((i < lst.Count) && lst[i] is DBText) i++;
                if (axis.Marker2)
                {
                    var c2 = (Circle)lst[i++];
                    ret.Add(new AxisArcGridMarker2ContextMenuGrip(pline, axis.Id, AxisGridTypeEnum.Digital, SupportClass.Point3dIncrease(c2.Center, 0.0, -(c2.Radius / 2.0) * 1.3, 0.0)));
                    if (axis.Type2 == 1) i++;
                    if ((i<lst.Count) && lst[i] is DBText) i++;
                }
                if (axis.Marker3)
                {
                    var c3 = (Circle)lst[i++];
                    ret.Add(new AxisArcGridMarker3ContextMenuGrip(pline, axis.Id, AxisGridTypeEnum.Digital, 
                        SupportClass.Point3dIncrease(c3.Center, 0.0, -(c3.Radius / 2.0) * 1.3, 0.0)));
                    if (axis.Type3 == 1) i++;
                    if ((i < lst.Count) && lst[i] is DBText) i++;
                }
                // Marker 0 uses the same layout as in the arc helper: a line, two skipped
                // entities, then the circle.
                if (axis.Marker0)
                {
                    var l0 = (Line)lst[i++];
                    i++;
                    i++;
                    var c0 = (Circle)lst[i++];
                    ret.Add(new AxisArcGridStretchGrip(pline, l0.EndPoint, l0.StartPoint, l0.Angle - Math.PI / 2.0)
                    {
                        Stretch = (ax, off) =>
                        {
                            var cf = ((AxisArcGridClass)ax).GridDigt.FirstOrDefault(o => o.Id == axis.Id);
                            if (cf != null) cf.Marker0Offset = Math.Max(cf.Marker0Offset + off, 0.0);
                        },
                        Length = (ax, len) =>
                        {
                            var cf = ((AxisArcGridClass)ax).GridDigt.FirstOrDefault(o => o.Id == axis.Id);
                            if (cf != null) cf.Marker0Offset = len;
                        }
                    });
                    ret.Add(new AxisArcGridMarker0ContextMenuGrip(pline, axis.Id, AxisGridTypeEnum.Digital,
                        SupportClass.Point3dIncrease(c0.Center, 0.0, -(c0.Radius / 2.0) * 1.3, 0.0)));
                    if (axis.Type0 == 1) i++;
                    if ((i < lst.Count) && lst[i] is DBText) i++;
                }
                // Disposes the builder's entities after all grips have taken their points.
                lst.ForEach(e => e.Dispose());
            }
            return ret;
        }

        #endregion
        /// <summary>
        /// Single shared instance of the overrule; the _cf field is shared by every call made
        /// through it.
        /// </summary>
        public static AxisArcGridGripOverrule Instance = new AxisArcGridGripOverrule();

    }
}
