/*
 * Draws the entities that an AxisLineBuilder produces for an axis polyline in a viewport. During a
 * drag it takes the axis data from the dragged object, and otherwise it reads it from the entity's
 * XData.
 */
using System;
using SPDS.NET.Helpers;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.GraphicsInterface;

namespace SPDS.NET.Entities
{
    internal class AxisLineDrawOverrule
    {
        public static void ViewportDraw(Drawable drawable, ViewportDraw wd)
        {
            Polyline pline = drawable as Polyline;
            if (pline == null || !pline.IsReadEnabled) return;
            AxisLineClass axis = null;
            if (wd.IsDragging)
            {
                axis = BaseDrawOverrule.DraggingEntity as AxisLineClass;
            }
            // If neither source supplies an axis, nothing is drawn.
            if (axis == null && !XDataClass.XDataRead(drawable.Id, out axis)) return;
            // Any exception from building or drawing is swallowed, so whatever was drawn before
            // the exception stays on screen.
            try
            {
                var cf = DatabaseHelper.GetConversionFactor();
                using (AxisLineBuilder builder = new AxisLineBuilder(axis, cf))
                {
                    foreach (Entity ent in builder.GetEntities(pline))
                    {
                        wd.Geometry.Draw(ent);
                    }
                }
            }
            catch (Exception)
            {
                // ignored
            }
        }
    }
}
