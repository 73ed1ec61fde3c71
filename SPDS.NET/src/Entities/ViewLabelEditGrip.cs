/*
 * Provides the grip that edits a view label. When the grip is clicked, it checks that the entity
 * carries view-label extended data, stores the entity id and pops up a one-item menu at the
 * cursor. Choosing the item reads the data again and shows the dialog modally. On OK it writes the
 * data back and regenerates the entity.
 */
using Autodesk.AutoCAD.ApplicationServices;
using Autodesk.AutoCAD.Colors;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Geometry;
using Autodesk.AutoCAD.GraphicsInterface;
using Autodesk.AutoCAD.Internal;
using SPDS.NET.Helpers;
using SPDS.NET.UI.Views;
using System;
using System.Windows.Forms;

namespace SPDS.NET.Entities
{
    public class ViewLabelEditGrip : ViewLabelGrip
    {
        /// <summary>
        /// Set by OnHotGrip and read later by item_edit_click, which runs from the menu after
        /// OnHotGrip has already returned.
        /// </summary>
        private ObjectId _entid;

        public ViewLabelEditGrip(Point3d point) : base(point, GripTypeEnum.None) { }

        public override Autodesk.AutoCAD.DatabaseServices.GripData.ReturnValue OnHotGrip(ObjectId entid, Autodesk.AutoCAD.DatabaseServices.GripData.Context contextFlags)
        {
            if (!entid.IsNull)
            {
                _entid = entid;
                ViewLabelClass label;
                // Only entities whose extended data reads as a view label get the menu; any other
                // entity just lets the grip go warm.
                if (XDataClass.XDataRead(_entid, out label))
                {
                    var contextMenu = new ContextMenuStrip();
                    contextMenu.MouseLeave += ContextMenuHelper.MouseLeaveHandler;
                    var itemProperties = new ToolStripMenuItem{Text = MainClass.lang.Common.EditMenu};
                    itemProperties.Click += item_edit_click;
                    contextMenu.Items.Add(itemProperties);
                    contextMenu.Show(Cursor.Position.X, Cursor.Position.Y);
                }
            }
            // Returned on every path, so clicking this grip never starts a drag.
            return Autodesk.AutoCAD.DatabaseServices.GripData.ReturnValue.GripHotToWarm;
        }

        public override bool ViewportDraw(ViewportDraw wd, ObjectId entid, DrawType type, Point3d? imageGripPoint,
            int gripSizeInPixels)
        {
            Point3dCollection down;
            Point3dCollection up;
            GripGeometryClass.GripTriangleDown(
                    wd,
                    entid,
                    gripSizeInPixels,
                    GripPoint,
                    out down,
                    out up);

            wd.SubEntityTraits.FillType = FillType.FillAlways;
            wd.Geometry.Polygon(down);
            wd.Geometry.Polygon(up);

            // A second pass over the same two polygons draws the border-colored outline on top of
            // the fill.
            wd.SubEntityTraits.FillType = FillType.FillNever;
            wd.SubEntityTraits.TrueColor = ConstantClass.BorderColor;
            wd.Geometry.Polygon(down);
            wd.Geometry.Polygon(up);

            down?.Dispose();
            up?.Dispose();

            return true;
        }

        private void item_edit_click(Object sender, EventArgs e)
        {
            ViewLabelClass label;
            // Reads the stored data fresh instead of keeping a copy from OnHotGrip, so the dialog
            // starts from what the entity holds now.
            if (!XDataClass.XDataRead(_entid, out label)) return;
            var dlg = new ViewLabelDialog(label, false);
            if (Autodesk.AutoCAD.ApplicationServices.Application.ShowModalDialog(dlg) == DialogResult.OK)
            {
                XDataClass.XDataUpdate(_entid, label);
                Utils.RegenEntity(_entid);
            }
        }
    }
}
