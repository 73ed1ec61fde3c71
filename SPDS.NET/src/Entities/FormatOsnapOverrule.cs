/*
 * Adds endpoint object snaps to a format stored on a polyline. If the polyline's extended data
 * does not read as a FormatClass, nothing is added. Otherwise FormatBuilder redraws the frame at
 * the database conversion factor, and in endpoint mode only, the start points of its eight border
 * lines become snaps.
 */
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Geometry;
using SPDS.NET.Helpers;

namespace SPDS.NET.Entities
{
    internal class FormatOsnapOverrule
    {
        public static void GetObjectSnapPoints(
         Entity entity,
         ObjectSnapModes mode,
         nint gsm,
         Point3d pick,
         Point3d last,
         Matrix3d view,
         Point3dCollection snaps,
         IntegerCollection geomIds,
         Matrix3d insertion)
        {
            if (entity is not Polyline pl)
            {
                return;
            }

            if (!XDataClass.XDataRead<FormatClass>(pl, out var ent))
            {
                return;
            }

            var cf = DatabaseHelper.GetConversionFactor();
            using var fb = new FormatBuilder(ent, cf);
            var ents = fb.GetEntities(pl);
            if (mode.HasFlag(ObjectSnapModes.ModeEnd))
            {
                for (var i = 0; i < 8; i++)
                {
                    snaps.Add(((Line)ents[i]).StartPoint);
                }
            }
        }
    }
}
