/*
 * Adds the circle's centre as the snap point for centre object snap; other snap modes, and
 * entities that are not circles, add nothing.
 */
using System;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Geometry;

namespace SPDS.NET.Entities
{
    internal class PositionalMarkOsnapOverrule
    {
        public static void GetObjectSnapPoints(Entity entity, ObjectSnapModes mode, IntPtr gsm, Point3d pick, Point3d last, Matrix3d view, Point3dCollection snaps,
            IntegerCollection geomIds, Matrix3d insertion)
        {
            Circle circle = entity as Circle;
            if(circle == null)return;
            switch (mode)
            {
                case ObjectSnapModes.ModeCen:
                    snaps.Add(circle.Center);
                    break;
            }
        }
    }

}
