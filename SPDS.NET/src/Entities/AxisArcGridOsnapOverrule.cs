/*
 * Supplies object snap points for a polar axis grid drawn from a polyline that carries the grid in
 * its XData. The grid is read back and UpdateCoords rebuilds the axis points from the current
 * contour. Points are then added for perpendicular, nearest, end, mid and centre modes; other
 * modes add nothing. Radial axes are tested as lines, and arc axes as temporary two-vertex
 * polylines with the stored bulge.
 */
using AcDb = Autodesk.AutoCAD.DatabaseServices;
using AcGi = Autodesk.AutoCAD.GraphicsInterface;
using AcGe = Autodesk.AutoCAD.Geometry;
using SPDS.NET.Helpers;

namespace SPDS.NET.Entities
{
    /// <summary>
    /// Overrule объектной привязки сетки
    /// </summary>
    class AxisArcGridOsnapOverrule
    {
        public static void GetObjectSnapPoints(AcDb.Entity ent, AcDb.ObjectSnapModes mode, System.IntPtr gsm,
            AcGe.Point3d pick, AcGe.Point3d last, AcGe.Matrix3d view, AcGe.Point3dCollection snaps,
            AcGe.IntegerCollection geomIds, AcGe.Matrix3d insertion)
        {
            if (!(ent is AcDb.Polyline)) return;

            AcDb.Polyline pline = (AcDb.Polyline)ent;

            AxisArcGridClass axisGrid;
            // Polylines without readable grid data get no snap points.
            if (pline.XDataRead(out axisGrid))
            {
                AxisArcGridBuilder builder = new AxisArcGridBuilder(axisGrid, DatabaseHelper.GetConversionFactor());
                builder.UpdateCoords(pline);
                AcGe.Point3d origin = pline.StartPoint;

                // Perpendicular snaps are measured from the last picked point.
                if (mode == AcDb.ObjectSnapModes.ModePerpendicular)
                {
                    foreach (AxisPolarGridLine digt in axisGrid.GridDigt)
                    {
                        using (AcDb.Line l = new AcDb.Line(digt.StartPoint, digt.EndPoint))
                        {
                            // The closest point on the extended line matches the one on the
                            // segment only when the perpendicular foot lies inside the segment, so
                            // feet that fall outside the axis are dropped.
                            AcGe.Point3d p1 = l.GetClosestPointTo(last, true);
                            AcGe.Point3d p2 = l.GetClosestPointTo(last, false);
                            if (p1.DistanceTo(p2) < ConstantClass.Approx)
                                snaps.Add(p1);
                        }
                    }
                    foreach (AxisArcGridLine alph in axisGrid.GridAlph)
                    {
                        using (AcDb.Polyline p = new AcDb.Polyline(2))
                        {
                            p.AddVertexAt(0, SupportClass.Point3DTo2D(alph.StartPoint), alph.Bulge, 0, 0);
                            p.AddVertexAt(1, SupportClass.Point3DTo2D(alph.EndPoint), 0, 0, 0);
                            // The same inside-the-curve test is applied to each arc, using the
                            // bulged temporary polyline.
                            AcGe.Point3d p1 = p.GetClosestPointTo(last, true);
                            AcGe.Point3d p2 = p.GetClosestPointTo(last, false);
                            if (p1.DistanceTo(p2) < ConstantClass.Approx)
                                snaps.Add(p1);
                        }
                    }
                }
                else if (mode == AcDb.ObjectSnapModes.ModeNear)
                {
                    foreach (AxisPolarGridLine digt in axisGrid.GridDigt)
                    {
                        using (AcDb.Line l = new AcDb.Line(digt.StartPoint, digt.EndPoint))
                        {
                            AcGe.Point3d p1 = l.GetClosestPointTo(pick, false);
                            // Nearest points equal to the world origin (0,0,0) are not added.
                            if (p1 != new AcGe.Point3d())
                                snaps.Add(p1);
                        }
                    }
                    foreach (AxisArcGridLine alph in axisGrid.GridAlph)
                    {
                        using (AcDb.Polyline p = new AcDb.Polyline(2))
                        {
                            p.AddVertexAt(0, SupportClass.Point3DTo2D(alph.StartPoint), alph.Bulge, 0, 0);
                            p.AddVertexAt(1, SupportClass.Point3DTo2D(alph.EndPoint), 0, 0, 0);
                            AcGe.Point3d p1 = p.GetClosestPointTo(pick, false);
                            if (p1 != new AcGe.Point3d())
                                snaps.Add(p1);
                        }
                    }
                }
                else if (mode == AcDb.ObjectSnapModes.ModeEnd)
                {
                    foreach (AxisPolarGridLine digt in axisGrid.GridDigt)
                    {
                        snaps.Add(digt.StartPoint);
                        snaps.Add(digt.EndPoint);
                    }
                    foreach (AxisArcGridLine alph in axisGrid.GridAlph)
                    {
                        snaps.Add(alph.StartPoint);
                        snaps.Add(alph.EndPoint);
                    }
                    // Crossings of axes are added as points on each radial axis at every arc's
                    // Offset from the centre, since each arc is centred on the axis start.
                    foreach (AxisPolarGridLine digt in axisGrid.GridDigt)
                    {
                        AcGe.Point3d start = digt.StartPoint;
                        AcGe.Vector3d normal = start.GetVectorTo(digt.EndPoint).GetNormal();
                        for (int i = 0; i < axisGrid.GridAlph.Count; i++)
                        {
                            snaps.Add(digt.StartPoint + normal * axisGrid.GridAlph[i].Offset);
                        }
                    }
                }
                else if (mode == AcDb.ObjectSnapModes.ModeMid)
                {
                    foreach (AxisPolarGridLine digt in axisGrid.GridDigt)
                    {
                        using (AcDb.Line l = new AcDb.Line(digt.StartPoint, digt.EndPoint))
                        {
                            // Midpoints are measured by length, so an arc's midpoint lies on the
                            // curve and not on its chord.
                            snaps.Add(l.GetPointAtDist(l.Length / 2));
                        }
                    }
                    foreach (AxisArcGridLine alph in axisGrid.GridAlph)
                    {
                        using (AcDb.Polyline p = new AcDb.Polyline(2))
                        {
                            p.AddVertexAt(0, SupportClass.Point3DTo2D(alph.StartPoint), alph.Bulge, 0, 0);
                            p.AddVertexAt(1, SupportClass.Point3DTo2D(alph.EndPoint), 0, 0, 0);
                            snaps.Add(p.GetPointAtDist(p.Length / 2));
                        }
                    }
                }
                else if (mode == AcDb.ObjectSnapModes.ModeCenter)
                {
                    // The contour start point is the common centre of every arc.
                    snaps.Add(pline.StartPoint);
                }
            }
        }
    }
}
