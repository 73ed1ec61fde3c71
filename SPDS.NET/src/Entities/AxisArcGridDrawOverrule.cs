using AcDb = Autodesk.AutoCAD.DatabaseServices;
using AcGi = Autodesk.AutoCAD.GraphicsInterface;
using AcGe = Autodesk.AutoCAD.Geometry;
using System.Collections.Generic;
using SPDS.NET.Helpers;

namespace SPDS.NET.Entities
{
    /// <summary>
    /// Overrule отрисовки сетки
    /// </summary>
    static class AxisArcGridDrawOverrule
    {
        /// <summary>
        /// Draws the polar grid in place of the contour polyline it is stored on.
        /// </summary>
        public static void ViewportDraw(AcGi.Drawable drawable, AcGi.ViewportDraw wd)
        {
            AcDb.Polyline pline = drawable as AcDb.Polyline;

            if (pline == null || !pline.IsReadEnabled) return;

            AxisArcGridClass axisGrid = null;
            // Если происходит перетаскивание объекта аннотации (то есть данных хранящихся внутри объекта), используем его для построения графического представления.
            if (wd.IsDragging)
            {
                axisGrid = BaseDrawOverrule.DraggingEntity as AxisArcGridClass;
            }
            // если двигаем не сам объект, читаем его болванку из его данных
            if (axisGrid == null && !pline.Id.XDataRead(out axisGrid)) return;

            using (AxisArcGridBuilder builder = new AxisArcGridBuilder(axisGrid, DatabaseHelper.GetConversionFactor()))
            {
                List<AcDb.Entity> ents = builder.GetEntities(pline);

                // Drawing stops as soon as the viewer asks to abort the regeneration.
                for (int i = 0; !wd.RegenAbort && i < ents.Count; i++)
                {
                    wd.Geometry.Draw(ents[i]);
                }
            }
        }
    }
}
