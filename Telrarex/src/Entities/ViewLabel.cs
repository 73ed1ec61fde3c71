using Autodesk.AutoCAD.DatabaseServices;

namespace Telrarex.Entities
{
    /// <summary>
    /// Label of a view or section (its title on the drawing) of the older product.
    /// Xdata after the common [0]..[3]: [4]..[9] as NamedMarkWrapper reads them, then
    ///   [10] 1070 IsSectionLabel (0/1)
    /// </summary>
    public class ViewLabel : NamedMarkWrapper
    {
        public ViewLabel(Entity ent) : base(ent) { }

        public bool IsSectionLabel => B(10);
    }
}
