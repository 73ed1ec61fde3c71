/*
 * Base grip for weld-joint polylines. It stores the grip position and a grip type, which
 * subclasses hand to their move jig.
 */
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.GraphicsInterface;
using Autodesk.AutoCAD.Geometry;

namespace SPDS.NET.Entities
{
    public class WeldJointGrip : GripData
    {
        protected readonly GripTypeEnum PointType;
        public WeldJointGrip(Point3d point, GripTypeEnum type = GripTypeEnum.None)
        {
            this.GripPoint = point;
            this.PointType = type;
        }
    }
}
