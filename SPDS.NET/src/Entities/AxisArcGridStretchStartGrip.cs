/*
 * Draws the grip at the start of an arc axis grid as a filled triangle with a BorderColor outline,
 * turned by the stored angle plus a quarter turn, which is the opposite way from the end grip.
 */
using System;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Geometry;
using AcGi = Autodesk.AutoCAD.GraphicsInterface;
using AcDbEx = Autodesk.AutoCAD.Runtime.Exception;
namespace SPDS.NET.Entities
{
    internal class AxisArcGridStretchStartGrip : AxisGridGrip
    {
        private double _angle;

        /// <summary>
        /// The parameter named _angle hides the field of the same name, so the field is set through
        /// this._angle. GripPoint and PointType are assigned here as well as passed to the base
        /// constructor.
        /// </summary>
        public AxisArcGridStretchStartGrip(Point3d point, double _angle, GripTypeEnum type = GripTypeEnum.None)
            : base(point, type)
        {
            GripPoint = point;
            PointType = type;
            this._angle = _angle;
        }

        public override bool ViewportDraw(AcGi.ViewportDraw wd, ObjectId entid, DrawType type, Point3d? imageGripPoint,
            int gripSizeInPixels)
        {
            // Adding π/2 turns the triangle a quarter turn. For example, an angle of π/2 gives π
            // here, while the end grip gives 0 for the same angle.
            using (var vertex = GripGeometryClass.GripTriangle(wd, entid, gripSizeInPixels, GripPoint, _angle + Math.PI / 2))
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
