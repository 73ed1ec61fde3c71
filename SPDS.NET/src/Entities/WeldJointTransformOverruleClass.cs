/*
 * Makes exploding a weld-joint polyline produce the symbol's parts instead of the default polyline
 * pieces. The parts come from the WeldJointClass read from the extended data. Each part is given
 * the source's color and layer, and texts whose string is "null" are left out, in the same way the
 * draw overrule leaves them undrawn.
 */
using System.Collections.Generic;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Geometry;
using Autodesk.AutoCAD.GraphicsInterface;

namespace SPDS.NET.Entities
{
    public class WeldJointTransformOverruleClass : TransformOverrule
    {
        public override void Explode(Entity _ent, DBObjectCollection _ents)
        {
            Autodesk.AutoCAD.ApplicationServices.Document _doc = Autodesk.AutoCAD.ApplicationServices.Core.Application.DocumentManager.MdiActiveDocument;
            // Only the EXPLODE command gets the symbol parts; any other caller of Explode, and
            // polylines without weld data, get the default explode.
            if (_doc.CommandInProgress == "EXPLODE" && _ent is Polyline)
            {
                Polyline _pline = (Polyline)_ent;
                WeldJointClass _join = new WeldJointClass();
                if (XDataClass.IsEntHasXData(_pline, XDataClass.XDataKeyWeldJoint) && XDataClass.XDataRead(_pline, out _join))
                {
                    List<Entity> _lents;
                    _join.GetEntities(_pline, out _lents);
                    foreach (Entity _lent in _lents)
                    {
                        // Copying color and layer keeps the exploded parts looking and filed like
                        // the symbol they came from.
                        _lent.Color = _ent.Color;
                        _lent.Layer = _ent.Layer;
                        if (_lent is DBText)
                        {
                            DBText _tx = (DBText)_lent;
                            if (_tx.TextString != "null")
                            {
                                _ents.Add(_lent);
                            }
                        }
                        else
                        {
                            _ents.Add(_lent);
                        }
                    }
                    // Returning here skips the base explode, so the default polyline pieces are
                    // not added alongside the parts.
                    return;
                }
            }
            base.Explode(_ent, _ents);
        }
        /// <summary>
        /// A shared instance for registering and removing the overrule.
        /// </summary>
        public static WeldJointTransformOverruleClass Instance = new WeldJointTransformOverruleClass();
    }
}
