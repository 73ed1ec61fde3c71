/*
 * Supplies the grips shown on construction mark lines and what happens when they are clicked.
 * Every grip kind here derives from CLineGrip, which records the grip position and a GripTypeEnum
 * tag. Each draws its shape as a filled polygon and then outlines the same points in
 * ConstantClass.BorderColor. Clicking the edit grip opens a modal dialog over the entity's
 * ConstructionMarkLineClass data, and clicking the alignment grip pops up a menu whose items
 * rewrite TextAlignment. Any change is written back through XDataClass.XDataUpdate and followed by
 * RegenEntity so the entity is drawn from the new data.
 */
using Autodesk.AutoCAD.ApplicationServices;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.EditorInput;
using Autodesk.AutoCAD.Geometry;
using Autodesk.AutoCAD.GraphicsInterface;
using SPDS.NET.AbstractLanguage;
using SPDS.NET.Helpers;
using SPDS.NET.Language;
using Application = Autodesk.AutoCAD.ApplicationServices.Application;
using SPDS.NET.UI.Leaders;
using System;
using System.Windows.Forms;

namespace SPDS.NET.Entities
{
    /// <summary>
    /// Base grip: sets GripPoint and stores a type tag that defaults to None when none is given.
    /// </summary>
    public class CLineGrip : GripData
    {
        public CLineGrip(
            Point3d point,
            GripTypeEnum type = GripTypeEnum.None)
        {
            GripPoint = point;
            PointType = type;
        }
        public GripTypeEnum PointType { get; set; }
    }

    public class CLineEditGrip : CLineGrip
    {
        private readonly double _angle;

        public CLineEditGrip(
            Point3d point,
            double angle)
            : base(point, GripTypeEnum.None)
        {
            _angle = angle;
        }

        public override bool ViewportDraw(
            ViewportDraw wd,
            ObjectId entid,
            DrawType type,
            Point3d? imageGripPoint,
            int gripSizeInPixels)
        {
            // GripEdit builds the shape's points around GripPoint at the given pixel grip size;
            // the collection is disposed once both polygons are drawn.
            using (Point3dCollection pts =
                GripGeometryClass.GripEdit(wd, entid, gripSizeInPixels, GripPoint))
            {
                // Fill first in the current colour, then switch fill off and redraw the same
                // points in the border colour, so the outline lands on top of the fill.
                wd.SubEntityTraits.FillType = FillType.FillAlways;
                wd.Geometry.Polygon(pts);
                wd.SubEntityTraits.FillType = FillType.FillNever;
                wd.SubEntityTraits.TrueColor = ConstantClass.BorderColor;
                wd.Geometry.Polygon(pts);
            }
            // Returning true tells AutoCAD the grip was drawn here, so its default grip glyph is
            // not drawn as well.
            return true;
        }

        public override ReturnValue OnHotGrip(
            ObjectId entid,
            Context contextFlags)
        {
            // Nothing happens unless the entity carries ConstructionMarkLineClass data; the dialog
            // is given ac, and ac is written back only when the dialog returns OK.
            if (XDataClass.XDataRead(entid, out ConstructionMarkLineClass ac))
            {
                ConstructionMarkLineCreateDialog dialog = new ConstructionMarkLineCreateDialog(ac);
                if (Application.ShowModalDialog(dialog) == DialogResult.OK)
                {
                    XDataClass.XDataUpdate(entid, ac);
                    Autodesk.AutoCAD.Internal.Utils.RegenEntity(entid);
                }
            }
            // The grip goes back to warm in every case, whether the dialog was accepted, cancelled
            // or never shown.
            return ReturnValue.GripHotToWarm;
        }
        
    }

    public class CLineMoveGrip : CLineGrip
    {
        private readonly double _angle;
        public CLineMoveGrip(
            Point3d point,
            double angle,
            GripTypeEnum type)
            : base(point, type)
        {
            _angle = angle;
        }

        public override bool ViewportDraw(ViewportDraw wd, ObjectId entid, DrawType type, Point3d? imageGripPoint, int gripSizeInPixels)
        {
            // GripSquare receives the _angle given at construction along with the grip point and
            // pixel size.
            using (Point3dCollection pts = GripGeometryClass.GripSquare(wd, entid, gripSizeInPixels, GripPoint, _angle))
            {
                wd.SubEntityTraits.FillType = FillType.FillAlways;
                wd.Geometry.Polygon(pts);
                wd.SubEntityTraits.FillType = FillType.FillNever;
                wd.SubEntityTraits.TrueColor = ConstantClass.BorderColor;
                wd.Geometry.Polygon(pts);
            }
            return true;
        }
    }

    public class CLineAlignmentGrip : CLineGrip
    {
        /// <summary>
        /// Entity of the last hot click, kept so the menu handlers, which run after OnHotGrip has
        /// returned, know which entity to update.
        /// </summary>
        private ObjectId _entid;
        private readonly double _angle;
        public CLineAlignmentGrip(Point3d point, double angle, GripTypeEnum type)
            : base(point, type)
        {
            _angle = angle;
        }

        public override ReturnValue OnHotGrip(ObjectId entid, Context contextFlags)
        {
            IAbstractLanguage abstractLanguage = new LanguageClass();
            // A null id skips the menu, and _entid then keeps its earlier value.
            if (!entid.IsNull)
            {
                _entid = entid;
                if (XDataClass.XDataRead(entid, out ConstructionMarkLineClass ac))
                {
                    ContextMenuStrip contextMenuStrip = new ContextMenuStrip();
                    contextMenuStrip.MouseLeave += ContextMenuHelper.MouseLeaveHandler;

                    // One item per alignment; only the item matching the current TextAlignment is
                    // shown checked.
                    ToolStripMenuItem toolStripMenuItem_AlignLeft = new ToolStripMenuItem();
                    toolStripMenuItem_AlignLeft.Text = abstractLanguage.PosLeader.AlignLeft;
                    if (ac.TextAlignment == AlignmentSideEnum.Left)
                    {
                        toolStripMenuItem_AlignLeft.Checked = true;
                    }

                    toolStripMenuItem_AlignLeft.Click += item_alignleft_click;
                    contextMenuStrip.Items.Add(toolStripMenuItem_AlignLeft);

                    ToolStripMenuItem toolStripMenuItem_AlignCenter = new ToolStripMenuItem();
                    toolStripMenuItem_AlignCenter.Text = abstractLanguage.PosLeader.AlignCenter;
                    if (ac.TextAlignment == AlignmentSideEnum.Center)
                    {
                        toolStripMenuItem_AlignCenter.Checked = true;
                    }
                    toolStripMenuItem_AlignCenter.Click += item_aligncenter_click;
                    contextMenuStrip.Items.Add(toolStripMenuItem_AlignCenter);

                    ToolStripMenuItem toolStripMenuItem_AlignRight = new ToolStripMenuItem();
                    toolStripMenuItem_AlignRight.Text = abstractLanguage.PosLeader.AlignRight;
                    if (ac.TextAlignment == AlignmentSideEnum.Rigth)
                    {
                        toolStripMenuItem_AlignRight.Checked = true;
                    }
                    toolStripMenuItem_AlignRight.Click += item_alignright_click;
                    contextMenuStrip.Items.Add(toolStripMenuItem_AlignRight);
                    
                    // Show does not block: OnHotGrip returns at once and the chosen item's Click
                    // handler does the update later.
                    contextMenuStrip.Show(Cursor.Position.X, Cursor.Position.Y);
                }
            }

            return ReturnValue.GripHotToWarm;
        }

        public override bool ViewportDraw(ViewportDraw _wd, ObjectId _entid, DrawType _type, Point3d? _imageGripPoint, int _gripSizeInPixels)
        {
            // GripAlignment fills three point sets (arrow, circle, mirror), which get the same
            // fill-then-outline drawing.
            GripGeometryClass.GripAlignment(_wd, _entid, _gripSizeInPixels, GripPoint,
                out var pointsArrow, out var pointsCircle, out var pointsMirror, _angle);

            _wd.SubEntityTraits.FillType = FillType.FillAlways;
            _wd.Geometry.Polygon(pointsArrow);
            _wd.Geometry.Polygon(pointsCircle);
            _wd.Geometry.Polygon(pointsMirror);

            _wd.SubEntityTraits.FillType = FillType.FillNever;
            _wd.SubEntityTraits.TrueColor = ConstantClass.BorderColor;
            _wd.Geometry.Polygon(pointsArrow);
            _wd.Geometry.Polygon(pointsCircle);
            _wd.Geometry.Polygon(pointsMirror);

            // These collections come back as out values rather than from a using block, so they
            // are disposed by hand after drawing; the null checks cover any that were left unset.
            pointsArrow?.Dispose();
            pointsCircle?.Dispose();
            pointsMirror?.Dispose();

            return true;
        }

        /// <summary>
        /// Each handler re-reads the XData instead of reusing the menu-time copy, sets one
        /// alignment value, writes it back and regenerates; if the data is gone by then, the click
        /// does nothing.
        /// </summary>
        private void item_alignleft_click(object sender, EventArgs e)
        {
            if (XDataClass.XDataRead(_entid, out ConstructionMarkLineClass ac))
            {
                ac.TextAlignment = AlignmentSideEnum.Left;
                XDataClass.XDataUpdate(_entid, ac);
                Autodesk.AutoCAD.Internal.Utils.RegenEntity(_entid);
            }
        }

        private void item_aligncenter_click(object sender, EventArgs e)
        {
            if (XDataClass.XDataRead(_entid, out ConstructionMarkLineClass ac))
            {
                ac.TextAlignment = AlignmentSideEnum.Center;
                XDataClass.XDataUpdate(_entid, ac);
                Autodesk.AutoCAD.Internal.Utils.RegenEntity(_entid);
            }
        }

        private void item_alignright_click(object sender, EventArgs e)
        {
            if (XDataClass.XDataRead(_entid, out ConstructionMarkLineClass ac))
            {
                ac.TextAlignment = AlignmentSideEnum.Rigth;
                XDataClass.XDataUpdate(_entid, ac);
                Autodesk.AutoCAD.Internal.Utils.RegenEntity(_entid);
            }
        }
    }
}
