/*
 * Draws the move grip of an end-marker polyline as a square turned by the angle given at
 * construction. The square is filled first and then outlined in the border color.
 */
using Autodesk.AutoCAD.ApplicationServices.Core;
using Autodesk.AutoCAD.DatabaseServices;
using static Autodesk.AutoCAD.DatabaseServices.GripData;
using Autodesk.AutoCAD.GraphicsInterface;



namespace SPDS.NET.Entities {
    public class EndMarkerMoveGripClass : EndMarkerGripClass {
        double angle;
        public EndMarkerMoveGripClass(Autodesk.AutoCAD.Geometry.Point3d _point, double _angle, GripTypeEnum _type = GripTypeEnum.None)
            : base(_point, _type) {
            GripPoint = _point;
            PointType = _type;
            angle = _angle;
        }

        public override bool ViewportDraw(ViewportDraw _wd, Autodesk.AutoCAD.DatabaseServices.ObjectId _entid, DrawType _type, Autodesk.AutoCAD.Geometry.Point3d? _imageGripPoint, int _gripSizeInPixels) {
            Autodesk.AutoCAD.Geometry.Point3dCollection PtsCol = new Autodesk.AutoCAD.Geometry.Point3dCollection();
            // GripSquare builds the square's corners at GripPoint, rotated by angle.
            PtsCol = GripGeometryClass.GripSquare(_wd, _entid, _gripSizeInPixels, GripPoint, angle);
            _wd.SubEntityTraits.FillType = FillType.FillAlways;
            _wd.Geometry.Polygon(PtsCol);
            _wd.SubEntityTraits.FillType = FillType.FillNever;
            _wd.SubEntityTraits.TrueColor = ConstantClass.BorderColor;
            _wd.Geometry.Polygon(PtsCol);
            return true;
        }
    }
}
