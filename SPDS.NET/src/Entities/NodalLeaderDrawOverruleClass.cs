/*
 * Draws every polyline tagged as a nodal leader as the set of entities built by
 * NodalLeaderClass.GetEntities, instead of as the bare polyline. The constructor sets an XData
 * filter on ConstantClass.RegAppName, so the overrule only sees objects that carry that
 * application's XData. Instance is the one shared object.
 */
using SPDS.NET.Language;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.GraphicsInterface;
using Autodesk.AutoCAD.Runtime;
using System.Collections.Generic;

namespace SPDS.NET.Entities
{
    public class NodalLeaderDrawOverruleClass : DrawableOverrule
    {
        static public NodalLeaderDrawOverruleClass Instance = new NodalLeaderDrawOverruleClass();

        public NodalLeaderDrawOverruleClass()
        {
            base.SetXDataFilter(ConstantClass.RegAppName);
        }

        public override bool WorldDraw( Drawable _d, WorldDraw _wd )
        {
            if ( _d is Polyline )
            {
                Polyline plineNL = (Polyline)_d;
                // Polylines that lack the nodal-leader key, or whose data can't be read, are drawn
                // by the base overrule.
                if ( XDataClass.IsEntHasXData(plineNL, XDataClass.XDataKeyNodalLeader))
                {
                    NodalLeaderClass nl = new NodalLeaderClass();
                    if ( XDataClass.XDataRead(plineNL, out nl))
                    {
                        List<Entity> ents;
                        nl.GetEntities(plineNL, out ents);
                        Autodesk. AutoCAD.Colors.EntityColor oldcolor = _wd.SubEntityTraits.TrueColor;
                        // The pieces take the polyline's own colour, and the previous trait colour
                        // is restored afterwards so that later drawing is unaffected.
                        _wd.SubEntityTraits.TrueColor = plineNL.EntityColor;
                        foreach (Entity entloop in ents)
                        {
                            if (entloop is DBText)
                            {
                                DBText ent = (DBText)entloop;
                                // Text entities whose string is the literal "null" are not drawn.
                                if (ent.TextString != "null")
                                    ent.WorldDraw(_wd);
                            }
                            else
                                entloop.WorldDraw(_wd);
                        }
                        _wd.SubEntityTraits.TrueColor = oldcolor;
                        // Returning true reports the drawing as complete, so no viewport-dependent
                        // drawing is requested for the leader.
                        return true;
                    }
                }
            }
            return base.WorldDraw(_d, _wd);
        }
    }
}
