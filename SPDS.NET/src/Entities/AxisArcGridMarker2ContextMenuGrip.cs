/*
 * Shows a context menu for the grip at marker 2 of one line in an arc grid, and handles its
 * commands: edit the marker text, add a third marker when the line has none, and delete a marker.
 * As with the other marker grips, each handler reads the grid from the polyline's XData again and
 * finds the line by id in the digit or alphabetic collection. It then changes the line, writes the
 * whole object back with XDataUpdate and regenerates the polyline. Deleting keeps the markers
 * packed: when marker 3 exists, its content moves into slot 2 and marker 3 is turned off.
 */
using System;
using System.Linq;
using Autodesk.AutoCAD.ApplicationServices;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.EditorInput;
using Autodesk.AutoCAD.Geometry;
using Autodesk.AutoCAD.Internal;
using SPDS.NET.Helpers;
using SPDS.NET.Interfaces;
using SPDS.NET.UI.Axis;

namespace SPDS.NET.Entities
{
    /// <summary>
    /// Grip for marker 2 of the line found by _axisId in the collection chosen by _axisType.
    /// </summary>
    internal class AxisArcGridMarker2ContextMenuGrip : AxisMarkerSelectGrip
    {
        private readonly int _axisId;
        private readonly AxisGridTypeEnum _axisType;

        public AxisArcGridMarker2ContextMenuGrip(Polyline pline, Int32 axisId, AxisGridTypeEnum axisType, Point3d point) : base(pline, point, GripTypeEnum.None)
        {
            _axisId = axisId;
            _axisType = axisType;
        }

        /// <summary>
        /// Returns Failure with no menu when the XData can't be read or no line has the id. Edit
        /// and delete are always offered. Add appears only while Marker3 is false, so this menu
        /// never adds a second marker 3.
        /// </summary>
        public override ReturnValue OnHotGrip(ObjectId entid, Context contextFlags)
        {
            AxisArcGridClass elm;
            if (!XDataClass.XDataRead(entid, out elm))
            {
                return ReturnValue.Failure;
            }

            BaseEntityClass axisLine = _axisType != AxisGridTypeEnum.Alphabetical ?
                (BaseEntityClass)elm.GridDigt.FirstOrDefault(i => i.Id == _axisId) :
                (BaseEntityClass)elm.GridAlph.FirstOrDefault(i => i.Id == _axisId);

            if (axisLine == null)
            {
                return ReturnValue.Failure;
            }

            var cm = new System.Windows.Forms.ContextMenuStrip();

            // Index 0 is always the edit item, added before the conditional add item.
            cm.Opened += (sender, args) => cm.Items[0].Select();
            cm.MouseLeave += ContextMenuHelper.MouseLeaveHandler;

            var item_edit = new System.Windows.Forms.ToolStripMenuItem
            {
                Text = MainClass.lang.Common.EditMenu,
            };
            item_edit.Click += item_editmarker_click;
            cm.Items.Add(item_edit);

            // Read when the menu opens; the add and delete handlers read the flag again from fresh
            // XData.
            var isMarker3 = axisLine is AxisArcGridLine ? ((AxisArcGridLine) axisLine).Marker3 : ((AxisPolarGridLine)axisLine).Marker3;

            if (!isMarker3)
            {
                var item_addmarker = new System.Windows.Forms.ToolStripMenuItem
                {
                    Text = MainClass.lang.Axis.AddMarker,
                };
                item_addmarker.Click += item_addmarker_click;
                cm.Items.Add(item_addmarker);
            }

            var item_delete = new System.Windows.Forms.ToolStripMenuItem
            {
                Text = MainClass.lang.Axis.DeleteMarker,
            };
            item_delete.Click += item_markerdelete_click;
            cm.Items.Add(item_delete);

            cm.Show(System.Windows.Forms.Cursor.Position.X, System.Windows.Forms.Cursor.Position.Y);

            return ReturnValue.GripHotToWarm;
        }

        /// <summary>
        /// Edits Text2, the marker at this grip, and saves only when the dialog returns OK; the
        /// regen runs either way once the line is found.
        /// </summary>
        private void item_editmarker_click(object sender, EventArgs e)
        {
            AxisArcGridClass elm;
            if (!XDataClass.XDataRead(Polyline.ObjectId, out elm))
            {
                return;
            }

            BaseEntityClass axisLine = _axisType != AxisGridTypeEnum.Alphabetical ?
                (BaseEntityClass)elm.GridDigt.FirstOrDefault(i => i.Id == _axisId) :
                (BaseEntityClass)elm.GridAlph.FirstOrDefault(i => i.Id == _axisId);

            if (axisLine == null)
            {
                return;
            }
            var th = axisLine as AxisArcGridLine != null ? ((AxisArcGridLine)axisLine).Text2 : (IMarkerName)((AxisPolarGridLine)axisLine).Text2;
            using (var fm = new FormAxisLineEditMarker(th, false))
            {
                if (Application.ShowModalDialog(fm) == System.Windows.Forms.DialogResult.OK)
                {
                    XDataClass.XDataUpdate(Polyline.ObjectId, elm);
                }
            }
            Utils.RegenEntity(Polyline.ObjectId);
        }

        /// <summary>
        /// Turns on marker 3 and opens the form for Text3, passing true where the edit handlers
        /// pass false.
        /// </summary>
        private void item_addmarker_click(object sender, EventArgs e)
        {
            AxisArcGridClass elm;
            if (!XDataClass.XDataRead(Polyline.ObjectId, out elm))
            {
                return;
            }

            BaseEntityClass axisLine = _axisType != AxisGridTypeEnum.Alphabetical ?
                (BaseEntityClass) elm.GridDigt.FirstOrDefault(i => i.Id == _axisId) :
                (BaseEntityClass) elm.GridAlph.FirstOrDefault(i => i.Id == _axisId);

            if (axisLine == null)
            {
                return;
            }

            // Set in elm before the dialog so it is part of what XDataUpdate saves. Because elm is
            // written only on OK, a cancel leaves the saved XData without marker 3, though the
            // regen still runs.
            if (axisLine is AxisArcGridLine)
                ((AxisArcGridLine) axisLine).Marker3 = true;
            else
                ((AxisPolarGridLine) axisLine).Marker3 = true;

            var th = axisLine as AxisArcGridLine != null ? ((AxisArcGridLine)axisLine).Text3 : (IMarkerName)((AxisPolarGridLine)axisLine).Text3;
            using (var fm = new FormAxisLineEditMarker(th, true))
            {
                if (Application.ShowModalDialog(fm) == System.Windows.Forms.DialogResult.OK)
                {
                    XDataClass.XDataUpdate(Polyline.ObjectId, elm);
                }
            }
            Utils.RegenEntity(Polyline.ObjectId);
        }

        /// <summary>
        /// Deletes the marker at this grip. With marker 3 present, its prefix, name, suffix and
        /// Type3 move into slot 2 and Marker3 is cleared. For example, Text2 "A" and Text3 "B" end
        /// as Text2 "B" with no marker 3. Without marker 3, only Marker2 is cleared.
        /// </summary>
        private void item_markerdelete_click(object sender, EventArgs e)
        {
            AxisArcGridClass elm;
            if (XDataClass.XDataRead(Polyline.ObjectId, out elm))
            {
                BaseEntityClass axisLine = _axisType != AxisGridTypeEnum.Alphabetical ?
                    (BaseEntityClass)elm.GridDigt.FirstOrDefault(i => i.Id == _axisId) :
                    (BaseEntityClass)elm.GridAlph.FirstOrDefault(i => i.Id == _axisId);

                if (axisLine == null)
                {
                    return;
                }

                var isMarker3 = axisLine is AxisArcGridLine ? ((AxisArcGridLine ) axisLine).Marker3 : ((AxisPolarGridLine)axisLine).Marker3;

                if (isMarker3)
                {
                    // Fields are copied one by one into the existing Text2 object rather than
                    // replacing it.
                    var th = axisLine as AxisArcGridLine != null ? ((AxisArcGridLine)axisLine).Text3 : (IMarkerName)((AxisPolarGridLine)axisLine).Text3;
                    if (axisLine is AxisArcGridLine)
                    {
                        ((AxisArcGridLine)axisLine).Text2.Prefix = th.Prefix;
                        ((AxisArcGridLine)axisLine).Text2.Name = th.Name;
                        ((AxisArcGridLine)axisLine).Text2.Suffix = th.Suffix;
                        ((AxisArcGridLine)axisLine).Type2 = ((AxisArcGridLine)axisLine).Type3;
                    }
                    else
                    {
                        ((AxisPolarGridLine)axisLine).Text2.Prefix = th.Prefix;
                        ((AxisPolarGridLine)axisLine).Text2.Name = th.Name;
                        ((AxisPolarGridLine)axisLine).Text2.Suffix = th.Suffix;
                        ((AxisPolarGridLine)axisLine).Type2 = ((AxisPolarGridLine)axisLine).Type3;
                    }
                    

                    // Cleared only after the copy, since the copy reads Text3 and Type3 of the
                    // marker being removed.
                    if (axisLine is AxisArcGridLine)
                        ((AxisArcGridLine)axisLine).Marker3 = false;
                    else
                        ((AxisPolarGridLine)axisLine).Marker3 = false;

                }
                else
                {
                    if (axisLine is AxisArcGridLine)
                        ((AxisArcGridLine)axisLine).Marker2 = false;
                    else
                        ((AxisPolarGridLine)axisLine).Marker2 = false;
                }


                // Saved in both branches; the regen below also runs when the XData read failed.
                XDataClass.XDataUpdate(Polyline.ObjectId, elm);
            }
            Utils.RegenEntity(Polyline.ObjectId);
        }
    }
}
