/*
 * Drags an arc axis grid to a new place. Sampler reads the cursor point. WorldDraw then shifts the
 * first two vertices of the given polyline by the offset from its start point to that cursor
 * point, and draws the entities that AxisArcGridBuilder produces for the moved polyline. The
 * polyline is changed in place, so the caller must hold it open for write and decide whether to
 * keep the result. Dispose detaches the point monitor attached in the constructor.
 */
using System;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.EditorInput;
using Autodesk.AutoCAD.Geometry;
using static Autodesk.AutoCAD.ApplicationServices.Core.Application;

using AcIntCr = Autodesk.AutoCAD.Internal.Core;
using AcRtEx = Autodesk.AutoCAD.Runtime.Exception;
using AcGi = Autodesk.AutoCAD.GraphicsInterface;
using AcDbEx = Autodesk.AutoCAD.Runtime.Exception;
namespace SPDS.NET.Entities
{
    internal class AxisArcGridMoveJig : DrawJig, IDisposable
    {
        private Point3d _pnt1;
        internal Point3d Pnt1;
        private Polyline _pline;
        private Point3d _position;
        private Point3d _basePoint;

        private readonly Editor _ed;
        private readonly double _cf;
        private readonly AxisArcGridClass _axis;

        public AxisArcGridMoveJig(Polyline pline, AxisArcGridClass axis, double cf)
        {
            _pline = pline;
            _axis = axis;
            _cf = cf;

            _ed = DocumentManager.MdiActiveDocument.Editor;
            _ed.PointMonitor += ed_PointMonitor;
        }

        public Editor Editor => _ed;

        protected override SamplerStatus Sampler(JigPrompts prompts)
        {
            _basePoint = _pline.StartPoint;
            var opt = new JigPromptPointOptions(MainClass.lang.Common.PickNewPoint)
            {
                UserInputControls = UserInputControls.GovernedByOrthoMode
            };
            var dres = prompts.AcquirePoint(opt);
            if (dres.Status == PromptStatus.OK)
            {
                // A point within the global equal-point tolerance of the previous one returns
                // NoChange, so tiny cursor moves cause no redraw.
                if (_pnt1.DistanceTo(dres.Value) < Tolerance.Global.EqualPoint)
                    return SamplerStatus.NoChange;
                _pnt1 = dres.Value;
                Pnt1 = dres.Value;
            }
            return SamplerStatus.OK;
        }

        protected override bool WorldDraw(AcGi.WorldDraw draw)
        {
            if (draw.Geometry != null)
            {
                // The offset from the current start to the picked point moves vertex 0 onto that
                // point. For example, with start (0,0), end (10,0) and point (5,5), the offset is
                // (5,5) and the vertices become (5,5) and (15,5). Drawing again with the same
                // point gives a zero offset.
                var vector = _pline.StartPoint.GetVectorTo(Pnt1);
                _pline.SetPointAt(0, SupportClass.Point3DTo2D(_pline.StartPoint + vector));
                _pline.SetPointAt(1, SupportClass.Point3DTo2D(_pline.EndPoint + vector));
                using (var builder = new AxisArcGridBuilder(_axis, _cf))
                    foreach (var entity in builder.GetEntities(_pline))
                        draw.Geometry.Draw(entity);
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
