/*
 * Triangle grip that opens a context menu for choosing the leader's arrow type. OnHotGrip reads
 * the leader XData, keeps the polyline in a field, and shows one menu item per arrow type, with
 * the current type checked, near the grip on screen. Each click handler reopens that polyline by
 * its id under a document lock, rewrites ArrowType in the XData and commits. The handlers
 * therefore rely on OnHotGrip having run first to set the field.
 */
using System;
using System.Windows;
using System.Windows.Forms;

using Autodesk.AutoCAD.ApplicationServices;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.EditorInput;
using Autodesk.AutoCAD.GraphicsInterface;
using Autodesk.AutoCAD.Geometry;

using SPDS.NET.Language;

using Application = Autodesk.AutoCAD.ApplicationServices.Core.Application;

namespace SPDS.NET.Entities
{
    public class MTextLeaderSelectionGripClass : MTextLeaderGripClass
    {
        #region Fields (2) 

        /// <summary>
        /// Triangle rotation in radians, fixed at construction. The overrule passes π.
        /// </summary>
        private double angle;

        /// <summary>
        /// Set in OnHotGrip and read by every click handler for its ObjectId only. It stays null
        /// until OnHotGrip has found a polyline.
        /// </summary>
        private Polyline pline;

        #endregion Fields 

        #region Constructors (1) 

        public MTextLeaderSelectionGripClass(Point3d _point, double _angle, GripTypeEnum _type = GripTypeEnum.None)
            : base(_point, _type)
        {
            GripPoint = _point;
            PointType = _type;
            angle = _angle;
        }

        #endregion Constructors 

        #region Methods (3) 

        // Public Methods (1) 

        public override GripData.ReturnValue OnHotGrip(ObjectId _entid, GripData.Context contextFlags)
        {
            // Supplies the localized captions for the menu items.
            LanguageClass language = new LanguageClass();

            Entity entity;
            MultiTextLeaderClass data = new MultiTextLeaderClass();
            // Stays false when the entity is not a Polyline, in which case no menu is built.
            bool hasData = false;
            Database db = Application.DocumentManager.MdiActiveDocument.Database;
            using (OpenCloseTransaction tr = new OpenCloseTransaction())
            {
                // Opened for write here; the leader XData is read while the entity is still
                // open, before the transaction is committed.
                entity = (Entity)tr.GetObject(_entid, OpenMode.ForWrite);
                if (entity is Polyline)
                {
                    // XDataRead is called here without the IsEntHasXData check that the click
                    // handlers make first.
                    hasData = XDataClass.XDataRead((Polyline)entity, out data);
                }
                tr.Commit();
            }

            // Only the object reference outlives the transaction. The handlers reopen the polyline
            // by id instead of using this reference for edits.
            if (entity is Polyline)
            {
                pline = (Polyline)entity;
                // The menu is built only when the XData could be read.
                if (hasData)
                {
                    // Create handler function for context-sensitive popup
                    ContextMenuStrip rtContextMenu = new ContextMenuStrip();

                    //Half Arrow
                    ToolStripMenuItem item_halfArrow = new ToolStripMenuItem();
                    item_halfArrow.Text = language.PosLeader.HalfArrow;
                    // The item matching the stored arrow type is checked, so the menu shows the
                    // current choice.
                    if(data.ArrowType == ArrowEnum.HalfArrow)
                    {
                        item_halfArrow.Checked = true;
                    }
                    // Each item has its own handler, which writes one fixed ArrowEnum value.
                    item_halfArrow.Click += new EventHandler(item_halfarrow_click);
                    rtContextMenu.Items.Add(item_halfArrow);

                    //Point
                    ToolStripMenuItem item_point = new ToolStripMenuItem();
                    item_point.Text = language.PosLeader.Point;
                    if (data.ArrowType == ArrowEnum.Point)
                    {
                        item_point.Checked = true;
                    }
                    item_point.Click += new EventHandler(item_point_click);
                    rtContextMenu.Items.Add(item_point);

                    //Resection
                    ToolStripMenuItem item_Resection = new ToolStripMenuItem();
                    item_Resection.Text = language.PosLeader.Resection;
                    if (data.ArrowType == ArrowEnum.Resection)
                    {
                        item_Resection.Checked = true;
                    }
                    item_Resection.Click += new EventHandler(item_resection_click);
                    rtContextMenu.Items.Add(item_Resection);

                    //Angle
                    ToolStripMenuItem item_angle = new ToolStripMenuItem();
                    item_angle.Text = language.PosLeader.Angle;
                    if (data.ArrowType == ArrowEnum.Angle)
                    {
                        item_angle.Checked = true;
                    }
                    item_angle.Click += new EventHandler(item_angle_click);
                    rtContextMenu.Items.Add(item_angle);

                    //Arrow
                    ToolStripMenuItem item_Arrow = new ToolStripMenuItem();
                    item_Arrow.Text = language.PosLeader.Arrow;
                    if (data.ArrowType == ArrowEnum.Arrow)
                    {
                        item_Arrow.Checked = true;
                    }
                    item_Arrow.Click += new EventHandler(item_arrow_click);
                    rtContextMenu.Items.Add(item_Arrow);

                    //Open Arrow
                    ToolStripMenuItem item_openarrow = new ToolStripMenuItem();
                    item_openarrow.Text = language.PosLeader.OpenArrow;
                    if (data.ArrowType == ArrowEnum.OpenArrow)
                    {
                        item_openarrow.Checked = true;
                    }
                    item_openarrow.Click += new EventHandler(item_openarrow_click);
                    rtContextMenu.Items.Add(item_openarrow);

                    //Close Arrow
                    ToolStripMenuItem item_closedarrow = new ToolStripMenuItem();
                    item_closedarrow.Text = language.PosLeader.ClosedArrow;
                    if (data.ArrowType == ArrowEnum.CloseArrow)
                    {
                        item_closedarrow.Checked = true;
                    }
                    item_closedarrow.Click += new EventHandler(item_closedarrow_click);
                    rtContextMenu.Items.Add(item_closedarrow);

                    Document doc = Application.DocumentManager.MdiActiveDocument;
                    // The grip point is converted to screen coordinates for the viewport numbered
                    // in CVPORT, with the value narrowed to Int16 for PointToScreen.
                    Point docLocation = doc.Editor.PointToScreen(GripPoint, Convert.ToInt16(Application.GetSystemVariable("CVPORT")));
                    // Shifted by the document window's device-independent location plus fixed 15
                    // and 38.
                    docLocation.Offset((doc.Window.DeviceIndependentLocation.X + 15), (doc.Window.DeviceIndependentLocation.Y + 38));

                    rtContextMenu.Show(Convert.ToInt32(docLocation.X), Convert.ToInt32(docLocation.Y));
                    // The same location rounded to integers for the Show overload that takes a
                    // System.Drawing.Point.
                    int iPointX = Convert.ToInt32(docLocation.X);
                    int iPointY = Convert.ToInt32(docLocation.Y);
                    System.Drawing.Point ptLocation = new System.Drawing.Point(iPointX, iPointY);
                    rtContextMenu.Show(ptLocation);
                }
            }

            // OpenContextMenu is returned whether or not a menu was built.
            return GripData.ReturnValue.OpenContextMenu;
        }

        public override bool ViewportDraw(ViewportDraw _wd,
                                          ObjectId _entid,
                                          DrawType _type,
                                          Point3d? _imageGripPoint,
                                          int _gripSizeInPixels)
        {
            Point3dCollection point3dCollection = new Point3dCollection();
            // GripTriangle builds the corners from the pixel grip size, the grip point and the
            // stored angle. It is filled first, then outlined in the border colour.
            point3dCollection = GripGeometryClass.GripTriangle(_wd, _entid, _gripSizeInPixels, GripPoint, angle);
            _wd.SubEntityTraits.FillType = FillType.FillAlways;
            _wd.Geometry.Polygon(point3dCollection);
            _wd.SubEntityTraits.FillType = FillType.FillNever;
            _wd.SubEntityTraits.TrueColor = ConstantClass.BorderColor;
            _wd.Geometry.Polygon(point3dCollection);
            return true;
        }

        // Private Methods (7) 

        private void item_halfarrow_click(object sender, EventArgs e)
        {
            // Replaced by the XDataRead result below. Its value is kept only if the key check
            // fails.
            MultiTextLeaderClass data = new MultiTextLeaderClass();
            Document doc = Application.DocumentManager.MdiActiveDocument;
            Database db = doc.Database;
            Editor ed = doc.Editor;
            // The click arrives from a menu event rather than from a running command, so the
            // document is locked before the entity is opened for write.
            using (doc.LockDocument())
            {
                using (OpenCloseTransaction tr = new OpenCloseTransaction())
                {
                    // Reopened by id, because the reference from OnHotGrip belongs to a
                    // transaction that has already ended.
                    Polyline polyline = (Polyline)tr.GetObject(pline.ObjectId, OpenMode.ForWrite);
                    // The key check runs first, so XDataRead is skipped on polylines without
                    // leader data. In that case nothing is written, but the empty transaction
                    // still commits.
                    if (XDataClass.IsEntHasXData(polyline, XDataClass.XDataKeyMTLeader) && XDataClass.XDataRead(polyline, out data))
                    {
                        data.ArrowType = ArrowEnum.HalfArrow;
                        // XDataUpdate writes the whole leader data back with the new arrow type.
                        // It must run before Commit for the change to be kept.
                        XDataClass.XDataUpdate(ref polyline, data);
                    }
                    tr.Commit();
                }
            }
        }

        private void item_point_click(object sender, EventArgs e)
        {
            // Same sequence as the HalfArrow handler, but it stores ArrowEnum.Point.
            MultiTextLeaderClass data = new MultiTextLeaderClass();
            Document doc = Application.DocumentManager.MdiActiveDocument;
            Database db = doc.Database;
            Editor ed = doc.Editor;
            using (doc.LockDocument())
            {
                using (OpenCloseTransaction tr = new OpenCloseTransaction())
                {
                    Polyline polyline = (Polyline)tr.GetObject(pline.ObjectId, OpenMode.ForWrite);
                    if (XDataClass.IsEntHasXData(polyline, XDataClass.XDataKeyMTLeader) && XDataClass.XDataRead(polyline, out data))
                    {
                        data.ArrowType = ArrowEnum.Point;
                        XDataClass.XDataUpdate(ref polyline, data);
                    }
                    tr.Commit();
                }
            }
        }

        private void item_resection_click(object sender, EventArgs e)
        {
            // Same sequence as the HalfArrow handler, but it stores ArrowEnum.Resection.
            MultiTextLeaderClass data = new MultiTextLeaderClass();
            Document doc = Application.DocumentManager.MdiActiveDocument;
            Database db = doc.Database;
            Editor ed = doc.Editor;
            using (doc.LockDocument())
            {
                using (OpenCloseTransaction tr = new OpenCloseTransaction())
                {
                    Polyline polyline = (Polyline)tr.GetObject(pline.ObjectId, OpenMode.ForWrite);
                    if (XDataClass.IsEntHasXData(polyline, XDataClass.XDataKeyMTLeader) && XDataClass.XDataRead(polyline, out data))
                    {
                        data.ArrowType = ArrowEnum.Resection;
                        XDataClass.XDataUpdate(ref polyline, data);
                    }
                    tr.Commit();
                }
            }
        }

        private void item_angle_click(object sender, EventArgs e)
        {
            // Same sequence as the HalfArrow handler, but it stores ArrowEnum.Angle.
            MultiTextLeaderClass data = new MultiTextLeaderClass();
            Document doc = Application.DocumentManager.MdiActiveDocument;
            Database db = doc.Database;
            Editor ed = doc.Editor;
            using (doc.LockDocument())
            {
                using (OpenCloseTransaction tr = new OpenCloseTransaction())
                {
                    Polyline polyline = (Polyline)tr.GetObject(pline.ObjectId, OpenMode.ForWrite);
                    if (XDataClass.IsEntHasXData(polyline, XDataClass.XDataKeyMTLeader) && XDataClass.XDataRead(polyline, out data))
                    {
                        data.ArrowType = ArrowEnum.Angle;
                        XDataClass.XDataUpdate(ref polyline, data);
                    }
                    tr.Commit();
                }
            }
        }

        private void item_arrow_click(object sender, EventArgs e)
        {
            // Same sequence as the HalfArrow handler, but it stores ArrowEnum.Arrow.
            MultiTextLeaderClass data = new MultiTextLeaderClass();
            Document doc = Application.DocumentManager.MdiActiveDocument;
            Database db = doc.Database;
            Editor ed = doc.Editor;
            using (doc.LockDocument())
            {
                using (OpenCloseTransaction tr = new OpenCloseTransaction())
                {
                    Polyline polyline = (Polyline)tr.GetObject(pline.ObjectId, OpenMode.ForWrite);
                    if (XDataClass.IsEntHasXData(polyline, XDataClass.XDataKeyMTLeader) && XDataClass.XDataRead(polyline, out data))
                    {
                        data.ArrowType = ArrowEnum.Arrow;
                        XDataClass.XDataUpdate(ref polyline, data);
                    }
                    tr.Commit();
                }
            }
        }

        private void item_openarrow_click(object sender, EventArgs e)
        {
            // Same sequence as the HalfArrow handler, but it stores ArrowEnum.OpenArrow.
            MultiTextLeaderClass data = new MultiTextLeaderClass();
            Document doc = Application.DocumentManager.MdiActiveDocument;
            Database db = doc.Database;
            Editor ed = doc.Editor;
            using (doc.LockDocument())
            {
                using (OpenCloseTransaction tr = new OpenCloseTransaction())
                {
                    Polyline polyline = (Polyline)tr.GetObject(pline.ObjectId, OpenMode.ForWrite);
                    if (XDataClass.IsEntHasXData(polyline, XDataClass.XDataKeyMTLeader) && XDataClass.XDataRead(polyline, out data))
                    {
                        data.ArrowType = ArrowEnum.OpenArrow;
                        XDataClass.XDataUpdate(ref polyline, data);
                    }
                    tr.Commit();
                }
            }
        }

        private void item_closedarrow_click(object sender, EventArgs e)
        {
            // Same sequence as the HalfArrow handler, but it stores ArrowEnum.CloseArrow. The
            // matching menu caption is read from ClosedArrow.
            MultiTextLeaderClass data = new MultiTextLeaderClass();
            Document doc = Application.DocumentManager.MdiActiveDocument;
            Database db = doc.Database;
            Editor ed = doc.Editor;
            using (doc.LockDocument())
            {
                using (OpenCloseTransaction tr = new OpenCloseTransaction())
                {
                    Polyline polyline = (Polyline)tr.GetObject(pline.ObjectId, OpenMode.ForWrite);
                    if (XDataClass.IsEntHasXData(polyline, XDataClass.XDataKeyMTLeader) && XDataClass.XDataRead(polyline, out data))
                    {
                        data.ArrowType = ArrowEnum.CloseArrow;
                        XDataClass.XDataUpdate(ref polyline, data);
                    }
                    tr.Commit();
                }
            }
        }

        #endregion Methods 
    }
}
