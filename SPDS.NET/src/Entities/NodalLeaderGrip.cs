/*
 * Base grip for leader grips: a GripData at a given point with a GripTypeEnum role, None by
 * default. The edit grip derives from it.
 */
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.EditorInput;
using Autodesk.AutoCAD.Geometry;
using SPDS.NET.Helpers;
using SPDS.NET.UI.Leaders;

namespace SPDS.NET.Entities
{
    public class NodalLeaderGrip : GripData
    {
        public NodalLeaderGrip(Point3d _point, GripTypeEnum _type = GripTypeEnum.None)
        {
            this.GripPoint = _point;
            this.PointType = _type;
        }

        public GripTypeEnum PointType { get; set; }
    }

}
