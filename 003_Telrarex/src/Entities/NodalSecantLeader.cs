using Autodesk.AutoCAD.DatabaseServices;

namespace Telrarex.Entities
{
    /// <summary>
    /// Nodal secant leader of the older product (an MLeader): its first two leader-line vertices give the secant.
    /// Xdata: only the common [0]..[3] (see EntityWrapper).
    /// </summary>
    public class NodalSecantLeader : MLeaderWrapper
    {
        public NodalSecantLeader(MLeader ml) : base(ml) { }
    }
}
