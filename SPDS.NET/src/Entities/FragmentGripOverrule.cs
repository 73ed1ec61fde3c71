/*
 * Grip handling for polylines that carry fragment mark xdata. For such a polyline it offers a move
 * grip at each chord end, an edit grip at the chord midpoint and, when a text is built, a label
 * grip at the text's extents centre. Any other polyline gets the default grips. When grips are
 * dragged, each grip's PointType is mapped onto vertex 0, vertex 1 or the stored label offset
 * Point4. Because Point4 is kept relative to the chord midpoint, the label follows the chord when
 * an end moves.
 */
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Geometry;
using System.Linq;
using SPDS.NET.Helpers;

namespace SPDS.NET.Entities;

public class FragmentGripOverrule : GripOverrule
{
    public static FragmentGripOverrule Instance = new();

    public override void GetGripPoints(Entity entity, GripDataCollection grips,
        double curViewUnitSize, int gripSize, Vector3d curViewDir, GetGripPointsFlags bitFlags)
    {
        // Any entity that is not a Polyline makes this cast throw InvalidCastException.
        var pline = (Polyline)entity;
        if (pline.NumberOfVertices > 0 && XDataClass.XDataRead(pline, out FragmentMarkClass fm))
        {
            using Line tmpline = new(pline.GetPoint3dAt(0), pline.GetPoint3dAt(1));
            // Line.Angle runs from 0 to 2π measured from the X axis, and both end squares are
            // turned by it.
            var ang = tmpline.Angle;
            grips.Add(new FragmentMoveGrip(pline.StartPoint, ang, GripTypeEnum.MainStart));
            grips.Add(new FragmentMoveGrip(pline.EndPoint, ang, GripTypeEnum.MainEnd));
            grips.Add(new FragmentEditGrip(SupportClass.Point2DTo3D(SupportClass.GetPoint2dMid(tmpline.StartPoint, tmpline.EndPoint)), 0));
            // GetTextPoint builds the whole mark to find its text. It yields null when
            // FragmentValue is null or the chord is degenerate, and then no label grip is added.
            var pnt = GetTextPoint(pline, fm);
            if (pnt != null)
            {
                grips.Add(new FragmentMoveGrip((Point3d)pnt, 0, GripTypeEnum.Text1));
            }
        }
        else
        {
            base.GetGripPoints(entity, grips, curViewUnitSize, gripSize, curViewDir, bitFlags);
        }
    }

    /// <summary>
    /// Chord ends move their vertex; the label grip moves Point4, its offset from the chord
    /// midpoint.
    /// </summary>
    public override void MoveGripPointsAt(Entity entity, GripDataCollection grips, Vector3d offset, MoveGripPointsFlags bitFlags)
    {
        var pline = (Polyline)entity;
        // Only grips[0] is tested here; the loop below skips any grip that is not a FragmentGrip.
        if (grips.Count == 0 || !(grips[0] is FragmentGrip) || !XDataClass.XDataRead(pline, out FragmentMarkClass fm))
        {
            base.MoveGripPointsAt(entity, grips, offset, bitFlags);
            return;
        }
        foreach (var grip in grips.OfType<FragmentGrip>())
        {
            switch (grip.PointType)
            {
                case GripTypeEnum.MainStart:
                    // Z is dropped by Point3dTo2d. Moving one end shifts the chord midpoint by
                    // half the offset, and the label moves with it: dragging the start by (10,0)
                    // moves the label by (5,0).
                    pline.SetPointAt(0, SupportClass.Point3dTo2d(pline.GetPoint3dAt(0) + offset));
                    break;
                case GripTypeEnum.MainEnd:
                    pline.SetPointAt(1, SupportClass.Point3dTo2d(pline.GetPoint3dAt(1) + offset));
                    break;
                case GripTypeEnum.Text1:
                    // Only X and Y of the offset are used, and the xdata is rewritten for each
                    // Text1 grip in the set.
                    fm.Point4 = new Vector2d(fm.Point4.X + offset.X, fm.Point4.Y + offset.Y);
                    XDataClass.XDataUpdate(pline, fm);
                    break;
            }
        }
    }

    private static Point3d? GetTextPoint(Polyline pline, FragmentMarkClass fm)
    {
        using FragmentMarkBuilder builder = new(fm, DatabaseHelper.GetConversionFactor());
        // The builder adds at most one DBText, so the first match is the label.
        if (builder.GetEntities(pline).FirstOrDefault(i => i is DBText) is DBText textProps)
        {
            var min = textProps.GeometricExtents.MinPoint;
            var max = textProps.GeometricExtents.MaxPoint;
            // For extents from (0,0,0) to (20,5,0) the grip lands at (10,2.5,0).
            var mid = new Point3d((max.X + min.X) / 2, (max.Y + min.Y) / 2, (max.Z + min.Z) / 2);
            // The extents centre gives the grip location.
            return mid;
        }

        return null;
    }
}
