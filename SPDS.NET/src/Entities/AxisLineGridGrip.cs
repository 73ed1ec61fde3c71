/*
 * Implements grip editing for a line-based axis grid that is stored as extended data on a
 * polyline. It provides a drag jig for moving one axis line, a rotated triangular stretch grip, an
 * edit grip that opens a settings dialog, and a marker grip that opens a context menu. On each
 * redraw the jig copies the grid settings and the polyline, shifts the picked line's offset and
 * step while keeping the style's minimum spacing, and draws the entities a builder makes from
 * those copies. The edit and marker grips read the grid from the entity's extended data, change it
 * through a dialog or menu, write it back and regenerate the entity.
 */
using System;
using System.Linq;
using Autodesk.AutoCAD.ApplicationServices;
using Autodesk.AutoCAD.ApplicationServices.Core;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.EditorInput;
using Autodesk.AutoCAD.Geometry;
using Autodesk.AutoCAD.GraphicsInterface;
using Autodesk.AutoCAD.Internal;

using SPDS.NET.Helpers;
using SPDS.NET.UI;
using SPDS.NET.UI.Axis;

using AcadApp = Autodesk.AutoCAD.ApplicationServices.Application;

namespace SPDS.NET.Entities
{
    /// <summary>
    /// Drag preview for moving one axis line of the grid. The grip type decides which lines are
    /// edited: alphabetical lines move with the Y part of the drag, digit lines with the X part.
    /// JigAxis and JigLine hold the result of the last redraw. The line is disposed on the next
    /// redraw and in Dispose, so read it before either happens.
    /// </summary>
    class AxisLineGridMoveMidJig : DrawJig, IDisposable
    {
        #region Private Properties

        /// <summary>
        /// Last accepted sample, used for the no-change test. It starts at the default origin, so a
        /// first pick within tolerance of the origin is reported as NoChange.
        /// </summary>
        private Autodesk.AutoCAD.Geometry.Point3d _pnt1;
        internal Autodesk.AutoCAD.Geometry.Point3d Pnt1;
        private readonly Polyline _pline;
        private Polyline _jigLine;
        /// <summary>
        /// Set on every cursor move by ed_PointMonitor with the computed cursor point. The
        /// subscription lasts from the constructor until Dispose.
        /// </summary>
        private Point3d _position;
        private Point3d _basePoint;
        private readonly Editor _ed;
        private readonly double _cf;
        private readonly int _lineId;
        private readonly GripTypeEnum _gripType;

        private readonly AxisLineGridClass _axis;
        private AxisLineGridClass _jigAxis;
        public AxisLineGridClass JigAxis { get { return _jigAxis; } }
        public Polyline JigLine { get { return _jigLine; } }

        #endregion

        #region Constructors

        /// <summary>
        /// Subscribes to the active document editor's PointMonitor event, so every instance must be
        /// disposed to detach the handler again.
        /// </summary>
        public AxisLineGridMoveMidJig(Polyline pline,GripTypeEnum gripType, AxisLineGridClass axis, int lineId, Point3d basePoint, double cf)
        {
            _pline = pline;
            _axis = axis;
            _gripType = gripType;
            _lineId = lineId;
            _basePoint = basePoint;
            _cf = cf;

            _ed = AcadApp.DocumentManager.MdiActiveDocument.Editor;
            _ed.PointMonitor += ed_PointMonitor;
        }

        #endregion

        #region Public Properties

        public Editor Editor { get { return _ed; } }
        
        #endregion

        #region Overridden Methods

        protected override SamplerStatus Sampler(JigPrompts prompts)
        {
            // The prompt rubber-bands from the drag start point and honours ortho mode.
            var jigOpts = new JigPromptPointOptions(MainClass.lang.Common.PickNewPoint)
            {
                BasePoint = _basePoint,
                UseBasePoint = true,
                UserInputControls = UserInputControls.GovernedByOrthoMode
            };

            var pntRes = prompts.AcquirePoint(jigOpts);
            if (pntRes.Status == PromptStatus.OK)
            {
                // A point closer than the global tolerance to the previous sample returns
                // NoChange, so the preview is not rebuilt for tiny cursor moves.
                if (_pnt1.DistanceTo(pntRes.Value) < Tolerance.Global.EqualPoint)
                {
                    return SamplerStatus.NoChange;
                }
                else
                {
                    _pnt1 = pntRes.Value;
                    // WorldDraw measures the drag from Pnt1, the acquired jig value.
                    Pnt1 = pntRes.Value;
                }
            }
            // Any status other than OK also ends here with OK and leaves Pnt1 as it was.
            return SamplerStatus.OK;
        }

        /// <summary>
        /// Rebuilds the preview from scratch on each call. Only fresh copies of the saved grid and
        /// polyline are changed, so displacement never builds up over repeated frames.
        /// </summary>
        protected override bool WorldDraw(Autodesk.AutoCAD.GraphicsInterface.WorldDraw draw)
        {
            if (draw.Geometry != null)
            {
                // Displacement from the drag start to the current point in world X and Y. For
                // example, base (0,0) and cursor (30,250) give dx 30 and dy 250. Alphabetical
                // lines use only dy, digit lines only dx.
                var disp = _basePoint.GetVectorTo(Pnt1);
                var dx = disp.X;
                var dy = disp.Y;

                // A new copy is needed each frame because the code below changes Offset and Step
                // in place.
                _jigAxis = new AxisLineGridClass(_axis);
                // The previous frame's clone is disposed before a new one replaces it.
                _jigLine?.Dispose();
                _jigLine = (Polyline)_pline.Clone();
                using (var builder = new AxisLineGridBuilder(_jigAxis, DatabaseHelper.GetConversionFactor()))
                {
                    builder.UpdateCoords(_jigLine);

                    switch (_gripType)
                    {
                        case GripTypeEnum.AxisAlphMid:
                            // Searches for the dragged line by Id. Once it is found the loop
                            // always ends with break, so only that line is edited.
                            for (var i = 0; i < _jigAxis.GridAlph.Count; i++)
                            {
                                if (_jigAxis.GridAlph[i].Id != _lineId) continue;

                                if (i == 0) //первая ось
                                {
                                    // Moving the first line shrinks the second line's Step by dy,
                                    // clamped to MinDist. Every line from index 1 is then shifted
                                    // by sdv, so the second line's Offset equals its new Step.
                                    // Example: second line Offset 600 and Step 600 with dy 100
                                    // give Step 500 and sdv 100, so offsets 600 and 1200 become
                                    // 500 and 1100.
                                    if (_jigAxis.GridAlph.Count > 1) //если линия не единственная
                                    {
                                        _jigAxis.GridAlph[1].Step -= dy;
                                        if (_jigAxis.GridAlph[1].Step < _jigAxis.Style.MinDist)
                                        {
                                            _jigAxis.GridAlph[1].Step = _jigAxis.Style.MinDist;
                                        }

                                        var sdv = _jigAxis.GridAlph[1].Offset - _jigAxis.GridAlph[1].Step;
                                        for (var k = 1; k < _jigAxis.GridAlph.Count; k++)
                                        {
                                            _jigAxis.GridAlph[k].Offset -= sdv;
                                        }
                                    }

                                    // For the first line the preview polyline itself moves, by dy
                                    // along Y from the original vertices. The first line's entry
                                    // in the grid copy is left unchanged.
                                    _jigLine.SetPointAt(0, SupportClass.Point2dIncrease(_pline.GetPoint2dAt(0), 0, dy));
                                    _jigLine.SetPointAt(1, SupportClass.Point2dIncrease(_pline.GetPoint2dAt(1), 0, dy));
                                    break;
                                }

                                // For any other line, Offset and Step (the gap to the previous
                                // line) both grow by dy. Two clamps then keep at least MinDist to
                                // the previous and next lines, and the next line's Step is
                                // recomputed so that line keeps its Offset.
                                _jigAxis.GridAlph[i].Offset += dy;
                                _jigAxis.GridAlph[i].Step += dy;

                                // Example with MinDist 100, previous Offset 0, this Offset 600 and
                                // Step 600: dy -550 gives Step 50, which is clamped to 100, and
                                // Offset becomes 0 + 100 = 100.
                                if (_jigAxis.GridAlph[i].Step < _jigAxis.Style.MinDist)
                                {
                                    _jigAxis.GridAlph[i].Step = _jigAxis.Style.MinDist;
                                    _jigAxis.GridAlph[i].Offset = _jigAxis.GridAlph[i - 1].Offset + _jigAxis.GridAlph[i].Step;
                                }
                                // The last line has no next line, so no forward gap is recomputed
                                // or checked for it.
                                if (i != _jigAxis.GridAlph.Count - 1)
                                {
                                    _jigAxis.GridAlph[i + 1].Step = _jigAxis.GridAlph[i + 1].Offset - _jigAxis.GridAlph[i].Offset;
                                }
                                // Example with next Offset 1200: dy 550 gives Offset 1150 and next
                                // Step 50. This clamp then sets Offset 1100, Step 1100 and next
                                // Step 100. Here i is at least 1, so i - 1 is a valid index.
                                if (i != _jigAxis.GridAlph.Count - 1 && _jigAxis.GridAlph[i].Offset > _jigAxis.GridAlph[i + 1].Offset - _jigAxis.Style.MinDist)
                                {
                                    _jigAxis.GridAlph[i].Offset = _jigAxis.GridAlph[i + 1].Offset - _jigAxis.Style.MinDist;
                                    _jigAxis.GridAlph[i].Step = _jigAxis.GridAlph[i].Offset - _jigAxis.GridAlph[i - 1].Offset;
                                    _jigAxis.GridAlph[i + 1].Step = _jigAxis.GridAlph[i + 1].Offset - _jigAxis.GridAlph[i].Offset;
                                }

                                break;
                            }
                            break;
                        // Same rules as the alphabetical case, applied to the digit lines with dx.
                        // When the first line is dragged, the preview moves along X.
                        case GripTypeEnum.AxisDigitMid:
                            for (var i = 0; i < _jigAxis.GridDigt.Count; i++)
                            {
                                if (_jigAxis.GridDigt[i].Id != _lineId) continue;

                                if (i == 0) //первая ось
                                {
                                    if (_jigAxis.GridDigt.Count > 1)
                                    {
                                        _jigAxis.GridDigt[1].Step -= dx;
                                        if (_jigAxis.GridDigt[1].Step < _jigAxis.Style.MinDist)
                                        {
                                            _jigAxis.GridDigt[1].Step = _jigAxis.Style.MinDist;
                                        }

                                        var sdv = _jigAxis.GridDigt[1].Offset - _jigAxis.GridDigt[1].Step;
                                        for (var k = 1; k < _jigAxis.GridDigt.Count; k++)
                                        {
                                            _jigAxis.GridDigt[k].Offset -= sdv;
                                        }
                                    }

                                    _jigLine.SetPointAt(0, SupportClass.Point2dIncrease(_pline.GetPoint2dAt(0), dx, 0));
                                    _jigLine.SetPointAt(1, SupportClass.Point2dIncrease(_pline.GetPoint2dAt(1), dx, 0));
                                    break;
                                }

                                _jigAxis.GridDigt[i].Offset += dx;
                                _jigAxis.GridDigt[i].Step += dx;

                                if (_jigAxis.GridDigt[i].Step < _jigAxis.Style.MinDist)
                                {
                                    _jigAxis.GridDigt[i].Step = _jigAxis.Style.MinDist;
                                    _jigAxis.GridDigt[i].Offset = _jigAxis.GridDigt[i - 1].Offset + _jigAxis.GridDigt[i].Step;
                                }
                                if (i != _jigAxis.GridDigt.Count - 1)
                                {
                                    _jigAxis.GridDigt[i + 1].Step = _jigAxis.GridDigt[i + 1].Offset - _jigAxis.GridDigt[i].Offset;
                                }
                                if (i != _jigAxis.GridDigt.Count - 1 && _jigAxis.GridDigt[i].Offset > _jigAxis.GridDigt[i + 1].Offset - _jigAxis.Style.MinDist)
                                {
                                    _jigAxis.GridDigt[i].Offset = _jigAxis.GridDigt[i + 1].Offset - _jigAxis.Style.MinDist;
                                    _jigAxis.GridDigt[i].Step = _jigAxis.GridDigt[i].Offset - _jigAxis.GridDigt[i - 1].Offset;
                                    _jigAxis.GridDigt[i + 1].Step = _jigAxis.GridDigt[i + 1].Offset - _jigAxis.GridDigt[i].Offset;
                                }
                                break;
                            }
                            break;
                    }

                    // Called again after the offsets and vertices are changed, before the entities
                    // to draw are taken from the builder.
                    builder.UpdateCoords(_jigLine);
                    foreach (var e in builder.GetEntities(_jigLine))
                    {
                        // Null entries from GetEntities are skipped.
                        if (e != null)
                        {
                            draw.Geometry.Draw(e);
                        }
                    }
                }
            }

            return true;
        }

        #endregion

        #region Private Methods

        private void ed_PointMonitor(object sender, PointMonitorEventArgs e)
        {
            _position = e.Context.ComputedPoint;
        }

        #endregion

        #region IDisposable Implementation

        /// <summary>
        /// Detaches the PointMonitor handler and disposes the last preview clone, after which
        /// JigLine must not be used.
        /// </summary>
        public void Dispose()
        {
            _ed.PointMonitor -= ed_PointMonitor;
            _jigLine?.Dispose();
        }

        #endregion
    }

    /// <summary>
    /// Grip drawn as a filled triangle with a border. Its angle is taken once, at construction,
    /// from the polyline's first two vertices.
    /// </summary>
    class AxisGridStretchStartGrip : AxisGridGrip
    {
        private readonly double _angle;

        public AxisGridStretchStartGrip(Polyline pline, Point3d _point, GripTypeEnum _type = GripTypeEnum.None)
            : base(pline, _point, _type)
        {
            // A temporary Line gives the angle of the segment from vertex 0 to vertex 1 and is
            // disposed straight away, so the polyline needs at least two vertices.
            using (var line = new Line(pline.GetPoint3dAt(0), pline.GetPoint3dAt(1)))
            {
                _angle = line.Angle;
            }
        }

        public override bool ViewportDraw(ViewportDraw wd, ObjectId entid, DrawType _type, Nullable<Point3d> _imageGripPoint, int _gripSizeInPixels)
        {
            // A null entity id draws nothing and returns false.
            if (entid.IsNull)
            {
                return false;
            }

            // The triangle is turned a quarter turn past the line angle. It is drawn filled first,
            // then drawn again with fill off in the border color as an outline.
            using (var pts = GripGeometryClass.GripTriangle(wd,entid,_gripSizeInPixels,GripPoint,_angle+Math.PI/2.0))
            {
                wd.SubEntityTraits.FillType = FillType.FillAlways;
                wd.Geometry.Polygon(pts);
                wd.SubEntityTraits.FillType = FillType.FillNever;
                wd.SubEntityTraits.TrueColor = ConstantClass.BorderColor;
                wd.Geometry.Polygon(pts);
            }
            return true;
        }
    }

    /// <summary>
    /// Grip that opens the grid settings dialog. After OK it may rewrite the polyline's first two
    /// vertices, and it always writes the grid back to extended data.
    /// </summary>
    class AxisLineGridEditGrip : AxisGridGrip
    {
        public AxisLineGridEditGrip(Polyline pline, Point3d point)
            : base(pline, point, GripTypeEnum.None)
        {
        }

        public override bool ViewportDraw(ViewportDraw wd, ObjectId entid, DrawType type, Nullable<Point3d> imageGripPoint, int gripSizeInPixels)
        {
            using (var pts = GripGeometryClass.GripEdit(wd, entid, gripSizeInPixels, GripPoint))
            {
                wd.SubEntityTraits.FillType = FillType.FillAlways;
                wd.Geometry.Polygon(pts);
                wd.SubEntityTraits.FillType = FillType.FillNever;
                wd.SubEntityTraits.TrueColor = ConstantClass.BorderColor;
                wd.Geometry.Polygon(pts);
            }
            return true;
        }

        /// <summary>
        /// Returns Failure when the id is null or no grid data can be read from the entity.
        /// </summary>
        public override ReturnValue OnHotGrip(ObjectId entid, Context contextFlags)
        {
            if (entid.IsNull)
            {
                return ReturnValue.Failure;
            }

            if (!XDataClass.XDataRead(entid, out AxisLineGridClass result))
            {
                return ReturnValue.Failure;
            }
            
            Point3d pt1; //начало оси
            var ang1 = 0.0;
            // The start point and the StartPoint-to-EndPoint angle are read under a document lock
            // in an open-close transaction. They are passed to the dialog as the current insertion
            // point and rotation.
            using (AcadApp.DocumentManager.MdiActiveDocument.LockDocument(DocumentLockMode.ProtectedAutoWrite, null, null, false))
            using (var tr = entid.Database.TransactionManager.StartOpenCloseTransaction())
            {
                var pl = (Polyline)tr.GetObject(entid, OpenMode.ForRead, false, true);
                using (var ln = new Line(pl.StartPoint, pl.EndPoint))
                {
                    ang1 = ln.Angle;
                }
                pt1 = pl.StartPoint;
                tr.Commit();
            }
            
            using (var dlg = new AxisLineGridDialog(AcadApp.DocumentManager.MdiActiveDocument.Editor, result, pt1, ang1))
            {
                if (AcadApp.ShowModalDialog(dlg) == System.Windows.Forms.DialogResult.OK)
                {
                    // The polyline is rewritten only if the rotation changed by more than the
                    // global tolerance or the insertion point differs.
                    if (Math.Abs(ang1 - dlg.Rotation) > Tolerance.Global.EqualPoint || pt1 != dlg.InsertionPoint)
                    {
                        using (AcadApp.DocumentManager.MdiActiveDocument.LockDocument())
                        using (var tr = entid.Database.TransactionManager.StartOpenCloseTransaction())
                        {
                            var pl = (Polyline)tr.GetObject(entid, OpenMode.ForWrite, false, true);
                            // Vertex 0 becomes the insertion point and vertex 1 a point one unit
                            // away in the new rotation's direction. Example: insertion (10,20)
                            // with rotation π/2 puts vertex 1 at (10,21).
                            using (var nLine = new Line(dlg.InsertionPoint,
                                SupportClass.Point3dIncrease(dlg.InsertionPoint, 1, 0, 0)))
                            {
                                nLine.TransformBy(Matrix3d.Rotation(dlg.Rotation, Vector3d.ZAxis,
                                    dlg.InsertionPoint));
                                pl.SetPointAt(0, SupportClass.Point3DTo2D(nLine.StartPoint));
                                pl.SetPointAt(1, SupportClass.Point3DTo2D(nLine.EndPoint));
                            }
                            tr.Commit();
                        }
                    }

                    // On every OK the grid is written back and the entity regenerated, whether or
                    // not the vertices changed. GetNewGripPoints makes AutoCAD request the grips
                    // again.
                    XDataClass.XDataUpdate(entid, result);
                    Utils.RegenEntity(entid);

                    return ReturnValue.GetNewGripPoints;
                }
            }
            // Cancel only turns the grip from hot to warm; nothing is written.
            return ReturnValue.GripHotToWarm;
        }
    }

    /// <summary>
    /// Grip on a line's base marker that opens a context menu of marker options for the line with
    /// the given Id, looked up in the alphabetical or the digit list.
    /// </summary>
    class AxisGridMarker1ContextMenuGrip : AxisMarkerSelectGrip
    {
        private readonly int _axisId; //ID маркера 1
        private readonly AxisGridTypeEnum _axisType;
        public AxisGridMarker1ContextMenuGrip(Polyline pline, int axisId, AxisGridTypeEnum axisType, Point3d point)
            : base(pline, point, GripTypeEnum.None)
        {
            _axisId = axisId;
            _axisType = axisType;
        }

        /// <summary>
        /// The menu is shown without blocking and the method returns at once. The item handlers run
        /// later and read the grid again themselves.
        /// </summary>
        public override ReturnValue OnHotGrip(ObjectId entid, Context contextFlags)
        {
            if (!XDataClass.XDataRead(entid, out AxisLineGridClass result))
            {
                return ReturnValue.Failure;
            }

            // Returns Failure, and shows no menu, when the grid data or the line with this Id is
            // missing.
            var axisLine = _axisType == AxisGridTypeEnum.Alphabetical
                ? result.GridAlph.FirstOrDefault(i => i.Id == _axisId)
                : result.GridDigt.FirstOrDefault(i => i.Id == _axisId);

            if (axisLine == null)
            {
                return ReturnValue.Failure;
            }
            
            var cm = new System.Windows.Forms.ContextMenuStrip();
            // Item 0 is always the double-sided item, since it is added first, so it exists when
            // the menu opens.
            cm.Opened += delegate
                {
                    cm.Items[0].Select();
                };
            cm.MouseLeave += ContextMenuHelper.MouseLeaveHandler;
            
            //двусторонний маркер
            var itemMarkerDblSide = new System.Windows.Forms.ToolStripMenuItem
            {
                Text = MainClass.lang.Axis.MarkerDblSide,
                Checked = axisLine.MarkersDblSide
            };
            itemMarkerDblSide.Click += item_markerdblside_click;
            cm.Items.Add(itemMarkerDblSide);
            
            if (!axisLine.Marker0) //если за базовым маркером нет другого маркера, то показать добавить этот маркер
            {
                var itemMarker0Visibility = new System.Windows.Forms.ToolStripMenuItem
                {
                    Text = MainClass.lang.Axis.Marker0Show
                };
                itemMarker0Visibility.Click += item_marker0visibility_click;
                cm.Items.Add(itemMarker0Visibility);
                cm.Items.Add(new System.Windows.Forms.ToolStripSeparator());
            }
            if (!axisLine.Marker2) //если нет дополнительного маркера
            {
                var itemAddMarker = new System.Windows.Forms.ToolStripMenuItem
                {
                    Text = MainClass.lang.Axis.AddMarker
                };
                itemAddMarker.Click += item_addmarker_click;
                cm.Items.Add(itemAddMarker);
            }
            // The menu opens at the current screen cursor position.
            cm.Show(System.Windows.Forms.Cursor.Position.X, System.Windows.Forms.Cursor.Position.Y);

            return ReturnValue.GripHotToWarm;
        }

        /// <summary>
        /// Each handler reads the extended data again through the grip's Polyline id, finds the
        /// line, changes it and writes it back. The entity is regenerated even when the data or the
        /// line was not found.
        /// </summary>
        private void item_markerdblside_click(object sender, EventArgs e)
        {
            if (XDataClass.XDataRead(Polyline.ObjectId, out AxisLineGridClass result))
            {
                var axisLine = _axisType == AxisGridTypeEnum.Alphabetical
                ? result.GridAlph.FirstOrDefault(i => i.Id == _axisId)
                : result.GridDigt.FirstOrDefault(i => i.Id == _axisId);
                if (axisLine != null)
                {
                    // Flips the double-sided flag. It is written back only when the line was
                    // found.
                    axisLine.MarkersDblSide = !axisLine.MarkersDblSide;
                    XDataClass.XDataUpdate(Polyline.ObjectId, result);
                }
            }
            Utils.RegenEntity(Polyline.ObjectId);
        }
        private void item_marker0visibility_click(object sender, EventArgs e)
        {
            if (XDataClass.XDataRead(Polyline.ObjectId, out AxisLineGridClass result))
            {
                var axisLine = _axisType == AxisGridTypeEnum.Alphabetical
                    ? result.GridAlph.FirstOrDefault(i => i.Id == _axisId) : result.GridDigt.FirstOrDefault(i => i.Id == _axisId);
                if (axisLine == null)
                {
                    // Returning here also skips the regeneration.
                    return;
                }

                // The flag is flipped first. When Text0 is empty a marker text form is shown and
                // the change is written only on OK, so cancelling leaves the stored flag as it
                // was.
                axisLine.Marker0 = !axisLine.Marker0;
                if (axisLine.Text0.IsEmpty)
                {
                    using (var form = new FormAxisLineEditMarker(axisLine.Text0, true))
                    {
                        var result2 = AcadApp.ShowModalDialog(form);
                        if (result2 == System.Windows.Forms.DialogResult.OK)
                        {
                            XDataClass.XDataUpdate(Polyline.ObjectId, result);
                        }
                    }
                }
                else
                {
                    XDataClass.XDataUpdate(Polyline.ObjectId, result);
                }
            }
            Utils.RegenEntity(Polyline.ObjectId);
        }
        private void item_addmarker_click(object sender, EventArgs e)
        {
            if (!XDataClass.XDataRead(Polyline.ObjectId, out AxisLineGridClass result))
            {
                return;
            }

            var axisLine = _axisType == AxisGridTypeEnum.Alphabetical
                ? result.GridAlph.FirstOrDefault(i => i.Id == _axisId) : result.GridDigt.FirstOrDefault(i => i.Id == _axisId);
            if (axisLine == null)
            {
                return;
            }

            // Marker2 is set before the form opens, but it reaches the extended data only when the
            // form returns OK.
            axisLine.Marker2 = true;
            using (var form = new FormAxisLineEditMarker(axisLine.Text2, true))
            {
                var result2 = AcadApp.ShowModalDialog(form);
                if (result2 == System.Windows.Forms.DialogResult.OK)
                {
                    XDataClass.XDataUpdate(Polyline.ObjectId, result);
                }
            }
            Utils.RegenEntity(Polyline.ObjectId);
        }
    }
}
