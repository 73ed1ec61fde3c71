/*
 * Draws an axis arc in a viewport from its polyline and its axis settings. While the entity is
 * being dragged, the settings come from the entity the shared overrule marks as dragged. Otherwise
 * they are read from the polyline's XData. A polyline without XData draws nothing here. The
 * settings and the current conversion factor feed AxisArcBuilder, and the entities it builds are
 * drawn one by one.
 */
using System.Collections.Generic;
using System.Windows.Forms;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Geometry;
using Autodesk.AutoCAD.GraphicsInterface;
using AcAp = Autodesk.AutoCAD.ApplicationServices.Core.Application;
using SPDS.NET.Helpers;

namespace SPDS.NET.Entities
{
    internal class AxisArcDrawOverrule
    {
        public static void ViewportDraw(Drawable drawable, ViewportDraw wd)
        {
            Polyline pline = drawable as Polyline;
            if (pline == null || !pline.IsReadEnabled) return;
            AxisArcClass axis = null;
            double cf;
            if (wd.IsDragging)
            {
                // Dragged settings take priority so the preview reflects edits that are not yet
                // stored in XData.
                axis = BaseDrawOverrule.DraggingEntity as AxisArcClass;
            }

            if (axis == null)
            {
                // A polyline with no readable axis XData is left to other drawing code.
                if (!XDataClass.XDataRead(drawable.Id, out axis))
                {
                    return;
                }
            }

            try
            {
                cf = DatabaseHelper.GetConversionFactor();
                using (AxisArcBuilder axisArcBuilder = new AxisArcBuilder(axis, cf))
                {
                    List<Entity> entities = axisArcBuilder.GetEntities(pline);
                    // RegenAbort is checked before each entity, so an aborted regen stops drawing
                    // part way through the list.
                    for (int i = 0; !wd.RegenAbort && i < entities.Count; i++)
                    {
                        Entity e = entities[i];

                        if (e is DBText)
                        {
                            // Builder text entities whose string is literally "null" are skipped
                            // rather than drawn.
                            if (((DBText)e).TextString.Equals("null"))
                                continue;
                        }
                        wd.Geometry.Draw(e);
                    }
                }
            }
            catch (System.Exception)
            { }
        }
    }
}
