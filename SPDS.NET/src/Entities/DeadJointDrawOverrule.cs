/*
 * Draws a joint polyline by rebuilding its display entities from the joint data and drawing them
 * one by one. While dragging, the data comes from the dragging entity held by BaseDrawOverrule.
 * Otherwise, or if that entity is not a DeadJointClass, the data is read from the polyline's
 * XData.
 */
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.GraphicsInterface;
using SPDS.NET.Helpers;

namespace SPDS.NET.Entities
{
    public static class DeadJointDrawOverrule
    {
        public static void ViewportDraw(Drawable d, ViewportDraw vd)
        {
            if (!(d is Polyline pl) || !pl.IsReadEnabled) { return; }
            DeadJointClass dj = null;
            if (vd.IsDragging)
            {
                dj = BaseDrawOverrule.DraggingEntity as DeadJointClass;
            }
            if (dj == null && !XDataClass.XDataRead(d.Id, out dj)) { return; }

            var _cf = DatabaseHelper.GetConversionFactor();
            using (var builder = new DeadJointBuilder(dj, _cf))
            {
                var entities = builder.GetEntities(pl);

                for (int i = 0; i < entities.Count; i++)
                {
                    // Text entities whose string is exactly "null" are skipped and never drawn.
                    if (entities[i] is DBText && ((DBText)entities[i]).TextString.Equals("null")) { continue; }
                    vd.Geometry.Draw(entities[i]);
                }
            }
        }
    }
}
