/*
 * Previews a positional leader while the user picks its second point, redrawing the generated
 * leader entities between the fixed first point and the cursor. The constructor takes the leader
 * settings and first point and subscribes to the editor's PointMonitor, which keeps the latest
 * cursor position in _position. Each Sampler call acquires an ortho-governed point into pnt2 and
 * copies the monitored position into pnt22. WorldDraw then rebuilds a two-vertex polyline from
 * pnt1 and pnt2 and draws what GetEntities produces for it. After the drag, pnt2, pnt22 and the
 * last pline remain in the internal fields for the caller.
 */
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.EditorInput;
using Autodesk.AutoCAD.Geometry;
using System.Collections.Generic;

namespace SPDS.NET.Entities {
    /// <summary>
    /// Draw Jig class
    /// </summary>
    public class PositionalLeaderJigClass : DrawJig {
        internal Point3d pnt1;
        internal Point3d pnt2;
        /// <summary>
        /// Raw cursor point from the monitor at the last accepted sample; it can differ from pnt2
        /// when ortho mode adjusts the acquired point.
        /// </summary>
        internal Point3d pnt22;
        private PositionalLeaderClass pl;
        /// <summary>
        /// Rebuilt on every WorldDraw, so after the jig it holds the polyline of the last preview.
        /// </summary>
        internal Polyline pline;
        private Editor _ed;
        private Point3d _position;

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="_pl"></param>
        /// <param name="_p1"></param>
        public PositionalLeaderJigClass ( PositionalLeaderClass _pl, Point3d _p1 ) {
            pnt1 = _p1;
            pl = _pl;
            _ed = Autodesk.AutoCAD.ApplicationServices.Core.Application.DocumentManager.MdiActiveDocument.Editor;
            // Subscribing here lets _position follow every cursor move in the active editor,
            // including moves before the first sample.
            _ed.PointMonitor += ed_PointMonitor;
        }

        /// <summary>
        /// запоминает текущую точку курсора
        /// </summary>
        /// <param name="e"></param>
        private void ed_PointMonitor ( object sender, PointMonitorEventArgs e ) {
            _position = e.Context.ComputedPoint;
        }

        /// <summary>
        /// sampler data
        /// </summary>
        /// <param name="prompts"></param>
        /// <returns></returns>
        protected override SamplerStatus Sampler ( JigPrompts prompts ) {
            JigPromptPointOptions _downPo = new JigPromptPointOptions(MainClass.lang.PosLeader.PickPoint2);
            // The acquired point follows ortho mode, while _position from the monitor is not
            // subject to this option.
            _downPo.UserInputControls = UserInputControls.GovernedByOrthoMode;
            PromptPointResult _downPr =  prompts.AcquirePoint (_downPo);
            if ( _downPr.Status == PromptStatus.OK ) {
                pnt2 = _downPr.Value;
                // These points are only updated on OK, so a failed acquisition leaves both at
                // their previous values.
                pnt22 = _position;
            }
            // OK is returned even when the point did not change, so WorldDraw runs again after
            // every sample.
            return SamplerStatus.OK;
        }

        /// <summary>
        /// worlddraw
        /// </summary>
        /// <param name="draw"></param>
        /// <returns></returns>
        protected override bool WorldDraw ( Autodesk.AutoCAD.GraphicsInterface.WorldDraw draw ) {
            if ( draw.Geometry != null ) {
                // A fresh two-vertex polyline, with vertex 0 at pnt1 and vertex 1 at pnt2, is
                // built for each redraw and only used as input to GetEntities.
                pline = new Polyline ();
                pline.AddVertexAt ( 0, SupportClass.Point3dTo2d ( pnt1 ), 0, 0, 0 );
                pline.AddVertexAt ( 1, SupportClass.Point3dTo2d ( pnt2 ), 0, 0, 0 );
                List<Entity> _entities = new List<Entity> ();
                pl.GetEntities ( pline, out _entities );
                foreach ( Entity _ent in _entities ) {
                    if ( _ent is DBText ) {
                        DBText _txt = (DBText)_ent;
                        // Texts holding the literal "null" are skipped, as in the draw overrule.
                        if ( _txt.TextString != "null" ) {
                            draw.Geometry.Draw ( _txt );
                        }
                    }
                    else {
                        draw.Geometry.Draw ( _ent );
                    }
                }
            }
            return true;
        }
    }
}
