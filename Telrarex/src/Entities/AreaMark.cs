using Autodesk.AutoCAD.DatabaseServices;

namespace Telrarex.Entities
{
    /// <summary>
    /// Room (area) mark of the older product.
    /// Xdata after the common [0]..[3] (see EntityWrapper):
    ///   [4] 1000 Number   [5] 1070 Type (AreaMarkType)   [6] 1000 ObjectNomination   [7] 1040 TextHeight   [8] 1000 TextStyleName
    ///   [9] 1000 RoomAssignment   [10] 1000 Explosibility   [11] 1000 FloorType   [12] 1040 MeasurementScale
    /// </summary>
    public class AreaMark : EntityWrapper
    {
        public AreaMark(Entity ent) : base(ent) { }

        public string Number => S(4);
        public AreaMarkType Type => E<AreaMarkType>(5);
        public string ObjectNomination => S(6);
        public double TextHeight => D(7);
        public string TextStyleName => S(8);
        public string RoomAssignment => S(9);
        public string Explosibility => S(10);
        public string FloorType => S(11);
        public double MeasurementScale => D(12);
    }
}
