/*
 * During EXPLODE or SPDSNET_EXPORTACAD, a polyline with break XData is replaced by the entities
 * its BreakBuilder generates. The visible entities become the explode result, and the invisible
 * ones are disposed. For other commands or entities, nothing is added to the collection.
 */
using System;
using Autodesk.AutoCAD.ApplicationServices;
using Autodesk.AutoCAD.DatabaseServices;
using System.Linq;

namespace SPDS.NET.Entities
{
    public class BreakTransformOverrule : TransformOverrule
    {
        public static readonly BreakTransformOverrule Instance = new BreakTransformOverrule();
        public override void Explode(Entity _ent, DBObjectCollection _ents)
        {            
            var doc = Application.DocumentManager.MdiActiveDocument;
            if (doc.CommandInProgress == "EXPLODE"|| doc.CommandInProgress == "SPDSNET_EXPORTACAD") {
                if (_ent is Polyline) {
                    Polyline _poly = (Polyline)_ent;
                    BreakClass br;
                    if (XDataClass.XDataRead(_poly, out br)) {
                        BreakBuilder builder = new BreakBuilder(br, Helpers.DatabaseHelper.GetConversionFactor(), Autodesk.AutoCAD.Colors.Color.FromRgb(255, 255, 255).EntityColor);
                        var ents = builder.GetEntities(_poly);
                        // Reversed to match the order used when drawing.
                        ents.Reverse();

                        foreach(var ent in ents.Where(i => i.Visible)) _ents.Add(ent);
                        // Invisible entities are not handed to the caller, so they are disposed
                        // here.
                        foreach (var ent in ents.Where(i => !i.Visible)) ent.Dispose();
                    }
                }                
            }            
        }
    }
}
