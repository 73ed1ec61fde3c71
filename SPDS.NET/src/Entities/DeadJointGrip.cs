/*
 * Base grip for joint polylines that holds its point and a PointType, which the move grip uses to
 * pick the vertex it drags.
 */
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Geometry;

namespace SPDS.NET.Entities
{
    public class DeadJointGrip : GripData
    {
        public DeadJointGrip(Point3d point, GripTypeEnum type = GripTypeEnum.None)
        {
            GripPoint = point;
            PointType = type;
        }
        public GripTypeEnum PointType { get; set; }
    }
}
