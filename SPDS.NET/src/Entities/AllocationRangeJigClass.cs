/*
 * Interactive preview for creating an allocation range around a fixed corner point. CurrentInput
 * selects the step: 0 for the first edge, 1 for the second. In each step Sampler projects the
 * picked point onto the supplied normal line. WorldDraw then rebuilds the polyline from it, writes
 * the matching edge length into the shared AllocationRangeClass and draws the builder's entities.
 * After the last redraw, pline holds the result, with the corner at vertex 1 and the edge ends at
 * vertices 0 and 2.
 */
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.EditorInput;
using Autodesk.AutoCAD.GraphicsInterface;
using Autodesk.AutoCAD.Geometry;
using Autodesk.AutoCAD.ApplicationServices.Core;
using System;
using System.Windows.Media;
using SPDS.NET.Helpers;
using Line = Autodesk.AutoCAD.DatabaseServices.Line;

namespace SPDS.NET.Entities
{
    public sealed class AllocationRangeJigClass : DrawJig, IDisposable
    {
        /// <summary>
        /// Corner point shared by both edges; it becomes vertex 1 of the polyline.
        /// </summary>
        private Point3d _pnt0;
        /// <summary>
        /// pnt1 and pnt11, like pnt2 and pnt22, receive the same projected point; only pnt1 and
        /// pnt2 feed the preview.
        /// </summary>
        private Point3d pnt1;
        internal Point3d pnt11;
        private Point3d pnt2;
        internal Point3d pnt22;
        /// <summary>
        /// Last raw pick, shared by both steps and used to skip samples where the cursor has not
        /// moved.
        /// </summary>
        private Point3d _prev_pnt;
        private int p_curinput;
        internal Polyline pline;
        private readonly Line _normal;
        private Editor _ed;
        private Point3d _position;
        private readonly double _cf;
        private readonly AllocationRangeClass _ar;

        public AllocationRangeJigClass(Point3d pnt0, AllocationRangeClass ar, Line normal)
        {
            _pnt0 = pnt0;
            _ar = ar;
            _normal = normal;
            _cf = DatabaseHelper.GetConversionFactor();
            _ed = Application.DocumentManager.MdiActiveDocument.Editor;
            // Dispose must run to unhook the point monitor.
            _ed.PointMonitor += ed_PointMonitor;
        }

        private void ed_PointMonitor(object sender, PointMonitorEventArgs e)
        {
            _position = e.Context.ComputedPoint;
        }

        public int CurrentInput
        {
            get => p_curinput;
            set => p_curinput = value;
        }

        protected override SamplerStatus Sampler(JigPrompts prompts)
        {
            JigPromptPointOptions opts;
            PromptPointResult dres;

            switch (p_curinput)
            {
                case 0:
                    opts = new JigPromptPointOptions(MainClass.lang.AllocationRange.PickEdge1)
                    {
                        UserInputControls = UserInputControls.NullResponseAccepted
                    };
                    dres = prompts.AcquirePoint(opts);

                    if (dres.Status == PromptStatus.OK)
                    {
                        // Returning NoChange for an unchanged cursor avoids redrawing an identical
                        // preview.
                        if (_prev_pnt.DistanceTo(dres.Value) < Tolerance.Global.EqualPoint)
                        {
                            return SamplerStatus.NoChange;
                        }
                        // The true argument extends the normal line, so a pick beyond its ends
                        // still projects onto its infinite line. Example: with the normal along
                        // the X axis through the origin, a pick at (5,3) gives (5,0).
                        pnt1 = _normal.GetClosestPointTo(dres.Value, true);
                        pnt11 = _normal.GetClosestPointTo(dres.Value, true);
                        _prev_pnt = dres.Value;
                    }
                    break;
                case 1:
                    opts = new JigPromptPointOptions(MainClass.lang.AllocationRange.PickEdge2)
                    {
                        UserInputControls = UserInputControls.NullResponseAccepted
                    };
                    dres = prompts.AcquirePoint(opts);

                    if (dres.Status == PromptStatus.OK)
                    {
                        if (_prev_pnt.DistanceTo(dres.Value) < Tolerance.Global.EqualPoint)
                        {
                            return SamplerStatus.NoChange;
                        }
                        pnt2 = _normal.GetClosestPointTo(dres.Value, true);
                        pnt22 = _normal.GetClosestPointTo(dres.Value, true);
                        _prev_pnt = dres.Value;
                    }
                    break;
            }

            return SamplerStatus.OK;
        }

        protected override bool WorldDraw(WorldDraw draw)
        {
            if (draw.Geometry != null)
            {
                // Each redraw replaces the previous polyline, so only the latest one stays alive
                // in pline.
                pline?.Dispose();
                switch (p_curinput)
                {
                    case 0:
                        pline = new Polyline(2) { Color = _ar.Style.Color };
                        SupportClass.SetLayer(pline, _ar.Style.LayerName);
                        // Vertex order is edge end, corner, edge end; the grip overrule and the
                        // move jig read vertices in this layout by index.
                        pline.AddVertexAt(0, SupportClass.Point3DTo2D(pnt1), 0, 0, 0);
                        pline.AddVertexAt(1, SupportClass.Point3DTo2D(_pnt0), 0, 0, 0);
                        // Example: corner at (0,0) and first edge end at (5,0) give FirstEdge 5.
                        // The value is written into the same object the caller passed in.
                        _ar.FirstEdge = _pnt0.DistanceTo(pnt1);
                        break;
                    case 1:
                        pline = new Polyline(3) { Color = _ar.Style.Color };
                        SupportClass.SetLayer(pline, _ar.Style.LayerName);
                        pline.AddVertexAt(0, SupportClass.Point3DTo2D(pnt1), 0, 0, 0);
                        pline.AddVertexAt(1, SupportClass.Point3DTo2D(_pnt0), 0, 0, 0);
                        pline.AddVertexAt(2, SupportClass.Point3DTo2D(pnt2), 0, 0, 0);
                        // The second step redraws the first edge from pnt1 as well, so FirstEdge
                        // keeps its value from step 0.
                        _ar.SecondEdge = _pnt0.DistanceTo(pnt2);
                        break;
                }

                using (var builder = new AllocationRangeBuilder(_ar, _cf))
                {
                    var ents = builder.GetEntities(pline);

                    for (int i = 0; !draw.RegenAbort && i < ents.Count; i++)
                    {
                        draw.Geometry.Draw(ents[i]);
                    }
                }
            }
            
            return true;
        }

        public void Dispose()
        {
            _ed.PointMonitor -= ed_PointMonitor;
            GC.SuppressFinalize(this);
        }
    }
}
