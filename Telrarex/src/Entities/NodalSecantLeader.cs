using Autodesk.AutoCAD.DatabaseServices;

namespace Telrarex.Entities
{
    /// <summary>
    /// Nodal secant leader of the older product (an MLeader): its first two leader-line vertices give the secant.
    /// Xdata: only the common [0]..[3] (see EntityWrapper). The first line of its text is the node number.
    /// </summary>
    public class NodalSecantLeader : MLeaderWrapper
    {
        public NodalSecantLeader(MLeader ml) : base(ml) { }

        public string NodeNumber => TextLines[0];
    }
}
