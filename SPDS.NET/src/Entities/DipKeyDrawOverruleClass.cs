/*
 * Draws dip-key polylines as the entities DipKeyClass.GetEntities builds from their xdata, in the
 * polyline's color, instead of the plain polyline. Other objects, and polylines whose data can't
 * be read, fall back to the default drawing.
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
    public class DipKeyDrawOverruleClass : DrawableOverrule
    {
        #region Constructor

        /// <summary>
        /// Class Constructor
        /// </summary>
        public DipKeyDrawOverruleClass()
        {
            // Restricts the overrule to objects with xdata under the program's registered
            // application name.
            SetXDataFilter(ConstantClass.RegAppName);
        }
        #endregion

        #region Public Static Fields

        /// <summary>
        /// Static instance of Draw Overrule Class
        /// </summary>
        public static DipKeyDrawOverruleClass Instance = new DipKeyDrawOverruleClass();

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
                // The dip-key key separates these polylines from other objects that carry the same
                // application's xdata.
                if ((XDataClass.IsEntHasXData(polyline, XDataClass.XDataKeyDipKey)))
                {
                    DipKeyClass data = new DipKeyClass();
                    if (XDataClass.XDataRead(polyline, out data))
                    {
                        List<Entity> entities;
                        data.GetEntities(polyline, out entities);

                        Autodesk.AutoCAD.Colors.EntityColor tmpColor = _wd.SubEntityTraits.TrueColor;
                        _wd.SubEntityTraits.TrueColor = polyline.EntityColor;
                        // An empty list returns false before any part is drawn.
                        if (entities.Count == 0)
                            return false;
                        foreach (Entity ent in entities)
                        {
                            if (ent is DBText)
                            {
                                DBText text = (DBText)ent;
                                // Text whose string is the literal "null" isn't drawn.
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
                        // Restores the color saved before the loop.
                        _wd.SubEntityTraits.TrueColor = tmpColor;

                        // Flags the polyline's graphics as modified, only when it is open for
                        // write.
                        if (polyline.IsWriteEnabled)
                            polyline.RecordGraphicsModified(true);
                        // Returning true without calling the base means only the generated parts
                        // appear, not the polyline itself.
                        return true;
                    }
                }
            }
            return base.WorldDraw(_d, _wd);
        }
        #endregion
    }
}
