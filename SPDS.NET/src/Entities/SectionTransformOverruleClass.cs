#if (nanoCAD)
	using HostMgd.ApplicationServices;
#else
using Autodesk.AutoCAD.ApplicationServices;
#endif
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Geometry;
using Autodesk.AutoCAD.GraphicsInterface;
using Autodesk.AutoCAD.Runtime;
using System.Collections.Generic;
using Polyline = Autodesk.AutoCAD.DatabaseServices.Polyline;

namespace SPDS.NET.Entities
{
    public class SectionTransformOverruleClass : TransformOverrule
    {
        public static SectionTransformOverruleClass Instance = new SectionTransformOverruleClass();

        public override void Explode(Entity _ent, DBObjectCollection _ents)
        {
            Document doc = Application.DocumentManager.MdiActiveDocument;
            if (doc.CommandInProgress == "EXPLODE")
            {
                if (_ent is Polyline)
                {
                    Polyline polyline = (Polyline)_ent;
                    SectionClass section = new SectionClass();
                    if (XDataClass.IsEntHasXData(polyline, XDataClass.XDataKeySection))
                    {
                        if (XDataClass.XDataRead(polyline, out section))
                        {
                            List<Entity> obj;
                            section.GetEntities(polyline, out obj);
                            foreach (Entity ent in obj)
                            {
                                ent.Color = _ent.Color;
                                ent.Layer = _ent.Layer;
                                if (ent is DBText)
                                {
                                    DBText text = (DBText)ent;
                                    if (text.TextString != "null")
                                    {
                                        _ents.Add(ent);
                                    }
                                }
                                else
                                {
                                    _ents.Add(ent);
                                }
                            }
                            return;
                        }
                    }
                }
            }
            base.Explode(_ent, _ents);
        }
    }
}
