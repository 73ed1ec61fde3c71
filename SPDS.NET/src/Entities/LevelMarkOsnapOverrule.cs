/*
 * Adds end snaps at both polyline vertices, plus one at the mark's reference point when mark data
 * is present, and a midpoint snap halfway along the polyline length.
 */
using System;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Geometry;

namespace SPDS.NET.Entities
{
    internal class LevelMarkOsnapOverrule
    {
        public static void GetObjectSnapPoints(Entity entity, ObjectSnapModes mode, IntPtr gsm, Point3d pick,
            Point3d last, Matrix3d view,
            Point3dCollection snaps, IntegerCollection geomIds, Matrix3d insertion)
        {
            var pline = (Polyline)entity;

            // Each mode is checked on its own, so with both flags set every snap kind is added.
            if (mode.HasFlag(ObjectSnapModes.ModeEnd))
            {
                snaps.Add(pline.StartPoint);
                snaps.Add(pline.EndPoint);
                LevelMarkClass mark;
                if (XDataClass.XDataRead(pline, out mark))
                    snaps.Add(mark.Point0);
            }

            if (mode.HasFlag(ObjectSnapModes.ModeMid))
                snaps.Add(pline.GetPointAtDist(pline.Length / 2));
        }
    }
}
