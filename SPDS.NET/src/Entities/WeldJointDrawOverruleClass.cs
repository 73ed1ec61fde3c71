/*
 * Replaces the display of weld-joint polylines with symbol geometry rebuilt from their extended
 * data. The constructor's XData filter limits the overrule to objects that carry
 * ConstantClass.RegAppName data. WorldDraw then checks for the weld-joint key, reads a
 * WeldJointClass, asks it for its entities, and draws each one in the polyline's color. If any
 * check or read fails, drawing falls back to the default.
 */
using Autodesk.AutoCAD.Colors;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.EditorInput;
using Autodesk.AutoCAD.GraphicsInterface;
using Autodesk.AutoCAD.Runtime;
using SPDS.NET;
using System;
using System.Collections.Generic;
using Autodesk.AutoCAD.ApplicationServices;
using Autodesk.AutoCAD.Geometry;
using Application = Autodesk.AutoCAD.ApplicationServices.Application;
using Exception = Autodesk.AutoCAD.Runtime.Exception;
namespace SPDS.NET.Entities
{
    public class WeldJointDrawOverruleClass : DrawableOverrule
    {
        public WeldJointDrawOverruleClass()
        {
            // Without this filter the overrule would be consulted for every drawable of the
            // overruled type, not just those tagged by this application.
            SetXDataFilter(ConstantClass.RegAppName);
        }
        public override bool WorldDraw(Drawable _d, WorldDraw _wd)
        {
            if (_d is Polyline)
            {
                Polyline _pline = (Polyline)_d;
                if (XDataClass.IsEntHasXData(_pline, XDataClass.XDataKeyWeldJoint))
                {
                    WeldJointClass _join = new WeldJointClass();
                    if (XDataClass.XDataRead(_pline, out _join))
                    {
                        List<Entity> _lents;
                        _join.GetEntities(_pline, out _lents);
                        // The current color is saved and restored after the loop, so the
                        // polyline's color does not leak into later drawing on the same context.
                        EntityColor _cl = _wd.SubEntityTraits.TrueColor;
                        _wd.SubEntityTraits.TrueColor = _pline.EntityColor;
                        foreach (Entity _lent in _lents)
                        {
                            if (_lent is DBText)
                            {
                                DBText _tx = (DBText)_lent;
                                // Texts whose string is "null" are skipped, so an unset field
                                // leaves no visible text.
                                if (_tx.TextString != "null")
                                {
                                    _tx.WorldDraw(_wd);
                                }
                            }
                            else
                            {
                                _lent.WorldDraw(_wd);
                            }
                        }
                        _wd.SubEntityTraits.TrueColor = _cl;
                        // Returning true without calling the base means the polyline's own
                        // segments are not drawn, only the symbol parts.
                        return true;
                    }
                }
            }
            return base.WorldDraw(_d, _wd);
        }
        /// <summary>
        /// A shared instance, so the same object can be registered and later removed.
        /// </summary>
        public static WeldJointDrawOverruleClass Instance = new WeldJointDrawOverruleClass();
    }

}
