/*
 * Splits a polyline that carries format data into the entities that data describes when the user
 * runs EXPLODE. The resulting entities take the source's color and layer, and texts whose string
 * is "null" are dropped. When nothing is added, the polyline falls back to the default explode.
 */
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.ApplicationServices.Core;
using System.Collections.Generic;

namespace SPDS.NET.Entities {
    public class FormatTransformOverruleClass : TransformOverrule {
        public static FormatTransformOverruleClass Instance = new FormatTransformOverruleClass();

        public override void Explode(Entity _ent, DBObjectCollection _ents) {
            Autodesk.AutoCAD.ApplicationServices.Document doc = Application.DocumentManager.MdiActiveDocument;
            // Acts only during the EXPLODE command; otherwise the default explode is used.
            int countBefore = _ents.Count;
            if (doc.CommandInProgress == "EXPLODE") {
                if (_ent is Polyline) {
                    Polyline pline = (Polyline)_ent;
                    FormatClass fr = new FormatClass();
                    if (XDataClass.IsEntHasXData(pline, XDataClass.XDataKeyFormat)) {
                        if (XDataClass.XDataRead(pline, out fr)) {
                            List<Entity> es;
                            // The entities come from FormatClass.GetEntities here, while the draw
                            // overrule builds them with FormatBuilder.
                            fr.GetEntities(pline, out es);
                            foreach (Entity e in es) {
                                // Each resulting entity takes its color and layer from the
                                // exploded polyline.
                                e.Color = _ent.Color;
                                e.Layer = _ent.Layer;
                                if (e is DBText) {
                                    DBText t = (DBText)e;
                                    if (t.TextString != "null") {
                                        _ents.Add(e);
                                    }
                                } else {
                                    _ents.Add(e);
                                }
                            }
                        }
                    }
                }
            }
            // Compares with the count before, so the base explode runs when the entity is not a
            // format polyline, its data cannot be read, or every produced entity was a "null"
            // text; for example, 0 before and 0 after.
            if (_ents.Count == countBefore) {
                base.Explode(_ent, _ents);
            }
        }
    }
}
