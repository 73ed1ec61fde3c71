/*
 * Jig for placing a new level plan mark. Each sample reads a point, and each redraw rebuilds the
 * whole mark at that point through the builder. The preview polyline has vertex 0 at the picked
 * point and vertex 1 one unit to its right. The constructor subscribes to the editor's point
 * monitor, so the jig must be disposed to unsubscribe.
 */
using System;
using System.Runtime;
using Autodesk.AutoCAD.ApplicationServices;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.EditorInput;
using Autodesk.AutoCAD.Geometry;
using Autodesk.AutoCAD.GraphicsInterface;
using Autodesk.AutoCAD.Runtime;
using SPDS.NET.Helpers;
using Cursor = System.Windows.Forms.Cursor;
using Polyline = Autodesk.AutoCAD.DatabaseServices.Polyline;

namespace SPDS.NET.Entities
{
    internal sealed class LevelPlanMarkerJigClass : DrawJig, IDisposable
    {
        internal Point3d pnt1;
        /// <summary>
        /// Last point computed by the point monitor, captured whenever pnt1 changes.
        /// </summary>
        internal Point3d pnt11;
        readonly LevelPlanMarkerClass _lpm;
        internal Polyline pline;
        private Editor _ed;
        private Point3d _position;
        private readonly double _cf;

        #region Constructor
        public LevelPlanMarkerJigClass(LevelPlanMarkerClass lpm)
        {
            _lpm = lpm;
            _cf = DatabaseHelper.GetConversionFactor();
            _ed = Application.DocumentManager.MdiActiveDocument.Editor;
            _ed.PointMonitor += ed_PointMonitor;
        }
        #endregion

        private void ed_PointMonitor(object sender, PointMonitorEventArgs e)
        {
            _position = e.Context.ComputedPoint;
        }

        /// <summary>
        /// An empty response is accepted. A point within tolerance of the previous one returns
        /// NoChange, so the preview is not redrawn.
        /// </summary>
        protected override SamplerStatus Sampler(JigPrompts prompts)
        {
            JigPromptPointOptions jpo1 = new JigPromptPointOptions(MainClass.lang.LevelPlanMark.PickPoint1)
            {
                UserInputControls = UserInputControls.NullResponseAccepted
            };
            PromptPointResult ppr1 = prompts.AcquirePoint(jpo1);
            if (ppr1.Status == PromptStatus.OK)
            {
                if (pnt1.DistanceTo(ppr1.Value) < Tolerance.Global.EqualPoint)
                    return SamplerStatus.NoChange;
                pnt1 = ppr1.Value;
                pnt11 = _position;
            }
            return SamplerStatus.OK;
        }

        protected override bool WorldDraw(WorldDraw draw)
        {
            if (draw.Geometry != null)
            {
                // Рисуем полилинию
                if (pline == null)
                {
                    // The polyline is created once and only moved after that. The builder places
                    // everything from its start point, so the second vertex only gives the line a
                    // direction.
                    pline = new Polyline(2)
                    {
                        Color = _lpm.Style.Color,
                    };
                    pline.SetLayer(_lpm.Style.LayerName);
                    pline.AddVertexAt(0, pnt1.Point3DTo2D(), 0.0, 0.0, 0.0);
                    pline.AddVertexAt(1, new Point2d(pnt1.X + 1.0, pnt1.Y), 0.0, 0.0, 0.0);
                    pline.Elevation = pnt1.Z;
                }
                else
                {
                    pline.SetPointAt(0, pnt1.Point3DTo2D());
                    pline.SetPointAt(1, new Point2d(pnt1.X + 1.0, pnt1.Y));
                    pline.Elevation = pnt1.Z;
                }

                using (LevelPlanMarkerBuilder builder = new LevelPlanMarkerBuilder(_lpm, _cf))
                {
                    var ents = builder.GetEntities(pline);
                    // Drawing stops if regeneration is aborted, and text reading "null" is
                    // skipped, as in the draw overrule.
                    for (var i = 0; !draw.RegenAbort && i < ents.Count; i++)
                    {
                        if (ents[i] is DBText dbText && dbText.TextString.Equals("null"))
                            continue;
                        
                        draw.Geometry.Draw(ents[i]);
                    }
                }
            }
            return true;
        }

        /// <summary>
        /// Unhooks the point monitor handler added in the constructor.
        /// </summary>
        public void Dispose()
        {
            _ed.PointMonitor -= ed_PointMonitor;
        }
    }
}
