/*
 * Gives polyline-based leaders their custom grips, an interactive placement jig, and overrules for
 * drawing and exploding. The leader's parameters live in the polyline's extended data, read by
 * XDataClass.XDataRead and written back by XDataClass.XDataUpdate. The grip classes draw their own
 * glyphs from GripGeometryClass outlines. On a hot grip they read the leader data, flip the
 * orientation or offer a text alignment menu, and store the change. The jig adds two picks to a
 * first point, mutating a NodalSecantLeaderClass and drawing what it generates. Generated DBText
 * whose string is "null" is skipped wherever the pieces are drawn or exploded.
 */
using System;
using System.Windows.Forms;
using Autodesk.AutoCAD.Geometry;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.EditorInput;
using Autodesk.AutoCAD.GraphicsInterface;
using System.Collections.Generic;
using Autodesk.AutoCAD.ApplicationServices;
using Autodesk.AutoCAD.Colors;
using Application = Autodesk.AutoCAD.ApplicationServices.Core.Application;
using Polyline = Autodesk.AutoCAD.DatabaseServices.Polyline;

namespace SPDS.NET.Entities
{
    /// <summary>
    /// Grip points for entity
    /// </summary>
    public class NodalLeaderGripClass : Autodesk.AutoCAD.DatabaseServices.GripData
    {
        /// <summary>
        /// Sets the base GripData position and a type tag that subclasses and callers read back
        /// through PointType.
        /// </summary>
        public NodalLeaderGripClass(Point3d _point, GripTypeEnum _type = GripTypeEnum.None)
        {
            GripPoint = _point;
            PointType = _type;
        }
        public GripTypeEnum PointType { get; set; }
        /// <summary>
        /// Returns world XY for a null id or a non-planar entity, otherwise the entity's plane. A
        /// Wipeout is tested after the planar check, so its orientation plane wins when both apply.
        /// The entity is opened in its own OpenCloseTransaction, so no outer transaction is
        /// required.
        /// </summary>
        protected CoordinateSystem3d GetECS(ObjectId entityId)
        {
            var result = new CoordinateSystem3d(Point3d.Origin,
                Vector3d.XAxis, Vector3d.YAxis);
            if (entityId.IsNull == false)
            {
                using (var tr = new OpenCloseTransaction())
                {
                    var ent = tr.GetObject(entityId, OpenMode.ForRead) as Entity;
                    if (ent != null)
                    {
                        if (ent.IsPlanar == true)
                        {
                            var plane = ent.GetPlane();
                            // The plane is rebuilt from just a point and the normal, so only the
                            // origin and normal carry over from the entity's plane into the
                            // returned system.
                            var workplane = new Plane(plane.PointOnPlane,
                                plane.Normal);
                            result = workplane.GetCoordinateSystem();
                        }
                        if (ent is Wipeout)
                        {
                            var orient = (ent as Wipeout).Orientation;
                            var plane = new Plane(orient.Origin,
                                orient.Zaxis.GetNormal());
                            result = plane.GetCoordinateSystem();
                        }

                    }
                    // Nothing was modified, so committing simply closes the read-only open.
                    tr.Commit();
                }
            }
            return result;
        }
    }
    /// <summary>
    /// Grip point for moving entire entity
    /// </summary>
    public class NodalLeaderMoveGripClass : NodalLeaderGripClass
    {
        /// <summary>
        /// Rotation handed to GripSquare so the square glyph turns with the leader.
        /// </summary>
        private double angle;


        public NodalLeaderMoveGripClass(Point3d _point, double _angle, GripTypeEnum _type = GripTypeEnum.None)
            : base(_point, _type)
        {
            GripPoint = _point;
            PointType = _type;
            angle = _angle;
        }
        /// <summary>
        /// Draws the square twice: filled in the current color, then outlined in BorderColor.
        /// Returning true reports that the grip has been drawn here, so the default grip glyph is
        /// not used.
        /// </summary>
        public override bool ViewportDraw(ViewportDraw _wd, ObjectId _entid, DrawType _type, Point3d? _imageGripPoint,
            int _gripSizeInPixels)
        {
            // The empty collection is replaced at once by the outline GripSquare returns.
            var _col = new Point3dCollection();
            _col = GripGeometryClass.GripSquare(_wd, _entid, _gripSizeInPixels, GripPoint, angle);
            _wd.SubEntityTraits.FillType = FillType.FillAlways;
            _wd.Geometry.Polygon(_col);
            // Outline after fill, so the border stays visible on top of the filled area.
            _wd.SubEntityTraits.FillType = FillType.FillNever;
            _wd.SubEntityTraits.TrueColor = ConstantClass.BorderColor;
            _wd.Geometry.Polygon(_col);
            return true;
        }
    }
    /// <summary>
    /// Grip point for mirror
    /// </summary>
    public class NodalLeaderMirrorGripClass : NodalLeaderGripClass
    {
        private double angle;
        /// <summary>
        /// The polyline opened in OnHotGrip, kept as a field.
        /// </summary>
        private Polyline pline;


        public NodalLeaderMirrorGripClass(Point3d _point, double _angle, GripTypeEnum _type = GripTypeEnum.None)
            : base(_point, _type)
        {
            GripPoint = _point;
            PointType = _type;
            angle = _angle;
        }

        /// <summary>
        /// Clicking this grip flips the stored orientation immediately rather than starting a drag.
        /// The entity is first opened only to test its type and read the data, then reopened for
        /// write in a second transaction to store the change. Returning GetNewGripPoints makes
        /// AutoCAD request the grips again, so they reappear for the new orientation.
        /// </summary>
        public override ReturnValue OnHotGrip(ObjectId _entid, Context contextFlags)
        {
            Entity ent;
            Database db = Application.DocumentManager.MdiActiveDocument.Database;
            using (OpenCloseTransaction tr = new OpenCloseTransaction())
            {
                ent = tr.GetObject(_entid, OpenMode.ForWrite) as Entity;
                tr.Commit();
            }
            if (ent is Polyline)
            {
                pline = ent as Polyline;
                NodalLeaderClass _ld = new NodalLeaderClass();
                // Only a polyline with readable leader data is changed; anything else is left as
                // is, but the grips are still refreshed.
                if (XDataClass.XDataRead(pline, out _ld))
                {
                    Editor ed = Application.DocumentManager.MdiActiveDocument.Editor;
                    using (OpenCloseTransaction trans = new OpenCloseTransaction())
                    {
                        Polyline _pl =
                            (Polyline)trans.GetObject(_entid, OpenMode.ForWrite);
                        // Left becomes Rigth and any other value becomes Left, so two clicks
                        // return a Left leader to Left.
                        if (_ld.Orientation == OrientationSideEnum.Left)
                        {
                            _ld.Orientation = OrientationSideEnum.Rigth;
                        }
                        else
                        {
                            _ld.Orientation = OrientationSideEnum.Left;
                        }
                        // The updated leader object is written back into the polyline's extended
                        // data inside this open transaction.
                        XDataClass.XDataUpdate(ref _pl, _ld);
                        trans.Commit();
                    }
                }
            }
            return ReturnValue.GetNewGripPoints;

        }


        /// <summary>
        /// GripMirror returns two outlines; both are filled first and then outlined in BorderColor
        /// so the borders sit on top.
        /// </summary>
        public override bool ViewportDraw(ViewportDraw _wd, ObjectId _entid, DrawType _type, Point3d? _imageGripPoint,
           int _gripSizeInPixels)
        {
            var _col1 = new Point3dCollection();
            var _col2 = new Point3dCollection();
            GripGeometryClass.GripMirror(_wd, _entid, _gripSizeInPixels, GripPoint, out _col1, out _col2);
            _wd.SubEntityTraits.FillType = FillType.FillAlways;
            _wd.Geometry.Polygon(_col1);
            _wd.Geometry.Polygon(_col2);
            _wd.SubEntityTraits.FillType = FillType.FillNever;
            _wd.SubEntityTraits.TrueColor = ConstantClass.BorderColor;
            _wd.Geometry.Polygon(_col1);
            _wd.Geometry.Polygon(_col2);
            return true;
        }
    }
    /// <summary>
    /// Grip point for alignment
    /// </summary>
    public class NodalLeaderAlignmentGripClass : NodalLeaderGripClass
    {
        private double angle;
        /// <summary>
        /// The leader polyline found in OnHotGrip, kept so the menu click handlers, which run after
        /// this method returns, know which object to edit.
        /// </summary>
        private Polyline pline;

        public NodalLeaderAlignmentGripClass(Point3d _point, double _angle, GripTypeEnum _type = GripTypeEnum.None)
            : base(_point, _type)
        {
            GripPoint = _point;
            PointType = _type;
            angle = _angle;
        }

        /// <summary>
        /// Shows a three-item menu (left, center, right) at the grip with the current alignment
        /// checked. The choice itself is written later by the click handlers. Returning
        /// GripHotToWarm drops the grip out of the hot state without starting a drag.
        /// </summary>
        public override ReturnValue OnHotGrip(ObjectId _entid, Context contextFlags)
        {
            Language.LanguageClass lang = new Language.LanguageClass();
            Entity ent;
            Database db = Application.DocumentManager.MdiActiveDocument.Database;
            using (OpenCloseTransaction tr = new OpenCloseTransaction())
            {
                ent = tr.GetObject(_entid, OpenMode.ForWrite) as Entity;
                tr.Commit();
            }
            if (ent is Polyline)
            {
                pline = ent as Polyline;
                NodalLeaderClass _ld = new NodalLeaderClass();
                // The menu is built only for a polyline whose leader data can be read; otherwise
                // nothing is shown.
                if (XDataClass.XDataRead(pline, out _ld))
                {
                    ContextMenuStrip cms = new ContextMenuStrip();

                    ToolStripMenuItem item = new ToolStripMenuItem();
                    item.Text = lang.NodalLeader.AlignLeft;
                    if (_ld.TextAlignment == AlignmentSideEnum.Left)
                    {
                        item.Checked = true;
                    }
                    item.Click += item_alignleft_click;
                    cms.Items.Add(item);

                    ToolStripMenuItem item1 = new ToolStripMenuItem();
                    item1.Text = lang.NodalLeader.AlignCenter;
                    if (_ld.TextAlignment == AlignmentSideEnum.Center)
                    {
                        item1.Checked = true;
                    }
                    item1.Click += item_aligncenter_click;
                    cms.Items.Add(item1);

                    ToolStripMenuItem item2 = new ToolStripMenuItem();
                    item2.Text = lang.NodalLeader.AlignRight;
                    // AlignmentSideEnum.Rigth is the right-hand member; exactly one item is
                    // checked when the stored value is one of the three.
                    if (_ld.TextAlignment == AlignmentSideEnum.Rigth)
                    {
                        item2.Checked = true;
                    }
                    item2.Click += item_alignright_click;
                    cms.Items.Add(item2);

                    var doc = Application.DocumentManager.MdiActiveDocument;
                    // PointToScreen maps the grip's world point into the viewport numbered by
                    // CVPORT. The result is then shifted by the document window's location plus
                    // fixed offsets of 15 and 38 so the menu opens beside the grip on screen.
                    var winPos = doc.Editor.PointToScreen(GripPoint, Convert.ToInt16(Application.GetSystemVariable("CVPORT")));
                    winPos.Offset(
                        doc.Window.DeviceIndependentLocation.X + 15,
                        doc.Window.DeviceIndependentLocation.Y + 38
                        );
                    // ContextMenuStrip.Show takes integer coordinates, so the position is rounded
                    // with Convert.ToInt32.
                    cms.Show(Convert.ToInt32(winPos.X), Convert.ToInt32(winPos.Y));
                    int x = Convert.ToInt32(winPos.X);
                    int y = Convert.ToInt32(winPos.Y);
                    cms.Show(new System.Drawing.Point(x, y));
                }
            }
            return ReturnValue.GripHotToWarm;
        }
        /// <summary>
        /// Three outlines from GripAlignment, filled first and then outlined in BorderColor.
        /// </summary>
        public override bool ViewportDraw(ViewportDraw _wd, ObjectId _entid, DrawType _type, Point3d? _imageGripPoint,
           int _gripSizeInPixels)
        {
            var _col1 = new Point3dCollection();
            var _col2 = new Point3dCollection();
            var _col3 = new Point3dCollection();
            GripGeometryClass.GripAlignment(_wd, _entid, _gripSizeInPixels, GripPoint, out _col1, out _col2, out _col3);
            _wd.SubEntityTraits.FillType = FillType.FillAlways;
            _wd.Geometry.Polygon(_col1);
            _wd.Geometry.Polygon(_col2);
            _wd.Geometry.Polygon(_col3);
            _wd.SubEntityTraits.FillType = FillType.FillNever;
            _wd.SubEntityTraits.TrueColor = ConstantClass.BorderColor;
            _wd.Geometry.Polygon(_col1);
            _wd.Geometry.Polygon(_col2);
            _wd.Geometry.Polygon(_col3);
            return true;
        }

        /// <summary>
        /// Runs from a WinForms menu event outside any command, so the document must be locked
        /// before the database can be modified. The polyline is reopened by the id saved in pline.
        /// Alignment is written only if the leader key is present and the data reads back; the
        /// transaction is committed either way.
        /// </summary>
        private void item_alignleft_click(object sender, System.EventArgs e)
        {
            NodalLeaderClass _ld = new NodalLeaderClass();
            Document doc = Application.DocumentManager.MdiActiveDocument;
            Database db = doc.Database;
            Editor ed = doc.Editor;
            using (DocumentLock doclock = doc.LockDocument())
            {
                using (OpenCloseTransaction trans = new OpenCloseTransaction())
                {
                    Polyline _pl =
                        (Polyline)trans.GetObject(pline.ObjectId, OpenMode.ForWrite);
                    if (XDataClass.IsEntHasXData(_pl, XDataClass.XDataKeyNodalLeader)
                        && XDataClass.XDataRead(_pl, out _ld))
                    {
                        _ld.TextAlignment = AlignmentSideEnum.Left;
                        XDataClass.XDataUpdate(ref _pl, _ld);
                    }
                    trans.Commit();
                }
            }
        }
        /// <summary>
        /// Same sequence as the left handler, storing Center.
        /// </summary>
        private void item_aligncenter_click(object sender, System.EventArgs e)
        {
            NodalLeaderClass _ld = new NodalLeaderClass();
            Document doc = Application.DocumentManager.MdiActiveDocument;
            Database db = doc.Database;
            Editor ed = doc.Editor;
            using (DocumentLock doclock = doc.LockDocument())
            {
                using (OpenCloseTransaction trans = new OpenCloseTransaction())
                {
                    Polyline _pl =
                        (Polyline)trans.GetObject(pline.ObjectId, OpenMode.ForWrite);
                    if (XDataClass.IsEntHasXData(_pl, XDataClass.XDataKeyNodalLeader)
                        && XDataClass.XDataRead(_pl, out _ld))
                    {
                        _ld.TextAlignment = AlignmentSideEnum.Center;
                        XDataClass.XDataUpdate(ref _pl, _ld);
                    }
                    trans.Commit();
                }
            }
        }
        /// <summary>
        /// Same sequence as the left handler, storing Rigth.
        /// </summary>
        private void item_alignright_click(object sender, System.EventArgs e)
        {
            NodalLeaderClass _ld = new NodalLeaderClass();
            Document doc = Application.DocumentManager.MdiActiveDocument;
            Database db = doc.Database;
            Editor ed = doc.Editor;
            using (DocumentLock doclock = doc.LockDocument())
            {
                using (OpenCloseTransaction trans = new OpenCloseTransaction())
                {
                    Polyline _pl =
                        (Polyline)trans.GetObject(pline.ObjectId, OpenMode.ForWrite);
                    if (XDataClass.IsEntHasXData(_pl, XDataClass.XDataKeyNodalLeader)
                        && XDataClass.XDataRead(_pl, out _ld))
                    {
                        _ld.TextAlignment = AlignmentSideEnum.Rigth;
                        XDataClass.XDataUpdate(ref _pl, _ld);
                    }
                    trans.Commit();
                }
            }
        }
    }
    /// <summary>
    /// Drag & Drop for Secant Leader
    /// </summary>
    public class NodalSecantLeaderJigClass : DrawJig, IDisposable
    {
        /// <summary>
        /// pnt1 is the fixed first point from the constructor. pnt2 and pnt3 come from the two
        /// prompt stages; pnt22 and pnt33 hold the point-monitor position captured at the same
        /// moments.
        /// </summary>
        private Point3d pnt1;
        internal Point3d pnt2;
        internal Point3d pnt22;
        private Point3d pnt3;
        internal Point3d pnt33;
        /// <summary>
        /// Stage selector: 0 asks for the second point, 1 for the third. The caller sets it,
        /// through CurrentInput or Current, between drags.
        /// </summary>
        private int p_curinput;
        public int CurrentInput
        {
            get { return p_curinput; }
            set { p_curinput = value; }
        }
        /// <summary>
        /// The name the create command uses for CurrentInput.
        /// </summary>
        public int Current
        {
            get { return p_curinput; }
            set { p_curinput = value; }
        }
        /// <summary>
        /// Leader data owned by the caller and mutated in place, so after the drags it already
        /// holds the chosen orientation, HatchOffset and LeaderLen.
        /// </summary>
        private NodalSecantLeaderClass nsl;
        /// <summary>
        /// Rebuilt on every WorldDraw; Pline exposes the most recent one.
        /// </summary>
        internal Polyline pline;
        public Polyline Pline
        {
            get { return pline; }
        }
        /// <summary>
        /// Copy of the orientation decided in stage 0, for the caller to read.
        /// </summary>
        internal OrientationSideEnum side;
        private Editor _ed;
        /// <summary>
        /// Last ComputedPoint from PointMonitor, the cursor point after the editor's adjustments
        /// such as object snap.
        /// </summary>
        private Point3d _position;

        /// <summary>
        /// The editor is taken from the active document at construction, so the jig is tied to that
        /// document for its lifetime.
        /// </summary>
        public NodalSecantLeaderJigClass(NodalSecantLeaderClass _nsl, Point3d _p1)
        {
            pnt1 = _p1;
            nsl = _nsl;
            _ed = Application.DocumentManager.MdiActiveDocument.Editor;
            // The handler is added in the constructor and removed in Dispose.
            _ed.PointMonitor += ed_PointMonitor;
        }
        public void Dispose()
        {
            _ed.PointMonitor -= ed_PointMonitor;
        }
        /// <summary>
        /// Fires on every cursor move, so _position always holds the latest computed point when
        /// Sampler reads it.
        /// </summary>
        private void ed_PointMonitor(object sender, PointMonitorEventArgs e)
        {
            _position = e.Context.ComputedPoint;
        }

        /// <summary>
        /// Each stage acquires one point with a rubber band from the previous point, honouring
        /// ortho mode. The method always returns OK, so WorldDraw reruns after every sample even if
        /// the point did not move.
        /// </summary>
        protected override SamplerStatus Sampler(JigPrompts prompts)
        {

            switch (p_curinput)
            {
                case 0:
                    JigPromptPointOptions jp2 = new JigPromptPointOptions(MainClass.lang.NodalSecantLeader.PickPoint2);
                    jp2.BasePoint = pnt1;
                    jp2.UseBasePoint = true;
                    jp2.UserInputControls = UserInputControls.GovernedByOrthoMode;
                    var pr2 = prompts.AcquirePoint(jp2);
                    // On a cancelled or otherwise failed acquisition the previous pnt2 is kept and
                    // the orientation below is decided from it.
                    if (pr2.Status == PromptStatus.OK)
                    {
                        pnt2 = pr2.Value;
                        pnt22 = _position;
                    }
                    // The orientation switches to Left when the second point lies left of the
                    // first, and back to Right when it does not.
                    if (pnt1.X > pnt2.X)
                    {
                        nsl.Orientation = OrientationSideEnum.Left;
                    }
                    else
                    {
                        nsl.Orientation = OrientationSideEnum.Rigth;
                    }
                    // Copied so the caller can read the decided orientation from the jig as well
                    // as from nsl.
                    side = nsl.Orientation;
                    return SamplerStatus.OK;
                case 1:
                    JigPromptPointOptions jp3 = new JigPromptPointOptions(MainClass.lang.NodalSecantLeader.PickPoint3);
                    // Rubber band now starts at the second point, which fixes the cut.
                    jp3.BasePoint = pnt2;
                    jp3.UseBasePoint = true;
                    jp3.UserInputControls = UserInputControls.GovernedByOrthoMode;
                    var pr3 = prompts.AcquirePoint(jp3);
                    if (pr3.Status == PromptStatus.OK)
                    {
                        pnt3 = pr3.Value;
                        pnt33 = _position;
                    }
                    return SamplerStatus.OK;
            }
            // A stage value other than 0 or 1 acquires nothing and just keeps drawing the current
            // state.
            return SamplerStatus.OK;
        }
        /// <summary>
        /// Builds a two-vertex polyline from pnt1 plus one unit along the cut and updates the
        /// leader for the active stage. It then draws the entities the leader generates from that
        /// polyline. Worked case: pnt1 (0,0), pnt2 (3,4) gives dir (0.6,0.8), vertices (0,0) and
        /// (0.6,0.8), and HatchOffset 5.
        /// </summary>
        protected override bool WorldDraw(Autodesk.AutoCAD.GraphicsInterface.WorldDraw draw)
        {
            if (draw.Geometry != null)
            {
                // Assigned before the early return, so Pline can be an empty polyline when the
                // first two points coincide.
                pline = new Polyline();
                // The leader keeps only the cut start and a unit step towards the second point;
                // the cut length goes to HatchOffset and the leader length to LeaderLen (the model
                // the grips, the drawing and the conversion use).
                if (pnt2.DistanceTo(pnt1) < Tolerance.Global.EqualPoint)
                    return true;
                Vector3d dir = pnt1.GetVectorTo(pnt2).GetNormal();
                pline.AddVertexAt(0, SupportClass.Point3dTo2d(pnt1), 0, 0, 0);
                pline.AddVertexAt(1, SupportClass.Point3dTo2d(pnt1 + dir), 0, 0, 0);
                switch (p_curinput)
                {
                    case 0:
                        // Cut length stored in drawing units, without dividing by the builder
                        // scale.
                        nsl.HatchOffset = pnt1.DistanceTo(pnt2);
                        break;
                    case 1:
                        // The third point counts only along the cut, and the leader must stay
                        // longer than the hatch overhang plus the gap, as in NodalSecantLeaderMoveJig.
                        using (var builder = new NodalSecantLeaderBuilder(nsl, SPDS.NET.Helpers.DatabaseHelper.GetConversionFactor()))
                        {
                            // Projection of the second-to-third vector onto the cut. With dir
                            // (0.6,0.8), pnt2 (3,4) and pnt3 (6,4), len = 3*0.6 + 0*0.8 = 1.8.
                            // LeaderLen becomes 1.8/Scale only if 1.8 exceeds
                            // (HatchOut+OffsetLeader)*Scale; otherwise the previous value stays.
                            double len = pnt2.GetVectorTo(pnt3).DotProduct(dir);
                            if (len > (nsl.HatchOut + nsl.OffsetLeader) * builder.Scale)
                                nsl.LeaderLen = len / builder.Scale;
                        }
                        break;
                }
                List<Entity> _ents = new List<Entity>();
                // The leader generates its pieces from the temporary polyline, so the preview
                // matches what the stored entity will show.
                nsl.GetEntities(pline, out _ents);
                foreach (var _ent in _ents)
                {
                    if (_ent is DBText)
                    {
                        DBText _t = (DBText)_ent;
                        if (_t.TextString != "null")
                        {
                            draw.Geometry.Draw(_t);
                        }
                    }
                    else
                    {
                        draw.Geometry.Draw(_ent);
                    }
                }
            }
            return true;
        }
    }
    /// <summary>
    /// Overrule for drawing entity in CAD
    /// </summary>
    public class NodalSecantLeaderDrawOverruleClass : DrawableOverrule
    {
        /// <summary>
        /// Shared instance, presumably the one registered with the overrule system.
        /// </summary>
        public static NodalSecantLeaderDrawOverruleClass Instance = new NodalSecantLeaderDrawOverruleClass();
        public NodalSecantLeaderDrawOverruleClass()
        {
            // Limits the overrule to objects carrying extended data of this registered
            // application; WorldDraw then checks for the secant-leader key.
            SetXDataFilter(ConstantClass.RegAppName);
        }
        /// <summary>
        /// Replaces the polyline's own graphics with the generated pieces, drawn in the polyline's
        /// color. Returning true marks the drawing as complete for all viewports. Polylines without
        /// readable secant-leader data fall back to base.WorldDraw and draw normally.
        /// </summary>
        public override bool WorldDraw(Drawable _d, Autodesk.AutoCAD.GraphicsInterface.WorldDraw _wd)
        {
            if (_d is Polyline)
            {
                Polyline _pl = _d as Polyline;
                if (XDataClass.IsEntHasXData(_pl, XDataClass.XDataKeyNodalSecantLeader))
                {
                    NodalSecantLeaderClass _ld = new NodalSecantLeaderClass();
                    if (XDataClass.XDataRead(_pl, out _ld))
                    {
                        var _ents = new List<Entity>();
                        _ld.GetEntities(_pl, out _ents);
                        // The current color is saved and restored at the end so later drawing
                        // through the same traits is unaffected.
                        var _col = _wd.SubEntityTraits.TrueColor;
                        _wd.SubEntityTraits.TrueColor = _pl.EntityColor;
                        foreach (var _ent in _ents)
                        {
                            if (_ent is DBText)
                            {
                                DBText _t = (DBText)_ent;
                                if (_t.TextString != "null")
                                {
                                    _t.WorldDraw(_wd);
                                }
                            }
                            else
                            {
                                _ent.WorldDraw(_wd);
                            }
                        }
                        _wd.SubEntityTraits.TrueColor = _col;
                        return true;
                    }
                }
            }
            return base.WorldDraw(_d, _wd);
        }

        /// <summary>
        /// Form called by BaseDrawOverrule: draws the leader rebuilt from its data, or, while it is
        /// dragged, from the data being edited, so the preview follows the change.
        /// </summary>
        public static void ViewportDraw(Drawable _d, ViewportDraw _vd)
        {
            // Only a polyline that is open for read can be rebuilt; anything else draws nothing
            // here.
            if (!(_d is Polyline _pl) || !_pl.IsReadEnabled)
                return;
            var _ld = _vd.IsDragging ? BaseDrawOverrule.DraggingEntity as NodalSecantLeaderClass : null;
            // If the dragging entity is not a NodalSecantLeaderClass, the cast yields null and the
            // stored extended data is read by id instead.
            if (_ld == null && !XDataClass.XDataRead(_pl.Id, out _ld))
                return;
            // The builder applies the database conversion factor and is disposed once every piece
            // has been drawn.
            using (var _b = new NodalSecantLeaderBuilder(_ld, SPDS.NET.Helpers.DatabaseHelper.GetConversionFactor()))
            {
                foreach (var _ent in _b.GetEntities(_pl))
                {
                    if (!(_ent is DBText _t) || _t.TextString != "null")
                        _vd.Geometry.Draw(_ent);
                }
            }
        }
    }
    /// <summary>
    /// Overrule for explosion action
    /// </summary>
    public class NodalSecantLeaderTransformOverruleClass : TransformOverrule
    {
        /// <summary>
        /// Each generated piece is given the polyline's color and layer and handed to EXPLODE,
        /// replacing the polyline's own segments. The command name is compared as the exact string
        /// "EXPLODE".
        /// </summary>
        public override void Explode(Entity _ent, DBObjectCollection _ents)
        {
            Document doc = Application.DocumentManager.MdiActiveDocument;
            // The leader is broken into its pieces only while the EXPLODE command itself is
            // active. Any other caller, or a polyline without leader data, gets the normal explode.
            if (doc.CommandInProgress == "EXPLODE")
                if (_ent is Polyline)
                {
                    var _pl = _ent as Polyline;
                    var _ld = new NodalSecantLeaderClass();
                    if (XDataClass.IsEntHasXData(_pl, XDataClass.XDataKeyNodalSecantLeader) &&
                        XDataClass.XDataRead(_pl, out _ld))
                    {
                        var _lst = new List<Entity>();
                        _ld.GetEntities(_pl, out _lst);
                        foreach (var _lent in _lst)
                        {
                            // Without this the pieces would keep the builder's defaults rather
                            // than matching the exploded leader.
                            _lent.Color = _ent.Color;
                            _lent.Layer = _ent.Layer;
                            if (_lent is DBText)
                            {
                                var _t = (DBText)_lent;
                                if (_t.TextString != "null")
                                {
                                    _ents.Add(_lent);
                                }
                            }
                            else
                            {
                                _ents.Add(_lent);
                            }
                        }
                        // Returning here keeps base.Explode from also adding the polyline's plain
                        // segments.
                        return;
                    }
                }
            base.Explode(_ent, _ents);
        }
        /// <summary>
        /// Shared instance, presumably the one registered as the transform overrule.
        /// </summary>
        public static NodalSecantLeaderTransformOverruleClass Instance = new NodalSecantLeaderTransformOverruleClass();
    }
}
