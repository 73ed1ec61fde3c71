/*
 * Replaces the display of axis arc polylines with the entities that their extended data describes.
 * The XData filter set in the constructor limits the overrule to objects that carry the
 * application's registered data. WorldDraw also requires the axis arc key and a successful read;
 * anything else falls through to the default drawing. Each generated part is drawn with its own
 * linetype, scale, lineweight, layer and color.
 */
using Autodesk.AutoCAD.ApplicationServices.Core;
using Autodesk.AutoCAD.Colors;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.GraphicsInterface;
using SPDS.NET.Language;
using System.Collections.Generic;

namespace SPDS.NET.Entities
{
    public class AxisArcDrawOverruleClass : DrawableOverrule
    {
        /// <summary>
        /// Single shared instance used for registering the overrule.
        /// </summary>
        public static AxisArcDrawOverruleClass Instance = new AxisArcDrawOverruleClass();
        public AxisArcDrawOverruleClass()
        {
            this.SetXDataFilter(ConstantClass.RegAppName);
        }

        public override bool WorldDraw(Drawable _d, Autodesk.AutoCAD.GraphicsInterface.WorldDraw _wd)
        {
            if (_d is Polyline)
            {
                Polyline pline = _d as Polyline;
                if (XDataClass.IsEntHasXData(pline, XDataClass.XDataKeyAxisArc))
                {
                    AxisArcClass axis = new AxisArcClass();
                    if (XDataClass.XDataRead(pline, out axis))
                    {
                        List<Entity> EntityList = new List<Entity>();
                        axis.GetEntities(pline, out EntityList);
                        // The traits are saved before the loop because each part overwrites them;
                        // lineweight, layer and color are restored afterwards so later drawing in
                        // the same context does not inherit the last part's values.
                        LineWeight lineweight = _wd.SubEntityTraits.LineWeight;
                        ObjectId layerid = _wd.SubEntityTraits.Layer;
                        EntityColor newcolor = _wd.SubEntityTraits.TrueColor;
                        foreach (Entity ent in EntityList)
                        {
                            if (ent is DBText)
                            {
                                DBText text = ent as DBText;
                                // Texts whose string is the literal "null" are not displayed, the
                                // same rule the explode overrule applies.
                                if (text.TextString != "null")
                                {
                                    _wd.SubEntityTraits.LineType = ent.LinetypeId;
                                    _wd.SubEntityTraits.LineTypeScale = ent.LinetypeScale;
                                    _wd.SubEntityTraits.LineWeight = ent.LineWeight;
                                    _wd.SubEntityTraits.Layer = ent.LayerId;
                                    _wd.SubEntityTraits.TrueColor = ent.EntityColor;
                                    ent.WorldDraw(_wd);
                                }
                            }
                            else
                            {
                                _wd.SubEntityTraits.LineType = ent.LinetypeId;
                                _wd.SubEntityTraits.LineTypeScale = ent.LinetypeScale;
                                _wd.SubEntityTraits.LineWeight = ent.LineWeight;
                                _wd.SubEntityTraits.Layer = ent.LayerId;
                                _wd.SubEntityTraits.TrueColor = ent.EntityColor;
                                ent.WorldDraw(_wd);
                            }
                        }
                        _wd.SubEntityTraits.LineWeight = lineweight;
                        _wd.SubEntityTraits.Layer = layerid;
                        _wd.SubEntityTraits.TrueColor = newcolor;
                        // Marks the polyline's graphics as modified only when it is open for write.
                        if (pline.IsWriteEnabled)
                            pline.RecordGraphicsModified(true);
                        // Returning true without calling base.WorldDraw means the polyline's own
                        // segments are not drawn; only the generated parts appear.
                        return true;
                    }
                }
            }

            return base.WorldDraw(_d, _wd);
        }
    }
}
