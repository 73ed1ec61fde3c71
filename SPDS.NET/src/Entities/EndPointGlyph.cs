/*
 * Draws an object-snap glyph: a thick green square outline centered on the snap point, sized from
 * CustomObjectSnapMode.GlyphSize so that it keeps the same on-screen size at any zoom.
 */
using Autodesk.AutoCAD.ApplicationServices;
using Autodesk.AutoCAD.Colors;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Geometry;
using Autodesk.AutoCAD.GraphicsInterface;
using Autodesk.AutoCAD.Runtime;

namespace SPDS.NET.Entities;

public class EndPointGlyph : Glyph
{
    private Point3d _pt;

    public override void SetLocation(Point3d point) => _pt = point;

    protected override void SubViewportDraw(ViewportDraw vd)
    {
        var size = CustomObjectSnapMode.GlyphSize;
        var v = vd.Viewport.GetNumPixelsInUnitSquare(_pt);
        // Converts pixels to drawing units and takes 60% as the half-side; a glyph size of 10 at
        // 20 pixels per unit gives 0.3, which makes a square 0.6 across with a line width of 0.1.
        var glyphSize = size / v.Y * 0.6;
        var wcsToEcs = vd.Viewport.EyeToWorldTransform;
        var pt = _pt.TransformBy(wcsToEcs);
        using var pline = new Polyline();
        pline.AddVertexAt(0, pt.Point2dIncrease(-glyphSize, -glyphSize), 0, 0, 0);
        pline.AddVertexAt(1, pt.Point2dIncrease(-glyphSize, glyphSize), 0, 0, 0);
        pline.AddVertexAt(2, pt.Point2dIncrease(glyphSize, glyphSize), 0, 0, 0);
        pline.AddVertexAt(3, pt.Point2dIncrease(glyphSize, -glyphSize), 0, 0, 0);
        pline.Closed = true;
        pline.ConstantWidth = glyphSize / 3.0;
        pline.Color = Color.FromRgb(4, 255, 4);
        vd.Geometry.Draw(pline);
    }
}
