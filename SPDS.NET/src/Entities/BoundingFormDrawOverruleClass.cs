/*
 * Replaces the on-screen drawing of a tagged polyline whose xdata holds bounding-form data with
 * the entities that data generates, drawn with the polyline's colour. If the drawable is not a
 * polyline, lacks the bounding-form key or its data cannot be read, the default drawing is used.
 */
using Autodesk.AutoCAD.ApplicationServices.Core;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.GraphicsInterface;
using Autodesk.AutoCAD.Runtime;
using Polyline = Autodesk.AutoCAD.DatabaseServices.Polyline;

namespace SPDS.NET.Entities
{
    public class BoundingFormDrawOverruleClass : DrawableOverrule
    {
        public BoundingFormDrawOverruleClass()
        {
            SetXDataFilter(ConstantClass.RegAppName);
        }

        public static BoundingFormDrawOverruleClass Instance = new BoundingFormDrawOverruleClass();

        public override bool WorldDraw(Drawable _d, WorldDraw _wd)
        {
            if (_d is Polyline)
            {
                var plLine = (Polyline)_d;
                if (XDataClass.IsEntHasXData(plLine,XDataClass.XDataKeyBoundingForm))
                {
                    var bndFrm = new BoundingFormClass();
                    if (XDataClass.XDataRead(plLine, out bndFrm))
                    {
                        System.Collections.Generic.List<Entity> entities;
                        bndFrm.GetEntities(plLine, out entities);
                        // Saves the current colour trait and sets the polyline's colour while the
                        // parts are drawn. Restoring it afterwards stops that colour carrying into
                        // whatever this draw context draws next.
                        var tempColor = _wd.SubEntityTraits.TrueColor;
                        _wd.SubEntityTraits.TrueColor = plLine.EntityColor;
                        foreach (Entity ent in entities)
                        {
                            ent.WorldDraw(_wd);
                        }
                        _wd.SubEntityTraits.TrueColor = tempColor;
                        // Because base.WorldDraw is skipped on this path, the polyline's own
                        // outline is not drawn, only the generated parts.
                        return true;
                    }
                }
            }
            return base.WorldDraw(_d, _wd);
        }
    }
}
