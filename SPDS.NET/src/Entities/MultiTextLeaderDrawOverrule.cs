/*
 * Draws a leader polyline as the entities MultiTextLeaderBuilder derives from it and the leader's
 * settings. While dragging, the settings come from BaseDrawOverrule.DraggingEntity; otherwise they
 * come from the polyline's extended data, and a polyline with neither is not drawn.
 */
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.GraphicsInterface;
using SPDS.NET.Helpers;
using Polyline = Autodesk.AutoCAD.DatabaseServices.Polyline;

namespace SPDS.NET.Entities
{
    public static class MultiTextLeaderDrawOverrule
    {
        #region Public methods

        public static void ViewportDraw(Drawable drawable, ViewportDraw wd)
        {
            var pline = drawable as Polyline;
            if (pline == null || !pline.IsReadEnabled) return;

            MultiTextLeaderClass spds = null;

            if (wd.IsDragging)
            {
                spds = BaseDrawOverrule.DraggingEntity as MultiTextLeaderClass;
            }

            if (spds == null && !XDataClass.XDataRead(drawable.Id, out spds)) return;

            using (MultiTextLeaderBuilder mtlb = new MultiTextLeaderBuilder(spds, DatabaseHelper.GetConversionFactor()))
            {
                var entities = mtlb.GetEntities(pline);
                // The loop stops early once a regen abort is requested; text entities whose string
                // is "null" are skipped rather than drawn.
                for (int i = 0; !wd.RegenAbort && i < entities.Count; i++)
                {
                    if (!((entities[i] is DBText && ((DBText) entities[i]).TextString.Equals("null"))))
                        wd.Geometry.Draw(entities[i]);
                }
            }
        }

        #endregion
    }
}
