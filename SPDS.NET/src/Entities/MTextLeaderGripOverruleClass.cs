/*
 * Supplies custom grips for polylines that carry leader XData and applies drags on them.
 * GetGripPoints reads the XData, gets the leader's component entities and places four grips: start
 * and end squares on the first entity, a selection triangle 2 units left of its start, and a
 * mirror grip beside a later entity. That entity's index is found by skipping the arrow's and the
 * texts' entities. MoveGripPointsAt reads the same XData and switches on each grip's tag, either
 * moving vertices or toggling the orientation.
 */
using System;
using System.Collections.Generic;

using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Geometry;


namespace SPDS.NET.Entities
{
    public class MTextLeaderGripOverruleClass : GripOverrule
    {
        #region Fields (1) 

        /// <summary>
        /// One shared instance, created when the type is first used.
        /// </summary>
        public static MTextLeaderGripOverruleClass Instance = new MTextLeaderGripOverruleClass();

        #endregion Fields 

        #region Methods (2) 

        // Public Methods (2) 

        public override void GetGripPoints(Entity entity, 
                                           GripDataCollection grips,
                                           double curViewUnitSize, 
                                           int gripSize, 
                                           Vector3d curViewDir, 
                                           GetGripPointsFlags bitFlags)
        {
            // The cast throws InvalidCastException if this overrule receives an entity that is not
            // a Polyline.
            Polyline entityData = (Polyline)entity;
            MultiTextLeaderClass data = new MultiTextLeaderClass();

            // Falls back to the default grips when there are no vertices, no leader key, or
            // unreadable XData. Because of short-circuiting, XDataRead runs only after the key is
            // found.
            if (entityData.NumberOfVertices <= 0 || !XDataClass.IsEntHasXData(entityData, XDataClass.XDataKeyMTLeader) || 
                                                                          !XDataClass.XDataRead(entityData, out data))
            {
                base.GetGripPoints(entity, grips, curViewUnitSize, gripSize, curViewDir, bitFlags);
                return;
            }

            int entityIndex = 0;
            List<Entity> entities;
            // Entities are addressed by position. Index 0 is the main polyline that gives the
            // start and end grips.
            data.GetEntities(entityData, out entities);

            // The temporary Line is used only for its Angle from polyline start to end, which
            // rotates the square grips to follow the leader.
            Line line = new Line(entityData.StartPoint, entityData.EndPoint);

            //Begin Grip 
            Polyline entityBeginGrip = (Polyline)entities[entityIndex];
            MTextLeaderMoveGripClass beginGrip = new MTextLeaderMoveGripClass(entityBeginGrip.StartPoint, line.Angle, GripTypeEnum.MainStart);
            grips.Add(beginGrip);

            //End Grip 
            MTextLeaderMoveGripClass endGrip = new MTextLeaderMoveGripClass(entityBeginGrip.EndPoint, line.Angle, GripTypeEnum.MainEnd);
            grips.Add(endGrip);

            //Insert Grip
            Point3d insertPoint = new Point3d(entityBeginGrip.StartPoint.X - 2, entityBeginGrip.StartPoint.Y, 0);
            MTextLeaderSelectionGripClass selectionGrip = new MTextLeaderSelectionGripClass(insertPoint, Math.PI, GripTypeEnum.MarkerSelection);
            grips.Add(selectionGrip);

            // Step past the main polyline at index 0.
            entityIndex++;

            // Skip the arrow's entities: two for HalfArrow, Point and Arrow, one for Resection,
            // Angle, OpenArrow and CloseArrow, none for None. A value outside these cases leaves
            // the index unchanged.
            switch (data.ArrowType)
            {
                case ArrowEnum.HalfArrow:
                    entityIndex++;
                    entityIndex++;
                    break;

                case ArrowEnum.Point:
                    entityIndex++;
                    entityIndex++;
                    break;

                case ArrowEnum.Resection:
                    entityIndex++;
                    break;

                case ArrowEnum.Angle:
                    entityIndex++;
                    break;

                case ArrowEnum.Arrow:
                    entityIndex++;
                    entityIndex++;
                    break;

                case ArrowEnum.OpenArrow:
                    entityIndex++;
                    break;

                case ArrowEnum.CloseArrow:
                    entityIndex++;
                    break;

                case ArrowEnum.None:
                    break;
            }

            // One entity per text string. For example, Arrow with two texts gives 1 + 2 + 2 = 5,
            // so entities[5] is used below.
            foreach (string text in data.Texts)
            {
                entityIndex++;
            }

            // Throws ArgumentOutOfRangeException if the list is shorter than the computed index,
            // and InvalidCastException if that entity is not a Polyline.
            Polyline entityMirrorGrip = (Polyline)entities[entityIndex];
            Point3d mirrorGripPoint;

            // The mirror grip is offset from that entity's end point by +3 on X for Left
            // orientation and by -3 otherwise.
            if (data.Orientation == OrientationSideEnum.Left)
            { mirrorGripPoint = SupportClass.Point3dIncrease(entityMirrorGrip.EndPoint, 3, 0, 0); }
            else
            { mirrorGripPoint = SupportClass.Point3dIncrease(entityMirrorGrip.EndPoint, -3, 0, 0); }

            MTextLeaderMirrorGripClass mirrorGrip = new MTextLeaderMirrorGripClass(mirrorGripPoint, Math.PI, GripTypeEnum.Mirror);
            grips.Add(mirrorGrip);
            
            // Has no effect, since entityIndex is not read after this point.
            entityIndex++;
        }

        public override void MoveGripPointsAt(Entity _ent, 
                                              GripDataCollection grips,
                                              Vector3d offset,
                                              MoveGripPointsFlags bitFlags)
        {
            // An empty collection has nothing to move.
            if(grips.Count == 0)
            {
                return;
            }

            Polyline entityData = (Polyline)_ent;
            MultiTextLeaderClass data = new MultiTextLeaderClass();
            // Only the first grip is type-checked. If it is not a leader grip, the default
            // behaviour handles the whole collection.
            MTextLeaderGripClass grip = grips[0] as MTextLeaderGripClass;

            if(grip == null)
            {
                base.MoveGripPointsAt(_ent, grips, offset, bitFlags);
                return;
            }

            // With missing or unreadable XData the method returns without moving anything, not
            // even through base.
            if(entityData.NumberOfVertices <= 0 || !XDataClass.IsEntHasXData(entityData, XDataClass.XDataKeyMTLeader) ||
                                                       !XDataClass.XDataRead(entityData, out data))
            {
                return;
            }

            // The typed loop variable casts every element, so a later grip that is not an
            // MTextLeaderGripClass throws InvalidCastException.
            foreach (MTextLeaderGripClass item in grips)
            {
                switch (item.PointType)
                {
                    // Moves vertices 0 and 1 by the same offset, translating the first segment.
                    // For example, offset (5,0,0) takes (0,0) and (10,0) to (5,0) and (15,0).
                    case GripTypeEnum.MainStart:
                        entityData.SetPointAt(0, SupportClass.Point3dTo2d(entityData.GetPoint3dAt(0) + offset));
                        entityData.SetPointAt(1, SupportClass.Point3dTo2d(entityData.GetPoint3dAt(1) + offset));
                        break;

                    // Moves only vertex 1, so the first segment stretches or turns about vertex 0.
                    case GripTypeEnum.MainEnd:
                        entityData.SetPointAt(1, SupportClass.Point3dTo2d(entityData.GetPoint3dAt(1) + offset));
                        break;

                    // Toggles between Left and Rigth and writes the XData back; no vertex moves.
                    // MarkerSelection and other tags fall through and change nothing.
                    case GripTypeEnum.Mirror:
                        if (data.Orientation == OrientationSideEnum.Left)
                        {
                            data.Orientation = OrientationSideEnum.Rigth;
                        }
                        else
                        {
                            data.Orientation = OrientationSideEnum.Left;
                        }
                        XDataClass.XDataUpdate(ref entityData, data);
                        break;
                }
            }
        }

        #endregion Methods 
    }
}
