/*
 * Draws a revision mark in place of its polyline. The mark data comes from the entity being
 * dragged or from the polyline's extended data. The builder turns that data into separate
 * entities, which are drawn one by one.
 */
namespace SPDS.NET.Entities
{
    using Autodesk.AutoCAD.DatabaseServices;
    using Autodesk.AutoCAD.Geometry;
    using Autodesk.AutoCAD.GraphicsInterface;
    using System.Collections.Generic;
    using Polyline = Autodesk.AutoCAD.DatabaseServices.Polyline;
    
    public static class RevisionMarkDrawOverrule
    {
        public static void ViewportDraw(Drawable d, ViewportDraw vd)
        {
            Polyline polyLine = d as Polyline;

            if (polyLine == null || !polyLine.IsReadEnabled)
            {
                return;
            }

            RevisionMarkClass rm = null;
            // While dragging, the dragged mark's data is used, so the preview follows the edit
            // rather than the stored data.
            if (vd.IsDragging)
            {
                rm = BaseDrawOverrule.DraggingEntity as RevisionMarkClass;
            }
            // Обрабатываем только свои объекты
            if (rm == null && !d.Id.XDataRead(out rm))
            {
                return;
            }
            double cf = Helpers.DatabaseHelper.GetConversionFactor();
            using (RevisionMarkBuilder rmb = new RevisionMarkBuilder(rm, cf))
            {
                List<Entity> parts = rmb.GetEntities(polyLine);
                // Рисуем
                for (int i = 0; !vd.RegenAbort && (i < parts.Count); i++)
                {
                    Entity entity = parts[i];
                    // проверка на пустую строку надписи
                    if (!(entity is DBText) || !((DBText)entity).TextString.Equals("null"))
                    {
                        vd.Geometry.Draw(parts[i]);
                    }
                }
            }
        }
    }
}
