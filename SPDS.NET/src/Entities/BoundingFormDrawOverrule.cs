/*
 * Draws a polyline as boundary-form graphics. During a drag, the form data comes from the entity
 * being dragged; otherwise it is read from the polyline's XData. The entities the builder
 * generates are drawn until the regen is aborted.
 */
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.GraphicsInterface;
using SPDS.NET.Helpers;

namespace SPDS.NET.Entities
{
    public static class BoundingFormDrawOverrule
    {
        public static void ViewportDraw(Drawable d, ViewportDraw vd)
        {
            var polyline = (Polyline) d;
            BoundingFormClass bf = null;
            if (vd.IsDragging)
            {
                bf = BaseDrawOverrule.DraggingEntity as BoundingFormClass;
            }
            // If neither the dragged entity nor the XData gives form data, the method returns
            // without drawing anything.
            if (bf == null && !XDataClass.XDataRead(d.Id, out bf)) return;
            using (var bfb = new BoundingFormBuilder(bf, DatabaseHelper.GetConversionFactor()))
            {
                var ents = bfb.GetEntities(polyline);
                for (var i = 0; i < ents.Count && !vd.RegenAbort; i++)
                {
                    vd.Geometry.Draw(ents[i]);
                }
            }
        }
    }
}
