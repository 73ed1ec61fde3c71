/*
 * Builds the drawing entities for a DeadJointClass annotation from a two-point polyline. A leader
 * runs between the two points, with a chosen arrowhead at its first point and a marker at its
 * midpoint, and labels sit along it. From the second point a horizontal extension carries the
 * designation text, optional subsidiary signs, roughness-style tick marks and their texts.
 * GetEntities places these items left to right when the leader runs rightwards and mirrors them
 * when it runs leftwards. It measures each text with GetTextSize to work out the extension's
 * length and every position on it. All entities go into the _ents list inherited from the base
 * builder, which is returned after SetEntitiesProps is called with the source polyline and style.
 */
using System;
using System.Collections.Generic;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Geometry;
using Math = System.Math;

namespace SPDS.NET.Entities
{
    /// <summary>
    /// Specialises BaseEntityBuilder for DeadJointClass; _ent, _ents, Scale, _cf and
    /// SetEntitiesProps are not declared here and come from the base, and Scale multiplies every
    /// drawn size below.
    /// </summary>
    public class DeadJointBuilder : BaseEntityBuilder<DeadJointClass>
    {
        /// <summary>
        /// Recomputes _cf after the base constructor: the passed factor times the entity's
        /// UserScale, and for annotative entities (Anno true) also times SupportClass's overall
        /// scale. Example: cf 1, UserScale 2 and overall scale 50 give _cf 100; with Anno false it
        /// stays 2.
        /// </summary>
        public DeadJointBuilder(DeadJointClass ent, double cf) : base (ent, cf)
        {
            _cf = cf * ent.UserScale;
            if (ent.Anno)
                _cf *= SupportClass.GetOverallScale();
        }

        /// <summary>
        /// Reads only vertices 0 and 1 of pline_, so the polyline needs at least two vertices and
        /// any further ones are ignored. Entities are appended to the inherited _ents list, and
        /// that same list is returned.
        /// </summary>
        public List<Entity> GetEntities(Polyline pline_)
        {
            Point2d pointStart = pline_.GetPoint2dAt(0);
            Point2d pointEnd = pline_.GetPoint2dAt(1);

            Point3d point3DStart = pline_.GetPoint3dAt(0);
            Point3d point3DEnd = pline_.GetPoint3dAt(1);

            Point3d radP1DE = default(Point3d), radP2DE = default(Point3d);

            double heightDE, widthDE;
            double widthDEmax;

            // mirror is -1 when the end point lies left of the start point and +1 otherwise (equal
            // X counts as rightward); it flips the extension direction and the label placement.
            int mirror = 1;
            if (pointStart.X > pointEnd.X)
                mirror = -1;

            // pl starts as a copy of the two leader points; a third vertex is appended at the very
            // end, once the extension's full width is known, turning it into leader plus
            // horizontal extension.
            Polyline pl = new Polyline(2);

            pl.AddVertexAt(0, pointStart, 0, 0, 0);
            pl.AddVertexAt(1, pointEnd, 0, 0, 0);
        
            // Added first, so the leader polyline comes before every other entity in the returned
            // list.
            _ents.Add(pl);

            // _coff is the extra distance between the midpoint marker and the midpoint labels; the
            // ObjectType switch sets it, and it stays 0 for values outside 1 to 5.
            double _coff = 0;
            Point3d circleLocation;
            double angleLocation, angleZ, radiusCircle;

            // Temporary Line objects are used only to read the direction angle and midpoint and
            // are disposed at once; angleLocation points from start to end.
            using (Line l = new Line(point3DStart, point3DEnd))
            {
                angleLocation = l.Angle;
                circleLocation = l.GetMidPoint3D();
            }
            // angleZ is the reverse direction, pi away from angleLocation, and is used to rotate
            // the labels of a leftward leader about its end point.
            using (Line l = new Line(point3DEnd, point3DStart))
            {
                angleZ = l.Angle;

            }

            // Radius of the end circle; the same amount is added to the extension width when
            // Closed is set.
            radiusCircle = 2 * Scale;

            // Closed draws a circle centred on the leader's end point, where the leader meets the
            // horizontal extension.
            if (_ent.Closed)
            {
                _ents.Add(new Circle(point3DEnd, Vector3d.ZAxis, radiusCircle));
            }

            // Mounting adds an unrotated polyline from the end point straight up 5*Scale and then
            // 3*Scale to the left; it does not turn with the leader or flip with mirror.
            if (_ent.Mounting)
            {
                Polyline plineMounting = new Polyline();
                plineMounting.AddVertexAt(0, pointEnd, 0, 0, 0);
                plineMounting.AddVertexAt(1, pointEnd.Point2dIncrease(0, 5 * Scale), 0, 0, 0);
                plineMounting.AddVertexAt(2, pointEnd.Point2dIncrease(-3 * Scale, 5 * Scale), 0, 0, 0);
                _ents.Add(plineMounting);
            }

            SubsidiarySignEnum iSubSigInternal;
            // Divisor for an arrowhead's half-width. Example: ArrowSize 3 and Scale 1 give a head
            // 3 long that spans 3 / 5.67128181 ≈ 0.53 on each side of the axis.
            double _diagonalHatch = 5.67128181;
            // Each arrowhead is drawn in a frame where the leader runs along +X from pl.StartPoint
            // and is then rotated by angleLocation about that point, so the head opens back along
            // the leader; the symmetric Point shape is not rotated.
            switch (_ent.ArrowType)
            {
                // One-sided head: a right triangle with its tip at the start point and its base
                // ArrowSize*Scale back along the axis on one side only, filled by a SOLID hatch.
                case ArrowEnum.HalfArrow:
                    Polyline arrowHalf = new Polyline();
                    arrowHalf.AddVertexAt(0, pl.StartPoint.Point3DTo2D(), 0, 0, 0);
                    arrowHalf.AddVertexAt(1, new Point2d(pl.StartPoint.X + _ent.ArrowSize * Scale, pl.StartPoint.Y + _ent.ArrowSize / _diagonalHatch * Scale), 0, 0, 0);
                    arrowHalf.AddVertexAt(2, new Point2d(pl.StartPoint.X + _ent.ArrowSize * Scale, pl.StartPoint.Y), 0, 0, 0);
                    arrowHalf.TransformBy(Matrix3d.Rotation(angleLocation, Vector3d.ZAxis, pl.StartPoint));
                    
                    _ents.Add(arrowHalf);

                    // The hatch boundary copies the three vertices and repeats the first, closing
                    // the loop for AppendLoop.
                    Point2dCollection vHlfCol = new Point2dCollection();
                    for (int iHlf = 0; iHlf < arrowHalf.NumberOfVertices; iHlf++)
                    {
                        vHlfCol.Add(arrowHalf.GetPoint2dAt(iHlf));
                    }
                    vHlfCol.Add(arrowHalf.GetPoint2dAt(0));
                    // One zero bulge per boundary edge keeps all three hatch edges straight.
                    var bulgeHlf = new DoubleCollection();
                    bulgeHlf.Add(0);
                    bulgeHlf.Add(0);
                    bulgeHlf.Add(0);
                    DoubleCollection _bulge = bulgeHlf;
                    Hatch hatcf = new Hatch();
                    hatcf.PatternScale = 1;
                    hatcf.SetHatchPattern(HatchPatternType.PreDefined, "SOLID");
                    hatcf.AppendLoop(HatchLoopTypes.Default, vHlfCol, _bulge);
                    _ents.Add(hatcf);
                    break;
                // Four points half of ArrowSize*Scale around the start point form a diamond. The
                // hatch boundary gives each edge bulge 0.4143 (about tan 22.5°), which turns each
                // edge into a quarter arc, so the fill is a disc of radius ArrowSize*Scale/2.
                case ArrowEnum.Point:
                    Polyline arrowPoint = new Polyline();
                    arrowPoint.AddVertexAt(0, new Point2d(pl.StartPoint.X + _ent.ArrowSize * Scale / 2, pl.StartPoint.Y), 0, 0, 0);
                    arrowPoint.AddVertexAt(1, new Point2d(pl.StartPoint.X, pl.StartPoint.Y + _ent.ArrowSize * Scale / 2), 0, 0, 0);
                    arrowPoint.AddVertexAt(2, new Point2d(pl.StartPoint.X - _ent.ArrowSize * Scale / 2, pl.StartPoint.Y), 0, 0, 0);
                    arrowPoint.AddVertexAt(3, new Point2d(pl.StartPoint.X, pl.StartPoint.Y - _ent.ArrowSize * Scale / 2), 0, 0, 0);
                    _ents.Add(arrowPoint);

                    Point2dCollection vPoint = new Point2dCollection();
                    for (int i = 0; i < arrowPoint.NumberOfVertices; i++)
                    {
                        vPoint.Add(arrowPoint.GetPoint2dAt(i));
                    }
                    vPoint.Add(arrowPoint.GetPoint2dAt(0));
                    var bulgePoint = new DoubleCollection();
                    bulgePoint.Add(0.4143);
                    bulgePoint.Add(0.4143);
                    bulgePoint.Add(0.4143);
                    bulgePoint.Add(0.4143);
                    _bulge = bulgePoint;
                    Hatch hat = new Hatch();
                    hat.PatternScale = 1;
                    hat.SetHatchPattern(HatchPatternType.PreDefined, "SOLID");
                    hat.AppendLoop(HatchLoopTypes.Default, vPoint, _bulge);
                    _ents.Add(hat);
                    break;
                // A single stroke of length ArrowSize*Scale centred on the start point at 45° to
                // the leader (sin(pi/4) gives both components). It is drawn with constant width
                // 0.3*Scale and then rotated with the leader.
                case ArrowEnum.Resection:
                    Polyline arrowResection = new Polyline();
                    arrowResection.AddVertexAt(0, new Point2d(pl.StartPoint.X + Math.Sin(Math.PI / 4) * _ent.ArrowSize * Scale / 2, pl.StartPoint.Y + Math.Sin(Math.PI / 4) * _ent.ArrowSize * Scale / 2), 0, 0, 0);
                    arrowResection.AddVertexAt(1, new Point2d(pl.StartPoint.X - Math.Sin(Math.PI / 4) * _ent.ArrowSize * Scale / 2, pl.StartPoint.Y - Math.Sin(Math.PI / 4) * _ent.ArrowSize * Scale / 2), 0, 0, 0);
                    arrowResection.SetStartWidthAt(0, 0.3 * Scale);
                    arrowResection.SetEndWidthAt(0, 0.3 * Scale);
                    arrowResection.TransformBy(Matrix3d.Rotation(angleLocation, Vector3d.ZAxis, pl.StartPoint));
                    _ents.Add(arrowResection);
                    break;
                // Open V with its corner on the start point and arms reaching half of
                // ArrowSize*Scale forward and to each side, so the arms meet at a right angle.
                case ArrowEnum.Angle:
                    Polyline arrowAngle = new Polyline();
                    arrowAngle.AddVertexAt(0, new Point2d(pl.StartPoint.X + _ent.ArrowSize * Scale / 2, pl.StartPoint.Y + _ent.ArrowSize * Scale / 2), 0, 0, 0);
                    arrowAngle.AddVertexAt(1, pl.StartPoint.Point3DTo2D(), 0, 0, 0);
                    arrowAngle.AddVertexAt(2, new Point2d(pl.StartPoint.X + _ent.ArrowSize * Scale / 2, pl.StartPoint.Y - _ent.ArrowSize * Scale / 2), 0, 0, 0);
                    arrowAngle.Closed = false;
                    arrowAngle.TransformBy(Matrix3d.Rotation(angleLocation, Vector3d.ZAxis, pl.StartPoint));
                    _ents.Add(arrowAngle);
                    break;
                // Full triangle, symmetric about the axis, closed and filled with a SOLID hatch
                // built the same way as for HalfArrow.
                case ArrowEnum.Arrow:
                    Polyline arrowArrow = new Polyline();
                    arrowArrow.AddVertexAt(0, pl.StartPoint.Point3DTo2D(), 0, 0, 0);
                    arrowArrow.AddVertexAt(1, new Point2d(pl.StartPoint.X + _ent.ArrowSize * Scale, pl.StartPoint.Y + _ent.ArrowSize / _diagonalHatch * Scale), 0, 0, 0);
                    arrowArrow.AddVertexAt(2, new Point2d(pl.StartPoint.X + _ent.ArrowSize * Scale, pl.StartPoint.Y - _ent.ArrowSize / _diagonalHatch * Scale), 0, 0, 0);
                    arrowArrow.Closed = true;
                    arrowArrow.TransformBy(Matrix3d.Rotation(angleLocation, Vector3d.ZAxis, pl.StartPoint));

                    _ents.Add(arrowArrow);

                    Point2dCollection vCol = new Point2dCollection();
                    for (int i = 0; i < arrowArrow.NumberOfVertices; i++)
                    {
                        vCol.Add(arrowArrow.GetPoint2dAt(i));
                    }
                    vCol.Add(arrowArrow.GetPoint2dAt(0));
                    DoubleCollection bulge = new DoubleCollection();
                    bulge.Add(0);
                    bulge.Add(0);
                    bulge.Add(0);
                    _bulge = bulge;
                    Hatch hf = new Hatch();
                    hf.PatternScale = 1;
                    hf.SetHatchPattern(HatchPatternType.PreDefined, "SOLID");
                    hf.AppendLoop(HatchLoopTypes.Default, vCol, _bulge);
                    _ents.Add(hf);
                    break;
                // Same outline as Arrow but left open at the back and not hatched.
                case ArrowEnum.OpenArrow:
                    Polyline arrowOpenArrow = new Polyline();
                    arrowOpenArrow.AddVertexAt(0, new Point2d(pl.StartPoint.X + _ent.ArrowSize * Scale, pl.StartPoint.Y + _ent.ArrowSize / _diagonalHatch * Scale), 0, 0, 0);
                    arrowOpenArrow.AddVertexAt(1, pl.StartPoint.Point3DTo2D(), 0, 0, 0);
                    arrowOpenArrow.AddVertexAt(2, new Point2d(pl.StartPoint.X + _ent.ArrowSize * Scale, pl.StartPoint.Y - _ent.ArrowSize / _diagonalHatch * Scale), 0, 0, 0);
                    arrowOpenArrow.Closed = false;
                    arrowOpenArrow.TransformBy(Matrix3d.Rotation(angleLocation, Vector3d.ZAxis, pl.StartPoint));
                    _ents.Add(arrowOpenArrow);
                    break;
                // Same triangle as Arrow, closed but without a hatch.
                case ArrowEnum.CloseArrow:
                    Polyline arrowCloseArrow = new Polyline();
                    arrowCloseArrow.AddVertexAt(0, new Point2d(pl.StartPoint.X + _ent.ArrowSize * Scale, pl.StartPoint.Y + _ent.ArrowSize / _diagonalHatch * Scale), 0, 0, 0);
                    arrowCloseArrow.AddVertexAt(1, pl.StartPoint.Point3DTo2D(), 0, 0, 0);
                    arrowCloseArrow.AddVertexAt(2, new Point2d(pl.StartPoint.X + _ent.ArrowSize * Scale, pl.StartPoint.Y - _ent.ArrowSize / _diagonalHatch * Scale), 0, 0, 0);
                    arrowCloseArrow.Closed = true;
                    arrowCloseArrow.TransformBy(Matrix3d.Rotation(angleLocation, Vector3d.ZAxis, pl.StartPoint));
                    _ents.Add(arrowCloseArrow);
                    break;
                case ArrowEnum.None:
                    break;
            }


            // Constant line width shared by the midpoint markers and the roughness ticks.
            double widthScale = 0.25 * Scale;

            // Each marker is drawn unrotated around the leader midpoint and then rotated with the
            // leader. Each case also sets _coff so the midpoint labels clear the marker: types 2
            // and 3 reach 3*Scale past the midpoint and so add that to OffsetHorizontal.
            // ObjectType 0 draws no marker; instead it enables the extra fields of the extension
            // text further down.
            switch (_ent.ObjectType)
            {
                case 1:  // внутренний
                    Polyline plineInternal = new Polyline();
                    // Bulge 1 on the first vertex turns this 6*Scale segment across the leader
                    // into a half circle.
                    plineInternal.AddVertexAt(0, circleLocation.Point2dIncrease(0, 3 * Scale), 1, widthScale, widthScale);
                    plineInternal.AddVertexAt(1, circleLocation.Point2dIncrease(0, -3 * Scale), 0, widthScale, widthScale);
                    plineInternal.TransformBy(Matrix3d.Rotation(angleLocation, Vector3d.ZAxis, circleLocation));
                    _ents.Add(plineInternal);
                    _coff = _ent.Style.OffsetHorizontal * Scale;
                    break;
                // A straight 6*Scale bar across the leader at the midpoint.
                case 2: //ВНЕШНИЙ
                    Polyline plineExternal = new Polyline();
                    plineExternal.AddVertexAt(0, circleLocation.Point2dIncrease(0, 3 * Scale), 0, widthScale, widthScale);
                    plineExternal.AddVertexAt(1, circleLocation.Point2dIncrease(0, -3 * Scale), 0, widthScale, widthScale);
                    plineExternal.TransformBy(Matrix3d.Rotation(angleLocation, Vector3d.ZAxis, circleLocation));
                    _ents.Add(plineExternal);

                    // A chevron with its point on the midpoint and arms reaching 3*Scale forward
                    // and to each side.
                    Polyline pline = new Polyline();
                    pline.AddVertexAt(0, circleLocation.Point2dIncrease(3 * Scale, 3 * Scale), 0, widthScale, widthScale);
                    pline.AddVertexAt(1, circleLocation.Point3DTo2D(), 0, widthScale, widthScale);
                    pline.AddVertexAt(2, circleLocation.Point2dIncrease(3 * Scale, -3 * Scale), 0, widthScale, widthScale);
                    pline.TransformBy(Matrix3d.Rotation(angleLocation, Vector3d.ZAxis, circleLocation));
                    _ents.Add(pline);
                    _coff = 3 * Scale + _ent.Style.OffsetHorizontal * Scale;
                    break;
                case 3:  //КОНЦЕВОЙ
                    // A zigzag through the four corners of a 6*Scale square centred on the
                    // midpoint.
                    Polyline plineEnd = new Polyline();
                    plineEnd.AddVertexAt(0, circleLocation.Point2dIncrease(-3 * Scale, -3 * Scale), 0, widthScale, widthScale);
                    plineEnd.AddVertexAt(1, circleLocation.Point2dIncrease(-3 * Scale, 3 * Scale), 0, widthScale, widthScale);
                    plineEnd.AddVertexAt(2, circleLocation.Point2dIncrease(3 * Scale, -3 * Scale), 0, widthScale, widthScale);
                    plineEnd.AddVertexAt(3, circleLocation.Point2dIncrease(3 * Scale, 3 * Scale), 0, widthScale, widthScale);
                    plineEnd.TransformBy(Matrix3d.Rotation(angleLocation, Vector3d.ZAxis, circleLocation));
                    _ents.Add(plineEnd);
                    _coff = 3 * Scale + _ent.Style.OffsetHorizontal * Scale;
                    break;
                case 4:  // Начальный 
                    // A bracket shape: a bar across the midpoint with short arms turning back
                    // toward the start.
                    Polyline plineBegin = new Polyline();
                    plineBegin.AddVertexAt(0, circleLocation.Point2dIncrease(-3 * Scale, -3 * Scale), 0, widthScale, widthScale);
                    plineBegin.AddVertexAt(1, circleLocation.Point2dIncrease(0, -3 * Scale), 0, widthScale, widthScale);
                    plineBegin.AddVertexAt(2, circleLocation.Point2dIncrease(0, 3 * Scale), 0, widthScale, widthScale);
                    plineBegin.AddVertexAt(3, circleLocation.Point2dIncrease(-3 * Scale, 3 * Scale), 0, widthScale, widthScale);
                    plineBegin.TransformBy(Matrix3d.Rotation(angleLocation, Vector3d.ZAxis, circleLocation));
                    _ents.Add(plineBegin);
                    _coff = _ent.Style.OffsetHorizontal * Scale;
                    break;
                case 5:  //Монтажный
                    // A chevron with its point on the midpoint and arms 2.6*Scale back and
                    // 1.5*Scale to each side, about 30° either side of the leader.
                    Polyline plineMontage = new Polyline();
                    plineMontage.AddVertexAt(0, circleLocation.Point2dIncrease(-2.6 * Scale, -1.5 * Scale), 0, widthScale, widthScale);
                    plineMontage.AddVertexAt(1, circleLocation.Point2dIncrease(0, 0), 0, widthScale, widthScale);
                    plineMontage.AddVertexAt(2, circleLocation.Point2dIncrease(-2.6 * Scale, 1.5 * Scale), 0, widthScale, widthScale);
                    plineMontage.TransformBy(Matrix3d.Rotation(angleLocation, Vector3d.ZAxis, circleLocation));
                    _ents.Add(plineMontage);
                    _coff = _ent.Style.OffsetHorizontal * Scale;
                    break;
            }

            // Label above the midpoint: Count followed by "№" and Number. Example: Count "2" and
            // Number "5" give "2№5", and Number alone gives "№5". When both are empty only "№" is
            // shown, so the text is never empty.
            DBText mtextTextInternal = new DBText();
            SupportClass.GetTextStyleIDFromHandle(_ent.TextProps1, mtextTextInternal);
            mtextTextInternal.Height = _ent.TextProps1.Height * Scale;
            mtextTextInternal.TextString = "";
            if (!string.IsNullOrEmpty(_ent.Count))
                mtextTextInternal.TextString = _ent.Count;
            if (!string.IsNullOrEmpty(_ent.Number))
                mtextTextInternal.TextString += "№" + _ent.Number;
            if (string.IsNullOrEmpty(mtextTextInternal.TextString))
                mtextTextInternal.TextString = "№";

            Extents3d ext = mtextTextInternal.GeometricExtents;
            Point3d min = ext.MinPoint;
            Point3d max = ext.MaxPoint;
            // widthInternal, the label's measured width, is used to place its right edge when the
            // leader is mirrored.
            double widthInternal = Math.Abs(max.X - min.X);

            // Label below the midpoint, showing Category, or the literal "null" when Category is
            // null.
            DBText mtextCategory = new DBText();
            SupportClass.GetTextStyleIDFromHandle(_ent.TextProps1, mtextCategory);
            mtextCategory.Height = _ent.TextProps1.Height * Scale;
            mtextCategory.TextString = "null";
            if (_ent.Category != null) 
                mtextCategory.TextString = _ent.Category;
            if (mtextCategory.TextString != "")
            {
                ext = mtextCategory.GeometricExtents;
                min = ext.MinPoint;
                max = ext.MaxPoint;
                // heightDE is used to drop the category label below the leader by its own height
                // plus OffsetVertical.
                heightDE = Math.Abs(max.Y - min.Y);
                widthDE = Math.Abs(max.X - min.X);
            }
            else
            {
                heightDE = Math.Abs(max.Y - 0);
                widthDE = Math.Abs(max.X - 0);
            }

            // pl.Length is read before the third vertex is added, so it is the leader length
            // alone. For a rightward leader both labels are placed in an unrotated frame from the
            // start point and then rotated by angleLocation. Example: a 20-unit leader with _coff
            // 1 puts the labels' left edges 11 units along it.
            if (mirror == 1)
            {
                radP1DE = SupportClass.Point3dIncrease(point3DStart, (pl.Length / 2) + _coff * mirror, _ent.Style.OffsetVertical * Scale, 0);
                mtextTextInternal.Position = radP1DE;
                mtextTextInternal.TransformBy(Matrix3d.Rotation(angleLocation, Vector3d.ZAxis, point3DStart));
                radP2DE = SupportClass.Point3dIncrease(point3DStart, (pl.Length / 2) + _coff * mirror, -_ent.Style.OffsetVertical * Scale - heightDE, 0);
                mtextCategory.Position = radP2DE;
                mtextCategory.TransformBy(Matrix3d.Rotation(angleLocation, Vector3d.ZAxis, point3DStart));
            }
            else
            {
                // Mirrored, the frame runs from the end point back toward the start, and
                // subtracting each label's width keeps it on the end side of the midpoint, _coff
                // clear of it. Example: a 20-unit leader, a 4-wide label and _coff 1 give a label
                // spanning 5 to 9 from the end, with the midpoint at 10.
                radP1DE = SupportClass.Point3dIncrease(point3DEnd, (pl.Length / 2) - (widthInternal - _coff * mirror), _ent.Style.OffsetVertical * Scale, 0);
                mtextTextInternal.Position = radP1DE;
                mtextTextInternal.TransformBy(Matrix3d.Rotation(angleZ, Vector3d.ZAxis, point3DEnd));
                radP2DE = SupportClass.Point3dIncrease(point3DEnd, (pl.Length / 2) - (widthDE - _coff * mirror), -_ent.Style.OffsetVertical * Scale - heightDE, 0);
                mtextCategory.Position = radP2DE;
                mtextCategory.TransformBy(Matrix3d.Rotation(angleZ, Vector3d.ZAxis, point3DEnd));
            }

            _ents.Add(mtextTextInternal);
            _ents.Add(mtextCategory);

            // Designation text for the extension: GOST, then for ObjectType 0 only the
            // Designation, WeldMethod, LegSize (with a private-use character before it) and
            // JointSize, each after "-". After that come a private-use character for Chain or
            // Chess JointKind, then Step. Example: GOST "A", Designation "B" and an empty
            // WeldMethod give "A-B".
            DBText mtextTypeWelded = new DBText();
            SupportClass.GetTextStyleIDFromHandle(_ent.TextProps1, mtextTypeWelded);
            mtextTypeWelded.Rotation = _ent.TextProps1.Rotation;
            mtextTypeWelded.Height = _ent.TextProps1.Height * Scale;
            mtextTypeWelded.TextString = "";

            if (_ent.GOST != null)
                mtextTypeWelded.TextString = _ent.GOST;

            if (_ent.ObjectType == 0)
            {
                if (!string.IsNullOrEmpty(_ent.Designation))
                    mtextTypeWelded.TextString += "-" + _ent.Designation;
                if (!string.IsNullOrEmpty(_ent.WeldMethod))
                    mtextTypeWelded.TextString += "-" + _ent.WeldMethod;
                if (!string.IsNullOrEmpty(_ent.LegSize))
                    mtextTypeWelded.TextString += "-\ue951" + _ent.LegSize;
                if (!string.IsNullOrEmpty(_ent.JointSize))
                    mtextTypeWelded.TextString += "-" + _ent.JointSize;
            }
            switch (_ent.JointKind)
            {
                case RoughnessSignEnum.Chain:
                    mtextTypeWelded.TextString += "\ue952";
                    break;
                case RoughnessSignEnum.Chess:
                    mtextTypeWelded.TextString += "\ue953";
                    break;
            }
            if (_ent.Step != null)
                mtextTypeWelded.TextString += _ent.Step;
            // When every part is empty the text becomes the literal "null".
            if (mtextTypeWelded.TextString == "")
                mtextTypeWelded.TextString = "null";
            if (mtextTypeWelded.TextString != "")
            {
                ext = mtextTypeWelded.GeometricExtents;
                min = ext.MinPoint;
                max = ext.MaxPoint;
                widthDEmax = Math.Abs(max.X - min.X);
            } 
            else
            {
                widthDEmax = Math.Abs(max.X - 0);
            }
            
            _ents.Add(mtextTypeWelded);

            // mtextExternal holds the sign drawn on the same side of the extension as the
            // designation text, and mtextInternal the sign on the opposite side; ExternalSide
            // decides which of SubSignExternal and SubSignInternal goes to each side. Each enum
            // keeps its own characters wherever it is drawn, and NoClosedContour uses the same
            // character for both. Values not listed leave the text null, so nothing is drawn.
            DBText mtextExternal = null;
            {
                if (_ent.ExternalSide)
                {
                    SubsidiarySignEnum iSubSigExternal = _ent.SubSignExternal;
                    switch (iSubSigExternal)
                    {
                        case SubsidiarySignEnum.CutEnforcement:
                            mtextExternal = new DBText(){ TextString = "\ue940" };
                            break;
                        case SubsidiarySignEnum.NoClosedContour:
                            mtextExternal = new DBText(){ TextString = "\ue942" };
                            break;
                        case SubsidiarySignEnum.SmoothTransition:
                            mtextExternal = new DBText(){ TextString = "\ue941" };
                            break;
                    }
                }
                else
                {
                    iSubSigInternal = _ent.SubSignInternal;
                    switch (iSubSigInternal)
                    {
                        case SubsidiarySignEnum.CutEnforcement:
                            mtextExternal = new DBText(){ TextString = "\ue943" };
                            break;
                        case SubsidiarySignEnum.NoClosedContour:
                            mtextExternal = new DBText() { TextString = "\ue942" };
                            break;
                        case SubsidiarySignEnum.SmoothTransition:
                            mtextExternal = new DBText(){ TextString = "\ue944" };
                            break;
                    }
                }
            }
            // Style, rotation and height are applied only to signs that exist; their positions are
            // set later, once the designation text's width is known.
            if (mtextExternal != null)
            {
                SupportClass.GetTextStyleIDFromHandle(_ent.TextProps1, mtextExternal);
                mtextExternal.Rotation = _ent.TextProps1.Rotation;
                mtextExternal.Height = _ent.TextProps1.Height * Scale;
                _ents.Add(mtextExternal);
            }

            // Mirror of the block above, for the sign on the side opposite the designation text.
            DBText mtextInternal = null;
            
            {
                if (_ent.ExternalSide)
                {
                    iSubSigInternal = _ent.SubSignInternal;
                    switch (iSubSigInternal)
                    {
                        case SubsidiarySignEnum.CutEnforcement:
                            mtextInternal = new DBText(){ TextString = "\ue943" };
                            break;
                        case SubsidiarySignEnum.NoClosedContour:
                            mtextInternal = new DBText(){ TextString = "\ue942" };
                            break;
                        case SubsidiarySignEnum.SmoothTransition:
                            mtextInternal = new DBText(){ TextString = "\ue944" };
                            break;
                    }
                }
                else
                {
                    SubsidiarySignEnum iSubSigExternal = _ent.SubSignExternal;
                    switch (iSubSigExternal)
                    {
                        case SubsidiarySignEnum.CutEnforcement:
                            mtextInternal = new DBText(){ TextString = "\ue940" };
                            break;
                        case SubsidiarySignEnum.NoClosedContour:
                            mtextInternal = new DBText(){ TextString = "\ue942" };
                            break;
                        case SubsidiarySignEnum.SmoothTransition:
                            mtextInternal = new DBText(){ TextString = "\ue941" };
                            break;
                    }
                }
            }
            if (mtextInternal != null)
            {
                SupportClass.GetTextStyleIDFromHandle(_ent.TextProps1, mtextInternal);
                mtextInternal.Rotation = _ent.TextProps1.Rotation;
                mtextInternal.Height = _ent.TextProps1.Height * Scale;
                _ents.Add(mtextInternal);
            }
            DBText mtextobjectExternal = null;
            DBText mtextobjectInternal = null;

            // Roughness texts are created only when the kind is nonzero and the text is not empty;
            // kinds 1 to 3 still draw their ticks below even when there is no text.
            if (_ent.RoughExternal != 0 && !string.IsNullOrEmpty(_ent.RoughExternalText))
            {
                mtextobjectExternal = new DBText();
                SupportClass.GetTextStyleIDFromHandle(_ent.TextProps1, mtextobjectExternal);
                mtextobjectExternal.Rotation = _ent.TextProps1.Rotation;
                mtextobjectExternal.Height = _ent.TextProps1.Height * Scale;
                mtextobjectExternal.TextString = _ent.RoughExternalText;
            }

            if (_ent.RoughInternal != 0 && !string.IsNullOrEmpty(_ent.RoughInternalText))
            {
                mtextobjectInternal = new DBText();
                SupportClass.GetTextStyleIDFromHandle(_ent.TextProps1, mtextobjectInternal);
                mtextobjectInternal.Rotation = _ent.TextProps1.Rotation;
                mtextobjectInternal.Height = _ent.TextProps1.Height * Scale;
                mtextobjectInternal.TextString = _ent.RoughInternalText;
            }

            // Measured sizes of the texts; a missing text gets a zero Size, so it adds nothing to
            // the widths and offsets that follow.
            System.Windows.Size sizeDWPole = GetTextSize(mtextTypeWelded);
            System.Windows.Size sizeDWU = mtextExternal == null ? new System.Windows.Size() : GetTextSize(mtextExternal);
            System.Windows.Size sizeDWL = mtextInternal == null ? new System.Windows.Size() : GetTextSize(mtextInternal);
            System.Windows.Size sizeTEXTWU = mtextobjectExternal == null ? new System.Windows.Size() : GetTextSize(mtextobjectExternal);
            System.Windows.Size sizeTextWL = mtextobjectInternal == null ? new System.Windows.Size() : GetTextSize(mtextobjectInternal);

            // width accumulates the extension's length: one OffsetHorizontal margin on each side
            // of the designation text, plus a margin and the wider subsidiary sign when either
            // exists. Example with OffsetHorizontal 1 and Scale 1: a 10-wide text and a 2-wide
            // sign give 2 + 10 + 1 + 2 = 15.
            double width = 2 * _ent.Style.OffsetHorizontal * Scale + sizeDWPole.Width;

            if (sizeDWU.Width > 0 || sizeDWL.Width > 0)
            {
                width += _ent.Style.OffsetHorizontal * Scale +
                           Math.Max(sizeDWU.Width, sizeDWL.Width);
            }

            // Room for both roughness marks. Each needs 2.02*Scale, or its text width less
            // 1.01*Scale when the text is wider than 3.03*Scale. Example with Scale 1: a 5-wide
            // text reserves 3.99 and a 2-wide text 2.02.
            if (_ent.RoughExternal > 0 && _ent.RoughInternal > 0)
            {
                double widthRoughU = sizeTEXTWU.Width > 3.03 * Scale ? sizeTEXTWU.Width - 1.01 * Scale : 2.02 * Scale;
                // On a leftward extension, an inner mark without a long text reserves an extra
                // 3*Scale.
                double widthRoughL = sizeTextWL.Width > 3.03 * Scale ? sizeTextWL.Width - 1.01 * Scale : 2.02 * Scale + (mirror < 0 ? 3*Scale : 0);

                width += _ent.Style.OffsetHorizontal * Scale + widthRoughU + widthRoughL;
            }
            else if (_ent.RoughExternal > 0 && _ent.RoughInternal == 0)
            {
                // Only the outer mark: 6.06*Scale, or the text width plus 3.03*Scale when the text
                // is wider than 3.03*Scale.
                width += _ent.Style.OffsetHorizontal * Scale;
                width += sizeTEXTWU.Width > 3.03 * Scale ?
                    sizeTEXTWU.Width + 3.03 * Scale : 6.06 * Scale;
            }
            else if (_ent.RoughExternal == 0 && _ent.RoughInternal > 0)
            {
                // Only the inner mark: a rightward extension always reserves 6.06*Scale. A
                // leftward one reserves the text width less 1.01*Scale plus 3*Scale for a long
                // text, else 6.06*Scale.
                width += _ent.Style.OffsetHorizontal * Scale;
                width += mirror > 0 ? 6.06 * Scale :
                    sizeTextWL.Width > 3.03 * Scale ? sizeTextWL.Width - 1.01 * Scale + (mirror < 0 ? 3*Scale : 0): 6.06 * Scale;
            }

            // xSDE is the running X offset from the end point to the next item on the extension;
            // it starts one margin in.
            double xSDE = _ent.Style.OffsetHorizontal * Scale;

            // Rightward, the end circle sits at the start of the extension, so both the width and
            // the first text shift by its radius.
            if (mirror > 0)
            {
                if (_ent.Closed)
                {
                    width += radiusCircle;
                    xSDE += radiusCircle;
                }
            }
            else if (mirror < 0)
            {
                // Leftward, the Mounting polyline's 3*Scale takes precedence over the circle
                // radius when widening the extension.
                if (_ent.Mounting)
                    width += 3 * Scale;
                else
                if (_ent.Closed)
                    width += radiusCircle;

                // Moving xSDE back by the full width puts the first item at the far left, so items
                // are still laid out left to right. Example: margin 1 and width 15 give xSDE -14.
                xSDE -= width;
            }

            Point3d insertRoughOtherSide = new Point3d();
            // The designation text sits OffsetVertical above the line when ExternalSide is set,
            // otherwise below it by the offset plus its own height; xSDE then moves past it.
            mtextTypeWelded.Position = _ent.ExternalSide ? new Point3d(pointEnd.X + xSDE, pointEnd.Y + _ent.Style.OffsetVertical * Scale, 0) :
                                                            new Point3d(pointEnd.X + xSDE, pointEnd.Y - _ent.Style.OffsetVertical * Scale - sizeDWPole.Height, 0);
            xSDE += sizeDWPole.Width;

            // Both signs are centred in a column as wide as the wider one.
            double maxWidthMark = Math.Max(sizeDWU.Width, sizeDWL.Width);

            if (mtextExternal != null || mtextInternal != null)
            {
                if (mtextExternal != null)
                {
                    double addToOffset = 0d;
                    // A sign below the line drops by an extra OffsetVertical when it shows the
                    // SubSignInternal SmoothTransition character.
                    if (!_ent.ExternalSide && _ent.SubSignInternal == SubsidiarySignEnum.SmoothTransition)
                    {
                        addToOffset = _ent.Style.OffsetVertical * Scale;
                    }

                    mtextExternal.Position = _ent.ExternalSide ? new Point3d(pointEnd.X + xSDE + maxWidthMark / 2 - sizeDWU.Width / 2, pointEnd.Y + _ent.Style.OffsetVertical * Scale, 0) :
                                                                new Point3d(pointEnd.X + xSDE + maxWidthMark / 2 - sizeDWU.Width / 2, pointEnd.Y - _ent.Style.OffsetVertical * Scale - addToOffset - sizeDWU.Height, 0);
                }

                if (mtextInternal != null)
                {
                    // Placed on the side opposite the designation text, with the same extra drop
                    // for the internal SmoothTransition sign when it falls below the line.
                    double addToOffset = 0d;
                    if (_ent.ExternalSide && _ent.SubSignInternal == SubsidiarySignEnum.SmoothTransition)
                    {
                        addToOffset = _ent.Style.OffsetVertical * Scale;
                    }
                    if (!_ent.ExternalSide && _ent.SubSignExternal == SubsidiarySignEnum.SmoothTransition)
                    {
                        addToOffset = _ent.Style.OffsetVertical * Scale;
                    }

                    mtextInternal.Position = _ent.ExternalSide ? new Point3d(pointEnd.X + xSDE + maxWidthMark / 2 - sizeDWL.Width / 2, pointEnd.Y - _ent.Style.OffsetVertical * Scale - addToOffset - sizeDWL.Height, 0) :
                                                                 new Point3d(pointEnd.X + xSDE + maxWidthMark / 2 - sizeDWL.Width / 2, pointEnd.Y + _ent.Style.OffsetVertical * Scale, 0);
                }

                // Moves past the sign column.
                xSDE += maxWidthMark;
            }

            // insertRoughOtherSide is the point on the extension line where the roughness ticks
            // meet. It lies a margin plus the outer mark's reserved width past the current
            // position, or a fixed 2.02*Scale past it when only the inner mark exists.
            if (_ent.RoughExternal > 0)
            {
                xSDE += _ent.Style.OffsetHorizontal * Scale + (sizeTEXTWU.Width > 3.03 * Scale ? sizeTEXTWU.Width - 1.01 * Scale : 2.02 * Scale);
                insertRoughOtherSide = new Point3d(pointEnd.X + xSDE, pointEnd.Y, 0);
            }
            else if (_ent.RoughInternal > 0)
            {
                xSDE += _ent.Style.OffsetHorizontal * Scale + 2.02 * Scale;
                insertRoughOtherSide = new Point3d(pointEnd.X + xSDE, pointEnd.Y, 0);
            }

            if (mtextobjectExternal != null)
            {
                // The outer text ends 1.01*Scale right of the meeting point and sits 5*Scale above
                // the line.
                mtextobjectExternal.Position = SupportClass.Point3dIncrease(insertRoughOtherSide, -(sizeTEXTWU.Width - 1.01 * Scale), 5 * Scale, 0);
                _ents.Add(mtextobjectExternal);
            }

            if (mtextobjectInternal != null)
            {
                // The inner text starts 1.01*Scale left of the meeting point and sits below the
                // line by its height plus (OffsetVertical + 3.5)*Scale.
                mtextobjectInternal.Position = SupportClass.Point3dIncrease(insertRoughOtherSide, -1.01 * Scale, -sizeTextWL.Height - (_ent.Style.OffsetVertical + 3.5) * Scale, 0);
                _ents.Add(mtextobjectInternal);
            }
            
            // Ticks above the line: a check shape from (-2.02, 3.5) down to the meeting point,
            // raised by the line width, then up to (4.04, 7). Kind 2 adds a bar across the short
            // arm at height 3.5. Kind 3 adds a circle of radius Scale centred 2.65*Scale above,
            // made of four quarter arcs (bulge -0.4142).
            Polyline neasTopLeft;
            switch (_ent.RoughExternal)
            {
                case 1:
                    neasTopLeft = new Polyline(3);
                    neasTopLeft.AddVertexAt(0, insertRoughOtherSide.Point2dIncrease(-2.02 * Scale, 3.5 * Scale), 0, widthScale, widthScale);
                    neasTopLeft.AddVertexAt(1, insertRoughOtherSide.Point2dIncrease(0, widthScale), 0, widthScale, widthScale);
                    neasTopLeft.AddVertexAt(2, insertRoughOtherSide.Point2dIncrease(4.04 * Scale, 7 * Scale), 0, widthScale, widthScale);
                    _ents.Add(neasTopLeft);
                    break;
                case 2:
                    neasTopLeft = new Polyline(4);
                    neasTopLeft.AddVertexAt(0, insertRoughOtherSide.Point2dIncrease(2.02 * Scale, 3.5 * Scale), 0, widthScale, widthScale);
                    neasTopLeft.AddVertexAt(1, insertRoughOtherSide.Point2dIncrease(-2.02 * Scale, 3.5 * Scale), 0, widthScale, widthScale);
                    neasTopLeft.AddVertexAt(2, insertRoughOtherSide.Point2dIncrease(0, widthScale), 0, widthScale, widthScale);
                    neasTopLeft.AddVertexAt(3, insertRoughOtherSide.Point2dIncrease(4.04 * Scale, 7 * Scale), 0, widthScale, widthScale);
                    _ents.Add(neasTopLeft);
                    break;
                case 3:
                    neasTopLeft = new Polyline(3);
                    neasTopLeft.AddVertexAt(0, insertRoughOtherSide.Point2dIncrease(-2.02 * Scale, 3.5 * Scale), 0, widthScale, widthScale);
                    neasTopLeft.AddVertexAt(1, insertRoughOtherSide.Point2dIncrease(0, widthScale), 0, widthScale, widthScale);
                    neasTopLeft.AddVertexAt(2, insertRoughOtherSide.Point2dIncrease(4.04 * Scale, 7 * Scale), 0, widthScale, widthScale);
                    _ents.Add(neasTopLeft);

                    Point3d insertCircle = SupportClass.Point3dIncrease(insertRoughOtherSide, 0, 2.65 * Scale, 0);
                    Polyline neasRoundIn = new Polyline(5);
                    neasRoundIn.AddVertexAt(0, insertCircle.Point2dIncrease(-Scale, 0), -0.4142, widthScale, widthScale);
                    neasRoundIn.AddVertexAt(1, insertCircle.Point2dIncrease(0, Scale), -0.4142, widthScale, widthScale);
                    neasRoundIn.AddVertexAt(2, insertCircle.Point2dIncrease(Scale, 0), -0.4142, widthScale, widthScale);
                    neasRoundIn.AddVertexAt(3, insertCircle.Point2dIncrease(0, -Scale), -0.4142, widthScale, widthScale);
                    neasRoundIn.AddVertexAt(4, insertCircle.Point2dIncrease(-Scale, 0), 0, widthScale, widthScale);
                    _ents.Add(neasRoundIn);
                    break;
            }
            // The same shapes turned through 180° below the line: kind 2's bar sits at -3.5, and
            // kind 3's circle is centred 2.65*Scale below.
            Polyline neasTopRight;
            switch (_ent.RoughInternal)
            {
                case 1:
                    neasTopRight = new Polyline(3);
                    neasTopRight.AddVertexAt(0, insertRoughOtherSide.Point2dIncrease(-4.04 * Scale, -7 * Scale), 0, widthScale, widthScale);
                    neasTopRight.AddVertexAt(1, insertRoughOtherSide.Point2dIncrease(0, -widthScale), 0, widthScale, widthScale);
                    neasTopRight.AddVertexAt(2, insertRoughOtherSide.Point2dIncrease(2.02 * Scale, -3.5 * Scale), 0, widthScale, widthScale);
                    _ents.Add(neasTopRight);
                    break;
                case 2:
                    neasTopRight = new Polyline(4);
                    neasTopRight.AddVertexAt(0, insertRoughOtherSide.Point2dIncrease(-4.04 * Scale, -7 * Scale), 0, widthScale, widthScale);
                    neasTopRight.AddVertexAt(1, insertRoughOtherSide.Point2dIncrease(0, -widthScale), 0, widthScale, widthScale);
                    neasTopRight.AddVertexAt(2, insertRoughOtherSide.Point2dIncrease(2.02 * Scale, -3.5 * Scale), 0, widthScale, widthScale);
                    neasTopRight.AddVertexAt(3, insertRoughOtherSide.Point2dIncrease(-2.02 * Scale, -3.5 * Scale), 0, widthScale, widthScale);
                    _ents.Add(neasTopRight);
                    break;
                case 3:
                    neasTopRight = new Polyline(3);
                    neasTopRight.AddVertexAt(0, insertRoughOtherSide.Point2dIncrease(-4.04 * Scale, -7 * Scale), 0, widthScale, widthScale);
                    neasTopRight.AddVertexAt(1, insertRoughOtherSide.Point2dIncrease(0, -widthScale), 0, widthScale, widthScale);
                    neasTopRight.AddVertexAt(2, insertRoughOtherSide.Point2dIncrease(2.02 * Scale, -3.5 * Scale), 0, widthScale, widthScale);
                    _ents.Add(neasTopRight);

                    Point3d insertCircle = SupportClass.Point3dIncrease(insertRoughOtherSide, 0, -2.65 * Scale, 0);
                    Polyline neasRoundOut = new Polyline(5);
                    neasRoundOut.AddVertexAt(0, insertCircle.Point2dIncrease(-Scale, 0), -0.4142, widthScale, widthScale);
                    neasRoundOut.AddVertexAt(1, insertCircle.Point2dIncrease(0, Scale), -0.4142, widthScale, widthScale);
                    neasRoundOut.AddVertexAt(2, insertCircle.Point2dIncrease(Scale, 0), -0.4142, widthScale, widthScale);
                    neasRoundOut.AddVertexAt(3, insertCircle.Point2dIncrease(0, -Scale), -0.4142, widthScale, widthScale);
                    neasRoundOut.AddVertexAt(4, insertCircle.Point2dIncrease(-Scale, 0), 0, widthScale, widthScale);
                    _ents.Add(neasRoundOut);
                    break;
            }

            // With width now known, the extension vertex is appended; it goes right for mirror 1
            // and left for -1.
            pl.AddVertexAt(2, pointEnd.Point2dIncrease(width * mirror, 0), 0, 0, 0);
            // Called only after every entity has been added to _ents.
            SetEntitiesProps(pline_, _ent.Style);      
            return _ents;
        }


        /// <summary>
        /// Size of the text's world-aligned GeometricExtents box. Only its width and height are
        /// used, so calling it before the text is positioned still gives usable sizes; for rotated
        /// text it is the box around the rotated text.
        /// </summary>
        private static System.Windows.Size GetTextSize(DBText entity)
        {
            Point3d minPoint = entity.GeometricExtents.MinPoint;
            Point3d maxPoint = entity.GeometricExtents.MaxPoint;
            return new System.Windows.Size(Math.Abs(maxPoint.X - minPoint.X), Math.Abs(maxPoint.Y - minPoint.Y));
        }
    }
}
