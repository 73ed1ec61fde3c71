/*
 * Builds the grip that opens a context menu for marker 3 of an arc axis polyline, whose settings
 * are kept in the polyline's AxisArcClass extended data. OnHotGrip reads the data only to mark the
 * current type, then shows a menu with edit, type and delete items and returns at once. Each click
 * handler runs afterwards, reads the data again by the polyline's ObjectId, changes one field,
 * writes the record back with XDataUpdate and regenerates the polyline so the marker is redrawn.
 */
using System;
using System.Windows.Forms;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Geometry;
using Autodesk.AutoCAD.Internal;
using SPDS.NET.UI.Axis;
using Application = Autodesk.AutoCAD.ApplicationServices.Application;

namespace SPDS.NET.Entities
{
    /// <summary>
    /// The menu is fixed: unlike the marker 0 grip, no item depends on whether the marker is shown,
    /// so delete is offered even when Marker3 is already false.
    /// </summary>
    internal class AxisArcMarker3ContextMenuGrip : AxisMarkerSelectGrip
    {
        /// <summary>
        /// Грипп с контекстным меню изменения маркера 3 (вертикальный маркер для оси арки)
        /// </summary>
        /// <param name="pline">Полилиния оси</param>
        /// <param name="point">Стартовая точка полилинии для позиционирования грипа</param>
        public AxisArcMarker3ContextMenuGrip(Polyline pline, Point3d point) : base(pline, point, GripTypeEnum.None)
        {
        }
        /// <summary>
        /// Событие щелчка мыши на гриппе - вывод контекстного меню выбора опций маркера 3
        /// </summary>
        /// <param name="entid">ID полилинии на гриппов, контекст (AutoCAD контекстное меню)</param>
        /// <returns>Результат выполнения - откртие контекстного меню</returns>
        public override GripData.ReturnValue OnHotGrip(ObjectId entid, GripData.Context contextFlags)
        {
            AxisArcClass axisArcMarker = new AxisArcClass();
            // Without readable extended data the grip returns Failure and shows nothing.
            if (XDataClass.XDataRead(entid, out axisArcMarker) == false)
                return GripData.ReturnValue.Failure;

            ContextMenuStrip cm = new ContextMenuStrip();
            cm.Opened += (sender, args) =>
            {
                // The edit item is always added first, so Items[0] is present when the menu opens.
                cm.Items[0].Select(); //Выделяем первый пункт меню. По умолчанию никакого пункта не выделено и крестиком указывает на курсор
            };
            cm.MouseLeave += Helpers.ContextMenuHelper.MouseLeaveHandler;

            ToolStripMenuItem item_editmarker = new ToolStripMenuItem { Text = MainClass.lang.Common.EditMenu };
            item_editmarker.Click += item_editmarker_click;
            cm.Items.Add(item_editmarker);

            ToolStripMenuItem item_type = new ToolStripMenuItem { Text = MainClass.lang.Axis.MarkerType };

            ToolStripMenuItem item_type1 = new ToolStripMenuItem { Text = MainClass.lang.Axis.Type1 };
            item_type1.Click += item_type1_click;
            // A Type3 of 0 checks the first type item and 1 checks the second; other values check
            // neither.
            if (axisArcMarker.Type3 == 0) item_type1.Checked = true;
            item_type.DropDownItems.Add(item_type1);
            ToolStripMenuItem item_type2 = new ToolStripMenuItem { Text = MainClass.lang.Axis.Type2 };
            item_type2.Click += item_type2_click;
            if (axisArcMarker.Type3 == 1) item_type2.Checked = true;
            item_type.DropDownItems.Add(item_type2);

            cm.Items.Add(item_type);

            ToolStripMenuItem item_markerdelete = new ToolStripMenuItem { Text = MainClass.lang.Axis.DeleteMarker };
            item_markerdelete.Click += item_markerdelete_click;
            cm.Items.Add(item_markerdelete);

            // Show does not wait for a choice; the handlers run later and read fresh data instead
            // of this local record.
            cm.Show(Cursor.Position.X, Cursor.Position.Y);

            return GripData.ReturnValue.GripHotToWarm;
        }
        /// <summary>
        /// Событие вызова диалогового окна редактирования данных маркера 3 из контекстного меню
        /// </summary>
        private void item_editmarker_click(object sender, EventArgs e)
        {
            AxisArcClass axisArcMarker = new AxisArcClass();
            // A failed read returns before the dialog and before regeneration.
            if (XDataClass.XDataRead(Polyline.ObjectId, out axisArcMarker) == false)
                return;
            // Only Text3 goes to the dialog; on OK the record read above is what gets written
            // back.
            using (FormAxisLineEditMarker form = new FormAxisLineEditMarker(axisArcMarker.Text3, false))
            {
                DialogResult res = Application.ShowModalDialog(form);
                if (res == DialogResult.OK)
                {
                    XDataClass.XDataUpdate(Polyline.ObjectId, axisArcMarker);
                }
            }
            // Regenerates after either dialog result, so a cancelled dialog also redraws the
            // polyline.
            Utils.RegenEntity(Polyline.ObjectId);
        }
        /// <summary>
        /// Событие выбора типа 1 маркера 3
        /// </summary>
        private void item_type1_click(object sender, EventArgs e)
        {
            AxisArcClass axisArcMarker = new AxisArcClass();
            if (XDataClass.XDataRead(Polyline.ObjectId, out axisArcMarker) == true)
            {
                // 0 is the value OnHotGrip tests to check the first type item.
                axisArcMarker.Type3 = 0;
                XDataClass.XDataUpdate(Polyline.ObjectId, axisArcMarker);
            }
            Utils.RegenEntity(Polyline.ObjectId);
        }
        /// <summary>
        /// Событие выбора типа 2 маркера 3
        /// </summary>
        private void item_type2_click(object sender, EventArgs e)
        {
            AxisArcClass axisArcMarker = new AxisArcClass();
            if (XDataClass.XDataRead(Polyline.ObjectId, out axisArcMarker) == true)
            {
                // 1 is the value OnHotGrip tests to check the second type item.
                axisArcMarker.Type3 = 1;
                XDataClass.XDataUpdate(Polyline.ObjectId, axisArcMarker);
            }
            Utils.RegenEntity(Polyline.ObjectId);
        }
        /// <summary>
        /// Событие удаления маркера 3
        /// </summary>
        private void item_markerdelete_click(object sender, EventArgs e)
        {
            AxisArcClass axisArcMarker = new AxisArcClass();
            if (XDataClass.XDataRead(Polyline.ObjectId, out axisArcMarker) == true)
            {
                // Deleting only clears Marker3; Type3, Text3 and the other fields stay in the
                // stored record.
                axisArcMarker.Marker3 = false;
                XDataClass.XDataUpdate(Polyline.ObjectId, axisArcMarker);
            }
            // Runs even when the read failed and nothing was updated.
            Utils.RegenEntity(Polyline.ObjectId);
        }
    }
}
