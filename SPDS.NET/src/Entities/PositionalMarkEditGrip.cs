/*
 * Opens a context menu for a positional mark. When the grip turns hot, it reads the mark's data
 * and builds a menu with an edit entry and a shape submenu whose checked item matches the stored
 * shape. It shows the menu at the cursor and returns at once. The entity id is kept in a field
 * because the menu handlers run later, after OnHotGrip has returned. Each handler reads the data
 * again, changes it, writes it back to the extended data and regenerates the entity.
 */
using System;
using System.Windows.Forms;

using Autodesk.AutoCAD.ApplicationServices;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.EditorInput;
using Autodesk.AutoCAD.Geometry;
using Autodesk.AutoCAD.GraphicsInterface;
using Autodesk.AutoCAD.Internal;

using Cursor = System.Windows.Forms.Cursor;
using AcadApp = Autodesk.AutoCAD.ApplicationServices.Application;

using SPDS.NET.Helpers;
using SPDS.NET.Language;
using SPDS.NET.UI.Marks;

namespace SPDS.NET.Entities
{
    public class PositionalMarkEditGrip : PositionalMarkGrip
    {
        /// <summary>
        /// Set by OnHotGrip before the menu is shown; every click handler reads the entity through
        /// this field.
        /// </summary>
        private ObjectId _entid;

        public PositionalMarkEditGrip(Point3d point)
            : base(point, GripTypeEnum.None)
        {
        }

        #region Grip is hot
        public override ReturnValue OnHotGrip(ObjectId entid, Context contextFlags)
        {
            var lang = new LanguageClass();

            if (!entid.IsNull)
            {
                _entid = entid;
                if (XDataClass.XDataRead<PositionalMarkClass>(entid, out var spds))
                {
                    // The strip does not block: OnHotGrip returns GripHotToWarm right after Show,
                    // and the grip's real work happens in the click handlers.
                    var strip = new ContextMenuStrip();
                    strip.MouseLeave += ContextMenuHelper.MouseLeaveHandler;

                    var item = new ToolStripMenuItem { Text = MainClass.lang.Common.EditMenu };
                    item.Click += item_edit_click;
                    strip.Items.Add(item);

                    var item3 = new ToolStripMenuItem { Text = MainClass.lang.PositionalMark.Shape };
                    strip.Items.Add(item3);

                    var item3_1 = new ToolStripMenuItem { Text = lang.PositionalMark.Circle };
                    // Only the item matching the stored shape is checked, so the submenu shows the
                    // current choice.
                    if (spds.Shape == PositionalMarkShapeEnum.Circle) { item3_1.Checked = true; }
                    item3_1.Click += item_circle_click;
                    item3.DropDownItems.Add(item3_1);
                    var item3_2 = new ToolStripMenuItem { Text = lang.PositionalMark.Square };
                    if (spds.Shape == PositionalMarkShapeEnum.Square) { item3_2.Checked = true; }
                    item3_2.Click += item_square_click;
                    item3.DropDownItems.Add(item3_2);
                    var item3_3 = new ToolStripMenuItem { Text = lang.PositionalMark.Rhomb};
                    if (spds.Shape == PositionalMarkShapeEnum.Rhomb) { item3_3.Checked = true; }
                    item3_3.Click += item_rhomb_click;
                    item3.DropDownItems.Add(item3_3);

                    strip.Show(Cursor.Position.X, Cursor.Position.Y);
                }
            }
            return ReturnValue.GripHotToWarm;
        }

        #endregion

        public override bool ViewportDraw(ViewportDraw wd, ObjectId entid, DrawType type,
            Point3d? imageGripPoint, int gripSizeInPixels)
        {
            // GripTriangleDown returns two outlines through out parameters. They are not in a
            // using block, so they are disposed by hand after both drawing passes.
            GripGeometryClass.GripTriangleDown(wd, entid, gripSizeInPixels, GripPoint, out Point3dCollection pc1, out Point3dCollection pc2);
            wd.SubEntityTraits.FillType = FillType.FillAlways;
            wd.Geometry.Polygon(pc1);
            wd.Geometry.Polygon(pc2);

            wd.SubEntityTraits.FillType = FillType.FillNever;
            wd.SubEntityTraits.TrueColor = ConstantClass.BorderColor;
            wd.Geometry.Polygon(pc1);
            wd.Geometry.Polygon(pc2);
            pc1?.Dispose();
            pc2?.Dispose();

            return true;
        }

        #region Context menu Items

        private void item_edit_click(object sender, EventArgs e)
        {
            // Reads the data fresh instead of reusing what OnHotGrip saw; if it can no longer be
            // read, the handler does nothing.
            if (!XDataClass.XDataRead<PositionalMarkClass>(_entid, out var spds)) return;

            var dialog = new PositionalMarkDialog(spds);

            // Only an OK result writes spds back and redraws; any other result leaves the entity's
            // stored data as it was.
            if (AcadApp.ShowModalDialog(dialog) == DialogResult.OK)
            {
                XDataClass.XDataUpdate(_entid, spds);
                Utils.RegenEntity(_entid);
            }
        }

        /// <summary>
        /// Each shape handler follows the same sequence of read, set shape, write and regenerate; a
        /// failed read makes it do nothing.
        /// </summary>
        private void item_circle_click(object sender, EventArgs e)
        {
            if (XDataClass.XDataRead<PositionalMarkClass>(_entid, out var spds))
            {
                spds.Shape = PositionalMarkShapeEnum.Circle;

                XDataClass.XDataUpdate(_entid, spds);
                Utils.RegenEntity(_entid);
            }
        }
        
        private void item_square_click(object sender, EventArgs e)
        {
            if (XDataClass.XDataRead<PositionalMarkClass>(_entid, out var spds))
            {
                spds.Shape = PositionalMarkShapeEnum.Square;

                XDataClass.XDataUpdate(_entid, spds);
                Utils.RegenEntity(_entid);
            }
        }

        private void item_rhomb_click(object sender, EventArgs e)
        {
            if (XDataClass.XDataRead<PositionalMarkClass>(_entid, out var spds))
            {
                spds.Shape = PositionalMarkShapeEnum.Rhomb;

                XDataClass.XDataUpdate(_entid, spds);
                Utils.RegenEntity(_entid);
            }
        }

        #endregion
    }
}
