/*
 * Draws a weld assembly for its polyline by building hatches from the outline and passing each one
 * to the viewport geometry. While dragging it uses the entity held by BaseDrawOverrule, otherwise
 * the one stored in the polyline's XData.
 */
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.GraphicsInterface;
using SPDS.NET.Helpers;
using Polyline = Autodesk.AutoCAD.DatabaseServices.Polyline;

namespace SPDS.NET.Entities
{
  public static class WeldAssemblyDrawOverrule
  {
    public static void ViewportDraw(Drawable d, ViewportDraw vd)
    {
      var pline = d as Polyline;
      if (pline == null || !pline.IsReadEnabled)
        return;

      WeldAssemblyClass ent = null;
      if (vd.IsDragging)
        ent = BaseDrawOverrule.DraggingEntity as WeldAssemblyClass;

      // Falls back to XData when not dragging or when the dragged entity is not a
      // WeldAssemblyClass. Without XData, nothing is drawn here.
      if (ent == null)
      {
        if (!XDataClass.XDataRead(d.Id, out ent))
          return;
      }

      using (var builder = new WeldAssemblyBuilder(ent, DatabaseHelper.GetConversionFactor()))
      {
        var ents = builder.GetEntities(pline);
        // Drawing stops partway through the list once the regen is aborted.
        for (int i = 0; !vd.RegenAbort && i < ents.Count; i++)
        {
          vd.Geometry.Draw(ents[i]);
        }
      }
    }
  }
}
