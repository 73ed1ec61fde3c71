/*
 * Supplies endpoint snaps for a leader polyline. Its first two vertices are always added. When
 * leader xdata is present, the far end of each extra line is added too, found by adding each
 * ArrowPoints offset to the second vertex. Snap modes without the endpoint flag add nothing.
 */
using System;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Geometry;
using Autodesk.AutoCAD.GraphicsInterface;
using SPDS.NET.Helpers;
using Polyline = Autodesk.AutoCAD.DatabaseServices.Polyline;

namespace SPDS.NET.Entities
{
    public static class PositionalLeaderOsnapOverrule
    {
        #region Implementation of OsnapOverrule

        /// <summary>
        /// Обработка привязок для основных точек выноски, расположения номера позиции
        /// </summary>
        public static void GetObjectSnapPoints(Entity entity, ObjectSnapModes mode, IntPtr gsm, Point3d pick, Point3d last,
            Matrix3d view, Point3dCollection snaps, IntegerCollection geomIds, Matrix3d insertion)
        {
            // Direct cast, so an entity that is not a Polyline throws here.
            var pline = (Polyline)entity;
            if (!mode.HasFlag(ObjectSnapModes.ModeEnd)) return;
            // Add main points to snap
            snaps.Add(pline.GetPoint3dAt(0));
            snaps.Add(pline.GetPoint3dAt(1));
            // Add arrow points to snap
            PositionalLeaderClass pl;
            if (!pline.XDataRead(out pl)) return;
            Point2d end = pline.GetPoint2dAt(1);
            foreach (Vector2d point in pl.ArrowPoints)
                snaps.Add((end + point).Point2DTo3D());
        }
        #endregion

    }
}
