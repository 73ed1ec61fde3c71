/*
 * When the grip is made hot, it reads the multi-text leader data from the polyline's XData and
 * pops up a Windows Forms menu with left, center and right alignment items, with the current
 * alignment checked. OnHotGrip keeps the polyline in the pline field, and the three click handlers
 * rely on it. They run later from the menu, reopen the polyline for write by its ObjectId, set the
 * new alignment and write the data back to XData. OnHotGrip must therefore run before any handler
 * can work. ViewportDraw draws the grip glyph as three polygons from GripGeometryClass, first
 * filled and then outlined.
 */
using SPDS.NET.Language;
using Autodesk.AutoCAD.ApplicationServices;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.EditorInput;
using Autodesk.AutoCAD.Geometry;
using Autodesk.AutoCAD.GraphicsInterface;
using Autodesk.AutoCAD.Runtime;
using System;
using System.Drawing;
using System.Windows;
using System.Windows.Forms;

namespace SPDS.NET.Entities
{
    /// <summary>
    /// Hot-grip behaviour for the alignment grip of a multi-text leader; the menu handlers share
    /// the polyline captured by OnHotGrip.
    /// </summary>
    public class MTextLeaderAlignmentGripClass : MTextLeaderGripClass
    {
        // Arrow orientation
        private double angle;

        // Leader
        private Polyline pline;
        
        // Constructor
        public MTextLeaderAlignmentGripClass( Point3d _point, double _angle, GripTypeEnum _type = GripTypeEnum.None ) : base(_point, _type)
        {
            base.GripPoint = _point;
            base.PointType = _type;
            angle = _angle;
        }

        // Action associate
        public override ReturnValue OnHotGrip( ObjectId _entid, Context contextFlags )
        {
            // Supplies the localized captions for the three menu items.
            LanguageClass lang = new LanguageClass();
            Entity ent;
            Database db = Autodesk.AutoCAD.ApplicationServices.Core.Application.DocumentManager.MdiActiveDocument.Database;
            using ( OpenCloseTransaction tr = new OpenCloseTransaction() )
            {
                // The entity is only read here; the handlers use its ObjectId later to reopen it
                // for write in their own transactions.
                ent = (Entity)tr.GetObject(_entid, OpenMode.ForRead);
                tr.Commit();
            }
            // Any entity other than a polyline, or a polyline whose leader data can't be read,
            // gets no menu but still ends with GripHotToWarm.
            if (ent is Polyline)
            {
                pline = (Polyline)ent;
                MultiTextLeaderClass ntl = new MultiTextLeaderClass();
                if (XDataClass.XDataRead(pline, out ntl))
                {
                    ContextMenuStrip cms = new ContextMenuStrip();
                    // Left
                    ToolStripMenuItem itemleft = new ToolStripMenuItem();
                    itemleft.Text = lang.PosLeader.AlignLeft;
                    // Only the item that matches the stored alignment gets a check mark, so the
                    // menu shows the current state before a choice is made.
                    if (ntl.TextAlignment == AlignmentSideEnum.Left)
                        itemleft.Checked = true;
                    itemleft.Click += new EventHandler(item_alignleft_click);
                    cms.Items.Add(itemleft);
                    // Center
                    ToolStripMenuItem itemcenter= new ToolStripMenuItem();
                    itemcenter.Text = lang.PosLeader.AlignCenter;
                    if (ntl.TextAlignment == AlignmentSideEnum.Center)
                        itemcenter.Checked = true;
                    itemcenter.Click += new EventHandler(item_aligncenter_click);
                    cms.Items.Add(itemcenter);
                    // Right
                    ToolStripMenuItem itemright = new ToolStripMenuItem();
                    itemright.Text = lang.PosLeader.AlignRight;
                    if (ntl.TextAlignment == AlignmentSideEnum.Rigth)
                        itemright.Checked = true;
                    itemright.Click += new EventHandler(item_alignright_click);
                    cms.Items.Add(itemright);

                    Document doc = Autodesk.AutoCAD.ApplicationServices.Core.Application.DocumentManager.MdiActiveDocument;
                    // The grip's drawing point is turned into screen coordinates for the viewport
                    // named by the CVPORT system variable. The point is then shifted by the
                    // document window's device-independent location plus fixed offsets of 15 and
                    // 38, so the menu opens near the grip.
                    System.Windows.Point cmsLocation = doc.Editor.PointToScreen(GripPoint, Convert.ToInt16(Autodesk.AutoCAD.ApplicationServices.Core.Application.GetSystemVariable("CVPORT")));
                    cmsLocation.Offset(doc.Window.DeviceIndependentLocation.X + 15, doc.Window.DeviceIndependentLocation.Y + 38);
                    cms.Show(Convert.ToInt32(cmsLocation.X), Convert.ToInt32(cmsLocation.Y));
                    int x = Convert.ToInt32(cmsLocation.X);
                    int y = Convert.ToInt32(cmsLocation.Y);
                    cms.Show(new System.Drawing.Point(x,y));
                }
            }
            // GripHotToWarm ends the hot state instead of starting a drag, so choosing a menu item
            // is the only edit this grip makes.
            return ReturnValue.GripHotToWarm;
        }

        // View associated
        public override bool ViewportDraw(ViewportDraw _wd, ObjectId _entid, DrawType _type, Point3d? _imageGripPoint, int _gripSizeInPixels)
        {
            Point3dCollection gripArrow = new Point3dCollection();
            Point3dCollection gripUndln = new Point3dCollection();
            Point3dCollection gripOverln = new Point3dCollection();
            GripGeometryClass.GripAlignment(_wd, _entid, _gripSizeInPixels, GripPoint, out gripArrow, out gripUndln, out gripOverln);
            // Each polygon is drawn twice: filled first, then unfilled in
            // ConstantClass.BorderColor, which gives the glyph a coloured outline.
            _wd.SubEntityTraits.FillType = FillType.FillAlways;
            _wd.Geometry.Polygon(gripArrow);
            _wd.Geometry.Polygon(gripUndln);
            _wd.Geometry.Polygon(gripOverln);
            _wd.SubEntityTraits.FillType = FillType.FillNever;
            _wd.SubEntityTraits.TrueColor = ConstantClass.BorderColor;
            _wd.Geometry.Polygon(gripArrow);
            _wd.Geometry.Polygon(gripUndln);
            _wd.Geometry.Polygon(gripOverln);
            return true;
        }

        /// <summary>
        /// Runs from a menu click rather than inside a command, so the document is locked before
        /// the polyline is opened for write.
        /// </summary>
        private void item_alignleft_click(Object sender, System.EventArgs e)
        { 
            MultiTextLeaderClass ntl = new MultiTextLeaderClass();
            Document doc = Autodesk.AutoCAD.ApplicationServices.Core.Application.DocumentManager.MdiActiveDocument;
            Database db = doc.Database;
            Editor ed = doc.Editor;
            using ( doc.LockDocument() )
            {
                using ( OpenCloseTransaction tr = new OpenCloseTransaction() )
                {
                    Polyline plinems = (Polyline)tr.GetObject(pline.ObjectId, OpenMode.ForWrite);
                    // The update happens only when the leader's XData key is present and the data
                    // parses; otherwise the transaction commits with no change.
                    if (XDataClass.IsEntHasXData(plinems, XDataClass.XDataKeyMTLeader))
                    {
                        if (XDataClass.XDataRead(plinems, out ntl))
                        {
                            ntl.TextAlignment = AlignmentSideEnum.Left;
                            // XDataUpdate takes the open polyline by ref and stores the changed
                            // leader data on it before the commit.
                            XDataClass.XDataUpdate(ref plinems, ntl);
                        }
                    }
                    tr.Commit();
                }
            }
        }

        /// <summary>
        /// Same steps as the left handler, but stores Center.
        /// </summary>
        private void item_aligncenter_click(Object sender, System.EventArgs e)
        { 
            MultiTextLeaderClass ntl = new MultiTextLeaderClass();
            Document doc = Autodesk.AutoCAD.ApplicationServices.Core.Application.DocumentManager.MdiActiveDocument;
            Database db = doc.Database;
            Editor ed = doc.Editor;
            using ( doc.LockDocument() )
            {
                using ( OpenCloseTransaction tr = new OpenCloseTransaction() )
                {
                    Polyline plinems = (Polyline)tr.GetObject(pline.ObjectId, OpenMode.ForWrite);
                    if (XDataClass.IsEntHasXData(plinems, XDataClass.XDataKeyMTLeader))
                    {
                        if (XDataClass.XDataRead(plinems, out ntl))
                        {
                            ntl.TextAlignment = AlignmentSideEnum.Center;
                            XDataClass.XDataUpdate(ref plinems, ntl);
                        }
                    }
                    tr.Commit();
                }
            }
        }

        /// <summary>
        /// Same steps as the left handler, but stores Rigth.
        /// </summary>
        private void item_alignright_click(Object sender, System.EventArgs e)
        {
            MultiTextLeaderClass ntl = new MultiTextLeaderClass();
            Document doc = Autodesk.AutoCAD.ApplicationServices.Core.Application.DocumentManager.MdiActiveDocument;
            Database db = doc.Database;
            Editor ed = doc.Editor;
            using ( doc.LockDocument() )
            {
                using ( OpenCloseTransaction tr = new OpenCloseTransaction() )
                {
                    Polyline plinems = (Polyline)tr.GetObject(pline.ObjectId, OpenMode.ForWrite);
                    if (XDataClass.IsEntHasXData(plinems, XDataClass.XDataKeyMTLeader))
                    {
                        if (XDataClass.XDataRead(plinems, out ntl))
                        {
                            ntl.TextAlignment = AlignmentSideEnum.Rigth;
                            XDataClass.XDataUpdate(ref plinems, ntl);
                        }
                    }
                    tr.Commit();
                }
            }
        }
    }
}
