/*
 * Supplies custom grips for polylines that carry dip-key extended data, and decides what each grip
 * does when clicked. GetGripPoints reads that data and adds square move grips at the first two
 * vertices. It then adds a triangular edit grip at a corner of a text that DipKeyBuilder rebuilds,
 * and, when the mark is not on plan, a third move grip at the stored text point. A move grip opens
 * the polyline for write and runs DipKeyMoveJig, which previews the rebuilt mark while dragging;
 * the new skew or text point is then written back. The edit grip shows a context menu that either
 * opens an edit dialog or switches the angle value type, each time re-reading and rewriting the
 * data by the entity id the grip kept.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using Autodesk.AutoCAD.ApplicationServices.Core;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.EditorInput;
using Autodesk.AutoCAD.Geometry;
using Autodesk.AutoCAD.GraphicsInterface;
using Autodesk.AutoCAD.Internal;
using SPDS.NET.Helpers;
using SPDS.NET.Language;
using SPDS.NET.UI.Marks;
using Application = Autodesk.AutoCAD.ApplicationServices.Application;
using Line = Autodesk.AutoCAD.DatabaseServices.Line;
using Polyline = Autodesk.AutoCAD.DatabaseServices.Polyline;
using Utils = Autodesk.AutoCAD.Internal.Utils;

namespace SPDS.NET.Entities
{
    /// <summary>
    /// Replaces the default grips only for polylines whose dip-key data can be read; any other case
    /// falls through to the base grips.
    /// </summary>
    public class DipKeyGripOverrule : GripOverrule
    {
        /// <summary>
        /// One shared instance; the overrule keeps no per-entity fields, so a single object can
        /// serve every entity.
        /// </summary>
        public static DipKeyGripOverrule Instance = new DipKeyGripOverrule();
        public override void GetGripPoints(Entity entity, GripDataCollection grips,
            double curViewUnitSize, int gripSize, Vector3d curViewDir, GetGripPointsFlags bitFlags)
        {
            // A direct cast, so this overrule must only be applied to Polyline entities or the
            // cast throws.
            Polyline mainPline = (Polyline) entity;

            if (mainPline.NumberOfVertices > 0 && XDataClass.XDataRead(mainPline, out DipKeyClass di))
            {
                Point3d startPoint = mainPline.GetPoint3dAt(0);
                Point3d endPoint = mainPline.GetPoint3dAt(1);

                Point3d textPoint = di.TextPoint;

                // A temporary line exists only to get the angle of the main segment, so both
                // square grips are drawn turned along it.
                using (Line line = new Line(startPoint, endPoint))
                {
                    grips.Add(new DipKeyMoveGrip(startPoint, line.Angle, GripTypeEnum.MainStart));
                    grips.Add(new DipKeyMoveGrip(endPoint, line.Angle, GripTypeEnum.MainEnd));
                }

                // Rebuilds the same entities the mark is drawn with, using the drawing's
                // conversion factor, just to locate its text.
                using (DipKeyBuilder builder = new DipKeyBuilder(di, DatabaseHelper.GetConversionFactor()))
                {
                    List<Entity> ents = builder.GetEntities(mainPline);

                    // Which entry of the built list is the text depends on the layout: index 2 on
                    // plan, otherwise index 0 when only one entity is built, else index 3.
                    if (di.OnPlan)
                    {
                        DBText dbText = (DBText) ents[2];

                        // Rotation is set to zero so GeometricExtents gives the text's unrotated
                        // box, from which the diagonal is taken.
                        double rotate = dbText.Rotation;
                        dbText.Rotation = 0;
                        Point3d min = dbText.GeometricExtents.MinPoint;
                        Point3d max = dbText.GeometricExtents.MaxPoint;
                        using (Line l = new Line(min, max))
                        {
                            // Turning the diagonal back by the text's rotation about its minimum
                            // corner puts the end point on the rotated text's far corner, e.g. box
                            // (0,0)-(10,2) at 90° gives an end point of (-2,10).
                            l.TransformBy(Matrix3d.Rotation(rotate, Vector3d.ZAxis, min));

                            grips.Add(new DipKeyEditGrip(l.EndPoint, Math.PI, GripTypeEnum.MarkerSelection));
                        }
                    }
                    else
                    {
                        // The text point grip uses angle 0, so its square is drawn axis-aligned.
                        grips.Add(new DipKeyMoveGrip(textPoint, 0, GripTypeEnum.MainMid));

                        DBText dbText = ents.Count == 1 ? (DBText) ents[0] : (DBText) ents[3];

                        double rotate = dbText.Rotation;
                        dbText.Rotation = 0;
                        Point3d min = dbText.GeometricExtents.MinPoint;
                        Point3d max = dbText.GeometricExtents.MaxPoint;
                        using (Line l = new Line(min, max))
                        {
                            l.TransformBy(Matrix3d.Rotation(rotate, Vector3d.ZAxis, min));

                            grips.Add(new DipKeyEditGrip(l.EndPoint, Math.PI, GripTypeEnum.MarkerSelection));
                        }
                    }
                }
            }
            else
                base.GetGripPoints(entity, grips, curViewUnitSize, gripSize, curViewDir, bitFlags);
        }
    }

    /// <summary>
    /// Common grip that records its role in PointType, which OnHotGrip uses to decide what a drag
    /// changes.
    /// </summary>
    public class DipKeyGrip : GripData
    {
        public DipKeyGrip(Point3d point, GripTypeEnum type = GripTypeEnum.None)
        {
            GripPoint = point;

            PointType = type;
        }

        public GripTypeEnum PointType { get; set; }
    }

    public class DipKeyMoveGrip : DipKeyGrip
    {
        /// <summary>
        /// Angle in radians by which the grip square is rotated when drawn.
        /// </summary>
        private readonly double _angle;

        public DipKeyMoveGrip(Point3d point, double angle, GripTypeEnum type = GripTypeEnum.None) : base(point, type)
        {
            _angle = angle;
        }

        /// <summary>
        /// Draws a filled square and then its outline in the border colour over it; returns true to
        /// report that it drew the grip itself.
        /// </summary>
        public override bool ViewportDraw(ViewportDraw wd, ObjectId entid, DrawType type,
            Point3d? imageGripPoint, int gripSizeInPixels)
        {
            using (Point3dCollection p3ds = GripGeometryClass.GripSquare(wd, entid, gripSizeInPixels, GripPoint, _angle))
            {
                wd.SubEntityTraits.FillType = FillType.FillAlways;
                wd.Geometry.Polygon(p3ds);

                wd.SubEntityTraits.FillType = FillType.FillNever;
                wd.SubEntityTraits.TrueColor = ConstantClass.BorderColor;
                wd.Geometry.Polygon(p3ds);
            }

            return true;
        }

        // Vykonávanie akcií po stlačení grip
        public override ReturnValue OnHotGrip(ObjectId entid, Context contextFlags)
        {
            // Data is read again from the id; if that fails the grip returns to warm without any
            // change.
            if (XDataClass.XDataRead(entid, out DipKeyClass di))
            {
                double cf = DatabaseHelper.GetConversionFactor();

                // Locks the active document so the polyline can be opened for write from this grip
                // callback.
                using (Application.DocumentManager.MdiActiveDocument.LockDocument())
                using (OpenCloseTransaction tr = entid.Database.TransactionManager.StartOpenCloseTransaction())
                {
                    // Opens even on a locked layer but not if erased; a non-polyline gives null,
                    // so the transaction is aborted and Failure returned.
                    Polyline pLine = tr.GetObject(entid, OpenMode.ForWrite, false, true) as Polyline;
                    if (pLine == null)
                    {
                        tr.Abort();

                        return ReturnValue.Failure;
                    }

                    // The jig gets the same polyline opened for write, so its vertex moves during
                    // the drag change this object: commit keeps them, abort discards them.
                    using (DipKeyMoveJig jig = new DipKeyMoveJig(pLine, di, cf, PointType, GripPoint))
                    {
                        PromptResult res = jig.Editor.Drag(jig);

                        // A cancelled or failed drag aborts the transaction, undoing any vertex
                        // moves made by the preview.
                        if (res.Status != PromptStatus.OK)
                        {
                            tr.Abort();
                            return ReturnValue.GripHotToWarm;
                        }

                        switch (PointType)
                        {
                            case GripTypeEnum.MainStart:
                            case GripTypeEnum.MainEnd:
                                {
                                    // The vertices already hold the last position the jig drew, so
                                    // the skew is recomputed from them, e.g. start (0,0) and end
                                    // (3,4) give Skew (3,4).
                                    Point3d startPoint = pLine.GetPoint3dAt(0);
                                    Point3d endPoint = pLine.GetPoint3dAt(1);
                                    di.Skew = new Vector2d(endPoint.X - startPoint.X, endPoint.Y - startPoint.Y);
                                    break;
                                }
                            case GripTypeEnum.MainMid:
                                {
                                    // The text point shifts by the whole drag vector, e.g. grip at
                                    // (10,10) released at (12,15) moves it by (2,5).
                                    di.TextPoint += GripPoint.GetVectorTo(jig.Pnt1);
                                    break;
                                }
                        }

                        XDataClass.RemoveCache(entid);
                        XDataClass.XDataUpdate(pLine, di);
                        Utils.RegenEntity(entid);

                        tr.Commit();

                        // Asks the host to fetch the grips again so they appear at the new
                        // positions.
                        return ReturnValue.GetNewGripPoints;
                    }
                }
            }

            return ReturnValue.GripHotToWarm;
        }
    }

    /// <summary>
    /// Drag preview for a move grip; it must be disposed to detach its PointMonitor handler, which
    /// OnHotGrip does with a using block.
    /// </summary>
    internal class DipKeyMoveJig : DrawJig, IDisposable
    {
        /// <summary>
        /// _pnt1 is used for change detection, Pnt1 is what WorldDraw and OnHotGrip read; both hold
        /// the origin until the first sample.
        /// </summary>
        private Point3d _pnt1;
        internal Point3d Pnt1;
        /// <summary>
        /// The original vertices are kept so each preview frame offsets from them rather than from
        /// the previous frame.
        /// </summary>
        private Point3d _startPoint, _endPoint;
        private readonly Point3d _basePoint;
        private Polyline _pline;
        private Point3d _position;
        private readonly Editor _ed;
        private readonly double _cf;
        private readonly DipKeyClass _dk;
        private readonly GripTypeEnum _gripType;

        public DipKeyMoveJig(Polyline pline, DipKeyClass dk, double cf, GripTypeEnum gripType, Point3d basePoint)
        {
            _pline = pline;
            _gripType = gripType;
            _startPoint = _pline.GetPoint3dAt(0);
            _endPoint = _pline.GetPoint3dAt(1);
            _basePoint = basePoint;
            _dk = dk;
            _cf = cf;
            _ed = Application.DocumentManager.MdiActiveDocument.Editor;
            // Subscribed here and removed in Dispose; without Dispose the editor would keep a
            // reference to this jig.
            _ed.PointMonitor += ed_PointMonitor;
        }

        public Editor Editor
        {
            get { return _ed; }
        }

        protected override SamplerStatus Sampler(JigPrompts prompts)
        {
            // Ortho mode constrains the picked point.
            JigPromptPointOptions opts = new JigPromptPointOptions(MainClass.lang.Common.PickNewPoint)
            {
                UserInputControls = UserInputControls.GovernedByOrthoMode
            };

            PromptPointResult ppr = prompts.AcquirePoint(opts);

            if (ppr.Status == PromptStatus.OK)
            {
                // Movements below the global point tolerance return NoChange, so the preview is
                // not redrawn for them.
                if (_pnt1.DistanceTo(ppr.Value) < Tolerance.Global.EqualPoint)
                    return SamplerStatus.NoChange;
                _pnt1 = ppr.Value;
                Pnt1 = ppr.Value;
            }

            return SamplerStatus.OK;
        }

        protected override bool WorldDraw(WorldDraw draw)
        {
            if (draw.Geometry != null)
            {
                // Each frame edits a new DipKeyClass built from _dk rather than _dk itself.
                DipKeyClass dk = new DipKeyClass(_dk);
                // Offset from where the grip was picked to the current cursor point, e.g. grip
                // (5,5) and cursor (8,9) give (3,4).
                Vector3d vectorMove = _basePoint.GetVectorTo(Pnt1);
                using (DipKeyBuilder builder = new DipKeyBuilder(dk, _cf) { ShowLine = true })
                {
                    switch (_gripType)
                    {
                        case GripTypeEnum.MainStart:
                            // New vertex equals original plus total offset, so repeated frames do
                            // not add up; this writes to the real polyline.
                            _pline.SetPointAt(0, SupportClass.Point3DTo2D(_startPoint + vectorMove));
                            break;
                        case GripTypeEnum.MainEnd:
                            _pline.SetPointAt(1, SupportClass.Point3DTo2D(_endPoint + vectorMove));
                            break;
                        case GripTypeEnum.MainMid:
                            dk.TextPoint += vectorMove;
                            break;
                    }

                    // Skew is recomputed for the preview only when a main end moved; a text move
                    // leaves it as read.
                    if (_gripType == GripTypeEnum.MainStart || _gripType == GripTypeEnum.MainEnd)
                    {
                        Point3d startPoint = _pline.GetPoint3dAt(0);
                        Point3d endPoint = _pline.GetPoint3dAt(1);
                        dk.Skew = new Vector2d(endPoint.X - startPoint.X, endPoint.Y - startPoint.Y);
                    }

                    // Draws every built entity except DBText objects whose text is exactly "null".
                    foreach (Entity ent in builder.GetEntities(_pline).Where(i => !(i is DBText txt) || !txt.TextString.Equals("null")))
                        draw.Geometry.Draw(ent);
                }
            }

            return true;
        }

        private void ed_PointMonitor(object sender, PointMonitorEventArgs e)
        {
            _position = e.Context.ComputedPoint;
        }

        public void Dispose()
        {
            _ed.PointMonitor -= ed_PointMonitor;
        }
    }

    public class DipKeyEditGrip : DipKeyGrip
    {
        private readonly double _angle;
        /// <summary>
        /// Kept because the menu handlers run after OnHotGrip has returned and need to know which
        /// entity to change.
        /// </summary>
        private ObjectId _entid;

        public DipKeyEditGrip(Point3d point, double angle, GripTypeEnum type = GripTypeEnum.None) : base(point, type)
        {
            _angle = angle;
        }

        // Vykonávanie akcií po stlačení grip
        public override ReturnValue OnHotGrip(ObjectId entid, Context contextFlags)
        {
            LanguageClass lang = new LanguageClass();

            if (!entid.IsNull)
            {
                _entid = entid;

                if (XDataClass.XDataRead(_entid, out DipKeyClass di))
                {
                    // A new menu is built on each click, so the check marks always reflect the
                    // value type read just now.
                    ContextMenuStrip cms = new ContextMenuStrip();
                    cms.MouseLeave += ContextMenuHelper.MouseLeaveHandler;

                    ToolStripMenuItem editMenu = new ToolStripMenuItem {Text = MainClass.lang.Common.EditMenu};
                    editMenu.Click += item_edit_click;
                    cms.Items.Add(editMenu);

                    ToolStripMenuItem angleInterpretation = new ToolStripMenuItem {Text = MainClass.lang.Props.AngleType};
                    cms.Items.Add(angleInterpretation);

                    ToolStripMenuItem ratioItem = new ToolStripMenuItem {Text = lang.DipKey.Ratio};
                    // Only the item matching the current value type gets a check mark.
                    if (di.ValueType == AngleTypeEnum.Ratio)
                        ratioItem.Checked = true;
                    ratioItem.Click += item_ratio_click;
                    angleInterpretation.DropDownItems.Add(ratioItem);

                    ToolStripMenuItem decimalItem = new ToolStripMenuItem {Text = lang.DipKey.Decimal};
                    if (di.ValueType == AngleTypeEnum.Decimal)
                        decimalItem.Checked = true;
                    decimalItem.Click += item_decimal_click;
                    angleInterpretation.DropDownItems.Add(decimalItem);

                    ToolStripMenuItem percentItem = new ToolStripMenuItem {Text = lang.DipKey.Percent};
                    if (di.ValueType == AngleTypeEnum.Percent)
                        percentItem.Checked = true;
                    percentItem.Click += item_percent_click;
                    angleInterpretation.DropDownItems.Add(percentItem);

                    ToolStripMenuItem permilleItem = new ToolStripMenuItem {Text = lang.DipKey.Permille};
                    if (di.ValueType == AngleTypeEnum.Permille)
                        permilleItem.Checked = true;
                    permilleItem.Click += item_permille_click;
                    angleInterpretation.DropDownItems.Add(permilleItem);

                    ToolStripMenuItem degreeItem = new ToolStripMenuItem {Text = lang.DipKey.Degree};
                    if (di.ValueType == AngleTypeEnum.Degree)
                        degreeItem.Checked = true;
                    degreeItem.Click += item_degree_click;
                    angleInterpretation.DropDownItems.Add(degreeItem);

                    // Shown at the mouse position; this call does not wait for a choice, so
                    // OnHotGrip returns at once and a pick runs later in a handler.
                    cms.Show(Cursor.Position.X, Cursor.Position.Y);
                }
            }

            return ReturnValue.GripHotToWarm;
        }

        // Definícia grafiky grip
        public override bool ViewportDraw(ViewportDraw wd, ObjectId entid,
            DrawType type, Point3d? imageGripPoint, int gripSizeInPixels)
        {
            // The helper returns two triangles; both are filled first and then outlined in the
            // border colour.
            GripGeometryClass.GripTriangleDown(wd, entid, gripSizeInPixels, GripPoint, out Point3dCollection p3ds, out Point3dCollection p3ds2);

            wd.SubEntityTraits.FillType = FillType.FillAlways;
            wd.Geometry.Polygon(p3ds);
            wd.Geometry.Polygon(p3ds2);

            wd.SubEntityTraits.FillType = FillType.FillNever;
            wd.SubEntityTraits.TrueColor = ConstantClass.BorderColor;
            wd.Geometry.Polygon(p3ds);
            wd.Geometry.Polygon(p3ds2);

            // Both collections are disposed once drawing is done, with a null check on each.
            p3ds?.Dispose();
            p3ds2?.Dispose();

            return true;
        }

        /// <summary>
        /// The dialog edits di; it is written back and the entity redrawn only when the dialog
        /// closes with OK.
        /// </summary>
        private void item_edit_click(object sender, EventArgs e)
        {
            if (XDataClass.XDataRead(_entid, out DipKeyClass di))
            {
                DipKeyDialog frm = new DipKeyDialog(di);

                if (Application.ShowModalDialog(frm) == DialogResult.OK)
                {
                    XDataClass.XDataUpdate(_entid, di);
                    Utils.RegenEntity(_entid);
                }
            }
        }

        /// <summary>
        /// Each value-type handler reads fresh data by the stored id, sets one type, writes it back
        /// and regenerates the entity.
        /// </summary>
        private void item_ratio_click(object sender, EventArgs e)
        {
            if (XDataClass.XDataRead(_entid, out DipKeyClass di))
            {
                di.ValueType = AngleTypeEnum.Ratio;
                XDataClass.XDataUpdate(_entid, di);
                Utils.RegenEntity(_entid);
            }
        }

        private void item_decimal_click(object sender, EventArgs e)
        {
            if (XDataClass.XDataRead(_entid, out DipKeyClass di))
            {
                di.ValueType = AngleTypeEnum.Decimal;
                XDataClass.XDataUpdate(_entid, di);
                Utils.RegenEntity(_entid);
            }
        }

        private void item_percent_click(object sender, EventArgs e)
        {
            if (XDataClass.XDataRead(_entid, out DipKeyClass di))
            {
                di.ValueType = AngleTypeEnum.Percent;
                XDataClass.XDataUpdate(_entid, di);
                Utils.RegenEntity(_entid);
            }
        }

        private void item_permille_click(object sender, EventArgs e)
        {
            if (XDataClass.XDataRead(_entid, out DipKeyClass di))
            {
                di.ValueType = AngleTypeEnum.Permille;
                XDataClass.XDataUpdate(_entid, di);
                Utils.RegenEntity(_entid);
            }
        }

        /// <summary>
        /// Same read-set-write-regen sequence, selecting degrees.
        /// </summary>
        private void item_degree_click(object sender, EventArgs e)
        {
            if (XDataClass.XDataRead(_entid, out DipKeyClass di))
            {
                di.ValueType = AngleTypeEnum.Degree;
                XDataClass.XDataUpdate(_entid, di);
                // Regeneration redraws the mark with the new type; the next click on the grip
                // builds a menu checking that type.
                Utils.RegenEntity(_entid);
            }
        }
    }
}
