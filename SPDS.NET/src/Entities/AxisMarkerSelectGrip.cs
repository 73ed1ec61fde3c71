/*
 * Draws the grips of an axis polyline as downward triangles, and opens a WinForms context menu
 * when one of them is clicked hot. Each menu is built from the axis data read from the polyline's
 * XData. Each handler reads that XData again by the polyline's ObjectId, changes a field, writes
 * it back and regenerates the entity so the drawing shows the change. One grip class serves the
 * end marker, one the begin marker and one Marker2. Optional markers are added in the order
 * Marker2 then Marker3 and removed in the reverse order, so the handlers never leave Marker3 on
 * while Marker2 is off.
 */
using System.Windows.Forms;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Geometry;
using Autodesk.AutoCAD.GraphicsInterface;
using SPDS.NET.Helpers;

namespace SPDS.NET.Entities
{
    /// <summary>
    /// Shared base of the marker grips that only supplies the triangle drawing; its constructor is
    /// protected, so only the menu grips below create instances.
    /// </summary>
    class AxisMarkerSelectGrip : AxisLineGrip
    {
        protected AxisMarkerSelectGrip(Polyline pline, Point3d point, GripTypeEnum type = GripTypeEnum.None)
            : base(pline, point, type)
        { }

        /// <summary>
        /// GripTriangleDown fills an outer and an inner point set for a triangle at GripPoint,
        /// sized from gripSizeInPixels. Both sets are drawn twice: first filled, then outlined in
        /// the border color. Returning true reports that the grip drew itself.
        /// </summary>
        public override bool ViewportDraw(ViewportDraw wd, ObjectId entid, DrawType type, Point3d? imageGripPoint, int gripSizeInPixels)
        {
            Point3dCollection gripInner;
            Point3dCollection gripOuter;

            GripGeometryClass.GripTriangleDown(wd, entid, gripSizeInPixels, GripPoint, out gripOuter, out gripInner);

            // Fill pass first in the current color; the outline pass that follows is drawn over
            // it, so swapping the order would hide the border under the fill.
            wd.SubEntityTraits.FillType = FillType.FillAlways;
            wd.Geometry.Polygon(gripOuter);
            wd.Geometry.Polygon(gripInner);

            wd.SubEntityTraits.FillType = FillType.FillNever;
            wd.SubEntityTraits.TrueColor = ConstantClass.BorderColor;
            wd.Geometry.Polygon(gripOuter);
            wd.Geometry.Polygon(gripInner);
            // The collections come from the helper through out parameters and are disposed here,
            // after both passes have used them.
            gripOuter?.Dispose();
            gripInner?.Dispose();
            return true;
        }
    }

    /// <summary>
    /// Grip at the end marker; its menu covers editing, adding and deleting markers, reflecting the
    /// axis, Marker0 visibility, double-sided markers and the Type1 marker style.
    /// </summary>
    class AxisLineMarker1ContextMenuGrip : AxisMarkerSelectGrip
    {
        public AxisLineMarker1ContextMenuGrip(Polyline pline,
           Point3d point,
           GripTypeEnum type = GripTypeEnum.None)
            : base(pline, point, type)
        { }

        /// <summary>
        /// If the polyline carries no axis XData, DefaultProcessing is returned so the grip keeps
        /// its normal behaviour. Otherwise the menu state comes from the axis read here, and the
        /// handlers read the XData again when they run.
        /// </summary>
        public override ReturnValue OnHotGrip(ObjectId entid, Context contextFlags)
        {
            if (!XDataClass.XDataRead<AxisLineClass>(entid, out AxisLineClass axis))
                return ReturnValue.DefaultProcessing;
            var cm = new ContextMenuStrip();
            // Selecting the first item on open puts keyboard focus on the edit entry.
            cm.Opened += (sender, args) => { cm.Items[0].Select(); };
            cm.MouseLeave += ContextMenuHelper.MouseLeaveHandler;
            var item_editmarker = new ToolStripMenuItem { Text = MainClass.lang.Common.EditMenu };
            item_editmarker.Click += item_editmarker_click;
            cm.Items.Add(item_editmarker);
            var item_addmarker = new ToolStripMenuItem { Text = MainClass.lang.Axis.AddMarker };
            item_addmarker.Click += item_addmarker_click;
            // Add is disabled once Marker3 is on, because the add handler has only the Marker2 and
            // Marker3 slots to fill.
            if (axis.Marker3) item_addmarker.Enabled = false;
            cm.Items.Add(item_addmarker);
            var item_reflect = new ToolStripMenuItem { Text = MainClass.lang.Axis.Reflect };
            item_reflect.Click += item_reflect_click;
            cm.Items.Add(item_reflect);
            cm.Items.Add(new ToolStripSeparator());
            // The Marker0 item and its separator appear only while Marker0 is off; the handler
            // toggles the flag, so from this menu it can only switch Marker0 on.
            if (!axis.Marker0)
            {
                var item_marker0visibility = new ToolStripMenuItem { Text = MainClass.lang.Axis.Marker0Show };
                item_marker0visibility.Click += item_marker0visibility_click;
                cm.Items.Add(item_marker0visibility);
                cm.Items.Add(new ToolStripSeparator());
            }
            // The check mark mirrors MarkersDblSide, and the click handler inverts it.
            var item_markerdblside = new ToolStripMenuItem { Text = MainClass.lang.Axis.MarkerDblSide, Checked = axis.MarkersDblSide };
            item_markerdblside.Click += item_markerdblside_click;
            cm.Items.Add(item_markerdblside);
            var item_deletemarker = new ToolStripMenuItem { Text = MainClass.lang.Axis.DeleteLastMarker };
            item_deletemarker.Click += item_deletemarker_click;
            // Delete is enabled only while Marker2 is on; the handler removes Marker3 first and
            // Marker2 only when Marker3 is already off.
            if (!axis.Marker2) item_deletemarker.Enabled = false;
            cm.Items.Add(item_deletemarker);
            var item_type = new ToolStripMenuItem { Text = MainClass.lang.Axis.MarkerType };
            var item_type1 = new ToolStripMenuItem { Text = MainClass.lang.Axis.Type1 };
            item_type1.Click += item_type1_click;
            // Type1 of 0 or 1 checks one of the two style items; any other value leaves both
            // unchecked.
            if (axis.Type1 == 0) item_type1.Checked = true;
            item_type.DropDownItems.Add(item_type1);
            var item_type2 = new ToolStripMenuItem { Text = MainClass.lang.Axis.Type2 };
            item_type2.Click += item_type2_click;
            if (axis.Type1 == 1) item_type2.Checked = true;
            item_type.DropDownItems.Add(item_type2);
            cm.Items.Add(item_type);
            // The menu opens at the screen cursor, and RetCancel is returned instead of
            // DefaultProcessing, so the menu takes the place of the default hot-grip action.
            cm.Show(System.Windows.Forms.Cursor.Position.X, System.Windows.Forms.Cursor.Position.Y);
            return ReturnValue.RetCancel;
        }
        /// <summary>
        /// Opens the end-side edit form on the axis instance just read, and writes that same
        /// instance back only on OK. The entity is regenerated even after Cancel.
        /// </summary>
        void item_editmarker_click(object sender, System.EventArgs e)
        {
            if (!XDataClass.XDataRead<AxisLineClass>(Polyline.ObjectId, out AxisLineClass axis))
            {
                return;
            }
            using (var f = new UI.Axis.FormAxisLineEditMarker1(AxisMarkerSideEnum.End, axis))
            {
                if (Autodesk.AutoCAD.ApplicationServices.Application.ShowModalDialog(f) == System.Windows.Forms.DialogResult.OK)
                {
                    XDataClass.XDataUpdate(Polyline.ObjectId, axis);
                }
            }
            Autodesk.AutoCAD.Internal.Utils.RegenEntity(Polyline.ObjectId);
        }

        /// <summary>
        /// Reverses the polyline so that its begin and end swap, then mirrors the side-dependent
        /// data. Marker0Side flips Left and Rigth only while Marker0 is shown. Both IzlomBegAngle
        /// and IzlomEndAngle are negated, so 30 becomes -30. The geometry is committed before the
        /// XData is updated.
        /// </summary>
        void item_reflect_click(object sender, System.EventArgs e)
        {
            if (XDataClass.XDataRead<AxisLineClass>(Polyline.ObjectId, out AxisLineClass axis))
            {
                // The document lock is needed because the click arrives from a WinForms menu,
                // outside a command. The GetObject arguments open the polyline for write even if
                // it lies on a locked layer, and reject an erased object.
                using (Autodesk.AutoCAD.ApplicationServices.Core.Application.DocumentManager.MdiActiveDocument.LockDocument())
                using (var tr = Polyline.Database.TransactionManager.StartOpenCloseTransaction())
                {
                    var polyline = tr.GetObject(Polyline.ObjectId, OpenMode.ForWrite, false, true) as Polyline;
                    polyline.ReverseCurve();
                    tr.Commit();
                }
                if (axis.Marker0)
                {
                    axis.Marker0Side = axis.Marker0Side == OrientationSideEnum.Left ? OrientationSideEnum.Rigth : OrientationSideEnum.Left;
                }
                axis.IzlomBegAngle *= -1;
                axis.IzlomEndAngle *= -1;
                XDataClass.XDataUpdate(Polyline.ObjectId, axis);
                Autodesk.AutoCAD.Internal.Utils.RegenEntity(Polyline.ObjectId);
            }
        }
        /// <summary>
        /// Inverts MarkersDblSide. The regen runs even when no axis XData was found.
        /// </summary>
        void item_markerdblside_click(object sender, System.EventArgs e)
        {
            if (XDataClass.XDataRead<AxisLineClass>(Polyline.ObjectId, out AxisLineClass axis))
            {
                axis.MarkersDblSide = !axis.MarkersDblSide;
                XDataClass.XDataUpdate(Polyline.ObjectId, axis);
            }
            Autodesk.AutoCAD.Internal.Utils.RegenEntity(Polyline.ObjectId);
        }

        /// <summary>
        /// Sets Marker0 on the read copy. When Text0 is empty, the text form opens first, and if
        /// the user cancels, nothing is written, so the stored Marker0 stays off. A non-empty Text0
        /// is stored straight away.
        /// </summary>
        void item_marker0visibility_click(object sender, System.EventArgs e)
        {
            if (XDataClass.XDataRead<AxisLineClass>(Polyline.ObjectId, out AxisLineClass axis))
            {
                axis.Marker0 = !axis.Marker0;
                if (axis.Text0.IsEmpty)
                {
                    using (var f = new UI.Axis.FormAxisLineEditMarker(axis.Text0, true))
                    {
                        if (Autodesk.AutoCAD.ApplicationServices.Application.ShowModalDialog(f) == System.Windows.Forms.DialogResult.OK)
                        {
                            XDataClass.XDataUpdate(Polyline.ObjectId, axis);
                        }
                    }
                }
                else
                {
                    XDataClass.XDataUpdate(Polyline.ObjectId, axis);
                }

            }
            Autodesk.AutoCAD.Internal.Utils.RegenEntity(Polyline.ObjectId);
        }
        /// <summary>
        /// Removes the highest marker present: Marker3 if it is on, else Marker2. When both are off
        /// the flags stay as they are, but the XData is still rewritten.
        /// </summary>
        void item_deletemarker_click(object sender, System.EventArgs e)
        {
            if (XDataClass.XDataRead<AxisLineClass>(Polyline.ObjectId, out AxisLineClass axis))
            {
                if (axis.Marker3) axis.Marker3 = false;
                else if (axis.Marker2) axis.Marker2 = false;
                XDataClass.XDataUpdate(Polyline.ObjectId, axis);
            }
            Autodesk.AutoCAD.Internal.Utils.RegenEntity(Polyline.ObjectId);
        }
        /// <summary>
        /// Fills the first free slot, Marker2 before Marker3. A slot whose text is empty opens the
        /// text form, and Cancel leaves the stored flag unchanged. When both slots are already on,
        /// only the regen runs.
        /// </summary>
        void item_addmarker_click(object sender, System.EventArgs e)
        {
            if (!XDataClass.XDataRead<AxisLineClass>(Polyline.ObjectId, out AxisLineClass axis))
            {
                return;
            }
            if (!axis.Marker2)
            {
                axis.Marker2 = true;
                if (axis.Text2.IsEmpty)
                {
                    using (var f = new UI.Axis.FormAxisLineEditMarker(axis.Text2, true))
                    {
                        if (Autodesk.AutoCAD.ApplicationServices.Application.ShowModalDialog(f) == System.Windows.Forms.DialogResult.OK)
                        {
                            XDataClass.XDataUpdate(Polyline.ObjectId, axis);
                        }
                    }
                }
                else
                {
                    XDataClass.XDataUpdate(Polyline.ObjectId, axis);
                }
            }
            else if (!axis.Marker3)
            {
                axis.Marker3 = true;
                if (axis.Text3.IsEmpty)
                {
                    using (var f = new UI.Axis.FormAxisLineEditMarker(axis.Text3, true))
                    {
                        if (Autodesk.AutoCAD.ApplicationServices.Application.ShowModalDialog(f) == System.Windows.Forms.DialogResult.OK)
                        {
                            XDataClass.XDataUpdate(Polyline.ObjectId, axis);
                        }
                    }
                }
                else
                {
                    XDataClass.XDataUpdate(Polyline, axis);
                }
            }
            Autodesk.AutoCAD.Internal.Utils.RegenEntity(Polyline.ObjectId);
        }
        /// <summary>
        /// Stores 0 in Type1, the style field for this marker. The begin-marker grip writes the
        /// same field, so a style chosen at either end shows as checked in both menus.
        /// </summary>
        void item_type1_click(object sender, System.EventArgs e)
        {
            if (XDataClass.XDataRead<AxisLineClass>(Polyline.ObjectId, out AxisLineClass axis))
            {
                axis.Type1 = 0;
                XDataClass.XDataUpdate(Polyline.ObjectId, axis);
            }
            Autodesk.AutoCAD.Internal.Utils.RegenEntity(Polyline.ObjectId);
        }
        /// <summary>
        /// Stores 1 in Type1, the other of the two styles listed in the menu.
        /// </summary>
        void item_type2_click(object sender, System.EventArgs e)
        {
            if (XDataClass.XDataRead<AxisLineClass>(Polyline.ObjectId, out AxisLineClass axis))
            {
                axis.Type1 = 1;
                XDataClass.XDataUpdate(Polyline.ObjectId, axis);
            }
            Autodesk.AutoCAD.Internal.Utils.RegenEntity(Polyline.ObjectId);
        }
    }

    /// <summary>
    /// Grip at the begin marker, with a reduced menu: only edit and the shared Type1 style choice.
    /// </summary>
    class AxisLineMarker1BegSelectGrip : AxisMarkerSelectGrip
    {
        public AxisLineMarker1BegSelectGrip(Polyline pline,
           Point3d point,
           GripTypeEnum type = GripTypeEnum.None)
            : base(pline, point, type)
        { }

        /// <summary>
        /// Same menu pattern as the end grip: no axis XData gives DefaultProcessing, otherwise the
        /// menu shows at the cursor and RetCancel is returned.
        /// </summary>
        public override ReturnValue OnHotGrip(ObjectId entid, Context contextFlags)
        {
            if (!XDataClass.XDataRead<AxisLineClass>(entid, out AxisLineClass axis))
                return ReturnValue.DefaultProcessing;
            var cm = new ContextMenuStrip();
            cm.Opened += (sender, args) => { cm.Items[0].Select(); };
            cm.MouseLeave += ContextMenuHelper.MouseLeaveHandler;
            var item_editmarker = new ToolStripMenuItem { Text = MainClass.lang.Common.EditMenu };
            item_editmarker.Click += item_editmarker_click;
            cm.Items.Add(item_editmarker);
            var item_type = new ToolStripMenuItem { Text = MainClass.lang.Axis.MarkerType };
            var item_type1 = new ToolStripMenuItem { Text = MainClass.lang.Axis.Type1 };
            item_type1.Click += item_type1_click;
            // The check marks read Type1, the same field the end-marker grip shows, so both menus
            // reflect one stored style.
            if (axis.Type1 == 0) item_type1.Checked = true;
            item_type.DropDownItems.Add(item_type1);
            var item_type2 = new ToolStripMenuItem { Text = MainClass.lang.Axis.Type2 };
            item_type2.Click += item_type2_click;
            if (axis.Type1 == 1) item_type2.Checked = true;
            item_type.DropDownItems.Add(item_type2);
            cm.Items.Add(item_type);
            cm.Show(System.Windows.Forms.Cursor.Position.X, System.Windows.Forms.Cursor.Position.Y);
            return ReturnValue.RetCancel;
        }
        /// <summary>
        /// Opens the same edit form as the end grip, but for the Begin side. The XData is written
        /// on OK, and the regen runs in either case.
        /// </summary>
        void item_editmarker_click(object sender, System.EventArgs e)
        {
            if (!XDataClass.XDataRead<AxisLineClass>(Polyline.ObjectId, out AxisLineClass axis))
            {
                return;
            }
            using (var f = new UI.Axis.FormAxisLineEditMarker1(AxisMarkerSideEnum.Begin, axis))
            {
                if (Autodesk.AutoCAD.ApplicationServices.Application.ShowModalDialog(f) == System.Windows.Forms.DialogResult.OK)
                {
                    XDataClass.XDataUpdate(Polyline.ObjectId, axis);
                }
            }
            Autodesk.AutoCAD.Internal.Utils.RegenEntity(Polyline.ObjectId);
        }
        /// <summary>
        /// Type1 is shared with the end-marker grip, so this changes the style seen from both ends.
        /// </summary>
        void item_type1_click(object sender, System.EventArgs e)
        {
            if (XDataClass.XDataRead<AxisLineClass>(Polyline.ObjectId, out AxisLineClass axis))
            {
                axis.Type1 = 0;
                XDataClass.XDataUpdate(Polyline.ObjectId, axis);
            }
            Autodesk.AutoCAD.Internal.Utils.RegenEntity(Polyline.ObjectId);
        }
        /// <summary>
        /// Stores 1 in Type1, the other of the two styles in the menu.
        /// </summary>
        void item_type2_click(object sender, System.EventArgs e)
        {
            if (XDataClass.XDataRead<AxisLineClass>(Polyline.ObjectId, out AxisLineClass axis))
            {
                axis.Type1 = 1;
                XDataClass.XDataUpdate(Polyline.ObjectId, axis);
            }
            Autodesk.AutoCAD.Internal.Utils.RegenEntity(Polyline.ObjectId);
        }
    }
    /// <summary>
    /// Grip for Marker2; its handlers change only Marker2, Marker3, Text2, Text3 and the Type2
    /// style, and never Type1.
    /// </summary>
    class AxisLineMarker2ContextMenuGrip : AxisMarkerSelectGrip
    {
        public AxisLineMarker2ContextMenuGrip(Polyline pline,
           Point3d point,
           GripTypeEnum type = GripTypeEnum.None)
            : base(pline, point, type)
        { }

        /// <summary>
        /// Add is disabled while Marker3 is on. Delete is listed only while Marker3 is off, so
        /// Marker2 can be removed here only when no Marker3 follows it.
        /// </summary>
        public override ReturnValue OnHotGrip(ObjectId entid, Context contextFlags)
        {
            if (!XDataClass.XDataRead<AxisLineClass>(entid, out AxisLineClass axis))
                return ReturnValue.DefaultProcessing;
            var cm = new ContextMenuStrip();
            cm.Opened += (sender, args) => { cm.Items[0].Select(); };
            cm.MouseLeave += ContextMenuHelper.MouseLeaveHandler;
            var item_editmarker = new ToolStripMenuItem { Text = MainClass.lang.Common.EditMenu };
            item_editmarker.Click += item_editmarker_click;
            cm.Items.Add(item_editmarker);
            var item_addmarker = new ToolStripMenuItem { Text = MainClass.lang.Axis.AddMarker };
            item_addmarker.Click += item_addmarker_click;
            if (axis.Marker3) item_addmarker.Enabled = false;
            cm.Items.Add(item_addmarker);
            var item_type = new ToolStripMenuItem { Text = MainClass.lang.Axis.MarkerType };
            var item_type1 = new ToolStripMenuItem { Text = MainClass.lang.Axis.Type1 };
            item_type1.Click += item_type1_click;
            // The check marks read Type2 here, unlike the Marker1 grips, which read Type1.
            if (axis.Type2 == 0) item_type1.Checked = true;
            item_type.DropDownItems.Add(item_type1);
            var item_type2 = new ToolStripMenuItem { Text = MainClass.lang.Axis.Type2 };
            item_type2.Click += item_type2_click;
            if (axis.Type2 == 1) item_type2.Checked = true;
            item_type.DropDownItems.Add(item_type2);
            cm.Items.Add(item_type);
            if (!axis.Marker3)
            {
                var item_markerdelete = new ToolStripMenuItem { Text = MainClass.lang.Axis.DeleteMarker };
                item_markerdelete.Click += item_markerdelete_click;
                cm.Items.Add(item_markerdelete);
            }
            cm.Show(System.Windows.Forms.Cursor.Position.X, System.Windows.Forms.Cursor.Position.Y);
            return ReturnValue.RetCancel;
        }

        /// <summary>
        /// Adds only Marker3, since this grip exists for Marker2. An empty Text3 opens the text
        /// form, and Cancel leaves the stored flag off.
        /// </summary>
        void item_addmarker_click(object sender, System.EventArgs e)
        {
            if (!XDataClass.XDataRead<AxisLineClass>(Polyline.ObjectId, out AxisLineClass axis))
            {
                return;
            }
            if (!axis.Marker3)
            {
                axis.Marker3 = true;
                if (axis.Text3.IsEmpty)
                {
                    using (var f = new UI.Axis.FormAxisLineEditMarker(axis.Text3, true))
                    {
                        if (Autodesk.AutoCAD.ApplicationServices.Application.ShowModalDialog(f) == System.Windows.Forms.DialogResult.OK)
                        {
                            XDataClass.XDataUpdate(Polyline.ObjectId, axis);
                        }
                    }
                }
                else
                {
                    XDataClass.XDataUpdate(Polyline, axis);
                }
            }
            Autodesk.AutoCAD.Internal.Utils.RegenEntity(Polyline.ObjectId);
        }
        /// <summary>
        /// Edits Text2 through the text form with false as its second argument, where the add
        /// handlers pass true. The XData is written on OK, and the regen runs either way.
        /// </summary>
        void item_editmarker_click(object sender, System.EventArgs e)
        {
            if (!XDataClass.XDataRead<AxisLineClass>(Polyline.ObjectId, out AxisLineClass axis))
            {
                return;
            }
            using (var f = new UI.Axis.FormAxisLineEditMarker(axis.Text2, false))
            {
                if (Autodesk.AutoCAD.ApplicationServices.Application.ShowModalDialog(f) == System.Windows.Forms.DialogResult.OK)
                {
                    XDataClass.XDataUpdate(Polyline.ObjectId, axis);
                }
            }
            Autodesk.AutoCAD.Internal.Utils.RegenEntity(Polyline.ObjectId);
        }
        /// <summary>
        /// Stores 0 in Type2, which leaves the Type1 style of the begin and end markers unchanged.
        /// </summary>
        void item_type1_click(object sender, System.EventArgs e)
        {
            if (XDataClass.XDataRead<AxisLineClass>(Polyline.ObjectId, out AxisLineClass axis))
            {
                axis.Type2 = 0;
                XDataClass.XDataUpdate(Polyline.ObjectId, axis);
            }
            Autodesk.AutoCAD.Internal.Utils.RegenEntity(Polyline.ObjectId);
        }
        /// <summary>
        /// Stores 1 in Type2, the other of the two styles offered in this menu.
        /// </summary>
        void item_type2_click(object sender, System.EventArgs e)
        {
            if (XDataClass.XDataRead<AxisLineClass>(Polyline.ObjectId, out AxisLineClass axis))
            {
                axis.Type2 = 1;
                XDataClass.XDataUpdate(Polyline.ObjectId, axis);
            }
            Autodesk.AutoCAD.Internal.Utils.RegenEntity(Polyline.ObjectId);
        }
        /// <summary>
        /// Clears only Marker2. The menu offers this item only while Marker3 is off, so removing it
        /// keeps the markers filled in order.
        /// </summary>
        void item_markerdelete_click(object sender, System.EventArgs e)
        {
            if (XDataClass.XDataRead<AxisLineClass>(Polyline.ObjectId, out AxisLineClass axis))
            {
                axis.Marker2 = false;
                XDataClass.XDataUpdate(Polyline.ObjectId, axis);
            }
            Autodesk.AutoCAD.Internal.Utils.RegenEntity(Polyline.ObjectId);
        }
    }
}
