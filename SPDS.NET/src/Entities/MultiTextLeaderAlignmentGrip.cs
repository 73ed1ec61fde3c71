/*
 * Draws an alignment grip for a multi-text leader. When the grip is made hot, it pops up a context
 * menu that sets the leader's text alignment to left, center or right. OnHotGrip reads the
 * leader's properties from the entity's XData, ticks the current alignment, stores the entity id
 * and shows the menu at the cursor. Each menu handler later re-reads the XData through that stored
 * id, changes only TextAlignment, writes the record back and regenerates the entity. ViewportDraw
 * paints the grip glyph from three polygons built by GripGeometryClass.
 */
using System;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Geometry;
using Autodesk.AutoCAD.GraphicsInterface;
using Autodesk.AutoCAD.Internal;
using SPDS.NET.Entities;
using SPDS.NET.Helpers;
using SPDS.NET.UI.Leaders;

namespace SPDS.NET.Entities
{
    public class MultiTextLeaderAlignmentGrip: MultiTextLeaderGrip
    {
        /// <summary>
        /// Id of the entity whose grip was last made hot. The click handlers locate the leader only
        /// through this id, so a click acts on whichever entity OnHotGrip handled most recently.
        /// </summary>
        private ObjectId _entid;
        public MultiTextLeaderAlignmentGrip(Point3d point, GripTypeEnum type = GripTypeEnum.None) : base(point, type)
        {
            
        }

        public override GripData.ReturnValue OnHotGrip(ObjectId entid, GripData.Context contextFlags)
        {
            var lang = new Language.LanguageClass();
            // A null id, or an entity whose leader XData cannot be read, shows no menu, but the
            // grip still returns to warm.
            if(!entid.IsNull)
            {
                _entid = entid; //Сохраняем для использования в функциях обработчиках меню
                if (XDataClass.XDataRead(_entid, out MultiTextLeaderClass leaderProperties))
                {
                    var cmenu = new System.Windows.Forms.ContextMenuStrip();
                    cmenu.MouseLeave += ContextMenuHelper.MouseLeaveHandler;
                    var item_alignleft = new System.Windows.Forms.ToolStripMenuItem(){Text = lang.PositionalLeader.AlignLeft };
                    // Each item is ticked only when it equals the stored TextAlignment, so at most
                    // one item is checked. An alignment matching none of the three leaves all of
                    // them unchecked.
                    if(leaderProperties.TextAlignment == AlignmentSideEnum.Left) { item_alignleft.Checked = true; }
                    item_alignleft.Click += item_alignleft_click;
                    cmenu.Items.Add(item_alignleft);
                    var item_aligncenter = new System.Windows.Forms.ToolStripMenuItem(){Text = lang.PositionalLeader.AlignCenter};
                    if(leaderProperties.TextAlignment == AlignmentSideEnum.Center) { item_aligncenter.Checked = true; }
                    item_aligncenter.Click += item_aligncenter_click;
                    cmenu.Items.Add(item_aligncenter);
                    var item_alignright = new System.Windows.Forms.ToolStripMenuItem(){Text = lang.PositionalLeader.AlignRight};
                    if(leaderProperties.TextAlignment == AlignmentSideEnum.Rigth) { item_alignright.Checked = true; }
                    item_alignright.Click += item_alignright_click;
                    cmenu.Items.Add(item_alignright);
                    // ContextMenuStrip.Show does not wait for a choice, so OnHotGrip returns while
                    // the menu is still open and the change happens later in a click handler.
                    cmenu.Show(System.Windows.Forms.Cursor.Position.X, System.Windows.Forms.Cursor.Position.Y);
                }
            }
            return GripData.ReturnValue.GripHotToWarm;
        }
        public override bool ViewportDraw(ViewportDraw wd, ObjectId entid, GripData.DrawType type,
            Point3d? imageGripPoint, int gripSizeInPixels)
        {
            // Builds the three polygons (points, horizontal, vertical) for the given pixel size
            // around GripPoint.
            GripGeometryClass.GripAlignment(wd, entid, gripSizeInPixels, GripPoint, out var points, out var horizontal, out var vertical);
            // The first pass fills every polygon with the current traits color, and the second
            // pass draws their outlines in the border color over the fill, so the order of the two
            // passes matters.
            wd.SubEntityTraits.FillType = FillType.FillAlways;
            wd.Geometry.Polygon(points);
            wd.Geometry.Polygon(horizontal);
            wd.Geometry.Polygon(vertical);

            wd.SubEntityTraits.FillType = FillType.FillNever;
            wd.SubEntityTraits.TrueColor = ConstantClass.BorderColor;
            wd.Geometry.Polygon(points);
            wd.Geometry.Polygon(horizontal);
            wd.Geometry.Polygon(vertical);
                
            // The collections are released only after both passes have used them.
            points?.Dispose();
            horizontal?.Dispose();
            vertical?.Dispose();
            // Returning true reports that the grip was drawn here.
            return true;
        }
        /*Функция регенерации вызывается для выполнения обратной связи autolisp.
         *-----------------------------------------------------------------------*/
        private void item_alignleft_click(object sender, EventArgs e)
        {
            // The record is read again at click time rather than reusing the one from OnHotGrip,
            // so the written record carries the entity's current XData apart from the alignment.
            // If the read fails, nothing is written or regenerated.
            if (XDataClass.XDataRead(_entid, out MultiTextLeaderClass leaderProperties))
            {
                leaderProperties.TextAlignment = AlignmentSideEnum.Left;
                XDataClass.XDataUpdate(_entid, leaderProperties);
                Utils.RegenEntity(_entid);
            }                                               
        }
        private void item_aligncenter_click(object sender, EventArgs e)
        {
            if (XDataClass.XDataRead(_entid, out MultiTextLeaderClass leaderProperties))
            {
                leaderProperties.TextAlignment = AlignmentSideEnum.Center;
                XDataClass.XDataUpdate(_entid, leaderProperties);
                Utils.RegenEntity(_entid);
            }

        }
        private void item_alignright_click(object sender, EventArgs e)
        {
            if (XDataClass.XDataRead(_entid, out MultiTextLeaderClass leaderProperties))
            {
                // Stores the enum value Rigth, the same one OnHotGrip compares against to tick the
                // right-alignment item.
                leaderProperties.TextAlignment = AlignmentSideEnum.Rigth;
                XDataClass.XDataUpdate(_entid, leaderProperties);
                Utils.RegenEntity(_entid);
            }
        }
    }
}
