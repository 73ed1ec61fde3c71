using System;
using System.Windows.Forms;
using Autodesk.AutoCAD.ApplicationServices;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.GraphicsInterface;
using Autodesk.AutoCAD.Internal;
using Autodesk.AutoCAD.Geometry;
using SPDS.NET.Helpers;
using SPDS.NET.UI.Axis;
using Cursor = System.Windows.Forms.Cursor;
using Application = Autodesk.AutoCAD.ApplicationServices.Application;
using Polyline = Autodesk.AutoCAD.DatabaseServices.Polyline;

namespace SPDS.NET.Entities
{
    class AxisLineMarker3ContextMenuGrip : AxisMarkerSelectGrip
    {
        public AxisLineMarker3ContextMenuGrip(Polyline pline, Point3d point, GripTypeEnum type = GripTypeEnum.None)
            : base(pline, point, type)
        { }


        public override GripData.ReturnValue OnHotGrip(ObjectId entid, GripData.Context contextFlags)
        {
            if (!XDataClass.XDataRead<AxisLineClass>(entid, out var axis))
                return GripData.ReturnValue.Failure;

            // Обвязка для вызова в AutoCAD
            var cm = new ContextMenuStrip();
            cm.Opened += (sender, args) =>
            {
                cm.Items[0].Select();
            };
            cm.MouseLeave += ContextMenuHelper.MouseLeaveHandler;

            // Редактировать отметку
            var item_markeredit = new ToolStripMenuItem { Text = MainClass.lang.Common.EditMenu };
            item_markeredit.Click += item_editmarker_click;
            cm.Items.Add(item_markeredit);

            // Тип отметки
            var item_markertype = new ToolStripMenuItem { Text = MainClass.lang.Axis.MarkerType };
            var item_marker_type1 = new ToolStripMenuItem { Text = MainClass.lang.Axis.Type1 };
            item_marker_type1.Click += item_type1_click;
            if (axis.Type3 == 0)
                item_marker_type1.Checked = true;
            item_markertype.DropDownItems.Add(item_marker_type1);
            var item_marker_type2 = new ToolStripMenuItem { Text = MainClass.lang.Axis.Type2 };
            item_marker_type2.Click += item_type2_click;
            if (axis.Type3 == 1)
                item_marker_type2.Checked = true;
            item_markertype.DropDownItems.Add(item_marker_type2);
            cm.Items.Add(item_markertype);

            // Удалить отметку
            var item_markerdelete = new ToolStripMenuItem { Text = MainClass.lang.Axis.DeleteMarker };
            item_markerdelete.Click += item_markerdelete_click;
            cm.Items.Add(item_markerdelete);

#if NET35
            Autodesk.AutoCAD.Internal.Utils.SetFocusToDwgView();
#endif
            // Вызов
            cm.Show(Cursor.Position.X, Cursor.Position.Y);
            return GripData.ReturnValue.GripHotToWarm;
        }

        void item_editmarker_click(object sender, EventArgs e)
        {
            if (!XDataClass.XDataRead<AxisLineClass>(Polyline.ObjectId, out var axis))
                return;

            using (var form = new FormAxisLineEditMarker(axis.Text3, false) { })
                if (Application.ShowModalDialog(form) == DialogResult.OK)
                    XDataClass.XDataUpdate(Polyline.ObjectId, axis);

            Utils.RegenEntity(Polyline.ObjectId);
        }

        void item_type1_click(object sender, EventArgs e)
        {
            if (XDataClass.XDataRead<AxisLineClass>(Polyline.ObjectId, out var axis))
            {
                axis.Type3 = 0;
                XDataClass.XDataUpdate(Polyline.ObjectId, axis);
            }
            Utils.RegenEntity(Polyline.ObjectId);
        }
        void item_type2_click(object sender, EventArgs e)
        {
            if (XDataClass.XDataRead<AxisLineClass>(Polyline.ObjectId, out var axis))
            {
                axis.Type3 = 1;
                XDataClass.XDataUpdate(Polyline.ObjectId, axis);
            }
            Utils.RegenEntity(Polyline.ObjectId);
        }
        void item_markerdelete_click(object sender, EventArgs e)
        {
            if (XDataClass.XDataRead<AxisLineClass>(Polyline.ObjectId, out var axis))
            {
                axis.Marker3 = false;
                XDataClass.XDataUpdate(Polyline.ObjectId, axis);
            }
            Utils.RegenEntity(Polyline.ObjectId);
        }
    }
}
