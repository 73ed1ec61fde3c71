/*
 * Turns a fragment mark and its two-vertex polyline into drawable pieces. The pieces are two
 * strokes parallel to the chord, rounded off by arcs at the chord ends and at a central peak. The
 * peak lies two radii off the chord, on the side where the label anchor (chord midpoint plus
 * Point4) falls. When a text is set, it is placed along the chord just beyond the peak if the
 * anchor is near the peak. Otherwise it stays horizontal at the anchor, with an underline and a
 * leader from the peak. All pieces collect in _ents, get properties from the polyline and style,
 * and are returned to the grip overrule, draw overrule and jig.
 */
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Geometry;
using System;
using System.Collections.Generic;

namespace SPDS.NET.Entities;

public class FragmentMarkBuilder : BaseEntityBuilder<FragmentMarkClass>
{
    public FragmentMarkBuilder(FragmentMarkClass ent, double cf) : base(ent, cf)
    {
        // Replaces the factor set by the base constructor. For example, cf 1, UserScale 2 and an
        // annotative overall scale of 50 give 100.
        _cf = cf * ent.UserScale;

        if (ent.Anno)
        {
            _cf *= SupportClass.GetOverallScale();
        }
    }

    public List<Entity> GetEntities(Polyline pline)
    {
        // For a NaN or zero length, or fewer than two vertices, the list is returned without any
        // pieces added.
        if (double.IsNaN(pline.Length) || pline.Length == 0 || pline.NumberOfVertices < 2)
        {
            return _ents;
        }

        Point3d p1 = pline.GetPoint3dAt(0);
        Point3d p2 = pline.GetPoint3dAt(1);
        var midPoint = SupportClass.GetPoint3dMid(p1, p2) + new Vector3d(_ent.Point4.X, _ent.Point4.Y, 0);
        using Line line = new(p1, p2);
        OrientationSideEnum side = SupportClass.GetSide(midPoint, line);
        // +1 on the left side and −1 on the right. The sign sets which way the peak is rotated off
        // the chord.
        var mult2 = side == OrientationSideEnum.Left ? 1 : -1;

        // p3 and p4 sit one scaled radius inward from each chord end, and serve as the end arc
        // centres.
        Point3d p3 = p1 + p1.GetVectorTo(p2).GetNormal() * _ent.Radius * Scale;
        Point3d p4 = p2 + p2.GetVectorTo(p1).GetNormal() * _ent.Radius * Scale;
        Point3d midP = SupportClass.GetMidPoint3D(line);
        Point3d addP = new(midP.X + _ent.Radius * 2 * Scale, midP.Y, midP.Z);
        // addP starts 2r along +X from the chord midpoint and is turned by angle − mult2·90°. For
        // a chord at angle 0 with mult2 = 1, (2r,0) becomes (0,−2r), so the peak is 2r straight
        // off the chord.
        addP = addP.TransformBy(Matrix3d.Rotation(line.Angle - mult2 * Math.PI / 2, Vector3d.ZAxis, midP));
        Vector3d addVec = midP.GetVectorTo(addP).GetNormal();
        // Each stroke is shifted one radius toward the peak. It runs from above its end arc centre
        // to one radius short of the chord midpoint, leaving room for the peak arcs.
        Line lineL = new(p3 + addVec.GetNormal() * _ent.Radius * Scale,
            midP + addVec.GetNormal() * _ent.Radius * Scale + p2.GetVectorTo(p1).GetNormal() * _ent.Radius * Scale);
        Line lineR = new(p4 + addVec.GetNormal() * _ent.Radius * Scale,
            midP + addVec.GetNormal() * _ent.Radius * Scale + p1.GetVectorTo(p2).GetNormal() * _ent.Radius * Scale);
        _ents.Add(lineL);
        _ents.Add(lineR);
        // Each arc is centred one radius from both points it joins, so GetArc returns a quarter
        // circle. End arcs join a chord end to a stroke start, and peak arcs join a stroke end to
        // addP; a null arc is left out.
        var arc = GetArc(p3, _ent.Radius * Scale, p1, lineL.StartPoint);
        if (arc != null)
        {
            _ents.Add(arc);
        }

        arc = GetArc(p4, _ent.Radius * Scale, p2, lineR.StartPoint);
        if (arc != null)
        {
            _ents.Add(arc);
        }

        arc = GetArc(lineL.EndPoint + addVec * _ent.Radius * Scale, _ent.Radius * Scale, lineL.EndPoint, addP);
        if (arc != null)
        {
            _ents.Add(arc);
        }

        arc = GetArc(lineR.EndPoint + addVec * _ent.Radius * Scale, _ent.Radius * Scale, lineR.EndPoint, addP);
        if (arc != null)
        {
            _ents.Add(arc);
        }

        if (_ent.FragmentValue != null)
        {
            // The text is first placed at the anchor so its extents can be measured for the width
            // and the rectangle below.
            var textProps = new DBText { TextString = _ent.FragmentValue, Height = _ent.TextProps.Height * Scale, Position = midPoint };
            SupportClass.GetTextStyleIDFromHandle(_ent.TextProps, textProps);

            _ents.Add(textProps);
            var extText = textProps.GeometricExtents;
            var minPnt = extText.MinPoint;
            var maxPnt = extText.MaxPoint;
            var textWidth = maxPnt.X - minPnt.X;
            // The text goes inside when the anchor lies within one scaled radius of the peak.
            if (addP.GetVectorTo(midPoint).Length < _ent.Radius * Scale)
            {
                // текст внутри сносок
                var midP1 = SupportClass.GetPoint3dMid(p1, p2);
                var mV = midP1.GetVectorTo(addP).GetNormal();
                // Shifting along X and turning by the same angle as addP moves newAddP
                // OffsetVertical·Scale further along addVec, away from the chord.
                var newAddP = addP + Vector3d.XAxis * _ent.Style.OffsetVertical * Scale;
                newAddP = newAddP.TransformBy(Matrix3d.Rotation(line.Angle - mult2 * Math.PI / 2, Vector3d.ZAxis, addP));

                using Polyline rect = new(5);
                // Closed outline of the unrotated text extents: 0 bottom-left, 1 bottom-right, 2
                // top-right, 3 top-left.
                rect.AddVertexAt(0, new Point2d(minPnt.X, minPnt.Y), 0, 0, 0);
                rect.AddVertexAt(1, new Point2d(maxPnt.X, minPnt.Y), 0, 0, 0);
                rect.AddVertexAt(2, new Point2d(maxPnt.X, maxPnt.Y), 0, 0, 0);
                rect.AddVertexAt(3, new Point2d(minPnt.X, maxPnt.Y), 0, 0, 0);
                rect.AddVertexAt(4, new Point2d(minPnt.X, minPnt.Y), 0, 0, 0);

                double rAngle = line.Angle;
                Point3d rCenter;
                // For chord angles in (90°,270°] the text is turned by angle − 180° so it does not
                // read upside down. That flip and the side choose whether the bottom (0–1) or top
                // (2–3) edge midpoint becomes the pivot.
                if (line.Angle > Math.PI / 2 && line.Angle <= 3 * Math.PI / 2)
                {
                    rAngle = line.Angle - Math.PI;
                    rCenter = side == OrientationSideEnum.Left ? SupportClass.GetPoint3dMid(rect.GetPoint3dAt(0), rect.GetPoint3dAt(1)) : SupportClass.GetPoint3dMid(rect.GetPoint3dAt(2), rect.GetPoint3dAt(3));
                }
                else
                {
                    rCenter = side == OrientationSideEnum.Left ? SupportClass.GetPoint3dMid(rect.GetPoint3dAt(2), rect.GetPoint3dAt(3)) : SupportClass.GetPoint3dMid(rect.GetPoint3dAt(0), rect.GetPoint3dAt(1));
                }
                // The pivot and outline are turned about newAddP, then moved so the pivot lands on
                // newAddP. Vertex 0 then gives the text position.
                rCenter = rCenter.TransformBy(Matrix3d.Rotation(rAngle, Vector3d.ZAxis, newAddP));

                rect.TransformBy(Matrix3d.Rotation(rAngle, Vector3d.ZAxis, newAddP));
                rect.TransformBy(Matrix3d.Displacement(rCenter.GetVectorTo(newAddP)));

                textProps.Position = rect.GetPoint3dAt(0);
                textProps.Rotation = rAngle;
            }
            else
            {
                // outside
                var p5 = SupportClass.Point2DTo3D(SupportClass.Point2dIncrease(textProps.Position,
                    -_ent.Style.OffsetHorizontal * Scale, -_ent.Style.OffsetVertical * Scale));
                // With position (0,0), horizontal offset 1, vertical offset 0.5, width 10 and
                // scale 1, p5 is (−1,−0.5) and p6 is (11,−0.5). The underline thus spans the text
                // with a margin at each end.
                var p6 = SupportClass.Point3dIncrease(p5, textWidth + 2 * _ent.Style.OffsetHorizontal * Scale, 0);
                // The leader runs from the peak to whichever underline end is nearer.
                _ents.Add(addP.DistanceTo(p5) < addP.DistanceTo(p6) ? new Line(addP, p5) : new Line(addP, p6));
                _ents.Add(new Line(p5, p6));
            }
        }

        SetEntitiesProps(pline, _ent.Style);
        return _ents;
    }

    /// <summary>
    /// Splits the circle at p1 and p2 and keeps the shorter of the two pieces, disposing the other.
    /// Returns null when the split does not give exactly two pieces.
    /// </summary>
    private static Arc GetArc(Point3d center, double radius, Point3d p1, Point3d p2)
    {
        using Circle circle = new(center, Vector3d.ZAxis, radius);
        using Point3dCollection additionalPoints = new()
        {
            p1,
            p2
        };
        DBObjectCollection objs = circle.GetSplitCurves(additionalPoints);
        if (objs.Count == 2)
        {
            var arc1 = (Arc)objs[0];
            var arc2 = (Arc)objs[1];
            if (arc1.Length < arc2.Length)
            {
                arc2.Dispose();
                return arc1;
            }

            arc1.Dispose();
            return arc2;
        }

        return null;
    }
}
