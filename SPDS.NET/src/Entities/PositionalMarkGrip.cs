/*
 * Grip data for a positional mark that carries a GripTypeEnum with its point, defaulting to None.
 */
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Geometry;

namespace SPDS.NET.Entities
{
    public class PositionalMarkGrip : GripData
    {
        public PositionalMarkGrip(Point3d _point, GripTypeEnum _type = GripTypeEnum.None)
        {
            GripPoint = _point;
            PointType = _type;
        }

        public GripTypeEnum PointType { get; set; }
    }
}
