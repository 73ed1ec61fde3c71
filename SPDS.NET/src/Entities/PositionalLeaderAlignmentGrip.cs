/*
 * Offers a context menu for choosing a positional leader's text alignment, and draws the grip from
 * three shapes built with the stored angle. OnHotGrip reads the leader data from the entity's
 * XData, ticks the current alignment and shows the menu at the cursor. The click handlers run
 * later and use the entity id saved in _entid. Each handler reads the XData again, sets one
 * alignment, writes it back and regenerates the entity so the change is redrawn.
 */
using Autodesk.AutoCAD.Runtime;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Geometry;
using Autodesk.AutoCAD.GraphicsInterface;
using System;
using Autodesk.AutoCAD.ApplicationServices;
using SPDS.NET.Language;
using System.Windows.Forms;
using SPDS.NET.Helpers;

namespace SPDS.NET.Entities;

public class PositionalLeaderAlignmentGrip : PositionalLeaderGrip
{
    private readonly double _angle;
    /// <summary>
    /// Set by OnHotGrip for a non-null id and read by the click handlers, which fire only after
    /// OnHotGrip has returned.
    /// </summary>
    private ObjectId _entid;

    public PositionalLeaderAlignmentGrip(Point3d point, double angle, GripTypeEnum type = GripTypeEnum.None) :
        base(point, type)
    {
        _angle = angle;
    }

    public override ReturnValue OnHotGrip(ObjectId entid, Context contextFlags)
    {
        var lang = new LanguageClass();
        if (!entid.IsNull)
        {
            _entid = entid;
            if (XDataClass.XDataRead<PositionalLeaderClass>(entid, out var positionalLeader))
            {
                var ctxMenu = new ContextMenuStrip();
                ctxMenu.MouseLeave += ContextMenuHelper.MouseLeaveHandler;
                var left = new
                    ToolStripMenuItem { Text = lang.PositionalLeader.AlignLeft };
                // At most one of the three entries is ticked, the one matching the stored
                // alignment.
                if (positionalLeader.TextAlignment == AlignmentSideEnum.Left) left.Checked = true;
                left.Click += item_alignleft_click;
                ctxMenu.Items.Add(left);
                var center = new
                    ToolStripMenuItem { Text = lang.PositionalLeader.AlignCenter };
                if (positionalLeader.TextAlignment == AlignmentSideEnum.Center) center.Checked = true;
                center.Click += item_aligncenter_click;
                ctxMenu.Items.Add(center);
                var right = new
                    ToolStripMenuItem { Text = lang.PositionalLeader.AlignRight };
                // Rigth is the enum member's own spelling for the right side.
                if (positionalLeader.TextAlignment == AlignmentSideEnum.Rigth) right.Checked = true;
                right.Click += item_alignright_click;
                ctxMenu.Items.Add(right);

                // Show does not wait for a choice, so OnHotGrip returns while the menu is still
                // open.
                ctxMenu.Show(Cursor.Position.X, Cursor.Position.Y);
            }
        }

        // GripHotToWarm is returned on every path; the redraw comes from the click handler
        // instead.
        return ReturnValue.GripHotToWarm;
    }

    public override bool ViewportDraw(ViewportDraw wd, ObjectId entid, DrawType type, Point3d? imageGripPoint,
        int gripSizeInPixels)
    {
        GripGeometryClass.GripAlignment(wd, entid, gripSizeInPixels, GripPoint, out var pts1, out var pts2,
            out var pts3, _angle);
        // Shapes are filled first and then outlined in the border colour on top.
        wd.SubEntityTraits.FillType = FillType.FillAlways;
        wd.Geometry.Polygon(pts1);
        wd.Geometry.Polygon(pts2);
        wd.Geometry.Polygon(pts3);
        wd.SubEntityTraits.FillType = FillType.FillNever;
        wd.SubEntityTraits.TrueColor = ConstantClass.BorderColor;
        wd.Geometry.Polygon(pts1);
        wd.Geometry.Polygon(pts2);
        wd.Geometry.Polygon(pts3);

        // The point collections from GripAlignment are disposed once drawn; the null-conditional
        // calls skip any that are null.
        pts1?.Dispose();
        pts2?.Dispose();
        pts3?.Dispose();

        return true;
    }

    private void item_alignleft_click(object sender, EventArgs e)
    {
        // The XData is read again here instead of reusing the copy from menu time, so only the
        // alignment is changed on the current stored data.
        if (XDataClass.XDataRead<PositionalLeaderClass>(_entid, out var positionalLeader))
        {
            positionalLeader.TextAlignment = AlignmentSideEnum.Left;
            XDataClass.XDataUpdate(_entid, positionalLeader);
            Autodesk.AutoCAD.Internal.Utils.RegenEntity(_entid);
        }
    }

    private void item_aligncenter_click(object sender, EventArgs e)
    {
        if (XDataClass.XDataRead<PositionalLeaderClass>(_entid, out var positionalLeader))
        {
            positionalLeader.TextAlignment = AlignmentSideEnum.Center;
            XDataClass.XDataUpdate(_entid, positionalLeader);
            Autodesk.AutoCAD.Internal.Utils.RegenEntity(_entid);
        }
    }

    private void item_alignright_click(object sender, EventArgs e)
    {
        if (XDataClass.XDataRead<PositionalLeaderClass>(_entid, out var positionalLeader))
        {
            positionalLeader.TextAlignment = AlignmentSideEnum.Rigth;
            XDataClass.XDataUpdate(_entid, positionalLeader);
            Autodesk.AutoCAD.Internal.Utils.RegenEntity(_entid);
        }
    }
}
