/*
 * Adds endpoint object snaps for a crested leader. When endpoint snapping is on, each stored arrow
 * vector is added to vertex 0 to give an absolute tip. Vertices 0, 1 and 2 are then added whether
 * or not leader data was found.
 */
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Geometry;
using Autodesk.AutoCAD.GraphicsInterface;

namespace SPDS.NET.Entities
{
    public class CrestedLeaderOsnapOverrule
    {
        public static void GetObjectSnapPoints(Entity entity, ObjectSnapModes mode, nint gsm, Point3d pick, Point3d last, Matrix3d view, Point3dCollection snaps, IntegerCollection geomIds, Matrix3d insertion)
        {
            var pl = (Polyline)entity;
            if (mode.HasFlag(ObjectSnapModes.ModeEnd))
            {
                if (XDataClass.XDataRead(entity, out CrestedLeaderClass clc))
                {
                    var startPt = pl.GetPoint2dAt(0);
                    foreach (var vec in clc.ArrowPoints)
                    {
                        var  arrowPoint = startPt + vec;
                        snaps.Add(new Point3d(arrowPoint.X, arrowPoint.Y, 0));
                    }
                }
                // These three reads require the polyline to have at least three vertices.
                snaps.Add(pl.GetPoint3dAt(0));
                snaps.Add(pl.GetPoint3dAt(1));
                snaps.Add(pl.GetPoint3dAt(2));
            }
        }
    }
}
