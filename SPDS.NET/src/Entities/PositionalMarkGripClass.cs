/*
 * Defines the grip objects used on positional mark circles. PositionalMarkGripClass stores a grip
 * point and a GripTypeEnum role, which the grip overrule reads to decide what a drag does. It also
 * offers GetECS, which builds a coordinate system from an entity's plane.
 * PositionalMarkMoveGripClass draws its grip as the polygon from GripGeometryClass.GripSquare,
 * filled and then outlined.
 */
using System;

using Application = Autodesk.AutoCAD.ApplicationServices.Core.Application;

using Autodesk.AutoCAD.Runtime;
using Autodesk.AutoCAD.EditorInput;
using Autodesk.AutoCAD.Geometry;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.GraphicsInterface;

namespace SPDS.NET.Entities
{
    public class PositionalMarkGripClass : GripData
    {
        public PositionalMarkGripClass(Point3d _point, GripTypeEnum _type = GripTypeEnum.None)
        {
            GripPoint = _point;
            PointType = _type;
        }
        /// <summary>
        /// Role of the grip, such as MainStart for the center or MainMid for a stored point;
        /// PositionalMarkGripOverruleClass switches on it when grips are moved.
        /// </summary>
        public GripTypeEnum PointType { get; set; }
        /// <summary>
        /// Starts from the world XY system at the origin and keeps it for a null id or an entity
        /// that is neither planar nor a Wipeout. A planar entity gives a system on its plane. For a
        /// Wipeout, the plane built from its Orientation origin and Z axis wins, because that check
        /// runs second.
        /// </summary>
        protected CoordinateSystem3d GetECS(ObjectId entityId)
        {
            CoordinateSystem3d ocs = new CoordinateSystem3d(
                Point3d.Origin, Vector3d.XAxis, Vector3d.YAxis);
            if (!entityId.IsNull)
            {
                using (OpenCloseTransaction tr =
                    new OpenCloseTransaction())
                {
                    // The direct cast throws if the id refers to an object that is not an Entity.
                    Entity ent = (Entity)tr.GetObject(entityId, OpenMode.ForRead);
                    if (ent != null)
                    {
                        if (ent.IsPlanar)
                        {
                            Plane p = ent.GetPlane();
                            Plane nP = new Plane(p.PointOnPlane, p.Normal);
                            // Make the Ocs X-axis equals to the projection of the global X-axis on the new plane 
                            ocs = nP.GetCoordinateSystem();
                        }
                        if (ent is Wipeout)
                        {
                            CoordinateSystem3d coo = (ent as Wipeout).Orientation;
                            Plane p = new Plane(coo.Origin, coo.Zaxis.GetNormal());
                            ocs = p.GetCoordinateSystem();
                        }
                    }
                    tr.Commit();
                }
            }
            return ocs;
        }
    }
    public class PositionalMarkMoveGripClass : PositionalMarkGripClass
    {
        /// <summary>
        /// Passed to GripSquare as the drawing rotation; every move grip created in
        /// PositionalMarkGripOverruleClass passes 0.
        /// </summary>
        private double angle;
        public PositionalMarkMoveGripClass(Point3d _point, double _angle, GripTypeEnum _type = GripTypeEnum.None) : base(_point, _type)
        {
            GripPoint = _point;
            PointType = _type;
            angle = _angle;
        }
        public override Boolean ViewportDraw(ViewportDraw _wd, ObjectId _entid, GripData.DrawType _type, Point3d? _imageGripPoint, Int32 _gripSizeInPixels)
        {
            Point3dCollection Points = new Point3dCollection();
            Points = GripGeometryClass.GripSquare(_wd, _entid, _gripSizeInPixels, GripPoint, angle);
            _wd.SubEntityTraits.FillType = FillType.FillAlways;
            _wd.Geometry.Polygon(Points);
            _wd.SubEntityTraits.FillType = FillType.FillNever;
            _wd.SubEntityTraits.TrueColor = ConstantClass.BorderColor;
            _wd.Geometry.Polygon(Points);

            return true;
        }
    }
}
