/*
 * Draws weld-leg polylines as the geometry that a WeldLegClass, read from their extended data,
 * builds for them. The XData filter on ConstantClass.RegAppName limits the overrule to tagged
 * objects. WorldDraw then requires the weld-leg key and a successful read before drawing every
 * part in the polyline's color. Unlike the weld-joint draw overrule, no text parts are skipped,
 * and anything else falls back to default drawing.
 */
using Autodesk.AutoCAD.Colors;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.EditorInput;
using Autodesk.AutoCAD.GraphicsInterface;
using Autodesk.AutoCAD.Runtime;
using SPDS.NET;
using System;
using System.Collections.Generic;
using Application = Autodesk.AutoCAD.ApplicationServices.Application;
using Exception = Autodesk.AutoCAD.Runtime.Exception;
namespace SPDS.NET.Entities
{
    public class WeldLegDrawOverruleClass : DrawableOverrule
    {
        public WeldLegDrawOverruleClass()
        {
            // Objects without this application's extended data never reach WorldDraw through this
            // overrule.
            SetXDataFilter(ConstantClass.RegAppName);
        }
        public override bool WorldDraw(Drawable _d, WorldDraw _wd)
        {
            if (_d is Polyline)
            {
                Polyline _pline = (Polyline)_d;

                if (XDataClass.IsEntHasXData(_pline, XDataClass.XDataKeyWeldLeg))
                {

                    WeldLegClass _join = new WeldLegClass();
                    if (XDataClass.XDataRead(_pline, out _join))
                    {
                        List<Entity> _lents;
                        _join.GetEntities(_pline, out _lents);
                        //使实体按照自身颜色显示
                        EntityColor _cl = _wd.SubEntityTraits.TrueColor;
                        _wd.SubEntityTraits.TrueColor = _pline.EntityColor;
                        foreach (Entity _lent in _lents)
                        {
                            _lent.WorldDraw(_wd);
                        }
                        // The saved color is restored so later drawing on the same context is not
                        // affected.
                        _wd.SubEntityTraits.TrueColor = _cl;
                        // Returning true without calling the base hides the polyline's own
                        // segments.
                        return true;
                    }
                }
            }
            return base.WorldDraw(_d, _wd);
        }

        /// <summary>
        /// A shared instance for registering and removing the overrule.
        /// </summary>
        public static WeldLegDrawOverruleClass Instance = new WeldLegDrawOverruleClass();
    }

}
