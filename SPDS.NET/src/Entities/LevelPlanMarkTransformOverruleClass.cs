/*
 * Turns an exploded level plan mark into its drawn pieces. During the EXPLODE command, a polyline
 * with readable level plan mark XData yields the entities from GetEntities instead of the base
 * result.
 */
using Autodesk.AutoCAD.Runtime;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Geometry;
using System.Collections.Generic;
using Autodesk.AutoCAD.ApplicationServices;
using Application = Autodesk.AutoCAD.ApplicationServices.Core.Application;

namespace SPDS.NET.Entities
{
    public class LevelPlanMarkTransformOverruleClass : TransformOverrule
    {
        public static LevelPlanMarkTransformOverruleClass Instance = new LevelPlanMarkTransformOverruleClass();

        /// <summary>
        /// Other commands, other entity types, and marks whose XData is missing or unreadable all
        /// reach base.Explode at the end.
        /// </summary>
        public override void Explode(Entity _ent, DBObjectCollection _ents)
        {
            Document doc = Application.DocumentManager.MdiActiveDocument;
            // Only the EXPLODE command produces pieces; any other caller gets the base explode.
            if (doc.CommandInProgress == "EXPLODE" && _ent is Polyline)
            {
                Polyline pl = (Polyline)_ent;
                LevelPlanMarkerClass levelMarkClass = new LevelPlanMarkerClass();
                if (XDataClass.IsEntHasXData(pl, XDataClass.XDataKeyLevelPlanMark))
                {
                    if (XDataClass.XDataRead(pl, out levelMarkClass))
                    {
                        List<Entity> list;
                        levelMarkClass.GetEntities(pl, out list);
                        // Index 0 is skipped, so the piece used as the mask frame is never
                        // returned. Each returned piece takes the mark's color and layer.
                        for (int i = 1; i < list.Count; i++)
                        {
                            list[i].Color = _ent.Color;
                            list[i].Layer = _ent.Layer;
                            if (list[i] is DBText)
                            {
                                var text = (DBText)list[i];
                                // A text whose string is the literal "null" is left out of the
                                // result. Every piece that is not a DBText is always added.
                                if (text.TextString != "null")
                                {
                                    _ents.Add(list[i]);
                                }
                            }
                            else
                            {
                                _ents.Add(list[i]);
                            }
                        }
                        // Returns before base.Explode, so the result holds only these pieces.
                        return;
                    }
                }
            }
            base.Explode(_ent, _ents);
        }
    }
}
