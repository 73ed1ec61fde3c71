using Autodesk.AutoCAD.DatabaseServices;

namespace Telrarex.Entities
{
    /// <summary>
    /// Construction mark of a line of the older product.
    /// Xdata after the common [0]..[3] (see EntityWrapper):
    ///   [4] 1000 MainText   [5] 1000 SecondaryText   [6] 1070 TextAlignment (TextAlignmentType)
    /// </summary>
    public class LineConstructionMark : EntityWrapper
    {
        public LineConstructionMark(Entity ent) : base(ent) { }

        public string MainText => S(4);
        public string SecondaryText => S(5);
        public TextAlignmentType TextAlignment => E<TextAlignmentType>(6);
    }
}
