/*
 * A grip for the arc axis marker the code calls Marker3. It opens a context menu that sets the
 * marker type or removes the marker, and it stores the choice in the polyline's extended data.
 * OnHotGrip reads the settings from the clicked polyline, keeps the polyline in the pline field
 * and shows the menu. Each handler reopens that polyline by its id, changes one value and writes
 * the data back. Unlike the Marker0 grip, this menu has no reflect entry, and its delete entry is
 * added without any flag check.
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
    public class AxisArcMarker3SelectGripClass : AxisArcGripClass
    {
        /// <summary>
        /// Polyline from the last OnHotGrip call. The type and delete handlers act on its ObjectId,
        /// so they need that call to have run on this instance.
        /// </summary>
        private Polyline pline;

        public AxisArcMarker3SelectGripClass(Point3d _point, GripTypeEnum _type = GripTypeEnum.None) : base(_point, _type)
        {
            GripPoint = _point;
            PointType = _type;
        }


        public override GripData.ReturnValue OnHotGrip(ObjectId _entid, GripData.Context contextFlags)
        {
            LanguageClass  lcl= new LanguageClass();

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
                pline = (Polyline) _ent;
                AxisArcClass _axis = new AxisArcClass();
                // Without a successful read no menu is shown, and the grip just returns to warm.
                if (XDataClass.XDataRead(pline, out _axis))
                {
                    ContextMenuStrip cms = new ContextMenuStrip();
                    var item1 = new ToolStripMenuItem();
                    item1.Text = lcl.Axis.MarkerType;

                    var item13 = new ToolStripMenuItem();
                    item13.Text = lcl.Axis.Type1;
                    item13.Click += item_type1_click;
                    // Type3 value 0 checks the first type entry and 1 checks the second. Other
                    // values leave both unchecked.
                    if (_axis.Type3 == 0)
                    {
                        item13.Checked = true;
                    }

                    item1.DropDownItems.Add(item13);

                    var item14 = new ToolStripMenuItem();
                    item14.Text = lcl.Axis.Type2;
                    item14.Click += item_type2_click;
                    if (_axis.Type3 == 1)
                    {
                        item14.Checked = true;
                    }

                    item1.DropDownItems.Add(item14);


                    cms.Items.Add(item1);

                    // Added without checking Marker3, so the delete entry appears even when the
                    // marker is already off.
                    var item3 = new ToolStripMenuItem();
                    item3.Text = lcl.Axis.DeleteMarker;
                    item3.Click += item_markerdelete_click;
                    cms.Items.Add(item3);

                    Document _doc = Application.DocumentManager.MdiActiveDocument;
                    // Places the menu as the Marker0 grip does: grip point to viewport screen
                    // coordinates, then offset by the window location plus fixed offsets. For
                    // example, a window at (0, 0) moves a screen point (50, 60) to (65, 98).
                    System.Windows.Point _p = _doc.Editor.PointToScreen(GripPoint,Convert.ToInt16(Application.GetSystemVariable("CVPORT")));
                    _p.Offset(_doc.Window.DeviceIndependentLocation.X + 15, _doc.Window.DeviceIndependentLocation.Y + 38);

                    cms.Show(Convert.ToInt32(_p.X), Convert.ToInt32(_p.Y));
                    var x = Convert.ToInt32(_p.X);
                    var y = Convert.ToInt32(_p.Y);
                    cms.Show(new Point(x, y));
                }
            }


            // Returning GripHotToWarm ends the hot state without dragging the grip.
            return GripData.ReturnValue.GripHotToWarm;
        }

        public override bool ViewportDraw(ViewportDraw _wd, ObjectId _entid, GripData.DrawType _type,
            Point3d? _imageGripPoint, int _gripSizeInPixels)
        {
            var points = new Point3dCollection();
            var border1 = new Point3dCollection();
            // Draws the same filled, outlined downward triangle as the Marker0 grip, so both
            // markers' grips look alike.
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

        private void item_type1_click(object sender, EventArgs e)
        {
            var axGrid = new AxisArcClass();
            var doc = Application.DocumentManager.MdiActiveDocument;
            Database _db = doc.Database;
            Editor _ed = doc.Editor;
            // Locking is needed because the handler runs from a menu click, outside any command.
            using (DocumentLock docloc = doc.LockDocument())
            {
                using (OpenCloseTransaction acTrans = new OpenCloseTransaction())
                {
                    var polSel = (Polyline) acTrans.GetObject(pline.ObjectId, OpenMode.ForWrite);
                    if (XDataClass.IsEntHasXData(pline, XDataClass.XDataKeyAxisArc) && XDataClass.XDataRead(polSel, out axGrid))
                    {
                        // 0 is the value that shows the first type entry checked.
                        axGrid.Type3 = 0;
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
                    var polSel = (Polyline) acTrans.GetObject(pline.ObjectId, OpenMode.ForWrite);
                    if (XDataClass.IsEntHasXData(polSel, XDataClass.XDataKeyAxisArc) && XDataClass.XDataRead(polSel, out axGrid))
                    {
                        // 1 is the value that shows the second type entry checked.
                        axGrid.Type3 = 1;
                        XDataClass.XDataUpdate(ref polSel, axGrid);
                    }

                    // Фиксируем транзакции,
                    acTrans.Commit();
                }
            }
        }

        private void item_markerdelete_click(object sender, EventArgs e)
        {
            var axGrid = new AxisArcClass();
            var doc = Application.DocumentManager.MdiActiveDocument;
            Database _db = doc.Database;
            Editor _ed = doc.Editor;
            using (DocumentLock docloc = doc.LockDocument())
            {
                using (OpenCloseTransaction acTrans = new OpenCloseTransaction())
                {
                    Polyline polSel = (Polyline)acTrans.GetObject(pline.ObjectId, OpenMode.ForWrite);
                    if (XDataClass.IsEntHasXData(polSel, XDataClass.XDataKeyAxisArc) && XDataClass.XDataRead(polSel, out axGrid))
                    {
                        // Only the flag is cleared. The polyline and its other settings stay
                        // unchanged.
                        axGrid.Marker3 = false;
                        XDataClass.XDataUpdate(ref polSel, axGrid);
                    }

                    // Фиксируем транзакции,
                    acTrans.Commit();
                }
            }
        }
    }
}
