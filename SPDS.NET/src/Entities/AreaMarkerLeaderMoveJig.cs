/*
 * Drags the end of an area marker's leader. Sampler records each new picked point in Pnt1.
 * WorldDraw draws a copy of the marker whose leader runs from the label point (vertex 0 plus
 * MarkOffset) to Pnt1. The constructor subscribes to the editor's PointMonitor and Dispose
 * unsubscribes, so the jig has to be disposed after the drag, as the grip handlers do with using.
 */
using Autodesk.AutoCAD.ApplicationServices;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.EditorInput;
using Autodesk.AutoCAD.Geometry;
using Autodesk.AutoCAD.GraphicsInterface;
using SPDS.NET.Language;

namespace SPDS.NET.Entities
{
    using System;
    internal class AreaMarkerLeaderMoveJig : DrawJig, IDisposable
    {
        private readonly Editor _ed;
        private readonly double _cf;
        private readonly AreaMarkerClass _am;
        private readonly Polyline _pline;
        private Point3d _pnt1;
        /// <summary>
        /// The grip handlers read Pnt1 after Drag to compute the final leader; it stays at the
        /// origin until a point is acquired.
        /// </summary>
        internal Point3d Pnt1;
        private Point3d _position;

        public AreaMarkerLeaderMoveJig(Polyline pline, AreaMarkerClass am, double cf)
        {
            _pline = pline;
            _am = am;
            _cf = cf;
            _ed = Application.DocumentManager.MdiActiveDocument.Editor;
            _ed.PointMonitor += ed_PointMonitor;
        }

        public Editor Editor { get { return _ed; } }

        protected override SamplerStatus Sampler(JigPrompts prompts)
        {
            var jigOpts = new JigPromptPointOptions(MainClass.lang.Common.PickNewPoint)
                         {
                             UseBasePoint = true,
                             UserInputControls = UserInputControls.GovernedByOrthoMode
                         };

            var res = prompts.AcquirePoint(jigOpts);
            if (res.Status == PromptStatus.OK)
            {
                // A point within tolerance of the previous one skips the redraw.
                if (_pnt1.DistanceTo(res.Value) < Tolerance.Global.EqualPoint)
                {
                    return SamplerStatus.NoChange;
                }


                _pnt1 = res.Value;
                Pnt1 = res.Value;
            }

            return SamplerStatus.OK;
        }

        protected override bool WorldDraw(WorldDraw draw)
        {
            if (draw.Geometry != null)
            {
                // Working on a copy keeps the preview from changing the marker that the grip
                // handler updates after the drag.
                var am = new AreaMarkerClass(_am);

                var dv = (_pline.GetPoint3dAt(0) + am.MarkOffset).GetVectorTo(Pnt1);
                am.MarkLeader = new Vector2d(dv.X, dv.Y);
                using (var builder = new AreaMarkerBuilder(am, _cf))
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
            _ed.PointMonitor -= ed_PointMonitor;
        }
    }
}
