/*
 * Draws a dip key in place of a polyline that carries one. While dragging it takes the entity
 * being dragged; otherwise it reads the DipKeyClass from the polyline's XData. It then renders
 * whatever DipKeyBuilder produces.
 */
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.GraphicsInterface;
using SPDS.NET.Helpers;
using System;
using Autodesk.AutoCAD.Geometry;


namespace SPDS.NET.Entities
{
    public class DipKeyDrawOverrule
    {
        public static void ViewportDraw(Drawable d, ViewportDraw vd)
        {
            if (d is Polyline pline)
            {
                if (!pline.IsReadEnabled)
                {
                    return;
                }

                DipKeyClass ent = null;

                if (vd.IsDragging)
                {
                    ent = BaseDrawOverrule.DraggingEntity as DipKeyClass;
                }

                if (ent == null)
                {
                    // Without stored dip key data, nothing extra is drawn for the polyline.
                    if (!XDataClass.XDataRead(d.Id, out ent))
                    {
                        return;
                    }
                }

                using (var builder = new DipKeyBuilder(ent, DatabaseHelper.GetConversionFactor()))
                {
                    var ents = builder.GetEntities(pline);
                    for (int i = 0; i < ents.Count; ++i)
                    {
                        // A label that FormatValue left as the literal "null" is not drawn.
                        if (ents[i] is DBText text)
                        {
                            if (string.Compare(text.TextString, "null", StringComparison.Ordinal) == 0)
                            {
                                continue;
                            }
                        }
                        vd.Geometry.Draw(ents[i]);
                    }
                }
            }
        }
    }
}
