using Autodesk.AutoCAD.DatabaseServices;

namespace Telrarex.Entities
{
    /// <summary>
    /// End marker (line end symbols) of the older product.
    /// Xdata after the common [0]..[3] (see EntityWrapper):
    ///   [4] 1070 StartType (EndMarkerType)   [5] 1070 EndType (EndMarkerType)   [6..9] 1040 A1, A2, B1, B2
    /// </summary>
    public class EndMarker : EntityWrapper
    {
        public EndMarker(Entity ent) : base(ent) { }

        public EndMarkerType StartType => E<EndMarkerType>(4);
        public EndMarkerType EndType => E<EndMarkerType>(5);
        public double A1 => D(6);
        public double A2 => D(7);
        public double B1 => D(8);
        public double B2 => D(9);
    }
}
