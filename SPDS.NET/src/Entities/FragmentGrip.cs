/*
 * Grip objects for a fragment mark polyline. Each grip carries a PointType tag, and
 * FragmentGripOverrule reads that tag to decide what a drag changes. Move grips draw a square
 * turned by a stored angle. The edit grip draws its own outline and, when made hot, opens a dialog
 * on the mark data read from the entity's xdata. On OK it writes the data back and regenerates the
 * entity. Both grip kinds draw through DrawFilled.
 */
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Geometry;

namespace SPDS.NET.Entities;

public class FragmentGrip : GripData
{
    /// <summary>
    /// Defaults to None. MoveGripPointsAt acts only on MainStart, MainEnd and Text1, so a grip with
    /// any other tag is dragged without effect.
    /// </summary>
    public GripTypeEnum PointType { get; set; }

    public FragmentGrip(Point3d point, GripTypeEnum type = GripTypeEnum.None)
    {
        GripPoint = point;
        PointType = type;
    }

    /// <summary>
    /// Fills the outline, then draws its border.
    /// </summary>
    protected static bool DrawFilled(Autodesk.AutoCAD.GraphicsInterface.ViewportDraw wd, Point3dCollection pts)
    {
        // FillNever must be restored before the second Polygon call, or the border pass would fill
        // again. The fill pass uses whatever colour the traits already hold; only the border is
        // set to ConstantClass.BorderColor.
        wd.SubEntityTraits.FillType = Autodesk.AutoCAD.GraphicsInterface.FillType.FillAlways;
        wd.Geometry.Polygon(pts);
        wd.SubEntityTraits.FillType = Autodesk.AutoCAD.GraphicsInterface.FillType.FillNever;
        wd.SubEntityTraits.TrueColor = ConstantClass.BorderColor;
        wd.Geometry.Polygon(pts);
        return true;
    }
}

/// <summary>
/// Square grip for a chord end or the label, turned to the chord. The move itself is done by
/// FragmentGripOverrule.MoveGripPointsAt.
/// </summary>
public class FragmentMoveGrip : FragmentGrip
{
    /// <summary>
    /// Rotation in radians: the chord angle for the two chord-end grips and 0 for the label grip,
    /// as passed in by GetGripPoints.
    /// </summary>
    private readonly double _angle;

    public FragmentMoveGrip(Point3d point, double angle, GripTypeEnum type = GripTypeEnum.None) : base(point, type)
    {
        _angle = angle;
    }

    public override bool ViewportDraw(Autodesk.AutoCAD.GraphicsInterface.ViewportDraw wd, ObjectId entid, DrawType type, Point3d? imageGripPoint, int gripSizeInPixels)
    {
        using var pts = GripGeometryClass.GripSquare(wd, entid, gripSizeInPixels, GripPoint, _angle);
        return DrawFilled(wd, pts);
    }
}

/// <summary>
/// Grip that opens the mark's dialog; the data is written back on OK.
/// </summary>
public class FragmentEditGrip : FragmentGrip
{
    public FragmentEditGrip(Point3d point, GripTypeEnum type = GripTypeEnum.None) : base(point, type)
    {
    }

    public override bool ViewportDraw(Autodesk.AutoCAD.GraphicsInterface.ViewportDraw wd, ObjectId entid, DrawType type, Point3d? imageGripPoint, int gripSizeInPixels)
    {
        using var pts = GripGeometryClass.GripEdit(wd, entid, gripSizeInPixels, GripPoint);
        return DrawFilled(wd, pts);
    }

    public override ReturnValue OnHotGrip(ObjectId entid, Context contextFlags)
    {
        // Returns Failure when the id is null or the entity has no fragment mark xdata, so no
        // dialog opens.
        if (entid.IsNull || !XDataClass.XDataRead(entid, out FragmentMarkClass fm))
            return ReturnValue.Failure;
        var dlg = new SPDS.NET.UI.Marks.FragmentMarkDialog(fm);
        // Cancel turns the grip back to warm and leaves the xdata untouched.
        if (Autodesk.AutoCAD.ApplicationServices.Application.ShowModalDialog(dlg) != System.Windows.Forms.DialogResult.OK)
            return ReturnValue.GripHotToWarm;
        // The xdata is replaced and the entity regenerated so the draw overrule rebuilds the mark.
        // GetNewGripPoints makes AutoCAD call GetGripPoints again, because the label grip depends
        // on the new text.
        XDataClass.XDataUpdate(entid, dlg.Fragment);
        Autodesk.AutoCAD.Internal.Utils.RegenEntity(entid);
        return ReturnValue.GetNewGripPoints;
    }
}
