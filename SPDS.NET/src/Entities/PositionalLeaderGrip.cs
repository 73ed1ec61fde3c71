/*
 * Grip data holding a point plus a GripTypeEnum value that tells leader grips apart; the type
 * defaults to None.
 */
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Geometry;

namespace SPDS.NET.Entities
{
    public class PositionalLeaderGrip : GripData
    {
        public PositionalLeaderGrip(Point3d point, GripTypeEnum type = GripTypeEnum.None)
        {
            GripPoint = point;
            PointType = type;
        }
        public GripTypeEnum PointType { get; set; }
    }
}
