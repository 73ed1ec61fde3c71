using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Geometry;

namespace Telrarex.Entities
{
    /// <summary>
    /// Positional leader of the older product (an MLeader; its leader lines are the arrows).
    /// Xdata after the common [0]..[3] (see EntityWrapper):
    ///   [4] 1070 ArrowHeadType   [5] 1040 ContentsRotation   [6] 1040 TextHeight   [7] 1040 text height of the style
    ///   [8] 1070 TextAlignment (TextAlignmentType)   [9] 1000 MainText   [10] 1000 SecondaryText   [11] 1010 ContentsPosition
    /// </summary>
    public class PositionalLeader : MLeaderWrapper
    {
        public PositionalLeader(MLeader ml) : base(ml) { }

        public ArrowHeadType ArrowHeadType => E<ArrowHeadType>(4);
        public double ContentsRotation => D(5);
        public double TextHeight => D(6);
        public ITextualSubStyle Style => new TextualSubStyle(D(7));
        public TextAlignmentType TextAlignment => E<TextAlignmentType>(8);
        public string MainText => S(9);
        public string SecondaryText => S(10);
        public Point3d ContentsPosition => P(11);

        class TextualSubStyle : ITextualSubStyle
        {
            public TextualSubStyle(double h) { TextHeight = h; }
            public double TextHeight { get; }
        }
    }
}
