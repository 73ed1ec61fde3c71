/*
 * Square grip used for the leader's start and end points. It draws a square rotated by the angle
 * given at construction: first filled, then outlined in the border colour.
 */
using Autodesk.AutoCAD.Geometry;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.GraphicsInterface;

namespace SPDS.NET.Entities
{
    public class MTextLeaderMoveGripClass : MTextLeaderGripClass
    {
        #region Fields (1) 

        /// <summary>
        /// Rotation in radians, fixed at construction. The overrule passes the leader's
        /// start-to-end angle.
        /// </summary>
        private double angle;

        #endregion Fields 

        #region Constructors (1) 

        public MTextLeaderMoveGripClass(Point3d _point, double _angle, GripTypeEnum _type = GripTypeEnum.None)
            : base( _point, _type)
        {
            // The base constructor has already set these two values; the assignments store the
            // same arguments again.
            GripPoint = _point;
            PointType = _type;
            angle = _angle;
        }

        #endregion Constructors 

        #region Methods (1) 

        // Public Methods (1) 

        public override bool ViewportDraw(ViewportDraw _wd,
                                          ObjectId _entid,
                                          DrawType _type,
                                          Point3d? _imageGripPoint,
                                          int _gripSizeInPixels)
        {
            Point3dCollection point3dCollection = new Point3dCollection();
            // GripSquare builds the corners from the pixel grip size, the grip point and the
            // angle. Its result replaces the empty collection created above.
            point3dCollection = GripGeometryClass.GripSquare(_wd, _entid, _gripSizeInPixels, GripPoint, angle);
            _wd.SubEntityTraits.FillType = FillType.FillAlways;
            _wd.Geometry.Polygon(point3dCollection);
            // Fill is switched off before the second polygon so that it draws only the outline.
            _wd.SubEntityTraits.FillType = FillType.FillNever;
            _wd.SubEntityTraits.TrueColor = ConstantClass.BorderColor;
            _wd.Geometry.Polygon(point3dCollection);
            // Returning true reports that this grip drew itself.
            return true;
        }

        #endregion Methods 
    }
}
