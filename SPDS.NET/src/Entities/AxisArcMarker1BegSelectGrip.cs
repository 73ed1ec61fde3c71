/*
 * Builds the grip that opens a context menu for the marker at the begin end of an arc axis
 * polyline, the one stored as marker 1 in the polyline's AxisArcClass extended data. OnHotGrip
 * reads that data to mark the current type, shows a menu with an edit item and a type submenu, and
 * returns. Each handler runs later, re-reads the data by the polyline's ObjectId, changes it,
 * writes it back and then regenerates the polyline.
 */
using System;
using System.Windows.Forms;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Geometry;
using Autodesk.AutoCAD.Internal;
using SPDS.NET.UI.AxisArc;
using Application = Autodesk.AutoCAD.ApplicationServices.Application;

namespace SPDS.NET.Entities
{
    /// <summary>
    /// Unlike the marker 0 and marker 3 grips, this menu has no hide, reflect or delete item, so it
    /// always shows exactly two top-level entries: edit and the type submenu.
    /// </summary>
    internal class AxisArcMarker1BegSelectGrip : AxisMarkerSelectGrip
    {
        /// <param name="pline">Полилиния оси</param>
        /// <param name="point">Стартовая точка полилинии для позиционирования грипа</param>
        public AxisArcMarker1BegSelectGrip(Polyline pline, Point3d point) : base(pline, point, GripTypeEnum.None)
        {
        }
        /// <summary>
        /// Событие щелчка мыши на гриппе - вывод контекстного меню выбора опций маркера 1
        /// </summary>
        /// <param name="entid">ID полилинии на гриппов, контекст (AutoCAD контекстное меню)</param>
        /// <returns>Результат выполнения - откртие контекстного меню</returns>
        public override GripData.ReturnValue OnHotGrip(ObjectId entid, GripData.Context contextFlags)
        {
            AxisArcClass axisArcMarker = new AxisArcClass();
            // A failed read ends the grip with Failure before any menu exists.
            if (XDataClass.XDataRead(entid, out axisArcMarker) == false)
                return GripData.ReturnValue.Failure;

            ContextMenuStrip cm = new ContextMenuStrip();
            cm.Opened += (sender, args) =>
            {
                cm.Items[0].Select(); //Выделяем первый пункт меню. По умолчанию никакого пункта не выделено и крестиком указывает на курсор
            };
            cm.MouseLeave += Helpers.ContextMenuHelper.MouseLeaveHandler;

            ToolStripMenuItem item_editmarker = new ToolStripMenuItem { Text = MainClass.lang.Common.EditMenu }; //Пункт меню редактирования маркера 1
            item_editmarker.Click += item_editmarker_click;
            cm.Items.Add(item_editmarker);

            ToolStripMenuItem item_type = new ToolStripMenuItem { Text = MainClass.lang.Axis.MarkerType };

            ToolStripMenuItem item_type1 = new ToolStripMenuItem { Text = MainClass.lang.Axis.Type1 };
            item_type1.Click += item_type1_click;
            // A Type1 of 0 checks the first type item and 1 checks the second; any other value
            // checks neither.
            if (axisArcMarker.Type1 == 0) item_type1.Checked = true;
            item_type.DropDownItems.Add(item_type1);
            ToolStripMenuItem item_type2 = new ToolStripMenuItem { Text = MainClass.lang.Axis.Type2 };
            item_type2.Click += item_type2_click;
            if (axisArcMarker.Type1 == 1) item_type2.Checked = true;
            item_type.DropDownItems.Add(item_type2);

            cm.Items.Add(item_type);

            // The menu is shown without blocking, so the handlers below run after this method has
            // returned and read the data again for themselves.
            cm.Show(Cursor.Position.X, Cursor.Position.Y);

            return GripData.ReturnValue.GripHotToWarm;
        }
        /// <summary>
        /// Событие вызова диалогового окна редактирования данных маркера 1 из контекстного меню
        /// </summary>
        private void item_editmarker_click(object sender, EventArgs e)
        {
            AxisArcClass axisArcMarker = new AxisArcClass();
            if (XDataClass.XDataRead(Polyline.ObjectId, out axisArcMarker) == false)
                return;
            // The form receives the side Begin and the whole record object; on OK that same object
            // is written back, so whatever it holds after the dialog becomes the stored data.
            using (FormAxisArcEditMarker1 form = new FormAxisArcEditMarker1(AxisMarkerSideEnum.Begin, axisArcMarker))
            {
                DialogResult res = Application.ShowModalDialog(form);
                if (res == DialogResult.OK)
                {
                    XDataClass.XDataUpdate(Polyline.ObjectId, axisArcMarker);
                }
            }
            // Runs after OK and after cancel alike, but not when the read above failed.
            Utils.RegenEntity(Polyline.ObjectId);
        }

        private void item_type1_click(object sender, EventArgs e)
        {
            AxisArcClass axisArc = new AxisArcClass();
            // If the read fails nothing is written, yet the polyline is still regenerated below.
            if (XDataClass.XDataRead(Polyline.ObjectId, out axisArc) == true)
            {
                // 0 is the value OnHotGrip tests to check the first type item.
                axisArc.Type1 = 0;
                XDataClass.XDataUpdate(Polyline.ObjectId, axisArc);
            }
            Utils.RegenEntity(Polyline.ObjectId);
        }

        private void item_type2_click(object sender, EventArgs e)
        {
            AxisArcClass axisArc = new AxisArcClass();
            if (XDataClass.XDataRead(Polyline.ObjectId, out axisArc) == true)
            {
                // 1 is the value OnHotGrip tests to check the second type item.
                axisArc.Type1 = 1;
                XDataClass.XDataUpdate(Polyline.ObjectId, axisArc);
            }
            Utils.RegenEntity(Polyline.ObjectId);
        }
    }
}
