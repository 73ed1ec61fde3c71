/*
 * Replaces grip handling for polylines that carry axis-grid extended data. GetGripPoints rebuilds
 * the grid from that data and adds an edit grip and a move grip near the polyline start. It then
 * adds two stretch grips and a mid grip for every horizontal and every vertical axis.
 * MoveGripPointsAt receives those grips back and finds the axis each one belongs to by recomputing
 * the same grip positions. It then changes polyline vertices or axis offsets and steps, and stores
 * the grid again with XDataUpdate. Both methods call UpdateCoords first, so grip positions and
 * grip matching use the same coordinates.
 */
using System;
using System.Linq;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Geometry;
using Autodesk.AutoCAD.Runtime;
using Autodesk.AutoCAD.Colors;
using Autodesk.AutoCAD.GraphicsInterface;
using Autodesk.AutoCAD.ApplicationServices;
using Polyline = Autodesk.AutoCAD.DatabaseServices.Polyline;

namespace SPDS.NET.Entities
{
    /// <summary>
    /// Класс драйвера, позволяющего перехватывать процедуру редактирования
    /// полилинии и добавления поведения для ручек управления её вершинами.
    /// </summary>
    public class AxisLineGridGripOverruleClass : GripOverrule
    {
        /// <summary>
        /// Глобальный управляющий объект
        /// </summary>
        public static AxisLineGridGripOverruleClass Instance = new AxisLineGridGripOverruleClass();

        /// <summary>
        /// Отображение ручек драйвера поведения
        /// </summary>
        /// <param name="entity">Полилиния, к которой применяется драйвер</param>
        /// <param name="grips">Коллекция ручек, которую мы можем модифициронать</param>
        /// <param name="curViewUnitSize">Текущие координаты ручек объекта</param>
        /// <param name="gripSize">Количество пикселей, указывающих размер ручек</param>
        /// <param name="curViewDir">Направление взгляда</param>
        /// <param name="bitFlags">Элементы для расширенной выборки ручек</param>
        public override void GetGripPoints(Entity entity, GripDataCollection grips, double curViewUnitSize, int gripSize, Vector3d curViewDir, GetGripPointsFlags bitFlags)
        {
            // Определение осей был ли хотябы один раз нарисован объект (модификация)
            Polyline pline = (Polyline)entity;
            // The grid is replaced inside the condition below by one built from the stored data.
            // The && chain stops early, so the xdata is read only when the polyline has at least
            // two vertices and carries the grid key.
            Ver2019.AxisLineGridClass grid = new Ver2019.AxisLineGridClass();
            // Проверка - был ли объект уже отрисован ранее
            if (pline.NumberOfVertices > 1 && XDataClass.IsEntHasXData(pline,XDataClass.XDataKeyAxisLineGrid) && (grid = new Ver2019.AxisLineGridClass(XDataClass.XDataRead<AxisLineGridClass>(pline.ObjectId))).Correct)
            {
                // The axis StartPoint and EndPoint values used below are read after this call on
                // the current polyline. MoveGripPointsAt makes the same call, so the positions it
                // recomputes to identify a grip agree with the ones set here.
                grid.UpdateCoords(pline);
                // Узловая точка сетки
                AxisLineGridEditGripClass gripedit = new AxisLineGridEditGripClass(SupportClass.Point3dIncrease(pline.StartPoint,-10,-10), 0);
                // The edit grip is offset by -10, -10 from the polyline start.
                grips.Add(gripedit);
                // Основная точка сетки
                AxisLineGridMoveGripClass gripmove = new AxisLineGridMoveGripClass(pline.StartPoint, GripTypeEnum.Point1);
                // The move grip of type Point1 sits on the polyline start; dragging it shifts the
                // first two vertices by the whole drag vector.
                grips.Add(gripmove);
                // Each horizontal axis gets three grips. The two stretch grips use the same
                // formulas that MoveGripPointsAt uses to recognise them, so a change to a position
                // here has to be made there too.
                foreach (Ver2019.AxisLineGridClass.AxisGridClass item in grid.GridHor)
                {
                    // Точки выносов начала горизонтальных осей
                    AxisLineGridStretchEndGripClass gripstretch1 =
                        new AxisLineGridStretchEndGripClass(SupportClass.Point3dIncrease(item.StartPoint, item.EndOffset * grid.Scale), GripTypeEnum.OffsetStart);
                    // Example: with Scale 100 and EndOffset 2, this grip lies 200 units from the
                    // axis StartPoint. Its type OffsetStart makes the move handler change
                    // EndOffset.
                    grips.Add(gripstretch1);
                    // Точки выносов концов горизонтальных осей
                    AxisLineGridStretchStartGripClass gripstretch2 =
                        new AxisLineGridStretchStartGripClass(SupportClass.Point3dIncrease(item.EndPoint, -(item.StartOffset + grid.Style.DimOffset + grid.Style.DimStep) * grid.Scale), GripTypeEnum.OffsetEnd);
                    // This grip lies back from EndPoint by (StartOffset + DimOffset + DimStep) *
                    // Scale, e.g. (1 + 2 + 3) * 100 = 600 units. Its type OffsetEnd makes the move
                    // handler change StartOffset.
                    grips.Add(gripstretch2);
                    // Точка управления смещением траверсы
                    // зеркалится от основной
                    Point3d pt;
                    // The mid grip sits at the axis Offset from the polyline start. Along the
                    // other direction it is 30 units in when there is a single vertical axis,
                    // otherwise halfway to the second vertical axis (GridVert[1].Offset 6000 gives
                    // 3000).
                    if (grid.GridVert.Count == 1)
                    {
                        pt = SupportClass.Point3dIncrease( pline.StartPoint, 30, item.Offset);
                    }
                    else
                    {
                        pt = SupportClass.Point3dIncrease( pline.StartPoint, grid.GridVert[1].Offset/2, item.Offset);
                    }
                    AxisLineGridMoveMidGripClass gripmovemid = new AxisLineGridMoveMidGripClass(pt, GripTypeEnum.MainMid);
                    // The move handler identifies this grip only by its Y, comparing it with the
                    // axis StartPoint.Y.
                    grips.Add(gripmovemid);
                }
                // Vertical axes mirror the horizontal loop with X and Y swapped: stretch grips
                // shift along the second coordinate, and the mid grip takes the axis Offset as its
                // X.
                foreach (Ver2019.AxisLineGridClass.AxisGridClass item in grid.GridVert)
                {
                    // Точки выносов начала вертикальных осей
                    AxisLineGridVertStretchEndGripClass gripstretch1 =
                        new AxisLineGridVertStretchEndGripClass(SupportClass.Point3dIncrease(item.StartPoint, 0, item.EndOffset * grid.Scale), GripTypeEnum.OffsetStart);
                    grips.Add(gripstretch1);
                    // Точки выносов концов вертикальных осей
                    AxisLineGridVertStretchStartGripClass gripstretch2 =
                        new AxisLineGridVertStretchStartGripClass(SupportClass.Point3dIncrease(item.EndPoint, 0, -(item.StartOffset + grid.Style.DimOffset + grid.Style.DimStep) * grid.Scale), GripTypeEnum.OffsetEnd);
                    grips.Add(gripstretch2);
                    // Точка управления смещением траверсы
                    // зеркалится от основной
                    Point3d pt;
                    // With one horizontal axis the mid grip is 30 units up from the start;
                    // otherwise it is half of the second horizontal axis Offset up.
                    if (grid.GridHor.Count == 1)
                    {
                         pt = SupportClass.Point3dIncrease( pline.StartPoint, item.Offset, 30);
                    }
                    else
                    {
                        pt = SupportClass.Point3dIncrease( pline.StartPoint, item.Offset, grid.GridHor[1].Offset/2);
                    }
                    AxisLineGridVertMoveMidGripClass gripmovemid = new AxisLineGridVertMoveMidGripClass(pt, GripTypeEnum.MainMidVert);
                    grips.Add(gripmovemid);
                }
            }
            else
            {
                // Polylines without the grid key, with fewer than two vertices, or whose grid is
                // not Correct keep the standard polyline grips.
                base.GetGripPoints(entity, grips, curViewUnitSize, gripSize, curViewDir, bitFlags);
            }
        }

        /// <summary>
        /// Обработка перемещения ручек драйвера поведения
        /// </summary>
        /// <param name="_ent">Полилиния, к которой применяется драйвер</param>
        /// <param name="grips">Коллекция ручек, которую мы можем модифициронать</param>
        /// <param name="offset">Вектор смещения точки перетаскивания ручки</param>
        /// <param name="bitFlags">Бит-флаг с описанием состояния процесса перемещения ручки</param>
		public override void MoveGripPointsAt(Entity _ent, GripDataCollection grips,
											 Vector3d offset, MoveGripPointsFlags bitFlags)
        {
            // There is nothing to move for an empty collection; this check also guards the
            // grips[0] access below.
            if (grips.Count == 0) return;
            // The stretch and mid cases use only the X or the Y part of the drag; Point1 uses the
            // whole vector.
            double offsetx = offset.X;
            double offsety = offset.Y;
            Polyline pline = (Polyline)_ent;
            Ver2019.AxisLineGridClass grid = new Ver2019.AxisLineGridClass();
            // Only the first grip decides the route. If it is not a grid grip, the base handler
            // moves everything; otherwise every grip in the collection is handled below as a grid
            // grip.
            AxisLineGridGripClass gripp = grips[0] as AxisLineGridGripClass;
            if (gripp != null)
            {
                // When the data is missing, the grid is not Correct or the polyline has fewer than
                // two vertices, the method returns without moving anything and without calling the
                // base handler.
                if (XDataClass.IsEntHasXData(pline, XDataClass.XDataKeyAxisLineGrid) &&
                    (grid = new Ver2019.AxisLineGridClass(XDataClass.XDataRead<AxisLineGridClass>(pline.ObjectId))).Correct && pline.NumberOfVertices > 1)
                {
                    // This must run before the cases below, since they recompute grip positions
                    // from axis points to find which axis a grip was built for.
                    grid.UpdateCoords(pline);
                    // Обработка перемещения ручек сетки
                    foreach (AxisLineGridGripClass item in grips)
                    {
                        switch (item.PointType)
                        {
                            case GripTypeEnum.Point1:
                                // Point1 moves vertices 0 and 1 by the full drag vector, converted
                                // to 2D; the axis data is not rewritten in this case.
                                pline.SetPointAt( 0, SupportClass.Point3dTo2d( pline.GetPoint3dAt( 0 ) + offset ) );
                                pline.SetPointAt( 1, SupportClass.Point3dTo2d( pline.GetPoint3dAt( 1 ) + offset ) );
                                break;
                            case GripTypeEnum.OffsetStart:
                                // An OffsetStart grip may belong to a horizontal or a vertical
                                // axis, so both lists are searched. Each loop stops at its first
                                // axis whose recomputed grip point equals the dragged grip.
                                foreach (Ver2019.AxisLineGridClass.AxisGridClass axis in grid.GridHor)
                                {
                                    if (SupportClass.Point3dIncrease(axis.StartPoint, axis.EndOffset * grid.Scale) == item.GripPoint)
                                    {
                                        // The drag is divided by Scale before it is added. With
                                        // Scale 100, a drag of 50 raises EndOffset by 0.5; a drag
                                        // of -300 from EndOffset 2 would give -1, which is clamped
                                        // to 0.
                                        axis.EndOffset += offsetx / grid.Scale;
                                        if (axis.EndOffset < 0) axis.EndOffset = 0;
                                        XDataClass.XDataUpdate(ref pline, grid);
                                        break;
                                    }
                                }
                                foreach (Ver2019.AxisLineGridClass.AxisGridClass axis in grid.GridVert)
                                {
                                    if (SupportClass.Point3dIncrease(axis.StartPoint, 0, axis.EndOffset * grid.Scale) == item.GripPoint)
                                    {
                                        // Vertical axes take the Y part of the drag, scaled and
                                        // clamped at 0 in the same way.
                                        axis.EndOffset += offsety / grid.Scale;
                                        if (axis.EndOffset < 0) axis.EndOffset = 0;
                                        XDataClass.XDataUpdate(ref pline, grid);
                                        break;
                                    }
                                }
                                break;
                            case GripTypeEnum.OffsetEnd:
                                foreach (Ver2019.AxisLineGridClass.AxisGridClass axis in grid.GridHor)
                                {
                                    if (SupportClass.Point3dIncrease(axis.EndPoint, -(axis.StartOffset + grid.Style.DimOffset + grid.Style.DimStep) * grid.Scale) == item.GripPoint)
                                    {
                                        // StartOffset goes down by the drag because the grip sits
                                        // back from EndPoint by that offset. With Scale 100 and
                                        // StartOffset 1, a drag of +50 gives 0.5 and a drag of -50
                                        // gives 1.5.
                                        axis.StartOffset -= offsetx / grid.Scale;
                                        if (axis.StartOffset < 0) axis.StartOffset = 0;
                                        XDataClass.XDataUpdate(ref pline, grid);
                                        break;
                                    }
                                }
                                foreach (Ver2019.AxisLineGridClass.AxisGridClass axis in grid.GridVert)
                                {
                                    if (SupportClass.Point3dIncrease(axis.EndPoint, 0, -(axis.StartOffset + grid.Style.DimOffset + grid.Style.DimStep) * grid.Scale) == item.GripPoint)
                                    {
                                        // The same rule applies to vertical axes, using the Y part
                                        // of the drag.
                                        axis.StartOffset -= offsety / grid.Scale;
                                        if (axis.StartOffset < 0) axis.StartOffset = 0;
                                        XDataClass.XDataUpdate(ref pline, grid);
                                        break;
                                    }
                                }
                                break;
                            case GripTypeEnum.MainMid:
                                for (int i = 0; i < grid.GridHor.Count; i++)
                                {
                                    // The axis is matched by comparing its StartPoint Y with the
                                    // grip Y using exact equality. The first match is handled, and
                                    // the loop ends after XDataUpdate.
                                    if (grid.GridHor[i].StartPoint.Y == item.GripPoint.Y)
                                    {
                                        // Dragging the first axis moves the whole grid: the first
                                        // two vertices shift by offsety, and every later axis has
                                        // its Offset reduced by offsety, so those axes stay where
                                        // they were. Example: Offsets 0, 6000, 12000 and a drag of
                                        // 1000 give Offsets 0, 5000, 11000, and the second axis
                                        // Step drops from 6000 to 5000, with MinDist as its floor.
                                        if (i == 0)
                                        {
                                            if (grid.GridHor.Count() > 1)
                                            {
                                                // Unlike the stretch cases, the drag is applied to
                                                // Step and Offset without dividing by Scale.
                                                grid.GridHor[i + 1].Step -= offsety;
                                                if (grid.GridHor[i + 1].Step < grid.Style.MinDist)
                                                    grid.GridHor[i + 1].Step = grid.Style.MinDist;
                                                for (int j = i + 1; j < grid.GridHor.Count(); j++)
                                                {
                                                    grid.GridHor[j].Offset -= offsety;
                                                }
                                            }
                                            pline.SetPointAt(0, SupportClass.Point2dIncrease(pline.GetPoint2dAt(0),0, offsety));
                                            pline.SetPointAt(1, SupportClass.Point2dIncrease(pline.GetPoint2dAt(1),0, offsety));
                                        }
                                        else
                                        {
                                            // An inner axis moves by itself: its Offset and its
                                            // spacing to the previous axis change together, and
                                            // later axes keep their Offsets, so the next axis
                                            // spacing takes up the difference.
                                            grid.GridHor[i].Offset += offsety;
                                            grid.GridHor[i].Step += offsety;
                                            double dif;
                                            // Worked example: with Offsets 0, 6000, 12000 and
                                            // MinDist 1000, dragging axis 1 by -5500 gives Offset
                                            // 500 and Step 500. dif is then -500, so Step becomes
                                            // 1000 and Offset becomes 1000.
                                            dif = grid.GridHor[i].Step - grid.Style.MinDist;
                                            if (grid.GridHor[i].Step < grid.Style.MinDist)
                                            {
                                                grid.GridHor[i].Step = grid.Style.MinDist;
                                                // When the spacing falls below MinDist, Offset is
                                                // reduced by the shortfall Step minus MinDist, which
                                                // is negative.
                                                grid.GridHor[i].Offset -= dif;
                                            }
                                            // The last axis has no successor. Otherwise the next
                                            // Step is recomputed from the two Offsets: 12000 -
                                            // 1000 = 11000 in the example above.
                                            if (i < grid.GridHor.Count - 1)
                                                grid.GridHor[i + 1].Step = grid.GridHor[i + 1].Offset - grid.GridHor[i].Offset;
                                        }
                                        // The grid is written back only when an axis matched; an
                                        // unmatched grip leaves the data as it was.
                                        XDataClass.XDataUpdate(ref pline, grid);
                                        break;
                                    }
                                }
                                break;
                            case GripTypeEnum.MainMidVert:
                                for (int i = 0; i < grid.GridVert.Count; i++)
                                {
                                    // Vertical mid grips are matched by X; the rest mirrors the
                                    // horizontal case, using offsetx.
                                    if (grid.GridVert[i].StartPoint.X == item.GripPoint.X)
                                    {
                                        if (i == 0)
                                        {
                                            if (grid.GridVert.Count() > 1)
                                            {
                                                grid.GridVert[i + 1].Step -= offsetx;
                                                if (grid.GridVert[i + 1].Step < grid.Style.MinDist)
                                                    grid.GridVert[i + 1].Step = grid.Style.MinDist;
                                                for (int j = i + 1; j < grid.GridVert.Count(); j++)
                                                {
                                                    grid.GridVert[j].Offset -= offsetx;
                                                }
                                            }
                                            // Moving the first vertical axis shifts the first two
                                            // vertices along X only.
                                            pline.SetPointAt(0, SupportClass.Point2dIncrease(pline.GetPoint2dAt(0), offsetx, 0));
                                            pline.SetPointAt(1, SupportClass.Point2dIncrease(pline.GetPoint2dAt(1), offsetx, 0));
                                        }
                                        else
                                        {
                                            grid.GridVert[i].Offset += offsetx;
                                            grid.GridVert[i].Step += offsetx;
                                            double dif;
                                            // Example with MinDist 1000: Step 4000 and a drag of
                                            // +2000 give Step 6000, with no clamp. A drag of -3500
                                            // gives Step 500, which is raised to 1000 while Offset
                                            // grows by 500.
                                            dif = grid.GridVert[i].Step - grid.Style.MinDist;
                                            if (grid.GridVert[i].Step < grid.Style.MinDist)
                                            {
                                                grid.GridVert[i].Step = grid.Style.MinDist;
                                                grid.GridVert[i].Offset -= dif;
                                            }
                                            if (i < grid.GridVert.Count - 1)
                                                grid.GridVert[i + 1].Step = grid.GridVert[i + 1].Offset - grid.GridVert[i].Offset;
                                        }
                                        XDataClass.XDataUpdate(ref pline, grid);
                                        break;
                                    }
                                }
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
