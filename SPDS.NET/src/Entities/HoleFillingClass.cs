/*
 * Draws a hole-filling symbol on top of an AutoCAD circle whose settings are kept in XData: an
 * outline, an optional thread arc, two centre axes and up to four solid-filled quarters.
 * HoleFillingBuilder turns a HoleFillingClass and a circle into a list of entities. The insertion
 * jig, the draw overrule and the grip jig all call it, so they render the same geometry. The grip
 * overrule places move, resize, selector and rotate grips. A hot move or resize grip runs
 * HoleFillingMoveJig inside a write transaction, then writes the changed centre or diameter back
 * to the circle and its XData and regenerates it.
 */
using System;
using System.Collections.Generic;
using Autodesk.AutoCAD.ApplicationServices.Core;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.EditorInput;
using Autodesk.AutoCAD.Geometry;
using Autodesk.AutoCAD.GraphicsInterface;
using Autodesk.AutoCAD.Internal;
using SPDS.NET.Helpers;
using Color = Autodesk.AutoCAD.Colors.Color;
using Polyline = Autodesk.AutoCAD.DatabaseServices.Polyline;

namespace SPDS.NET.Entities
{
    /// <summary>
    /// Builds the symbol geometry. Every caller here creates a fresh builder in a using block for
    /// each draw or edit and disposes it afterwards.
    /// </summary>
    public class HoleFillingBuilder : BaseEntityBuilder<HoleFillingClass>
    {
        /// <summary>
        /// The base constructor receives the plain factor; _cf is then overwritten with the factor
        /// times UserScale, and also times the overall drawing scale for annotative symbols. For
        /// example, cf 1, UserScale 2 and overall scale 50 give 100.
        /// </summary>
        public HoleFillingBuilder(HoleFillingClass ent, double cf) : base(ent, cf)
        {
            _cf = cf * ent.UserScale;
            if (ent.Anno)
                _cf *= SupportClass.GetOverallScale();
        }

        /// <summary>
        /// Adds the parts to _ents in drawing order and returns that list after SetEntitiesProps
        /// has been called with the circle and style. Only the centre of the passed circle is used
        /// for placement; sizes come from the HoleFillingClass settings times Scale.
        /// </summary>
        public List<Entity> GetEntities(Circle circle)
        {
            // cir1 is the outline radius; cir2 is the half-length of each axis, reaching
            // OffsetAxis past the outline. Example: Diameter 10, OffsetAxis 2 and Scale 1 give
            // cir1 5 and cir2 7.
            var cir1 = _ent.Diameter / 2 * Scale;
            var cir2 = cir1 + _ent.Style.OffsetAxis * Scale;
            // Every arc segment here joins two points a quarter turn apart on the circle, and a
            // 90-degree arc has bulge magnitude tan(22.5°). Positive bulge turns counterclockwise,
            // negative clockwise.
            const double bulge = -0.414213561;
            var cenp = circle.Center;
            // The outline runs counterclockwise through the four quadrant points and closes on the
            // first. It is not rotated because a full circle looks the same at any rotation.
            var pline = new Polyline();
            pline.AddVertexAt(0, new Point2d(cenp.X + cir1, cenp.Y), -bulge, 0, 0);
            pline.AddVertexAt(1, new Point2d(cenp.X, cenp.Y + cir1), -bulge, 0, 0);
            pline.AddVertexAt(2, new Point2d(cenp.X - cir1, cenp.Y), -bulge, 0, 0);
            pline.AddVertexAt(3, new Point2d(cenp.X, cenp.Y - cir1), -bulge, 0, 0);
            pline.AddVertexAt(4, new Point2d(cenp.X + cir1, cenp.Y), 0, 0, 0);
            _ents.Add(pline);
            // The thread mark is a 270-degree arc starting at the style's ThreadPosition angle,
            // drawn ThreadOffset outside the outline and turned by the symbol rotation.
            if (_ent.Thread)
            {
                var ang = SupportClass.ToRadian(_ent.Style.ThreadPosition);
                // The arc is only used to get geometry and is disposed. Its rotated end points and
                // bulge are copied into a two-vertex polyline, which is what gets added.
                using (var arc = new Arc(cenp, cir1 + _ent.ThreadOffset * Scale, ang, 1.5 * Math.PI + ang))
                {
                    arc.TransformBy(Matrix3d.Rotation(_ent.Rotation, Vector3d.ZAxis, cenp));
                    var p1 = arc.StartPoint;
                    var p2 = arc.EndPoint;
                    var b = SupportClass.GetBulge(arc, false);
                    var thr = new Polyline(3);
                    thr.AddVertexAt(0, SupportClass.Point3DTo2D(p1), b, 0, 0);
                    thr.AddVertexAt(1, SupportClass.Point3DTo2D(p2), b, 0, 0);
                    _ents.Add(thr);
                }

                // The axes are lengthened by the same offset so they still reach OffsetAxis past
                // the thread arc.
                cir2 += _ent.ThreadOffset * Scale;
            }

            // Vertical axis, built upright through the centre and then rotated about it, so it
            // crosses the centre at any Rotation.
            var plOne = new Polyline(2);
            plOne.AddVertexAt(0, new Point2d(cenp.X, cenp.Y + cir2), 0, 0, 0);
            plOne.AddVertexAt(1, new Point2d(cenp.X, cenp.Y - cir2), 0, 0, 0);
            plOne.TransformBy(Matrix3d.Rotation(_ent.Rotation, Vector3d.ZAxis, cenp));
            _ents.Add(plOne);
            // Horizontal axis, rotated the same way.
            var plTwo = new Polyline(2);
            plTwo.AddVertexAt(0, new Point2d(cenp.X + cir2, cenp.Y), 0, 0, 0);
            plTwo.AddVertexAt(1, new Point2d(cenp.X - cir2, cenp.Y), 0, 0, 0);
            plTwo.TransformBy(Matrix3d.Rotation(_ent.Rotation, Vector3d.ZAxis, cenp));
            _ents.Add(plTwo);
            // Each quadrant flag adds a solid hatch over one quarter: centre, first edge point, a
            // clockwise arc to the second edge point, then back to the centre. Before rotation,
            // Quardant1 covers the upper-left, Quardant2 the upper-right, Quardant3 the
            // lower-right and Quardant4 the lower-left quarter.
            if (_ent.Quardant1)
            {
                // The polyline only serves to rotate the boundary points and is disposed. The
                // hatch gets its loop as plain points.
                using (var quarter = new Polyline())
                {
                    quarter.AddVertexAt(0, SupportClass.Point3DTo2D(cenp), 0, 0, 0);
                    quarter.AddVertexAt(1, new Point2d(cenp.X - cir1, cenp.Y), bulge, 0, 0);
                    quarter.AddVertexAt(2, new Point2d(cenp.X, cenp.Y + cir1), 0, 0, 0);
                    quarter.AddVertexAt(3, SupportClass.Point3DTo2D(cenp), 0, 0, 0);
                    quarter.TransformBy(Matrix3d.Rotation(_ent.Rotation, Vector3d.ZAxis, cenp));
                    var points2DCollection = new Point2dCollection();
                    for (var i = 0; i < quarter.NumberOfVertices; i++)
                        points2DCollection.Add(quarter.GetPoint2dAt(i));
                    // There is one bulge per vertex, and only the segment from the first edge
                    // point to the second is an arc. Rotation does not change a bulge, so the
                    // unrotated value still fits.
                    var bulges = new DoubleCollection { 0, bulge, 0, 0 };
                    var solidHatch = new Hatch { PatternScale = 1 };
                    solidHatch.SetHatchPattern(HatchPatternType.PreDefined, "SOLID");
                    solidHatch.AppendLoop(HatchLoopTypes.Default, points2DCollection, bulges);
                    _ents.Add(solidHatch);
                }
            }

            // Upper-right quarter, from the top point clockwise to the right point.
            if (_ent.Quardant2)
            {
                using (var quarter = new Polyline())
                {
                    quarter.AddVertexAt(0, SupportClass.Point3DTo2D(cenp), 0, 0, 0);
                    quarter.AddVertexAt(1, new Point2d(cenp.X, cenp.Y + cir1), bulge, 0, 0);
                    quarter.AddVertexAt(2, new Point2d(cenp.X + cir1, cenp.Y), 0, 0, 0);
                    quarter.AddVertexAt(3, SupportClass.Point3DTo2D(cenp), 0, 0, 0);
                    quarter.TransformBy(Matrix3d.Rotation(_ent.Rotation, Vector3d.ZAxis, cenp));
                    var points2DCollection = new Point2dCollection();
                    for (var i = 0; i < quarter.NumberOfVertices; i++)
                        points2DCollection.Add(quarter.GetPoint2dAt(i));
                    var bulges = new DoubleCollection { 0, bulge, 0, 0 };
                    var solidHatch = new Hatch { PatternScale = 1 };
                    solidHatch.SetHatchPattern(HatchPatternType.PreDefined, "SOLID");
                    solidHatch.AppendLoop(HatchLoopTypes.Default, points2DCollection, bulges);
                    _ents.Add(solidHatch);
                }
            }

            // Lower-right quarter, from the right point clockwise to the bottom point.
            if (_ent.Quardant3)
            {
                using (var quarter = new Polyline())
                {
                    quarter.AddVertexAt(0, SupportClass.Point3DTo2D(cenp), 0, 0, 0);
                    quarter.AddVertexAt(1, new Point2d(cenp.X + cir1, cenp.Y), bulge, 0, 0);
                    quarter.AddVertexAt(2, new Point2d(cenp.X, cenp.Y - cir1), 0, 0, 0);
                    quarter.AddVertexAt(3, SupportClass.Point3DTo2D(cenp), 0, 0, 0);
                    quarter.TransformBy(Matrix3d.Rotation(_ent.Rotation, Vector3d.ZAxis, cenp));
                    var points2DCollection = new Point2dCollection();
                    for (var i = 0; i < quarter.NumberOfVertices; i++)
                        points2DCollection.Add(quarter.GetPoint2dAt(i));
                    var bulges = new DoubleCollection { 0, bulge, 0, 0 };
                    var solidHatch = new Hatch { PatternScale = 1 };
                    solidHatch.SetHatchPattern(HatchPatternType.PreDefined, "SOLID");
                    solidHatch.AppendLoop(HatchLoopTypes.Default, points2DCollection, bulges);
                    _ents.Add(solidHatch);
                }
            }

            // Lower-left quarter, from the bottom point clockwise to the left point.
            if (_ent.Quardant4)
            {
                using (var quarter = new Polyline())
                {
                    quarter.AddVertexAt(0, SupportClass.Point3DTo2D(cenp), 0, 0, 0);
                    quarter.AddVertexAt(1, new Point2d(cenp.X, cenp.Y - cir1), bulge, 0, 0);
                    quarter.AddVertexAt(2, new Point2d(cenp.X - cir1, cenp.Y), 0, 0, 0);
                    quarter.AddVertexAt(3, SupportClass.Point3DTo2D(cenp), 0, 0, 0);
                    quarter.TransformBy(Matrix3d.Rotation(_ent.Rotation, Vector3d.ZAxis, cenp));
                    var points2DCollection = new Point2dCollection();
                    for (var i = 0; i < quarter.NumberOfVertices; i++)
                        points2DCollection.Add(quarter.GetPoint2dAt(i));
                    var bulges = new DoubleCollection { 0, bulge, 0, 0 };
                    var solidHatch = new Hatch { PatternScale = 1 };
                    solidHatch.SetHatchPattern(HatchPatternType.PreDefined, "SOLID");
                    solidHatch.AppendLoop(HatchLoopTypes.Default, points2DCollection, bulges);
                    _ents.Add(solidHatch);
                }
            }

            // Style properties are applied last, once every part has been added.
            SetEntitiesProps(circle, _ent.Style);
            return _ents;
        }
    }

    /// <summary>
    /// Jig for placing a new symbol: the cursor position is the centre, and the full symbol is
    /// previewed there.
    /// </summary>
    public class HoleFillingJigClass : DrawJig
    {
        /// <summary>
        /// Last sampled centre; it stays at the origin until the first accepted sample.
        /// </summary>
        internal Point3d pnt1;
        private int p_curinput;
        private readonly HoleFillingClass _hf;
        private readonly double _cf;

        public int CurrentInput
        {
            get { return p_curinput; }
            set { p_curinput = value; }
        }

        /// <summary>
        /// The conversion factor is read once here and reused for every preview frame.
        /// </summary>
        public HoleFillingJigClass(HoleFillingClass hf)
        {
            _hf = hf;
            _cf = DatabaseHelper.GetConversionFactor();
        }

        /// <summary>
        /// A non-OK prompt result returns OK without moving pnt1. A point within the global
        /// equal-point tolerance of the previous one returns NoChange, so the preview is not
        /// redrawn.
        /// </summary>
        protected override SamplerStatus Sampler(JigPrompts prompts)
        {
            var jigOpts = new JigPromptPointOptions(MainClass.lang.HoleFilling.PickPoint)
            {
                UserInputControls = UserInputControls.NullResponseAccepted
            };
            var res = prompts.AcquirePoint(jigOpts);
            if (res.Status != PromptStatus.OK) return SamplerStatus.OK;
            if (pnt1.DistanceTo(res.Value) < Tolerance.Global.EqualPoint)
                return SamplerStatus.NoChange;
            pnt1 = res.Value;
            return SamplerStatus.OK;
        }

        /// <summary>
        /// Builds a temporary circle of half the stored diameter at pnt1 in the style colour and
        /// layer. A fresh builder produces the symbol for it, and each part is drawn.
        /// </summary>
        protected override bool WorldDraw(WorldDraw draw)
        {
            if (draw.Geometry != null)
            {
                var cir1 = new Circle(pnt1, Vector3d.ZAxis, _hf.Diameter / 2)
                {
                    Color = _hf.Style.Color
                };
                // The using block disposes the temporary circle once drawing ends.
                using (var cir3 = cir1)
                {
                    cir3.SetLayer(_hf.Style.LayerName);
                    using (var jigBuilder = new HoleFillingBuilder(_hf, _cf))
                    {
                        var ents = jigBuilder.GetEntities(cir3);
                        // Stops early if AutoCAD aborts the regeneration, for example when the
                        // cursor moves again.
                        for (var i = 0; i < ents.Count && !draw.RegenAbort; i++)
                            draw.Geometry.Draw(ents[i]);
                    }
                }
            }

            return true;
        }
    }

    public class HoleFillingDrawOverrule
    {
        /// <summary>
        /// Renders the symbol for a circle. While dragging, the settings come from the entity being
        /// dragged, so the preview follows edits that are not yet saved. Otherwise they are read
        /// from the circle's XData, and a circle without them gets nothing drawn here.
        /// </summary>
        public static void ViewportDraw(Autodesk.AutoCAD.GraphicsInterface.Drawable d, ViewportDraw vd)
        {
            if (d is Circle circle)
            {
                HoleFillingClass hf = null;
                if (vd.IsDragging)
                    hf = BaseDrawOverrule.DraggingEntity as HoleFillingClass;
                // The XData lookup is skipped when the dragged settings were found.
                if (hf == null && !XDataClass.XDataRead(circle.Id, out hf))
                    return;
                using (var infoBuilder = new HoleFillingBuilder(hf, DatabaseHelper.GetConversionFactor()))
                {
                    var ents = infoBuilder.GetEntities(circle);
                    foreach (var ent in ents)
                        ent.ViewportDraw(vd);
                }
            }
        }
    }

    /// <summary>
    /// Supplies custom grips for circles with hole-filling XData. Other circles fall back to the
    /// default grips.
    /// </summary>
    public class HoleFillingGripOverrule : GripOverrule
    {
        public static HoleFillingGripOverrule Instance = new HoleFillingGripOverrule();

        public override void GetGripPoints(Entity entity, GripDataCollection grips, double curViewUnitSize, int gripSize, Vector3d curViewDir, GetGripPointsFlags bitFlags)
        {
            var circle = (Circle)entity;
            if (XDataClass.XDataRead(circle, out HoleFillingClass hf))
            {
                using (var cBuilder = new HoleFillingBuilder(hf, DatabaseHelper.GetConversionFactor()))
                {
                    var scale = cBuilder.Scale;
                    // Four grips: the centre (move), the right edge at the scaled diameter
                    // (resize), a selector above that edge point and a rotate grip at the opposite
                    // corner. Example: centre (0,0), Diameter 10, Radius 5 and Scale 1 give (0,0),
                    // (5,0), (5,5) and (-5,-5).
                    var center = circle.Center;

                    //точка вставки
                    grips.Add(new HoleFillingMoveGrip(center, 0, GripTypeEnum.MainStart));

                    //точка изменения размера
                    var point1 = new Point3d(center.X + hf.Diameter / 2 * scale,
                        center.Y, center.Z);
                    grips.Add(new HoleFillingMoveGrip(point1, 0, GripTypeEnum.MainEnd));

                    //точка выбора
                    var point2 = new Point3d(center.X + hf.Diameter / 2 * scale,
                        center.Y + circle.Radius * scale, center.Z);
                    grips.Add(new HoleFillingSelectionGrip(point2, Math.PI, GripTypeEnum.Selector));

                    //точка поворота
                    var point3 = new Point3d(center.X - hf.Diameter / 2 * scale,
                        center.Y - circle.Radius * scale, center.Z);
                    grips.Add(new HoleFillingRotatingGrip(point3, Math.PI, GripTypeEnum.Rotating));
                }

                // Returning here keeps the base grips from being added as well.
                return;
            }

            base.GetGripPoints(entity, grips, curViewUnitSize, gripSize, curViewDir, bitFlags);
        }
    }

    internal class HoleFillingOsnapOverrule
    {
        /// <summary>
        /// Adds the circle centre, and only for the centre snap mode. Other modes and entities that
        /// are not circles give no snap points.
        /// </summary>
        public static void GetObjectSnapPoints(Entity entity, ObjectSnapModes mode, IntPtr gsm, Point3d pick, Point3d last, Matrix3d view, Point3dCollection snaps, IntegerCollection geomIds, Matrix3d insertion)
        {
            var circle = entity as Circle;
            if (circle == null)
                return;
            if (mode != ObjectSnapModes.ModeCenter)
                return;
            snaps.Add(circle.Center);
        }
    }

    /// <summary>
    /// Grip that carries its role as PointType, which OnHotGrip and the move jig branch on.
    /// </summary>
    public class HoleFillingGrip : GripData
    {
        public HoleFillingGrip(Point3d point, GripTypeEnum type = GripTypeEnum.None)
        {
            GripPoint = point;
            PointType = type;
        }

        public GripTypeEnum PointType { get; set; }
    }

    public class HoleFillingMoveGrip : HoleFillingGrip
    {
        private readonly double angle;

        public HoleFillingMoveGrip(Point3d _point, double _angle, GripTypeEnum _type = GripTypeEnum.None) : base(_point, _type)
        {
            angle = _angle;
        }

        /// <summary>
        /// Draws the grip square twice: first filled, then as an outline in the border colour.
        /// FillType is switched back to never before the second pass, so only the edge is stroked.
        /// </summary>
        public override bool ViewportDraw(ViewportDraw _wd, ObjectId _entid, DrawType _type, Point3d? _imageGripPoint, int _gripSizeInPixels)
        {
            using (var pts = GripGeometryClass.GripSquare(_wd, _entid, _gripSizeInPixels, GripPoint, angle))
            {
                _wd.SubEntityTraits.FillType = FillType.FillAlways;
                _wd.Geometry.Polygon(pts);
                _wd.SubEntityTraits.FillType = FillType.FillNever;
                _wd.SubEntityTraits.TrueColor = ConstantClass.BorderColor;
                _wd.Geometry.Polygon(pts);
            }
            return true;
        }

        /// <summary>
        /// Opens the circle for write inside an open-close transaction under a document lock, even
        /// on a locked layer, and keeps it open while the jig edits it. On cancel the transaction
        /// is aborted, so nothing is committed, and the grip returns to warm.
        /// </summary>
        public override ReturnValue OnHotGrip(ObjectId entid, Context contextFlags)
        {
            if (XDataClass.XDataRead(entid, out HoleFillingClass hf))
            {
                var cf = DatabaseHelper.GetConversionFactor();
                using (Application.DocumentManager.MdiActiveDocument.LockDocument())
                using (var tr = entid.Database.TransactionManager.StartOpenCloseTransaction())
                {
                    // Anything other than a circle aborts the edit and fails the grip.
                    if (!(tr.GetObject(entid, OpenMode.ForWrite, false, true) is Circle cir))
                    {
                        tr.Abort();
                        return ReturnValue.Failure;
                    }

                    using (var jig = new HoleFillingMoveJig(cir, hf, cf, PointType))
                    {
                        // Drag runs the jig's Sampler and WorldDraw loop until the user picks a
                        // point or cancels.
                        var stat = jig.Editor.Drag(jig);
                        if (stat.Status != PromptStatus.OK)
                        {
                            tr.Abort();
                            return ReturnValue.GripHotToWarm;
                        }
                        // A centre move needs no extra step because the jig already moved the open
                        // circle. A resize turns the picked distance back into an unscaled
                        // diameter; for example, distance 6 at Scale 2 gives Diameter 6.
                        switch (PointType)
                        {
                            case GripTypeEnum.MainEnd:
                                using (var cBuilder = new HoleFillingBuilder(hf, cf))
                                {
                                    hf.Diameter = 2 * cir.Center.DistanceTo(jig.Pnt1) / cBuilder.Scale;
                                }
                                break;
                        }
                        // Clears the cached settings for this circle, writes the new ones to its
                        // XData, then regenerates it so the symbol is redrawn.
                        XDataClass.RemoveCache(entid);
                        XDataClass.XDataUpdate(cir, hf);
                        Utils.RegenEntity(entid);
                        tr.Commit();
                        // GetNewGripPoints makes AutoCAD request the grips again at the new
                        // positions.
                        return ReturnValue.GetNewGripPoints;
                    }
                }
            }

            // Circles without hole-filling XData are left unchanged.
            return ReturnValue.GripHotToWarm;
        }
    }

    /// <summary>
    /// Drag jig for the move and resize grips. It edits the open circle directly as the cursor
    /// moves and previews the symbol from a copy of the settings. PointMonitor is subscribed in the
    /// constructor and removed only in Dispose, so the jig must be disposed.
    /// </summary>
    internal class HoleFillingMoveJig : DrawJig, IDisposable
    {
        /// <summary>
        /// _pnt1 is the tolerance baseline; Pnt1 holds the same point for OnHotGrip to read after
        /// the drag.
        /// </summary>
        private Point3d _pnt1;
        internal Point3d Pnt1;
        private Circle _circle;
        private Point3d _position;
        private readonly Editor _ed = Application.DocumentManager.MdiActiveDocument.Editor;
        private readonly double _cf;
        private readonly HoleFillingClass _hf;
        private readonly GripTypeEnum _gripType;

        public HoleFillingMoveJig(Circle circle, HoleFillingClass hf, double cf, GripTypeEnum gripType)
        {
            _circle = circle;
            _gripType = gripType;
            _hf = hf;
            _cf = cf;
            _ed.PointMonitor += ed_PointMonitor;
        }

        public Editor Editor => _ed;

        /// <summary>
        /// Ortho mode constrains the picks; the OK and NoChange handling matches the insertion jig.
        /// </summary>
        protected override SamplerStatus Sampler(JigPrompts prompts)
        {
            var jigOpts = new JigPromptPointOptions(MainClass.lang.Common.PickNewPoint)
            {
                UserInputControls = UserInputControls.GovernedByOrthoMode
            };
            var res = prompts.AcquirePoint(jigOpts);
            if (res.Status != PromptStatus.OK) return SamplerStatus.OK;
            if (_pnt1.DistanceTo(res.Value) < Tolerance.Global.EqualPoint)
                return SamplerStatus.NoChange;
            _pnt1 = res.Value;
            Pnt1 = res.Value;
            return SamplerStatus.OK;
        }

        protected override bool WorldDraw(WorldDraw draw)
        {
            if (draw.Geometry != null)
            {
                // The preview works on a copy, so the stored settings change only when OnHotGrip
                // commits.
                var file = new HoleFillingClass(_hf);
                using (var jigBuilder = new HoleFillingBuilder(file, _cf))
                {
                    switch (_gripType)
                    {
                        case GripTypeEnum.MainStart:
#pragma warning disable CS0618
                            _circle.Center = Pnt1;
#pragma warning restore CS0618
                            break;
                        // The diameter is the picked distance doubled and divided by Scale. The
                        // radius is updated only for a positive value, so a pick on the centre
                        // keeps the last valid radius.
                        case GripTypeEnum.MainEnd:
                            file.Diameter = 2 * _circle.Center.DistanceTo(Pnt1) / jigBuilder.Scale;
                            if (file.Diameter > 0) _circle.Radius = file.Diameter / 2;
                            break;
                    }

                    // The builder places the symbol around circle.Center, so the preview follows a
                    // moved centre.
                    var ents = jigBuilder.GetEntities(_circle);
                    foreach (var ent in ents)
                        draw.Geometry.Draw(ent);
                }
            }

            return true;
        }

        /// <summary>
        /// Records the computed cursor point on every pointer move.
        /// </summary>
        private void ed_PointMonitor(object sender, PointMonitorEventArgs e)
        {
            _position = e.Context.ComputedPoint;
        }

        public void Dispose()
        {
            _ed.PointMonitor -= ed_PointMonitor;
        }
    }
}
