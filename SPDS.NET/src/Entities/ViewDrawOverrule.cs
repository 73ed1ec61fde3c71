/*
 * Draws a view polyline as the entities ViewBuilder produces from its ViewClass data instead of as
 * a plain polyline. While dragging, the data comes from BaseDrawOverrule.DraggingEntity; otherwise
 * it is read from the entity's extended data. Nothing is drawn when neither source gives a
 * ViewClass.
 */
namespace SPDS.NET.Entities
{
    #region Using Directives

    using Autodesk.AutoCAD.DatabaseServices;
    using Autodesk.AutoCAD.Geometry;
    using Autodesk.AutoCAD.GraphicsInterface;

    using System.Collections.Generic;

    #endregion Using Directives

    public static class ViewDrawOverrule
    {
        #region Methods

        public static void ViewportDraw(Drawable d, ViewportDraw vd)
        {
            Polyline entity = (Polyline)d;

            ViewClass view = null;
            if (vd.IsDragging)
                view = BaseDrawOverrule.DraggingEntity as ViewClass;
            if (view == null && !XDataClass.XDataRead(d.Id, out view))
                return;

            using (var builder = new ViewBuilder(view, Helpers.DatabaseHelper.GetConversionFactor()))
            {
                List<Entity> lst = builder.GetEntities(entity);

                for (int i = 0; !vd.RegenAbort && i < lst.Count; i++)
                {
                    // Texts built with the literal string "null" are left out of the display.
                    if (lst[i] is DBText && ((DBText)lst[i]).TextString.Equals("null"))
                        continue;

                    vd.Geometry.Draw(lst[i]);
                }
            }
        }

        #endregion Methods
    }
}
