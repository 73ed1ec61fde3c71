/*
 * Replaces the explode of an arc axis grid polyline with the separate entities the grid describes,
 * rather than the polyline's own segments. The grid is rebuilt from the polyline's extended data.
 * Every built entity takes the source's colour and layer before it is handed back to the caller's
 * collection.
 */
using System.Collections.Generic;
using Autodesk.AutoCAD.ApplicationServices;
using Autodesk.AutoCAD.DatabaseServices;
using Application = Autodesk.AutoCAD.ApplicationServices.Core.Application;

namespace SPDS.NET.Entities
{
    public class AxisArcGridTransformOverruleClass : TransformOverrule
    {
        public static AxisArcGridTransformOverruleClass Instance = new AxisArcGridTransformOverruleClass();

        /// <summary>
        /// The grid's parts are added only while the EXPLODE command is running; other commands
        /// that call Explode on this entity get the base explode.
        /// </summary>
        public override void Explode(Entity _ent, DBObjectCollection _ents)
        {
            Document _doc = Application.DocumentManager.MdiActiveDocument;
            // Both the running command and the entity type must match. Anything else goes straight
            // to the base explode at the end.
            if (_doc.CommandInProgress == "EXPLODE" && _ent is Polyline)
            {
                Polyline _pline = (Polyline) _ent;
                AxisArcGridClass axgrid = new AxisArcGridClass();
                // The key check runs first, so a read is only attempted on polylines tagged as an
                // arc grid.
                if (XDataClass.IsEntHasXData(_pline, XDataClass.XDataKeyAxisArcGrid) && XDataClass.XDataRead(_pline, out axgrid))
                {
                    List<Entity> _enc;
                    axgrid.GetEntities(_pline, out _enc);
                    foreach (Entity _e in _enc)
                    {
                        _e.Color = _ent.Color;
                        _e.Layer = _ent.Layer;
                        if (_e is DBText)
                        {
                            DBText _txt = (DBText) _e;
                            // A text whose string is exactly "null" is dropped, so no such text
                            // object appears after the explode.
                            if (_txt.TextString != "null")
                                _ents.Add(_e);
                        }
                        else
                        {
                            _ents.Add(_e);
                        }
                    }
                    // Returning here skips the base explode, so the polyline segments are not
                    // added alongside the grid parts.
                    return;
                }
            }
            base.Explode(_ent, _ents);
        }
    }
}
