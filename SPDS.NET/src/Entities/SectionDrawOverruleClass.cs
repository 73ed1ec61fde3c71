#if (nanoCAD)
	using HostMgd.ApplicationServices;
#else
using Autodesk.AutoCAD.ApplicationServices;
#endif
using Autodesk.AutoCAD.Colors;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Geometry;
using Autodesk.AutoCAD.GraphicsInterface;
using Autodesk.AutoCAD.Runtime;
using System.Collections.Generic;

namespace SPDS.NET.Entities
{
    public class SectionDrawOverruleClass : DrawableOverrule
    {
        public static SectionDrawOverruleClass Instance = new SectionDrawOverruleClass();

        public SectionDrawOverruleClass()
        {
            SetXDataFilter(ConstantClass.RegAppName);
        }

        public override bool WorldDraw(Drawable _d, WorldDraw _wd)
        {
            if (_d is Polyline)
            {
                Polyline polyline = (Polyline)_d;
                if (XDataClass.IsEntHasXData(polyline, XDataClass.XDataKeySection))
                {
                    SectionClass section = new SectionClass();
                    if (XDataClass.XDataRead(polyline, out section))
                    {
                        List<Entity> obj;
                        section.GetEntities(polyline, out obj);

                        // Saves the orig color in a temp varaible
                        EntityColor tempColor = _wd.SubEntityTraits.TrueColor;
                        // Sets the color of the polyline for the entities to be drawed
                        _wd.SubEntityTraits.TrueColor = polyline.EntityColor;

                        foreach (Entity ent in obj)
                        {
                            if (ent is DBText)
                            {
                                DBText text = (DBText)ent;
                                if (text.TextString != "null")
                                {
                                    text.WorldDraw(_wd);
                                }
                            }
                            else
                            {
                                ent.WorldDraw(_wd);
                            }
                        }

                        _wd.SubEntityTraits.TrueColor = tempColor;

                        return true;
                    }
                }
            }

            return base.WorldDraw(_d, _wd);
        }
    }
}
