/*
 * Drag jig used by the move grips. Each sample records the cursor point in Pnt1. Each redraw
 * rebuilds the mark from the stored data, applies the edit for the grip type to the polyline or to
 * the point offsets, and draws the builder's entities. The jig subscribes to the editor's point
 * monitor when it is constructed, so it must be disposed to unsubscribe.
 */
namespace SPDS.NET.Entities
{
    using Autodesk.AutoCAD.DatabaseServices;
    using Autodesk.AutoCAD.EditorInput;
    using Autodesk.AutoCAD.Geometry;
    using Autodesk.AutoCAD.GraphicsInterface;
    using Autodesk.AutoCAD.ApplicationServices;
    using System;
    using System.Linq;
    using Polyline = Autodesk.AutoCAD.DatabaseServices.Polyline;
    
    internal class RevisionMarkMoveJig : DrawJig, IDisposable
    {
        private Point3d _pnt1;
        internal Point3d Pnt1;
        private Polyline _pline;
        private Point3d _position;
        private readonly Editor _ed;
        private readonly double _cf;
        private readonly RevisionMarkClass _spds;
        private Point3d _basePoint;
        /// <summary>
        /// The end point is captured before any preview edits, and offsets are rebased from it when
        /// the end moves.
        /// </summary>
        private Point3d _endPoint;
        private readonly GripTypeEnum _gripType;
        private readonly int _index;

        public RevisionMarkMoveJig(Polyline pline, RevisionMarkClass spds, double cf, Point3d basePoint, GripTypeEnum gripType, int index)
        {
            _pline = pline;
            _basePoint = basePoint;
            _endPoint = pline.EndPoint;
            _gripType = gripType;
            _index = index;
            _spds = spds;
            _cf = cf;
            _ed = Application.DocumentManager.MdiActiveDocument.Editor;
            _ed.PointMonitor += ed_PointMonitor;
        }

        public Editor Editor => _ed;

        protected override SamplerStatus Sampler(JigPrompts prompts)
        {
            // No base point is set, so no rubber band is drawn, but ortho mode still governs the
            // pick.
            JigPromptPointOptions jppo = new JigPromptPointOptions(MainClass.lang.Common.PickNewPoint)
            {
                UserInputControls = UserInputControls.GovernedByOrthoMode
            };

            PromptPointResult ppr = prompts.AcquirePoint(jppo);

            if (ppr.Status == PromptStatus.OK)
            {
                // A point within tolerance of the last accepted one returns NoChange and skips a
                // redraw.
                if (_pnt1.DistanceTo(ppr.Value) < Tolerance.Global.EqualPoint)
                {
                    return SamplerStatus.NoChange;
                }

                _pnt1 = ppr.Value;
                // Pnt1 takes the prompt value, and callers
                // read the final position from it.
                Pnt1 = ppr.Value;
            }

            return SamplerStatus.OK;
        }

        protected override bool WorldDraw(WorldDraw draw)
        {
#pragma warning disable 0252
            if (draw.Geometry != null)
            {
                // A new mark object is built from _spds on every redraw before the edit is
                // applied.
                RevisionMarkClass rev = new RevisionMarkClass(_spds);
#pragma warning restore 0252
                using (RevisionMarkBuilder rmb = new RevisionMarkBuilder(rev, _cf))
                {
                    switch (_gripType)
                    {
                        case GripTypeEnum.MainStart:
                            // Start and end edits go straight to the polyline passed in, which the
                            // grip has opened for write.
                            _pline.SetPointAt(0, Pnt1.Point3DTo2D());
                            break;
                        case GripTypeEnum.MainMid:
                            // условие, чтобы выходил вектор от начальной точки
                            rev.Points[_index] = _pline.EndPoint.GetVectorTo(Pnt1);
                            break;
                        case GripTypeEnum.MainEnd:
                            _pline.SetPointAt(1, Pnt1.Point3DTo2D());

                            // This is the same rebase the grip applies after the drag: each
                            // absolute point is found from the original end and then made relative
                            // to the moved end, so the arrow points stay fixed on screen.
                            for (int i = 0; i < rev.Points.Count; i++)
                            {
                                Point3d p = _endPoint + rev.Points[i];
                                rev.Points[i] = _pline.EndPoint.GetVectorTo(p);
                            }
                            break;
                    }

                    // Text parts whose string is literally "null" are filtered out.
                    foreach (var entity in rmb.GetEntities(_pline).Where(i => !(i is DBText) || !((DBText)i).TextString.Equals("null")))
                    {
                        draw.Geometry.Draw(entity);
                    }
                }
            }

            return true;
        }

        void ed_PointMonitor(object sender, PointMonitorEventArgs e)
        {
            // Records the computed cursor point on every pointer move.
            _position = e.Context.ComputedPoint;
        }

        public void Dispose()
        {
            // Unsubscribing here stops the handler from running after the drag.
            _ed.PointMonitor -= ed_PointMonitor;
        }
    }
}
