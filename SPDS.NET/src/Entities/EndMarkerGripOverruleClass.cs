/*
 * Grip overrule for EndMarker polylines. GetGripPoints offers one grip per vertex, one at the
 * midpoint of each segment and two mirror grips derived from the end points. It does so only when
 * the polyline has at least two vertices and its EndMarker xdata reads back; otherwise the default
 * grips are used. MoveGripPointsAt maps dragged grips back onto the polyline: a vertex grip moves
 * the vertex it sits on, and a midpoint grip moves both ends of its segment.
 */
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.ApplicationServices;
using Autodesk.AutoCAD.Geometry;
using Autodesk.AutoCAD.Runtime;
using Autodesk.AutoCAD.GraphicsInterface;


namespace SPDS.NET.Entities
{
    public class EndMarkerGripOverruleClass : GripOverrule
    {
        public override void GetGripPoints(Entity entity, GripDataCollection grips, double curViewUnitSize, int gripSize, Vector3d curViewDir, GetGripPointsFlags bitFlags)
        {
            Polyline pline = (Polyline)entity;
            EndMarkerClass endMarker = new EndMarkerClass();

            // With fewer than two vertices, GetPoint3dAt(1) below has no vertex to read, so such
            // polylines get the default grips.
            if (pline.NumberOfVertices > 1)
            {
                if (XDataClass.IsEntHasXData(pline, XDataClass.XDataKeyEndMarker))
                {
                    if (XDataClass.XDataRead(pline, out endMarker))
                    {
                        int vertices = pline.NumberOfVertices;
                        Point3d start = pline.StartPoint;
                        Point3d end = pline.EndPoint;
                        Point3d startNext = pline.GetPoint3dAt(1);
                        Point3d endPrev = pline.GetPoint3dAt(vertices - 2);

                        Line lineStart = new Line(start, startNext);
                        Line lineEnd = new Line(endPrev, end);

                        //handling of polyline vertices
                        for (int i = 0; i < pline.NumberOfVertices; i++)
                        {
                            // Every vertex grip gets the first segment's angle and the MainStart
                            // role. So all vertex grips draw with the same rotation and are
                            // handled by the MainStart case.
                            EndMarkerMoveGripClass _grip = new EndMarkerMoveGripClass(pline.GetPoint3dAt(i), lineStart.Angle, GripTypeEnum.MainStart);
                            grips.Add(_grip);
                        }

                        //handling of polyline segments
                        for (int i = 0; i < pline.NumberOfVertices - 1; i++)
                        {
                            Point3d start1 = pline.GetPoint3dAt(i);
                            Point3d end1 = pline.GetPoint3dAt(i + 1);
                            // Midpoint of segment i; for example, (0,0) to (4,2) gives (2,1).
                            // MoveGripPointsAt recomputes it the same way to find the segment
                            // again.
                            Point3d mid = new Point3d((start1.X + end1.X) / 2, (start1.Y + end1.Y) / 2, (start1.Z + end1.Z) / 2);

                            EndMarkerMoveMidGripClass _grip = new EndMarkerMoveMidGripClass(mid, GripTypeEnum.MainMid);
                            grips.Add(_grip);
                        }

                        //mirror grips
                        Point3d mirrorPointStart = SupportClass.Point3dIncrease(start, 2);
                        EndMarkerMirrorGripClass mirrorGripStart = new EndMarkerMirrorGripClass(mirrorPointStart, 0, GripTypeEnum.Mirror);
                        grips.Add(mirrorGripStart);

                        Point3d mirrorPointEnd = SupportClass.Point3dIncrease(end, 2);
                        EndMarkerMirrorGripClass mirrorGripEnd = new EndMarkerMirrorGripClass(mirrorPointEnd, 0, GripTypeEnum.Mirror);
                        grips.Add(mirrorGripEnd);

                        // Returning here keeps the default grips out of the collection.
                        return;
                    }
                }
            }

            base.GetGripPoints(entity, grips, curViewUnitSize, gripSize, curViewDir, bitFlags);
        }

        public override void MoveGripPointsAt(Entity _ent, GripDataCollection grips, Vector3d offset, MoveGripPointsFlags bitFlags)
        {
            if (grips.Count == 0) return;

            Polyline pline = (Polyline)_ent;
            EndMarkerClass mline = new EndMarkerClass();
            // Only the first grip's type decides whether the custom handling runs; any other first
            // grip gets the default move.
            EndMarkerGripClass grip1 = grips[0] as EndMarkerGripClass;

            if (grip1 != null)
            {
                if (pline.NumberOfVertices > 1)
                {
                    if (XDataClass.IsEntHasXData(pline, XDataClass.XDataKeyEndMarker))
                    {
                        if (XDataClass.XDataRead(pline, out mline))
                        {
                            foreach (EndMarkerGripClass grip in grips)
                            {
                                switch (grip.PointType)
                                {
                                    case GripTypeEnum.MainStart:
                                    {
                                        for (int i = 0; i < pline.NumberOfVertices; i++)
                                        {
                                            // Vertices are matched by exact equality of X and Y,
                                            // with Z ignored. Only the first match moves, so of
                                            // two coincident vertices only the earlier one follows
                                            // the grip. Point3dTo2d turns the target into the 2D
                                            // point SetPointAt takes.
                                            if (pline.GetPoint3dAt(i).X == grip.GripPoint.X && pline.GetPoint3dAt(i).Y == grip.GripPoint.Y)
                                            {
                                                pline.SetPointAt(i, SupportClass.Point3dTo2d(grip.GripPoint + offset));
                                                break;
                                            }
                                        }
                                        break;
                                    }

                                    case GripTypeEnum.MainMid:
                                    {
                                        for (int i = 0; i < pline.NumberOfVertices - 1; i++)
                                        {
                                            Point3d start = pline.GetPoint3dAt(i);
                                            Point3d end = pline.GetPoint3dAt(i + 1);
                                            Point3d mid = new Point3d((start.X + end.X) / 2, (start.Y + end.Y) / 2, (start.Z + end.Z) / 2);

                                            // Segments are matched by midpoint within
                                            // ConstantClass.Approx. Both ends move by the full
                                            // offset, so the segment shifts without turning: ends
                                            // (0,0) and (4,2) with offset (1,1) become (1,1) and
                                            // (5,3).
                                            if (mid.DistanceTo(grip.GripPoint) <= ConstantClass.Approx)
                                            {
                                                pline.SetPointAt(i, SupportClass.Point3dTo2d(start + offset));
                                                pline.SetPointAt(i + 1, SupportClass.Point3dTo2d(end + offset));
                                                break;
                                            }
                                        }
                                        break;
                                    }
                                }
                            }
                        }
                    }
                }
                // Once grip1 is an EndMarkerGripClass, the base move is skipped even when the
                // vertex or xdata checks fail and nothing moves.
                return;
            }
            base.MoveGripPointsAt(_ent, grips, offset, bitFlags);
        }

        public static EndMarkerGripOverruleClass Instance = new EndMarkerGripOverruleClass();
    }
}
