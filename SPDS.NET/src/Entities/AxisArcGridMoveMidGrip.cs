/*
 * Lets the user drag one line of an arc axis grid by a grip while the grid is redrawn live.
 * AxisArcGridMoveMidGrip draws a rotated rectangular grip. When hot, it opens the polyline for
 * write and runs AxisArcGridMoveMidJig. Each frame, the jig rebuilds the settings from the
 * original grid and recomputes the chosen line's angle or offset from the cursor. It keeps the
 * latest settings and preview polyline in JigAxis and JigLine. After an accepted drag, the grip
 * copies both results into the polyline and its stored data inside the same transaction.
 */
using System;
using Autodesk.AutoCAD.ApplicationServices;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.EditorInput;
using Autodesk.AutoCAD.Geometry;
using Autodesk.AutoCAD.GraphicsInterface;
using SPDS.NET.Helpers;
using Polyline = Autodesk.AutoCAD.DatabaseServices.Polyline;

namespace SPDS.NET.Entities
{
    internal class AxisArcGridMoveMidGrip : AxisGridGrip
    {
        /// <summary>
        /// Id is matched against the Id of GridDigt or GridAlph entries in the jig; _angle only
        /// rotates the drawn grip.
        /// </summary>
        public readonly int Id;
        private readonly double _angle;

        public AxisArcGridMoveMidGrip(int id, double angle, Point3d point, GripTypeEnum type) : base(point, type)
        {
            Id = id;
            _angle = angle;
        }

        public override bool ViewportDraw(ViewportDraw wd, ObjectId entid, DrawType type, Point3d? imageGripPoint, int gripSizeInPixels)
        {
            if (entid.IsNull) return false;

            // Filled rectangle first, then its outline in BorderColor.
            using (var gripPnt = GripGeometryClass.GripRectangle(wd, entid, gripSizeInPixels, GripPoint, _angle))
            {
                wd.SubEntityTraits.FillType = FillType.FillAlways;
                wd.Geometry.Polygon(gripPnt);
                wd.SubEntityTraits.FillType = FillType.FillNever;
                wd.SubEntityTraits.TrueColor = ConstantClass.BorderColor;
                wd.Geometry.Polygon(gripPnt);
            }

            return true;
        }

        public override ReturnValue OnHotGrip(ObjectId entid, Context contextFlags)
        {
            // Missing grid data returns OK, while an object that is not a Polyline is reported as
            // NotApplicable.
            if (!XDataClass.XDataRead<AxisArcGridClass>(entid, out var grid)) return ReturnValue.OK;
            using (Application.DocumentManager.MdiActiveDocument.LockDocument())
            using (var tr = entid.Database.TransactionManager.StartOpenCloseTransaction())
            {
                if (!(tr.GetObject(entid, OpenMode.ForWrite, false, true) is Polyline pline)) return ReturnValue.NotApplicable;
                using (var jig = new AxisArcGridMoveMidJig(pline, PointType, grid, Id, GripPoint, DatabaseHelper.GetConversionFactor()))
                {
                    var ppr = jig.Editor.Drag(jig);
                    // Any status but OK aborts the transaction, so the polyline opened for write
                    // keeps its vertices.
                    if (ppr.Status != PromptStatus.OK)
                    {
                        tr.Abort();
                        return ReturnValue.OK;
                    }

                    // JigLine is the preview polyline from the last WorldDraw, and its first two
                    // vertices become the real ones. It has to be read here, inside the using
                    // block, because disposing the jig also disposes it.
                    pline.SetPointAt(0, jig.JigLine.GetPoint2dAt(0));
                    pline.SetPointAt(1, jig.JigLine.GetPoint2dAt(1));
                    // The cached data for this object is dropped before JigAxis is written through
                    // the open polyline, and the transaction is committed last.
                    XDataClass.RemoveCache(pline.ObjectId);
                    XDataClass.XDataUpdate<AxisArcGridClass>(pline, jig.JigAxis);
                    Autodesk.AutoCAD.Internal.Utils.RegenEntity(entid);
                    tr.Commit();
                    return ReturnValue.GetNewGripPoints;
                }
            }
        }
    }

    /// <summary>
    /// A DrawJig that asks for a point and draws the grid as it would look with the chosen line
    /// moved to that point. The constructor subscribes to Editor.PointMonitor, so the jig must be
    /// disposed to unsubscribe and to release the preview polyline.
    /// </summary>
    internal class AxisArcGridMoveMidJig : DrawJig, IDisposable
    {
        /// <summary>
        /// _pnt1 is the last accepted point, used for the no-change test; Pnt1 holds the same value
        /// and is what WorldDraw reads.
        /// </summary>
        private Point3d _pnt1;
        internal Point3d Pnt1;
        private readonly Polyline _pline;
        private Polyline _jigLine;
        public AxisArcGridClass JigAxis
        {
            get { return _jigAxis; }
        }
        public Polyline JigLine
        {
            get { return _jigLine; }
        }
        /// <summary>
        /// _position receives the point monitor's computed point; _basePoint is the grip point the
        /// prompt measures from.
        /// </summary>
        private Point3d _position;
        private Point3d _basePoint;
        private readonly Editor _ed;
        private readonly double _cf;
        private readonly int _lineId;
        private readonly GripTypeEnum _gripType;
        /// <summary>
        /// _axis holds the settings from before the drag, and _jigAxis is rebuilt from it on every
        /// draw.
        /// </summary>
        private readonly AxisArcGridClass _axis;
        private AxisArcGridClass _jigAxis;

        public AxisArcGridMoveMidJig(Polyline pline, GripTypeEnum gripType, AxisArcGridClass axis, int lineId, Point3d basePoint, double cf)
        {
            _pline = pline;
            _axis = axis;
            _gripType = gripType;
            _lineId = lineId;
            _basePoint = basePoint;
            _cf = cf;
            _ed = Application.DocumentManager.MdiActiveDocument.Editor;
            _ed.PointMonitor += ed_PointMonitor;
        }
        public Editor Editor { get { return _ed; } }
        /// <summary>
        /// The point prompt uses the grip point as its base point and is governed by ortho mode.
        /// </summary>
        protected override SamplerStatus Sampler(JigPrompts prompts)
        {
            //выбираем новую точку
            JigPromptPointOptions jo = new JigPromptPointOptions(MainClass.lang.Common.PickNewPoint) { BasePoint = _basePoint, UseBasePoint = true, UserInputControls = UserInputControls.GovernedByOrthoMode };
            PromptPointResult ppr = prompts.AcquirePoint(jo);
            if (ppr.Status == PromptStatus.OK)
            {
                // A point within Tolerance.Global.EqualPoint of the previous one returns NoChange,
                // so no redraw happens. A non-OK prompt status still returns OK and keeps the old
                // point.
                if (_pnt1.DistanceTo(ppr.Value) < Tolerance.Global.EqualPoint) return SamplerStatus.NoChange;
                _pnt1 = ppr.Value;
                Pnt1 = ppr.Value;
            }
            return SamplerStatus.OK;
        }
        protected override bool WorldDraw(WorldDraw draw)
        {
            if (draw.Geometry == null) return true;
            // v runs from the grip point to the cursor, so _basePoint + v below is the cursor
            // point itself.
            var v = _basePoint.GetVectorTo(Pnt1);
            // Each frame starts from a new AxisArcGridClass built from _axis and a fresh clone of
            // the original polyline, not from the previous frame's results. The previous clone is
            // disposed first.
            _jigAxis = new AxisArcGridClass(_axis);
            _jigLine?.Dispose();
            _jigLine = (Polyline)_pline.Clone();
            using (var ag = new AxisArcGridBuilder(_jigAxis, DatabaseHelper.GetConversionFactor()))
            {
                ag.UpdateCoords(_jigLine);
                switch (_gripType)
                {
                    // GridDigt entries are handled by Angle, with Step as the gap to the previous
                    // entry (Angle = previous Angle + Step). The moved line is held at least
                    // Style.MinAngle from its neighbours.
                    case GripTypeEnum.AxisDigitMid:
                        //найдём центральную линию, которой управляем
                        for (var i = 0; i < _jigAxis.GridDigt.Count; i++)
                        {
                            if (_jigAxis.GridDigt[i].Id != _lineId) continue;
                            //запоминаем её и по ней рассчитываем изменения настроек осей. 
                            var l1 = _jigAxis.GridDigt[i];
                            // a1 is the clockwise angle from the line's direction to the vector
                            // from its start to the cursor. da is that value after ToDegree,
                            // rounded to a whole number away from zero, so 12.5 becomes 13 and
                            // −12.5 becomes −13.
                            var a1 = SupportClass.GetClockwiseAngle(l1.EndPoint - l1.StartPoint, _basePoint + v - l1.StartPoint);
                            var da = (float)Math.Round(SupportClass.ToDegree(a1), MidpointRounding.AwayFromZero);
                            // The first line stays put, and its move is taken up by the second
                            // line's Step; ad is the change actually applied after clamping.
                            // Example: Step 10, da −8 and MinAngle 5 give Step 2, clamped to 5, so
                            // ad is −5 and every later line turns by −5.
                            if (i == 0)
                            {
                                //если это первая линия, то её координаты не меняются
                                //зато меняется первый шаг
                                //переносим угол второй линии вправо-влево
                                var a0 = _jigAxis.GridDigt[1].Step;
                                _jigAxis.GridDigt[1].Step += da;
                                //если она подошла к границе первой - устанавливаем по ней на минимально допустимый интервал
                                if (_jigAxis.GridDigt[1].Step < _jigAxis.Style.MinAngle)
                                    _jigAxis.GridDigt[1].Step = (float)_jigAxis.Style.MinAngle;
                                var ad = _jigAxis.GridDigt[1].Step - a0;
                                //смещаем все остальные линии на вычисленный угол
                                for (var k = 1; k < _jigAxis.GridDigt.Count; k++) _jigAxis.GridDigt[k].Angle += ad;
                                //меняем положение маркера
                                using (var new1 = new Line(_jigLine.StartPoint, _jigLine.EndPoint))
                                {
                                    // The preview polyline's end point turns about its start by
                                    // the same ad, so the marker follows the lines.
                                    new1.TransformBy(Matrix3d.Rotation(SupportClass.ToRadian(ad), Vector3d.ZAxis, _jigLine.StartPoint));
                                    _jigLine.SetPointAt(1, SupportClass.Point3DTo2D(new1.EndPoint));
                                }
                            }
                            else
                            {
                                //меняем текущий промежуток на da
                                _jigAxis.GridDigt[i].Step -= da;
                                //если текущий промежуток получился меньше минимально допустимого
                                _jigAxis.GridDigt[i].Angle -= da;
                                // Below MinAngle, the line is placed exactly MinAngle past the
                                // previous one, with Step and Angle set to match.
                                if (_jigAxis.GridDigt[i].Step < _jigAxis.Style.MinAngle)
                                {
                                    //определяем новое положение линии
                                    _jigAxis.GridDigt[i].Step = (float)_jigAxis.Style.MinAngle;
                                    _jigAxis.GridDigt[i].Angle = _jigAxis.GridDigt[i - 1].Angle + _jigAxis.GridDigt[i].Step;
                                }
                                //если это не последняя и если текущая линия зашла за следующую
                                if (i != _jigAxis.GridDigt.Count - 1)
                                {
                                    // The next line does not move. This line is held at least
                                    // MinAngle before it, and the next Step is recomputed to match
                                    // the angles. Example: angles 0, 30, 60, MinAngle 5 and da −28
                                    // on the middle line give Angle 58, pulled back to 55 with
                                    // Step 55, and the next Step becomes 5.
                                    if (_jigAxis.GridDigt[i].Angle > _jigAxis.GridDigt[i + 1].Angle - _jigAxis.Style.MinAngle)
                                    {
                                        //то перемещаем текущую линию на границу с предыдущей
                                        _jigAxis.GridDigt[i].Angle = _jigAxis.GridDigt[i + 1].Angle - (float)_jigAxis.Style.MinAngle;
                                        _jigAxis.GridDigt[i].Step = _jigAxis.GridDigt[i].Angle - _jigAxis.GridDigt[i - 1].Angle;
                                    }
                                    //меняем расстояние до следующей линии
                                    _jigAxis.GridDigt[i + 1].Step = _jigAxis.GridDigt[i + 1].Angle - _jigAxis.GridDigt[i].Angle;
                                }
                            }
                            // Only the first entry with a matching Id is changed.
                            break;
                        }


                        break;
                    // GridAlph entries are handled by Offset, measured as distance from the jig
                    // polyline's start point, with Step as the gap to the previous entry. The
                    // first entry is kept at least Style.MinDist from the start point and the
                    // moved entry at least MinDist from its neighbours.
                    case GripTypeEnum.AxisAlphMid:
                        //найдём центральную линию, которой управляем
                        for (var i = 0; i < _jigAxis.GridAlph.Count; i++)
                        {
                            if (_jigAxis.GridAlph[i].Id != _lineId) continue;
                            // da is the difference between the cursor's distance from the start
                            // point and this entry's current Offset, so the entry moves to the
                            // cursor's distance unless clamped.
                            var da = _jigLine.StartPoint.DistanceTo(_basePoint + v) - _jigAxis.GridAlph[i].Offset;
                            if (i == 0)
                            {
                                _jigAxis.GridAlph[0].Offset += da;
                                if (_jigAxis.GridAlph[0].Offset < _jigAxis.Style.MinDist)
                                    _jigAxis.GridAlph[0].Offset = _jigAxis.Style.MinDist;
                                // With a single entry there is no next one to check, and break
                                // leaves both the loop and the case.
                                if (_jigAxis.GridAlph.Count <= 1) break;
                                if (_jigAxis.GridAlph[0].Offset > _jigAxis.GridAlph[1].Offset - _jigAxis.Style.MinDist)
                                    _jigAxis.GridAlph[0].Offset = _jigAxis.GridAlph[1].Offset - _jigAxis.Style.MinDist;
                                _jigAxis.GridAlph[1].Step = _jigAxis.GridAlph[1].Offset - _jigAxis.GridAlph[0].Offset;
                            }
                            else
                            {
                                // Example: offsets 1000, 2000, 3000 and MinDist 300. Moving the
                                // middle entry to distance 2900 gives da 900, Offset 2900 and Step
                                // 1900. The check below then pulls it to 2700 with Step 1700, and
                                // the last Step becomes 300.
                                _jigAxis.GridAlph[i].Offset += da;
                                _jigAxis.GridAlph[i].Step += da;
                                if (_jigAxis.GridAlph[i].Offset < _jigAxis.GridAlph[i - 1].Offset + _jigAxis.Style.MinDist)
                                {
                                    _jigAxis.GridAlph[i].Step = _jigAxis.Style.MinDist;
                                    _jigAxis.GridAlph[i].Offset = _jigAxis.GridAlph[i - 1].Offset + _jigAxis.GridAlph[i].Step;
                                }
                                if (i != _jigAxis.GridAlph.Count - 1)
                                {
                                    // Keep at least MinDist from the next arc. The next arc stays,
                                    // so its step is recomputed to still match the offsets.
                                    if (_jigAxis.GridAlph[i].Offset > _jigAxis.GridAlph[i + 1].Offset - _jigAxis.Style.MinDist)
                                    {
                                        _jigAxis.GridAlph[i].Offset = _jigAxis.GridAlph[i + 1].Offset - _jigAxis.Style.MinDist;
                                        _jigAxis.GridAlph[i].Step = _jigAxis.GridAlph[i].Offset - _jigAxis.GridAlph[i - 1].Offset;
                                    }
                                    _jigAxis.GridAlph[i + 1].Step = _jigAxis.GridAlph[i + 1].Offset - _jigAxis.GridAlph[i].Offset;
                                }
                            }
                            break;
                        }
                        break;
                }
                // The entities drawn come from the builder made for this frame's _jigAxis, applied
                // to the edited preview polyline.
                foreach (var e in ag.GetEntities(_jigLine))
                {
                    draw.Geometry.Draw(e);
                }
            }
            return true;
        }

        /// <summary>
        /// Keeps the editor's computed cursor point in _position while the jig is subscribed.
        /// </summary>
        private void ed_PointMonitor(object sender, PointMonitorEventArgs e)
        {
            _position = e.Context.ComputedPoint;
        }
        /// <summary>
        /// Removes the handler added in the constructor and disposes the last preview polyline, so
        /// JigLine cannot be used after this.
        /// </summary>
        public void Dispose()
        {
            _ed.PointMonitor -= ed_PointMonitor;
            _jigLine?.Dispose();
        }
    }
}
