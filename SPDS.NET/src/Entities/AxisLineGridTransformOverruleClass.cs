/*
 * Replaces the explode behaviour for polylines carrying axis-grid extended data, returning the
 * grid's generated entities instead of the polyline segments.
 */
namespace SPDS.NET.Entities
{
    using Autodesk.AutoCAD.ApplicationServices;
    using Autodesk.AutoCAD.Colors;
    using Autodesk.AutoCAD.DatabaseServices;
    using Autodesk.AutoCAD.Geometry;
    using System.Collections.Generic;

    /// <summary>
    /// Класс драйвера, позволяющего перехватывать процедуру обработки событий
    /// редактирования объектов.
    /// </summary>
    public class AxisLineGridTransformOverruleClass : TransformOverrule
    {
        public static AxisLineGridTransformOverruleClass Instance = new AxisLineGridTransformOverruleClass();

        public override void Explode(Entity _ent, DBObjectCollection _ents)
        {
            Document dwg = Application.DocumentManager.MdiActiveDocument;
            // Only the EXPLODE command breaks a grid up; any other explode request, a non-polyline
            // or a non-grid gets the base explode.
            if (dwg.CommandInProgress == "EXPLODE" && _ent is Polyline)
            {
                Polyline pline = (Polyline) _ent;
                AxisLineGridClass grid = new AxisLineGridClass();
                // XDataRead runs only when the key is present; if either check fails, the base
                // explode handles the polyline.
                if (XDataClass.IsEntHasXData(pline, XDataClass.XDataKeyAxisLineGrid) && XDataClass.XDataRead(pline, out grid))
                {
                    List<Entity> ents;
                    grid.GetEntities(pline, out ents);
                    foreach (Entity ent in ents)
                    {
                        // Each generated entity takes the polyline's color and layer, so the
                        // exploded parts keep its look.
                        ent.Color = _ent.Color;
                        ent.Layer = _ent.Layer;
                        if (ent is DBText)
                        {
                            DBText text = (DBText) ent;
                            // Texts whose string is literally "null" are left out of the result.
                            if (text.TextString != "null")
                            {
                                _ents.Add(ent);
                            }
                        }
                        else
                        {
                            _ents.Add(ent);
                        }
                    }
                    // Returning here skips the base explode, so the result holds only the
                    // generated entities.
                    return;
                }
            }
            base.Explode(_ent, _ents);
        }
    }
}
