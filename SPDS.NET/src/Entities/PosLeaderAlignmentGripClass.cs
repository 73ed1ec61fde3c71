/*
 * Shows the alignment grip of a positional leader polyline. When the grip is made hot, it reads
 * the leader's stored data and opens a three-item context menu for left, center and right text
 * alignment, with the current alignment checked. OnHotGrip stores the clicked polyline in the
 * pline field. Each menu handler later reopens that polyline by its ObjectId, so a handler can
 * only do its work after OnHotGrip has run on the same grip object. Each handler locks the active
 * document, rewrites the TextAlignment value in the polyline's extended data and commits. The grip
 * itself is drawn as three polygons from GripGeometryClass, first filled and then outlined.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

using Application = Autodesk.AutoCAD.ApplicationServices.Core.Application;
using Point = System.Windows.Point;

using Autodesk.AutoCAD.ApplicationServices;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.EditorInput;
using Autodesk.AutoCAD.GraphicsInterface;
using Autodesk.AutoCAD.Geometry;
using Autodesk.AutoCAD.Colors;


namespace SPDS.NET.Entities
{
    /// <summary>
    /// Grip that changes the leader's text alignment instead of moving a point; the grip point and
    /// PointType come from PosLeaderGripClass.
    /// </summary>
    public class PosLeaderAlignmentGripClass : PosLeaderGripClass
    {
        private double angle;
        /// <summary>
        /// Polyline captured in OnHotGrip and shared with the three click handlers, which use only
        /// its ObjectId; it stays null until OnHotGrip finds a Polyline.
        /// </summary>
        private Polyline pline;
        public PosLeaderAlignmentGripClass(Point3d _point, double _angle, GripTypeEnum _type = GripTypeEnum.None) : base(_point, _type)
        {
            GripPoint = _point;
            PointType= _type;
            angle = _angle;
        }
        /// <summary>
        /// Runs when the user clicks the grip. The entity is fetched in a short transaction only to
        /// test its type and read its data. The edit happens later in a click handler, under its
        /// own transaction and document lock, because menu clicks arrive as separate events after
        /// this method has returned.
        /// </summary>
        public override GripData.ReturnValue OnHotGrip(ObjectId _entid, GripData.Context contextFlags)
        {
            Language.LanguageClass language = new Language.LanguageClass();
            Entity _ent;
            Database db = Application.DocumentManager.MdiActiveDocument.Database;
            using (OpenCloseTransaction acTrans = new OpenCloseTransaction())
            {
                _ent = acTrans.GetObject(_entid, OpenMode.ForWrite) as Entity;
                acTrans.Commit();
            }
            // Any other entity type, or a polyline whose leader data cannot be read, shows no menu
            // and only returns.
            if (_ent is Polyline)
            {
                pline = _ent as Polyline;
                PositionalLeaderClass positionalLeader = new PositionalLeaderClass();
                if (XDataClass.XDataRead(pline, out positionalLeader))
                {
                    // Each item is checked only when it equals the stored TextAlignment, so at
                    // most one of the three items is checked.
                    ContextMenuStrip cms = new System.Windows.Forms.ContextMenuStrip();
                    ToolStripMenuItem item_alignleft = new System.Windows.Forms.ToolStripMenuItem();
                    item_alignleft.Text = language.PosLeader.AlignLeft;
                    if(positionalLeader.TextAlignment == AlignmentSideEnum.Left)
                        item_alignleft.Checked = true;
                    item_alignleft.Click += new System.EventHandler(item_alignleft_click);
                    cms.Items.Add(item_alignleft);

                    ToolStripMenuItem item_aligncenter = new System.Windows.Forms.ToolStripMenuItem();
                    item_aligncenter.Text = language.PosLeader.AlignCenter;
                    if (positionalLeader.TextAlignment == AlignmentSideEnum.Center)
                        item_aligncenter.Checked = true;
                    item_aligncenter.Click += new System.EventHandler(item_aligncenter_click);
                    cms.Items.Add(item_aligncenter);

                    ToolStripMenuItem item_alignright = new System.Windows.Forms.ToolStripMenuItem();
                    item_alignright.Text = language.PosLeader.AlignRight;
                    if (positionalLeader.TextAlignment == AlignmentSideEnum.Rigth)
                        item_alignright.Checked = true;
                    item_alignright.Click += new System.EventHandler(item_alignright_click);
                    cms.Items.Add(item_alignright);
                   
                    // The grip point is converted to screen coordinates of the current viewport
                    // (CVPORT). It is then shifted by the document window's device-independent
                    // location plus fixed offsets of 15 and 38 to place the menu near the grip.
                    Document doc = Application.DocumentManager.MdiActiveDocument; 
                    Point ps = doc.Editor.PointToScreen(GripPoint, Convert.ToInt16(Application.GetSystemVariable("CVPORT")));                    
                    ps.Offset(doc.Window.DeviceIndependentLocation.X + 15, doc.Window.DeviceIndependentLocation.Y + 38);
                    cms.Show(Convert.ToInt32(ps.X), Convert.ToInt32(ps.Y));

                    int x1 = Convert.ToInt32(ps.X);
                    int y1 = Convert.ToInt32(ps.Y);                   
                    cms.Show(new System.Drawing.Point(x1, y1));
                }                
            }
            return GripData.ReturnValue.GripHotToWarm;//cancel command after using
        }
        /// <summary>
        /// Draws the three polygons from GripGeometryClass.GripAlignment twice: first filled in the
        /// current color, then as outlines in ConstantClass.BorderColor. Returning true reports
        /// that the grip has been drawn.
        /// </summary>
        public override Boolean ViewportDraw(ViewportDraw _wd, ObjectId _entid, GripData.DrawType _type, Point3d? _imageGripPoint, Int32 _gripSizeInPixels)
        {
            Point3dCollection Points1 = new Point3dCollection();
            Point3dCollection Points2 = new Point3dCollection();
            Point3dCollection Points3 = new Point3dCollection();
            GripGeometryClass.GripAlignment(_wd, _entid, _gripSizeInPixels, GripPoint, out Points1,out Points2,out Points3);

            _wd.SubEntityTraits.FillType = FillType.FillAlways;
            _wd.Geometry.Polygon(Points1);
            _wd.Geometry.Polygon(Points2);
            _wd.Geometry.Polygon(Points3);
            // Fill is switched off before the second pass, so the border color only traces the
            // edges and does not cover the filled shapes.
            _wd.SubEntityTraits.FillType = FillType.FillNever;
            _wd.SubEntityTraits.TrueColor = ConstantClass.BorderColor;
            _wd.Geometry.Polygon(Points1);
            _wd.Geometry.Polygon(Points2);
            _wd.Geometry.Polygon(Points3);
            return true;
        }

 
        /// <summary>
        /// Sets the leader alignment to Left. It reopens the polyline captured by OnHotGrip for
        /// write and locks the document, because the change comes from a menu event rather than
        /// from inside a command. The transaction commits whether or not the data was changed.
        /// </summary>
        private void item_alignleft_click(object sender, EventArgs e)
        {
            PositionalLeaderClass positionalLeader = new PositionalLeaderClass();
            Document doc = Application.DocumentManager.MdiActiveDocument;
            Database db = doc.Database;
            Editor ed = doc.Editor;
            using (DocumentLock acLckDoc = doc.LockDocument())
            {
                using (OpenCloseTransaction acTrans = new OpenCloseTransaction())
                {
                    Polyline polyline = acTrans.GetObject(pline.ObjectId, OpenMode.ForWrite) as Polyline;//если не открыть на запись то не обновится объект
                    // Both checks must pass. A polyline whose leader data was removed or cannot be
                    // read since the menu opened is left unchanged.
                    if (XDataClass.IsEntHasXData(polyline, XDataClass.XDataKeyPosLeader))
                        if (XDataClass.XDataRead(polyline, out positionalLeader))
                        {
                            positionalLeader.TextAlignment = AlignmentSideEnum.Left;
                            XDataClass.XDataUpdate(ref polyline, positionalLeader);
                        }
                    acTrans.Commit();
                }
            }
        }
        /// <summary>
        /// Same steps as the left handler, with Center as the new alignment.
        /// </summary>
        private void item_aligncenter_click(object sender, EventArgs e)
        {
            PositionalLeaderClass positionalLeader = new PositionalLeaderClass();
            Document doc = Application.DocumentManager.MdiActiveDocument;
            Database db = doc.Database;
            Editor ed = doc.Editor;
            using (DocumentLock acLckDoc = doc.LockDocument())
            {
                using (OpenCloseTransaction acTrans = new OpenCloseTransaction())
                {
                    Polyline polyline = acTrans.GetObject(pline.ObjectId, OpenMode.ForWrite) as Polyline;//если не открыть на запись то не обновится объект
                    if (XDataClass.IsEntHasXData(polyline, XDataClass.XDataKeyPosLeader))
                        if (XDataClass.XDataRead(polyline, out positionalLeader))
                        {
                            positionalLeader.TextAlignment = AlignmentSideEnum.Center;
                            XDataClass.XDataUpdate(ref polyline, positionalLeader);
                        }
                    acTrans.Commit();
                }
            }
        }
        /// <summary>
        /// Same steps as the left handler, setting Rigth as the new alignment.
        /// </summary>
        private void item_alignright_click(object sender, EventArgs e)
        {
            PositionalLeaderClass positionalLeader = new PositionalLeaderClass();
            Document doc = Application.DocumentManager.MdiActiveDocument;
            Database db = doc.Database;
            Editor ed = doc.Editor;
            using (DocumentLock acLckDoc = doc.LockDocument())
            {
                using (OpenCloseTransaction acTrans = new OpenCloseTransaction())
                {
                    Polyline polyline = acTrans.GetObject(pline.ObjectId, OpenMode.ForWrite) as Polyline;//если не открыть на запись то не обновится объект
                    if (XDataClass.IsEntHasXData(polyline, XDataClass.XDataKeyPosLeader))
                        if (XDataClass.XDataRead(polyline, out positionalLeader))
                        {
                            positionalLeader.TextAlignment = AlignmentSideEnum.Rigth;
                            XDataClass.XDataUpdate(ref polyline, positionalLeader);
                        }
                    acTrans.Commit();
                }
            }
        }
    }
}
