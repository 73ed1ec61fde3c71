/*
 * A grip on an arc axis polyline that, when clicked, shows a context menu for the marker the code
 * calls Marker0 and edits that marker's settings in the polyline's extended data. OnHotGrip opens
 * the clicked entity and stores it in the pline field. It then reads the axis settings and builds
 * the menu entries from them. The click handlers later reopen the same polyline by that stored id,
 * change one setting and write the data back, so they rely on OnHotGrip having run first on this
 * grip instance. ViewportDraw paints the grip as a filled, outlined downward triangle.
 */
using System;
using System.Drawing;
using Autodesk.AutoCAD.ApplicationServices;
using Autodesk.AutoCAD.Colors;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.EditorInput;
using Autodesk.AutoCAD.Geometry;
using Autodesk.AutoCAD.GraphicsInterface;
using Autodesk.AutoCAD.Runtime;
using SPDS.NET.Language;
using ContextMenuStrip = System.Windows.Forms.ContextMenuStrip;
using Editor = Autodesk.AutoCAD.EditorInput.Editor;
using Polyline = Autodesk.AutoCAD.DatabaseServices.Polyline;
using ToolStripItem = System.Windows.Forms.ToolStripItem;
using ToolStripMenuItem = System.Windows.Forms.ToolStripMenuItem;

namespace SPDS.NET.Entities
{
    public class AxisArcMarker0SelectGripClass : AxisArcGripClass
    {
        /// <summary>
        /// Polyline from the last OnHotGrip call on this grip. Every menu handler reopens the
        /// entity through its ObjectId.
        /// </summary>
        private Polyline pline;

        public AxisArcMarker0SelectGripClass(Point3d _point, GripTypeEnum _type = GripTypeEnum.None) : base(_point, _type)
        {
            // Position and type read later by ViewportDraw and by the menu placement.
            GripPoint = _point;
            PointType = _type;
        }


        public override GripData.ReturnValue OnHotGrip(ObjectId _entid, GripData.Context contextFlags)
        {
            LanguageClass lcl = new LanguageClass();

            Entity _ent;

            Database _db = Application.DocumentManager.MdiActiveDocument.Database;
            using (OpenCloseTransaction _trans = new OpenCloseTransaction())
            {
                // openErased is false, so an erased entity is not returned here.
                _ent = (Entity)_trans.GetObject(_entid, OpenMode.ForWrite, false);

                _trans.Commit();
            }
            if (_ent is Polyline)
            {
                pline = (Polyline)_ent;
                AxisArcClass _axis = new AxisArcClass();
                // The menu is built and shown only when the axis settings read successfully.
                // Otherwise nothing appears and the grip still goes warm.
                if (XDataClass.XDataRead(pline, out _axis))
                {
                    ContextMenuStrip cms = new ContextMenuStrip();

                    // Reflect and hide are offered only while Marker0 is on. The marker-type
                    // submenu is always added.
                    if (_axis.Marker0)
                    {
                        var item0 = new ToolStripMenuItem();
                        item0.Text = lcl.Axis.ReflectMarker0;
                        item0.Click += item_reflect_click;
                        cms.Items.Add(item0);
                    }


                    var item1 = new ToolStripMenuItem();
                    item1.Text = lcl.Axis.MarkerType;

                    var item13 = new ToolStripMenuItem();
                    item13.Text = lcl.Axis.Type1;
                    item13.Click += item_type1_click;
                    // Type0 value 0 checks the first type entry and 1 checks the second. Any other
                    // value leaves both unchecked.
                    if (_axis.Type0 == 0)
                    {
                        item13.Checked = true;
                    }

                    item1.DropDownItems.Add(item13);

                    var item14 = new ToolStripMenuItem();
                    item14.Text = lcl.Axis.Type2;
                    item14.Click += item_type2_click;
                    if (_axis.Type0 == 1)
                    {
                        item14.Checked = true;
                    }

                    item1.DropDownItems.Add(item14);


                    cms.Items.Add(item1);

                    if (_axis.Marker0)
                    {
                        var item2 = new ToolStripMenuItem();
                        item2.Text = lcl.Axis.Marker0Hide;
                        item2.Click += item_hide_click;
                        cms.Items.Add(item2);
                    }

                    Document _doc = Application.DocumentManager.MdiActiveDocument;
                    // Converts the grip's world point to screen coordinates in the current
                    // viewport, taken from CVPORT. It then shifts the point by the document
                    // window's location plus fixed offsets. For example, a point at (100, 200) in
                    // a window located at (10, 20) becomes (125, 258).
                    System.Windows.Point _p = _doc.Editor.PointToScreen(GripPoint, Convert.ToInt16(Application.GetSystemVariable("CVPORT")));
                    _p.Offset(_doc.Window.DeviceIndependentLocation.X + 15, _doc.Window.DeviceIndependentLocation.Y + 38);

                    cms.Show(Convert.ToInt32(_p.X), Convert.ToInt32(_p.Y));
                    var x = Convert.ToInt32(_p.X);
                    var y = Convert.ToInt32(_p.Y);
                    cms.Show(new Point(x, y));
                }
            }


            // Returning GripHotToWarm takes the grip out of the hot state instead of starting an
            // edit of the grip point.
            return GripData.ReturnValue.GripHotToWarm;
        }

        public override bool ViewportDraw(ViewportDraw _wd, ObjectId _entid, GripData.DrawType _type,
            Point3d? _imageGripPoint, int _gripSizeInPixels)
        {
            var points = new Point3dCollection();
            var border1 = new Point3dCollection();
            // Builds the triangle and a second border polygon sized from the grip's pixel size.
            // Both are drawn filled in the current colour, then drawn again unfilled in
            // BorderColor to give an outline.
            GripGeometryClass.GripTriangleDown(_wd, _entid, _gripSizeInPixels, GripPoint, out points, out border1, 0d);
            _wd.SubEntityTraits.FillType = FillType.FillAlways;
            _wd.Geometry.Polygon(points);
            _wd.Geometry.Polygon(border1);
            _wd.SubEntityTraits.FillType = FillType.FillNever;
            _wd.SubEntityTraits.TrueColor = ConstantClass.BorderColor;
            _wd.Geometry.Polygon(points);
            _wd.Geometry.Polygon(border1);
            return true;
        }

        private void item_hide_click(object sender, EventArgs e)
        {
            var axGrid = new AxisArcClass();
            var doc = Application.DocumentManager.MdiActiveDocument;
            Database _db = doc.Database;
            Editor _ed = doc.Editor;
            // The handler runs from a menu click, not inside a command, so the document is locked
            // before the polyline is opened for write.
            using (DocumentLock docloc = doc.LockDocument())
            {
                using (OpenCloseTransaction acTrans = new OpenCloseTransaction())
                {
                    Polyline polSel = (Polyline)acTrans.GetObject(pline.ObjectId, OpenMode.ForWrite);
                    // The data changes only when the axis key is present and reads back. The
                    // transaction commits in either case, and with no change the object stays as
                    // it was.
                    if (XDataClass.IsEntHasXData(pline, XDataClass.XDataKeyAxisArc) && XDataClass.XDataRead(polSel, out axGrid))
                    {
                        // With Marker0 off, the reflect and hide entries are left out the next
                        // time this menu is built.
                        axGrid.Marker0 = false;
                        XDataClass.XDataUpdate(ref polSel, axGrid);
                    }

                    // Фиксируем транзакции,
                    acTrans.Commit();
                }
            }
        }

        private void item_type1_click(object sender, EventArgs e)
        {
            var axGrid = new AxisArcClass();
            var doc = Application.DocumentManager.MdiActiveDocument;
            Database _db = doc.Database;
            Editor _ed = doc.Editor;
            using (DocumentLock docloc = doc.LockDocument())
            {
                using (OpenCloseTransaction acTrans = new OpenCloseTransaction())
                {
                    var polSel = (Polyline)acTrans.GetObject(pline.ObjectId, OpenMode.ForWrite);
                    if (XDataClass.IsEntHasXData(pline, XDataClass.XDataKeyAxisArc) && XDataClass.XDataRead(polSel, out axGrid))
                    {
                        // 0 is the value that shows the first type entry checked.
                        axGrid.Type0 = 0;
                        XDataClass.XDataUpdate(ref polSel, axGrid);
                    }

                    // Фиксируем транзакции,
                    acTrans.Commit();
                }
            }
        }

        private void item_type2_click(object sender, EventArgs e)
        {
            var axGrid = new AxisArcClass();
            var doc = Application.DocumentManager.MdiActiveDocument;
            Database _db = doc.Database;
            Editor _ed = doc.Editor;
            using (DocumentLock docloc = doc.LockDocument())
            {
                using (OpenCloseTransaction acTrans = new OpenCloseTransaction())
                {
                    var polSel = (Polyline)acTrans.GetObject(pline.ObjectId, OpenMode.ForWrite);
                    if (XDataClass.IsEntHasXData(polSel, XDataClass.XDataKeyAxisArc) && XDataClass.XDataRead(polSel, out axGrid))
                    {
                        // 1 is the value that shows the second type entry checked.
                        axGrid.Type0 = 1;
                        XDataClass.XDataUpdate(ref polSel, axGrid);
                    }

                    // Фиксируем транзакции,
                    acTrans.Commit();
                }
            }
        }

        private void item_reflect_click(object sender, EventArgs e)
        {
            var axGrid = new AxisArcClass();
            var doc = Application.DocumentManager.MdiActiveDocument;
            Database _db = doc.Database;
            Editor _ed = doc.Editor;
            using (DocumentLock docloc = doc.LockDocument())
            {
                using (OpenCloseTransaction acTrans = new OpenCloseTransaction())
                {
                    var polSel = (Polyline)acTrans.GetObject(pline.ObjectId, OpenMode.ForWrite);
                    if (XDataClass.IsEntHasXData(polSel, XDataClass.XDataKeyAxisArc) && XDataClass.XDataRead(polSel, out axGrid))
                    {
                        // Left becomes Rigth. Rigth, or any other value, becomes Left.
                        if (axGrid.Marker0Side == OrientationSideEnum.Left)
                        {
                            axGrid.Marker0Side = OrientationSideEnum.Rigth;
                        }
                        else
                        {
                            axGrid.Marker0Side = OrientationSideEnum.Left;
                        }

                        XDataClass.XDataUpdate(ref polSel, axGrid);
                    }

                    // Фиксируем транзакции,
                    acTrans.Commit();
                }
            }
        }
    }
}
