/*
 * Previews a hole-filling symbol being rotated by dragging from a grip point. Sampler records the
 * cursor point in Pnt1. WorldDraw turns the offset from BasePoint to Pnt1 into an added rotation
 * on a new HoleFillingClass built from _hf, then draws the builder's entities for the circle. The
 * constructor subscribes to the editor's PointMonitor and Dispose unsubscribes, so each instance
 * needs disposing once the drag ends.
 */
using System;
using Autodesk.AutoCAD.ApplicationServices.Core;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.EditorInput;
using Autodesk.AutoCAD.Geometry;
using Autodesk.AutoCAD.GraphicsInterface;
using Application = Autodesk.AutoCAD.ApplicationServices.Core.Application;

// ReSharper disable once CheckNamespace;
namespace SPDS.NET.Entities
{
    internal class HoleFillingRotateJig : DrawJig, IDisposable
    {
        private Point3d _pnt1;
        internal Point3d Pnt1;
        private Circle _circle;
        private Point3d _position;
        internal Point3d BasePoint;
        private readonly Editor _ed;
        private readonly double _cf;
        private readonly HoleFillingClass _hf;
        
        public HoleFillingRotateJig(Circle circle, Point3d basePoint, HoleFillingClass hf, double cf, GripTypeEnum gripType)
        {
            _circle = circle;
            BasePoint = basePoint;
            _hf = hf;
            _cf = cf;
            _ed = Application.DocumentManager.MdiActiveDocument.Editor;
            _ed.PointMonitor += ed_PointMonitor;
        }

        public Editor Editor
        {
            get { return _ed; }
        }

        /// <summary>
        /// Returns NoChange when the new point lies within the global equal-point tolerance of the
        /// last one, so WorldDraw is not rerun for a still cursor; _pnt1 and Pnt1 are always set
        /// together.
        /// </summary>
        protected override SamplerStatus Sampler(JigPrompts prompts)
        {
            JigPromptPointOptions opts = new JigPromptPointOptions(MainClass.lang.Common.PickNewPoint)
            {
                UserInputControls = UserInputControls.GovernedByOrthoMode
            };
            PromptPointResult pres = prompts.AcquirePoint(opts);
            if (pres.Status == PromptStatus.OK)
            {
                if (_pnt1.DistanceTo(pres.Value) < Tolerance.Global.EqualPoint)
                    return SamplerStatus.NoChange;
                _pnt1 = pres.Value;
                Pnt1 = pres.Value;
            }
            return SamplerStatus.OK;
        }

        protected override bool WorldDraw(WorldDraw draw)
        {
            if (draw.Geometry != null)
            {
                // A new instance is built from _hf on every redraw, and the drag rotation is added
                // to that instance.
                HoleFillingClass hfCopy = new HoleFillingClass(_hf);
                using (HoleFillingBuilder holeBuilder = new HoleFillingBuilder(hfCopy, _cf))
                {
                    // Uses the same rotation math as HoleFillingRotatingGrip.OnHotGrip. A line
                    // from the origin to (-r,-r), turned by the current rotation, has its end
                    // moved by the drag vector, and the change in its angle is added. With
                    // Rotation 0, r 1 and a drag of (2,0), the end goes from (-1,-1) to (1,-1),
                    // its angle goes from 5π/4 to 7π/4, and Rotation grows by π/2.
                    Vector3d vect = BasePoint.GetVectorTo(Pnt1);
                    using (Line line = new Line(new Point3d(0,0,0), new Point3d(-1 * _circle.Radius ,-1 * _circle.Radius,0)))
                    {
                        line.TransformBy(Matrix3d.Rotation(hfCopy.Rotation, Vector3d.ZAxis, line.StartPoint));
                        double angle = line.Angle;
                        line.EndPoint = new Point3d(line.EndPoint.X + vect.X, line.EndPoint.Y + vect.Y, line.EndPoint.Z + vect.Z);
                        hfCopy.Rotation += line.Angle - angle;
                    }
                    foreach (Entity dr in holeBuilder.GetEntities(_circle))
                    {
                        draw.Geometry.Draw(dr);
                    }
                }
            }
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
