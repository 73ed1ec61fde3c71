/*
 * Previews a new joint while the user picks its second point, with the first point fixed and a
 * rubber-band line from it. Sampler stores each accepted point. On the first draw, WorldDraw
 * creates a two-vertex polyline in the style's color and layer. After that it only moves the
 * second vertex, then draws what DeadJointBuilder generates for the polyline. The constructor
 * subscribes to the editor's point monitor, so Dispose must be called to unsubscribe.
 */
using System;
using Autodesk.AutoCAD.ApplicationServices.Core;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.EditorInput;
using Autodesk.AutoCAD.Geometry;
using Autodesk.AutoCAD.GraphicsInterface;
using SPDS.NET.Helpers;

namespace SPDS.NET.Entities
{
    public class DeadJointJigClass : DrawJig, IDisposable
    {
        public int CurrentInput { get; set; }
        private Point3d pnt1;
        internal Point3d pnt2, pnt22;
        private DeadJointClass dj;
        internal Polyline pline;
        private readonly Editor _ed;
        private Point3d _position;
        private readonly double _cf;
        public DeadJointJigClass(DeadJointClass _dj, Point3d _p1)
        {
            pnt1 = _p1;
            dj = _dj;
            _cf = DatabaseHelper.GetConversionFactor();
            _ed = Application.DocumentManager.MdiActiveDocument.Editor;
            _ed.PointMonitor += ed_PointMonitor;
        }
        void ed_PointMonitor(object sender, PointMonitorEventArgs e)
        {
            _position = e.Context.ComputedPoint;
        }
        /// <summary>
        /// Records the sampled point in pnt2 and pnt22.
        /// </summary>
        protected override SamplerStatus Sampler(JigPrompts prompts)
        {
            JigPromptPointOptions opts = new JigPromptPointOptions(MainClass.lang.DeadJoint.PickSecondPoint)
            {
                BasePoint = pnt1,
                UseBasePoint = true,
                UserInputControls = UserInputControls.GovernedByOrthoMode
            };
            var rez = prompts.AcquirePoint(opts);
            if (rez.Status == PromptStatus.OK)
            {
                // A point within the global equal-point tolerance of the last one returns NoChange
                // and skips a redraw. Before any pick, the last point is the origin.
                if (pnt2.DistanceTo(rez.Value) < Tolerance.Global.EqualPoint)
                {
                    return SamplerStatus.NoChange;
                }
                pnt2 = rez.Value;
                pnt22 = rez.Value;
            }
            return SamplerStatus.OK;
        }
        protected override bool WorldDraw(WorldDraw draw)
        {
            if (draw.Geometry != null)
            {
                // The polyline is built once and reused, so later draws only move vertex 1.
                if (pline == null)
                {
                    pline = new Polyline { Color = dj.Style.Color };
                    pline.SetLayer( layerName: dj.Style.LayerName);
                    pline.AddVertexAt(0, pnt1.Point3DTo2D(), 0, 0, 0);
                    pline.AddVertexAt(1, pnt2.Point3DTo2D(), 0, 0, 0);
                }
                else
                {
                    pline.SetPointAt(1, pnt2.Point3DTo2D());
                }

                using (var builder = new DeadJointBuilder(dj, _cf))
                {
                    var entities = builder.GetEntities(pline);
                    // The loop stops as soon as the graphics system asks to abort the
                    // regeneration. The return value reports whether drawing finished.
                    for (int i = 0; !draw.RegenAbort && i < entities.Count; i++)
                    {
                        if (entities[i] is DBText && ((DBText)entities[i]).TextString.Equals("null")) { continue; }
                        draw.Geometry.Draw(entities[i]);
                    }
                }
            }
            return !draw.RegenAbort;
        }
        /// <summary>
        /// Detaches the point-monitor handler added in the constructor; otherwise the editor keeps
        /// a reference to this jig.
        /// </summary>
        public void Dispose()
        {
            _ed.PointMonitor -= ed_PointMonitor;

        }
    }
}
