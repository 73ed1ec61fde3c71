/*
 * Drag jig that moves an axis grid polyline to a picked point and previews the grid as it goes.
 * Sampler asks for a point under ortho control and keeps it. WorldDraw then shifts the polyline's
 * first two vertices so that its start point lands on that point, and draws the entities the grid
 * builder makes for the moved polyline. The polyline is changed in place, so the caller's
 * transaction decides whether the move is kept. The jig also listens to the editor's PointMonitor
 * event from construction until Dispose.
 */
using Autodesk.AutoCAD.ApplicationServices;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.EditorInput;
using Autodesk.AutoCAD.Geometry;
using Autodesk.AutoCAD.GraphicsInterface;
using System;
using Application = Autodesk.AutoCAD.ApplicationServices.Core.Application;
using Polyline = Autodesk.AutoCAD.DatabaseServices.Polyline;

namespace SPDS.NET.Entities
{
    internal class AxisLineGridMoveJig : DrawJig, IDisposable
    {
        private Point3d _pnt1;
        internal Point3d Pnt1;
        private Polyline _pline;
        private Point3d _position;
        private Point3d _basePoint;
        private readonly Editor _ed;
        private readonly double _cf;
        private readonly AxisLineGridClass _axis;

        public AxisLineGridMoveJig(Polyline pline, AxisLineGridClass axis, double cf)
        {
            _pline = pline;
            _axis = axis;
            _cf = cf;
            _ed = Application.DocumentManager.MdiActiveDocument.Editor;
            // This subscription lasts until Dispose, so the jig must be disposed after use.
            _ed.PointMonitor += ed_PointMonitor;
        }

        public Editor Editor => _ed;

        protected override SamplerStatus Sampler(
          JigPrompts prompts)
        {
            _basePoint = _pline.StartPoint;
            var prOpts = new JigPromptPointOptions(MainClass.lang.Common.PickNewPoint) { UserInputControls = UserInputControls.GovernedByOrthoMode };
            var res = prompts.AcquirePoint(prOpts);
            if (res.Status == PromptStatus.OK)
            {
                // A point within the global equality tolerance of the last one gives NoChange, so
                // no redraw is asked for.
                if (_pnt1.DistanceTo(res.Value) < Tolerance.Global.EqualPoint)
                    return SamplerStatus.NoChange;
                _pnt1 = res.Value;
                Pnt1 = res.Value;

            }
            return SamplerStatus.OK;
        }

        protected override bool WorldDraw(WorldDraw draw)
        {
            if (draw.Geometry != null)
            {
                // The polyline is changed in place on each draw; the offset is measured from its
                // current start point, so the offset is measured from where the polyline already sits.
                var delta = _pline.StartPoint.GetVectorTo(Pnt1);
                // Both vertices move by the same vector, so the segment keeps its length and
                // direction.
                _pline.SetPointAt(0, (_pline.StartPoint + delta).Point3DTo2D());
                _pline.SetPointAt(1, (_pline.EndPoint + delta).Point3DTo2D());
                // The builder draws the grid from the unchanged grid data and the polyline's new
                // position.
                using (var builder = new AxisLineGridBuilder(_axis, _cf))
                {
                    var ents = builder.GetEntities(_pline);
                    foreach (var ent in ents)
                    {
                        draw.Geometry.Draw(ent);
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
            // Removes the handler added in the constructor, so the editor stops calling into this
            // jig once it is disposed.
            _ed.PointMonitor -= ed_PointMonitor;
        }
    }
}
