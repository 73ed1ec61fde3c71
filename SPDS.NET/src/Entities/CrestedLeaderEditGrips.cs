/*
 * Supplies the custom grips of a crested leader, a polyline whose settings live in XData as a
 * CrestedLeaderClass record read and written through XDataClass. Each grip draws its own glyph in
 * ViewportDraw and acts in OnHotGrip. The edit and alignment grips open a context menu whose click
 * handlers later re-read the record, change one setting and regenerate the entity. The add grip
 * runs a jig to place geometry, the mirror grip flips orientation through CrestedLeaderBuilder,
 * and the remove grip drops one arrow point and rebuilds the leader. Every path that changes the
 * record also rewrites it to the entity's XData.
 */
using Autodesk.AutoCAD.DatabaseServices;
using static Autodesk.AutoCAD.DatabaseServices.GripData;
using Autodesk.AutoCAD.EditorInput;
using Autodesk.AutoCAD.Geometry;
using Autodesk.AutoCAD.GraphicsInterface;
using SPDS.NET.Helpers;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;

namespace SPDS.NET.Entities
{
    /// <summary>
    /// Grip that opens a menu for the whole-leader edit dialog and for choosing the symbol drawn at
    /// the arrow points.
    /// </summary>
    public class CrestedLeaderEditGrip : CrestedLeaderGrip
    {
        /// <summary>
        /// Keeps the entity id from OnHotGrip, because the menu is shown without blocking and its
        /// click handlers run only after OnHotGrip has returned.
        /// </summary>
        private ObjectId _entid = ObjectId.Null;
        public CrestedLeaderEditGrip(Point3d point, GripTypeEnum type = GripTypeEnum.None)
            : base(point, type)
        {
        }

        /// <summary>
        /// Builds and shows the menu only when the id is set and the entity carries a readable
        /// record; otherwise nothing is shown. Either way the grip goes back to its normal state at
        /// once.
        /// </summary>
        public override ReturnValue OnHotGrip(ObjectId entid, Context contextFlags)
        {
            // Supplies the captions for the symbol submenu and its entries.
            var lang = new Language.LanguageClass();
            if (!entid.IsNull && XDataClass.XDataRead<CrestedLeaderClass>(entid, out var data))
            {
                _entid = entid;

                var contextmenu = new ContextMenuStrip();
                contextmenu.MouseLeave += new EventHandler(ContextMenuHelper.MouseLeaveHandler);

                var edititem = new ToolStripMenuItem { Text = MainClass.lang.Common.EditMenu };
                edititem.Click += new EventHandler(item_edit_click);
                contextmenu.Items.Add(edititem);

                var symbolitem = new ToolStripMenuItem { Text = lang.Common.SymbolType};
                contextmenu.Items.Add(symbolitem);

                // Each symbol entry is checked when it matches the stored ArrowType, so at most
                // one entry in the submenu shows a check. Each click handler writes its own value.
                var halfarrowitem = new ToolStripMenuItem { Text = lang.CrestedLeader.HalfArrow };
                if (data.ArrowType == ArrowEnum.HalfArrow)
                    halfarrowitem.Checked = true;
                halfarrowitem.Click += new EventHandler(item_halfarrow_click);
                symbolitem.DropDownItems.Add(halfarrowitem);

                var pointitem = new ToolStripMenuItem { Text = lang.CrestedLeader.Point };
                if (data.ArrowType == ArrowEnum.Point)
                    pointitem.Checked = true;
                pointitem.Click += new EventHandler(item_point_click);
                symbolitem.DropDownItems.Add(pointitem);

                var resectionitem = new ToolStripMenuItem { Text = lang.CrestedLeader.Resection };
                if (data.ArrowType == ArrowEnum.Resection)
                    resectionitem.Checked = true;
                resectionitem.Click += new EventHandler(item_resection_click);
                symbolitem.DropDownItems.Add(resectionitem);

                var angleitem = new ToolStripMenuItem { Text = lang.CrestedLeader.Angle };
                if (data.ArrowType == ArrowEnum.Angle)
                    angleitem.Checked = true;
                angleitem.Click += new EventHandler(item_angle_click);
                symbolitem.DropDownItems.Add(angleitem);

                var arrowitem = new ToolStripMenuItem { Text = lang.CrestedLeader.Arrow };
                if (data.ArrowType == ArrowEnum.Arrow)
                    arrowitem.Checked = true;
                arrowitem.Click += new EventHandler(item_arrow_click);
                symbolitem.DropDownItems.Add(arrowitem);

                var openarrowitem = new ToolStripMenuItem { Text = lang.CrestedLeader.OpenArrow };
                if (data.ArrowType == ArrowEnum.OpenArrow)
                    openarrowitem.Checked = true;
                openarrowitem.Click += new EventHandler(item_openarrow_click);
                symbolitem.DropDownItems.Add(openarrowitem);

                var closedarrowitem = new ToolStripMenuItem { Text = lang.CrestedLeader.ClosedArrow };
                if (data.ArrowType == ArrowEnum.CloseArrow)
                    closedarrowitem.Checked = true;
                closedarrowitem.Click += new EventHandler(item_closedarrow_click);
                symbolitem.DropDownItems.Add(closedarrowitem);

                // Opens the menu at the current screen cursor position.
                contextmenu.Show(System.Windows.Forms.Cursor.Position.X, System.Windows.Forms.Cursor.Position.Y);
            }
            return ReturnValue.GripHotToNormal;
        }

        public override bool ViewportDraw(ViewportDraw wd, ObjectId entid, DrawType type, Point3d? imageGripPoint, int gripSizeInPixels)
        {
            // Asks the helper for two outlines of a downward triangle sized from the grip pixel
            // size; both are filled first and then traced again in the border color, so each shape
            // gets a fill and an outline.
            GripGeometryClass.GripTriangleDown(wd, entid, gripSizeInPixels, GripPoint, out Point3dCollection outer, out Point3dCollection inner);
            wd.SubEntityTraits.FillType = FillType.FillAlways;
            wd.Geometry.Polygon(outer);
            wd.Geometry.Polygon(inner);
            wd.SubEntityTraits.FillType = FillType.FillNever;
            wd.SubEntityTraits.TrueColor = ConstantClass.BorderColor;
            wd.Geometry.Polygon(outer);
            wd.Geometry.Polygon(inner);
            // The helper hands back new collections through out parameters, so they are released
            // here once drawn.
            outer?.Dispose();
            inner?.Dispose();
            return true;
        }

        #region Context Menu Events
        /// <summary>
        /// Reads the record again at click time rather than reusing the one read for the menu, so
        /// it works on the entity's current state.
        /// </summary>
        private void item_edit_click(object sender, EventArgs e)
        {
            if (!XDataClass.XDataRead<CrestedLeaderClass>(_entid, out CrestedLeaderClass data)) return;
            // The dialog gets the record object itself, and only an OK result writes it back and
            // regenerates; cancelling leaves the stored XData unchanged.
            var frm = new UI.Leaders.CrestedLeaderCreateDialog(data);
            if (System.Windows.Forms.DialogResult.OK == Autodesk.AutoCAD.ApplicationServices.Application.ShowModalDialog(frm))
            {
                XDataClass.XDataUpdate(_entid, data);
                Autodesk.AutoCAD.Internal.Utils.RegenEntity(_entid);
            }
        }
        /// <summary>
        /// Each symbol handler does the same three steps: read the record, set ArrowType, write it
        /// back, then regenerate so the new symbol shows. If the read fails, nothing changes.
        /// </summary>
        private void item_halfarrow_click(object sender, EventArgs e)
        {
            if (XDataClass.XDataRead<CrestedLeaderClass>(_entid, out CrestedLeaderClass data))
            {
                data.ArrowType = ArrowEnum.HalfArrow;
                XDataClass.XDataUpdate(_entid, data);
                Autodesk.AutoCAD.Internal.Utils.RegenEntity(_entid);
            }
        }
        private void item_point_click(object sender, EventArgs e)
        {
            if (XDataClass.XDataRead<CrestedLeaderClass>(_entid, out CrestedLeaderClass data))
            {
                data.ArrowType = ArrowEnum.Point;
                XDataClass.XDataUpdate(_entid, data);
                Autodesk.AutoCAD.Internal.Utils.RegenEntity(_entid);
            }
        }
        private void item_resection_click(object sender, EventArgs e)
        {
            if (XDataClass.XDataRead<CrestedLeaderClass>(_entid, out CrestedLeaderClass data))
            {
                data.ArrowType = ArrowEnum.Resection;
                XDataClass.XDataUpdate(_entid, data);
                Autodesk.AutoCAD.Internal.Utils.RegenEntity(_entid);
            }
        }
        private void item_angle_click(object sender, EventArgs e)
        {
            if (XDataClass.XDataRead<CrestedLeaderClass>(_entid, out CrestedLeaderClass data))
            {
                data.ArrowType = ArrowEnum.Angle;
                XDataClass.XDataUpdate(_entid, data);
                Autodesk.AutoCAD.Internal.Utils.RegenEntity(_entid);
            }
        }
        private void item_arrow_click(object sender, EventArgs e)
        {
            if (XDataClass.XDataRead<CrestedLeaderClass>(_entid, out CrestedLeaderClass data))
            {
                data.ArrowType = ArrowEnum.Arrow;
                XDataClass.XDataUpdate(_entid, data);
                Autodesk.AutoCAD.Internal.Utils.RegenEntity(_entid);
            }
        }
        private void item_openarrow_click(object sender, EventArgs e)
        {
            if (XDataClass.XDataRead<CrestedLeaderClass>(_entid, out CrestedLeaderClass data))
            {
                data.ArrowType = ArrowEnum.OpenArrow;
                XDataClass.XDataUpdate(_entid, data);
                Autodesk.AutoCAD.Internal.Utils.RegenEntity(_entid);
            }
        }
        private void item_closedarrow_click(object sender, EventArgs e)
        {
            if (XDataClass.XDataRead<CrestedLeaderClass>(_entid, out CrestedLeaderClass data))
            {
                data.ArrowType = ArrowEnum.CloseArrow;
                XDataClass.XDataUpdate(_entid, data);
                Autodesk.AutoCAD.Internal.Utils.RegenEntity(_entid);
            }
        }
        #endregion
    }
    /// <summary>
    /// Grip that adds arrow points by dragging a jig over a copy of the leader polyline.
    /// </summary>
    public class CrestedLeaderAddGrip : CrestedLeaderGrip
    {
        public CrestedLeaderAddGrip(Point3d gripPoint, GripTypeEnum type = GripTypeEnum.None)
            : base(gripPoint, type)
        {
        }
        /// <summary>
        /// Fails at once when the entity has no readable record. Otherwise the document is locked
        /// and a transaction opened before the jig runs, so the entity can be written once the drag
        /// is accepted.
        /// </summary>
        public override ReturnValue OnHotGrip(ObjectId entid, Context contextFlags)
        {
            if (!XDataClass.XDataRead<CrestedLeaderClass>(entid, out CrestedLeaderClass data))
                return ReturnValue.Failure;

            bool updated = false;
            var doc = Autodesk.AutoCAD.ApplicationServices.Core.Application.DocumentManager.MdiActiveDocument;
            using (doc.LockDocument(Autodesk.AutoCAD.ApplicationServices.DocumentLockMode.ProtectedAutoWrite, null, null, false))
            {
                using (Transaction tr = doc.TransactionManager.StartTransaction())
                {
                    var ent = (Polyline)tr.GetObject(entid, OpenMode.ForWrite);
                    // The jig works on a clone, so the stored polyline stays untouched while
                    // dragging and when the drag is cancelled.
                    using (var jig = new CrestedLeaderJig(data)
                    {
                        CurrentInput = CrestedLeaderJig.CrestedLeaderJigInputEnum.Arrrows,
                        pline = (Polyline)ent.Clone()

                    })
                    {
                        // Only an OK drag result copies geometry back; any other status still
                        // commits the transaction but leaves the polyline unchanged.
                        var res = doc.Editor.Drag(jig);
                        if (res.Status == PromptStatus.OK)
                        {
                            // The last point under the cursor is committed before reading the
                            // clone, then only its first three vertices are copied onto the real
                            // polyline.
                            jig.CommitLastPoint();
                            ent.SetPointAt(0, jig.pline.GetPoint2dAt(0));
                            ent.SetPointAt(1, jig.pline.GetPoint2dAt(1));
                            ent.SetPointAt(2, jig.pline.GetPoint2dAt(2));
                            updated = true;
                        }
                    }
                    // Commits on every path, changed or not, so the transaction always ends.
                    tr.Commit();
                }
            }

            // XData is written only after the transaction and lock have been released. It is
            // written from the same record object that was handed to the jig, so any state the jig
            // left in that object is stored.
            if (updated)
            {
                XDataClass.XDataUpdate(entid, data);
                Autodesk.AutoCAD.Internal.Utils.RegenEntity(entid);
            }

            return ReturnValue.GripHotToNormal;
        }
        public override bool ViewportDraw(ViewportDraw _wd, ObjectId _entid, DrawType _type, Point3d? _imageGripPoint, int _gripSizeInPixels)
        {
            // A single plus-shaped outline is drawn filled and then outlined; the using block
            // releases the collection after drawing.
            using (Point3dCollection pc = GripGeometryClass.GripPlus(_wd, _entid, _gripSizeInPixels, GripPoint))
            {
                _wd.SubEntityTraits.FillType = FillType.FillAlways;
                _wd.Geometry.Polygon(pc);
                _wd.SubEntityTraits.FillType = FillType.FillNever;
                _wd.SubEntityTraits.TrueColor = ConstantClass.BorderColor;
                _wd.Geometry.Polygon(pc);
            }
            return true;
        }
    }
    /// <summary>
    /// Grip that flips the leader's orientation to the other side.
    /// </summary>
    public class CrestedLeaderMirrorGrip : CrestedLeaderGrip
    {
        public CrestedLeaderMirrorGrip(Point3d point, GripTypeEnum type = GripTypeEnum.None)
            : base(point, type)
        {
        }
        public override ReturnValue OnHotGrip(ObjectId _entid, Context contextFlags)
        {
            // Fails without a readable record. Otherwise the polyline is opened for write, and the
            // true argument also lets it open on a locked layer.
            if (!XDataClass.XDataRead<CrestedLeaderClass>(_entid, out CrestedLeaderClass data)) return ReturnValue.Failure;
            using (Autodesk.AutoCAD.ApplicationServices.Core.Application.DocumentManager.MdiActiveDocument.LockDocument(Autodesk.AutoCAD.ApplicationServices.DocumentLockMode.ProtectedAutoWrite, null, null, false))
            {
                using (Transaction tr = Autodesk.AutoCAD.ApplicationServices.Core.Application.DocumentManager.MdiActiveDocument.TransactionManager.StartTransaction())
                {
                    var ent = (Polyline)tr.GetObject(_entid, OpenMode.ForWrite, false, true);
                    // The builder gets the record and the drawing's conversion factor.
                    // MirrorOrientation reshapes the open polyline and reports whether anything
                    // changed.
                    var lb = new CrestedLeaderBuilder(data, DatabaseHelper.GetConversionFactor());
                    if (lb.MirrorOrientation(ent))
                    {
                        // Writes the record only when the builder reported a change, using the
                        // overload that takes the already open entity inside this transaction.
                        XDataClass.XDataUpdate(ent, data);
                    }
                    tr.Commit();
                }
            }
            // Asks for the grip points again, because mirroring moves the grips.
            return ReturnValue.GetNewGripPoints;
        }
        public override bool ViewportDraw(ViewportDraw _wd, ObjectId _entid, DrawType _type, Point3d? _imageGripPoint, int _gripSizeInPixels)
        {
            // Draws the two mirror outlines in the same way as the other grips: filled, then
            // traced in the border color, then released.
            GripGeometryClass.GripMirror(_wd, _entid, _gripSizeInPixels, GripPoint, out Point3dCollection outer, out Point3dCollection inner);
            _wd.SubEntityTraits.FillType = FillType.FillAlways;
            _wd.Geometry.Polygon(outer);
            _wd.Geometry.Polygon(inner);
            _wd.SubEntityTraits.FillType = FillType.FillNever;
            _wd.SubEntityTraits.TrueColor = ConstantClass.BorderColor;
            _wd.Geometry.Polygon(outer);
            _wd.Geometry.Polygon(inner);
            outer?.Dispose();
            inner?.Dispose();
            return true;
        }
    }
    /// <summary>
    /// Grip whose menu sets the text alignment to left, center or right.
    /// </summary>
    public class CrestedLeaderAlignmentGrip : CrestedLeaderGrip
    {
        /// <summary>
        /// Angle passed in at construction.
        /// </summary>
        double _angle;
        /// <summary>
        /// Holds the entity id for the click handlers, which run after OnHotGrip has returned.
        /// </summary>
        ObjectId _entid;

        public CrestedLeaderAlignmentGrip(Point3d point, double angle, GripTypeEnum type = GripTypeEnum.None)
            : base(point, type)
        {
            _angle = angle;
        }
        /// <summary>
        /// Shows the menu only when a record can be read, with the entry matching the stored
        /// TextAlignment checked; the grip goes back to normal either way.
        /// </summary>
        public override ReturnValue OnHotGrip(ObjectId entid, Context contextFlags)
        {
            var lang = new Language.LanguageClass();
            if (XDataClass.XDataRead<CrestedLeaderClass>(entid, out CrestedLeaderClass data))
            {
                _entid = entid;
                var contextmenu = new ContextMenuStrip();
                contextmenu.MouseLeave += new EventHandler(ContextMenuHelper.MouseLeaveHandler);

                var leftalign = new ToolStripMenuItem { Text = lang.CrestedLeader.AlignLeft };
                if (data.TextAlignment == AlignmentSideEnum.Left)
                    leftalign.Checked = true;
                leftalign.Click += new EventHandler(item_alignleft_click);
                contextmenu.Items.Add(leftalign);

                var centeralign = new ToolStripMenuItem { Text = lang.CrestedLeader.AlignCenter };
                if (data.TextAlignment == AlignmentSideEnum.Center)
                    centeralign.Checked = true;
                centeralign.Click += new EventHandler(item_aligncenter_click);
                contextmenu.Items.Add(centeralign);

                var rightalign = new ToolStripMenuItem { Text = lang.CrestedLeader.AlignRight };
                if (data.TextAlignment == AlignmentSideEnum.Rigth)
                    rightalign.Checked = true;
                rightalign.Click += new EventHandler(item_alignright_click);
                contextmenu.Items.Add(rightalign);

                contextmenu.Show(System.Windows.Forms.Cursor.Position.X, System.Windows.Forms.Cursor.Position.Y);
            }
            return ReturnValue.GripHotToNormal;
        }
        public override bool ViewportDraw(ViewportDraw wd, ObjectId entid, DrawType type, Point3d? imageGripPoint, int gripSizeInPixels)
        {
            // Gets three outlines for the alignment glyph, draws each filled and then outlined,
            // then releases all three.
            GripGeometryClass.GripAlignment(wd, entid, gripSizeInPixels, GripPoint, out Point3dCollection pc0, out Point3dCollection pc1, out Point3dCollection pc2, 0);
            wd.SubEntityTraits.FillType = FillType.FillAlways;
            wd.Geometry.Polygon(pc0);
            wd.Geometry.Polygon(pc1);
            wd.Geometry.Polygon(pc2);
            wd.SubEntityTraits.FillType = FillType.FillNever;
            wd.SubEntityTraits.TrueColor = ConstantClass.BorderColor;
            wd.Geometry.Polygon(pc0);
            wd.Geometry.Polygon(pc1);
            wd.Geometry.Polygon(pc2);
            pc0?.Dispose();
            pc1?.Dispose();
            pc2?.Dispose();
            return true;
        }

        #region Context Menu Events
        /// <summary>
        /// Each alignment handler reads the record again, sets TextAlignment, writes it back and
        /// regenerates. If the read fails, it does nothing.
        /// </summary>
        private void item_alignleft_click(object sender, EventArgs e)
        {
            if (XDataClass.XDataRead<CrestedLeaderClass>(_entid, out CrestedLeaderClass data))
            {
                data.TextAlignment = AlignmentSideEnum.Left;
                XDataClass.XDataUpdate(_entid, data);
                Autodesk.AutoCAD.Internal.Utils.RegenEntity(_entid);
            }
        }
        private void item_aligncenter_click(object sender, EventArgs e)
        {
            if (XDataClass.XDataRead<CrestedLeaderClass>(_entid, out CrestedLeaderClass data))
            {
                data.TextAlignment = AlignmentSideEnum.Center;
                XDataClass.XDataUpdate(_entid, data);
                Autodesk.AutoCAD.Internal.Utils.RegenEntity(_entid);
            }
        }
        private void item_alignright_click(object sender, EventArgs e)
        {
            if (XDataClass.XDataRead<CrestedLeaderClass>(_entid, out CrestedLeaderClass data))
            {
                data.TextAlignment = AlignmentSideEnum.Rigth;
                XDataClass.XDataUpdate(_entid, data);
                Autodesk.AutoCAD.Internal.Utils.RegenEntity(_entid);
            }
        }
        #endregion
    }
    /// <summary>
    /// Grip that deletes one arrow point and rebuilds the leader from the points that remain.
    /// </summary>
    public class CrestedLeaderRemoveGrip : CrestedLeaderGrip
    {
        /// <summary>
        /// Position of the arrow point this grip stands for, matched against the builder's arrow
        /// points when the grip is used.
        /// </summary>
        readonly Point2d _pt;
        /// <summary>
        /// Conversion factor read once when the grip is created and passed to the builder.
        /// </summary>
        readonly double _cf;
        /// <summary>
        /// Polyline given at creation; the arrow points and the anchor vertex are taken from it
        /// rather than from the opened entity.
        /// </summary>
        readonly Polyline _pline;
        public CrestedLeaderRemoveGrip(Polyline pline, Point3d gripPoint, Point2d point, GripTypeEnum type = GripTypeEnum.None)
            : base(gripPoint, type)
        {
            _pt = point;
            _pline = pline;
            _cf = DatabaseHelper.GetConversionFactor();
        }
        /// <summary>
        /// Fails when there is no record or it holds no arrow points. Otherwise it rebuilds, writes
        /// geometry and XData, and asks for new grip points.
        /// </summary>
        public override ReturnValue OnHotGrip(ObjectId entid, Context contextFlags)
        {
            List<Polyline> pls_arg = null;
            if (!XDataClass.XDataRead<CrestedLeaderClass>(entid, out CrestedLeaderClass data) || data.ArrowPoints.Count == 0)
                return ReturnValue.Failure;

            try
            {
                // The builder turns the stored arrow data and this polyline into absolute 2D arrow
                // points.
                var cl = new CrestedLeaderBuilder(data, _cf);
                var pc0 = cl.GetArrowPoints(_pline);
                foreach (Point2d pc in pc0)
                {
                    // A point matches when both X and Y are within the global equal-point
                    // tolerance of the grip's point. For example, a grip at (10,5) removes the
                    // arrow at (10,5) but keeps one at (10,6).
                    if (Math.Abs(pc.X - _pt.X) < Tolerance.Global.EqualPoint)
                        if (Math.Abs(pc.Y - _pt.Y) < Tolerance.Global.EqualPoint)
                        {
                            // Only the first match is removed; the break straight after Remove
                            // ends the foreach before it reads the changed list again.
                            pc0.Remove(pc);
                            break;
                        }
                }

                // Rebuilds the leader around vertex 1 of the stored polyline using the remaining
                // points and the stored leader angle and orientation.
                pls_arg = cl.BuildCrestedLeader(_pline.GetPoint2dAt(1), pc0, data.LeaderAngle, data.Orientation);
                // The builder returns several polylines. The core leader is the first one for
                // Right orientation and the last one otherwise. That ordering is what the builder
                // returns, so changing the builder's output order breaks this choice.
                var core = data.Orientation == OrientationSideEnum.Rigth ? pls_arg[0] : pls_arg[pls_arg.Count - 1];
                var doc = Autodesk.AutoCAD.ApplicationServices.Core.Application.DocumentManager.MdiActiveDocument;
                using (doc.LockDocument(Autodesk.AutoCAD.ApplicationServices.DocumentLockMode.ProtectedAutoWrite, null, null, false))
                {
                    using (var tr = doc.TransactionManager.StartTransaction())
                    {
                        // Copies only the first three vertices of the chosen core polyline onto
                        // the entity.
                        var ent = (Polyline)tr.GetObject(entid, OpenMode.ForWrite);
                        ent.SetPointAt(0, core.GetPoint2dAt(0));
                        ent.SetPointAt(1, core.GetPoint2dAt(1));
                        ent.SetPointAt(2, core.GetPoint2dAt(2));
                        
                        // The new vertex 0 is read back after the write because the arrow points
                        // are stored relative to it.
                        var p0 = ent.GetPoint2dAt(0);
                        data.ArrowPoints.Clear();
                        // Stores each remaining point as a vector from the new vertex 0 and drops
                        // zero-length vectors. For example, with vertex 0 at (0,0), points (10,5)
                        // and (0,0) store only (10,5).
                        data.ArrowPoints.AddRange(pc0.Select(i => p0.GetVectorTo(i)).Where(i => i.Length > 0));

                        tr.Commit();
                    }
                }
                // XData is written and the entity regenerated only after the transaction has been
                // committed and the lock released.
                XDataClass.XDataUpdate(entid, data);
                Autodesk.AutoCAD.Internal.Utils.RegenEntity(entid);
                return ReturnValue.GetNewGripPoints;
            }
            finally
            {
                // Releases every polyline the builder returned, whether the method returns or
                // throws; if it fails before the rebuild, the list is still null and nothing is
                // released.
                pls_arg?.ForEach(i => i.Dispose());
            }
        }
        public override bool ViewportDraw(ViewportDraw wd, ObjectId entid, DrawType type, Point3d? imageGripPoint, int gripSizeInPixels)
        {
            // Draws a minus-shaped outline filled and then outlined, released by the using block.
            using (Point3dCollection pc = GripGeometryClass.GripMinus(wd, entid, gripSizeInPixels, GripPoint))
            {
                wd.SubEntityTraits.FillType = FillType.FillAlways;
                wd.Geometry.Polygon(pc);
                wd.SubEntityTraits.FillType = FillType.FillNever;
                wd.SubEntityTraits.TrueColor = ConstantClass.BorderColor;
                wd.Geometry.Polygon(pc);
            }
            return true;
        }
    }
}
