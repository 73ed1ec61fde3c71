/*
 * Grip that opens a one-item context menu over a view entity. Choosing Edit shows ViewDialog over
 * the entity's ViewClass data, and an OK result writes the data back to extended data and
 * regenerates the entity. OnHotGrip stores the entity id that the click handler later reads, so
 * the handler depends on OnHotGrip having run first. The grip is drawn as a downward-pointing
 * triangle shape, filled and then outlined.
 */
namespace SPDS.NET.Entities
{
    #region Using Directives

    using Autodesk.AutoCAD.DatabaseServices;
    using Autodesk.AutoCAD.Geometry;
    using Autodesk.AutoCAD.GraphicsInterface;

    using System;
    using System.Windows.Forms;

    #endregion Using Directives

    public class ViewEditGrip : ViewGrip
    {
        #region Fields

        /// <summary>
        /// Set in OnHotGrip and read by item_edit_click after the menu item is clicked.
        /// </summary>
        private ObjectId _entid;

        #endregion Fields

        #region Constructors

        public ViewEditGrip(Point3d point) : base(point)
        {

        }

        #endregion Constructors

        #region Methods

        public override ReturnValue OnHotGrip(ObjectId entid, Context contextFlags)
        {
            if (!entid.IsNull)
            {
                _entid = entid;

                if (XDataClass.XDataRead(_entid, out ViewClass data))
                {
                    var cmenu = new ContextMenuStrip();
                    cmenu.MouseLeave += Helpers.ContextMenuHelper.MouseLeaveHandler;
                   
                    var editItem = new ToolStripMenuItem { Text = MainClass.lang.Common.EditMenu };
                    editItem.Click += item_edit_click;
                    cmenu.Items.Add(editItem);

                    cmenu.Show(Cursor.Position.X, Cursor.Position.Y);
                }
            }

            // The grip goes back to warm whether or not the menu was shown; the edit runs later
            // from the menu's click event.
            return ReturnValue.GripHotToWarm;
        }
        
        public override bool ViewportDraw(ViewportDraw wd, ObjectId entid, DrawType type, Point3d? imageGripPoint, int gripSizeInPixels)
        {
            GripGeometryClass.GripTriangleDown(wd, entid, gripSizeInPixels, GripPoint, out Point3dCollection ps, out Point3dCollection pl);

            // Both polygons are drawn filled first, then drawn again unfilled in the border color
            // to give an outline.
            wd.SubEntityTraits.FillType = FillType.FillAlways;
            wd.Geometry.Polygon(ps);
            wd.Geometry.Polygon(pl);

            wd.SubEntityTraits.FillType = FillType.FillNever;
            wd.SubEntityTraits.TrueColor = ConstantClass.BorderColor;
            wd.Geometry.Polygon(ps);
            wd.Geometry.Polygon(pl);

            ps?.Dispose();
            pl?.Dispose();

            return true;
        }

        private void item_edit_click(object sender, EventArgs e)
        {
            // The data is read again at click time, so the dialog edits the entity's current
            // extended data.
            if (!XDataClass.XDataRead(_entid, out ViewClass data))
                return;

            var dialog = new UI.Views.ViewDialog("Page_26.htm", data);

            if (Autodesk.AutoCAD.ApplicationServices.Application.ShowModalDialog(dialog) == DialogResult.OK)
            {
                XDataClass.XDataUpdate(_entid, data);
                Autodesk.AutoCAD.Internal.Utils.RegenEntity(_entid);
            }
        }

        #endregion Methods
    }
}
