/*
 * Lets the user drag a move grip of a break-line polyline and writes the changed hatch size and
 * angle back into the entity's extended data. ViewportDraw draws the grip as a rotated square.
 * OnHotGrip reads the stored BreakClass, opens the polyline in an open-close transaction under a
 * document lock and runs a BreakMoveJig. It then turns the dragged point into new HatchHeight,
 * HatchLen or HatchAngle values, depending on which grip type was picked. Finally it saves the
 * data, regenerates the entity and commits.
 */
using Autodesk.AutoCAD.ApplicationServices.Core;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.EditorInput;
using Autodesk.AutoCAD.Geometry;
using Autodesk.AutoCAD.GraphicsInterface;
using Autodesk.AutoCAD.Internal;
using Autodesk.AutoCAD.Colors;
using static Autodesk.AutoCAD.DatabaseServices.GripData;
using SPDS.NET.Helpers;

namespace SPDS.NET.Entities
{
    public class BreakMoveGrip : BreakGrip
    {
        /// <summary>
        /// Rotation handed to GripGeometryClass.GripSquare so the square grip is drawn turned by
        /// this angle.
        /// </summary>
        protected readonly double _angle;

        public BreakMoveGrip(Point3d point, double angle, GripTypeEnum type) : base(point, type)
        {
            _angle = angle;
        }

        /// <summary>
        /// Draws the same polygon twice: first filled in the current traits color, then unfilled in
        /// ConstantClass.BorderColor. The outline has to come second so it stays visible on top of
        /// the fill. Returning true reports that the grip was drawn here.
        /// </summary>
        public override bool ViewportDraw(ViewportDraw wd, ObjectId entid, DrawType type, Point3d? imageGripPoint, int gripSizeInPixels)
        {
            using (var pl = GripGeometryClass.GripSquare(wd, entid, gripSizeInPixels, GripPoint, _angle))
            {
                wd.SubEntityTraits.FillType = FillType.FillAlways;
                wd.Geometry.Polygon(pl);

                wd.SubEntityTraits.FillType = FillType.FillNever;
                wd.SubEntityTraits.TrueColor = ConstantClass.BorderColor;
                wd.Geometry.Polygon(pl);
            }

            return true;
        }

        /// <summary>
        /// Returns Selected when the entity has no break data or the drag is cancelled, and
        /// NoUpdate when the entity is not a Polyline or any step throws. After a successful edit
        /// it returns Cancel, once the extended data is saved and the entity regenerated.
        /// </summary>
        public override ReturnValue OnHotGrip(ObjectId entid, Context contextFlags)
        {
            BreakClass brkd;
            // Without readable break data nothing is opened or locked, and the grip just stays
            // selected.
            if (XDataClass.XDataRead(entid, out brkd))
            {
                double scale = DatabaseHelper.GetConversionFactor();
                var doc = Application.DocumentManager.MdiActiveDocument;
                using (doc.LockDocument())
                {
                    using (var tr = entid.Database.TransactionManager.StartOpenCloseTransaction())
                    {
                        try
                        {
                            // The polyline is opened even on a locked layer (last argument true),
                            // but not when erased.
                            var pl = tr.GetObject(entid, OpenMode.ForRead, false, true) as Polyline;
                            if (pl == null)
                            {
                                tr.Abort();
                                return ReturnValue.NoUpdate;
                            }

                            // The jig starts from the current grip position and knows the grip
                            // type, so it can show the right preview while the user drags.
                            var brkJig = new BreakMoveJig(pl, brkd, scale, GripPoint, PointType);
                            using (brkJig)
                            {
                                var res = brkJig.Editor.Drag(brkJig);

                                // An aborted transaction leaves the database unchanged, so
                                // cancelling the drag keeps the old break data.
                                if (res.Status != PromptStatus.OK)
                                {
                                    tr.Abort();
                                    return ReturnValue.Selected;
                                }

                                // Offset from the old grip position to the point where the drag
                                // ended; the Second cases move points of the second line by this
                                // vector.
                                var delta = GripPoint.GetVectorTo(brkJig.Pnt1);


                                // Grip types without a case here, or cases whose FormLine test
                                // fails, leave brkd as it was, yet it is still written back and
                                // regenerated below.
                                switch (PointType)
                                {
                                    case GripTypeEnum.MainStart:
                                        // The main end grips change the hatch only when the break
                                        // is drawn with FormLine Second.
                                        if (brkd.FormLine == BreakLinesEnum.Second)
                                            using (var brptr = new BreakBuilder(brkd, scale, new EntityColor(255, 255, 255)))
                                            {
                                                using (var lns = brptr.GetLines(pl))
                                                {
                                                    // Example: polyline from (0,0) to (100,0) with the
                                                    // drop point at (30,10) gives HatchHeight √1000 ≈
                                                    // 31.62 and HatchAngle atan(10/30) ≈ 0.32 rad.
                                                    // GetAngleTo gives an unsigned angle between 0 and
                                                    // π, so a drop below the line gives the same angle.
                                                    brkd.HatchHeight = pl.StartPoint.DistanceTo(brkJig.Pnt1);
                                                    brkd.HatchLen = brkJig.Pnt1.DistanceTo(lns.Pl1.EndPoint);
                                                    brkd.HatchAngle =
                                                            pl.StartPoint.GetVectorTo(pl.EndPoint)
                                                                .GetAngleTo(pl.StartPoint.GetVectorTo(brkJig.Pnt1));
                                                }
                                            }
                                        break;
                                    case GripTypeEnum.MainEnd:
                                        if (brkd.FormLine == BreakLinesEnum.Second)
                                            using (var brptr = new BreakBuilder(brkd, scale, new EntityColor(255, 255, 255)))
                                            {
                                                using (var lns = brptr.GetLines(pl))
                                                {
                                                    // For the end grip, the start of the first hatch
                                                    // line stays fixed: height and angle are measured to
                                                    // it, and only the length follows the dropped point.
                                                    brkd.HatchHeight = pl.StartPoint.DistanceTo(lns.Pl1.StartPoint);
                                                    brkd.HatchLen = lns.Pl1.StartPoint.DistanceTo(brkJig.Pnt1);
                                                    brkd.HatchAngle =
                                                        pl.StartPoint.GetVectorTo(pl.EndPoint)
                                                            .GetAngleTo(pl.StartPoint.GetVectorTo(lns.Pl1.StartPoint));
                                                }
                                            }
                                        break;
                                    case GripTypeEnum.SecondStart:
                                        // Only GetLines is used from the builder, to get the
                                        // current two hatch lines Pl1 and Pl2 of the polyline.
                                        using (var brptr = new BreakBuilder(brkd, scale, new EntityColor(255, 255, 255)))
                                        {
                                            using (var lns = brptr.GetLines(pl))
                                            {
                                                // Temporary, non-database Line along Pl2, used only
                                                // for projection and disposed right away.
                                                using (var lin = new Autodesk.AutoCAD.DatabaseServices.Line(lns.Pl2.StartPoint, lns.Pl2.EndPoint))
                                                {
                                                    if (brkd.FormLine == BreakLinesEnum.Second ||
                                                        brkd.FormLine == BreakLinesEnum.Both)
                                                    {
                                                        // Projection with extend true uses the infinite line
                                                        // through Pl2, so the new start can move past either
                                                        // end of Pl2. The angle is taken between the first
                                                        // line's direction and the vector to the projected
                                                        // point.
                                                        var tpt = lin.GetClosestPointTo(lns.Pl2.StartPoint + delta, true);
                                                        var ang = lns.Pl1.StartPoint.GetVectorTo(lns.Pl1.EndPoint).GetNormal()
                                                            .GetAngleTo(
                                                                lns.Pl1.StartPoint.GetVectorTo(tpt).GetNormal());
                                                        brkd.HatchAngle = ang;
                                                        brkd.HatchHeight = lns.Pl1.StartPoint.DistanceTo(tpt);
                                                        brkd.HatchLen = tpt.DistanceTo(lns.Pl2.EndPoint);
                                                    }
                                                    else
                                                    {
                                                        // When FormLine is neither Second nor Both, the
                                                        // jig's own start point gives the new height and
                                                        // angle, and HatchLen is not changed.
                                                        var ang = pl.StartPoint.GetVectorTo(pl.EndPoint)
                                                            .GetAngleTo(pl.StartPoint.GetVectorTo(brkJig._startPoint1));
                                                        brkd.HatchAngle = ang;
                                                        brkd.HatchHeight = pl.StartPoint.DistanceTo(brkJig._startPoint1);
                                                    }
                                                }
                                            }
                                        }
                                        break;
                                    case GripTypeEnum.SecondEnd:

                                        using (var brptr = new BreakBuilder(brkd, scale, new EntityColor(255, 255, 255)))
                                        {
                                            using (var lns = brptr.GetLines(pl))
                                            {
                                                using (var lin = new Autodesk.AutoCAD.DatabaseServices.Line(lns.Pl2.StartPoint, lns.Pl2.EndPoint))
                                                {
                                                    if (brkd.FormLine == BreakLinesEnum.Second ||
                                                        brkd.FormLine == BreakLinesEnum.Both)
                                                    {
                                                        // Example: Pl2 from (0,5) to (40,5) and delta (10,3)
                                                        // move the end to (50,8), which projects to (50,5).
                                                        // HatchLen becomes 50.
                                                        var tpt = lin.GetClosestPointTo(lns.Pl2.EndPoint + delta, true);
                                                        brkd.HatchLen = lns.Pl2.StartPoint.DistanceTo(tpt);
                                                    }
                                                }
                                            }
                                        }
                                        break;
                                }

                                // Data is written first, the entity is regenerated from it, and
                                // only then is the transaction committed. An exception in any of
                                // these steps lands in the catch below.
                                XDataClass.XDataUpdate(pl, brkd);
                                Utils.RegenEntity(entid);
                                tr.Commit();
                                return ReturnValue.Cancel;
                            }
                        }
                        catch
                        {
                            // Any failure, including one during the drag or the geometry work,
                            // rolls back the transaction and reports NoUpdate.
                            tr.Abort();
                            return ReturnValue.NoUpdate;
                        }
                    }
                }
            }
            else
            {
                return ReturnValue.Selected;
            }
        }
    }
}
