/*
 * Replaces the on-screen display of polylines that carry node-mark extended data with a set of
 * entities generated from that data. The constructor limits the shared instance to objects that
 * have xdata under the application's registered name. WorldDraw then checks for the node-mark key,
 * reads the data into a NodeMarkClass and draws what GetEntities builds from the polyline. The
 * node-mark grip and explode overrules repeat the same key check, read and GetEntities call.
 */
using Autodesk.AutoCAD.GraphicsInterface;
using Autodesk.AutoCAD.Runtime;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.ApplicationServices.Core;
using System.Collections.Generic;
using Autodesk.AutoCAD.Colors;
using Autodesk.AutoCAD.ApplicationServices;
using Autodesk.AutoCAD.DatabaseServices.Filters;
using Autodesk.AutoCAD.Geometry;
using Polyline = Autodesk.AutoCAD.DatabaseServices.Polyline;

namespace SPDS.NET.Entities {
    /// <summary>
    /// DrawOverruleClass класс отрисовки отметок узла
    /// </summary>
    public class NodeMarkDrawOverruleClass : DrawableOverrule {

        public static NodeMarkDrawOverruleClass Instance = new NodeMarkDrawOverruleClass ();

        public NodeMarkDrawOverruleClass () {
            // With this filter, only objects carrying xdata of this application reach WorldDraw
            // rather than every drawable of the overruled class.
            SetXDataFilter ( ConstantClass.RegAppName );
        }

        public override bool WorldDraw ( Drawable _d, WorldDraw _wd ) {
            if ( _d is Polyline ) {
                Polyline _pline = (Polyline)_d;
                if ( XDataClass.IsEntHasXData ( _pline, XDataClass.XDataKeyNodeMark ) ) {
                    NodeMarkClass _nm = new NodeMarkClass ();
                    if ( XDataClass.XDataRead ( _pline, out _nm ) ) {
                        List<Entity> _entities;
                        _nm.GetEntities ( _pline, out _entities );
                        // Saves the current color trait so it can be restored after the generated
                        // entities are drawn in the polyline's own color.
                        EntityColor _tColor = _wd.SubEntityTraits.TrueColor;
                        _wd.SubEntityTraits.TrueColor = _pline.EntityColor;
                        foreach ( Entity _ent in _entities ) {
                            if ( _ent is DBText ) {
                                DBText _txt = (DBText)_ent;
                                // Text entities whose string is the literal "null" are treated as
                                // absent and are not drawn.
                                if ( _txt.TextString != "null" ) {
                                    _txt.WorldDraw ( _wd );
                                }
                            }
                            else {
                                _ent.WorldDraw ( _wd );
                            }
                        }
                        _wd.SubEntityTraits.TrueColor = _tColor;
                        // Only a polyline opened for write records a graphics change; read-only
                        // objects skip this call.
                        if ( _pline.IsWriteEnabled ) {
                            _pline.RecordGraphicsModified ( true );
                        }
                        // Returning true without calling the base means the polyline's own
                        // segments are not drawn, only the generated entities.
                        return true;
                    }
                }
            }
            // Reached for non-polylines, for polylines without the node-mark key, or when the
            // xdata cannot be read; these draw normally.
            return base.WorldDraw ( _d, _wd );
        }
    }
}
