/*
 * Builds the drawing entities of a break symbol from a two-vertex polyline. It draws one or two
 * break lines (a zigzag, an S-curve, a looped cylindrical form, or four zigzags around a
 * rectangle) and a solid hatch between them. GetEntities first places a second line offset from
 * the first by the style's hatch angle and height, then draws the chosen form along each line. It
 * then joins the generated polylines' vertices and bulges into hatch loops and copies colour,
 * layer, lineweight and plot style from the source polyline through SetEntitiesProps. Results live
 * in the inherited _ents list, which every new build disposes and refills; GetLines runs the same
 * build and reduces each line to a start, middle and end point.
 */
using System;
using System.Collections.Generic;
using Autodesk.AutoCAD.Colors;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Geometry;
using SPDS.NET.Styles;

namespace SPDS.NET.Entities
{
    /// <summary>
    /// Builder for BreakClass entities; form, side, sizes, offsets and wave ratio come from _ent,
    /// and lengths are multiplied by the inherited Scale before use.
    /// </summary>
    internal sealed class BreakBuilder : BaseEntityBuilder<BreakClass>
    {
        /// <summary>
        /// Fill colour for every hatch the builder makes; kept apart because SetEntitiesProps
        /// recolours all non-hatch entities but leaves hatches with this colour.
        /// </summary>
        private readonly Color _hatchColor;

        /// <summary>
        /// Rebuilds the given EntityColor as a true RGB colour for hatches, then replaces the scale
        /// factor set by the base: cf times the entity's user scale, and times the overall scale
        /// from SupportClass for annotative entities. Example: cf 1, UserScale 2 and an annotative
        /// entity with overall scale 50 give 100.
        /// </summary>
        public BreakBuilder(BreakClass ent, double cf, EntityColor color)
            : base(ent, cf)
        {
            _hatchColor = Color.FromRgb(color.Red, color.Green, color.Blue); 
            _cf = cf * ent.UserScale;
            if (ent.Anno) { _cf *= SupportClass.GetOverallScale(); }
        }

        /// <summary>
        /// Needs pline to have at least two vertices; vertices 0 and 1 place the symbol, while the
        /// whole polyline length sets the first line's default length and the wave step. The
        /// returned list is the builder's own, shared with every later call.
        /// </summary>
        public List<Entity> GetEntities(Polyline pline)
        {
            // A NaN or zero length returns the list as it stands: empty on a first call, or still
            // holding the previous build, which is then neither disposed nor rebuilt.
            if (double.IsNaN(pline.Length) | pline.Length == 0) { return _ents; }
            
            // Entities of the previous build are disposed before clearing, so any reference a
            // caller kept from an earlier call becomes unusable here.
            if (_ents.Count != 0)
            {
                _ents.ForEach(i => i.Dispose());
                _ents.Clear();
            }
            Point2d pt1 = pline.GetPoint2dAt(0);
            Point2d pt2 = pline.GetPoint2dAt(1);
            double len = pline.Length;
            double len2;
            // Half the polyline length divided by WaveRatio, used only as the sideways offset of
            // the cylindrical loops; length 100 and WaveRatio 10 give 5.
            double step = pline.Length / _ent.WaveRatio / 2.0;

            // Unrotated copy of the first segment; its Angle orients every non-rectangular form,
            // and the finally block disposes it on every path.
            var tmpLine = new Line(pline.GetPoint3dAt(0), pline.GetPoint3dAt(1));
            try
            {
                // Left mirrors the second line's placement and the cylindrical loops to the other
                // side of the first line; any other side uses sign 1.
                int sign = _ent.Side == OrientationSideEnum.Left ? -1 : 1;
                Point2d p3;
                Point2d p2;
                // The second line starts where a copy of the first segment, rotated by HatchAngle
                // with the sign applied about its start, reaches after HatchHeight along its
                // direction; it then runs HatchLen parallel to the first line. So p2 is its start
                // and p3 its end: with a segment along +X, sign 1, angle pi/2, height 10 and
                // length 50, p2 lies 10 above pt1 and p3 lies 50 further along X.
                using (var tmpHatchLine = new Line(pline.GetPoint3dAt(0), pline.GetPoint3dAt(1)))
                {
                    tmpHatchLine.TransformBy(Matrix3d.Rotation(sign * _ent.HatchAngle, Vector3d.ZAxis, tmpHatchLine.StartPoint));
                    Vector3d tmpVector = tmpHatchLine.StartPoint.GetVectorTo(tmpHatchLine.EndPoint);
                    Vector3d tmpVectorNormal = tmpVector.GetNormal();
                    Point3d tmpStartPoint = tmpHatchLine.StartPoint + tmpVectorNormal * _ent.HatchHeight;
                    // The direction is taken again from the unrotated line so the second line
                    // stays parallel to the first, not to the rotated copy.
                    tmpVector = tmpLine.StartPoint.GetVectorTo(tmpLine.EndPoint);
                    tmpVectorNormal = tmpVector.GetNormal();

                    p3 = SupportClass.Point3DTo2D(tmpStartPoint + tmpVectorNormal * _ent.HatchLen);
                    p2 = SupportClass.Point3DTo2D(tmpStartPoint);
                }

                // Rectangle mode discards the second line computed above. The two vertices become
                // opposite corners: pt1 and pt2 are top-left and top-right, p2 and p3 are
                // bottom-left and bottom-right. A zigzag is drawn on each side in world axes,
                // without the segment's angle.
                if (_ent.IsRec)
                {
                    double minx = Math.Min(pline.GetPoint2dAt(0).X, pline.GetPoint2dAt(1).X);
                    double maxx = Math.Max(pline.GetPoint2dAt(0).X, pline.GetPoint2dAt(1).X);
                    double miny = Math.Min(pline.GetPoint2dAt(0).Y, pline.GetPoint2dAt(1).Y);
                    double maxy = Math.Max(pline.GetPoint2dAt(0).Y, pline.GetPoint2dAt(1).Y);

                    pt1 = new Point2d(minx, maxy);
                    pt2 = new Point2d(maxx, maxy);
                    p2 = new Point2d(minx, miny);
                    p3 = new Point2d(maxx, miny);

                    // len is the rectangle's width and len2 its height; corners (0,0) and (100,40)
                    // give len 100 and len2 40.
                    len = pt1.GetDistanceTo(pt2);
                    len2 = pt2.GetDistanceTo(p3);

                    // Each zigzag has eight vertices: an Offset extension before the start, the
                    // start, a first foot that leaves (len - Length)/2 on both sides, a peak
                    // Height/2 up, a trough Height/2 down, a second foot back on the base line,
                    // the end, and an Offset extension. With Scale 1, len 100, Length 10, Height 6
                    // and Offset 2 from (0,0): (-2,0), (0,0), (45,0), (47.5,3), (52.5,-3), (55,0),
                    // (100,0), (102,0).
                    var pl1 = new Polyline();
                    pl1.AddVertexAt(0, SupportClass.Point2dIncrease(pt1, -1.0 * _ent.Offset * Scale, 0.0), 0.0, 0.0, 0.0);
                    pl1.AddVertexAt(1, pt1, 0.0, 0.0, 0.0);
                    pl1.AddVertexAt(2, SupportClass.Point2dIncrease(pt1, (len - _ent.Length * Scale) / 2.0, 0.0), 0.0, 0.0, 0.0);
                    pl1.AddVertexAt(3, SupportClass.Point2dIncrease(pl1.GetPoint2dAt(2), _ent.Length * Scale / 4.0, _ent.Height * Scale / 2.0), 0.0, 0.0, 0.0);
                    pl1.AddVertexAt(4, SupportClass.Point2dIncrease(pl1.GetPoint2dAt(3), _ent.Length * Scale / 2.0, -_ent.Height * Scale), 0.0, 0.0, 0.0);
                    pl1.AddVertexAt(5, SupportClass.Point2dIncrease(pl1.GetPoint2dAt(4), _ent.Length * Scale / 4.0, _ent.Height * Scale / 2.0), 0.0, 0.0, 0.0);
                    pl1.AddVertexAt(6, SupportClass.Point2dIncrease(pl1.GetPoint2dAt(1), len, 0.0), 0.0, 0.0, 0.0);
                    pl1.AddVertexAt(7, SupportClass.Point2dIncrease(pl1.GetPoint2dAt(6), _ent.Offset * Scale, 0.0), 0.0, 0.0, 0.0);
                    _ents.Add(pl1);

                    // The left side is built horizontally from the top-left corner with the height
                    // as its length, then turned -90 degrees about that corner so it runs down to
                    // the bottom-left corner.
                    var pl2 = new Polyline();
                    pl2.AddVertexAt(0, SupportClass.Point2dIncrease(pt1, -1.0 * _ent.Offset * Scale, 0.0), 0.0, 0.0, 0.0);
                    pl2.AddVertexAt(1, pt1, 0.0, 0.0, 0.0);
                    pl2.AddVertexAt(2, SupportClass.Point2dIncrease(pt1, (len2 - _ent.Length * Scale) / 2.0, 0.0), 0.0, 0.0, 0.0);
                    pl2.AddVertexAt(3, SupportClass.Point2dIncrease(pl2.GetPoint2dAt(2), _ent.Length * Scale / 4.0, _ent.Height * Scale / 2.0), 0.0, 0.0, 0.0);
                    pl2.AddVertexAt(4, SupportClass.Point2dIncrease(pl2.GetPoint2dAt(3), _ent.Length * Scale / 2.0, -_ent.Height * Scale), 0.0, 0.0, 0.0);
                    pl2.AddVertexAt(5, SupportClass.Point2dIncrease(pl2.GetPoint2dAt(4), _ent.Length * Scale / 4.0, _ent.Height * Scale / 2.0), 0.0, 0.0, 0.0);
                    pl2.AddVertexAt(6, SupportClass.Point2dIncrease(pl2.GetPoint2dAt(1), len2, 0.0), 0.0, 0.0, 0.0);
                    pl2.AddVertexAt(7, SupportClass.Point2dIncrease(pl2.GetPoint2dAt(6), _ent.Offset * Scale, 0.0), 0.0, 0.0, 0.0);
                    pl2.TransformBy(Matrix3d.Rotation(-Math.PI / 2, Vector3d.ZAxis, SupportClass.Point2DTo3D(pt1)));
                    _ents.Add(pl2);

                    // Bottom side, drawn left to right from the bottom-left corner like the top.
                    var pl3 = new Polyline();
                    pl3.AddVertexAt(0, SupportClass.Point2dIncrease(p2, -1.0 * _ent.Offset * Scale, 0.0), 0.0, 0.0, 0.0);
                    pl3.AddVertexAt(1, p2, 0.0, 0.0, 0.0);
                    pl3.AddVertexAt(2, SupportClass.Point2dIncrease(p2, (len - _ent.Length * Scale) / 2.0, 0.0), 0.0, 0.0, 0.0);
                    pl3.AddVertexAt(3, SupportClass.Point2dIncrease(pl3.GetPoint2dAt(2), _ent.Length * Scale / 4.0, _ent.Height * Scale / 2.0), 0.0, 0.0, 0.0);
                    pl3.AddVertexAt(4, SupportClass.Point2dIncrease(pl3.GetPoint2dAt(3), _ent.Length * Scale / 2.0, -_ent.Height * Scale), 0.0, 0.0, 0.0);
                    pl3.AddVertexAt(5, SupportClass.Point2dIncrease(pl3.GetPoint2dAt(4), _ent.Length * Scale / 4.0, _ent.Height * Scale / 2.0), 0.0, 0.0, 0.0);
                    pl3.AddVertexAt(6, SupportClass.Point2dIncrease(pl3.GetPoint2dAt(1), len, 0.0), 0.0, 0.0, 0.0);
                    pl3.AddVertexAt(7, SupportClass.Point2dIncrease(pl3.GetPoint2dAt(6), _ent.Offset * Scale, 0.0), 0.0, 0.0, 0.0);
                    _ents.Add(pl3);

                    // Right side, built from the top-right corner and turned -90 degrees about it
                    // so it runs down to the bottom-right corner.
                    var pl4 = new Polyline();
                    pl4.AddVertexAt(0, SupportClass.Point2dIncrease(pt2, -1.0 * _ent.Offset * Scale, 0.0), 0.0, 0.0, 0.0);
                    pl4.AddVertexAt(1, pt2, 0.0, 0.0, 0.0);
                    pl4.AddVertexAt(2, SupportClass.Point2dIncrease(pt2, (len2 - _ent.Length * Scale) / 2.0, 0.0), 0.0, 0.0, 0.0);
                    pl4.AddVertexAt(3, SupportClass.Point2dIncrease(pl4.GetPoint2dAt(2), _ent.Length * Scale / 4.0, _ent.Height * Scale / 2.0), 0.0, 0.0, 0.0);
                    pl4.AddVertexAt(4, SupportClass.Point2dIncrease(pl4.GetPoint2dAt(3), _ent.Length * Scale / 2.0, -_ent.Height * Scale), 0.0, 0.0, 0.0);
                    pl4.AddVertexAt(5, SupportClass.Point2dIncrease(pl4.GetPoint2dAt(4), _ent.Length * Scale / 4.0, _ent.Height * Scale / 2.0), 0.0, 0.0, 0.0);
                    pl4.AddVertexAt(6, SupportClass.Point2dIncrease(pl4.GetPoint2dAt(1), len2, 0.0), 0.0, 0.0, 0.0);
                    pl4.AddVertexAt(7, SupportClass.Point2dIncrease(pl4.GetPoint2dAt(6), _ent.Offset * Scale, 0.0), 0.0, 0.0, 0.0);
                    pl4.TransformBy(Matrix3d.Rotation(-Math.PI / 2, Vector3d.ZAxis, SupportClass.Point2DTo3D(pt2)));
                    _ents.Add(pl4);
                }
                else
                {
                    // Outside rectangle mode each form fills the list in the order the hatch step
                    // below relies on. Linear and Curvilinear give two entries; Cylindrical gives
                    // four when both lines are drawn and three otherwise. When only one line is
                    // drawn, the other is replaced by a plain two-vertex segment, which
                    // SetEntitiesProps hides but which still bounds the hatch.
                    switch (_ent.FormType)
                    {
                        case BreakTypeEnum.Linear:
                            if (_ent.FormLine == BreakLinesEnum.First || _ent.FormLine == BreakLinesEnum.Both)
                            {
                                // First line: the same eight-vertex zigzag as in rectangle mode,
                                // with len still the full polyline length. It is built along +X
                                // from pt1 and then rotated about pt1 (vertex 1) to the segment's
                                // angle.
                                var pl1 = new Polyline(8);
                                pl1.AddVertexAt(0, SupportClass.Point2dIncrease(pt1, -1.0 * _ent.Offset * Scale, 0.0), 0.0, 0.0, 0.0);
                                pl1.AddVertexAt(1, pt1, 0.0, 0.0, 0.0);
                                pl1.AddVertexAt(2, SupportClass.Point2dIncrease(pt1, (len - _ent.Length * Scale) / 2.0, 0.0), 0.0, 0.0, 0.0);
                                pl1.AddVertexAt(3, SupportClass.Point2dIncrease(pl1.GetPoint2dAt(2), _ent.Length * Scale / 4.0, _ent.Height * Scale / 2.0), 0.0, 0.0, 0.0);
                                pl1.AddVertexAt(4, SupportClass.Point2dIncrease(pl1.GetPoint2dAt(3), _ent.Length * Scale / 2.0, -_ent.Height * Scale), 0.0, 0.0, 0.0);
                                pl1.AddVertexAt(5, SupportClass.Point2dIncrease(pl1.GetPoint2dAt(4), _ent.Length * Scale / 4.0, _ent.Height * Scale / 2.0), 0.0, 0.0, 0.0);
                                pl1.AddVertexAt(6, SupportClass.Point2dIncrease(pl1.GetPoint2dAt(1), len, 0.0), 0.0, 0.0, 0.0);
                                pl1.AddVertexAt(7, SupportClass.Point2dIncrease(pl1.GetPoint2dAt(6), _ent.Offset * Scale, 0.0), 0.0, 0.0, 0.0);
                                pl1.TransformBy(Matrix3d.Rotation(tmpLine.Angle, Vector3d.ZAxis, pl1.GetPoint3dAt(1)));
                                _ents.Add(pl1);
                            }

                            if (_ent.FormLine == BreakLinesEnum.Second || _ent.FormLine == BreakLinesEnum.Both)
                            {
                                // len is overwritten with the p2-p3 distance, which is HatchLen,
                                // so the second zigzag is centred on the second line's own length.
                                len = p2.GetDistanceTo(p3);
                                var pl2 = new Polyline(8);
                                pl2.AddVertexAt(0, SupportClass.Point2dIncrease(p2, -1.0 * _ent.Offset * Scale, 0.0), 0.0, 0.0, 0.0);
                                pl2.AddVertexAt(1, p2, 0.0, 0.0, 0.0);
                                pl2.AddVertexAt(2, SupportClass.Point2dIncrease(p2, (len - _ent.Length * Scale) / 2.0, 0.0), 0.0, 0.0, 0.0);
                                pl2.AddVertexAt(3, SupportClass.Point2dIncrease(pl2.GetPoint2dAt(2), _ent.Length * Scale / 4.0, _ent.Height * Scale / 2.0), 0.0, 0.0, 0.0);
                                pl2.AddVertexAt(4, SupportClass.Point2dIncrease(pl2.GetPoint2dAt(3), _ent.Length * Scale / 2.0, -_ent.Height * Scale), 0.0, 0.0, 0.0);
                                pl2.AddVertexAt(5, SupportClass.Point2dIncrease(pl2.GetPoint2dAt(4), _ent.Length * Scale / 4.0, _ent.Height * Scale / 2.0), 0.0, 0.0, 0.0);
                                pl2.AddVertexAt(6, SupportClass.Point2dIncrease(pl2.GetPoint2dAt(1), len, 0.0), 0.0, 0.0, 0.0);
                                pl2.AddVertexAt(7, SupportClass.Point2dIncrease(pl2.GetPoint2dAt(6), _ent.Offset * Scale, 0.0), 0.0, 0.0, 0.0);
                                pl2.TransformBy(Matrix3d.Rotation(tmpLine.Angle, Vector3d.ZAxis, pl2.GetPoint3dAt(1)));
                                _ents.Add(pl2);
                            }

                            // With only the first line drawn, the second line's place is kept as a
                            // straight segment p2-p3 so the hatch still has a closing edge.
                            if (_ent.FormLine == BreakLinesEnum.First)
                            {
                                var pl9 = new Polyline(2);
                                pl9.AddVertexAt(0, p2, 0.0, 0.0, 0.0);
                                pl9.AddVertexAt(1, p3, 0.0, 0.0, 0.0);
                                _ents.Add(pl9);
                            }
                            // With only the second line drawn, the first segment pt1-pt2 takes its
                            // place, and the drawn zigzag is then the entry at index 0.
                            if (_ent.FormLine == BreakLinesEnum.Second)
                            {
                                var pl9 = new Polyline(2);
                                pl9.AddVertexAt(0, pt1, 0.0, 0.0, 0.0);
                                pl9.AddVertexAt(1, pt2, 0.0, 0.0, 0.0);
                                _ents.Add(pl9);
                            }

                            break;
                        case BreakTypeEnum.Curvilinear:
                            {
                                // wid is the bulge of an arc spanning half the line with a sagitta
                                // of len/(2*WaveRatio). m2 is the distance from the arc centre to
                                // the chord, k is the tangent of half the arc angle, and halving
                                // that angle again gives the bulge. Example: len 100 and WaveRatio
                                // 10 give m1 10, m2 60, k 25/60 and wid 0.2, which equals twice
                                // the sagitta 5 over the chord 50.
                                double m1 = len / _ent.WaveRatio;
                                double m2 = ((len * len / 16) - m1 * m1 / 4) / m1;
                                double k = len / 4 / m2;
                                double wid = Math.Tan(Math.Atan(k) / 2);
                                // The S-curve is made of two arcs: the first half has bulge -wid
                                // and the second +wid, so they bend to opposite sides. It is built
                                // along +X and rotated about pt1.
                                if (_ent.FormLine == BreakLinesEnum.First || _ent.FormLine == BreakLinesEnum.Both)
                                {
                                    var pl1 = new Polyline(3);
                                    pl1.AddVertexAt(0, pt1, -wid, 0.0, 0.0);

                                    pl1.AddVertexAt(1, SupportClass.Point2dIncrease(pt1, len / 2.0, 0.0), wid, 0.0, 0.0);
                                    pl1.AddVertexAt(2, SupportClass.Point2dIncrease(pt1, len, 0.0), 0.0, 0.0, 0.0);
                                    pl1.TransformBy(Matrix3d.Rotation(tmpLine.Angle, Vector3d.ZAxis, SupportClass.Point2DTo3D(pt1)));
                                    _ents.Add(pl1);
                                }

                                if (_ent.FormLine == BreakLinesEnum.Second || _ent.FormLine == BreakLinesEnum.Both)
                                {
                                    // The second S-curve reuses wid from the first line's length,
                                    // so its arcs keep the same angle while their depth follows
                                    // its own chord of HatchLen.
                                    len = p2.GetDistanceTo(p3);
                                    var pl2 = new Polyline(3);
                                    pl2.AddVertexAt(0, p2, -wid, 0.0, 0.0);

                                    pl2.AddVertexAt(1, SupportClass.Point2dIncrease(p2, len / 2.0, 0.0), wid, 0.0, 0.0);
                                    pl2.AddVertexAt(2, SupportClass.Point2dIncrease(p2, len, 0.0), 0.0, 0.0, 0.0);
                                    pl2.TransformBy(Matrix3d.Rotation(tmpLine.Angle, Vector3d.ZAxis, SupportClass.Point2DTo3D(p2)));
                                    _ents.Add(pl2);
                                }

                                // Same straight boundary segments as in the linear form, for the
                                // line that is not drawn.
                                if (_ent.FormLine == BreakLinesEnum.First)
                                {
                                    var pl3 = new Polyline(2);
                                    pl3.AddVertexAt(0, p2, 0.0, 0.0, 0.0);
                                    pl3.AddVertexAt(1, p3, 0.0, 0.0, 0.0);
                                    _ents.Add(pl3);
                                }
                                if (_ent.FormLine == BreakLinesEnum.Second)
                                {
                                    var pl9 = new Polyline(2);
                                    pl9.AddVertexAt(0, pt1, 0.0, 0.0, 0.0);
                                    pl9.AddVertexAt(1, pt2, 0.0, 0.0, 0.0);
                                    _ents.Add(pl9);
                                }

                                break;
                            }
                        case BreakTypeEnum.Cylindrical:
                            // m5 is the bulge of the inner arcs, from a rise m3 =
                            // len/(2*WaveRatio) over a run of len/2 - m3; n5 is a fixed bulge used
                            // for the outer arcs. Example: len 100 and WaveRatio 10 give m3 5, k2
                            // 5/45 and m5 about 0.0554.
                            double m3 = len / 2 / _ent.WaveRatio;
                            double k2 = m3 / (len / 2 - m3);
                            var m5 = Math.Tan(Math.Atan(k2) / 2);
                            var n5 = Math.Tan(0.39269908169872414);
                            if (_ent.FormLine == BreakLinesEnum.First || _ent.FormLine == BreakLinesEnum.Both)
                            {
                                // Main curve of the first line, five vertices from pt1 to its end.
                                // Vertex 1 sits 0.05*len along and step to one side, vertex 2 at
                                // the middle on the line, vertex 3 at 0.95*len and step to the
                                // other side. With len 100, step 5 and sign 1 this is (0,0),
                                // (5,-5), (50,0), (95,5), (100,0) before rotation; sign flips both
                                // the side and every bulge.
                                var pl1 = new Polyline(5);
                                pl1.AddVertexAt(0, pt1, n5 * sign, 0.0, 0.0);
                                pl1.AddVertexAt(1, SupportClass.Point2dIncrease(pl1.GetPoint2dAt(0), len / 2.0 - len * 0.45, -step * sign), m5 * sign, 0.0, 0.0);
                                pl1.AddVertexAt(2, SupportClass.Point2dIncrease(pt1, len / 2.0, 0.0), -m5 * sign, 0.0, 0.0);
                                pl1.AddVertexAt(3, SupportClass.Point2dIncrease(pt1, len / 2.0 + len * 0.45, step * sign), -n5 * sign, 0.0, 0.0);
                                pl1.AddVertexAt(4, SupportClass.Point2dIncrease(pt1, len, 0.0), 0.0, 0.0, 0.0);
                                pl1.TransformBy(Matrix3d.Rotation(tmpLine.Angle, Vector3d.ZAxis, SupportClass.Point2DTo3D(pt1)));
                                _ents.Add(pl1);

                                // Return arc from the middle back to pt1 through (0.05*len,
                                // step*sign), on the side opposite the main curve's first half.
                                // Together they close a loop at the start end; it is rotated about
                                // the same pt1 so both pieces stay joined at the middle.
                                var pl2 = new Polyline(3);
                                pl2.AddVertexAt(0, SupportClass.Point2dIncrease(pt1, len / 2.0, 0.0), m5 * sign, 0.0, 0.0);
                                pl2.AddVertexAt(1, SupportClass.Point2dIncrease(pl2.GetPoint2dAt(0), -len * 0.45, step * sign), n5 * sign, 0.0, 0.0);
                                pl2.AddVertexAt(2, pt1, 0.0, 0.0, 0.0);
                                pl2.TransformBy(Matrix3d.Rotation(tmpLine.Angle, Vector3d.ZAxis, SupportClass.Point2DTo3D(pt1)));
                                _ents.Add(pl2);
                            }

                            if (_ent.FormLine == BreakLinesEnum.Second || _ent.FormLine == BreakLinesEnum.Both)
                            {
                                len = p2.GetDistanceTo(p3);
                                // The second line's main curve is built the same way from p2 with
                                // len now HatchLen; step still comes from the full polyline
                                // length.
                                var pl3 = new Polyline(5);
                                pl3.AddVertexAt(0, p2, n5 * sign, 0.0, 0.0);
                                pl3.AddVertexAt(1, SupportClass.Point2dIncrease(pl3.GetPoint2dAt(0), len / 2.0 - len * 0.45, -step * sign), m5 * sign, 0.0, 0.0);
                                pl3.AddVertexAt(2, SupportClass.Point2dIncrease(p2, len / 2.0, 0.0), -m5 * sign, 0.0, 0.0);
                                pl3.AddVertexAt(3, SupportClass.Point2dIncrease(p2, len / 2.0 + len * 0.45, step * sign), -n5 * sign, 0.0, 0.0);
                                pl3.AddVertexAt(4, SupportClass.Point2dIncrease(p2, len, 0.0), 0.0, 0.0, 0.0);
                                pl3.TransformBy(Matrix3d.Rotation(tmpLine.Angle, Vector3d.ZAxis, SupportClass.Point2DTo3D(p2)));
                                _ents.Add(pl3);

                                // The second return arc runs from the middle to p3 on the side
                                // opposite the first line's return arc. It is built relative to p3
                                // and rotated about p3, which still puts its start on the middle
                                // because p2-p3 lies along the same angle.
                                var pl4 = new Polyline(3);
                                pl4.AddVertexAt(0, SupportClass.Point2dIncrease(p3, -len / 2.0, 0.0), m5 * sign, 0.0, 0.0);
                                pl4.AddVertexAt(1, SupportClass.Point2dIncrease(pl4.GetPoint2dAt(0), len * 0.45, -step * sign), n5 * sign, 0.0, 0.0);
                                pl4.AddVertexAt(2, p3, 0.0, 0.0, 0.0);
                                pl4.TransformBy(Matrix3d.Rotation(tmpLine.Angle, Vector3d.ZAxis, SupportClass.Point2DTo3D(p3)));
                                _ents.Add(pl4);
                            }

                            // The boundary segment lands at index 2 in both single-line cases,
                            // which is where the hatch and GetLines read the second line for this
                            // form.
                            if (_ent.FormLine == BreakLinesEnum.First)
                            {
                                var pl9 = new Polyline(2);
                                pl9.AddVertexAt(0, p2, 0.0, 0.0, 0.0);
                                pl9.AddVertexAt(1, p3, 0.0, 0.0, 0.0);
                                _ents.Add(pl9);
                            }
                            if (_ent.FormLine == BreakLinesEnum.Second)
                            {
                                var pl9 = new Polyline(2);
                                pl9.AddVertexAt(0, pt1, 0.0, 0.0, 0.0);
                                pl9.AddVertexAt(1, pt2, 0.0, 0.0, 0.0);
                                _ents.Add(pl9);
                            }

                            break;
                    }                                                          
                }

                // The first entity's vertex count identifies the form: 8 for zigzags (rectangle
                // when four entities exist, linear otherwise), 3 for curvilinear and 5 for
                // cylindrical. This needs the branches above to have added at least one polyline.
                var secondPline = (Polyline)_ents[0];                
                switch (secondPline.NumberOfVertices)
                {
                    case 8:
                        if (_ents.Count == 4)
                        {
                            // Rectangle hatch: an outer loop through the four corners pushed
                            // outward by D_Hor and D_Ver, and an inner loop chained from the four
                            // zigzags.
                            var vertices = new List<Point3d>();
                            secondPline = (Polyline)_ents[0];
                            // Vertices 1 to 6 leave out both extension ends; the top side is
                            // reversed so the chain runs right to left before turning down the
                            // left side.
                            for (int i = 1; i < secondPline.NumberOfVertices - 1; i++)
                            {
                                var pnt = secondPline.GetPoint3dAt(i);
                                vertices.Add(pnt);
                            }
                            vertices.Reverse();


                            // Outer corners from the top zigzag's ends: vertex 1, the top-left,
                            // moves left and up, and the last vertex before the extension, the
                            // top-right, moves right and up.
                            pt1 = SupportClass.Point2dIncrease(secondPline.GetPoint2dAt(1), -_ent.D_Hor, _ent.D_Ver);
                            pt2 = SupportClass.Point2dIncrease(secondPline.GetPoint2dAt(secondPline.NumberOfVertices - 2), _ent.D_Hor, _ent.D_Ver);
                            List<Point3d> vertices2 = new List<Point3d>();
                            secondPline = (Polyline)_ents[1];
                            // The left side already runs top to bottom after its rotation, so it
                            // is taken in order.
                            for (int i = 1; i < secondPline.NumberOfVertices - 1; i++)
                            {
                                var pnt = secondPline.GetPoint3dAt(i);
                                vertices2.Add(pnt);
                            }
                            List<Point3d> vertices3 = new List<Point3d>();
                            secondPline = (Polyline)_ents[2];
                            for (int i = 1; i < secondPline.NumberOfVertices - 1; i++)
                            {
                                var pnt = secondPline.GetPoint3dAt(i);
                                vertices3.Add(pnt);
                            }
                            // The bottom corners come from the bottom zigzag, pushed outward and
                            // down. p3 now holds the bottom-left and p2 the bottom-right corner,
                            // the reverse of their earlier meaning.
                            p3 = SupportClass.Point2dIncrease(secondPline.GetPoint2dAt(1), -_ent.D_Hor, -_ent.D_Ver);
                            p2 = SupportClass.Point2dIncrease(secondPline.GetPoint2dAt(secondPline.NumberOfVertices - 2), _ent.D_Hor, -_ent.D_Ver);
                            List<Point3d> vertices4 = new List<Point3d>();
                            secondPline = (Polyline)_ents[3];
                            // Unlike the other sides, the right side takes all eight vertices,
                            // including both extension ends, and is reversed so the chain climbs
                            // from bottom to top.
                            for (int i = 0; i < secondPline.NumberOfVertices; i++)
                            {
                                var pnt = secondPline.GetPoint3dAt(i);
                                vertices4.Add(pnt);
                            }
                            vertices4.Reverse();

                            // Outer loop: top-left, top-right, bottom-right, bottom-left and back
                            // to top-left, all straight.
                            var points = new Point2dCollection();
                            var bulges = new DoubleCollection();
                            points.Add(pt1);
                            points.Add(pt2);
                            points.Add(p2);
                            points.Add(p3);
                            points.Add(pt1);
                            bulges.Add(0.0);
                            bulges.Add(0.0);
                            bulges.Add(0.0);
                            bulges.Add(0.0);
                            bulges.Add(0.0);

                            // Inner loop in chain order: top from right to left, left side
                            // downward, bottom from left to right, right side upward; all bulges
                            // are zero because the zigzags carry none.
                            var points2 = new Point2dCollection();
                            var bulges2 = new DoubleCollection();
                            foreach (var pnt in vertices)
                            {
                                points2.Add(SupportClass.Point3DTo2D(pnt));
                                bulges2.Add(0.0);
                            }
                            foreach (var pnt in vertices2)
                            {
                                points2.Add(SupportClass.Point3DTo2D(pnt));
                                bulges2.Add(0.0);
                            }
                            foreach (var pnt in vertices3)
                            {
                                points2.Add(SupportClass.Point3DTo2D(pnt));
                                bulges2.Add(0.0);
                            }
                            foreach (var pnt in vertices4)
                            {
                                points2.Add(SupportClass.Point3DTo2D(pnt));
                                bulges2.Add(0.0);
                            }

                            var tmpHatch = new Hatch { Color = _hatchColor };
                            tmpHatch.SetHatchPattern(HatchPatternType.PreDefined, "SOLID");
                            tmpHatch.AppendLoop(HatchLoopTypes.Default, points, bulges);
                            tmpHatch.AppendLoop(HatchLoopTypes.Default, points2, bulges2);
                            _ents.Add(tmpHatch);
                        }
                        else
                        {
                            // Linear hatch: one closed loop along the first zigzag, back along the
                            // second in reverse, and returning to the first point.
                            var points = new Point2dCollection();
                            var bulges = new DoubleCollection();
                            var vertices = new List<Point2d>();
                            var bulges2 = new List<double>();
                            secondPline = (Polyline)_ents[0];
                            if (secondPline.NumberOfVertices > 2)
                            {
                                for (int i = 1; i < secondPline.NumberOfVertices - 1; i++)
                                {
                                    var pnt = secondPline.GetPoint2dAt(i);
                                    points.Add(pnt);
                                    bulges.Add(secondPline.GetBulgeAt(i));
                                }
                                // The last kept vertex's bulge is dropped so that, once the
                                // reversed second line is appended, each of its bulges sits on the
                                // vertex that starts its reversed segment; the curvilinear case
                                // below traces this.
                                bulges.RemoveAt(bulges.Count - 1);
                            }
                            else
                            {
                                points.Add(secondPline.GetPoint2dAt(0));
                                points.Add(secondPline.GetPoint2dAt(1));
                                bulges.Add(secondPline.GetBulgeAt(0));
                                bulges.Add(secondPline.GetBulgeAt(0));
                            }

                            secondPline = (Polyline)_ents[1];
                            if (secondPline.NumberOfVertices > 2)
                            {
                                // Bulges are negated because the line is walked backwards, which
                                // turns each arc to the other side.
                                for (int i = 1; i < secondPline.NumberOfVertices - 1; i++)
                                {
                                    var pnt = secondPline.GetPoint2dAt(i);
                                    vertices.Add(pnt);
                                    bulges2.Add(-secondPline.GetBulgeAt(i));
                                }
                            }
                            else
                            {
                                // When the second entry is the two-vertex boundary segment, both
                                // its ends are taken, each with its first bulge, which is zero for
                                // these segments.
                                vertices.Add(secondPline.GetPoint2dAt(0));
                                vertices.Add(secondPline.GetPoint2dAt(1));
                                bulges2.Add(secondPline.GetBulgeAt(0));
                                bulges2.Add(secondPline.GetBulgeAt(0));
                            }
                            // Reversing walks the second line from its end back to its start;
                            // repeating points[0] closes the loop, and the trailing 0 makes the
                            // edge from the last real vertex back to the start straight.
                            vertices.Reverse();
                            vertices.Add(points[0]);
                            bulges2.Reverse();
                            bulges2.Add(0.0);

                            points.AddRange(vertices.ToArray());
                            bulges.AddRange(bulges2.ToArray());
                            var tmpHatch = new Hatch { Color = _hatchColor };
                            tmpHatch.SetHatchPattern(HatchPatternType.PreDefined, "SOLID");
                            tmpHatch.AppendLoop(HatchLoopTypes.Default, points, bulges);
                            _ents.Add(tmpHatch);
                        }

                        break;
                    case 3:
                        // Curvilinear hatch: all three vertices of each S-curve are used, since
                        // these curves have no extensions.
                        var points5 = new Point2dCollection();
                        var bulges5 = new DoubleCollection();
                        var vertices5 = new List<Point2d>();
                        var bulges6 = new List<double>();
                        secondPline = (Polyline)_ents[0];
                        for (int i = 0; i < secondPline.NumberOfVertices; i++)
                        {
                            var pnt = secondPline.GetPoint2dAt(i);
                            points5.Add(pnt);
                            bulges5.Add(secondPline.GetBulgeAt(i));
                        }
                        // With the first curve c0 c1 c2 (bulges d0 d1 0) and the second a0 a1 a2
                        // (bulges b0 b1 0), the loop points are c0 c1 c2 a2 a1 a0 c0 and the
                        // bulges d0 d1 0 -b1 -b0 0. So c2 to a2 and a0 to c0 are straight, each
                        // reversed arc keeps its bulge with the sign flipped, and the closing
                        // point gets none.
                        bulges5.RemoveAt(bulges5.Count - 1);


                        secondPline = (Polyline)_ents[1];
                        for (int i = 0; i < secondPline.NumberOfVertices; i++)
                        {
                            var pnt = secondPline.GetPoint2dAt(i);
                            vertices5.Add(pnt);
                            bulges6.Add(-secondPline.GetBulgeAt(i));
                        }
                        vertices5.Reverse();
                        vertices5.Add(points5[0]);
                        bulges6.Reverse();
                        bulges6.Add(0.0);

                        points5.AddRange(vertices5.ToArray());
                        bulges5.AddRange(bulges6.ToArray());
                        var tmpHatch2 = new Hatch { Color = _hatchColor };
                        tmpHatch2.SetHatchPattern(HatchPatternType.PreDefined, "SOLID");
                        tmpHatch2.AppendLoop(HatchLoopTypes.Default, points5, bulges5);
                        _ents.Add(tmpHatch2);

                        break;
                    case 5:
                        // Cylindrical hatch: the loop runs along the first main curve and back
                        // along the entry at index 2, either the second main curve or the boundary
                        // segment; the return arcs are not part of the loop.
                        var pointsBulges = new Point2dCollection();
                        var bulgesBulges = new DoubleCollection();
                        var verticesBulges = new List<Point2d>();
                        var bulgesBulges2 = new List<double>();
                        secondPline = (Polyline)_ents[0];
                        for (int i = 0; i < secondPline.NumberOfVertices; i++)
                        {
                            var pnt = secondPline.GetPoint2dAt(i);
                            pointsBulges.Add(pnt);
                            bulgesBulges.Add(secondPline.GetBulgeAt(i));
                        }
                        bulgesBulges.RemoveAt(bulgesBulges.Count - 1);


                        // Index 2 rather than 1, since index 1 holds a return arc.
                        secondPline = (Polyline)_ents[2];
                        for (int i = 0; i < secondPline.NumberOfVertices; i++)
                        {
                            var pnt = secondPline.GetPoint2dAt(i);
                            verticesBulges.Add(pnt);
                            bulgesBulges2.Add(-secondPline.GetBulgeAt(i));
                        }
                        verticesBulges.Reverse();
                        verticesBulges.Add(pointsBulges[0]);
                        bulgesBulges2.Reverse();
                        bulgesBulges2.Add(0.0);

                        pointsBulges.AddRange(verticesBulges.ToArray());
                        bulgesBulges.AddRange(bulgesBulges2.ToArray());

                        var tmpHatchBulges = new Hatch { Color = _hatchColor };
                        tmpHatchBulges.SetHatchPattern(HatchPatternType.PreDefined, "SOLID");
                        tmpHatchBulges.AppendLoop(HatchLoopTypes.Default, pointsBulges, bulgesBulges);
                        _ents.Add(tmpHatchBulges);

                        break;
                }
            }
            finally
            {
                tmpLine.Dispose();
            }

            // Properties are applied only once every entity, hatch included, exists, because
            // SetEntitiesProps walks the whole list.
            SetEntitiesProps(pline, _ent.Style);
            return _ents;
        }

        /// <summary>
        /// Copies display properties from the source entity onto every built entity. A source not
        /// yet in the database takes its colour and layer from the style, with the layer looked up
        /// by name; otherwise its own colour and layer are reused.
        /// </summary>
        protected override void SetEntitiesProps(Entity entity, BaseStyleClass baseStyle)
        {
            Color color = entity.Color;
            ObjectId id = entity.LayerId;
            if (entity.IsNewObject)
            {
                color = baseStyle.Color;
                id = SupportClass.GetLayerIdByName(baseStyle.LayerName);
            }
            foreach (var tmpEnt in _ents)
            {
                // Hatches keep the fill colour set when they were created.
                if (!(tmpEnt is Hatch))
                {
                    tmpEnt.Color = color;
                }                
                // A failing layer assignment is swallowed, so that entity keeps its current layer
                // while the remaining properties are still set.
                try
                {
                    tmpEnt.LayerId = id;
                }
                catch (Exception)
                {
                    // ignored
                }

                // Lineweight and plot style always follow the source entity, whether it is new or
                // not.
                tmpEnt.LineWeight = entity.LineWeight;
                tmpEnt.PlotStyleNameId = entity.PlotStyleNameId;
                if (tmpEnt is Polyline tmpPl)
                {
                    // Two-vertex polylines are the straight boundary segments added for
                    // single-line forms. They are hidden but stay in the list, and their points
                    // have already shaped the hatch.
                    if (tmpPl.NumberOfVertices == 2)
                    {
                        tmpEnt.Visible = false;
                    }

                }
            }
        }

        /// <summary>
        /// Rebuilds the entities and reduces each break line to a start, middle and end point in
        /// Pl1 and Pl2. Returns null when the build yields nothing, as for a zero-length polyline
        /// on a first call. Because it calls GetEntities, it disposes whatever a previous build
        /// returned.
        /// </summary>
        public Lines GetLines(Polyline pline)
        {
            var lines = new Lines();
            List<Entity> ents = GetEntities(pline);
            if (ents.Count == 0) { return null; }
            Polyline tmp;
            switch (_ent.FormType)
            {
                case BreakTypeEnum.Linear:
                    // Linear: vertices 1 and 6 are the line's ends without the extensions. The
                    // shape is symmetric, so the point at half the length is the zigzag's centre
                    // on the base line, (50,0) before rotation in the rectangle example.
                    tmp = (Polyline)ents[0];
                    lines.Pl1.AddVertexAt(0, SupportClass.Point3DTo2D(tmp.GetPoint3dAt(1)), 0.0, 0.0, 0.0);
                    lines.Pl1.AddVertexAt(1, SupportClass.Point3DTo2D(tmp.GetPointAtDist(tmp.Length / 2.0)), 0.0, 0.0, 0.0);
                    lines.Pl1.AddVertexAt(2, SupportClass.Point3DTo2D(tmp.GetPoint3dAt(6)), 0.0, 0.0, 0.0);
                    // For both lines the second zigzag is read the same way; otherwise index 1 is
                    // the boundary segment, read as its ends and midpoint. Pl1 always comes from
                    // index 0, which for a second-only break is the second line.
                    if (_ent.FormLine == BreakLinesEnum.Both)
                    {
                        tmp = (Polyline)ents[1];
                        lines.Pl2.AddVertexAt(0, SupportClass.Point3DTo2D(tmp.GetPoint3dAt(1)), 0.0, 0.0, 0.0);
                        lines.Pl2.AddVertexAt(1, SupportClass.Point3DTo2D(tmp.GetPointAtDist(tmp.Length / 2.0)), 0.0, 0.0, 0.0);
                        lines.Pl2.AddVertexAt(2, SupportClass.Point3DTo2D(tmp.GetPoint3dAt(6)), 0.0, 0.0, 0.0);
                    }
                    else
                    {
                        tmp = (Polyline)ents[1];
                        lines.Pl2.AddVertexAt(0, SupportClass.Point3DTo2D(tmp.GetPoint3dAt(0)), 0.0, 0.0, 0.0);
                        lines.Pl2.AddVertexAt(1, SupportClass.Point3DTo2D(tmp.GetPointAtDist(tmp.Length / 2.0)), 0.0, 0.0, 0.0);
                        lines.Pl2.AddVertexAt(2, SupportClass.Point3DTo2D(tmp.GetPoint3dAt(1)), 0.0, 0.0, 0.0);
                    }
                    break;
                case BreakTypeEnum.Curvilinear:
                    // Curvilinear: the S-curve's three vertices are already its start, middle and
                    // end.
                    tmp = (Polyline)ents[0];
                    lines.Pl1.AddVertexAt(0, SupportClass.Point3DTo2D(tmp.GetPoint3dAt(0)), 0.0, 0.0, 0.0);
                    lines.Pl1.AddVertexAt(1, SupportClass.Point3DTo2D(tmp.GetPoint3dAt(1)), 0.0, 0.0, 0.0);
                    lines.Pl1.AddVertexAt(2, SupportClass.Point3DTo2D(tmp.GetPoint3dAt(2)), 0.0, 0.0, 0.0);
                    if (_ent.FormLine == BreakLinesEnum.Both)
                    {
                        tmp = (Polyline)ents[1];
                        lines.Pl2.AddVertexAt(0, SupportClass.Point3DTo2D(tmp.GetPoint3dAt(0)), 0.0, 0.0, 0.0);
                        lines.Pl2.AddVertexAt(1, SupportClass.Point3DTo2D(tmp.GetPoint3dAt(1)), 0.0, 0.0, 0.0);
                        lines.Pl2.AddVertexAt(2, SupportClass.Point3DTo2D(tmp.GetPoint3dAt(2)), 0.0, 0.0, 0.0);
                    }
                    else
                    {
                        tmp = (Polyline)ents[1];
                        lines.Pl2.AddVertexAt(0, SupportClass.Point3DTo2D(tmp.GetPoint3dAt(0)), 0.0, 0.0, 0.0);
                        lines.Pl2.AddVertexAt(1, SupportClass.Point3DTo2D(tmp.GetPointAtDist(tmp.Length / 2.0)), 0.0, 0.0, 0.0);
                        lines.Pl2.AddVertexAt(2, SupportClass.Point3DTo2D(tmp.GetPoint3dAt(1)), 0.0, 0.0, 0.0);
                    }
                    break;
                case BreakTypeEnum.Cylindrical:
                    // Cylindrical: vertices 0, 2 and 4 of the main curve are its start, middle and
                    // end, and the second line is read from index 2, past the first line's return
                    // arc.
                    tmp = (Polyline)ents[0];
                    lines.Pl1.AddVertexAt(0, SupportClass.Point3DTo2D(tmp.GetPoint3dAt(0)), 0.0, 0.0, 0.0);
                    lines.Pl1.AddVertexAt(1, SupportClass.Point3DTo2D(tmp.GetPoint3dAt(2)), 0.0, 0.0, 0.0);
                    lines.Pl1.AddVertexAt(2, SupportClass.Point3DTo2D(tmp.GetPoint3dAt(4)), 0.0, 0.0, 0.0);
                    if (_ent.FormLine == BreakLinesEnum.Both)
                    {
                        tmp = (Polyline)ents[2];
                        lines.Pl2.AddVertexAt(0, SupportClass.Point3DTo2D(tmp.GetPoint3dAt(0)), 0.0, 0.0, 0.0);
                        lines.Pl2.AddVertexAt(1, SupportClass.Point3DTo2D(tmp.GetPoint3dAt(2)), 0.0, 0.0, 0.0);
                        lines.Pl2.AddVertexAt(2, SupportClass.Point3DTo2D(tmp.GetPoint3dAt(4)), 0.0, 0.0, 0.0);
                    }
                    else
                    {
                        tmp = (Polyline) ents[2];
                        lines.Pl2.AddVertexAt(0, SupportClass.Point3DTo2D(tmp.GetPoint3dAt(0)), 0.0, 0.0, 0.0);
                        lines.Pl2.AddVertexAt(1, SupportClass.Point3DTo2D(tmp.GetPointAtDist(tmp.Length / 2.0)), 0.0, 0.0, 0.0);
                        lines.Pl2.AddVertexAt(2, SupportClass.Point3DTo2D(tmp.GetPoint3dAt(1)), 0.0, 0.0, 0.0);
                    }
                    break;
            }

            return lines;
        }

        /// <summary>
        /// Holds the two three-point polylines GetLines fills; they are created with the holder and
        /// Dispose releases both.
        /// </summary>
        public sealed class Lines : IDisposable
        {
            public readonly Polyline Pl1 = new Polyline(3);
            public readonly Polyline Pl2 = new Polyline(3);

            public void Dispose()
            {
                Pl1.Dispose();
                Pl2.Dispose();
                GC.SuppressFinalize(this);
            }
        }
    }
}
