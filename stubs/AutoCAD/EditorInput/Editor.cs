// Stand-in for AutoCAD's Autodesk.AutoCAD.EditorInput.Editor: prompts answered from the host's input lines (point
// "x,y[,z]", number, keyword, entity as hex handle with optional pick point, selection as handles, "" = Enter,
// ESC = cancel), selections with DXF filters, jigs, boundary tracing, messages, UCS and view calls.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text.RegularExpressions;
using Autodesk.AutoCAD.ApplicationServices;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Geometry;
using Autodesk.AutoCAD.GraphicsInterface;
using Autodesk.AutoCAD.Runtime;

namespace Autodesk.AutoCAD.EditorInput
{
    /// <summary>
    /// Answers editor prompts from lines read through HostIO rather than from an interactive
    /// drawing window. Ask is the shared loop: it reads a line, or the hover text during a jig's
    /// first sample, matches keywords before parsing, and repeats until a result comes out. The
    /// point, number, keyword and entity prompts and the jig acquire methods all build on Ask, and
    /// parsed points move the cursor and raise PointMonitor. Selections resolve hexadecimal handles
    /// and are checked by Filter. Drag samples the jig once at the last cursor point, then again
    /// with the next typed input.
    /// </summary>
    public sealed class Editor : DisposableWrapper
    {
        readonly Document doc;
        ObjectId[] implied = new ObjectId[0];
        // The cursor lies where the last point was entered; while hover is set, a jig's prompt is answered by it.
        Point3d cursor;
        string hover;
        static readonly CultureInfo inv = CultureInfo.InvariantCulture;

        internal Editor(Document doc) { this.doc = doc; CurrentUserCoordinateSystem = Matrix3d.Displacement(new Vector3d(0, 0, 0)); }

        Database Db => doc.Database;
        /// <summary>
        /// A plain stored matrix that starts at identity, and setting it changes nothing else here;
        /// in AutoCAD this property reads and sets the current viewport's UCS.
        /// </summary>
        public Matrix3d CurrentUserCoordinateSystem { get; set; }
        public event PointMonitorEventHandler PointMonitor;

        /// <summary>
        /// Leading and trailing line breaks are trimmed and a line end is always added, unlike
        /// AutoCAD, which writes the message exactly as given, so text without a newline continues
        /// the current line.
        /// </summary>
        public void WriteMessage(string message) => HostIO.Out.WriteLine((message ?? "").Trim('\n', '\r'));
        /// <summary>
        /// Only pumps Windows messages; AutoCAD redraws the drawing display.
        /// </summary>
        public void UpdateScreen() => System.Windows.Forms.Application.DoEvents();

        /// <summary>Redraws the entities of the current space through their draw overrules.</summary>
        public void Regen()
        {
            var lines = new List<string>();
            using (var tr = Db.TransactionManager.StartOpenCloseTransaction())
                foreach (ObjectId id in (BlockTableRecord)tr.GetObject(Db.CurrentSpaceId, OpenMode.ForRead))
                    if (tr.GetObject(id, OpenMode.ForRead) is Entity e) lines.AddRange(DrawRecorder.Record(e));
            // Nothing is displayed: each entity's draw output is stored in HostIO.LastRegen,
            // whereas AutoCAD regenerates the drawing on screen.
            HostIO.LastRegen = lines;
        }

        // ---- viewports and view ----
        short Cvport => Convert.ToInt16(Application.GetSystemVariable("CVPORT"));
        bool InLayout => Convert.ToInt32(Application.GetSystemVariable("TILEMODE")) == 0;
        /// <summary>
        /// Gives Null unless CVPORT is 1, unlike AutoCAD, which returns the id of whichever
        /// viewport is current.
        /// </summary>
        public ObjectId CurrentViewportObjectId => Cvport == 1 ? Db.PaperSpaceVportId : ObjectId.Null;
        public void SwitchToModelSpace() { if (InLayout) Application.SetSystemVariable("CVPORT", (short)2); }
        public void SwitchToPaperSpace()
        {
            if (!InLayout) throw new Runtime.Exception(ErrorStatus.NotInPaperspace, "the model tab is current");
            Application.SetSystemVariable("CVPORT", (short)1);
        }
        /// <summary>Screen point of a world point in the given (current) viewport: the view window spans the screen's pixels, y downwards.</summary>
        public System.Windows.Point PointToScreen(Point3d pt, int viewportNumber)
        {
            if (viewportNumber != Cvport) throw new Runtime.Exception(ErrorStatus.InvalidInput, "viewport " + viewportNumber + " is not current");
            double px = Internal.DisplaySettings.ScreenPixels, s = px / Internal.DisplaySettings.ViewWidth; var c = Internal.DisplaySettings.ViewCenter;
            return new System.Windows.Point(px / 2 + (pt.X - c.X) * s, px / 2 - (pt.Y - c.Y) * s);
        }
        public EditorUserInteraction StartUserInteraction(System.Windows.Forms.Control modalForm) => new EditorUserInteraction(modalForm);

        // ---- input parsing ----
        static bool TryNumber(string s, out double v) => double.TryParse(s, NumberStyles.Float, inv, out v);

        internal static bool TryPoint(string s, out Point3d p, double defaultZ)
        {
            p = new Point3d(0, 0, 0);
            var parts = s.Split(',');
            if (parts.Length < 2 || parts.Length > 3) return false;
            var v = new double[3]; v[2] = defaultZ;
            for (int i = 0; i < parts.Length; i++) if (!TryNumber(parts[i].Trim(), out v[i])) return false;
            p = new Point3d(v[0], v[1], v[2]);
            return true;
        }

        /// <summary>One prompt round: ESC/end -> Cancel, "" -> None (or asks again), keyword -> Keyword, else parse().</summary>
        T Ask<T>(PromptOptions o, bool allowNone, Func<PromptStatus, string, T> make, Func<string, T> parse, string again) where T : PromptResult
        {
            while (true)
            {
                var line = hover ?? HostIO.Ask(o.Text);
                if (line == null) return make(PromptStatus.Cancel, null);
                if (line.Length == 0) { if (allowNone) return make(PromptStatus.None, ""); if (again.Length > 0) HostIO.Out.WriteLine(again); continue; }
                var kw = o.Keywords.Match(line);
                if (kw != null) return make(PromptStatus.Keyword, kw);
                var r = parse(line);
                if (r != null || hover != null) return r ?? make(PromptStatus.None, "");
                if (again.Length > 0) HostIO.Out.WriteLine(again);
            }
        }

        void Monitor(Point3d wcs) { cursor = wcs; PointMonitor?.Invoke(this, new PointMonitorEventArgs(new InputPointContext(wcs))); }

        PromptPointResult PointPrompt(PromptPointOptions o)
            => Ask(o, o.AllowNone, (s, k) => new PromptPointResult(s, k, o.BasePoint),
                l => TryPoint(l, out var p, o.UseBasePoint ? o.BasePoint.Z : 0) ? Monitored(new PromptPointResult(PromptStatus.OK, l, p), p.TransformBy(CurrentUserCoordinateSystem)) : null,
                "Point or option keyword required.");

        T Monitored<T>(T r, Point3d wcs) { Monitor(wcs); return r; }

        /// <summary>A point in the current UCS.</summary>
        public PromptPointResult GetPoint(PromptPointOptions options) => PointPrompt(options);
        /// <summary>The opposite corner of a rectangle from the base point, in the current UCS.</summary>
        public PromptPointResult GetCorner(PromptPointOptions options) => PointPrompt(options);

        public PromptDoubleResult GetDouble(PromptDoubleOptions o)
            => Ask(o, o.AllowNone, (s, k) => new PromptDoubleResult(s, k, 0), l =>
            {
                string why = !TryNumber(l, out var v) ? "Requires numeric value." : !o.AllowNegative && v < 0 ? "Value must be positive." : !o.AllowZero && v == 0 ? "Value must be nonzero." : null;
                if (why == null) return new PromptDoubleResult(PromptStatus.OK, l, v);
                HostIO.Out.WriteLine(why);
                return null;
            }, "");

        /// <summary>One of the keywords (status OK); Enter takes the default keyword, else gives None when allowed.</summary>
        public PromptResult GetKeywords(PromptKeywordOptions o)
            => Ask(o, o.AllowNone || o.Keywords.Default != null, (s, k) => s == PromptStatus.None && o.Keywords.Default != null ? new PromptResult(PromptStatus.OK, o.Keywords.Default)
                : new PromptResult(s == PromptStatus.Keyword ? PromptStatus.OK : s, k), l => null, "Invalid option keyword.");

        // ---- jigs ----
        internal PromptPointResult AcquirePoint(JigPromptPointOptions o)
        {
            var c = o.UserInputControls;
            double z = (c & UserInputControls.UseBasePointElevation) != 0 && o.UseBasePoint ? o.BasePoint.Z : 0;
            return Ask(o, (c & UserInputControls.NullResponseAccepted) != 0, (s, k) => new PromptPointResult(s, k, o.BasePoint),
                l =>
                {
                    if (TryPoint(l, out var p, z))
                    {
                        // Without Accept3dCoordinates a typed z is replaced by the elevation.
                        if ((c & UserInputControls.Accept3dCoordinates) == 0) p = new Point3d(p.X, p.Y, z);
                        var w = p.TransformBy(CurrentUserCoordinateSystem);
                        return Monitored(new PromptPointResult(PromptStatus.OK, l, w), w);
                    }
                    return (c & UserInputControls.AcceptOtherInputString) != 0 ? new PromptPointResult(PromptStatus.Other, l, o.BasePoint) : null;
                }, "Invalid point.");
        }

        /// <summary>A distance or angle (degrees), typed as a number or as a point measured from the base point.</summary>
        internal PromptDoubleResult AcquireNumber(JigPromptGeometryOptions o, double def, bool angle)
        {
            var c = o.UserInputControls;
            return Ask(o, (c & UserInputControls.NullResponseAccepted) != 0, (s, k) => new PromptDoubleResult(s, k, def),
                l =>
                {
                    double v;
                    if (TryNumber(l, out v)) { if (angle) v = v * Math.PI / 180; }
                    else if (o.UseBasePoint && TryPoint(l, out var p, o.BasePoint.Z))
                    {
                        var w = p.TransformBy(CurrentUserCoordinateSystem);
                        Monitor(w);
                        var d = o.BasePoint.GetVectorTo(w);
                        v = angle ? Math.Atan2(d.Y, d.X) : d.Length;
                        if (angle && v < 0) v += 2 * Math.PI;
                    }
                    else return (c & UserInputControls.AcceptOtherInputString) != 0 ? new PromptDoubleResult(PromptStatus.Other, l, def) : null;
                    if ((c & UserInputControls.NoNegativeResponseAccepted) != 0 && v < 0) return null;
                    if ((c & UserInputControls.NoZeroResponseAccepted) != 0 && v == 0) return null;
                    return new PromptDoubleResult(PromptStatus.OK, l, v);
                }, angle ? "Requires valid numeric angle or second point." : "Requires numeric distance or second point.");
        }

        /// <summary>Samples the jig at the cursor and shows it (WorldDraw), then samples it with the next input, shows it, and returns the accepted input.</summary>
        public PromptResult Drag(Jig jig)
        {
            var prompts = new EditorJigPrompts(this);
            var c = cursor.TransformBy(CurrentUserCoordinateSystem.Inverse());
            hover = string.Format(inv, "{0:R},{1:R},{2:R}", c.X, c.Y, c.Z);
            try { if (jig.Sample(prompts) != SamplerStatus.Cancel) jig.Update(); }
            finally { hover = null; }
            while (true)
            {
                prompts.Last = null;
                var st = jig.Sample(prompts);
                var r = prompts.Last;
                if (r == null) return new PromptResult(PromptStatus.Error, null);
                // Enter (None) comes back as None even when the sampler gives up on it.
                if (r.Status == PromptStatus.Cancel || st == SamplerStatus.Cancel && r.Status != PromptStatus.None)
                    return r is PromptPointResult pr ? new PromptPointResult(PromptStatus.Cancel, r.StringResult, pr.Value) : r is PromptDoubleResult dr ? new PromptDoubleResult(PromptStatus.Cancel, r.StringResult, dr.Value) : new PromptResult(PromptStatus.Cancel, r.StringResult);
                if (r.Status == PromptStatus.OK) jig.Update();
                return r;
            }
        }

        // ---- entities and selections ----
        bool TryId(string hex, out ObjectId id)
        {
            id = ObjectId.Null;
            return long.TryParse(hex, NumberStyles.HexNumber, inv, out var h) && Db.TryGetObjectId(new Handle(h), out id) && !id.IsNull && !id.IsErased;
        }

        Entity Open(Transaction tr, ObjectId id) => tr.GetObject(id, OpenMode.ForRead) as Entity;

        public PromptEntityResult GetEntity(PromptEntityOptions o)
            => Ask(o, o.AllowNone, (s, k) => new PromptEntityResult(s, k, ObjectId.Null, new Point3d(0, 0, 0)), l =>
            {
                var parts = l.Split(new[] { ' ', '\t' }, 2, StringSplitOptions.RemoveEmptyEntries);
                if (!TryId(parts[0], out var id)) { HostIO.Out.WriteLine("Nothing selected."); return null; }
                using (var tr = Db.TransactionManager.StartOpenCloseTransaction())
                {
                    var e = Open(tr, id);
                    if (e == null || !o.Accepts(e.GetType())) { HostIO.Out.WriteLine(o.RejectMessage.Trim('\n')); return null; }
                    Point3d pick;
                    if (parts.Length > 1) { if (!TryPoint(parts[1].Trim(), out pick, 0)) return null; }
                    else { var x = e.GeometricExtents; pick = new Point3d((x.MinPoint.X + x.MaxPoint.X) / 2, (x.MinPoint.Y + x.MaxPoint.Y) / 2, (x.MinPoint.Z + x.MaxPoint.Z) / 2); }
                    return new PromptEntityResult(PromptStatus.OK, l, id, pick);
                }
            }, "");

        public PromptSelectionResult GetSelection(PromptSelectionOptions options) => GetSelection(options, null);

        public PromptSelectionResult GetSelection(PromptSelectionOptions options, SelectionFilter filter)
        {
            var line = HostIO.Ask(options.Text);
            if (line == null) return new PromptSelectionResult(PromptStatus.Cancel, null);
            var ids = new List<ObjectId>();
            using (var tr = Db.TransactionManager.StartOpenCloseTransaction())
                foreach (var h in line.Split(new[] { ' ', ',', '\t' }, StringSplitOptions.RemoveEmptyEntries))
                {
                    if (!TryId(h, out var id)) { HostIO.Out.WriteLine(h + ": not found."); continue; }
                    if (filter != null && !Filter.Accepts(filter.Value, Open(tr, id), this)) { HostIO.Out.WriteLine(h + " was filtered out."); continue; }
                    if (options.AllowDuplicates || !ids.Contains(id)) ids.Add(id);
                }
            HostIO.Out.WriteLine(ids.Count + " found");
            return ids.Count == 0 ? new PromptSelectionResult(PromptStatus.Error, null) : new PromptSelectionResult(PromptStatus.OK, new IdSelectionSet(ids));
        }

        /// <summary>Every entity of the model space and the layouts that the filter accepts.</summary>
        public PromptSelectionResult SelectAll(SelectionFilter filter)
        {
            var ids = new List<ObjectId>();
            using (var tr = Db.TransactionManager.StartOpenCloseTransaction())
                foreach (ObjectId bid in (BlockTable)tr.GetObject(Db.BlockTableId, OpenMode.ForRead))
                {
                    var btr = (BlockTableRecord)tr.GetObject(bid, OpenMode.ForRead);
                    if (!btr.Name.StartsWith("*Model_Space", StringComparison.OrdinalIgnoreCase) && !btr.Name.StartsWith("*Paper_Space", StringComparison.OrdinalIgnoreCase)) continue;
                    foreach (ObjectId id in btr)
                    {
                        var e = Open(tr, id);
                        if (e != null && !e.IsErased && (filter == null || Filter.Accepts(filter.Value, e, this))) ids.Add(id);
                    }
                }
            return ids.Count == 0 ? new PromptSelectionResult(PromptStatus.Error, null) : new PromptSelectionResult(PromptStatus.OK, new IdSelectionSet(ids));
        }

        public PromptSelectionResult SelectImplied()
            => implied.Length == 0 ? new PromptSelectionResult(PromptStatus.Error, null) : new PromptSelectionResult(PromptStatus.OK, new IdSelectionSet(implied));
        public void SetImpliedSelection(ObjectId[] selectedObjects) => implied = (selectedObjects ?? new ObjectId[0]).ToArray();

        /// <summary>Layout name of an entity's owner, as DXF group 410 gives it.</summary>
        internal string LayoutOf(Entity e)
        {
            using (var tr = Db.TransactionManager.StartOpenCloseTransaction())
            {
                var ms = ((BlockTable)tr.GetObject(Db.BlockTableId, OpenMode.ForRead))[BlockTableRecord.ModelSpace];
                if (e.BlockId == ms) return "Model";
                if (e.BlockId == Db.CurrentSpaceId) return LayoutManager.Current.CurrentLayout;
                return ((BlockTableRecord)tr.GetObject(e.BlockId, OpenMode.ForRead)).Name;
            }
        }

        // ---- boundary ----
        /// <summary>
        /// The closed boundary around the seed point: the smallest closed polyline or circle of the current space that
        /// encloses it, as a new polyline; with detectIslands also the closed curves lying inside that boundary.
        /// </summary>
        public DBObjectCollection TraceBoundary(Point3d seedPoint, bool detectIslands)
        {
            var result = new DBObjectCollection();
            var loops = new List<(Polyline pl, List<Point2d> pts)>();
            using (var tr = Db.TransactionManager.StartOpenCloseTransaction())
                foreach (ObjectId id in (BlockTableRecord)tr.GetObject(Db.CurrentSpaceId, OpenMode.ForRead))
                {
                    var e = Open(tr, id);
                    Polyline pl = null;
                    // Only closed polylines and circles take part in the boundary, unlike AutoCAD,
                    // which also builds boundaries from lines, arcs and other curves that meet.
                    if (e is Polyline p && (p.Closed || p.NumberOfVertices > 2 && p.GetPoint2dAt(0).GetDistanceTo(p.GetPoint2dAt(p.NumberOfVertices - 1)) < 1e-9)) pl = CopyClosed(p);
                    else if (e is Circle c)
                    {
                        pl = new Polyline();
                        pl.AddVertexAt(0, new Point2d(c.Center.X - c.Radius, c.Center.Y), 1, 0, 0);
                        pl.AddVertexAt(1, new Point2d(c.Center.X + c.Radius, c.Center.Y), 1, 0, 0);
                        pl.Closed = true;
                    }
                    if (pl != null) loops.Add((pl, Outline(pl)));
                }
            var seed = new Point2d(seedPoint.X, seedPoint.Y);
            var around = loops.Where(l => Inside(l.pts, seed)).OrderBy(l => Math.Abs(Area(l.pts))).ToList();
            if (around.Count == 0) return result;
            var outer = around[0];
            result.Add(outer.pl);
            if (detectIslands)
                foreach (var l in loops)
                    if (l.pl != outer.pl && !Inside(l.pts, seed) && l.pts.All(q => Inside(outer.pts, q))) result.Add(l.pl);
            return result;
        }

        static Polyline CopyClosed(Polyline p)
        {
            var pl = new Polyline();
            for (int i = 0; i < p.NumberOfVertices; i++) pl.AddVertexAt(i, p.GetPoint2dAt(i), p.GetBulgeAt(i), 0, 0);
            pl.Closed = true;
            return pl;
        }

        /// <summary>The closed outline of a polyline with its arcs split into short chords.</summary>
        static List<Point2d> Outline(Polyline pl)
        {
            var pts = new List<Point2d>();
            int n = pl.NumberOfVertices;
            for (int i = 0; i < n; i++)
            {
                Point2d a = pl.GetPoint2dAt(i), b = pl.GetPoint2dAt((i + 1) % n);
                double bulge = pl.GetBulgeAt(i);
                pts.Add(a);
                if (Math.Abs(bulge) < 1e-12) continue;
                // The arc from a to b with included angle 4*atan(bulge), sampled at 32 steps.
                double th = 4 * Math.Atan(bulge), dx = b.X - a.X, dy = b.Y - a.Y, chord = Math.Sqrt(dx * dx + dy * dy);
                if (chord < 1e-12) continue;
                double r = chord / (2 * Math.Sin(th / 2)), h = r * Math.Cos(th / 2);
                double cx = (a.X + b.X) / 2 - h * dy / chord, cy = (a.Y + b.Y) / 2 + h * dx / chord;
                double a0 = Math.Atan2(a.Y - cy, a.X - cx), rr = Math.Abs(r);
                for (int k = 1; k < 32; k++) pts.Add(new Point2d(cx + rr * Math.Cos(a0 + th * k / 32), cy + rr * Math.Sin(a0 + th * k / 32)));
            }
            return pts;
        }

        static bool Inside(List<Point2d> poly, Point2d p)
        {
            bool inside = false;
            for (int i = 0, j = poly.Count - 1; i < poly.Count; j = i++)
                if ((poly[i].Y > p.Y) != (poly[j].Y > p.Y) && p.X < (poly[j].X - poly[i].X) * (p.Y - poly[i].Y) / (poly[j].Y - poly[i].Y) + poly[i].X) inside = !inside;
            return inside;
        }

        static double Area(List<Point2d> poly)
        {
            double s = 0;
            for (int i = 0, j = poly.Count - 1; i < poly.Count; j = i++) s += (poly[j].X - poly[i].X) * (poly[j].Y + poly[i].Y);
            return s / 2;
        }
    }

    /// <summary>Evaluates a selection filter: DXF 0 (entity type, "A,B" and * wildcards), 8 (layer), 410 (layout),
    /// grouped with -4 "&lt;AND"/"&lt;OR"/"&lt;NOT"/"&lt;XOR" ... "AND&gt;" etc.; the top level is an AND.</summary>
    static class Filter
    {
        internal static bool Accepts(TypedValue[] f, Entity e, Editor ed)
        {
            if (e == null) return false;
            int i = 0;
            var all = Group(f, ref i, e, ed, "AND", null);
            return all;
        }

        static bool Group(TypedValue[] f, ref int i, Entity e, Editor ed, string op, string end)
        {
            var vals = new List<bool>();
            while (i < f.Length)
            {
                var tv = f[i++];
                if (tv.TypeCode == -4)
                {
                    var s = Convert.ToString(tv.Value).Trim().ToUpperInvariant();
                    if (s.StartsWith("<")) { vals.Add(Group(f, ref i, e, ed, s.Substring(1), s.Substring(1) + ">")); continue; }
                    if (s == end) break;
                    // Relational operators under -4, such as "<" or ">=", throw here, while
                    // AutoCAD accepts them with numeric groups.
                    throw new Runtime.Exception(ErrorStatus.InvalidFilter, "unexpected " + s);
                }
                vals.Add(Test(tv, e, ed));
            }
            switch (op)
            {
                case "AND": return vals.All(v => v);
                case "OR": return vals.Any(v => v);
                case "NOT": return !vals.Single();
                case "XOR": return vals.Count(v => v) == 1;
                default: throw new Runtime.Exception(ErrorStatus.InvalidFilter, "unknown operator " + op);
            }
        }

        static bool Test(TypedValue tv, Entity e, Editor ed)
        {
            var v = Convert.ToString(tv.Value);
            switch (tv.TypeCode)
            {
                case 0: return Like(DxfName(e.GetType()), v);
                case 8: return Like(e.Layer, v);
                case 410: return Like(ed.LayoutOf(e), v);
                // Any group code other than 0, 8 and 410 throws here, while AutoCAD filters on
                // many more codes.
                default: throw new Runtime.Exception(ErrorStatus.InvalidFilter, "filter group " + tv.TypeCode + " is not supported");
            }
        }

        static bool Like(string s, string patterns)
            => patterns.Split(',').Any(p => Regex.IsMatch(s ?? "", "^" + Regex.Escape(p.Trim()).Replace("\\*", ".*").Replace("\\?", ".") + "$", RegexOptions.IgnoreCase));

        /// <summary>The DXF name of the nearest concrete stand-in class of the entity's type.</summary>
        static string DxfName(Type t)
        {
            for (var x = t; x != null; x = x.BaseType)
                if (x.Namespace == typeof(Entity).Namespace && !x.IsAbstract) return RXClass.GetClass(x).DxfName;
            return t.Name.ToUpperInvariant();
        }
    }
}
