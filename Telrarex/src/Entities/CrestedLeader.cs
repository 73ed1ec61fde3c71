using Autodesk.AutoCAD.DatabaseServices;

namespace Telrarex.Entities
{
    /// <summary>
    /// Crested leader of the older product (an MLeader; its leader lines are the arrows). Its record has 11 entries,
    /// so [4] holds an arrow code: the ArrowHeadType numbers 0 to 9 are those codes.
    /// Xdata after the common [0]..[3]: as TextLeaderWrapper reads it.
    /// </summary>
    public class CrestedLeader : TextLeaderWrapper
    {
        public CrestedLeader(MLeader ml) : base(ml) { }
    }
}
