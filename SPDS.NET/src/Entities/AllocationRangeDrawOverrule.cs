/*
 * Draws an allocation range polyline as the entities built from its stored parameters, not as the
 * plain polyline. During a drag the parameters come from the entity being dragged, so the preview
 * follows live edits; otherwise they are read from the polyline's extended data.
 */
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.GraphicsInterface;
using Autodesk.AutoCAD.Runtime;
using SPDS.NET.Helpers;
using System;
using Exception = Autodesk.AutoCAD.Runtime.Exception;

namespace SPDS.NET.Entities
{
    class AllocationRangeDrawOverrule
    {
        public static void ViewportDraw(Drawable d, ViewportDraw vd)
        {
            var polyline = d as Polyline;
            if (polyline == null || !polyline.IsReadEnabled)
            {
                return;
            }

            AllocationRangeClass ar = null;
            if (vd.IsDragging)
            {
                ar = BaseDrawOverrule.DraggingEntity as AllocationRangeClass;
            }

            // When no parameters are found, this method draws nothing for the polyline.
            if (ar == null && !XDataClass.XDataRead(d.Id, out ar))
            {
                return;
            }

            using (var builder = new AllocationRangeBuilder(ar, DatabaseHelper.GetConversionFactor()))
            {
                var ents = builder.GetEntities(polyline);

                // Stops as soon as regeneration is aborted, leaving the remaining built entities
                // undrawn.
                for (int i = 0; !vd.RegenAbort && i < ents.Count; i++)
                {
                    vd.Geometry.Draw(ents[i]);
                }
            }
        }
    }
}
