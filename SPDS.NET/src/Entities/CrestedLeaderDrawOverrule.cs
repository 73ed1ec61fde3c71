/*
 * Draws a polyline that carries crested-leader data as the set of entities a CrestedLeaderBuilder
 * generates from it. The leader data comes from BaseDrawOverrule.DraggingEntity while a drag is in
 * progress, and from the entity's XData otherwise. Nothing is drawn if neither source yields data.
 */
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.GraphicsInterface;
using SPDS.NET.Helpers;

namespace SPDS.NET.Entities
{
    public class CrestedLeaderDrawOverrule
    {
        public static void ViewportDraw(Drawable drawable, ViewportDraw wd)
        {
            var curve = drawable as Polyline;
            if (curve == null || !curve.IsReadEnabled) return;
            // A null here, including when DraggingEntity is some other type, falls through to the
            // XData read on the next line.
            CrestedLeaderClass clc =
                wd.IsDragging ? BaseDrawOverrule.DraggingEntity as CrestedLeaderClass : null;
            if (clc == null && !XDataClass.XDataRead(drawable.Id, out clc))
                return;
            using (CrestedLeaderBuilder builder =
                new CrestedLeaderBuilder(clc, DatabaseHelper.GetConversionFactor()))
            {
                var ents = builder.GetEntities(curve);
                for (int i = 0; !wd.RegenAbort && i < ents.Count; i++)
                {
                    // Text entities whose string is the literal "null" are skipped instead of
                    // drawn.
                    if (ents[i] is DBText && ((DBText)ents[i]).TextString.Equals("null")) continue;
                    wd.Geometry.Draw(ents[i]);
                }
            }
        }
    }
}
