/*
 * Base type for the leader grips: it holds the grip point and a GripTypeEnum tag, which the
 * overrule reads to decide how a drag changes the polyline. GetECS opens an entity read-only and
 * derives a coordinate system from its plane.
 */
using Autodesk.AutoCAD.Geometry;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.GraphicsInterface;

namespace SPDS.NET.Entities
{
    public class MTextLeaderGripClass : GripData
    {
        #region Properties (1) 

        /// <summary>
        /// Tag that MoveGripPointsAt switches on to choose the edit. It is None when the
        /// constructor argument is omitted.
        /// </summary>
        public GripTypeEnum PointType { get; set; }

        #endregion Properties 

        #region Constructors (1) 

        public MTextLeaderGripClass(Point3d _point, GripTypeEnum _type = GripTypeEnum.None )
        {
            GripPoint = _point;
            PointType = _type;
        }

        #endregion Constructors 

        #region Methods (1) 

        // Protected Methods (1) 

        protected CoordinateSystem3d GetECS(ObjectId entityId)
        {
            // World XY system at the origin. It is returned unchanged for a null id or for an
            // entity that is neither planar nor a Wipeout.
            CoordinateSystem3d result = new CoordinateSystem3d(Point3d.Origin, Vector3d.XAxis, Vector3d.YAxis);

            if (!entityId.IsNull)
            {
                using (OpenCloseTransaction tr = new OpenCloseTransaction())
                {
                    var entity = (Entity)tr.GetObject(entityId, OpenMode.ForRead);
                    if (entity != null)
                    {
                        if (entity.IsPlanar)
                        {
                            var plane = entity.GetPlane();
                            Plane fixedPlane = new Plane(plane.PointOnPlane, plane.Normal);
                            result = fixedPlane.GetCoordinateSystem();
                        }

                        // Checked after the planar case, so for a Wipeout its orientation origin
                        // and Z axis replace any plane result.
                        if (entity is Wipeout)
                        {
                            var wo = (entity as Wipeout).Orientation;
                            var plane = new Plane(wo.Origin, wo.Zaxis.GetNormal());
                            result = plane.GetCoordinateSystem();
                        }
                    }

                    tr.Commit();
                }
            }

            return result;
        }

        #endregion Methods 
    }
}
