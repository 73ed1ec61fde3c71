/*
 * Shows a menu of five numbered choices when the marker grip of a level mark polyline is made hot,
 * and writes the chosen number into the mark's XData as its ArrowHeight. OnHotGrip reads the
 * polyline, keeps it in the pline field and opens the menu at the grip's screen position. Each
 * click handler later reopens that same polyline by its ObjectId in a new transaction, rewrites
 * the XData and commits. ViewportDraw draws the grip as a downward triangle with a border.
 */
using Autodesk.AutoCAD.ApplicationServices;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.DatabaseServices.Filters;
using Autodesk.AutoCAD.EditorInput;
using Autodesk.AutoCAD.Geometry;
using Autodesk.AutoCAD.GraphicsInterface;
using System;
using System.Drawing;
using System.Windows.Forms;
using Application = Autodesk.AutoCAD.ApplicationServices.Core.Application;
using Point = System.Windows.Point;

namespace SPDS.NET.Entities
{
    public class LevelMarkMarkerSelectGripClass : LevelMarkGripClass
    {
        /// <summary>
        /// Set only by OnHotGrip when the hot entity is a polyline. The click handlers read its
        /// ObjectId, so OnHotGrip must have run on this grip instance before any menu item is
        /// clicked.
        /// </summary>
        private Polyline pline;
        /// <summary>
        /// GripPoint is where ViewportDraw places the triangle and also where OnHotGrip opens the
        /// menu.
        /// </summary>
        public LevelMarkMarkerSelectGripClass(Point3d _point, GripTypeEnum _type = GripTypeEnum.None) : base(_point, _type)
        {
            GripPoint = _point;
            PointType = _type;
        }

        /// <summary>
        /// Returns GripHotToWarm on every path, whether or not a menu was shown. The ArrowHeight
        /// change happens later, when a menu item is clicked, not inside this call.
        /// </summary>
        public override GripData.ReturnValue OnHotGrip(ObjectId _entid, GripData.Context contextFlags)
        {
            Entity ent;
            Database db = Application.DocumentManager.MdiActiveDocument.Database;
            using (var tr = new OpenCloseTransaction())
            {
                ent = tr.GetObject(_entid, OpenMode.ForWrite) as Entity;
                tr.Commit();
            }
            // An entity that is not a polyline, or whose level mark XData can't be read, gets no
            // menu. Only the success of the read matters here; the value read is not used.
            if (ent is Polyline)
            {
                pline = (Polyline)ent;
                LevelMarkClass levelMarkClass = new LevelMarkClass();
                if (XDataClass.XDataRead(pline, out levelMarkClass))
                {
                    // Each item's text is the number its handler writes: clicking "3" runs
                    // item_3_click, which sets ArrowHeight to 3.
                    ContextMenuStrip cms = new ContextMenuStrip();
                    ToolStripMenuItem item1 = new ToolStripMenuItem();
                    item1.Text = "1" ;
                    item1.Click += new EventHandler(item_1_click);
                    cms.Items.Add(item1);
                    ToolStripMenuItem item2 = new ToolStripMenuItem();
                    item2.Text = "2";
                    item2.Click += new EventHandler(item_2_click);
                    cms.Items.Add(item2);
                    ToolStripMenuItem item3 = new ToolStripMenuItem();
                    item3.Text = "3" ;
                    item3.Click += new EventHandler(item_3_click);
                    cms.Items.Add(item3);
                    ToolStripMenuItem item0 = new ToolStripMenuItem();
                    item0.Text = "4";
                    item0.Click += new EventHandler(item_4_click);
                    cms.Items.Add(item0);
                    ToolStripMenuItem item4 = new ToolStripMenuItem();
                    item4.Text = "5";
                    item4.Click += new EventHandler(item_5_click);
                    cms.Items.Add(item4);
                    Document doc = Application.DocumentManager.MdiActiveDocument;
                    // Converts the grip point to a screen point for the viewport whose number is
                    // held in the CVPORT system variable.
                    Point tst = doc.Editor.PointToScreen(GripPoint, Convert.ToInt16(Application.GetSystemVariable("CVPORT")));
                    // Shifts the point by the document window's device-independent location plus
                    // fixed offsets of 15 and 38 so the menu appears at the grip. Offset changes
                    // tst in place, because System.Windows.Point is a struct held in a local
                    // variable.
                    tst.Offset(doc.Window.DeviceIndependentLocation.X + 15, doc.Window.DeviceIndependentLocation.Y + 38);
                    // The menu takes integer coordinates, so Convert.ToInt32 rounds the doubles to
                    // the nearest integer, with halves going to the even neighbour (412.5 becomes
                    // 412).
                    cms.Show(Convert.ToInt32(tst.X), Convert.ToInt32(tst.Y));
                    int a = Convert.ToInt32(tst.X);
                    int b = Convert.ToInt32(tst.Y);
                    cms.Show(new System.Drawing.Point(a,b));
                }
            }
            return GripData.ReturnValue.GripHotToWarm;
        }

        /// <summary>
        /// GripTriangleDown fills pts and ptsBorder. Both shapes are drawn filled in the current
        /// trait color, then drawn again unfilled in ConstantClass.BorderColor as outlines. The
        /// method always returns true.
        /// </summary>
        public override bool ViewportDraw(ViewportDraw _wd, ObjectId _entid, GripData.DrawType _type, Point3d? _imageGripPoint, int _gripSizeInPixels)
        {
            Point3dCollection pts = new Point3dCollection();
            Point3dCollection ptsBorder = new Point3dCollection();
            GripGeometryClass.GripTriangleDown(_wd, _entid, _gripSizeInPixels, GripPoint, out pts, out ptsBorder);
            _wd.SubEntityTraits.FillType = FillType.FillAlways;
            _wd.Geometry.Polygon(pts);
            _wd.Geometry.Polygon(ptsBorder);
            // The fill type is switched off before the color changes, so the second pass adds only
            // edges over the filled shapes.
            _wd.SubEntityTraits.FillType = FillType.FillNever;
            _wd.SubEntityTraits.TrueColor = ConstantClass.BorderColor;
            _wd.Geometry.Polygon(pts);
            _wd.Geometry.Polygon(ptsBorder);
            return true;
        }

        /// <summary>
        /// Locks the document, because the click arrives from a WinForms menu event outside the
        /// grip call. It then reopens pline for write by its ObjectId. ArrowHeight 1 is written
        /// only if the polyline still has the level mark key and its XData reads successfully;
        /// otherwise the transaction commits with no change.
        /// </summary>
        void item_1_click(object sender, EventArgs e)
        {
            LevelMarkClass levelMarkClass = new LevelMarkClass();
            Document doc = Application.DocumentManager.MdiActiveDocument;
            Database db = doc.Database;
            Editor ed = doc.Editor;
            // The using blocks release the lock only after the transaction has committed, so the
            // whole XData write happens under the lock.
            using (DocumentLock doclock = doc.LockDocument())
            {
                using (OpenCloseTransaction tr = new OpenCloseTransaction())
                {
                    Polyline pLine = tr.GetObject(pline.ObjectId, OpenMode.ForWrite) as Polyline;
                    if (XDataClass.IsEntHasXData(pLine, XDataClass.XDataKeyLevelMark))
                    {
                        if (XDataClass.XDataRead(pLine, out levelMarkClass))
                        {
                            levelMarkClass.ArrowHeight = 1;
                            // Apart from ArrowHeight, the record passed here holds the values just
                            // read, so ArrowHeight is the only field that differs from the stored
                            // data.
                            XDataClass.XDataUpdate(ref pLine, levelMarkClass);
                        }
                    }
                    tr.Commit();
                }
            }
        }
        /// <summary>
        /// Same steps as item_1_click, but writes ArrowHeight 2.
        /// </summary>
        void item_2_click(object sender, EventArgs e)
        {
            LevelMarkClass levelMarkClass = new LevelMarkClass();
            Document doc = Application.DocumentManager.MdiActiveDocument;
            Database db = doc.Database;
            Editor ed = doc.Editor;
            using (DocumentLock doclock = doc.LockDocument())
            {
                using (OpenCloseTransaction tr = new OpenCloseTransaction())
                {
                    Polyline pLine = tr.GetObject(pline.ObjectId, OpenMode.ForWrite) as Polyline;
                    if (XDataClass.IsEntHasXData(pLine, XDataClass.XDataKeyLevelMark))
                    {
                        if (XDataClass.XDataRead(pLine, out levelMarkClass))
                        {
                            levelMarkClass.ArrowHeight = 2;
                            XDataClass.XDataUpdate(ref pLine, levelMarkClass);
                        }
                    }
                    tr.Commit();
                }
            }
        }
        /// <summary>
        /// Same steps as item_1_click, but writes ArrowHeight 3.
        /// </summary>
        void item_3_click(object sender, EventArgs e)
        {
            LevelMarkClass levelMarkClass = new LevelMarkClass();

            Document doc = Application.DocumentManager.MdiActiveDocument;
            Database db = doc.Database;
            Editor ed = doc.Editor;
            using (DocumentLock doclock = doc.LockDocument())
            {
                using (OpenCloseTransaction tr = new OpenCloseTransaction())
                {
                    Polyline pLine = tr.GetObject(pline.ObjectId, OpenMode.ForWrite) as Polyline;
                    if (XDataClass.IsEntHasXData(pLine, XDataClass.XDataKeyLevelMark))
                    {
                        if (XDataClass.XDataRead(pLine, out levelMarkClass))
                        {
                            levelMarkClass.ArrowHeight = 3;
                            XDataClass.XDataUpdate(ref pLine, levelMarkClass);
                        }
                    }
                    tr.Commit();
                }
            }
        }
        /// <summary>
        /// Same steps as item_1_click, but writes ArrowHeight 4; this handler is attached to the
        /// menu item labeled "4".
        /// </summary>
        void item_4_click(object sender, EventArgs e)
        {
            LevelMarkClass levelMarkClass = new LevelMarkClass();

            Document doc = Application.DocumentManager.MdiActiveDocument;
            Database db = doc.Database;
            Editor ed = doc.Editor;
            using (DocumentLock doclock = doc.LockDocument())
            {
                using (OpenCloseTransaction tr = new OpenCloseTransaction())
                {
                    Polyline pLine = tr.GetObject(pline.ObjectId, OpenMode.ForWrite) as Polyline;
                    if (XDataClass.IsEntHasXData(pLine, XDataClass.XDataKeyLevelMark))
                    {
                        if (XDataClass.XDataRead(pLine, out levelMarkClass))
                        {
                            levelMarkClass.ArrowHeight = 4;
                            XDataClass.XDataUpdate(ref pLine, levelMarkClass);
                        }
                    }
                    tr.Commit();
                }
            }
        }

        /// <summary>
        /// Same steps as item_1_click, but writes ArrowHeight 5, the largest value the menu offers.
        /// </summary>
        void item_5_click(object sender, EventArgs e)
        {
            LevelMarkClass levelMarkClass = new LevelMarkClass();
            Document doc = Application.DocumentManager.MdiActiveDocument;
            Database db = doc.Database;
            Editor ed = doc.Editor;
            using (DocumentLock doclock = doc.LockDocument())
            {
                using (OpenCloseTransaction tr = new OpenCloseTransaction())
                {
                    Polyline pLine = tr.GetObject(pline.ObjectId, OpenMode.ForWrite) as Polyline;
                    if (XDataClass.IsEntHasXData(pLine, XDataClass.XDataKeyLevelMark))
                    {
                        if (XDataClass.XDataRead(pLine, out levelMarkClass))
                        {
                            levelMarkClass.ArrowHeight = 5;
                            XDataClass.XDataUpdate(ref pLine, levelMarkClass);
                        }
                    }
                    tr.Commit();
                }
            }
        }
    }
}
