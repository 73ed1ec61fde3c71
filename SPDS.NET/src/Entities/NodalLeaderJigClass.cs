/*
 * Previews a nodal leader while the user picks its second point. The constructor subscribes to the
 * editor's PointMonitor, so _position always holds the latest computed cursor point. Sampler gets
 * a point with a rubber band from pnt1, governed by ortho mode, and stores it in pnt2 and the
 * monitored point in pnt22. WorldDraw rebuilds a two-vertex polyline from pnt1 to pnt2 on each
 * draw and draws the leader's component entities. pline and pnt22 are internal so that the caller
 * can read the final state after dragging.
 */
using SPDS.NET.Language;
using Autodesk.AutoCAD.ApplicationServices;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.EditorInput;
using Autodesk.AutoCAD.Geometry;
using Autodesk.AutoCAD.GraphicsInterface;
using System.Collections.Generic;

namespace SPDS.NET.Entities
{
    public class NodalLeaderJigClass : DrawJig
    {
        private Point3d pnt1;                                                                      
        private Point3d pnt2;
        internal Point3d pnt22;
        private NodalLeaderClass nl;
        internal Polyline pline;
        private Editor _ed;
        private Point3d _position;

        public NodalLeaderJigClass( NodalLeaderClass _nl, Point3d _p1 )
        {
            this.pnt1 = _p1;
            this.nl = _nl;
            _ed = Autodesk.AutoCAD.ApplicationServices.Core.Application.DocumentManager.MdiActiveDocument.Editor;
            _ed.PointMonitor += new PointMonitorEventHandler(ed_PointMonitor);
        }

        private void ed_PointMonitor(object sender, PointMonitorEventArgs e)
        {
            _position = e.Context.ComputedPoint;
        }

        protected override SamplerStatus Sampler( JigPrompts prompts )
        {     
            JigPromptPointOptions jigOpts = new JigPromptPointOptions( MainClass.lang.NodalLeader.PickPoint2 );
            jigOpts.BasePoint = pnt1;
            jigOpts.UseBasePoint = true;
            jigOpts.UserInputControls = UserInputControls.GovernedByOrthoMode;
            PromptPointResult dres = prompts.AcquirePoint(jigOpts);
            // On any status other than OK, the last accepted points are kept.
            if (dres.Status == PromptStatus.OK )
            {
                pnt2 = dres.Value;
                pnt22 = _position;
            }
            // It always returns OK, even when the point hasn't changed, so every sample causes a
            // redraw.
            return SamplerStatus.OK;
        }

        protected override bool WorldDraw( WorldDraw draw )
        {
            if (draw.Geometry != null)
            {
                // A new polyline is built on every draw, so after the drag pline holds the
                // geometry that was shown last.
                pline = new Polyline();
                pline.AddVertexAt(0, SupportClass.Point3dTo2d(pnt1), 0, 0, 0);
                pline.AddVertexAt(1, SupportClass.Point3dTo2d(pnt2), 0, 0, 0);
                List<Entity> ents = new List<Entity>();
                this.nl.GetEntities(pline, out ents);
                foreach (Entity entloop in ents)
                {
                    if (entloop is DBText)
                    {
                        DBText ent = (DBText)entloop;
                        // Text whose string is the literal "null" is left out of the preview, as
                        // in the draw overrule.
                        if (ent.TextString != "null")
                            draw.Geometry.Draw( ent );
                    }
                    else 
                        draw.Geometry.Draw( entloop );
                }
            }
            return true;
        }
    }
}
