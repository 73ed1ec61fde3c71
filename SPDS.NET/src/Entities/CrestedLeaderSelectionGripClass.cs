/*
 * Shows the user a menu for choosing the arrow style of a crested leader and writes the chosen
 * style back to the polyline's extended data. OnHotGrip opens the entity behind the grip and keeps
 * it in the pline field. When its leader data reads successfully, it builds a seven-item menu and
 * shows it near the grip. Each item's click handler runs later, after OnHotGrip has returned. The
 * handler reopens the same polyline through pline, sets ArrowType and saves the data. ViewportDraw
 * paints the grip as a triangle turned by the angle passed to the constructor.
 */
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Geometry;
using Autodesk.AutoCAD.GraphicsInterface;
using SPDS.NET.Language;
using System;
using System.Drawing;
using System.Windows;
using System.Windows.Forms;
using Application = Autodesk.AutoCAD.ApplicationServices.Core.Application;
using Polyline = Autodesk.AutoCAD.DatabaseServices.Polyline;

namespace SPDS.NET.Entities
{
    /// <summary>
    /// Класс обработки грипа выбора Крестикового выноcного элемента
    /// </summary>
    public class CrestedLeaderSelectionGripClass : CrestedLeaderGripClass
    {
        /// <summary>
        /// Rotation in radians given at construction; it is used only by ViewportDraw to orient the
        /// triangle.
        /// </summary>
        private Double angle;
        /// <summary>
        /// Set in OnHotGrip and read by every click handler to find the polyline again. The menu is
        /// only shown after this field is assigned, so a handler cannot run while it is still
        /// empty.
        /// </summary>
        private Autodesk.AutoCAD.DatabaseServices.Polyline pline;

        /// <summary>
        /// Конструктор
        /// </summary>
        /// <param name="_point">Позиция</param>
        /// <param name="_angle">Угол поворота грипа в радианах</param>
        /// <param name="_type">Тип</param>
        public CrestedLeaderSelectionGripClass(Autodesk.AutoCAD.Geometry.Point3d _point,
            Double _angle, GripTypeEnum _type = GripTypeEnum.None)
            : base(_point, _type)
        {
            // Position and type are assigned here as well as being passed to the base constructor.
            // GripPoint is later used both for drawing and for placing the menu.
            GripPoint = _point;
            PointType = _type;
            angle = _angle;
        }

        /// <summary>
        /// Переопределить клик для грипа
        /// </summary>
        /// <param name="_entid">Id примитива</param>
        /// <param name="contextFlags">Флаг контекста</param>
        /// <returns></returns>
        public override Autodesk.AutoCAD.DatabaseServices.GripData.ReturnValue OnHotGrip
            (Autodesk.AutoCAD.DatabaseServices.ObjectId _entid,
            Autodesk.AutoCAD.DatabaseServices.GripData.Context contextFlags)
        {
            // Определяем язык пользователя
            SPDS.NET.Language.LanguageClass language = new SPDS.NET.Language.LanguageClass();
            // Получаем полилинию выносного элемента
            Autodesk.AutoCAD.DatabaseServices.Entity ent;
            // db is not used further in this method.
            var db = Application.DocumentManager.MdiActiveDocument.Database;
            using (var tr = new OpenCloseTransaction())
            {
                // The entity is fetched only to test its type and read its extended data. The
                // transaction commits straight away, and the object is used after it ends.
                ent = (Entity)tr.GetObject(_entid, OpenMode.ForWrite);
                tr.Commit();
            }
            // For any entity that is not a polyline, nothing is shown and the method falls through
            // to GripHotToWarm.
            if (ent is Polyline)
            {
                pline = ent as Polyline;
                // The new instance is replaced by the out parameter of XDataRead. If the read
                // fails, no menu is built.
                CrestedLeaderClass cl = new CrestedLeaderClass();
                // Если возможно прочитать XData примитива
                if (XDataClass.XDataRead(pline, out cl))
                {
                    // Создаем контекстное меню
                    ContextMenuStrip m = new ContextMenuStrip();
                    // Each menu item shows a localized label and is wired to a handler that stores
                    // one fixed ArrowEnum value.
                    var item1 = new ToolStripMenuItem();
                    item1.Text = language.CrestedLeader.HalfArrow;
                    // A check mark appears only on the item that matches the stored ArrowType. If
                    // the stored value matches none of the seven, no item is checked.
                    if (cl.ArrowType == ArrowEnum.HalfArrow)
                        item1.Checked = true;
                    // The handler is an instance method, so the click reaches this grip object and
                    // its pline field after OnHotGrip has finished.
                    item1.Click += (item_halfarrow_click);
                    m.Items.Add(item1);

                    // Point style item; same pattern as the half-arrow item.
                    var item2 = new ToolStripMenuItem();
                    item2.Text = language.CrestedLeader.Point;
                    if (cl.ArrowType == ArrowEnum.Point)
                        item2.Checked = true;
                    item2.Click += (item_point_click);
                    m.Items.Add(item2);

                    // Resection style item; same pattern.
                    var item3 = new ToolStripMenuItem();
                    item3.Text = language.CrestedLeader.Resection;
                    if (cl.ArrowType == ArrowEnum.Resection)
                        item3.Checked = true;
                    item3.Click += (item_resection_click);
                    m.Items.Add(item3);

                    // Angle style item; same pattern.
                    var item4 = new ToolStripMenuItem();
                    item4.Text = language.CrestedLeader.Angle;
                    if (cl.ArrowType == ArrowEnum.Angle)
                        item4.Checked = true;
                    item4.Click += (item_angle_click);
                    m.Items.Add(item4);

                    // Arrow style item; same pattern.
                    var item10 = new ToolStripMenuItem();
                    item10.Text = language.CrestedLeader.Arrow;
                    if (cl.ArrowType == ArrowEnum.Arrow)
                        item10.Checked = true;
                    item10.Click += (item_arrow_click);
                    m.Items.Add(item10);

                    // Open arrow style item; same pattern.
                    var item6 = new ToolStripMenuItem();
                    item6.Text = language.CrestedLeader.OpenArrow;
                    if (cl.ArrowType == ArrowEnum.OpenArrow)
                        item6.Checked = true;
                    item6.Click += (item_openarrow_click);
                    m.Items.Add(item6);

                    // Closed arrow item. It is compared against ArrowEnum.CloseArrow, the same
                    // value that its handler stores.
                    var item7 = new ToolStripMenuItem();
                    item7.Text = language.CrestedLeader.ClosedArrow;
                    if (cl.ArrowType == ArrowEnum.CloseArrow)
                        item7.Checked = true;
                    item7.Click += (item_closedarrow_click);
                    m.Items.Add(item7);
                    // Позиция своя не касаемо текущей позиции курсора
                    var doc = Application.DocumentManager.MdiActiveDocument;
                    // Converts the grip's drawing position to a point in the current viewport,
                    // whose number is taken from the CVPORT system variable.
                    System.Windows.Point point = doc.Editor.PointToScreen(GripPoint, Convert.ToInt16(Application.GetSystemVariable("CVPORT")));
                    // Shifts the point by the document window's device-independent location plus
                    // fixed pixel margins, so the menu opens near the grip rather than at the
                    // cursor.
                    point.Offset(doc.Window.DeviceIndependentLocation.X + 15, doc.Window.DeviceIndependentLocation.Y + 38);
                    // ContextMenuStrip.Show does not block, so the menu stays open while OnHotGrip
                    // continues and returns.
                    m.Show(Convert.ToInt32(point.X), Convert.ToInt32(point.Y));
                    // Rounds the shifted coordinates to whole pixels for the Point overload of
                    // Show.
                    int x = Convert.ToInt32(point.X);
                    int y = Convert.ToInt32(point.Y);
                    m.Show(new System.Drawing.Point(x, y));
                }
            }
            // Returned on every path, so the grip goes back to the warm state. Any change to the
            // leader happens later, in a click handler, not here.
            return Autodesk.AutoCAD.DatabaseServices.GripData.ReturnValue.GripHotToWarm;
        }

        /// <summary>
        /// Переопределить отрисовку для грипа
        /// </summary>
        /// <param name="_wd">Контекст окружения</param>
        /// <param name="_entid">Id примитива</param>
        /// <param name="_type">Тип отрисовки</param>
        /// <param name="_imageGripPoint">Дополнительные опции</param>
        /// <param name="_gripSizeInPixels">Размер грипа в пикселях</param>
        /// <returns>Выполненная пометка для перерисовки</returns>
        public override bool ViewportDraw(Autodesk.AutoCAD.GraphicsInterface.ViewportDraw _wd,
            Autodesk.AutoCAD.DatabaseServices.ObjectId _entid,
            Autodesk.AutoCAD.DatabaseServices.GripData.DrawType _type,
            Nullable<Autodesk.AutoCAD.Geometry.Point3d> _imageGripPoint, int _gripSizeInPixels)
        {
            // Создаем коллекцию точек, которые нам нужны
            Point3dCollection point_collection = new Point3dCollection();
            // Вершины двухстороннего объекта на позицию грипа
            point_collection = GripGeometryClass.GripTriangle(_wd, _entid, _gripSizeInPixels, GripPoint, angle);
            // Отрисовываем залитый двухсторонний объект
            _wd.SubEntityTraits.FillType = Autodesk.AutoCAD.GraphicsInterface.FillType.FillAlways;
            // The triangle is drawn filled first, using whatever color is current at that moment.
            _wd.Geometry.Polygon(point_collection);
            // Отрисовываем границу двухстороннего объекта
            _wd.SubEntityTraits.FillType = FillType.FillNever;
            // The border color is set only after the fill, so it affects the outline and not the
            // fill.
            _wd.SubEntityTraits.TrueColor = ConstantClass.BorderColor;
            // The same vertices are drawn again unfilled, so the outline sits on top of the filled
            // shape.
            _wd.Geometry.Polygon(point_collection);
            return true;
        }


        // Обработчики меню и пунктов
        private void item_halfarrow_click(object sender, EventArgs e)
        {
            // Stores HalfArrow as the arrow type; the other six handlers follow the same steps
            // with a different value. The instance created here is replaced by the out parameter
            // of XDataRead.
            CrestedLeaderClass cl = new CrestedLeaderClass();
            var db = Application.DocumentManager.MdiActiveDocument.Database;
            var doc = Application.DocumentManager.MdiActiveDocument;
            var ed = doc.Editor;
            // The click arrives as a Windows Forms event outside the grip call, so the document is
            // locked before the database is written.
            using (doc.LockDocument())
            {
                using (var tr = new OpenCloseTransaction())
                {
                    // Reopens the polyline by the id saved in pline during OnHotGrip, this time
                    // for writing inside the lock.
                    var pline_r = tr.GetObject(pline.ObjectId, OpenMode.ForWrite) as Polyline;
                    // The key check runs before the read because && short-circuits. If either step
                    // fails, the data is left unchanged, but the transaction still commits.
                    if (XDataClass.IsEntHasXData(pline_r, XDataClass.XDataKeyCrestedLeader)
                        && XDataClass.XDataRead(pline_r, out cl))
                    {
                        cl.ArrowType = ArrowEnum.HalfArrow;
                        // Writes the whole leader object back into the polyline's extended data;
                        // the commit below saves it.
                        XDataClass.XDataUpdate(ref pline_r, cl);
                    }
                    tr.Commit();
                }
            }
        }
        /// <summary>
        /// Same steps as the half-arrow handler, storing ArrowEnum.Point.
        /// </summary>
        private void item_point_click(object sender, EventArgs e)
        {
            CrestedLeaderClass cl = new CrestedLeaderClass();
            var db = Application.DocumentManager.MdiActiveDocument.Database;
            var doc = Application.DocumentManager.MdiActiveDocument;
            var ed = doc.Editor;
            using (doc.LockDocument())
            {
                using (var tr = new OpenCloseTransaction())
                {
                    var pline_r = tr.GetObject(pline.ObjectId, OpenMode.ForWrite) as Polyline;
                    if (XDataClass.IsEntHasXData(pline_r, XDataClass.XDataKeyCrestedLeader)
                        && XDataClass.XDataRead(pline_r, out cl))
                    {
                        // Only ArrowType changes; every other leader setting read from the data is
                        // written back as it was.
                        cl.ArrowType = ArrowEnum.Point;
                        XDataClass.XDataUpdate(ref pline_r, cl);
                    }
                    tr.Commit();
                }
            }
        }
        /// <summary>
        /// Same steps as the half-arrow handler, storing ArrowEnum.Resection.
        /// </summary>
        private void item_resection_click(object sender, EventArgs e)
        {
            CrestedLeaderClass cl = new CrestedLeaderClass();
            var db = Application.DocumentManager.MdiActiveDocument.Database;
            var doc = Application.DocumentManager.MdiActiveDocument;
            var ed = doc.Editor;
            using (doc.LockDocument())
            {
                using (var tr = new OpenCloseTransaction())
                {
                    var pline_r = tr.GetObject(pline.ObjectId, OpenMode.ForWrite) as Polyline;
                    if (XDataClass.IsEntHasXData(pline_r, XDataClass.XDataKeyCrestedLeader)
                        && XDataClass.XDataRead(pline_r, out cl))
                    {
                        cl.ArrowType = ArrowEnum.Resection;
                        XDataClass.XDataUpdate(ref pline_r, cl);
                    }
                    // The commit runs whether or not the data was updated.
                    tr.Commit();
                }
            }
        }
        /// <summary>
        /// Same steps as the half-arrow handler, storing ArrowEnum.Angle.
        /// </summary>
        private void item_angle_click(object sender, EventArgs e)
        {
            CrestedLeaderClass cl = new CrestedLeaderClass();
            var db = Application.DocumentManager.MdiActiveDocument.Database;
            var doc = Application.DocumentManager.MdiActiveDocument;
            var ed = doc.Editor;
            using (doc.LockDocument())
            {
                using (var tr = new OpenCloseTransaction())
                {
                    var pline_r = tr.GetObject(pline.ObjectId, OpenMode.ForWrite) as Polyline;
                    if (XDataClass.IsEntHasXData(pline_r, XDataClass.XDataKeyCrestedLeader)
                        && XDataClass.XDataRead(pline_r, out cl))
                    {
                        // Selecting the already-checked item still rewrites the data with the same
                        // value.
                        cl.ArrowType = ArrowEnum.Angle;
                        XDataClass.XDataUpdate(ref pline_r, cl);
                    }
                    tr.Commit();
                }
            }
        }
        /// <summary>
        /// Same steps as the half-arrow handler, storing ArrowEnum.Arrow.
        /// </summary>
        private void item_arrow_click(object sender, EventArgs e)
        {
            CrestedLeaderClass cl = new CrestedLeaderClass();
            var db = Application.DocumentManager.MdiActiveDocument.Database;
            var doc = Application.DocumentManager.MdiActiveDocument;
            var ed = doc.Editor;
            using (doc.LockDocument())
            {
                using (var tr = new OpenCloseTransaction())
                {
                    var pline_r = tr.GetObject(pline.ObjectId, OpenMode.ForWrite) as Polyline;
                    if (XDataClass.IsEntHasXData(pline_r, XDataClass.XDataKeyCrestedLeader)
                        && XDataClass.XDataRead(pline_r, out cl))
                    {
                        // Matches item10, whose check mark depends on ArrowEnum.Arrow.
                        cl.ArrowType = ArrowEnum.Arrow;
                        XDataClass.XDataUpdate(ref pline_r, cl);
                    }
                    tr.Commit();
                }
            }
        }
        /// <summary>
        /// Same steps as the half-arrow handler, storing ArrowEnum.OpenArrow.
        /// </summary>
        private void item_openarrow_click(object sender, EventArgs e)
        {
            CrestedLeaderClass cl = new CrestedLeaderClass();
            var db = Application.DocumentManager.MdiActiveDocument.Database;
            var doc = Application.DocumentManager.MdiActiveDocument;
            var ed = doc.Editor;
            using (doc.LockDocument())
            {
                using (var tr = new OpenCloseTransaction())
                {
                    var pline_r = tr.GetObject(pline.ObjectId, OpenMode.ForWrite) as Polyline;
                    if (XDataClass.IsEntHasXData(pline_r, XDataClass.XDataKeyCrestedLeader)
                        && XDataClass.XDataRead(pline_r, out cl))
                    {
                        // Matches item6, whose check mark depends on ArrowEnum.OpenArrow.
                        cl.ArrowType = ArrowEnum.OpenArrow;
                        XDataClass.XDataUpdate(ref pline_r, cl);
                    }
                    tr.Commit();
                }
            }
        }
        /// <summary>
        /// Same steps as the half-arrow handler, storing ArrowEnum.CloseArrow for the closed arrow
        /// item.
        /// </summary>
        private void item_closedarrow_click(object sender, EventArgs e)
        {
            CrestedLeaderClass cl = new CrestedLeaderClass();
            var db = Application.DocumentManager.MdiActiveDocument.Database;
            var doc = Application.DocumentManager.MdiActiveDocument;
            var ed = doc.Editor;
            using (doc.LockDocument())
            {
                using (var tr = new OpenCloseTransaction())
                {
                    var pline_r = tr.GetObject(pline.ObjectId, OpenMode.ForWrite) as Polyline;
                    if (XDataClass.IsEntHasXData(pline_r, XDataClass.XDataKeyCrestedLeader)
                        && XDataClass.XDataRead(pline_r, out cl))
                    {
                        cl.ArrowType = ArrowEnum.CloseArrow;
                        // This is the value that item7 compares against when it decides whether to
                        // show its check mark.
                        XDataClass.XDataUpdate(ref pline_r, cl);
                    }
                    tr.Commit();
                }
            }
        }
    }
}
