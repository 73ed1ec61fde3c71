/*
 * Shows a context menu at the cursor when a marker grip on an arc axis grid becomes hot, and
 * applies the chosen marker change to the grid data stored as XData on the polyline. The grip
 * keeps only the grid line's id and which list the line is in. OnHotGrip and each click handler
 * reread the XData and look the line up by that id, because a menu item is clicked after OnHotGrip
 * has returned. Handlers write the changed data back with XDataUpdate, unless a marker dialog is
 * cancelled, and then regenerate the entity so the drawing shows the change.
 */
using System;
using System.Linq;
using System.Windows.Forms;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Geometry;
using SPDS.NET.Helpers;
using SPDS.NET.Interfaces;
using SPDS.NET.UI.Axis;
using Application = Autodesk.AutoCAD.ApplicationServices.Application;
using Utils = Autodesk.AutoCAD.Internal.Utils;
using AcDbEx = Autodesk.AutoCAD.Runtime.Exception;

namespace SPDS.NET.Entities
{
    internal class AxisArcGridMarker1ContextMenuGrip : AxisMarkerSelectGrip
    {
        /// <summary>
        /// Id of the grid line inside GridAlph or GridDigt; the line is found by matching its Id
        /// field, not by its position in the list.
        /// </summary>
        private readonly int _axisId;
        /// <summary>
        /// Chooses the list that _axisId is searched in: Alphabetical means GridAlph, and any other
        /// value means GridDigt.
        /// </summary>
        private readonly AxisGridTypeEnum _axisType;

        public AxisArcGridMarker1ContextMenuGrip(Polyline pline, int axisId, AxisGridTypeEnum axisType, Point3d point) : base(pline, point, GripTypeEnum.None)
        {
            _axisId = axisId;
            _axisType = axisType;
        }

        public override ReturnValue OnHotGrip(ObjectId entid, Context contextFlags)
        {
            // Without readable grid data there is nothing to build a menu from, so the grip
            // reports failure.
            if (!XDataClass.XDataRead<AxisArcGridClass>(entid, out var axis))
                return ReturnValue.Failure;

            BaseEntityClass obj =
                _axisType == AxisGridTypeEnum.Alphabetical
                    ? (BaseEntityClass)axis.GridAlph.FirstOrDefault(i => i.Id == _axisId)
                    : axis.GridDigt.FirstOrDefault(i => i.Id == _axisId);

            // If no line with this id is in the chosen list, the grip fails and no menu is shown.
            if (obj == null) return ReturnValue.Failure;

            var cm = new ContextMenuStrip();
            // Highlights the first item when the menu opens. Items[0] always exists, because
            // either the add item or the delete item is added below.
            cm.Opened += ((sender, args) =>
            {
                cm.Items[0].Select();
            });
            cm.MouseLeave += ContextMenuHelper.MouseLeaveHandler;

            // The double-sided option appears only for alphabetical lines, and its check mark
            // shows the current MarkersDblSide value. The cast treats any line from GridAlph as an
            // AxisArcGridLine.
            if (_axisType == AxisGridTypeEnum.Alphabetical)
            {
                var item_markerdblside = new ToolStripMenuItem
                {
                    Text = MainClass.lang.Axis.MarkerDblSide,
                    Checked = ((AxisArcGridLine)obj).MarkersDblSide
                };
                item_markerdblside.Click += item_markerdblside_click;
                cm.Items.Add(item_markerdblside);
            }

            // Any line that is not an AxisArcGridLine is treated as an AxisPolarGridLine, so each
            // flag is read through a type test and a cast.
            var marker0 = obj is AxisArcGridLine axisArc ? axisArc.Marker0 : ((AxisPolarGridLine)obj).Marker0;
            // The show item is offered only while Marker0 is off, and a separator follows it.
            if (!marker0)
            {
                var item_marker0 = new ToolStripMenuItem
                {
                    Text = MainClass.lang.Axis.Marker0Show
                };
                item_marker0.Click += item_marker0visibility_click;
                cm.Items.Add(item_marker0);
                cm.Items.Add(new ToolStripSeparator());
            }

            var marker2 = (obj is AxisArcGridLine arcGridLine ? arcGridLine.Marker2 : ((AxisPolarGridLine)obj).Marker2);
            // Marker2 decides which item appears: with Marker2 off the menu offers to add it,
            // otherwise it offers to remove the last of Marker3 and Marker2.
            if (!marker2)
            {
                var itemAdd = new ToolStripMenuItem
                {
                    Text = MainClass.lang.Axis.AddMarker,
                };
                itemAdd.Click += item_addmarker_click;
                cm.Items.Add(itemAdd);
            }
            else
            {
                var itemDelete = new ToolStripMenuItem
                {
                    Text = MainClass.lang.Axis.DeleteLastMarker,
                };
                itemDelete.Click += item_deletemarker_click;
                cm.Items.Add(itemDelete);
            }

            // Returning GripHotToWarm ends the hot state at once; the edit itself happens later in
            // the click handler.
            cm.Show(Cursor.Position.X, Cursor.Position.Y);
            return ReturnValue.GripHotToWarm;
        }

        private void item_markerdblside_click(object sender, EventArgs e)
        {
            // The data is read again at click time instead of reusing the copy read in OnHotGrip,
            // and the flag is flipped on that fresh copy.
            if (XDataClass.XDataRead<AxisArcGridClass>(Polyline.ObjectId, out var axis))
            {
                BaseEntityClass obj =
                    _axisType == AxisGridTypeEnum.Alphabetical
                        ? (BaseEntityClass)axis.GridAlph.FirstOrDefault(i => i.Id == _axisId)
                        : axis.GridDigt.FirstOrDefault(i => i.Id == _axisId);
                if (obj == null) return;

                if (obj is AxisArcGridLine arcGridLine)
                    arcGridLine.MarkersDblSide = !arcGridLine.MarkersDblSide;
                else
                    ((AxisPolarGridLine)obj).MarkersDblSide = !((AxisPolarGridLine)obj).MarkersDblSide;

                XDataClass.XDataUpdate(Polyline.ObjectId, axis);
            }
            Utils.RegenEntity(Polyline.ObjectId);
        }

        private void item_marker0visibility_click(object sender, EventArgs e)
        {
            if (XDataClass.XDataRead<AxisArcGridClass>(Polyline.ObjectId, out var axis))
            {
                BaseEntityClass obj =
                    _axisType == AxisGridTypeEnum.Alphabetical
                        ? (BaseEntityClass)axis.GridAlph.FirstOrDefault(i => i.Id == _axisId)
                        : axis.GridDigt.FirstOrDefault(i => i.Id == _axisId);
                if (obj == null) return;

                IMarkerName commonMarker;

                if (obj is AxisArcGridLine arcGridLine)
                {
                    arcGridLine.Marker0 = !arcGridLine.Marker0;
                    commonMarker = arcGridLine.Text0;
                }
                else
                {
                    var polar = (AxisPolarGridLine)obj;
                    polar.Marker0 = !polar.Marker0;
                    commonMarker = polar.Text0;
                }

                // If the marker being toggled has empty text, the edit dialog opens. The toggle is
                // saved only on OK; on cancel XDataUpdate is not called, so the in-memory change
                // is dropped.
                if (commonMarker.IsEmpty)
                {
                    using (var form = new FormAxisLineEditMarker(commonMarker, true))
                        if (Application.ShowModalDialog(form) == DialogResult.OK)
                            XDataClass.XDataUpdate(Polyline.ObjectId, axis);
                }
                else
                    XDataClass.XDataUpdate(Polyline.ObjectId, axis);
            }
            Utils.RegenEntity(Polyline.ObjectId);
        }

        private void item_deletemarker_click(object sender, EventArgs e)
        {
            if (XDataClass.XDataRead<AxisArcGridClass>(Polyline.ObjectId, out var axis))
            {
                BaseEntityClass obj;
                if (_axisType == AxisGridTypeEnum.Alphabetical)
                    obj = axis.GridAlph.FirstOrDefault(i => i.Id == _axisId);
                else
                    obj = axis.GridDigt.FirstOrDefault(i => i.Id == _axisId);

                if (obj == null) return;

                // Markers are removed from the end, Marker3 before Marker2. With both on, the
                // first click clears Marker3 and a second click clears Marker2. With neither on,
                // the unchanged data is written back.
                if (obj is AxisArcGridLine arcGridLine)
                {
                    if (arcGridLine.Marker3)
                        arcGridLine.Marker3 = false;
                    else if (arcGridLine.Marker2)
                        arcGridLine.Marker2 = false;
                }
                else
                {
                    if (((AxisPolarGridLine)obj).Marker3)
                        ((AxisPolarGridLine)obj).Marker3 = false;
                    else if (((AxisPolarGridLine)obj).Marker2)
                        ((AxisPolarGridLine)obj).Marker2 = false;
                }

                XDataClass.XDataUpdate(Polyline.ObjectId, axis);
            }
            Utils.RegenEntity(Polyline.ObjectId);
        }

        private void item_addmarker_click(object sender, EventArgs e)
        {
            if (!XDataClass.XDataRead<AxisArcGridClass>(Polyline.ObjectId, out var axis)) return;

            BaseEntityClass obj =
                _axisType == AxisGridTypeEnum.Alphabetical
                    ? (BaseEntityClass)axis.GridAlph.FirstOrDefault(i => i.Id == _axisId)
                    : axis.GridDigt.FirstOrDefault(i => i.Id == _axisId);
            if (obj == null) return;

            // Marker2 is turned on before the dialog so that the flag and the edited Text2 are
            // saved together on OK; on cancel neither reaches the XData.
            if (obj is AxisArcGridLine arcGridLine)
                arcGridLine.Marker2 = true;
            else
                ((AxisPolarGridLine)obj).Marker2 = true;

            IMarkerName marker =
                obj is AxisArcGridLine gridLine
                    ? (IMarkerName)gridLine.Text2
                    : ((AxisPolarGridLine)obj).Text2;
            using (var form = new FormAxisLineEditMarker(marker, true))
                if (Application.ShowModalDialog(form) == DialogResult.OK)
                    XDataClass.XDataUpdate(Polyline.ObjectId, axis);
            // The entity is regenerated whether the dialog was accepted or cancelled.
            Utils.RegenEntity(Polyline.ObjectId);
        }
    }
}
