/*
 * Draws a polyline that carries break data as the entities a BreakBuilder produces from it, not as
 * the bare polyline. While dragging, the data comes from BaseDrawOverrule.DraggingEntity.
 * Otherwise it is read from the polyline's XData, and nothing is drawn when none is found. The
 * viewport's color and fill type are saved before drawing and restored afterwards.
 */
using System;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.GraphicsInterface;
using Polyline = Autodesk.AutoCAD.DatabaseServices.Polyline;

namespace SPDS.NET.Entities
{
    public class BreakDrawOverrule
    {
        public static void ViewportDraw(Drawable drawable, ViewportDraw vd)
        {            
            Polyline pl = drawable as Polyline;
            if (pl == null || !pl.IsReadEnabled) return;
            BreakClass br = null;
            if (vd.IsDragging)
                br = BaseDrawOverrule.DraggingEntity as BreakClass;
            // Falls back to XData when not dragging or when the dragged entity is not a
            // BreakClass; without either source the method returns and nothing is drawn.
            if (br == null && !XDataClass.XDataRead(drawable.Id, out br)) return;
            var col = vd.GetBackgroundColor();
            using (BreakBuilder builder = new BreakBuilder(br, SPDS.NET.Helpers.DatabaseHelper.GetConversionFactor(),col)) {
                var ents = builder.GetEntities(pl);
                if (ents.Count == 0) return;
                var last_color = vd.SubEntityTraits.TrueColor;
                var last_fill = vd.SubEntityTraits.FillType;
                // The builder's list is walked back to front, so its last entity is drawn first.
                ents.Reverse();
                for (int i = 0; i < ents.Count; i++) {
                    Entity ent = ents[i];
                    vd.SubEntityTraits.TrueColor = ent.Color.EntityColor;
                    Polyline poly = ent as Polyline;
                    // Polylines are drawn unfilled and skipped when invisible; any other entity is
                    // drawn filled whatever its Visible flag.
                    if (poly!=null) {
                        if (ent.Visible) {
                            vd.SubEntityTraits.Fill = null;
                            vd.SubEntityTraits.FillType = FillType.FillNever;
                            vd.Geometry.Draw(ent);
                        }                        
                    }
                    else {
                        vd.SubEntityTraits.FillType = FillType.FillAlways;
                        vd.Geometry.Draw(ent);
                    }
                }
                // Restores the traits so the last entity's color and fill do not carry over to
                // later drawing in the same viewport.
                vd.SubEntityTraits.TrueColor = last_color;
                vd.SubEntityTraits.FillType = last_fill;
            }
        }
    }
}
