/*
 * Grip drawn as a square rotated by the angle passed in, filled in the current color and then
 * outlined in ConstantClass.BorderColor. Only the drawing is overridden; hot and move behaviour
 * come from GripData.
 */
using System;

using Autodesk.AutoCAD.Runtime;
using Autodesk.AutoCAD.ApplicationServices;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Geometry;
using Autodesk.AutoCAD.GraphicsInterface;
using Autodesk.AutoCAD.EditorInput;
using Application = Autodesk.AutoCAD.ApplicationServices.Core.Application;

using System.Windows.Forms;
using Keys = System.Windows.Forms.Keys;
using Autodesk.AutoCAD.Interop.Common;



namespace SPDS.NET.Entities
{
    public class DipKeyMoveGripClass : DipKeyGripClass
    {
        /// <summary>
        /// Rotation handed to GripGeometryClass.GripSquare, fixed at construction.
        /// </summary>
        private double angle;

        //constructors

        public DipKeyMoveGripClass(Point3d _point, double _angle, GripTypeEnum _type = GripTypeEnum.None)
            : base(_point, _type)
        {
            GripPoint = _point;
            PointType = _type;
            angle = _angle;
        }

        //methods

        public override bool ViewportDraw(ViewportDraw _wd, ObjectId _entid, DrawType _type, Point3d? _imageGripPoint, Int32 _gripSizeInPixels)
        {
            Point3dCollection vertices = new Point3dCollection();

            vertices = GripGeometryClass.GripSquare(_wd, _entid, _gripSizeInPixels, GripPoint, angle);

            _wd.SubEntityTraits.FillType = FillType.FillAlways;
            _wd.Geometry.Polygon(vertices);

            // The same vertices are drawn a second time, unfilled, so the border lies over the
            // fill. Returning true tells AutoCAD the grip drew itself.
            _wd.SubEntityTraits.FillType = FillType.FillNever;
            _wd.SubEntityTraits.TrueColor = ConstantClass.BorderColor;
            _wd.Geometry.Polygon(vertices);

            return true;
        }
    }
}
