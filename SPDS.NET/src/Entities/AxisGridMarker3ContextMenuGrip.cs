/*
 * Shows the grip menu for marker 3 of one axis line in an axis grid polyline, offering edit and
 * delete, and applies the choice to the grid record kept in the polyline's extended data.
 * OnHotGrip reads the record only to confirm that the line exists before showing the menu. Each
 * handler later re-reads the record, changes the matching line, writes it back and regenerates the
 * polyline.
 */
using System;
using System.Linq;
using System.Windows.Forms;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Geometry;
using Autodesk.AutoCAD.Internal;
using Autodesk.AutoCAD.ApplicationServices;
using SPDS.NET.Helpers;
using SPDS.NET.UI.Axis;
using GripData = Autodesk.AutoCAD.DatabaseServices.GripData;
using Application = Autodesk.AutoCAD.ApplicationServices.Application;

namespace SPDS.NET.Entities
{
    class AxisGridMarker3ContextMenuGrip : AxisMarkerSelectGrip
    {
        private readonly int _axisId;
        private readonly AxisGridTypeEnum _axisType;

        public AxisGridMarker3ContextMenuGrip(Polyline pline, int axisId, AxisGridTypeEnum axisType, Point3d point)
            : base(pline, point, GripTypeEnum.None)
        {
            _axisId = axisId;
            _axisType = axisType;
        }

        public override GripData.ReturnValue OnHotGrip(ObjectId entid, GripData.Context contextFlags)
        {
            AxisLineGridClass axisClass;

            if (!XDataClass.XDataRead(entid, out axisClass))
                return GripData.ReturnValue.Failure;

            // Alphabetical searches GridAlph, and any other value searches GridDigt. A missing id
            // yields null and a Failure result with no menu.
            var axisLine = _axisType == AxisGridTypeEnum.Alphabetical
                                                          ? axisClass.GridAlph.FirstOrDefault(i => i.Id == _axisId)
                                                          : axisClass.GridDigt.FirstOrDefault(i => i.Id == _axisId);

            if (axisLine == null)
                return GripData.ReturnValue.Failure;

            var cm = new ContextMenuStrip();
            // Index 0 is always the edit item, so it is highlighted when the menu opens.
            cm.Opened += (sender, args) => cm.Items[0].Select();
            cm.MouseLeave += ContextMenuHelper.MouseLeaveHandler;
            var itemEditMarker = new ToolStripMenuItem { Text = MainClass.lang.Common.EditMenu };
            itemEditMarker.Click += item_editmarker_click;
            cm.Items.Add(itemEditMarker);
            var itemDeleteMarker = new ToolStripMenuItem { Text = MainClass.lang.Axis.DeleteMarker };
            itemDeleteMarker.Click += item_markerdelete_click;
            cm.Items.Add(itemDeleteMarker);
            // Show does not wait for a choice, so the handlers below run after this method returns
            // and look the line up again.
            cm.Show(Cursor.Position.X, Cursor.Position.Y);
            return GripData.ReturnValue.GripHotToWarm;
        }

        private void item_editmarker_click(object sender, EventArgs e)
        {
            AxisLineGridClass axisGrid;
            if (!XDataClass.XDataRead(Polyline.ObjectId, out axisGrid))
                return;

            var axisLine = _axisType == AxisGridTypeEnum.Alphabetical
                                                          ? axisGrid.GridAlph.FirstOrDefault(i => i.Id == _axisId)
                                                          : axisGrid.GridDigt.FirstOrDefault(i => i.Id == _axisId);

            if (axisLine == null)
                return;

             // Text3 is passed to the form, and the record is saved only on OK. The regeneration
             // runs on cancel but is skipped by the early returns.
             using (var form = new FormAxisLineEditMarker(axisLine.Text3, false))
            {
                if (Application.ShowModalDialog(form) == DialogResult.OK)
                    XDataClass.XDataUpdate(Polyline.ObjectId, axisGrid);
            }
            Utils.RegenEntity(Polyline.ObjectId);
        }

        private void item_markerdelete_click(object sender, EventArgs e)
        {
            AxisLineGridClass axisGrid;
            if (XDataClass.XDataRead(Polyline.ObjectId, out axisGrid))
            {
                var axisLine = _axisType == AxisGridTypeEnum.Alphabetical
                                                                ? axisGrid.GridAlph.FirstOrDefault(i => i.Id == _axisId)
                                                                : axisGrid.GridDigt.FirstOrDefault(i => i.Id == _axisId);
                if (axisLine != null)
                {
                    // Deleting only clears the flag: Text3 and Type3 remain in the record, and
                    // marker 2 is untouched. This differs from deleting marker 2, which moves
                    // marker 3 into slot 2.
                    axisLine.Marker3 = false;
                    XDataClass.XDataUpdate(Polyline.ObjectId, axisGrid); 
                }
            }
            Utils.RegenEntity(Polyline.ObjectId);
        }
    }
}
