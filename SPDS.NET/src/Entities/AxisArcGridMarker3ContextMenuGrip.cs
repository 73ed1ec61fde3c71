/*
 * Shows a context menu for the grip at marker 3 of one line in an arc grid, offering an edit of
 * that marker's text and its removal. Both handlers read the grid from the polyline's XData again
 * and find the line by id in the digit or alphabetic collection before changing it. They then save
 * with XDataUpdate and regenerate the polyline.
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
    /// Grip for marker 3 of the line found by _axisId in the collection chosen by _axisType.
    /// </summary>
    internal class AxisArcGridMarker3ContextMenuGrip : AxisMarkerSelectGrip
    {
        private readonly int _axisId;
        private readonly AxisGridTypeEnum _axisType;

        public AxisArcGridMarker3ContextMenuGrip(Polyline pline, Int32 axisId, AxisGridTypeEnum axisType, Point3d point) : base(pline, point, GripTypeEnum.None)
        {
            _axisId = axisId;
            _axisType = axisType;
        }

        /// <summary>
        /// Always offers edit and then delete. It returns Failure without a menu when the XData
        /// can't be read or the line is missing.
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

            // Index 0 is always the edit item, the first one added.
            cm.Opened += (sender, args) => cm.Items[0].Select();
            cm.MouseLeave += ContextMenuHelper.MouseLeaveHandler;

            var item_edit = new System.Windows.Forms.ToolStripMenuItem
            {
                Text = MainClass.lang.Common.EditMenu,
            };
            item_edit.Click += item_editmarker_click;
            cm.Items.Add(item_edit);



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
        /// Edits Text3 and writes elm back only when the dialog returns OK; the regen runs either
        /// way once the line is found.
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
            var th = axisLine as AxisArcGridLine != null ? ((AxisArcGridLine)axisLine).Text3 : (IMarkerName)((AxisPolarGridLine)axisLine).Text3;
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
        /// Clears only Marker3 and leaves Text3 and Type3 in the data, unlike marker 2's delete,
        /// which moves marker 3 into slot 2. The flag is cleared without checking it first and is
        /// saved whenever the line is found.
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


                // Any line that is not an AxisArcGridLine is cast to AxisPolarGridLine.
                if (axisLine is AxisArcGridLine)
                    ((AxisArcGridLine)axisLine).Marker3 = false;
                else
                    ((AxisPolarGridLine)axisLine).Marker3 = false;

                XDataClass.XDataUpdate(Polyline.ObjectId, elm);
            }
            // Runs even when the XData read failed, but not after the null-line return.
            Utils.RegenEntity(Polyline.ObjectId);
        }
    }
}
