/*
 * Supplies object snap points for an axis-arc polyline, one mode per call. Center is found from a
 * circle through the start, the length midpoint and the end. Perpendicular and Near both use the
 * closest point on the polyline, measured from the last point and from the pick point
 * respectively. End and Mid come straight from the vertices and the half-length point. Modes not
 * listed add nothing.
 */
using System;
using System.Windows.Forms;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.EditorInput;
using Autodesk.AutoCAD.Geometry;
using SPDS.NET.Helpers;

namespace SPDS.NET.Entities
{
    internal class AxisArcOsnapOverrule
    {
        public static void GetObjectSnapPoints(
          Entity entity,
          ObjectSnapModes mode,
          IntPtr gsm,
          Point3d pick,
          Point3d last,
          Matrix3d view,
          Point3dCollection snaps,
          IntegerCollection geomIds,
          Matrix3d insertion)
        {
            // A direct cast, so the entity passed in must be a Polyline.
            Polyline pline = (Polyline)entity;

            if (mode == ObjectSnapModes.ModeCenter)
            {
                // Three points on the arc define its circle; the arc's center, not a vertex,
                // becomes the snap.
                using (CircularArc3d arc = new CircularArc3d(pline.StartPoint,
                    pline.GetPointAtDist(pline.Length / 2), pline.EndPoint))
                {
                    snaps.Add(arc.Center);
                }
            }
            else if (mode == ObjectSnapModes.ModePerpendicular)
            {
                // On a circular arc, the closest point to the last point lies on the radius
                // through it, which is where a perpendicular meets the arc.
                Point3d firstPnt = pline.GetClosestPointTo(last, false);
                snaps.Add(firstPnt);
            }
            else if (mode == ObjectSnapModes.ModeNear)
            {
                Point3d firstPnt = pline.GetClosestPointTo(pick, false);
                snaps.Add(firstPnt);
            }
            else if (mode == ObjectSnapModes.ModeEnd)
            {
                // The first and last vertices are the arc's two ends.
                snaps.Add(pline.GetPoint3dAt(0));
                snaps.Add(pline.GetPoint3dAt(pline.NumberOfVertices - 1));
            }
            else if (mode == ObjectSnapModes.ModeMid)
            {
                snaps.Add(pline.GetPointAtDist(pline.Length / 2));
            }
        }
    }
}
