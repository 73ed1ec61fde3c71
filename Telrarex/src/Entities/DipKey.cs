using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Geometry;

namespace Telrarex.Entities
{
    /// <summary>
    /// Slope (dip) key of the older product (an MLeader; its first leader line starts at the arrow).
    /// Xdata after the common [0]..[3] (see EntityWrapper):
    ///   [4] 1070 IsOnPlan (0/1)   [5] 1010 ProjectionPoint   [6] 1010 ContentsPosition   [7] 1040 ArrowHeadSize
    ///   [8] 1070 Precision   [9] 1070 Units (DipKeyUnits)   [10] 1070 Conicity (0/1)
    /// </summary>
    public class DipKey : MLeaderWrapper
    {
        public DipKey(MLeader ml) : base(ml) { }

        public bool IsOnPlan => B(4);
        public Point3d ProjectionPoint => P(5);
        public Point3d ContentsPosition => P(6);
        public double ArrowHeadSize => D(7);
        public int Precision => I(8);
        public DipKeyUnits Units => E<DipKeyUnits>(9);
        public bool Conicity => B(10);
    }
}
