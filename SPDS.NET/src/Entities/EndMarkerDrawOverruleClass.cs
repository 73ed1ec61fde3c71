/*
 * Draw overrule for polylines carrying EndMarker xdata. It draws the entities that EndMarkerClass
 * builds from the polyline and skips the default drawing. Other drawables, and polylines whose
 * EndMarker data does not read back, are drawn by the base overrule.
 */
using System.Collections.Generic;

using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.GraphicsInterface;
using Autodesk.AutoCAD.Colors;

namespace SPDS.NET.Entities
{
    public class EndMarkerDrawOverruleClass : DrawableOverrule
    {
        public EndMarkerDrawOverruleClass()
        {
            // Restricts the overrule to objects with xdata under ConstantClass.RegAppName, so
            // WorldDraw is not called for unrelated entities.
            SetXDataFilter(ConstantClass.RegAppName);
        }

        public override bool WorldDraw(Drawable _d, WorldDraw _wd)
        {
            if (_d is Polyline)
            {
                Polyline mline = _d as Polyline;
                if (XDataClass.IsEntHasXData(mline, XDataClass.XDataKeyEndMarker))
                {
                    EndMarkerClass endMarker = new EndMarkerClass();
                    if (XDataClass.XDataRead(mline, out endMarker))
                    {
                        List<Entity> entities;
                        endMarker.GetEntities(mline, out entities);

                        // The generated entities are drawn in the polyline's color. Each temporary
                        // entity is disposed right after it is drawn. The previous trait color is
                        // then restored so later drawing is not tinted.
                        EntityColor prevColor = _wd.SubEntityTraits.TrueColor;
                        _wd.SubEntityTraits.TrueColor = mline.EntityColor;
                        foreach (Entity ent in entities)
                        {
                            ent.WorldDraw(_wd);
                            ent.Dispose();
                        }
                        _wd.SubEntityTraits.TrueColor = prevColor;

                        // Flags the polyline for regeneration when it is drawn while open for write.
                        if (mline.IsWriteEnabled)
                            mline.RecordGraphicsModified(true); //перестраиваем примитив
                        // Returning true here skips base.WorldDraw for this polyline.
                        return true;
                    }
                }
            }
            return base.WorldDraw(_d, _wd);
        }

        public static EndMarkerDrawOverruleClass Instance = new EndMarkerDrawOverruleClass();
    }
}
