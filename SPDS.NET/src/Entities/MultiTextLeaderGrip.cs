/*
 * Supplies grips for leader polylines that carry leader settings in extended data, and lets the
 * user drag the leader's endpoints. GetGripPoints rebuilds the leader's entities with
 * MultiTextLeaderBuilder and places grips on them: move grips at the main line's ends, an edit
 * grip left of its start, and alignment and mirror grips at the text shelf. A hot move grip opens
 * the polyline for write in an open-close transaction and runs MultiTextLeaderMoveJig. That jig
 * moves one vertex to the cursor and redraws the built entities on each frame, and the transaction
 * commits only when the drag ends with OK.
 */
using System;
using System.Linq;
using Autodesk.AutoCAD.ApplicationServices.Core;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.EditorInput;
using Autodesk.AutoCAD.Geometry;
using Autodesk.AutoCAD.GraphicsInterface;
using Autodesk.AutoCAD.Internal;
using Autodesk.AutoCAD.Runtime;
using SPDS.NET.Helpers;
using Polyline = Autodesk.AutoCAD.DatabaseServices.Polyline;

namespace SPDS.NET.Entities
{
    public class MultiTextLeaderGripOverrule : GripOverrule
    {
        #region Static and readonly fields

        /// <summary>
        /// One shared instance of the overrule, created when the class is first used.
        /// </summary>
        public static MultiTextLeaderGripOverrule Instance = new MultiTextLeaderGripOverrule();

        #endregion

        public override void GetGripPoints(Entity entity, GripDataCollection grips, double curViewUnitSize, int gripSize,
                                           Vector3d curViewDir, GetGripPointsFlags bitFlags)
        {
            var pline = (Polyline) entity;

            // A polyline with no vertices gets the default grips; one with vertices but no leader
            // data gets no grips at all, because the method returns before base is called.
            if (pline.NumberOfVertices > 0)
            {
                if (!XDataClass.XDataRead(pline, out MultiTextLeaderClass spds))
                    return;

                using (MultiTextLeaderBuilder mtlb =
                    new MultiTextLeaderBuilder(spds, DatabaseHelper.GetConversionFactor()))
                {
                    // The built list is read in this order: the main polyline, then the arrow
                    // entities, then one DBText per entry in spds.Texts, then the text shelf
                    // polyline; firstpoint walks that order.
                    int firstpoint = 0;
                    var entities = mtlb.GetEntities(pline);

                    // The temporary Line only supplies the start-to-end angle that rotates the
                    // square move grips; it is disposed because it never joins the database.
                    using (Line line = new Line(pline.StartPoint, pline.EndPoint))
                    {
                        var polyline = (Polyline) entities[firstpoint];
                        grips.Add(new MultiTextLeaderMoveGrip(polyline.StartPoint, line.Angle, GripTypeEnum.MainStart));
                        grips.Add(new MultiTextLeaderMoveGrip(polyline.EndPoint, line.Angle, GripTypeEnum.MainEnd));
                        // The marker grip sits 2 * Scale to the left of the main start with Z
                        // forced to 0; for example, Scale 2.5 and start (10, 5) give (5, 5, 0).
                        grips.Add(new MultiTextLeaderEditGrip(
                            new Point3d(polyline.StartPoint.X - 2 * mtlb.Scale, polyline.StartPoint.Y, 0),
                            GripTypeEnum.MarkerSelection));
                        firstpoint++;
                    }

                    // Skips the arrow entities: two for HalfArrow, Point and Arrow, one for
                    // Resection, Angle, OpenArrow and CloseArrow, none for None. With Arrow,
                    // firstpoint goes from 1 to 3, so the first text is at index 3.
                    switch (spds.ArrowType)
                    {
                        case ArrowEnum.HalfArrow:
                            firstpoint++;
                            firstpoint++;
                            break;
                        case ArrowEnum.Point:
                            firstpoint++;
                            firstpoint++;
                            break;
                        case ArrowEnum.Resection:
                            firstpoint++;
                            break;
                        case ArrowEnum.Angle:
                            firstpoint++;
                            break;
                        case ArrowEnum.Arrow:
                            firstpoint++;
                            firstpoint++;
                            break;
                        case ArrowEnum.OpenArrow:
                            firstpoint++;
                            break;
                        case ArrowEnum.CloseArrow:
                            firstpoint++;
                            break;
                        case ArrowEnum.None:
                            break;
                    }

                    var text = (DBText) entities[firstpoint];
                    // Text height is the vertical size of the first text's geometric extents, not
                    // its height property.
                    double height = text.GeometricExtents.MaxPoint.Y - text.GeometricExtents.MinPoint.Y;
                    // Skipping every text lands on the shelf polyline; with Arrow and two texts,
                    // that is index 3 + 2 = 5.
                    firstpoint += spds.Texts.Count;
                    Polyline textpl = (Polyline) entities[firstpoint];
                    // The Y offset is chosen so that, added to the shelf end's Y, it gives the
                    // first text's position Y plus its height, which places the alignment grip at
                    // the top of that text above the shelf end.
                    grips.Add(
                        new MultiTextLeaderAlignmentGrip(
                            textpl.EndPoint.Point3dIncrease(0, height + text.Position.Y - textpl.EndPoint.Y, 0),
                            GripTypeEnum.Alignment));
                    grips.Add(new MultiTextLeaderMirrorGrip(textpl.EndPoint, GripTypeEnum.Mirror));
                    firstpoint++;
                }
            }
            else
            {
                base.GetGripPoints(entity, grips, curViewUnitSize, gripSize, curViewDir, bitFlags);
            }
        }
    }

    /// <summary>
    /// Base grip that records which role it plays; OnHotGrip passes PointType to the move jig,
    /// which uses it to decide which vertex to move.
    /// </summary>
    public class MultiTextLeaderGrip : GripData
    {
        #region Constructors

        public MultiTextLeaderGrip(Point3d point, GripTypeEnum type = GripTypeEnum.None)
        {
            GripPoint = point;
            PointType = type;
        }

        #endregion

        #region Properties

        public GripTypeEnum PointType { get; set; }

        #endregion
    }

    /// <summary>
    /// Moves one endpoint of an existing leader during a grip drag, redrawing the built leader on
    /// every frame.
    /// </summary>
    class MultiTextLeaderMoveJig : DrawJig, IDisposable
    {
        #region Fields

        /// <summary>
        /// _pnt1 and Pnt1 are both set to each accepted sample; _pnt1 serves the no-change test,
        /// and WorldDraw reads Pnt1.
        /// </summary>
        private Point3d _pnt1;
        internal Point3d Pnt1;

        /// <summary>
        /// This is the polyline OnHotGrip opened for write, so vertex changes made here persist if
        /// the transaction commits.
        /// </summary>
        private Polyline _pline;
        private Point3d _position;
        private readonly Editor _ed;
        private readonly double _cf;
        private readonly MultiTextLeaderClass _spds;
        private readonly GripTypeEnum _gripType;

        #endregion

        #region Constructors

        public MultiTextLeaderMoveJig(Polyline pline, MultiTextLeaderClass spds, double cf, Point3d basePoint,
                                      GripTypeEnum gripType)
        {
            _pline = pline;
            _gripType = gripType;
            // The jig works on a new MultiTextLeaderClass built from spds rather than on spds
            // itself.
            _spds = new MultiTextLeaderClass(spds);
            _cf = cf;

            _ed = Application.DocumentManager.MdiActiveDocument.Editor;
            // The handler stays attached until Dispose, so the jig must be disposed after the
            // drag.
            _ed.PointMonitor += ed_PointMonitor;
        }

        #endregion

        #region Properties

        public Editor Editor => _ed;

        public MultiTextLeaderClass MultiTextLeader => _spds;

        #endregion

        protected override SamplerStatus Sampler(JigPrompts prompts)
        {
            // The picked point follows ortho mode.
            JigPromptPointOptions jppo = new JigPromptPointOptions(MainClass.lang.Common.PickNewPoint)
            {
                UserInputControls = UserInputControls.GovernedByOrthoMode
            };
            PromptPointResult dres = prompts.AcquirePoint(jppo);

            if (dres.Status == PromptStatus.OK)
            {
                // A point within EqualPoint tolerance of the last one returns NoChange, so the jig
                // skips a redraw.
                if (_pnt1.DistanceTo(dres.Value) < Tolerance.Global.EqualPoint)
                {
                    return SamplerStatus.NoChange;
                }
                _pnt1 = dres.Value;
                Pnt1 = dres.Value;
            }

            return SamplerStatus.OK;
        }

        /// <summary>
        /// Each frame first applies the sampled point to the polyline, then draws the rebuilt
        /// entities. Grip types other than MainStart and MainEnd leave the polyline unchanged.
        /// </summary>
        protected override bool WorldDraw(WorldDraw draw)
        {
            if (draw.Geometry != null)
            {
                using (MultiTextLeaderBuilder mtlb = new MultiTextLeaderBuilder(_spds, _cf))
                {
                    switch (_gripType)
                    {
                        case GripTypeEnum.MainStart:
                            // A vertex moves only if it stays farther than ArrowSize * Scale from
                            // the other vertex. With ArrowSize 3 and Scale 2, a point 5 units from
                            // vertex 1 is ignored and vertex 0 keeps its last position.
                            if (Pnt1.DistanceTo(_pline.GetPoint3dAt(1)) > _spds.ArrowSize * mtlb.Scale)
                                _pline.SetPointAt(0, Pnt1.Point3DTo2D());
                            break;
                        case GripTypeEnum.MainEnd:
                            if (Pnt1.DistanceTo(_pline.GetPoint3dAt(0)) > _spds.ArrowSize * mtlb.Scale)
                                _pline.SetPointAt(1, Pnt1.Point3DTo2D());
                            break;
                    }

                    // As in the draw overrule, text entities whose string is "null" are not drawn.
                    foreach (var entity in mtlb.GetEntities(_pline)
                        .Where(i => !(i is DBText && ((DBText) i).TextString.Equals("null"))))
                    {
                        draw.Geometry.Draw(entity);
                    }
                }
            }

            return true;
        }

        #region Events handlers

        private void ed_PointMonitor(object sender, PointMonitorEventArgs e)
        {
            // Records the cursor point the editor computes on each move.
            _position = e.Context.ComputedPoint;
        }

        #endregion

        #region IDisposable

        public void Dispose()
        {
            _ed.PointMonitor -= ed_PointMonitor;
        }

        #endregion
    }

    /// <summary>
    /// Grip drawn as a square rotated to the leader's direction; going hot starts the endpoint
    /// drag.
    /// </summary>
    public class MultiTextLeaderMoveGrip : MultiTextLeaderGrip
    {
        #region Fields

        private readonly double _angle;

        #endregion

        #region Constructors

        public MultiTextLeaderMoveGrip(Point3d point, double angle, GripTypeEnum type = GripTypeEnum.None) : base(
            point, type)
        {
            _angle = angle;
        }

        #endregion

        public override bool ViewportDraw(ViewportDraw wd, ObjectId entid, DrawType type, Point3d? imageGripPoint,
                                          int gripSizeInPixels)
        {
            // The square is filled first, then outlined in BorderColor, so the grip shows a solid
            // body with a contrasting edge.
            using (Point3dCollection pts = GripGeometryClass.GripSquare(wd, entid, gripSizeInPixels, GripPoint, _angle))
            {
                wd.SubEntityTraits.FillType = FillType.FillAlways;
                wd.Geometry.Polygon(pts);

                wd.SubEntityTraits.FillType = FillType.FillNever;
                wd.SubEntityTraits.TrueColor = ConstantClass.BorderColor;
                wd.Geometry.Polygon(pts);
            }
            return true;
        }

        public override ReturnValue OnHotGrip(ObjectId entid, GripData.Context contextFlags)
        {
            // Without leader data the grip simply goes back to warm.
            if (XDataClass.XDataRead(entid, out MultiTextLeaderClass mtl))
            {
                double cf = DatabaseHelper.GetConversionFactor();
                // The document is locked because the polyline is opened for write from a grip
                // callback rather than from a command.
                using (Application.DocumentManager.MdiActiveDocument.LockDocument())
                {
                    using (OpenCloseTransaction ocT = entid.Database.TransactionManager.StartOpenCloseTransaction())
                    {
                        // Erased objects are not opened, but objects on locked layers are;
                        // anything other than a polyline aborts with Failure.
                        if (!(ocT.GetObject(entid, OpenMode.ForWrite, false, true) is Polyline pline))
                        {
                            ocT.Abort();
                            return ReturnValue.Failure;
                        }

                        using (MultiTextLeaderMoveJig jig = new MultiTextLeaderMoveJig(pline, mtl, cf, GripPoint,
                                                                                        PointType)
                        )
                        {
                            // Drag runs the jig's sample-and-draw loop, and WorldDraw edits the
                            // polyline's vertices as it goes.
                            PromptResult res = jig.Editor.Drag(jig);

                            if (res.Status != PromptStatus.OK)
                            {
                                // Aborting discards every vertex change the jig made during the
                                // drag.
                                ocT.Abort();
                                return ReturnValue.GripHotToWarm;
                            }
                            // The entity is regenerated and the transaction committed;
                            // GetNewGripPoints makes AutoCAD ask for grips again at the moved
                            // positions.
                            Utils.RegenEntity(entid);
                            ocT.Commit();
                            return ReturnValue.GetNewGripPoints;
                        }
                    }
                }
            }
            return ReturnValue.GripHotToWarm;
        }
    }

    /// <summary>
    /// Grip drawn as a rectangle turned a quarter turn from the leader's start-to-end direction.
    /// </summary>
    public class MultiTextLeaderMoveMidGrip : MultiTextLeaderGrip
    {
        #region Fields

        private readonly double _angle;

        #endregion

        #region Constructors

        public MultiTextLeaderMoveMidGrip(Polyline pline, Point3d point, GripTypeEnum type = GripTypeEnum.None) : base(
            point, type)
        {
            using (Line line = new Line(pline.StartPoint, pline.EndPoint))
            {
                _angle = line.Angle;
            }
        }

        #endregion

        public override bool ViewportDraw(ViewportDraw wd, ObjectId entid, DrawType type, Point3d? imageGripPoint,
                                          int gripSizeInPixels)
        {
            using (Point3dCollection pts = GripGeometryClass.GripRectangle(wd, entid, gripSizeInPixels, GripPoint,
                                                                           Math.PI / 2 + _angle))
            {
                wd.SubEntityTraits.FillType = FillType.FillAlways;
                wd.Geometry.Polygon(pts);

                wd.SubEntityTraits.FillType = FillType.FillNever;
                wd.SubEntityTraits.TrueColor = ConstantClass.BorderColor;
                wd.Geometry.Polygon(pts);
            }
            return true;
        }
    }
}
