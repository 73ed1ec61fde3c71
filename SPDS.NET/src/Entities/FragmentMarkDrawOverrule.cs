/*
 * Draws polylines that carry a fragment mark. While dragging it uses the mark held by
 * BaseDrawOverrule.DraggingEntity, otherwise the mark read from the entity's xdata. It builds the
 * pieces with the current conversion factor and draws them one by one until the regen is aborted.
 */
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.GraphicsInterface;
using SPDS.NET.Helpers;

namespace SPDS.NET.Entities;

public class FragmentMarkDrawOverrule
{
    public static void ViewportDraw(Drawable d, ViewportDraw vd)
    {
        if (d is not Polyline pline || !pline.IsReadEnabled)
        {
            return;
        }

        FragmentMarkClass fm = null;
        if (vd.IsDragging)
        {
            fm = BaseDrawOverrule.DraggingEntity as FragmentMarkClass;
        }

        if (fm == null && !XDataClass.XDataRead(d.Id, out fm))
        {
            return;
        }

        using FragmentMarkBuilder builder = new(fm, DatabaseHelper.GetConversionFactor());
        var ents = builder.GetEntities(pline);
        for (var i = 0; !vd.RegenAbort && i < ents.Count; i++)
        {
            _ = vd.Geometry.Draw(ents[i]);
        }
    }
}
