/*
 * Draws an axis grid in place of its host polyline by building the grid's entities and passing
 * each one to the viewport geometry. While dragging it uses the grid object being dragged, if
 * there is one; otherwise it reads the grid from the polyline's extended data and draws nothing
 * when none is found.
 */
using System;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.GraphicsInterface;
using SPDS.NET.Helpers;
using Drawable = Autodesk.AutoCAD.GraphicsInterface.Drawable;
using Geometry = Autodesk.AutoCAD.GraphicsInterface.Geometry;
using Polyline = Autodesk.AutoCAD.DatabaseServices.Polyline;

namespace SPDS.NET.Entities
{
    internal class AxisLineGridDrawOverrule
    {
        public static void ViewportDraw(Drawable drawable, ViewportDraw wd)
        {
            // Skips anything that is not a polyline, as well as polylines currently open with
            // notification enabled.
            if (!(drawable is Polyline d) || d.IsNotifyEnabled)
            {
                return;
            }

            AxisLineGridClass mat = null;
            if (wd.IsDragging)
            {
                mat = BaseDrawOverrule.DraggingEntity is AxisLineGridClass ? (AxisLineGridClass)BaseDrawOverrule.DraggingEntity : null;
            }

            if (mat == null)
            {
                if (!XDataClass.XDataRead(drawable.Id, out mat))
                {
                    return;
                }
            }

            // Any exception ends drawing for this call without being passed on.
            try
            {
                var cf = DatabaseHelper.GetConversionFactor();
                using (var builder = new AxisLineGridBuilder(mat, cf))
                {
                    // The current traits are saved so that lineweight, layer and colour can be
                    // restored after the per-entity changes below.
                    var lineWeight = wd.SubEntityTraits.LineWeight;
                    var layer = wd.SubEntityTraits.Layer;
                    var color = wd.SubEntityTraits.TrueColor;
                    var ents = builder.GetEntities(d);
                    // Stops early when the regeneration is aborted. During dragging, every entity
                    // is drawn in colour index 1 instead of its own traits.
                    for (var i = 0; !wd.RegenAbort && i < ents.Count; i++)
                    {
                        var e = ents[i];
                        if (!wd.IsDragging)
                        {
                            wd.SubEntityTraits.LineType = e.LinetypeId;
                            wd.SubEntityTraits.LineTypeScale = e.LinetypeScale;
                            wd.SubEntityTraits.LineWeight = e.LineWeight;
                            wd.SubEntityTraits.Layer = e.LayerId;
                            wd.SubEntityTraits.TrueColor = e.EntityColor;
                        }
                        else
                        {
                            wd.SubEntityTraits.Color = 1;
                        }

                        wd.Geometry.Draw(e);
                    }
                    wd.SubEntityTraits.LineWeight = lineWeight;
                    wd.SubEntityTraits.Layer = layer;
                    wd.SubEntityTraits.TrueColor = color;
                }
            }
            catch (Exception)
            {
            }
        }
    }
}
