using Autodesk.AutoCAD.DatabaseServices;

namespace Telrarex.Entities
{
    /// <summary>
    /// Chain leader of the older product (an MLeader; its leader lines are the arrows along one line).
    /// Xdata after the common [0]..[3]: as TextLeaderWrapper reads it.
    /// </summary>
    public class ChainLeader : TextLeaderWrapper
    {
        public ChainLeader(MLeader ml) : base(ml) { }
    }
}
