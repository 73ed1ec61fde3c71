/*
 * Draws a leader polyline using the entities the builder produces from the leader data, drawing
 * them one by one into the viewport. While dragging, the data comes from
 * BaseDrawOverrule.DraggingEntity; otherwise it is read from the polyline's xdata.
 */
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.GraphicsInterface;
using SPDS.NET.Helpers;
using Polyline = Autodesk.AutoCAD.DatabaseServices.Polyline;

namespace SPDS.NET.Entities
{
    public class PositionalLeaderDrawOverrule
    {
        #region Implementation of DrawableOverrule

        public static void ViewportDraw(Drawable drawable, ViewportDraw wd)
        {
            var pline = drawable as Polyline;
            if (pline == null || !pline.IsReadEnabled) return;

            PositionalLeaderClass pl = null;
            // During a drag the shared dragging entity is tried first. If it is absent or not a
            // leader, the polyline's own xdata is read, and a polyline without that data is left
            // undrawn.
            if (wd.IsDragging)
                pl = BaseDrawOverrule.DraggingEntity as PositionalLeaderClass;
            if (pl == null && !pline.Id.XDataRead(out pl)) return;

            using (var b = new PositionalLeaderBuilder(pl, DatabaseHelper.GetConversionFactor()))
            {
                var res = b.GetEntities(pline);
                // Texts whose string is the literal "null" are skipped, and the loop stops as soon
                // as the regeneration is aborted.
                for (int i = 0; !wd.RegenAbort && i < res.Count; i++)
                {
                    if (res[i] is DBText && ((DBText)res[i]).TextString.Equals("null")) continue;
                    wd.Geometry.Draw(res[i]);
                }
            }
        }
        #endregion
    }
}
