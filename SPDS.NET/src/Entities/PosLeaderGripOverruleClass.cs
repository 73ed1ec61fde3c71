/*
 * Overrides grip behaviour for polylines that carry positional-leader XData. It builds custom
 * grips from the leader's drawn sub-entities and turns grip drags into changes to the polyline
 * vertices and the stored leader data. GetGripPoints reads the leader settings from XData, gets
 * the sub-entities from PositionalLeaderClass and walks them by index. It places grips for the
 * main leader, the text extension line and each extra branch. MoveGripPointsAt switches on each
 * grip's GripTypeEnum and either moves vertices 0 and 1 directly or edits ArrowPoints and
 * TextRotation, writing them back with XDataUpdate.
 */
using System;
using System.Collections.Generic;
using System.Drawing;

using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Geometry;

using SPDS.NET;

namespace SPDS.NET.Entities
{
    public class PosLeaderGripOverruleClass : GripOverrule
    {
        /// <summary>
        /// One shared instance; the class keeps no per-entity state between calls.
        /// </summary>
        public static PosLeaderGripOverruleClass Instance = new PosLeaderGripOverruleClass();

        /// <summary>
        /// Grips are added in a fixed order: MainStart, MainEnd, MarkerSelection, Add, Alignment,
        /// Mirror, Rotating, then one Remove and MainMid pair per branch.
        /// </summary>
        public override void GetGripPoints(Entity entity, GripDataCollection grips, double curViewUnitSize, int gripSize, Vector3d curViewDir, GetGripPointsFlags bitFlags)
        {
            Polyline ent = (Polyline)entity;
            PositionalLeaderClass _posLeader = new PositionalLeaderClass();
            // If the polyline has no vertex, lacks the leader XData key, or its leader data cannot
            // be read, the base overrule's grips are shown instead.
            if (ent.NumberOfVertices > 0 && XDataClass.IsEntHasXData(ent, XDataClass.XDataKeyPosLeader) && XDataClass.XDataRead(ent, out _posLeader))
            {
                // Определим номер объекта
                int num_ent = 0;

                // Создадим свойство поворота текста
                double angle = _posLeader.TextRotation * (Math.PI / 180);

                // Получим примитивы
                List<Entity> subEnts;
                // Grip placement below walks subEnts by index, so it relies on the order
                // GetEntities produces: leader polyline, arrow parts, text, one more entity, the
                // extension polyline, then pairs of a branch polyline and its arrow parts.
                _posLeader.GetEntities(ent, out subEnts);

                // Создадим настроечную линию
                Line line = new Line(ent.StartPoint, ent.EndPoint);

                //                      #### СЕЛЕКТ ####

                // Активная полилиния вектора
                Polyline subLeader = subEnts[num_ent] as Polyline;

                // Создадим точку перемещения
                PosLeaderMoveGripClass moveGripStart = new PosLeaderMoveGripClass(subLeader.StartPoint, line.Angle, GripTypeEnum.MainStart);
                grips.Add(moveGripStart);

                // Создадим точку перемещения на конце
                PosLeaderMoveGripClass moveGripEnd = new PosLeaderMoveGripClass(subLeader.EndPoint, line.Angle, GripTypeEnum.MainEnd);
                grips.Add(moveGripEnd);


                // Создадим точку выбора
                PosLeaderSelectionGripClass selectionGripStart = new PosLeaderSelectionGripClass(
                    new Point3d(
                        subLeader.StartPoint.X - 2,
                        subLeader.StartPoint.Y,
                        0),
                    System.Math.PI,
                    GripTypeEnum.MarkerSelection);
                // The selection grip sits 2 units left of the leader start along world X, with Z
                // forced to 0, whatever direction the leader runs.
                grips.Add(selectionGripStart);

                // Создадим точку старт расширенной
                PosLeaderAddGripClass addGripStart;
                // Проверка направления расширения
                if (_posLeader.Orientation == OrientationSideEnum.Left)
                {
                    addGripStart = new PosLeaderAddGripClass(
                        new Point3d(
                            subLeader.EndPoint.X - 2, subLeader.EndPoint.Y, 0),
                        System.Math.PI,
                        GripTypeEnum.Add);
                }
                else
                {
                    addGripStart = new PosLeaderAddGripClass(
                        new Point3d(
                        subLeader.EndPoint.X + 2, subLeader.EndPoint.Y, 0),
                        System.Math.PI,
                        GripTypeEnum.Add);
                }
                // The Add grip sits 2 units beyond the leader end along world X: toward minus X
                // for Left orientation, toward plus X otherwise.
                grips.Add(addGripStart);


                // Выборка доступной арроу
                num_ent += 1;
                // Index 0 was the leader polyline. From index 1 the arrow parts are skipped: two
                // entities for HalfArrow, Point and Arrow, one for Resection, Angle, OpenArrow and
                // CloseArrow, and none for None. These counts have to match what GetEntities
                // emits, or every later index lands on the wrong entity.
                switch (_posLeader.ArrowType)
                {
                    case ArrowEnum.HalfArrow:
                        num_ent += 1;
                        num_ent += 1;
                        break;
                    case ArrowEnum.Point:
                        num_ent += 1;
                        num_ent += 1;
                        break;
                    case ArrowEnum.Resection:
                        num_ent += 1;
                        break;
                    case ArrowEnum.Angle:
                        num_ent += 1;
                        break;
                    case ArrowEnum.Arrow:
                        num_ent += 1;
                        num_ent += 1;
                        break;
                    case ArrowEnum.OpenArrow:
                        num_ent += 1;
                        break;
                    case ArrowEnum.CloseArrow:
                        num_ent += 1;
                        break;
                    case ArrowEnum.None:
                        break;
                }

                // Выборка текстового объекта
                DBText subText = subEnts[num_ent] as DBText;
                Point3d subTextMinPoint = subText.GeometricExtents.MinPoint;
                Point3d subTextMaxPoint = subText.GeometricExtents.MaxPoint;
                // Two steps pass the text and the entity after it, landing on the extension
                // polyline.
                num_ent += 1;
                num_ent += 1;

                // Активная расширенная линия вектора
                Polyline subAddLeader = subEnts[num_ent] as Polyline;
                // The angle of the extension's first segment orients the Rotating grip added
                // below.
                Line addLine = new Line(subAddLeader.GetPoint3dAt(0), subAddLeader.GetPoint3dAt(1));


                // Создадим точку выравнивания
                PosLeaderAlignmentGripClass alignmentGripStart;
                // Проверка направления расширения
                Point3d alignPoint;
                // The point starts 3 units from the extension end along world X (plus for Left,
                // minus otherwise) and is turned about that end by the text angle. For example,
                // with Left, end (10,0) and 90°, (13,0) turns to (10,3), and the alignment grip is
                // then lifted 8 units to (10,11).
                if (_posLeader.Orientation == OrientationSideEnum.Left)
                {
                    alignPoint = SupportClass.Point3dIncrease(subAddLeader.EndPoint, 3, 0, 0)
                        .TransformBy(Matrix3d.Rotation(angle, Vector3d.ZAxis, subAddLeader.EndPoint));
                }
                else
                {
                    alignPoint = SupportClass.Point3dIncrease(subAddLeader.EndPoint, -3, 0, 0)
                        .TransformBy(Matrix3d.Rotation(angle, Vector3d.ZAxis, subAddLeader.EndPoint));
                }

                alignmentGripStart = new PosLeaderAlignmentGripClass(
                    SupportClass.Point3dIncrease(alignPoint, 0, 8, 0),
                    Math.PI,
                    GripTypeEnum.Alignment);

                grips.Add(alignmentGripStart);

                // Оторажение зеркала на начале
                PosLeaderMirrorGripClass mirrorGripStart;
                // Проверка направления расширения
                Point3d mirrorPoint;
                // On the non-Left side the mirror point turns by 2π − angle, the opposite way to
                // the alignment point. With end (10,0) and 90°, (7,0) goes to (10,3), while the
                // alignment point went to (10,−3) before its 8-unit lift.
                if (_posLeader.Orientation == OrientationSideEnum.Left)
                {
                    mirrorPoint = SupportClass.Point3dIncrease(subAddLeader.EndPoint, 3, 0, 0)
                        .TransformBy(Matrix3d.Rotation(angle, Vector3d.ZAxis, subAddLeader.EndPoint));
                }
                else
                {
                    mirrorPoint = SupportClass.Point3dIncrease(subAddLeader.EndPoint, -3, 0, 0)
                        .TransformBy(Matrix3d.Rotation(2 * Math.PI - angle, Vector3d.ZAxis, subAddLeader.EndPoint));
                }
                mirrorGripStart = new PosLeaderMirrorGripClass(
                    mirrorPoint,
                    Math.PI,
                    GripTypeEnum.Mirror);
                grips.Add(mirrorGripStart);

                // Создадим точку перемещения
                PosLeaderMoveGripClass moveAddGripStart = new PosLeaderMoveGripClass(subAddLeader.EndPoint, addLine.Angle, GripTypeEnum.Rotating);
                // This grip sits on the extension end; dragging it sets TextRotation in
                // MoveGripPointsAt.
                grips.Add(moveAddGripStart);

                // Выборка доступной дуговой линии
                num_ent += 1;


                // Добавление в цикле дополнительных точек
                if (num_ent < subEnts.Count)
                {
                    // Everything from here to the end of subEnts is branches. Each branch is a
                    // polyline, whose start gets a Remove grip 2 units left along X and a MainMid
                    // move grip, followed by that branch's arrow parts, counted as for the main
                    // leader. The surrounding if stops the do loop from running when there are no
                    // branches.
                    do
                    {
                        Polyline addLayderSubLeader = subEnts[num_ent] as Polyline;

                        // Создадим удаления
                        PosLeaderRemoveGripClass removeGripStart = new PosLeaderRemoveGripClass(
                            new Point3d(
                                addLayderSubLeader.StartPoint.X - 2,
                                addLayderSubLeader.StartPoint.Y,
                                0),
                            System.Math.PI,
                            GripTypeEnum.Remove);
                        grips.Add(removeGripStart);

                        // Создадим точку перемещения
                        PosLeaderMoveGripClass moveGripStartMid = new PosLeaderMoveGripClass(
                            new Point3d(
                                addLayderSubLeader.StartPoint.X,
                                addLayderSubLeader.StartPoint.Y,
                                0),
                            System.Math.PI,
                            GripTypeEnum.MainMid);
                        // The MainMid grip carries the branch start point exactly;
                        // MoveGripPointsAt finds the branch by comparing this point with vertex 1
                        // plus each stored ArrowPoints entry.
                        grips.Add(moveGripStartMid);

                        //                      #### СЕЛЕКТ ####

                        // Активная полилиния вектора
                        num_ent += 1;

                        // Выборка доступной арроу
                        switch (_posLeader.ArrowType)
                        {
                            case ArrowEnum.HalfArrow:
                                num_ent += 1;
                                num_ent += 1;
                                break;
                            case ArrowEnum.Point:
                                num_ent += 1;
                                num_ent += 1;
                                break;
                            case ArrowEnum.Resection:
                                num_ent += 1;
                                break;
                            case ArrowEnum.Angle:
                                num_ent += 1;
                                break;
                            case ArrowEnum.Arrow:
                                num_ent += 1;
                                num_ent += 1;
                                break;
                            case ArrowEnum.OpenArrow:
                                num_ent += 1;
                                break;
                            case ArrowEnum.CloseArrow:
                                num_ent += 1;
                                break;
                            case ArrowEnum.None:
                                break;
                        }
                    } while (num_ent < subEnts.Count);
                }
                
            }
            else
            {
                base.GetGripPoints(entity, grips, curViewUnitSize, gripSize, curViewDir, bitFlags);
            }
            
        }

        /// <summary>
        /// Edits are applied only when the first grip is one of the leader grip classes and the
        /// XData reads. If the first grip is of another type, everything goes to the base overrule.
        /// If the XData read fails, the entity is left unchanged.
        /// </summary>
        public override void MoveGripPointsAt(Entity _ent, GripDataCollection grips, Vector3d offset, MoveGripPointsFlags bitFlags)
        {
            if (grips.Count == 0) { return; }
            Polyline ent = (Polyline)_ent;
            PositionalLeaderClass _posLeader = new PositionalLeaderClass();
            PosLeaderGripClass cGrip = grips[0] as PosLeaderGripClass;
            if (cGrip != null)
            {
                if (ent.NumberOfVertices > 0 && XDataClass.IsEntHasXData(ent, XDataClass.XDataKeyPosLeader) &&
                    XDataClass.XDataRead(ent, out _posLeader))
                {
                    // Each grip is handled in turn, and vertex 1 is read fresh every time, so a
                    // MainStart or MainEnd grip handled earlier shifts the point MainMid matches
                    // against. Types with no case here (selection, add, alignment, mirror, remove,
                    // None) change nothing in this method.
                    foreach (PosLeaderGripClass grip in grips)
                    {
                        PosLeaderGripClass cGrip2 = grip;

                        switch (cGrip2.PointType)
                        {
                            // MainStart moves vertices 0 and 1 by the same offset, so the whole
                            // leader line shifts; MainEnd moves only vertex 1. SetPointAt takes 2D
                            // points, so only X and Y are stored.
                            case GripTypeEnum.MainStart:
                                ent.SetPointAt(0, SupportClass.Point3dTo2d(ent.GetPoint3dAt(0) + offset));
                                ent.SetPointAt(1, SupportClass.Point3dTo2d(ent.GetPoint3dAt(1) + offset));
                                break;
                            case GripTypeEnum.MainEnd:
                                ent.SetPointAt(1, SupportClass.Point3dTo2d(ent.GetPoint3dAt(1) + offset));
                                break;
                            case GripTypeEnum.MainMid:
                                // ArrowPoints hold branch starts as vectors from vertex 1, and the
                                // entry whose absolute point equals the grip point exactly in X
                                // and Y is replaced. For example, with vertex 1 at (10,0), the
                                // stored (5,5) matches a grip at (15,5); an offset of (1,2) moves
                                // that point to (16,7), and (6,7) is stored. Only the first match
                                // changes before the XData is written.
                                for (int i = 0; i < _posLeader.ArrowPoints.Count; ++i)
                                {
                                    if ((ent.GetPoint2dAt(1) + _posLeader.ArrowPoints[i]).X == cGrip2.GripPoint.X)
                                    {
                                        if ((ent.GetPoint2dAt(1) + _posLeader.ArrowPoints[i]).Y == cGrip2.GripPoint.Y)
                                        {
                                            _posLeader.ArrowPoints[i] = ent.GetPoint2dAt(1).GetVectorTo(SupportClass.Point3dTo2d(
                                                 SupportClass.Point2DTo3D(ent.GetPoint2dAt(1) + _posLeader.ArrowPoints[i]) + offset));
                                            XDataClass.XDataUpdate(ref ent, _posLeader);
                                            break;
                                        }
                                    }
                                }
                                break;
                            case GripTypeEnum.Rotating:
                                // The text rotation becomes the angle from vertex 1 to the dragged
                                // grip, rounded to whole degrees: with vertex 1 at (0,0) and the
                                // grip dragged to (5,5), the result is 45.
                                Point3d movePoint = cGrip2.GripPoint + offset;
                                Line line = new Line(ent.GetPoint3dAt(1), movePoint);
                                _posLeader.TextRotation = Math.Round(line.Angle * 180 / Math.PI);
                                XDataClass.XDataUpdate(ref ent, _posLeader);
                                break;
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
