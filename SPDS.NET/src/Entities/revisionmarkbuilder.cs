/*
 * Turns a revision mark and its leader polyline into plain AutoCAD entities: the leader line, the
 * revision number inside a slanted parallelogram frame, an optional note with an underline, and
 * one line from the leader end to each arrow target. The frame's size comes from the measured
 * extents of the number text. The direction of the line from the polyline's first to last point
 * decides which way the frame and note extend from the leader end. The constructor fixes the scale
 * factor, GetEntities collects entities into the inherited list, and GetArrowPoints converts
 * stored absolute points into offsets the first time it runs.
 */
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Geometry;
using System;
using System.Collections.Generic;
using System.Linq;

namespace SPDS.NET.Entities
{
    public class RevisionMarkBuilder : BaseEntityBuilder<RevisionMarkClass>
    {

        /// <summary>
        /// Конструктор
        /// </summary>
        public RevisionMarkBuilder(RevisionMarkClass ent, double cf) : base(ent, cf) 
        {

            // Example: a conversion factor of 1 with UserScale 2 gives 2; for an annotative mark
            // with an overall scale of 50 it becomes 100.
            _cf = cf * ent.UserScale;

            if (ent.Anno)
                _cf *= SupportClass.GetOverallScale();
        }



        /// <summary>
        /// Построение примитивов отметки
        /// </summary>
        /// <param name="pline"></param>
        /// <returns></returns>
        public List<Entity> GetEntities(Polyline pline)
        {


            var startPoint = pline.StartPoint;
            var endPoint = pline.EndPoint;

            // This first entity is read back below for its angle, so it must stay at index 0.
            _ents.Add(new Line(startPoint, endPoint));

            // текст
            var tMain = new DBText { Height = _ent.TextProp.Height * Scale, TextString = _ent.TextValue };
            SupportClass.GetTextStyleIDFromHandle(_ent.TextProp, tMain);

            // Расчет точек выноска
            double agl1 = Math.PI / 3; // 60 гр
            // 30°, the complement of the 60° frame slant; the text height times tan(30°) is how
            // far a 60° side leans over that height.
            var agl2 = Math.PI / 2 - agl1;

            var mExt = tMain.GeometricExtents.MinPoint;
            var maxExt = tMain.GeometricExtents.MaxPoint;

            var width = Math.Abs(maxExt.X - mExt.X);
            var height = Math.Abs(maxExt.Y - mExt.Y);

            var hgnt = height * Math.Tan(agl2);

            // Frame side length: the text width plus 1.5 times that lean. For a text 10 wide and
            // 3.5 high the lean is about 2.02 and oLine about 13.03.
            var oLine = 1.5 * hgnt + width;

            var ostp = Point3d.Origin;

            var o1 = Point3d.Origin;
            var o2 = Point3d.Origin;
            var o3 = Point3d.Origin;

            // угол линии выноски к горизонту
            var angl = ((Line)_ents[0]).Angle;

            // надпись примечания
            var HasComment = !string.IsNullOrEmpty(_ent.Note);

            // ширина примечания
            double noteWidth = 0;

            // небольшой текст
            if (HasComment)
            {
                var tOther = new DBText { Height = _ent.NoteProp.Height * Scale, TextString = _ent.Note };
                SupportClass.GetTextStyleIDFromHandle(_ent.NoteProp, tOther);

                var oext = tOther.GeometricExtents.MinPoint;
                var mxxt = tOther.GeometricExtents.MaxPoint;

                var wid = Math.Abs(mxxt.X - oext.X);
                noteWidth = wid;

                // The note stays the last entity until a branch below sets its position through
                // _ents[_ents.Count - 1], so nothing may be added in between.
                _ents.Add(tOther);
            }


            // 1 квадрант
            if ((angl >= 0) && (angl <= Math.PI / 2))
            {

                // Leader pointing right and up: the note sits right of the end point, the frame
                // starts after it, and the underline runs from the end point to o2. o3 is o2 plus
                // oLine at 60° and ostp is o3 minus oLine, giving the parallelogram o1, o2, o3,
                // ostp.
                if (HasComment)
                {

                    ((DBText)_ents[_ents.Count - 1]).Position = SupportClass.Point3dIncrease(endPoint, _ent.Style.OffsetHorizontal * Scale, _ent.Style.OffsetVertical * Scale, 0);

                    o1 = SupportClass.Point3dIncrease(endPoint, _ent.Style.OffsetHorizontal * 2 * Scale + noteWidth, 0, 0);
                    o2 = SupportClass.Point3dIncrease(o1, oLine, 0, 0);

                    o3 = SupportClass.Point3dIncrease(o2, oLine, 0, 0).TransformBy(Matrix3d.Rotation(agl1, Vector3d.ZAxis, o2));
                    ostp = SupportClass.Point3dIncrease(o3, -oLine, 0, 0);

                    _ents.Add(new Autodesk.AutoCAD.DatabaseServices.Line(endPoint, o2));

                }
                else
                {

                    o1 = endPoint;
                    o2 = SupportClass.Point3dIncrease(o1, oLine, 0, 0);

                    o3 = SupportClass.Point3dIncrease(o2, oLine, 0, 0).TransformBy(Matrix3d.Rotation(agl1, Vector3d.ZAxis, o2));
                    ostp = SupportClass.Point3dIncrease(o3, -oLine, 0, 0);

                }
            }
            else if ((angl > Math.PI / 2) && (angl <= Math.PI))
            {

                // Leftward leaders mirror the layout: the note is shifted left by its width, o2
                // lies oLine left of o1, and the top edge runs from o3 back to the right to ostp.
                if (HasComment)
                {

                    ((DBText)_ents[_ents.Count - 1]).Position = SupportClass.Point3dIncrease(endPoint, -(noteWidth + _ent.Style.OffsetHorizontal * Scale), _ent.Style.OffsetVertical * Scale, 0);

                    o1 = SupportClass.Point3dIncrease(endPoint, -(_ent.Style.OffsetHorizontal * 3 * Scale + noteWidth), 0, 0);
                    o2 = SupportClass.Point3dIncrease(o1, -oLine, 0, 0);

                    o3 = SupportClass.Point3dIncrease(o2, oLine, 0, 0).TransformBy(Matrix3d.Rotation(agl1, Vector3d.ZAxis, o2));
                    ostp = SupportClass.Point3dIncrease(o3, +oLine, 0, 0);

                    _ents.Add(new Line(endPoint, o2));
                }
                else
                {
                    o1 = endPoint;
                    o2 = SupportClass.Point3dIncrease(o1, -oLine, 0, 0);

                    o3 = SupportClass.Point3dIncrease(o2, oLine, 0, 0).TransformBy(Matrix3d.Rotation(agl1, Vector3d.ZAxis, o2));
                    ostp = SupportClass.Point3dIncrease(o3, +oLine, 0, 0);

                }

            }

            else if ((angl > Math.PI) && (angl <= 1.5 * Math.PI))
            {

                if (HasComment)
                {

                    ((DBText)_ents[_ents.Count - 1]).Position = SupportClass.Point3dIncrease(endPoint, -(noteWidth + _ent.Style.OffsetHorizontal * Scale), _ent.Style.OffsetVertical * Scale, 0);

                    o1 = SupportClass.Point3dIncrease(endPoint, -(_ent.Style.OffsetHorizontal * 3 * Scale + noteWidth), 0, 0);
                    o2 = SupportClass.Point3dIncrease(o1, -oLine, 0, 0);

                    o3 = SupportClass.Point3dIncrease(o2, oLine, 0, 0).TransformBy(Matrix3d.Rotation(agl1, Vector3d.ZAxis, o2));
                    ostp = SupportClass.Point3dIncrease(o3, +oLine, 0, 0);

                    _ents.Add(new Line(endPoint, o2));
                }
                else
                {
                    // Without a note a down-left leader hangs the frame below: ostp is the end
                    // point, o3 lies oLine to its left, and the 240° rotation puts o2 at about
                    // (-1.5, -0.87) times oLine from the end point, with o1 oLine right of o2.
                    ostp = endPoint;
                    o3 = SupportClass.Point3dIncrease(ostp, -oLine, 0, 0);

                    o2 = SupportClass.Point3dIncrease(o3, oLine, 0, 0).TransformBy(Matrix3d.Rotation(Math.PI + agl1, Vector3d.ZAxis, o3));
                    o1 = SupportClass.Point3dIncrease(o2, +oLine, 0, 0);

                }


            }
            else
            {
                // Angles above 1.5π; with a note the layout is the same as for the first quadrant.
                if (HasComment)
                {

                    ((DBText)_ents[_ents.Count - 1]).Position = SupportClass.Point3dIncrease(endPoint, _ent.Style.OffsetHorizontal * Scale, _ent.Style.OffsetVertical * Scale, 0);

                    o1 = SupportClass.Point3dIncrease(endPoint, _ent.Style.OffsetHorizontal * 2 * Scale + noteWidth, 0, 0);
                    o2 = SupportClass.Point3dIncrease(o1, oLine, 0, 0);

                    o3 = SupportClass.Point3dIncrease(o2, oLine, 0, 0).TransformBy(Matrix3d.Rotation(agl1, Vector3d.ZAxis, o2));
                    ostp = SupportClass.Point3dIncrease(o3, -oLine, 0, 0);

                    _ents.Add(new Line(endPoint, o2));

                }
                else
                {

                    // Without a note the frame hangs below the end point; with oLine = L the
                    // corners are o1 = end + L(-0.5, -0.87), o2 = end + L(0.5, -0.87), o3 = end +
                    // L(1, 0) and ostp = the end point.
                    o1 = SupportClass.Point3dIncrease(endPoint, +oLine, 0, 0).TransformBy(Matrix3d.Rotation(Math.PI + agl1, Vector3d.ZAxis, endPoint));
                    o2 = SupportClass.Point3dIncrease(o1, oLine, 0, 0);

                    o3 = SupportClass.Point3dIncrease(o2, oLine, 0, 0).TransformBy(Matrix3d.Rotation(agl1, Vector3d.ZAxis, o2));
                    ostp = SupportClass.Point3dIncrease(o3, -oLine, 0, 0);

                }

            }

            // Координаты основного надписи
            var mainPoint = SupportClass.GetPoint3dMid(o1, o3);
            // Centres the number on the midpoint of the o1–o3 diagonal by moving its insertion
            // point back by half the measured width and height.
            tMain.Position = SupportClass.Point3dIncrease(mainPoint, -width / 2,-height / 2, 0);
            _ents.Add(tMain);

            // расчитываем точки стрелочек
            foreach (var point in GetArrowPoints(pline))
            {
                // One line from the leader end to each arrow target; with no stored points none
                // are drawn.
                _ents.Add(new Autodesk.AutoCAD.DatabaseServices.Line(endPoint, point));
            }

            // линия вокруг текста
            

            var plr = new Polyline(5);

            // The fifth vertex repeats o1, closing the outline by geometry rather than by the
            // Closed flag.
            plr.AddVertexAt(0, SupportClass.Point3DTo2D(o1), 0, 0, 0);
            plr.AddVertexAt(1, SupportClass.Point3DTo2D(o2), 0, 0, 0);
            plr.AddVertexAt(2, SupportClass.Point3DTo2D(o3), 0, 0, 0);
            plr.AddVertexAt(3, SupportClass.Point3DTo2D(ostp), 0, 0, 0);
            plr.AddVertexAt(4, SupportClass.Point3DTo2D(o1), 0, 0, 0);

            _ents.Add(plr);

            SetEntitiesProps(pline, _ent.Style);


            return _ents;
        }



        /// <summary>
        /// Вычисление точек стрелки
        /// </summary>
        /// <param name="pline"></param>
        /// <returns></returns>
        public IEnumerable<Point3d> GetArrowPoints(Polyline pline)
        {
            var endPoint = pline.EndPoint;

            // Conversion runs once, only while no offsets exist: absolute points become vectors
            // from the current leader end and PointsOld is emptied, so later calls and saves use
            // offsets. Example: end (100, 50) and old point (90, 40) give (-10, -10); if the end
            // later moves to (120, 50) the arrow ends at (110, 40).
            if(_ent.Points.Count == 0 && _ent.PointsOld.Count != 0)
            {
                foreach (var point in _ent.PointsOld)
                    _ent.Points.Add(endPoint.GetVectorTo(point));

                _ent.PointsOld.Clear();
            }


            // The sequence is lazy, so the points are computed when the foreach in GetEntities
            // enumerates them.
            return _ent.Points.Select(pv => endPoint + pv);

        }


    }
}
