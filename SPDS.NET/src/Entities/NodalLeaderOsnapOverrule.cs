/*
 * Supplies object snap points for a leader polyline. End mode snaps to its second vertex. Center
 * mode, when leader data can be read, snaps to the marker center computed by NodalLeaderBuilder at
 * the drawing's conversion factor.
 */
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Geometry;
using SPDS.NET.Helpers;

namespace SPDS.NET.Entities
{
    public static class NodalLeaderOsnapOverrule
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
            var leader = (Polyline)entity;

            if (mode.HasFlag(ObjectSnapModes.ModeEnd))
            {
                // The polyline must have at least two vertices for this lookup.
                snaps.Add(leader.GetPoint3dAt(1));
            }

            if (mode.HasFlag(ObjectSnapModes.ModeCenter) && XDataClass.XDataRead(leader, out NodalLeaderClass nlc))
            {
                using (var nlb = new NodalLeaderBuilder(nlc, DatabaseHelper.GetConversionFactor()))
                {
                    snaps.Add(nlb.GetMarkerCenter(leader));
                }
            }
        }
    }
}
