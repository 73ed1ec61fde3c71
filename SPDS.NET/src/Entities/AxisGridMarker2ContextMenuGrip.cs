/*
 * Shows the grip menu for marker 2 of one axis line in an axis grid polyline, and edits the grid
 * record kept in the polyline's extended data. The grip stores only the axis id and list type.
 * OnHotGrip reads the record to decide which items to offer. Each handler re-reads the record,
 * changes the matching line, saves it and regenerates the polyline. Marker 3 works as an extra
 * marker beside marker 2: it can be added here while absent, and deleting marker 2 while marker 3
 * exists moves marker 3's text and type into slot 2.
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
    class AxisGridMarker2ContextMenuGrip : AxisMarkerSelectGrip
    {
        private readonly int _axisId;
        private readonly AxisGridTypeEnum _axisType;

        public AxisGridMarker2ContextMenuGrip(Polyline pline, int axisId, AxisGridTypeEnum axisType, Point3d point)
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

            // Alphabetical searches GridAlph, and any other value searches GridDigt. If no line
            // with _axisId is found, the grip reports Failure and shows no menu.
            AxisLineGridClass.AxisGridLine axisLine = _axisType == AxisGridTypeEnum.Alphabetical
                                                          ? axisClass.GridAlph.FirstOrDefault(i => i.Id == _axisId)
                                                          : axisClass.GridDigt.FirstOrDefault(i => i.Id == _axisId);

            if (axisLine == null)
                return GripData.ReturnValue.Failure;

            var cm = new ContextMenuStrip();
            cm.Opened += (sender, args) => cm.Items[0].Select();
            cm.MouseLeave += ContextMenuHelper.MouseLeaveHandler;
            var itemEditMarker = new ToolStripMenuItem { Text = MainClass.lang.Common.EditMenu };
            itemEditMarker.Click += item_editmarker_click;
            cm.Items.Add(itemEditMarker);
            // The add item is offered only while Marker3 is false, so a line that already has
            // marker 3 cannot get it added again.
            if (!axisLine.Marker3)
            {
                var itemAddMarker = new ToolStripMenuItem { Text = MainClass.lang.Axis.AddMarker };
                itemAddMarker.Click += item_addmarker_click;
                cm.Items.Add(itemAddMarker);
            }
            var itemDeleteMarker = new ToolStripMenuItem { Text = MainClass.lang.Axis.DeleteMarker };
            itemDeleteMarker.Click += item_deletemarker_click;
            cm.Items.Add(itemDeleteMarker);
            // The menu does not block, so the handlers run later and each one reads the extended
            // data afresh instead of using axisClass.
            cm.Show(Cursor.Position.X, Cursor.Position.Y);
            return GripData.ReturnValue.GripHotToWarm;
        }

        private void item_editmarker_click(object sender, EventArgs e)
        {
            AxisLineGridClass axisGrid;
            if (!XDataClass.XDataRead(Polyline.ObjectId, out axisGrid))
                return;

            AxisLineGridClass.AxisGridLine axisLine = _axisType == AxisGridTypeEnum.Alphabetical
                                                          ? axisGrid.GridAlph.FirstOrDefault(i => i.Id == _axisId)
                                                          : axisGrid.GridDigt.FirstOrDefault(i => i.Id == _axisId);

            if (axisLine == null)
                return;

            // The record holding Text2 is saved only when the dialog returns OK. The regeneration
            // below runs on cancel too, but not after the early returns.
            using (var form = new FormAxisLineEditMarker(axisLine.Text2, false))
            {
                if (Application.ShowModalDialog(form) == DialogResult.OK)
                    XDataClass.XDataUpdate(Polyline.ObjectId, axisGrid);
            }
            Utils.RegenEntity(Polyline.ObjectId);
        }

        private void item_addmarker_click(object sender, EventArgs e)
        {
            AxisLineGridClass axisGrid;
            if (XDataClass.XDataRead(Polyline.ObjectId, out axisGrid))
            {
                AxisLineGridClass.AxisGridLine axisLine = _axisType == AxisGridTypeEnum.Alphabetical
                                                              ? axisGrid.GridAlph.FirstOrDefault(i => i.Id == _axisId)
                                                              : axisGrid.GridDigt.FirstOrDefault(i => i.Id == _axisId);

                if (axisLine != null)
                {
                    // The flag is set before the dialog, and the update after the using block runs
                    // unconditionally. As a result, marker 3 is stored with its current Text3 even
                    // when the dialog is cancelled, and OK only adds an earlier write of the same
                    // record.
                    axisLine.Marker3 = true;
                    using (var form = new FormAxisLineEditMarker(axisLine.Text3, true))
                    {
                        if (Application.ShowModalDialog(form) == DialogResult.OK)
                            XDataClass.XDataUpdate(Polyline.ObjectId, axisGrid);
                    }
                    XDataClass.XDataUpdate(Polyline.ObjectId, axisGrid); 
                }
            }
            Utils.RegenEntity(Polyline.ObjectId);
        }

        private void item_deletemarker_click(object sender, EventArgs e)
        {
            AxisLineGridClass axisGrid;
            if (XDataClass.XDataRead(Polyline.ObjectId, out axisGrid))
            {
                AxisLineGridClass.AxisGridLine axisLine = _axisType == AxisGridTypeEnum.Alphabetical
                                                              ? axisGrid.GridAlph.FirstOrDefault(i => i.Id == _axisId)
                                                              : axisGrid.GridDigt.FirstOrDefault(i => i.Id == _axisId);

                // Returning here also skips the regeneration at the end of the method.
                if (axisLine == null)
                    return;

                // When marker 3 exists, deleting marker 2 shifts marker 3 into its place. Prefix,
                // name, suffix and type are copied into slot 2, Marker3 is cleared, and Marker2
                // stays set. Example: marker 2 showing A and marker 3 showing B end as a single
                // marker 2 showing B.
                if (axisLine.Marker3)
                {
                    axisLine.Text2.Prefix = axisLine.Text3.Prefix;
                    axisLine.Text2.Name = axisLine.Text3.Name;
                    axisLine.Text2.Suffix = axisLine.Text3.Suffix;
                    axisLine.Type2 = axisLine.Type3;
                    axisLine.Marker3 = false;
                }
                else
                {
                    // Marker 2 itself is switched off only when there is no marker 3 to take its
                    // place.
                    axisLine.Marker2 = false;
                }
                XDataClass.XDataUpdate(Polyline.ObjectId, axisGrid); 
            }
            Utils.RegenEntity(Polyline.ObjectId);
        }
    }
}
