/*
 * Shows a three-item context menu when this grip is made hot, so the user can set a nodal secant
 * leader's text alignment to left, centre or right. OnHotGrip reads the leader's extended data,
 * ticks the item that matches the stored alignment and keeps the entity id in _entid. The menu's
 * click handlers run after OnHotGrip has returned, so they depend on that id. Each handler reads
 * the extended data again, changes only TextAlignment, writes it back and regenerates the entity.
 * ViewportDraw draws the grip glyph from three polygons.
 */
using System;
using System.Windows.Forms;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Geometry;
using Autodesk.AutoCAD.GraphicsInterface;
using Autodesk.AutoCAD.Internal;
using SPDS.NET.Helpers;
using SPDS.NET.Language;

namespace SPDS.NET.Entities
{
    public class NodalSecantLeaderAlignmentGrip : NodalSecantLeaderGripClass
    {
        /// <summary>
        /// Entity whose grip was last made hot. It is set before the menu is shown, because the
        /// click handlers use it later.
        /// </summary>
        private ObjectId _entid;

        public NodalSecantLeaderAlignmentGrip(Point3d point, double angle, GripTypeEnum type = GripTypeEnum.None)
            : base(point, type)
        {
        }

        /// <summary>
        /// Returns GripHotToWarm at once, whether or not a menu was shown. The chosen alignment is
        /// applied later by whichever click handler fires.
        /// </summary>
        public override ReturnValue OnHotGrip(ObjectId entid, Context contextFlags)
        {
            LanguageClass lang = new LanguageClass();
            if (!entid.IsNull)
            {
                _entid = entid;
                NodalSecantLeaderClass _spds;
                if (entid.XDataRead(out _spds))
                {
                    var cms = new ContextMenuStrip();
                    cms.MouseLeave += ContextMenuHelper.MouseLeaveHandler;

                    var item = new ToolStripMenuItem
                    {
                        Text = lang.NodalSecantLeader.AlignLeft
                    };
                    if (_spds.TextAlignment == AlignmentSideEnum.Left)
                    {
                        item.Checked = true;
                    }
                    item.Click += item_alignleft_click;
                    cms.Items.Add(item);

                    var item2 = new ToolStripMenuItem();
                    item2.Text = lang.NodalSecantLeader.AlignCenter;
                    if (_spds.TextAlignment == AlignmentSideEnum.Center)
                    {
                        item2.Checked = true;
                    }
                    item2.Click += item_aligncenter_click;
                    cms.Items.Add(item2);

                    var item3 = new ToolStripMenuItem();
                    item3.Text = lang.NodalSecantLeader.AlignRight;
                    if (_spds.TextAlignment == AlignmentSideEnum.Rigth)
                    {
                        item3.Checked = true;
                    }
                    item3.Click += item_alignright_click;
                    cms.Items.Add(item3);

                    // The menu opens at the screen cursor position, not at the grip point.
                    cms.Show(Cursor.Position.X, Cursor.Position.Y);
                }
            }
            return ReturnValue.GripHotToWarm;
        }

        /// <summary>
        /// Draws each polygon twice: first filled, then as an outline in ConstantClass.BorderColor,
        /// so the outline sits over the fill. The point collections filled in by GripGeometryClass
        /// are disposed after drawing.
        /// </summary>
        public override bool ViewportDraw(ViewportDraw wd, ObjectId entid, DrawType type, Point3d? imageGripPoint, int gripSizeInPixels)
        {
            Point3dCollection boxleft, boxright, triangle;

            GripGeometryClass.GripAlignment(wd, entid, gripSizeInPixels, GripPoint, out boxleft, out boxright, out triangle);

            wd.SubEntityTraits.FillType = FillType.FillAlways;
            wd.Geometry.Polygon(boxleft);
            wd.Geometry.Polygon(boxright);
            wd.Geometry.Polygon(triangle);

            wd.SubEntityTraits.FillType = FillType.FillNever;
            wd.SubEntityTraits.TrueColor = ConstantClass.BorderColor;
            wd.Geometry.Polygon(boxleft);
            wd.Geometry.Polygon(boxright);
            wd.Geometry.Polygon(triangle);

            boxleft?.Dispose();
            boxright?.Dispose();
            triangle?.Dispose();

            return true;
        }

        /// <summary>
        /// Reads the extended data again instead of reusing the copy read in OnHotGrip, and changes
        /// nothing if that read fails. The centre and right handlers follow the same read, set,
        /// write and regenerate steps.
        /// </summary>
        private void item_alignleft_click(object sender, EventArgs e)
        {
            NodalSecantLeaderClass _spds;
            if (_entid.XDataRead(out _spds))
            {
                _spds.TextAlignment = AlignmentSideEnum.Left;
                _entid.XDataUpdate(_spds);
                Utils.RegenEntity(_entid);
            }
        }

        private void item_aligncenter_click(object sender, EventArgs e)
        {
            NodalSecantLeaderClass _spds;
            if (_entid.XDataRead(out _spds))
            {
                _spds.TextAlignment = AlignmentSideEnum.Center;
                _entid.XDataUpdate(_spds);
                Utils.RegenEntity(_entid);
            }
        }

        private void item_alignright_click(object sender, EventArgs e)
        {
            NodalSecantLeaderClass _spds;
            if (_entid.XDataRead(out _spds))
            {
                _spds.TextAlignment = AlignmentSideEnum.Rigth;
                _entid.XDataUpdate(_spds);
                Utils.RegenEntity(_entid);
            }
        }
    }
}
