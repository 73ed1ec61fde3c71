/*
 * Draws a plus-shaped grip for a positional leader, filled and then outlined, and inherits all
 * press handling from PositionalLeaderMoveGrip, so pressing it runs the same move jig with the
 * grip type given here.
 */
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.GraphicsInterface;
using Autodesk.AutoCAD.Runtime;
using Autodesk.AutoCAD.Geometry;

namespace SPDS.NET.Entities;

public class PositionalLeaderAddGrip : PositionalLeaderMoveGrip
{
    /// <summary>
    /// The base gets angle 0 and index -1; the angle only affects the base drawing, which
    /// ViewportDraw here replaces.
    /// </summary>
    public PositionalLeaderAddGrip(Point3d point, GripTypeEnum type) : base(point, 0, type)
    {
    }

    public override bool ViewportDraw(ViewportDraw wd, ObjectId entid, DrawType type, Point3d? imageGripPoint, int gripSizeInPixels)
    {
        using var pts = GripGeometryClass.GripPlus(wd, entid, gripSizeInPixels, GripPoint);
        wd.SubEntityTraits.FillType = FillType.FillAlways;
        wd.Geometry.Polygon(pts);
        wd.SubEntityTraits.FillType = FillType.FillNever;
        wd.SubEntityTraits.TrueColor = ConstantClass.BorderColor;
        wd.Geometry.Polygon(pts);
        return true;
    }
}
