/*
 * Draws a move or rotate grip for a positional leader and, when it is pressed, runs
 * PositionalLeaderMoveJig on the leader polyline. After a successful drag, the jig's result is
 * copied into the leader data read from XData and written back. The entity is then regenerated. A
 * cancelled drag changes nothing.
 */
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.GraphicsInterface;
using Autodesk.AutoCAD.Runtime;
using SPDS.NET.Helpers;
using System;
using Autodesk.AutoCAD.ApplicationServices.Core;
using Autodesk.AutoCAD.EditorInput;
using Acap = Autodesk.AutoCAD.ApplicationServices.Core.Application;

namespace SPDS.NET.Entities;

public class PositionalLeaderMoveGrip : PositionalLeaderGrip
{
    private readonly double _angle;
    /// <summary>
    /// Passed to the jig unchanged; -1 is the default when no index is given.
    /// </summary>
    private readonly int _index;

    public PositionalLeaderMoveGrip(Autodesk.AutoCAD.Geometry.Point3d point, double angle,
        GripTypeEnum type, int index = -1) : base(point, type)
    {
        _angle = angle;
        _index = index;
    }

    public override bool ViewportDraw(ViewportDraw wd, ObjectId entid,
        DrawType type, Autodesk.AutoCAD.Geometry.Point3d? imageGripPoint, int gripSizeInPixels)
    {
        // Rotating grips draw a direction marker a quarter turn (π/2) past _angle; every other
        // type draws a square at _angle.
        if (PointType == GripTypeEnum.Rotating)
        {
            using var pts =
                GripGeometryClass.GripMoveDirection(wd, entid, gripSizeInPixels, GripPoint, _angle + Math.PI / 2);
            wd.SubEntityTraits.FillType = FillType.FillAlways;
            wd.Geometry.Polygon(pts);
            wd.SubEntityTraits.FillType = FillType.FillNever;
            wd.SubEntityTraits.TrueColor = ConstantClass.BorderColor;
            wd.Geometry.Polygon(pts);
            return true;
        }

        using var pts2 = GripGeometryClass.GripSquare(wd, entid, gripSizeInPixels, GripPoint, _angle);
        wd.SubEntityTraits.FillType = FillType.FillAlways;
        wd.Geometry.Polygon(pts2);
        wd.SubEntityTraits.FillType = FillType.FillNever;
        wd.SubEntityTraits.TrueColor = ConstantClass.BorderColor;
        wd.Geometry.Polygon(pts2);
        return true;
    }

    public override ReturnValue OnHotGrip(ObjectId entid, Context contextFlags)
    {
        if (!XDataClass.XDataRead<PositionalLeaderClass>(entid, out var positionalLeader)) return ReturnValue.GripHotToWarm;

        // The unit conversion factor is read before the drag and handed to the jig.
        var scale = DatabaseHelper.GetConversionFactor();

        using (Acap.DocumentManager.MdiActiveDocument.LockDocument())
        {
            using var tr = entid.Database.TransactionManager.StartOpenCloseTransaction();
            // The polyline is opened for write inside the document lock; any other entity type
            // aborts the transaction and returns Failure.
            if (tr.GetObject(entid, OpenMode.ForWrite, false, true) is not Polyline src)
            {
                tr.Abort();
                return ReturnValue.Failure;
            }

            using var jig = new PositionalLeaderMoveJig(src, positionalLeader, scale, PointType, _index);
            var res = jig.Editor.Drag(jig);
            // A cancelled or failed drag aborts the transaction and returns the grip to warm with
            // the stored data unchanged.
            if (res.Status != PromptStatus.OK)
            {
                tr.Abort();
                return ReturnValue.GripHotToWarm;
            }

            // A rotate drag copies only TextRotation; any other drag replaces the whole arrow list
            // with the jig's list.
            if (PointType == GripTypeEnum.Rotating)
                positionalLeader.TextRotation = jig.PositionalLeader.TextRotation;
            else
            {
                positionalLeader.ArrowPoints.Clear();
                positionalLeader.ArrowPoints.AddRange(jig.PositionalLeader.ArrowPoints);
            }

            // XData is written through the polyline opened above, before Commit.
            XDataClass.XDataUpdate(src, positionalLeader);
            Autodesk.AutoCAD.Internal.Utils.RegenEntity(entid);
            tr.Commit();

            return ReturnValue.GetNewGripPoints;
        }
    }
}
