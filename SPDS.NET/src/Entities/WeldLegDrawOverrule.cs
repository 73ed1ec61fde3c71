/*
 * Draws a weld leg polyline as the shapes WeldLegBuilder makes. During a drag it takes the
 * settings from the dragged entity; otherwise it reads them from the polyline's extended data.
 */
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.GraphicsInterface;
using SPDS.NET.Helpers;

namespace SPDS.NET.Entities
{
    public static class WeldLegDrawOverrule
    {
        public static void ViewportDraw(Drawable d, ViewportDraw vd)
        {
            if (!(d is Polyline pline) || !pline.IsReadEnabled) return;
            WeldLegClass leg = null;
            if (vd.IsDragging)
                leg = BaseDrawOverrule.DraggingEntity as WeldLegClass;
            // If the dragged entity is not a weld leg, the extended data is read instead, and
            // nothing is drawn without it.
            if (leg == null)
                if (!XDataClass.XDataRead(d.Id, out leg)) return;
            using (WeldLegBuilder w = new WeldLegBuilder(leg))
            {
                var ents = w.GetEntities(pline);
                // Drawing stops early when the regeneration is aborted.
                for (int i = 0; !vd.RegenAbort && i < ents.Count; i++)
                {
                    vd.Geometry.Draw(ents[i]);
                }
            }
        }
    }
}
