/*
 * Display, snap and grip hooks for chain leaders stored as polylines whose ChainLeaderClass
 * settings are read from XData. The snap hook adds endpoint snaps at both vertices and at each
 * arrow distance along the start-to-end direction. The draw hook replaces the polyline's own
 * graphics with ChainLeaderBuilder output, using the entity being dragged when there is one. The
 * grip hook also rebuilds that output and finds the text and shelf entities by position, skipping
 * as many entries as the arrow type produces.
 */
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Geometry;
using Autodesk.AutoCAD.GraphicsInterface;
using Autodesk.AutoCAD.Runtime;
using SPDS.NET.Helpers;
using System;
using System.Collections.Generic;

namespace SPDS.NET.Entities
{
    public static class ChainLeaderOsnapOverrule
    {
        public static void GetObjectSnapPoints(Entity entity, ObjectSnapModes mode, IntPtr gsm, Point3d pick, Point3d last, Matrix3d view, Point3dCollection snaps, IntegerCollection geomIds, Matrix3d insertion)
        {
            var pline = (Polyline)entity;
            if (XDataClass.XDataRead(pline, out ChainLeaderClass cl))
            {
                // Only the endpoint snap mode adds points; every other mode contributes nothing.
                if (mode.HasFlag(ObjectSnapModes.ModeEnd))
                {
                    snaps.Add(pline.GetPoint3dAt(0));
                    snaps.Add(pline.GetPoint3dAt(1));

                    var normal = pline.StartPoint.GetVectorTo(pline.EndPoint).GetNormal();

                    for (int i = 0; i < cl.ArrowPoints.Count; i++)
                    {
                        // An arrow distance is turned back into a point; for example, start (0,0),
                        // end (100,0) and distance 40 give (40,0).
                        snaps.Add(pline.StartPoint + normal * cl.ArrowPoints[i]);
                    }
                }
            }
        }
    }

    public static class ChainLeaderDrawOverrule
    {
        public static void ViewportDraw(Drawable drawable, ViewportDraw wd)
        {
            var pline = drawable as Polyline;
            if (pline == null) return;
            if (!pline.IsReadEnabled) return;

            ChainLeaderClass cl = null;
            // During a drag the settings come from BaseDrawOverrule.DraggingEntity, so the preview
            // reflects edits in progress. Otherwise they are read from XData by object id, and
            // nothing is drawn when that read fails.
            if (wd.IsDragging) cl = BaseDrawOverrule.DraggingEntity as ChainLeaderClass;

            if (cl == null) if (!XDataClass.XDataRead(drawable.Id, out cl)) return;

            using (var plb = new ChainLeaderBuilder(cl, DatabaseHelper.GetConversionFactor()))
            {
                var entities = plb.GetEntities(pline);
                for (var i = 0; !wd.RegenAbort && i < entities.Count; i++)
                {

                    // Skips DBText entries whose string is "null", the same as the jig does.
                    if (entities[i] is DBText text && text.TextString.Equals("null"))
                    { 
                        continue; 
                    }

                    wd.Geometry.Draw(entities[i]);
                }
            }
        }
    }

    public class ChainLeaderGripOverrule : GripOverrule
    {
        /// <summary>
        /// Shared instance of the grip overrule.
        /// </summary>
        public static ChainLeaderGripOverrule Instance = new ChainLeaderGripOverrule();

        public override void GetGripPoints(Entity entity, GripDataCollection grips,
            double curViewUnitSize, int gripSize,
            Vector3d curViewDir, GetGripPointsFlags bitFlags)
        {
            Polyline pline = (Polyline)entity;
            // Polylines with no vertices or no chain leader XData get the default grips.
            if (pline.NumberOfVertices > 0 && XDataClass.XDataRead(pline, out ChainLeaderClass cl))
            {
                var index = 0;
                double angle;
                var cf = DatabaseHelper.GetConversionFactor();
                ChainLeaderAddGrip add;

                using (var plb = new ChainLeaderBuilder(cl, cf))
                {
                    var entities = plb.GetEntities(pline);
                    Polyline pl0 = (Polyline)entities[index];

                    using (var line = new Line(pline.StartPoint, pline.EndPoint))
                    {
                        angle = line.Angle;
                    }

                    // Grips are added in this order: main start, main end, marker selection, add,
                    // alignment, mirror, then a remove and a move grip for each arrow. Offset
                    // grips sit 3 grip widths away; for example, curViewUnitSize 0.5 and gripSize
                    // 5 give 7.5 units.
                    grips.Add(new ChainLeaderMoveGrip(pl0.StartPoint, angle, GripTypeEnum.MainStart));
                    grips.Add(new ChainLeaderMoveGrip(pl0.EndPoint, angle, GripTypeEnum.MainEnd));
                    grips.Add(new ChainLeaderEditGrip(new Point3d(pl0.StartPoint.X - 3 * curViewUnitSize * gripSize, pl0.StartPoint.Y, 0), Math.PI,
                        GripTypeEnum.MarkerSelection));

                    add = cl.Orientation == OrientationSideEnum.Left
                        ? new ChainLeaderAddGrip(new Point3d(pl0.EndPoint.X - 3 * curViewUnitSize * gripSize, pl0.EndPoint.Y, 0),
                            GripTypeEnum.Add)
                        : new ChainLeaderAddGrip(new Point3d(pl0.EndPoint.X + 3 * curViewUnitSize * gripSize, pl0.EndPoint.Y, 0),
                            GripTypeEnum.Add);
                    grips.Add(add);

                    // Entry 0 is the main polyline. After it come 2 entities for HalfArrow, Point
                    // and Arrow, 1 for Resection, Angle, OpenArrow and CloseArrow, and none for
                    // None, followed by the text.
                    index++;

                    switch (cl.ArrowType)
                    {
                        case ArrowEnum.HalfArrow:
                            index++;
                            index++;
                            break;
                        case ArrowEnum.Point:
                            index++;
                            index++;
                            break;
                        case ArrowEnum.Resection:
                            index++;
                            break;
                        case ArrowEnum.Angle:
                            index++;
                            break;
                        case ArrowEnum.Arrow:
                            index++;
                            index++;
                            break;
                        case ArrowEnum.OpenArrow:
                            index++;
                            break;
                        case ArrowEnum.CloseArrow:
                            index++;
                            break;
                        case ArrowEnum.None:
                            break;
                        default:
                            break;
                    }

                    var text = (DBText)entities[index];
                    var min = text.GeometricExtents.MinPoint;
                    var max = text.GeometricExtents.MaxPoint;

                    // Two more entries after the text lead to the polyline whose end anchors the
                    // alignment and mirror grips.
                    index++;
                    index++;

                    var linea = (Polyline)entities[index];

                    // The alignment grip sits above that end by the height of the text's extents.
                    grips.Add(new ChainLeaderAlignmentGrip(
                        new Point3d(linea.EndPoint.X, linea.EndPoint.Y + (max.Y - min.Y), 0),
                        GripTypeEnum.Alignment));

                    grips.Add(new ChainLeaderMirrorGrip(linea.EndPoint, GripTypeEnum.Mirror));

                    if (cl.ArrowPoints.Count > 0)
                    {
                        var pt0 = pline.StartPoint;
                        var n = pt0.GetVectorTo(pline.EndPoint).GetNormal();
                        for (int i = 0; i < cl.ArrowPoints.Count; i++)
                        {
                            var pt = pt0 + n * cl.ArrowPoints[i];
                            grips.Add(new ChainLeaderRemoveGrip(new Point3d(pt.X - 3 * curViewUnitSize * gripSize, pt.Y, 0),
                                i, GripTypeEnum.Remove));
                            // The move grip carries the arrow's list index in Index, and the
                            // remove grip carries it as a constructor argument.
                            grips.Add(new ChainLeaderMoveGrip(new Point3d(pt.X, pt.Y, 0), angle, GripTypeEnum.MainMid)
                            { Index = i });
                        }
                    }
                }
            }
            else
            {
                base.GetGripPoints(entity, grips, curViewUnitSize, gripSize, curViewDir, bitFlags);
            }
        }
    }

    /// <summary>
    /// Grip that stores a GripTypeEnum alongside its point; the type defaults to None.
    /// </summary>
    public class ChainLeaderGrip : GripData
    {
        public ChainLeaderGrip(Point3d point, GripTypeEnum type = GripTypeEnum.None)
        {
            GripPoint = point;
            PointType = type;
        }

        public GripTypeEnum PointType { get; set; }
    }
}
