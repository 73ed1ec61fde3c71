/*
 * Turns a chain leader's stored settings and a host polyline into drawable AutoCAD entities, and
 * moves an existing leader to the other side. GetEntities copies the polyline's first two vertices
 * as the leader line and calls GetArrow for a head at its start and at each listed distance along
 * it. It then measures two single-line texts and places them above and below a horizontal shelf
 * whose length and text offsets depend on orientation and alignment. Every piece is appended to
 * the inherited _ents list, which SetEntitiesProps styles before it is returned.
 * ChangeOrientationSide edits the polyline in the drawing under a document lock, then flips the
 * settings and saves them to XData.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Geometry;
using Autodesk.AutoCAD.ApplicationServices;
using SPDS.NET.Helpers;
using ApplicationServices = Autodesk.AutoCAD.ApplicationServices;


namespace SPDS.NET.Entities
{
    /// <summary>
    /// Builds geometry for ChainLeaderClass settings; _ent and Scale come from the base builder.
    /// </summary>
    public class ChainLeaderBuilder : BaseEntityBuilder<ChainLeaderClass>
    {
        /// <summary>
        /// Divisor that turns an arrow's length into its half-width. For example, ArrowSize 3 at
        /// Scale 1 gives a half-width of about 0.529. It is shared by the HalfArrow, Arrow,
        /// OpenArrow and CloseArrow shapes, so changing it reshapes all four.
        /// </summary>
        private static double ArrowHalfAngleCotangent = 5.67128181;

        public ChainLeaderBuilder(ChainLeaderClass ent, double cf)
            : base(ent, cf)
        {
            // Replaces the value the base constructor stored with cf multiplied by the entity's
            // UserScale.
            _cf = cf*ent.UserScale;
            // Annotative leaders are multiplied further by the drawing's overall scale.
            if (ent.Anno) _cf *= SupportClass.GetOverallScale();
        }



        /// <summary>
        /// Mirrors the leader's end vertex about the vertical line through its start vertex, then
        /// flips the stored orientation and alignment and writes them back to the entity's XData.
        /// A leader already on the given side is left as it is.
        /// </summary>
        public void ChangeOrientationSide(ObjectId id, OrientationSideEnum side)
        {
            if (_ent.Orientation == side)
            {
                return;
            }
            // The lock makes writing to the active document possible from outside a command
            // context; the transaction below runs inside it.
            using (
                Application.DocumentManager.MdiActiveDocument.LockDocument(
                    ApplicationServices.DocumentLockMode.ProtectedAutoWrite, null, null, false))
            {
                using (OpenCloseTransaction trans = id.Database.TransactionManager.StartOpenCloseTransaction())
                {
                    
                    // Opens the leader polyline for read, even when it lies on a locked layer; the
                    // write comes later through UpgradeOpen.
                    Polyline pline = (Polyline) trans.GetObject(id, OpenMode.ForRead,false,true);
                    Point3d pt1 = pline.StartPoint;
                    Point3d pt2 = pline.EndPoint;
                    using (Line line = new Line(pt1,pt2))
                    {
                        // The temporary Line is used only to read the start-to-end direction and
                        // to rotate the new end point; it is disposed by the using block.
                        double angle = line.Angle;
                        // Both branches produce π minus the angle, wrapped into (0, 2π]. For
                        // example, 30° becomes 150°, and 240° becomes 360° − 60° = 300°, which
                        // mirrors the end point about the vertical line through the start.
                        if (angle < Math.PI)
                        {
                            angle = Math.PI - angle;
                        }
                        else
                        {
                            angle = 2*Math.PI - (angle - Math.PI);
                        }
                        // Resets the end point to lie along +X at the same length, so the rotation
                        // that follows sets the absolute direction rather than adding to the old
                        // one.
                        line.EndPoint = SupportClass.Point3dIncrease(line.StartPoint, line.Length, 0, 0);
                        line.TransformBy(Matrix3d.Rotation(angle, Vector3d.ZAxis, line.StartPoint));
                        using (new UpgradeOpen(pline))
                        {
                            // Vertex 1 receives the mirrored point, and its Z value is dropped for
                            // the 2D polyline.
                            pline.SetPointAt(1, SupportClass.Point3DTo2D(line.EndPoint));
                        }
                    }
                    trans.Commit();
                }
            }
            // The flip runs after the transaction commits.
            _ent.Orientation = (_ent.Orientation == OrientationSideEnum.Left) ? OrientationSideEnum.Rigth : OrientationSideEnum.Left;
            // Center alignment reads the same on either side, so only Left and Right alignments
            // are swapped.
            if (_ent.TextAlignment != AlignmentSideEnum.Center)
            {
                _ent.TextAlignment = (_ent.TextAlignment == AlignmentSideEnum.Left) ? AlignmentSideEnum.Rigth : AlignmentSideEnum.Left;
            }

            // Persists the flipped orientation and alignment on the drawing object, so the stored
            // settings match the moved vertex.
            XDataClass.XDataUpdate<ChainLeaderClass>(id, _ent);

        }

        /// <summary>
        /// Appends an arrowhead with its tip at pt to _ents. Each shape is drawn pointing along +X
        /// from pt, and most are then rotated by angle about pt so the head follows the leader
        /// direction. The shape is chosen by the entity's ArrowType.
        /// </summary>
        void GetArrow(Point3d pt, double angle, ArrowEnum arrowType)
        {
            switch (_ent.ArrowType)
            {
                   
                // One-sided triangle made of the tip, a point above the far end and the far end on
                // the axis, filled by a solid hatch of the same outline.
                case ArrowEnum.HalfArrow:
                    Polyline polyline = new Polyline();
                    polyline.AddVertexAt(0, SupportClass.Point3DTo2D(pt), 0, 0, 0);
                    polyline.AddVertexAt(1, new Point2d(pt.X + _ent.ArrowSize*Scale, pt.Y + _ent.ArrowSize/ArrowHalfAngleCotangent*Scale), 0, 0, 0);
                    polyline.AddVertexAt(2, new Point2d(pt.X + _ent.ArrowSize*Scale, pt.Y), 0, 0, 0);
                    polyline.TransformBy(Matrix3d.Rotation(angle ,Vector3d.ZAxis, pt));
                    _ents.Add(polyline);
                    // The hatch boundary repeats the first vertex at the end to close the loop,
                    // because the polyline itself is not marked Closed.
                    Point2dCollection pts = new Point2dCollection();
                    for (int i = 0; i < polyline.NumberOfVertices; i++)
                    {
                        pts.Add(polyline.GetPoint2dAt(i));
                    }
                    pts.Add(polyline.GetPoint2dAt(0));
                    // Zero bulges keep all the hatch loop's edges straight.
                    DoubleCollection vTangents = new DoubleCollection(new Double[]{0,0,0});
                    Hatch hatch = new Hatch {PatternScale = 1};
                    hatch.SetHatchPattern(HatchPatternType.PreDefined, "SOLID");
                    hatch.AppendLoop(HatchLoopTypes.Default, pts, vTangents);
                    _ents.Add(hatch);
                    
                    break;
                // Diamond of width ArrowSize·Scale centred on pt. It is symmetric, so no rotation
                // is applied.
                case ArrowEnum.Point:
                    Polyline polyline1 = new Polyline();
                    polyline1.AddVertexAt(0, new Point2d(pt.X + _ent.ArrowSize*Scale/2,pt.Y), 0 , 0 , 0);
                    polyline1.AddVertexAt(1, new Point2d(pt.X, pt.Y + _ent.ArrowSize * Scale / 2), 0, 0, 0);
                    polyline1.AddVertexAt(2, new Point2d(pt.X - _ent.ArrowSize * Scale / 2, pt.Y), 0, 0, 0);
                    polyline1.AddVertexAt(3, new Point2d(pt.X, pt.Y - _ent.ArrowSize * Scale / 2), 0, 0, 0);
                    _ents.Add(polyline1);
                    Point2dCollection pts1 = new Point2dCollection();
                    for (int i = 0; i < polyline1.NumberOfVertices; i++)
                    {
                        pts1.Add(polyline1.GetPoint2dAt(i));
                    }
                    pts1.Add(polyline1.GetPoint2dAt(0));
                    // Unlike the other hatches, this loop has a nonzero bulge on each edge, so the
                    // filled shape is curved while the outline polyline keeps its straight sides.
                    DoubleCollection vTangents1 = new DoubleCollection(new Double[] { 0.4143, 0.4143, 0.4143, 0.4143 });
                    Hatch hatch1 = new Hatch { PatternScale = 1 };
                    hatch1.SetHatchPattern(HatchPatternType.PreDefined, "SOLID");
                    hatch1.AppendLoop(HatchLoopTypes.Default, pts1, vTangents1);
                    _ents.Add(hatch1);
                    break;
                // Single slash through pt with a length of ArrowSize·Scale at 45°, given a
                // constant width of 0.3·Scale before being rotated to the leader direction.
                case ArrowEnum.Resection:
                    Polyline polyline2 = new Polyline();
                    polyline2.AddVertexAt(0, new Point2d(pt.X + Math.Sin(Math.PI / 4) * _ent.ArrowSize * Scale / 2, pt.Y + Math.Sin(Math.PI / 4) * _ent.ArrowSize * Scale / 2), 0, 0, 0);
                    polyline2.AddVertexAt(1, new Point2d(pt.X - Math.Sin(Math.PI / 4) * _ent.ArrowSize * Scale / 2, pt.Y - Math.Sin(Math.PI / 4) * _ent.ArrowSize * Scale / 2), 0, 0, 0);
                    polyline2.SetStartWidthAt(0, 0.3 * Scale);
                    polyline2.SetEndWidthAt(0, 0.3 * Scale);
                    polyline2.TransformBy(Matrix3d.Rotation(angle, Vector3d.ZAxis, pt));
                    _ents.Add(polyline2);
                    break;
                // Open V with its vertex at pt and arms reaching half ArrowSize along and across
                // the axis; there is no fill.
                case ArrowEnum.Angle:
                    Polyline polyline3 = new Polyline();
                    polyline3.AddVertexAt(0, new Point2d(pt.X + _ent.ArrowSize*Scale/2,pt.Y + _ent.ArrowSize*Scale/2), 0,0,0);
                    polyline3.AddVertexAt(1, SupportClass.Point3DTo2D(pt), 0, 0, 0);
                    polyline3.AddVertexAt(2, new Point2d(pt.X + _ent.ArrowSize*Scale/2,pt.Y - _ent.ArrowSize*Scale/2), 0,0,0);
                    polyline3.Closed = false;
                    polyline3.TransformBy(Matrix3d.Rotation(angle, Vector3d.ZAxis, pt));
                    _ents.Add(polyline3);
                    break;
                // Closed triangle with its tip at pt and a base ArrowSize away, twice the
                // half-width across, plus a solid hatch of the same outline.
                case ArrowEnum.Arrow:
                    Polyline polyline4 = new Polyline();
                    polyline4.AddVertexAt(0, SupportClass.Point3DTo2D(pt), 0, 0, 0);
                    polyline4.AddVertexAt(1, new Point2d(pt.X + _ent.ArrowSize * Scale, pt.Y + _ent.ArrowSize/ArrowHalfAngleCotangent*Scale), 0, 0, 0);
                    polyline4.AddVertexAt(2, new Point2d(pt.X + _ent.ArrowSize * Scale, pt.Y - _ent.ArrowSize / ArrowHalfAngleCotangent * Scale), 0, 0, 0);
                    // Closing the polyline draws the base edge; the hatch loop below closes itself
                    // separately by repeating the first point.
                    polyline4.Closed = true;
                    polyline4.TransformBy(Matrix3d.Rotation(angle, Vector3d.ZAxis, pt));
                    _ents.Add(polyline4);
                    Point2dCollection pts4 = new Point2dCollection();
                    for (int i = 0; i < polyline4.NumberOfVertices; i++)
                    {
                        pts4.Add(polyline4.GetPoint2dAt(i));
                    }
                    pts4.Add(polyline4.GetPoint2dAt(0));
                    DoubleCollection vTangents4 = new DoubleCollection(new Double[] { 0, 0, 0});
                    Hatch hatch4 = new Hatch { PatternScale = 1 };
                    hatch4.SetHatchPattern(HatchPatternType.PreDefined, "SOLID");
                    hatch4.AppendLoop(HatchLoopTypes.Default, pts4, vTangents4);
                    _ents.Add(hatch4);
                    break;
                // The same two arms as Arrow, left open and with no base or fill.
                case ArrowEnum.OpenArrow:
                    Polyline polyline5 = new Polyline();
                    polyline5.AddVertexAt(0,  new Point2d(pt.X + _ent.ArrowSize * Scale, pt.Y + _ent.ArrowSize/ArrowHalfAngleCotangent*Scale), 0, 0, 0);
                    polyline5.AddVertexAt(1, SupportClass.Point3DTo2D(pt), 0, 0, 0);
                    polyline5.AddVertexAt(2, new Point2d(pt.X + _ent.ArrowSize * Scale, pt.Y - _ent.ArrowSize / ArrowHalfAngleCotangent * Scale), 0, 0, 0);
                    polyline5.Closed = false;
                    polyline5.TransformBy(Matrix3d.Rotation(angle, Vector3d.ZAxis, pt));
                    _ents.Add(polyline5);
                    break;
                // The same triangle as Arrow, closed but not hatched, so it is drawn as an outline
                // only.
                case ArrowEnum.CloseArrow:
                    Polyline polyline6 = new Polyline();
                    polyline6.AddVertexAt(0, new Point2d(pt.X + _ent.ArrowSize * Scale, pt.Y + _ent.ArrowSize / ArrowHalfAngleCotangent * Scale), 0, 0, 0);
                    polyline6.AddVertexAt(1, SupportClass.Point3DTo2D(pt), 0, 0, 0);
                    polyline6.AddVertexAt(2, new Point2d(pt.X + _ent.ArrowSize * Scale, pt.Y - _ent.ArrowSize / ArrowHalfAngleCotangent * Scale), 0, 0, 0);
                    polyline6.Closed = true;
                    polyline6.TransformBy(Matrix3d.Rotation(angle, Vector3d.ZAxis, pt));
                    _ents.Add(polyline6);
                    break;
                // None adds nothing, so the leader line simply ends at the point.
                case ArrowEnum.None:
                    break;
            }
        }


        /// <summary>
        /// Builds the whole leader from the first two vertices of pline: the leader line, the
        /// arrowheads, two texts and a shelf. It returns the builder's _ents list after
        /// SetEntitiesProps has styled it against pline.
        /// </summary>
        public List<Entity> GetEntities(Polyline pline)
        {
            double offsetTextX1 = 0; double offsetTextX2 = 0;    
            // The shelf margin and the text margin both come from OffsetHorizontal, so they are
            // equal; the formulas below keep them separate.
            double offsetShelfElementX = _ent.Style.OffsetHorizontal*Scale;
            double offsetTextElementX = _ent.Style.OffsetHorizontal*Scale;
            double offsetTextElementY = _ent.Style.OffsetVertical*Scale;       
            double maxWidth = 0;
            double textWidth1=0;
            double textWidth2 = 0;
            Point3d maxPoint, minPoint;


            // Only vertices 0 and 1 are copied, so any further vertices of pline do not affect the
            // result.
            Polyline basePolyline = new Polyline();
            basePolyline.AddVertexAt(0, pline.GetPoint2dAt(0),0,0,0);
            basePolyline.AddVertexAt(1, pline.GetPoint2dAt(1),0,0,0);
            _ents.Add(basePolyline);
           
            using (
                Line l = new Line(basePolyline.StartPoint,
                                      basePolyline.EndPoint))
            {
                // The main arrow sits at the start vertex and points toward the shelf end, using
                // the start-to-end angle.
                GetArrow(basePolyline.StartPoint, l.Angle, _ent.ArrowType); 

                // An empty text is measured and drawn as the string "null", so its width is never
                // zero.
                DBText textEntity1 = new DBText {TextString = _ent.Text1.Length == 0 ? "null" : _ent.Text1, Height = _ent.TextProps.Height*Scale, Rotation = _ent.TextProps.Rotation};
                // Called before the extents are read so that whatever it sets on the text counts
                // in the width measurement.
                SupportClass.GetTextStyleIDFromHandle(_ent.TextProps, textEntity1);
                maxPoint = textEntity1.GeometricExtents.MaxPoint;
                minPoint = textEntity1.GeometricExtents.MinPoint;
                textWidth1 = maxPoint.X - minPoint.X;

                DBText textEntity2 = new DBText {TextString = _ent.Text2.Length == 0 ? "null" : _ent.Text2, Height = _ent.TextProps.Height*Scale, Rotation = _ent.TextProps.Rotation};
                SupportClass.GetTextStyleIDFromHandle(_ent.TextProps, textEntity2);
                maxPoint = textEntity2.GeometricExtents.MaxPoint;
                minPoint = textEntity2.GeometricExtents.MinPoint;
                textWidth2 = maxPoint.X - minPoint.X;

                // Both texts are laid out against the wider one, and that width also sets the
                // shelf length.
                maxWidth = Math.Max(textWidth1, textWidth2);

                // Offsets are measured in X from the shelf start (vertex 1). For Left orientation
                // the shelf runs to +X, and for Rigth it runs to −X.
                switch (_ent.Orientation)
                {
                     case OrientationSideEnum.Left:
                        switch (_ent.TextAlignment)
                        {
                              
                                case AlignmentSideEnum.Left:
                                    offsetTextX1 = offsetTextElementX;
                                    offsetTextX2 = offsetTextElementX;
                                    break;
                              
                                // Centres each text on the shelf. With a margin of 1 and widths 10
                                // and 6, the shelf is 12 long, and the offsets are 1 and 3, which
                                // puts both centres at 6.
                                case AlignmentSideEnum.Center:
                                    offsetTextX1 = (maxWidth - textWidth1 + offsetTextElementX + offsetTextElementX)/2;
                                    offsetTextX2 = (maxWidth - textWidth2 + offsetTextElementX + offsetTextElementX) / 2;
                                    break;
                          
                                case AlignmentSideEnum.Rigth:
                                    offsetTextX1 = offsetTextElementX +maxWidth- textWidth1;
                                    offsetTextX2 = offsetTextElementX + maxWidth - textWidth2;
                                    break;
                        }
                     break;
         
                     // For Rigth orientation the offsets are negative. With a margin of 1 and
                     // widths 10 and 6, Left alignment puts both starts at −11, and Rigth
                     // alignment gives −11 and −7 so both texts end at −1.
                     case OrientationSideEnum.Rigth:
                        switch (_ent.TextAlignment)
                        {
                                case AlignmentSideEnum.Left:
                                    offsetTextX1 = -offsetShelfElementX-maxWidth;
                                    offsetTextX2 = -offsetShelfElementX-maxWidth;
                                    break;
                                // With the same numbers, the first text starts at −(10+1+1)/2 − 5
                                // = −11 and is centred at −6, the middle of a shelf reaching −12.
                                case AlignmentSideEnum.Center:
                                offsetTextX1 = -(maxWidth + offsetTextElementX + offsetShelfElementX)/2 - textWidth1/2;
                                offsetTextX2 = -(maxWidth + offsetTextElementX + offsetShelfElementX)/2 - textWidth2/2;
                                break;
                                case AlignmentSideEnum.Rigth:
                                    offsetTextX1 = -offsetTextElementX - textWidth1;
                                offsetTextX2 = -offsetTextElementX - textWidth2;
                                break;
                        }
                     break;
                }
        
                // The first text sits OffsetVertical above the shelf line.
                textEntity1.Position = new Point3d(basePolyline.EndPoint.X + offsetTextX1, basePolyline.EndPoint.Y + offsetTextElementY,  basePolyline.EndPoint.Z);
                _ents.Add(textEntity1);

                // maxPoint and minPoint still hold the second text's extents here, so it hangs by
                // its own height below the shelf; measuring the first text after the second would
                // change this.
                textEntity2.Position = new Point3d(basePolyline.EndPoint.X + offsetTextX2, basePolyline.EndPoint.Y - offsetTextElementY - (maxPoint.Y - minPoint.Y),  basePolyline.EndPoint.Z);
                _ents.Add(textEntity2);

                // The shelf starts at the leader's end vertex and runs horizontally.
                Polyline polylineShelf = new Polyline();
                polylineShelf.AddVertexAt(0, basePolyline.GetPoint2dAt(1),0,0,0);
                // Shelf length is margin + widest text + margin, toward +X for Left and toward −X
                // otherwise, regardless of the leader's angle.
                polylineShelf.AddVertexAt(1, _ent.Orientation == OrientationSideEnum.Left ? new Point2d(basePolyline.GetPoint2dAt(1).X + offsetShelfElementX  + maxWidth + offsetTextElementX, basePolyline.GetPoint2dAt(1).Y) : new Point2d(basePolyline.GetPoint2dAt(1).X - offsetShelfElementX - maxWidth - offsetTextElementX, basePolyline.GetPoint2dAt(1).Y),0,0,0);
                _ents.Add(polylineShelf);
                // Each ArrowPoints value is a distance from the leader start. A head is added
                // there with the same direction as the main arrow.
                foreach (double pt in _ent.ArrowPoints)
                {
                    // Distances equal to or beyond the leader length are skipped, so no head lands
                    // at or past the end vertex.
                    if (basePolyline.Length > pt)
                    {

                        GetArrow(basePolyline.GetPointAtDist(pt), l.Angle, _ent.ArrowType);
                    }
                }
                
            }
            // Styling runs after every piece has been added, so all the entities in _ents get the
            // properties taken from pline and the style.
            SetEntitiesProps(pline, _ent.Style);         
            return _ents;
        }
    }
}
