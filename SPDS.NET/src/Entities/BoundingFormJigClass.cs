/*
 * Drives interactive placement of a boundary form. The caller appends the points picked so far
 * through AppendPoint and switches CurrentInput between two phases. In phase 0, the next vertex
 * follows the cursor from the last appended point. In phase 1, the polyline is rebuilt from the
 * appended points only, and the picked point decides which side of it bf.Side and side take.
 * WorldDraw rebuilds the preview polyline from the points on every frame and draws the builder's
 * entities over it. The finished polyline stays in pline for the caller.
 */
using System.Collections.Generic;
using System.Linq;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.EditorInput;
using Autodesk.AutoCAD.Geometry;
using Autodesk.AutoCAD.Runtime;
using Autodesk.AutoCAD.GraphicsInterface;
using SPDS.NET.Helpers;

namespace SPDS.NET.Entities
{
    public class BoundingFormJigClass : DrawJig
    {
        /// <summary>
        /// The cursor point tracked in phase 0. It is added as a trailing vertex only while phase 0
        /// is active.
        /// </summary>
        internal Point3d pnt_cur;

        private int p_curinput;

        /// <summary>
        /// Points committed so far. In phase 0, Sampler calls pnts.Last(), so at least one point
        /// must be appended before dragging starts.
        /// </summary>
        private List<Point3d> pnts;

        internal Polyline pline;

        internal BoundingFormClass bf;

        internal OrientationSideEnum side;

        /// <summary>
        /// Conversion factor read once in the constructor and passed to each builder created in
        /// WorldDraw.
        /// </summary>
        private readonly double _cf;

        public int CurrentInput
        {
            get
            {
                return p_curinput;
            }
            set
            {
                p_curinput = value;
            }
        }

        internal void AppendPoint(Point3d _pnt)
        {
            pnts.Add(_pnt);
        }

        public BoundingFormJigClass(BoundingFormClass _bf)
        {
            pnts = new List<Point3d>();
            _cf = DatabaseHelper.GetConversionFactor();
            bf = _bf;
        }

        protected override SamplerStatus Sampler(JigPrompts prompts)
        {
            JigPromptPointOptions jppo;
            switch (p_curinput)
            {
                case 0:
                    jppo = new JigPromptPointOptions(MainClass.lang.BoundingForm.PickNextPoint)
                    {
                        BasePoint = pnts.Last(),
                        UseBasePoint = true,
                        UserInputControls = UserInputControls.GovernedByUCSDetect | UserInputControls.GovernedByOrthoMode | UserInputControls.NullResponseAccepted,
                    };
                    var ppr_next = prompts.AcquirePoint(jppo);
                    // An unchanged point returns NoChange, which skips a redraw for the same
                    // cursor position.
                    if (ppr_next.Value.DistanceTo(pnt_cur) < Tolerance.Global.EqualPoint) return SamplerStatus.NoChange;
                    // When the status is not OK, for example on an empty response, pnt_cur keeps
                    // its last value but the sampler still returns OK.
                    if (ppr_next.Status == PromptStatus.OK)
                    {
                        pnt_cur = ppr_next.Value;
                    }
                    return SamplerStatus.OK;
                case 1:
                    jppo = new JigPromptPointOptions(MainClass.lang.BoundingForm.PickSide);
                    var ppr_side = prompts.AcquirePoint(jppo);
                    // Cancelling the side pick cancels the whole jig.
                    if (ppr_side.Status != PromptStatus.OK) return SamplerStatus.Cancel;
                    // The previous preview polyline is disposed before a new one is built from the
                    // committed points, without pnt_cur. The side is then measured against exactly
                    // these points.
                    pline?.Dispose();
                    pline = new Polyline
                    {
                        Color = bf.Style.Color
                    };
                    SupportClass.SetLayer(pline, bf.Style.LayerName);
                    foreach (var pnt in pnts)
                    {
                        pline.AddVertexAt(pline.NumberOfVertices, SupportClass.Point3DTo2D(pnt), 0, 0, 0);
                    }
                    bf.Side = SupportClass.GetSide(ppr_side.Value, pline);
                    side = bf.Side;
                    return SamplerStatus.OK;
            }
            return SamplerStatus.OK;
        }

        /// <summary>
        /// Rebuilds the polyline on every frame instead of editing the previous one. In phase 0,
        /// pnt_cur is appended so the preview includes the segment to the cursor. The polyline is
        /// drawn after the builder's entities.
        /// </summary>
        protected override bool WorldDraw(WorldDraw draw)
        {
            if (draw.Geometry == null) return true;
            pline?.Dispose();
            pline = new Polyline
            {
                Color = bf.Style.Color
            };
            SupportClass.SetLayer(pline, bf.Style.LayerName);
            foreach (var pnt in pnts)
            {
                pline.AddVertexAt(pline.NumberOfVertices, SupportClass.Point3DTo2D(pnt), 0, 0, 0);
            }
            if (p_curinput == 0) pline.AddVertexAt(pline.NumberOfVertices, SupportClass.Point3DTo2D(pnt_cur), 0, 0, 0);
            using (var bfb = new BoundingFormBuilder(bf, _cf))
            {
                var ents = bfb.GetEntities(pline);
                for (var i = 0; i < ents.Count && !draw.RegenAbort; i++)
                {
                    draw.Geometry.Draw(ents[i]);
                }
                draw.Geometry.Draw(pline);
            }

            // Returns false when the regen was aborted partway through drawing.
            return !draw.RegenAbort;
        }
    }
}
