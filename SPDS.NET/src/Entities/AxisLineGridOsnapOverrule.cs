/*
 * Supplies object snap points for an axis grid hosted on a polyline and read from the polyline's
 * extended data. The axis positions are recomputed from the polyline with UpdateCoords, without
 * building any entities, and then the requested snap mode offers points on the digital and
 * alphabetical axes. Only the perpendicular, nearest, endpoint and midpoint modes add points; any
 * other mode adds none.
 */
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Geometry;
using SPDS.NET.Helpers;

namespace SPDS.NET.Entities
{
    class AxisLineGridOsnapOverrule
    {

        public static void GetObjectSnapPoints(Entity ent, ObjectSnapModes mode, System.IntPtr gsm, Point3d pick,
                Point3d last, Matrix3d view, Point3dCollection snaps, IntegerCollection geomIds, Matrix3d insertion)
        {
            if (!(ent is Polyline pline))
            {
                return;
            }

            // Polylines without grid data get no snap points from here.
            if (!XDataClass.XDataRead(pline, out AxisLineGridClass mat))
            {
                return;
            }

            var cf = DatabaseHelper.GetConversionFactor();
            using (var builder = new AxisLineGridBuilder(mat, cf))
            {
                // Fills in StartPoint and EndPoint of every axis from the polyline's current ends;
                // the snap code below reads only these.
                builder.UpdateCoords(pline);

                // перпендикуляр к оси
                if (mode == ObjectSnapModes.ModePerpendicular)
                {
                    foreach (var axis in mat.GridDigt)
                    {
                        using (var line = new Line(axis.StartPoint, axis.EndPoint))
                        {
                            // The foot of the perpendicular from the last point on the unbounded
                            // line equals the closest point on the segment only when the foot
                            // falls within the axis, so only such feet are offered.
                            var pt = line.GetClosestPointTo(last, true);
                            var pt2 = line.GetClosestPointTo(last, false);

                            if (pt.DistanceTo(pt2) < ConstantClass.Approx)
                            {
                                snaps.Add(pt);
                            }
                        }
                    }
                    foreach (var axis in mat.GridAlph)
                    {
                        using (var line = new Line(axis.StartPoint, axis.EndPoint))
                        {
                            var pt = line.GetClosestPointTo(last, true);
                            var pt2 = line.GetClosestPointTo(last, false);

                            if (pt.DistanceTo(pt2) < ConstantClass.Approx)
                            {
                                snaps.Add(pt);
                            }
                        }
                    }
                }

                //  ближайшая точка на оси
                else if (mode == ObjectSnapModes.ModeNear)
                {
                    foreach (var axis in mat.GridDigt)
                    {
                        using (var line = new Line(axis.StartPoint, axis.EndPoint))
                        {
                            // Closest point to the pick point on the axis segment itself. A result
                            // equal to the default Point3d, the origin, is not added.
                            var pt = line.GetClosestPointTo(pick, false);

                            if (pt != new Point3d())
                            {
                                snaps.Add(pt);
                            }
                        }
                    }
                    foreach (var axis in mat.GridAlph)
                    {
                        using (var line = new Line(axis.StartPoint, axis.EndPoint))
                        {
                            var pt = line.GetClosestPointTo(pick, false);

                            if (pt != new Point3d())
                            {
                                snaps.Add(pt);
                            }
                        }
                    }


                }

                //  точка, задающая ось
                else if (mode == ObjectSnapModes.ModeEnd)
                {
                    // Both ends of every axis are offered before the intersections.
                    foreach (var axis in mat.GridDigt)
                    {
                        snaps.Add(axis.StartPoint);
                        snaps.Add(axis.EndPoint);
                    }

                    foreach (var axis in mat.GridAlph)
                    {
                        snaps.Add(axis.StartPoint);
                        snaps.Add(axis.EndPoint);
                    }

                    // Adds the grid intersections by stepping from each digital axis's EndPoint
                    // toward its StartPoint by each alphabetical offset. For example, digital
                    // offset 6000 and alphabetical offset 4000 give the polyline start plus 6000
                    // along the polyline direction and 4000 across it, when the last alphabetical
                    // offset is positive.
                    foreach (var axisA in mat.GridDigt)
                    {
                        var vec = axisA.EndPoint.GetVectorTo(axisA.StartPoint).GetNormal();
                        for (var i = 0; i < mat.GridAlph.Count; i++)
                        {
                            snaps.Add(axisA.EndPoint + vec * mat.GridAlph[i].Offset);
                        }
                    }

                }

                //  точка на середине оси
                else if (mode == ObjectSnapModes.ModeMid)
                {
                    foreach (var axis in mat.GridDigt)
                    {
                        using (var line = new Line(axis.StartPoint, axis.EndPoint))
                        {
                            // Midpoint of each axis, half its length from StartPoint.
                            snaps.Add(line.GetPointAtDist(line.Length / 2));
                        }
                    }
                    foreach (var axis in mat.GridAlph)
                    {
                        using (var line = new Line(axis.StartPoint, axis.EndPoint))
                        {
                            snaps.Add(line.GetPointAtDist(line.Length / 2));
                        }
                    }
                }
            }
        }
    }
}
