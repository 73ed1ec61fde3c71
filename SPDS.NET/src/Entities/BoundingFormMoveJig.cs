/*
 * Drags one vertex of an open boundary-form polyline. Sampler records each new cursor point.
 * WorldDraw writes that point into the polyline and redraws the builder's entities, so the last
 * previewed position is what the caller commits. The jig subscribes to the editor's PointMonitor
 * in the constructor and unsubscribes in Dispose, so it must be disposed.
 */
using System;
using System.Linq;
using Autodesk.AutoCAD.ApplicationServices;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.EditorInput;
using Autodesk.AutoCAD.Geometry;
using Autodesk.AutoCAD.GraphicsInterface;
using Autodesk.AutoCAD.Runtime;
using Application = Autodesk.AutoCAD.ApplicationServices.Core.Application;


namespace SPDS.NET.Entities
{
    class BoundingFormMoveJig : DrawJig, IDisposable
    {
        private Point3d _pnt1;
        /// <summary>
        /// Holds the same value as _pnt1. WorldDraw reads this one.
        /// </summary>
        internal Point3d Pnt1;
        private Polyline _pline;
        private readonly int _vertexNum;
        private Point3d _position;
        private readonly Editor _ed;
        private readonly double _cf;
        private readonly BoundingFormClass _spds;

        public BoundingFormMoveJig(Polyline pline, int vertexNum, BoundingFormClass spds, double cf)
        {
            _pline = pline;
            _vertexNum = vertexNum;
            _spds = spds;
            _cf = cf;
            _ed = Application.DocumentManager.MdiActiveDocument.Editor;
            _ed.PointMonitor += ed_PointMonitor;
        }

        public Editor Editor => _ed;

        protected override SamplerStatus Sampler(JigPrompts prompts)
        {
            var jppo = new JigPromptPointOptions(MainClass.lang.Common.PickNewPoint)
            {
                UserInputControls = UserInputControls.GovernedByUCSDetect
            };
            var ppr_start = prompts.AcquirePoint(jppo);
            if (ppr_start.Status != PromptStatus.OK) return SamplerStatus.OK;
            // A point equal to the previous one returns NoChange, so the frame is not redrawn.
            if (_pnt1.DistanceTo(ppr_start.Value) < Tolerance.Global.EqualPoint) return SamplerStatus.NoChange;
            _pnt1 = ppr_start.Value;
            Pnt1 = ppr_start.Value;
            return SamplerStatus.OK;
        }

        protected override bool WorldDraw(WorldDraw draw)
        {
            if (draw.Geometry != null)
            {
                // Each frame's builder gets a new BoundingFormClass made from _spds, not _spds
                // itself.
                var spds = new BoundingFormClass(_spds);
                using (var bfb = new BoundingFormBuilder(spds, _cf))
                {
                    // Modifies the caller's polyline directly on every frame. This is why the
                    // caller must abort its transaction when the drag is cancelled.
                    _pline.SetPointAt(_vertexNum, SupportClass.Point3DTo2D(Pnt1));
                    // DBText entities whose text is exactly "null" are left out of the preview.
                    foreach (var entity in bfb.GetEntities(_pline).Where(i => !(i is DBText tt) ||!tt.TextString.Equals("null")))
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

        /// <summary>
        /// Detaches the PointMonitor handler attached in the constructor. Without this, the editor
        /// would keep calling into the jig after the drag.
        /// </summary>
        public void Dispose()
        {
            _ed.PointMonitor -= ed_PointMonitor;
        }
    }
}
