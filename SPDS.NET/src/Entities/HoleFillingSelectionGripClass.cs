/*
 * Draws a filled, outlined triangular grip for a circle that carries hole-filling data. When the
 * grip is made hot, it pops up a context menu with four quadrant items. OnHotGrip reads the
 * circle's stored quadrant flags to tick the matching items and keeps the circle in a field. Each
 * item's click handler later reopens that circle by its ObjectId under a document lock, flips one
 * flag and writes the data back. OnHotGrip must therefore run before any handler, and it never
 * changes the entity itself.
 */
using System;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.EditorInput;
using Autodesk.AutoCAD.Geometry;

using Autodesk.AutoCAD.GraphicsInterface;

using SPDS.NET;
using SPDS.NET.Language;

namespace SPDS.NET.Entities
{
    /// <summary>
    /// Класс грипа выбора четвертей заполнения отверстия
    /// </summary>
    public class HoleFillingSelectionGripClass : HoleFillingGripClass
    {
        /// <summary>
        /// Угол
        /// </summary>
        private double angle = 0;

        /// <summary>
        /// Окружность, на которой расположен грип
        /// </summary>
        private Circle circle;

        /// <summary>
        /// Конструктор
        /// </summary>
        /// <param name="_point">Точка в центр грипа</param>
        /// <param name="_angle">Угол грипа</param>
        /// <param name="_type">Тип грипа</param>
        public HoleFillingSelectionGripClass(Point3d _point, double _angle, GripTypeEnum _type = GripTypeEnum.None) : base(_point, _type)
        {
            //Запоминаем точку
            base.GripPoint = _point;

            this.PointType = _type;

            // The angle is used only in ViewportDraw, where it orients the triangle built by
            // GripTriangle.
            angle = _angle;
        }

        /// <summary>
        /// Переопределение метода OnHotGrip
        /// </summary>
        /// <param name="_entid">Id объекта с грипом</param>
        /// <param name="contextFlags">Контекст</param>
        /// <returns></returns>
        public override GripData.ReturnValue OnHotGrip(ObjectId _entid, GripData.Context contextFlags)
        {
            // Supplies the localized captions of the four menu items.
            LanguageClass language = new LanguageClass();
            Entity iEnt;
            Autodesk.AutoCAD.ApplicationServices.DocumentCollection dm = Autodesk.AutoCAD.ApplicationServices.Application.DocumentManager;
            Autodesk.AutoCAD.ApplicationServices.Document doc = dm.MdiActiveDocument;
            Database db = doc.Database;

            // The entity is only fetched here; the menu handlers reopen the circle in their own
            // transactions, so no change is made in this one.
            using (OpenCloseTransaction tr = new OpenCloseTransaction())
            {
                iEnt = (Entity)tr.GetObject(_entid, OpenMode.ForWrite);
                tr.Commit();
            }

            // Any other entity type gets no menu, and the grip still reports no change.
            if (iEnt is Circle)
            {
                // Kept in a field because the click handlers run after this method has returned
                // and need this circle's ObjectId.
                circle = (Circle)iEnt;

                HoleFillingClass hfData = new HoleFillingClass();

                // Without readable hole-filling data no menu is shown.
                if (XDataClass.XDataRead(circle, out hfData))
                {
                    System.Windows.Forms.ContextMenuStrip mnu = null;

                    mnu = new System.Windows.Forms.ContextMenuStrip();

                    System.Windows.Forms.ToolStripMenuItem itmQ1 = new System.Windows.Forms.ToolStripMenuItem();
                    itmQ1.Text = language.HoleFilling.Q1;

                    // Each item is ticked from its stored flag, so the menu mirrors the current
                    // state; with only Quardant1 set, just the first item shows a check.
                    if (hfData.Quardant1) itmQ1.Checked = true;

                    itmQ1.Click += new EventHandler(item_q1_click);

                    mnu.Items.Add(itmQ1);

                    System.Windows.Forms.ToolStripMenuItem itmQ2 = new System.Windows.Forms.ToolStripMenuItem();
                    itmQ2.Text = language.HoleFilling.Q2;

                    if (hfData.Quardant2) itmQ2.Checked = true;

                    itmQ2.Click += new EventHandler(item_q2_click);

                    mnu.Items.Add(itmQ2);

                    System.Windows.Forms.ToolStripMenuItem itmQ3 = new System.Windows.Forms.ToolStripMenuItem();
                    itmQ3.Text = language.HoleFilling.Q3;

                    if (hfData.Quardant3) itmQ3.Checked = true;

                    itmQ3.Click += new EventHandler(item_q3_click);

                    mnu.Items.Add(itmQ3);

                    System.Windows.Forms.ToolStripMenuItem itmQ4 = new System.Windows.Forms.ToolStripMenuItem();
                    itmQ4.Text = language.HoleFilling.Q4;

                    if (hfData.Quardant4) itmQ4.Checked = true;

                    itmQ4.Click += new EventHandler(item_q4_click);

                    mnu.Items.Add(itmQ4);

                    // The grip point is mapped to screen coordinates of the current viewport,
                    // whose number is read from the CVPORT system variable and narrowed to a
                    // short.
                    System.Windows.Point loc = doc.Editor.PointToScreen(GripPoint, Convert.ToInt16(Autodesk.AutoCAD.ApplicationServices.Core.Application.GetSystemVariable("CVPORT")));
                    // Adds the window's device-independent location plus fixed offsets of 15 and
                    // 38, so a grip at (200, 100) in a window at (0, 0) gives (215, 138).
                    loc.Offset(doc.Window.DeviceIndependentLocation.X + 15,
                    doc.Window.DeviceIndependentLocation.Y + 38);
                    mnu.Show(Convert.ToInt32(loc.X), Convert.ToInt32(loc.Y));

                    int mode_X, mode_Y;
                    // Convert.ToInt32 rounds to the nearest integer, with halves going to the even
                    // value, so 215.5 becomes 216 and 214.5 becomes 214.
                    mode_X = Convert.ToInt32(loc.X);
                    mode_Y = Convert.ToInt32(loc.Y);
                    mnu.Show(new System.Drawing.Point(mode_X, mode_Y));
                }
            }

            // The return value is the same on every path; quadrant changes happen only later in
            // the click handlers.
            return GripData.ReturnValue.NoChange;
        }

        /// <summary>
        /// Переопределение метода отображения грипа
        /// </summary>
        /// <param name="_wd">Окно отображения</param>
        /// <param name="_entid">Id сущности</param>
        /// <param name="_type">Тип</param>
        /// <param name="_imageGripPoint">Точка отображения</param>
        /// <param name="_gripSizeInPixels">Размер грипа</param>
        /// <returns>Истина</returns>
        public override bool ViewportDraw(ViewportDraw _wd, ObjectId _entid, DrawType _type, Point3d? _imageGripPoint, int _gripSizeInPixels)
        {
            //Создаем колекцию точек
            Point3dCollection p3dcol = new Point3dCollection();

            //Получаем точки грипа
            p3dcol = GripGeometryClass.GripTriangle(_wd, _entid, _gripSizeInPixels, base.GripPoint, angle);

            // The triangle is filled first and then outlined in the border colour over it, so its
            // edge stays visible against the fill.
            _wd.SubEntityTraits.FillType = FillType.FillAlways;

            _wd.Geometry.Polygon(p3dcol);

            _wd.SubEntityTraits.FillType = FillType.FillNever;

            _wd.SubEntityTraits.TrueColor = ConstantClass.BorderColor;

            _wd.Geometry.Polygon(p3dcol);

            return true;
        }

        /// <summary>
        /// Обработка нажатия кнопки
        /// </summary>
        /// <param name="_obj">Объект</param>
        /// <param name="_e">Состояние</param>
        private void item_q1_click(object _obj, EventArgs _e)
        {
            // Toggles the first quadrant of the circle that OnHotGrip stored; the other three
            // handlers follow the same steps for their own flag.
            HoleFillingClass hfData = new HoleFillingClass();

            Autodesk.AutoCAD.ApplicationServices.DocumentCollection dm = Autodesk.AutoCAD.ApplicationServices.Application.DocumentManager;
            Autodesk.AutoCAD.ApplicationServices.Document doc = dm.MdiActiveDocument;
            Database db = doc.Database;
            Editor ed = doc.Editor;

            // The document must be locked because the click comes from a menu event outside any
            // command, where AutoCAD requires a lock before the database is modified.
            using (doc.LockDocument())
            {
                using (OpenCloseTransaction tr = new OpenCloseTransaction())
                {
                    // Relies on the circle field set by OnHotGrip; the circle is reopened for
                    // write by its ObjectId because the transaction that fetched the stored
                    // reference has already ended.
                    Circle circle = (Circle)tr.GetObject(this.circle.ObjectId, OpenMode.ForWrite);

                    // If the key is missing or the data cannot be read, the transaction is still
                    // committed but nothing is changed.
                    if (XDataClass.IsEntHasXData(circle, XDataClass.XDataKeyHoleFilling))
                    {
                        if (XDataClass.XDataRead(circle, out hfData))
                        {
                            // The flag is inverted: a ticked quadrant becomes cleared and a
                            // cleared one becomes ticked.
                            if (hfData.Quardant1) hfData.Quardant1 = false;
                            else hfData.Quardant1 = true;

                            // The whole data set is written back with only the flipped flag
                            // differing; it is saved when the transaction commits below.
                            XDataClass.XDataUpdate(ref circle, hfData);
                        }
                    }

                    // Committing is what persists the updated xdata.
                    tr.Commit();
                }
            }
        }

        /// <summary>
        /// Обработка нажатия кнопки
        /// </summary>
        /// <param name="_obj">Объект</param>
        /// <param name="_e">Состояние</param>
        private void item_q2_click(object _obj, EventArgs _e)
        {
            // Same steps as the first handler, acting on the second quadrant flag.
            HoleFillingClass hfData = new HoleFillingClass();

            Autodesk.AutoCAD.ApplicationServices.DocumentCollection dm = Autodesk.AutoCAD.ApplicationServices.Application.DocumentManager;
            Autodesk.AutoCAD.ApplicationServices.Document doc = dm.MdiActiveDocument;
            Database db = doc.Database;
            Editor ed = doc.Editor;

            using (doc.LockDocument())
            {
                using (OpenCloseTransaction tr = new OpenCloseTransaction())
                {
                    Circle circle = (Circle)tr.GetObject(this.circle.ObjectId, OpenMode.ForWrite);

                    if (XDataClass.IsEntHasXData(circle, XDataClass.XDataKeyHoleFilling))
                    {
                        if (XDataClass.XDataRead(circle, out hfData))
                        {
                            // Inverts Quardant2 only; the other three flags are written back
                            // unchanged.
                            if (hfData.Quardant2) hfData.Quardant2 = false;
                            else hfData.Quardant2 = true;

                            XDataClass.XDataUpdate(ref circle, hfData);
                        }
                    }

                    tr.Commit();
                }
            }
        }

        /// <summary>
        /// Обработка нажатия кнопки
        /// </summary>
        /// <param name="_obj">Объект</param>
        /// <param name="_e">Состояние</param>
        private void item_q3_click(object _obj, EventArgs _e)
        {
            // Same steps as the first handler, acting on the third quadrant flag.
            HoleFillingClass hfData = new HoleFillingClass();

            Autodesk.AutoCAD.ApplicationServices.DocumentCollection dm = Autodesk.AutoCAD.ApplicationServices.Application.DocumentManager;
            Autodesk.AutoCAD.ApplicationServices.Document doc = dm.MdiActiveDocument;
            Database db = doc.Database;
            Editor ed = doc.Editor;

            using (doc.LockDocument())
            {
                using (OpenCloseTransaction tr = new OpenCloseTransaction())
                {
                    Circle circle = (Circle)tr.GetObject(this.circle.ObjectId, OpenMode.ForWrite);

                    if (XDataClass.IsEntHasXData(circle, XDataClass.XDataKeyHoleFilling))
                    {
                        if (XDataClass.XDataRead(circle, out hfData))
                        {
                            // Inverts Quardant3 only.
                            if (hfData.Quardant3) hfData.Quardant3 = false;
                            else hfData.Quardant3 = true;

                            XDataClass.XDataUpdate(ref circle, hfData);
                        }
                    }

                    tr.Commit();
                }
            }
        }

        /// <summary>
        /// Обработка нажатия кнопки
        /// </summary>
        /// <param name="_obj">Объект</param>
        /// <param name="_e">Состояние</param>
        private void item_q4_click(object _obj, EventArgs _e)
        {
            // Same steps as the first handler, acting on the fourth quadrant flag.
            HoleFillingClass hfData = new HoleFillingClass();

            Autodesk.AutoCAD.ApplicationServices.DocumentCollection dm = Autodesk.AutoCAD.ApplicationServices.Application.DocumentManager;
            Autodesk.AutoCAD.ApplicationServices.Document doc = dm.MdiActiveDocument;
            Database db = doc.Database;
            Editor ed = doc.Editor;

            using (doc.LockDocument())
            {
                using (OpenCloseTransaction tr = new OpenCloseTransaction())
                {
                    Circle circle = (Circle)tr.GetObject(this.circle.ObjectId, OpenMode.ForWrite);

                    if (XDataClass.IsEntHasXData(circle, XDataClass.XDataKeyHoleFilling))
                    {
                        if (XDataClass.XDataRead(circle, out hfData))
                        {
                            // Inverts Quardant4 only, e.g. false becomes true and the fourth item
                            // is ticked the next time the menu opens.
                            if (hfData.Quardant4) hfData.Quardant4 = false;
                            else hfData.Quardant4 = true;

                            XDataClass.XDataUpdate(ref circle, hfData);
                        }
                    }

                    // As in the other handlers, the commit saves the change.
                    tr.Commit();
                }
            }
        }
    }
}
