/*
 * Grip data for break entities. BreakGrip stores a point and a GripTypeEnum role. BreakStretchGrip
 * builds on BreakMoveGrip and draws itself as a triangle turned by the grip's angle: first filled,
 * then outlined in ConstantClass.BorderColor.
 */
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Geometry;
using Autodesk.AutoCAD.GraphicsInterface;

namespace SPDS.NET.Entities
{
    public class BreakGrip : GripData
    {
        public GripTypeEnum PointType { get; set; }
        public BreakGrip(Point3d point, GripTypeEnum type) {
            GripPoint = point;
            PointType = type;
        }
    }
    public class BreakStretchGrip : BreakMoveGrip
    {
        public BreakStretchGrip(Point3d gripPoint, double angle, GripTypeEnum type) : base(gripPoint, angle, type) { }
        
        public override bool ViewportDraw(ViewportDraw wd, ObjectId entid, DrawType type, Point3d? imageGripPoint, int gripSizeInPixels)
        {
            // Returning false without an entity id leaves the grip to be drawn the default way.
            if (entid == ObjectId.Null) return false;
            using (Point3dCollection col = GripGeometryClass.GripTriangle(wd, entid, gripSizeInPixels, GripPoint,_angle))
            {
                wd.SubEntityTraits.FillType = FillType.FillAlways;
                wd.Geometry.Polygon(col);
                // The fill is switched off before the outline pass, so the second Polygon call
                // draws only the border.
                wd.SubEntityTraits.FillType = FillType.FillNever;
                wd.SubEntityTraits.TrueColor = ConstantClass.BorderColor;
                wd.Geometry.Polygon(col);
            }
            return true;
        }
    }    
}
