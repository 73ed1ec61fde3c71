/*
 * During the EXPLODE command, breaks a multi-text leader polyline into the component entities that
 * GetEntities rebuilds from its xdata. Each piece takes the source's colour and layer. Text
 * placeholders holding "null" are dropped. Polylines without leader data, and explodes started
 * elsewhere, use the default explode.
 */
using System.Collections.Generic;
using Autodesk.AutoCAD.ApplicationServices;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Geometry;
using Autodesk.AutoCAD.GraphicsInterface;
using Autodesk.AutoCAD.Runtime;
using Polyline = Autodesk.AutoCAD.DatabaseServices.Polyline;

namespace SPDS.NET.Entities
{
    public class MTextLeaderTransformOverruleClass : TransformOverrule
    {
        public override void Explode(Entity _ent, DBObjectCollection _ents)
        {
            Document doc = Autodesk.AutoCAD.ApplicationServices.Core.Application.DocumentManager.MdiActiveDocument;
            // Only the EXPLODE command takes this path; any other explode request falls back
            // to the polyline's own explode.
            if (doc.CommandInProgress == "EXPLODE" && _ent is Polyline)
            {
                Polyline pline = (Polyline)_ent;
                MultiTextLeaderClass mtl = new MultiTextLeaderClass();
                if (XDataClass.IsEntHasXData(pline, XDataClass.XDataKeyMTLeader))
                {
                    if (XDataClass.XDataRead(pline, out mtl))
                    {
                        List<Entity> ents;
                        mtl.GetEntities(pline, out ents);

                        foreach (var ent in ents)
                        {
                            // The pieces inherit the leader's colour and layer so the exploded
                            // result looks the same and stays on the same layer.
                            ent.Color = _ent.Color;
                            ent.Layer = _ent.Layer;
                            if (ent is DBText)
                            {
                                DBText text = (DBText)ent;
                                // Texts holding "null" are empty slots, so they are left out of
                                // the exploded set.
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
                        // Returning here skips base.Explode, so only the leader components are
                        // produced and not the polyline's own segments as well.
                        return;
                    }
                }
            }
            base.Explode(_ent, _ents);
        }
        public static MTextLeaderTransformOverruleClass Instance = new MTextLeaderTransformOverruleClass();
    }
}
