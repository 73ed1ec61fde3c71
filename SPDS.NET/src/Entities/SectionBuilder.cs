/*
 * Builds the entities that draw a section symbol from a path polyline: an outward stroke with a
 * perpendicular arrow and a solid arrowhead beyond each end, name texts beside each arrow, and a
 * corner mark at every inner vertex. GetEntities appends them in a fixed order to the builder's
 * list and returns it. The draw overrule, the grip overrule and the jig each create a builder and
 * call it. The section's Direction picks the side the arrows point to, and StartSymbol picks which
 * end's text gets the prefix and sheet.
 */
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Geometry;
using System;
using System.Collections.Generic;
using SPDS.NET.Helpers;

namespace SPDS.NET.Entities
{
    public class SectionBuilder:BaseEntityBuilder<SectionClass> 
    {
        /// <summary>
        /// The base constructor gets the raw factor. _cf is then replaced by that factor times
        /// UserScale, and for an annotative section also times the overall scale, so factor 1,
        /// UserScale 2 and overall scale 50 give 100.
        /// </summary>
        public SectionBuilder(SectionClass ent, double cf) : base(ent,cf)
        {
            _cf = cf * ent.UserScale;
            if (ent.Anno == true)
            {
                _cf *= SupportClass.GetOverallScale();
            }
        }

        /// <summary>
        /// With fewer than two vertices the list comes back with nothing added and SetEntitiesProps
        /// is not called. SectionGripOverrule reads the fourth and ninth entities as the start and
        /// end name texts, so the order of the Add calls below must be kept.
        /// </summary>
        public List<Entity> GetEntities(Polyline pline)
        {
            // Divisor for the arrowhead's half-width: each base corner lies ArrowSize/koef off the
            // arrow's axis, so ArrowSize 4 at Scale 1 gives a base about 1.41 across.
            var koef = 5.67128181;
            // Sign of every quarter turn below: 1 by default and −1 for RightToLeft, which swings
            // both arrows, and the texts placed from their tips, to the other side.
            int direction = 1;
            if(_ent.Direction == LeftRightSideEnum.RightToLeft)
            {
                direction = -1;
            }
            if(pline.NumberOfVertices < 2)
            {
                return _ents;
            }

            var startPoint = pline.GetPoint2dAt(0);
            var endPoint = pline.GetPoint2dAt(pline.NumberOfVertices - 1);
            // Scales only the user's text offsets X1/Y1 and X2/Y2; stroke, arrow and text sizes
            // use Scale.
            var cf = DatabaseHelper.GetConversionFactor();

            // Runs from the second vertex back to the first, so rotating by its angle about vertex
            // 0 points the start stroke outward past the path's start instead of along the first
            // segment.
            using (Line line = new Line(pline.GetPoint3dAt(1), pline.GetPoint3dAt(0)))
            {

                // Main line
                Polyline mline = new Polyline();
                mline.AddVertexAt(0, startPoint, 0, _ent.Style.Thin * Scale, _ent.Style.Thin * Scale);
                mline.AddVertexAt(1, new Point2d(startPoint.X + _ent.Style.MainLineLength * Scale, startPoint.Y), 0, _ent.Style.Thin * Scale, _ent.Style.Thin * Scale);
                mline.TransformBy(Matrix3d.Rotation(line.Angle, Vector3d.ZAxis, pline.GetPoint3dAt(0)));
                _ents.Add(mline);

                // Arrow1
                var arroffpt = mline.GetPoint3dAt(1);
                // The arrow sits ArrowOffset back from the stroke's far end, or at the far end if
                // the offset is not shorter than the stroke. MainLineLength 10, ArrowOffset 2 and
                // Scale 1 put it 8 units from the start point.
                if (_ent.Style.ArrowOffset * Scale < mline.Length)
                {
                    arroffpt = mline.GetPointAtDist(mline.Length - _ent.Style.ArrowOffset * Scale);
                }

                Line arr = new Line(arroffpt, new Point3d(arroffpt.X + _ent.Style.ArrowLength * Scale, arroffpt.Y, arroffpt.Z));
                arr.TransformBy(Matrix3d.Rotation(line.Angle + direction * Math.PI / 2, Vector3d.ZAxis, arroffpt));
                _ents.Add(arr);

                // Arrow1 hatch
                using (Polyline arrowLine = new Polyline())
                {
                    arrowLine.AddVertexAt(0, SupportClass.Point3DTo2D(arroffpt), 0, 0, 0);
                    // Triangle with its apex at arroffpt and its base ArrowSize further on, laid
                    // out along +X and turned by the shaft's angle so it lies over the shaft.
                    arrowLine.AddVertexAt(1, new Point2d(arroffpt.X + _ent.Style.ArrowSize * Scale, arroffpt.Y + _ent.Style.ArrowSize / koef * Scale), 0, 0, 0);
                    arrowLine.AddVertexAt(2, new Point2d(arroffpt.X + _ent.Style.ArrowSize * Scale, arroffpt.Y - _ent.Style.ArrowSize / koef * Scale), 0, 0, 0);
                    arrowLine.TransformBy(Matrix3d.Rotation(line.Angle + direction * Math.PI / 2, Vector3d.ZAxis, arroffpt));
                    Point2dCollection points = new Point2dCollection();
                    for (int i = 0; i < arrowLine.NumberOfVertices; i++)
                    {
                        points.Add(arrowLine.GetPoint2dAt(i));
                    }
                    // Repeating the first vertex closes the loop, and the three zero bulges, one
                    // per edge, keep every edge straight.
                    points.Add(arrowLine.GetPoint2dAt(0));
                    DoubleCollection bulges = new DoubleCollection();
                    bulges.Add(0);
                    bulges.Add(0);
                    bulges.Add(0);
                    Hatch hatch = new Hatch();
                    hatch.PatternScale = 1;
                    hatch.SetHatchPattern(HatchPatternType.PreDefined, "SOLID");
                    hatch.AppendLoop((int)HatchLoopTypes.Default, points, bulges);
                    _ents.Add(hatch);
                }


                // Start texts
                DBText text1 = new DBText();
                DBText text2 = new DBText();
                if (_ent.StartSymbol)
                {
                    text1.TextString = _ent.NamePrefix + _ent.Name;
                    // The literal "null" marks a text that is not shown: the draw overrule and the
                    // jig skip a DBText with that string, and the grip overrule gives it no grips.
                    text2.TextString = !string.IsNullOrEmpty(_ent.Sheet) ? " (" + _ent.Sheet + ")" : "null";
                }
                else
                {
                    text1.TextString = _ent.Name;
                    text2.TextString = "null";
                }

                

                text1.Height = _ent.TextProps1.Height * Scale;
                text2.Height = _ent.TextProps2.Height * Scale;
                SupportClass.GetTextStyleIDFromHandle(_ent.TextProps1, text1);
                SupportClass.GetTextStyleIDFromHandle(_ent.TextProps2, text2);
                // Measured after height and style are set, since both change the extents. Only
                // text1 is measured, and text2 is placed by its width.
                var maxpoint = text1.GeometricExtents.MaxPoint;
                var minpoint = text1.GeometricExtents.MinPoint;
                var length = Math.Abs(maxpoint.X - minpoint.X);
                var height = Math.Abs(maxpoint.Y - minpoint.Y);

                var pnt = arr.EndPoint;
                // Turning this 4×Scale line back by the quarter turn makes it parallel to the
                // start stroke, so its end lies 4 units further outward from the arrow tip.
                using (Line textLine = new Line(pnt, new Point3d(pnt.X + 4 * Scale, pnt.Y, pnt.Z)))
                {
                    textLine.TransformBy(Matrix3d.Rotation(arr.Angle - direction * Math.PI / 2, Vector3d.ZAxis, pnt));
                    var sp = textLine.EndPoint;
                    // Half the width and height are subtracted to centre text1 on that end, then
                    // the user offsets are added. End (100, 50), width 6, height 3 and zero
                    // offsets give (97, 48.5).
                    var midpnt = new Point3d(sp.X - length / 2 + _ent.X1 * cf, sp.Y - height / 2 + _ent.Y1 * cf, 0);
                    text1.Position = midpnt;
                    text2.Position = new Point3d(midpnt.X + length, midpnt.Y, 0);
                }


                _ents.Add(text1);
                _ents.Add(text2);

                // End line
                double angle = 0;
                // From the second-last to the last vertex, so the end stroke also points outward
                // past the path's end.
                using (Line l = new Line(pline.GetPoint3dAt(pline.NumberOfVertices - 2), pline.GetPoint3dAt(pline.NumberOfVertices - 1)))
                {
                    angle = l.Angle;
                }
                Polyline emline = new Polyline();
                emline.AddVertexAt(0, endPoint, 0, _ent.Style.Thin * Scale, _ent.Style.Thin * Scale);
                emline.AddVertexAt(1, new Point2d(endPoint.X + _ent.Style.MainLineLength * Scale, endPoint.Y), 0, _ent.Style.Thin * Scale, _ent.Style.Thin * Scale);
                emline.TransformBy(Matrix3d.Rotation(angle, Vector3d.ZAxis, pline.GetPoint3dAt(pline.NumberOfVertices - 1)));
                _ents.Add(emline);

                // Arrow2
                arroffpt = emline.GetPoint3dAt(1);
                if (_ent.Style.ArrowOffset * Scale < emline.Length)
                {
                    arroffpt = emline.GetPointAtDist(emline.Length - _ent.Style.ArrowOffset * Scale);
                }
                var earr = new Line(arroffpt, new Point3d(arroffpt.X + _ent.Style.ArrowLength * Scale, arroffpt.Y, arroffpt.Z));
                // This direction runs opposite in sense to the start's, so the quarter turn is
                // subtracted. For a straight path at angle θ the start shaft gets θ+π+π/2 and this
                // one θ−π/2, the same heading.
                earr.TransformBy(Matrix3d.Rotation(angle - direction * Math.PI / 2, Vector3d.ZAxis, arroffpt));
                _ents.Add(earr);

                // Arrow2 hatch
                using (Polyline arrowLine = new Polyline())
                {
                    arrowLine.AddVertexAt(0, SupportClass.Point3DTo2D(arroffpt), 0, 0, 0);
                    arrowLine.AddVertexAt(1, new Point2d(arroffpt.X + _ent.Style.ArrowSize * Scale, arroffpt.Y + _ent.Style.ArrowSize / koef * Scale), 0, 0, 0);
                    arrowLine.AddVertexAt(2, new Point2d(arroffpt.X + _ent.Style.ArrowSize * Scale, arroffpt.Y - _ent.Style.ArrowSize / koef * Scale), 0, 0, 0);
                    arrowLine.TransformBy(Matrix3d.Rotation(angle - direction * Math.PI / 2, Vector3d.ZAxis, arroffpt));
                    Point2dCollection points = new Point2dCollection();
                    for (int i = 0; i < arrowLine.NumberOfVertices; i++)
                    {
                        points.Add(arrowLine.GetPoint2dAt(i));
                    }
                    points.Add(arrowLine.GetPoint2dAt(0));
                    DoubleCollection bulges = new DoubleCollection();
                    bulges.Add(0);
                    bulges.Add(0);
                    bulges.Add(0);
                    Hatch hatch = new Hatch();
                    hatch.PatternScale = 1;
                    hatch.SetHatchPattern(HatchPatternType.PreDefined, "SOLID");
                    hatch.AppendLoop((int)HatchLoopTypes.Default, points, bulges);
                    _ents.Add(hatch);
                }


                // End texts
                DBText etext1 = new DBText();
                DBText etext2 = new DBText();
                if (!_ent.StartSymbol)
                {
                    etext1.TextString = _ent.NamePrefix + _ent.Name;
                    etext2.TextString = !string.IsNullOrEmpty(_ent.Sheet) ? " (" + _ent.Sheet + ")" : "null";
                }
                else
                {
                    etext1.TextString = _ent.Name;
                    etext2.TextString = "null";
                }
                etext1.Height = _ent.TextProps1.Height * Scale;
                etext2.Height = _ent.TextProps2.Height * Scale;
                SupportClass.GetTextStyleIDFromHandle(_ent.TextProps1, etext1);
                SupportClass.GetTextStyleIDFromHandle(_ent.TextProps2, etext2);
                maxpoint = etext1.GeometricExtents.MaxPoint;
                minpoint = etext1.GeometricExtents.MinPoint;
                length = Math.Abs(maxpoint.X - minpoint.X);
                height = Math.Abs(maxpoint.Y - minpoint.Y);

                var pnt1 = earr.EndPoint;
                using (Line etextLine = new Line(pnt1, new Point3d(pnt1.X + 4 * Scale, pnt1.Y, pnt1.Z)))
                {
                    // Adding the quarter turn back makes the text line parallel to the end stroke
                    // again.
                    etextLine.TransformBy(Matrix3d.Rotation(earr.Angle + direction * Math.PI / 2, Vector3d.ZAxis, pnt1));
                    var sp = etextLine.EndPoint;
                    var midpnt = new Point3d(sp.X - length / 2 + _ent.X2 * cf, sp.Y - height / 2 + _ent.Y2 * cf, 0);
                    etext1.Position = midpnt;
                    etext2.Position = new Point3d(midpnt.X + length, midpnt.Y, 0);
                }

                _ents.Add(etext1);
                _ents.Add(etext2);

                // Main lines
                if (pline.NumberOfVertices > 2)
                {
                    // One corner mark per inner vertex: a three-vertex polyline with MidLineLength
                    // arms toward the previous and next vertices. Vertex (0,0) between (−10,0) and
                    // (0,10), with MidLineLength 2 and Scale 1, gives (−2,0), (0,0), (0,2).
                    for (int i = 1; i < pline.NumberOfVertices - 1; i++)
                    {
                        var prev = pline.GetPoint3dAt(i - 1);
                        var curr = pline.GetPoint3dAt(i);
                        var next = pline.GetPoint3dAt(i + 1);
                        using (Line l1 = new Line(curr, prev))
                        {
                            using (Line l2 = new Line(curr, next))
                            {
                                using (Line l = new Line(curr, new Point3d(curr.X + _ent.Style.MidLineLength * Scale, curr.Y, curr.Z)))
                                {
                                    using (Line l0 = new Line(curr, new Point3d(curr.X + _ent.Style.MidLineLength * Scale, curr.Y, curr.Z)))
                                    {
                                        l.TransformBy(Matrix3d.Rotation(l1.Angle, Vector3d.ZAxis, curr));
                                        l0.TransformBy(Matrix3d.Rotation(l2.Angle, Vector3d.ZAxis, curr));
                                        Polyline emidline = new Polyline();
                                        emidline.AddVertexAt(0, new Point2d(l.EndPoint.X, l.EndPoint.Y), 0, _ent.Style.Thin * Scale, _ent.Style.Thin * Scale);
                                        emidline.AddVertexAt(1, new Point2d(curr.X, curr.Y), 0, _ent.Style.Thin * Scale, _ent.Style.Thin * Scale);
                                        emidline.AddVertexAt(2, new Point2d(l0.EndPoint.X, l0.EndPoint.Y), 0, _ent.Style.Thin * Scale, _ent.Style.Thin * Scale);
                                        _ents.Add(emidline);

                                    }
                                }
                            }
                        }
                    }
                }

            }

                // Reached only for paths of two or more vertices, after every entity has been
                // added.
                SetEntitiesProps(pline, _ent.Style);
            return _ents;
        }
    }
}
