/*
 * Builds the menu for the second marker grip of an arc axis and applies the chosen change to the
 * AxisArcClass stored in the polyline's XData. OnHotGrip reads the axis to decide what to offer,
 * shows a non-modal menu at the cursor and returns the grip to warm. Each handler then rereads the
 * XData, edits one setting, saves it and regenerates the entity.
 */
using System;
using Autodesk.AutoCAD.ApplicationServices;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Geometry;
using SPDS.NET.Helpers;
using SPDS.NET.UI.Axis;
using MainClass = SPDS.NET.MainClass;
using GripTypeEnum = SPDS.NET.GripTypeEnum;

namespace SPDS.NET.Entities
{
    class AxisArcMarker2ContextMenuGrip : AxisMarkerSelectGrip
    {
        public AxisArcMarker2ContextMenuGrip(Polyline pline, Point3d point) : base(pline, point, GripTypeEnum.None)
        {
        }

        /// <summary>
        /// Returns Failure when the XData can't be read. The add entry is disabled once Marker3 is
        /// set, because Marker3 is the only slot this menu can add.
        /// </summary>
        public override ReturnValue OnHotGrip(ObjectId entid, Context contextFlags)
        {
            if (!XDataClass.XDataRead(entid, out AxisArcClass axis))
            {
                return ReturnValue.Failure;
            }

            var cm = new System.Windows.Forms.ContextMenuStrip();

            cm.Opened += (sender, args) => { cm.Items[0].Select(); };
            cm.MouseLeave += ContextMenuHelper.MouseLeaveHandler;

            var itemMarkerEdit = new System.Windows.Forms.ToolStripMenuItem()
            {
                Text = MainClass.lang.Common.EditMenu,
            };
            itemMarkerEdit.Click += item_editmarker_click;
            cm.Items.Add(itemMarkerEdit);

            var item4 = new System.Windows.Forms.ToolStripMenuItem()
            {
                Text = MainClass.lang.Axis.AddMarker,
            };
            item4.Click += item_addmarker_click;

            if (axis.Marker3)
            {
                item4.Enabled = false;
            }
            cm.Items.Add(item4);

            var item2 = new System.Windows.Forms.ToolStripMenuItem()
            {
                Text = MainClass.lang.Axis.MarkerType,
            };

            var typeItem1 = new System.Windows.Forms.ToolStripMenuItem()
            {
                Text = MainClass.lang.Axis.Type1,
            };
            typeItem1.Click += item_type1_click;
            // This marker's shape comes from Type2, kept apart from Type1 of the first marker: 0
            // checks the first subitem and 1 the second.
            if (axis.Type2 == 0)
            {
                typeItem1.Checked = true;
            }
            item2.DropDownItems.Add(typeItem1);

            var item2Type2 = new System.Windows.Forms.ToolStripMenuItem()
            {
                Text = MainClass.lang.Axis.Type2,
            };
            item2Type2.Click += item_type2_click;
            if (axis.Type2 == 1)
            {
                item2Type2.Checked = true;
            }
            item2.DropDownItems.Add(item2Type2);

            cm.Items.Add(item2);


            // Delete is offered only while Marker3 is off, so removal keeps the last-in order:
            // Marker2 can go only when no Marker3 follows it.
            if (!axis.Marker3)
            {
                var item5 = new System.Windows.Forms.ToolStripMenuItem()
                {
                    Text = MainClass.lang.Axis.DeleteMarker,
                };
                item5.Click += item_markerdelete_click;

                cm.Items.Add(item5);
            }

            cm.Show(System.Windows.Forms.Cursor.Position.X, System.Windows.Forms.Cursor.Position.Y);

            return ReturnValue.GripHotToWarm;
        }

        void item_addmarker_click(object sender, System.EventArgs e)
        {
            if (!XDataClass.XDataRead(Polyline.ObjectId, out AxisArcClass axis))
            {
                return;
            }

            // Adds Marker3 only if it is free. When Text3 is empty the dialog must confirm it, and
            // a cancel leaves Marker3 unset in the stored XData. If Marker3 is already set, only
            // the regen runs.
            if (!axis.Marker3)
            {
                axis.Marker3 = true;

                if (axis.Text3.IsEmpty)
                {
                    using (var form = new FormAxisLineEditMarker(axis.Text3, true))
                    {
                        if (Application.ShowModalDialog(form) == System.Windows.Forms.DialogResult.OK)
                        {
                            XDataClass.XDataUpdate(Polyline.ObjectId, axis);
                        }
                    }
                }
                else
                {
                    XDataClass.XDataUpdate(Polyline, axis);
                }
            }

            Autodesk.AutoCAD.Internal.Utils.RegenEntity(Polyline.ObjectId);
        }

        void item_editmarker_click(object sender, System.EventArgs e)
        {
            if (!XDataClass.XDataRead(Polyline.ObjectId, out AxisArcClass axis))
            {
                return;
            }

            // Edits Text2 and passes false as the second argument, where the add paths pass true.
            // Only an OK result writes the axis back.
            using (var form = new FormAxisLineEditMarker(axis.Text2, false))
            {
                if (Application.ShowModalDialog(form) == System.Windows.Forms.DialogResult.OK)
                {
                    XDataClass.XDataUpdate(Polyline.ObjectId, axis);
                }
            }

            Autodesk.AutoCAD.Internal.Utils.RegenEntity(Polyline.ObjectId);
        }
        
        void item_type1_click(object sender, System.EventArgs e)
        {
            if (XDataClass.XDataRead(Polyline.ObjectId, out AxisArcClass axis))
            {
                // Sets this marker's type to 0 and leaves Type1 of the first marker as it was.
                axis.Type2 = 0;
                XDataClass.XDataUpdate(Polyline.ObjectId, axis);
            }

            Autodesk.AutoCAD.Internal.Utils.RegenEntity(Polyline.ObjectId);
        }


        void item_type2_click(object sender, System.EventArgs e)
        {
            if (XDataClass.XDataRead(Polyline.ObjectId, out AxisArcClass axis))
            {
                axis.Type2 = 1;
                XDataClass.XDataUpdate(Polyline.ObjectId, axis);
            }

            Autodesk.AutoCAD.Internal.Utils.RegenEntity(Polyline.ObjectId);
        }

        void item_markerdelete_click(object sender, System.EventArgs e)
        {
            if (XDataClass.XDataRead(Polyline.ObjectId, out AxisArcClass axis))
            {
                // Clears Marker2 whatever its current value; the menu offers this only when
                // Marker3 is off.
                axis.Marker2 = false;

                XDataClass.XDataUpdate(Polyline.ObjectId, axis);
            }

            Autodesk.AutoCAD.Internal.Utils.RegenEntity(Polyline.ObjectId);
        }
    }
}
