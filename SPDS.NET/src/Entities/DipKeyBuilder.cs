/*
 * Turns a DipKeyClass into plain AutoCAD entities that label a polyline with its slope.
 * FormatValue reads the entity's Skew vector, with X as run and Y as rise, and writes it as a
 * ratio, decimal, percent, permille or degree value, optionally prefixed with a direction glyph.
 * GetEntities places that text either along the polyline's first segment or at the end of a leader
 * with a solid arrowhead, and collects everything in the inherited _ents list. The constructor
 * rescales _cf, and GetEntities may move the entity's TextPoint onto the segment, so the entity
 * itself is changed as a side effect.
 */
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Geometry;
using Autodesk.AutoCAD.Colors;
using System;
using System.Collections.Generic;
using System.Globalization;

namespace SPDS.NET.Entities
{
    public class DipKeyBuilder : BaseEntityBuilder<DipKeyClass>
    {
        /// <summary>
        /// When true, GetEntities also emits a new polyline that copies the first two vertices of
        /// the source polyline.
        /// </summary>
        public bool ShowLine;

        public DipKeyBuilder(DipKeyClass ent, double cf) : base(ent, cf)
        {
            // Replaces the factor the base constructor received with the conversion factor times
            // UserScale, multiplied again by the overall scale for annotative entities; for
            // example, cf 1, UserScale 2 and overall scale 50 give 100.
            _cf = cf * ent.UserScale;
            if (ent.Anno)
            {
                _cf *= SupportClass.GetOverallScale();
            }
        }

        public static string FormatValue(DipKeyClass ent, bool show_symbol = true)
        {
            // Builds a custom numeric format with Precision decimal places, so Precision 2 gives
            // "0.00"; a zero or negative Precision leaves "0", which rounds to whole numbers.
            string format = "0";
            if (ent.Precision > 0)
            {
                format += ".";
                for (int i = 0; i < ent.Precision; i++)
                {
                    format += "0";
                }
            }

            // Stays "null" when ValueType matches none of the cases below; the draw code skips a
            // text that is exactly "null".
            string val = "null";

            // Every value below uses absolute values, so the signs of run and rise matter only for
            // choosing the direction glyph.
            double run = ent.Skew.X;
            double rise = ent.Skew.Y;
            switch (ent.ValueType)
            {
                case AngleTypeEnum.Ratio:
                    // The 1 always goes on the side of the larger component: run 10 and rise 2 at
                    // Precision 1 give "1:5.0", while run 2 and rise 10 give "5.0:1".
                    if (Math.Abs(run) > Math.Abs(rise))
                    {
                        val = "1:" + Math.Abs(run / rise).ToString(format, CultureInfo.InvariantCulture);
                    }
                    else
                    {
                        val = Math.Abs(rise / run).ToString(format, CultureInfo.InvariantCulture) + ":1";
                    }

                    break;

                case AngleTypeEnum.Decimal:
                    val = Math.Abs(rise / run).ToString(format, CultureInfo.InvariantCulture);
                    break;

                case AngleTypeEnum.Percent:
                    // Percent and permille ignore Precision and round to whole numbers; rise 1
                    // over run 4 gives "25%" here and "250‰" in the next case.
                    val = Math.Abs(rise / run * 100).ToString("0", CultureInfo.InvariantCulture) + "%";
                    break;

                case AngleTypeEnum.Permille:
                    val = Math.Abs(rise / run * 1000).ToString("0", CultureInfo.InvariantCulture) + "‰";
                    break;

                case AngleTypeEnum.Degree:
                        // Converts the slope to degrees and floors it into degrees, minutes and
                        // seconds; for rise 1 and run 2 the angle is 26.565°, which gives 26, 33
                        // and 54.
                        double angleDegrees = Math.Atan(Math.Abs(rise / run)) * 180 / Math.PI;
                        double degree = Math.Floor(angleDegrees);
                        double minutes = Math.Floor((angleDegrees - degree) * 60);
                        double seconds = Math.Floor((angleDegrees - degree - minutes / 60) * 3600);
                        // Precision sets the detail, traced for 26°33'54": 0 gives "26°", 1 adds
                        // tens of minutes rounded as "26°3'", 2 gives "26°33'", 3 adds rounded
                        // tens of seconds as "26°33'5"", and higher values give the full
                        // "26°33'54"".
                        switch (ent.Precision)
                        {
                            case 0:
                                val = degree.ToString("0", CultureInfo.InvariantCulture) + "°";
                                break;

                            case 1:
                                val = degree.ToString("0", CultureInfo.InvariantCulture) + "°" + (minutes / 10).ToString("0", CultureInfo.InvariantCulture) + "'";
                                break;

                            case 2:
                                val = degree.ToString("0", CultureInfo.InvariantCulture) + "°" + minutes.ToString("00", CultureInfo.InvariantCulture) + "'";
                                break;

                            case 3:
                                val = degree.ToString("0", CultureInfo.InvariantCulture) + "°" + minutes.ToString("00", CultureInfo.InvariantCulture) + "'" + (seconds / 10).ToString("0", CultureInfo.InvariantCulture) + "\"";
                                break;

                            default:
                                val = degree.ToString("0", CultureInfo.InvariantCulture) + "°" + minutes.ToString("00", CultureInfo.InvariantCulture) + "'" + seconds.ToString("00", CultureInfo.InvariantCulture) + "\"";
                                break;
                        }

                    break;
            }

            // The glyph is added only when OnPlan is false; ConeView selects the second glyph of
            // each pair.
            if (show_symbol && !ent.OnPlan)
            {
                int glyphIndex;
                if (ent.ConeView) glyphIndex = 1;
                else glyphIndex = 0;
                string[] up = { "\uE949", "\uE94B" };
                string[] down = { "\uE94A", "\uE94C" };
                // Uses the up glyph when run and rise have the same sign, with zero counted as
                // positive, and the down glyph when the signs differ; reversing a segment's
                // direction therefore keeps the same glyph.
                if (run >= 0)
                {
                    if (rise >= 0)
                    {
                        val = up[glyphIndex] + val;
                    }
                    else
                    {
                        val = down[glyphIndex] + val;
                    }
                }
                else
                {
                    if (rise >= 0)
                    {
                        val = down[glyphIndex] + val;
                    }
                    else
                    {
                        val = up[glyphIndex] + val;
                    }
                }
            }

            // A run or rise below the global point tolerance replaces the whole result, glyph
            // included, with "-". This also covers the infinite or NaN quotients that come from
            // dividing by a zero run.
            if (Math.Abs(run) < Autodesk.AutoCAD.Geometry.Tolerance.Global.EqualPoint || Math.Abs(rise) < Autodesk.AutoCAD.Geometry.Tolerance.Global.EqualPoint)
            {
                val = "-";
            }

            return val;
        }

        public List<Entity> GetEntities(Polyline pline)
        {
            // dir is 1 when the polyline runs left to right and -1 otherwise; it chooses the side
            // of the segment the text goes on and whether the text gets an extra half turn.
            int dir = (pline.EndPoint.X - pline.StartPoint.X >= 0) ? 1 : -1;

            // An empty polyline returns the list unchanged; the code below reads vertices 0 and 1,
            // so it needs at least two.
            if (pline.NumberOfVertices == 0)
            {
                return _ents;
            }

            double off_horz = _ent.Style.OffsetHorizontal * Scale;
            // Extra length added at both ends of the line drawn under the text on plan.
            double space = 4 * Scale;
            double off_vert = _ent.Style.OffsetVertical * Scale;

            Point3d pnt1 = pline.GetPoint3dAt(0);
            Point3d pnt2 = pline.GetPoint3dAt(1);
            // The closest point is found with extension allowed, so a text point past either end
            // still projects onto the extended line.
            Point3d pnt3 = pline.GetClosestPointTo(_ent.TextPoint, true);

            // This temporary line over the first segment supplies only its Angle and is disposed
            // when the block ends.
            using (Line line = new Line(pnt1, pnt2))
            {
                DBText txt = new DBText
                {
                    Position = _ent.TextPoint,
                    TextString = DipKeyBuilder.FormatValue(_ent),
                    Height = _ent.TextProps.Height * Scale
                };

                // The text style is applied before GeometricExtents is read, so the measured width
                // reflects the style; that width sizes the plan line and the leader shelf.
                SupportClass.GetTextStyleIDFromHandle(_ent.TextProps, txt);
                Point3d p1, p2;
                p1 = txt.GeometricExtents.MaxPoint;
                p2 = txt.GeometricExtents.MinPoint;
                double width = Math.Abs(p1.X - p2.X);
                if (_ent.OnPlan)
                {
                    // Moves pnt3 along X by the scaled vertical offset, signed by dir, then
                    // rotates it about pnt3 by 90° plus the segment angle. The result lies that
                    // far from the segment, perpendicular to it, and is written back to the
                    // entity's TextPoint.
                    Point3d pp = SupportClass.Point3dIncrease(pnt3, dir * _ent.Style.OffsetVertical * Scale, 0, 0);
                    Point3d point = pp.TransformBy(Matrix3d.Rotation(Math.PI / 2 + line.Angle, Vector3d.ZAxis, pnt3));
                    _ent.TextPoint = point;
                    txt.Position = SupportClass.Point3dIncrease(point, 0, 0, 0);
                    // The text lies along the segment; for a right-to-left polyline an extra half
                    // turn keeps it from reading upside down.
                    txt.TransformBy(dir==1? Matrix3d.Rotation(line.Angle, Vector3d.ZAxis, point):Matrix3d.Rotation(line.Angle + Math.PI, Vector3d.ZAxis, point));

                    // Horizontal line through pnt3 spanning the text width plus space at both
                    // ends, extending right when pnt3 is left of the first vertex and left
                    // otherwise, then rotated about pnt3 by the segment angle plus a half turn.
                    Line line_ = (pnt3.X < pnt1.X) ? new Line(new Point3d(pnt3.X - space, pnt3.Y, pnt3.Z), new Point3d(pnt3.X + width + space, pnt3.Y, pnt3.Z)) : new Line(new Point3d(pnt3.X - width - space, pnt3.Y, pnt3.Z), new Point3d(pnt3.X + space, pnt3.Y, pnt3.Z));
                    line_.TransformBy(Matrix3d.Rotation(line.Angle + Math.PI, Vector3d.ZAxis, pnt3));

                    _ents.Add(line_);

                    using (Polyline polyline = new Polyline())
                    {
                        // Arrowhead triangle with its tip at the line's start, its base ArrowSize
                        // further along X and a half-width of ArrowSize/6; ArrowSize 3 at Scale 1
                        // gives (0,0), (3,0.5) and (3,-0.5) relative to the tip, then rotated to
                        // follow the line.
                        polyline.AddVertexAt(0, SupportClass.Point3DTo2D(line_.StartPoint), 0, 0, 0);
                        polyline.AddVertexAt(1, new Point2d(line_.StartPoint.X + _ent.ArrowSize * Scale, line_.StartPoint.Y + _ent.ArrowSize / 6 * Scale), 0, 0, 0);
                        polyline.AddVertexAt(2, new Point2d(line_.StartPoint.X + _ent.ArrowSize * Scale, line_.StartPoint.Y - _ent.ArrowSize / 6 * Scale), 0, 0, 0);
                        polyline.Closed = true;
                        polyline.TransformBy(Matrix3d.Rotation(line_.Angle, Vector3d.ZAxis, line_.StartPoint));

                        // The polyline only supplies transformed vertices; the loop is closed by
                        // repeating the first point and filled with a SOLID hatch, and the hatch
                        // is what gets kept.
                        Point2dCollection pColl = new Point2dCollection();

                        for (int i = 0; i < polyline.NumberOfVertices; i++)
                        {
                            pColl.Add(polyline.GetPoint2dAt(i));
                        }

                        pColl.Add(polyline.GetPoint2dAt(0));

                        DoubleCollection bulges = new DoubleCollection { 0, 0, 0 };
                        Hatch h = new Hatch { PatternScale = 1 };
                        h.SetHatchPattern(HatchPatternType.PreDefined, "SOLID");
                        h.AppendLoop(HatchLoopTypes.Outermost, pColl, bulges);
                        _ents.Add(h);
                    }
                }
                else
                {
                    Vector3d dist = pnt3.GetVectorTo(_ent.TextPoint);
                    // Far from the segment, the text sits on a leader with a shelf; within one
                    // arrow length, it is placed along the segment as on plan.
                    if (dist.Length > _ent.ArrowSize * Scale)
                    {
                        // The text sits off_vert above the shelf; when the leader comes from the
                        // right it is shifted left by its width plus two horizontal offsets,
                        // otherwise it starts one offset right of the text point.
                        txt.Position = pnt3.X > _ent.TextPoint.X ? new Point3d(_ent.TextPoint.X - width - off_horz - off_horz, _ent.TextPoint.Y + off_vert, _ent.TextPoint.Z) : new Point3d(_ent.TextPoint.X + off_horz, _ent.TextPoint.Y + off_vert, _ent.TextPoint.Z);

                        Line line1 = new Line(pnt3, _ent.TextPoint);
                        _ents.Add(line1);
                        // The shelf runs from the text point away from pnt3 for the text width
                        // plus one horizontal offset.
                        _ents.Add(new Line { StartPoint = _ent.TextPoint, EndPoint = pnt3.X > _ent.TextPoint.X ? new Point3d(_ent.TextPoint.X - width - off_horz, _ent.TextPoint.Y, _ent.TextPoint.Z) : new Point3d(_ent.TextPoint.X + width + off_horz, _ent.TextPoint.Y, _ent.TextPoint.Z) });

                        using (Polyline polyline = new Polyline())
                        {
                            // Same arrowhead as on plan, with its tip at pnt3 on the polyline and
                            // pointing back along the leader.
                            polyline.AddVertexAt(0, SupportClass.Point3DTo2D(line1.StartPoint), 0, 0, 0);
                            polyline.AddVertexAt(1, new Point2d(line1.StartPoint.X + _ent.ArrowSize * Scale, line1.StartPoint.Y + _ent.ArrowSize / 6 * Scale), 0, 0, 0);
                            polyline.AddVertexAt(2, new Point2d(line1.StartPoint.X + _ent.ArrowSize * Scale, line1.StartPoint.Y - _ent.ArrowSize / 6 * Scale), 0, 0, 0);
                            polyline.Closed = true;
                            polyline.TransformBy(Matrix3d.Rotation(line1.Angle, Vector3d.ZAxis, line1.StartPoint));

                            Point2dCollection pColl = new Point2dCollection();

                            for (int i = 0; i < polyline.NumberOfVertices; i++)
                            {
                                pColl.Add(polyline.GetPoint2dAt(i));
                            }

                            pColl.Add(polyline.GetPoint2dAt(0));

                            DoubleCollection bulges = new DoubleCollection { 0, 0, 0 };
                            Hatch h = new Hatch { PatternScale = 1 };
                            h.SetHatchPattern(HatchPatternType.PreDefined, "SOLID");
                            h.AppendLoop(HatchLoopTypes.Outermost, pColl, bulges);
                            _ents.Add(h);
                        }
                    }
                    else
                    {
                        Point3d pp = SupportClass.Point3dIncrease(pnt3, dir * _ent.Style.OffsetVertical * Scale, 0, 0);
                        Point3d point = pp.TransformBy(Matrix3d.Rotation(Math.PI / 2 + line.Angle, Vector3d.ZAxis, pnt3));
                        _ent.TextPoint = point;
                        txt.Position = SupportClass.Point3dIncrease(point, 0, 0, 0);
                        txt.TransformBy(dir == 1 ? Matrix3d.Rotation(line.Angle, Vector3d.ZAxis, point) : Matrix3d.Rotation(line.Angle + Math.PI, Vector3d.ZAxis, point));
                    }
                }

                _ents.Add(txt);
            }

            // Only the first segment is copied, however many vertices the polyline has.
            if (this.ShowLine)
            {
                Polyline new_pline = new Polyline(2);
                new_pline.AddVertexAt(0, pline.GetPoint2dAt(0), 0.0, 0.0, 0.0);
                new_pline.AddVertexAt(1, pline.GetPoint2dAt(1), 0.0, 0.0, 0.0);
                _ents.Add(new_pline);
            }

            SetEntitiesProps(pline, _ent.Style);
            // Each call appends to the same _ents list, so calling twice on one builder returns
            // the entities of both calls.
            return _ents;
        }
    }
}
