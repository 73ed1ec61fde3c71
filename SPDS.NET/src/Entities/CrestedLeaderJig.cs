/*
 * Drives an AutoCAD DrawJig through staged input to draw a crested leader, with the stage held in
 * _curinput: a start point, a shelf point, then any number of arrow points. Sampler stores the
 * point for the current stage in _pt1, _pt2 or lastPnt, and WorldDraw rebuilds the three-vertex
 * preview polyline from those points and draws what CrestedLeaderBuilder returns. In the arrow
 * stage WorldDraw builds a clone, pline2, with the cursor arrow added only for that frame, and the
 * caller then folds it in with Commit or CommitLastPoint. EnterText runs last: it collects the
 * leader text and writes it into the polyline's XData. Dispose must be called to detach the
 * PointMonitor handler and free both polylines.
 */
namespace SPDS.NET.Entities
{
    using System;
    using System.Collections.Generic;
    using System.Linq;

    using Autodesk.AutoCAD.ApplicationServices;
    using Autodesk.AutoCAD.DatabaseServices;
    using Autodesk.AutoCAD.EditorInput;
    using Autodesk.AutoCAD.Geometry;
    using Autodesk.AutoCAD.GraphicsInterface;

    using Helpers;
    using Exceptions;

    using Polyline = Autodesk.AutoCAD.DatabaseServices.Polyline;

    /// <summary>
    /// Класс позволяет строить динамический примитив выноски в реальном времени
    /// </summary>
    class CrestedLeaderJig : DrawJig, IDisposable
    {
        #region Свойства

        /// <summary>
        /// Внутренний класс для определения входных параметров
        /// </summary>
        internal enum CrestedLeaderJigInputEnum
        {
            /// <summary>
            /// Задание первой точки
            /// </summary>
            FirstPoint = 1,

            /// <summary>
            /// Задание второй точки
            /// </summary>
            SecondPoint = 2,

            /// <summary>
            /// Задание точек стрелок
            /// </summary>
            Arrrows = 3
        }

        /// <summary>
        /// Текущая входная точка
        /// </summary>
        internal CrestedLeaderJigInputEnum CurrentInput
        {
            // Callers move the jig to the next stage through this property; Sampler and WorldDraw
            // both branch on the stored value.
            get
            {
                return _curinput;
            }

            set
            {
                this._curinput = value;
            }
        }

        #endregion Свойства

        #region Переменные

        /// <summary>
        /// Буффер для хранения точки
        /// </summary>
        internal Point3d lastPnt;

        /// <summary>
        /// Данные для создания/редактирования выноски
        /// </summary>
        protected CrestedLeaderClass _cl;

        /// <summary>
        /// Буффер для хранения построенного графического примитива выноски
        /// </summary>
        internal Polyline pline;

        /// <summary>
        /// Буффер для хранения построенного графического примитива выноски
        /// </summary>
        private Polyline pline2;

        /// <summary>
        /// Буффер для хранения первой точки выноски
        /// </summary>
        protected Point3d _pt1;

        /// <summary>
        /// Буффер для хранения второй точки выноски
        /// </summary>
        protected Point3d _pt2;

        /// <summary>
        /// Текущий входной параметр
        /// </summary>
        internal CrestedLeaderJigInputEnum _curinput = CrestedLeaderJigInputEnum.FirstPoint;

        /// <summary>
        /// Коэффициент перевода единиц измерения в текущую единицу измерения чертежа
        /// </summary>
        private readonly double _cf;

        /// <summary>
        /// Флаг освобождения ресурсов
        /// </summary>
        private bool _disposed;

        /// <summary>
        /// Буффер для работы с редактором AutoCAD
        /// </summary>
        private readonly Editor _ed;

        /// <summary>
        /// Буффер с вычисленной точкой
        /// </summary>
        protected Point3d _computedPoint;

        #endregion Переменные

        #region Конструкторы

        /// <summary>
        /// Инициализирует новый экземпляр класса <see cref="CrestedLeaderJig"/>
        /// </summary>
        /// <param name="cl">
        /// Класс с данными выноски
        /// </param>
        public CrestedLeaderJig(CrestedLeaderClass cl)
        {
            // The leader data is shared, not copied, so WorldDraw and the commit methods write
            // Orientation, LeaderAngle and ArrowPoints straight into the caller's object.
            this._cl = cl;
            // The factor is passed to every CrestedLeaderBuilder made by this jig.
            this._cf = DatabaseHelper.GetConversionFactor();
            this._ed = Autodesk.AutoCAD.ApplicationServices.Core.Application.DocumentManager.MdiActiveDocument.Editor;

            // This subscription stays on the active editor until Dispose(true) removes it.
            this._ed.PointMonitor += this.ed_PointMonitor;
        }

        /// <summary>
        /// Вычисляет текущую заданную точку
        /// </summary>
        /// <param name="sender">
        /// Ссылка на родительский класс
        /// </param>
        /// <param name="e">
        /// Аргументы
        /// </param>
        private void ed_PointMonitor(object sender, PointMonitorEventArgs e)
        {
            // Keeps the point the editor computed for the cursor on each mouse move.
            this._computedPoint = e.Context.ComputedPoint;
        }

        #endregion Конструкторы

        #region Методы

        /// <summary>Deconstructor for releasing resources.</summary>
        ~CrestedLeaderJig()
        {
            // A finalizer call only sets the disposed flag, because the polylines and the editor
            // event are released only by Dispose(true).
            this.Dispose(false);
        }

        /// <summary>Освобождает ресурсы.</summary>
        public void Dispose()
        {
            this.Dispose(true);
            GC.SuppressFinalize(this);
        }

        public int PointsCount
        {
            get
            {
                // Counts only committed arrow offsets, because the extra offset that WorldDraw
                // adds for the cursor is removed again before WorldDraw returns.
                return this._cl.ArrowPoints.Count;
            }
        }

        /// <summary>
        /// Запрашивает точки построения для графического примитива
        /// </summary>
        /// <param name="prompts">
        /// Подсказки для пользователя
        /// </param>
        /// <returns>
        /// Статус действия пользователя
        /// </returns>
        protected override SamplerStatus Sampler(JigPrompts prompts)
        {
            // _pt1 starts at the default origin, so a first sample within tolerance of (0,0,0) is
            // reported as NoChange.
            if (_curinput == CrestedLeaderJigInputEnum.FirstPoint)
            {
                // Enter (a null reply) is accepted in this stage so the caller can read it from
                // the drag result.
                JigPromptPointOptions promptPointOptions = new JigPromptPointOptions(MainClass.lang.CrestedLeader.PickPoint1)
                {
                    UserInputControls = UserInputControls.GovernedByOrthoMode | UserInputControls.NullResponseAccepted | UserInputControls.NoNegativeResponseAccepted
                };
                var res = prompts.AcquirePoint(promptPointOptions);

                if (res.Status == PromptStatus.OK)
                {
                    // Returning NoChange on a point within tolerance skips a redraw when the
                    // cursor has not really moved.
                    if (_pt1.DistanceTo(res.Value) < Tolerance.Global.EqualPoint)
                    {
                        return SamplerStatus.NoChange;
                    }

                    // A status other than OK leaves the stored point unchanged, and the method
                    // still returns SamplerStatus.OK.
                    _pt1 = res.Value;
                }
            }
            else if (_curinput == CrestedLeaderJigInputEnum.SecondPoint)
            {
                // The rubber band is drawn from _pt1, so the user sees the leader line while
                // picking the shelf point.
                JigPromptPointOptions promptPointOptions = new JigPromptPointOptions(MainClass.lang.CrestedLeader.PickPoint2)
                {
                    BasePoint = this._pt1,
                    UseBasePoint = true,
                    UserInputControls = UserInputControls.GovernedByOrthoMode
                };

                // The angle-step keyword lets the user answer with a keyword instead of a point;
                // the caller handles that reply.
                promptPointOptions.Keywords.Add(MainClass.lang.CrestedLeader.AngleStep);

                var res = prompts.AcquirePoint(promptPointOptions);

                if (res.Status == PromptStatus.OK)
                {
                    if (_pt2.DistanceTo(res.Value) < Tolerance.Global.EqualPoint)
                    {
                        return SamplerStatus.NoChange;
                    }

                    _pt2 = res.Value;
                }
            }
            else if (_curinput == CrestedLeaderJigInputEnum.Arrrows)
            {
                JigPromptPointOptions promptPointOptions = new JigPromptPointOptions(MainClass.lang.CrestedLeader.PickArrow)
                {
                    UserInputControls = UserInputControls.GovernedByOrthoMode | UserInputControls.NullResponseAccepted | UserInputControls.NoNegativeResponseAccepted
                };

                // Each sampled arrow point goes to lastPnt only, and WorldDraw turns it into a
                // temporary arrow offset.
                var res = prompts.AcquirePoint(promptPointOptions);

                if (res.Status == PromptStatus.OK)
                {
                    if (this.lastPnt.DistanceTo(res.Value) < Tolerance.Global.EqualPoint)
                    {
                        return SamplerStatus.NoChange;
                    }

                    this.lastPnt = res.Value;
                }
            }

            return SamplerStatus.OK;
        }

        /// <summary>
        /// Подтверждение построения примитива начальных точек
        /// </summary>
        /// <param name="pl">
        /// Временный примитив выноски
        /// </param>
        public virtual void Commit(Polyline pl)
        {
            // Only the arrow stage is handled here; in other stages the method does nothing.
            if (this._curinput == CrestedLeaderJigInputEnum.Arrrows)
            {
                // If a preview clone exists it replaces pline, and the old pline is disposed first
                // so it is not lost.
                if (this.pline2 != null)
                {
                    this.pline?.Dispose();
                    this.pline = this.pline2;
                    this.pline2 = null;
                }

                CrestedLeaderBuilder cb = new CrestedLeaderBuilder(this._cl, this._cf);

                // Arrow points are taken from the now-current pline, so they match the geometry
                // the user last saw.
                var result = cb.GetArrowPoints(this.pline);

                var _res = cb.BuildCrestedLeader(this.pline.GetPoint2dAt(1), result, this._cl.LeaderAngle, this._cl.Orientation);

                // With right orientation the first built polyline is the leader, otherwise the
                // last one, and its first three vertices become the new pline.
                var leader = this._cl.Orientation == OrientationSideEnum.Rigth ? _res.First() : _res.Last();

                this.pline.SetPointAt(0, leader.GetPoint2dAt(0));
                this.pline.SetPointAt(1, leader.GetPoint2dAt(1));
                this.pline.SetPointAt(2, leader.GetPoint2dAt(2));

                // The built polylines are temporary, so they are all disposed once their vertices
                // are copied.
                _res.ForEach(i => i.Dispose());
            }
        }

        /// <summary>
        /// Подтверждение построения примитива точек стрелок
        /// </summary>
        public virtual void CommitLastPoint()
        {
            // Needs pline2 from a WorldDraw pass in the arrow stage, because its start point is
            // the origin of the new arrow offset.
            if (this._curinput == CrestedLeaderJigInputEnum.Arrrows)
            {
                // Arrow points are stored as vectors from the leader start, so the arrows move
                // with the leader when it is rebuilt.
                this._cl.ArrowPoints.Add(this.pline2.GetPoint2dAt(0).GetVectorTo(SupportClass.Point3DTo2D(lastPnt)));

                this.pline?.Dispose();
                
                if (this._cl.ArrowPoints.Count > 0)
                {
                    CrestedLeaderBuilder cb = new CrestedLeaderBuilder(this._cl, this._cf);

                    var result = cb.GetArrowPoints(this.pline2);

                    // The leader is rebuilt at the current bend vertex, which can move vertex 0,
                    // so the offsets computed above would become stale.
                    var _res = cb.BuildCrestedLeader(this.pline2.GetPoint2dAt(1), result, this._cl.LeaderAngle, this._cl.Orientation);

                    var leader = this._cl.Orientation == OrientationSideEnum.Rigth ? _res.First() : _res.Last();

                    this.pline2.SetPointAt(0, leader.GetPoint2dAt(0));
                    this.pline2.SetPointAt(1, leader.GetPoint2dAt(1));
                    this.pline2.SetPointAt(2, leader.GetPoint2dAt(2));

                    Point2d p0 = this.pline2.GetPoint2dAt(0);

                    // The offsets are recomputed from the new start p0, and any zero-length offset
                    // (an arrow on the start point) is dropped.
                    this._cl.ArrowPoints.Clear();

                    this._cl.ArrowPoints.AddRange(result.Select(i => p0.GetVectorTo(i)).Where(i => i.Length > 0));

                    _res.ForEach(i => i.Dispose());
                }

                // The committed clone becomes the live polyline; the old pline was disposed above.
                this.pline = this.pline2;
                this.pline2 = null;
            }
        }

        /// <summary>Запрашивает текст выноски.</summary>
        /// <returns>
        /// A prompt status.
        /// </returns>
        public PromptStatus EnterText()
        {
            Document doc = Autodesk.AutoCAD.ApplicationServices.Core.Application.DocumentManager.MdiActiveDocument;
            Database db = doc.Database;

            // An OpenCloseTransaction is used so objects are opened and closed without a regular
            // transaction stack while the in-place editor runs.
            using (OpenCloseTransaction ot = new OpenCloseTransaction())
            {
                // The current space is opened for write so the temporary MText can be appended to
                // it.
                BlockTableRecord btr = (BlockTableRecord)ot.GetObject(db.CurrentSpaceId, OpenMode.ForWrite, false, true);
                // With right orientation the text starts 2 units right of the shelf end, otherwise
                // 32 units left of it (the 30-unit width plus 2); in both cases it sits TextHeight
                // + 1.5 above the shelf.
                MText mt = new MText()
                {
                    Width = 30,
                    Contents = MainClass.lang.CrestedLeader.EnterTextValue,
                    Location = new Point3d(this.pline.GetPoint2dAt(2).X + (this._cl.Orientation == OrientationSideEnum.Rigth ? 2 : -32), this.pline.GetPoint2dAt(2).Y + this._cl.TextHeight + 1.5, 0)
                };

                // The stored handle is mapped to an ObjectId, and that id is assigned to the MText
                // as its text style.
                db.TryGetObjectId(new Handle(this._cl.TextProps.StyleHandle), out ObjectId id);
                mt.TextStyleId = id;

                btr.AppendEntity(mt);
                // The MText must be a database-resident object before InplaceTextEditor can edit
                // it.
                ot.AddNewlyCreatedDBObject(mt, true);

                InplaceTextEditorSettings options = new InplaceTextEditorSettings
                {
                    SimpleMText = true,
                    TabSupported = false,
                    Flags = InplaceTextEditorSettings.EditFlags.SelectAll
                };

                // The message filter watches Windows messages during the in-place edit so a cancel
                // by the user can be detected.
                CancelFilter cf = new CancelFilter();

                try
                {
                    System.Windows.Forms.Application.AddMessageFilter(cf);

                    InplaceTextEditor.Invoke(mt, options);

                    // On cancel both the temporary text and the leader polyline are erased and the
                    // erasures committed; this needs pline to be in the database already, since it
                    // is opened by its ObjectId.
                    if (cf.Canceled)
                    {
                        mt.Erase(true);

                        ((Polyline)ot.GetObject(this.pline.ObjectId, OpenMode.ForWrite, false, true)).Erase(true);

                        ot.Commit();

                        return PromptStatus.Cancel;
                    }

                    // Only the edited contents are kept in the leader data.
                    this._cl.SetText(mt.Contents);
                }
                finally
                {
                    // The filter is removed in finally, so it is detached even if the editor
                    // throws or the cancel branch returns.
                    System.Windows.Forms.Application.RemoveMessageFilter(cf);
                }

                // The MText only carried the text for editing, so it is erased; the text lives on
                // in the polyline's XData.
                mt.Erase(true);

                XDataClass.XDataUpdate(this.pline, this._cl);

                ot.Commit();

                return PromptStatus.OK;
            }
        }

        /// <summary>
        /// Используется для графического отрисовывания примитива выноски в реальном времени.
        /// Входные точки необходимо проверить для того, чтобы можно было корректно построить примитив.
        /// </summary>
        /// <param name="draw">
        /// A world draw object
        /// </param>
        /// <returns>
        /// Правдивость/ложность
        /// </returns>
        protected override bool WorldDraw(WorldDraw draw)
        {
            // Without a geometry object nothing can be drawn, so the pass reports failure.
            if (draw.Geometry == null)
            {
                return false;
            }

            if (this._curinput == CrestedLeaderJigInputEnum.SecondPoint)
            {

                // l is a 10-unit horizontal line from _pt1 that is rotated to the snapped angle
                // below; l2 is horizontal through _pt2; l3 gives the raw angle of the pick.
                using (Line l = new Line(this._pt1, SupportClass.Point3dIncrease(this._pt1, 10, 0, 0)))
                using (Line l2 = new Line(this._pt2, SupportClass.Point3dIncrease(this._pt2, 10, 0, 0)))
                using (Line l3 = new Line(this._pt1, this._pt2))
                {
                    double angle;
                    
                    if (_cl.AngleStep != AngleStepEnum.Arbitrary)
                    {
                        double delta = SupportClass.GetAngleStepValue(_cl.AngleStep);
                        double _ang = l3.Angle;
                        // In the first and third quadrants the angle is rounded up to a multiple
                        // of delta, and in the second and fourth it is rounded down. For example,
                        // if delta were 15°, 40° snaps to 45° and 100° snaps to 90°.
                        if (_ang >= 0 && _ang <= Math.PI / 2 || _ang >= Math.PI && _ang <= Math.PI * 3 / 2)
                        {
                            angle = Math.Ceiling(_ang / delta) * delta;
                        }
                        else
                        {
                            angle = Math.Floor(_ang / delta) * delta;
                        }
                        // These checks step the result back by one delta (to 2π − delta in the
                        // fourth quadrant) when the snapped value reads as 180° or 360° in whole
                        // degrees.
                        if (_ang > Math.PI / 2 && _ang < Math.PI)
                        {
                            if ((int)(angle * 180 / Math.PI) == 180)
                            {
                                angle -= delta;
                            }
                        }
                        else if (_ang > Math.PI * 3 / 2 && _ang < Math.PI * 2)
                        {
                            if ((int)(angle * 180 / Math.PI) == 360)
                            {
                                angle = Math.PI * 2 - delta;
                            }
                        }
                    }
                    else
                    {
                        angle = l3.Angle;
                    }

                    // LeaderAngle is stored as the angle from the horizontal. For example, a
                    // snapped 135° (up-left) gives Left and π − 135° = 45°, and 315° (down-right)
                    // gives Right and 360° − 315° = 45°.
                    if (this._pt1.Y < this._pt2.Y)
                    {
                        this._cl.Orientation = this._pt1.X < this._pt2.X ? OrientationSideEnum.Rigth : OrientationSideEnum.Left;
                        this._cl.LeaderAngle = this._cl.Orientation == OrientationSideEnum.Left ? Math.PI - angle : angle;
                    }
                    else
                    {
                        this._cl.Orientation = this._pt1.X > this._pt2.X ? OrientationSideEnum.Left : OrientationSideEnum.Rigth;
                        this._cl.LeaderAngle = this._cl.Orientation == OrientationSideEnum.Left ? angle - Math.PI : Math.PI * 2 - angle;
                    }

                    // After the rotation, l points from _pt1 along the snapped direction, so it
                    // meets horizontal l2 at the bend point, at _pt2's height.
                    l.TransformBy(Matrix3d.Rotation(angle, Vector3d.ZAxis, this._pt1));

                    using (var pc = SupportClass.Intersections(l, l2, Intersect.ExtendBoth))
                    {
                        // A horizontal snapped angle makes l parallel to l2 with no intersection,
                        // and the preview polyline is then dropped.
                        if (pc.Count != 0)
                        {
                            Point3d pt = pc[0];

                            CrestedLeaderBuilder cb = new CrestedLeaderBuilder(this._cl, this._cf);
                            double scale = cb.Scale;
                            double offset = this._cl.Style.OffsetHorizontal * scale;

                            // In arbitrary-angle mode the shelf end is pushed out horizontally by
                            // the scaled style offset, toward the side the leader faces; the
                            // shifted point is stored back into _pt2.
                            if (this._cl.AngleStep == AngleStepEnum.Arbitrary)
                            {
                                if (angle <= Math.PI / 2 || angle >= Math.PI * 3 / 2)
                                {
                                    this._pt2 = SupportClass.Point3dIncrease(this._pt2, offset, 0, 0);
                                }
                                else
                                {
                                    this._pt2 = SupportClass.Point3dIncrease(this._pt2, -offset, 0, 0);

                                }
                            }

                            // The three vertices are always start, bend and shelf end; the
                            // polyline is made once and then only moved.
                            if (this.pline == null)
                            {
                                this.pline = new Polyline(3);

                                this.pline.AddVertexAt(0, SupportClass.Point3DTo2D(this._pt1), 0, 0, 0);
                                this.pline.AddVertexAt(1, SupportClass.Point3DTo2D(pt), 0, 0, 0);
                                this.pline.AddVertexAt(2, SupportClass.Point3DTo2D(this._pt2), 0, 0, 0);
                            }
                            else
                            {
                                this.pline.SetPointAt(0, SupportClass.Point3DTo2D(this._pt1));
                                this.pline.SetPointAt(1, SupportClass.Point3DTo2D(pt));
                                this.pline.SetPointAt(2, SupportClass.Point3DTo2D(this._pt2));
                            }
                        }
                        else
                        {
                            this.pline?.Dispose();
                            this.pline = null;
                        }
                    }
                }

                if (this.pline != null)
                {
                    try
                    {
                        using (CrestedLeaderBuilder cb = new CrestedLeaderBuilder(this._cl, this._cf))
                        {
                            var _res = cb.GetEntities(this.pline);

                            for (int i = 0; i < _res.Count; i++)
                            {
                                Entity ent = _res[i];

                                // A DBText whose string is "null" is not drawn.
                                if (!(ent is DBText dbText) || (dbText.TextString != "null"))
                                {
                                    draw.Geometry.Draw(ent);
                                }
                            }

                            // The code casts the builder's first entity to a polyline and copies
                            // its first three vertices back, so pline follows the geometry the
                            // builder adjusted.
                            this.pline.SetPointAt(0, (_res[0] as Polyline).GetPoint2dAt(0));
                            this.pline.SetPointAt(1, (_res[0] as Polyline).GetPoint2dAt(1));
                            this.pline.SetPointAt(2, (_res[0] as Polyline).GetPoint2dAt(2));
                        }
                    }
                    catch (CrestedLeaderBuildException) { }
                }
            }

            if (_curinput == CrestedLeaderJigInputEnum.Arrrows)
            {
                // The previous frame's clone is dropped, and a fresh one is made from the
                // committed pline on each redraw.
                this.pline2?.Dispose();

                if (this.pline != null)
                {
                    this.pline2 = (Polyline)this.pline.Clone();

                    try
                    {
                        // The cursor arrow is added for this frame only; finally removes it, so
                        // ArrowPoints again holds just committed arrows.
                        this._cl.ArrowPoints.Add(this.pline2.GetPoint2dAt(0).GetVectorTo(SupportClass.Point3DTo2D(this.lastPnt)));

                        using (CrestedLeaderBuilder cb = new CrestedLeaderBuilder(this._cl, this._cf))

                        {
                            var entities = cb.GetEntities(this.pline2);
                            bool isPointChanged = false;

                            // Entities from index 1 up to the arrow count are read as arrow
                            // polylines; the shelf end is pushed out to the furthest arrow end on
                            // the facing side (smallest X for Left, largest X for Right).
                            for (int i = 1; i <= this._cl.ArrowPoints.Count; i++)
                            {
                                if (this._cl.Orientation == OrientationSideEnum.Left)
                                {
                                    if (((Polyline)entities[i]).EndPoint.X < this.pline2.GetPoint3dAt(2).X)
                                    {
                                        this.pline2.SetPointAt(2, SupportClass.Point3DTo2D(((Polyline)entities[i]).EndPoint));
                                        isPointChanged = true;
                                    }
                                }
                                else
                                {
                                    if (((Polyline)entities[i]).EndPoint.X > this.pline2.GetPoint3dAt(2).X)
                                    {
                                        this.pline2.SetPointAt(2, SupportClass.Point3DTo2D(((Polyline)entities[i]).EndPoint));
                                        isPointChanged = true;
                                    }
                                }
                            }

                            // The entities are rebuilt only when the shelf end moved, so the
                            // drawing matches the extended shelf.
                            if (isPointChanged) entities = cb.GetEntities(this.pline2);

                            // Drawing stops early if AutoCAD aborts the regeneration.
                            for (int i = 0; !draw.RegenAbort && i < entities.Count; i++)
                            {

                                Entity ent = entities[i];

                                if (!(ent is DBText dbText) || (dbText.TextString != "null"))
                                {
                                    draw.Geometry.Draw(ent);
                                }

                            }
                        }
                    }
                    finally
                    {
                        // This runs even if the builder throws, so a failed frame never leaves the
                        // cursor arrow in the leader data.
                        this._cl.ArrowPoints.RemoveAt(this._cl.ArrowPoints.Count - 1);
                    }
                }
            }

            // Reports success only when the regeneration was not aborted.
            return !draw.RegenAbort;
        }

        /// <summary>Actual Deconstructor for releasing resources.</summary>
        /// <param name="disposing">
        /// True when disposing, false when finalizing
        /// </param>
        protected virtual void Dispose(bool disposing)
        {
            if (!this._disposed)
            {
                if (disposing)
                {
                    // Both polylines belong to the jig unless Commit or CommitLastPoint has
                    // already handed the clone over to pline.
                    this.pline?.Dispose();
                    this.pline2?.Dispose();

                    // Detaching here stops the editor from calling back into a disposed jig.
                    this._ed.PointMonitor -= this.ed_PointMonitor;
                }

                this._disposed = true;
            }
        }

        #endregion
    }
}
