/*
 * Draws a positional mark for its host circle, using the dragged entity while dragging and
 * otherwise the mark read from the circle's extended data. Each entity from a fresh builder is
 * drawn until regeneration is aborted.
 */
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.GraphicsInterface;
using SPDS.NET.Helpers;

namespace SPDS.NET.Entities
{
    public static class PositionalMarkDrawOverrule
    {
        public static void ViewportDraw(Drawable d, ViewportDraw vd)
        {
            Circle circle = (Circle)d;
            PositionalMarkClass _ent = null;
            if (vd.IsDragging)
                _ent = BaseDrawOverrule.DraggingEntity as PositionalMarkClass;
            if (_ent == null && !XDataClass.XDataRead<PositionalMarkClass>(d.Id, out _ent))
                return;
            using (var builder = new PositionalMarkBuilder(_ent, DatabaseHelper.GetConversionFactor()))
            {
                var ents = builder.GetEntities(circle);
                for (var i = 0; i < ents.Count && !vd.RegenAbort; i++)
                {
                    // A label whose text is the literal string null is not drawn.
                    if ((ents[i] as DBText) != null && ((DBText) ents[i]).TextString.Equals("null"))
                        continue;
                    vd.Geometry.Draw(ents[i]);
                }
            }
        }
    }
}
