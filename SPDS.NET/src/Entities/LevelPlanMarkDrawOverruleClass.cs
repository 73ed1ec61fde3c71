/*
 * Replaces the normal display of polylines that carry the level plan mark XData key with the
 * pieces GetEntities builds from that data. The filter set in the constructor limits the overrule
 * to objects holding ConstantClass.RegAppName XData. Other polylines, and marks whose XData can't
 * be read, fall back to the base drawing. Instance holds the one shared overrule object.
 */
using Autodesk.AutoCAD.Runtime;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Geometry;
using Autodesk.AutoCAD.Colors;
using System.Collections.Generic;
using Autodesk.AutoCAD.ApplicationServices;
using Application = Autodesk.AutoCAD.ApplicationServices.Core.Application;
using Autodesk.AutoCAD.GraphicsInterface;

namespace SPDS.NET.Entities
{
    public class LevelPlanMarkDrawOverruleClass : DrawableOverrule
    {
        public LevelPlanMarkDrawOverruleClass()
        {
            // With this XData filter, the overrule is called only for objects that hold data under
            // this application name, not for every drawable of the registered class.
            SetXDataFilter(ConstantClass.RegAppName);
        }

        public static LevelPlanMarkDrawOverruleClass Instance = new LevelPlanMarkDrawOverruleClass();

        public override bool WorldDraw(Drawable _d, WorldDraw _wd)
        {
            if (_d is Polyline)
            {
                Polyline polyline = (Polyline)_d;
                if (XDataClass.IsEntHasXData(polyline, XDataClass.XDataKeyLevelPlanMark))
                {
                    LevelPlanMarkerClass levelMarkClass = new LevelPlanMarkerClass();
                    if (XDataClass.XDataRead(polyline, out levelMarkClass))
                    {
                        List<Entity> list;
                        levelMarkClass.GetEntities(polyline, out list);
                        // With Mask on, the vertices of the first piece, the frame, are filled as
                        // a polygon in the background color, hiding whatever lies behind the mark.
                        // Fill type and color are then restored.
                        if (levelMarkClass.Mask)
                        {
                            FillType oldFilType = _wd.SubEntityTraits.FillType;
                            EntityColor oldColor = _wd.SubEntityTraits.TrueColor;
                            EntityColor background = SupportClass.GetBackgroundColor(_wd);
                            _wd.SubEntityTraits.FillType = FillType.FillAlways;
                            _wd.SubEntityTraits.TrueColor = Color.FromRgb(background.Red, background.Green, background.Blue).EntityColor;
                            Polyline frame = (Polyline)list[0];
                            Point3dCollection points = new Point3dCollection();
                            for (int i = 0; i < frame.NumberOfVertices; i++)
                            {
                                points.Add(frame.GetPoint3dAt(i));
                            }
                            _wd.Geometry.Polygon(points);
                            _wd.SubEntityTraits.FillType = oldFilType;
                            _wd.SubEntityTraits.TrueColor = oldColor;
                        }
                        EntityColor oldMarkerColor = _wd.SubEntityTraits.TrueColor;
                        _wd.SubEntityTraits.TrueColor = polyline.EntityColor;
                        // Pieces from index 1 onward are drawn in the polyline's own color; index
                        // 0 is used only as the mask and is never drawn as lines. Returning true
                        // here means base.WorldDraw is not called, so the polyline itself is not
                        // drawn.
                        for (int i = 1; i < list.Count; i++)
                        {
                            list[i].WorldDraw(_wd);
                        }
                        _wd.SubEntityTraits.TrueColor = oldMarkerColor;
                        return true;
                    }
                }
            }
            return base.WorldDraw(_d, _wd);
        }
    }
}
