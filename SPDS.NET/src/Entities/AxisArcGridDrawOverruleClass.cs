/*
 * Draws a polyline that carries the arc axis grid's extended data as the set of entities that grid
 * describes, instead of as a plain polyline. WorldDraw checks for the grid key and then reads the
 * grid object from the polyline. That object builds the entities, and each one is drawn with its
 * own linetype, linetype scale, weight, layer and colour. A non-polyline, a polyline without the
 * key, or data that fails to read falls back to the default drawing.
 */
using System.Collections.Generic;
using Autodesk.AutoCAD.ApplicationServices;
using Autodesk.AutoCAD.Colors;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Geometry;
using Autodesk.AutoCAD.GraphicsInterface;
using Autodesk.AutoCAD.Runtime;
using Application = Autodesk.AutoCAD.ApplicationServices.Core.Application;
using Polyline = Autodesk.AutoCAD.DatabaseServices.Polyline;

namespace SPDS.NET.Entities
{
    public class AxisArcGridDrawOverruleClass : DrawableOverrule
    {
        /// <summary>
        /// One shared instance, created when the class is first used.
        /// </summary>
        public static AxisArcGridDrawOverruleClass Instance = new AxisArcGridDrawOverruleClass();

        public AxisArcGridDrawOverruleClass()
        {
            // Limits the overrule to objects with XData under the application's registered name,
            // so WorldDraw only runs for those.
            SetXDataFilter(ConstantClass.RegAppName);
        }

        public override bool WorldDraw(Drawable _d, WorldDraw _wd)
        {
            if (_d is Polyline)
            {
                Polyline _pline = (Polyline) _d;
                if (XDataClass.IsEntHasXData(_pline, XDataClass.XDataKeyAxisArcGrid))
                {
                    AxisArcGridClass axpl = new AxisArcGridClass();
                    if (XDataClass.XDataRead(_pline, out axpl))
                    {
                        List<Entity> _ents;
                        axpl.GetEntities(_pline,out _ents);
                        // Weight, layer and true colour are saved here because each child entity
                        // overwrites them on the shared traits. They are put back after the loop.
                        LineWeight _wt = _wd.SubEntityTraits.LineWeight;
                        ObjectId _lay = _wd.SubEntityTraits.Layer;
                        EntityColor _tc = _wd.SubEntityTraits.TrueColor;
                        foreach (Entity _ent in _ents)
                        {
                            // The traits are set before each child is drawn, so every part keeps
                            // its own look rather than the polyline's.
                            _wd.SubEntityTraits.LineType = _ent.LinetypeId;
                            _wd.SubEntityTraits.LineTypeScale = _ent.LinetypeScale;
                            _wd.SubEntityTraits.LineWeight = _ent.LineWeight;
                            _wd.SubEntityTraits.Layer = _ent.LayerId;
                            _wd.SubEntityTraits.TrueColor = _ent.EntityColor;
                            _ent.WorldDraw(_wd);
                        }

                        _wd.SubEntityTraits.LineWeight = _wt;
                        _wd.SubEntityTraits.Layer = _lay;
                        _wd.SubEntityTraits.TrueColor = _tc;
                        // Returning true without calling the base means the polyline's own
                        // segments are not drawn under the grid.
                        return true;
                    }
                }
            }

            // Reached by non-polylines, by polylines without the grid key, and when the grid data
            // cannot be read.
            return base.WorldDraw(_d, _wd);
        }
    }
}
