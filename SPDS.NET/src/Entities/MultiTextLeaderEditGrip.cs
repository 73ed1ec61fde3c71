/*
 * Draws an edit grip for a multi-text leader. When made hot, it offers a context menu for editing
 * the leader in a dialog or choosing its arrow symbol. OnHotGrip reads the leader's XData, stores
 * the entity id, builds an Edit item plus a submenu of seven arrow types with the current type
 * ticked, and shows the menu at the cursor. Each handler re-reads the XData by the stored id,
 * changes one property or runs the dialog, writes the record back with XDataUpdate and regenerates
 * the entity. ViewportDraw paints the grip from two polygons, first in a fill pass and then in a
 * border pass.
 */
using System;
using Autodesk.AutoCAD.Colors;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Geometry;
using Autodesk.AutoCAD.GraphicsInterface;
using Autodesk.AutoCAD.Internal;
using SPDS.NET.Entities;
using SPDS.NET.Helpers;

namespace SPDS.NET.Entities
{
    public class MultiTextLeaderEditGrip: MultiTextLeaderGrip
    {
        /// <summary>
        /// Set in OnHotGrip before the menu appears; all eight click handlers locate the leader
        /// only through this id.
        /// </summary>
        private ObjectId _entid;
        public MultiTextLeaderEditGrip(Point3d point, GripTypeEnum type = GripTypeEnum.None) : base(point, type)
        {
            
        }

        public override GripData.ReturnValue OnHotGrip(ObjectId entid, GripData.Context contextFlags)
        {
            var lang = new Language.LanguageClass();
            // A null id, or an entity whose leader XData cannot be read, shows no menu, and the
            // grip still goes from hot to warm.
            if (!entid.IsNull)
            {
                _entid = entid; //Сохраняем для использования в функциях обработчиках меню
                if (XDataClass.XDataRead(entid, out MultiTextLeaderClass leaderProperties))
                {
                    var cmenu = new System.Windows.Forms.ContextMenuStrip();
                    cmenu.MouseLeave += ContextMenuHelper.MouseLeaveHandler;
                    // The Edit caption comes from the shared MainClass.lang instance, while the
                    // other captions come from the LanguageClass created at the top of this call.
                    var item_edit = new System.Windows.Forms.ToolStripMenuItem(){Text = MainClass.lang.Common.EditMenu};
                    item_edit.Click += item_edit_click;
                    cmenu.Items.Add(item_edit);
                    var item_arrowtype = new System.Windows.Forms.ToolStripMenuItem(){Text = lang.Common.SymbolType };
                    // Each arrow item is ticked when its value equals the stored ArrowType, so at
                    // most one of the seven is checked. A value matching none of them leaves all
                    // of them unchecked.
                    var item_halfarrow = new System.Windows.Forms.ToolStripMenuItem(){Text = lang.PositionalLeader.HalfArrow, Checked = leaderProperties.ArrowType == ArrowEnum.HalfArrow };
                    item_halfarrow.Click += item_halfarrow_click;
                    item_arrowtype.DropDownItems.Add(item_halfarrow);
                    var item_point = new System.Windows.Forms.ToolStripMenuItem(){Text = lang.PositionalLeader.Point, Checked = leaderProperties.ArrowType == ArrowEnum.Point};
                    item_point.Click += item_point_click;
                    item_arrowtype.DropDownItems.Add(item_point);
                    var item_resection = new System.Windows.Forms.ToolStripMenuItem(){Text = lang.PositionalLeader.Resection, Checked = leaderProperties.ArrowType == ArrowEnum.Resection};
                    item_resection.Click += item_resection_click;
                    item_arrowtype.DropDownItems.Add(item_resection);
                    var item_angle = new System.Windows.Forms.ToolStripMenuItem(){Text = lang.PositionalLeader.Angle, Checked = leaderProperties.ArrowType == ArrowEnum.Angle};
                    item_angle.Click += item_angle_click;
                    item_arrowtype.DropDownItems.Add(item_angle);
                    var item_arrow = new System.Windows.Forms.ToolStripMenuItem(){Text = lang.PositionalLeader.Arrow, Checked = leaderProperties.ArrowType == ArrowEnum.Arrow};
                    item_arrow.Click += item_arrow_click;
                    item_arrowtype.DropDownItems.Add(item_arrow);
                    var item_openarrow = new System.Windows.Forms.ToolStripMenuItem(){Text = lang.PositionalLeader.OpenArrow, Checked = leaderProperties.ArrowType == ArrowEnum.OpenArrow};
                    item_openarrow.Click += item_openarrow_click;
                    item_arrowtype.DropDownItems.Add(item_openarrow);
                    var item_closedarrow = new System.Windows.Forms.ToolStripMenuItem(){Text = lang.PositionalLeader.ClosedArrow, Checked = leaderProperties.ArrowType == ArrowEnum.CloseArrow};
                    item_closedarrow.Click += item_closedarrow_click;
                    item_arrowtype.DropDownItems.Add(item_closedarrow);
                    // The arrow items sit in a dropdown under the symbol-type item, so the top
                    // menu holds just two entries.
                    cmenu.Items.Add(item_arrowtype);
                    // Show returns at once, so OnHotGrip finishes before the user picks an item
                    // and the chosen handler runs afterwards.
                    cmenu.Show(System.Windows.Forms.Cursor.Position.X, System.Windows.Forms.Cursor.Position.Y);
                }
            }
            return GripData.ReturnValue.GripHotToWarm;
        }
        public override bool ViewportDraw(ViewportDraw wd, ObjectId entid, GripData.DrawType type,
            Point3d? imageGripPoint, int gripSizeInPixels)
        {
            // Builds the glyph polygon and its border polygon for the given pixel size around
            // GripPoint.
            GripGeometryClass.GripTriangleDown(wd, entid, gripSizeInPixels, GripPoint, out var points, out var pointsBorder);
            // Filling both polygons first and then outlining them in the border color keeps the
            // outline visible on top of the fill.
            wd.SubEntityTraits.FillType = FillType.FillAlways;
            wd.Geometry.Polygon(points);
            wd.Geometry.Polygon(pointsBorder);

            wd.SubEntityTraits.FillType = FillType.FillNever;
            wd.SubEntityTraits.TrueColor = ConstantClass.BorderColor;
            
            wd.Geometry.Polygon(points);
            wd.Geometry.Polygon(pointsBorder);
            
            // Released only after both drawing passes are done with them.
            points?.Dispose();
            pointsBorder?.Dispose();
            // Returning true reports that the grip was drawn here.
            return true;
        }
        
        /*
         *Функция регенерации вызывается для выполнения обратной связи Autolisp
         * (При вызове функции Application.DoubleClick() из .Net) 
         * -------------------------------------------------------*/
        private void item_edit_click(object sender, EventArgs e)
        {
            // The XData is read fresh when the item is clicked, and a failed read skips the
            // dialog, the write and the regeneration.
            if (XDataClass.XDataRead(_entid, out MultiTextLeaderClass leaderProperties))
            {
                // The dialog is given the same object that is written back below, so only changes
                // made to that instance reach the entity.
                var manualLeaderOnClickUi = new UI.Leaders.MultiTextLeaderCreateDialog(leaderProperties);
                // ShowModalDialog blocks until the dialog closes; on any result other than OK, the
                // XData is left unchanged.
                if (Autodesk.AutoCAD.ApplicationServices.Application.ShowModalDialog(manualLeaderOnClickUi) ==
                    System.Windows.Forms.DialogResult.OK)
                {
                    XDataClass.XDataUpdate(_entid, leaderProperties);
                }

                // Regeneration runs whether the dialog was accepted or cancelled.
                Utils.RegenEntity(_entid); //При изменении значений обратная связь не вызывается и указатель всплывает сам по себе!
            }
        }

        /// <summary>
        /// All seven arrow handlers follow the same read, set ArrowType, write and regenerate
        /// sequence, and only the enum value differs. For example, choosing the Point item stores
        /// ArrowEnum.Point.
        /// </summary>
        private void item_halfarrow_click(object sender, EventArgs e)
        {
            if (XDataClass.XDataRead(_entid, out MultiTextLeaderClass leaderProperties))
            {
                leaderProperties.ArrowType = ArrowEnum.HalfArrow;
                // The whole record is rewritten, so any other property read just above is stored
                // back unchanged.
                XDataClass.XDataUpdate(_entid, leaderProperties);
                Utils.RegenEntity(_entid);
            }
        }

        private void item_point_click(object sender, EventArgs e)
        {
            if (XDataClass.XDataRead(_entid, out MultiTextLeaderClass leaderProperties))
            {
                leaderProperties.ArrowType = ArrowEnum.Point;
                XDataClass.XDataUpdate(_entid, leaderProperties);
                Utils.RegenEntity(_entid);
            }
        }

        private void item_resection_click(object sender, EventArgs e)
        {
            if (XDataClass.XDataRead(_entid, out MultiTextLeaderClass leaderProperties))
            {
                leaderProperties.ArrowType = ArrowEnum.Resection;
                XDataClass.XDataUpdate(_entid, leaderProperties);
                Utils.RegenEntity(_entid);
            }
        }

        private void item_angle_click(object sender, EventArgs e)
        {
            if (XDataClass.XDataRead(_entid, out MultiTextLeaderClass leaderProperties))
            {
                leaderProperties.ArrowType = ArrowEnum.Angle;
                XDataClass.XDataUpdate(_entid, leaderProperties);
                Utils.RegenEntity(_entid);
            }
        }

        private void item_arrow_click(object sender, EventArgs e)
        {
            if (XDataClass.XDataRead(_entid, out MultiTextLeaderClass leaderProperties))
            {
                leaderProperties.ArrowType = ArrowEnum.Arrow;
                XDataClass.XDataUpdate(_entid, leaderProperties);
                Utils.RegenEntity(_entid);
            }
        }

        private void item_openarrow_click(object sender, EventArgs e)
        {
            if (XDataClass.XDataRead(_entid, out MultiTextLeaderClass leaderProperties))
            {
                leaderProperties.ArrowType = ArrowEnum.OpenArrow;
                XDataClass.XDataUpdate(_entid, leaderProperties);
                Utils.RegenEntity(_entid);
            }
        }

        private void item_closedarrow_click(object sender, EventArgs e)
        {
            if (XDataClass.XDataRead(_entid, out MultiTextLeaderClass leaderProperties))
            {
                // CloseArrow is the enum value behind the ClosedArrow menu caption, and it is the
                // value OnHotGrip compares against to tick that item.
                leaderProperties.ArrowType = ArrowEnum.CloseArrow;
                XDataClass.XDataUpdate(_entid, leaderProperties);
                Utils.RegenEntity(_entid);
            }
        }
    }
}
