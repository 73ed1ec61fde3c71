/*
 * Mirrors a positional leader across the vertical line through its polyline start point in a
 * single grip press, and draws the grip from two shapes. OnHotGrip turns the stored arrow offsets
 * into absolute points and moves polyline vertex 1 to the mirrored direction. It then swaps
 * orientation and any side alignment and re-expresses the arrows relative to the new end point, so
 * they keep their place in the drawing. The updated data is written to XData after the transaction
 * commits.
 */
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.GraphicsInterface;
using Autodesk.AutoCAD.Runtime;
using System.Collections.Generic;
using System;
using Acap = Autodesk.AutoCAD.ApplicationServices.Application;
using Autodesk.AutoCAD.Geometry;
using SPDS.NET.Helpers;

namespace SPDS.NET.Entities;

public class PositionalLeaderMirrorGrip : PositionalLeaderGrip
{
    private readonly double _angle;

    public PositionalLeaderMirrorGrip(Point3d point, double angle, GripTypeEnum type = GripTypeEnum.None) :
        base(point, type)
    {
        _angle = angle;
    }

    public override ReturnValue OnHotGrip(ObjectId entid, Context contextFlags)
    {
        if (!entid.IsNull && XDataClass.XDataRead<PositionalLeaderClass>(entid, out var positionalLeader))
        {
            using var docLock = Acap.DocumentManager.MdiActiveDocument.LockDocument();
            using (var transaction = entid.Database.TransactionManager.StartOpenCloseTransaction())
            {
                var polyline = (Polyline)transaction.GetObject(entid, OpenMode.ForRead, false, true);
                var pointSt = polyline.StartPoint;
                var pointEnd = polyline.EndPoint;

                // Arrow points are stored as offsets from the polyline end; adding them to the
                // current end fixes their absolute positions before the end moves.
                var arrowPts = new List<Point2d>(positionalLeader.ArrowPoints.Count);
                foreach (var vec in positionalLeader.ArrowPoints) arrowPts.Add(pointEnd.Point3DTo2D() + vec);

                using (var txtLine = new Line(pointSt, pointEnd))
                {
                    // Line.Angle runs from 0 to 2π, and both branches give π minus the angle,
                    // modulo 2π: 30° becomes 150°, and 240° becomes 360 − 60 = 300°.
                    var ang = txtLine.Angle;
                    if (ang < Math.PI)
                        ang = Math.PI - ang;
                    else
                        ang = Math.PI * 2 - (ang - Math.PI);
                    // The line is laid flat along +X with its length kept and then turned about
                    // the start point, so its end lands at the mirrored angle.
                    txtLine.EndPoint = txtLine.StartPoint.Point3dIncrease(txtLine.Length, 0, 0);
                    txtLine.TransformBy(Matrix3d.Rotation(ang, Vector3d.ZAxis, txtLine.StartPoint));
                    using (new UpgradeOpen(polyline)) polyline.SetPointAt(1, txtLine.EndPoint.Point3DTo2D());
                }

                // Any orientation other than Left becomes Left.
                positionalLeader.Orientation = positionalLeader.Orientation == OrientationSideEnum.Left
                    ? OrientationSideEnum.Rigth
                    : OrientationSideEnum.Left;
                // Center is kept; otherwise Left becomes Rigth and any other value becomes Left.
                if (positionalLeader.TextAlignment != AlignmentSideEnum.Center)
                    positionalLeader.TextAlignment = positionalLeader.TextAlignment == AlignmentSideEnum.Left
                        ? AlignmentSideEnum.Rigth
                        : AlignmentSideEnum.Left;

                positionalLeader.ArrowPoints.Clear();
                // EndPoint is read after SetPointAt, so the new offsets are measured from the
                // moved vertex.
                var point2d = polyline.EndPoint.Point3DTo2D();
                foreach (var pt in arrowPts) positionalLeader.ArrowPoints.Add(point2d.GetVectorTo(pt));

                transaction.Commit();
            }

            XDataClass.XDataUpdate(entid, positionalLeader);
            Autodesk.AutoCAD.Internal.Utils.RegenEntity(entid);
        }

        // GetNewGripPoints is returned even when no data was read, so the grips are rebuilt at
        // their new places.
        return ReturnValue.GetNewGripPoints;
    }

    public override bool ViewportDraw(ViewportDraw wd, ObjectId entid, DrawType type, Point3d? imageGripPoint,
        int gripSizeInPixels)
    {
        GripGeometryClass.GripMirror(wd, entid, gripSizeInPixels, GripPoint, out var pts1, out var pts2, _angle);
        wd.SubEntityTraits.FillType = FillType.FillAlways;
        wd.Geometry.Polygon(pts1);
        wd.Geometry.Polygon(pts2);
        wd.SubEntityTraits.FillType = FillType.FillNever;
        wd.SubEntityTraits.TrueColor = ConstantClass.BorderColor;
        wd.Geometry.Polygon(pts1);
        wd.Geometry.Polygon(pts2);

        pts1?.Dispose();
        pts2?.Dispose();

        return true;
    }
}
