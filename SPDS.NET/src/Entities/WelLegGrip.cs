/*
 * Base grip for weld leg grips: it stores where the grip sits and a type tag that subclasses read
 * back.
 */
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Geometry;

namespace SPDS.NET.Entities
{
    public class WelLegGrip : GripData
    {
        public WelLegGrip(Point3d _point, GripTypeEnum _type = GripTypeEnum.None)
        {
            GripPoint = _point;
            PointType = _type;
        }

        public GripTypeEnum PointType { get; set; }
    }
}
