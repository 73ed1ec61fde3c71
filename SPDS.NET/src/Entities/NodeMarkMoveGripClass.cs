/*
 * A node-mark grip that draws itself as a filled square outlined in the border color and rotated
 * by a stored angle.
 */
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Geometry;
using Autodesk.AutoCAD.GraphicsInterface;

namespace SPDS.NET.Entities {

    /// <summary>
    /// MoveGripClass 
    /// </summary>
    public class NodeMarkMoveGripClass : NodeMarkGripClass {

        /// <summary>
        /// MoveGripClass
        /// </summary>
        /// <param name="_point"></param>
        /// <param name="_angle"></param>
        /// <param name="_type"></param>
        public NodeMarkMoveGripClass ( Point3d _point, double _angle, GripTypeEnum _type = GripTypeEnum.None ) : base(_point, _type) {
            GripPoint = _point;
            PointType = _type;
            angle = _angle;
        }
        
        /// <summary>
        /// ViewportDraw
        /// </summary>
        /// <param name="_wd"></param>
        /// <param name="_entid"></param>
        /// <param name="_type"></param>
        /// <param name="_imageGripPoint"></param>
        /// <param name="_gripSizeInPixels"></param>
        /// <returns></returns>
        public override bool ViewportDraw(ViewportDraw _wd, ObjectId _entid, DrawType _type, Point3d? _imageGripPoint, int _gripSizeInPixels) {
            Point3dCollection _vertList = new Point3dCollection ();
            // GripSquare turns the pixel size, grip point and angle into the square's corner
            // points for this viewport.
            _vertList = GripGeometryClass.GripSquare ( _wd, _entid, _gripSizeInPixels, GripPoint, angle );
            // The square is drawn twice: first filled in the current color, then with fill off in
            // the border color so the outline sits on top.
            _wd.SubEntityTraits.FillType = FillType.FillAlways;
            _wd.Geometry.Polygon ( _vertList );
            _wd.SubEntityTraits.FillType = FillType.FillNever;
            _wd.SubEntityTraits.TrueColor = ConstantClass.BorderColor;
            _wd.Geometry.Polygon ( _vertList );
            // Returning true reports that the grip has been drawn, so the default grip glyph is
            // not drawn as well.
            return true;
        }

        /// <summary>
        /// Rotation passed to GripSquare; the grip overrule creates these grips with an angle of 0.
        /// </summary>
        double angle;
    }
}
