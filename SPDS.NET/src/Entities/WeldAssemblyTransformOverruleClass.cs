/*
 * Replaces the EXPLODE result of a polyline carrying weld-assembly data with the entities that
 * data rebuilds. Each entity takes the polyline's colour and layer and is added to the output, and
 * every entity is kept, with no text filtered out.
 */
using System.Collections.Generic;

using Autodesk.AutoCAD.ApplicationServices;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Geometry;

namespace SPDS.NET.Entities
{
    public class WeldAssemblyTransformOverruleClass : TransformOverrule
    {
        public static WeldAssemblyTransformOverruleClass Instance = new WeldAssemblyTransformOverruleClass();

        public override void Explode(Entity _ent, DBObjectCollection _ents)
        {
            Document _doc = Autodesk.AutoCAD.ApplicationServices.Core.Application.DocumentManager.MdiActiveDocument;
            // Only the EXPLODE command produces parts; other explode calls get the base explode.
            if (_doc.CommandInProgress == "EXPLODE")
            {
                if (_ent is Polyline)
                {
                    Polyline _pline = (Polyline)_ent;
                    WeldAssemblyClass _welding = new WeldAssemblyClass();
                    if (XDataClass.IsEntHasXData(_pline, XDataClass.XDataKeyWeldAssembly) && XDataClass.XDataRead(_pline, out _welding))
                    {
                        List<Entity> _list;
                        _welding.GetEntities(_pline, out _list);
                        foreach (Entity _ent1 in _list)
                        {
                            // Copying colour and layer keeps the exploded parts looking as the
                            // assembly did and on the same layer.
                            _ent1.Color = _ent.Color;
                            _ent1.Layer = _ent.Layer;                      
                            _ents.Add(_ent1);
                           
                        }
                        // Returning skips the base explode, so the output holds only the weld
                        // entities and not the polyline's own segments.
                        return;
                    }
                }
            }
            base.Explode(_ent, _ents);
        }
    }
}
