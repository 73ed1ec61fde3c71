using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Geometry;

namespace Telrarex.Entities
{
    /// <summary>
    /// Nodal leader of the older product (an MLeader pointing from a node outline to its label).
    /// Xdata after the common [0]..[3] (see EntityWrapper): [4] 1010 NodeCenter   [5] 1010 ContentsPosition.
    /// Its first leader line starts on the node's circle (NodeRadius); the first line of its text is the node number.
    /// </summary>
    public class NodalLeader : MLeaderWrapper
    {
        public NodalLeader(MLeader ml) : base(ml) { }

        public Point3d NodeCenter => P(4);
        public Point3d ContentsPosition => P(5);
        public double NodeRadius => NodeCenter.DistanceTo(LeaderStarts(BaseEntity)[0]);
        public string NodeNumber => TextLines[0];
    }
}
