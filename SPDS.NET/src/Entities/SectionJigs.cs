/*
 * Interactive grip editing for section polylines whose parameters are kept in extended data. Each
 * grip class draws its own marker and reacts when it is made hot. The move and add grips open the
 * polyline for write inside a locked document and an open-close transaction. They then run
 * SectionMoveJig, which re-renders the whole section through SectionBuilder on every cursor
 * sample; committing keeps the dragged geometry and aborting on cancel discards it. The remove
 * grip deletes one vertex, and the edit grip shows a context menu whose handlers re-read the
 * extended data, change one setting, write it back and regenerate the entity.
 */
using System;
using System.Linq;
using Autodesk.AutoCAD.ApplicationServices;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.EditorInput;
using Autodesk.AutoCAD.GraphicsInterface;
using Autodesk.AutoCAD.Geometry;
using Autodesk.AutoCAD.Internal;
using Autodesk.AutoCAD.Runtime;
using SPDS.NET.Helpers;
using SPDS.NET.UI.Views;

namespace SPDS.NET.Entities
{
    /// <summary>
    /// Drag jig shared by the move and add grips. It edits the polyline it is given in place, so
    /// the caller's transaction decides whether the changes survive. It subscribes to the editor's
    /// PointMonitor in the constructor, so it must be disposed to detach that handler.
    /// </summary>
    internal class SectionMoveJig : DrawJig, IDisposable
    {
        private Point3d _pnt1;
        /// <summary>
        /// Last accepted cursor point, read by WorldDraw; _pnt1 holds the same value and is used
        /// only for the no-change test in Sampler.
        /// </summary>
        internal Point3d Pnt1;

        private Polyline _pline;
        private Point3d _position;

        private readonly Editor _ed;
        private readonly double _cf;
        private readonly SectionClass _spds;

        /// <summary>
        /// Grip location at drag start; the displacement applied in WorldDraw is measured from
        /// here.
        /// </summary>
        private Point3d _basePoint;

        private readonly GripTypeEnum _gripType;

        /// <summary>
        /// Index of the polyline vertex lying at the base point, found once in the constructor; it
        /// stays 0 when no vertex matches.
        /// </summary>
        private readonly int _index;
        /// <summary>
        /// Starting X1, X2, Y1 and Y2 captured before the drag, so each frame offsets from these
        /// values instead of adding displacement on top of the previous frame.
        /// </summary>
        private double _x1;
        private double _x2;
        private double _y1;
        private double _y2;

        public SectionMoveJig(Polyline pline, SectionClass spds, double cf, Point3d basePoint, GripTypeEnum gripType)
        {
            _pline = pline;
            _basePoint = basePoint;
            _gripType = gripType;

            // Works on a copy, so the caller's SectionClass is untouched until the grip writes
            // Section back.
            _spds = new SectionClass(spds);
            _x1 = _spds.X1;
            _x2 = _spds.X2;
            _y1 = _spds.Y1;
            _y2 = _spds.Y2;
            _cf = cf;

            // The vertex match compares X and Y separately against the global point tolerance and
            // ignores Z; the first matching vertex wins.
            for (var i = 0; i < pline.NumberOfVertices; i++)
                if (Math.Abs(pline.GetPoint3dAt(i).X - basePoint.X) < Tolerance.Global.EqualPoint)
                    if (Math.Abs(pline.GetPoint3dAt(i).Y - basePoint.Y) < Tolerance.Global.EqualPoint)
                    {
                        _pline.SetPointAt(i, SupportClass.Point3DTo2D(Pnt1));
                        _index = i;
                        break;
                    }

            // Removed again in Dispose.
            _ed = Application.DocumentManager.MdiActiveDocument.Editor;
            _ed.PointMonitor += ed_PointMonitor;
        }

        public Editor Editor
        {
            get { return _ed; }
        }

        public SectionClass Section
        {
            get { return _spds; }
        }

        /// <summary>
        /// Returns NoChange when the new point is within the global point tolerance of the previous
        /// one, which skips a redraw; any other acquisition status still reports OK.
        /// </summary>
        protected override SamplerStatus Sampler(JigPrompts prompts)
        {
            var options = new JigPromptPointOptions(MainClass.lang.Common.PickNewPoint)
            {
                UserInputControls = UserInputControls.GovernedByOrthoMode
            };
            var r = prompts.AcquirePoint(options);
            if (r.Status == PromptStatus.OK)
            {
                if (_pnt1.DistanceTo(r.Value) < Tolerance.Global.EqualPoint)
                    return SamplerStatus.NoChange;
                _pnt1 = r.Value;
                Pnt1 = r.Value;
            }

            return SamplerStatus.OK;
        }

        protected override bool WorldDraw(WorldDraw draw)
        {
            if (draw.Geometry != null)
            {
                var cf = DatabaseHelper.GetConversionFactor();
                using (var sBuilder = new SectionBuilder(_spds, _cf))
                {
                    // Displacement from the grip's starting position to the current cursor point,
                    // in drawing units.
                    var move = _basePoint.GetVectorTo(Pnt1);

                    // MainStart and Add drag the matched vertex itself, while Point1 and Point2
                    // shift the stored offsets after dividing by the conversion factor. Example:
                    // X1 = 10, factor 2 and a cursor move of 6 along X give X1 = 13 on every
                    // frame, however many frames came before. Any other grip type changes nothing
                    // and only redraws.
                    switch (_gripType)
                    {
                        case GripTypeEnum.MainStart:
                            _pline.SetPointAt(_index, SupportClass.Point3DTo2D(Pnt1));
                            break;
                        case GripTypeEnum.Point1:
                            _spds.X1 = _x1 + (move.X / cf);
                            _spds.Y1 = _y1 + (move.Y / cf);
                            break;
                        case GripTypeEnum.Point2:
                            _spds.X2 = _x2 + (move.X / cf);
                            _spds.Y2 = _y2 + (move.Y / cf);
                            break;
                        case GripTypeEnum.Add:
                            _pline.SetPointAt(_index, SupportClass.Point3DTo2D(Pnt1));
                            break;
                    }
                    // Text entities whose string equals "null" are left out of the preview; every
                    // other entity from the builder is drawn.
                    var list = sBuilder.GetEntities(_pline).Where(i => !(i is DBText) || !((DBText) i).TextString.Equals("null"));
                    foreach (var item in list)
                    {
                        draw.Geometry.Draw(item);
                    }
                }
            }

            return true;
        }

        /// <summary>
        /// Stores the computed cursor point on every monitor event.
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

    /// <summary>
    /// Square grip, rotated by the given angle, that drags a vertex or an offset point through
    /// SectionMoveJig and saves both the geometry and the extended data.
    /// </summary>
    public class SectionMoveGrip : SectionGrip
    {
        private readonly double _angle;

        public SectionMoveGrip(Point3d point, double angle, GripTypeEnum type) : base(point, type)
        {
            _angle = angle;
        }

        public override bool ViewportDraw(ViewportDraw wd, ObjectId entid, DrawType type, Point3d? imageGripPoint,
            int gripSizeInPixels)
        {
            // The same polygon is drawn twice: filled first, then outlined in the border color on
            // top.
            using (var p = GripGeometryClass.GripSquare(wd, entid, gripSizeInPixels, GripPoint, _angle))
            {
                wd.SubEntityTraits.FillType = FillType.FillAlways;
                wd.Geometry.Polygon(p);

                wd.SubEntityTraits.FillType = FillType.FillNever;
                wd.SubEntityTraits.TrueColor = ConstantClass.BorderColor;
                wd.Geometry.Polygon(p);
            }

            return true;
        }

        public override ReturnValue OnHotGrip(ObjectId entid, Context contextFlags)
        {
            SectionClass spds;
            // If the extended data can't be read, the grip returns to warm without opening the
            // entity.
            if (XDataClass.XDataRead(entid, out spds))
            {
                var cf = DatabaseHelper.GetConversionFactor();

                var doc = Application.DocumentManager.MdiActiveDocument;
                using (doc.LockDocument())
                using (var trans = entid.Database.TransactionManager.StartOpenCloseTransaction())
                {
                    // Opened for write with erased objects excluded and locked layers forced open,
                    // because the jig writes vertices straight into this object.
                    var pline = trans.GetObject(entid, OpenMode.ForWrite, false, true) as Polyline;
                    if (pline == null)
                    {
                        trans.Abort();
                        return ReturnValue.Failure;
                    }

                    using (var jig = new SectionMoveJig(pline, spds, cf, GripPoint, PointType))
                    {
                        // The drag loop ends with the user's pick or a cancel, and only OK goes on
                        // to save.
                        var acquire = jig.Editor.Drag(jig);
                        if (acquire.Status != PromptStatus.OK)
                        {
                            // Aborting the open-close transaction discards any vertex moves the
                            // jig made during the drag.
                            trans.Abort();
                            return ReturnValue.GripHotToWarm;
                        }

                        // The cached entry for this entity is cleared before the jig's edited copy
                        // of the section is stored as its extended data.
                        XDataClass.RemoveCache(pline.ObjectId);
                        XDataClass.XDataUpdate(pline, jig.Section);

                        Utils.RegenEntity(entid);

                        trans.Commit();
                        // GetNewGripPoints makes the grips get recomputed for the changed shape.
                        return ReturnValue.GetNewGripPoints;
                    }
                }
            }

            return ReturnValue.GripHotToWarm;
        }
    }

    /// <summary>
    /// Plus-shaped grip placed at a segment midpoint; it inserts a new vertex there and lets the
    /// user drag it.
    /// </summary>
    public class SectionAddGrip : SectionGrip
    {
        public SectionAddGrip(Point3d point, GripTypeEnum type) : base(point, type)
        {
        }

        public override bool ViewportDraw(ViewportDraw wd, ObjectId entid, DrawType type, Point3d? imageGripPoint,
            int gripSizeInPixels)
        {
            using (var p = GripGeometryClass.GripPlus(wd, entid, gripSizeInPixels, GripPoint))
            {
                wd.SubEntityTraits.FillType = FillType.FillAlways;
                wd.Geometry.Polygon(p);

                wd.SubEntityTraits.FillType = FillType.FillNever;
                wd.SubEntityTraits.TrueColor = ConstantClass.BorderColor;
                wd.Geometry.Polygon(p);
            }

            return true;
        }

        public override ReturnValue OnHotGrip(ObjectId entid, Context contextFlags)
        {
            SectionClass spds;
            if (XDataClass.XDataRead(entid, out spds))
            {
                var cf = DatabaseHelper.GetConversionFactor();

                var doc = Application.DocumentManager.MdiActiveDocument;
                using (doc.LockDocument())
                using (var trans = entid.Database.TransactionManager.StartOpenCloseTransaction())
                {
                    var pline = trans.GetObject(entid, OpenMode.ForWrite, false, true) as Polyline;
                    if (pline == null)
                    {
                        trans.Abort();
                        return ReturnValue.Failure;
                    }
                    // Finds the segment whose midpoint equals the grip point in X and Y. Example:
                    // vertices (0,0) and (10,0) give midpoint (5,0), so a grip at (5,0) inserts a
                    // vertex at index 1 with zero bulge and zero widths. If no midpoint matches,
                    // nothing is inserted.
                    for (var i = 0; i < pline.NumberOfVertices - 1; i++)
                    {
                        var firstPoint = pline.GetPoint3dAt(i);
                        var secondPoint = pline.GetPoint3dAt(i + 1);
                        var midPoint = new Point3d((firstPoint.X + secondPoint.X)/2, (firstPoint.Y + secondPoint.Y)/2,
                            (firstPoint.Z + secondPoint.Z)/2);
                        if (Math.Abs(midPoint.X - GripPoint.X) < Tolerance.Global.EqualPoint)
                            if (Math.Abs(midPoint.Y - GripPoint.Y) < Tolerance.Global.EqualPoint)
                            {
                                pline.AddVertexAt(i + 1, SupportClass.Point3DTo2D(GripPoint), 0, 0, 0);
                                break;
                            }
                    }


                    // The jig then finds the inserted vertex at the grip point and moves it; a
                    // cancel aborts the transaction, which also drops the insertion.
                    using (var jig = new SectionMoveJig(pline, spds, cf, GripPoint, PointType))
                    {
                        var acquire = jig.Editor.Drag(jig);
                        if (acquire.Status != PromptStatus.OK)
                        {
                            trans.Abort();
                            return ReturnValue.GripHotToWarm;
                        }

                        // Extended data is not rewritten here; only the vertex list changes.
                        Utils.RegenEntity(entid);

                        trans.Commit();
                        return ReturnValue.GetNewGripPoints;
                    }
                }
            }

            return ReturnValue.GripHotToWarm;
        }
    }

    /// <summary>
    /// Minus-shaped grip that deletes the vertex whose index it was created with.
    /// </summary>
    public class SectionRemoveGrip : SectionGrip
    {
        public readonly int VertexNum;

        public SectionRemoveGrip(Point3d point, int vertexNum) : base(point, GripTypeEnum.Remove)
        {
            VertexNum = vertexNum;
        }

        public override ReturnValue OnHotGrip(ObjectId entid, Context contextFlags)
        {
            // No document lock and no jig; the removal happens as soon as the grip turns hot.
            using (var trans = entid.Database.TransactionManager.StartOpenCloseTransaction())
            {
                var pline = trans.GetObject(entid, OpenMode.ForRead, false, true) as Polyline;
                // A polyline with two vertices or fewer is left as it is, so this grip never
                // leaves fewer than two; the transaction is committed either way.
                if (pline != null && pline.NumberOfVertices > 2)
                {
                    // Opened for read first and upgraded only when a removal will actually happen.
                    pline.UpgradeOpen();
                    pline.RemoveVertexAt(VertexNum);
                }
                trans.Commit();
            }

            return ReturnValue.GripHotToWarm;
        }

        public override bool ViewportDraw(ViewportDraw wd, ObjectId entid, DrawType type, Point3d? imageGripPoint,
            int gripSizeInPixels)
        {
            using (var p = GripGeometryClass.GripMinus(wd, entid, gripSizeInPixels, GripPoint))
            {
                wd.SubEntityTraits.FillType = FillType.FillAlways;
                wd.Geometry.Polygon(p);

                wd.SubEntityTraits.FillType = FillType.FillNever;
                wd.SubEntityTraits.TrueColor = ConstantClass.BorderColor;
                wd.Geometry.Polygon(p);
            }

            return true;
        }
    }

    /// <summary>
    /// Triangle grip that opens a context menu for changing the section's settings.
    /// </summary>
    public class SectionEditGrip : SectionGrip
    {
        /// <summary>
        /// Entity of the last hot grip, kept because the menu click handlers run after OnHotGrip
        /// has returned and need to know which entity to change.
        /// </summary>
        private ObjectId _entid = ObjectId.Null;

        public SectionEditGrip(Point3d point) : base(point, GripTypeEnum.None)
        {
        }

        public override ReturnValue OnHotGrip(ObjectId entid, Context contextFlags)
        {
            if (!entid.IsNull)
            {
                _entid = entid;

                SectionClass spds;
                if (XDataClass.XDataRead(_entid, out spds))
                {
                    //создаем контролы на лету

                    var gripMenu = new System.Windows.Forms.ContextMenuStrip();

                    //события закрытия менюхи
                    gripMenu.MouseLeave += ContextMenuHelper.MouseLeaveHandler;

                    var item = new System.Windows.Forms.ToolStripMenuItem();

                    item.Text = MainClass.lang.Common.EditMenu;
                    item.Click += item_edit_click;

                    gripMenu.Items.Add(item);

                    var itemdir = new System.Windows.Forms.ToolStripMenuItem {Text = MainClass.lang.Props.SectionDirection};
                    gripMenu.Items.Add(itemdir);

                    var itemLeft = new System.Windows.Forms.ToolStripMenuItem {Text = MainClass.lang.Props.LeftToRight};
                    // Only the item matching the stored direction gets the check mark; with any
                    // other value neither item is checked.
                    switch (spds.Direction)
                    {
                        case LeftRightSideEnum.LeftToRight:
                            itemLeft.Checked = true;
                            break;
                    }

                    itemLeft.Click += item_left_click;
                    itemdir.DropDownItems.Add(itemLeft);
                    
                    var itemRight = new System.Windows.Forms.ToolStripMenuItem {Text = MainClass.lang.Props.RightToLeft};
                    switch (spds.Direction)
                    {
                        case LeftRightSideEnum.RightToLeft:
                            itemRight.Checked = true;
                            break;
                    }

                    itemRight.Click += item_right_click;
                    itemdir.DropDownItems.Add(itemRight);

                    // The reflect item is offered only when the section has a name prefix or a
                    // sheet value.
                    if (!string.IsNullOrEmpty(spds.NamePrefix) || !string.IsNullOrEmpty(spds.Sheet))
                    {
                        var item3 = new System.Windows.Forms.ToolStripMenuItem();

                        item3.Text = MainClass.lang.Common.ReflectName;
                        item3.Click += item_mirror_click;

                        gripMenu.Items.Add(item3);
                    }

                    // The menu appears at the screen cursor and the method returns at once; the
                    // actual edits happen in the click handlers.
                    gripMenu.Show(System.Windows.Forms.Cursor.Position.X, System.Windows.Forms.Cursor.Position.Y);
                }
            }

            return ReturnValue.GripHotToWarm;
        }

        public override bool ViewportDraw(ViewportDraw wd, ObjectId entid, DrawType type, Point3d? imageGripPoint,
            int gripSizeInPixels)
        {
            // The helper fills two point collections, which are drawn filled, then outlined, and
            // disposed afterwards.
            Point3dCollection p1, p2;
            GripGeometryClass.GripTriangleDown(wd, entid, gripSizeInPixels, GripPoint, out p1, out p2);

            wd.SubEntityTraits.FillType = FillType.FillAlways;
            wd.Geometry.Polygon(p1);
            wd.Geometry.Polygon(p2);

            wd.SubEntityTraits.FillType = FillType.FillNever;
            wd.SubEntityTraits.TrueColor = ConstantClass.BorderColor;
            wd.Geometry.Polygon(p1);
            wd.Geometry.Polygon(p2);

            p1?.Dispose();
            p2?.Dispose();

            return true;
        }

        /// <summary>
        /// Re-reads the extended data at click time rather than relying on what OnHotGrip saw.
        /// </summary>
        private void item_edit_click(object sender, EventArgs e)
        {
            SectionClass spds;
            if (!XDataClass.XDataRead(_entid, out spds))
                return;

            var doc = Application.DocumentManager.MdiActiveDocument;
            // True only for a polyline with exactly two vertices; it is passed to the dialog along
            // with the section.
            var istwo = false;
            // The lock and the transaction cover only the vertex count and are released before the
            // modal dialog opens.
            using (doc.LockDocument(DocumentLockMode.ProtectedAutoWrite, null, null, false))
            using (var trans = doc.Database.TransactionManager.StartOpenCloseTransaction())
            {
                var pline = trans.GetObject(_entid, OpenMode.ForRead, false, true) as Polyline;
                istwo = pline != null && pline.NumberOfVertices == 2;
                trans.Commit();
            }

            var dlg = new SectionDialog(istwo, spds);
            // The dialog receives spds, and only an OK result writes it back and regenerates the
            // entity.
            if (Application.ShowModalDialog(dlg) == System.Windows.Forms.DialogResult.OK)
            {
                XDataClass.XDataUpdate(_entid, spds);
                Utils.RegenEntity(_entid);
            }
        }

        /// <summary>
        /// Flips the StartSymbol flag, stores it and regenerates the entity.
        /// </summary>
        private void item_mirror_click(object sender, EventArgs e)
        {
            SectionClass spds;
            if (XDataClass.XDataRead(_entid, out spds))
            {
                spds.StartSymbol = !spds.StartSymbol;
                XDataClass.XDataUpdate(_entid, spds);

                Utils.RegenEntity(_entid);
            }
        }
        /// <summary>
        /// Sets the direction to left-to-right, then stores it and regenerates the entity.
        /// </summary>
        private void item_left_click(object sender, EventArgs e)
        {
            SectionClass spds;
            if (XDataClass.XDataRead(_entid, out spds))
            {
                spds.Direction = LeftRightSideEnum.LeftToRight;
                XDataClass.XDataUpdate(_entid, spds);

                Utils.RegenEntity(_entid);
            }
        }
        /// <summary>
        /// Sets the direction to right-to-left, then stores it and regenerates the entity.
        /// </summary>
        private void item_right_click(object sender, EventArgs e)
        {
            SectionClass spds;
            if (XDataClass.XDataRead(_entid, out spds))
            {
                spds.Direction = LeftRightSideEnum.RightToLeft;
                XDataClass.XDataUpdate(_entid, spds);

                Utils.RegenEntity(_entid);
            }
        }
    }

}
