/*
 * Draws polylines that carry EndMarkerClass extended data by replacing their display with the
 * entities EndMarkerBuilder produces, and gives them custom grips. ViewportDraw takes the marker
 * settings from BaseDrawOverrule.DraggingEntity while a drag is in progress and from the extended
 * data otherwise. EndMarkerGripOverrule adds a move grip for each vertex, a move grip at each
 * segment midpoint, a mirror grip at each end, and an edit grip at each end whose type is not
 * Simple. The move grips open the polyline for write and run EndMarkerMoveJig, which rewrites
 * vertices live; they commit on OK and abort otherwise. The mirror grip swaps the start and end
 * types in the extended data, and the edit grip opens a menu to edit or delete that data.
 */
using System;
using Autodesk.AutoCAD.ApplicationServices;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.EditorInput;
using Autodesk.AutoCAD.Geometry;
using Autodesk.AutoCAD.GraphicsInterface;
using Autodesk.AutoCAD.Internal;
using SPDS.NET.Helpers;
using AcAp = Autodesk.AutoCAD.ApplicationServices.Application;
using Polyline = Autodesk.AutoCAD.DatabaseServices.Polyline;

namespace SPDS.NET.Entities
{
    public static class EndMarkerDrawOverrule
    {
        /// <summary>
        /// Draws nothing when the drawable is not a readable Polyline, or when no EndMarkerClass
        /// can be obtained for it. Otherwise every entity that EndMarkerBuilder produces for the
        /// curve is drawn, using the database conversion factor.
        /// </summary>
        public static void ViewportDraw(Drawable d, ViewportDraw vd)
        {
            if (!(d is Polyline mark) || !mark.IsReadEnabled) return;
            EndMarkerClass m = null;
            // While dragging, the marker being dragged is used so the preview follows the live
            // data. If DraggingEntity is not an EndMarkerClass, the cast gives null and the
            // extended data is read instead.
            if (vd.IsDragging) m = BaseDrawOverrule.DraggingEntity as EndMarkerClass;
            if (m == null)
            {
                if (!XDataClass.XDataRead(d.Id, out m)) return;
            }
            using (var builder = new EndMarkerBuilder(m, DatabaseHelper.GetConversionFactor()))
            {
                var entities = builder.GetEntities((Curve)d);
                // RegenAbort is checked before each entity, so an aborted regeneration stops
                // drawing partway through the list.
                for (int i = 0; !vd.RegenAbort && i < entities.Count; i++)
                {
                    vd.Geometry.Draw(entities[i]); // полностью визуализируем все примитивы
                }
            }
        }
    }

    public class EndMarkerGripOverrule : GripOverrule
    {
        /// <summary>
        /// One shared instance, so the same object can be registered and later unregistered.
        /// </summary>
        public static EndMarkerGripOverrule Instance = new EndMarkerGripOverrule();

        /// <summary>
        /// Custom grips are used only for polylines with at least two vertices whose extended data
        /// reads; otherwise the base grips are returned.
        /// </summary>
        public override void GetGripPoints(Entity entity, GripDataCollection grips, double curViewUnitSize,
            int gripSize, Vector3d curViewDir, GetGripPointsFlags bitFlags)
        {
            Polyline mark = (Polyline) entity;
            if (mark.NumberOfVertices > 1 && XDataClass.XDataRead(mark, out EndMarkerClass m))
            {
                Point3d pnt1 = mark.StartPoint; // 0
                Point3d pnt3 = mark.EndPoint; // 1
                Point3d pnt2 = mark.GetPoint3dAt(1);

                // Grip size in drawing units: pixels times view units per pixel. For example,
                // gripSize 5 and curViewUnitSize 0.2 give 1.0, which then scales every offset
                // below.
                var gripOffset = gripSize * curViewUnitSize;

                // Grips
                using (var tempLine = new Line(pnt1, pnt2))
                {
                    // One move grip per vertex. Each carries the angle of the first segment and
                    // the type MainStart; the jig later finds the vertex by matching this grip's
                    // position.
                    for (int i = 0; i < mark.NumberOfVertices; i++)
                    {
                        grips.Add(new EndMarkerMoveGrip(mark, i, tempLine.Angle, GripTypeEnum.MainStart));
                    }

                    // One midpoint grip per segment, so N vertices give N-1 grips. The jig and
                    // MidGrip drawing recompute the same midpoint formula to find the segment
                    // again.
                    for (int i = 0; i < mark.NumberOfVertices - 1; i++)
                    {
                        var p1 = mark.GetPoint3dAt(i);
                        var p2 = mark.GetPoint3dAt(i + 1);
                        var pMid = new Point3d((p1.X + p2.X) / 2, (p1.Y + p2.Y) / 2, (p1.Z + p2.Z) / 2);
                        grips.Add(new EndMarkerMoveMidGrip(mark, pMid, GripTypeEnum.MainMid));
                    }

                    // начало - переключение сторон
                    var offsetMirroringX =
                        SupportClass.Point3dIncrease(pnt1, gripOffset * 3, 0, 0);
                    // Mirror grip near the start, with gripOffset * 3 as the X argument; with
                    // gripOffset 1.0 that is 3.0.
                    grips.Add(new EndMarkerMirrorGrip(offsetMirroringX, GripTypeEnum.Mirror));
                    // начало - настройки отметки
                    if (m.StartType != EndMarkerTypeEnum.Simple)
                    {
                        // The edit grip uses -3 grip sizes in X and -0.15 in Y. For example,
                        // gripOffset 1.0 gives (-3, -0.15).
                        var offset = gripOffset * 0.15;
                        var offsetEdit =
                            SupportClass.Point3dIncrease(pnt1, -gripOffset * 3, -offset, 0);
                        grips.Add(new EndMarkerEditGrip(offsetEdit));
                    }

                    // конец - переключение сторон
                    var offsetMirroringY =
                        SupportClass.Point3dIncrease(pnt3, gripOffset * 3, 0, 0);
                    // Second mirror grip at the end point. Its OnHotGrip swaps both end types, so
                    // it acts exactly like the start one.
                    grips.Add(new EndMarkerMirrorGrip(offsetMirroringY, GripTypeEnum.Mirror));
                    // конец - настройки отметки
                    if (m.EndType != EndMarkerTypeEnum.Simple)
                    {
                        var offset = gripOffset * 0.15;
                        var offsetEdit =
                            SupportClass.Point3dIncrease(pnt3, -gripOffset * 3, -offset, 0);
                        // Both edit grips open the same menu, which acts on the whole marker
                        // rather than on one end.
                        grips.Add(new EndMarkerEditGrip(offsetEdit));
                    }
                }

                // Returning here keeps the base grips out, so only the custom grips appear.
                return;
            }

            // Fallback for polylines without marker data or with fewer than two vertices.
            base.GetGripPoints(entity, grips, curViewUnitSize, gripSize, curViewDir, bitFlags);
        }
    }

    /// <summary>
    /// -=Базовый класс для ручек=-
    /// </summary>
    public class EndMarkerGrip : GripData
    {
        /// <summary>
        /// PointType tells EndMarkerMoveJig whether to match the grip point against vertices
        /// (MainStart) or segment midpoints (MainMid).
        /// </summary>
        public EndMarkerGrip(Point3d point, GripTypeEnum type = GripTypeEnum.None)
        {
            GripPoint = point;
            PointType = type;
        }

        public GripTypeEnum PointType { get; set; }
    }

    /// <summary>
    /// Drag preview for move grips. It edits the write-opened polyline in place each frame and
    /// draws EndMarkerBuilder output for it, so the last previewed position is what the caller
    /// commits.
    /// </summary>
    internal class EndMarkerMoveJig : DrawJig, IDisposable
    {
        /// <summary>
        /// Last accepted cursor point, used only to detect an unchanged input; it starts at the
        /// origin.
        /// </summary>
        private Point3d _pnt1;
        /// <summary>
        /// Same point as _pnt1, read by WorldDraw to compute the new geometry.
        /// </summary>
        internal Point3d Pnt1;

        private Polyline _pline;
        private Point3d _position;

        /// <summary>
        /// Index of the matched vertex (MainStart) or of the first vertex of the matched segment
        /// (MainMid); it keeps its default of 0 when nothing matches.
        /// </summary>
        private readonly int _vertexNum;
        /// <summary>
        /// Segment ends are captured once, so each frame offsets the original positions instead of
        /// accumulating offsets from earlier frames.
        /// </summary>
        private readonly Point3d _baseStart;
        private readonly Point3d _baseEnd;
        private readonly Editor _ed;

        /// <summary>
        /// Conversion factor handed to EndMarkerBuilder for every preview frame.
        /// </summary>
        private readonly double _cf;
        private readonly EndMarkerClass _marker;
        private Point3d _basePoint;
        private readonly GripTypeEnum _gripType;

        public EndMarkerMoveJig(Polyline pline, EndMarkerClass marker, double cf, Point3d basePoint, GripTypeEnum gripType)
        {
           _pline = pline;
            _basePoint = basePoint;
            _marker = marker;
            _gripType = gripType;
            _cf = cf;

            switch (_gripType)
            {
                case GripTypeEnum.MainStart:
                    for (int i = 0; i < _pline.NumberOfVertices; i++)
                    {
                        // The first vertex within Tolerance.Global.EqualPoint of the grip point is
                        // taken; later coincident vertices are ignored.
                        if (_pline.GetPoint3dAt(i).DistanceTo(_basePoint) <= Tolerance.Global.EqualPoint)
                        {
                            _vertexNum = i;
                            break;
                        }
                    }

                    break;
                case GripTypeEnum.MainMid:
                    for (int i = 0; i < _pline.NumberOfVertices - 1; i++)
                    {
                        var p1 = _pline.GetPoint3dAt(i);
                        var p2 = _pline.GetPoint3dAt(i + 1);
                        // Same midpoint formula as GetGripPoints, so the grip point and the
                        // computed midpoint agree within tolerance.
                        var curPoint = new Point3d((p1.X + p2.X) / 2, (p1.Y + p2.Y) / 2, (p1.Z + p2.Z) / 2);

                        if (curPoint.DistanceTo(_basePoint) <= Tolerance.Global.EqualPoint)
                        {
                            _vertexNum = i;
                            _baseStart = p1;
                            _baseEnd = p2;
                            break;
                        }
                    }

                    break; 
            }
            _ed = AcAp.DocumentManager.MdiActiveDocument.Editor;

            // Subscribes to the editor; Dispose removes the handler so the Editor stops
            // referencing the jig after the drag.
            _ed.PointMonitor += ed_PointMonitor;
        }

        public Editor Editor => _ed;


        protected override SamplerStatus Sampler(JigPrompts prompts)
        {
            // Input follows ortho mode, so the picked point can be constrained to horizontal or
            // vertical from the base point.
            JigPromptPointOptions jigOpts = new JigPromptPointOptions(MainClass.lang.Common.PickNewPoint)
                {UserInputControls = UserInputControls.GovernedByOrthoMode};

            var resultPoint = prompts.AcquirePoint(jigOpts);

            if (resultPoint.Status == PromptStatus.OK)
            {
                // A point within tolerance of the previous one returns NoChange, which avoids
                // redrawing identical frames.
                if (_pnt1.DistanceTo(resultPoint.Value) < Tolerance.Global.EqualPoint)
                    return SamplerStatus.NoChange;

                _pnt1 = resultPoint.Value;
                Pnt1 = resultPoint.Value;
            }

            return SamplerStatus.OK;
        }

        protected override bool WorldDraw(WorldDraw draw)
        {
            if (draw.Geometry != null)
            {
                // A new EndMarkerClass is built from _marker for each frame before being handed to
                // the builder.
                EndMarkerClass newMark = new EndMarkerClass(_marker);
                using (var builder = new EndMarkerBuilder(newMark, _cf))
                {
                    // Offset from the grip's original position to the cursor; for example, base
                    // (10,0) and cursor (12,3) give (2,3).
                    var offset = _basePoint.GetVectorTo(Pnt1);

                    switch (_gripType)
                    {
                        case GripTypeEnum.MainStart:
                            // The vertex goes straight to the cursor, flattened to 2D for the
                            // polyline.
                            _pline.SetPointAt(_vertexNum, SupportClass.Point3DTo2D(Pnt1));
                            break;
                        case GripTypeEnum.MainMid:
                            // Both ends shift by the same offset, so the segment translates
                            // parallel to itself. For example, (0,0)-(10,0) with offset (2,3)
                            // becomes (2,3)-(12,3).
                            _pline.SetPointAt(_vertexNum, SupportClass.Point3DTo2D(_baseStart + offset));
                            _pline.SetPointAt(_vertexNum + 1, SupportClass.Point3DTo2D(_baseEnd + offset));
                            break;
                    }
                    
                    foreach (Entity entity in builder.GetEntities(_pline))
                    {
                        draw.Geometry.Draw(entity);
                    }
                }
            }

            return true;
        }

        private void ed_PointMonitor(object sender, PointMonitorEventArgs e)
        {
            _position = e.Context.ComputedPoint;
        }

        public void Dispose()
        {
            _ed.PointMonitor -= ed_PointMonitor;
        }
    }


    /// <summary>
    /// -=Класс ручки с точкой и стрелками. Для перемещения ровая и ровая
    /// </summary>
    public class EndMarkerMoveGrip : EndMarkerGrip
    {
        private readonly double _angle;

        /// <summary>
        /// The grip sits on the vertex as it is when the grips are built; the angle rotates the
        /// drawn square.
        /// </summary>
        public EndMarkerMoveGrip(Polyline pline, int vertexNum, double angle, GripTypeEnum type) : base(pline.GetPoint3dAt(vertexNum), type)
        {
            _angle = angle;
        }

        public override bool ViewportDraw(ViewportDraw wd, ObjectId entid, DrawType type,
            Point3d? imageGripPoint, int gripSizeInPixels)
        {
            // The square is drawn twice, once filled and once as a BorderColor outline, so the
            // border shows over the fill.
            using (Point3dCollection pts = GripGeometryClass.GripSquare(wd, entid, gripSizeInPixels, GripPoint, _angle))
            {
                wd.SubEntityTraits.FillType = FillType.FillAlways;
                // Это пришлось добавить в дополнение к TrueColor для разных шрифтов.
                wd.Geometry.Polygon(pts);

                wd.SubEntityTraits.FillType = FillType.FillNever;
                wd.SubEntityTraits.TrueColor = ConstantClass.BorderColor;
                // Это пришлось добавить в дополнение к TrueColor для разных шрифтов.
                wd.Geometry.Polygon(pts);
            }

            return true;
        }

        /// <summary>
        /// Locks the document, opens the polyline for write (also on a locked layer) in an
        /// open-close transaction, and runs the jig. OK regenerates the entity and commits; any
        /// other result aborts, discarding the vertex changes the jig made.
        /// </summary>
        public override ReturnValue OnHotGrip(ObjectId entid, Context contextFlags)
        {
            if (XDataClass.XDataRead(entid, out EndMarkerClass item))
            {
                var cf = DatabaseHelper.GetConversionFactor();

                using (Autodesk.AutoCAD.ApplicationServices.Core.Application.DocumentManager.MdiActiveDocument
                    .LockDocument())
                using (OpenCloseTransaction tr = entid.Database.TransactionManager.StartOpenCloseTransaction())
                {
                    //Обязательно в режиме write
                    Polyline mark = tr.GetObject(entid, OpenMode.ForWrite, false, true) as Polyline;
                    // A non-polyline object ends the grip action with Failure after the
                    // transaction is aborted.
                    if (mark == null)
                    {
                        tr.Abort();
                        return ReturnValue.Failure;
                    }

                    using (var jig = new EndMarkerMoveJig(mark, item, cf, GripPoint, PointType))
                    {
                        PromptResult res = jig.Editor.Drag(jig);

                        if (res.Status != PromptStatus.OK)
                        {
                            tr.Abort();
                            return ReturnValue.GripHotToWarm;
                        }
                        //Данные не изменятся, но стоит принудительно обновить объект.
                        Utils.RegenEntity(entid);
                        tr.Commit();

                        // GetNewGripPoints makes the grips be rebuilt at the moved vertex
                        // positions.
                        return ReturnValue.GetNewGripPoints;
                    }
                }
            }
            else
            {
                // Without marker data the grip only returns to the warm state.
                return ReturnValue.GripHotToWarm;
            }
        }
    }

    /// <summary>
    /// -=Класс ручки с точкой и стрелками. Для перемещения ровая и ровая
    /// </summary>
    public class EndMarkerMoveMidGrip : EndMarkerGrip
    {
        /// <summary>
        /// The polyline is kept so drawing can rescan segments and orient the rectangle along the
        /// matched segment.
        /// </summary>
        private readonly Polyline _pline;

        public EndMarkerMoveMidGrip(Polyline pline, Point3d point, GripTypeEnum type) : base(point, type)
        {
            _pline = pline;
        }

        public override bool ViewportDraw(ViewportDraw wd, ObjectId entid, DrawType type,
            Point3d? imageGripPoint, int gripSizeInPixels)
        {
            double tempAngle = 0;
            for (int i = 0; i < _pline.NumberOfVertices - 1; i++)
            {
                var p1 = _pline.GetPoint3dAt(i);
                var p2 = _pline.GetPoint3dAt(i + 1);

                using (var tempLine = new Line(p1, p2))
                {
                    tempAngle = tempLine.Angle;
                }

                var pMid = new Point3d((p1.X + p2.X) / 2, (p1.Y + p2.Y) / 2, (p1.Z + p2.Z) / 2);
                // Matching uses ConstantClass.Approx. Scanning continues after a match, so
                // segments sharing a midpoint each draw a rectangle.
                if (pMid.DistanceTo(GripPoint) <= ConstantClass.Approx)
                {
                    using (var pts = GripGeometryClass.GripRectangle(wd, entid, gripSizeInPixels, GripPoint, tempAngle))
                    {
                        wd.SubEntityTraits.FillType = FillType.FillAlways;
                        // Это пришлось добавить в дополнение к TrueColor для разных шрифтов.
                        wd.Geometry.Polygon(pts);

                        wd.SubEntityTraits.FillType = FillType.FillNever;
                        wd.SubEntityTraits.TrueColor = ConstantClass.BorderColor;
                        // Это пришлось добавить в дополнение к TrueColor для разных шрифтов.
                        wd.Geometry.Polygon(pts);
                    }
                }
            }
            return true;
        }

        /// <summary>
        /// Same transaction and jig flow as EndMarkerMoveGrip.OnHotGrip; the MainMid PointType
        /// makes the jig translate a whole segment.
        /// </summary>
        public override ReturnValue OnHotGrip(ObjectId entid, Context contextFlags)
        {
            if (XDataClass.XDataRead(entid, out EndMarkerClass item))
            {
                var cf = DatabaseHelper.GetConversionFactor();

                using (Autodesk.AutoCAD.ApplicationServices.Core.Application.DocumentManager.MdiActiveDocument
                    .LockDocument())
                using (OpenCloseTransaction tr = entid.Database.TransactionManager.StartOpenCloseTransaction())
                {
                    //Обязательно в режиме write
                    Polyline mark = tr.GetObject(entid, OpenMode.ForWrite, false, true) as Polyline;
                    if (mark == null)
                    {
                        tr.Abort();
                        return ReturnValue.Failure;
                    }

                    using (var jig = new EndMarkerMoveJig(mark, item, cf, GripPoint, PointType))
                    {
                        PromptResult res = jig.Editor.Drag(jig);

                        if (res.Status != PromptStatus.OK)
                        {
                            tr.Abort();
                            return ReturnValue.GripHotToWarm;
                        }
                        //Данные не изменятся, но стоит принудительно обновить объект.
                        Utils.RegenEntity(entid);
                        tr.Commit();

                        return ReturnValue.GetNewGripPoints;
                    }
                }
            }
            else
            {
                return ReturnValue.GripHotToWarm;
            }
        }
    }

    /// <summary>
    /// -=Класс ручки с точкой и стрелками. Для смены ровая/ровая или ровая/полуровая=-
    /// </summary>
    public class EndMarkerMirrorGrip : EndMarkerGrip
    {
        public EndMarkerMirrorGrip(Point3d point, GripTypeEnum type = GripTypeEnum.Mirror) : base(point, type)
        {
        }

        /// <summary>
        /// Swapping StartType and EndType mirrors the marker; the entity is then regenerated and
        /// GetNewGripPoints rebuilds the grips. For example, Start Simple and End non-Simple become
        /// the reverse, so the edit grip moves to the start.
        /// </summary>
        public override ReturnValue OnHotGrip(ObjectId entid, Context contextFlags)
        {
            // Пытаемся получить Entity по ObjectId
            if (entid.IsNull) return ReturnValue.Failure; // контроль ситуации, когда Entity нет. Например была удалена через свойства
            // NoRedrawGrip is returned when the entity carries no marker data.
            if (!XDataClass.XDataRead(entid, out EndMarkerClass linearDim)) return ReturnValue.NoRedrawGrip;

            var e1 = linearDim.StartType;
            var e2 = linearDim.EndType;
            linearDim.StartType = e2;
            linearDim.EndType = e1;

            XDataClass.XDataUpdate(entid, linearDim);
            Utils.RegenEntity(entid);
            return ReturnValue.GetNewGripPoints;
        }

        public override bool ViewportDraw(ViewportDraw wd, ObjectId entid, DrawType type, Point3d? imageGripPoint, int gripSizeInPixels)
        {
            Point3dCollection pts1;
            Point3dCollection pts2;
            // GripMirror returns two polygons, which are filled and then outlined.
            GripGeometryClass.GripMirror(wd, entid, gripSizeInPixels, GripPoint, out pts1, out pts2, 0);

            wd.SubEntityTraits.FillType = FillType.FillAlways; // Это пришлось добавить в дополнение к TrueColor для разных шрифтов

            wd.Geometry.Polygon(pts1);
            wd.Geometry.Polygon(pts2);

            wd.SubEntityTraits.FillType = FillType.FillNever;
            wd.SubEntityTraits.TrueColor = ConstantClass.BorderColor; // Это пришлось добавить в дополнение к TrueColor для разных шрифтов. 

            wd.Geometry.Polygon(pts1);
            wd.Geometry.Polygon(pts2);

            // The point collections are disposed after both drawing passes; the null checks cover
            // an output that was not set.
            pts1?.Dispose();
            pts2?.Dispose();
            return true;
        }
    }

    /// <summary>
    /// -=Класс ручки для редактирования и удаления отметки=-
    /// </summary>
    public class EndMarkerEditGrip : EndMarkerGrip
    {
        /// <summary>
        /// The id is stored because the menu click handlers run after OnHotGrip has returned.
        /// </summary>
        private ObjectId _entid;

        public EndMarkerEditGrip(Point3d point) : base(point, GripTypeEnum.None)
        {
        }

        public override ReturnValue OnHotGrip(ObjectId entid, Context contextFlags)
        {
            // Пытаемся получить Entity по ObjectId
            if (entid.IsNull) return ReturnValue.GripHotToWarm; // контроль ситуации, когда Entity нет. Например была удалена через свойства
            _entid = entid;
            // The menu is shown only when marker data exists; either way the grip goes back to
            // warm.
            if (XDataClass.XDataRead(_entid, out EndMarkerClass linearDim))
            {
                // создание контекстного меню
                var ctx = new System.Windows.Forms.ContextMenuStrip();
                ctx.MouseLeave += ContextMenuHelper.MouseLeaveHandler;

                var item = new System.Windows.Forms.ToolStripMenuItem {Text = MainClass.lang.Common.EditMenu};
                item.Click += item_edit_click;
                ctx.Items.Add(item);

                item = new System.Windows.Forms.ToolStripMenuItem {Text = MainClass.lang.Common.Delete};
                item.Click += item_del_click;
                ctx.Items.Add(item);
                // Shown at the screen cursor; the menu stays open independently of the grip
                // action.
                ctx.Show(System.Windows.Forms.Cursor.Position.X, System.Windows.Forms.Cursor.Position.Y);
            }

            return ReturnValue.GripHotToWarm;
        }

        public override bool ViewportDraw(ViewportDraw wd, ObjectId entid, DrawType type, Point3d? imageGripPoint,
            int gripSizeInPixels)
        {
            Point3dCollection pts1;
            Point3dCollection pts2;
            GripGeometryClass.GripTriangleDown(wd, entid, gripSizeInPixels, GripPoint, out pts1, out pts2, 0);

            wd.SubEntityTraits.FillType =
                FillType.FillAlways; // Это пришлось добавить в дополнение к TrueColor для разных шрифтов

            wd.Geometry.Polygon(pts1);
            wd.Geometry.Polygon(pts2);

            wd.SubEntityTraits.FillType = FillType.FillNever;
            wd.SubEntityTraits.TrueColor =
                ConstantClass.BorderColor; // Это пришлось добавить в дополнение к TrueColor для разных шрифтов. 

            wd.Geometry.Polygon(pts1);
            wd.Geometry.Polygon(pts2);

            pts1?.Dispose();
            pts2?.Dispose();
            return true;
        }

        // редактирование отметки через UI
        private void item_edit_click(object sender, EventArgs e)
        {
            // Data is re-read at click time, so the dialog starts from the current stored values,
            // and a failed read ends the click silently.
            if (!XDataClass.XDataRead(_entid, out EndMarkerClass endMarker)) return;
            var editForm = new UI.Marks.EndMarkerDialog(endMarker);

            // Only an OK result writes the dialog's changes back and regenerates the entity.
            if (AcAp.ShowModalDialog(editForm) == System.Windows.Forms.DialogResult.OK)
            {
                // Добавляем XDATA
                XDataClass.XDataUpdate(_entid, endMarker);

                // Перерисовываем объект
                Utils.RegenEntity(_entid);
            }
        }

        // удаление отметки через UI контекстного меню
        private void item_del_click(object sender, EventArgs e)
        {
            // Удаляем XDATA
            XDataClass.XDataDelete<EndMarkerClass>(_entid);
            // Once the data is deleted, XDataRead fails for this entity, so the ViewportDraw above
            // draws nothing for it and GetGripPoints falls back to the base grips.
            Utils.RegenEntity(_entid);
        }
    }
}
