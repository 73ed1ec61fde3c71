/*
 * Base grip for revision marks that stores the grip position and a type tag, which is None unless
 * the caller passes one.
 */
namespace SPDS.NET.Entities
{
    using Autodesk.AutoCAD.DatabaseServices;
    using Autodesk.AutoCAD.Geometry;
    
    public class RevisionMarkGrip : GripData
    {
        public RevisionMarkGrip(Point3d _point, GripTypeEnum _type = GripTypeEnum.None)
        {
            GripPoint = _point;

            PointType = _type;
        }

        public GripTypeEnum PointType { get; set; }
    }
}
