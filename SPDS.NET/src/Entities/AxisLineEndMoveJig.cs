/*
 * Previews dragging one grip of an axis, where the grip type selects whether the start, the
 * midpoint or the end follows the cursor. Sampler stores each new point in Pnt1, where the caller
 * can read the final position. WorldDraw writes that point into the polyline in place and rebuilds
 * the axis graphics with a fresh AxisLineBuilder. The constructor subscribes to the active
 * editor's PointMonitor, so Dispose must be called to detach that handler.
 */
using System;
using Autodesk.AutoCAD.ApplicationServices;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.EditorInput;
using Autodesk.AutoCAD.Geometry;
using Autodesk.AutoCAD.Runtime;
using acgi = Autodesk.AutoCAD.GraphicsInterface;

namespace SPDS.NET.Entities
{
    /// <summary>
    /// Класс абриса при графическом перемещении конца/начала оси
    /// </summary>
    internal class AxisLineEndMoveJig : DrawJig, IDisposable
    {
        private Point3d _pnt1;
        /// <summary>
        /// Copy of the last accepted point for the calling code; WorldDraw also reads it to move
        /// the polyline.
        /// </summary>
        internal Point3d Pnt1;
        private readonly Polyline _pline;
        private Point3d _position;
        private Point3d _basePoint;
        private readonly Editor _ed;
        private readonly double _cf;
        private readonly GripTypeEnum _gripType;
        private readonly AxisLineClass _axis;

        /// <summary>
        /// Констуктор класса
        /// </summary>
        /// <param name="pline"></param>
        /// <param name="gripType"></param>
        /// <param name="axis"></param>
        /// <param name="cf"></param>
        public AxisLineEndMoveJig(Polyline pline, GripTypeEnum gripType, AxisLineClass axis, double cf)
        {
            _pline = pline;
            _axis = axis;
            _gripType = gripType;
            _cf = cf;
            _ed = Application.DocumentManager.MdiActiveDocument.Editor;
            _ed.PointMonitor += ed_PointMonitor;
        }

        /// <summary>
        /// Редактор
        /// </summary>
        public Editor Editor
        {
            get { return _ed; }
        }

        /// <summary>
        /// Метод запроса интерактивных данных
        /// </summary>
        /// <param name="prompts"></param>
        /// <returns></returns>
        protected override SamplerStatus Sampler(JigPrompts prompts)
        {
            switch (_gripType)
            {
                case GripTypeEnum.MainStart:
                    _basePoint = _pline.StartPoint;
                    break;
                case GripTypeEnum.MainMid:
                    // The midpoint is taken along the polyline's length, which for two vertices is
                    // the middle of the straight segment.
                    _basePoint = _pline.GetPointAtDist(_pline.Length / 2);
                    break;
                case GripTypeEnum.MainEnd:
                    _basePoint = _pline.EndPoint;
                    break;
            }
            JigPromptPointOptions jigOpts = new JigPromptPointOptions(MainClass.lang.Common.PickNewPoint)
            {
                UserInputControls = UserInputControls.GovernedByOrthoMode
            };
            PromptPointResult r1 = prompts.AcquirePoint(jigOpts);
            if (r1.Status == PromptStatus.OK)
            {
                // A point within tolerance of the previous one gives NoChange and skips the
                // redraw.
                if (_pnt1.DistanceTo(r1.Value) < Tolerance.Global.EqualPoint) return SamplerStatus.NoChange;
                _pnt1 = r1.Value;
                Pnt1 = r1.Value;
            }

            // Other prompt results also fall through to OK, leaving Pnt1 unchanged.
            return SamplerStatus.OK;
        }

        /// <summary>
        /// Метод отрисовки результата
        /// </summary>
        /// <param name="draw"></param>
        /// <returns></returns>
        protected override bool WorldDraw(acgi.WorldDraw draw)
        {
            if (draw.Geometry != null)
            {
                Vector3d s;
                switch (_gripType)
                {
                    case GripTypeEnum.MainStart:
                        // Only the dragged vertex changes and the other end stays put, so the axis
                        // may turn and change length.
                        _pline.SetPointAt(0, Pnt1.Point3DTo2D());
                        break;
                    case GripTypeEnum.MainMid:
                        // The middle grip shifts both ends by the cursor's displacement from the
                        // current midpoint, which moves the axis without turning it; a repeated
                        // draw moves it no further.
                        s = _pline.GetPointAtDist(_pline.Length / 2).GetVectorTo(Pnt1);
                        _pline.SetPointAt(0, (_pline.StartPoint+s).Point3DTo2D());
                        _pline.SetPointAt(1, (_pline.EndPoint+s).Point3DTo2D());
                        break;
                    case GripTypeEnum.MainEnd:
                        _pline.SetPointAt(1, Pnt1.Point3DTo2D());
                        break;
                }
                // A new builder for each redraw, disposed after its entities are drawn.
                using (AxisLineBuilder a = new AxisLineBuilder(_axis, _cf))
                {
                    var objs = a.GetEntities(_pline);
                    foreach (Entity ent in objs) draw.Geometry.Draw(ent);
                }

            }
            return true;
        }

        private void ed_PointMonitor(object sender, PointMonitorEventArgs e)
        {
            // Keeps the point the cursor resolves to on every cursor move.
            _position = e.Context.ComputedPoint;
        }

        public void Dispose()
        {
            // Detaches the handler added in the constructor; without this the editor keeps calling
            // into this jig after the drag.
            _ed.PointMonitor -= ed_PointMonitor;
        }
    }
}
