/*
 * Grip objects for weld assembly entities: a base grip that carries a grip point and a
 * GripTypeEnum tag, and a move grip drawn as a rotated square. The base also offers GetECS, which
 * returns the coordinate system of an entity's plane, falling back to the world axes. The move
 * grip keeps the rotation it was given at construction and passes it, with the grip point and
 * pixel size, to GripGeometryClass.GripSquare. It then paints the returned polygon twice, first
 * filled and then as an outline in ConstantClass.BorderColor.
 */
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Geometry;
using Autodesk.AutoCAD.GraphicsInterface;
using Autodesk.AutoCAD.ApplicationServices;
using Autodesk.AutoCAD.EditorInput;


namespace SPDS.NET.Entities
{
    public class WeldAssemblyGripClass : GripData
    {
        /// <summary>
        /// The optional type defaults to GripTypeEnum.None; overrules use the tag to tell grips
        /// apart when they are moved.
        /// </summary>
        public WeldAssemblyGripClass(Point3d _point, GripTypeEnum _type = GripTypeEnum.None)
        {

            GripPoint = _point;
            PointType = _type;
        }

        public GripTypeEnum PointType { get; set; }

        /// <summary>
        /// 获得对象的ECS坐标系
        /// </summary>
        /// <param name="entityId"></param>
        /// <returns></returns>
        protected CoordinateSystem3d GetECS(ObjectId entityId)
        {
            // World axes at the origin are the result for a null id, for an object that is not an
            // Entity, and for a non-planar entity that is not a Wipeout.
            CoordinateSystem3d cs = new CoordinateSystem3d(Point3d.Origin, Vector3d.XAxis, Vector3d.YAxis);
            if (!entityId.IsNull)
            {
                using (OpenCloseTransaction tr = new OpenCloseTransaction())
                {
                    Entity ent = tr.GetObject(entityId, OpenMode.ForRead) as Entity;
                    if (ent != null)
                    {
                        if (ent.IsPlanar)
                        {
                            Plane plane = ent.GetPlane();
                            // The plane is rebuilt from only its point and normal, so the X and Y
                            // axes of the result follow from the normal, not from the entity's own
                            // in-plane directions.
                            Plane plane1 = new Plane(plane.PointOnPlane, plane.Normal);
                            cs = plane1.GetCoordinateSystem();
                        }
                        // This test runs after the planar one, so for a Wipeout its Orientation
                        // replaces any result taken from GetPlane.
                        if (ent is Wipeout)// wipeout比较特殊
                        {
                            CoordinateSystem3d wcs = (ent as Wipeout).Orientation;
                            Plane plane = new Plane(wcs.Origin, wcs.Zaxis.GetNormal());
                            cs = plane.GetCoordinateSystem();
                        }
                    }
                    tr.Commit();
                }
            }
            return cs;
        }




    }
    /// <summary>
    /// 变换块
    /// </summary>
    public class WeldAssemblyMoveGripClass : WeldAssemblyGripClass
    {
        /// <summary>
        /// The rotation handed to GripSquare; it is fixed at construction and never recomputed from
        /// the entity.
        /// </summary>
        private double angle;
        public WeldAssemblyMoveGripClass(Point3d _point, double _angle, GripTypeEnum _type = GripTypeEnum.None)
            : base(_point, _type)
        {

            GripPoint = _point;
            PointType = _type;
            angle = _angle;
        }


        public override bool ViewportDraw(ViewportDraw _wd, ObjectId _entid, GripData.DrawType _type, Point3d? _imageGripPoint, int _gripSizeInPixels)
        {
            Point3dCollection _gripSquare = new Point3dCollection();
            _gripSquare = GripGeometryClass.GripSquare(_wd, _entid, _gripSizeInPixels, GripPoint, angle);


            // The fill pass comes before the outline pass, so the border is drawn over the filled
            // square and stays visible.
            _wd.SubEntityTraits.FillType = FillType.FillAlways;
            _wd.Geometry.Polygon(_gripSquare);


            _wd.SubEntityTraits.FillType = FillType.FillNever;
            _wd.SubEntityTraits.TrueColor = ConstantClass.BorderColor;
            _wd.Geometry.Polygon(_gripSquare);

            // True reports that the grip was drawn here.
            return true;
        }
    }
}
