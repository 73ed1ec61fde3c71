using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Geometry;

namespace Telrarex.Entities
{
    /// <summary>
    /// Multi-text (stage) leader of the older product (an MLeader; its leader lines are the arrows).
    /// Xdata after the common [0]..[3] (see EntityWrapper): [4] 1010 ContentsPosition. Its text holds the texts, one a line.
    /// </summary>
    public class StageLeader : MLeaderWrapper
    {
        public StageLeader(MLeader ml) : base(ml) { }

        public Point3d ContentsPosition => P(4);
        public string[] Texts => TextLines;
    }
}
