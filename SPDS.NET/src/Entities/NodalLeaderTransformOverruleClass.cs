/*
 * During the EXPLODE command, replaces the explode result of a nodal-leader polyline with the
 * entities that NodalLeaderClass.GetEntities builds for it. Each piece gets the polyline's colour
 * and layer. In any other context, or for any entity that isn't a readable nodal leader, the base
 * explode is used.
 */
using Autodesk.AutoCAD.ApplicationServices;
using Autodesk.AutoCAD.DatabaseServices;
using System.Collections.Generic;
using Autodesk.AutoCAD.Runtime;
namespace SPDS.NET.Entities
{
    public class NodalLeaderTransformOverruleClass:TransformOverrule
    {
        static public NodalLeaderTransformOverruleClass Instance = new NodalLeaderTransformOverruleClass();
        public override void Explode( Entity _ent, DBObjectCollection _ents )
        {
            Document doc = Autodesk.AutoCAD.ApplicationServices.Core.Application.DocumentManager.MdiActiveDocument;
            // Acts only inside the EXPLODE command; any other context gets the base explode.
            if (doc.CommandInProgress == "EXPLODE")
            {
                if ( _ent is Polyline )
                {
                    Polyline plineNL = (Polyline)_ent;
                    NodalLeaderClass nl = new NodalLeaderClass();
                    // Only polylines with readable nodal-leader XData are replaced; other
                    // polylines fall through to the base explode.
                    if ( XDataClass.IsEntHasXData(plineNL, XDataClass.XDataKeyNodalLeader) && XDataClass.XDataRead(plineNL, out nl))
                    {
                        List<Entity> ents;
                        nl.GetEntities(plineNL, out ents);
                        foreach (Entity entloop in ents)
                        {
                            entloop.Color = _ent.Color;
                            entloop.Layer = _ent.Layer;
                            if (entloop is DBText)
                            {
                                DBText ent = (DBText)entloop;
                                // Text whose string is the literal "null" is left out of the
                                // exploded result.
                                if (ent.TextString != "null")
                                    _ents.Add(entloop);
                            }
                            else
                                _ents.Add(entloop);
                        }
                        // Returning here stops the base explode, so the result holds the built
                        // pieces instead of the polyline's own segments.
                        return;
                    }
                }
            }
            base.Explode(_ent, _ents);
        }
    }
}
