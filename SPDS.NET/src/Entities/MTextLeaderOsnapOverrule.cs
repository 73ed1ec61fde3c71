/*
 * For endpoint snapping, offers the polyline's first two vertices as snap points; other snap modes
 * add nothing, and the entity must be a Polyline with at least two vertices or the calls throw.
 */
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Geometry;

namespace SPDS.NET.Entities
{
    public static class MTextLeaderOsnapOverrule
    {
        public static void GetObjectSnapPoints(Entity entity, ObjectSnapModes mode, nint gsm,
            Point3d pick, Point3d last, Matrix3d view, Point3dCollection snaps,
            IntegerCollection geomIds, Matrix3d insertion)
        {
            Polyline pline = (Polyline)entity;
            if (mode.HasFlag(ObjectSnapModes.ModeEnd))
            {
                snaps.Add(pline.GetPoint3dAt(0));
                snaps.Add(pline.GetPoint3dAt(1));
            }
        }
    }
}
