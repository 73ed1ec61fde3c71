using Autodesk.AutoCAD.DatabaseServices;

namespace Telrarex.Entities
{
    /// <summary>
    /// Sheet format (frame) of the older product.
    /// Xdata after the common [0]..[3] (see EntityWrapper):
    ///   [4] 1070 Designation (FormatDesignation)   [5] 1070 Orientation (FormatOrientation)   [6] 1070 Multiplicity   [7] 1000 Surname
    /// </summary>
    public class Format : EntityWrapper
    {
        public Format(Entity ent) : base(ent) { }

        public FormatDesignation Designation => E<FormatDesignation>(4);
        public FormatOrientation Orientation => E<FormatOrientation>(5);
        public int Multiplicity => I(6);
        public string Surname => S(7);
    }
}
