/*
 * Draws a weld-joint polyline by replacing its own graphics with the entities WeldJointBuilder
 * makes from its weld settings. During a drag it takes those settings from the entity being
 * dragged, and otherwise from the polyline's extended data.
 */
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.GraphicsInterface;

using SPDS.NET.Helpers;
using SPDS.NET.Properties;

using Polyline = Autodesk.AutoCAD.DatabaseServices.Polyline;

namespace SPDS.NET.Entities
{
    public static class WeldJointDrawOverrule
    {
        public static void ViewportDraw(Drawable d, ViewportDraw vd)
        {
            if(!(d is Polyline pl) || !pl.IsReadEnabled) return;

            WeldJointClass wj = null;
            if(vd.IsDragging)
                wj = BaseDrawOverrule.DraggingEntity as WeldJointClass;

            // If not dragging, or the dragged entity is not a WeldJointClass, the settings come
            // from xdata. Without weld data nothing is drawn.
            if(wj == null)
                if (!XDataClass.XDataRead(d.Id, out wj)) return;
            
            using (var builder = new WeldJointBuilder(wj, DatabaseHelper.GetConversionFactor()))
            {
                var entityBuilder = builder.GetEntities(pl);
                // Stops at the first regen abort, so a cancelled regen skips the remaining
                // entities.
                for (var i = 0; !vd.RegenAbort && i < entityBuilder.Count; i++)
                    vd.Geometry.Draw(entityBuilder[i]);
            }
        }
    }
}
