using Autodesk.AutoCAD.DatabaseServices;

namespace Telrarex.Entities
{
    /// <summary>
    /// Weld assembly (joint section symbol) of the older product.
    /// Xdata after the common [0]..[3] (see EntityWrapper):
    ///   [4] 1070 Type (WeldAssemblyType)
    /// </summary>
    public class WeldAssembly : EntityWrapper
    {
        public WeldAssembly(Entity ent) : base(ent) { }

        public WeldAssemblyType Type => E<WeldAssemblyType>(4);
    }
}
