/*
 * Interactive jig for placing a break. The stage is chosen by CurrentInput, which the class never
 * changes itself, so the caller advances it between drags. Stage 0 picks the second point from
 * pnt1 under ortho control and builds a two-vertex preview polyline. Stage 1 picks a point whose
 * side of, and distance to, that polyline set the hatch fields of the BreakClass. The constructor
 * subscribes to the active editor's PointMonitor, and Dispose unsubscribes and releases the
 * preview, so the jig must be disposed.
 */
using System;
using Autodesk.AutoCAD.ApplicationServices;
using Autodesk.AutoCAD.EditorInput;
using Autodesk.AutoCAD.Geometry;
using SPDS.NET.Helpers;
using Autodesk.AutoCAD.DatabaseServices;

namespace SPDS.NET.Entities
{
    public class BreakJigClass : DrawJig,IDisposable
    {
        Point3d pnt1;
        internal Point3d pnt2;
        Point3d _position;
        int p_curinput;        
        BreakClass br;
        Editor _ed;
        /// <summary>
        /// The drawing's conversion factor is read once here and reused for every preview redraw.
        /// </summary>
        readonly double _cf;
        Polyline _pline;
        /// <summary>
        /// Finalization only drops the polyline reference; it does not touch the editor
        /// subscription or dispose the polyline.
        /// </summary>
        ~BreakJigClass()
        {
            Dispose(false);
        }
        public int CurrentInput
        {
            get { return p_curinput; }
            set { p_curinput = value; }
        }
        public BreakJigClass(BreakClass _br,Point3d _p1)
        {
            pnt1 = _p1;
            br = _br;
            _cf = DatabaseHelper.GetConversionFactor();
            _ed = Application.DocumentManager.MdiActiveDocument.Editor;
            _ed.PointMonitor += ed_PointMonitor;            
        }
        private void ed_PointMonitor(object sender,PointMonitorEventArgs e)
        {
            _position = e.Context.ComputedPoint;
        }
        protected override SamplerStatus Sampler(JigPrompts prompts)
        {
            switch (p_curinput)
            {
                case 0:
                    JigPromptPointOptions jppo = new JigPromptPointOptions(MainClass.lang.Break.PickSecondPoint)
                    {
                        BasePoint = pnt1,
                        UseBasePoint = true,
                        UserInputControls = UserInputControls.GovernedByOrthoMode
                    };
                    var res = prompts.AcquirePoint(jppo);
                    if (res.Status == PromptStatus.OK)
                    {
                        // A point within EqualPoint tolerance of the last one returns NoChange and
                        // skips a redraw. pnt2 starts at the origin.
                        if (pnt2.DistanceTo(res.Value) < Tolerance.Global.EqualPoint) return SamplerStatus.NoChange;
                        pnt2 = res.Value;
                    }
                    return SamplerStatus.OK;                    
                case 1:
                    JigPromptPointOptions jppo2 = new JigPromptPointOptions(MainClass.lang.Break.PickWidth);
                    PromptPointResult res2 = prompts.AcquirePoint(jppo2);
                    // The width stage needs the preview polyline built by WorldDraw during stage
                    // 0.
                    if (res2.Status == PromptStatus.OK&&_pline!=null)
                    {
                        // The closest point is taken on the extended line. Example: line
                        // (0,0)–(10,0), pick (4,3) gives closest (4,0), HatchHeight 3 and HatchLen
                        // 10.
                        Point3d pnt3 = _pline.GetClosestPointTo(res2.Value, true);
                        br.Side = res2.Value.GetSide(_pline);
                        br.HatchHeight = res2.Value.DistanceTo(pnt3);
                        br.HatchAngle = Math.PI/2;
                        br.HatchLen = _pline.Length;
                    }
                    return SamplerStatus.OK;                    
            }
            return SamplerStatus.OK;
        }
        protected override bool WorldDraw(Autodesk.AutoCAD.GraphicsInterface.WorldDraw draw)
        {
            if (draw.Geometry != null)
            {
                if (p_curinput == 0)
                {
                    // The polyline is created once; later samples only move its second vertex.
                    if (_pline == null)
                    {
                        _pline = new Polyline(2)
                        {
                            Color=br.Style.Color
                        };
                        _pline.SetLayer(br.Style.LayerName);
                        _pline.AddVertexAt(0, pnt1.Point3DTo2D(), 0, 0, 0);
                        _pline.AddVertexAt(1, pnt2.Point3DTo2D(), 0, 0, 0);
                    }
                    else _pline.SetPointAt(1, pnt2.Point3DTo2D());
                    // While the second point is being picked, the preview has no hatch height.
                    br.HatchHeight = 0;                    
                }

                // FormLine is forced to First for the stage-0 preview and then restored, so the
                // stored setting survives.
                var old_line = br.FormLine;
                if (p_curinput == 0) br.FormLine = BreakLinesEnum.First;
                using (BreakBuilder bb = new BreakBuilder(br,_cf,draw.GetBackgroundColor())) {
                    var ents = bb.GetEntities(_pline);
                    for (int i = 0; i < ents.Count; i++) draw.Geometry.Draw(ents[i]);                    
                }
                br.FormLine = old_line;
            }
            return true;
        }

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }
        /// <summary>
        /// With disposing true it unsubscribes and disposes the polyline. Calling it twice is
        /// harmless, since the second call finds a null polyline and removing the handler again
        /// changes nothing.
        /// </summary>
        public void Dispose(bool disposing)
        {
            if (disposing)
            {
                _ed.PointMonitor -= ed_PointMonitor;
                _pline?.Dispose();
            }
            _pline = null;
            
        }
    }
}
