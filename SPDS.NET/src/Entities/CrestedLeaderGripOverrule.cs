/*
 * Supplies custom grips for crested-leader polylines and applies grip moves to them. GetGripPoints
 * reads the leader data from XData and rebuilds the entities with CrestedLeaderBuilder. It then
 * places edit, add, mid-move, per-arrow remove and move, optional alignment and mirror grips, each
 * offset by a distance scaled to the on-screen grip size. MoveGripPointsAt gets those grips back
 * and acts on each grip's PointType: it shifts polyline vertices or rewrites one stored arrow
 * vector and saves it to XData. Polylines with no vertices go to the base overrule.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.EditorInput;
using Autodesk.AutoCAD.Geometry;
using SPDS.NET.Helpers;

namespace SPDS.NET.Entities
{
    public class CrestedLeaderGripOverrule : GripOverrule
    {
        public static CrestedLeaderGripOverrule Instance =
            new CrestedLeaderGripOverrule();
        public override void GetGripPoints(Entity entity, GripDataCollection grips, double curViewUnitSize,
            int gripSize, Vector3d curViewDir, GetGripPointsFlags bitFlags)
        {
            var curve = (Polyline)entity;
            if (curve.NumberOfVertices > 0)
            {
                CrestedLeaderClass clc;
                if (!XDataClass.XDataRead(curve, out clc))
                    return;
                using (CrestedLeaderBuilder builder = new CrestedLeaderBuilder(clc, DatabaseHelper.GetConversionFactor()))
                {
                    var ents = builder.GetEntities(curve);
                    // This is the grip offset in drawing units: three grip sizes times world units
                    // per pixel, so grips keep the same screen distance at any zoom. For example,
                    // gripSize 5 at 0.2 units per pixel gives size 3.
                    var size = 3 * gripSize * curViewUnitSize;
                    // The edit grip sits beside vertex 0, shifted right for Left orientation and
                    // left otherwise, and lowered by 30% of size.
                    Point3d gripPoint = clc.Orientation == OrientationSideEnum.Left
                        ? new Point3d(curve.StartPoint.X + size, curve.StartPoint.Y - size * 0.3, 0)
                        : new Point3d(curve.StartPoint.X - size, curve.StartPoint.Y - size * 0.3, 0);

                    grips.Add(new CrestedLeaderEditGrip(gripPoint, GripTypeEnum.MarkerSelection));
                    // Reading vertices 1 and 2 requires the polyline to have at least three
                    // vertices.
                    var pt = curve.GetPoint3dAt(1);
                    var addGripPoint = clc.Orientation == OrientationSideEnum.Left
                        ? new Point3d(pt.X - size, pt.Y, pt.Z)
                        : new Point3d(pt.X + size, pt.Y, pt.Z);
                    grips.Add(new CrestedLeaderAddGrip(addGripPoint, GripTypeEnum.Add));
                    var startPt = curve.GetPoint3dAt(1);
                    var endPt = curve.GetPoint3dAt(2);
                    // Both branches give the X midpoint of vertices 1 and 2 at vertex 1's Y. For
                    // example, X values 10 and 4 give 10 - 6/2 = 7.
                    var mp = startPt.X < endPt.X
                        ? new Point3d(startPt.X + (endPt.X - startPt.X) / 2, startPt.Y, 0)
                        : new Point3d(startPt.X - (startPt.X - endPt.X) / 2, startPt.Y, 0);
                    grips.Add(new CrestedLeaderMoveMidGrip(mp, angle: 0, type: GripTypeEnum.Alignment));
                    var arrowPoints = builder.GetArrowPoints(curve);
                    // Each arrow tip gets a remove grip shifted by size to the side opposite the
                    // edit grip's shift.
                    for (int i = 0; i < arrowPoints.Count; i++)
                    {
                        var item = arrowPoints[i];
                        var itemPt = clc.Orientation == OrientationSideEnum.Left
                            ? new Point3d(item.X - size, item.Y, 0)
                            : new Point3d(item.X + size, item.Y, 0);
                        grips.Add(new CrestedLeaderRemoveGrip(curve, itemPt, item, GripTypeEnum.Remove));
                    }

                    // A move grip sits exactly on each arrow tip. It is typed MainStart, so its
                    // OnHotGrip starts the arrow-dragging jig.
                    for (int i = 0; i < arrowPoints.Count; i++)
                    {
                        grips.Add(new CrestedLeaderMoveGrip(arrowPoints[i].Point2DTo3D(), Math.PI, GripTypeEnum.MainStart));
                    }
                    // The builder's list is indexed so that the polyline at ArrowPoints.Count + 1
                    // is the one whose end point anchors the alignment and mirror grips.
                    var pl = (Polyline)ents[clc.ArrowPoints.Count + 1];
                    if (!string.IsNullOrEmpty(clc.Text2))
                    {
                        // When a second text exists, the second-to-last entity is taken as that
                        // text. Its extents height lifts the alignment grip above the polyline's
                        // end point.
                        var txt = (DBText)ents[ents.Count - 2];
                        var txtStart = txt.GeometricExtents.MinPoint;
                        var txtEnd = txt.GeometricExtents.MaxPoint;
                        grips.Add(new CrestedLeaderAlignmentGrip(new Point3d(pl.EndPoint.X, pl.EndPoint.Y + (txtEnd.Y - txtStart.Y), 0),
                            angle: Math.PI, type: GripTypeEnum.Alignment));
                    }
                    grips.Add(new CrestedLeaderMirrorGrip(pl.EndPoint, GripTypeEnum.Mirror));
                }
                return;
            }

            // Entities without vertices get the base grips. Any exception from the base call is
            // caught and ignored.
            try
            {
                base.GetGripPoints(entity, grips, curViewUnitSize, gripSize,
                    curViewDir, bitFlags);
            }
            catch (Exception)
            {

            }
        }

        /// <summary>
        /// Only the first grip's type decides the path. If it is a CrestedLeaderGrip, every grip is
        /// handled here and the base is not called, so each grip in the collection must be a
        /// CrestedLeaderGrip for the Cast below.
        /// </summary>
        public override void MoveGripPointsAt(Entity _ent, GripDataCollection grips,
            Vector3d offset, MoveGripPointsFlags bitFlags)
        {
            if (grips.Count == 0)
            {
                return;
            }

            var curve = (Polyline)_ent;
            var grip = grips[0] as CrestedLeaderGrip;
            if (grip != null)
            {
                if (curve.NumberOfVertices > 0 &&
                    XDataClass.XDataRead(curve, out CrestedLeaderClass clc))
                {
                    foreach (var item in grips.Cast<CrestedLeaderGrip>())
                    {
                        switch (item.PointType)
                        {
                            // Shifting vertices 0 to 2 moves the whole leader line. Arrow tips
                            // move with it because they are stored as vectors from vertex 0.
                            case GripTypeEnum.MainStart:
                                {
                                    curve.SetPointAt(0, (curve.GetPoint3dAt(0) + offset).Point3DTo2D());
                                    curve.SetPointAt(1, (curve.GetPoint3dAt(1) + offset).Point3DTo2D());
                                    curve.SetPointAt(2, (curve.GetPoint3dAt(2) + offset).Point3DTo2D());
                                }
                                break;
                            case GripTypeEnum.MainEnd:
                                {
                                    curve.SetPointAt(2, (curve.GetPoint3dAt(2) + offset).Point3DTo2D());
                                }
                                break;
                            // Finds the stored arrow whose absolute position matches the grip
                            // point within tolerance and rewrites its vector toward the moved
                            // position. For example, vertex 0 at (0,0), vector (5,2) and offset
                            // (1,0) store (6,2). Only the first match is changed.
                            case GripTypeEnum.MainMid:
                                {
                                    var startPt = curve.GetPoint2dAt(0);
                                    for (int i = 0; i < clc.ArrowPoints.Count; i++)
                                    {
                                        var arrowPoint = startPt + clc.ArrowPoints[i];
                                        if (Math.Abs(arrowPoint.X - item.GripPoint.X) < Tolerance.Global.EqualPoint)
                                        {
                                            if (Math.Abs(arrowPoint.Y - item.GripPoint.Y) < Tolerance.Global.EqualPoint)
                                            {
                                                clc.ArrowPoints[i] = startPt.GetVectorTo((arrowPoint.Point2DTo3D() + offset).Point3DTo2D());
                                                XDataClass.XDataUpdate(curve, clc);
                                                break;
                                            }
                                        }
                                    }
                                }
                                break;
                        }
                    }
                }
                return;
            }
            base.MoveGripPointsAt(_ent, grips, offset, bitFlags);
        }
    }
}
