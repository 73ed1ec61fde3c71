/*
 * Draws a polyline carrying weld-assembly data as the entities that data describes. The XData
 * filter set in the constructor limits the overrule to objects holding the application's
 * registered data. WorldDraw reads the weld, rebuilds its entities and draws every one in the
 * polyline's colour, falling back to the normal draw when the key is absent or the read fails.
 */
using System.Collections.Generic;

using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Geometry;
using Autodesk.AutoCAD.GraphicsInterface;
using Polyline = Autodesk.AutoCAD.DatabaseServices.Polyline;

namespace SPDS.NET.Entities
{
    public class WeldAssemblyDrawOverruleClass : DrawableOverrule
    {  
        public static WeldAssemblyDrawOverruleClass Instance = new WeldAssemblyDrawOverruleClass();

        public WeldAssemblyDrawOverruleClass()
        {
            SetXDataFilter(ConstantClass.RegAppName);
        }

        public override bool WorldDraw(Drawable _d, WorldDraw _wd)
        {
            if (_d is Polyline)
            {
                Polyline _pline = (Polyline)_d;               
                if (XDataClass.IsEntHasXData(_pline, XDataClass.XDataKeyWeldAssembly))
                {
                    WeldAssemblyClass _weld = new WeldAssemblyClass();
                    if (XDataClass.XDataRead(_pline, out _weld))
                    {
                        List<Entity> _list;
                        _weld.GetEntities(_pline, out _list);
                        // The traits colour is saved here and restored after the loop so later
                        // drawing is not tinted.
                        Autodesk.AutoCAD.Colors.EntityColor backupColors = _wd.SubEntityTraits.TrueColor;
                        _wd.SubEntityTraits.TrueColor = _pline.EntityColor;

                        foreach (Entity _ent in _list)
                        {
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
