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
        public HoleFilling(Circle c) : base(c) { }

        public Point3d Position => ((Circle)Entity).Center;
        public double Diameter => ((Circle)Entity).Diameter;
    }
}
