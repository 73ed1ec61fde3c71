/*
 * Previews moving one grip of an axis arc. Sampler only records the accepted cursor point in Pnt1,
 * which the caller can read afterwards. WorldDraw applies that point to the caller's polyline
 * according to the grip type, then renders it through AxisArcBuilder. The constructor subscribes
 * to the editor's PointMonitor, and Dispose removes that handler, so each instance must be
 * disposed after the drag.
 */
using System;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.EditorInput;
using Autodesk.AutoCAD.Geometry;
using SPDS.NET.Helpers;
using AcApp = Autodesk.AutoCAD.ApplicationServices.Core.Application;

namespace SPDS.NET.Entities
{
    internal class AxisArcEndMoveJig : DrawJig, IDisposable
    {
        private Point3d _startPoint;
        private Point3d _endPoint;
        private Point3d _pnt1;
        /// <summary>
        /// Last accepted point, exposed to the caller once the drag ends. It stays at its default
        /// until a first OK sample arrives.
        /// </summary>
        internal Point3d Pnt1;
        private Polyline _pline;
        private Point3d _position;
        private Point3d _basePoint;
        private readonly Editor _ed;
        private readonly double _cf;
        private readonly GripTypeEnum _gripType;
        private readonly AxisArcClass _axis;

        public AxisArcEndMoveJig(Polyline pline, Point3d gripPoint, GripTypeEnum gripType, AxisArcClass axis, double cf)
        {
            _pline = pline;
            _axis = axis;
            _gripType = gripType;
            _basePoint = gripPoint;
            _startPoint = pline.StartPoint;
            _endPoint = pline.EndPoint;
            _cf = cf;
            _ed = AcApp.DocumentManager.MdiActiveDocument.Editor;
            // The handler only stores the computed cursor position; Dispose detaches it.
            _ed.PointMonitor += ed_PointMonitor;
        }

        public Editor Editor
        {
            get { return _ed; }
        }

        // ReSharper disable once RedundantOverridenMember
        // ReSharper disable once InconsistentNaming
        protected override SamplerStatus Sampler(JigPrompts prompts)
        {
            // For end grips the base point follows the current vertex. A Center grip keeps the
            // grip point given to the constructor.
            switch (_gripType)
            {
                case GripTypeEnum.MainStart:
                    _basePoint = _pline.StartPoint;
                    break;
                case GripTypeEnum.MainEnd:
                    _basePoint = _pline.EndPoint;
                    break;
            }

            var jppo = new JigPromptPointOptions(MainClass.lang.Common.PickNewPoint)
            {
                UserInputControls = UserInputControls.GovernedByOrthoMode
            };

            PromptPointResult ppr = prompts.AcquirePoint(jppo);

            // Statuses other than OK leave Pnt1 unchanged and still return OK.
            if (ppr.Status == PromptStatus.OK)
            {
                if (_pnt1.DistanceTo(ppr.Value) < Tolerance.Global.EqualPoint)
                {
                    return SamplerStatus.NoChange;
                }

                _pnt1 = ppr.Value;

                // The preview uses the accepted prompt value.
                Pnt1 = _pnt1;
            }

            return SamplerStatus.OK;
        }

        protected override bool WorldDraw(Autodesk.AutoCAD.GraphicsInterface.WorldDraw draw)
        {
            if (draw.Geometry != null)
            {
                switch (_gripType)
                {
                    case GripTypeEnum.MainStart:
                        _pline.SetPointAt(0, Pnt1.Point3DTo2D());
                        break;

                    // The whole arc is shifted by the cursor's offset from the original grip,
                    // applied to the start and end captured at construction. The move is therefore
                    // absolute, not cumulative. Example: grip (5,5) and cursor (7,4) give v1
                    // (2,-1), so start (0,0) becomes (2,-1).
                    case GripTypeEnum.Center:
                        Vector3d v1 = _basePoint.GetVectorTo(Pnt1);
                        _pline.SetPointAt(0, (_startPoint + v1).Point3DTo2D());
                        _pline.SetPointAt(1, (_endPoint + v1).Point3DTo2D());
                        break;

                    // Moving one vertex with the bulge unchanged keeps the sweep angle, so the
                    // radius and center shift to fit the new chord. Grip types not listed leave
                    // the polyline as it is.
                    case GripTypeEnum.MainEnd:
                        _pline.SetPointAt(1, Pnt1.Point3DTo2D());
                        break;
                }

                using (AxisArcBuilder axisArcBuilder = new AxisArcBuilder(_axis, _cf))
                {
                    foreach (Entity e in axisArcBuilder.GetEntities(_pline))
                    {
                        draw.Geometry.Draw(e);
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
}
