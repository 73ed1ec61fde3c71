/*
 * Previews a nodal secant leader while one of its grips is dragged. Sampler records each new
 * cursor point in Pnt1. WorldDraw then changes the polyline it was given and the jig's copy of the
 * leader data according to the grip type, rebuilds the leader with NodalSecantLeaderBuilder and
 * draws it. The polyline is edited in place, so the caller's transaction decides whether the edits
 * last. The constructor subscribes to the editor's PointMonitor event and Dispose unsubscribes, so
 * the jig must be disposed after the drag.
 */
using System;
using Autodesk.AutoCAD.ApplicationServices.Core;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.EditorInput;
using Autodesk.AutoCAD.Geometry;
using Autodesk.AutoCAD.GraphicsInterface;
using System.Linq;
using SPDS.NET.Helpers;

namespace SPDS.NET.Entities
{
    internal class NodalSecantLeaderMoveJig : DrawJig, IDisposable
    {
        private Point3d _pnt1;
        internal Point3d Pnt1;
        private Polyline _pline;
        private Point3d _position;
        private readonly Editor _ed;

        private readonly double _cf;

        private readonly NodalSecantLeaderClass _spds;
        private Point3d _basePoint;
        private Point3d _startPoint;
        private Point3d _endPoint;
        private readonly GripTypeEnum _gripType;

        public NodalSecantLeaderMoveJig(Polyline pline, NodalSecantLeaderClass spds, double cf, Point3d basePoint, GripTypeEnum gripType)
        {
            _pline = pline;
            _basePoint = basePoint;
            _startPoint = pline.StartPoint;
            // Outer end of the hatch, HatchOffset along the axis from the start. For start (0,0),
            // end (10,0) and HatchOffset 5, this is (5,0). It stays fixed while the start is
            // dragged.
            _endPoint = _startPoint + _startPoint.GetVectorTo(pline.EndPoint).GetNormal()*spds.HatchOffset;
            _gripType = gripType;

            // A copy, so dragging never changes the caller's leader data; the caller reads the
            // results through NodalSecantLeader.
            _spds = new NodalSecantLeaderClass(spds);
            _cf = cf;

            _ed = Application.DocumentManager.MdiActiveDocument.Editor;
            _ed.PointMonitor += ed_PointMonitor;
        }

        public Editor Editor
        {
            get { return _ed; }
        }

        public NodalSecantLeaderClass NodalSecantLeader
        {
            get { return _spds; }
        }

        protected override SamplerStatus Sampler(JigPrompts prompts)
        {
            var pr = prompts.AcquirePoint(new JigPromptPointOptions(MainClass.lang.Common.PickNewPoint)
            {
                UserInputControls = UserInputControls.GovernedByUCSDetect
            });

            if (pr.Status == PromptStatus.OK)
            {
                // A point within the global equal-point tolerance of the last one returns
                // NoChange, so the preview is not redrawn when the cursor has not moved.
                if (_pnt1.DistanceTo(pr.Value) < Tolerance.Global.EqualPoint)
                {
                    return SamplerStatus.NoChange;
                }

                _pnt1 = pr.Value;
                Pnt1 = pr.Value;
            }
            return SamplerStatus.OK;
        }

        protected override bool WorldDraw(WorldDraw draw)
        {
            if (draw.Geometry != null)
            {
                using (var builder = new NodalSecantLeaderBuilder(_spds, _cf))
                {
                    switch (_gripType)
                    {
                        // Moving the start keeps the outer hatch end fixed. Vertex 0 goes to the
                        // cursor, vertex 1 goes one unit toward _endPoint, and the offset becomes
                        // the remaining distance. With _endPoint (5,0) and the cursor at (1,0),
                        // the vertices become (1,0) and (2,0) and HatchOffset becomes 4.
                        case GripTypeEnum.MainStart:
                            //First point
                            _pline.SetPointAt(0, SupportClass.Point3DTo2D(Pnt1));
                            //Secant point
                            _pline.SetPointAt(1, SupportClass.Point3DTo2D(Pnt1 + Pnt1.GetVectorTo(_endPoint).GetNormal()));
                            _spds.HatchOffset = Pnt1.GetVectorTo(_endPoint).Length;
                            break;
                        // Keeps the start and turns the axis toward the cursor. HatchOffset
                        // becomes the distance from start to cursor, for example 3 for a cursor at
                        // (3,0) with the start at (0,0).
                        case GripTypeEnum.MainEnd:
                            var basePnt = _pline.StartPoint;
                            var vec = basePnt.GetVectorTo(Pnt1);
                            _pline.SetPointAt(1, SupportClass.Point3DTo2D(_pline.StartPoint + vec.GetNormal()));
                            _spds.HatchOffset = vec.Length;
                            break;
                        // Projects the cursor onto the extended axis by intersecting it with a
                        // 10-unit line through the cursor, rotated to be perpendicular to the
                        // axis. If there is no intersection, or the projection is not ahead of the
                        // start, the leader length is left unchanged.
                        case GripTypeEnum.Text1:
                            using (var tline = new Line(_pline.StartPoint, _pline.EndPoint))
                            {
                                using (var pline = new Line(Pnt1, SupportClass.Point3dIncrease(Pnt1, 10, 0, 0)))
                                {
                                    pline.TransformBy(Matrix3d.Rotation(tline.Angle + Math.PI / 2, Vector3d.ZAxis, Pnt1));
                                    using (var pnt3dCol = SupportClass.Intersections(tline, pline, Intersect.ExtendBoth))
                                    {
                                        if (pnt3dCol.Count == 0)
                                        {
                                            break;
                                        }

                                        var startPnt = pnt3dCol[0];

                                        var direction = _pline.StartPoint.GetVectorTo(_pline.EndPoint).GetNormal();

                                        basePnt = _pline.StartPoint;

                                        if (!direction.IsCodirectionalTo(basePnt.GetVectorTo(startPnt)))
                                        {
                                            break;
                                        }
                                        var hatchOuterPoint = _pline.StartPoint + direction*_spds.HatchOffset;
                                        var leaderDir = hatchOuterPoint.GetVectorTo(startPnt);

                                        // The length is measured from the outer hatch end and
                                        // stored divided by the scale. It is only accepted when it
                                        // exceeds (HatchOut + OffsetLeader) times the scale. With
                                        // start (0,0), axis along X, HatchOffset 5, cursor (20,3)
                                        // and Scale 1, the projection is (20,0), so LeaderLen
                                        // becomes 15 if HatchOut + OffsetLeader is below 15.
                                        if (leaderDir.Length > (_spds.HatchOut+_spds.OffsetLeader)*builder.Scale)
                                        {
                                            _spds.LeaderLen = leaderDir.Length/builder.Scale;
                                        }
                                    }
                                }
                            }
                            break;
                        // Shifts the whole axis sideways and keeps its direction. Only the
                        // cursor's offset across the axis is applied: the shift is the vector from
                        // the original grip point to its closest point on a parallel line through
                        // the cursor. With the axis along X, the grip at (3,0) and the cursor at
                        // (7,2), the shift is (0,2), so the start moves from (0,0) to (0,2).
                        case GripTypeEnum.MarkerMove:
                            var direction2 = _pline.StartPoint.GetVectorTo(_pline.EndPoint).GetNormal();
                            using (var tline = new Line(Pnt1, Pnt1 + direction2))
                            {
                                var pointdiff = _basePoint.GetVectorTo(tline.GetClosestPointTo(_basePoint,true));

                                _pline.SetPointAt(0, SupportClass.Point3DTo2D(_startPoint + pointdiff));
                                _pline.SetPointAt(1, SupportClass.Point3DTo2D(_pline.StartPoint + direction2));
                            }
                            break;
                    }

                    // Entities are rebuilt from the edited polyline on every redraw. Text entities
                    // whose string is "null" are not drawn.
                    var entities = builder.GetEntities(_pline);

                    foreach (var item in entities.Where(i => !(i is DBText) || !((DBText)i).TextString.Equals("null")))
                        draw.Geometry.Draw(item);
                }
            }
            return true;
        }

        private void ed_PointMonitor(object sender, PointMonitorEventArgs e)
        {
            _position = e.Context.ComputedPoint;
        }

        /// <summary>
        /// Removes the PointMonitor handler added in the constructor.
        /// </summary>
        public void Dispose()
        {
            _ed.PointMonitor -= ed_PointMonitor;
        }
    }
}
