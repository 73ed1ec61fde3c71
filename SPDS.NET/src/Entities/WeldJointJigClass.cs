/*
 * Preview jig for placing a new weld-joint polyline point by point. Pnts holds the fixed points.
 * Each frame, a temporary polyline is built from Pnts plus the cursor position tracked by the
 * editor's PointMonitor event. It is drawn from WeldJointBuilder output, skipping texts whose
 * string is "null". The constructor subscribes to the active editor, so Dispose must run to
 * unsubscribe.
 */
using System;
using System.Linq;
using System.Collections.Generic;

using Autodesk.AutoCAD.ApplicationServices;
using Autodesk.AutoCAD.EditorInput;
using Autodesk.AutoCAD.Geometry;
using Autodesk.AutoCAD.GraphicsInterface;
using Autodesk.AutoCAD.DatabaseServices;

using SPDS.NET.Helpers;

using Polyline = Autodesk.AutoCAD.DatabaseServices.Polyline;

namespace SPDS.NET.Entities
{
    public class WeldJointJigClass : DrawJig, IDisposable
    {
        public readonly List<Point3d> Pnts = new List<Point3d>();
        /// <summary>
        /// The last accepted sample, used only to detect that the cursor has not moved.
        /// </summary>
        private Point3d pnt_cur;
        /// <summary>
        /// Set by the PointMonitor handler, not by Sampler. BuildPolyline uses it as the final
        /// vertex.
        /// </summary>
        private Point3d _position;
        public Point3d Position => this._position;
        readonly WeldJointClass _wj;
        readonly double _cf;
        private Editor _ed;
        internal void AppendPoint(Point3d pnt)
        {
            this.Pnts.Add(pnt);
        }
        public WeldJointJigClass(WeldJointClass wj)
        {
            _cf = DatabaseHelper.GetConversionFactor();
            _wj = wj;

            _ed = Application.DocumentManager.MdiActiveDocument.Editor;
            _ed.PointMonitor += ed_PointMonitor;
        }
        private void ed_PointMonitor(object sender, PointMonitorEventArgs e)
        {
            _position = e.Context.ComputedPoint;
        }
        public void Dispose()
        {
            _ed.PointMonitor -= ed_PointMonitor;
        }
        protected override SamplerStatus Sampler(JigPrompts prompts)
        {
            // Pnts.Last() throws on an empty list, so at least one point must be appended before
            // dragging.
            JigPromptPointOptions pt = new JigPromptPointOptions(MainClass.lang.WeldJoint.PickNextPoint)
            {
                BasePoint = Pnts.Last(),
                UseBasePoint = true,
                UserInputControls = UserInputControls.GovernedByOrthoMode | UserInputControls.NullResponseAccepted |
                                    UserInputControls.GovernedByUCSDetect
            };
            
            var res = prompts.AcquirePoint(pt);
            
            // A null response (Enter, allowed by NullResponseAccepted) falls through to OK without
            // changing pnt_cur.
            if (res.Status == PromptStatus.Cancel || res.Status == PromptStatus.Error)
                return SamplerStatus.Cancel;
            
            if (res.Status == PromptStatus.OK)
            {
                // Moves smaller than ConstantClass.Approx report NoChange, so the preview is not
                // redrawn.
                if (pnt_cur.DistanceTo(res.Value) < ConstantClass.Approx) return SamplerStatus.NoChange;
                pnt_cur = res.Value;
            }
            return SamplerStatus.OK;
        }
        /// <summary>
        /// The +1 counts the cursor vertex that BuildPolyline appends after Pnts.
        /// </summary>
        public int NumberOfVertices => Pnts.Count + 1;
        /// <summary>
        /// Builds a new polyline with zero bulges and widths and the style's color and layer. The
        /// caller owns and disposes it.
        /// </summary>
        public Polyline BuildPolyline()
        {
            var poly = new Polyline
            {
                Color = _wj.Style.Color
            };
            SupportClass.SetLayer(poly, _wj.Style.LayerName);
            foreach (var pt in Pnts)
            {
                poly.AddVertexAt(
                    poly.NumberOfVertices,
                    pt.Point3DTo2D(),
                    0, 0, 0);
            }
            poly.AddVertexAt(
                poly.NumberOfVertices,
                _position.Point3DTo2D(),
                0, 0, 0);
            return poly;
        }
        protected override bool WorldDraw(WorldDraw draw)
        {
            if (draw.Geometry == null) return false;
            using (var pl = BuildPolyline())
            {
                using (var builder = new WeldJointBuilder(this._wj, this._cf))
                {
                    var entityBuilder = builder.GetEntities(pl);
                    for (var i = 0; !draw.RegenAbort && i < entityBuilder.Count; i++)
                    {
                        var ent = entityBuilder[i];
                        if (ent is DBText text)
                            if (text.TextString.Equals("null"))
                                continue;
                        draw.Geometry.Draw(ent);
                    }
                }
            }
            // Reports false when the regen was aborted partway.
            return !draw.RegenAbort;
        }
    }
}
