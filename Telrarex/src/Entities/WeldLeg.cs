using Autodesk.AutoCAD.DatabaseServices;

namespace Telrarex.Entities
{
    /// <summary>
    /// Weld leg of the older product: a polyline outlining the leg.
    /// Xdata after the common [0]..[3] (see EntityWrapper): [4] 1040 LegLength
    /// </summary>
    public class WeldLeg : EntityWrapper
    {
        public WeldLeg(Polyline pl) : base(pl) { }

        public double LegLength => D(4);
    }
}
