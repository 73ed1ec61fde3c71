/*
 * Replaces the EXPLODE result of a dead-joint polyline with the entities
 * DeadJointClass.GetEntities builds from its xdata, each given the polyline's color and layer.
 * Texts reading "null" are left out.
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
    public class DeadJointTransformOverruleClass : TransformOverrule
    {
        #region Public Static Fields

        /// <summary>
        /// Static instance of Draw Overrule Class
        /// </summary>
        public static DeadJointTransformOverruleClass Instance = new DeadJointTransformOverruleClass();

        #endregion


        public override void Explode(Entity _ent, DBObjectCollection _ents)
        {
            Document doc = Autodesk.AutoCAD.ApplicationServices.Core.Application.DocumentManager.MdiActiveDocument;
            // Only the EXPLODE command gets the generated parts; any other explode call uses the
            // default explode.
            bool handled = false;
            if (doc.CommandInProgress == "EXPLODE")
            {
                if (_ent is Polyline)
                {
                    Polyline polyline = (Polyline)_ent;
                    DeadJointClass data = new DeadJointClass();
                    if (XDataClass.IsEntHasXData(polyline, XDataClass.XDataKeyDeadJoint) && XDataClass.XDataRead(polyline, out data))
                    {
                        List<Entity> entities;
                        // The pieces are built fresh from the xdata and handed to the caller
                        // through _ents; they aren't disposed here.
                        data.GetEntities(polyline, out entities);
                        handled = true;
                        
                        foreach (Entity ent in entities)
                        {

                            // Copying color and layer makes the exploded pieces take the source
                            // polyline's color and layer.
                            ent.Color = _ent.Color;
                            ent.Layer = _ent.Layer;
                            if (ent is DBText)
                            {
                                DBText text = (DBText)ent;
                                // Same rule as in the draw overrule: a text reading "null"
                                // produces no piece.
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

                    }
                }
            }
            // Stays false when the command isn't EXPLODE, the entity isn't a polyline, or its
            // dead-joint xdata is missing or unreadable; each of these falls back to the default
            // explode.
            if (!handled)
            {
                base.Explode(_ent, _ents);
            }
        }
    }
}
