/*
 * Offers the first vertex of a view polyline as its only endpoint snap; other snap modes add no
 * points.
 */
namespace SPDS.NET.Entities
{
    #region Using Directives

    using Autodesk.AutoCAD.DatabaseServices;
    using Autodesk.AutoCAD.Geometry;

    using System;

    #endregion Using Directives

    internal class ViewOsnapOverrule
    {
        #region Methods

        public static void GetObjectSnapPoints(Entity entity, ObjectSnapModes mode, IntPtr gsm, Point3d pick,
            Point3d last, Matrix3d view, Point3dCollection snaps, IntegerCollection geomIds, Matrix3d insertion)
        {
            Polyline pline = (Polyline)entity;

            // Only vertex 0 is offered; the second vertex holds the unit direction point, not a
            // drawn end.
            if (mode.HasFlag(ObjectSnapModes.ModeEnd))
                snaps.Add(pline.GetPoint3dAt(0));
        }

        #endregion Methods
    }
}
