/*
 * Converts AutoCAD geometry and enum values from the Telrarex.Entities library, or localized text,
 * into the plugin's own types. PolylineFromRegion explodes a region and rebuilds its boundary as
 * polylines by chaining curve endpoints. It recurses into any nested regions the explode returns,
 * and GetMaxArea can then pick the largest result. GetTable lists the text entities of a block
 * record in a dialog and returns the id of the entity that follows the chosen text. The converters
 * map values one by one, and each has a fixed fallback for unmatched input. The last helpers build
 * a circle through polyline points, compute an arc bulge, and derive perpendicular lines or angles
 * at a point on a curve.
 */
using System;
using System.Collections.Generic;
using SPDS.NET.UI;
using Autodesk.AutoCAD.EditorInput;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.ApplicationServices;
using Autodesk.AutoCAD.Colors;
using Autodesk.AutoCAD.Geometry;
using System.Linq;

namespace SPDS.NET
{
    public static partial class SupportClass
    {
        /// <summary>
        /// Получение массива полилиний из региона
        /// </summary>
        /// <param name="reg"></param>
        /// <returns></returns>
        public static DBObjectCollection PolylineFromRegion(this Region reg)
        {
            // The caller owns this collection. Closed curves from the explode go into it
            // unchanged, alongside each polyline assembled from open pieces and every polyline
            // found in nested regions.
            DBObjectCollection plines = new DBObjectCollection();
            using (DBObjectCollection curves = new DBObjectCollection())
            {
                // Explode fills curves with the region's boundary pieces: closed curves, open
                // curves such as lines and arcs, or further Region objects that are handled by
                // recursion further down.
                reg.Explode(curves);
                // The plane passes through the world origin with the region's normal. Endpoints
                // are flattened into it as 2D vertices and mapped back to world space by the
                // transform at the end of each chain.
                using (Plane plane = new Plane(new Point3d(0.0, 0.0, 0.0), reg.Normal))
                {
                    bool isEnd = false;
                    // Each outer pass moves every closed curve to the output and builds at most
                    // one chain from the open curves. It then recurses into nested regions, so a
                    // region with several open boundaries needs several passes.
                    while (!isEnd && curves.Count > 0)
                    {
                        // notClosedCount counts entries that are not Curve objects, such as nested
                        // regions. Chaining stops once only these are left, because they have no
                        // endpoints to match. It is recounted on every pass.
                        int notClosedCount = 0;
                        int firstOpenIndex = -1;
                        for (int i = 0; i < curves.Count; i++)
                        {
                            Curve curv = curves[i] as Curve;
                            if (curv == null)
                            {
                                notClosedCount++;
                                continue;
                            }
                            if (curv.Closed)
                            {
                                plines.Add(curv);
                                curves.Remove(curv);
                                // Remove shifts the later items down one place, so the index steps
                                // back to avoid skipping the curve that moved into slot i.
                                i--;
                            }
                            else if (firstOpenIndex == -1)
                                firstOpenIndex = i;
                        }
                        // The chain always starts from the first open curve found in this pass,
                        // and its start point becomes the polyline's first vertex.
                        if (firstOpenIndex >= 0)
                        {
                            Curve curve = ((Curve)curves[firstOpenIndex]);
                            Polyline pline = new Polyline();
                            pline.SetPropertiesFrom(reg);
                            pline.AddVertexAt(pline.NumberOfVertices,
                                curve.StartPoint.Convert2d(plane), SupportClass.GetBulgeFromCurve(curve, false), 0.0, 0.0);
                            pline.AddVertexAt(pline.NumberOfVertices,
                                curve.EndPoint.Convert2d(plane), 0.0, 0.0, 0.0);
                            // The starting curve is removed before the walk so that it cannot
                            // match its own end point again. Its EndPoint is read before Dispose
                            // for the same reason.
                            curves.Remove(curve);
                            Point3d curEndPoint = curve.EndPoint;
                            // countBeforeScan starts one above the count so the walk below always runs at
                            // least once. After that, the walk stops as soon as a whole scan of
                            // the collection connects no new curve, which ends a gap or an open
                            // chain instead of looping forever.
                            int countBeforeScan = curves.Count + 1;
                            curve.Dispose();
                            // Example: Line A from P0 to P1 and Arc B from P1 back to P0. After A,
                            // curves holds only B and countBeforeScan is 2. The scan matches B's
                            // start to P1, sets B's bulge on vertex 1 and adds P0, leaving 0
                            // curves, so the loop ends with vertices P0, P1, P0.
                            while (curves.Count > notClosedCount && curves.Count < countBeforeScan)
                            {
                                countBeforeScan = curves.Count;
                                // The collection is changed inside this foreach, so the break
                                // right after Remove ends the enumeration before it can continue
                                // over a modified collection.
                                foreach (DBObject obj in curves)
                                {
                                    Curve curve2 = obj as Curve;
                                    // A curve joins the chain if either end meets the chain's
                                    // current end, so pieces may arrive in any order and in either
                                    // direction.
                                    if (curve2 != null && (curve2.StartPoint == curEndPoint || curve2.EndPoint == curEndPoint))
                                    {
                                        double bulge = SupportClass.GetBulgeFromCurve(curve2, curve2.EndPoint == curEndPoint);
                                        // The bulge belongs to the last vertex already in the
                                        // polyline, since it describes the segment leading from
                                        // that vertex to the one added next. Values within the
                                        // point tolerance leave the segment straight.
                                        if (Math.Abs(bulge) > Tolerance.Global.EqualPoint)
                                            pline.SetBulgeAt(pline.NumberOfVertices - 1, bulge);
                                        // The far end of the matched curve becomes the new chain
                                        // end. A curve matched at its end point is walked
                                        // backwards, so its start comes next.
                                        curEndPoint = (curve2.StartPoint == curEndPoint) ? curve2.EndPoint : curve2.StartPoint;
                                        pline.AddVertexAt(pline.NumberOfVertices, curEndPoint.Convert2d(plane), 0.0, 0.0, 0.0);
                                        curves.Remove(curve2);
                                        curve2.Dispose();
                                        break;
                                    }
                                }
                            }
                            // Vertices were added in plane coordinates, so this maps the finished
                            // polyline onto the region's actual plane in world space.
                            pline.TransformBy(Matrix3d.PlaneToWorld(plane));
                            plines.Add(pline);
                            // When only non-Curve entries remain, no further chain can be built.
                            // The nested-region step below still runs in this same pass before the
                            // loop ends.
                            if (curves.Count == notClosedCount)
                                isEnd = true;
                        }
                        if (notClosedCount > 0 && curves.Count > 0)
                            foreach (DBObject item in curves.Cast<DBObject>().ToList())
                            {
                                Region r = item as Region;
                                if (r != null)
                                {
                                    // The recursion returns its own collection; its polylines are
                                    // appended to this one in order, and the nested region is then
                                    // removed and disposed.
                                    using (DBObjectCollection plinesChildren = PolylineFromRegion(r))
                                    {
                                        foreach (DBObject tem in plinesChildren)
                                        {
                                            plines.Add(tem);
                                        }
                                    }

                                    curves.Remove(r);
                                    r.Dispose();

                                }
                            }

                        // Once nothing is left, the loop ends even if isEnd was not set by the
                        // chaining step.
                        if (curves.Count == 0)
                            isEnd = true;
                    }
                }
            }
            return plines;
        }

        /// <summary>
        /// Returns the polyline with the largest Area, or null for an empty list. The comparison is
        /// strictly greater, so the earliest of several equal areas wins. Each entry must be
        /// non-null, or reading Area fails.
        /// </summary>
        public static Polyline GetMaxArea(this List<Polyline> plines)
        {
            if (plines.Count > 0)
            {
                Polyline pline = plines[0];
                double sqr = pline.Area;
                if (plines.Count > 1)
                {
                    for (var i = 1; i < plines.Count; i++)
                    {
                        if (plines[i].Area > sqr)
                        {
                            pline = plines[i];
                            sqr = pline.Area;
                        }
                    }
                }
                return pline;
            }
            else
                return null;
        }

        /// <summary>
        /// Collects every DBText in the block record, shows the strings in a dialog, and returns
        /// the id of the entity right after the chosen text in enumeration order. strDescription
        /// receives the chosen string. On cancel the result is ObjectId.Null and the string is
        /// empty.
        /// </summary>
        public static ObjectId GetTable(BlockTableRecord sourceModel, Transaction trans, out string strDescription)
        {
            ObjectId tableId;
            List<string> textstrings = new List<string>();

            // idsLocal holds each text's position in the full enumeration, so a dialog index into
            // textstrings can be mapped back to a position among all entities.
            List<int> idsLocal = new List<int>();

            BlockTableRecordEnumerator iter = sourceModel.GetEnumerator();
            int i = 0;
            while (iter.MoveNext())
            {
                // The fourth argument opens objects on locked layers as well, so texts there are
                // still listed; erased objects are not opened.
                DBObject obj = trans.GetObject(iter.Current, OpenMode.ForRead, false, true);
                if (obj is DBText)
                {
                    DBText txt = (DBText)iter.Current.GetObject(OpenMode.ForRead);
                    textstrings.Add(txt.TextString);
                    idsLocal.Add(i);
                }
                i++;
            }
            BasicInscriptionDialog dlg = new BasicInscriptionDialog()
            {
                Istable = true
            };
            dlg.PopulateTree(textstrings);
            System.Windows.Forms.DialogResult dr = Application.ShowModalDialog(dlg);
            if (dr == System.Windows.Forms.DialogResult.OK)
            {
                // SelectedItem is parsed as an index into the text list, and int.Parse throws
                // FormatException for non-numeric text. The +1 targets the entity enumerated after
                // the chosen text.
                i = idsLocal[int.Parse(dlg.SelectedItem)] + 1;
                iter.Reset();
                iter.MoveNext();
                // After Reset, one MoveNext lands on position 0, and i further moves land on
                // position i. Example: a text at position 3 gives i = 4, so Current is the fifth
                // entity, the one that follows the text.
                for (var j = 0; j < i; j++) iter.MoveNext();
                tableId = iter.Current;
                strDescription = textstrings[int.Parse(dlg.SelectedItem)];
            }
            else
            {
                tableId = ObjectId.Null;
                strDescription = string.Empty;
            }
            return tableId;
        }

        /// <summary>
        /// Maps arrowhead kinds one by one; any unlisted value becomes None.
        /// </summary>
        public static ArrowEnum ArrowTypeConvert(Telrarex.Entities.ArrowHeadType arrowtype)
        {
            switch (arrowtype)
            {
                case Telrarex.Entities.ArrowHeadType.None:
                    return ArrowEnum.None;

                case Telrarex.Entities.ArrowHeadType.HalfArrow:
                    return ArrowEnum.HalfArrow;

                case Telrarex.Entities.ArrowHeadType.Point:
                    return ArrowEnum.Point;

                // The names do not pair up literally here: Reinforce maps to Resection,
                // ClosedArrow to Arrow and DefaultArrow to CloseArrow.
                case Telrarex.Entities.ArrowHeadType.Reinforce:
                    return ArrowEnum.Resection;

                case Telrarex.Entities.ArrowHeadType.Angle:
                    return ArrowEnum.Angle;

                case Telrarex.Entities.ArrowHeadType.ClosedArrow:
                    return ArrowEnum.Arrow;

                case Telrarex.Entities.ArrowHeadType.OpenArrow:
                    return ArrowEnum.OpenArrow;

                case Telrarex.Entities.ArrowHeadType.DefaultArrow:
                    return ArrowEnum.CloseArrow;

                default:
                    return ArrowEnum.None;
            }
        }

        /// <summary>
        /// Maps each end marker to the plugin value of the same name; any unlisted value becomes
        /// Simple.
        /// </summary>
        public static EndMarkerTypeEnum EndMarkerTypeConvert(Telrarex.Entities.EndMarkerType endtype)
        {
            switch (endtype)
            {
                case Telrarex.Entities.EndMarkerType.AnchorSealed:
                    return EndMarkerTypeEnum.AnchorSealed;
                case Telrarex.Entities.EndMarkerType.AnchorStrain:
                    return EndMarkerTypeEnum.AnchorStrain;
                case Telrarex.Entities.EndMarkerType.Arrow10:
                    return EndMarkerTypeEnum.Arrow10;
                case Telrarex.Entities.EndMarkerType.Arrow45:
                    return EndMarkerTypeEnum.Arrow45;
                case Telrarex.Entities.EndMarkerType.ArrowFilled:
                    return EndMarkerTypeEnum.ArrowFilled;
                case Telrarex.Entities.EndMarkerType.ArrowFilledNotch:
                    return EndMarkerTypeEnum.ArrowFilledNotch;
                case Telrarex.Entities.EndMarkerType.ArrowSkewLeft:
                    return EndMarkerTypeEnum.ArrowSkewLeft;
                case Telrarex.Entities.EndMarkerType.ArrowSkewRight:
                    return EndMarkerTypeEnum.ArrowSkewRight;
                case Telrarex.Entities.EndMarkerType.Break:
                    return EndMarkerTypeEnum.Break;
                case Telrarex.Entities.EndMarkerType.Circle:
                    return EndMarkerTypeEnum.Circle;
                case Telrarex.Entities.EndMarkerType.CircleFilled:
                    return EndMarkerTypeEnum.CircleFilled;
                case Telrarex.Entities.EndMarkerType.Fold45Left:
                    return EndMarkerTypeEnum.Fold45Left;
                case Telrarex.Entities.EndMarkerType.Fold45Right:
                    return EndMarkerTypeEnum.Fold45Right;
                case Telrarex.Entities.EndMarkerType.FoldLeft:
                    return EndMarkerTypeEnum.FoldLeft;
                case Telrarex.Entities.EndMarkerType.FoldOfType1:
                    return EndMarkerTypeEnum.FoldOfType1;
                case Telrarex.Entities.EndMarkerType.FoldOfType2:
                    return EndMarkerTypeEnum.FoldOfType2;
                case Telrarex.Entities.EndMarkerType.FoldRight:
                    return EndMarkerTypeEnum.FoldRight;
                case Telrarex.Entities.EndMarkerType.FoldTo:
                    return EndMarkerTypeEnum.FoldTo;
                case Telrarex.Entities.EndMarkerType.HookLeft:
                    return EndMarkerTypeEnum.HookLeft;
                case Telrarex.Entities.EndMarkerType.HookRight:
                    return EndMarkerTypeEnum.HookRight;
                case Telrarex.Entities.EndMarkerType.Hoop:
                    return EndMarkerTypeEnum.Hoop;
                case Telrarex.Entities.EndMarkerType.Plate:
                    return EndMarkerTypeEnum.Plate;
                case Telrarex.Entities.EndMarkerType.Simple:
                    return EndMarkerTypeEnum.Simple;
                case Telrarex.Entities.EndMarkerType.Square:
                    return EndMarkerTypeEnum.Square;
                case Telrarex.Entities.EndMarkerType.SquareFilled:
                    return EndMarkerTypeEnum.SquareFilled;
                case Telrarex.Entities.EndMarkerType.TriangleIn:
                    return EndMarkerTypeEnum.TriangleIn;
                case Telrarex.Entities.EndMarkerType.TriangleInFilled:
                    return EndMarkerTypeEnum.TriangleInFilled;
                case Telrarex.Entities.EndMarkerType.TriangleOut:
                    return EndMarkerTypeEnum.TriangleOut;
                case Telrarex.Entities.EndMarkerType.TriangleOutFilled:
                    return EndMarkerTypeEnum.TriangleOutFilled;
                default:
                    return EndMarkerTypeEnum.Simple;
            }
        }

        /// <summary>
        /// Returns one point per leader line: the first vertex of every line of every leader,
        /// ordered by leader and then by line within it.
        /// </summary>
        public static List<Point3d> GetLeaderPoints(MLeader m)
        {
            List<int> pointNumbers = new List<int>();
            var nleader = m.GetLeaderIndexes();
            foreach (int i in nleader)
            {
                pointNumbers.AddRange(m.GetLeaderLineIndexes(i).Cast<int>());
            }
            return pointNumbers.Select(m.GetFirstVertex).ToList();
        }

        /// <summary>
        /// Compares against Cyrillic category letters with exact, case-sensitive equality, so Latin
        /// look-alike letters do not match. Unmatched or null input falls back to category A.
        /// </summary>
        public static RoomCategoryEnum ExplosiveCoefficientConvert(string value)
        {
            if (value == "А")
                return RoomCategoryEnum.A;
            if (value == "Б")
                return RoomCategoryEnum.B;
            if (value == "Д")
                return RoomCategoryEnum.D;
            if (value == "Г")
                return RoomCategoryEnum.G;
            if (value == "В1")
                return RoomCategoryEnum.V1;
            if (value == "В2")
                return RoomCategoryEnum.V2;
            if (value == "В3")
                return RoomCategoryEnum.V3;
            if (value == "В4")
                return RoomCategoryEnum.V4;
            else return RoomCategoryEnum.A;
        }

        /// <summary>
        /// The strings come from the current language table in MainClass.lang, so matches depend on
        /// the active language. Unmatched input, null included, returns Living.
        /// </summary>
        public static RoomTypeEnum RoomTypeConvert(string value)
        {
            if (value == MainClass.lang.AreaMarker.RoomLiving)
                return RoomTypeEnum.Living;
            if (value == MainClass.lang.AreaMarker.RoomDomestic)
                return RoomTypeEnum.Domestic;
            if (value == MainClass.lang.AreaMarker.RoomOffice)
                return RoomTypeEnum.Office;
            if (value == MainClass.lang.AreaMarker.RoomService)
                return RoomTypeEnum.Service;
            else return RoomTypeEnum.Living;
        }

        /// <summary>
        /// Maps the five marker types by number; any other value becomes Type1.
        /// </summary>
        public static RoomMarkerTypeEnum RoomMarkerTypeConvert(Telrarex.Entities.AreaMarkType value)
        {
            switch (value)
            {
                case Telrarex.Entities.AreaMarkType.Type1:
                    return RoomMarkerTypeEnum.Type1;
                case Telrarex.Entities.AreaMarkType.Type2:
                    return RoomMarkerTypeEnum.Type2;
                case Telrarex.Entities.AreaMarkType.Type3:
                    return RoomMarkerTypeEnum.Type3;
                case Telrarex.Entities.AreaMarkType.Type4:
                    return RoomMarkerTypeEnum.Type4;
                case Telrarex.Entities.AreaMarkType.Type5:
                    return RoomMarkerTypeEnum.Type5;
                default:
                    return RoomMarkerTypeEnum.Type1;
            }
        }

        /// <summary>
        /// The string overload matches the current language's marker names exactly and falls back
        /// to Type1 when nothing matches.
        /// </summary>
        public static RoomMarkerTypeEnum RoomMarkerTypeConvert(string value)
        {
            if (value == MainClass.lang.AreaMarker.Type1)
                return RoomMarkerTypeEnum.Type1;
            if (value == MainClass.lang.AreaMarker. Type2)
                return RoomMarkerTypeEnum.Type2;
            if (value == MainClass.lang.AreaMarker.Type3)
                return RoomMarkerTypeEnum.Type3;
            if (value == MainClass.lang.AreaMarker.Type4)
                return RoomMarkerTypeEnum.Type4;
            if (value == MainClass.lang.AreaMarker.Type5)
                return RoomMarkerTypeEnum.Type5;
            else return RoomMarkerTypeEnum.Type1;
        }

        /// <summary>
        /// Maps each weld joint kind to the value of the same name. The fallback for unlisted
        /// values is AngularFactoryDiscreteInvisible, not the first case.
        /// </summary>
        public static WeldTypeEnum JointTypeConvert(Telrarex.Entities.WeldJointType value)
        {
            switch (value)
            {
                case Telrarex.Entities.WeldJointType.AngularFactorySolidVisible:
                    return WeldTypeEnum.AngularFactorySolidVisible;
                case Telrarex.Entities.WeldJointType.AngularFactorySolidInvisible:
                    return WeldTypeEnum.AngularFactorySolidInvisible;
                case Telrarex.Entities.WeldJointType.AngularFactoryDiscreteVisible:
                    return WeldTypeEnum.AngularFactoryDiscreteVisible;
                case Telrarex.Entities.WeldJointType.AngularFactoryDiscreteInvisible:
                    return WeldTypeEnum.AngularFactoryDiscreteInvisible;
                case Telrarex.Entities.WeldJointType.AngularMountingSolidVisible:
                    return WeldTypeEnum.AngularMountingSolidVisible;
                case Telrarex.Entities.WeldJointType.AngularMountingSolidInvisible:
                    return WeldTypeEnum.AngularMountingSolidInvisible;
                case Telrarex.Entities.WeldJointType.AngularMountingDiscreteVisible:
                    return WeldTypeEnum.AngularMountingDiscreteVisible;
                case Telrarex.Entities.WeldJointType.AngularMountingDiscreteInvisible:
                    return WeldTypeEnum.AngularMountingDiscreteInvisible;
                case Telrarex.Entities.WeldJointType.ButtFactorySolidVisible:
                    return WeldTypeEnum.ButtFactorySolidVisible;
                case Telrarex.Entities.WeldJointType.ButtFactorySolidInvisible:
                    return WeldTypeEnum.ButtFactorySolidInvisible;
                case Telrarex.Entities.WeldJointType.ButtFactoryDiscreteVisible:
                    return WeldTypeEnum.ButtFactoryDiscreteVisible;
                case Telrarex.Entities.WeldJointType.ButtFactoryDiscreteInvisible:
                    return WeldTypeEnum.ButtFactoryDiscreteInvisible;
                case Telrarex.Entities.WeldJointType.ButtMountingSolidVisible:
                    return WeldTypeEnum.ButtMountingSolidVisible;
                case Telrarex.Entities.WeldJointType.ButtMountingSolidInvisible:
                    return WeldTypeEnum.ButtMountingSolidInvisible;
                case Telrarex.Entities.WeldJointType.ButtMountingDiscreteVisible:
                    return WeldTypeEnum.ButtMountingDiscreteVisible;
                case Telrarex.Entities.WeldJointType.ButtMountingDiscreteInvisible:
                    return WeldTypeEnum.ButtMountingDiscreteInvisible;
                default:
                    return WeldTypeEnum.AngularFactoryDiscreteInvisible;
            }
        }

        /// <summary>
        /// Maps the four subsidiary signs by name; any other value becomes None.
        /// </summary>
        public static SubsidiarySignEnum SubSymbolConvert(Telrarex.Entities.SubsidiarySign value)
        {
            switch (value)
            {
                case Telrarex.Entities.SubsidiarySign.None:
                    return SubsidiarySignEnum.None;
                case Telrarex.Entities.SubsidiarySign.CutEnforcement:
                    return SubsidiarySignEnum.CutEnforcement;
                case Telrarex.Entities.SubsidiarySign.NoClosedContour:
                    return SubsidiarySignEnum.NoClosedContour;
                case Telrarex.Entities.SubsidiarySign.SmoothTransition:
                    return SubsidiarySignEnum.SmoothTransition;
                default:
                    return SubsidiarySignEnum.None;
            }
        }

        /// <summary>
        /// Polyline parameters equal vertex indexes, so this builds a circle through vertex index1,
        /// vertex index2, and the point halfway along the path between them. Example: distances 0
        /// and 10 put the middle point at distance 5. The circle's normal is always the world Z
        /// axis.
        /// </summary>
        public static Circle GetCircleBy2Points(Polyline pline, int index1, int index2)
        {
            double length1 = pline.GetDistanceAtParameter(index1);
            double length2 = pline.GetDistanceAtParameter(index2);

            Point3d p1 = pline.GetPoint3dAt(index1);
            Point3d p2 = pline.GetPointAtDist((length1 + length2) / 2);
            Point3d p3 = pline.GetPoint3dAt(index2);
            using (CircularArc3d arc = new CircularArc3d(p1, p2, p3))
            {
                return new Circle(arc.Center, Vector3d.ZAxis, arc.Radius);
            }
        }

        /// <summary>
        /// GetAngleTo returns an unsigned angle between 0 and pi, so the result is never negative,
        /// and arcs longer than a half circle get the value of their shorter counterpart. Example:
        /// a 90 degree angle gives tan(22.5 degrees), about 0.414, and 180 degrees gives 1.
        /// </summary>
        public static double GetAbsBulgeForArc(Point3d point1, Point3d point2, Point3d center)
        {
            Vector3d vector3dFirst = point1 - center;
            Vector3d vector3dSecond = point2 - center;
            double angle = vector3dFirst.GetAngleTo(vector3dSecond);
            return Math.Tan(angle / 4);
        }

        /// <summary>
        /// For a Line, Polyline, Polyline2d, Circle, Arc or Spline, finds the closest point to pnt
        /// and takes two points 0.01 apart along the curve, one on each side of it. It turns that
        /// short chord 90 degrees about Z. Type checks are exact, so subclasses and any other type
        /// return null.
        /// </summary>
        public static Line GetNormalToEnt(this Entity ent, Point3d pnt)
        {
            Point3d? pt1, pt2;
            pt1 = pt2 = null;
            Point3d closepoint;
            double param, param1, param2;
            double offsetLength = 0.01;

            if (ent.GetType() == typeof(Line))
            {
                Line line = (Line)ent;
                closepoint = line.GetClosestPointTo(pnt, false);
                param = line.GetDistAtPoint(closepoint);
                // Near the start, the lower point stays at the closest point itself, so the chord
                // is one-sided and about 0.01 long instead of 0.02.
                if (param >= offsetLength)
                    param1 = param - offsetLength;
                else
                    param1 = param;

                // The upper point is clamped to the curve's length so that it never runs past the
                // end of the curve.
                if ((param + offsetLength) < line.Length)
                    param2 = param + offsetLength;
                else
                    param2 = line.Length;
                pt1 = line.GetPointAtDist(param1);
                pt2 = line.GetPointAtDist(param2);
            }
            if (ent.GetType() == typeof(Polyline))
            {
                Polyline line = (Polyline)ent;
                closepoint = line.GetClosestPointTo(pnt, false);
                param = line.GetDistAtPoint(closepoint);
                if (param >= offsetLength)
                    param1 = param - offsetLength;
                else
                    param1 = param;

                if ((param + offsetLength) < line.Length)
                    param2 = param + offsetLength;
                else
                    param2 = line.Length;
                pt1 = line.GetPointAtDist(param1);
                pt2 = line.GetPointAtDist(param2);
            }
            if (ent.GetType() == typeof(Polyline2d))
            {
                Polyline2d line = (Polyline2d)ent;
                closepoint = line.GetClosestPointTo(pnt, false);
                param = line.GetDistAtPoint(closepoint);
                if (param >= offsetLength)
                    param1 = param - offsetLength;
                else
                    param1 = param;

                if ((param + offsetLength) < line.Length)
                    param2 = param + offsetLength;
                else
                    param2 = line.Length;
                pt1 = line.GetPointAtDist(param1);
                pt2 = line.GetPointAtDist(param2);
            }
            if (ent.GetType() == typeof(Circle))
            {
                Circle line = (Circle)ent;
                closepoint = line.GetClosestPointTo(pnt, false);
                param = line.GetDistAtPoint(closepoint);
                if (param >= offsetLength)
                    param1 = param - offsetLength;
                else
                    param1 = param;

                // Unlike the other branches, the circle case adds the offset without clamping it
                // to the circumference.
                param2 = param + offsetLength;
                pt1 = line.GetPointAtDist(param1);
                pt2 = line.GetPointAtDist(param2);
            }
            if (ent.GetType() == typeof(Arc))
            {
                Arc line = (Arc)ent;
                closepoint = line.GetClosestPointTo(pnt, false);
                param = line.GetDistAtPoint(closepoint);
                if (param >= offsetLength)
                    param1 = param - offsetLength;
                else
                    param1 = param;

                if ((param + offsetLength) < line.Length)
                    param2 = param + offsetLength;
                else
                    param2 = line.Length;
                pt1 = line.GetPointAtDist(param1);
                pt2 = line.GetPointAtDist(param2);
            }
            if (ent.GetType() == typeof(Spline))
            {
                Spline line = (Spline)ent;
                closepoint = line.GetClosestPointTo(pnt, false);
                param = line.GetDistAtPoint(closepoint);
                if (param >= offsetLength)
                    param1 = param - offsetLength;
                else
                    param1 = param;

                // The spline branch clamps against the distance measured at the spline's end point
                // rather than a Length value.
                double endParam = line.GetDistAtPoint(line.EndPoint);
                if ((param + offsetLength) < endParam)
                    param2 = param + offsetLength;
                else
                    param2 = endParam;
                pt1 = line.GetPointAtDist(param1);
                pt2 = line.GetPointAtDist(param2);
            }
            // Both points are set only if one of the type branches ran, so this check is what
            // makes unsupported entities return null.
            if (pt1.HasValue && pt2.HasValue)
            {
                Point3d p1 = Point3DnTo3D(pt1);
                Point3d p2 = Point3DnTo3D(pt2);

                Line normal = new Line(p1, p2);
                // The rotation pivots on p1, the lower offset point, about the world Z axis. The
                // result is a short line perpendicular to the curve in the XY plane, turned
                // counterclockwise from the direction of travel.
                normal.TransformBy(Matrix3d.Rotation(System.Math.PI / 2, Vector3d.ZAxis, p1));
                return normal;
            }
            return null;
        }

        /// <summary>
        /// Returns the angle, in radians, of a perpendicular at the point of the polyline closest
        /// to pnt. It rotates the local direction by +90 degrees by default, or by -90 degrees for
        /// Left. It returns 0 when no segment contains that point.
        /// </summary>
        public static double GetNormal(this Polyline pline, Point3d pnt, OrientationSideEnum side = OrientationSideEnum.Rigth)
        {
            int direction = 1;
            if (side == OrientationSideEnum.Left)
                direction = -1;

            Point3d closepoint = pline.GetClosestPointTo(pnt, false);
            double param = pline.GetDistAtPoint(closepoint);

            // Each segment covers distances from its start point up to, but not including, its
            // end. The closest point is matched to the one segment whose range contains its
            // distance, so a point at the very end of an open polyline matches none.
            for (int i = 0; i < pline.NumberOfVertices; i++)
            {
                if (pline.GetSegmentType(i) == SegmentType.Line)
                {
                    LineSegment3d segment = pline.GetLineSegmentAt(i);
                    double startparam = pline.GetDistAtPoint(segment.StartPoint);
                    if ((param >= startparam) && (param < (startparam + segment.Length)))
                    {
                        // The line from the closest point to the segment's end gives the segment's
                        // forward direction. Rotating it and reading Angle yields the
                        // perpendicular's direction in the XY plane.
                        using (Line line1 = new Line(closepoint, segment.EndPoint))
                        {
                            line1.TransformBy(Matrix3d.Rotation(direction * Math.PI / 2, Vector3d.ZAxis, closepoint));
                            return line1.Angle;
                        }
                    }
                }
                if (pline.GetSegmentType(i) == SegmentType.Arc)
                {
                    CircularArc3d segment = pline.GetArcSegmentAt(i);
                    // A temporary Arc is built only to read the segment's length for the range
                    // test, and the using block disposes it afterwards.
                    using (Arc arc = new Arc(segment.Center, segment.Radius, segment.StartAngle, segment.EndAngle))
                    {
                        double startparam = pline.GetDistAtPoint(segment.StartPoint);
                        if ((param >= startparam) && (param < (startparam + arc.Length)))
                        {
                            using (Line3d tangLine = segment.GetTangent(closepoint))
                            {
                                // The forward tangent direction is used here, then rotated the
                                // same way as the straight segment case.
                                using (Line line1 = new Line(closepoint, closepoint + tangLine.Direction))
                                {
                                    line1.TransformBy(Matrix3d.Rotation(direction * Math.PI / 2, Vector3d.ZAxis, closepoint));
                                    return line1.Angle;
                                }
                            }
                        }
                    }
                }
            }
            return 0;
        }
    }
}
