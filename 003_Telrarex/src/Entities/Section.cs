using Autodesk.AutoCAD.DatabaseServices;

namespace Telrarex.Entities
{
    /// <summary>
    /// Section (cut) mark of the older product.
    /// Xdata after the common [0]..[3] (see EntityWrapper):
    ///   [4] 1000 TextStyleName   [5] 1040 TextHeight   [6] 1040 TextHeightSmall   [7] 1000 Prefix   [8] 1000 Number   [9] 1000 SheetNumber
    ///   [10] 1070 Direction (SectionLookDirection)
    /// </summary>
    public class Section : EntityWrapper
    {
        public Section(Entity ent) : base(ent) { }

        public string TextStyleName => S(4);
        public double TextHeight => D(5);
        public double TextHeightSmall => D(6);
        public string Prefix => S(7);
        public string Number => S(8);
        public string SheetNumber => S(9);
        public SectionLookDirection Direction => E<SectionLookDirection>(10);
    }
}
