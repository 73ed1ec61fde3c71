/*
 * Polyline entities that carry ConstructionMarkLineClass xdata get a custom midpoint snap, custom
 * drawing and a custom set of grips. The draw overrule replaces the polyline's look with the
 * entities built by ConstructionMarkLineBuilder from the xdata, or from
 * BaseDrawOverrule.DraggingEntity while dragging. The grip overrule derives grip positions from
 * the same xdata and text sizes. Hot grips either open the edit dialog, run a jig inside a write
 * transaction, or show an alignment menu. The dialog, the menu and the offset drag write the
 * changed xdata back and regenerate the entity.
 */
using System;
using System.Linq;
using Autodesk.AutoCAD.ApplicationServices;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.EditorInput;
using Autodesk.AutoCAD.Geometry;
using Autodesk.AutoCAD.GraphicsInterface;
using Autodesk.AutoCAD.Internal;
using DialogResult = System.Windows.Forms.DialogResult;
using SPDS.NET.Helpers;
using SPDS.NET.UI.Leaders;
using Cursor = System.Windows.Forms.Cursor;
using ContextMenuStrip = System.Windows.Forms.ContextMenuStrip;
using ToolStripMenuItem = System.Windows.Forms.ToolStripMenuItem;
using EventArgs = System.EventArgs;
using EventHandler = System.EventHandler;
using Field = System.Reflection.FieldInfo;
using Size = System.Windows.Size;
using Polyline = Autodesk.AutoCAD.DatabaseServices.Polyline;
using SPDS.NET.Language;

namespace SPDS.NET.Entities;

public class ConstructionMarkLineOsnapOverrule
{
    /// <summary>
    /// Only the center snap mode is served, and it adds the point halfway along the polyline's
    /// length: a polyline 10 units long gets a snap 5 units from its start.
    /// </summary>
    public static void GetObjectSnapPoints(Entity entity, ObjectSnapModes mode, IntPtr gsm, Point3d pick, Point3d last, Matrix3d view, Point3dCollection snaps, IntegerCollection geomIds, Matrix3d insertion)
    {
        var pl = (Polyline)entity;
        if (mode.HasFlag(ObjectSnapModes.ModeCenter)) snaps.Add(pl.GetPointAtDist(pl.Length / 2));
    }
}

public class ConstructionMarkLineDrawOverrule
{
    /// <summary>
    /// While dragging, the in-progress object from BaseDrawOverrule.DraggingEntity is drawn so the
    /// preview shows unsaved values. Otherwise the xdata is read, and nothing at all is drawn when
    /// neither source yields data.
    /// </summary>
    public static void ViewportDraw(Drawable drawable, ViewportDraw wd)
    {
        if (drawable is not Polyline pl || !pl.IsReadEnabled) return;
        ConstructionMarkLineClass spds = null;

        if (wd.IsDragging) spds = BaseDrawOverrule.DraggingEntity as ConstructionMarkLineClass;
        if (spds == null && !pl.Id.XDataRead(out spds)) return;

        using (var builder = new ConstructionMarkLineBuilder(spds, DatabaseHelper.GetConversionFactor()))
        {
            var entities = builder.GetEntities(pl);
            for (var i = 0; i < entities.Count; i++) wd.Geometry.Draw(entities[i]);
        }
    }
}

public class ConstructionMarkLineGripOverrule : GripOverrule
{
    public static ConstructionMarkLineGripOverrule Instance = new();

    public override void GetGripPoints(Entity entity, GripDataCollection grips, double curViewUnitSize, int gripSize, Vector3d curViewDir, GetGripPointsFlags bitFlags)
    {
        var pl = (Polyline)entity;
        // Without readable xdata, the polyline gets the default grips from the base overrule.
        if (pl.XDataRead(out ConstructionMarkLineClass spds))
            using (var builder = new ConstructionMarkLineBuilder(spds, DatabaseHelper.GetConversionFactor()))
            using (var line = new Line(pl.StartPoint, pl.EndPoint))
            {
                var angle = line.Angle;
                var n = pl.StartPoint.GetVectorTo(pl.EndPoint).GetNormal();
                // StartOffset is a percentage of the polyline's length measured from the start
                // point. With length 200 and StartOffset 25, the offset grip sits 50 units along
                // the line; a negative value puts it before the start point.
                var pt = pl.StartPoint + n * pl.Length * spds.StartOffset / 100;

                grips.Add(new ConstructionMarkLineMoveGrip(pt, angle, GripTypeEnum.OffsetStart));

                // A default 0x0 Size means "no text" and is what the switch below tests for; a
                // size is only measured when its text is non-empty.
                var textsize1 = new Size();
                var textsize2 = new Size();
                if (!string.IsNullOrEmpty(spds.Text1))
                    using (var text = new DBText())
                    {
                        text.TextString = spds.Text1;
                        // Text height is scaled by the builder's scale so the measured size
                        // matches the drawn text.
                        text.Height = spds.TextProps.Height * builder.Scale;
                        SupportClass.GetTextStyleIDFromHandle(spds.TextProps, text);
                        textsize1 = SupportClass.GetTextSize(text);
                    }

                if (!string.IsNullOrEmpty(spds.Text2))
                    using (var text = new DBText())
                    {
                        text.TextString = spds.Text2;
                        text.Height = spds.TextProps.Height * builder.Scale;
                        SupportClass.GetTextStyleIDFromHandle(spds.TextProps, text);
                        textsize2 = SupportClass.GetTextSize(text);
                    }

                // Three cases are chosen: both texts present; only Text1 present; otherwise Text2
                // only or no text. With no text, textsize2 stays 0x0, so the edit grip lands one
                // grip size past pt and OffsetVertical below the line.
                switch (textsize1)
                {
                    case { } when textsize1 != new Size() && textsize2 != new Size():
                    {
                        // The midpoint is taken past half of the wider text plus one grip size in
                        // world units (curViewUnitSize * gripSize), so the grip clears the offset
                        // grip.
                        var mid = textsize1.Width > textsize2.Width
                            ? pt + n * (textsize1.Width / 2 + curViewUnitSize * gripSize)
                            : pt + n * (textsize2.Width / 2 + curViewUnitSize * gripSize);

                        // From here n is the perpendicular (rotated 90° counter-clockwise), so the
                        // grips below are placed on the Text1 side of the line.
                        n = n.RotateBy(Math.PI / 2, Vector3d.ZAxis);

                        // The alignment grip sits above the edit grip by the height of Text1.
                        var align = mid + n * (spds.Style.OffsetVertical * builder.Scale + textsize1.Height);

                        grips.Add(new ConstructionMarkLineAlignmentGrip(align, angle, GripTypeEnum.Alignment));

                        var edit = mid + n * (spds.Style.OffsetVertical * builder.Scale);

                        grips.Add(new ConstructionMarkLineEditGrip(edit, angle));
                        break;
                    }

                    case { } when textsize1 != new Size():
                        // With only Text1, the edit grip sits on the 90° counter-clockwise side at
                        // the vertical offset.
                        grips.Add(new ConstructionMarkLineEditGrip(pt + n * (textsize1.Width / 2 + curViewUnitSize * gripSize) + n.RotateBy(Math.PI / 2, Vector3d.ZAxis) * (spds.Style.OffsetVertical * builder.Scale), angle));
                        break;
                    default:
                        // With Text1 absent, the edit grip goes to the opposite side (rotated
                        // -90°), past both the vertical offset and Text2's height.
                        grips.Add(new ConstructionMarkLineEditGrip(pt + n * (textsize2.Width / 2 + curViewUnitSize * gripSize) + n.RotateBy(-Math.PI / 2, Vector3d.ZAxis) * (spds.Style.OffsetVertical * builder.Scale + textsize2.Height), angle));
                        break;
                }

                // Endpoint grips are only added when they are more than 1 unit from the offset
                // grip, so they never overlap it. With StartOffset 0, pt equals the start point
                // and no MainStart grip is added.
                if (pt.DistanceTo(pl.StartPoint) > 1) grips.Add(new ConstructionMarkLineMoveGrip(pl.StartPoint, angle, GripTypeEnum.MainStart));

                if (pt.DistanceTo(pl.EndPoint) > 1) grips.Add(new ConstructionMarkLineMoveGrip(pl.EndPoint, angle, GripTypeEnum.MainEnd));
            }

        else
            base.GetGripPoints(entity, grips, curViewUnitSize, gripSize, curViewDir, bitFlags);
    }
}

/// <summary>
/// Base grip that records which part of the mark it edits; edit grips keep the default
/// GripTypeEnum.None.
/// </summary>
public class ConstructionMarkLineGrip : GripData
{
    public ConstructionMarkLineGrip(Point3d point, GripTypeEnum type = GripTypeEnum.None)
    {
        GripPoint = point;
        PointType = type;
    }

    public GripTypeEnum PointType { get; set; }
}

public class ConstructionMarkLineEditGrip : ConstructionMarkLineGrip
{
    private readonly double _angle;

    public ConstructionMarkLineEditGrip(Point3d point, double angle) : base(point)
    {
        _angle = angle;
    }

    /// <summary>
    /// The shape is drawn twice, once filled and then as an outline in ConstantClass.BorderColor.
    /// </summary>
    public override bool ViewportDraw(ViewportDraw wd, ObjectId entid, DrawType type, Point3d? imageGripPoint, int gripSizeInPixels)
    {
        using (var collection = GripGeometryClass.GripEdit(wd, entid, gripSizeInPixels, GripPoint))
        {
            wd.SubEntityTraits.FillType = FillType.FillAlways;
            wd.Geometry.Polygon(collection);

            wd.SubEntityTraits.FillType = FillType.FillNever;
            wd.SubEntityTraits.TrueColor = ConstantClass.BorderColor;
            wd.Geometry.Polygon(collection);
        }

        return true;
    }

    /// <summary>
    /// The dialog edits spds in place, and the result is written to xdata and regenerated only when
    /// the dialog returns OK. Returning GripHotToWarm means no drag follows the click.
    /// </summary>
    public override ReturnValue OnHotGrip(ObjectId entid, Context contextFlags)
    {
        if (entid.XDataRead(out ConstructionMarkLineClass spds))
        {
            var dlg = new ConstructionMarkLineCreateDialog(spds);
            if (Autodesk.AutoCAD.ApplicationServices.Application.ShowModalDialog(dlg) == DialogResult.OK)
            {
                entid.XDataUpdate(spds);
                Utils.RegenEntity(entid);
            }
        }

        return ReturnValue.GripHotToWarm;
    }
}

/// <summary>
/// Holds its own copy of the xdata (made in the constructor), so dragging never touches the
/// caller's object; OnHotGrip copies the result back only on success. _pline is the live polyline
/// opened for write, so endpoint drags change its vertices directly. Dispose must be called to
/// detach the PointMonitor handler.
/// </summary>
internal class ConstructionMarkLineMoveJig : DrawJig, IDisposable
{
    private readonly double _cf;
    private readonly Editor _ed;
    private readonly GripTypeEnum _gripType;
    private readonly ConstructionMarkLineClass _spds;
    internal Point3d Pnt1;
    private Point3d _pnt1;
    private Polyline _pline;
    private Point3d _position;

    public ConstructionMarkLineMoveJig(Polyline pline, ConstructionMarkLineClass spds, double cf, Point3d basePoint, GripTypeEnum gripType)
    {
        _pline = pline;
        _gripType = gripType;
        _spds = new ConstructionMarkLineClass(spds);
        _cf = cf;
        _ed = Application.DocumentManager.MdiActiveDocument.Editor;
        _ed.PointMonitor += ed_PointMonitor;
    }

    public Editor Editor => _ed;

    public ConstructionMarkLineClass ConstructionMarkLine => _spds;

    protected override SamplerStatus Sampler(JigPrompts prompts)
    {
        var options = new JigPromptPointOptions(MainClass.lang.Common.PickNewPoint) { UserInputControls = UserInputControls.GovernedByOrthoMode };
        var pr = prompts.AcquirePoint(options);

        if (pr.Status == PromptStatus.OK)
        {
            // A point within the global equal-point tolerance of the last one reports NoChange, so
            // no redraw is requested.
            if (_pnt1.DistanceTo(pr.Value) < Tolerance.Global.EqualPoint) return SamplerStatus.NoChange;

            _pnt1 = pr.Value;
            Pnt1 = pr.Value;
        }

        return SamplerStatus.OK;
    }

    protected override bool WorldDraw(WorldDraw draw)
    {
        if (draw.Geometry != null)
            using (var builder = new ConstructionMarkLineBuilder(_spds, _cf))
            {
                Point3d p;
                Vector3d v1;
                Vector3d v2;
                double o;
                switch (_gripType)
                {
                    case GripTypeEnum.OffsetStart:
                        // The cursor is projected onto the polyline, and the offset is recomputed
                        // from that projected point.
                        p = SupportClass.GetClosestPointTo(_pline, Pnt1, true);
                        v1 = p.GetVectorTo(_pline.StartPoint);
                        v2 = p.GetVectorTo(_pline.EndPoint);

                        // If the vectors from p to the start and to the end both point the same
                        // way as start→end, p lies before the start point, so the offset becomes
                        // negative. With length 100, p 20 units before the start gives StartOffset
                        // -20; p 30 units after the start gives 30.
                        if (v1.IsCodirectionalTo(v2) && v1.IsCodirectionalTo(_pline.StartPoint.GetVectorTo(_pline.EndPoint))) o = -1;
                        else o = 1;

                        _spds.StartOffset = o * p.DistanceTo(_pline.StartPoint) / _pline.Length * 100;
                        break;
                    case GripTypeEnum.MainStart:
                        // Vertex 0 is the start and vertex 1 the end. The change is made on the
                        // write-opened polyline and is kept or dropped by the caller's
                        // transaction.
                        _pline.SetPointAt(0, Pnt1.Point3DTo2D());
                        break;
                    case GripTypeEnum.MainEnd:
                        _pline.SetPointAt(1, Pnt1.Point3DTo2D());
                        break;
                }

                // DBText entities whose string is the literal "null" are left out of the preview.
                foreach (var entity in builder.GetEntities(_pline).Where(i => i is not DBText text || !text.TextString.Equals("null"))) draw.Geometry.Draw(entity);
            }

        return true;
    }

    private void ed_PointMonitor(object sender, PointMonitorEventArgs e)
    {
        _position = e.Context.ComputedPoint;
    }

    public void Dispose()
    {
        _ed.PointMonitor -= ed_PointMonitor;
    }
}

public class ConstructionMarkLineMoveGrip : ConstructionMarkLineGrip
{
    private readonly double _angle;

    public ConstructionMarkLineMoveGrip(Point3d point, double angle, GripTypeEnum type) : base(point, type)
    {
        _angle = angle;
    }

    /// <summary>
    /// The offset grip is drawn as a direction shape and the endpoint grips as squares, both
    /// rotated by the line angle.
    /// </summary>
    public override bool ViewportDraw(ViewportDraw wd, ObjectId entid, DrawType type, Point3d? imageGripPoint, int gripSizeInPixels)
    {
        if (PointType == GripTypeEnum.OffsetStart)
            using (var collection = GripGeometryClass.GripMoveDirection(wd, entid, gripSizeInPixels, GripPoint, _angle))
            {
                wd.SubEntityTraits.FillType = FillType.FillAlways;
                wd.Geometry.Polygon(collection);

                wd.SubEntityTraits.FillType = FillType.FillNever;
                wd.SubEntityTraits.TrueColor = ConstantClass.BorderColor;
                wd.Geometry.Polygon(collection);
            }
        else
            using (var collection = GripGeometryClass.GripSquare(wd, entid, gripSizeInPixels, GripPoint, _angle))
            {
                wd.SubEntityTraits.FillType = FillType.FillAlways;
                wd.Geometry.Polygon(collection);

                wd.SubEntityTraits.FillType = FillType.FillNever;
                wd.SubEntityTraits.TrueColor = ConstantClass.BorderColor;
                wd.Geometry.Polygon(collection);
            }

        return true;
    }

    /// <summary>
    /// The polyline is opened for write inside a document lock, even on a locked layer, and the jig
    /// edits it in place. Aborting on a cancelled drag discards any vertex changes the jig made. On
    /// success, only StartOffset is copied from the jig into freshly read xdata. Endpoint moves are
    /// kept through the committed polyline itself. GetNewGripPoints makes the grips recomputed at
    /// their new positions.
    /// </summary>
    public override ReturnValue OnHotGrip(ObjectId entid, Context contextFlags)
    {
        if (entid.XDataRead(out ConstructionMarkLineClass spds))
        {
            var cf = DatabaseHelper.GetConversionFactor();
            using (Application.DocumentManager.MdiActiveDocument.LockDocument())
            {
                using (var tr = entid.Database.TransactionManager.StartOpenCloseTransaction())
                {
                    if (tr.GetObject(entid, OpenMode.ForWrite, false, true) is not Polyline pl)
                    {
                        tr.Abort();
                        return ReturnValue.Failure;
                    }

                    using (var jig = new ConstructionMarkLineMoveJig(pl, spds, cf, GripPoint, PointType))
                    {
                        PromptResult res = jig.Editor.Drag(jig);

                        if (res.Status != PromptStatus.OK)
                        {
                            tr.Abort();
                            return ReturnValue.GripHotToWarm;
                        }

                        switch (PointType)
                        {
                            case GripTypeEnum.OffsetStart:
                                spds.StartOffset = jig.ConstructionMarkLine.StartOffset;
                                pl.XDataUpdate(spds);
                                break;
                        }

                        Utils.RegenEntity(entid);
                        tr.Commit();
                    }
                }
            }

            return ReturnValue.GetNewGripPoints;
        }

        return ReturnValue.GripHotToWarm;
    }
}

/// <summary>
/// _entid is only set when OnHotGrip runs with a non-null id. The menu click handlers use it after
/// the menu closes, and ViewportDraw passes it to the grip geometry.
/// </summary>
public class ConstructionMarkLineAlignmentGrip : ConstructionMarkLineGrip
{
    private readonly double _angle;
    private ObjectId _entid;

    public ConstructionMarkLineAlignmentGrip(Point3d point, double angle, GripTypeEnum type) : base(point, type)
    {
        _angle = angle;
    }

    /// <summary>
    /// The menu checks the entry matching the current alignment and is shown at the cursor. This
    /// method returns at once; the choice is applied later by the click handlers.
    /// </summary>
    public override ReturnValue OnHotGrip(ObjectId entid, Context contextFlags)
    {
        LanguageClass LanguageClass = new();
        if (!entid.IsNull)
        {
            _entid = entid;
            if (entid.XDataRead(out ConstructionMarkLineClass spds))
            {
                var menu = new ContextMenuStrip();
                menu.MouseLeave += ContextMenuHelper.MouseLeaveHandler;

                ToolStripMenuItem item;

                item = new ToolStripMenuItem();
                item.Text = LanguageClass.PositionalLeader.AlignLeft;
                if (spds.TextAlignment == AlignmentSideEnum.Left) item.Checked = true;
                item.Click += item_alignleft_click;
                menu.Items.Add(item);

                item = new ToolStripMenuItem();
                item.Text = LanguageClass.PositionalLeader.AlignCenter;
                if (spds.TextAlignment == AlignmentSideEnum.Center) item.Checked = true;
                item.Click += item_aligncenter_click;
                menu.Items.Add(item);

                item = new ToolStripMenuItem();
                item.Text = LanguageClass.PositionalLeader.AlignRight;
                if (spds.TextAlignment == AlignmentSideEnum.Rigth) item.Checked = true;
                item.Click += item_alignright_click;
                menu.Items.Add(item);

                menu.Show(Cursor.Position.X, Cursor.Position.Y);

                return ReturnValue.GripHotToWarm;
            }
        }

        return ReturnValue.GripHotToWarm;
    }

    public override bool ViewportDraw(ViewportDraw wd, ObjectId entid, DrawType type, Point3d? imageGripPoint, int gripSizeInPixels)
    {
        // Three polygons, one per alignment choice, are filled and then outlined; they are
        // disposed here after drawing.
        GripGeometryClass.GripAlignment(wd, _entid, gripSizeInPixels, GripPoint, out var left, out var center, out var right, _angle);

        wd.SubEntityTraits.FillType = FillType.FillAlways;
        wd.Geometry.Polygon(left);
        wd.Geometry.Polygon(center);
        wd.Geometry.Polygon(right);

        wd.SubEntityTraits.FillType = FillType.FillNever;
        wd.SubEntityTraits.TrueColor = ConstantClass.BorderColor;
        wd.Geometry.Polygon(left);
        wd.Geometry.Polygon(center);
        wd.Geometry.Polygon(right);

        left?.Dispose();
        center?.Dispose();
        right?.Dispose();

        return true;
    }

    /// <summary>
    /// Each handler re-reads the xdata by _entid, changes only TextAlignment, writes it back and
    /// regenerates the entity; nothing happens if the xdata can no longer be read.
    /// </summary>
    private void item_alignleft_click(object sender, EventArgs e)
    {
        if (_entid.XDataRead(out ConstructionMarkLineClass spds))
        {
            spds.TextAlignment = AlignmentSideEnum.Left;
            _entid.XDataUpdate(spds);
            Utils.RegenEntity(_entid);
        }
    }

    /// <summary>
    /// Same as the left handler, setting the center alignment.
    /// </summary>
    private void item_aligncenter_click(object sender, EventArgs e)
    {
        if (_entid.XDataRead(out ConstructionMarkLineClass spds))
        {
            spds.TextAlignment = AlignmentSideEnum.Center;
            _entid.XDataUpdate(spds);
            Utils.RegenEntity(_entid);
        }
    }

    /// <summary>
    /// Same as the left handler, setting the value spelled AlignmentSideEnum.Rigth.
    /// </summary>
    private void item_alignright_click(object sender, EventArgs e)
    {
        if (_entid.XDataRead(out ConstructionMarkLineClass spds))
        {
            spds.TextAlignment = AlignmentSideEnum.Rigth;
            _entid.XDataUpdate(spds);
            Utils.RegenEntity(_entid);
        }
    }
}
