/*
 * Gives a revision mark a grip that opens a context menu with one edit item. Choosing the item
 * opens the mark's dialog. Confirming the dialog writes the edited data back to the entity's
 * extended data and regenerates the entity. The grip is drawn as two filled triangles with
 * borders.
 */
namespace SPDS.NET.Entities
{
    using Autodesk.AutoCAD.DatabaseServices;
    using Autodesk.AutoCAD.Geometry;
    using Autodesk.AutoCAD.GraphicsInterface;
    using Helpers;
    using UI.Marks;
    using Autodesk.AutoCAD.ApplicationServices;
    
    public class RevisionMarkEditGrip : RevisionMarkGrip
    {
        /// <summary>
        /// The id is kept because the menu's click handler runs after OnHotGrip has returned and
        /// needs to know which entity to edit.
        /// </summary>
        private ObjectId _entid;

        public RevisionMarkEditGrip(Point3d point) : base(point)
        { }

        public override ReturnValue OnHotGrip(ObjectId entid, Context contextFlags)
        {
            if (!entid.IsNull)
            {
                _entid = entid;
                if (entid.XDataRead(out RevisionMarkClass rm))
                {
                    System.Windows.Forms.ContextMenuStrip cms = new System.Windows.Forms.ContextMenuStrip();
                    cms.MouseLeave += ContextMenuHelper.MouseLeaveHandler;

                    System.Windows.Forms.ToolStripMenuItem item_edit = new System.Windows.Forms.ToolStripMenuItem
                    {
                        Text = MainClass.lang.Common.EditMenu
                    };
                    item_edit.Click += item_edit_click;

                    cms.Items.Add(item_edit);

                    // The menu appears at the screen cursor, and nothing is edited until the item
                    // is clicked.
                    cms.Show(System.Windows.Forms.Cursor.Position.X, System.Windows.Forms.Cursor.Position.Y);
                }
            }

            // The grip always returns to warm, whether or not a menu was shown.
            return ReturnValue.GripHotToWarm;
        }

        public override bool ViewportDraw(ViewportDraw wd, ObjectId entid, DrawType type, Point3d? imageGripPoint, int gripSizeInPixels)
        {
            GripGeometryClass.GripTriangleDown(wd, entid, gripSizeInPixels, GripPoint, out var p1, out var p2);
            {
                wd.SubEntityTraits.FillType = FillType.FillAlways;
                wd.Geometry.Polygon(p1);
                wd.Geometry.Polygon(p2);
                wd.SubEntityTraits.FillType = FillType.FillNever;
                wd.SubEntityTraits.TrueColor = ConstantClass.BorderColor;
                wd.Geometry.Polygon(p1);
                wd.Geometry.Polygon(p2);
                // Both collections are disposed here because no using block covers them.
                p1?.Dispose();
                p2?.Dispose();
            }

            return true;
        }

        void item_edit_click(object sender, System.EventArgs e)
        {
            // The mark data is read again at click time rather than reused from OnHotGrip.
            if (!_entid.XDataRead(out RevisionMarkClass rm))
            {
                return;
            }

            RevisionMarkDialog dialog = new RevisionMarkDialog(rm);
            // Only an OK result saves the changes; any other result leaves the stored data
            // unchanged.
            if (Autodesk.AutoCAD.ApplicationServices.Application.ShowModalDialog(dialog) ==
                System.Windows.Forms.DialogResult.OK)
            {
                _entid.XDataUpdate(rm);
                _entid.RegenEntity();
            }
        }
    }
}
