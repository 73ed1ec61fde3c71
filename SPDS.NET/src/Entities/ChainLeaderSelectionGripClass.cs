/*
 * Offers a pop-up menu at the grip for choosing a chain leader's arrow style. OnHotGrip reads the
 * polyline's leader data, builds seven menu items with the current style checked, shows the menu
 * near the grip and returns at once. The change is made later, in a click handler. Each handler
 * reopens the polyline remembered in the pline field, locks the document, rereads the leader data
 * and writes it back with its own ArrowType. The grip is drawn as a filled triangle outlined in
 * the border color.
 */
using System;
using System.Windows.Forms;
using SPDS.NET.Language;
using Autodesk.AutoCAD.Geometry;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.GraphicsInterface;
using Autodesk.AutoCAD.ApplicationServices;
using Autodesk.AutoCAD.EditorInput;

namespace SPDS.NET.Entities
{
    public class ChainLeaderSelectionGripClass : ChainLeaderGripClass
    {
        private double angle;
        /// <summary>
        /// Set by OnHotGrip before any menu handler is attached, because the menu is only built
        /// after the polyline check. The handlers run after OnHotGrip has returned and use only
        /// this field's ObjectId.
        /// </summary>
        private Polyline pline;

        public ChainLeaderSelectionGripClass(Point3d _point, 
                                             double _angle, 
                                             GripTypeEnum _type = GripTypeEnum.None)
            : base(_point, _type)
        {
            this.GripPoint = _point;
            PointType = _type;
            angle = _angle;
        }

        /// <summary>
        /// No change is made while the grip is hot: this method only reads the data and opens the
        /// menu, and the chosen style is applied by the handlers.
        /// </summary>
        public override GripData.ReturnValue OnHotGrip(ObjectId _entid, GripData.Context contextFlags)
        {
            LanguageClass lang = new LanguageClass();

            Entity ent;
            ChainLeaderClass leader = new ChainLeaderClass();
            bool hasLeader = false;
            Autodesk.AutoCAD.DatabaseServices.Database db = Autodesk.AutoCAD.ApplicationServices.Core.Application.DocumentManager.MdiActiveDocument.Database;

            using (OpenCloseTransaction trans = new OpenCloseTransaction())
            {
                ent = (Entity)trans.GetObject(_entid, OpenMode.ForWrite);
                if (ent is Polyline)
                {
                    // The values read here only decide which item starts checked; each handler
                    // reads the data afresh when it runs.
                    hasLeader = XDataClass.XDataRead((Polyline)ent, out leader);
                }
                trans.Commit();
            }

            if (ent is Polyline)
            {
                pline = (Polyline)ent;

                if (hasLeader)
                {
                    // A new menu is built on every hot grip, with its items in a fixed order: half
                    // arrow, point, resection, angle, arrow, open arrow, closed arrow.
                    ContextMenuStrip listCtxMenu = new ContextMenuStrip();

                    // Half Arrow Context Menu
                    ToolStripMenuItem hafarowMenuItem = new ToolStripMenuItem();
                    hafarowMenuItem.Text = lang.PosLeader.HalfArrow;
                    // Only the item whose ArrowEnum matches the stored type is checked; if the
                    // stored type matches none of the seven, every item starts unchecked.
                    if (leader.ArrowType == ArrowEnum.HalfArrow)
                    {
                        hafarowMenuItem.Checked = true;
                    }
                    // The handlers are instance methods, so the menu keeps this grip object, and
                    // with it pline, reachable until an item is clicked.
                    hafarowMenuItem.Click += new EventHandler(item_halfarrow_click);
                    listCtxMenu.Items.Add(hafarowMenuItem);

                    // Point Context Menu
                    ToolStripMenuItem pointMenuItem = new ToolStripMenuItem();
                    pointMenuItem.Text = lang.PosLeader.Point;
                    if (leader.ArrowType == ArrowEnum.Point)
                    {
                        pointMenuItem.Checked = true;
                    }
                    pointMenuItem.Click += new EventHandler(item_point_click);
                    listCtxMenu.Items.Add(pointMenuItem);

                    // Resection Context Menu
                    ToolStripMenuItem resectionMenuItem = new ToolStripMenuItem();
                    resectionMenuItem.Text = lang.PosLeader.Resection;
                    if (leader.ArrowType == ArrowEnum.Resection)
                    {
                        resectionMenuItem.Checked = true;
                    }
                    resectionMenuItem.Click += new EventHandler(item_resection_click);
                    listCtxMenu.Items.Add(resectionMenuItem);

                    // Angle Context Menu
                    ToolStripMenuItem angleMenuItem = new ToolStripMenuItem();
                    angleMenuItem.Text = lang.PosLeader.Angle;
                    if (leader.ArrowType == ArrowEnum.Angle)
                    {
                        angleMenuItem.Checked = true;
                    }
                    angleMenuItem.Click += new EventHandler(item_angle_click);
                    listCtxMenu.Items.Add(angleMenuItem);

                    // Arrow Context Menu
                    ToolStripMenuItem arrowMenuItem = new ToolStripMenuItem();
                    arrowMenuItem.Text = lang.PosLeader.Arrow;
                    if (leader.ArrowType == ArrowEnum.Arrow)
                    {
                        arrowMenuItem.Checked = true;
                    }
                    arrowMenuItem.Click += new EventHandler(item_arrow_click);
                    listCtxMenu.Items.Add(arrowMenuItem);

                    // Open Arrow Context Menu
                    ToolStripMenuItem openArrowMenuItem = new ToolStripMenuItem();
                    openArrowMenuItem.Text = lang.PosLeader.OpenArrow;
                    if (leader.ArrowType == ArrowEnum.OpenArrow)
                    {
                        openArrowMenuItem.Checked = true;
                    }
                    openArrowMenuItem.Click += new EventHandler(item_openarrow_click);
                    listCtxMenu.Items.Add(openArrowMenuItem);

                    // Close Arrow Context Menu
                    ToolStripMenuItem closedArrowMenuItem = new ToolStripMenuItem();
                    closedArrowMenuItem.Text = lang.PosLeader.ClosedArrow;
                    // The ClosedArrow text is paired with ArrowEnum.CloseArrow, both in this check
                    // and in item_closedarrow_click.
                    if (leader.ArrowType == ArrowEnum.CloseArrow)
                    {
                        closedArrowMenuItem.Checked = true;
                    }
                    closedArrowMenuItem.Click += new EventHandler(item_closedarrow_click);
                    listCtxMenu.Items.Add(closedArrowMenuItem);

                    Document doc = Autodesk.AutoCAD.ApplicationServices.Core.Application.DocumentManager.MdiActiveDocument;

                    // Maps the grip's drawing point into the viewport named by the CVPORT system
                    // variable; the variable arrives as an object and is converted to a short.
                    System.Windows.Point pntAbs = doc.Editor.PointToScreen(this.GripPoint,
                        Convert.ToInt16(Autodesk.AutoCAD.ApplicationServices.Core.Application.GetSystemVariable("CVPORT")));

                    // Shifts the point by the document window's device-independent top-left corner
                    // plus fixed amounts of 15 and 38. For a window at (100, 50) and a grip mapped
                    // to (200, 300), the menu opens at (315, 388).
                    pntAbs.Offset(doc.Window.DeviceIndependentLocation.X + 15,
                        doc.Window.DeviceIndependentLocation.Y + 38);

                    // Convert.ToInt32 rounds each double coordinate to the nearest integer, and
                    // halves go to the even value.
                    listCtxMenu.Show(Convert.ToInt32(pntAbs.X), Convert.ToInt32(pntAbs.Y));

                    int x = Convert.ToInt32(pntAbs.X);
                    int y = Convert.ToInt32(pntAbs.Y);

                    // Shows the menu again at the same integer position, this time passed as a
                    // System.Drawing.Point.
                    listCtxMenu.Show(new System.Drawing.Point(x, y));
                }
            }

            // Showing the menu does not wait for a choice, so this returns at once and puts the
            // grip back to warm instead of asking for new grip points.
            return GripData.ReturnValue.GripHotToWarm;
        }

        /// <summary>
        /// Draws the triangle that GripTriangle builds from the grip point and the angle given to
        /// the constructor, first filled and then outlined in ConstantClass.BorderColor.
        /// </summary>
        public override bool ViewportDraw(ViewportDraw _wd, ObjectId _entid, GripData.DrawType _type, Point3d? _imageGripPoint, int _gripSizeInPixels)
        {
            Point3dCollection arrowPoints = new Point3dCollection();
            arrowPoints = GripGeometryClass.GripTriangle(_wd, _entid, _gripSizeInPixels, this.GripPoint, angle);
            _wd.SubEntityTraits.FillType = FillType.FillAlways;
            _wd.Geometry.Polygon(arrowPoints);
            _wd.SubEntityTraits.FillType = FillType.FillNever;
            _wd.SubEntityTraits.TrueColor = ConstantClass.BorderColor;
            _wd.Geometry.Polygon(arrowPoints);

            return true;
        }

        /// <summary>
        /// Runs from the menu after OnHotGrip has returned, outside any command, so the document is
        /// locked before the polyline is opened for write; it sets ArrowType to HalfArrow.
        /// </summary>
        private void item_halfarrow_click(object sender, EventArgs e)
        {
            ChainLeaderClass leaderClass = new ChainLeaderClass();

            Autodesk.AutoCAD.ApplicationServices.Document doc = Autodesk.AutoCAD.ApplicationServices.Core.Application.DocumentManager.MdiActiveDocument;
            Autodesk.AutoCAD.DatabaseServices.Database db = doc.Database;
            Editor ed = doc.Editor;

            using (DocumentLock docLock = doc.LockDocument())
            {
                using (OpenCloseTransaction trans = new OpenCloseTransaction())
                {
                    // The polyline is reopened by the ObjectId kept in pline, since the entity
                    // from OnHotGrip belonged to a transaction that has already closed.
                    Polyline acPline = (Polyline)trans.GetObject(pline.ObjectId, OpenMode.ForWrite);

                    // Both checks must pass, the XDataKeyChainLeader entry existing and XDataRead
                    // succeeding; otherwise nothing changes, though the transaction is still
                    // committed.
                    if (XDataClass.IsEntHasXData(acPline, XDataClass.XDataKeyChainLeader))
                    {
                        if (XDataClass.XDataRead(acPline, out leaderClass))
                        {
                            leaderClass.ArrowType = ArrowEnum.HalfArrow;
                            // leaderClass passes everything XDataRead returned to XDataUpdate,
                            // with only ArrowType replaced.
                            XDataClass.XDataUpdate(ref acPline, leaderClass);
                        }
                    }

                    trans.Commit();
                }
            }
        }

        /// <summary>
        /// Follows the same lock, reread and update steps as item_halfarrow_click, but stores
        /// ArrowEnum.Point.
        /// </summary>
        private void item_point_click(object sender, EventArgs e)
        {
            ChainLeaderClass leaderClass = new ChainLeaderClass();

            Autodesk.AutoCAD.ApplicationServices.Document doc = Autodesk.AutoCAD.ApplicationServices.Core.Application.DocumentManager.MdiActiveDocument;
            Autodesk.AutoCAD.DatabaseServices.Database db = doc.Database;
            Editor ed = doc.Editor;

            using (DocumentLock docLock = doc.LockDocument())
            {
                using (OpenCloseTransaction trans = new OpenCloseTransaction())
                {
                    Polyline acPline = (Polyline)trans.GetObject(pline.ObjectId, OpenMode.ForWrite);

                    if (XDataClass.IsEntHasXData(acPline, XDataClass.XDataKeyChainLeader))
                    {
                        if (XDataClass.XDataRead(acPline, out leaderClass))
                        {
                            leaderClass.ArrowType = ArrowEnum.Point;
                            XDataClass.XDataUpdate(ref acPline, leaderClass);
                        }
                    }

                    trans.Commit();
                }
            }
        }

        /// <summary>
        /// Follows the same steps as item_halfarrow_click, but stores ArrowEnum.Resection.
        /// </summary>
        private void item_resection_click(object sender, EventArgs e)
        {
            ChainLeaderClass leaderClass = new ChainLeaderClass();

            Autodesk.AutoCAD.ApplicationServices.Document doc = Autodesk.AutoCAD.ApplicationServices.Core.Application.DocumentManager.MdiActiveDocument;
            Autodesk.AutoCAD.DatabaseServices.Database db = doc.Database;
            Editor ed = doc.Editor;

            using (DocumentLock docLock = doc.LockDocument())
            {
                using (OpenCloseTransaction trans = new OpenCloseTransaction())
                {
                    Polyline acPline = (Polyline)trans.GetObject(pline.ObjectId, OpenMode.ForWrite);

                    if (XDataClass.IsEntHasXData(acPline, XDataClass.XDataKeyChainLeader))
                    {
                        if (XDataClass.XDataRead(acPline, out leaderClass))
                        {
                            leaderClass.ArrowType = ArrowEnum.Resection;
                            XDataClass.XDataUpdate(ref acPline, leaderClass);
                        }
                    }

                    trans.Commit();
                }
            }
        }

        /// <summary>
        /// Follows the same steps as item_halfarrow_click, but stores ArrowEnum.Angle.
        /// </summary>
        private void item_angle_click(object sender, EventArgs e)
        {
            ChainLeaderClass leaderClass = new ChainLeaderClass();

            Autodesk.AutoCAD.ApplicationServices.Document doc = Autodesk.AutoCAD.ApplicationServices.Core.Application.DocumentManager.MdiActiveDocument;
            Autodesk.AutoCAD.DatabaseServices.Database db = doc.Database;
            Editor ed = doc.Editor;

            using (DocumentLock docLock = doc.LockDocument())
            {
                using (OpenCloseTransaction trans = new OpenCloseTransaction())
                {
                    Polyline acPline = (Polyline)trans.GetObject(pline.ObjectId, OpenMode.ForWrite);

                    if (XDataClass.IsEntHasXData(acPline, XDataClass.XDataKeyChainLeader))
                    {
                        if (XDataClass.XDataRead(acPline, out leaderClass))
                        {
                            leaderClass.ArrowType = ArrowEnum.Angle;
                            XDataClass.XDataUpdate(ref acPline, leaderClass);
                        }
                    }

                    trans.Commit();
                }
            }
        }

        /// <summary>
        /// Follows the same steps as item_halfarrow_click, but stores ArrowEnum.Arrow.
        /// </summary>
        private void item_arrow_click(object sender, EventArgs e)
        {
            ChainLeaderClass leaderClass = new ChainLeaderClass();

            Autodesk.AutoCAD.ApplicationServices.Document doc = Autodesk.AutoCAD.ApplicationServices.Core.Application.DocumentManager.MdiActiveDocument;
            Autodesk.AutoCAD.DatabaseServices.Database db = doc.Database;
            Editor ed = doc.Editor;

            using (DocumentLock docLock = doc.LockDocument())
            {
                using (OpenCloseTransaction trans = new OpenCloseTransaction())
                {
                    Polyline acPline = (Polyline)trans.GetObject(pline.ObjectId, OpenMode.ForWrite);

                    if (XDataClass.IsEntHasXData(acPline, XDataClass.XDataKeyChainLeader))
                    {
                        if (XDataClass.XDataRead(acPline, out leaderClass))
                        {
                            leaderClass.ArrowType = ArrowEnum.Arrow;
                            XDataClass.XDataUpdate(ref acPline, leaderClass);
                        }
                    }

                    trans.Commit();
                }
            }
        }

        /// <summary>
        /// Follows the same steps as item_halfarrow_click, but stores ArrowEnum.OpenArrow.
        /// </summary>
        private void item_openarrow_click(object sender, EventArgs e)
        {
            ChainLeaderClass leaderClass = new ChainLeaderClass();

            Autodesk.AutoCAD.ApplicationServices.Document doc = Autodesk.AutoCAD.ApplicationServices.Core.Application.DocumentManager.MdiActiveDocument;
            Autodesk.AutoCAD.DatabaseServices.Database db = doc.Database;
            Editor ed = doc.Editor;

            using (DocumentLock docLock = doc.LockDocument())
            {
                using (OpenCloseTransaction trans = new OpenCloseTransaction())
                {
                    Polyline acPline = (Polyline)trans.GetObject(pline.ObjectId, OpenMode.ForWrite);

                    if (XDataClass.IsEntHasXData(acPline, XDataClass.XDataKeyChainLeader))
                    {
                        if (XDataClass.XDataRead(acPline, out leaderClass))
                        {
                            leaderClass.ArrowType = ArrowEnum.OpenArrow;
                            XDataClass.XDataUpdate(ref acPline, leaderClass);
                        }
                    }

                    trans.Commit();
                }
            }
        }

        /// <summary>
        /// Follows the same steps as item_halfarrow_click, but stores ArrowEnum.CloseArrow, the
        /// value that the ClosedArrow menu text stands for.
        /// </summary>
        private void item_closedarrow_click(object sender, EventArgs e)
        {
            ChainLeaderClass leaderClass = new ChainLeaderClass();

            Autodesk.AutoCAD.ApplicationServices.Document doc = Autodesk.AutoCAD.ApplicationServices.Core.Application.DocumentManager.MdiActiveDocument;
            Autodesk.AutoCAD.DatabaseServices.Database db = doc.Database;
            Editor ed = doc.Editor;

            using (DocumentLock docLock = doc.LockDocument())
            {
                using (OpenCloseTransaction trans = new OpenCloseTransaction())
                {
                    Polyline acPline = (Polyline)trans.GetObject(pline.ObjectId, OpenMode.ForWrite);

                    if (XDataClass.IsEntHasXData(acPline, XDataClass.XDataKeyChainLeader))
                    {
                        if (XDataClass.XDataRead(acPline, out leaderClass))
                        {
                            leaderClass.ArrowType = ArrowEnum.CloseArrow;
                            XDataClass.XDataUpdate(ref acPline, leaderClass);
                        }
                    }

                    trans.Commit();
                }
            }
        }
    }
}
