using Autodesk.AutoCAD.DatabaseServices;

namespace Telrarex.Entities
{
    /// <summary>
    /// Allocation range of the older product.
    /// Xdata: only the common [0]..[3] (see EntityWrapper).
    /// </summary>
    public class AllocationRange : EntityWrapper
    {
        public AllocationRange(Entity ent) : base(ent) { }
    }
}
