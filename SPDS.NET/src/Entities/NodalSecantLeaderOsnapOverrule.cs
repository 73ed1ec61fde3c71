using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Geometry;

namespace SPDS.NET.Entities
{
    /// <summary>
    /// Supplies snap points for a secant leader polyline: for Endpoint, the start of the cut
    /// (vertex 0) and its far end, HatchOffset along the cut direction.
    /// </summary>
    public static class NodalSecantLeaderOsnapOverrule
    {
        public static void GetObjectSnapPoints(Entity entity
            , ObjectSnapModes mode
            , System.IntPtr gsm
            , Point3d pick
            , Point3d last
            , Matrix3d view
            , Point3dCollection snaps
            , IntegerCollection geomIds
            , Matrix3d insertion)
        {
            // The cast assumes the overrule is only registered for polylines.
            var leader = (Polyline)entity;

            if (mode.HasFlag(ObjectSnapModes.ModeEnd))
            {
                snaps.Add(leader.StartPoint);
                // Vertex 1 only gives the direction; the cut length is stored in the data.
                if (XDataClass.XDataRead(leader, out NodalSecantLeaderClass nsl))
                {
                    snaps.Add(leader.StartPoint + leader.StartPoint.GetVectorTo(leader.EndPoint).GetNormal() * nsl.HatchOffset);
                }
            }
        }
    }
}
