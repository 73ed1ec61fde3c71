using System;
using Autodesk.AutoCAD.EditorInput;
using Autodesk.AutoCAD.Geometry;
using Polyline = Autodesk.AutoCAD.DatabaseServices.Polyline;

namespace SPDS.NET.Jigs
{
    /// <summary>
    /// Common part of the stretch grips' jigs: a point drag whose result is the distance from the
    /// base point to the cursor measured along a fixed direction. Both keywords are offered, so the
    /// grip can switch between its jigs (callers keep them as AutoCAD's Jig).
    /// </summary>
    public abstract class OffsetJig : DrawJig, IDisposable
    {
        protected readonly Polyline _pline;
        protected readonly Point3d _basePoint;
        protected readonly Vector3d _direction;
        protected Point3d _point;

        protected OffsetJig(Polyline pline, Point3d gripPoint, Point3d basePoint, Vector3d direction)
        {
            _pline = pline;
            _basePoint = basePoint;
            _direction = direction.GetNormal();
            // Until the cursor moves, the offset is that of the grip itself.
            _point = gripPoint;
        }

        /// <summary>
        /// Signed projection of base point -> cursor on the direction: a cursor behind the base
        /// point gives a negative value, a sideways move gives nothing.
        /// </summary>
        public double GetOffset()
        {
            return _basePoint.GetVectorTo(_point).DotProduct(_direction);
        }

        protected override SamplerStatus Sampler(JigPrompts prompts)
        {
            var opts = new JigPromptPointOptions(MainClass.lang.Common.PickNewPoint)
            {
                BasePoint = _basePoint,
                UseBasePoint = true,
                UserInputControls = UserInputControls.GovernedByOrthoMode
            };
            opts.Keywords.Add(MainClass.lang.Common.Length);
            opts.Keywords.Add(MainClass.lang.Common.Lengthen);
            var res = prompts.AcquirePoint(opts);
            // A keyword ends the drag; the grip reads it from the drag result.
            if (res.Status == PromptStatus.Keyword) return SamplerStatus.OK;
            if (res.Status != PromptStatus.OK) return SamplerStatus.Cancel;
            if (_point.DistanceTo(res.Value) < Tolerance.Global.EqualPoint) return SamplerStatus.NoChange;
            _point = res.Value;
            return SamplerStatus.OK;
        }

        public virtual void Dispose()
        {
        }
    }
}
