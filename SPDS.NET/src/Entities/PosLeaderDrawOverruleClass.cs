/*
 * Draws positional-leader polylines as the entities that PositionalLeaderClass generates from
 * their xdata, in the polyline's color. It follows the same steps as the node-mark draw overrule,
 * using the positional-leader key and class, but it does not record a graphics change.
 */
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.GraphicsInterface;
using Autodesk.AutoCAD.Colors;
using Polyline = Autodesk.AutoCAD.DatabaseServices.Polyline;

namespace SPDS.NET.Entities {
    /// <summary>
    /// DrawOverruleClass класс перерисовки позиционных отметок 
    /// </summary>
    public class PosLeaderDrawOverruleClass : DrawableOverrule {

        public static PosLeaderDrawOverruleClass Instance = new PosLeaderDrawOverruleClass ();

        public PosLeaderDrawOverruleClass () {
            // Only objects with xdata under the application's registered name reach WorldDraw.
            SetXDataFilter ( ConstantClass.RegAppName );
        }

        public override bool WorldDraw ( Drawable _d, WorldDraw _wd ) {
            if ( _d is Polyline ) {
                Polyline _pline = (Polyline)_d;
                if ( XDataClass.IsEntHasXData ( _pline, XDataClass.XDataKeyPosLeader ) ) {
                    PositionalLeaderClass _pl = new PositionalLeaderClass ();
                    if ( XDataClass.XDataRead ( _pline, out _pl ) ) {
                        _pl.GetEntities ( _pline, out System.Collections.Generic.List<Entity> _entities );
                        // The color trait is saved and restored so drawing the leader in its own
                        // color does not affect what is drawn afterwards.
                        EntityColor _tColor = _wd.SubEntityTraits.TrueColor;
                        _wd.SubEntityTraits.TrueColor = _pline.EntityColor;
                        foreach ( Entity _ent in _entities ) {
                            if ( _ent is DBText ) {
                                DBText _txt = (DBText)_ent;
                                // A text whose string is the literal "null" is not drawn.
                                if ( _txt.TextString != "null" ) {
                                    _txt.WorldDraw ( _wd );
                                }
                            }
                            else {
                                _ent.WorldDraw ( _wd );
                            }
                        }
                        _wd.SubEntityTraits.TrueColor = _tColor;
                        // True means the polyline's own geometry is not drawn in addition to the
                        // generated entities.
                        return true;
                    }
                }
            }
            // Other drawables, polylines without the positional-leader key, and polylines with
            // unreadable xdata all draw normally.
            return base.WorldDraw ( _d, _wd );
        }
    }
}
