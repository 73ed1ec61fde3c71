/*
 * Draws polylines that carry fragment-marker data as the entities that data describes, in the
 * polyline's color, in place of the polyline itself. If the data is missing or cannot be read, the
 * polyline is drawn the default way.
 */
using Autodesk.AutoCAD.ApplicationServices.Core;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.GraphicsInterface;
using System.Collections.Generic;
using Polyline = Autodesk.AutoCAD.DatabaseServices.Polyline;

namespace SPDS.NET.Entities {
    public class FragmentMarkerDrawOverruleClass : DrawableOverrule {
        public static FragmentMarkerDrawOverruleClass Instance = new FragmentMarkerDrawOverruleClass();

        public FragmentMarkerDrawOverruleClass() {
            // Restricts the overrule to objects with xdata under RegAppName.
            SetXDataFilter(ConstantClass.RegAppName);
        }

        public override bool WorldDraw(Drawable _d, WorldDraw _wd) {

            // Определяем базовое свойство рамки
            if (_d is Polyline) {
                Polyline pline = (Polyline)_d;
                if (XDataClass.IsEntHasXData(pline, XDataClass.XDataKeyFragment)) {
                    FragmentMarkClass fc = new FragmentMarkClass();
                    if (XDataClass.XDataRead(pline, out fc)) {
                        List<Entity> Ents = new List<Entity>();
                        // The fragment-marker data builds the entities to draw from the polyline's
                        // geometry.
                        fc.GetEntities(pline, out Ents);

                        // The trait color is saved and restored, so the polyline's color covers
                        // only these entities.
                        Autodesk.AutoCAD.Colors.EntityColor tempColor = _wd.SubEntityTraits.TrueColor;
                        _wd.SubEntityTraits.TrueColor = pline.EntityColor;

                        foreach (Entity ent in Ents) {
                            ent.WorldDraw(_wd);
                        }

                        _wd.SubEntityTraits.TrueColor = tempColor;
                        // Graphics are marked as modified only when the polyline is open for
                        // write.
                        if (pline.IsWriteEnabled)
                            pline.RecordGraphicsModified(true);
                        // True suppresses the default drawing of the polyline.
                        return true;
                    }
                }

            }
            return base.WorldDraw(_d, _wd);
        }
    }
}
