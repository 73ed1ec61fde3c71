/*
 * Replaces the EXPLODE result of a dip-key polyline with the entities DipKeyClass.GetEntities
 * builds from its xdata, each given the polyline's color and layer, leaving out texts reading
 * "null". Any other explode goes to the default.
 */
using SPDS.NET.Language;
using Autodesk.AutoCAD.ApplicationServices;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Runtime;
using Autodesk.AutoCAD.EditorInput;
using Autodesk.AutoCAD.Colors;
using System.Collections.Generic;

namespace SPDS.NET.Entities
{
    public class DipKeyTransformOverruleClass : TransformOverrule
    {
        #region Public Static Fields

        /// <summary>
        /// Static instance of Draw Overrule Class
        /// </summary>
        public static DipKeyTransformOverruleClass Instance = new DipKeyTransformOverruleClass();

        #endregion


        public override void Explode(Entity _ent, DBObjectCollection _ents)
        {
            Document doc = Autodesk.AutoCAD.ApplicationServices.Core.Application.DocumentManager.MdiActiveDocument;
            // Explodes run by any command other than EXPLODE keep the default result.
            if (doc.CommandInProgress == "EXPLODE")
            {
                if (_ent is Polyline)
                {
                    Polyline polyline = (Polyline)_ent;
                    DipKeyClass data = new DipKeyClass();
                    if (XDataClass.IsEntHasXData(polyline, XDataClass.XDataKeyDipKey) && XDataClass.XDataRead(polyline, out data))
                    {
                        // Anything already in _ents is dropped, so the result holds only the
                        // generated parts.
                        _ents.Clear();
                        List<Entity> entities;
                        data.GetEntities(polyline, out entities);

                        foreach (Entity ent in entities)
                        {
                            ent.Color = _ent.Color;
                            ent.Layer = _ent.Layer;
                            if (ent is DBText)
                            {
                                DBText text = (DBText)ent;
                                // A text reading "null" yields no exploded piece.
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

                        // Returns before the base call, so the default pieces aren't added.
                        return;
                    }
                }
            }
            base.Explode(_ent, _ents);
        }
    }
}
