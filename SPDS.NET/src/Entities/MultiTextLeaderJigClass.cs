/*
 * Runs the interactive preview while the second point of a multi-text leader is picked. The first
 * point is fixed at construction. Each sample stores the ortho-governed pick in pnt2 and the
 * cursor point recorded by the PointMonitor handler in pnt22. Each redraw builds a two-vertex
 * polyline from pnt1 to pnt2, updates the leader's orientation, and draws every entity GetEntities
 * produces for it. pnt2, pnt22, pline and side are internal so the caller can read the final state
 * after the jig ends.
 */
using System.Collections.Generic;
using Autodesk.AutoCAD.Geometry;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.EditorInput;
using Autodesk.AutoCAD.GraphicsInterface;
using Autodesk.AutoCAD.ApplicationServices;
using System.Windows.Forms;
using Polyline = Autodesk.AutoCAD.DatabaseServices.Polyline;

namespace SPDS.NET.Entities
{
    public class MultiTextLeaderJigClass : DrawJig
    {
        /// <summary>
        /// pnt2 follows ortho mode through the jig prompt, while pnt22 is the raw computed cursor
        /// point from the point monitor.
        /// </summary>
        internal Point3d pnt1, pnt2, pnt22;
        int p_curinput;
        public int CurrentInput
        {
            get { return p_curinput; }
            set { p_curinput = value; }
        }
        MultiTextLeaderClass mtl;
        internal Polyline pline;
        internal OrientationSideEnum side;

        public MultiTextLeaderJigClass(MultiTextLeaderClass _mtl, Point3d _p1)
        {
            this.pnt1 = _p1;
            this.mtl = _mtl;

            _ed = Autodesk.AutoCAD.ApplicationServices.Core.Application.DocumentManager.MdiActiveDocument.Editor;
            // Hooks the editor's point monitor so _position tracks the computed cursor point while
            // the jig runs.
            _ed.PointMonitor += new PointMonitorEventHandler(ed_PointMonitor);

        }

        Editor _ed;
        Point3d _position;
        void ed_PointMonitor(object sender, PointMonitorEventArgs e)
        {
            _position = e.Context.ComputedPoint;
        }

        protected override SamplerStatus Sampler(JigPrompts prompts)
        {
            JigPromptPointOptions jigOpts = new JigPromptPointOptions(MainClass.lang.MTextLeader.PickPoint2);

            jigOpts.BasePoint = this.pnt1;
            jigOpts.UseBasePoint = true;
            jigOpts.UserInputControls = UserInputControls.GovernedByOrthoMode;
            PromptPointResult ppr1 = prompts.AcquirePoint(jigOpts);

            if (ppr1.Status == PromptStatus.OK)
            {
                this.pnt2 = ppr1.Value;
                // pnt22 takes the last monitored point rather than the prompt's value, so with
                // ortho on it can differ from pnt2.
                this.pnt22 = _position;
            }

            // OK is returned on every sample, even an unchanged one, so the preview is redrawn
            // each time.
            return SamplerStatus.OK;
        }

        protected override bool WorldDraw(WorldDraw draw)
        {
            if (draw.Geometry != null)
            {
                // A new polyline is built on each redraw and kept in pline, so after the jig it
                // holds the last previewed leader line.
                pline = new Polyline();
                pline.AddVertexAt(0, SupportClass.Point3dTo2d(pnt1), 0, 0, 0);
                pline.AddVertexAt(1, SupportClass.Point3dTo2d(pnt2), 0, 0, 0);
                // Orientation switches to Left when the second point lies left of the first;
                // otherwise it keeps its current value. For example, pnt1 (10,0) and pnt2 (4,3)
                // give Left.
                if (pnt2.X < pnt1.X) mtl.Orientation = OrientationSideEnum.Left;
                side = mtl.Orientation;

                List<Entity> ents = new List<Entity>();
                mtl.GetEntities(pline, out ents);

                foreach (Entity ent in ents)
                {
                    draw.Geometry.Draw(ent);
                }
            }

            return true;
        }
    }
}
