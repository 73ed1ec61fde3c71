using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Geometry;

namespace Telrarex.Entities
{
    /// <summary>
    /// Break line of the older product, from FirstPoint to SecondPoint.
    /// Xdata after the common [0]..[3] (see EntityWrapper):
    ///   [4] 1010 FirstPoint   [5] 1010 SecondPoint   [6] 1010 OutPoint (where the break sits)   [7] 1010 Skew (a point at the fill height)
    ///   [8] 1070 Type (BreakingType)   [9] 1070 Lines (BreakingLines)   [10] 1070 MaskingType (BreakingMaskingType)
    /// </summary>
    public class Breaking : EntityWrapper
    {
        public Breaking(Entity ent) : base(ent) { }

        public Point3d FirstPoint => P(4);
        public Point3d SecondPoint => P(5);
        public Point3d OutPoint => P(6);
        public Point3d Skew => P(7);
        public BreakingType Type => E<BreakingType>(8);
        public BreakingLines Lines => E<BreakingLines>(9);
        public BreakingMaskingType MaskingType => E<BreakingMaskingType>(10);
    }
}
