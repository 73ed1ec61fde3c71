/*
 * Makes exploding a weld-leg polyline yield the parts built by the WeldLegClass read from its
 * extended data. Each part takes the source's color and layer. Other callers of Explode, other
 * entities and polylines without readable weld-leg data get the default explode.
 */
using System.Collections.Generic;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Geometry;
using Autodesk.AutoCAD.GraphicsInterface;

namespace SPDS.NET.Entities
{
    public class WeldLegTransformOverruleClass : TransformOverrule
    {
        public override void Explode(Entity _ent, DBObjectCollection _ents)
        {
            Autodesk.AutoCAD.ApplicationServices.Document _doc = Autodesk.AutoCAD.ApplicationServices.Core.Application.DocumentManager.MdiActiveDocument;
            // Only the EXPLODE command gets the custom parts; any other code that calls Explode
            // gets the base result.
            if (_doc.CommandInProgress == "EXPLODE" && _ent is Polyline)
            {
                Polyline _pline = (Polyline)_ent;
                WeldLegClass _join = new WeldLegClass();
                if (XDataClass.IsEntHasXData(_pline, XDataClass.XDataKeyWeldLeg) && XDataClass.XDataRead(_pline, out _join))
                {
                    List<Entity> _lents;
                    _join.GetEntities(_pline, out _lents);
                    foreach (Entity _lent in _lents)
                    {
                        _lent.Color = _ent.Color;
                        _lent.Layer = _ent.Layer;
                        _ents.Add(_lent);
                    }
                    // Returning here keeps the base explode from adding the default polyline
                    // pieces as well.
                    return;
                }
            }
            base.Explode(_ent, _ents);
        }
        public static WeldLegTransformOverruleClass Instance = new WeldLegTransformOverruleClass();
    }
}
