/*
 * Supplies the edit grip of a joint polyline: a filled, bordered triangle that opens a context
 * menu with a single edit item when it is made hot. The grip remembers the entity id at that
 * moment. The menu click uses that id to reread the joint data, show the joint dialog modally and,
 * on OK, write the data back and regenerate the entity.
 */
using Autodesk.AutoCAD.ApplicationServices;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Geometry;
using Autodesk.AutoCAD.GraphicsInterface;
using System;
using System.Windows.Forms;
using SPDS.NET.Helpers;

namespace SPDS.NET.Entities
{
    public class DeadJointEditGrip : DeadJointGrip
    {
        private double _angle;
        private ObjectId _entid;
        public DeadJointEditGrip(Point3d point, double angle) : base(point, GripTypeEnum.None)
        {
            _angle = angle;
        }

        /// <summary>
        /// The menu only appears when the entity has readable joint data. Either way the grip
        /// returns to warm at once, because the edit itself runs later in the click handler.
        /// </summary>
        public override ReturnValue OnHotGrip(ObjectId entid, Context contextFlags)
        {
            if (!entid.IsNull)
            {
                _entid = entid;
                if (XDataClass.XDataRead(_entid, out DeadJointClass dj))
                {
                    var csm = new ContextMenuStrip();
                    csm.MouseLeave += ContextMenuHelper.MouseLeaveHandler;
                    var _item1 = new ToolStripMenuItem() { Text = MainClass.lang.Common.EditMenu };
                    _item1.Click += item_edit_click;
                    csm.Items.Add(_item1);
                    csm.Show(Cursor.Position.X, Cursor.Position.Y);
                }
            }
            return ReturnValue.GripHotToWarm;
        }
        public override bool ViewportDraw(ViewportDraw wd, ObjectId entid, DrawType type, Point3d? imageGripPoint, int gripSizeInPixels)
        {
            // GripTriangleDown yields two outlines; both are drawn filled, then drawn again
            // unfilled in BorderColor so the border lies on top of the fill.
            GripGeometryClass.GripTriangleDown(wd, entid, gripSizeInPixels, GripPoint, out Point3dCollection plines1, out Point3dCollection plines2, 0);
            wd.SubEntityTraits.FillType = FillType.FillAlways;
            wd.Geometry.Polygon(plines1);
            wd.Geometry.Polygon(plines2);
            wd.SubEntityTraits.FillType = FillType.FillNever;
            wd.SubEntityTraits.TrueColor = ConstantClass.BorderColor;
            wd.Geometry.Polygon(plines1);
            wd.Geometry.Polygon(plines2);
            plines1?.Dispose();
            plines2?.Dispose();

            return true;
        }
        private void item_edit_click(object sender, EventArgs e)
        {
            if (!XDataClass.XDataRead(_entid, out DeadJointClass dj))
            {
                return;
            }
            var form = new UI.Joints.DeadJointDialog(dj, false) { DJS = { ObjectType = dj.ObjectType } };
            if (Autodesk.AutoCAD.ApplicationServices.Application.ShowModalDialog(form) == DialogResult.OK)
            {
                // Only an OK result persists the edited data and forces a redraw so the new values
                // show.
                XDataClass.XDataUpdate(_entid, dj);
                Autodesk.AutoCAD.Internal.Utils.RegenEntity(_entid);
            }
        }
    }
}
