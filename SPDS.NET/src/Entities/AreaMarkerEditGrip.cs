/*
 * Grip that opens a context menu for editing a room marker's properties. ViewportDraw draws a
 * downward triangle with a rectangle, first filled and then outlined. OnHotGrip stores the entity
 * id in _entid and reads the marker's extended data. It then builds a menu with a full-edit
 * command and three checkable submenus: room type, room category and marker design. Each click
 * handler reads the extended data again by _entid, changes one property or runs the edit dialog,
 * writes the data back and regenerates the entity.
 */
using System;
using System.Windows.Forms;
using Autodesk.AutoCAD.ApplicationServices;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Geometry;
using Autodesk.AutoCAD.GraphicsInterface;
using Autodesk.AutoCAD.Internal;
using SPDS.NET.Helpers;
using SPDS.NET.Language;
using SPDS.NET.UI.Marks;
using Application = Autodesk.AutoCAD.ApplicationServices.Application;

namespace SPDS.NET.Entities
{
    /// <summary>
    /// Точка редактирования маркера помещения.
    /// </summary>
    public class AreaMarkerEditGrip : AreaMarkerGrip
    {
        /// <summary>
        /// Угол маркера.
        /// </summary>
        private double _angle;

        /// <summary>
        /// Конструктор точки редактирования маркера помещения.
        /// </summary>
        /// <param name="point">Координаты точки.</param>
        /// <param name="angle">Угол маркера.</param>
        /// <param name="type">Тип точки.</param>
        public AreaMarkerEditGrip(Point3d point, double angle, GripTypeEnum type=GripTypeEnum.None) : base(point, type)
        {
            _angle = angle;
        }

        /// <summary>
        /// Id маркера помещения.
        /// </summary>
        private ObjectId _entid;

        /// <summary>
        /// Реализатция класса точки редактирования маркера помещения.
        /// </summary>
        /// <param name="entid">ObjectId.</param>
        /// <param name="contextFlags">Флаги контекста.</param>
        /// <returns>"ReturnValue".</returns>
        public override ReturnValue OnHotGrip(ObjectId entid, Context contextFlags)
        {
            LanguageClass lang = new LanguageClass();
            // A null id gets no menu, but the grip still returns to warm.
            if (!entid.IsNull)
            {
                // The id is kept on the instance because the menu handlers run later, after this
                // method has returned, and they need it to find the marker.
                _entid = entid;
                // This read is used only to mark the current values in the menu. The handlers read
                // the data again when clicked.
                if (XDataClass.XDataRead(_entid, out AreaMarkerClass xData))
                {
                    var contextMenuStrip = new ContextMenuStrip();

                    // A shared helper handles the cursor leaving the menu.
                    contextMenuStrip.MouseLeave += ContextMenuHelper.MouseLeaveHandler;

                    // Opens the full property dialog. It sits at the top level, apart from the
                    // three submenus.
                    var itemEdit = new ToolStripMenuItem { Text = MainClass.lang.Common.EditMenu };
                    itemEdit.Click += item_edit_click;
                    contextMenuStrip.Items.Add(itemEdit);

                    // Parent item for the room type choices. It has no click handler of its own;
                    // only its drop-down entries change data.
                    var roomType = new ToolStripMenuItem { Text = MainClass.lang.AreaMarker.RoomType };
                    contextMenuStrip.Items.Add(roomType);

                    // Each entry is checked only when it equals the value stored in the extended
                    // data. If the stored value matches none of the entries, nothing in this
                    // submenu is checked.
                    var typeLiving = new ToolStripMenuItem { Text = MainClass.lang.AreaMarker.RoomLiving };
                    if (xData.RoomType == RoomTypeEnum.Living)
                    {
                        typeLiving.Checked = true;
                    }
                    // The lambda passes a fixed enum constant, so each entry always sets the same
                    // value, whatever the data held when the menu was built.
                    typeLiving.Click += (s, e) => { item_RoomType_click(RoomTypeEnum.Living); };
                    roomType.DropDownItems.Add(typeLiving);

                    var typeDomestic = new ToolStripMenuItem { Text = MainClass.lang.AreaMarker.RoomDomestic };
                    if (xData.RoomType == RoomTypeEnum.Domestic)
                    {
                        typeDomestic.Checked = true;
                    }
                    typeDomestic.Click += (s, e) => { item_RoomType_click(RoomTypeEnum.Domestic); };
                    roomType.DropDownItems.Add(typeDomestic);

                    var typeOffice = new ToolStripMenuItem { Text = MainClass.lang.AreaMarker.RoomOffice };
                    if (xData.RoomType == RoomTypeEnum.Office)
                    {
                        typeOffice.Checked = true;
                    }
                    typeOffice.Click += (s, e) => { item_RoomType_click(RoomTypeEnum.Office); };
                    roomType.DropDownItems.Add(typeOffice);

                    var typeService = new ToolStripMenuItem { Text = MainClass.lang.AreaMarker.RoomService };
                    if (xData.RoomType == RoomTypeEnum.Service)
                    {
                        typeService.Checked = true;
                    }
                    typeService.Click += (s, e) => { item_RoomType_click(RoomTypeEnum.Service); };
                    roomType.DropDownItems.Add(typeService);

                    // The category submenu follows the same pattern, one entry per category, and
                    // every click goes through item_RoomCategory_click.
                    var RoomCategory = new ToolStripMenuItem { Text = MainClass.lang.AreaMarker.RoomCategory };
                    contextMenuStrip.Items.Add(RoomCategory);

                    // The checks are computed separately for each entry, so at most one category
                    // entry is checked, because the stored category has only one value.
                    var categoryA = new ToolStripMenuItem { Text = MainClass.lang.AreaMarker.RoomCategoryA };
                    if (xData.RoomCategory == RoomCategoryEnum.A)
                    {
                        categoryA.Checked = true;
                    }
                    categoryA.Click += (s, e) => { item_RoomCategory_click(RoomCategoryEnum.A); };
                    RoomCategory.DropDownItems.Add(categoryA);

                    var categoryB = new ToolStripMenuItem { Text = MainClass.lang.AreaMarker.RoomCategoryB };
                    if (xData.RoomCategory == RoomCategoryEnum.B)
                    {
                        categoryB.Checked = true;
                    }
                    categoryB.Click += (s, e) => { item_RoomCategory_click(RoomCategoryEnum.B); };
                    RoomCategory.DropDownItems.Add(categoryB);

                    var categoryD = new ToolStripMenuItem { Text = MainClass.lang.AreaMarker.RoomCategoryD };
                    if (xData.RoomCategory == RoomCategoryEnum.D)
                    {
                        categoryD.Checked = true;
                    }
                    categoryD.Click += (s, e) => { item_RoomCategory_click(RoomCategoryEnum.D); };
                    RoomCategory.DropDownItems.Add(categoryD);

                    var categoryG = new ToolStripMenuItem { Text = MainClass.lang.AreaMarker.RoomCategoryG };
                    if (xData.RoomCategory == RoomCategoryEnum.G)
                    {
                        categoryG.Checked = true;
                    }
                    categoryG.Click += (s, e) => { item_RoomCategory_click(RoomCategoryEnum.G); };
                    RoomCategory.DropDownItems.Add(categoryG);

                    var categoryV1 = new ToolStripMenuItem { Text = MainClass.lang.AreaMarker.RoomCategoryV1 };
                    if (xData.RoomCategory == RoomCategoryEnum.V1)
                    {
                        categoryV1.Checked = true;
                    }
                    categoryV1.Click += (s, e) => { item_RoomCategory_click(RoomCategoryEnum.V1); };
                    RoomCategory.DropDownItems.Add(categoryV1);

                    var categoryV2 = new ToolStripMenuItem { Text = MainClass.lang.AreaMarker.RoomCategoryV2 };
                    if (xData.RoomCategory == RoomCategoryEnum.V2)
                    {
                        categoryV2.Checked = true;
                    }
                    categoryV2.Click += (s, e) => { item_RoomCategory_click(RoomCategoryEnum.V2); };
                    RoomCategory.DropDownItems.Add(categoryV2);

                    var categoryV3 = new ToolStripMenuItem { Text = MainClass.lang.AreaMarker.RoomCategoryV3 };
                    if (xData.RoomCategory == RoomCategoryEnum.V3)
                    {
                        categoryV3.Checked = true;
                    }
                    categoryV3.Click += (s, e) => { item_RoomCategory_click(RoomCategoryEnum.V3); };
                    RoomCategory.DropDownItems.Add(categoryV3);
                    
                    var categoryV4 = new ToolStripMenuItem { Text = MainClass.lang.AreaMarker.RoomCategoryV4 };
                    if (xData.RoomCategory == RoomCategoryEnum.V4)
                    {
                        categoryV4.Checked = true;
                    }
                    categoryV4.Click += (s, e) => { item_RoomCategory_click(RoomCategoryEnum.V4); };
                    RoomCategory.DropDownItems.Add(categoryV4);

                    // The design submenu sets RoomMarkerType. This is the value AreaMarkerMoveGrip
                    // checks when it places Type2 and Type3 markers differently.
                    var markerType = new ToolStripMenuItem { Text = MainClass.lang.AreaMarker.MarkerType };
                    contextMenuStrip.Items.Add(markerType);

                    // Checked the same way as the other submenus: the entry whose design equals
                    // the stored RoomMarkerType.
                    var typeOne = new ToolStripMenuItem { Text = MainClass.lang.AreaMarker.Type1 };
                    if (xData.RoomMarkerType == RoomMarkerTypeEnum.Type1)
                    {
                        typeOne.Checked = true;
                    }
                    typeOne.Click += (s, e) => { item_RoomMarkerType_click(RoomMarkerTypeEnum.Type1); };
                    markerType.DropDownItems.Add(typeOne);

                    var typeTwo = new ToolStripMenuItem { Text = MainClass.lang.AreaMarker.Type2 };
                    if (xData.RoomMarkerType == RoomMarkerTypeEnum.Type2)
                    {
                        typeTwo.Checked = true;
                    }
                    typeTwo.Click += (s, e) => { item_RoomMarkerType_click(RoomMarkerTypeEnum.Type2); };
                    markerType.DropDownItems.Add(typeTwo);

                    var typeThree = new ToolStripMenuItem { Text = MainClass.lang.AreaMarker.Type3 };
                    if (xData.RoomMarkerType == RoomMarkerTypeEnum.Type3)
                    {
                        typeThree.Checked = true;
                    }
                    typeThree.Click += (s, e) => { item_RoomMarkerType_click(RoomMarkerTypeEnum.Type3); };
                    markerType.DropDownItems.Add(typeThree);

                    var typeFour = new ToolStripMenuItem { Text = MainClass.lang.AreaMarker.Type4 };
                    if (xData.RoomMarkerType == RoomMarkerTypeEnum.Type4)
                    {
                        typeFour.Checked = true;
                    }
                    typeFour.Click += (s, e) => { item_RoomMarkerType_click(RoomMarkerTypeEnum.Type4); };
                    markerType.DropDownItems.Add(typeFour);

                    var typeFive = new ToolStripMenuItem { Text = MainClass.lang.AreaMarker.Type5 };
                    if (xData.RoomMarkerType == RoomMarkerTypeEnum.Type5)
                    {
                        typeFive.Checked = true;
                    }
                    typeFive.Click += (s, e) => { item_RoomMarkerType_click(RoomMarkerTypeEnum.Type5); };
                    markerType.DropDownItems.Add(typeFive);

                    // ContextMenuStrip.Show does not block, so the menu stays open after this
                    // method returns, and any data change happens later in a click handler.
                    contextMenuStrip.Show(Control.MousePosition.X, Control.MousePosition.Y);
                }
            }
            
            // The result is the same whether or not a menu was shown. The grip never asks for new
            // grip points here, because the edits happen later.
            return ReturnValue.GripHotToWarm;
        }

        /// <summary>
        /// Отрисовка точки редактирования маркера помещения.
        /// </summary>
        /// <param name="wd">ViewportDraw.</param>
        /// <param name="entid">ObjectId.</param>
        /// <param name="type">DrawType.</param>
        /// <param name="imageGripPoint">Точка изображения.</param>
        /// <param name="gripSizeInPixels">Размер точки.</param>
        /// <returns>True.</returns>
        public override bool ViewportDraw(ViewportDraw wd, ObjectId entid, DrawType type, Point3d? imageGripPoint, int gripSizeInPixels)
        {
            // Both shapes come back through out parameters and are created per call. They are
            // disposed at the end of this method.
            GripGeometryClass.GripTriangleDown(wd, entid, gripSizeInPixels, GripPoint, out var geomTriangle, out var geomRectangle);
            
            // Both polygons are filled first, then outlined in the border colour, so each outline
            // stays visible over both fills.
            wd.SubEntityTraits.FillType = FillType.FillAlways;
            wd.Geometry.Polygon(geomTriangle);
            wd.Geometry.Polygon(geomRectangle);

            wd.SubEntityTraits.FillType = FillType.FillNever;
            wd.SubEntityTraits.TrueColor = ConstantClass.BorderColor;
            wd.Geometry.Polygon(geomTriangle);
            wd.Geometry.Polygon(geomRectangle);

            // The null-conditional Dispose calls allow for either shape not being created.
            geomTriangle?.Dispose();
            geomRectangle?.Dispose();

            return true;
        }

        /// <summary>
        /// Функция редактирвоания маркера помещения.
        /// </summary>
        /// <param name="sender">Object.</param>
        /// <param name="e">EventArgs</param>
        private void item_edit_click(object sender, EventArgs e)
        {
            // Reads the extended data again at click time, so the dialog starts from the current
            // stored values. If the read fails, nothing happens.
            if (!XDataClass.XDataRead(_entid, out AreaMarkerClass xData)) return;

            // The dialog gets both the entity id and the extended data object that is written back
            // after it closes.
            AreaMarkerDialog areaMarkerDialog = new AreaMarkerDialog(_entid, xData);
            // Any result other than OK writes nothing, so a cancelled dialog leaves the marker
            // unchanged.
            if (Application.ShowModalDialog(areaMarkerDialog) == DialogResult.OK)
            {
                // Writes back the same xData instance the dialog received. Edits reach the drawing
                // only if they were made to that object.
                XDataClass.XDataUpdate(_entid, xData);
                // Regenerating is needed so the marker is redrawn with the new values.
                Utils.RegenEntity(_entid);
            }
        }

        /// <summary>
        /// Функция для редактирвоания категории помещения.
        /// </summary>
        /// <param name="roomCategory">Категория помещения.</param>
        private void item_RoomCategory_click(RoomCategoryEnum roomCategory)
        {
            // Each handler follows the same read, change one field, write, regenerate sequence. If
            // the read fails, the click does nothing.
            if (XDataClass.XDataRead(_entid, out AreaMarkerClass xData))
            {
                // Only the category is replaced; every other field read from the entity is written
                // back as it was.
                xData.RoomCategory = roomCategory;
                XDataClass.XDataUpdate(_entid, xData);
                Utils.RegenEntity(_entid);
            }
        }

        /// <summary>
        /// Функция для редактирования функционального назначения помещения.
        /// </summary>
        /// <param name="roomType">Функциональное назначение помещения.</param>
        private void item_RoomType_click(RoomTypeEnum roomType)
        {
            // Same sequence as the category handler, for the room's functional type.
            if (XDataClass.XDataRead(_entid, out AreaMarkerClass xData))
            {
                xData.RoomType = roomType;
                XDataClass.XDataUpdate(_entid, xData);
                Utils.RegenEntity(_entid);
            }
        }

        /// <summary>
        /// Функция для редактирования дизайна маркера помещения.
        /// </summary>
        /// <param name="markerType">Дизайн маркера помещения.</param>
        private void item_RoomMarkerType_click(RoomMarkerTypeEnum markerType)
        {
            // The design value changes how the marker is drawn, so the regenerate step after the
            // update is required for the change to show.
            if (XDataClass.XDataRead(_entid, out AreaMarkerClass xData))
            {
                xData.RoomMarkerType = markerType;
                XDataClass.XDataUpdate(_entid, xData);
                Utils.RegenEntity(_entid);
            }
        }
    }
}
