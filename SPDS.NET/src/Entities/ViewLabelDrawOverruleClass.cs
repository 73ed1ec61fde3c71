/*
 * Draws a polyline that carries view-label data as the set of entities that data describes,
 * instead of the polyline itself. The constructor's XData filter limits the overrule to objects
 * holding the application's registered data. WorldDraw then checks for the view-label key, reads
 * the label, asks it for its entities and draws them in the polyline's colour. When the key is
 * absent or the read fails, the polyline draws as usual.
 */
using System.Collections.Generic;

using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.GraphicsInterface;

namespace SPDS.NET.Entities
{
    public class ViewLabelDrawOverruleClass : DrawableOverrule
    {
        public static ViewLabelDrawOverruleClass Instance = new ViewLabelDrawOverruleClass();

        public ViewLabelDrawOverruleClass()
        {
            SetXDataFilter(ConstantClass.RegAppName);
        }

        public override bool WorldDraw(Drawable _d, WorldDraw _wd)
        {
            if (_d is Polyline)
            {
                Polyline _pline = (Polyline)_d;
                if (XDataClass.IsEntHasXData(_pline, XDataClass.XDataKeyViewLabel))
                {
                    ViewLabelClass _viewlabel = new ViewLabelClass();
                    if (XDataClass.XDataRead(_pline, out _viewlabel))
                    {
                        List<Entity> _list;
                        _viewlabel.GetEntities(_pline, out _list);
                        // The traits colour is shared with whatever draws next, so it is saved
                        // here and restored after the loop.
                        Autodesk.AutoCAD.Colors.EntityColor backupColors = _wd.SubEntityTraits.TrueColor;
                        _wd.SubEntityTraits.TrueColor = _pline.EntityColor;

                        foreach (Entity _ent in _list)
                        {
                            if (_ent is DBText)
                            {
                                DBText _txt = (DBText)_ent;
                                // Text whose string is the literal "null" is left undrawn.
                                if (_txt.TextString != "null")
                                    _txt.WorldDraw(_wd);
                            }
                            else
                                _ent.WorldDraw(_wd);
                        }

                        _wd.SubEntityTraits.TrueColor = backupColors;
                        return true;
                    }
                }
            }
            return base.WorldDraw(_d, _wd);
        }
    }
}
