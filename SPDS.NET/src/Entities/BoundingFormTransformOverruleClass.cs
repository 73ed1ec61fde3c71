/*
 * Breaks a bounding-form polyline into the separate entities its xdata describes when the user
 * runs EXPLODE. Each part takes the polyline's colour and layer.
 */
using System.Collections.Generic;
using Autodesk.AutoCAD.ApplicationServices;
using Autodesk.AutoCAD.ApplicationServices.Core;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Runtime;
using Application = Autodesk.AutoCAD.ApplicationServices.Core.Application;

namespace SPDS.NET.Entities
{
    public class BoundingFormTransformOverruleClass : TransformOverrule
    {
        /// <summary>
        /// This class sets no xdata filter of its own; Explode checks the bounding-form key itself
        /// before reading the data.
        /// </summary>
        public static BoundingFormTransformOverruleClass Instance = new BoundingFormTransformOverruleClass();
        /// <summary>
        /// Under any other command, or for an entity that is not a bounding-form polyline, the base
        /// explode is used.
        /// </summary>
        public override void Explode(Entity _ent, DBObjectCollection _ents)
        {
            var doc = Application.DocumentManager.MdiActiveDocument;
            if (doc.CommandInProgress == "EXPLODE")
            {
                if (_ent is Polyline)
                {
                    var plLine = (Polyline)_ent;
                    var bndFrm = new BoundingFormClass();
                    // The key test runs first, so XDataRead is only attempted on a polyline that
                    // carries bounding-form xdata.
                    if (XDataClass.IsEntHasXData(plLine, XDataClass.XDataKeyBoundingForm) && XDataClass.XDataRead(plLine, out bndFrm))
                    {
                        List<Entity> entities;
                        bndFrm.GetEntities(plLine, out entities);
                        foreach (var ent in entities)
                        {
                            ent.Color = _ent.Color;
                            ent.Layer = _ent.Layer;
                            if (ent is DBText)
                            {
                                var txt = (DBText) ent;
                                // Text parts whose string is exactly "null" are dropped. For
                                // example, a form producing two lines and one such text adds two
                                // entities.
                                if (txt.TextString != "null")
                                {
                                    _ents.Add(ent);
                                }
                            }
                            else
                            {
                                _ents.Add(ent);
                            }
                        }
                        // Returning here stops base.Explode from adding the polyline's default
                        // parts on top of the generated ones.
                        return;
                    }
                }
            }
            base.Explode(_ent, _ents);
        }
    }
}
