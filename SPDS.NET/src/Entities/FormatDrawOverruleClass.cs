/*
 * Replaces the normal display of polylines that carry format data with the entities that data
 * describes. When the data is missing or cannot be read, the polyline is drawn the default way.
 */
using Autodesk.AutoCAD.GraphicsInterface;
using Autodesk.AutoCAD.DatabaseServices;
using System.Collections.Generic;
using Polyline = Autodesk.AutoCAD.DatabaseServices.Polyline;

namespace SPDS.NET.Entities {
    public class FormatDrawOverruleClass : DrawableOverrule {
        public static FormatDrawOverruleClass Instance = new FormatDrawOverruleClass();

        public FormatDrawOverruleClass() {
            // Restricts the overrule to objects that carry xdata under RegAppName.
            SetXDataFilter(ConstantClass.RegAppName);
        }

        public override bool WorldDraw(Drawable _d, WorldDraw _wd) {

            // Определяем базовое свойство рамки
            if (_d is Polyline) {
                Polyline pline = (Polyline)_d;
                if (XDataClass.IsEntHasXData(pline, XDataClass.XDataKeyFormat)) {
                    FormatClass fc = new FormatClass();
                    if (XDataClass.XDataRead(pline, out fc)) {
                        List<Entity> Ents = new List<Entity>();
                        // FormatBuilder turns the stored format data and the drawing's conversion
                        // factor into the entities drawn in place of the polyline.
                        Ents = new FormatBuilder(fc, Helpers.DatabaseHelper.GetConversionFactor()).GetEntities(pline);

                        // The current color is saved and restored after drawing, so the polyline's
                        // color applies only to these entities.
                        Autodesk.AutoCAD.Colors.EntityColor tempColor = _wd.SubEntityTraits.TrueColor;
                        _wd.SubEntityTraits.TrueColor = pline.EntityColor;

                        foreach (Entity ent in Ents) {
                            ent.WorldDraw(_wd);
                        }

                        _wd.SubEntityTraits.TrueColor = tempColor;
                        // Returning true suppresses the default polyline drawing.
                        return true;
                    }
                }

            }

            return base.WorldDraw(_d, _wd);
        }
    }
}
