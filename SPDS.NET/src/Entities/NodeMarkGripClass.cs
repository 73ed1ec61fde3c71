/*
 * Grip data for node marks that remembers which role the grip plays, so the grip overrule can
 * decide what a drag should move. GetECS builds a coordinate system from an entity's plane and
 * falls back to world XY.
 */
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Geometry;

namespace SPDS.NET.Entities {
    /// <summary>
    /// NodeMarkGripClass класс граней
    /// </summary>
    public class NodeMarkGripClass :  GripData {

        /// <summary>
        /// Конструктор
        /// </summary>
        /// <param name="_point">точка вставки</param>
        /// <param name="_type">тип точки</param>
        public NodeMarkGripClass ( Point3d _point, GripTypeEnum _type = GripTypeEnum.None ) {
            GripPoint = _point;
            // PointType is what MoveGripPointsAt switches on; the default None makes a grip that
            // no move case handles.
            PointType = _type;
        }

        /// <summary>
        /// PointType
        /// </summary>
        public GripTypeEnum PointType { get; set; }

        /// <summary>
        /// GetECS
        /// </summary>
        /// <param name="entityId"></param>
        /// <returns></returns>
        protected CoordinateSystem3d GetECS(ObjectId entityId) {
            // World XY is returned unchanged when the id is null, when the object is not an
            // Entity, or when it is neither planar nor a Wipeout.
            CoordinateSystem3d coordinateSystem = new CoordinateSystem3d(Point3d.Origin, Vector3d.XAxis, Vector3d.YAxis);
            if ( !entityId.IsNull ) {
                using ( OpenCloseTransaction tr = new OpenCloseTransaction () ) {
                    Entity entity = tr.GetObject ( entityId, OpenMode.ForRead ) as Entity;
                    if ( entity != null ) {
                        if ( entity.IsPlanar ) {
                            Plane p = entity.GetPlane ();
                            // A plane rebuilt from only the point and normal gives a coordinate
                            // system whose axes are determined by the normal.
                            Plane p1 = new Plane(p.PointOnPlane, p.Normal);
                            coordinateSystem = p1.GetCoordinateSystem ();
                        }
                        // Checked after the planar case, so for a Wipeout its Orientation origin
                        // and Z axis override any plane found above.
                        if ( entity is Wipeout ) {
                            CoordinateSystem3d _orient = ( entity as Wipeout ).Orientation;
                            Plane _plane = new Plane ( _orient.Origin, _orient.Zaxis.GetNormal () );
                            coordinateSystem = _plane.GetCoordinateSystem ();
                        }
                    }
                    // Commit ends the transaction after a read-only access to the entity.
                    tr.Commit ();
                }
            }
            return coordinateSystem;
        }
    }
}
