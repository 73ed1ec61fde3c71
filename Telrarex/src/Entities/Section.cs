using Autodesk.AutoCAD.DatabaseServices;

namespace Telrarex.Entities
{
    /// <summary>
    /// Section (cut) mark of the older product.
    /// Xdata after the common [0]..[3]: [4]..[9] as NamedMarkWrapper reads them, then
    ///   [10] 1070 Direction (SectionLookDirection)
    /// </summary>
    public class Section : NamedMarkWrapper
    {
        public Section(Entity ent) : base(ent) { }

        public SectionLookDirection Direction => E<SectionLookDirection>(10);
    }
}
