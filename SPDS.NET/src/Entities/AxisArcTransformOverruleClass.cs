/*
 * Explodes an axis arc polyline into the parts that its extended data describes, instead of plain
 * segments. Each part takes the source entity's color, layer, linetype and linetype scale before
 * it is added to the output collection. Texts whose string is the literal "null" are left out, as
 * in the draw overrule. After adding the parts, the method returns without calling the base
 * explode, so only these parts come out.
 */
using Autodesk.AutoCAD.ApplicationServices.Core;
using Autodesk.AutoCAD.Colors;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.GraphicsInterface;
using SPDS.NET.Language;
using System.Collections.Generic;
using Document = Autodesk.AutoCAD.ApplicationServices.Document;

namespace SPDS.NET.Entities
{
    public class AxisArcTransformOverruleClass : TransformOverrule
    {
        /// <summary>
        /// Single shared instance used for registering the overrule.
        /// </summary>
        public static AxisArcTransformOverruleClass Instance = new AxisArcTransformOverruleClass();

        public override void Explode(Entity _ent, DBObjectCollection _ents)
        {
            Document doc = Application.DocumentManager.MdiActiveDocument;
            // Only the EXPLODE command gets the custom parts; other explode calls, and polylines
            // without axis data, get the base explode.
            if (doc.CommandInProgress == "EXPLODE")
            {
                if (_ent is Polyline)
                {
                    Polyline pLine = _ent as Polyline;
                    AxisArcClass aline = new AxisArcClass();
                    if (XDataClass.IsEntHasXData(pLine, XDataClass.XDataKeyAxisArc) && XDataClass.XDataRead(pLine, out aline))
                    {
                        List<Entity> EntityList = new List<Entity>();
                        aline.GetEntities(pLine, out EntityList);
                        foreach (Entity ent in EntityList)
                        {
                            // Lineweight is not copied, so each part keeps the one that
                            // GetEntities gave it.
                            ent.Color = _ent.Color;
                            ent.Layer = _ent.Layer;
                            ent.LinetypeId = _ent.LinetypeId;
                            ent.LinetypeScale = _ent.LinetypeScale;
                            if (ent is DBText)
                            {
                                DBText text = ent as DBText;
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
            base.Explode(_ent, _ents);
        }
    }
}
