/*
 * Draws a leader polyline that carries leader data as the entities built from that data, not as
 * the bare polyline. While dragging, BaseDrawOverrule.DraggingEntity is used first if it holds
 * leader data. Otherwise the data is read from the polyline's extended data, and without it
 * nothing is drawn.
 */
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.GraphicsInterface;
using SPDS.NET.Helpers;
using Polyline = Autodesk.AutoCAD.DatabaseServices.Polyline;

namespace SPDS.NET.Entities
{
    public static class NodalLeaderDrawOverrule
    {
        public static void ViewportDraw(Drawable drawable, ViewportDraw wd)
        {
            if(!(drawable is Polyline leader) || !leader.IsReadEnabled)
            {
                return;
            }

            NodalLeaderClass nlc = null;

            if(wd.IsDragging)
            {
                nlc = BaseDrawOverrule.DraggingEntity as NodalLeaderClass;
            }

            if(nlc == null && !XDataClass.XDataRead(drawable.Id, out nlc ))
            {
                return;
            }


            using (var nlb = new NodalLeaderBuilder(nlc, DatabaseHelper.GetConversionFactor()))
            {
                var list = nlb.GetEntities(leader);
                // Drawing stops early once the view reports a regeneration abort, and text whose
                // string is exactly "null" is skipped.
                for (int i = 0; !wd.RegenAbort && i < list.Count; i++)
                {
                    if (!((list[i] is DBText) && (((DBText)list[i]).TextString.Equals("null"))))
                    {
                        wd.Geometry.Draw(list[i]);
                    }
                }
            }
        }
    }
}
