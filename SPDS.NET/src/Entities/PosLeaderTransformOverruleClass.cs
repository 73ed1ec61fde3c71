/*
 * Makes EXPLODE of a positional-leader polyline yield the entities that PositionalLeaderClass
 * builds from its xdata, each given the source's color and layer, in place of its plain segments.
 */
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Runtime;

namespace SPDS.NET.Entities {
    /// <summary>
    /// TransformOverruleClass класс перерисовки обезличенных позиционных отметок
    /// </summary>
    public class PosLeaderTransformOverruleClass : TransformOverrule {

        public static PosLeaderTransformOverruleClass Instance = new PosLeaderTransformOverruleClass ();

        /// <summary>
        /// Explodes only under the EXPLODE command; other callers get the base explode.
        /// </summary>
        public override void Explode ( Entity _ent, DBObjectCollection _ents ) {
            Autodesk.AutoCAD.ApplicationServices.Document _doc = Autodesk.AutoCAD.ApplicationServices.Core.Application.DocumentManager.MdiActiveDocument;
            if ( _doc.CommandInProgress == "EXPLODE" && _ent is Polyline ) {
                Polyline _pline = (Polyline)_ent;
                PositionalLeaderClass _pl = new PositionalLeaderClass ();
                // The key check runs first, so XDataRead is only attempted on polylines tagged as
                // positional leaders.
                if ( XDataClass.IsEntHasXData ( _pline, XDataClass.XDataKeyPosLeader ) && XDataClass.XDataRead ( _pline, out _pl ) ) {
                    _pl.GetEntities ( _pline, out System.Collections.Generic.List<Entity> _entities );
                    foreach ( Entity _ent1 in _entities ) {
                        // Copying color and layer keeps the exploded pieces looking like the
                        // leader they came from.
                        _ent1.Color = _ent.Color;
                        _ent1.Layer = _ent.Layer;
                        if ( _ent1 is DBText ) {
                            DBText _txt = (DBText)_ent1;
                            // Texts holding the literal "null" are left out, as they are when the
                            // leader is drawn.
                            if ( _txt.TextString != "null" ) {
                                _ents.Add ( _ent1 );
                            }
                        }
                        else {
                            _ents.Add ( _ent1 );
                        }
                    }
                    // Returning skips the base explode, so the polyline's segments are not added
                    // as well.
                    return;
                }
            }
            // Reached for other commands, for other entity types, and for polylines whose xdata is
            // missing or unreadable.
            base.Explode ( _ent, _ents );
        }
    }
}
