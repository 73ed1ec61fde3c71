/*
 * Builds the drawable pieces of an elevation mark from a two-vertex polyline. The pieces are a
 * horizontal leader from the first vertex, a vertical line to the second vertex's height, the
 * value and comment texts, a shelf under the value, and an arrow at the corner. FormatValue turns
 * the stored value into the label. GetEntities returns the pieces in a fixed order that the grip
 * code indexes into.
 */
using System.Collections.Generic;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Geometry;
using SPDS.NET.Entities;
using SPDS.NET.Helpers;

namespace SPDS.NET.Entities
{
    internal class LevelMarkBuilder : BaseEntityBuilder<LevelMarkClass>
    {
        public LevelMarkBuilder(LevelMarkClass mark, double cf)
            : base(mark, cf)
        {
            // The base constructor gets the raw factor; _cf is then replaced with the user scale
            // and, for annotative marks, the overall scale too, e.g. cf 1, UserScale 2 and overall
            // scale 50 give 100.
            _cf = cf * mark.UserScale;
            if (mark.Anno)
                _cf *= SupportClass.GetOverallScale();
        }

        /// <summary>
        /// Builds a fixed-point format with Precision decimals, scales the value and swaps the
        /// point for a comma; e.g. Value 1.5, MeasurementScale 1, Precision 3 and ShowPlus give
        /// "+1,500", while a zero value gets no plus.
        /// </summary>
        public static string FormatValue(LevelMarkClass mark)
        {
            var format = "0";
            if (mark.Precision > 0)
            {
                format += ".";
                for (var i = 1; i <= mark.Precision; i++)
                    format += "0";
            }

            var value = (mark.Value * mark.MeasurementScale).ToString(format);
            if (mark.ShowPlus && mark.Value > 0)
                value = "+" + value;
            return value.Replace(".", ",");
        }

        /// <summary>
        /// Needs at least two vertices. Entities are added as leader, vertical line, value text,
        /// comment text, shelf, arrow; the grip code finds the leader and shelf by these positions.
        /// </summary>
        public List<Entity> GetEntities(Polyline pline)
        {
            var extLineLength = _ent.Style.BaseLineExtension * Scale;
            var dimLineExt = _ent.Style.LineExtension * Scale;
            var xOffset = _ent.Style.OffsetHorizontal * Scale;
            var yOffset = _ent.Style.OffsetVertical * Scale;

            Point3d max, min;
            var p1 = pline.GetPoint2dAt(0);
            // p2 is the corner: the second vertex's X on the first vertex's level.
            var p2 = new Point2d(pline.GetPoint2dAt(1).X, p1.Y);
            var p3 = pline.GetPoint2dAt(1);
            var dir = _ent.Direction == DirectionSideEnum.Up ? 1 : -1;

            //extended line
            var l1 = new Polyline(2);
            l1.AddVertexAt(0, p1, 0, 0, 0);
            l1.AddVertexAt(1, p1.X <= p2.X
                    ? new Point2d(p2.X + extLineLength, p2.Y)
                    : new Point2d(p2.X - extLineLength, p2.Y), 0, 0, 0);
            _ents.Add(l1);

            var y = p3.Y;

            // Keeps the shelf at least one text height from the corner: with the corner at Y 0,
            // the second vertex at Y 1 and a scaled height of 3 on an upward mark, y becomes 3.
            if (System.Math.Abs(p3.Y - p2.Y) < _ent.Height * Scale)
                y = p2.Y + _ent.Height * dir * Scale;

            //dimension line
            var l2 = new Polyline(2);
            l2.AddVertexAt(0, new Point2d(p2.X, p2.Y), 0, 0, 0);
            l2.AddVertexAt(1, new Point2d(p3.X, y), 0, 0, 0);
            _ents.Add(l2);

            var tsv = string.IsNullOrEmpty(_ent.NewTextValue) ? FormatValue(_ent) : _ent.NewTextValue;
            //text 1 - value
            var t1 = new DBText
            {
                TextString = tsv,
                Height = _ent.TextProp1.Height * Scale,
                Rotation = _ent.TextProp1.Rotation
            };
            SupportClass.GetTextStyleIDFromHandle(_ent.TextProp1, t1);

            max = t1.GeometricExtents.MaxPoint;
            min = t1.GeometricExtents.MinPoint;
            var tw1 = System.Math.Abs(max.X - min.X);
            // On a leftward mark the text is moved left by its own width so that it ends xOffset
            // before the vertical line; Z carries the mark value.
            t1.Position = p1.X <= p2.X
                ? new Point3d(l2.EndPoint.X + xOffset, l2.EndPoint.Y + yOffset, _ent.Value)
                : new Point3d(l2.EndPoint.X - xOffset - tw1, l2.EndPoint.Y + yOffset, _ent.Value);
            _ents.Add(t1);

            //text 2 - comment
            var t2 = new DBText
            {
                TextString = string.IsNullOrEmpty(_ent.Comments) ? "null" : _ent.Comments,
                Height = _ent.TextProp2.Height * Scale,
                Rotation = _ent.TextProp2.Rotation
            };
            SupportClass.GetTextStyleIDFromHandle(_ent.TextProp2, t2);

            max = t2.GeometricExtents.MaxPoint;
            min = t2.GeometricExtents.MinPoint;
            var th2 = System.Math.Abs(max.Y - min.Y);
            // An empty comment becomes the text "null", which the drawing code skips; the comment
            // sits below the shelf and lines up with the value text through tw1.
            t2.Position = p1.X <= p2.X
                ? new Point3d(l2.EndPoint.X + xOffset, l2.EndPoint.Y - yOffset - th2, _ent.Value)
                : new Point3d(l2.EndPoint.X - xOffset - tw1, l2.EndPoint.Y - yOffset - th2, _ent.Value);
            _ents.Add(t2);

            //extended line
            var l3 = new Polyline(2);
            l3.AddVertexAt(0, new Point2d(p3.X, y), 0, 0, 0);
            l3.AddVertexAt(1, p1.X <= p2.X
                ? new Point2d(p3.X + tw1 + dimLineExt, y)
                : new Point2d(p3.X - tw1 - dimLineExt, y), 0, 0, 0);
            _ents.Add(l3);

            //arrow
            var arrowPnt = l2.GetPoint2dAt(0);
            var thin = _ent.Style.ArrowThin * Scale;
            // Half the stroke width shifts the tip so the edge of the wide segment, not its centre
            // line, meets the corner.
            var dist = thin / 2;
            var arrow = new Polyline(3);
            if (l2.StartPoint.Y < l2.EndPoint.Y)
            {
                arrow.AddVertexAt(0,
                    new Point2d(arrowPnt.X - _ent.ArrowHeight * Scale, arrowPnt.Y + _ent.ArrowHeight * Scale + dist),
                    0, thin, thin);
                arrow.AddVertexAt(1, new Point2d(arrowPnt.X, arrowPnt.Y + dist), 0, thin, thin);
                arrow.AddVertexAt(2,
                    new Point2d(arrowPnt.X + _ent.ArrowHeight * Scale,
                        arrowPnt.Y + _ent.ArrowHeight * Scale + dist), 0, thin, thin);
            }
            else
            {
                arrow.AddVertexAt(0,
                    new Point2d(arrowPnt.X - _ent.ArrowHeight * Scale, arrowPnt.Y - _ent.ArrowHeight * Scale - dist),
                    0, thin, thin);
                arrow.AddVertexAt(1, new Point2d(arrowPnt.X, arrowPnt.Y - dist), 0, thin, thin);
                arrow.AddVertexAt(2,
                    new Point2d(arrowPnt.X + _ent.ArrowHeight * Scale,
                        arrowPnt.Y - _ent.ArrowHeight * Scale - dist), 0, thin, thin);
            }
            _ents.Add(arrow);

            SetEntitiesProps(pline, _ent.Style);
            return _ents;
        }
    }
}
