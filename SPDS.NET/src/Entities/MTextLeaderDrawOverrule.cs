/*
 * Draws a multi-text leader from the MultiTextLeaderClass XData on a readable polyline, letting
 * MultiTextLeaderBuilder produce the entities and stopping early if the regen is aborted.
 */
using System.Collections.Generic;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Geometry;
using Autodesk.AutoCAD.GraphicsInterface;
using SPDS.NET.Helpers;

namespace SPDS.NET.Entities
{
    public static class MTextLeaderDrawOverrule
    {
        public static void ViewportDraw(Drawable drawable, ViewportDraw wd)
        {
            if (!(drawable is Polyline pLine) || !pLine.IsReadEnabled)
                return;
            
            if (!XDataClass.XDataRead(pLine, out MultiTextLeaderClass ac))
                return;
            
            using (MultiTextLeaderBuilder builder = new MultiTextLeaderBuilder(ac, DatabaseHelper.GetConversionFactor()))
            {
                List<Entity> entities = builder.GetEntities(pLine);
                for (int i = 0; !wd.RegenAbort && i < entities.Count; i++)
                {
                    // Text entities whose string is exactly "null" (case-sensitive) are left
                    // undrawn; every other entity the builder returns is drawn.
                    if (entities[i] is DBText txt_item && txt_item.TextString.Equals("null"))
                        continue;
                    wd.Geometry.Draw(entities[i]);
                }
            }
        }
    }
}
