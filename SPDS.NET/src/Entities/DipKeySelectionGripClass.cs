/*
 * Triangle grip that, when made hot, shows a context menu for switching how a polyline's DipKey
 * value is presented: ratio, decimal, percent, permille or degree. OnHotGrip reads the DipKey
 * xdata, remembers the polyline in a field and builds the menu with the current ValueType checked.
 * Each item's click handler runs later, after OnHotGrip has returned. It locks the document,
 * reopens the polyline by its stored ObjectId, rewrites ValueType in the xdata and commits.
 */
using System;

using Autodesk.AutoCAD.Runtime;
using Autodesk.AutoCAD.ApplicationServices;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Geometry;
using Autodesk.AutoCAD.GraphicsInterface;
using Autodesk.AutoCAD.EditorInput;
using Application = Autodesk.AutoCAD.ApplicationServices.Core.Application;

using System.Windows.Forms;
using Keys = System.Windows.Forms.Keys;
using Autodesk.AutoCAD.Interop.Common;


using SPDS.NET.Language;

namespace SPDS.NET.Entities
{
    public class DipKeySelectionGripClass : DipKeyGripClass
    {
        /// <summary>
        /// Rotation passed to GripGeometryClass.GripTriangle when the grip is drawn.
        /// </summary>
        private double angle;
        /// <summary>
        /// Set in OnHotGrip and read by the click handlers. Those handlers fire after the
        /// transaction that opened it has ended, so they use only its ObjectId and reopen the
        /// object themselves.
        /// </summary>
        private Polyline pline;

        //constructors

        public DipKeySelectionGripClass(Point3d _point, double _angle, GripTypeEnum _type = GripTypeEnum.None)
            : base(_point, _type)
        {
            GripPoint = _point;
            PointType = _type;
            angle = _angle;
        }

        //methods

        public override ReturnValue OnHotGrip(ObjectId _entid, Context contextFlags)
        {
            // Supplies the localized captions for the menu items.
            LanguageClass translate = new LanguageClass();

            Entity ent;
            // Replaced by XDataRead when the entity is a polyline. hasDipKey stays false for other
            // entities or a failed read, and then no menu is shown.
            DipKeyClass dipKey = new DipKeyClass();
            bool hasDipKey = false;
            Database db = Application.DocumentManager.MdiActiveDocument.Database;
            using (OpenCloseTransaction tr = new OpenCloseTransaction())
            {
                // Opened for write although only read here. After the commit, the object is used
                // only for its type and ObjectId.
                ent = (Entity)tr.GetObject(_entid, OpenMode.ForWrite);
                if (ent is Polyline) hasDipKey = XDataClass.XDataRead((Polyline)ent, out dipKey);
                tr.Commit();
            }

            // Entities that are not polylines fall through to GripHotToWarm with no menu.
            if (ent is Polyline)
            {
                pline = (Polyline)ent;
                if (hasDipKey)
                {
                    ContextMenuStrip menu = new ContextMenuStrip();

                    ToolStripMenuItem _ratio = new ToolStripMenuItem();
                    _ratio.Text = translate.DipKey.Ratio;
                    // Each item is checked only when ValueType equals its value, so a ValueType
                    // outside these five leaves every item unchecked.
                    if (dipKey.ValueType == AngleTypeEnum.Ratio) _ratio.Checked = true;
                    _ratio.Click += new EventHandler(item_ratio_click);
                    menu.Items.Add(_ratio);

                    ToolStripMenuItem _decimal = new ToolStripMenuItem();
                    _decimal.Text = translate.DipKey.Decimal;
                    if (dipKey.ValueType == AngleTypeEnum.Decimal) _decimal.Checked = true;
                    _decimal.Click += new EventHandler(item_decimal_click);
                    menu.Items.Add(_decimal);

                    ToolStripMenuItem _percent = new ToolStripMenuItem();
                    _percent.Text = translate.DipKey.Percent;
                    if (dipKey.ValueType == AngleTypeEnum.Percent) _percent.Checked = true;
                    _percent.Click += new EventHandler(item_percent_click);
                    menu.Items.Add(_percent);

                    ToolStripMenuItem _permille = new ToolStripMenuItem();
                    _permille.Text = translate.DipKey.Permille;
                    if (dipKey.ValueType == AngleTypeEnum.Permille) _permille.Checked = true;
                    _permille.Click += new EventHandler(item_permille_click);
                    menu.Items.Add(_permille);

                    ToolStripMenuItem _degree = new ToolStripMenuItem();
                    _degree.Text = translate.DipKey.Degree;
                    if (dipKey.ValueType == AngleTypeEnum.Degree) _degree.Checked = true;
                    _degree.Click += new EventHandler(item_degree_click);
                    menu.Items.Add(_degree);

                    Document actDOC = Application.DocumentManager.MdiActiveDocument;
                    // GripPoint is converted to screen coordinates in the active viewport given by
                    // CVPORT. It is then shifted by the document window's device-independent
                    // location plus fixed offsets of 15 and 38 before the menu is shown there.
                    System.Windows.Point mouse = actDOC.Editor.PointToScreen(GripPoint, Convert.ToInt16(Application.GetSystemVariable("CVPORT")));
                    mouse.Offset(actDOC.Window.DeviceIndependentLocation.X + 15, actDOC.Window.DeviceIndependentLocation.Y + 38);
                    menu.Show(Convert.ToInt32(mouse.X), Convert.ToInt32(mouse.Y));

                    int ptX = Convert.ToInt32(mouse.X);
                    int ptY = Convert.ToInt32(mouse.Y);
                    menu.Show(new System.Drawing.Point(ptX, ptY));
                }
            }

            // GripHotToWarm drops the grip out of the hot state right away, so clicking it opens
            // the menu instead of starting a drag.
            return ReturnValue.GripHotToWarm;
        }

        /// <summary>
        /// Same fill-then-outline drawing as the move grip, but with a triangle from
        /// GripGeometryClass.GripTriangle oriented by angle.
        /// </summary>
        public override bool ViewportDraw(ViewportDraw _wd, ObjectId _entid, DrawType _type, Point3d? _imageGripPoint, Int32 _gripSizeInPixels)
        {
            Point3dCollection vertices = new Point3dCollection();

            vertices = GripGeometryClass.GripTriangle(_wd, _entid, _gripSizeInPixels, GripPoint, angle);

            _wd.SubEntityTraits.FillType = FillType.FillAlways;
            _wd.Geometry.Polygon(vertices);

            _wd.SubEntityTraits.FillType = FillType.FillNever;
            _wd.SubEntityTraits.TrueColor = ConstantClass.BorderColor;
            _wd.Geometry.Polygon(vertices);

            return true;
        }

        /// <summary>
        /// Sets ValueType to Ratio. The document lock is needed because this runs from a WinForms
        /// click, not inside an AutoCAD command. The xdata is rewritten only when the DipKey key is
        /// present and reads back; otherwise the transaction commits with no change.
        /// </summary>
        private void item_ratio_click(object sender, EventArgs e)
        {
            // Overwritten by XDataRead; this initial instance is never written back.
            DipKeyClass dipKey = new DipKeyClass();

            Document doc = Application.DocumentManager.MdiActiveDocument;
            Database db = doc.Database;
            Editor ed = doc.Editor;

            using (DocumentLock docLock = doc.LockDocument())
            {
                using (Transaction tr = new OpenCloseTransaction())
                {
                    // Reopened by the ObjectId kept from OnHotGrip, since the earlier transaction
                    // is closed.
                    Polyline pl = (Polyline)tr.GetObject(pline.ObjectId, OpenMode.ForWrite);
                    if (XDataClass.IsEntHasXData(pl, XDataClass.XDataKeyDipKey))
                    {
                        if (XDataClass.XDataRead(pl, out dipKey))
                        {
                            dipKey.ValueType = AngleTypeEnum.Ratio;
                            // XDataUpdate takes the polyline by ref and stores the changed
                            // DipKeyClass. The change is kept by the Commit that follows.
                            XDataClass.XDataUpdate(ref pl, dipKey);
                        }
                    }
                    tr.Commit();
                }
            }
        }

        /// <summary>
        /// Same steps as item_ratio_click, setting ValueType to Decimal.
        /// </summary>
        private void item_decimal_click(object sender, EventArgs e)
        {
            DipKeyClass dipKey = new DipKeyClass();

            Document doc = Application.DocumentManager.MdiActiveDocument;
            Database db = doc.Database;
            Editor ed = doc.Editor;

            using (DocumentLock docLock = doc.LockDocument())
            {
                using (Transaction tr = new OpenCloseTransaction())
                {
                    Polyline pl = (Polyline)tr.GetObject(pline.ObjectId, OpenMode.ForWrite);
                    if (XDataClass.IsEntHasXData(pl, XDataClass.XDataKeyDipKey))
                    {
                        if (XDataClass.XDataRead(pl, out dipKey))
                        {
                            dipKey.ValueType = AngleTypeEnum.Decimal;
                            XDataClass.XDataUpdate(ref pl, dipKey);
                        }
                    }
                    tr.Commit();
                }
            }
        }

        /// <summary>
        /// Same steps as item_ratio_click, setting ValueType to Percent.
        /// </summary>
        private void item_percent_click(object sender, EventArgs e)
        {
            DipKeyClass dipKey = new DipKeyClass();

            Document doc = Application.DocumentManager.MdiActiveDocument;
            Database db = doc.Database;
            Editor ed = doc.Editor;

            using (DocumentLock docLock = doc.LockDocument())
            {
                using (Transaction tr = new OpenCloseTransaction())
                {
                    Polyline pl = (Polyline)tr.GetObject(pline.ObjectId, OpenMode.ForWrite);
                    if (XDataClass.IsEntHasXData(pl, XDataClass.XDataKeyDipKey))
                    {
                        if (XDataClass.XDataRead(pl, out dipKey))
                        {
                            dipKey.ValueType = AngleTypeEnum.Percent;
                            XDataClass.XDataUpdate(ref pl, dipKey);
                        }
                    }
                    tr.Commit();
                }
            }
        }

        /// <summary>
        /// Same steps as item_ratio_click, setting ValueType to Permille.
        /// </summary>
        private void item_permille_click(object sender, EventArgs e)
        {
            DipKeyClass dipKey = new DipKeyClass();

            Document doc = Application.DocumentManager.MdiActiveDocument;
            Database db = doc.Database;
            Editor ed = doc.Editor;

            using (DocumentLock docLock = doc.LockDocument())
            {
                using (Transaction tr = new OpenCloseTransaction())
                {
                    Polyline pl = (Polyline)tr.GetObject(pline.ObjectId, OpenMode.ForWrite);
                    if (XDataClass.IsEntHasXData(pl, XDataClass.XDataKeyDipKey))
                    {
                        if (XDataClass.XDataRead(pl, out dipKey))
                        {
                            dipKey.ValueType = AngleTypeEnum.Permille;
                            XDataClass.XDataUpdate(ref pl, dipKey);
                        }
                    }
                    tr.Commit();
                }
            }
        }

        /// <summary>
        /// Same steps as item_ratio_click, setting ValueType to Degree.
        /// </summary>
        private void item_degree_click(object sender, EventArgs e)
        {
            DipKeyClass dipKey = new DipKeyClass();

            Document doc = Application.DocumentManager.MdiActiveDocument;
            Database db = doc.Database;
            Editor ed = doc.Editor;

            using (DocumentLock docLock = doc.LockDocument())
            {
                using (Transaction tr = new OpenCloseTransaction())
                {
                    Polyline pl = (Polyline)tr.GetObject(pline.ObjectId, OpenMode.ForWrite);
                    if (XDataClass.IsEntHasXData(pl, XDataClass.XDataKeyDipKey))
                    {
                        if (XDataClass.XDataRead(pl, out dipKey))
                        {
                            dipKey.ValueType = AngleTypeEnum.Degree;
                            XDataClass.XDataUpdate(ref pl, dipKey);
                        }
                    }
                    tr.Commit();
                }
            }
        }
    }
}
