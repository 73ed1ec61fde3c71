/*
 * Drag jig that edits an existing weld-joint polyline through one of its grips. Sampler stores the
 * cursor in Pnt1. WorldDraw writes the change straight into the polyline it was given, then draws
 * the builder output, skipping texts whose string is "null". MainStart moves vertex _index to the
 * cursor. MainMid shifts vertex _index and the next vertex by the offset from the grip's base
 * point. SecondMid sets the bulge at _index from an arc through StartPoint, Pnt1 and EndPoint.
 * Dispose unhooks the PointMonitor handler.
 */
using Autodesk.AutoCAD.ApplicationServices;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.EditorInput;
using Autodesk.AutoCAD.Geometry;
using Autodesk.AutoCAD.GraphicsInterface;
using SPDS.NET.Helpers;
using System;
using System.Linq;

using Polyline = Autodesk.AutoCAD.DatabaseServices.Polyline;

namespace SPDS.NET.Entities
{
    internal class WeldJointMoveJig : DrawJig, IDisposable
    {
        private Point3d _pnt1;
        /// <summary>
        /// _pnt1 is only used for change detection. Pnt1 is what WorldDraw reads.
        /// </summary>
        internal Point3d Pnt1;
        private Polyline _pline;
        private Point3d _position;
        private readonly Editor _ed;
        private readonly double _cf;
        public Editor Editor => this._ed;
        readonly WeldJointClass _spds;
        private Point3d _basePoint;
        private readonly GripTypeEnum _gripType;
        private readonly int _index;
        public Point3d StartPoint;
        public Point3d EndPoint;

        public WeldJointMoveJig(Polyline pline, int index, WeldJointClass spds, double cf, Point3d basePoint,
            GripTypeEnum gripType)
        {
            _pline = pline;
            _basePoint = basePoint;
            _gripType = gripType;
            _spds = spds;
            _cf = cf;
            _index = index;
            // The segment ends are captured once, so MainMid offsets always apply to the original
            // positions instead of accumulating. For example, segment (0,0)–(10,0), base (5,0) and
            // cursor (5,2) give vec (0,2) and vertices (0,2) and (10,2). StartPoint and EndPoint
            // are set here only for MainMid.
            if (_gripType == GripTypeEnum.MainMid)
            {
                StartPoint = _pline.GetPoint3dAt(_index);
                EndPoint = _pline.GetPoint3dAt(_index + 1);
            }

            _ed = Application.DocumentManager.MdiActiveDocument.Editor;
            _ed.PointMonitor += ed_PointMonitor;
        }

        protected override SamplerStatus Sampler(JigPrompts prompts)
        {
            var opt = new JigPromptPointOptions(MainClass.lang.Common.PickNewPoint)
            {
                UserInputControls = UserInputControls.GovernedByUCSDetect
            };
            var res = prompts.AcquirePoint(opt);
            if (res.Status == PromptStatus.OK)
            {
                // Moves within the global equal-point tolerance report NoChange, so the polyline
                // is not rewritten.
                if (_pnt1.DistanceTo(res.Value) < Tolerance.Global.EqualPoint) return SamplerStatus.NoChange;
                this._pnt1 = res.Value;
                this.Pnt1 = res.Value;
            }
            return SamplerStatus.OK;
        }

        protected override bool WorldDraw(WorldDraw draw)
        {
            if (draw.Geometry != null)
            {
                // Each frame builds from a fresh copy of the weld settings.
                var spds = new WeldJointClass(this._spds);
                using (var builder = new WeldJointBuilder(spds, _cf))
                {
                    var vec = _basePoint.GetVectorTo(Pnt1);
                    switch (_gripType)
                    {
                        case GripTypeEnum.MainStart:
                            _pline.SetPointAt(_index, Pnt1.Point3DTo2D());
                            break;
                        case GripTypeEnum.MainMid:
                            _pline.SetPointAt(_index, (StartPoint + vec).Point3DTo2D());
                            _pline.SetPointAt(_index + 1, (EndPoint + vec).Point3DTo2D());
                            break;
                        case GripTypeEnum.SecondMid:
                            using (var arc = new CircularArc3d(StartPoint, Pnt1, EndPoint))
                            using (var oldLine = new Line(StartPoint, EndPoint))
                            {
                                var oldVector = _basePoint.GetVectorTo(oldLine.GetClosestPointTo(_basePoint, true));
                                var newVector = Pnt1.GetVectorTo(oldLine.GetClosestPointTo(Pnt1, true));
                                // refAng is the reference vector's angle in the arc's plane. It is
                                // added to the start and end angles to build an Arc with the same
                                // sweep, whose bulge is then taken in the direction given by
                                // Clockwise.
                                var refAng =
                                    arc.ReferenceVector.AngleOnPlane(new Plane(arc.Center, arc.Normal));
                                using (var testArc = new Arc(
                                    arc.Center,
                                    arc.Normal,
                                    arc.Radius,
                                    arc.StartAngle + refAng,
                                    arc.EndAngle + refAng))
                                {
                                    _pline.SetBulgeAt(_index, testArc.GetBulge(StartPoint.Clockwise(Pnt1, EndPoint)));
                                }
                            }
                            break;
                    }

                    foreach (var ent in builder.GetEntities(_pline).Where(i =>
                            !(i is DBText) || !((DBText) i).TextString.Equals("null")))
                        draw.Geometry.Draw(ent);
                }
            }
            // Always reports success, even if the regen was aborted.
            return true;
        }

        private void ed_PointMonitor(object sender, PointMonitorEventArgs e)
        {
            _position = e.Context.ComputedPoint;
        }

        public void Dispose()
        {
            _ed.PointMonitor -= ed_PointMonitor;
        }
    }
}
