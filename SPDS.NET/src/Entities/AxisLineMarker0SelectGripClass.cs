/*
 * Grip for an axis line's marker. ViewportDraw paints it as two filled triangles with a border.
 * When the grip is clicked, OnHotGrip reads the axis-line data from the polyline, caches the
 * polyline and shows a context menu next to the grip. Each menu handler runs later: it locks the
 * active document, reopens the polyline by the cached ObjectId for write, changes one field of the
 * stored data (Marker0, Type0 or Marker0Side) and writes it back with XDataUpdate. OnHotGrip must
 * therefore run before any handler.
 */
using System;
using System.Windows.Forms;
using System.Drawing.Design;
using System.Windows;
using Autodesk.AutoCAD.ApplicationServices;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Geometry;
using Autodesk.AutoCAD.EditorInput;
using Autodesk.AutoCAD.Runtime;
using Autodesk.AutoCAD.Colors;
using Autodesk.AutoCAD.GraphicsInterface;

namespace SPDS.NET.Entities
{
    /// <summary>
    /// Класс поведения ручки выбора маркера
    /// </summary>
    public class AxisLineMarker0SelectGripClass : AxisLineGripClass
    {
        #region Закрытые поля
        /// <summary>
        /// This field is null until OnHotGrip has run. The menu handlers use only its ObjectId, to
        /// reopen the polyline in their own transaction.
        /// </summary>
        private Autodesk.AutoCAD.DatabaseServices.Polyline pline;
        #endregion

        #region Конструктор
        /// <summary>
        /// Конструктор класса поведения маркера
        /// </summary>
        /// <param name="_point">Координата точки основной ручки</param>
        /// <param name="_type">Тип активной точки основной ручки</param>
        public AxisLineMarker0SelectGripClass( Point3d _point, GripTypeEnum _type = GripTypeEnum.None )
            : base( _point, _type )
        {
            this.GripPoint = _point;
            this.PointType = _type;
        }
        #endregion

        #region Переопределенные методы
        /// <summary>
        /// Обработка нажатия на вершину осевой линии
        /// </summary>
        /// <param name="_entid">Идентификатор осевой линии</param>
        /// <param name="contextFlags">Описание контекста активации точки осевой линии</param>
        /// <returns>Результат операции</returns>
        public override ReturnValue OnHotGrip( ObjectId _entid, GripData.Context contextFlags )
        {
            // Открытие осевой линии
            Autodesk.AutoCAD.DatabaseServices.Database acCurDb = Autodesk.AutoCAD.ApplicationServices.Core.Application.DocumentManager.MdiActiveDocument.Database;
            Autodesk.AutoCAD.DatabaseServices.Entity ent;
            // Параметры осевой линии
            AxisLineClass axisLine = new AxisLineClass();
            // This stays false for a non-polyline or when the data cannot be read, and then no
            // menu is shown.
            bool hasAxisData = false;
            // The transaction is committed and disposed before the entity is used below, so the
            // extended data is read while it is open; afterwards only the type and ObjectId of ent
            // are used.
            using (Autodesk.AutoCAD.DatabaseServices.OpenCloseTransaction acTrans = new Autodesk.AutoCAD.DatabaseServices.OpenCloseTransaction())
            {
                ent = (Autodesk.AutoCAD.DatabaseServices.Entity)acTrans.GetObject( _entid, Autodesk.AutoCAD.DatabaseServices.OpenMode.ForWrite );
                // The axis-line data is read directly, without the IsEntHasXData check that the
                // menu handlers make first.
                if (ent is Autodesk.AutoCAD.DatabaseServices.Polyline) hasAxisData = XDataClass.XDataRead( (Autodesk.AutoCAD.DatabaseServices.Polyline)ent, out axisLine );
                acTrans.Commit();
            }
            if (ent is Autodesk.AutoCAD.DatabaseServices.Polyline)
            {
                // The polyline is cached for the menu handlers, which run after this method has
                // returned.
                this.pline = (Autodesk.AutoCAD.DatabaseServices.Polyline)ent;
                // Вывод меню
                if (hasAxisData)
                {
                    // The menu is rebuilt on each hot-grip click from the current data. Reflect
                    // and hide appear only while Marker0 is set; the marker-type submenu always
                    // appears.
                    ContextMenuStrip contextmenu = new ContextMenuStrip();

                    // Меню - отразить маркер
                    if (axisLine.Marker0)
                    {
                        ToolStripMenuItem itemrefl = new ToolStripMenuItem();
                        itemrefl.Text = MainClass.lang.Axis.ReflectMarker0;
                        itemrefl.Click += new EventHandler( item_reflect_click );
                        contextmenu.Items.Add( itemrefl );
                    }

                    // Меню - вид маркера
                    ToolStripMenuItem itemMarker = new ToolStripMenuItem();
                    itemMarker.Text = MainClass.lang.Axis.MarkerType;
                    ToolStripMenuItem itemT1 = new ToolStripMenuItem();
                    itemT1.Text = MainClass.lang.Axis.Type1;
                    itemT1.Click += new EventHandler( item_type1_click );
                    // The current Type0 ticks the matching entry: 0 ticks the first type, 1 the
                    // second, and any other value neither.
                    if (axisLine.Type0 == 0) itemT1.Checked = true;
                    itemMarker.DropDownItems.Add( itemT1 );
                    ToolStripMenuItem itemT2 = new ToolStripMenuItem();
                    itemT2.Text = MainClass.lang.Axis.Type2;
                    itemT2.Click += new EventHandler( item_type2_click );
                    if (axisLine.Type0 == 1) itemT2.Checked = true;
                    itemMarker.DropDownItems.Add( itemT2 );                    
                    contextmenu.Items.Add( itemMarker );

                    // Меню скрыть маркер
                    if (axisLine.Marker0)
                    {
                        ToolStripMenuItem itemHide = new ToolStripMenuItem();
                        itemHide.Text = MainClass.lang.Axis.Marker0Hide;
                        itemHide.Click += new EventHandler( item_hide_click );
                        contextmenu.Items.Add( itemHide );
                    }

                    // Координаты вывода меню
                    Autodesk.AutoCAD.ApplicationServices.Document doc = Autodesk.AutoCAD.ApplicationServices.Core.Application.DocumentManager.MdiActiveDocument;
                    // The grip point is converted to screen coordinates for the viewport given by
                    // CVPORT, the current viewport number.
                    System.Windows.Point p = doc.Editor.PointToScreen(this.GripPoint, System.Convert.ToInt16(Autodesk.AutoCAD.ApplicationServices.Core.Application.GetSystemVariable("CVPORT")));
                    // The point is then shifted by the window's device-independent location plus
                    // fixed amounts of 15 and 38.
                    p.Offset(doc.Window.DeviceIndependentLocation.X + 15, doc.Window.DeviceIndependentLocation.Y + 38);
                    // Show takes integer screen coordinates, so the double values are converted.
                    contextmenu.Show(System.Convert.ToInt32(p.X), System.Convert.ToInt32(p.Y));
                    int x = System.Convert.ToInt32(p.X);
                    int y = System.Convert.ToInt32(p.Y);
                    contextmenu.Show(new System.Drawing.Point(x, y));
                }
            }
            // The grip returns to warm at once; the menu choice is handled later by the click
            // handlers.
            return ReturnValue.GripHotToWarm;        
        }

        /// <summary>
        /// Функция виртуальной отрисовки основных ручек на текущем экране
        /// </summary>
        /// <param name="_wd">Объект отрисовки текущего экрана</param>
        /// <param name="_entid">Идентификатор осевой</param>
        /// <param name="_type">Тип отрисовки ручки</param>
        /// <param name="_imageGripPoint">Координата точки перемещения курсора (null в случае не перемещения курсора)</param>
        /// <param name="_gripSizeInPixels">Размер ручек в пикселях экрана</param>
        /// <returns>Результат операции</returns>
        public override bool ViewportDraw( ViewportDraw _wd, ObjectId _entid, GripData.DrawType _type, Point3d? _imageGripPoint, int _gripSizeInPixels )
        {
            // Точки многоугольников
            Point3dCollection pts1 = new Point3dCollection(); Point3dCollection pts2 = new Point3dCollection();
            // Определение координат точек базового треугольника
            GripGeometryClass.GripTriangleDown( _wd, _entid, _gripSizeInPixels, this.GripPoint, out pts1, out pts2, 0 );
            // Внутренний цвет ручки
            _wd.SubEntityTraits.FillType = FillType.FillAlways;
            // Both triangles are drawn twice: first filled in whatever color the traits hold on
            // entry, then as outlines.
            _wd.Geometry.Polygon( pts1 );
            _wd.Geometry.Polygon( pts2 );
            // Внешний цвет ручки
            _wd.SubEntityTraits.FillType = FillType.FillNever;
            _wd.SubEntityTraits.TrueColor = ConstantClass.BorderColor;
            // FillNever makes this second pass draw only the edges, in ConstantClass.BorderColor,
            // over the filled shapes.
            _wd.Geometry.Polygon( pts1 );
            _wd.Geometry.Polygon( pts2 );
            // Вывод
            return true;
        }
        #endregion

        #region Обработка меню
        /// <summary>
        /// Удаление маркера
        /// </summary>
        private void item_hide_click( Object sender, EventArgs e )
        {
            // A new AxisLineClass is created only to receive XDataRead's out parameter; its
            // contents are replaced when the read succeeds.
            AxisLineClass axisLine = new AxisLineClass();            
            Autodesk.AutoCAD.ApplicationServices.Document doc = Autodesk.AutoCAD.ApplicationServices.Core.Application.DocumentManager.MdiActiveDocument;
            Autodesk.AutoCAD.DatabaseServices.Database acCurDb = doc.Database;
            Autodesk.AutoCAD.EditorInput.Editor ed = doc.Editor;
            // The click comes from the menu after the grip call has returned, so the document is
            // locked before the database is written.
            using (DocumentLock docloc = doc.LockDocument())
            {
                using (Autodesk.AutoCAD.DatabaseServices.OpenCloseTransaction acTrans = new Autodesk.AutoCAD.DatabaseServices.OpenCloseTransaction())
                {
                    // The polyline is reopened by ObjectId instead of using the cached object,
                    // which came from a transaction that is already closed.
                    Autodesk.AutoCAD.DatabaseServices.Polyline pl = (Autodesk.AutoCAD.DatabaseServices.Polyline)acTrans.GetObject( this.pline.ObjectId, Autodesk.AutoCAD.DatabaseServices.OpenMode.ForWrite );                    
                    // The key is checked and the data read on the freshly opened pl, which has the
                    // same ObjectId as the cached pline.
                    if (XDataClass.IsEntHasXData( pl, XDataClass.XDataKeyAxisLine ) && XDataClass.XDataRead( pl, out axisLine ))
                    {
                        // With Marker0 cleared, the next hot-grip click no longer offers the
                        // reflect and hide entries.
                        axisLine.Marker0 = false;
                        // XDataUpdate takes pl by ref and writes the changed data onto the
                        // polyline opened for write.
                        XDataClass.XDataUpdate( ref pl, axisLine );                        
                    }
                    // The transaction is committed whether or not the data was found; when none
                    // was found, nothing was changed.
                    acTrans.Commit();
                }
            }
        }

        /// <summary>
        /// Изменение вида маркера 1
        /// </summary>
        private void item_type1_click( Object sender, EventArgs e )
        {
            AxisLineClass axisLine = new AxisLineClass();
            Autodesk.AutoCAD.ApplicationServices.Document doc = Autodesk.AutoCAD.ApplicationServices.Core.Application.DocumentManager.MdiActiveDocument;
            Autodesk.AutoCAD.DatabaseServices.Database acCurDb = doc.Database;
            Autodesk.AutoCAD.EditorInput.Editor ed = doc.Editor;
            using (DocumentLock docloc = doc.LockDocument())
            {
                using (Autodesk.AutoCAD.DatabaseServices.OpenCloseTransaction acTrans = new Autodesk.AutoCAD.DatabaseServices.OpenCloseTransaction())
                {
                    // This handler uses the same reopen-and-update pattern as hiding the marker.
                    // The data changes only when the axis-line key is present and readable.
                    Autodesk.AutoCAD.DatabaseServices.Polyline pl = (Autodesk.AutoCAD.DatabaseServices.Polyline)acTrans.GetObject( this.pline.ObjectId, Autodesk.AutoCAD.DatabaseServices.OpenMode.ForWrite );
                    if (XDataClass.IsEntHasXData( pl, XDataClass.XDataKeyAxisLine ) && XDataClass.XDataRead( pl, out axisLine ))
                    {
                        // Type0 0 is the value that OnHotGrip shows as the first type, checked.
                        axisLine.Type0 = 0;
                        XDataClass.XDataUpdate( ref pl, axisLine );
                    }
                    acTrans.Commit();
                }
            }
        }

        /// <summary>
        /// Изменение вида маркера 2
        /// </summary>
        private void item_type2_click( Object sender, EventArgs e )
        {
            AxisLineClass axisLine = new AxisLineClass();
            Autodesk.AutoCAD.ApplicationServices.Document doc = Autodesk.AutoCAD.ApplicationServices.Core.Application.DocumentManager.MdiActiveDocument;
            Autodesk.AutoCAD.DatabaseServices.Database acCurDb = doc.Database;
            Autodesk.AutoCAD.EditorInput.Editor ed = doc.Editor;
            using (DocumentLock docloc = doc.LockDocument())
            {
                using (Autodesk.AutoCAD.DatabaseServices.OpenCloseTransaction acTrans = new Autodesk.AutoCAD.DatabaseServices.OpenCloseTransaction())
                {
                    Autodesk.AutoCAD.DatabaseServices.Polyline pl = (Autodesk.AutoCAD.DatabaseServices.Polyline)acTrans.GetObject( this.pline.ObjectId, Autodesk.AutoCAD.DatabaseServices.OpenMode.ForWrite );
                    if (XDataClass.IsEntHasXData( pl, XDataClass.XDataKeyAxisLine ) && XDataClass.XDataRead( pl, out axisLine ))
                    {
                        // Type0 1 corresponds to the second type entry in the menu.
                        axisLine.Type0 = 1;
                        XDataClass.XDataUpdate( ref pl, axisLine );
                    }
                    acTrans.Commit();
                }
            }
        }

        /// <summary>
        /// Обработка меню - отразить маркер
        /// </summary>
        private void item_reflect_click( Object sender, EventArgs e )
        {
            AxisLineClass axisLine = new AxisLineClass();
            Autodesk.AutoCAD.ApplicationServices.Document doc = Autodesk.AutoCAD.ApplicationServices.Core.Application.DocumentManager.MdiActiveDocument;
            Autodesk.AutoCAD.DatabaseServices.Database acCurDb = doc.Database;
            Autodesk.AutoCAD.EditorInput.Editor ed = doc.Editor;
            using (DocumentLock docloc = doc.LockDocument())
            {
                using (Autodesk.AutoCAD.DatabaseServices.OpenCloseTransaction acTrans = new Autodesk.AutoCAD.DatabaseServices.OpenCloseTransaction())
                {
                    Autodesk.AutoCAD.DatabaseServices.Polyline pl = (Autodesk.AutoCAD.DatabaseServices.Polyline)acTrans.GetObject( this.pline.ObjectId, Autodesk.AutoCAD.DatabaseServices.OpenMode.ForWrite );
                    if (XDataClass.IsEntHasXData( pl, XDataClass.XDataKeyAxisLine ) && XDataClass.XDataRead( pl, out axisLine ))
                    {
                        // Marker0Side flips between Left and Rigth; any value other than Left
                        // becomes Left.
                        if (axisLine.Marker0Side == OrientationSideEnum.Left)
                            axisLine.Marker0Side = OrientationSideEnum.Rigth;
                        else
                            axisLine.Marker0Side = OrientationSideEnum.Left;
                        XDataClass.XDataUpdate( ref pl, axisLine );
                    }
                    acTrans.Commit();
                }
            }
        }        
        #endregion
    }
}
