/*
 * Draws a fragment marker from a polyline: when the polyline is readable and carries
 * FragmentMarkClass XData, FragmentMarkBuilder turns that data into entities, drawn one at a time
 * until all are done or the viewport aborts the regen.
 */
using System.Collections.Generic;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.GraphicsInterface;
using SPDS.NET.Helpers;

namespace SPDS.NET.Entities
{
    public class FragmentMarkerDrawOverrule
    {
        public static void ViewportDraw(Drawable d, ViewportDraw vd)
        {
            if (!(d is Polyline pLine) || !pLine.IsReadEnabled)
                return;

            if (!XDataClass.XDataRead(pLine, out FragmentMarkClass ac))
                return;

            using (FragmentMarkBuilder builder = new FragmentMarkBuilder(ac, DatabaseHelper.GetConversionFactor()))
            {
                List<Entity> entities = builder.GetEntities(pLine);
                for (int i = 0; !vd.RegenAbort && i < entities.Count; i++)
                {
                    vd.Geometry.Draw(entities[i]);
                }
            }
        }
    }
}
