/*
 * Lets the user pick the arrow style of a positional mark from a pop-up menu at the selection
 * grip. When the grip is made hot, the circle's mark data is read and a Windows Forms context menu
 * is built with one item per arrow style. The style currently in use is checked. The menu is
 * placed at the grip's screen position. Each click handler locks the document, reopens the circle
 * through the field c, sets ArrowType and writes the XData back. The handlers depend on OnHotGrip
 * having stored c first. ViewportDraw draws the grip as a triangle turned by the stored angle.
 */
using System;
using System.Windows;
using System.Windows.Forms;
using Autodesk.AutoCAD.ApplicationServices;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.EditorInput;
using Autodesk.AutoCAD.Geometry;
using Autodesk.AutoCAD.GraphicsInterface;
using Autodesk.AutoCAD.Runtime;
using SPDS.NET.Language;
using Application = Autodesk.AutoCAD.ApplicationServices.Core.Application;
using Point = System.Drawing.Point;

namespace SPDS.NET.Entities
{
    /// <summary>
    /// One instance serves both the hot-grip call and the later menu clicks. The circle remembered
    /// in c is the only link between them.
    /// </summary>
    public class PositionalMarkSelectionGripClass : PositionalMarkGripClass
    {
        /// <summary>
        /// Set once in the constructor. It is read only by ViewportDraw to orient the triangle
        /// grip.
        /// </summary>
        private double angle;
        /// <summary>
        /// Null until OnHotGrip finds a positional-mark circle. Every click handler reads
        /// c.ObjectId, so a handler only works after that call.
        /// </summary>
        private Circle c = null;

        /// <summary>
        /// Besides the base grip data, keeps the angle that the triangle drawing needs.
        /// </summary>
        public PositionalMarkSelectionGripClass(Point3d _point, double _angle, GripTypeEnum _type = GripTypeEnum.None)
            : base(_point, _type)
        {
            GripPoint = _point;
            PointType = _type;
            angle = _angle;
        }

        /// <summary>
        /// Builds and shows the menu, but changes nothing itself. Any change happens later, when
        /// the user clicks an item.
        /// </summary>
        public override GripData.ReturnValue OnHotGrip(ObjectId _entid, GripData.Context contextFlags)
        {
            LanguageClass FTsLanguage = new LanguageClass();
            Entity _ent;
            Database db = Application.DocumentManager.MdiActiveDocument.Database;
            using (OpenCloseTransaction _trans = new OpenCloseTransaction())
            {
                _ent = (Entity)_trans.GetObject(_entid, OpenMode.ForWrite);
                _trans.Commit();
            }
            if (_ent is Circle)
            {
                c = (Circle)_ent;
                PositionalMarkClass _markClass = new PositionalMarkClass();
                // If the mark data cannot be read, no menu appears and the grip simply turns warm.
                if (XDataClass.XDataRead(c, out _markClass))
                {
                    // Each item takes its text from the language class, is checked only when it
                    // equals the mark's current ArrowType, and is wired to the handler that sets
                    // that type. If ArrowType matches no item, none is checked.
                    ContextMenuStrip menu = new ContextMenuStrip();
                    ToolStripMenuItem item_halfarrow = new ToolStripMenuItem();
                    item_halfarrow.Text = FTsLanguage.PositionalMark.HalfArrow;
                    if (_markClass.ArrowType == ArrowEnum.HalfArrow)
                    {
                        item_halfarrow.Checked = true;
                    }
                    item_halfarrow.Click += new EventHandler(item_halfarrow_click);
                    menu.Items.Add(item_halfarrow);
                    ToolStripMenuItem item_point = new ToolStripMenuItem();
                    item_point.Text = FTsLanguage.PositionalMark.Point;
                    if (_markClass.ArrowType == ArrowEnum.Point)
                    {
                        item_point.Checked = true;
                    }
                    item_point.Click += new EventHandler(item_point_click);
                    menu.Items.Add(item_point);
                    ToolStripMenuItem item_resection = new ToolStripMenuItem();
                    item_resection.Text = FTsLanguage.PositionalMark.Resection;
                    if (_markClass.ArrowType == ArrowEnum.Resection)
                    {
                        item_resection.Checked = true;
                    }
                    item_resection.Click += new EventHandler(item_resection_click);
                    menu.Items.Add(item_resection);
                    ToolStripMenuItem item_angle = new ToolStripMenuItem();
                    item_angle.Text = FTsLanguage.PositionalMark.Angle;
                    if (_markClass.ArrowType == ArrowEnum.Angle)
                    {
                        item_angle.Checked = true;
                    }
                    item_angle.Click += new EventHandler(item_angle_click);
                    menu.Items.Add(item_angle);
                    ToolStripMenuItem item_arrow = new ToolStripMenuItem();
                    item_arrow.Text = FTsLanguage.PositionalMark.Arrow;
                    if (_markClass.ArrowType == ArrowEnum.Arrow)
                    {
                        item_arrow.Checked = true;
                    }
                    item_arrow.Click += new EventHandler(item_arrow_click);
                    menu.Items.Add(item_arrow);
                    ToolStripMenuItem item_openarrow = new ToolStripMenuItem();
                    item_openarrow.Text = FTsLanguage.PositionalMark.OpenArrow;
                    if (_markClass.ArrowType == ArrowEnum.OpenArrow)
                    {
                        item_openarrow.Checked = true;
                    }
                    item_openarrow.Click += new EventHandler(item_openarrow_click);
                    menu.Items.Add(item_openarrow);
                    ToolStripMenuItem item_closedarrow = new ToolStripMenuItem();
                    item_closedarrow.Text = FTsLanguage.PositionalMark.ClosedArrow;
                    // The menu item is named closedarrow, but it compares against and sets
                    // ArrowEnum.CloseArrow.
                    if (_markClass.ArrowType == ArrowEnum.CloseArrow)
                    {
                        item_closedarrow.Checked = true;
                    }
                    item_closedarrow.Click += new EventHandler(item_closedarrow_click);
                    menu.Items.Add(item_closedarrow);

                    // PointToScreen converts the grip's world point into screen coordinates for
                    // the viewport named by CVPORT. The result is then shifted by the drawing
                    // window's device-independent location plus fixed offsets, so the menu opens
                    // beside the grip.
                    Document dwg = Application.DocumentManager.MdiActiveDocument;
                    System.Windows.Point pPlotPoint = dwg.Editor.PointToScreen(GripPoint, (Int32)Convert.ToInt16(Application.GetSystemVariable("CVPORT")));
                    pPlotPoint.Offset(dwg.Window.DeviceIndependentLocation.X + 15, dwg.Window.DeviceIndependentLocation.Y + 38);
                    menu.Show(Convert.ToInt32(pPlotPoint.X), Convert.ToInt32(pPlotPoint.Y));
                    int X = Convert.ToInt32(pPlotPoint.X);
                    int Y = Convert.ToInt32(pPlotPoint.Y);
                    menu.Show(new Point(X, Y));
                }
            }
            // ContextMenuStrip.Show does not wait for a choice, so the grip turns warm right away,
            // before any item is clicked.
            return GripData.ReturnValue.GripHotToWarm;
        }

        /// <summary>
        /// Unlike the plus and minus grips, the outline from GripGeometryClass.GripTriangle is
        /// turned by the stored angle. It is drawn filled first and then bordered in
        /// ConstantClass.BorderColor.
        /// </summary>
        public override bool ViewportDraw(ViewportDraw _wd, ObjectId _entid, GripData.DrawType _type, Point3d? _imageGripPoint, Int32 _gripSizeInPixels)
        {
            Point3dCollection words = new Point3dCollection();
            words = GripGeometryClass.GripTriangle(_wd, _entid, _gripSizeInPixels, GripPoint, angle);
            _wd.SubEntityTraits.FillType = FillType.FillAlways;
            _wd.Geometry.Polygon(words);

            _wd.SubEntityTraits.FillType = FillType.FillNever;
            _wd.SubEntityTraits.TrueColor = ConstantClass.BorderColor;
            _wd.Geometry.Polygon(words);
            return true;
        }

        #region 方法

        /// <summary>
        /// Sets the mark's arrow to HalfArrow. All seven handlers follow the same steps: lock the
        /// document, reopen c for write, check and read the data, change ArrowType, write the data
        /// back, commit.
        /// </summary>
        private void item_halfarrow_click(object sender, EventArgs e)
        {
            PositionalMarkClass _markClass = new PositionalMarkClass();
            Document dwg = Application.DocumentManager.MdiActiveDocument;
            Database db = dwg.Database;
            Editor ed = dwg.Editor;
            // The click arrives from a Windows Forms event and not from inside a command, so the
            // document is locked before the database is written.
            using (DocumentLock doclock = dwg.LockDocument())
            {
                using (OpenCloseTransaction _trans = new OpenCloseTransaction())
                {
                    // The circle is opened again by its ObjectId in a new transaction, because the
                    // object OpenMode.ForWrite returned during OnHotGrip belongs to a transaction
                    // that has already ended.
                    Circle cc = (Circle)_trans.GetObject(c.ObjectId, OpenMode.ForWrite);
                    // Both the key check and the read must succeed. If the circle no longer
                    // carries positional-mark data, nothing is written.
                    if (XDataClass.IsEntHasXData(cc, XDataClass.XDataKeyPosMark) && XDataClass.XDataRead(cc, out _markClass))
                    {
                        _markClass.ArrowType = ArrowEnum.HalfArrow;
                        XDataClass.XDataUpdate(ref cc, _markClass);
                    }
                    // The transaction is committed whether or not the data was found; when it was
                    // not, there is nothing to save.
                    _trans.Commit();
                }
            }
        }

        /// <summary>
        /// Sets the mark's arrow to Point, with the same lock, reopen, read and update steps as the
        /// HalfArrow handler.
        /// </summary>
        private void item_point_click(object sender, EventArgs e)
        {
            PositionalMarkClass _markClass = new PositionalMarkClass();
            Document dwg = Application.DocumentManager.MdiActiveDocument;
            Database db = dwg.Database;
            Editor ed = dwg.Editor;
            using (DocumentLock doclock = dwg.LockDocument())
            {
                using (OpenCloseTransaction _trans = new OpenCloseTransaction())
                {
                    Circle cc = (Circle)_trans.GetObject(c.ObjectId, OpenMode.ForWrite);
                    if (XDataClass.IsEntHasXData(cc, XDataClass.XDataKeyPosMark) && XDataClass.XDataRead(cc, out _markClass))
                    {
                        _markClass.ArrowType = ArrowEnum.Point;
                        XDataClass.XDataUpdate(ref cc, _markClass);
                    }
                    _trans.Commit();
                }
            }
        }

        /// <summary>
        /// Sets the mark's arrow to Resection. As in the other handlers, it relies on c having been
        /// stored by OnHotGrip.
        /// </summary>
        private void item_resection_click(object sender, EventArgs e)
        {
            PositionalMarkClass _markClass = new PositionalMarkClass();
            Document dwg = Application.DocumentManager.MdiActiveDocument;
            Database db = dwg.Database;
            Editor ed = dwg.Editor;
            using (DocumentLock doclock = dwg.LockDocument())
            {
                using (OpenCloseTransaction _trans = new OpenCloseTransaction())
                {
                    Circle cc = (Circle)_trans.GetObject(c.ObjectId, OpenMode.ForWrite);
                    if (XDataClass.IsEntHasXData(cc, XDataClass.XDataKeyPosMark) && XDataClass.XDataRead(cc, out _markClass))
                    {
                        _markClass.ArrowType = ArrowEnum.Resection;
                        XDataClass.XDataUpdate(ref cc, _markClass);
                    }
                    _trans.Commit();
                }
            }
        }

        /// <summary>
        /// Sets the mark's arrow to Angle. If the positional-mark key is missing, it changes
        /// nothing.
        /// </summary>
        private void item_angle_click(object sender, EventArgs e)
        {
            PositionalMarkClass _markClass = new PositionalMarkClass();
            Document dwg = Application.DocumentManager.MdiActiveDocument;
            Database db = dwg.Database;
            Editor ed = dwg.Editor;
            using (DocumentLock doclock = dwg.LockDocument())
            {
                using (OpenCloseTransaction _trans = new OpenCloseTransaction())
                {
                    Circle cc = (Circle)_trans.GetObject(c.ObjectId, OpenMode.ForWrite);
                    if (XDataClass.IsEntHasXData(cc, XDataClass.XDataKeyPosMark) && XDataClass.XDataRead(cc, out _markClass))
                    {
                        _markClass.ArrowType = ArrowEnum.Angle;
                        XDataClass.XDataUpdate(ref cc, _markClass);
                    }
                    _trans.Commit();
                }
            }
        }

        /// <summary>
        /// Sets the mark's arrow to Arrow. Only ArrowType changes; the arrow offsets in Points are
        /// written back as they were read.
        /// </summary>
        private void item_arrow_click(object sender, EventArgs e)
        {
            PositionalMarkClass _markClass = new PositionalMarkClass();
            Document dwg = Application.DocumentManager.MdiActiveDocument;
            Database db = dwg.Database;
            Editor ed = dwg.Editor;
            using (DocumentLock doclock = dwg.LockDocument())
            {
                using (OpenCloseTransaction _trans = new OpenCloseTransaction())
                {
                    Circle cc = (Circle)_trans.GetObject(c.ObjectId, OpenMode.ForWrite);
                    if (XDataClass.IsEntHasXData(cc, XDataClass.XDataKeyPosMark) && XDataClass.XDataRead(cc, out _markClass))
                    {
                        _markClass.ArrowType = ArrowEnum.Arrow;
                        XDataClass.XDataUpdate(ref cc, _markClass);
                    }
                    _trans.Commit();
                }
            }
        }

        /// <summary>
        /// Sets the mark's arrow to OpenArrow, using the same locked, single-transaction update.
        /// </summary>
        private void item_openarrow_click(object sender, EventArgs e)
        {
            PositionalMarkClass _markClass = new PositionalMarkClass();
            Document dwg = Application.DocumentManager.MdiActiveDocument;
            Database db = dwg.Database;
            Editor ed = dwg.Editor;
            using (DocumentLock doclock = dwg.LockDocument())
            {
                using (OpenCloseTransaction _trans = new OpenCloseTransaction())
                {
                    Circle cc = (Circle)_trans.GetObject(c.ObjectId, OpenMode.ForWrite);
                    if (XDataClass.IsEntHasXData(cc, XDataClass.XDataKeyPosMark) && XDataClass.XDataRead(cc, out _markClass))
                    {
                        _markClass.ArrowType = ArrowEnum.OpenArrow;
                        XDataClass.XDataUpdate(ref cc, _markClass);
                    }
                    _trans.Commit();
                }
            }
        }

        /// <summary>
        /// Sets the mark's arrow to CloseArrow for the menu's closed-arrow item.
        /// </summary>
        private void item_closedarrow_click(object sender, EventArgs e)
        {
            PositionalMarkClass _markClass = new PositionalMarkClass();
            Document dwg = Application.DocumentManager.MdiActiveDocument;
            Database db = dwg.Database;
            Editor ed = dwg.Editor;
            using (DocumentLock doclock = dwg.LockDocument())
            {
                using (OpenCloseTransaction _trans = new OpenCloseTransaction())
                {
                    Circle cc = (Circle)_trans.GetObject(c.ObjectId, OpenMode.ForWrite);
                    if (XDataClass.IsEntHasXData(cc, XDataClass.XDataKeyPosMark) && XDataClass.XDataRead(cc, out _markClass))
                    {
                        _markClass.ArrowType = ArrowEnum.CloseArrow;
                        XDataClass.XDataUpdate(ref cc, _markClass);
                    }
                    _trans.Commit();
                }
            }
        }

        #endregion
    }
}
