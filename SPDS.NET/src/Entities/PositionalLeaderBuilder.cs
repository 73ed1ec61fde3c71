/*
 * Builds the AutoCAD geometry for a positional leader. It draws a leader segment from the first
 * two vertices of the given polyline, with an arrowhead at its start, and two text lines above and
 * below a horizontal shelf at the segment's end. Optional extra leader segments meet at that same
 * shelf joint. The constructor settles the scale factor, then GetEntities creates each entity in
 * memory, appends it to the inherited _ents list, passes the list to SetEntitiesProps and returns
 * it. Both text widths are measured before anything is placed, because they decide where each line
 * starts and how long the shelf is.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Geometry;

namespace SPDS.NET.Entities
{
    /// <summary>
    /// Turns a PositionalLeaderClass settings object into drawable entities; _ent, _ents, _cf and
    /// Scale are not declared in this class and come from the BaseEntityBuilder hierarchy.
    /// </summary>
    public class PositionalLeaderBuilder : BaseEntityBuilder<PositionalLeaderClass>
    {
        /// <summary>
        /// _cf is the incoming factor times the entity's own UserScale, and for annotative entities
        /// it is also multiplied by the drawing's overall scale. Example: cf 1, UserScale 2 and
        /// overall scale 50 give 100 when Anno is true, or 2 when it is false.
        /// </summary>
        public PositionalLeaderBuilder(PositionalLeaderClass ent, double cf) : base(ent, cf)
        {
            _cf = cf * ent.UserScale;

            if (ent.Anno)
            {
                _cf *= SupportClass.GetOverallScale();
            }
        }

        /// <summary>
        /// Needs a polyline with at least two vertices: vertex 0 is the arrow tip and vertex 1 is
        /// the joint where the shelf and all extra leaders meet; any further vertices are not read.
        /// </summary>
        public List<Entity> GetEntities(Polyline pline)
        {
            // Despite the names, offsetX and offsetY are both horizontal shifts from the joint,
            // offsetX for the first text line and offsetY for the second; they stay 0 when
            // TextAlignment matches none of the cases below.
            double offsetX = 0;
            double offsetY = 0;
            // OffsetHorizontal is the gap between the joint and the text and between the text and
            // the shelf's far end, OffsetVertical the gap between the shelf and each text line;
            // all three are scaled to drawing units.
            double offsetHOR = _ent.Style.OffsetHorizontal*Scale;
            double offsetVER = _ent.Style.OffsetVertical * Scale;
            double offsetHOR2 = _ent.Style.OffsetHorizontal * Scale;
            
            // Divisor for the half-width of the triangular heads: half-width = ArrowSize / fi45 *
            // Scale. Example: ArrowSize 3 and Scale 1 give a head 3 long and about 0.53 wide on
            // each side of the leader.
            double fi45 = 5.67128181;
            // TextRotation is stored in degrees; flowAng is the same angle in radians and is used
            // to turn the texts and the shelf about the joint.
            double flowAng = _ent.TextRotation * Math.PI / 180;
            // A two-vertex copy of the first segment, so the arrow code can use StartPoint and
            // EndPoint even when pline has more vertices; this segment is itself one of the
            // returned entities.
            Polyline flowpline = new Polyline();
            flowpline.AddVertexAt(0, pline.GetPoint2dAt(0), 0, 0, 0);
            flowpline.AddVertexAt(1, pline.GetPoint2dAt(1), 0, 0, 0);
            _ents.Add(flowpline);



            // Head length in drawing units; every head below is sized from it.
            double arrowSize = _ent.ArrowSize * Scale;
            //стрелочка
            using (Line l = new Line(flowpline.StartPoint, flowpline.EndPoint))
            {
                // Heads are built in a local frame pointing along +X from the tip, then rotated
                // about the tip by l.Angle so they lie along the segment toward the joint. The
                // temporary Line is only used to read Length and Angle and is disposed at the end
                // of the using block.
                double lineLength = l.Length;
                // A head is drawn only when the segment is long enough: more than 1.5 × arrowSize
                // for the triangle types, more than 0.7 × arrowSize for Point and Angle, while
                // Resection is always drawn. Example: arrowSize 3 and a segment of 4 skip an Arrow
                // (needs above 4.5) but draw a Point (needs above 2.1).
                switch (_ent.ArrowType)
                {
                    // A right triangle with its tip at the start point, one side along the leader
                    // and the other side raised to one side only; it is drawn as an outline and
                    // then filled by a SOLID hatch over the same corners.
                    case ArrowEnum.HalfArrow:
                        if (lineLength > arrowSize * 1.5)
                        {
                            Polyline pl = new Polyline();
                            pl.AddVertexAt(0, SupportClass.Point3DTo2D(flowpline.StartPoint), 0, 0, 0);
                            pl.AddVertexAt(1, new Autodesk.AutoCAD.Geometry.Point2d(flowpline.StartPoint.X + arrowSize, flowpline.StartPoint.Y + _ent.ArrowSize / fi45 * Scale), 0, 0, 0);
                            pl.AddVertexAt(2, new Autodesk.AutoCAD.Geometry.Point2d(flowpline.StartPoint.X + arrowSize, flowpline.StartPoint.Y), 0, 0, 0);
                            pl.TransformBy(Matrix3d.Rotation(l.Angle, Vector3d.ZAxis, flowpline.StartPoint));
                            pl.Closed = true;
                            _ents.Add(pl);//отрисовка стрелочек вариант 2
                            // The hatch boundary repeats the first vertex at the end so the loop
                            // closes; the zero bulges keep every edge straight.
                            Point2dCollection pointsForHatching = new Point2dCollection();
                            for (int i = 0; i < pl.NumberOfVertices; i++)
                            {
                                pointsForHatching.Add(pl.GetPoint2dAt(i));
                            }
                            pointsForHatching.Add(pl.GetPoint2dAt(0));
                            DoubleCollection bulgedc = new DoubleCollection() { 0, 0, 0 };
                            Hatch hatch = new Hatch();
                            hatch.PatternScale = 1.0;
                            hatch.SetHatchPattern(HatchPatternType.PreDefined, "SOLID");
                            hatch.AppendLoop(HatchLoopTypes.Default, pointsForHatching, bulgedc);
                            _ents.Add(hatch);  
                        }
                        break;
                    // A diamond whose four corners are arrowSize/2 from the tip; because it is
                    // symmetric it gets no rotation.
                    case ArrowEnum.Point:
                        if (lineLength > arrowSize * 0.7)
                        {
                            Polyline pl2 = new Polyline();
                            pl2.AddVertexAt(0, new Autodesk.AutoCAD.Geometry.Point2d(flowpline.StartPoint.X + arrowSize / 2, flowpline.StartPoint.Y), 0, 0, 0);
                            pl2.AddVertexAt(1, new Autodesk.AutoCAD.Geometry.Point2d(flowpline.StartPoint.X, flowpline.StartPoint.Y + arrowSize / 2), 0, 0, 0);
                            pl2.AddVertexAt(2, new Autodesk.AutoCAD.Geometry.Point2d(flowpline.StartPoint.X - arrowSize / 2, flowpline.StartPoint.Y), 0, 0, 0);
                            pl2.AddVertexAt(3, new Autodesk.AutoCAD.Geometry.Point2d(flowpline.StartPoint.X, flowpline.StartPoint.Y - arrowSize / 2), 0, 0, 0);
                            pl2.Closed = true;
                            _ents.Add(pl2);
                            Point2dCollection pointsForHatching2 = new Point2dCollection();
                            for (int i = 0; i < pl2.NumberOfVertices; i++)
                            {
                                pointsForHatching2.Add(pl2.GetPoint2dAt(i));
                            }
                            pointsForHatching2.Add(pl2.GetPoint2dAt(0));
                            // A bulge of 0.4143 is about tan(22.5°), the bulge of a 90° arc, so
                            // each hatch edge becomes a quarter circle and the fill is a disc of
                            // radius arrowSize/2 while the outline polyline stays a diamond.
                            DoubleCollection bulgedc2 = new DoubleCollection() { 0.4143, 0.4143, 0.4143, 0.4143 };
                            Hatch hatch2 = new Hatch();
                            hatch2.PatternScale = 1.0;
                            hatch2.SetHatchPattern(HatchPatternType.PreDefined, "SOLID");
                            hatch2.AppendLoop(HatchLoopTypes.Default, pointsForHatching2, bulgedc2);
                            _ents.Add(hatch2);
                            
                        }
                        break;
                    // A slash through the tip: each end is sin(45°)·arrowSize/2 away on both axes,
                    // so the slash is arrowSize long at 45° to the leader after rotation, drawn
                    // with width 0.3 × Scale. Example: arrowSize 2 puts the ends at about ±0.707
                    // in X and Y.
                    case ArrowEnum.Resection:
                        Polyline pl3 = new Polyline();
                        pl3.AddVertexAt(0, new Autodesk.AutoCAD.Geometry.Point2d(flowpline.StartPoint.X + Math.Sin(Math.PI * 0.25) * arrowSize / 2, flowpline.StartPoint.Y + Math.Sin(Math.PI * 0.25) * arrowSize / 2), 0, 0, 0);
                        pl3.AddVertexAt(1, new Autodesk.AutoCAD.Geometry.Point2d(flowpline.StartPoint.X - Math.Sin(Math.PI * 0.25) * arrowSize / 2, flowpline.StartPoint.Y - Math.Sin(Math.PI * 0.25) * arrowSize / 2), 0, 0, 0);
                        pl3.SetStartWidthAt(0, 0.3 * Scale);
                        pl3.SetEndWidthAt(0, 0.3 * Scale);
                        pl3.TransformBy(Matrix3d.Rotation(l.Angle, Vector3d.ZAxis, flowpline.StartPoint));
                        _ents.Add(pl3);// отрисовка стрелочек вариант 3
                        break; 
                    // An open chevron whose legs reach arrowSize/2 back along and arrowSize/2
                    // across the leader, giving a right angle at the tip.
                    case ArrowEnum.Angle:
                        if (lineLength > arrowSize * 0.7)
                        {
                            Polyline pl4 = new Polyline();
                            pl4.AddVertexAt(0, new Autodesk.AutoCAD.Geometry.Point2d(flowpline.StartPoint.X + arrowSize / 2, flowpline.StartPoint.Y + arrowSize / 2), 0, 0, 0);
                            pl4.AddVertexAt(1, SupportClass.Point3DTo2D(flowpline.StartPoint), 0, 0, 0);
                            pl4.AddVertexAt(2, new Autodesk.AutoCAD.Geometry.Point2d(flowpline.StartPoint.X + arrowSize / 2, flowpline.StartPoint.Y - arrowSize / 2), 0, 0, 0);
                            pl4.TransformBy(Matrix3d.Rotation(l.Angle, Vector3d.ZAxis, flowpline.StartPoint));
                            pl4.Closed = false;
                            _ents.Add(pl4);
                        }
                        break;
                    // An isosceles triangle with its tip at the start and its base arrowSize back
                    // along the leader, filled with a SOLID hatch like HalfArrow.
                    case ArrowEnum.Arrow:
                        if (lineLength > arrowSize * 1.5)
                        {
                            Polyline pl5 = new Polyline();
                            pl5.AddVertexAt(0, SupportClass.Point3DTo2D(flowpline.StartPoint), 0, 0, 0);
                            pl5.AddVertexAt(1, new Autodesk.AutoCAD.Geometry.Point2d(flowpline.StartPoint.X + arrowSize, flowpline.StartPoint.Y + _ent.ArrowSize / fi45 * Scale), 0, 0, 0);
                            pl5.AddVertexAt(2, new Autodesk.AutoCAD.Geometry.Point2d(flowpline.StartPoint.X + arrowSize, flowpline.StartPoint.Y - _ent.ArrowSize / fi45 * Scale), 0, 0, 0);
                            pl5.Closed = true;
                            pl5.TransformBy(Matrix3d.Rotation(l.Angle, Vector3d.ZAxis, flowpline.StartPoint));
                            _ents.Add(pl5);
                            Point2dCollection pointsForHatching5 = new Point2dCollection();
                            for (int i = 0; i < pl5.NumberOfVertices; i++)
                            {
                                pointsForHatching5.Add(pl5.GetPoint2dAt(i));
                            }
                            pointsForHatching5.Add(pl5.GetPoint2dAt(0));
                            DoubleCollection bulgedc5 = new DoubleCollection() { 0, 0, 0 };
                            Hatch hatch5 = new Hatch();
                            hatch5.PatternScale = 1.0;
                            hatch5.SetHatchPattern(HatchPatternType.PreDefined, "SOLID");
                            hatch5.AppendLoop(HatchLoopTypes.Default, pointsForHatching5, bulgedc5);
                            _ents.Add(hatch5);
                        }
                        break;
                    // The same sides as Arrow but as an open two-leg polyline with the tip as the
                    // middle vertex and no fill.
                    case ArrowEnum.OpenArrow:
                        if (lineLength > arrowSize * 1.5)
                        {
                            Polyline pl6 = new Polyline();
                            pl6.AddVertexAt(0, new Autodesk.AutoCAD.Geometry.Point2d(flowpline.StartPoint.X + arrowSize, flowpline.StartPoint.Y + _ent.ArrowSize / fi45 * Scale), 0, 0, 0);
                            pl6.AddVertexAt(1, SupportClass.Point3DTo2D(flowpline.StartPoint), 0, 0, 0);
                            pl6.AddVertexAt(2, new Autodesk.AutoCAD.Geometry.Point2d(flowpline.StartPoint.X + arrowSize, flowpline.StartPoint.Y - _ent.ArrowSize / fi45 * Scale), 0, 0, 0);
                            pl6.Closed = false;
                            pl6.TransformBy(Matrix3d.Rotation(l.Angle, Vector3d.ZAxis, flowpline.StartPoint));
                            _ents.Add(pl6);
                        }
                        break;
                    // The same vertices as OpenArrow but closed, which gives an outlined triangle
                    // without a hatch.
                    case ArrowEnum.CloseArrow:
                        if (lineLength > arrowSize * 1.5)
                        {
                            Polyline pl6 = new Polyline();
                            pl6.AddVertexAt(0, new Autodesk.AutoCAD.Geometry.Point2d(flowpline.StartPoint.X + arrowSize, flowpline.StartPoint.Y + _ent.ArrowSize / fi45 * Scale), 0, 0, 0);
                            pl6.AddVertexAt(1, SupportClass.Point3DTo2D(flowpline.StartPoint), 0, 0, 0);
                            pl6.AddVertexAt(2, new Autodesk.AutoCAD.Geometry.Point2d(flowpline.StartPoint.X + arrowSize, flowpline.StartPoint.Y - _ent.ArrowSize / fi45 * Scale), 0, 0, 0);
                            pl6.Closed = true;
                            pl6.TransformBy(Matrix3d.Rotation(l.Angle, Vector3d.ZAxis, flowpline.StartPoint));
                            _ents.Add(pl6);
                        }
                        break; 
                    // No head; only the bare segment is kept.
                    case ArrowEnum.None:
                        break;
                }
            }


            // An empty Text1 is replaced by the string "null" before measuring, and its width is
            // counted as 0 below, as it is when Text1 itself is "null", so the line takes no room
            // on the shelf.
            DBText txt1 = new DBText();
            txt1.TextString = _ent.Text1.Length == 0 ? "null" : _ent.Text1;
            txt1.Height = _ent.TextProps.Height * Scale;
            txt1.Rotation = _ent.TextProps.Rotation;
            SupportClass.GetTextStyleIDFromHandle(_ent.TextProps, txt1);
            // The width is the X span of the extents, read while the text still has no position;
            // only the difference MaxPoint.X − MinPoint.X is used.
            Point3d txt1p1 = txt1.GeometricExtents.MaxPoint;
            Point3d txt1p2 = txt1.GeometricExtents.MinPoint;
            double wTxt1 = txt1p1.X - txt1p2.X;//длина текста 1
            if (_ent.Text1 == "null" || _ent.Text1 == "")
            {
                wTxt1 = 0;
            }
            // The second line follows the same rule; its extents also supply its height, which is
            // needed to hang it below the shelf.
            DBText txt2 = new DBText();
            txt2.TextString = _ent.Text2.Length == 0 ? "null" : _ent.Text2;
            txt2.Height = _ent.TextProps2.Height * Scale;
            txt2.Rotation = _ent.TextProps2.Rotation;
            SupportClass.GetTextStyleIDFromHandle(_ent.TextProps2, txt2);
            Point3d txt2p1 = txt2.GeometricExtents.MaxPoint;
            Point3d txt2p2 = txt2.GeometricExtents.MinPoint;
            double wTxt2 = txt2p1.X - txt2p2.X;//длина текста 2
            if (_ent.Text2 == "null" || _ent.Text2 == "")
            {
                wTxt2 = 0;
            }

            // The longer line sets the shelf length and is the reference for the alignment
            // offsets.
            double wTxtMax = Math.Max(wTxt1, wTxt2);//макс длина текста строки
            // Only Rigth puts the text on the right of the joint; any other orientation goes to
            // the mirrored default branch. Example for Rigth: offsetHOR 1, wTxt1 10 and wTxt2 6
            // give a shelf of 12; Left starts both lines at 1, Center at 1 and 3 (both centred on
            // 6), Rigth at 1 and 5 (both ending at 11).
            switch (_ent.Orientation)
            {
                case OrientationSideEnum.Rigth:
                    switch (_ent.TextAlignment)
                    {
                        case AlignmentSideEnum.Left:
                            offsetX = offsetHOR;
                            offsetY = offsetHOR;
                            break;
                        case AlignmentSideEnum.Center:
                            offsetX = (wTxtMax-wTxt1 + offsetHOR + offsetHOR) / 2;
                            offsetY = (wTxtMax - wTxt2 + offsetHOR + offsetHOR) / 2;
                            break;
                        case AlignmentSideEnum.Rigth:
                            offsetX = offsetHOR + wTxtMax - wTxt1;
                            offsetY = offsetHOR + wTxtMax - wTxt2;
                            break;
                        default:
                            break;
                    }
                    break;
                // The same layout mirrored with negative offsets: with the numbers above the shelf
                // runs to −12; Left starts both lines at −11, Center at −11 and −9 (centred on
                // −6), Rigth at −11 and −7 (both ending at −1).
                default:
                    switch (_ent.TextAlignment)
                    {
                        case AlignmentSideEnum.Left:
                            offsetX = -offsetHOR2 - wTxtMax;
                            offsetY = -offsetHOR2 - wTxtMax;
                            break;
                        case AlignmentSideEnum.Center:
                            offsetX = -(wTxtMax + offsetHOR + offsetHOR2)/2 - wTxt1/2;
                            offsetY = -(wTxtMax + offsetHOR + offsetHOR2)/2 - wTxt2/2;
                            break;
                        case AlignmentSideEnum.Rigth:
                            offsetX = -offsetHOR - wTxt1;
                            offsetY = -offsetHOR - wTxt2;
                            break;
                        default:
                            break;
                    }
                    break;
            }

            txt1.Position = new Point3d(flowpline.EndPoint.X + offsetX, flowpline.EndPoint.Y + offsetVER, flowpline.EndPoint.Z);
            txt2.Position = new Point3d(flowpline.EndPoint.X + offsetY, flowpline.EndPoint.Y - offsetVER - (txt2p1.Y - txt2p2.Y), flowpline.EndPoint.Z);
            // Both texts then turn about the joint, by flowAng on the right and by 2π − flowAng
            // (that is −flowAng) on the left. Example: 30° tilts a right-hand layout to 30° and a
            // left-hand one to 150°, its mirror image.
            switch (_ent.Orientation)
            {
                case OrientationSideEnum.Rigth:
                    txt1.TransformBy(Matrix3d.Rotation(flowAng, Vector3d.ZAxis, flowpline.GetPoint3dAt(1)));
                    txt2.TransformBy(Matrix3d.Rotation(flowAng, Vector3d.ZAxis, flowpline.GetPoint3dAt(1)));
                    break;
                default:
                    txt1.TransformBy(Matrix3d.Rotation(Math.PI * 2 - flowAng, Vector3d.ZAxis, flowpline.GetPoint3dAt(1)));
                    txt2.TransformBy(Matrix3d.Rotation(Math.PI * 2 - flowAng, Vector3d.ZAxis, flowpline.GetPoint3dAt(1)));
                    break;
            }
            _ents.Add(txt1);
            _ents.Add(txt2);

            // The shelf starts at the joint and reaches offsetHOR + wTxtMax + offsetHOR2 in the
            // chosen direction. It gets the same rotation as the texts so it stays under them; it
            // has to come after the offsets, since its length uses the measured widths.
            Polyline pl0 = new Polyline(2);
            pl0.AddVertexAt(0, pline.GetPoint2dAt(1), 0, 0, 0);
            switch (_ent.Orientation)
            {
                case OrientationSideEnum.Rigth:
                    pl0.AddVertexAt(1, new Autodesk.AutoCAD.Geometry.Point2d(flowpline.GetPoint2dAt(1).X + offsetHOR + wTxtMax + offsetHOR2, flowpline.GetPoint2dAt(1).Y), 0, 0, 0);
                    pl0.TransformBy(Matrix3d.Rotation(flowAng, Vector3d.ZAxis, flowpline.GetPoint3dAt(1)));
                    break;
                default:
                    pl0.AddVertexAt(1, new Autodesk.AutoCAD.Geometry.Point2d(flowpline.GetPoint2dAt(1).X - offsetHOR - wTxtMax - offsetHOR2, flowpline.GetPoint2dAt(1).Y), 0, 0, 0);
                    pl0.TransformBy(Matrix3d.Rotation(Math.PI * 2 - flowAng, Vector3d.ZAxis, flowpline.GetPoint3dAt(1)));
                    break;
            }
            _ents.Add(pl0);


            // Each ArrowPoints entry is an offset from the joint. It yields a segment from joint +
            // offset back to the joint, with a head at the outer end following the same length
            // thresholds and shapes as the main leader. Example: joint (10,5) and entry (−4,−3)
            // give a segment from (6,2) to (10,5).
            Point2d connectionPoint = pline.GetPoint2dAt(1);
            foreach (Vector2d i in _ent.ArrowPoints)
            {
                Polyline pl = new Polyline(2);
                pl.AddVertexAt(0, connectionPoint + new Vector2d(i.X, i.Y), 0, 0, 0);
                pl.AddVertexAt(1, connectionPoint, 0, 0, 0);
                _ents.Add(pl);

                //стрелочка
                using (Line l = new Line(pl.StartPoint, pl.EndPoint))
                {
                    // Recomputed from the same inputs, so it has the same value as the main
                    // leader's arrowSize.
                    arrowSize = _ent.ArrowSize * Scale;
                    double lineLength = l.Length;
                    // ArrowEnum.None matches no case here, so such segments get no head.
                    switch (_ent.ArrowType)
                    {
                        // Same right-triangle head with a solid fill as on the main leader,
                        // anchored at this segment's outer end and rotated along it.
                        case ArrowEnum.HalfArrow:
                            if (lineLength > arrowSize * 1.5)
                            {
                                Polyline plIn = new Polyline();
                                plIn.AddVertexAt(0, SupportClass.Point3DTo2D(pl.StartPoint), 0, 0, 0);
                                plIn.AddVertexAt(1, new Autodesk.AutoCAD.Geometry.Point2d(pl.StartPoint.X + arrowSize, pl.StartPoint.Y + _ent.ArrowSize / fi45 * Scale), 0, 0, 0);
                                plIn.AddVertexAt(2, new Autodesk.AutoCAD.Geometry.Point2d(pl.StartPoint.X + arrowSize, pl.StartPoint.Y), 0, 0, 0);
                                plIn.TransformBy(Matrix3d.Rotation(l.Angle, Vector3d.ZAxis, pl.StartPoint));
                                _ents.Add(plIn);//отрисовка стрелочек вариант 2
                                Point2dCollection pointsForHatching = new Point2dCollection();
                                for (int i2 = 0; i2 < plIn.NumberOfVertices; i2++)
                                {
                                    pointsForHatching.Add(plIn.GetPoint2dAt(i2));
                                }
                                pointsForHatching.Add(plIn.GetPoint2dAt(0));
                                DoubleCollection bulgedc = new DoubleCollection() { 0, 0, 0 };
                                Hatch hatch = new Hatch();
                                hatch.PatternScale = 1.0;
                                hatch.SetHatchPattern(HatchPatternType.PreDefined, "SOLID");
                                hatch.AppendLoop(HatchLoopTypes.Default, pointsForHatching, bulgedc);
                                _ents.Add(hatch);
                            }
                            break;
                        // Diamond outline with a disc-shaped hatch of radius arrowSize/2, centred
                        // on the outer end; it is not rotated.
                        case ArrowEnum.Point:
                            if (lineLength > arrowSize * 0.7)
                            {
                                Polyline plIn2 = new Polyline();
                                plIn2.AddVertexAt(0, new Autodesk.AutoCAD.Geometry.Point2d(pl.StartPoint.X + arrowSize / 2, pl.StartPoint.Y), 0, 0, 0);
                                plIn2.AddVertexAt(1, new Autodesk.AutoCAD.Geometry.Point2d(pl.StartPoint.X, pl.StartPoint.Y + arrowSize / 2), 0, 0, 0);
                                plIn2.AddVertexAt(2, new Autodesk.AutoCAD.Geometry.Point2d(pl.StartPoint.X - arrowSize / 2, pl.StartPoint.Y), 0, 0, 0);
                                plIn2.AddVertexAt(3, new Autodesk.AutoCAD.Geometry.Point2d(pl.StartPoint.X, pl.StartPoint.Y - arrowSize / 2), 0, 0, 0);
                                _ents.Add(plIn2);
                                Point2dCollection pointsForHatching2 = new Point2dCollection();
                                for (int i2 = 0; i2 < plIn2.NumberOfVertices; i2++)
                                {
                                    pointsForHatching2.Add(plIn2.GetPoint2dAt(i2));
                                }
                                pointsForHatching2.Add(plIn2.GetPoint2dAt(0));
                                DoubleCollection bulgedc2 = new DoubleCollection() { 0.4143, 0.4143, 0.4143, 0.4143 };
                                Hatch hatch2 = new Hatch();
                                hatch2.PatternScale = 1.0;
                                hatch2.SetHatchPattern(HatchPatternType.PreDefined, "SOLID");
                                hatch2.AppendLoop(HatchLoopTypes.Default, pointsForHatching2, bulgedc2);
                                _ents.Add(hatch2);

                            }
                            break;
                        // Slash of length arrowSize at 45° to this segment, width 0.3 × Scale,
                        // drawn whatever the segment length.
                        case ArrowEnum.Resection:
                            Polyline plIn3 = new Polyline();
                            plIn3.AddVertexAt(0, new Autodesk.AutoCAD.Geometry.Point2d(pl.StartPoint.X + Math.Sin(Math.PI * 0.25) * arrowSize / 2, pl.StartPoint.Y + Math.Sin(Math.PI * 0.25) * arrowSize / 2), 0, 0, 0);
                            plIn3.AddVertexAt(1, new Autodesk.AutoCAD.Geometry.Point2d(pl.StartPoint.X - Math.Sin(Math.PI * 0.25) * arrowSize / 2, pl.StartPoint.Y - Math.Sin(Math.PI * 0.25) * arrowSize / 2), 0, 0, 0);
                            plIn3.SetStartWidthAt(0, 0.3 * Scale);
                            plIn3.SetEndWidthAt(0, 0.3 * Scale);
                            plIn3.TransformBy(Matrix3d.Rotation(l.Angle, Vector3d.ZAxis, pl.StartPoint));
                            _ents.Add(plIn3);// отрисовка стрелочек вариант 3
                            break;
                        // Open right-angled chevron at the outer end, turned to follow this
                        // segment.
                        case ArrowEnum.Angle:
                            if (lineLength > arrowSize * 0.7)
                            {
                                Polyline plIn4 = new Polyline();
                                plIn4.AddVertexAt(0, new Autodesk.AutoCAD.Geometry.Point2d(pl.StartPoint.X + arrowSize / 2, pl.StartPoint.Y + arrowSize / 2), 0, 0, 0);
                                plIn4.AddVertexAt(1, SupportClass.Point3DTo2D(pl.StartPoint), 0, 0, 0);
                                plIn4.AddVertexAt(2, new Autodesk.AutoCAD.Geometry.Point2d(pl.StartPoint.X + arrowSize / 2, pl.StartPoint.Y - arrowSize / 2), 0, 0, 0);
                                plIn4.TransformBy(Matrix3d.Rotation(l.Angle, Vector3d.ZAxis, pl.StartPoint));
                                plIn4.Closed = false;
                                _ents.Add(plIn4);
                            }
                            break;
                        // Filled isosceles triangle, tip at the outer end, base arrowSize back
                        // toward the joint.
                        case ArrowEnum.Arrow:
                            if (lineLength > arrowSize * 1.5)
                            {
                                Polyline plIn5 = new Polyline();
                                plIn5.AddVertexAt(0, SupportClass.Point3DTo2D(pl.StartPoint), 0, 0, 0);
                                plIn5.AddVertexAt(1, new Autodesk.AutoCAD.Geometry.Point2d(pl.StartPoint.X + arrowSize, pl.StartPoint.Y + _ent.ArrowSize / fi45 * Scale), 0, 0, 0);
                                plIn5.AddVertexAt(2, new Autodesk.AutoCAD.Geometry.Point2d(pl.StartPoint.X + arrowSize, pl.StartPoint.Y - _ent.ArrowSize / fi45 * Scale), 0, 0, 0);
                                plIn5.Closed = true;
                                plIn5.TransformBy(Matrix3d.Rotation(l.Angle, Vector3d.ZAxis, pl.StartPoint));
                                _ents.Add(plIn5);
                                Point2dCollection pointsForHatching5 = new Point2dCollection();
                                for (int i2 = 0; i2 < plIn5.NumberOfVertices; i2++)
                                {
                                    pointsForHatching5.Add(plIn5.GetPoint2dAt(i2));
                                }
                                pointsForHatching5.Add(plIn5.GetPoint2dAt(0));
                                DoubleCollection bulgedc5 = new DoubleCollection() { 0, 0, 0 };
                                Hatch hatch5 = new Hatch();
                                hatch5.PatternScale = 1.0;
                                hatch5.SetHatchPattern(HatchPatternType.PreDefined, "SOLID");
                                hatch5.AppendLoop(HatchLoopTypes.Default, pointsForHatching5, bulgedc5);
                                _ents.Add(hatch5);
                            }
                            break;
                        // Two-leg open head with the tip as the middle vertex and no fill.
                        case ArrowEnum.OpenArrow:
                            if (lineLength > arrowSize * 1.5)
                            {
                                Polyline plIn6 = new Polyline();
                                plIn6.AddVertexAt(0, new Autodesk.AutoCAD.Geometry.Point2d(pl.StartPoint.X + arrowSize, pl.StartPoint.Y + _ent.ArrowSize / fi45 * Scale), 0, 0, 0);
                                plIn6.AddVertexAt(1, SupportClass.Point3DTo2D(pl.StartPoint), 0, 0, 0);
                                plIn6.AddVertexAt(2, new Autodesk.AutoCAD.Geometry.Point2d(pl.StartPoint.X + arrowSize, pl.StartPoint.Y - _ent.ArrowSize / fi45 * Scale), 0, 0, 0);
                                plIn6.Closed = false;
                                plIn6.TransformBy(Matrix3d.Rotation(l.Angle, Vector3d.ZAxis, pl.StartPoint));
                                _ents.Add(plIn6);
                            }
                            break;
                        // Closed outline triangle on the same vertices as OpenArrow, without a
                        // hatch.
                        case ArrowEnum.CloseArrow:
                            if (lineLength > arrowSize * 1.5)
                            {
                                Polyline plIn6 = new Polyline();
                                plIn6.AddVertexAt(0, new Autodesk.AutoCAD.Geometry.Point2d(pl.StartPoint.X + arrowSize, pl.StartPoint.Y + _ent.ArrowSize / fi45 * Scale), 0, 0, 0);
                                plIn6.AddVertexAt(1, SupportClass.Point3DTo2D(pl.StartPoint), 0, 0, 0);
                                plIn6.AddVertexAt(2, new Autodesk.AutoCAD.Geometry.Point2d(pl.StartPoint.X + arrowSize, pl.StartPoint.Y - _ent.ArrowSize / fi45 * Scale), 0, 0, 0);
                                plIn6.Closed = true;
                                plIn6.TransformBy(Matrix3d.Rotation(l.Angle, Vector3d.ZAxis, pl.StartPoint));
                                _ents.Add(plIn6);
                            }
                            break;                            
                    }
                }
            }
            // SetEntitiesProps runs once, after every entity has been appended, including the
            // extra leaders, and it is given the original pline rather than flowpline, together
            // with the entity's style.
            SetEntitiesProps(pline, _ent.Style);
            // Returns the builder's own _ents list, not a copy, holding the entities in creation
            // order: segment, head, both texts, shelf, then each extra segment with its head.
            return _ents;
        }



    }
}
