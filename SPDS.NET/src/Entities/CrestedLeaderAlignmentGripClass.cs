/*
 * Adds a text-alignment grip to crested-leader polylines. Clicking the grip runs OnHotGrip, which
 * reads the leader data from the polyline's xdata and shows a context menu with left, center and
 * right alignment, with the current choice checked. It also keeps the clicked polyline in the
 * pline field. Each menu click handler later reopens that polyline by its ObjectId, locks the
 * document, sets TextAlignment and writes the data back to xdata, so OnHotGrip must run before any
 * handler. ViewportDraw draws the grip as three filled polygons outlined in the border color.
 */
using Autodesk.AutoCAD.ApplicationServices;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.EditorInput;
using Autodesk.AutoCAD.Geometry;
using Autodesk.AutoCAD.GraphicsInterface;
using Autodesk.AutoCAD.Runtime;
using SPDS.NET.Entities;
using SPDS.NET.Language;
using System;
using System.Drawing;
using System.Windows;
using System.Windows.Forms;
using Polyline = Autodesk.AutoCAD.DatabaseServices.Polyline;

namespace SPDS.NET.Entities
{
    /// <summary>
    /// Class to init my AutoCAD Grip Overrule
    /// </summary>
    public class CrestedLeaderAlignmentGripClass : CrestedLeaderGripClass
    {
        #region Private variables

        double angle;
        Polyline pline;

        #endregion

        #region Constructor

        /// <summary>
        /// Grip Constructor
        /// </summary>
        /// <param name="_point"></param>
        /// <param name="_angle"></param>
        /// <param name="_type"></param>
        public CrestedLeaderAlignmentGripClass(Point3d _point, double _angle, GripTypeEnum _type = GripTypeEnum.None) : base(_point,_type)
        {
            // GripPoint is used twice later: as the anchor of the drawn glyph and as the world
            // point the popup menu is placed at.
            GripPoint = _point;
            PointType = _type;
            angle = _angle;

        }
        #endregion

        #region Public overrides

        /// <summary>
        /// Grip Event OnHotGrip
        /// </summary>
        /// <param name="_entid"></param>
        /// <param name="contextFlags"></param>
        /// <returns></returns>
        public override GripData.ReturnValue OnHotGrip(ObjectId _entid, GripData.Context contextFlags)
        {
            // Supplies the localized captions of the three menu items.
            LanguageClass language = new LanguageClass();

            Entity ent;
            Database db = Autodesk.AutoCAD.ApplicationServices.Core.Application.DocumentManager.MdiActiveDocument.Database;
            using(OpenCloseTransaction tr = new OpenCloseTransaction())
            {
                // The entity is fetched inside a short-lived transaction; after the commit the
                // reference serves only the type check, the xdata read and, in the click handlers,
                // its ObjectId.
                ent = (Entity)tr.GetObject(_entid, OpenMode.ForWrite);
                
                tr.Commit();
            }
            // Only a polyline whose crested-leader xdata can be read gets a menu; for anything
            // else no menu opens and the grip just returns to warm.
            if (ent is Polyline)
            {
                // Saved for the click handlers, which run after this method has returned and get
                // no other reference to the clicked polyline.
                pline = (Polyline)ent;
                CrestedLeaderClass crestedLeader = new CrestedLeaderClass();
                if (XDataClass.XDataRead(pline, out crestedLeader))
                {
                    ContextMenuStrip cm = new ContextMenuStrip();

                    ToolStripMenuItem itemLeft = new ToolStripMenuItem();
                    itemLeft.Text = language.CrestedLeader.AlignLeft;
                    // At most one item ends up checked, the one equal to the stored TextAlignment;
                    // if the stored value matches none of the three, no item is checked.
                    if (crestedLeader.TextAlignment == AlignmentSideEnum.Left)
                        itemLeft.Checked = true;
                    itemLeft.Click += new EventHandler(item_alignleft_click);
                    cm.Items.Add(itemLeft);

                    ToolStripMenuItem itemCenter = new ToolStripMenuItem();
                    itemCenter.Text = language.CrestedLeader.AlignCenter;
                    if (crestedLeader.TextAlignment == AlignmentSideEnum.Center)
                        itemCenter.Checked = true;
                    itemCenter.Click += new EventHandler(item_aligncenter_click);
                    cm.Items.Add(itemCenter);

                    ToolStripMenuItem itemRight = new ToolStripMenuItem();
                    itemRight.Text = language.CrestedLeader.AlignRight;
                    if (crestedLeader.TextAlignment == AlignmentSideEnum.Rigth)
                        itemRight.Checked = true;
                    itemRight.Click += new EventHandler(item_alignright_click);
                    cm.Items.Add(itemRight);

                    Document docThis = Autodesk.AutoCAD.ApplicationServices.Core.Application.DocumentManager.MdiActiveDocument;

                    // Projects the grip's world point to screen coordinates in the viewport whose
                    // number is held in the CVPORT system variable.
                    System.Windows.Point p = docThis.Editor.PointToScreen(GripPoint, Convert.ToInt16(Autodesk.AutoCAD.ApplicationServices.Core.Application.GetSystemVariable("CVPORT")));
                    // Shifts the point by the document window's device-independent location plus
                    // fixed offsets of 15 and 38 before the menu is shown there.
                    p.Offset(docThis.Window.DeviceIndependentLocation.X + 15, docThis.Window.DeviceIndependentLocation.Y + 38);

                    cm.Show(Convert.ToInt32(p.X), Convert.ToInt32(p.Y));

                    // Both coordinates are rounded to whole pixels for the System.Drawing.Point
                    // overload of Show.
                    int x = Convert.ToInt32(p.X);
                    int y = Convert.ToInt32(p.Y);

                    cm.Show(new System.Drawing.Point(x, y));
                }
            }
            // Returned on every path, so the grip drops from hot back to warm; the actual edit
            // happens later, in a menu click handler.
            return GripData.ReturnValue.GripHotToWarm;
        }

        /// <summary>
        /// Overrirde ViewportDraw
        /// </summary>
        /// <param name="_wd"></param>
        /// <param name="_entid"></param>
        /// <param name="_type"></param>
        /// <param name="_imageGripPoint"></param>
        /// <param name="_gripSizeInPixels"></param>
        /// <returns></returns>
        public override bool ViewportDraw(ViewportDraw _wd, ObjectId _entid, GripData.DrawType _type, Point3d? _imageGripPoint, int _gripSizeInPixels)
        {
            Point3dCollection pnts1 = new Point3dCollection();
            Point3dCollection pnts2 = new Point3dCollection();
            Point3dCollection pnts3 = new Point3dCollection();
            // GripAlignment fills the three point sets from the grip position and its size in
            // pixels; each set becomes one polygon of the glyph.
            GripGeometryClass.GripAlignment(_wd, _entid, _gripSizeInPixels, GripPoint, out pnts1, out pnts2, out pnts3);
            // Two passes over the same polygons: the first fills them in the current color, the
            // second traces their edges in ConstantClass.BorderColor.
            _wd.SubEntityTraits.FillType = FillType.FillAlways;
            _wd.Geometry.Polygon(pnts1);
            _wd.Geometry.Polygon(pnts2);
            _wd.Geometry.Polygon(pnts3);
            // Filling must be off here, or the border pass would draw filled shapes again instead
            // of outlines.
            _wd.SubEntityTraits.FillType = FillType.FillNever;
            _wd.SubEntityTraits.TrueColor = ConstantClass.BorderColor;
            _wd.Geometry.Polygon(pnts1);
            _wd.Geometry.Polygon(pnts2);
            _wd.Geometry.Polygon(pnts3);
            return true;
        }

        #endregion

        #region Private method

        /// <summary>
        /// Action on Left Align Menu Item Clicker
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        void item_alignleft_click(object sender, EventArgs e)
        {
            // pline is set by OnHotGrip before this handler is attached, so it names the clicked
            // polyline; only its ObjectId is used, to reopen it for write.
            CrestedLeaderClass data = new CrestedLeaderClass();
            Document doc = Autodesk.AutoCAD.ApplicationServices.Core.Application.DocumentManager.MdiActiveDocument;
            Database database = doc.Database;
            Editor edt = doc.Editor;
            // The click comes from a WinForms menu outside any command, so the document is locked
            // before the polyline is opened for write.
            using (doc.LockDocument())
            {
                using (OpenCloseTransaction tr = new OpenCloseTransaction())
                {
                    Polyline polyline = (Polyline)tr.GetObject(pline.ObjectId, OpenMode.ForWrite);
                    // Both the key check and the read must succeed; otherwise the transaction
                    // commits with the polyline unchanged.
                    if (XDataClass.IsEntHasXData(polyline, XDataClass.XDataKeyCrestedLeader) && XDataClass.XDataRead(polyline, out data))
                    {
                        data.TextAlignment = AlignmentSideEnum.Left;
                        // Writes the whole leader data back with only TextAlignment changed; the
                        // commit below makes the change permanent.
                        XDataClass.XDataUpdate(ref polyline, data);
                    }
                    tr.Commit();
                }
            }

        }

        /// <summary>
        /// Action on Center Align Menu Item Clicker
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        void item_aligncenter_click(object sender, EventArgs e)
        {
            // Same steps as the left-alignment handler, storing AlignmentSideEnum.Center instead.
            CrestedLeaderClass data = new CrestedLeaderClass();
            Document doc = Autodesk.AutoCAD.ApplicationServices.Core.Application.DocumentManager.MdiActiveDocument;
            Database database = doc.Database;
            Editor edt = doc.Editor;
            using (doc.LockDocument())
            {
                using (OpenCloseTransaction tr = new OpenCloseTransaction())
                {
                    Polyline polyline = (Polyline)tr.GetObject(pline.ObjectId, OpenMode.ForWrite);
                    if (XDataClass.IsEntHasXData(polyline, XDataClass.XDataKeyCrestedLeader) && XDataClass.XDataRead(polyline, out data))
                    {
                        data.TextAlignment = AlignmentSideEnum.Center;
                        XDataClass.XDataUpdate(ref polyline, data);
                    }
                    tr.Commit();
                }
            }

        }

        /// <summary>
        /// Action on Right Align Menu Item Clicker
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        void item_alignright_click(object sender, EventArgs e)
        {
            // Same steps as the left-alignment handler, storing AlignmentSideEnum.Rigth instead.
            CrestedLeaderClass data = new CrestedLeaderClass();
            Document doc = Autodesk.AutoCAD.ApplicationServices.Core.Application.DocumentManager.MdiActiveDocument;
            Database database = doc.Database;
            Editor edt = doc.Editor;
            using (doc.LockDocument())
            {
                using (OpenCloseTransaction tr = new OpenCloseTransaction())
                {
                    Polyline polyline = (Polyline)tr.GetObject(pline.ObjectId, OpenMode.ForWrite);
                    if (XDataClass.IsEntHasXData(polyline, XDataClass.XDataKeyCrestedLeader) && XDataClass.XDataRead(polyline, out data))
                    {
                        data.TextAlignment = AlignmentSideEnum.Rigth;
                        XDataClass.XDataUpdate(ref polyline, data);
                    }
                    tr.Commit();
                }
            }

        }


        #endregion
    }
}
