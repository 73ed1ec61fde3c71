/*
 * Controls how positional mark circles are exploded. During the EXPLODE command, a circle with
 * readable mark data is broken into the entities that PositionalMarkClass.GetEntities builds from
 * that data. Each piece is given the circle's color and layer. Every other case falls back to the
 * base explode.
 */
using System.Collections.Generic;

using Application = Autodesk.AutoCAD.ApplicationServices.Core.Application;

using Autodesk.AutoCAD.Runtime;
using Autodesk.AutoCAD.EditorInput;
using Autodesk.AutoCAD.ApplicationServices;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.GraphicsInterface;
using Autodesk.AutoCAD.GraphicsSystem;
using Autodesk.AutoCAD.Geometry;

namespace SPDS.NET.Entities
{
    public class PositionalMarkTransformOverruleClass : TransformOverrule
    {
        public static PositionalMarkTransformOverruleClass Instance = new PositionalMarkTransformOverruleClass();


        public override void Explode(Entity _ent, DBObjectCollection _ents)
        {
            Document doc = Application.DocumentManager.MdiActiveDocument;
            // Only the EXPLODE command is handled. In any other case, or without mark data,
            // the base explode is used.
            if (doc.CommandInProgress == "EXPLODE" && _ent is Circle)
            {
                Circle circle = _ent as Circle;
                PositionalMarkClass posmark = new PositionalMarkClass();
                if (XDataClass.IsEntHasXData(circle, XDataClass.XDataKeyPosMark))
                    if (XDataClass.XDataRead(circle, out posmark))
                    {
                        List<Entity> ents;
                        posmark.GetEntities(circle, out ents);
                        foreach (Entity el in ents)
                        {
                            // Each piece takes the circle's color and layer before it is added to
                            // the result.
                            el.Color = _ent.Color;
                            el.Layer = _ent.Layer;
                            if (el is DBText)
                            {
                                DBText dbt = el as DBText;
                                // A text whose string is the literal null is dropped, as the draw
                                // overrule also skips it.
                                if (dbt.TextString != "null")
                                {
                                    _ents.Add(el);
                                }
                            }
                            else
                            {
                                _ents.Add(el);
                            }

                        }
                        // Returning before base.Explode means the result holds only these pieces.
                        return;
                    }
            }
            base.Explode(_ent, _ents);
        }
    }
}
