/*
 * Builds the drawing entities for a bounding-form symbol along a source polyline. The output is an
 * open copy of the polyline plus, depending on FormType, one of these: an offset outline filled
 * with a pattern hatch, repeated solid dashes between the curve and its offset, ground-border
 * hatching, a thermo-insulation pattern of arcs and tangent lines, or straight ticks. The
 * constructor folds the user scale, and for annotative forms the overall scale, into the inherited
 * factor; GetEntities then reads the inherited Scale, side and form parameters. Each branch starts
 * from an offset of the source curve on the side set by Side and appends to the inherited entity
 * list. Each branch frees the temporary curves that the offset and split calls return, so only
 * clones or newly built entities stay in the list, which is returned after properties are applied.
 */
using Autodesk.AutoCAD.DatabaseServices;
using System.Collections.Generic;
using System.Linq;
using Autodesk.AutoCAD.Geometry;
using System;

namespace SPDS.NET.Entities
{
    /// <summary>
    /// Turns a BoundingFormClass description into AutoCAD entities; _cf, _ent, _ents, Scale and
    /// SetEntitiesProps come from the base builder.
    /// </summary>
    public class BoundingFormBuilder : BaseEntityBuilder<BoundingFormClass>
    {
        /// <summary>
        /// The base constructor receives the raw cf, and the inherited factor is then replaced
        /// here, so anything the base derived from cf before this body runs does not include the
        /// extra scales.
        /// </summary>
        public BoundingFormBuilder(BoundingFormClass bf, double cf) : base(bf, cf)
        {
            // Example: cf 1 with UserScale 2 gives 2, and with Anno set and an overall scale of 50
            // the factor becomes 100.
            _cf = cf * bf.UserScale;
            if (bf.Anno) _cf *= SupportClass.GetOverallScale();
        }

        /// <summary>
        /// Takes a polyline in the drawing and returns the inherited list with the generated
        /// entities appended. The source polyline is only read and is never added to the list.
        /// </summary>
        public List<Entity> GetEntities(Polyline pline)
        {
            double curDist;
            Point3dCollection pts = null;
            // A NaN, near-zero or vertex-less polyline yields the list unchanged, with no copy and
            // no properties applied.
            if (double.IsNaN(pline.Length) || Math.Abs(pline.Length) < ConstantClass.Approx || pline.NumberOfVertices == 0) return _ents;
            // True for an open polyline whose ends coincide; such input is treated like a closed
            // one when the offset is closed off below.
            var isZeroLen = pline.StartPoint.DistanceTo(pline.EndPoint) <= ConstantClass.Approx;
            var sign = 1;
            // Side decides the offset direction: a negative distance in GetOffsetCurves puts the
            // offset on the other side, and sign also mirrors bulges and rotations further down.
            if (_ent.Side == OrientationSideEnum.Rigth) sign = -1;

            #region Копируем полилинию
            // The copy stays open but, for a closed source, repeats the first vertex at the end,
            // so length-based lookups and splits on it cover the closing segment as well.
            var newPl = new Polyline();

            for (var i = 0; i < pline.NumberOfVertices; i++)
                newPl.AddVertexAt(i, pline.GetPoint2dAt(i), pline.GetBulgeAt(i), 0, 0);
            if (pline.Closed)
                newPl.AddVertexAt(newPl.NumberOfVertices, pline.GetPoint2dAt(0), pline.GetBulgeAt(0), 0, 0);

            newPl.Closed = false;
            // The copy is always the first entity added by this call and is also used as the base
            // line by the waterproofing and insulation branches.
            _ents.Add(newPl);
            #endregion

            if (_ent.FormType == BoundingFormTypeEnum.BoundingForm)
            {
                // Only the first offset curve is used; it is assumed to be a Polyline, so the cast
                // throws for other curve types.
                using (var offsetCurves = pline.GetOffsetCurves(_ent.BF_Height * Scale * sign))
                {
                    if (offsetCurves.Count > 0)
                    {
                        var offsetPl = (Polyline)offsetCurves[0];
                        offsetPl.Closed = false;
                        // A closed or end-meeting source gives an offset whose closing point has
                        // to be explicit once Closed is cleared, otherwise the loop built below
                        // would miss the last offset segment.
                        if (pline.Closed || isZeroLen) offsetPl.AddVertexAt(offsetPl.NumberOfVertices, offsetPl.GetPoint2dAt(0), 0, 0, 0);
                        if (offsetPl.NumberOfVertices > 0)
                        {
                            // Reversing makes the offset run from the end of the base back towards
                            // its start, so base followed by offset traces one continuous
                            // boundary.
                            offsetPl.ReverseCurve();
                            var loopPts = new Point2dCollection();
                            var bulges = new DoubleCollection();
                            // Base vertices except the last keep their bulges; the last vertex
                            // gets bulge 0 so that the connector from the base end to the offset
                            // is straight.
                            for (var i = 0; i < pline.NumberOfVertices - 1; i++)
                            {
                                loopPts.Add(pline.GetPoint2dAt(i));
                                bulges.Add(pline.GetBulgeAt(i));
                            }

                            loopPts.Add(pline.GetPoint2dAt(pline.NumberOfVertices - 1));
                            bulges.Add(0);
                            // For a closed base the start vertex is repeated, so the boundary
                            // reaches the end of the closing segment before crossing to the
                            // offset.
                            if (pline.Closed)
                            {
                                loopPts.Add(pline.GetPoint2dAt(0));
                                bulges.Add(0);
                            }


                            for (var i = 0; i < offsetPl.NumberOfVertices; i++)
                            {
                                loopPts.Add(offsetPl.GetPoint2dAt(i));
                                bulges.Add(offsetPl.GetBulgeAt(i));
                            }

                            // A closed outline is finished by returning to the offset start and
                            // then to the base start; an open outline returns straight to the base
                            // start.
                            if (pline.Closed)
                            {
                                loopPts.Add(offsetPl.GetPoint2dAt(0));
                                bulges.Add(0);
                                loopPts.Add(pline.GetPoint2dAt(0));
                                bulges.Add(0);
                            }
                            else
                            {
                                loopPts.Add(pline.GetPoint2dAt(0));
                                bulges.Add(-pline.GetBulgeAt(0));
                            }

                            var hatch = new Hatch();
                            // An explicit pattern name wins; only when it is null is a name looked
                            // up from the BF_HatchPattern value.
                            hatch.SetHatchPattern(HatchPatternType.PreDefined, _ent.BF_HatchPatternName ?? SupportClass.HatchNameFromBoundingForm(_ent.BF_HatchPattern));
                            hatch.Normal = pline.Normal;
                            // The step is divided by 4.5 for any non-zero Version. Example:
                            // BF_Step 1 and Scale 10 give 10 for Version 0 and about 2.22
                            // otherwise.
                            hatch.PatternScale = _ent.BF_Step * Scale / (_ent.Version == 0 ? 1 : 4.5);
                            hatch.PatternAngle = _ent.BF_Angle;
                            // The loop copies coordinates out of the offset polyline, so that
                            // polyline can be disposed below without affecting the hatch.
                            hatch.AppendLoop(HatchLoopTypes.Default, loopPts, bulges);
                            _ents.Add(hatch);
                        }
                    }
                    foreach (var entity in offsetCurves.Cast<Entity>()) entity.Dispose();
                }
            }            

            if (_ent.FormType == BoundingFormTypeEnum.WaterProofing)
            {
                // Unlike the other branches, this collection is not wrapped in using, because the
                // same variable is later reassigned to the results of each split.
                var offsetCurves = pline.GetOffsetCurves(_ent.WP_LineWidth * Scale * sign);
                if (offsetCurves.Count > 0)
                {
                    // The offset is cloned so that it survives disposal of the original
                    // collection, which happens on the first pass of the dash loop.
                    var offsetPl = (Polyline)offsetCurves[0].Clone();
                    offsetPl.Closed = false;
                    if (pline.Closed || isZeroLen) offsetPl.AddVertexAt(offsetPl.NumberOfVertices, offsetPl.GetPoint2dAt(0), 0, 0, 0);
                    // The offset is used as a split target, so at least two vertices are required;
                    // otherwise the clone is disposed at the end of the branch.
                    if (offsetPl.NumberOfVertices >= 2)
                    {
                        _ents.Add(offsetPl);

                        // Dashes start half a gap in, then alternate dash and gap. Example: gap 2,
                        // dash 4, Scale 1 and length 12 give dashes over 1–5 and 7–11, then 13
                        // ends the loop.
                        curDist = _ent.WP_SpaceLength * Scale / 2;

                        do
                        {
                            // A dash that would run past the end of the source is not drawn, so
                            // the last gap can be longer than the others.
                            if (curDist + _ent.WP_LineLenght * Scale > pline.Length) break;

                            var startPt = newPl.GetPointAtDist(curDist);
                            var endPt = pline.GetPointAtDist(curDist + _ent.WP_LineLenght * Scale);

                            // The dash ends are projected onto the offset so that both curves are
                            // cut at matching places.
                            var splitPt1 = offsetPl.GetClosestPointTo(startPt, false);
                            var splitPt2 = offsetPl.GetClosestPointTo(endPt, false);

                            pts?.Dispose();
                            pts = new Point3dCollection { startPt, endPt };

                            // Entities and the collection from the offset or the previous split
                            // are freed before the variable is reused.
                            if (offsetCurves != null && !offsetCurves.IsDisposed)
                            {
                                foreach (var entity in offsetCurves.Cast<Entity>()) entity.Dispose();
                                offsetCurves.Dispose();
                            }

                            offsetCurves = newPl.GetSplitCurves(pts);
                            // Three pieces means both cut points fell strictly inside the copy;
                            // the middle piece is the stretch under the dash. A cut at an end
                            // gives fewer pieces, and that dash is skipped.
                            if (offsetCurves.Count == 3)
                            {
                                // The middle piece is cloned because the split collection is
                                // disposed before the piece is read.
                                using (var splitPl = (Polyline)offsetCurves[1].Clone())
                                {
                                    pts?.Dispose();
                                    pts = new Point3dCollection { splitPt1, splitPt2 };
                                    if (offsetCurves != null && !offsetCurves.IsDisposed)
                                    {
                                        foreach (var entity in offsetCurves.Cast<Entity>()) entity.Dispose();
                                        offsetCurves.Dispose();
                                    }

                                    offsetCurves = offsetPl.GetSplitCurves(pts);
                                    if (offsetCurves.Count == 3)
                                    {
                                        // This piece is read directly and stays owned by the
                                        // collection, which is freed on the next pass or after the
                                        // loop.
                                        var splitOffsetPl = (Polyline)offsetCurves[1];
                                        if (splitOffsetPl.Length > 0)
                                        {
                                            // Reversed so that the solid loop runs forward along
                                            // the base piece and backward along the offset piece.
                                            if (offsetCurves.Count == 3) splitOffsetPl.ReverseCurve();
                                            var pts1 = new Point2dCollection();
                                            var bulges1 = new DoubleCollection();
                                            for (var i = 0; i < splitPl.NumberOfVertices; i++)
                                            {
                                                pts1.Add(splitPl.GetPoint2dAt(i));
                                                bulges1.Add(splitPl.GetBulgeAt(i));
                                            }

                                            // Zeroing the last bulge of each piece makes the two
                                            // connectors between base and offset straight.
                                            bulges1[bulges1.Count - 1] = 0;

                                            for (var i = 0; i < splitOffsetPl.NumberOfVertices; i++)
                                            {
                                                pts1.Add(splitOffsetPl.GetPoint2dAt(i));
                                                bulges1.Add(splitOffsetPl.GetBulgeAt(i));
                                            }

                                            bulges1[bulges1.Count - 1] = 0;

                                            // Closing back on the first base point completes the
                                            // boundary of the filled dash.
                                            pts1.Add(splitPl.GetPoint2dAt(0));
                                            bulges1.Add(0);

                                            var hatch = new Hatch { PatternScale = Scale };
                                            hatch.SetHatchPattern(HatchPatternType.PreDefined, "SOLID");
                                            hatch.AppendLoop(HatchLoopTypes.Default, pts1, bulges1);
                                            _ents.Add(hatch);
                                        }
                                    }
                                }
                            }
                            else if (offsetCurves != null && !offsetCurves.IsDisposed)
                            {
                                foreach (var entity in offsetCurves.Cast<Entity>()) entity.Dispose();
                                offsetCurves.Dispose();
                            }

                            // Advances by one dash plus one gap, both scaled.
                            curDist += _ent.WP_LineLenght * Scale + _ent.WP_SpaceLength * Scale;
                        } while (curDist < pline.Length);
                        // The offset now belongs to the result list, so clearing the reference
                        // keeps the Dispose call below from freeing it.
                        offsetPl = null;
                    }

                    // Frees the pieces of whatever split result the loop left behind; the
                    // collection itself is disposed after this block.
                    if (offsetCurves != null && !offsetCurves.IsDisposed)
                    {
                        foreach (var entity in offsetCurves.Cast<Entity>()) entity.Dispose();
                    }

                    // Non-null only when the offset had fewer than two vertices and was never
                    // added.
                    offsetPl?.Dispose();
                }
                if (!offsetCurves.IsDisposed) offsetCurves.Dispose();
            }

            if (_ent.FormType == BoundingFormTypeEnum.GroundBorder)
            {
                // Builds the same base-plus-reversed-offset boundary as the bounding-form branch;
                // only the hatch settings differ.
                var offsetCurves = pline.GetOffsetCurves(_ent.GB_Height * Scale * sign);
                if (offsetCurves.Count > 0)
                {
                    // The offset itself is not added to the result; it is read for the loop and
                    // freed with its collection below.
                    var offsetPl = (Polyline)offsetCurves[0];
                    offsetPl.Closed = false;
                    if (pline.Closed || isZeroLen) offsetPl.AddVertexAt(offsetPl.NumberOfVertices, offsetPl.GetPoint2dAt(0), 0, 0, 0);
                    if (offsetPl.NumberOfVertices > 0)
                    {
                        offsetPl.ReverseCurve();
                        var loopPts = new Point2dCollection();
                        var bulges = new DoubleCollection();
                        for (var i = 0; i < pline.NumberOfVertices - 1; i++)
                        {
                            loopPts.Add(pline.GetPoint2dAt(i));
                            bulges.Add(pline.GetBulgeAt(i));
                        }

                        loopPts.Add(pline.GetPoint2dAt(pline.NumberOfVertices - 1));
                        bulges.Add(0);
                        if (pline.Closed)
                        {
                            loopPts.Add(pline.GetPoint2dAt(0));
                            bulges.Add(0);
                        }

                        for (var i = 0; i < offsetPl.NumberOfVertices; i++)
                        {
                            loopPts.Add(offsetPl.GetPoint2dAt(i));
                            bulges.Add(offsetPl.GetBulgeAt(i));
                        }

                        if (pline.Closed)
                        {
                            loopPts.Add(offsetPl.GetPoint2dAt(0));
                            bulges.Add(0);
                            loopPts.Add(pline.GetPoint2dAt(0));
                            bulges.Add(0);
                        }
                        else
                        {
                            loopPts.Add(pline.GetPoint2dAt(0));
                            bulges.Add(-pline.GetBulgeAt(0));
                        }

                        var hatch = new Hatch { Normal = pline.Normal };
                        // If any call in the ground pattern setup throws, the same hatch is set up
                        // again with ANSI31 and a 4.5 divisor. Example: GB_Step 1, Scale 8,
                        // Version 1 give 1 with the first pattern and about 1.78 with the
                        // fallback.
                        try
                        {
                            hatch.PatternScale = _ent.GB_Step * Scale / (_ent.Version == 0 ? 1 : 8);
                            hatch.SetHatchPattern(HatchPatternType.PreDefined, "GOST_GROUND");
                            hatch.PatternAngle = _ent.GB_Angle;
                            hatch.AppendLoop(HatchLoopTypes.Default, loopPts, bulges);
                        }
                        catch
                        {
                            hatch.PatternScale = _ent.GB_Step * Scale / (_ent.Version == 0 ? 1 : 4.5);
                            hatch.SetHatchPattern(HatchPatternType.PreDefined, "ANSI31");
                            hatch.PatternAngle = _ent.GB_Angle;
                            hatch.AppendLoop(HatchLoopTypes.Default, loopPts, bulges);
                        }

                        _ents.Add(hatch);
                    }
                }
                // The offset polyline is one of these entities, so it is freed here together with
                // the rest of the collection.
                foreach (var entity in offsetCurves.Cast<Entity>()) entity.Dispose();

                offsetCurves.Dispose();
            }

            if (_ent.FormType == BoundingFormTypeEnum.ThermoInsulation)
            {
                // The offset is read in place; only a clone of it goes into the result, and the
                // original is freed with the collection at the end of the branch.
                var offsetCurves = pline.GetOffsetCurves(_ent.TI_Height * Scale * sign);
                if (offsetCurves.Count > 0)
                {
                    var offsetPl = (Polyline)offsetCurves[0];
                    offsetPl.Closed = false;
                    if (pline.Closed || isZeroLen) offsetPl.AddVertexAt(offsetPl.NumberOfVertices, offsetPl.GetPoint2dAt(0), 0, 0, 0);
                    if (offsetPl.NumberOfVertices > 0)
                    {
                        _ents.Add((Polyline)offsetPl.Clone());
                        var baseVertexCount = newPl.NumberOfVertices;
                        // An open input whose ends meet already ends on its start, so the closing
                        // vertex added to its offset above has no partner in the copy.
                        var offsetVertexCount = offsetPl.NumberOfVertices - (!pline.Closed && isZeroLen ? 1 : 0);
                        // The pattern is drawn only when base and offset pair up vertex for
                        // vertex. If the offset gained or lost vertices, only the offset copy is
                        // output. Example: a closed four-vertex source gives five vertices on both
                        // the copy and the offset.
                        if (baseVertexCount == offsetVertexCount)
                        {
                            for (var i = 0; i < baseVertexCount - 1; i++)
                            {
                                // The chords of matching segment i are used only to skip segments
                                // of zero length on either curve.
                                using (var baseLine = new Line(newPl.GetPoint3dAt(i), newPl.GetPoint3dAt(i + 1)))
                                using (var line = new Line(offsetPl.GetPoint3dAt(i), offsetPl.GetPoint3dAt(i + 1)))
                                {
                                    using (var minPline = new Polyline())
                                    using (var midPline = new Polyline())
                                    {
                                        // Each segment is turned into a two-vertex polyline that
                                        // keeps its own bulge, so arc segments are handled as
                                        // arcs.
                                        minPline.AddVertexAt(0, newPl.GetPoint2dAt(i), newPl.GetBulgeAt(i), 0, 0);
                                        minPline.AddVertexAt(1, newPl.GetPoint2dAt(i + 1), 0, 0, 0);
                                        midPline.AddVertexAt(0, offsetPl.GetPoint2dAt(i), offsetPl.GetBulgeAt(i), 0, 0);
                                        midPline.AddVertexAt(1, offsetPl.GetPoint2dAt(i + 1), 0, 0, 0);
                                        if (baseLine.Length > 0 && line.Length > 0)
                                        {
                                            // The first returned curve is walked as the base side
                                            // and the second as the offset side; both are freed
                                            // after the segment.
                                            var pls = SupportClass.GetMinMidLines(minPline, midPline, newPl.GetBulgeAt(i), offsetPl.GetBulgeAt(i));
                                            var minL = pls[0];
                                            var midL = pls[1];
                                            // The radius and step scale with the ratios. Example:
                                            // ratios 0.5 and 1 at Scale 1 give radius 5 and step
                                            // 10, and with the 3.75 start a 30-long segment gets
                                            // elements at 3.75 and 13.75.
                                            var cirRad = _ent.TI_RadiusRatio * 10 * Scale;
                                            var step = _ent.TI_StepRatio * 10 * Scale;
                                            var offSt = 3.75 * Scale;
                                            // Segments too short for the start offset plus one
                                            // step get no pattern.
                                            if (offSt + step < minL.Length && offSt + step < midL.Length)
                                            {
                                                curDist = offSt;
                                                do
                                                {
                                                    // Ends once a full step no longer fits on either
                                                    // segment curve; the outer condition against the
                                                    // whole polyline length is looser than this.
                                                    if (minL.Length < curDist + step || midL.Length < curDist + step) break;
                                                    var pt1 = minL.GetPointAtDist(curDist);
                                                    // pt1 and pt3 bound one step on the base side, and
                                                    // pt2 is the point on the offset side nearest to the
                                                    // middle of that step.
                                                    var pt2 = midL.GetClosestPointTo(minL.GetPointAtDist(curDist + step / 2), true);
                                                    var pt3 = minL.GetPointAtDist(curDist + step);
                                                    // The returned values are used as rotation angles in
                                                    // radians in the transforms below.
                                                    var normal11 = SupportClass.GetNormal(minL, pt1, OrientationSideEnum.Rigth);
                                                    var normal12 = SupportClass.GetNormal(midL, pt2, OrientationSideEnum.Rigth);
                                                    var normal13 = SupportClass.GetNormal(minL, pt3, OrientationSideEnum.Rigth);
                                                    using (var l11 = new Line(pt1, SupportClass.Point3dIncrease(pt1, cirRad)))
                                                    using (var l12 = new Line(pt2, SupportClass.Point3dIncrease(pt2, cirRad)))
                                                    using (var l13 = new Line(pt3, SupportClass.Point3dIncrease(pt3, cirRad)))
                                                    {
                                                        // The outer lines are rotated half a turn away from
                                                        // the middle line, and sign swaps which of them
                                                        // takes the extra half turn. Each circle is centred
                                                        // on the end of its rotated line.
                                                        l11.TransformBy(Matrix3d.Rotation(normal11 - Math.PI / 2 - Math.PI * sign / 2, Vector3d.ZAxis, pt1));
                                                        l12.TransformBy(Matrix3d.Rotation(normal12 - Math.PI / 2 + Math.PI * sign / 2, Vector3d.ZAxis, pt2));
                                                        l13.TransformBy(Matrix3d.Rotation(normal13 - Math.PI / 2 - Math.PI * sign / 2, Vector3d.ZAxis, pt3));
                                                        using (var circle1 = new Circle(l11.EndPoint, Vector3d.ZAxis, cirRad))
                                                        using (var circle2 = new Circle(l12.EndPoint, Vector3d.ZAxis, cirRad))
                                                        using (var circle3 = new Circle(l13.EndPoint, Vector3d.ZAxis, cirRad))
                                                        {
                                                            pts?.Dispose();
                                                            // Exactly one crossing of the first circle with the
                                                            // source is required; its point becomes the start of
                                                            // the arc drawn on that circle.
                                                            pts = SupportClass.Intersections(circle1, pline);
                                                            Line ln1 = null;
                                                            Line ln2 = null;
                                                            if (pts != null && pts.Count == 1)
                                                            {
                                                                var center = pts[0];
                                                                var lines = SupportClass.GetCirclesTangent(circle1, circle2);
                                                                // Of the two tangent lines between the circles, the
                                                                // one whose touch point on the first circle lies
                                                                // nearer the crossing point is kept, and its touch
                                                                // point ends the arc.
                                                                if (lines.Count == 2)
                                                                {
                                                                    var pi11 = circle1.GetClosestPointTo(lines[0].StartPoint, true);
                                                                    var pi12 = circle1.GetClosestPointTo(lines[0].EndPoint, true);
                                                                    var pi11Len = center.DistanceTo(pi11);
                                                                    var pi12Len = center.DistanceTo(pi12);
                                                                    var pi1 = pi11Len < pi12Len ? pi11 : pi12;

                                                                    var pi21 = circle1.GetClosestPointTo(lines[1].StartPoint, true);
                                                                    var pi22 = circle1.GetClosestPointTo(lines[1].EndPoint, true);
                                                                    var pi21Len = center.DistanceTo(pi21);
                                                                    var pi22Len = center.DistanceTo(pi22);
                                                                    var pi2 = pi21Len < pi22Len ? pi21 : pi22;

                                                                    var pi1Len = center.DistanceTo(pi1);
                                                                    var pi2Len = center.DistanceTo(pi2);
                                                                    Point3d pi;
                                                                    if (pi1Len < pi2Len)
                                                                    {
                                                                        pi = pi1;
                                                                        // A clone is kept because every tangent line from
                                                                        // the helper is disposed after this block.
                                                                        ln1 = (Line)lines[0].Clone();
                                                                    }
                                                                    else
                                                                    {
                                                                        pi = pi2;
                                                                        ln1 = (Line)lines[1].Clone();
                                                                    }

                                                                    using (var l = new Line(center, pi))
                                                                    {
                                                                        var mid = SupportClass.GetMidPoint3D(l);
                                                                        var midProj = circle1.GetClosestPointTo(mid, false);
                                                                        // Bulge equals twice the sagitta divided by the
                                                                        // chord. Example: a chord of 4 whose midpoint lies 1
                                                                        // from the circle gives bulge 0.5, so the arc
                                                                        // follows the circle.
                                                                        var h = 2 * mid.DistanceTo(midProj) / l.Length;
                                                                        var pl = new Polyline();
                                                                        pl.AddVertexAt(0, SupportClass.Point3DTo2D(l.StartPoint), -h * sign, 0, 0);
                                                                        // The bulge on the last vertex of an open two-vertex
                                                                        // polyline draws no segment.
                                                                        pl.AddVertexAt(1, SupportClass.Point3DTo2D(l.EndPoint), 1, 0, 0);
                                                                        _ents.Add(pl);
                                                                    }
                                                                }

                                                                lines.ForEach(e => e.Dispose());
                                                            }

                                                            pts?.Dispose();
                                                            // Mirrors the first-circle steps for the third
                                                            // circle, using tangents between the middle and
                                                            // third circles; the arc bulge has the opposite
                                                            // sign.
                                                            pts = SupportClass.Intersections(circle3, pline);
                                                            if (pts != null && pts.Count == 1)
                                                            {
                                                                var center = pts[0];
                                                                var lines = SupportClass.GetCirclesTangent(circle2, circle3);
                                                                if (lines.Count == 2)
                                                                {
                                                                    var pi11 = circle3.GetClosestPointTo(lines[0].StartPoint, true);
                                                                    var pi12 = circle3.GetClosestPointTo(lines[0].EndPoint, true);
                                                                    var pi11Len = center.DistanceTo(pi11);
                                                                    var pi12Len = center.DistanceTo(pi12);
                                                                    var pi1 = pi11Len < pi12Len ? pi11 : pi12;

                                                                    var pi21 = circle3.GetClosestPointTo(lines[1].StartPoint, true);
                                                                    var pi22 = circle3.GetClosestPointTo(lines[1].EndPoint, true);
                                                                    var pi21Len = center.DistanceTo(pi21);
                                                                    var pi22Len = center.DistanceTo(pi22);
                                                                    var pi2 = pi21Len < pi22Len ? pi21 : pi22;

                                                                    var pi1Len = center.DistanceTo(pi1);
                                                                    var pi2Len = center.DistanceTo(pi2);
                                                                    Point3d pi;
                                                                    if (pi1Len < pi2Len)
                                                                    {
                                                                        pi = pi1;
                                                                        ln2 = (Line)lines[0].Clone();
                                                                    }
                                                                    else
                                                                    {
                                                                        pi = pi2;
                                                                        ln2 = (Line)lines[1].Clone();
                                                                    }

                                                                    using (var l = new Line(center, pi))
                                                                    {
                                                                        var mid = SupportClass.GetMidPoint3D(l);
                                                                        var midProj = circle3.GetClosestPointTo(mid, false);
                                                                        var h = 2 * mid.DistanceTo(midProj) / l.Length;
                                                                        var pl = new Polyline();
                                                                        pl.AddVertexAt(0, SupportClass.Point3DTo2D(l.StartPoint), h * sign, 0, 0);
                                                                        pl.AddVertexAt(1, SupportClass.Point3DTo2D(l.EndPoint), 1, 0, 0);
                                                                        _ents.Add(pl);
                                                                    }
                                                                }

                                                                lines.ForEach(e => e.Dispose());
                                                            }

                                                            // The top arc is drawn only when both tangents exist
                                                            // and the offset meets the middle circle exactly
                                                            // once. Its sagitta is measured to the offset, not
                                                            // to the circle.
                                                            if (ln1 != null && ln2 != null)
                                                            {
                                                                pts?.Dispose();
                                                                pts = SupportClass.Intersections(offsetPl, circle2);
                                                                if (pts != null && pts.Count == 1)
                                                                {
                                                                    using (var l = new Line(ln1.EndPoint, ln2.StartPoint))
                                                                    {
                                                                        var mid = SupportClass.GetMidPoint3D(l);
                                                                        var midProj = offsetPl.GetClosestPointTo(mid, false);
                                                                        var h = 2 * mid.DistanceTo(midProj) / l.Length;
                                                                        var pl = new Polyline();
                                                                        pl.AddVertexAt(0, SupportClass.Point3DTo2D(l.StartPoint), h * sign, 0, 0);
                                                                        pl.AddVertexAt(1, SupportClass.Point3DTo2D(l.EndPoint), 1, 0, 0);
                                                                        _ents.Add(pl);
                                                                        _ents.Add(ln1);
                                                                        _ents.Add(ln2);
                                                                        // The tangent lines now belong to the result, so
                                                                        // clearing them keeps the Dispose calls below from
                                                                        // freeing them.
                                                                        ln1 = null;
                                                                        ln2 = null;
                                                                    }
                                                                }
                                                            }

                                                            ln1?.Dispose();
                                                            ln2?.Dispose();
                                                        }
                                                    }

                                                    // Each step repeats the element directly after the
                                                    // previous one, so pt3 of one step becomes pt1 of
                                                    // the next.
                                                    curDist += step;
                                                } while (curDist < pline.Length);
                                            }

                                            pls.ForEach(e => e.Dispose());
                                        }
                                    }
                                }
                            }
                        }
                    }

                    // This also frees the offset read above; its clone in the result is
                    // unaffected.
                    foreach (var entity in offsetCurves.Cast<Entity>())
                        entity.Dispose();
                }

                offsetCurves?.Dispose();
            }
            
            if (_ent.FormType == BoundingFormTypeEnum.HatchStrip) 
            {
                using (var offsetCurves = pline.GetOffsetCurves(_ent.HS_Height * Scale * sign))
                {
                    if (offsetCurves.Count > 0)
                    {
                        // A clone is used because the collection is freed by the using block; this
                        // branch does not close off the offset for closed or end-meeting input.
                        var offsetPl = (Polyline)offsetCurves[0].Clone();
                        if (offsetPl.NumberOfVertices > 0)
                        {
                            _ents.Add(offsetPl);
                            // Ticks start one step from the start and recur every step. Example:
                            // length 10 and step 3 give ticks at 3, 6 and 9.
                            curDist = _ent.HS_Step * Scale;
                            do
                            {
                                // Stops before the first tick when the step is not shorter than
                                // the polyline.
                                if (curDist >= pline.Length) break;
                                var p1 = pline.GetPointAtDist(curDist);
                                // With extension enabled, each tick runs from the source point to
                                // the nearest point on the offset.
                                var p2 = offsetPl.GetClosestPointTo(p1, true);
                                _ents.Add(new Line(p1, p2));
                                curDist += _ent.HS_Step * Scale;
                            } while (curDist < pline.Length);

                            // Clearing the reference keeps the offset that is now in the result
                            // from being disposed below.
                            offsetPl = null;
                        }

                        offsetPl?.Dispose();
                    }
                    foreach (var entity in offsetCurves.Cast<Entity>()) entity.Dispose();
                }
            }

            // Called once after whichever form branch ran, so it covers every entity gathered in
            // the list, including the base copy.
            SetEntitiesProps(pline, _ent.Style);
            return _ents;
        }
    }
}
