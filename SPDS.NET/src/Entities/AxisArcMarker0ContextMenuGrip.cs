/*
 * Builds the grip that shows a context menu for marker 0 of an arc axis polyline, whose settings
 * are kept in the polyline's extended data as an AxisArcClass record. OnHotGrip reads that record
 * once to decide which menu items to show and which type item is checked, then shows the menu and
 * returns. Each click handler runs later, reads the record again by the polyline's ObjectId,
 * changes one setting, writes it back with XDataUpdate and regenerates the polyline so the drawing
 * shows the change.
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
    /// Грипп с контекстным меню изменения маркера 0 (вертикальный маркер для оси арки)
    /// </summary>
    internal class AxisArcMarker0ContextMenuGrip : AxisMarkerSelectGrip
    {
        /// <param name="pline">Полилиния оси</param>
        /// <param name="point">Стартовая точка полилинии для позиционирования грипа</param>
        public AxisArcMarker0ContextMenuGrip(Polyline pline, Point3d point) : base(pline, point, GripTypeEnum.None)
        {
        }
        /// <summary>
        /// Событие щелчка мыши на гриппе - вывод контекстного меню выбора опций маркера 0
        /// </summary>
        /// <param name="entid">ID полилинии на гриппов, контекст (AutoCAD контекстное меню)</param>
        /// <returns>Результат выполнения - откртие контекстного меню</returns>
        public override GripData.ReturnValue OnHotGrip(ObjectId entid, GripData.Context contextFlags)
        {
            // If the extended data cannot be read, the grip reports failure and no menu is built;
            // the record read here only shapes the menu and is not kept for the handlers.
            AxisArcClass axisArcMarker = new AxisArcClass();
            if (XDataClass.XDataRead(entid, out axisArcMarker) == false)
                return GripData.ReturnValue.Failure;

            ContextMenuStrip cm = new ContextMenuStrip();
            // The edit item is always added first, so index 0 exists whenever the menu opens.
            cm.Opened += (sender, args) =>
            {
                cm.Items[0].Select(); //Выделяем первый пункт меню. По умолчанию никакого пункта не выделено и крестиком указывает на курсор
            };
            cm.MouseLeave += Helpers.ContextMenuHelper.MouseLeaveHandler;

            ToolStripMenuItem item_editmarker = new ToolStripMenuItem { Text = MainClass.lang.Common.EditMenu };
            item_editmarker.Click += item_editmarker_click;
            cm.Items.Add(item_editmarker);
            // With Marker0 false the reflect and hide items are left out, so the menu holds just
            // the edit item and the type submenu.
            if (axisArcMarker.Marker0) //Пункт меню отражения маркера 0
            {
                ToolStripMenuItem item_reflect = new ToolStripMenuItem { Text = MainClass.lang.Axis.ReflectMarker0 };
                item_reflect.Click += item_reflect_click;
                cm.Items.Add(item_reflect);
            }
            ToolStripMenuItem item_type = new ToolStripMenuItem { Text = MainClass.lang.Axis.MarkerType };

            ToolStripMenuItem item_type1 = new ToolStripMenuItem { Text = MainClass.lang.Axis.Type1 };
            item_type1.Click += item_type1_click;
            // A Type0 of 0 checks the first type item and 1 checks the second; any other value
            // leaves both unchecked.
            if (axisArcMarker.Type0 == 0) item_type1.Checked = true;
            item_type.DropDownItems.Add(item_type1);
            ToolStripMenuItem item_type2 = new ToolStripMenuItem { Text = MainClass.lang.Axis.Type2 };
            item_type2.Click += item_type2_click;
            if (axisArcMarker.Type0 == 1) item_type2.Checked = true;
            item_type.DropDownItems.Add(item_type2);

            cm.Items.Add(item_type);

            if (axisArcMarker.Marker0)
            {
                ToolStripMenuItem item_hide = new ToolStripMenuItem { Text = MainClass.lang.Axis.Marker0Hide }; //Пункт меню скрытия маркера 0
                item_hide.Click += item_hide_click;
                cm.Items.Add(item_hide);
            }

            // ContextMenuStrip.Show returns without waiting for a choice, so the handlers run
            // after this method has returned, which is why each one re-reads the extended data
            // instead of using the local record.
            cm.Show(Cursor.Position.X, Cursor.Position.Y);

            // Returning GripHotToWarm asks AutoCAD to drop the grip from hot to warm once the menu
            // is up.
            return GripData.ReturnValue.GripHotToWarm;
        }
        /// <summary>
        /// Событие вызова диалогового окна редактирования данных маркера 0 из контекстного меню
        /// </summary>
        private void item_editmarker_click(object sender, EventArgs e)
        {
            AxisArcClass axisArcMarker = new AxisArcClass();
            // Reads the current record by the polyline's ObjectId; if the read fails, no dialog is
            // shown and no regeneration happens.
            if (XDataClass.XDataRead(Polyline.ObjectId, out axisArcMarker) == false)
                return;
            // The dialog receives only Text0 and false; on OK the record read above is written
            // back as the stored extended data.
            using (FormAxisLineEditMarker form = new FormAxisLineEditMarker(axisArcMarker.Text0, false))
            {
                DialogResult res = Application.ShowModalDialog(form);
                if (res == DialogResult.OK)
                {
                    XDataClass.XDataUpdate(Polyline.ObjectId, axisArcMarker);
                }
            }
            // Regeneration runs whatever the dialog result, so a cancelled dialog also redraws the
            // polyline.
            Utils.RegenEntity(Polyline.ObjectId);
        }
        /// <summary>
        /// Событие скрытия маркера 0
        /// </summary>
        private void item_hide_click(object sender, EventArgs e)
        {
            AxisArcClass axisArcMarker = new AxisArcClass();
            if (XDataClass.XDataRead(Polyline.ObjectId, out axisArcMarker) == true)
            {
                // Hiding only clears the flag; Type0, Marker0Side and the other stored settings
                // stay unchanged in the record.
                axisArcMarker.Marker0 = false;
                XDataClass.XDataUpdate(Polyline.ObjectId, axisArcMarker);
            }
            // Regeneration sits outside the if, so it also runs when the read failed and nothing
            // was changed.
            Utils.RegenEntity(Polyline.ObjectId);
        }

        private void item_type1_click(object sender, EventArgs e)
        {
            AxisArcClass axisArcMarker = new AxisArcClass();
            if (XDataClass.XDataRead(Polyline.ObjectId, out axisArcMarker) == true)
            {
                // 0 is the value OnHotGrip tests to check the first type item.
                axisArcMarker.Type0 = 0;
                XDataClass.XDataUpdate(Polyline.ObjectId, axisArcMarker);
            }
            Utils.RegenEntity(Polyline.ObjectId);
        }

        private void item_type2_click(object sender, EventArgs e)
        {
            AxisArcClass axisArcMarker = new AxisArcClass();
            if (XDataClass.XDataRead(Polyline.ObjectId, out axisArcMarker) == true)
            {
                // 1 is the value OnHotGrip tests to check the second type item.
                axisArcMarker.Type0 = 1;
                XDataClass.XDataUpdate(Polyline.ObjectId, axisArcMarker);
            }
            Utils.RegenEntity(Polyline.ObjectId);
        }
        /// <summary>
        /// Событие отражения маркера 0
        /// </summary>
        private void item_reflect_click(object sender, EventArgs e)
        {
            AxisArcClass axisArcMarker = new AxisArcClass();
            if (XDataClass.XDataRead(Polyline.ObjectId, out axisArcMarker) == true)
            {
                // Toggles the side: Left becomes Rigth, and any other value, Rigth included,
                // becomes Left.
                axisArcMarker.Marker0Side = axisArcMarker.Marker0Side == OrientationSideEnum.Left ? OrientationSideEnum.Rigth : OrientationSideEnum.Left;
                XDataClass.XDataUpdate(Polyline.ObjectId, axisArcMarker);
            }
            Utils.RegenEntity(Polyline.ObjectId);
        }
    }
}
