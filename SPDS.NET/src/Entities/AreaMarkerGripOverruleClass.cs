/*
 * Builds the grip set of an area-marker polyline from its XData record and applies grip drags back
 * to that record. GetGripPoints always adds one start grip. When the record has points and
 * ShowBorder is set, it adds a vertex grip for each point, a remove grip for each point once there
 * are more than three, and an add grip at the middle of every edge, including the closing one.
 * MoveGripPointsAt reads the record again and handles each dragged grip by its type tag and, for
 * vertices, by its position. Grips of other types are ignored here.
 */
using System.Collections.Generic;
using System.Linq;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Geometry;

namespace SPDS.NET.Entities
{
    public class AreaMarkerGripOverruleClass : GripOverrule
    {
        public AreaMarkerGripOverruleClass () { }

        public static AreaMarkerGripOverruleClass Instance = new AreaMarkerGripOverruleClass();

        public override void GetGripPoints(
            Entity entity,
            GripDataCollection grips,
            double curViewUnitSize, int gripSize,
            Vector3d curViewDir, GetGripPointsFlags bitFlags)
        {
            // An entity that is not a polyline makes this cast throw.
            Polyline pline = (Polyline)entity;

            AreaMarkerClass item = new AreaMarkerClass();
            if (pline.NumberOfVertices > 0
                && XDataClass.IsEntHasXData(pline, XDataClass.XDataKeyAreaMarker)
                && XDataClass.XDataRead(pline, out item))
            {
                // The start grip sits on the polyline's start point, with no rotation.
                AreaMarkerMoveGripClass grip1 = new AreaMarkerMoveGripClass(pline.StartPoint, 0, GripTypeEnum.MainStart);
                grips.Add(grip1);

                // Border grips are offered only when there are stored points and the border is
                // shown. Example: four points give 4 vertex grips, 4 remove grips and 4 add grips
                // plus the start grip, 13 in all. Three points give 7, with no remove grips.
                if (item.Points.Count > 0 && item.ShowBorder)
                {
                    for (int i = 0; i < item.Points.Count; i++)
                    {
                        AreaMarkerMoveGripClass gripVertex = new AreaMarkerMoveGripClass(item.Points[i], 0, GripTypeEnum.Point1);
                        grips.Add(gripVertex);
                    }

                    if (item.Points.Count > 3)
                    {
                        for (int i = 0; i < item.Points.Count; i++)
                        {
                            // Each remove grip is shifted by (2,2,0) so it does not sit on its
                            // vertex grip. OnHotGrip reverses that offset to find the point.
                            AreaMarkerRemoveGripClass gripRemove = new AreaMarkerRemoveGripClass(
                                SupportClass.Point3dIncrease(item.Points[i], 2, 2, 0),
                                0,
                                GripTypeEnum.Remove);
                            grips.Add(gripRemove);
                        }
                    }

                    for (int i = 0; i < item.Points.Count - 1; i++)
                    {
                        Point3d p1 = item.Points[i];
                        Point3d p2 = item.Points[i + 1];
                        Point3d pMid = SupportClass.GetPoint3dMid(p1, p2);
                        AreaMarkerAddGripClass gripAdd = new AreaMarkerAddGripClass(pMid, 0, GripTypeEnum.Add);
                        grips.Add(gripAdd);
                    }

                    // The extra add grip covers the closing edge, from the last point back to the
                    // first.
                    Point3d pFirst = item.Points.First();
                    Point3d pLast = item.Points.Last();
                    Point3d pMidAdd = SupportClass.GetPoint3dMid(pFirst, pLast);
                    AreaMarkerAddGripClass gripAddEnd = new AreaMarkerAddGripClass(pMidAdd, 0, GripTypeEnum.Add);
                    grips.Add(gripAddEnd);
                }
            }
            else
            {
                base.GetGripPoints(entity, grips, curViewUnitSize, gripSize, curViewDir, bitFlags);
            }
        }

        public override void MoveGripPointsAt(
            Entity _ent, GripDataCollection grips,
            Vector3d offset, MoveGripPointsFlags bitFlags
        )
        {
            if (grips.Count == 0)
            {
                return;
            }

            Polyline pline = (Polyline)_ent;

            AreaMarkerClass item = new AreaMarkerClass();
            // Only the first grip decides whether these grips are handled here or by the base
            // overrule.
            AreaMarkerGripClass grip = grips[0] as AreaMarkerGripClass;
            if (grip != null)
            {
                if (pline.NumberOfVertices > 0
                    && XDataClass.IsEntHasXData(pline, XDataClass.XDataKeyAreaMarker)
                    && XDataClass.XDataRead(pline, out item))
                {
                    foreach (AreaMarkerGripClass itemGrip in grips)
                    {
                        switch (itemGrip.PointType)
                        {
                            case GripTypeEnum.MainStart:
                                // Dragging the start grip shifts polyline vertices 0 and 1
                                // together. The stored border points stay where they are.
                                pline.SetPointAt(0, SupportClass.Point3dTo2d(pline.GetPoint3dAt(0) + offset));
                                pline.SetPointAt(1, SupportClass.Point3dTo2d(pline.GetPoint3dAt(1) + offset));
                                break;
                            case GripTypeEnum.Point1:
                                if (item.Points.Count > 0)
                                {
                                    for (int i = 0; i < item.Points.Count; i++)
                                    {
                                        Point3d p = item.Points[i];
                                        // The grip keeps the position it had when the grips were
                                        // built, so it is matched to a stored point within Approx.
                                        // The first match is moved, and the loop stops.
                                        if (p.DistanceTo(itemGrip.GripPoint) <= ConstantClass.Approx)
                                        {
                                            item.Points[i] = p + offset;

                                            // The area and XData are written back only when there
                                            // are at least three points. With fewer, the
                                            // moved point exists only in the local copy and is
                                            // lost.
                                            if (item.Points.Count >= 3)
                                            {
                                                Polyline test = new Polyline();
                                                foreach (Point3d testPoint in item.Points)
                                                {
                                                    test.AddVertexAt(test.NumberOfVertices, SupportClass.Point3dTo2d(testPoint), 0, 0, 0);
                                                }
                                                item.TotalArea = test.Area.ToString(System.Globalization.CultureInfo.InvariantCulture);
                                                XDataClass.XDataUpdate(ref pline, item);
                                            }

                                            break;
                                        }
                                    }
                                }
                                break;
                            // Remove and add grips are not moved here. A remove grip acts in its
                            // own OnHotGrip.
                            default:
                                break;
                        }
                    }
                }
            }
            else
            {
                base.MoveGripPointsAt(_ent, grips, offset, bitFlags);
            }
        }
    }
}
