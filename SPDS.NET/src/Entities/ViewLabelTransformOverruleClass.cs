/*
 * Replaces the EXPLODE result of a polyline carrying view-label data with the label's own
 * entities. The label is read from XData and its entities are rebuilt, given the polyline's colour
 * and layer, and added to the output collection.
 */
using System.Collections.Generic;

using Autodesk.AutoCAD.ApplicationServices;
using Autodesk.AutoCAD.DatabaseServices;

namespace SPDS.NET.Entities
{
    public class ViewLabelTransformOverruleClass : TransformOverrule
    {
        public static ViewLabelTransformOverruleClass Instance = new ViewLabelTransformOverruleClass();

        public override void Explode(Entity _ent, DBObjectCollection _ents)
        {
            Document _doc = Autodesk.AutoCAD.ApplicationServices.Core.Application.DocumentManager.MdiActiveDocument;
            // Runs only during the EXPLODE command; any other explode call gets the base explode.
            if (_doc.CommandInProgress == "EXPLODE")
            {
                if (_ent is Polyline)
                {
                    Polyline _pline = (Polyline)_ent;
                    ViewLabelClass _viewlabel = new ViewLabelClass();
                    if (XDataClass.IsEntHasXData(_pline, XDataClass.XDataKeyViewLabel) && XDataClass.XDataRead(_pline, out _viewlabel))
                    {
                        List<Entity> _list;
                        _viewlabel.GetEntities(_pline, out _list);
                        foreach (Entity _ent1 in _list)
                        {
                            // Copying colour and layer keeps the exploded parts looking as the
                            // label did and on the same layer.
                            _ent1.Color = _ent.Color;
                            _ent1.Layer = _ent.Layer;
                            if (_ent1 is DBText)
                            {
                                DBText _txt = (DBText)_ent1;
                                // Text whose string is the literal "null" is dropped, matching
                                // what the draw overrule leaves undrawn.
                                if (_txt.TextString != "null")
                                    _ents.Add(_ent1);
                            }
                            else
                                _ents.Add(_ent1);
                        }
                        // Returning here skips the base explode, so the output holds only the
                        // label entities.
                        return;
                    }
                }
            }
            base.Explode(_ent, _ents);
        }
    }
}
