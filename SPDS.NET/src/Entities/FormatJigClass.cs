/*
 * Runs the drag used to place a format frame: the user picks one point and the frame is previewed
 * there. Sampler stores the point under the cursor, and WorldDraw builds a five-vertex rectangle
 * from it and draws the entities the format data produces. After the drag, pline holds the
 * rectangle built at the last sampled point.
 */
using Autodesk.AutoCAD.ApplicationServices.Core;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.EditorInput;
using Autodesk.AutoCAD.Runtime;
using Autodesk.AutoCAD.Colors;
using Autodesk.AutoCAD.GraphicsInterface;
using Autodesk.AutoCAD.Geometry;
using Autodesk.AutoCAD.Internal.PropertyInspector;
using System.Collections.Generic;
using Polyline = Autodesk.AutoCAD.DatabaseServices.Polyline;

namespace SPDS.NET.Entities {

    public class FormatJigClass : DrawJig {
        private int p_curinput = 0;
        Point2d pnt1;
        FormatClass fr;

        /// <summary>
        /// Rebuilt on every WorldDraw, so after the drag it holds the frame at the last point
        /// sampled.
        /// </summary>
        internal Polyline pline;

        public int CurrentInput {
            get { return p_curinput; }
            set { p_curinput = value; }
        }

        public FormatJigClass(FormatClass _fr) {
            fr = _fr;

        }

        /// <summary>
        /// Only an OK result updates pnt1; every other status cancels the drag.
        /// </summary>
        protected override SamplerStatus Sampler(JigPrompts prompts) {
            JigPromptPointOptions jppo1 = new JigPromptPointOptions(MainClass.lang.ChainLeader.PickPoint2);
            // The pick follows ortho mode.
            jppo1.UserInputControls = (UserInputControls.GovernedByOrthoMode);
            PromptPointResult ppr = prompts.AcquirePoint(jppo1);
            if (ppr.Status == PromptStatus.Cancel) {
                return SamplerStatus.Cancel;
            } else if (ppr.Status == PromptStatus.OK) {
                // Only X and Y of the picked point are kept, because the frame is a 2D polyline.
                pnt1 = SupportClass.Point3dTo2d(ppr.Value);
                return SamplerStatus.OK;
            }
            return SamplerStatus.Cancel;
        }
        
        protected override bool WorldDraw(WorldDraw draw) {
            if (draw.Geometry != null) {
                // The five vertices use offsets of 0/297, 210/297 and 210/0 from pnt1, and vertex
                // 4 repeats vertex 0 so the outline closes. This gives the five vertices that
                // MoveGripPointsAt shifts.
                pline = new Polyline();
                pline.AddVertexAt(0, pnt1, 0, 0, 0);
                pline.AddVertexAt(1, SupportClass.Point2dIncrease(pnt1, 0.0, 297), 0, 0, 0);
                pline.AddVertexAt(2, SupportClass.Point2dIncrease(pnt1, 210, 297), 0, 0, 0);
                pline.AddVertexAt(3, SupportClass.Point2dIncrease(pnt1, 210, 0), 0, 0, 0);
                pline.AddVertexAt(4, pnt1, 0, 0, 0);
                List<Entity> es;
                fr.GetEntities(pline, out es); 
                foreach (Entity e in es) {
                    if (e is DBText) {
                        DBText t = (DBText)e;
                        // Texts whose string is "null" are left out of the preview.
                        if (t.TextString != "null") {
                            draw.Geometry.Draw(e);
                        }
                    } else {
                        draw.Geometry.Draw(e);
                    }
                }
            }

            return true;
        }
    }
}
