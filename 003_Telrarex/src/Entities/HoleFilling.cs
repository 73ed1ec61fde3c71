using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Geometry;

namespace Telrarex.Entities
{
    /// <summary>
    /// Hole filling of the older product: a circle, whose centre and diameter are the hole's.
    /// Xdata: only the common [0]..[3] (see EntityWrapper).
    /// </summary>
    public class HoleFilling : EntityWrapper
    {
        readonly Circle _circle;

        public HoleFilling(Circle c) : base(c) { _circle = c; }

        public Point3d Position => _circle.Center;
        public double Diameter => _circle.Diameter;
    }
}
