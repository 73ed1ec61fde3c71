/*
 * Grip data that carries, besides its point, a GripTypeEnum naming the part of a section the grip
 * belongs to.
 */
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.EditorInput;
using Autodesk.AutoCAD.Geometry;

namespace SPDS.NET.Entities
{
    public class SectionGrip:GripData
    {
        public SectionGrip(Point3d point, GripTypeEnum type = GripTypeEnum.None)
        {
            GripPoint = point;
            PointType = type;
        }

        public GripTypeEnum PointType { get; set; }
    }
}
