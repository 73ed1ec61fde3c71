/*
 * Shows a live preview while a chain leader is placed, in three stages that the caller switches
 * through CurrentInput: the second point, further arrow points, and the text point. Sampler reads
 * the cursor into pnt2. WorldDraw reshapes the two-vertex polyline pline for the current stage and
 * draws the entities ChainLeaderBuilder makes from it. Arrow positions live in _cl.ArrowPoints as
 * distances from the polyline start, kept in ascending order. WorldDraw adds a candidate arrow
 * only for one frame and then restores the list, while CommitLastPoint repeats the same projection
 * and keeps the result.
 */
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.EditorInput;
using Autodesk.AutoCAD.Geometry;
using Autodesk.AutoCAD.GraphicsInterface;
using SPDS.NET.Helpers;
using System;
using System.Collections.Generic;
using System.Linq;

namespace SPDS.NET.Entities
{
    public class ChainLeaderJig : DrawJig, IDisposable
    {
        #region PointSamplerWithCursor class definition

        /// <summary>
        /// Fixed base point. It serves as the prompt base point in every stage and as vertex 0 in
        /// the SecondPoint stage.
        /// </summary>
        private Point3d _pnt1;
        /// <summary>
        /// Last sampled cursor point. New samples are compared against it so that tiny moves can be
        /// skipped.
        /// </summary>
        internal Point3d pnt2;
        private readonly ChainLeaderClass _cl;
        /// <summary>
        /// Leader line being built. WorldDraw creates it on the first SecondPoint draw, so it is
        /// null until then, yet the later stages and CommitLastPoint read it without checking.
        /// </summary>
        internal Polyline pline;
        /// <summary>
        /// Conversion factor from DatabaseHelper, read once at construction. It is multiplied with
        /// ArrowSize to get arrow lengths in drawing units.
        /// </summary>
        private readonly double _cf;

        internal enum InputEnum
        {
            SecondPoint,
            NextPoint,
            Text
        }

        #endregion

        internal InputEnum CurrentInput { get; set; }

        public ChainLeaderJig(ChainLeaderClass cl, Point3d pnt1)
        {
            _cl = cl;
            _cf = DatabaseHelper.GetConversionFactor();
            _pnt1 = pnt1;
            CurrentInput = InputEnum.SecondPoint;
        }

        protected override SamplerStatus Sampler(JigPrompts prompts)
        {
            // Both point stages use the same prompt. With NullResponseAccepted, pressing Enter
            // gives a non-OK status, which falls through to the Cancel return below.
            if (CurrentInput == InputEnum.SecondPoint || CurrentInput == InputEnum.NextPoint)
            {
                var jigOpts = new JigPromptPointOptions(MainClass.lang.ChainLeader.PickPoint2)
                {
                    BasePoint = _pnt1,
                    UseBasePoint = true,
                    UserInputControls = UserInputControls.Accept3dCoordinates | UserInputControls.NullResponseAccepted
                };
                var rs1 = prompts.AcquirePoint(jigOpts);
                if (rs1.Status == PromptStatus.OK)
                {
                    // A move smaller than the global point tolerance returns NoChange, so no
                    // redraw is requested.
                    if (pnt2.DistanceTo(rs1.Value) < Tolerance.Global.EqualPoint) return SamplerStatus.NoChange;
                    pnt2 = rs1.Value;
                    return SamplerStatus.OK;
                }
            }
            else if (CurrentInput == InputEnum.Text)
            {
                // Null input is not accepted here, so Enter cannot end the text stage the way it
                // can end the point stages.
                var jigOpts = new JigPromptPointOptions(MainClass.lang.ChainLeader.PickTextPoint)
                {
                    BasePoint = _pnt1,
                    UseBasePoint = true,
                    UserInputControls = UserInputControls.Accept3dCoordinates
                };
                var rs1 = prompts.AcquirePoint(jigOpts);
                if (rs1.Status == PromptStatus.OK)
                {
                    if (pnt2.DistanceTo(rs1.Value) < Tolerance.Global.EqualPoint) return SamplerStatus.NoChange;
                    pnt2 = rs1.Value;
                    return SamplerStatus.OK;
                }
            }
            // Every non-OK prompt result, in any stage, ends up as Cancel.
            return SamplerStatus.Cancel;
        }

        /// <summary>
        /// Makes permanent what the last WorldDraw previewed for the current stage. The Text stage
        /// stores nothing.
        /// </summary>
        public void CommitLastPoint()
        {
            if (CurrentInput == InputEnum.SecondPoint)
            {
                // pline.StartPoint equals _pnt1, so this records an arrow at the far end. For
                // example, _pnt1 (0,0) and pnt2 (30,40) add the distance 50.
                _cl.ArrowPoints.Add(pnt2.GetVectorTo(pline.StartPoint).Length);
                return;
            }
            if (CurrentInput == InputEnum.NextPoint)
            {
                // Projects pnt2 onto the leader with a 10-unit segment from pnt2, rotated to point
                // 90° counterclockwise from the leader direction. An intersection on both operands
                // exists only when pnt2 lies within 10 units to the right of the start-to-end
                // direction and its foot falls on the segment.
                using (var line1 = new Line(pline.StartPoint, pline.EndPoint))
                using (var line2 = new Line(pnt2, pnt2.Point3dIncrease(10, 0, 0)))
                {
                    line2.TransformBy(Matrix3d
                        .Rotation(line1.Angle + (Math.PI / 2), Vector3d.ZAxis, pnt2));

                    var res = line1.Intersections(line2, Intersect.OnBothOperands);
                    // When there is no projection, nothing is recorded and the end-extension step
                    // below is skipped as well.
                    if (res.Count == 0) return;

                    var ptInt = res[0];
                    var v1 = pline.StartPoint.GetVectorTo(pline.EndPoint);
                    var v2 = pline.StartPoint.GetVectorTo(ptInt);
                    // Keeps only intersection points that lie in the start-to-end direction.
                    if (!v1.IsCodirectionalTo(v2)) return;

                    _cl.ArrowPoints.Add(ptInt.GetVectorTo(pline.StartPoint).Length);
                    // Sorting keeps the list ascending, so the last entry is always the farthest
                    // arrow.
                    _cl.ArrowPoints.Sort();
                }

                if (_cl.ArrowPoints.Count <= 0) return;

                var lastArrow = _cl.ArrowPoints[_cl.ArrowPoints.Count - 1];
                var v = pline.StartPoint.GetVectorTo(pline.EndPoint);

                // The end moves only when the farthest arrow lies past it. The new end is that
                // distance plus two scaled arrow sizes; for example, an arrow at 60 with ArrowSize
                // 2.5 and _cf 1 gives an end at 65.
                if (lastArrow <= v.Length) return;
                pline.SetPointAt(1,
                    (pline.StartPoint +
                        v.GetNormal() * (lastArrow + (_cl.ArrowSize * _cf * 2))).Point3DTo2D());
            }
        }

        protected override bool WorldDraw(WorldDraw draw)
        {
            // Copy of ArrowPoints taken before a preview arrow is added, used to restore the list
            // after drawing. It stays null when no preview arrow was added.
            List<double> resArrows = null;

            if (draw.Geometry != null)
            {
                if (CurrentInput == InputEnum.SecondPoint)
                {
                    // The first draw creates the polyline with the style's colour and layer. Later
                    // draws only move its two vertices.
                    if (pline == null)
                    {
                        pline = new Polyline { Color = _cl.Style.Color };
                        pline.SetLayer(_cl.Style.LayerName);
                        pline.AddVertexAt(0, _pnt1.Point3DTo2D(), 0, 0, 0);
                        pline.AddVertexAt(1, pnt2.Point3DTo2D(), 0, 0, 0);
                    }
                    else
                    {
                        pline.SetPointAt(0, _pnt1.Point3DTo2D());
                        pline.SetPointAt(1, pnt2.Point3DTo2D());
                    }

                    // The old orientation is captured so that a side flip can be detected after
                    // the angle test.
                    var orientation = _cl.Orientation;
                    using (var line = new Line(_pnt1, pnt2))
                    {
                        var angle = line.Angle;
                        // A leader that is vertical within tolerance keeps its previous side.
                        // Angles in [0, π/2) or [3π/2, 2π] give Rigth, and the rest give Left; for
                        // example, π/4 gives Rigth and 3π/4 gives Left.
                        if (Math.Abs(angle - Math.PI / 2) > Tolerance.Global.EqualPoint)
                        {
                            if (Math.Abs(angle - Math.PI * 3 / 2) > Tolerance.Global.EqualPoint)
                            {
                                if ((angle >= 0 && angle < Math.PI / 2) || (angle >= Math.PI * 3 / 2 && angle <= Math.PI * 2))
                                {
                                    _cl.Orientation = OrientationSideEnum.Rigth;
                                }
                                else
                                {
                                    _cl.Orientation = OrientationSideEnum.Left;
                                }
                            }
                        }
                    }

                    // On a side flip, Left and Rigth text alignment swap with each other. Center
                    // stays as it is.
                    if (orientation != _cl.Orientation && _cl.TextAlignment != AlignmentSideEnum.Center)
                    {
                        _cl.TextAlignment = _cl.TextAlignment == AlignmentSideEnum.Left
                            ? AlignmentSideEnum.Rigth
                            : AlignmentSideEnum.Left;
                    }
                }
                else if (CurrentInput == InputEnum.NextPoint)
                {
                    // Uses the same perpendicular projection as CommitLastPoint, but the added
                    // distance is removed again after drawing.
                    using (var line1 = new Line(pline.StartPoint, pline.EndPoint))
                    using (var line2 = new Line(pnt2, pnt2.Point3dIncrease(10, 0, 0)))
                    {
                        line2.TransformBy(Matrix3d
                            .Rotation(line1.Angle + (Math.PI / 2), Vector3d.ZAxis, pnt2));

                        var res = line1.Intersections(line2, Intersect.OnBothOperands);
                        if (res.Count != 0)
                        {
                            var ptInt = res[0];
                            var v1 = pline.StartPoint.GetVectorTo(pline.EndPoint);
                            var v2 = pline.StartPoint.GetVectorTo(ptInt);
                            if (v1.IsCodirectionalTo(v2))
                            {
                                resArrows = _cl.ArrowPoints.ToList();
                                _cl.ArrowPoints.Add(ptInt.GetVectorTo(pline.StartPoint).Length);
                                _cl.ArrowPoints.Sort();
                            }
                        }
                    }

                    // Needs at least one arrow, which the SecondPoint commit supplies.
                    var lastArrow = _cl.ArrowPoints[_cl.ArrowPoints.Count - 1];
                    var v = pline.StartPoint.GetVectorTo(pline.EndPoint);
                    // Unlike CommitLastPoint, this always resets the end to the farthest arrow
                    // plus two scaled arrow sizes, so the preview can shrink as well as grow. For
                    // example, a last arrow at 40 with ArrowSize 3 and _cf 1 gives an end at 46.
                    pline.SetPointAt(1,
                        (pline.StartPoint +
                            v.GetNormal() * (lastArrow + (_cl.ArrowSize * _cf * 2))).Point3DTo2D());
                }
                else if (CurrentInput == InputEnum.Text)
                {
                    using (var line1 = new Line(pline.StartPoint, pline.EndPoint))
                    using (var line2 = new Line(pnt2, pnt2.Point3dIncrease(10, 0, 0)))
                    {
                        line2.TransformBy(Matrix3d
                            .Rotation(line1.Angle + (Math.PI / 2), Vector3d.ZAxis, pnt2));

                        var res = line1.Intersections(line2, Intersect.OnBothOperands);
                        if (res.Count != 0)
                        {
                            var ptInt = res[0];
                            var v1 = pline.StartPoint.GetVectorTo(pline.EndPoint);
                            var v2 = pline.StartPoint.GetVectorTo(ptInt);
                            if (v1.IsCodirectionalTo(v2))
                            {
                                var lastArrow = _cl.ArrowPoints[_cl.ArrowPoints.Count - 1];
                                // The text end follows the cursor's projection only when it is at
                                // least one scaled arrow size beyond the last arrow. For example,
                                // with the last arrow at 40 and size 3, the projection must reach
                                // 43.
                                if (pline.StartPoint.GetVectorTo(ptInt).Length >= lastArrow +
                                    (_cl.ArrowSize * _cf))
                                    pline.SetPointAt(1, ptInt.Point3DTo2D());
                            }
                        }
                    }
                }

                using (var plb = new ChainLeaderBuilder(_cl, _cf))
                {
                    var entities = plb.GetEntities(pline);
                    for (var i = 0; !draw.RegenAbort && i < entities.Count; i++)
                    {
                        // Builder entities of type DBText whose string is exactly "null" are left
                        // out of the preview.
                        if (entities[i] is DBText text && text.TextString.Equals("null"))
                        {
                            continue;
                        }

                        draw.Geometry.Draw(entities[i]);
                    }
                }

                // Removes the preview arrow so that only CommitLastPoint changes the list.
                if (resArrows != null)
                {
                    _cl.ArrowPoints.Clear();
                    _cl.ArrowPoints.AddRange(resArrows);
                }
            }
            return true;
        }
        /// <summary>
        /// Holds no resources; the method body is empty.
        /// </summary>
        public void Dispose()
        {
        }
    }
}
