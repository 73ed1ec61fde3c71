/*
 * This jig drags one arrow tip of a crested leader. On each redraw it removes the tip matching the
 * tracked position and adds the cursor point. It then rebuilds the leaders from vertex 1, copies
 * the main leader's vertices onto the cloned polyline and rewrites the arrow vectors relative to
 * the new vertex 0. Commit then copies the clone's three vertices onto the real polyline.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.EditorInput;
using Autodesk.AutoCAD.Geometry;
using Autodesk.AutoCAD.GraphicsInterface;
using SPDS.NET.Helpers;

namespace SPDS.NET.Entities
{
    internal sealed class CrestedMoveArrowJig : CrestedLeaderJig
    {
        /// <summary>
        /// This is the absolute position of the arrow being dragged. It starts at the grip point
        /// and is set to the cursor after each redraw, so the next redraw can find the arrow again.
        /// </summary>
        private Point3d _arrowPoint;
        readonly double _cf;
        public CrestedMoveArrowJig(Polyline pl, Point3d gripPoint, CrestedLeaderClass cl) : base(cl)
        {
            // The clone is edited on every redraw, so the database polyline changes only in
            // Commit.
            pline = (Polyline)pl.Clone();
            CurrentInput = CrestedLeaderJigInputEnum.Arrrows;
            _arrowPoint = gripPoint;
            _cf = DatabaseHelper.GetConversionFactor();
        }
        public override void Commit(Polyline pl)
        {
            // ReSharper disable once PossibleNullReferenceException
            pl.SetPointAt(0, pline.GetPoint2dAt(0));
            pl.SetPointAt(1, pline.GetPoint2dAt(1));
            pl.SetPointAt(2, pline.GetPoint2dAt(2));
        }
        public override void CommitLastPoint()
        {

        }
        protected override SamplerStatus Sampler(JigPrompts prompts)
        {
            JigPromptPointOptions _jigOpts = new JigPromptPointOptions(MainClass.lang.CrestedLeader.PickPoint3)
            {
                UserInputControls = (UserInputControls.GovernedByOrthoMode | UserInputControls.NoNegativeResponseAccepted)
            };
            PromptPointResult ppr = prompts.AcquirePoint(_jigOpts);
            if (ppr.Status == PromptStatus.OK)
            {
                // An unchanged cursor returns NoChange, which skips a redraw. Any non-OK prompt
                // status still returns OK.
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
            List<Polyline> polylines = null;
            try
            {
                using (CrestedLeaderBuilder builder = new CrestedLeaderBuilder(_cl, _cf))
                {
                    var arrowPoints = builder.GetArrowPoints(pline);
                    // Only the first arrow within Tolerance.Global.EqualPoint of the tracked
                    // position is removed. If none matches, the cursor point is added as an extra
                    // arrow.
                    foreach (var pt in arrowPoints.Where(pt =>
                        Math.Abs(pt.X - _arrowPoint.X) < Tolerance.Global.EqualPoint &&
                        Math.Abs(pt.Y - _arrowPoint.Y) < Tolerance.Global.EqualPoint))
                    {
                        arrowPoints.Remove(pt);
                        break;
                    }
                    arrowPoints.Add(lastPnt.Point3DTo2D());
                    // The rebuilt leaders come back ordered by side: the leftmost is the main one
                    // for Right orientation, the last one otherwise.
                    polylines = builder.BuildCrestedLeader(pline.GetPoint2dAt(1), arrowPoints, _cl.LeaderAngle, _cl.Orientation);
                    var dummyPl =
                        _cl.Orientation == OrientationSideEnum.Rigth ? polylines[0] : polylines[polylines.Count - 1];
                    pline.SetPointAt(0, dummyPl.GetPoint2dAt(0));
                    pline.SetPointAt(1, dummyPl.GetPoint2dAt(1));
                    pline.SetPointAt(2, dummyPl.GetPoint2dAt(2));
                    var pt0 = pline.GetPoint2dAt(0);
                    _cl.ArrowPoints.Clear();
                    // Zero-length vectors are dropped, so an arrow placed exactly on vertex 0
                    // leaves the data. For example, vertex 0 at (10,0) and a tip at (14,3) store
                    // (4,3).
                    _cl.ArrowPoints.AddRange(arrowPoints.Select(i => pt0.GetVectorTo(i)).Where(i => i.Length > 0));
                    _arrowPoint = lastPnt;
                    var ents = builder.GetEntities(pline);
                    for (int i = 0; !draw.RegenAbort && i < ents.Count; i++)
                    {
                        Entity ent = ents[i];
                        if (ent is DBText && ((DBText)ent).TextString.Equals("null")) continue;
                        draw.Geometry.Draw(ent);
                    }
                }
            }
            finally
            {
                // The rebuilt leaders are only read for coordinates. They are disposed even if
                // building or drawing throws.
                polylines?.ForEach(i => i.Dispose());
            }
            return !draw.RegenAbort;
        }
    }
}
