/*
 * Supplies and handles the grips of an area-marker polyline. GetGripPoints reads the marker from
 * the polyline's extended data and builds it with AreaMarkerBuilder to find the label start and
 * the leader end. It then lays out a move grip and an edit grip at the label, either an add-leader
 * grip or move-leader and remove-leader grips, and, when the border is shown, grips for moving,
 * removing and adding vertices. Polylines without marker data get the default grips. The leader
 * grips draw their own plus, minus or square glyph, and when made hot they either drag a new
 * leader end with AreaMarkerLeaderMoveJig or clear the leader, then write the marker back and
 * regenerate the entity.
 */
using Autodesk.AutoCAD.Colors;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Geometry;
using SPDS.NET.Helpers;
using SPDS.NET.Language;

namespace SPDS.NET.Entities
{
    using Autodesk.AutoCAD.ApplicationServices;
    using Autodesk.AutoCAD.EditorInput;
    using Autodesk.AutoCAD.GraphicsInterface;
    using Autodesk.AutoCAD.Internal;

    public class AreaMarkerGripOverrule : GripOverrule
    {
        /// <summary>
        /// Single shared overrule instance.
        /// </summary>
        public static readonly AreaMarkerGripOverrule Instance = new AreaMarkerGripOverrule();


        /// <summary>
        /// Grip offsets are in world units taken from gripSize times curViewUnitSize, so they stay
        /// the same distance apart on screen at any zoom. For example, gripSize 5 at 0.2 units per
        /// pixel gives size 1, which puts the edit grip 4 units below the label start and the
        /// leader grips 3 units to the left.
        /// </summary>
        public override void GetGripPoints(Entity entity, GripDataCollection grips, double curViewUnitSize, int gripSize, Vector3d curViewDir, GetGripPointsFlags bitFlags)
        {
            var line = (Polyline)entity;
            // A polyline with no vertices, or one whose marker data cannot be read, falls through
            // to the default grips.
            if (line.NumberOfVertices > 0 && XDataClass.XDataRead(line, out AreaMarkerClass marker))
            {
                using (var builder = new AreaMarkerBuilder(marker, DatabaseHelper.GetConversionFactor()))
                {
                    // The entities are built before builder.LineStart and builder.LeaderEnd are
                    // read below.
                    var ents = builder.GetEntities(line);
                    var size = gripSize*curViewUnitSize;
                    var mainPoint = line.GetPoint3dAt(0);
                    var textPoint = mainPoint + marker.MarkOffset;
                    // MainStart is the grip type that AreaMarkerMoveJig handles by moving the
                    // label offset rather than a polyline vertex.
                    grips.Add(new AreaMarkerMoveGrip(0,builder.LineStart,GripTypeEnum.MainStart));
                    grips.Add(new AreaMarkerEditGrip(builder.LineStart.Point3dIncrease(0,-size*4,0), 0, GripTypeEnum.None));
                    // A zero MarkLeader vector means there is no leader. The remove grip sits 3
                    // grip sizes left of the leader end; without a leader, the add grip sits the
                    // same distance left of the label start.
                    if (marker.MarkLeader != new Vector2d())
                    {
                        grips.Add(new AreaMarkerMoveLeaderGrip(builder.LeaderEnd));
                        grips.Add(new AreaMarkerRemoveLeaderGrip(builder.LeaderEnd.Point3dIncrease(-size*3,0,0)));
                    }
                    else
                    {
                        grips.Add(new AreaMarkerAddLeaderGrip(builder.LineStart.Point3dIncrease(-size*3,0,0)));
                    }
                    // Each vertex gets a move grip. It also gets a remove grip 3 grip sizes to its
                    // right, but only while more than 3 vertices remain, so a triangle offers no
                    // remove grips.
                    if (marker.ShowBorder)
                    {
                        var rsize = size*3;
                        for (int i = 0; i < line.NumberOfVertices; i++)
                        {
                            grips.Add(new AreaMarkerMoveGrip(i, line.GetPoint3dAt(i), GripTypeEnum.Point1));
                            if (line.NumberOfVertices > 3)
                            {
                                grips.Add(new AreaMarkerRemoveGrip(i, line.GetPoint3dAt(i).Point3dIncrease(rsize, 0, 0), GripTypeEnum.Remove));
                            }
                            // Only straight segments get an add grip, placed at the midpoint with
                            // index i + 1 (the vertex after segment i); arc segments get none.
                            if (line.GetSegmentType(i) == SegmentType.Line)
                            {
                                var seg = line.GetLineSegmentAt(i);
                                grips.Add(new AreaMarkerAddGrip(i + 1, seg.MidPoint, GripTypeEnum.Add));
                            }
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
    /// Base grip holding a position and a GripTypeEnum tag, which defaults to None.
    /// </summary>
    public class AreaMarkerGrip : GripData
    {
        public AreaMarkerGrip(Point3d point, GripTypeEnum type = GripTypeEnum.None)
        {
            GripPoint = point;
            PointType = type;
        }

        public GripTypeEnum PointType { get; set; }

    }

    public class AreaMarkerAddLeaderGrip : AreaMarkerGrip
    {
        public AreaMarkerAddLeaderGrip(Point3d gripPoint)
            : base(gripPoint, GripTypeEnum.Add)
        {
        }

        /// <summary>
        /// The glyph is drawn twice over the same points, first filled and then as an outline in
        /// ConstantClass.BorderColor. Returning true tells AutoCAD the grip was drawn here, so its
        /// default grip is not drawn.
        /// </summary>
        public override bool ViewportDraw(ViewportDraw wd, ObjectId entid, DrawType type, Point3d? imageGripPoint, int gripSizeInPixels)
        {
            using (var points = GripGeometryClass.GripPlus(wd, entid, gripSizeInPixels, GripPoint))
            {
                wd.SubEntityTraits.FillType = FillType.FillAlways;
                wd.Geometry.Polygon(points);
                wd.SubEntityTraits.FillType = FillType.FillNever;
                wd.SubEntityTraits.TrueColor = ConstantClass.BorderColor;
                wd.Geometry.Polygon(points);
            }
            return true;
        }

        /// <summary>
        /// Locks the active document, opens the polyline in an open-close transaction and lets the
        /// user drag the leader end. The picked point becomes a leader vector measured from the
        /// label point (vertex 0 plus MarkOffset). For example, vertex 0 at (10,10), offset (2,3)
        /// and a pick at (20,13) give a leader of (8,0).
        /// </summary>
        public override ReturnValue OnHotGrip(ObjectId entid, Context contextFlags)
        {
            var lang = new LanguageClass();
            if (!entid.IsNull && XDataClass.XDataRead(entid, out AreaMarkerClass marker))
            {
                var doc = Application.DocumentManager.MdiActiveDocument;
                using (doc.LockDocument())
                {
                    using (var trans = entid.Database.TransactionManager.StartOpenCloseTransaction())
                    {
                        // The last argument opens the object even on a locked layer, and anything
                        // other than a polyline fails the grip.
                        var polyline = trans.GetObject(entid, OpenMode.ForRead, false, true) as Polyline;
                        if (polyline == null)
                        {
                            trans.Abort();
                            return ReturnValue.Failure;
                        }
                        using (var jig = new AreaMarkerLeaderMoveJig(
                            polyline,
                            marker,
                            DatabaseHelper.GetConversionFactor()))
                        {
                            var res = jig.Editor.Drag(jig);
                            // A cancelled drag aborts the transaction and returns the grip to
                            // warm, leaving the marker unchanged.
                            if (res.Status != PromptStatus.OK)
                            {
                                trans.Abort();
                                return ReturnValue.GripHotToWarm;
                            }
                            var dv = (polyline.GetPoint3dAt(0) + marker.MarkOffset).GetVectorTo(jig.Pnt1);
                            marker.MarkLeader = new Vector2d(dv.X, dv.Y);
                            // The cached entry for this id is removed before the updated marker is
                            // written to the polyline.
                            XDataClass.RemoveCache(polyline.ObjectId);
                            XDataClass.XDataUpdate(polyline, marker);
                            Utils.RegenEntity(entid);
                            trans.Commit();
                            return ReturnValue.GetNewGripPoints; 
                        }
                    }
                }
            }
            // When there is no id or no marker data, new grip points are still requested.
            return ReturnValue.GetNewGripPoints;
        }
    }

    public class AreaMarkerRemoveLeaderGrip : AreaMarkerGrip
    {
        public AreaMarkerRemoveLeaderGrip(Point3d gripPoint)
            : base(gripPoint, GripTypeEnum.Remove)
        {
        }

        /// <summary>
        /// Removing the leader needs no jig. The vector is reset to zero, which GetGripPoints reads
        /// as having no leader, and the marker is written back by id.
        /// </summary>
        public override ReturnValue OnHotGrip(ObjectId entid, Context contextFlags)
        {
            if (entid.IsNull)
            {
                return ReturnValue.GripHotToWarm;
            }
            if (XDataClass.XDataRead(entid, out AreaMarkerClass marker))
            {
                marker.MarkLeader = new Vector2d();
                XDataClass.XDataUpdate(entid, marker);
                Utils.RegenEntity(entid);
            }
            return ReturnValue.GripHotToWarm;
        }

        /// <summary>
        /// Same filled-then-outlined drawing as the add-leader grip, using a minus shape.
        /// </summary>
        public override bool ViewportDraw(ViewportDraw wd, ObjectId entid, DrawType type, Point3d? imageGripPoint, int gripSizeInPixels)
        {
            using (var points = GripGeometryClass.GripMinus(wd, entid, gripSizeInPixels, GripPoint))
            {
                wd.SubEntityTraits.FillType = FillType.FillAlways;
                wd.Geometry.Polygon(points);
                wd.SubEntityTraits.FillType = FillType.FillNever;
            wd.SubEntityTraits.TrueColor = ConstantClass.BorderColor;
            wd.Geometry.Polygon(points);
            }
            return true;
        }
    }

    public class AreaMarkerMoveLeaderGrip : AreaMarkerGrip
    {
        public AreaMarkerMoveLeaderGrip(Point3d gripPoint)
            : base(gripPoint, GripTypeEnum.Point2)
        {
        }

        /// <summary>
        /// Square glyph drawn filled, then outlined in the border colour.
        /// </summary>
        public override bool ViewportDraw(ViewportDraw wd, ObjectId entid, DrawType type, Point3d? imageGripPoint, int gripSizeInPixels)
        {
            using (var points = GripGeometryClass.GripSquare(wd, entid, gripSizeInPixels, GripPoint, 0))
            {
                wd.SubEntityTraits.FillType = FillType.FillAlways;
                wd.Geometry.Polygon(points);
                wd.SubEntityTraits.FillType = FillType.FillNever;
            wd.SubEntityTraits.TrueColor = ConstantClass.BorderColor;
            wd.Geometry.Polygon(points);
            }
            return true;
        }

        /// <summary>
        /// Same drag as the add-leader grip: the new end replaces the old leader vector and is
        /// measured from the label point.
        /// </summary>
        public override ReturnValue OnHotGrip(ObjectId entid, Context contextFlags)
        {
            if (!entid.IsNull && XDataClass.XDataRead(entid, out AreaMarkerClass marker))
            {
                var doc = Application.DocumentManager.MdiActiveDocument;
                using (doc.LockDocument())
                {
                    using (var trans = entid.Database.TransactionManager.StartOpenCloseTransaction())
                    {
                        var polyline = trans.GetObject(entid, OpenMode.ForRead, false, true) as Polyline;
                        if (polyline == null)
                        {
                            trans.Abort();
                            return ReturnValue.Failure;
                        }
                        using (var jig = new AreaMarkerLeaderMoveJig(
                            polyline,
                            marker,
                            DatabaseHelper.GetConversionFactor()))
                        {
                            var res = jig.Editor.Drag(jig);
                            if (res.Status != PromptStatus.OK)
                            {
                                trans.Abort();
                                return ReturnValue.GripHotToWarm;
                            }
                            var dv = (polyline.GetPoint3dAt(0) + marker.MarkOffset).GetVectorTo(jig.Pnt1);
                            marker.MarkLeader = new Vector2d(dv.X, dv.Y);
                            XDataClass.RemoveCache(polyline.ObjectId);
                            XDataClass.XDataUpdate(polyline, marker);
                            Utils.RegenEntity(entid);
                            trans.Commit();
                            return ReturnValue.GetNewGripPoints;
                        }
                    }
                }
            }
            return ReturnValue.GetNewGripPoints;
        }
    }
}
