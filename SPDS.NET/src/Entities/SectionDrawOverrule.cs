 /*
  * Draws a section polyline as its symbol, built either from the section being dragged or from the
  * section data stored in the polyline's extended data.
  */
 using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.GraphicsInterface;
using Autodesk.AutoCAD.Internal;
using Autodesk.AutoCAD.Runtime;
using SPDS.NET.Entities;
using SPDS.NET.Helpers;

namespace SPDS.NET.Entities
{
    public class SectionDrawOverrule
    {
        public static void ViewportDraw(Autodesk.AutoCAD.GraphicsInterface.Drawable d, ViewportDraw vd)
        {
            Polyline pline = d as Polyline;
            if (pline == null || !pline.IsReadEnabled)
            {
                return;
            }

            SectionClass sec = null;
            // Outside a drag, or if the dragged object is not a SectionClass, the stored data is
            // read, and a polyline without it draws nothing here.
            if (vd.IsDragging)
            {
                sec = BaseDrawOverrule.DraggingEntity as SectionClass;
            }

            if (sec == null && !XDataClass.XDataRead(d.Id, out sec))
            {
                return;
            }
            using (var sb = new SectionBuilder(sec, DatabaseHelper.GetConversionFactor()))
            {
                var ents = sb.GetEntities(pline);
                for (int i = 0; !vd.RegenAbort && i < ents.Count; i++)
                {
                    // Texts holding SectionBuilder's "null" marker are left out, and drawing stops
                    // once regeneration is aborted.
                    if (ents[i] is DBText && ((DBText)ents[i]).TextString.Equals("null"))
                    {
                        continue;
                    }
                    vd.Geometry.Draw(ents[i]);
                }
            }
        }


    }
}
