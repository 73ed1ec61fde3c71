/*
 * Turns a two-vertex polyline into the graphics of a grid axis. These are the main line, short
 * extensions past both ends, a leader from the end extension to a circle marker, optional second
 * and third markers along that leader, and an optional side marker with a filled arrow. When
 * enabled, a matching leader and marker are also built at the start. All sizes are multiplied by a
 * factor fixed in the constructor. The jigs call the instance method with a fresh builder on every
 * redraw, and the static overload serves one-off calls.
 */
using System;
using System.Collections.Generic;
using acgi = Autodesk.AutoCAD.GraphicsInterface;

using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Geometry;


namespace SPDS.NET.Entities
{
    /// <summary>
    ///     Класс для построения линии оси
    /// </summary>
    internal class AxisLineBuilder : AxisBuilder<AxisLineClass>
    {
        /// <summary>
        /// Конструктор класса
        /// </summary>
        /// <param name="axis"></param>
        /// <param name="cf"></param>
        public AxisLineBuilder(AxisLineClass axis, double cf) : base(axis, cf)
        {
            // Replaces the factor stored by the base constructor with the caller's factor times
            // the axis user scale, further multiplied by the overall drawing scale for annotative
            // axes. For example, cf 1, UserScale 2 and an overall scale of 50 give 100.
            _cf = cf * axis.UserScale;
            if (axis.Anno) _cf *= SupportClass.GetOverallScale();
        }

        /// <summary>
        ///     Перегрузка метода для построения внешних объектов
        /// </summary>
        /// <param name="pline"></param>
        /// <param name="axis"></param>
        /// <param name="cf"></param>
        /// <returns></returns>
        public static List<Entity> GetEntities(Polyline pline, AxisLineClass axis, double cf)
        {
            var a1 = new AxisLineBuilder(axis, cf);
            return a1.GetEntities(pline);
        }

        /// <summary>
        ///     Метод вычисления сущностей оси и добавления их в переданный список объектов
        /// </summary>
        /// <param name="pline"></param>
        public List<Entity> GetEntities(Polyline pline)
        {
            // A continuous linetype for the extensions, the leaders and the arrow outline, while
            // the main line keeps the polyline's own linetype.
            var id = SupportClass.GetLineTypeId("Continuous");

            var p1 = pline.GetPoint3dAt(0);
            var p2 = pline.GetPoint3dAt(1);
            var angle = 0.0;

            //Основная линия
            Line line = new Line(p1, p2) { LinetypeId = pline.LinetypeId };
            var mainLine = line;
            _ents.Add(mainLine);
            // The direction from the first to the second vertex in the XY plane; the extension
            // lines are built along +X and then turned by it.
            angle = mainLine.Angle;

            var vectP1 = p1.GetAsVector();
            var vectP2 = p2.GetAsVector();

            // normalVector1 is the unit direction from the end back to the start and normalVector2
            // the one from start to end; each is used to step outward past its own end.
            Vector3d s1 = vectP1 - vectP2;
            var normalVector1 = s1.GetNormal();
            s1 = vectP2 - vectP1;
            var normalVector2 = s1.GetNormal();

            //Линия отступа начала
            Point3d pnt0 = p1;
            Point3d pnt1 = new Point3d(p1.X + _ent.BeginOffset * _cf, p1.Y, p1.Z);
            Line offsetBegLine = new Line(pnt0, pnt1) { LinetypeId = id, LinetypeScale = pline.LinetypeScale };
            // Rotating by angle minus pi turns the +X segment to point away from the second
            // vertex. For p1 (0,0), p2 (0,100), BeginOffset 5 and factor 1, the angle is pi/2 and
            // the line ends at (0,-5).
            offsetBegLine.TransformBy(Matrix3d.Rotation(angle - Math.PI, Vector3d.ZAxis, pnt0));
            _ents.Add(offsetBegLine);

            //Линия отступа конца
            pnt0 = p2;
            pnt1 = new Point3d(p2.X + _ent.EndOffset * _cf, p2.Y, p2.Z);
            Line offsetEndLine = new Line(pnt0, pnt1) { LinetypeId = id };
            // Rotating by the axis angle makes this segment continue the axis past its end; with
            // the same points and EndOffset 5 it ends at (0,105).
            offsetEndLine.TransformBy(Matrix3d.Rotation(angle, Vector3d.ZAxis, p2));
            _ents.Add(offsetEndLine);

            // ipnt1 is the tip of the end extension, and ipnt2 lies further out by the break
            // length. That length is raised to the marker radius when smaller, so the marker
            // centre is never closer than one radius to the tip.
            var ipnt1 = vectP2 + normalVector2 * _ent.EndOffset * _cf;
            //2 - расчетная точка концового излома
            var ipnt2 = vectP2 + normalVector2 * (_ent.EndOffset + (_ent.EndIzlom < _ent.Radius ? _ent.Radius : _ent.EndIzlom)) * _cf;

            using (Line endLine1 = new Line(ipnt1.ToPoint(), ipnt2.ToPoint()))
            {
                using (Line endLine2 = new Line(ipnt2.ToPoint(), (ipnt2 + normalVector2 * 10).ToPoint()))
                {
                    // endLine2 is a helper of length 10 turned a quarter turn around ipnt2, so it
                    // crosses the axis direction at right angles; the two helper lines only serve
                    // to find the marker centre.
                    endLine2.TransformBy(Matrix3d.Rotation(Math.PI / 2, Vector3d.ZAxis, endLine2.StartPoint));
                    // A nonzero break angle swings the leader around the extension tip. Extended
                    // to meet the perpendicular through ipnt2, the leader keeps the marker at the
                    // same distance along the axis and shifts it sideways, by 10*tan(30°) ≈ 5.77
                    // for a break length of 10 at 30 degrees.
                    if (Math.Abs(_ent.IzlomEndAngle) > 0) endLine1.TransformBy(Matrix3d.Rotation(_ent.IzlomEndAngle, Vector3d.ZAxis, endLine1.StartPoint));
                    using (Point3dCollection pts = SupportClass.Intersections(endLine1, endLine2, Intersect.ExtendBoth))
                    {
                        // With no intersection, as for a leader turned parallel to the helper, a
                        // new empty list is returned instead of the partly filled one, so a jig
                        // draws nothing for that frame.
                        if (pts.Count == 0) return new List<Entity>();
                        Vector3d s = pts[0].GetAsVector() - ipnt1;
                        Vector3d normal = s.GetNormal();
                        // The leader stops one scaled radius short of the centre, on the circle's
                        // rim.
                        Vector3d pnt3 = ipnt1 + normal * (s.Length - _ent.Radius * _cf);

                        Line marker1Line = new Line(ipnt1.ToPoint(), pnt3.ToPoint()) { LinetypeId = id };
                        _ents.Add(marker1Line);

                        GetMarkerEntities(pts[0], _ent.Radius, _ent.Text1, _ent.TextProps, _ent.Type1, _ents);
                        if (_ent.Marker2)
                        {
                            // Further markers sit in a row along the leader, each two radii past
                            // the previous centre so the circles touch. With leader length 20 and
                            // radius 4 at factor 1, the centres are at 20, 28 and 36.
                            pnt3 = ipnt1 + normal * (s.Length + _ent.Radius * 2 * _cf);
                            GetMarkerEntities(pnt3.ToPoint(), _ent.Radius, _ent.Text2, _ent.TextProps, _ent.Type2, _ents);
                        }
                        if (_ent.Marker3)
                        {
                            pnt3 = ipnt1 + normal * (s.Length + _ent.Radius * 4 * _cf);
                            GetMarkerEntities(pnt3.ToPoint(), _ent.Radius, _ent.Text3, _ent.TextProps, _ent.Type3, _ents);
                        }
                        if (_ent.Marker0)
                        {
                            Vector3d cp1 = endLine2.StartPoint.GetAsVector();
                            Vector3d cp2 = endLine2.EndPoint.GetAsVector();
                            Vector3d vector3D;
                            if (_ent.Marker0Side != OrientationSideEnum.Left)
                            {
                                s = cp2 - cp1;
                                vector3D = s.GetNormal();
                            }
                            else
                            {
                                s = cp1 - cp2;
                                vector3D = s.GetNormal();
                            }

                            Vector3d vector3DStep = vector3D;
                            cp1 = pts[0].GetAsVector() + vector3DStep * _ent.Radius * _cf;
                            // cp1 lies on the first marker's rim and cp2 a further Marker0Offset
                            // out; cp3 below puts the side circle one radius past cp2, so it
                            // touches the arrow tip.
                            cp2 = pts[0].GetAsVector() + vector3DStep * (_ent.Radius + _ent.Marker0Offset) * _cf;

                            Line marker0Line = new Line(cp1.ToPoint(), cp2.ToPoint());
                            _ents.Add(marker0Line);

                            Point3d ptEndMarker0Line = marker0Line.EndPoint;
                            Polyline marker0Polyline = new Polyline()
                            {
                                LinetypeId = id
                            };
                            marker0Polyline.AddVertexAt(0, ptEndMarker0Line.Point3DTo2D(), 0, 0, 0);
                            // The triangle is built with its tip at the line end, its base
                            // ArrowSize below and one unit wide at factor 1. It is then turned by
                            // the line angle minus a quarter turn, so the base points back toward
                            // the first marker.
                            marker0Polyline.AddVertexAt(1, new Point2d(ptEndMarker0Line.X + 0.5 * _cf, ptEndMarker0Line.Y - _ent.ArrowSize * _cf), 0, 0, 0);
                            marker0Polyline.AddVertexAt(2, new Point2d(ptEndMarker0Line.X - 0.5 * _cf, ptEndMarker0Line.Y - _ent.ArrowSize * _cf), 0, 0, 0);
                            marker0Polyline.AddVertexAt(3, ptEndMarker0Line.Point3DTo2D(), 0, 0, 0);
                            marker0Polyline.TransformBy(
                                Matrix3d.Rotation(marker0Line.Angle - Math.PI / 2, Vector3d.ZAxis, ptEndMarker0Line));
                            _ents.Add(marker0Polyline);

                            Point2dCollection points = new Point2dCollection();
                            // Only the first three vertices are taken, since the fourth repeats
                            // the first.
                            for (int i = 0; i < marker0Polyline.NumberOfVertices - 1; i++)
                            {
                                points.Add(marker0Polyline.GetPoint2dAt(i));
                            }
                            // The hatch loop is closed by repeating the first vertex; four zero
                            // bulges, one per loop point, keep the three edges straight.
                            points.Add(marker0Polyline.GetPoint2dAt(0));
                            DoubleCollection bulges = new DoubleCollection();
                            bulges.Add(0);
                            bulges.Add(0);
                            bulges.Add(0);
                            bulges.Add(0);

                            Hatch marker0Arrow = new Hatch() { PatternScale = 1.0 };
                            marker0Arrow.SetHatchPattern(HatchPatternType.PreDefined, "SOLID");
                            marker0Arrow.AppendLoop(HatchLoopTypes.Default, points, bulges);
                            _ents.Add(marker0Arrow);

                            Vector3d cp3 = cp2 + vector3D * _ent.Radius * _cf;

                            GetMarkerEntities(cp3.ToPoint(), _ent.Radius, _ent.Text0, _ent.TextProps, _ent.Type0, _ents);
                        }
                    }
                }
            }

            // At the start the same leader construction is used with the begin offset, break
            // length and angle, but only the first marker is built, showing Text1 as at the end.
            if (_ent.MarkersDblSide) //Это два набора маркеров спереди и сзади
            {
                ipnt1 = vectP1 + normalVector1 * _ent.BeginOffset * _cf;
                ipnt2 = vectP1 + normalVector1 * (_ent.BeginOffset + (_ent.BegIzlom < _ent.Radius ? _ent.Radius : _ent.BegIzlom)) * _cf;

                using (Line begLine1 = new Line(ipnt1.ToPoint(), ipnt2.ToPoint()))
                {
                    using (Line begLine2 = new Line(ipnt2.ToPoint(), (ipnt2 + normalVector1 * 10).ToPoint()))
                    {
                        begLine2.TransformBy(Matrix3d.Rotation(Math.PI / 2, Vector3d.ZAxis, begLine2.StartPoint));
                        if (Math.Abs(_ent.IzlomBegAngle) > 0) begLine1.TransformBy(Matrix3d.Rotation(_ent.IzlomBegAngle, Vector3d.ZAxis, begLine1.StartPoint));
                        using (Point3dCollection pts = SupportClass.Intersections(begLine1, begLine2, Intersect.ExtendBoth))
                        {
                            if (pts.Count == 0) return new List<Entity>();
                            Vector3d s = pts[0].GetAsVector() - ipnt1;
                            Vector3d normal = s.GetNormal();
                            Vector3d pnt3 = ipnt1 + normal * (s.Length - _ent.Radius * _cf);
                            _ents.Add(new Line(ipnt1.ToPoint(), pnt3.ToPoint()) { LinetypeId = id });

                            GetMarkerEntities(pts[0], _ent.Radius, _ent.Text1, _ent.TextProps, _ent.Type1, _ents);
                        }
                    }
                }
            }


            // Called once, after every entity above has been added, with the polyline and the axis
            // style.
            SetEntitiesProps(pline, _ent.Style);

            return _ents;
        }
    }
}
