/*
 * Provides the arrow-type grip of a positional leader polyline. Hot-clicking it opens a context
 * menu of seven arrow styles with the current one checked, and choosing an item rewrites the
 * leader's ArrowType in the polyline's XData. OnHotGrip reads the leader data once, stores the
 * polyline in the pline field and builds the menu. Each click handler later runs on its own: it
 * locks the document, reopens the polyline through pline.ObjectId and writes the new type with
 * XDataClass.XDataUpdate. The grip is drawn from the outline given by
 * GripGeometryClass.GripTriangle, which receives the constructor's angle.
 */
using Autodesk.AutoCAD.ApplicationServices;
using Autodesk.AutoCAD.DatabaseServices;
using static Autodesk.AutoCAD.DatabaseServices.GripData;
using Autodesk.AutoCAD.EditorInput;
using Autodesk.AutoCAD.Geometry;
using Autodesk.AutoCAD.GraphicsInterface;
using SPDS.NET.Language;
using System;
using System.Windows;
using System.Windows.Forms;
using Application = Autodesk.AutoCAD.ApplicationServices.Core.Application;
using Document = Autodesk.AutoCAD.ApplicationServices.Document;
using Polyline = Autodesk.AutoCAD.DatabaseServices.Polyline;
using Context = Autodesk.AutoCAD.DatabaseServices.GripData.Context;

namespace SPDS.NET.Entities
{
    /// <summary>
    /// Class SelectionLine Selection grip implementation
    /// </summary>
    public class PosLeaderSelectionGripClass : PosLeaderGripClass
    {
        /// <summary>
        /// Rotation passed to GripGeometryClass.GripTriangle whenever the grip is drawn; it is set
        /// once, in the constructor.
        /// </summary>
        private double angle;
        /// <summary>
        /// State shared between OnHotGrip and the click handlers. OnHotGrip sets it before the menu
        /// is shown, and the handlers use only its ObjectId, so a click acts on the polyline of the
        /// latest hot grip.
        /// </summary>
        private Polyline pline;

        public PosLeaderSelectionGripClass(Point3d _point, double _angle, GripTypeEnum _type = GripTypeEnum.None)
            : base(_point, _type)
        {
            GripPoint = _point;
            PointType = _type;
            angle = _angle;
        }

        /// <summary>
        /// Showing the menu is the only effect here. The method always returns GripHotToWarm, and
        /// the arrow type changes later, when an item is clicked.
        /// </summary>
        public override ReturnValue OnHotGrip(ObjectId _entid, Context contextFlags)
        {
            
            LanguageClass language = new LanguageClass();
            Entity ent = null;
            Database db = Application.DocumentManager.MdiActiveDocument.Database;
            // Starts as a new instance and is replaced by XDataRead's out argument when the entity
            // is a polyline; hasPosLeader records whether that read succeeded.
            PositionalLeaderClass readLeader = new PositionalLeaderClass();
            bool hasPosLeader = false;
            using (OpenCloseTransaction trans = new OpenCloseTransaction())
            {
                // The entity is opened to get a reference, test its type and read its leader
                // data while it is still open; the transaction is committed afterwards.
                ent = trans.GetObject(_entid, OpenMode.ForWrite) as Entity;
                if (ent is Polyline)
                    hasPosLeader = XDataClass.XDataRead((Polyline)ent, out readLeader);
                trans.Commit();
            }

            // Entities that are not polylines, and polylines without leader data, get no menu and
            // just return GripHotToWarm.
            if (ent is Polyline)
            {
                pline = (Polyline)ent;
                PositionalLeaderClass posLeader = readLeader;


                if (hasPosLeader)
                {
                    #region Menu

                    // Each of the seven items gets localized text from LanguageClass, a check mark
                    // when it matches posLeader.ArrowType, and its own handler. The compared
                    // ArrowEnum values are all distinct, so at most one item is checked.
                    ContextMenuStrip cms = new ContextMenuStrip();
                    ToolStripMenuItem item_halfArrow = new ToolStripMenuItem();
                    item_halfArrow.Text = language.PosLeader.HalfArrow;
                    if (posLeader.ArrowType == ArrowEnum.HalfArrow)
                        item_halfArrow.Checked = true;
                    item_halfArrow.Click += item_halfarrow_click;
                    cms.Items.Add(item_halfArrow);

                    ToolStripMenuItem item_Point = new ToolStripMenuItem();
                    item_Point.Text = language.PosLeader.Point;
                    if (posLeader.ArrowType == ArrowEnum.Point)
                        item_Point.Checked = true;
                    item_Point.Click += item_point_click;
                    cms.Items.Add(item_Point);

                    ToolStripMenuItem item_Resection = new ToolStripMenuItem();
                    item_Resection.Text = language.PosLeader.Resection;
                    if (posLeader.ArrowType == ArrowEnum.Resection)
                        item_Resection.Checked = true;
                    item_Resection.Click += item_resection_click;
                    cms.Items.Add(item_Resection);

                    ToolStripMenuItem item_Angle = new ToolStripMenuItem();
                    item_Angle.Text = language.PosLeader.Angle;
                    if (posLeader.ArrowType == ArrowEnum.Angle)
                        item_Angle.Checked = true;
                    item_Angle.Click += item_angle_click;
                    cms.Items.Add(item_Angle);

                    ToolStripMenuItem item_Arrow = new ToolStripMenuItem();
                    item_Arrow.Text = language.PosLeader.Arrow;
                    if (posLeader.ArrowType == ArrowEnum.Arrow)
                        item_Arrow.Checked = true;
                    item_Arrow.Click += item_arrow_click;
                    cms.Items.Add(item_Arrow);

                    ToolStripMenuItem item_OpenArrow = new ToolStripMenuItem();
                    item_OpenArrow.Text = language.PosLeader.OpenArrow;
                    if (posLeader.ArrowType == ArrowEnum.OpenArrow)
                        item_OpenArrow.Checked = true;
                    item_OpenArrow.Click += item_openarrow_click;
                    cms.Items.Add(item_OpenArrow);

                    ToolStripMenuItem item_ClosedArrow = new ToolStripMenuItem();
                    item_ClosedArrow.Text = language.PosLeader.ClosedArrow;
                    // The ClosedArrow item corresponds to ArrowEnum.CloseArrow, the value that
                    // item_closedarrow_click writes.
                    if (posLeader.ArrowType == ArrowEnum.CloseArrow)
                        item_ClosedArrow.Checked = true;
                    item_ClosedArrow.Click += item_closedarrow_click;
                    cms.Items.Add(item_ClosedArrow);

                    // The menu is placed at the grip: the grip point is converted to screen
                    // coordinates for the viewport whose number the CVPORT system variable holds.
                    Document doc = Application.DocumentManager.MdiActiveDocument;

                    //Abaixo estou tentando converter as coordenadas para 
                    System.Windows.Point listViewLocation = doc.Editor.PointToScreen(GripPoint,
                    Convert.ToInt16(Application.GetSystemVariable("CVPORT")));

                    // The window's device-independent position is added, plus fixed offsets of 15
                    // and 38. A window at (100,50) and a converted point at (400,300) give
                    // (515,388).
                    listViewLocation.Offset(doc.Window.DeviceIndependentLocation.X + 15,
                    doc.Window.DeviceIndependentLocation.Y + 38);
                    //Abaixo estou usando o contextMenu já aprontado
                    cms.Show(Convert.ToInt32(listViewLocation.X), Convert.ToInt32(listViewLocation.Y));

                    //Endereço da tela de forma dinamica
                    Int32 posX = Convert.ToInt32(listViewLocation.X);
                    // Convert.ToInt32 rounds to the nearest integer, with halves going to the even
                    // one: 515.5 becomes 516 and 514.5 becomes 514. The first Show call received
                    // the same rounded values.
                    Int32 posY = Convert.ToInt32(listViewLocation.Y);

                    //Abaixo apresento o contextMenu
                    cms.Show(new System.Drawing.Point(posX, posY));

                    #endregion

                }
            }

            // ContextMenuStrip.Show returns without waiting for a choice. This value is therefore
            // returned while the menu is still open, before any handler has changed the XData.
            return ReturnValue.GripHotToWarm;
        }

        /// <summary>
        /// Function to DrawViewportGrip
        /// </summary>
        /// <param name="_wd">type ViewportDraw</param>
        /// <param name="_entid">type EntityID</param>
        /// <param name="_type">type DrawType</param>
        /// <param name="_imageGripPoint">type Nullable Point3d</param>
        /// <param name="_gripSizeInPixels">type gripSizeInPixels</param>
        public override bool ViewportDraw(ViewportDraw _wd, ObjectId _entid, DrawType _type, Point3d? _imageGripPoint, int _gripSizeInPixels)
        {
           Point3dCollection point3dCollection = new Point3dCollection();
            // GripTriangle receives the stored angle, so the drawn outline follows the rotation
            // given at construction.
            point3dCollection = GripGeometryClass.GripTriangle(_wd, _entid, _gripSizeInPixels, GripPoint,angle);
  

            // The outline is drawn filled first and then unfilled in ConstantClass.BorderColor, so
            // the border lies over the fill.
            _wd.SubEntityTraits.FillType = FillType.FillAlways;
            _wd.Geometry.Polygon(point3dCollection);

            _wd.SubEntityTraits.FillType = FillType.FillNever;
            _wd.SubEntityTraits.TrueColor = ConstantClass.BorderColor;

            _wd.Geometry.Polygon(point3dCollection);
           

            // Returning true tells AutoCAD the grip was drawn here, so it skips its default grip
            // glyph.
            return true;
        }


        #region LeaderForm_Menu
        /// <summary>
        /// Sets ArrowType to HalfArrow, and the six handlers below repeat this flow with other
        /// ArrowEnum values. It runs from a menu click after OnHotGrip has returned, and uses
        /// this.pline only for its ObjectId.
        /// </summary>
        private void item_halfarrow_click(object sender, EventArgs e)
        {
            PositionalLeaderClass leaderParamClass = new PositionalLeaderClass();
            Document doc = Autodesk.AutoCAD.ApplicationServices.Core.Application.DocumentManager.MdiActiveDocument;
            Database db = doc.Database;
            Editor ed = doc.Editor;
            // Writing to the database from a menu event, outside a command, needs the document
            // lock. The nested using blocks dispose the transaction before the lock is released.
            using (DocumentLock docLoc = doc.LockDocument())
            using (OpenCloseTransaction trans = new OpenCloseTransaction())
            {
                // Reopening by ObjectId gives an object opened for write in this transaction,
                // rather than the instance from OnHotGrip's already committed transaction.
                Polyline pline = (Polyline)trans.GetObject(this.pline.ObjectId, OpenMode.ForWrite);

                // The key check runs first and && short-circuits, so XDataRead runs only on
                // polylines that carry the XDataKeyPosLeader entry. If either test fails, nothing
                // is changed before the commit.
                if (XDataClass.IsEntHasXData(pline, XDataClass.XDataKeyPosLeader) 
                    && XDataClass.XDataRead(pline, out leaderParamClass))
                {
                    leaderParamClass.ArrowType = ArrowEnum.HalfArrow;
                    // The whole object read above is written back, and ArrowType is the only field
                    // this handler changes.
                    XDataClass.XDataUpdate(ref pline, leaderParamClass);
                }

                trans.Commit();
            }
        }

        /// <summary>
        /// Same flow as item_halfarrow_click, writing ArrowEnum.Point, the value that checks
        /// item_Point the next time the menu opens.
        /// </summary>
        private void item_point_click(object sender, EventArgs e)
        {
            PositionalLeaderClass leaderParamClass = new PositionalLeaderClass();
            Document doc = Autodesk.AutoCAD.ApplicationServices.Core.Application.DocumentManager.MdiActiveDocument;
            Database db = doc.Database;
            Editor ed = doc.Editor;
            using (DocumentLock docLoc = doc.LockDocument())
            using (OpenCloseTransaction trans = new OpenCloseTransaction())
            {
                Polyline pline = (Polyline)trans.GetObject(this.pline.ObjectId, OpenMode.ForWrite);

                if (XDataClass.IsEntHasXData(pline, XDataClass.XDataKeyPosLeader)
                    && XDataClass.XDataRead(pline, out leaderParamClass))
                {
                    leaderParamClass.ArrowType = ArrowEnum.Point;

                    XDataClass.XDataUpdate(ref pline, leaderParamClass);
                }

                trans.Commit();
            }
        }

        /// <summary>
        /// Same flow, writing ArrowEnum.Resection, the value OnHotGrip compares against for
        /// item_Resection.
        /// </summary>
        private void item_resection_click(object sender, EventArgs e)
        {
            PositionalLeaderClass leaderParamClass = new PositionalLeaderClass();
            Document doc = Autodesk.AutoCAD.ApplicationServices.Core.Application.DocumentManager.MdiActiveDocument;
            Database db = doc.Database;
            Editor ed = doc.Editor;
            using (DocumentLock docLoc = doc.LockDocument())
            using (OpenCloseTransaction trans = new OpenCloseTransaction())
            {
                Polyline pline = (Polyline)trans.GetObject(this.pline.ObjectId, OpenMode.ForWrite);

                if (XDataClass.IsEntHasXData(pline, XDataClass.XDataKeyPosLeader)
                    && XDataClass.XDataRead(pline, out leaderParamClass))
                {
                    leaderParamClass.ArrowType = ArrowEnum.Resection;
                    XDataClass.XDataUpdate(ref pline, leaderParamClass);
                }

                trans.Commit();
            }
        }

        /// <summary>
        /// Same flow, writing ArrowEnum.Angle.
        /// </summary>
        private void item_angle_click(object sender, EventArgs e)
        {
            PositionalLeaderClass leaderParamClass = new PositionalLeaderClass();
            Document doc = Autodesk.AutoCAD.ApplicationServices.Core.Application.DocumentManager.MdiActiveDocument;
            Database db = doc.Database;
            Editor ed = doc.Editor;
            using (DocumentLock docLoc = doc.LockDocument())
            using (OpenCloseTransaction trans = new OpenCloseTransaction())
            {
                Polyline pline = (Polyline)trans.GetObject(this.pline.ObjectId, OpenMode.ForWrite);

                if (XDataClass.IsEntHasXData(pline, XDataClass.XDataKeyPosLeader)
                    && XDataClass.XDataRead(pline, out leaderParamClass))
                {
                    leaderParamClass.ArrowType = ArrowEnum.Angle;
                    XDataClass.XDataUpdate(ref pline, leaderParamClass);
                }
                trans.Commit();
            }
        }
        /// <summary>
        /// Same flow, writing ArrowEnum.Arrow.
        /// </summary>
        private void item_arrow_click(object sender, EventArgs e)
        {
            PositionalLeaderClass leaderParamClass = new PositionalLeaderClass();
            Document doc = Autodesk.AutoCAD.ApplicationServices.Core.Application.DocumentManager.MdiActiveDocument;
            Database db = doc.Database;
            Editor ed = doc.Editor;
            using (DocumentLock docLoc = doc.LockDocument())
            using (OpenCloseTransaction trans = new OpenCloseTransaction())
            {
                Polyline pline = (Polyline)trans.GetObject(this.pline.ObjectId, OpenMode.ForWrite);

                if (XDataClass.IsEntHasXData(pline, XDataClass.XDataKeyPosLeader)
                    && XDataClass.XDataRead(pline, out leaderParamClass))
                {
                    leaderParamClass.ArrowType = ArrowEnum.Arrow;
                    XDataClass.XDataUpdate(ref pline, leaderParamClass);
                }

                trans.Commit();
            }
        }
        /// <summary>
        /// Same flow, writing ArrowEnum.OpenArrow.
        /// </summary>
        private void item_openarrow_click(object sender, EventArgs e)
        {
            PositionalLeaderClass leaderParamClass = new PositionalLeaderClass();
            Document doc = Autodesk.AutoCAD.ApplicationServices.Core.Application.DocumentManager.MdiActiveDocument;
            Database db = doc.Database;
            Editor ed = doc.Editor;
            using (DocumentLock docLoc = doc.LockDocument())
            using (OpenCloseTransaction trans = new OpenCloseTransaction())
            {
                Polyline pline = (Polyline)trans.GetObject(this.pline.ObjectId, OpenMode.ForWrite);

                if (XDataClass.IsEntHasXData(pline, XDataClass.XDataKeyPosLeader)
                    && XDataClass.XDataRead(pline, out leaderParamClass))
                {
                    leaderParamClass.ArrowType = ArrowEnum.OpenArrow;
                    XDataClass.XDataUpdate(ref pline, leaderParamClass);
                }

                trans.Commit();
            }
        }
        /// <summary>
        /// Same flow, writing ArrowEnum.CloseArrow, the value shown as the ClosedArrow menu item.
        /// </summary>
        private void item_closedarrow_click(object sender, EventArgs e)
        {
            PositionalLeaderClass leaderParamClass = new PositionalLeaderClass();
            Document doc = Autodesk.AutoCAD.ApplicationServices.Core.Application.DocumentManager.MdiActiveDocument;
            Database db = doc.Database;
            Editor ed = doc.Editor;
            using (DocumentLock docLoc = doc.LockDocument())
            using (OpenCloseTransaction trans = new OpenCloseTransaction())
            {
                Polyline pline = (Polyline)trans.GetObject(this.pline.ObjectId, OpenMode.ForWrite);

                if (XDataClass.IsEntHasXData(pline, XDataClass.XDataKeyPosLeader)
                    && XDataClass.XDataRead(pline, out leaderParamClass))
                {
                    leaderParamClass.ArrowType = ArrowEnum.CloseArrow;
                    XDataClass.XDataUpdate(ref pline, leaderParamClass);
                }

                trans.Commit();
            }
        }

        #endregion

    }
}
