/*
 * Grip drawn as a triangle turned by the given angle. It inherits the hot-grip handling of
 * LevelMarkMoveGrip, so dragging it runs the same jig with its own role.
 */
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Geometry;
using Autodesk.AutoCAD.GraphicsInterface;

namespace SPDS.NET.Entities
{
    internal class LevelMarkStretchGrip : LevelMarkMoveGrip
    {
        private readonly double _angle;

        public LevelMarkStretchGrip(Point3d gripPoint, double angle, GripTypeEnum type)
            : base(gripPoint, type)
        {
            _angle = angle;
        }

        public override bool ViewportDraw(ViewportDraw wd, ObjectId entid, DrawType type, Point3d? imageGripPoint,
            int gripSizeInPixels)
        {
            // With no entity id nothing is drawn and false is returned.
            if (entid == ObjectId.Null)
                return false;

            using (var pnts = GripGeometryClass.GripTriangle(wd, entid, gripSizeInPixels, GripPoint, _angle))
            {
                wd.SubEntityTraits.FillType = FillType.FillAlways;
                wd.Geometry.Polygon(pnts);
                wd.SubEntityTraits.FillType = FillType.FillNever;
                wd.SubEntityTraits.TrueColor = ConstantClass.BorderColor;
                wd.Geometry.Polygon(pnts);
            }
            return true;
        }
    }
}
