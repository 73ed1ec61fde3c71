/*
 * Replaces the on-screen drawing of area-marker polylines with entities generated from their XData
 * record. The XData filter set in the constructor limits the overrule to objects that carry the
 * program's registered application name. WorldDraw then checks for the area-marker key, reads the
 * record, and draws each generated entity in the polyline's color.
 */
using System.Collections.Generic;
using Autodesk.AutoCAD.Colors;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.EditorInput;
using Autodesk.AutoCAD.GraphicsInterface;
using Autodesk.AutoCAD.Geometry;
using Autodesk.AutoCAD.ApplicationServices;
using Polyline = Autodesk.AutoCAD.DatabaseServices.Polyline;

namespace SPDS.NET.Entities
{
    /// <summary>
    /// Overrule to fill the area marker with auto text
    /// </summary>
    public class AreaMarkerDrawOverruleClass : DrawableOverrule
    {
        public AreaMarkerDrawOverruleClass()
        {
            SetXDataFilter(ConstantClass.RegAppName);
        }

        public static AreaMarkerDrawOverruleClass Instance = new AreaMarkerDrawOverruleClass();

        public override bool WorldDraw(Drawable _d, WorldDraw _wd)
        {
            if (_d is Polyline)
            {
                Polyline pline = (Polyline)_d;
                if (XDataClass.IsEntHasXData(pline, XDataClass.XDataKeyAreaMarker))
                {
                    AreaMarkerClass item = new AreaMarkerClass();
                    if (XDataClass.XDataRead(pline, out item))
                    {
                        item.GetEntities(pline, out List<Entity> ets);

                        // The trait color is saved and restored so that the override does not
                        // carry into later drawing.
                        EntityColor originalEntityColor = _wd.SubEntityTraits.TrueColor;

                        _wd.SubEntityTraits.TrueColor = pline.EntityColor;
                        foreach (Entity ent in ets)
                        {
                            ent.WorldDraw(_wd);
                        }
                        _wd.SubEntityTraits.TrueColor = originalEntityColor;

                        // Returning true without calling the base skips the polyline's own
                        // geometry. Polylines without a readable record fall through to normal
                        // drawing.
                        return true;
                    }
                }
            }
            return base.WorldDraw(_d, _wd);
        }
    }
}
