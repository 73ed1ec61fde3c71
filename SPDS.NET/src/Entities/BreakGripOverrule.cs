/*
 * Supplies custom grips for polylines that carry break XData; polylines without vertices or data
 * get the base grips. In rectangle mode the grips are the start and end points, the two other
 * corners of the axis-aligned rectangle they span, and a mid-side grip per side carrying an
 * outward unit vector and D_Hor or D_Ver. Otherwise BreakBuilder.GetLines supplies two polylines,
 * and grips sit on their first three vertices. MoveGripPointsAt handles the collection only when
 * its first grip is a BreakGrip and otherwise defers to the base overrule.
 */
using System;
using Autodesk.AutoCAD.Geometry;
using Autodesk.AutoCAD.DatabaseServices;
using System.Linq;
using Autodesk.AutoCAD.Colors;

namespace SPDS.NET.Entities
{
    public class BreakGripOverrule : GripOverrule
    {
        public static readonly BreakGripOverrule Instance = new BreakGripOverrule();

        public override void GetGripPoints(Entity entity, GripDataCollection grips, double curViewUnitSize, int gripSize, Vector3d curViewDir, GetGripPointsFlags bitFlags)
        {
            var _pl = (Polyline)entity;
            BreakClass br;
            // StartPoint and EndPoint need at least one vertex, so an empty polyline goes to the
            // base grips.
            if (_pl.NumberOfVertices > 0 && XDataClass.XDataRead(_pl, out br))
            {
                var p1 = _pl.StartPoint;
                var p2 = _pl.EndPoint;
                using (Line l = new Line(p1, p2))
                {
                    if (br.IsRec) {
                        // The remaining corners share X with one point and Y with the other.
                        // Example: p1=(0,0), p2=(10,5) gives p3=(10,0) and p4=(0,5), both at p1's
                        // Z.
                        var p3 = new Point3d(p2.X, p1.Y, p1.Z);
                        var p4 = new Point3d(p1.X, p2.Y, p1.Z);
                        Vector3d v1, v2, v3, v4;

                        using (Line l1 = new Line(p1, p3))
                        {
                            // All four corner grips use the angle of the p1→p3 edge: 0 when p2
                            // lies right of p1, π when it lies left.
                            grips.Add(new BreakMoveGrip(p1, l1.Angle, GripTypeEnum.MainStart));
                            grips.Add(new BreakMoveGrip(p2, l1.Angle, GripTypeEnum.MainEnd));
                            grips.Add(new BreakMoveGrip(p3, l1.Angle, GripTypeEnum.Point1));
                            grips.Add(new BreakMoveGrip(p4, l1.Angle, GripTypeEnum.Point2));
                        }

                        // Unit vectors along the sides. In the example, v1=(0,1), v2=(0,-1),
                        // v3=(1,0) and v4=(-1,0).
                        v1 = p1.GetVectorTo(p4).GetNormal();
                        v2 = p4.GetVectorTo(p1).GetNormal();
                        v3 = p1.GetVectorTo(p3).GetNormal();
                        v4 = p3.GetVectorTo(p1).GetNormal();

                        using (Line l1 = new Line(p4,p1))
                        {
                            // Left side p4–p1: in the example the midpoint is (0,2.5), and the
                            // grip carries v4 (−X) and D_Hor.
                            var pm1 = l1.GetPointAtDist(l1.Length / 2);
                            grips.Add(new BreakMoveMidGrip(pm1, v4, br.D_Hor,l1.Angle,GripTypeEnum.Mask1));
                        }
                        using (Line l1 = new Line(p2, p3))
                        {
                            var pm1 = l1.GetPointAtDist(l1.Length / 2);
                            // Right side p2–p3: midpoint (10,2.5) with v3 (+X); the angle gets π
                            // added, turning the grip to face the other way.
                            grips.Add(new BreakMoveMidGrip(pm1, v3, br.D_Hor, l1.Angle+Math.PI, GripTypeEnum.Mask2));
                        }
                        using (Line l1 = new Line(p1, p3))
                        {
                            var pm1 = l1.GetPointAtDist(l1.Length / 2);
                            // Bottom p1–p3: midpoint (5,0) with v2 (−Y) and D_Ver. The next grip
                            // sits at the top midpoint (5,5) with v1 (+Y).
                            grips.Add(new BreakMoveMidGrip(pm1, v2, br.D_Ver,l1.Angle, GripTypeEnum.Mask3));
                        }
                        using (Line l1 = new Line(p2, p4))
                        {
                            var pm1 = l1.GetPointAtDist(l1.Length / 2);
                            grips.Add(new BreakMoveMidGrip(pm1, v1, br.D_Ver,l1.Angle, GripTypeEnum.Mask4));
                        }                        
                    }
                    else {
                        // A fixed white color is passed; only vertex positions of the built lines
                        // are read here.
                        using (BreakBuilder builder = new BreakBuilder(br, Helpers.DatabaseHelper.GetConversionFactor(), new EntityColor(255, 255, 255)))
                        {
                            // Pl1 and Pl2 are indexed 0 to 2, so each must have at least three
                            // vertices.
                            using (var lines = builder.GetLines(_pl)) {
                                grips.Add(new BreakMoveGrip(lines.Pl1.GetPoint3dAt(0), l.Angle, GripTypeEnum.MainStart));
                                grips.Add(new BreakMoveGrip(lines.Pl1.GetPoint3dAt(1), l.Angle, GripTypeEnum.MainMid));
                                grips.Add(new BreakMoveGrip(lines.Pl1.GetPoint3dAt(2), l.Angle, GripTypeEnum.MainEnd));
                                if (br.FormLine == BreakLinesEnum.Both)
                                {
                                    // End grips on the second line are triangles turned +90° and
                                    // −90° from the base line, so they face opposite perpendicular
                                    // directions.
                                    grips.Add(new BreakStretchGrip(lines.Pl2.GetPoint3dAt(0), l.Angle+Math.PI/2, GripTypeEnum.SecondStart));
                                    grips.Add(new BreakMoveMidGrip(lines.Pl2.GetPoint3dAt(1), l.Angle, GripTypeEnum.SecondMid));
                                    grips.Add(new BreakStretchGrip(lines.Pl2.GetPoint3dAt(2), l.Angle-Math.PI/2, GripTypeEnum.SecondEnd));
                                }
                                else {
                                    grips.Add(new BreakStretchGrip(lines.Pl2.GetPoint3dAt(0), l.Angle + Math.PI / 2, GripTypeEnum.SecondStart));
                                    grips.Add(new BreakMoveMidGrip(lines.Pl2.GetPoint3dAt(1), l.Angle, GripTypeEnum.SecondMid));
                                    grips.Add(new BreakStretchGrip(lines.Pl2.GetPoint3dAt(2), l.Angle - Math.PI / 2, GripTypeEnum.SecondEnd));
                                }
                            }                            
                        }
                    }
                }
            }
            else base.GetGripPoints(entity, grips, curViewUnitSize, gripSize, curViewDir, bitFlags);
        }
        public override void MoveGripPointsAt(Entity _ent, GripDataCollection grips, Vector3d offset, MoveGripPointsFlags bitFlags)
        {
            if (grips.Count == 0) return;
            Polyline _pl = (Polyline)_ent;
            // Only the first grip's type decides whether this overrule or the base one handles the
            // move.
            BreakGrip dv = grips[0] as BreakGrip;
            if (dv!=null)
            {
                BreakClass br;
                if (_pl.NumberOfVertices > 0 && XDataClass.XDataRead(_pl, out br))
                {
                    var p1 = _pl.StartPoint;
                    var p2 = _pl.EndPoint;
                    var p3 = new Point3d(p1.X, p2.Y, p1.Z);
                    var length = _pl.Length;
                    foreach(var grip in grips.Cast<BreakGrip>()) {
                    }
                }
            }
            else base.MoveGripPointsAt(_ent, grips, offset, bitFlags);            
        }
    }
}
