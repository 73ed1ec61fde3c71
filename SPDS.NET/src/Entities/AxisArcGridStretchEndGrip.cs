/*
 * Draws the grip at the end of an arc axis grid as a filled triangle with a BorderColor outline,
 * turned by the stored angle minus a quarter turn.
 */
using System;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Geometry;
using AcGi = Autodesk.AutoCAD.GraphicsInterface;
using AcDbEx = Autodesk.AutoCAD.Runtime.Exception;
namespace SPDS.NET.Entities
{
    internal class AxisArcGridStretchEndGrip : AxisGridGrip
    {
        /// <summary>
        /// Angle in radians supplied by whoever creates the grip. The triangle uses this angle
        /// minus π/2, while the start grip uses plus π/2, so at the same angle the two triangles
        /// are half a turn apart.
        /// </summary>
        private readonly double _angle;

        public AxisArcGridStretchEndGrip(Point3d point, double angle, GripTypeEnum type = GripTypeEnum.None)
            : base(point, type)
        {
            _angle = angle;
        }

        public override bool ViewportDraw(AcGi.ViewportDraw wd, ObjectId entid, DrawType type, Point3d? imageGripPoint,
            int gripSizeInPixels)
        {
            using (var vertex = GripGeometryClass.GripTriangle(wd, entid, gripSizeInPixels, GripPoint, _angle - Math.PI / 2))
            {
                wd.SubEntityTraits.FillType = AcGi.FillType.FillAlways;
                wd.Geometry.Polygon(vertex);
                wd.SubEntityTraits.FillType = AcGi.FillType.FillNever;
                wd.SubEntityTraits.TrueColor = ConstantClass.BorderColor;
                wd.Geometry.Polygon(vertex);
            }
            return true;
        }
    }
}
