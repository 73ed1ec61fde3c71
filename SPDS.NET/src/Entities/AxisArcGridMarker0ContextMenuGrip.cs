/*
 * Shows a context menu when the grip at the start marker of one line in an arc grid becomes hot,
 * and handles the menu's commands. OnHotGrip and each click handler read the grid's data from the
 * polyline's XData again and find the line by its stored id in the digit or alphabetic collection.
 * So a handler works on the data as saved when the item is clicked, not on the state seen when the
 * menu opened. Each handler that changes data writes the whole grid object back with XDataUpdate,
 * then regenerates the polyline so the drawing shows the change.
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
    /// Grip bound to one grid line through _axisId and _axisType; the handlers reach the entity
    /// through the inherited Polyline.
    /// </summary>
    internal class AxisArcGridMarker0ContextMenuGrip : AxisMarkerSelectGrip
    {
        /// <summary>
        /// Matched against each line's Id; when no line has it, the lookups return null and the
        /// handlers stop.
        /// </summary>
        private readonly int _axisId;
        /// <summary>
        /// Alphabetical selects GridAlph; every other value selects GridDigt.
        /// </summary>
        private readonly AxisGridTypeEnum _axisType;

        public AxisArcGridMarker0ContextMenuGrip(Polyline pline, Int32 axisId, AxisGridTypeEnum axisType, Point3d point) : base(pline, point, GripTypeEnum.None)
        {
            _axisId = axisId;
            _axisType = axisType;
        }

        /// <summary>
        /// Builds the menu only when the XData reads and the line is found; otherwise it returns
        /// Failure and shows nothing. Edit is always added first, while reflect and hide are added
        /// only if the line's Marker0 flag is set. After showing the menu it returns GripHotToWarm.
        /// </summary>
        public override ReturnValue OnHotGrip(ObjectId entid, Context contextFlags)
        {
            AxisArcGridClass elm;
            if (!XDataClass.XDataRead(entid, out elm))
            {
                return ReturnValue.Failure;
            }

            // FirstOrDefault yields null when no line in the chosen collection has the id, which
            // the next check catches.
            BaseEntityClass axisLine = _axisType != AxisGridTypeEnum.Alphabetical ?
                (BaseEntityClass) elm.GridDigt.FirstOrDefault(i => i.Id == _axisId) :
                (BaseEntityClass) elm.GridAlph.FirstOrDefault(i => i.Id == _axisId);

            if (axisLine == null)
            {
                return ReturnValue.Failure;
            }

            var cm = new System.Windows.Forms.ContextMenuStrip();

            // Index 0 is always the edit item, because it is added before any conditional item.
            cm.Opened += (sender, args) => cm.Items[0].Select();
            cm.MouseLeave += ContextMenuHelper.MouseLeaveHandler;

            var item_edit = new System.Windows.Forms.ToolStripMenuItem
            {
                Text = MainClass.lang.Common.EditMenu,
            };
            item_edit.Click += item_editmarker_click;
            cm.Items.Add(item_edit);

            // Any line that is not an AxisArcGridLine is cast to AxisPolarGridLine, so the
            // collections are expected to hold only these two types.
            var isMarker0 = axisLine is AxisArcGridLine ? ((AxisArcGridLine)axisLine).Marker0 : ((AxisPolarGridLine)axisLine).Marker0;

            if (isMarker0)
            {
                var item_reflect = new System.Windows.Forms.ToolStripMenuItem
                {
                    Text = MainClass.lang.Axis.ReflectMarker0,
                };
                item_reflect.Click += item_reflect_click;
                cm.Items.Add(item_reflect);
            }

            if (isMarker0)
            {
                var item_hide = new System.Windows.Forms.ToolStripMenuItem
                {
                    Text = MainClass.lang.Axis.Marker0Hide,
                };
                item_hide.Click += item_hide_click;
                cm.Items.Add(item_hide);
            }

            cm.Show(System.Windows.Forms.Cursor.Position.X, System.Windows.Forms.Cursor.Position.Y);

            return ReturnValue.GripHotToWarm;
        }

        /// <summary>
        /// The form gets the line's Text0 marker text, and elm is written back only when the dialog
        /// returns OK. On cancel nothing is saved, but the entity is still regenerated.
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
            var th = axisLine as AxisArcGridLine != null ? ((AxisArcGridLine)axisLine).Text0 : (IMarkerName)((AxisPolarGridLine)axisLine).Text0;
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
        /// Clears Marker0 and saves only when it was set. The regen after the if also runs when the
        /// XData read failed, but the null-line return skips it.
        /// </summary>
        private void item_hide_click(object sender, EventArgs e)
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

                var isMarker0 = axisLine is AxisArcGridLine ? ((AxisArcGridLine)axisLine).Marker0 : ((AxisPolarGridLine)axisLine).Marker0;

                if (isMarker0)
                {
                    if (axisLine is AxisArcGridLine)
                        ((AxisArcGridLine)axisLine).Marker0 = false;
                    else
                        ((AxisPolarGridLine)axisLine).Marker0 = false;

                    XDataClass.XDataUpdate(Polyline.ObjectId, elm);
                }
            }
            Utils.RegenEntity(Polyline.ObjectId);
        }

        /// <summary>
        /// Flips Marker0Side: Left becomes Rigth, and Rigth or any other value becomes Left. Unlike
        /// hide, it does not check Marker0 here; the menu offers it only if Marker0 was set when
        /// the menu opened.
        /// </summary>
        private void item_reflect_click(object sender, EventArgs e)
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

                if (axisLine is AxisArcGridLine)
                    ((AxisArcGridLine) axisLine).Marker0Side = ((AxisArcGridLine) axisLine).Marker0Side == OrientationSideEnum.Left ? OrientationSideEnum.Rigth : OrientationSideEnum.Left;
                else
                    ((AxisPolarGridLine) axisLine).Marker0Side = ((AxisPolarGridLine) axisLine).Marker0Side == OrientationSideEnum.Left ? OrientationSideEnum.Rigth : OrientationSideEnum.Left;

                XDataClass.XDataUpdate(Polyline.ObjectId, elm);
            }
            Utils.RegenEntity(Polyline.ObjectId);
        }
    }
}
