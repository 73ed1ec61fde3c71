/*
 * This jig moves the far end of a crested leader's horizontal line. On each redraw it sets vertex
 * 1 to the cursor's Y at its own X and vertex 2 to the cursor. It then draws the builder's
 * entities for the clone, skipping texts that read "null". The caller copies vertices 1 and 2 back
 * and disposes the clone.
 */
using System;

using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.EditorInput;
using Autodesk.AutoCAD.Geometry;
using Autodesk.AutoCAD.GraphicsInterface;
using SPDS.NET.Helpers;

namespace SPDS.NET.Entities
{
    public class CrestedMoveLeaderEndJig : DrawJig
    {
        internal Point3d lastPnt;
        private CrestedLeaderClass _cl;
        internal Polyline pline;
        public CrestedMoveLeaderEndJig(Polyline pl, CrestedLeaderClass cl)
        {
            _cl = cl;
            // The clone is exposed through the internal field so the grip's OnHotGrip can read its
            // vertices and dispose it.
            pline = (Polyline)pl.Clone();
        }
        protected override SamplerStatus Sampler(JigPrompts prompts)
        {
            JigPromptPointOptions _jigOpts = new JigPromptPointOptions(MainClass.lang.CrestedLeader.PickPoint2)
            {
                UserInputControls = (UserInputControls.GovernedByOrthoMode | UserInputControls.NoNegativeResponseAccepted)
            };
            PromptPointResult ppr = prompts.AcquirePoint(_jigOpts);
            if (ppr.Status == PromptStatus.OK)
            {
                if (lastPnt == ppr.Value)
                {
                    return SamplerStatus.NoChange;
                }
                else
                {
                    lastPnt = ppr.Value;
                }
            }
            return SamplerStatus.OK;
        }
        protected override bool WorldDraw(WorldDraw draw)
        {
            if (draw.Geometry == null)
                return false;
            var pt = pline.GetPoint2dAt(1);
            // Keeping vertex 1's X while taking the cursor's Y keeps segment 1-2 horizontal. For
            // example, vertex 1 at (5,2) and cursor (12,7) give vertex 1 (5,7) and vertex 2
            // (12,7).
            pline.SetPointAt(1, new Point2d(pt.X, lastPnt.Y));
            pline.SetPointAt(2, SupportClass.Point3DTo2D(lastPnt));

            using (CrestedLeaderBuilder builder = new CrestedLeaderBuilder(_cl, DatabaseHelper.GetConversionFactor()))
            {
                var ents = builder.GetEntities(pline);
                for (int i = 0; !draw.RegenAbort && i < ents.Count; i++)
                {
                    Entity ent = ents[i];
                    if (ent is DBText && ((DBText)ent).TextString.Equals("null")) continue;
                    draw.Geometry.Draw(ent);
                }
            }
            return !draw.RegenAbort;
        }
    }

}
