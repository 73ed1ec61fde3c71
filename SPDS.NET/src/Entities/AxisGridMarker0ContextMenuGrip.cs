/*
 * Builds a context menu for the grip on marker 0 of one axis line in an axis grid polyline, and
 * applies the chosen action to the grid record stored in the polyline's extended data. The grip
 * keeps only the axis id and the list to search (alphabetical or digital). OnHotGrip reads the
 * record, finds the line and shows the menu. Each click handler later reads the record again,
 * changes the matching line, writes the record back and regenerates the polyline. The reflect and
 * hide items appear only while the line's Marker0 flag is set.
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
    class AxisGridMarker0ContextMenuGrip : AxisMarkerSelectGrip
    {
        /// <summary>
        /// Matched against AxisGridLine.Id, and the first line with this id is used.
        /// </summary>
        private readonly int _axisId;
        private readonly AxisGridTypeEnum _axisType;

        public AxisGridMarker0ContextMenuGrip(Polyline pline, int axisId, AxisGridTypeEnum axisType, Point3d point)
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

            // Alphabetical searches GridAlph, and every other enum value searches GridDigt. If no
            // line has _axisId the result is null, and the grip reports Failure without showing a
            // menu.
            AxisLineGridClass.AxisGridLine axisLine = _axisType == AxisGridTypeEnum.Alphabetical
                                                          ? axisClass.GridAlph.FirstOrDefault(i => i.Id == _axisId)
                                                          : axisClass.GridDigt.FirstOrDefault(i => i.Id == _axisId);

            if (axisLine == null)
                return GripData.ReturnValue.Failure;

            var cm = new ContextMenuStrip();
            // The edit item is always added first, so index 0 exists and is highlighted as soon as
            // the menu opens.
            cm.Opened += (sender, args) => cm.Items[0].Select();
            cm.MouseLeave += ContextMenuHelper.MouseLeaveHandler;
            var itemEditMarker = new ToolStripMenuItem { Text = MainClass.lang.Common.EditMenu };
            itemEditMarker.Click += item_editmarker_click;
            cm.Items.Add(itemEditMarker);

            if (axisLine.Marker0)
            {
                var itemReflect = new ToolStripMenuItem { Text = MainClass.lang.Axis.ReflectMarker0 };
                itemReflect.Click += item_reflect_click;
                cm.Items.Add(itemReflect);
            }

            if (axisLine.Marker0)
            {
                var itemHide = new ToolStripMenuItem { Text = MainClass.lang.Axis.Marker0Hide };
                itemHide.Click += item_hide_click;
                cm.Items.Add(itemHide);
            }

            // Show returns once the menu is on screen, so the click handlers run after this method
            // has returned. They cannot reuse axisClass, and each one re-reads the extended data.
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

            // The form gets the line's Text0 object, and the record is written back only when the
            // dialog ends with OK. The regeneration after the using block also runs on cancel, but
            // the early returns above skip it.
            using (var form = new FormAxisLineEditMarker(axisLine.Text0, false))
            {
                if (Application.ShowModalDialog(form) == DialogResult.OK)
                    XDataClass.XDataUpdate(Polyline.ObjectId, axisGrid);
            }
            Utils.RegenEntity(Polyline.ObjectId);
        }

        private void item_hide_click(object sender, EventArgs e)
        {
            AxisLineGridClass axisGrid;
            if (XDataClass.XDataRead(Polyline.ObjectId, out axisGrid))
            {
                AxisLineGridClass.AxisGridLine axisLine = _axisType == AxisGridTypeEnum.Alphabetical
                                                              ? axisGrid.GridAlph.FirstOrDefault(i => i.Id == _axisId)
                                                              : axisGrid.GridDigt.FirstOrDefault(i => i.Id == _axisId);
                if (axisLine != null)
                {
                    // Hiding only clears the flag and saves the record, so the marker's text stays
                    // stored.
                    axisLine.Marker0 = false;
                    XDataClass.XDataUpdate(Polyline.ObjectId, axisGrid); 
                }
            }
            Utils.RegenEntity(Polyline.ObjectId);
        }

        private void item_reflect_click(object sender, EventArgs e)
        {
            AxisLineGridClass axisGrid;
            if (XDataClass.XDataRead(Polyline.ObjectId, out axisGrid))
            {
                AxisLineGridClass.AxisGridLine axisLine = _axisType == AxisGridTypeEnum.Alphabetical
                                                              ? axisGrid.GridAlph.FirstOrDefault(i => i.Id == _axisId)
                                                              : axisGrid.GridDigt.FirstOrDefault(i => i.Id == _axisId);
                if (axisLine != null)
                {
                    // Toggles the side: Left becomes Rigth, and Rigth or any other value becomes
                    // Left.
                    axisLine.Marker0Side = axisLine.Marker0Side == OrientationSideEnum.Left ? OrientationSideEnum.Rigth : OrientationSideEnum.Left;
                    XDataClass.XDataUpdate(Polyline.ObjectId, axisGrid); 
                }
            }
            Utils.RegenEntity(Polyline.ObjectId);
        }
    }
}
