using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Geometry;

namespace Telrarex.Entities
{
    /// <summary>
    /// Node mark of the older product (an MLeader holding a circled node name over a sheet name).
    /// Xdata after the common [0]..[3] (see EntityWrapper):
    ///   [4] 1010 MarkPosition (centre of the mark)   [5] 1040 MarkSize (its diameter)
    ///   [6] 1000 NodeName   [7] 1000 SheetName   [8] 1040 TextHeight   [9] 1040 TextHeightSmall
    /// </summary>
    public class NodeMark : MLeaderWrapper
    {
        public NodeMark(MLeader ml) : base(ml) { }

        public Point3d MarkPosition => P(4);
        public double MarkSize => D(5);
        public string NodeName => S(6);
        public string SheetName => S(7);
        public double TextHeight => D(8);
        public double TextHeightSmall => D(9);
    }
}
