/*
 * Grip data carrying a point and a role tag that the level-mark grip handlers switch on.
 */
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Geometry;

namespace SPDS.NET.Entities
{
    internal class LevelMarkGrip : GripData
    {
        public LevelMarkGrip(Point3d point, GripTypeEnum type = GripTypeEnum.None)
        {
            GripPoint = point;
            PointType = type;
        }

        public GripTypeEnum PointType { get; set; }
    }
}
