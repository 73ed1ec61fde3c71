/*
 * Draws a minus-shaped grip for one arrow of a positional leader. When pressed, it removes that
 * arrow's offset from the leader data stored in XData and regenerates the entity.
 */
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.GraphicsInterface;
using Autodesk.AutoCAD.Runtime;
using Autodesk.AutoCAD.Geometry;
using System;

namespace SPDS.NET.Entities;

public class PositionalLeaderRemoveGrip : PositionalLeaderGrip
{
    /// <summary>
    /// Position in ArrowPoints of the arrow this grip removes, fixed when the grip is built.
    /// </summary>
    private readonly int _arrowIndex;

    public PositionalLeaderRemoveGrip(Point3d gripPoint, int arrowIndex) : base(gripPoint, GripTypeEnum.Remove)
    {
        _arrowIndex = arrowIndex;
    }

    public override ReturnValue OnHotGrip(ObjectId entid, Context contextFlags)
    {
        if (entid.IsNull) return ReturnValue.GripHotToWarm;

        // The index is checked against the current count, so a grip whose index is past the end of
        // the list removes nothing.
        if (XDataClass.XDataRead<PositionalLeaderClass>(entid, out var positionalLeader) &&
            _arrowIndex < positionalLeader.ArrowPoints.Count)
        {
            // RemoveAt shifts later arrows down by one; returning GetNewGripPoints requests fresh
            // grips whose indexes match the shortened list.
            positionalLeader.ArrowPoints.RemoveAt(_arrowIndex);
            XDataClass.XDataUpdate(entid, positionalLeader);
            Autodesk.AutoCAD.Internal.Utils.RegenEntity(entid);
            return ReturnValue.GetNewGripPoints;
        }

        // When nothing was removed, GripHotToWarm is returned, so the indexes of the remaining
        // remove grips are not rebuilt here.
        return ReturnValue.GripHotToWarm;
    }

    public override bool ViewportDraw(ViewportDraw wd, ObjectId entid, DrawType type, Point3d? imageGripPoint, int gripSizeInPixels)
    {
        using var pts = GripGeometryClass.GripMinus(wd, entid, gripSizeInPixels, GripPoint);
        wd.SubEntityTraits.FillType = FillType.FillAlways;
        wd.Geometry.Polygon(pts);
        wd.SubEntityTraits.FillType = FillType.FillNever;
        wd.SubEntityTraits.TrueColor = ConstantClass.BorderColor;
        wd.Geometry.Polygon(pts);
        return true;
    }
}
