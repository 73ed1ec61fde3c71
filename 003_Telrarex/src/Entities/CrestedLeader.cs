using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Geometry;

namespace Telrarex.Entities
{
    /// <summary>
    /// Crested leader of the older product (an MLeader; its leader lines are the arrows). Its record has 11 entries,
    /// so [4] holds an arrow code: the ArrowHeadType numbers 0 to 9 are those codes.
    /// Xdata after the common [0]..[3] (see EntityWrapper):
    ///   [4] 1070 ArrowHeadType   [5] 1040 ContentsRotation   [6] 1040 ArrowHeadSize   [7] 1070 TextAlignment (TextAlignmentType)
    ///   [8] 1000 MainText   [9] 1000 SecondaryText   [10] 1010 ContentsPosition
    /// </summary>
    public class CrestedLeader : MLeaderWrapper
    {
        public CrestedLeader(MLeader ml) : base(ml) { }

        public ArrowHeadType ArrowHeadType => E<ArrowHeadType>(4);
        public double ContentsRotation => D(5);
        public double ArrowHeadSize => D(6);
        public TextAlignmentType TextAlignment => E<TextAlignmentType>(7);
        public string MainText => S(8);
        public string SecondaryText => S(9);
        public Point3d ContentsPosition => P(10);
    }
}
