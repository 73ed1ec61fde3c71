using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Geometry;

namespace Telrarex.Entities
{
    /// <summary>
    /// Level mark of the older product (an MLeader): InsertionPoint is the first vertex of its first leader line,
    /// the point whose level is marked.
    /// Xdata after the common [0]..[3] (see EntityWrapper):
    ///   [4] 1010 ContentsPosition   [5] 1040 SymbolHeight   [6] 1040 Value (the level)
    /// </summary>
    public class LevelMark : MLeaderWrapper
    {
        public LevelMark(MLeader ml) : base(ml) { }

        public Point3d InsertionPoint => LeaderStarts(BaseEntity)[0];
        public Point3d ContentsPosition => P(4);
        public double SymbolHeight => D(5);
        public double Value => D(6);
    }
}
