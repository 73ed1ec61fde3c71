/*
 * Replaces EXPLODE of a polyline that carries fragment-marker data with the entities the data
 * describes. The entities take the source's color and layer, and texts whose string is "null" are
 * left out. Other entities, other commands and unreadable data use the default explode.
 */
using Autodesk.AutoCAD.ApplicationServices.Core;
using Autodesk.AutoCAD.DatabaseServices;
using System.Collections.Generic;

namespace SPDS.NET.Entities {
    public class FragmentMarkerTransformOverruleClass : TransformOverrule {
        public static FragmentMarkerTransformOverruleClass Instance = new FragmentMarkerTransformOverruleClass();

        public override void Explode(Entity _ent, DBObjectCollection _ents) {
            Autodesk.AutoCAD.ApplicationServices.Document doc = Application.DocumentManager.MdiActiveDocument;
            // Any call outside the EXPLODE command gets the base explode.
            if (doc.CommandInProgress == "EXPLODE") {
                if (_ent is Polyline) {
                    Polyline pline = (Polyline)_ent;
                    FragmentMarkClass fm = new FragmentMarkClass();
                    if (XDataClass.IsEntHasXData(pline, XDataClass.XDataKeyFragment)) {
                        if (XDataClass.XDataRead(pline, out fm)) {
                            List<Entity> es;
                            // The fragment-marker data builds the entities from the polyline's
                            // geometry.
                            fm.GetEntities(pline, out es);
                            foreach (Entity e in es) {
                                // The polyline's color and layer are copied to each resulting
                                // entity.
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
                            // Returns after a successful read even if every entity was a skipped
                            // "null" text; unlike the format overrule, it does not compare counts.
                            return;
                        }
                    }
                }
            }
            base.Explode(_ent, _ents);
        }
    }
}
