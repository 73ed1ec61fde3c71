/*
 * Base grip for the DipKey polyline grips. It stores the grip location and a GripTypeEnum role.
 * Its GetECS helper gives subclasses an entity coordinate system taken from the entity's plane.
 */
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


using SPDS.NET.Language;

namespace SPDS.NET.Entities
{
    public class DipKeyGripClass : GripData
    {
        /// <summary>
        /// Sets the location and role that overrule and drawing code read back later; the role
        /// defaults to None.
        /// </summary>
        public DipKeyGripClass(Point3d _point, GripTypeEnum _type = GripTypeEnum.None)
        {
            GripPoint = _point;
            PointType = _type;
        }

        public GripTypeEnum PointType { get; set; }

        //methods

        protected CoordinateSystem3d GetECS(ObjectId entityId)
        {
            // The fallback is the world XY system. It is returned unchanged for a null id or for
            // an entity that is neither planar nor a Wipeout.
            CoordinateSystem3d ecs = new CoordinateSystem3d(Point3d.Origin, Vector3d.XAxis, Vector3d.YAxis);

            if (!entityId.IsNull)
            {
                using (OpenCloseTransaction tr = new OpenCloseTransaction())
                {
                    Entity ent = (Entity)tr.GetObject(entityId, OpenMode.ForRead);

                    if (ent != null)
                    {
                        // The Wipeout check runs after this one, so for a planar Wipeout its
                        // Orientation decides the result.
                        if (ent.IsPlanar)
                        {
                            Plane plane = ent.GetPlane();
                            Plane plane2 = new Plane(plane.PointOnPlane, plane.Normal);
                            ecs = plane2.GetCoordinateSystem();
                        }
                        if (ent is Wipeout)
                        {
                            CoordinateSystem3d orientation = (ent as Wipeout).Orientation;
                            Plane plane = new Plane(orientation.Origin, orientation.Zaxis.GetNormal());
                            ecs = plane.GetCoordinateSystem();
                        }
                    }
                    // Only reads were made, so the commit just ends the transaction.
                    tr.Commit();
                }
            }

            return ecs;
        }
    }
}
