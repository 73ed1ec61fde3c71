using Autodesk.AutoCAD.DatabaseServices;

namespace Telrarex.Entities
{
    /// <summary>
    /// View mark (arrow with the view's name) of the older product.
    /// Xdata after the common [0]..[3]: [4]..[9] as NamedMarkWrapper reads them.
    /// </summary>
    public class View : NamedMarkWrapper
    {
        public View(Entity ent) : base(ent) { }
    }
}
