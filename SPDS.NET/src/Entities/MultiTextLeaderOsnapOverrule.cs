/*
 * Gives a leader polyline endpoint snaps: when Endpoint mode is requested it adds vertices 0 and
 * 1, so only the leader's two main points snap, and other modes add nothing.
 */
using System;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Geometry;

namespace SPDS.NET.Entities
{
    public static class MultiTextLeaderOsnapOverrule
    {
        #region Public methods

        public static void GetObjectSnapPoints(Entity entity, ObjectSnapModes mode, IntPtr gsm, Point3d pick,
                                               Point3d last, Matrix3d view, Point3dCollection snaps,
                                               IntegerCollection geomIds, Matrix3d insertion)
        {
            var pline = (Polyline) entity;

            if (mode.HasFlag(ObjectSnapModes.ModeEnd))
            {
                snaps.Add(pline.GetPoint3dAt(0));
                snaps.Add(pline.GetPoint3dAt(1));
            }
        }

        #endregion
    }
}
