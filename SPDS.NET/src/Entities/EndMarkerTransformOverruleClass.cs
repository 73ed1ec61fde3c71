/*
 * Explode override that, during the EXPLODE command, turns a polyline with EndMarker xdata into
 * the separate entities EndMarkerClass builds for it. Every other case, including EXPLODE on a
 * polyline whose EndMarker data does not read back, uses the default explode.
 */
using System.Windows;
using System.Collections.Generic;

using Autodesk.AutoCAD.ApplicationServices;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Colors;
using Autodesk.AutoCAD.EditorInput;
using Autodesk.AutoCAD.Geometry;

using Application = Autodesk.AutoCAD.ApplicationServices.Core.Application;
using Polyline = Autodesk.AutoCAD.DatabaseServices.Polyline;

namespace SPDS.NET.Entities
{
    public class EndMarkerTransformOverruleClass : TransformOverrule
    {
        public override void Explode(Entity _ent, DBObjectCollection _ents)
        {
            Document doc = Application.DocumentManager.MdiActiveDocument;

            // Acts only during the EXPLODE command; in any other case the default explode
            // fills the collection.
            if (doc.CommandInProgress == "EXPLODE" && _ent is Polyline)
            {
                Polyline mline = _ent as Polyline;
                EndMarkerClass endMarker = new EndMarkerClass();
                if (XDataClass.IsEntHasXData(mline, XDataClass.XDataKeyEndMarker))
                {
                    if (XDataClass.XDataRead(mline, out endMarker))
                    {
                        List<Entity> entities;
                        endMarker.GetEntities(mline, out entities);

                        foreach (Entity entity in entities)
                        {
                            // Each part takes the polyline's color and layer. The parts are handed
                            // over through _ents rather than disposed, unlike in the draw
                            // overrule.
                            entity.Color = _ent.Color;
                            entity.Layer = _ent.Layer;
                            if (entity is DBText)
                            {
                                DBText text = (DBText)entity;
                                // Text whose string is the literal "null" is left out of the
                                // exploded result.
                                if (text.TextString != "null")
                                {
                                    _ents.Add(entity);
                                }
                            }
                            else
                            {
                                _ents.Add(entity);
                            }
                        }
                        // Skipping base.Explode keeps the default explode pieces out of _ents.
                        return;
                    }
                }
            }
            base.Explode(_ent, _ents);
        }

        public static EndMarkerTransformOverruleClass Instance = new EndMarkerTransformOverruleClass();
    }
}
