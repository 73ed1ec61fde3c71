/*
 * Controls what the EXPLODE command produces for node-mark polylines. Instead of the polyline's
 * own segments, it outputs the entities that NodeMarkClass generates from the xdata, which are the
 * same entities the draw overrule shows.
 */
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Runtime;
using System.Collections.Generic;

namespace SPDS.NET.Entities {
    /// <summary>
    /// TransformOverruleClass класс перерисовки обезличенных отметок узла
    /// </summary>
    public class NodeMarkTransformOverruleClass : TransformOverrule {

        public static NodeMarkTransformOverruleClass Instance = new NodeMarkTransformOverruleClass ();

        /// <summary>
        /// Acts only during the EXPLODE command; any other call gets the base explode.
        /// </summary>
        public override void Explode ( Entity _ent, DBObjectCollection _ents ) {
            Autodesk.AutoCAD.ApplicationServices.Document _doc = Autodesk.AutoCAD.ApplicationServices.Core.Application.DocumentManager.MdiActiveDocument;
            // The command name comes from the active document, and any non-polyline entity goes
            // straight to the base explode.
            if ( _doc.CommandInProgress == "EXPLODE" && _ent is Polyline ) {
                Polyline _pline = (Polyline)_ent;
                NodeMarkClass _nm = new NodeMarkClass ();
                if ( XDataClass.IsEntHasXData ( _pline, XDataClass.XDataKeyNodeMark ) && XDataClass.XDataRead ( _pline, out _nm ) ) {
                    List<Entity> _entities;
                    _nm.GetEntities ( _pline, out _entities );
                    foreach ( Entity _ent1 in _entities ) {
                        // Color and layer are copied from the source polyline so the exploded
                        // pieces keep its appearance.
                        _ent1.Color = _ent.Color;
                        _ent1.Layer = _ent.Layer;
                        if ( _ent1 is DBText ) {
                            DBText _txt = (DBText)_ent1;
                            // Texts holding the literal "null" are dropped, matching the draw
                            // overrule, which does not display them.
                            if ( _txt.TextString != "null" ) {
                                _ents.Add ( _ent1 );
                            }
                        }
                        else {
                            _ents.Add ( _ent1 );
                        }
                    }
                    // Returning here skips the base explode, so only the generated entities are
                    // added to the output collection.
                    return;
                }
            }
            base.Explode ( _ent, _ents );
        }
    }
}
