/*
 * Replaces the EXPLODE result of a break polyline with the sub-polylines that its stored break
 * data rebuilds. Each piece takes the colour and layer of the source polyline, and pieces with two
 * or fewer vertices are dropped.
 */
using Autodesk.AutoCAD.ApplicationServices;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Runtime;
using SPDS.NET.Entities;
using Polyline = Autodesk.AutoCAD.DatabaseServices.Polyline;

namespace SPDS.NET.Entities
{
    public class BreakTransformOverruleClass : TransformOverrule
    {
        public static BreakTransformOverruleClass Instance = new BreakTransformOverruleClass();

        public override void Explode(Entity _ent, DBObjectCollection _ents)
        {
            var doc = Application.DocumentManager.MdiActiveDocument;
            // Explodes done by any other command, or ones that read no break data, get the base
            // explode.
            if (doc.CommandInProgress == "EXPLODE" && _ent is Polyline polyline)
            {
                var breakClass = new BreakClass();
                if (XDataClass.IsEntHasXData(polyline, XDataClass.XDataKeyBreak))
                    if (XDataClass.XDataRead(polyline, out breakClass))
                    {
                        breakClass.GetEntities(polyline, out var entities);
                        foreach (var entity in entities)
                        {
                            // Colour and layer are copied from the source so the pieces keep its
                            // appearance and layer.
                            entity.Color = _ent.Color;
                            entity.Layer = _ent.Layer;
                            if (entity is Polyline pl)
                                if (pl.NumberOfVertices > 2)
                                    _ents.Add(entity);
                        }
                        // Returning here keeps the base explode from adding its own pieces to the
                        // same collection.
                        return;
                    }
            }
            base.Explode(_ent, _ents);
        }

        public BreakTransformOverruleClass()
        {
        }
    }
}
