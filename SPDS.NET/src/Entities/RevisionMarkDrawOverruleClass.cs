/*
 * Draws revision marks in place of their polylines. The overrule only applies to entities that
 * carry this application's XData. For a polyline with revision-mark data, the mark's entities are
 * built from that data and drawn in the polyline's colour. All other drawables fall back to the
 * default drawing.
 */
using System.Collections.Generic;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.GraphicsInterface;
using Polyline = Autodesk.AutoCAD.DatabaseServices.Polyline;

namespace SPDS.NET.Entities
{
    public class RevisionMarkDrawOverruleClass : DrawableOverrule
    {
        public RevisionMarkDrawOverruleClass()
        {
            // Limits the overrule to entities with XData registered under
            // ConstantClass.RegAppName, so other entities are never passed to WorldDraw.
            SetXDataFilter(ConstantClass.RegAppName);
        }

        public override bool WorldDraw(Drawable _d, WorldDraw _wd)
        {
            if (_d is Polyline)
            {
                Polyline _pl = (Polyline)_d;
                if (XDataClass.IsEntHasXData(_pl, XDataClass.XDataKeyRevisionMark))
                {
                    RevisionMarkClass _markClass = new RevisionMarkClass();
                    if (XDataClass.XDataRead(_pl, out _markClass))
                    {
                        System.Collections.Generic.List<Entity> entitys;
                        _markClass.GetEntities(_pl, out entitys);
                        var oldColor = _wd.SubEntityTraits.TrueColor;
                        // The generated entities take the polyline's own colour. The previous
                        // colour is restored afterwards, so later drawing is not affected.
                        _wd.SubEntityTraits.TrueColor = _pl.EntityColor;
                        foreach (Entity item in entitys)
                        {
                            if (item is DBText)
                            {
                                DBText _dbt = (DBText)item;
                                // Text entities whose string is the literal "null" are left out of
                                // the picture.
                                if (_dbt.TextString != "null")
                                {
                                    _dbt.WorldDraw(_wd);
                                }
                            }
                            else
                            {
                                item.WorldDraw(_wd);
                            }
                        }
                        _wd.SubEntityTraits.TrueColor = oldColor;
                        // Returning true without calling the base WorldDraw means that only the
                        // generated entities are shown for this polyline.
                        return true;
                    }
                }
            }
            // Other drawables, and polylines whose mark data is missing or unreadable, are drawn
            // normally.
            return base.WorldDraw(_d, _wd);
        }

        /// <summary>
        /// A single shared instance of the overrule.
        /// </summary>
        public static RevisionMarkDrawOverruleClass Instance = new RevisionMarkDrawOverruleClass();
    }
}
