/*
 * Replaces the grips of a polyline that holds valid arc-grid xdata and turns grip drags into edits
 * of that grid data. GetGripPoints parses the xdata and calls UpdateCoords with the polyline. It
 * then adds an edit grip, a move grip at the start point, and three grips per polar axis: stretch
 * start, stretch end and mid. Each is placed by shifting along X and rotating by the axis Offset
 * (degrees) about the start point. MoveGripPointsAt repeats the same position formulas to find
 * which axis a dragged grip belongs to, changes that axis's values and writes the grid back with
 * XDataUpdate. Polylines without the data fall back to the base behavior.
 */
using System;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Geometry;
using Autodesk.AutoCAD.GraphicsInterface;
using System.Linq;

namespace SPDS.NET.Entities
{
    public class AxisArcGridGripOverruleClass : GripOverrule
    {
        /// <summary>
        /// One static instance, created when the class is first used.
        /// </summary>
        public static AxisArcGridGripOverruleClass Instance = new AxisArcGridGripOverruleClass();

        public override void GetGripPoints(Entity entity, GripDataCollection grips, double curViewUnitSize, int gripSize, Vector3d curViewDir, GetGripPointsFlags bitFlags)
        {
            // The cast is unconditional, so the overrule expects to be applied to Polyline
            // entities only; any other type throws InvalidCastException here.
            Polyline poly = (Polyline)entity;
            Ver2019.AxisArcGridClass gAxisArcGrid = new Ver2019.AxisArcGridClass();
            // Short-circuit order: the xdata is read only when the polyline has at least two
            // vertices and the key is present, and the grid parsed inside the condition is the one
            // used below; if Correct is false the base grips are shown instead.
            if ((poly.NumberOfVertices > 1) && (XDataClass.IsEntHasXData(poly, XDataClass.XDataKeyAxisArcGrid) && (gAxisArcGrid = new Ver2019.AxisArcGridClass(XDataClass.XDataRead<AxisArcGridClass>(poly.ObjectId))).Correct))
            {
                gAxisArcGrid.UpdateCoords(poly);

                AxisArcGridEditGripClass gripAxisArcGridEdit = new
                    AxisArcGridEditGripClass(SupportClass.Point3dIncrease(poly.StartPoint, -10, -10, 0), 0, GripTypeEnum.None);
                grips.Add(gripAxisArcGridEdit);

                // Tagged Point1: a drag on it moves the first two vertices together.
                AxisArcGridMoveGripClass gripAxisArcGridMove = new AxisArcGridMoveGripClass(poly.StartPoint, GripTypeEnum.Point1);
                grips.Add(gripAxisArcGridMove);

                double rMax = gAxisArcGrid.GridRadial.Last().Offset;
                foreach (Ver2019.AxisArcGridClass.AxisGridClass gridPolar in gAxisArcGrid.GridPolar)
                {
                    // Shifted back by the scaled EndOffset, then rotated about the start point.
                    // Example: start (0,0), EndOffset 5, Scale 2, Offset 90 gives (-10,0), which
                    // turns to (0,-10).
                    Point3d grip1 = SupportClass.Point3dIncrease(poly.StartPoint, -gridPolar.EndOffset * gAxisArcGrid.Scale, 0, 0);
                    grip1 = grip1.TransformBy(Matrix3d.Rotation(gridPolar.Offset * Math.PI / 180, Vector3d.ZAxis, poly.StartPoint));
                    AxisArcGridStretchStartGripClass gripAAStretchStart = new AxisArcGridStretchStartGripClass(grip1, gridPolar.Offset * Math.PI / 180, GripTypeEnum.OffsetStart);
                    grips.Add(gripAAStretchStart);


                    // Starts from the end point but rotates about the start point; the same
                    // formula is repeated in the OffsetEnd case, and the two must stay identical
                    // or drags stop matching.
                    Point3d grip2 = SupportClass.Point3dIncrease(poly.EndPoint, (gridPolar.StartOffset + gAxisArcGrid.Style.DimOffset + gAxisArcGrid.Style.DimStep) * gAxisArcGrid.Scale, 0, 0);
                    grip2 = grip2.TransformBy(Matrix3d.Rotation(gridPolar.Offset * Math.PI / 180, Vector3d.ZAxis, poly.StartPoint));
                    AxisArcGridStretchEndGripClass gripAAStretchEnd = new AxisArcGridStretchEndGripClass(grip2, gridPolar.Offset * Math.PI / 180, GripTypeEnum.OffsetEnd);
                    grips.Add(gripAAStretchEnd);


                    Point3d gripMid;
                    // With one radial entry the mid grip sits a fixed 30 units out; otherwise it
                    // is half the first radial Offset (unscaled), e.g. 60 gives 30. Z is forced to
                    // 0, unlike the other grips.
                    if (gAxisArcGrid.GridRadial.Count == 1) gripMid = new Point3d(poly.StartPoint.X + 30, poly.StartPoint.Y, 0);
                    else gripMid = new Point3d(poly.StartPoint.X + gAxisArcGrid.GridRadial[0].Offset / 2, poly.StartPoint.Y, 0);
                    gripMid = gripMid.TransformBy(Matrix3d.Rotation(gridPolar.Offset * Math.PI / 180, Vector3d.ZAxis, poly.StartPoint));

                    AxisArcGridMoveMidGripClass gripAAMoveMid = new AxisArcGridMoveMidGripClass(gripMid, gridPolar.Offset * Math.PI / 180, GripTypeEnum.MainMid);
                    grips.Add(gripAAMoveMid);
                }
            }
            else
            {
                // Entities without valid grid data keep the standard polyline grips.
                base.GetGripPoints(entity, grips, curViewUnitSize, gripSize, curViewDir, bitFlags);
            }
        }

        public override void MoveGripPointsAt(Entity _ent, GripDataCollection grips, Vector3d offset, MoveGripPointsFlags bitFlags)
        {
            // Nothing was picked, so there is nothing to move.
            if (grips.Count == 0)
            {
                return;
            }

            double offsetX = offset.X;
            double offsetY = offset.Y;

            Polyline poly = (Polyline)_ent;

            Ver2019.AxisArcGridClass gAxisArcGrid = new Ver2019.AxisArcGridClass();

            // Only the first grip's type is tested, yet the loop below casts every element, so the
            // collection is expected to hold only these grid grips.
            AxisArcGridGripClass gripAA = grips[0] as AxisArcGridGripClass;
            if (gripAA != null)
            {
                // The grid is read from the xdata again on every move call, so each change made
                // here must be written back with XDataUpdate to persist.
                if ((XDataClass.IsEntHasXData(poly, XDataClass.XDataKeyAxisArcGrid) && (gAxisArcGrid = new Ver2019.AxisArcGridClass(XDataClass.XDataRead<AxisArcGridClass>(poly.ObjectId))).Correct) && poly.NumberOfVertices > 1)
                {
                    gAxisArcGrid.UpdateCoords(poly);

                    // Radius of the outermost radial entry, used as the far end of the reference
                    // line in the stretch cases.
                    double rMax = gAxisArcGrid.GridRadial.Last().Offset;
                    foreach (AxisArcGridGripClass _grip in grips)
                    {
                        AxisArcGridGripClass grip = _grip;
                        switch (grip.PointType)
                        {
                            case GripTypeEnum.Point1:
                                // Both base vertices shift by the same vector, so every grip
                                // derived from StartPoint and EndPoint follows; the xdata is not
                                // rewritten here.
                                poly.SetPointAt(0, SupportClass.Point3dTo2d(poly.GetPoint3dAt(0) + offset));
                                poly.SetPointAt(1, SupportClass.Point3dTo2d(poly.GetPoint3dAt(1) + offset));
                                break;
                            case GripTypeEnum.OffsetStart:
                                foreach (Ver2019.AxisArcGridClass.AxisGridClass gridPolar in gAxisArcGrid.GridPolar)
                                {
                                    // Rebuilds the stretch-start position of each axis and
                                    // compares only X and Y exactly with the picked grip, so any
                                    // change to the formula in GetGripPoints must be copied here.
                                    Point3d grip1 = SupportClass.Point3dIncrease(poly.StartPoint, -gridPolar.EndOffset * gAxisArcGrid.Scale, 0, 0);
                                    grip1 = grip1.TransformBy(Matrix3d.Rotation(gridPolar.Offset * Math.PI / 180, Vector3d.ZAxis, poly.StartPoint));
                                    if (new Point2d(grip1.X, grip1.Y) == new Point2d(grip.GripPoint.X, grip.GripPoint.Y))
                                    {
                                        // line1 runs along the axis from behind the start to past
                                        // the outer radius; line2 starts at pt2 and points along
                                        // the drag, so only its direction and length matter below.
                                        Point3d pt1 = new Point3d(poly.StartPoint.X - gridPolar.EndOffset, poly.StartPoint.Y, 0);
                                        Point3d pt2 = new Point3d(poly.StartPoint.X + rMax + gridPolar.StartOffset, poly.StartPoint.Y, 0);
                                        Line line1 = new Line(pt1, pt2);
                                        line1.TransformBy(Matrix3d.Rotation(gridPolar.Offset * Math.PI / 180, Vector3d.ZAxis, poly.StartPoint));
                                        Line line2 = new Line(pt2, pt2 + offset);
                                        // Decides shrink or grow from the drag direction against
                                        // the axis. Example: axis angle 0, drag of length 4 at 45
                                        // degrees, Scale 2: the angle lies inside (-1.5π, π/2), so
                                        // EndOffset drops by 2.
                                        if (line2.Angle > line1.Angle - Math.PI * 1.5 && line2.Angle < line1.Angle + Math.PI / 2)
                                        {
                                            // EndOffset is stored unscaled, so the length is divided
                                            // by Scale, as in the OffsetEnd case below.
                                            gridPolar.EndOffset -= line2.Length / gAxisArcGrid.Scale;
                                        }
                                        else
                                        {
                                            gridPolar.EndOffset += line2.Length / gAxisArcGrid.Scale;
                                        }

                                        // Clamped so the extension never turns negative; break
                                        // stops after the first matching axis.
                                        if (gridPolar.EndOffset < 0) gridPolar.EndOffset = 0;
                                        XDataClass.XDataUpdate(ref poly, gAxisArcGrid);
                                        break;
                                    }
                                }
                                break;
                            case GripTypeEnum.OffsetEnd:
                                foreach (Ver2019.AxisArcGridClass.AxisGridClass gridPolar in gAxisArcGrid.GridPolar)
                                {
                                    Point3d grip1 = SupportClass.Point3dIncrease(poly.EndPoint, (gridPolar.StartOffset + gAxisArcGrid.Style.DimOffset + gAxisArcGrid.Style.DimStep) * gAxisArcGrid.Scale, 0, 0);
                                    grip1 = grip1.TransformBy(Matrix3d.Rotation(gridPolar.Offset * Math.PI / 180, Vector3d.ZAxis, poly.StartPoint));
                                    // Unlike the start case this compares full 3D points, so the Z
                                    // of the rebuilt point must equal the grip's.
                                    if (grip1 == grip.GripPoint)
                                    {
                                        Point3d pt1 = new Point3d(poly.StartPoint.X - gridPolar.EndOffset, poly.StartPoint.Y, 0);
                                        Point3d pt2 = new Point3d(poly.StartPoint.X + rMax + gridPolar.StartOffset, poly.StartPoint.Y, 0);
                                        Line line1 = new Line(pt1, pt2);
                                        line1.TransformBy(Matrix3d.Rotation(gridPolar.Offset * Math.PI / 180, Vector3d.ZAxis, poly.StartPoint));
                                        Line line2 = new Line(pt2, pt2 + offset);
                                        if (line2.Angle > line1.Angle - Math.PI * 1.5 && line2.Angle < line1.Angle + Math.PI / 2)
                                        {
                                            // Inside the window the extension past the outer
                                            // radius grows by the drag length over Scale.
                                            gridPolar.StartOffset += line2.Length / gAxisArcGrid.Scale;
                                        }
                                        else
                                        {
                                            gridPolar.StartOffset -= line2.Length / gAxisArcGrid.Scale;
                                        }

                                        if (gridPolar.StartOffset < 0) gridPolar.StartOffset = 0;
                                        XDataClass.XDataUpdate(ref poly, gAxisArcGrid);
                                        break;
                                    }
                                }

                                // Runs even after the polar loop matched, and shifts a matching
                                // radial entry's StartOffset by the raw Y offset with no Scale,
                                // clamped at 0.
                                foreach (Ver2019.AxisArcGridClass.AxisGridClass gridPolar in gAxisArcGrid.GridRadial)
                                {
                                    if (gridPolar.EndPoint == grip.GripPoint)
                                    {
                                        gridPolar.StartOffset -= offsetY;
                                        if (gridPolar.StartOffset < 0) gridPolar.StartOffset = 0;
                                        XDataClass.XDataUpdate(ref poly, gAxisArcGrid);
                                        break;
                                    }
                                }

                                break;
                            case GripTypeEnum.MainMid:
                                // An index loop, because the first axis is treated differently
                                // from the rest.
                                for (int i = 0; i < gAxisArcGrid.GridPolar.Count; i++)
                                {
                                    Point3d gripMid;
                                    if (gAxisArcGrid.GridRadial.Count == 1) gripMid = new Point3d(poly.StartPoint.X + 30, poly.StartPoint.Y, 0);
                                    else gripMid = new Point3d(poly.StartPoint.X + gAxisArcGrid.GridRadial[0].Offset / 2, poly.StartPoint.Y, 0);
                                    gripMid = gripMid.TransformBy(Matrix3d.Rotation(gAxisArcGrid.GridPolar[i].Offset * Math.PI / 180, Vector3d.ZAxis, poly.StartPoint));

                                    if (gripMid == grip.GripPoint)
                                    {
                                        // The new axis direction is the angle from the start point
                                        // to where the grip was dragged; Line.Angle is in radians
                                        // from 0 to 2π, so the degrees below run from 0 to 360.
                                        Line line = new Line(poly.StartPoint, grip.GripPoint + offset);
                                        if (i == 0)
                                        {
                                            gAxisArcGrid.GridPolar[i].Step = line.Angle * 180 / Math.PI;
                                            gAxisArcGrid.GridPolar[i].Offset = line.Angle * 180 / Math.PI;
                                        }
                                        else
                                        {
                                            // Step becomes the old Offset minus the new angle.
                                            // Example: Offset 90 dragged to 60 degrees gives Step
                                            // 30 and Offset 60; the first axis instead stores the
                                            // new angle in both.
                                            double stepNew = gAxisArcGrid.GridPolar[i].Offset - line.Angle * 180 / Math.PI;
                                            gAxisArcGrid.GridPolar[i].Step = stepNew;
                                            gAxisArcGrid.GridPolar[i].Offset = line.Angle * 180 / Math.PI;
                                        }
                                        XDataClass.XDataUpdate(ref poly, gAxisArcGrid);
                                        break;
                                    }
                                }
                                break;
                            case GripTypeEnum.MainMidVert:
                                // No change is made for this grip type.
                                break;
                        }
                    }
                }
            }
            else
            {
                // Grips not of the grid type go to the default polyline handling.
                base.MoveGripPointsAt(_ent, grips, offset, bitFlags);
            }
        }
    }
}
