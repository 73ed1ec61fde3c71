/*
 * Draws dead-joint polylines as the set of entities DeadJointClass.GetEntities builds from their
 * xdata, in the polyline's own color, instead of the plain polyline. Objects without that xdata,
 * or whose data can't be read, are drawn by the default path.
 */
using SPDS.NET.Language;
using Autodesk.AutoCAD.ApplicationServices;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.GraphicsInterface;
using Autodesk.AutoCAD.Runtime;
using System.Collections.Generic;
using Polyline = Autodesk.AutoCAD.DatabaseServices.Polyline;

namespace SPDS.NET.Entities
{
    public class DeadJointDrawOverruleClass : DrawableOverrule
    {
        #region Constructor

        /// <summary>
        /// Class Constructor
        /// </summary>
        public DeadJointDrawOverruleClass()
        {
            // Limits the overrule to objects carrying xdata under the program's registered
            // application name; the dead-joint key is checked separately in WorldDraw.
            SetXDataFilter(ConstantClass.RegAppName);
        }
        #endregion

        #region Public Static Fields

        /// <summary>
        /// Static instance of Draw Overrule Class
        /// </summary>
        public static DeadJointDrawOverruleClass Instance = new DeadJointDrawOverruleClass();

        #endregion

        #region Public overrides

        /// <summary>
        /// WorldDraw Overrule
        /// </summary>
        /// <param name="_d"></param>
        /// <param name="_wd"></param>
        /// <returns></returns>
        public override bool WorldDraw(Drawable _d, WorldDraw _wd)
        {
            if (_d is Polyline)
            {
                Polyline polyline = (Polyline)_d;
                if ((XDataClass.IsEntHasXData(polyline, XDataClass.XDataKeyDeadJoint)))
                {
                    DeadJointClass data = new DeadJointClass();
                    if (XDataClass.XDataRead(polyline, out data))
                    {
                        List<Entity> entities;
                        data.GetEntities(polyline, out entities);

                        // The current trait color is saved and restored after the loop, so drawing
                        // after this call isn't left in the polyline's color.
                        Autodesk.AutoCAD.Colors.EntityColor tmpColor = _wd.SubEntityTraits.TrueColor;
                        _wd.SubEntityTraits.TrueColor = polyline.EntityColor;

                        foreach (Entity ent in entities)
                        {
                            if (ent is DBText)
                            {
                                DBText text = (DBText)ent;
                                // Text whose string is the literal "null" is left undrawn.
                                if (text.TextString != "null")
                                {
                                    text.WorldDraw(_wd);
                                }
                            }
                            else
                            {
                                ent.WorldDraw(_wd);
                            }
                            // Each generated entity is disposed right after it is drawn, so none
                            // outlives this call.
                            ent.Dispose();
                        }
                        _wd.SubEntityTraits.TrueColor = tmpColor;

                        // Marks the polyline graphics as changed after the parts are drawn, when it is open for write.
                        if (polyline.IsWriteEnabled)
                            polyline.RecordGraphicsModified(true);
                        // Returning true without calling the base means the polyline's own
                        // geometry isn't drawn, only the generated parts.
                        return true;
                    }
                }
            }
            return base.WorldDraw(_d, _wd);
        }
        #endregion
    }
}
