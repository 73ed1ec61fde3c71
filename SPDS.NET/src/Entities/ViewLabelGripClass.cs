/*
 * Grip data for view labels. The constructor stores the grip's position and its kind, and GetECS
 * derives a coordinate system from the entity the grip belongs to.
 */
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.GraphicsInterface;
using Autodesk.AutoCAD.Geometry;

namespace SPDS.NET.Entities
{
    public class ViewLabelGripClass : GripData
    {
        public GripTypeEnum PointType { get; set; }

        public ViewLabelGripClass(Point3d _point, GripTypeEnum _type = GripTypeEnum.None)
        {
            GripPoint = _point;
            PointType = _type;
        }

        /// <summary>
        /// Falls back to the world XY system when the id is null or the entity is neither planar
        /// nor a wipeout. A wipeout's own orientation wins over its plane because it is checked
        /// last.
        /// </summary>
        protected CoordinateSystem3d GetECS(ObjectId entityId)
        {
            CoordinateSystem3d ecs = new CoordinateSystem3d(Point3d.Origin, Vector3d.XAxis, Vector3d.YAxis);

            if (!entityId.IsNull)
            {
                using (OpenCloseTransaction trans = new OpenCloseTransaction())
                {
                    Entity ent = (Entity)trans.GetObject(entityId, OpenMode.ForRead);
                    if (ent != null)
                    {
                        if (ent.IsPlanar)
                        {
                            Plane elementPlane = ent.GetPlane();
                            // Rebuilding the plane from its point and normal alone lets Plane
                            // choose the in-plane axes.
                            Plane newPlane = new Plane(elementPlane.PointOnPlane, elementPlane.Normal);
                            ecs = newPlane.GetCoordinateSystem();
                        }

                        if (ent is Wipeout)
                        {
                            CoordinateSystem3d extCS = (ent as Wipeout).Orientation;
                            Plane elementPlane = new Plane(extCS.Origin, extCS.Zaxis.GetNormal());
                            ecs = elementPlane.GetCoordinateSystem();
                        }
                    }
                    trans.Commit();
                }
            }
            return ecs;
        }
    }
}
