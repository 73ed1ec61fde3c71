/*
 * Gives a positional leader a grip that opens a context menu with an edit command and a submenu of
 * seven arrow types, and draws the grip from two shapes. OnHotGrip reads the leader data from the
 * entity's XData, saves the entity id in _entid and shows the menu at the cursor without waiting
 * for a choice. The edit command opens the leader dialog modally and writes the data back on OK.
 * Each arrow entry reads the XData again, sets one ArrowType, writes it back and regenerates the
 * entity so it is redrawn.
 */
using System;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.GraphicsInterface;
using Autodesk.AutoCAD.Runtime;
using SPDS.NET.Helpers;
using SPDS.NET.Language;
using SPDS.NET.UI.Leaders;
using System.Windows.Forms;
using Acap = Autodesk.AutoCAD.ApplicationServices.Application;

namespace SPDS.NET.Entities;

public class PositionalLeaderEditGrip : PositionalLeaderGrip
{
    private readonly double _angle;
    /// <summary>
    /// Saved by OnHotGrip for the menu handlers, which fire after OnHotGrip has returned; a null id
    /// leaves the earlier value in place.
    /// </summary>
    private ObjectId _entid;

    public PositionalLeaderEditGrip(Autodesk.AutoCAD.Geometry.Point3d point, double angle,
        GripTypeEnum type = GripTypeEnum.None) : base(point, type)
    {
        _angle = angle;
    }

    public override ReturnValue OnHotGrip(ObjectId entid, Context contextFlags)
    {
        var lang = new LanguageClass();
        if (!entid.IsNull)
        {
            _entid = entid;
            if (XDataClass.XDataRead<PositionalLeaderClass>(_entid, out var positionalLeader))
            {
                var ctxMenu = new ContextMenuStrip();
                ctxMenu.MouseLeave += ContextMenuHelper.MouseLeaveHandler;

                // The edit caption comes from the shared MainClass.lang, while the other captions
                // come from the local LanguageClass instance.
                var edit = new ToolStripMenuItem { Text = MainClass.lang.Common.EditMenu };
                edit.Click += item_edit_click;
                ctxMenu.Items.Add(edit);

                // This entry has no click handler; it only holds the arrow-type submenu.
                var arrows = new ToolStripMenuItem { Text = lang.Props.SymbolType };
                ctxMenu.Items.Add(arrows);

                // Each arrow entry is ticked when it matches the stored ArrowType, so at most one
                // of the seven shows a tick.
                var halfarr = new ToolStripMenuItem
                    { Text = lang.PositionalLeader.HalfArrow, Checked = positionalLeader.ArrowType == ArrowEnum.HalfArrow };
                halfarr.Click += item_halfarrow_click;
                arrows.DropDownItems.Add(halfarr);
                var point = new ToolStripMenuItem
                    { Text = lang.PositionalLeader.Point, Checked = positionalLeader.ArrowType == ArrowEnum.Point };
                point.Click += item_point_click;
                arrows.DropDownItems.Add(point);
                var resect = new ToolStripMenuItem
                    { Text = lang.PositionalLeader.Resection, Checked = positionalLeader.ArrowType == ArrowEnum.Resection };
                resect.Click += item_resection_click;
                arrows.DropDownItems.Add(resect);
                var angle = new ToolStripMenuItem
                    { Text = lang.PositionalLeader.Angle, Checked = positionalLeader.ArrowType == ArrowEnum.Angle };
                angle.Click += item_angle_click;
                arrows.DropDownItems.Add(angle);
                var arrow = new ToolStripMenuItem
                    { Text = lang.PositionalLeader.Arrow, Checked = positionalLeader.ArrowType == ArrowEnum.Arrow };
                arrow.Click += item_arrow_click;
                arrows.DropDownItems.Add(arrow);
                var openarrow = new ToolStripMenuItem
                    { Text = lang.PositionalLeader.OpenArrow, Checked = positionalLeader.ArrowType == ArrowEnum.OpenArrow };
                openarrow.Click += item_openarrow_click;
                arrows.DropDownItems.Add(openarrow);
                // The enum member behind this entry is CloseArrow.
                var closedarrow = new ToolStripMenuItem
                    { Text = lang.PositionalLeader.ClosedArrow, Checked = positionalLeader.ArrowType == ArrowEnum.CloseArrow };
                closedarrow.Click += item_closedarrow_click;
                arrows.DropDownItems.Add(closedarrow);

                // The menu appears at the cursor's screen position and the method returns without
                // waiting for a choice.
                ctxMenu.Show(Cursor.Position.X, Cursor.Position.Y);
            }
        }

        // Nothing is changed here, so the grip goes back to warm; any redraw comes from a click
        // handler.
        return ReturnValue.GripHotToWarm;
    }

    public override bool ViewportDraw(ViewportDraw wd, ObjectId entid, DrawType type,
        Autodesk.AutoCAD.Geometry.Point3d? imageGripPoint, int gripSizeInPixels)
    {
        GripGeometryClass.GripTriangleDown(wd, entid, gripSizeInPixels, GripPoint, out var pts1, out var pts2);
        // Both shapes are filled first and then outlined in the border colour on top.
        wd.SubEntityTraits.FillType = FillType.FillAlways;
        wd.Geometry.Polygon(pts1);
        wd.Geometry.Polygon(pts2);
        wd.SubEntityTraits.FillType = FillType.FillNever;
        wd.SubEntityTraits.TrueColor = ConstantClass.BorderColor;
        wd.Geometry.Polygon(pts1);
        wd.Geometry.Polygon(pts2);

        // The point collections returned by GripTriangleDown are disposed once drawn.
        pts1?.Dispose();
        pts2?.Dispose();

        return true;
    }

    private void item_edit_click(object sender, EventArgs e)
    {
        // If the leader data cannot be read, the command does nothing.
        if (!XDataClass.XDataRead<PositionalLeaderClass>(_entid, out var positionalLeader)) return;
        // The dialog gets the leader object itself, and that same object is written back on OK, so
        // only changes the dialog makes to this instance are saved; on any other result nothing is
        // written.
        var form = new PositionalLeaderCreateDialog(positionalLeader);
        if (Acap.ShowModalDialog(form) == DialogResult.OK)
        {
            XDataClass.XDataUpdate(_entid, positionalLeader);
            Autodesk.AutoCAD.Internal.Utils.RegenEntity(_entid);
        }
    }

    private void item_halfarrow_click(object sender, EventArgs e)
    {
        // Each arrow handler reads the XData afresh and changes only ArrowType, leaving every
        // other setting as stored.
        if (XDataClass.XDataRead<PositionalLeaderClass>(_entid, out var positionalLeader))
        {
            positionalLeader.ArrowType = ArrowEnum.HalfArrow;
            XDataClass.XDataUpdate(_entid, positionalLeader);
            // RegenEntity redraws the entity so the new arrow type shows at once.
            Autodesk.AutoCAD.Internal.Utils.RegenEntity(_entid);
        }
    }

    private void item_point_click(object sender, EventArgs e)
    {
        if (XDataClass.XDataRead<PositionalLeaderClass>(_entid, out var positionalLeader))
        {
            positionalLeader.ArrowType = ArrowEnum.Point;
            XDataClass.XDataUpdate(_entid, positionalLeader);
            Autodesk.AutoCAD.Internal.Utils.RegenEntity(_entid);
        }
    }

    private void item_resection_click(object sender, EventArgs e)
    {
        if (XDataClass.XDataRead<PositionalLeaderClass>(_entid, out var positionalLeader))
        {
            positionalLeader.ArrowType = ArrowEnum.Resection;
            XDataClass.XDataUpdate(_entid, positionalLeader);
            Autodesk.AutoCAD.Internal.Utils.RegenEntity(_entid);
        }
    }

    private void item_angle_click(object sender, EventArgs e)
    {
        if (XDataClass.XDataRead<PositionalLeaderClass>(_entid, out var positionalLeader))
        {
            positionalLeader.ArrowType = ArrowEnum.Angle;
            XDataClass.XDataUpdate(_entid, positionalLeader);
            Autodesk.AutoCAD.Internal.Utils.RegenEntity(_entid);
        }
    }

    private void item_arrow_click(object sender, EventArgs e)
    {
        if (XDataClass.XDataRead<PositionalLeaderClass>(_entid, out var positionalLeader))
        {
            positionalLeader.ArrowType = ArrowEnum.Arrow;
            XDataClass.XDataUpdate(_entid, positionalLeader);
            Autodesk.AutoCAD.Internal.Utils.RegenEntity(_entid);
        }
    }

    private void item_openarrow_click(object sender, EventArgs e)
    {
        if (XDataClass.XDataRead<PositionalLeaderClass>(_entid, out var positionalLeader))
        {
            positionalLeader.ArrowType = ArrowEnum.OpenArrow;
            XDataClass.XDataUpdate(_entid, positionalLeader);
            Autodesk.AutoCAD.Internal.Utils.RegenEntity(_entid);
        }
    }

    private void item_closedarrow_click(object sender, EventArgs e)
    {
        if (XDataClass.XDataRead<PositionalLeaderClass>(_entid, out var positionalLeader))
        {
            positionalLeader.ArrowType = ArrowEnum.CloseArrow;
            XDataClass.XDataUpdate(_entid, positionalLeader);
            Autodesk.AutoCAD.Internal.Utils.RegenEntity(_entid);
        }
    }
}
