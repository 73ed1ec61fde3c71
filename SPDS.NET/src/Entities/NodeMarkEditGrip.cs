/*
 * Gives a node mark a grip that opens an edit menu instead of starting a drag. OnHotGrip keeps the
 * entity id. When the entity's extended data reads as a node mark, it shows a one-item menu at the
 * cursor. The menu's click handler reads the data again and shows the modal node dialog; on OK it
 * writes the node back and regenerates the entity.
 */
using System;
using System.Windows.Forms;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Geometry;
using Autodesk.AutoCAD.GraphicsInterface;
using Autodesk.AutoCAD.Internal;
using SPDS.NET.Helpers;

namespace SPDS.NET.Entities
{
    public class NodeMarkEditGrip : NodeMarkGrip
    {
        /// <summary>
        /// Set in OnHotGrip and read later by the click handler, so the menu acts on the entity
        /// whose grip was last made hot.
        /// </summary>
        private ObjectId _entid;

        public NodeMarkEditGrip(Point3d point) : base(point, GripTypeEnum.None)
        {
        }

        public override GripData.ReturnValue OnHotGrip(ObjectId entid, GripData.Context contextFlags)
        {
            if (entid.IsNull == false)
            {
                _entid = entid;
                if (XDataClass.XDataRead(_entid, out NodeMarkClass node))
                {
                    var cm = new ContextMenuStrip();
                    cm.MouseLeave += ContextMenuHelper.MouseLeaveHandler;
                    var item_edit = new ToolStripMenuItem { Text = MainClass.lang.Common.EditMenu };
                    item_edit.Click += item_edit_click;
                    cm.Items.Add(item_edit);
                    cm.Show(Cursor.Position.X, Cursor.Position.Y);
                }
            }
            // Returned on every path, so no grip drag starts even when no menu appears.
            return GripData.ReturnValue.GripHotToWarm;
        }

        public override bool ViewportDraw(ViewportDraw wd, ObjectId entid, GripData.DrawType type, Point3d? imageGripPoint, int gripSizeInPixels)
        {
            GripGeometryClass.GripTriangleDown(wd, entid, gripSizeInPixels, GripPoint, out Point3dCollection pntCollection1, out Point3dCollection pntCollection2);
            wd.SubEntityTraits.FillType = FillType.FillAlways;
            wd.Geometry.Polygon(pntCollection1);
            wd.Geometry.Polygon(pntCollection2);
            // Each triangle is filled first and outlined second, so the border colour is drawn
            // over the fill.
            wd.SubEntityTraits.FillType = FillType.FillNever;
            wd.SubEntityTraits.TrueColor = ConstantClass.BorderColor;
            wd.Geometry.Polygon(pntCollection1);
            wd.Geometry.Polygon(pntCollection2);
            pntCollection1?.Dispose();
            pntCollection2?.Dispose();
            return true;
        }

        private void item_edit_click(object sender, EventArgs e)
        {
            // попытаемся получить данные из ентити
            if (!XDataClass.XDataRead(_entid, out NodeMarkClass node)) return;
            var nodeDialog = new UI.Marks.NodeMarkDialog(node);
            // The node passed to the dialog is the same object written back on OK; any other
            // result leaves the entity untouched.
            if (Autodesk.AutoCAD.ApplicationServices.Application.ShowModalDialog(nodeDialog) == DialogResult.OK)
            {
                XDataClass.XDataUpdate(_entid, node);
                Utils.RegenEntity(_entid);
            }
        }

    }
}
