/*
 * Draws an area marker in place of its polyline, using the marker being dragged when the viewport
 * is in a drag and otherwise the marker stored in the polyline's extended data, and stops drawing
 * the built entities as soon as regeneration is aborted.
 */
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.GraphicsInterface;
using SPDS.NET.Helpers;

namespace SPDS.NET.Entities
{
    public static class AreaMarkerDrawOverrule
    {
        public static void ViewportDraw(Drawable d, global::Autodesk.AutoCAD.GraphicsInterface.ViewportDraw vd)
        {
            var pline = d as global::Autodesk.AutoCAD.DatabaseServices.Polyline;
            if (pline == null || !pline.IsReadEnabled)
            {
                return;
            }

            AreaMarkerClass am = null;
            if (vd.IsDragging)
            {
                am = BaseDrawOverrule.DraggingEntity as AreaMarkerClass;
            }

            // Extended data is read only when no dragged marker is available, and if neither
            // exists nothing is drawn.
            if (am == null && !XDataClass.XDataRead(d.Id, out am))
            {
                return;
            }

            using (var abuilder = new AreaMarkerBuilder(am, DatabaseHelper.GetConversionFactor()))
            {
                var ents = abuilder.GetEntities(pline);
                for (int i = 0; !vd.RegenAbort && i < ents.Count; i++)
                {
                    vd.Geometry.Draw(ents[i]);
                }
            }
        }
    }
}
