/*
 * Supplies the grips of a level-mark polyline and applies their drags. GetGripPoints reads the
 * mark data from the polyline's xdata, asks it for the mark's component entities and places grips
 * on points taken from them in a fixed order. MoveGripPointsAt then acts on each dragged grip by
 * its PointType, either moving polyline vertices or shifting the stored base point in the xdata.
 * Polylines without vertices or without readable level-mark data get the standard grips.
 */
using System.Collections.Generic;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Geometry;

namespace SPDS.NET.Entities
{
    /// <summary>
    /// Переопределение грипов для полилинии - Маркер номера этажа
    /// </summary>
    public class LevelMarkGripOverruleClass : GripOverrule
    {
        /// <summary>
        /// Экземпляр класса
        /// </summary>
        public static LevelMarkGripOverruleClass Instance = new LevelMarkGripOverruleClass();

        /// <summary>
        /// Переопределение метода GetGripPoint
        /// </summary>
        /// <param name="entity">Объект</param>
        /// <param name="grips">Колекция точек</param>
        /// <param name="curViewUnitSize">Размер юнита текущего вида</param>
        /// <param name="gripSize">Размер грипа</param>
        /// <param name="curViewDir">Текущее направление просмотра вида</param>
        /// <param name="bitFlags">Битфлаги</param>
        public override void GetGripPoints(Entity entity, GripDataCollection grips, double curViewUnitSize, int gripSize, Vector3d curViewDir, GetGripPointsFlags bitFlags)
        {
            //Входные данные
            Polyline marker = (Polyline)entity;
            LevelMarkClass mkData = new LevelMarkClass();

            // The checks short-circuit, so xdata is read only when the polyline has vertices and
            // carries the level-mark key.
            if (marker.NumberOfVertices > 0 && XDataClass.IsEntHasXData(marker, XDataClass.XDataKeyLevelMark) && XDataClass.XDataRead(marker, out mkData))
            {
                // cnt walks the entity list in the order GetEntities returns it; the casts below
                // expect polylines at indices 0 and 1, text at 2 and 3, and polylines at 4 and 5.
                int cnt = 0;

                //Получение сущностей
                List<Entity> ents;
                mkData.GetEntities(marker, out ents);

                //Создание гриптренера для выделения целиком Маркера
                LevelMarkMoveGripClass mkrg = new LevelMarkMoveGripClass(mkData.Point0, 0, GripTypeEnum.MarkerSelection);
                // Its MarkerSelection type makes a drag of this grip shift the stored base point
                // and so the whole mark.
                grips.Add(mkrg);

                //Создание грипа для перемещения полилинии - Номер этажа
                Polyline lnTitleRow = (Polyline)ents[cnt];
                LevelMarkMoveGripClass tg1 = new LevelMarkMoveGripClass(lnTitleRow.StartPoint, 0, GripTypeEnum.MainStart);
                grips.Add(tg1);
                cnt++;

                //Создание грипа для перемещения полилинии - Номер этажа
                Polyline lnMarkRow = (Polyline)ents[cnt];
                LevelMarkMoveGripClass tg2 = new LevelMarkMoveGripClass(lnMarkRow.EndPoint, 0, GripTypeEnum.MainEnd);
                grips.Add(tg2);
                cnt++;

                DBText txEtajNumber = (DBText)ents[cnt];
                
                // The text grip is placed at the maximum corner of the text's world-aligned
                // extents.
                Point3d p1 = txEtajNumber.GeometricExtents.MaxPoint;
                Point3d p0 = txEtajNumber.GeometricExtents.MinPoint;

                //Создание грипа для редактирования текста - Номер этажа
                LevelMarkTextEditGripClass tg3 = new LevelMarkTextEditGripClass(p1, 0, GripTypeEnum.MainEnd);
                grips.Add(tg3);
                cnt++;

                //Получение полилиний для выделения
                DBText txSelectionFrameRow = (DBText)ents[cnt];
                cnt++;

                Polyline sideSelectionFrame1 = (Polyline)ents[cnt];
                cnt++;

                Polyline sideSelectionFrame2 = (Polyline)ents[cnt];
                // The last grip sits at the end point of the polyline at index 5; the entities at
                // indices 3 and 4 get no grip.
                LevelMarkMarkerSelectGripClass frg = new LevelMarkMarkerSelectGripClass(sideSelectionFrame2.EndPoint, GripTypeEnum.None);
                grips.Add(frg);
                cnt++;
            }
            else base.GetGripPoints(entity, grips, curViewUnitSize, gripSize, curViewDir, bitFlags);
        }

        /// <summary>
        /// Переопределение метода MoveGripPointsAt
        /// </summary>
        /// <param name="_ent">Объект</param>
        /// <param name="grips">Колекция точек</param>
        /// <param name="offset">Смещение</param>
        /// <param name="bitFlags">Битфлаги</param>
        public override void MoveGripPointsAt(Entity _ent, GripDataCollection grips, Vector3d offset, MoveGripPointsFlags bitFlags)
        {
            // With no grips there is nothing to move.
            if (grips.Count == 0) return;

            Polyline marker = (Polyline)_ent;
            LevelMarkClass mkData = new LevelMarkClass();
           
            // Only the first grip decides the path: if it is not a level-mark grip, the base
            // implementation handles the whole collection.
            LevelMarkGripClass gripData = grips[0] as LevelMarkGripClass;

            if(gripData != null)
            {
                // If the data checks fail here, nothing is moved and the base implementation is
                // not called either.
                if (marker.NumberOfVertices > 0 && XDataClass.IsEntHasXData(marker, XDataClass.XDataKeyLevelMark) && XDataClass.XDataRead(marker, out mkData))
                {
                    //Перебор грипов
                    foreach (LevelMarkGripClass g in grips)
                    {
                        // Grip types without a case, such as None, leave the entity unchanged.
                        switch (g.PointType)
                        {
                            //Главная начало
                            case GripTypeEnum.MainStart:
                                // MainStart shifts both of the first two vertices by the drag;
                                // with vertices (0,0) and (10,0) and an offset of (2,3), they
                                // become (2,3) and (12,3).
                                marker.SetPointAt(0, SupportClass.Point3dTo2d(marker.GetPoint3dAt(0) + offset));
                                marker.SetPointAt(1, SupportClass.Point3dTo2d(marker.GetPoint3dAt(1) + offset));
                                break;

                            //Главная конец
                            case GripTypeEnum.MainEnd:
                                // MainEnd moves only vertex 1, so with the same numbers (10,0)
                                // becomes (12,3) while vertex 0 stays at (0,0).
                                marker.SetPointAt(1, SupportClass.Point3dTo2d(marker.GetPoint3dAt(1) + offset));
                                break;

                            //Перемещение всего маркера
                            case GripTypeEnum.MarkerSelection:
                                // The vertices are not touched: the base point in the xdata moves
                                // by the offset, the data is written back, and the graphics are
                                // flagged so the mark is redrawn from the new point.
                                mkData.Point0 = mkData.Point0 + offset;
                                XDataClass.XDataUpdate(ref marker, mkData);
                                marker.RecordGraphicsModified(true);
                                break;
                        }
                    }
                }
            }
            else base.MoveGripPointsAt(_ent, grips, offset, bitFlags);
        }
    }
}
