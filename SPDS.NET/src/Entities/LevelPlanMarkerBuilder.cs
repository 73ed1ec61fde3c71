/*
 * Turns a level plan mark into the entities that draw it, placed at the start point of a given
 * polyline: the formatted value as text, an optional underline or frame, and, for each node, a
 * leader line with a filled round dot. The text is added before any other entity, and the grip
 * overrule relies on this when it reads ents[0]. When Mask is set, a separate closed rectangle is
 * built and exposed through BorderLine for the draw overrule to fill. The builder owns that
 * rectangle and disposes it when it is rebuilt or when the builder is disposed.
 */
using System.Collections.Generic;
using System.Linq;
using Autodesk.AutoCAD.ApplicationServices;
using Autodesk.AutoCAD.Colors;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Geometry;
using Autodesk.AutoCAD.GraphicsInterface;
using Autodesk.AutoCAD.Runtime;
using Polyline = Autodesk.AutoCAD.DatabaseServices.Polyline;

namespace SPDS.NET.Entities
{
    public class LevelPlanMarkerBuilder : BaseEntityBuilder<LevelPlanMarkerClass>
    {
        /// <summary>
        /// Mask rectangle around the text. It is null until GetEntities runs with Mask set.
        /// </summary>
        private Polyline _plineBorder;

        public Polyline BorderLine => _plineBorder;

        /// <summary>
        /// The base conversion factor is multiplied by the mark's UserScale and, for annotative
        /// marks, by the overall scale. For example, cf 1, UserScale 2 and overall scale 100 give
        /// 200.
        /// </summary>
        public LevelPlanMarkerBuilder(LevelPlanMarkerClass mark, double cf) : base(mark, cf)
        {
            _cf = cf * mark.UserScale;
            if (mark.Anno)
                _cf *= SupportClass.GetOverallScale();
        }

        /// <summary>
        /// Builds a custom format of "0" plus one zero per decimal place. Precision 2 gives "0.00",
        /// so 1.5 becomes "1.50", then "1,50" after the point is replaced, and "+1,50" with
        /// ShowPlus. Zero and negative values never get a plus, and Precision 0 or below shows a
        /// whole number.
        /// </summary>
        public static string FormatValue(LevelPlanMarkerClass mark)
        {
            var format = "0";

            if (mark.Precision > 0)
            {
                format += ".";
                for (var i = 1; i <= mark.Precision; i++)
                    format += "0";
            }

            // ToString uses the current culture, so the separator may already be a comma. The
            // Replace below only changes a point.
            var t = mark.Value.ToString(format);

            if (mark.ShowPlus && mark.Value > 0)
                t = $"+{t}";
            return t.Replace(".", ",");
        }
    
        public List<Entity> GetEntities(Polyline pline)
        {
            // Style offsets and the dot radius are style values multiplied by Scale to get drawing
            // units.
            var offsetBorder = _ent.Style.OffsetBorder * Scale;
            var offsetMask = _ent.Style.OffsetBorder * Scale; ;
            var markerRadius = _ent.Style.MarkerRadius * Scale;
            
            var value = FormatValue(_ent);

            DBText textField = new DBText
            {
                TextString = value,
                Height = _ent.TextProp.Height * Scale,
                Rotation = _ent.TextProp.Rotation
            };

            SupportClass.GetTextStyleIDFromHandle(_ent.TextProp, textField);

            // Width and height are read from the text's block extents before the text is moved to
            // the start point.
            var maxPoint = textField.GetBlockExtents().MaxPoint;
            var minPoint = textField.GetBlockExtents().MinPoint;
            var fieldWidth = System.Math.Abs(maxPoint.X - minPoint.X);
            var fieldHeight = System.Math.Abs(maxPoint.Y - minPoint.Y);

            textField.Position = pline.StartPoint;

            // The mask rectangle reaches offsetMask past the text box on every side. Its fifth
            // vertex repeats the first so the outline closes, and any rectangle from an earlier
            // call is disposed first.
            if (_ent.Mask)
            {
                _plineBorder?.Dispose();
                _plineBorder = new Polyline();
                _plineBorder.AddVertexAt(0, new Point2d(pline.StartPoint.X - offsetMask, pline.StartPoint.Y - offsetMask), 0.0, 0.0, 0.0);
                _plineBorder.AddVertexAt(1, new Point2d(pline.StartPoint.X - offsetMask, pline.StartPoint.Y + fieldHeight + offsetMask), 0.0, 0.0, 0.0);
                _plineBorder.AddVertexAt(2, new Point2d(pline.StartPoint.X + fieldWidth + offsetMask, pline.StartPoint.Y + fieldHeight + offsetMask), 0.0, 0.0, 0.0);
                _plineBorder.AddVertexAt(3, new Point2d(pline.StartPoint.X + fieldWidth + offsetMask, pline.StartPoint.Y - offsetMask), 0.0, 0.0, 0.0);
                _plineBorder.AddVertexAt(4, new Point2d(pline.StartPoint.X - offsetMask, pline.StartPoint.Y - offsetMask), 0.0, 0.0, 0.0);
            }
          
            // Added before any border or node entity, so it sits at index 0 of the returned list.
            _ents.Add(textField);
            
            // For None, this empty polyline is neither added nor drawn. Bottom adds a two-point
            // underline offsetBorder below the text; Frame adds a closed rectangle offsetBorder
            // outside the text.
            Polyline borderLine = new Polyline();
            switch (_ent.BorderType)
            {
                case BorderTypeEnum.None:
                    break;
                case BorderTypeEnum.Bottom:
                {
                    borderLine.AddVertexAt(0, new Point2d(pline.StartPoint.X - offsetBorder, pline.StartPoint.Y - offsetBorder), 0.0, 0.0, 0.0);
                    borderLine.AddVertexAt(1, new Point2d(pline.StartPoint.X + fieldWidth + offsetBorder, pline.StartPoint.Y - offsetBorder), 0.0, 0.0, 0.0);
                    _ents.Add(borderLine);
                    break;
                }
                case BorderTypeEnum.Frame:
                {
                    borderLine.AddVertexAt(0, new Point2d(pline.StartPoint.X - offsetBorder, pline.StartPoint.Y - offsetBorder), 0.0, 0.0, 0.0);
                    borderLine.AddVertexAt(1, new Point2d(pline.StartPoint.X - offsetBorder, pline.StartPoint.Y + fieldHeight + offsetBorder), 0.0, 0.0, 0.0);
                    borderLine.AddVertexAt(2, new Point2d(pline.StartPoint.X + fieldWidth + offsetBorder, pline.StartPoint.Y + fieldHeight + offsetBorder), 0.0, 0.0, 0.0);
                    borderLine.AddVertexAt(3, new Point2d(pline.StartPoint.X + fieldWidth + offsetBorder, pline.StartPoint.Y - offsetBorder), 0.0, 0.0, 0.0);
                    borderLine.AddVertexAt(4, new Point2d(pline.StartPoint.X - offsetBorder, pline.StartPoint.Y - offsetBorder), 0.0, 0.0, 0.0);
                    _ents.Add(borderLine);
                    break;
                }
                // For any other enum value the polyline is released, and the node loop below skips
                // every node.
                default:
                {
                    borderLine.Dispose();
                    break;
                }
            }

            // Each node vector is added to vertex 0 to get the node's absolute point. The leader
            // to that point starts at the nearest border point.
            foreach (var node in _ent.Nodes)
            {
                var vertToBorder = pline.GetPoint2dAt(0) + node;

                Point2d p1, p2;
                switch (_ent.BorderType)
                {
                    // Without a border, two points below the text's bottom corners act as
                    // underline ends. The nearer one is used; on a tie the right-hand one wins,
                    // because d1 < d2 is false.
                    case BorderTypeEnum.None:
                    {
                        p1 = new Point2d(textField.Position.X - offsetBorder, textField.Position.Y - offsetBorder);
                        p2 = new Point2d(textField.Position.X + fieldWidth + offsetBorder, textField.Position.Y - offsetBorder);
                        var d1 = vertToBorder.GetDistanceTo(p1);
                        var d2 = vertToBorder.GetDistanceTo(p2);
                        p1 = d1 < d2 ? p1 : p2;
                        break;
                    }
                    case BorderTypeEnum.Bottom:
                    {
                        p1 = borderLine.GetPoint2dAt(0);
                        p2 = borderLine.GetPoint2dAt(1);
                        var d1 = vertToBorder.GetDistanceTo(p1);
                        var d2 = vertToBorder.GetDistanceTo(p2);
                        p1 = d1 < d2 ? p1 : p2;
                        break;
                    }
                    // The leader starts at the nearest of the four frame corners: 0 bottom-left, 1
                    // top-left, 2 top-right, 3 bottom-right. The checks run in order and later
                    // ones overwrite earlier ones, so on a tie the last matching corner wins. A
                    // node equally near corners 0 and 3 starts from corner 3.
                    case BorderTypeEnum.Frame:
                    {
                        p1 = borderLine.GetPoint2dAt(0);
                        p2 = borderLine.GetPoint2dAt(1);

                        var p3 = borderLine.GetPoint2dAt(2);
                        var p4 = borderLine.GetPoint2dAt(3);

                        var d1 = vertToBorder.GetDistanceTo(p1);
                        var d2 = vertToBorder.GetDistanceTo(p2);
                        var d3 = vertToBorder.GetDistanceTo(p3);
                        var d4 = vertToBorder.GetDistanceTo(p4);

                        var dmin1 = System.Math.Min(d1, d2);
                        var dmin2 = System.Math.Min(d3, d4);
                        var dmin3 = System.Math.Min(dmin1, dmin2);

                        if (System.Math.Abs(dmin3 - d1) < Tolerance.Global.EqualPoint)
                            p1 = p2 = p1;

                        if (System.Math.Abs(dmin3 - d2) < Tolerance.Global.EqualPoint)
                            p1 = p2 = p2;

                        if (System.Math.Abs(dmin3 - d3) < Tolerance.Global.EqualPoint)
                            p1 = p2 = p3;

                        if (System.Math.Abs(dmin3 - d4) < Tolerance.Global.EqualPoint)
                            p1 = p2 = p4;
                        break;
                    }
                    // Border types other than the three handled get no leader and no dot for this
                    // node.
                    default:
                        continue;
                }

                // With no border the empty polyline is never used, so it is released on the first
                // node. Later nodes dispose nothing because it is then null.
                if (_ent.BorderType == BorderTypeEnum.None)
                {
                    borderLine?.Dispose();
                    borderLine = null;
                }

                Polyline pLine = new Polyline(2);
                pLine.AddVertexAt(0, p1, 0.0, 0.0, 0.0);
                pLine.AddVertexAt(1, vertToBorder, 0.0, 0.0, 0.0);
                _ents.Add(pLine);

                // Точечка
                var point = new Point3d(vertToBorder.X, vertToBorder.Y, pline.Elevation);
                // The dot is a diamond of radius markerRadius around the node point, drawn as an
                // outline and filled by the hatch below.
                Polyline hvertical = new Polyline(4);
                hvertical.AddVertexAt(0, new Point2d(vertToBorder.X + markerRadius, vertToBorder.Y), 0.0, 0.0, 0.0);
                hvertical.AddVertexAt(1, new Point2d(vertToBorder.X, vertToBorder.Y + markerRadius), 0.0, 0.0, 0.0);
                hvertical.AddVertexAt(2, new Point2d(vertToBorder.X - markerRadius, vertToBorder.Y), 0.0, 0.0, 0.0);
                hvertical.AddVertexAt(3, new Point2d(vertToBorder.X, vertToBorder.Y - markerRadius), 0.0, 0.0, 0.0);
                _ents.Add(hvertical);

                // The hatch loop repeats the first diamond vertex to close, which gives five
                // points for four edges. Each edge gets one bulge, and a non-zero bulge turns its
                // edge into an arc, so the filled shape is rounded.
                Point2dCollection points = new Point2dCollection();
                for (var i = 0; i < hvertical.NumberOfVertices; i++)
                    points.Add(hvertical.GetPoint2dAt(i));
                points.Add(hvertical.GetPoint2dAt(0));

                DoubleCollection chamfers = new DoubleCollection { 0.4143, 0.4143, 0.4143, 0.4143 };

                Hatch h = new Hatch
                {
                    PatternScale = 1
                };
                h.SetHatchPattern(HatchPatternType.PreDefined, "SOLID");
                h.AppendLoop(HatchLoopTypes.Default, points, chamfers);
                _ents.Add(h);       
            }
           
            SetEntitiesProps(pline, _ent.Style);
            return _ents;
        }

        /// <summary>
        /// Releases the mask rectangle before the base class cleans up. Callers create the builder
        /// in a using block, so this runs after every draw.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (!_disposed & disposing)
            {
                _plineBorder?.Dispose();
                _plineBorder = null;
            }

            base.Dispose(disposing);
        }
    }
}
