/*
 * Supplies object snap points on an axis polyline for four snap modes, and adds nothing for other
 * modes or for entities that are not polylines.
 */
using System;
using SPDS.NET.Helpers;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Geometry;

namespace SPDS.NET.Entities
{
    internal class AxisLineOsnapOverrule
    {
        public static void GetObjectSnapPoints(Entity entity, ObjectSnapModes mode, IntPtr gsm,
            Point3d pick, Point3d last, Matrix3d view, Point3dCollection snaps, IntegerCollection geomIds,
            Matrix3d insertion)
        {
            Polyline pline = entity as Polyline;
            if (pline == null) return;
            if (mode == ObjectSnapModes.ModePerpendicular)
            {
                // Perpendicular uses the point on the polyline closest to the last picked point,
                // without extending the polyline past its ends.
                snaps.Add(pline.GetClosestPointTo(last, false));
            }
            else if (mode == ObjectSnapModes.ModeNear)
            {
                snaps.Add(pline.GetClosestPointTo(pick, false));
            }
            else if (mode == ObjectSnapModes.ModeEnd)
            {
                snaps.Add(pline.GetPoint3dAt(0));
                // End adds the first and last vertices.
                snaps.Add(pline.GetPoint3dAt(pline.NumberOfVertices - 1));
            }
            else if (mode == ObjectSnapModes.ModeMid)
            {
                // Mid is the point at half the length along the path, for example 5 units in when
                // the length is 10.
                snaps.Add(pline.GetPointAtDist(pline.Length/2));
            }
        }
    }
}
