/*
 * Supplies the grips of a level plan mark polyline and applies their drags. GetGripPoints reads
 * the mark's XData and places a move grip on the text and an add grip above and left of the text.
 * It also places a move grip and a remove grip for each stored node; nodes are kept as offsets
 * from vertex 0. MoveGripPointsAt moves vertices 0 and 1 when the text grip is dragged, or
 * rewrites one node's offset in the XData when a node grip is dragged.
 */
using Autodesk.AutoCAD.Runtime;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Geometry;
using System.Collections.Generic;
using System;
using Autodesk.AutoCAD.ApplicationServices;
using Application = Autodesk.AutoCAD.ApplicationServices.Core.Application;

namespace SPDS.NET.Entities
{
    public class LevelPlanMarkerGripOverruleClass : GripOverrule
    {
        public static LevelPlanMarkerGripOverruleClass Instance = new LevelPlanMarkerGripOverruleClass();

        public override void GetGripPoints(Entity entity, GripDataCollection grips, double curViewUnitSize, int gripSize, Vector3d curViewDir, GetGripPointsFlags bitFlags)
        {
            double paddingH = 1.0;
            double paddingV = 1.0;
            Polyline pol = (Polyline)entity;
            LevelPlanMarkerClass levelMarkClass = new LevelPlanMarkerClass();
            // Only a polyline with at least one vertex and readable level plan mark XData gets
            // these grips; any other gets the base grips.
            if (pol.NumberOfVertices > 0 && XDataClass.IsEntHasXData(pol, XDataClass.XDataKeyLevelPlanMark) && XDataClass.XDataRead(pol, out levelMarkClass))
            {
                // item walks the GetEntities list: index 1 is the text, and a frame follows at
                // index 2 only for Bottom or Frame borders.
                int item = 0;
                List<Entity> list;
                levelMarkClass.GetEntities(pol, out list);
                item++;
                DBText text = (DBText)list[item];
                Point3d topT = text.GeometricExtents.MaxPoint;
                Point3d bottomText = text.GeometricExtents.MinPoint;
                // textHeight is the height of the text's extents box and sets how far above the
                // text the add grip goes.
                double textHeight = Math.Abs(bottomText.Y - topT.Y);
                LevelPlanMarkerMoveGripClass moveGrip = new LevelPlanMarkerMoveGripClass(text.Position, 0, GripTypeEnum.MainStart);
                grips.Add(moveGrip);
                item++;
                if (levelMarkClass.BorderType == BorderTypeEnum.Bottom || levelMarkClass.BorderType == BorderTypeEnum.Frame)
                {
                    Polyline frame = (Polyline)list[item];
                    item++;
                }
                // The add grip sits paddingH left of the text position and textHeight plus
                // paddingV above it: text at (10, 5) with height 2.5 gives (9, 8.5).
                LevelPlanMarkerAddGripClass addGrip = new LevelPlanMarkerAddGripClass(new Point3d(text.Position.X - paddingH, text.Position.Y + textHeight + paddingV, text.Position.Z), 0, GripTypeEnum.Add);
                grips.Add(addGrip);
                // Each node offset is added to vertex 0. With vertex 0 at (100, 50) and offset (3,
                // -2), the move grip sits at (103, 48) and its remove grip at (103.75, 47.25) with
                // Z 0.
                foreach (Point2d node in levelMarkClass.Nodes.ConvertAll(v => pol.GetPoint2dAt(0) + v))
                {
                    LevelPlanMarkerMoveGripClass nodeGrip = new LevelPlanMarkerMoveGripClass(SupportClass.Point2DTo3D(node), 0, GripTypeEnum.MainMid);
                    grips.Add(nodeGrip);
                    LevelPlanMarkerRemoveGripClass removeGrip = new LevelPlanMarkerRemoveGripClass(new Point3d(node.X + 0.75, node.Y - 0.75, 0), 0, GripTypeEnum.MainMid);
                    grips.Add(removeGrip);
                    item++;
                }
            }
            else
            {
                base.GetGripPoints(entity, grips, curViewUnitSize, gripSize, curViewDir, bitFlags);
            }
        }

        public override void MoveGripPointsAt(Entity _ent, GripDataCollection grips, Vector3d offset, MoveGripPointsFlags bitFlags)
        {
            if (grips.Count == 0)
            {
                return;
            }
            Polyline pol = (Polyline)_ent;
            LevelPlanMarkerClass levelMarkClass = new LevelPlanMarkerClass();
            // Only the first grip's type is tested; if it is not a LevelPlanMarkerGripClass, the
            // whole move goes to the base.
            LevelPlanMarkerGripClass myGripData = grips[0] as LevelPlanMarkerGripClass;
            if (myGripData != null)
            {
                if (pol.NumberOfVertices > 0 && XDataClass.IsEntHasXData(pol, XDataClass.XDataKeyLevelPlanMark))
                {
                    if (XDataClass.XDataRead(pol, out levelMarkClass))
                    {
                        foreach (LevelPlanMarkerGripClass item in grips)
                        {
                            LevelPlanMarkerGripClass grip = item;
                            switch (grip.PointType)
                            {
                                case GripTypeEnum.MainStart:
                                    // The text grip moves vertices 0 and 1 by the same offset.
                                    // Node offsets are relative to vertex 0, so the nodes follow
                                    // without any XData change.
                                    pol.SetPointAt(0, SupportClass.Point3dTo2d(pol.GetPoint3dAt(0) + offset));
                                    pol.SetPointAt(1, SupportClass.Point3dTo2d(pol.GetPoint3dAt(1) + offset));
                                    break;
                                case GripTypeEnum.MainMid:
                                    for (int i = 0; i < levelMarkClass.Nodes.Count; i++)
                                    {
                                        // A node matches when its absolute position exactly equals
                                        // the grip point. Only the first match is moved; a MainMid
                                        // grip that matches no node leaves the XData unchanged.
                                        if ((pol.GetPoint2dAt(0) + levelMarkClass.Nodes[i]).X == grip.GripPoint.X && (pol.GetPoint2dAt(0) + levelMarkClass.Nodes[i]).Y == grip.GripPoint.Y)
                                        {
                                            // The new offset is the vector from vertex 0 to the
                                            // moved node: offset (3, -2) dragged by (1, 1, 0)
                                            // becomes (4, -1).
                                            levelMarkClass.Nodes[i] = pol.GetPoint2dAt(0).GetVectorTo(SupportClass.Point3dTo2d(SupportClass.Point2DTo3D(pol.GetPoint2dAt(0) + levelMarkClass.Nodes[i]) + offset));
                                            XDataClass.XDataUpdate(ref pol, levelMarkClass);
                                            break;
                                        }
                                    }
                                    break;
                            }
                        }
                    }
                }
            }
            else
            {
                base.MoveGripPointsAt(_ent, grips, offset, bitFlags);
            }
        }
    }
}
