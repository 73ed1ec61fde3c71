/*
 * Draws a level plan mark in place of its polyline. The mark data comes from the entity being
 * dragged while a drag is on, and from the polyline's xdata otherwise. The builder then turns that
 * data into text, border, leaders and node dots. When Mask is set, the builder's border rectangle
 * is filled first in the viewport background colour, so the mark covers whatever lies under it.
 */
using System;
using Autodesk.AutoCAD.Colors;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Geometry;
using Autodesk.AutoCAD.GraphicsInterface;
using SPDS.NET.Helpers;
using Polyline = Autodesk.AutoCAD.DatabaseServices.Polyline;

namespace SPDS.NET.Entities
{
    public static class LevelPlanMarkDrawOverrule
    {
        public static void ViewportDraw(Drawable d, ViewportDraw vd)
        {
            if (!(d is Polyline poly) || ! poly.IsReadEnabled)
                return;

            LevelPlanMarkerClass lpm = null;

            // While dragging, BaseDrawOverrule.DraggingEntity is used if it is a level plan mark.
            // If it is not, or no drag is on, the xdata is read, and a polyline without that xdata
            // is not drawn here.
            if (vd.IsDragging)
                lpm = BaseDrawOverrule.DraggingEntity as LevelPlanMarkerClass;

            if (lpm == null && !XDataClass.XDataRead(d.Id, out lpm))
                return;

            var cf = DatabaseHelper.GetConversionFactor();

            using (LevelPlanMarkerBuilder builder = new LevelPlanMarkerBuilder(lpm, cf))
            {
                var ents = builder.GetEntities(poly);

                if (lpm.Mask)
                {
                    var fillM = vd.SubEntityTraits.FillType;
                    var colorM = vd.SubEntityTraits.TrueColor;
                    var backgroundColor = vd.GetBackgroundColor();

                    // Fill mode and colour are saved above and restored after the polygon, so the
                    // entities drawn next use their own traits and not the background fill.
                    vd.SubEntityTraits.FillType = FillType.FillAlways;
                    vd.SubEntityTraits.TrueColor = Color.FromRgb(backgroundColor.Red, backgroundColor.Green, backgroundColor.Blue).EntityColor;

                    using (Point3dCollection pts = new Point3dCollection())
                    {
                        for (var i = 0; i < builder.BorderLine.NumberOfVertices; i++)
                            pts.Add(builder.BorderLine.GetPoint3dAt(i));
                        vd.Geometry.Polygon(pts);
                    }


                    vd.SubEntityTraits.FillType = fillM;
                    vd.SubEntityTraits.TrueColor = colorM;
                }


                for (var i = 0; !vd.RegenAbort && i < ents.Count; i++)
                {
                    // Text whose string is "null" is not drawn. The loop also stops as soon as
                    // regeneration is aborted.
                    if (ents[i] is DBText dbText && dbText.TextString.Equals("null"))
                        continue;

                    vd.Geometry.Draw(ents[i]);
                }
            }
        }
    }
}
