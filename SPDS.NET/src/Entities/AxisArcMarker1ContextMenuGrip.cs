/*
 * Builds the menu shown when the first marker grip of an arc axis is made hot, and applies each
 * menu choice to the AxisArcClass settings stored in the polyline's XData. OnHotGrip reads the
 * axis once to decide which entries are present, enabled or checked. It then shows the menu at the
 * cursor and returns at once. Each click handler later rereads the XData by Polyline.ObjectId,
 * changes one setting, writes it back with XDataUpdate and regenerates the entity so the drawing
 * shows the new state. Only item_reflect_click also edits the polyline geometry, inside a
 * transaction.
 */
using Autodesk.AutoCAD.ApplicationServices;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Geometry;
using SPDS.NET.Helpers;
using SPDS.NET.UI.Axis;
using SPDS.NET.UI.AxisArc;
using MainClass = SPDS.NET.MainClass;
using GripTypeEnum = SPDS.NET.GripTypeEnum;

namespace SPDS.NET.Entities
{
    /// <summary>
    /// Passes GripTypeEnum.None to the base, so this grip has no move or stretch type of its own;
    /// its only action is the menu built in OnHotGrip.
    /// </summary>
    class AxisArcMarker1ContextMenuGrip : AxisMarkerSelectGrip
    {
        public AxisArcMarker1ContextMenuGrip(Polyline pline, Point3d point) : base(pline, point, GripTypeEnum.None)
        {
        }

        /// <summary>
        /// Returns Failure when the entity has no readable axis XData, so no menu appears.
        /// Otherwise the grip goes back to warm right away and the handlers run later, which is why
        /// each one rereads the XData instead of using the axis read here.
        /// </summary>
        public override ReturnValue OnHotGrip(ObjectId entid, Context contextFlags)
        {
            if (!XDataClass.XDataRead(entid, out AxisArcClass axis))
            {
                return ReturnValue.Failure;
            }

            var cm = new System.Windows.Forms.ContextMenuStrip();

            // Selecting the first entry on open gives keyboard navigation a starting point;
            // Items[0] is always the edit entry added just below, so the index is valid.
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

            // The add handler fills Marker2 first and then Marker3, so once Marker3 is set there
            // is no free slot and the entry is disabled.
            if (axis.Marker3)
            {
                item4.Enabled = false;
            }
            cm.Items.Add(item4);

            var item5 = new System.Windows.Forms.ToolStripMenuItem()
            {
                Text = MainClass.lang.Axis.Reflect
            };
            item5.Click += item_reflect_click;
            cm.Items.Add(item5);

            cm.Items.Add(new System.Windows.Forms.ToolStripSeparator());

            // The show entry and its separator appear only while Marker0 is hidden; this menu has
            // no matching hide entry.
            if (!axis.Marker0)
            {
                var item11 = new System.Windows.Forms.ToolStripMenuItem()
                {
                    Text = MainClass.lang.Axis.Marker0Show,
                };
                item11.Click += item_marker0visibility_click;
                cm.Items.Add(item11);

                cm.Items.Add(new System.Windows.Forms.ToolStripSeparator());
            }

            var item3 = new System.Windows.Forms.ToolStripMenuItem()
            {
                Text = MainClass.lang.Axis.MarkerDblSide,
                Checked = axis.MarkersDblSide,
            };
            item3.Click += item_markerdblside_click;
            cm.Items.Add(item3);

            var item1 = new System.Windows.Forms.ToolStripMenuItem()
            {
                Text = MainClass.lang.Axis.DeleteLastMarker,
            };

            item1.Click += item_deletemarker_click;

            // Deleting needs at least Marker2 to be set; without it there is nothing to remove, so
            // the entry is disabled.
            if (!axis.Marker2)
            {
                item1.Enabled = false;
            }
            cm.Items.Add(item1);

            var item2 = new System.Windows.Forms.ToolStripMenuItem()
            {
                Text = MainClass.lang.Axis.MarkerType,
            };

            var typeItem1 = new System.Windows.Forms.ToolStripMenuItem()
            {
                Text = MainClass.lang.Axis.Type1,
            };
            typeItem1.Click += item_type1_click;
            // A value of 0 checks the first subitem and 1 checks the second; any other value
            // leaves both unchecked.
            if (axis.Type1 == 0)
            {
                typeItem1.Checked = true;
            }
            item2.DropDownItems.Add(typeItem1);

            var item2Type2 = new System.Windows.Forms.ToolStripMenuItem()
            {
                Text = MainClass.lang.Axis.Type2,
            };
            item2Type2.Click += item_type2_click;
            if (axis.Type1 == 1)
            {
                item2Type2.Checked = true;
            }
            item2.DropDownItems.Add(item2Type2);

            cm.Items.Add(item2);

            // ContextMenuStrip.Show at the screen cursor position is non-modal, so control reaches
            // the return below immediately.
            cm.Show(System.Windows.Forms.Cursor.Position.X, System.Windows.Forms.Cursor.Position.Y);

            return ReturnValue.GripHotToWarm;
        }

        void item_editmarker_click(object sender, System.EventArgs e)
        {
            if (!XDataClass.XDataRead(Polyline.ObjectId, out AxisArcClass axis))
            {
                return;
            }

            // The form gets the axis object and the End side. Only an OK result writes the axis
            // back; after a cancel the stored XData is untouched, and the regen below runs either
            // way.
            using (var form = new FormAxisArcEditMarker1(AxisMarkerSideEnum.End, axis))
            {
                if (Application.ShowModalDialog(form) == System.Windows.Forms.DialogResult.OK)
                {
                    XDataClass.XDataUpdate(Polyline.ObjectId, axis);
                }
            }

            Autodesk.AutoCAD.Internal.Utils.RegenEntity(Polyline.ObjectId);
        }

        void item_reflect_click(object sender, System.EventArgs e)
        {
            if (!XDataClass.XDataRead(Polyline.ObjectId, out AxisArcClass axis))
            {
                return;
            }

            // The handler runs from a menu click rather than inside a command, so the document is
            // locked before writing. The GetObject arguments false and true mean an erased object
            // is not opened and the polyline opens even on a locked layer.
            using (Application.DocumentManager.MdiActiveDocument.LockDocument())
            using (var tr = Polyline.Database.TransactionManager.StartOpenCloseTransaction())
            {
                var pline = (Polyline)tr.GetObject(Polyline.ObjectId, OpenMode.ForWrite, false, true);
                pline.ReverseCurve();
                
                tr.Commit();
            }

            // Reversing the vertex order swaps left and right along the curve, so a shown Marker0
            // has its side flipped to match; a hidden Marker0 keeps its stored side.
            if (axis.Marker0)
            {
                axis.Marker0Side = axis.Marker0Side == OrientationSideEnum.Left ? OrientationSideEnum.Rigth : OrientationSideEnum.Left;
            }

            // Both angles are negated for the same flip, so 30 becomes -30.
            axis.IzlomBegAngle *= -1;
            axis.IzlomEndAngle *= -1;

            XDataClass.XDataUpdate(Polyline.ObjectId, axis);
            Autodesk.AutoCAD.Internal.Utils.RegenEntity(Polyline.ObjectId);
        }

        private void item_markerdblside_click(object sender, System.EventArgs e)
        {
            if (XDataClass.XDataRead(Polyline.ObjectId, out AxisArcClass axis))
            {
                // Toggles between single-sided and double-sided markers; the regen below runs even
                // when the read fails.
                axis.MarkersDblSide = !axis.MarkersDblSide;
                XDataClass.XDataUpdate(Polyline.ObjectId, axis);
            }

            Autodesk.AutoCAD.Internal.Utils.RegenEntity(Polyline.ObjectId);
        }

        private void item_marker0visibility_click(object sender, System.EventArgs e)
        {
            if (XDataClass.XDataRead(Polyline.ObjectId, out AxisArcClass axis))
            {
                // The toggle is kept only if it is saved. When Text0 is empty the user must
                // confirm text in the dialog, and a cancel discards both the text and the toggle.
                axis.Marker0 = !axis.Marker0;

                if (axis.Text0.IsEmpty)
                {
                    using (var form = new FormAxisLineEditMarker(axis.Text0, true))
                    {
                        if (Application.ShowModalDialog(form) == System.Windows.Forms.DialogResult.OK)
                        {
                            XDataClass.XDataUpdate(Polyline.ObjectId, axis);
                        }
                    }                    
                }
                else
                {
                    XDataClass.XDataUpdate(Polyline.ObjectId, axis);
                }
            }

            Autodesk.AutoCAD.Internal.Utils.RegenEntity(Polyline.ObjectId);
        }

        private void item_deletemarker_click(object sender, System.EventArgs e)
        {
            if (XDataClass.XDataRead(Polyline.ObjectId, out AxisArcClass axis))
            {
                // Markers are removed last in, first out, so Marker3 goes before Marker2. If
                // neither is set, the XData is rewritten unchanged.
                if (axis.Marker3)
                {
                    axis.Marker3 = false;
                }
                else if (axis.Marker2)
                {
                    axis.Marker2 = false;
                }

                XDataClass.XDataUpdate(Polyline.ObjectId, axis);
            }

            Autodesk.AutoCAD.Internal.Utils.RegenEntity(Polyline.ObjectId);
        }

        void item_addmarker_click(object sender, System.EventArgs e)
        {
            if (!XDataClass.XDataRead(Polyline.ObjectId, out AxisArcClass axis))
            {
                return;
            }

            // Slots fill in order: the first add sets Marker2 and the next sets Marker3. With both
            // set, nothing is written. A new marker with empty text prompts for it, and a cancel
            // leaves that slot unset in the XData.
            if (!axis.Marker2)
            {
                axis.Marker2 = true;

                if (axis.Text2.IsEmpty)
                {
                    using (var form = new FormAxisLineEditMarker(axis.Text2, true))
                    {
                        if (Application.ShowModalDialog(form) == System.Windows.Forms.DialogResult.OK)
                        {
                            XDataClass.XDataUpdate(Polyline.ObjectId, axis);
                        }
                    }
                }
                else
                {
                    XDataClass.XDataUpdate(Polyline.ObjectId, axis);
                }
            }
            else
            {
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
            }

            Autodesk.AutoCAD.Internal.Utils.RegenEntity(Polyline.ObjectId);
        }

        void item_type1_click(object sender, System.EventArgs e)
        {
            if (XDataClass.XDataRead(Polyline.ObjectId, out AxisArcClass axis))
            {
                // Stores type 0, the value for which OnHotGrip checks the first subitem.
                axis.Type1 = 0;
                XDataClass.XDataUpdate(Polyline.ObjectId, axis);
            }

            Autodesk.AutoCAD.Internal.Utils.RegenEntity(Polyline.ObjectId);
        }


        void item_type2_click(object sender, System.EventArgs e)
        {
            if (XDataClass.XDataRead(Polyline.ObjectId, out AxisArcClass axis))
            {
                // Stores type 1, shown as the checked second subitem.
                axis.Type1 = 1;
                XDataClass.XDataUpdate(Polyline.ObjectId, axis);
            }

            Autodesk.AutoCAD.Internal.Utils.RegenEntity(Polyline.ObjectId);
        }
    }
}
