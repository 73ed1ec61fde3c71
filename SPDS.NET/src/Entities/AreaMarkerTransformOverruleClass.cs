/*
 * Changes how an area-marker polyline explodes during the EXPLODE command: it yields the entities
 * generated from its XData record instead of its segments. Each generated entity takes the
 * polyline's color and layer, and text whose string is the literal "null" is dropped. Polylines
 * without the record use the base behavior, and so does any explode outside that command.
 */
using System.Collections.Generic;
using Autodesk.AutoCAD.DatabaseServices;

namespace SPDS.NET.Entities
{
    public class AreaMarkerTransformOverruleClass : TransformOverrule
    {
        public AreaMarkerTransformOverruleClass() { }

        public static AreaMarkerTransformOverruleClass Instance = new AreaMarkerTransformOverruleClass();

        public override void Explode(
        Entity _ent,
        DBObjectCollection _ents
        )
        {
            Autodesk.AutoCAD.ApplicationServices.Document doc = Autodesk.AutoCAD.ApplicationServices.Core.Application.DocumentManager.MdiActiveDocument;

            // Runs only during the EXPLODE command. During any other command, and for
            // non-polylines, the base explode is used.
            if (doc.CommandInProgress == "EXPLODE" &&
                _ent is Polyline)
            {
                Polyline pline = (Polyline)_ent;
                AreaMarkerClass item = new AreaMarkerClass();

                if (XDataClass.IsEntHasXData(pline, XDataClass.XDataKeyAreaMarker)
                    && XDataClass.XDataRead(pline, out item))
                {
                    // The pieces come from the same GetEntities call that WorldDraw uses to draw
                    // the marker.
                    item.GetEntities(pline, out List<Entity> ets);

                    foreach (Entity ent in ets)
                    {
                        ent.Color = _ent.Color;
                        ent.Layer = _ent.Layer;

                        if (ent is DBText)
                        {
                            DBText txt = (DBText)ent;

                            if (txt.TextString != "null")
                            {
                                _ents.Add(ent);
                            }
                        }
                        else
                        {
                            _ents.Add(ent);
                        }
                    }
                    // Returning here skips the base explode, so the polyline's own segments are
                    // not added.
                    return;
                }
            }
            base.Explode(_ent, _ents);
        }
    }
}
