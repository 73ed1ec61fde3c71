// Stand-in for AutoCAD's database entities: Hatch (+HatchLoop), Region, RasterImage/Wipeout, MLeader and the
// dimensions (Dimension, AlignedDimension, Point3AngularDimension).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Autodesk.AutoCAD.Geometry;
using Autodesk.AutoCAD.Runtime;

namespace Autodesk.AutoCAD.DatabaseServices
{
    public class HatchLoop : DisposableWrapper
    {
        internal HatchLoopTypes Type; internal BulgeVertexCollection Verts = new BulgeVertexCollection();
        internal HatchLoop() { }
        public virtual BulgeVertexCollection Polyline => Verts;
    }

    /// <summary>A hatch: boundary loops of 2d vertices with bulges in the plane of Normal (at an elevation) and a pattern.</summary>
    public class Hatch : Entity
    {
        internal List<HatchLoop> Loops = new List<HatchLoop>();
        HatchPatternType patType = HatchPatternType.PreDefined; string patName = "SOLID"; double scale = 1, angle, elevation; Vector3d normal = Vector3d.ZAxis;
        public Hatch() { }
        public virtual void SetHatchPattern(HatchPatternType patType, string patName) { this.patType = patType; this.patName = patName ?? ""; }
        public virtual void AppendLoop(HatchLoopTypes loopType, Point2dCollection vertices, DoubleCollection bulges)
        {
            var l = new HatchLoop { Type = loopType }; var i = 0;
            foreach (Point2d p in vertices) { l.Verts.Items.Add(new BulgeVertex(p, bulges != null && i < bulges.Count ? bulges[i] : 0)); i++; }
            Loops.Add(l);
        }
        public virtual HatchLoop GetLoopAt(int loopIndex) => Loops[loopIndex];
        public virtual double PatternScale { get => scale; set => scale = value; }
        public virtual double PatternAngle { get => angle; set => angle = value; }
        public virtual Vector3d Normal { get => normal; set => normal = G.Unit(value); }
        internal override Vector3d PlaneNormal => normal;
        Point3d W(Point2d p) => G.FromOcs(normal, p.X, p.Y, elevation);
        internal override IEnumerable<Seg> Segs()
        {
            foreach (var l in Loops)
            {
                var v = l.Verts.Items; var n = v.Count;
                // a closed loop may repeat its first vertex at the end
                if (n > 1 && v[0].Vertex == v[n - 1].Vertex) n--;
                for (var i = 0; i < n && n > 1; i++) yield return Seg.Bulge(W(v[i].Vertex), W(v[(i + 1) % n].Vertex), v[i].Bulge, normal);
            }
        }
        protected internal override void SubTransformBy(Matrix3d m)
        {
            var x = G.TV(m, G.OcsX(normal)); var y = G.TV(m, G.OcsY(normal)); var nn = G.Unit(G.TV(m, normal));
            var flip = G.Dot(G.Cross(x, y), nn) < 0;
            var pts = Loops.Select(l => l.Verts.Items.Select(b => W(b.Vertex).TransformBy(m)).ToList()).ToList();
            var d = G.TV(m, G.OcsX(normal) * Math.Cos(angle) + G.OcsY(normal) * Math.Sin(angle));
            scale *= x.Length; normal = nn; angle = G.AngleIn(normal, d);
            if (pts.Count > 0 && pts[0].Count > 0) elevation = G.ToOcs(normal, pts[0][0]).Z;
            for (var k = 0; k < Loops.Count; k++)
                for (var i = 0; i < pts[k].Count; i++)
                {
                    var b = Loops[k].Verts.Items[i]; var o = G.ToOcs(normal, pts[k][i]);
                    b.Vertex = new Point2d(o.X, o.Y); if (flip) b.Bulge = -b.Bulge;
                }
        }
        protected internal override void SubExplode(DBObjectCollection set)
        {
            foreach (var s in Segs())
            {
                // Explode turns the boundary edges into lines and arc polylines in this stub,
                // while AutoCAD explodes a hatch into the lines of its pattern.
                var c = s.IsArc ? (Entity)Curve.PiecesToPolyline(new List<Seg> { s }, normal) : new Line(s.Start, s.End);
                c.SetPropertiesFrom(this); set.Add(c);
            }
        }
        internal override void Io(Rec r)
        {
            base.Io(r); r.X("pattype", ref patType); r.X("pattern", ref patName); r.X("scale", ref scale); r.X("angle", ref angle);
            r.X("elevation", ref elevation); r.X("normal", ref normal);
            var n = Loops.Count; r.X("loops", ref n);
            if (r.Reading) Loops = Enumerable.Range(0, n).Select(_ => new HatchLoop()).ToList();
            for (var k = 0; k < n; k++)
            {
                var l = Loops[k]; var flat = l.Verts.Items.SelectMany(b => new[] { b.Vertex.X, b.Vertex.Y, b.Bulge }).ToArray();
                r.X("loop" + k + ".type", ref l.Type); r.X("loop" + k, ref flat);
                if (r.Reading) { l.Verts.Items.Clear(); for (var i = 0; i + 2 < flat.Length; i += 3) l.Verts.Items.Add(new BulgeVertex(new Point2d(flat[i], flat[i + 1]), flat[i + 2])); }
            }
        }
    }

    /// <summary>A region, kept as its boundary loops (closed polylines) in the plane of its normal.</summary>
    public class Region : Entity
    {
        internal List<Polyline> Loops = new List<Polyline>();
        public Region() { }
        public virtual Vector3d Normal => Loops.Count > 0 ? Loops[0].Normal : Vector3d.ZAxis;
        internal override Vector3d PlaneNormal => Normal;
        internal override IEnumerable<Seg> Segs() => Loops.SelectMany(l => l.Segs());
        protected internal override void SubTransformBy(Matrix3d m) { foreach (var l in Loops) l.SubTransformBy(m); }
        /// <summary>The boundary pieces as lines and arcs.</summary>
        protected internal override void SubExplode(DBObjectCollection set) { foreach (var l in Loops) { var tmp = new DBObjectCollection(); l.SubExplode(tmp); foreach (Entity e in tmp) { e.SetPropertiesFrom(this); set.Add(e); } } }
        internal override void Io(Rec r)
        {
            base.Io(r); var n = Loops.Count; r.X("loops", ref n);
            if (r.Reading) Loops = Enumerable.Range(0, n).Select(_ => new Polyline()).ToList();
            for (var k = 0; k < n; k++) { var sub = Sub(r, "loop" + k + "."); Loops[k].IoShape(sub); Back(r, sub, "loop" + k + "."); }
        }
        /// <summary>A nested bag for a part of an entity, with its keys prefixed in the parent.</summary>
        internal static Rec Sub(Rec r, string prefix)
        {
            var s = new Rec { Reading = r.Reading, Db = r.Db };
            if (r.Reading) foreach (var kv in r.V.Where(kv => kv.Key.StartsWith(prefix))) s.V[kv.Key.Substring(prefix.Length)] = kv.Value;
            return s;
        }
        internal static void Back(Rec r, Rec s, string prefix) { if (!r.Reading) foreach (var kv in s.V) r.V[prefix + kv.Key] = kv.Value; }
    }

    /// <summary>An image placed by its orientation (origin, width vector, height vector) with a clip boundary in image units (0..1).</summary>
    public class RasterImage : Entity
    {
        Point3d o; Vector3d u = Vector3d.XAxis, v = Vector3d.YAxis;
        internal double[] Clip = { 0, 0, 1, 0, 1, 1, 0, 1 };
        public RasterImage() { }
        /// <summary>Origin and plane of the image; a new plane turns the image by the smallest rotation onto it.</summary>
        public virtual CoordinateSystem3d Orientation
        {
            get => new CoordinateSystem3d(o, u, v);
            set
            {
                // Only the new origin and Zaxis are used here: the image keeps its own width and
                // height vectors and just turns onto the new plane. AutoCAD instead sets the
                // image's size and direction from the Xaxis and Yaxis it is given.
                o = value.Origin; var n0 = G.Unit(G.Cross(u, v)); var n1 = G.Unit(value.Zaxis); var ax = G.Cross(n0, n1);
                var sin = ax.Length; var cos = G.Dot(n0, n1); if (sin < 1e-12 && cos > 0) return;
                ax = sin < 1e-12 ? G.Unit(u) : ax / sin; var ang = Math.Atan2(sin, cos);
                Vector3d Rot(Vector3d w) => w * Math.Cos(ang) + G.Cross(ax, w) * Math.Sin(ang) + ax * (G.Dot(ax, w) * (1 - Math.Cos(ang)));
                u = Rot(u); v = Rot(v);
            }
        }
        internal override Vector3d PlaneNormal => G.Unit(G.Cross(u, v));
        Point3d W(int i) => o + u * Clip[2 * i] + v * Clip[2 * i + 1];
        internal override IEnumerable<Seg> Segs() { var n = Clip.Length / 2; for (var i = 0; i < n; i++) yield return Seg.Line(W(i), W((i + 1) % n), 1); }
        protected internal override void SubTransformBy(Matrix3d m) { var a = (o + u).TransformBy(m); var b = (o + v).TransformBy(m); o = o.TransformBy(m); u = a - o; v = b - o; }
        protected internal override void SubExplode(DBObjectCollection set) { foreach (var s in Segs()) { var l = new Line(s.Start, s.End); l.SetPropertiesFrom(this); set.Add(l); } }
        internal override void Io(Rec r) { base.Io(r); r.X("origin", ref o); r.X("u", ref u); r.X("v", ref v); r.X("clip", ref Clip); }
    }

    /// <summary>A wipeout: an image that masks what lies under its boundary.</summary>
    public class Wipeout : RasterImage
    {
        public Wipeout() { }
    }

    /// <summary>A multileader: leaders (clusters) of leader lines with their vertices, and an MText or block content.</summary>
    public class MLeader : Entity
    {
        internal sealed class LeaderLine { internal int Leader; internal List<Point3d> Pts = new List<Point3d>(); }
        internal SortedDictionary<int, LeaderLine> Lines = new SortedDictionary<int, LeaderLine>();
        internal List<int> Leaders = new List<int>();
        internal MText Text; internal ObjectId Block; internal string BlockName; internal Point3d BlockPosition;
        public MLeader() { }
        public virtual ArrayList GetLeaderIndexes() => new ArrayList(Leaders);
        public virtual ArrayList GetLeaderLineIndexes(int leaderIndex) => new ArrayList(Lines.Where(l => l.Value.Leader == leaderIndex).Select(l => l.Key).ToList());
        /// <summary>
        /// A missing leader line throws ArgumentOutOfRangeException in this stub, while AutoCAD
        /// raises its own runtime exception with eInvalidIndex.
        /// </summary>
        public virtual Point3d GetFirstVertex(int leaderLineIndex) => Lines.TryGetValue(leaderLineIndex, out var l) && l.Pts.Count > 0 ? l.Pts[0] : throw new ArgumentOutOfRangeException(nameof(leaderLineIndex), "eInvalidIndex: no leader line " + leaderLineIndex);
        public virtual int AddLeader() { var i = Leaders.Count == 0 ? 0 : Leaders.Max() + 1; Leaders.Add(i); return i; }
        public virtual int AddLeaderLine(int leaderIndex) => AddLeaderLine(leaderIndex, new Point3d[0]);
        public virtual void AddFirstVertex(int leaderLineIndex, Point3d point) => LineAt(leaderLineIndex).Pts.Insert(0, point);
        public virtual void AddLastVertex(int leaderLineIndex, Point3d point) => LineAt(leaderLineIndex).Pts.Add(point);
        LeaderLine LineAt(int i) => Lines.TryGetValue(i, out var l) ? l : throw new ArgumentOutOfRangeException(nameof(i), "eInvalidIndex: no leader line " + i);
        public virtual MText MText { get => Text; set => Text = value; }
        /// <summary>Adds a leader line to a leader (created when new) and returns its index.</summary>
        public int AddLeaderLine(int leader, IEnumerable<Point3d> pts)
        {
            if (!Leaders.Contains(leader)) Leaders.Add(leader);
            var i = Lines.Count == 0 ? 0 : Lines.Keys.Max() + 1;
            Lines[i] = new LeaderLine { Leader = leader, Pts = pts.ToList() };
            return i;
        }
        internal override IEnumerable<Seg> Segs()
        {
            foreach (var l in Lines.Values) for (var i = 0; i + 1 < l.Pts.Count; i++) yield return Seg.Line(l.Pts[i], l.Pts[i + 1], 1);
            if (Text != null) foreach (var s in Text.Segs()) yield return s;
        }
        protected internal override void SubTransformBy(Matrix3d m)
        {
            foreach (var l in Lines.Values) l.Pts = l.Pts.Select(p => p.TransformBy(m)).ToList();
            Text?.SubTransformBy(m); BlockPosition = BlockPosition.TransformBy(m);
        }
        protected internal override void SubExplode(DBObjectCollection set)
        {
            foreach (var l in Lines.Values)
            {
                var pl = new Polyline();
                for (var i = 0; i < l.Pts.Count; i++) pl.AddVertexAt(i, new Point2d(l.Pts[i].X, l.Pts[i].Y), 0, 0, 0);
                if (l.Pts.Count > 0) pl.Elevation = l.Pts[0].Z;
                pl.SetPropertiesFrom(this); set.Add(pl);
            }
            if (Text != null) { var t = (MText)Text.Clone(); t.SetPropertiesFrom(this); set.Add(t); }
            if (!Block.IsNull) { var b = new BlockReference(BlockPosition, Block); b.SetPropertiesFrom(this); set.Add(b); }
        }
        internal override void Io(Rec r)
        {
            base.Io(r);
            var keys = Lines.Keys.Select(k => (double)k).ToArray(); r.X("lines", ref keys);
            if (r.Reading) Lines.Clear();
            foreach (var k in keys.Select(x => (int)x))
            {
                var l = r.Reading ? new LeaderLine() : Lines[k]; var pts = l.Pts.SelectMany(p => new[] { p.X, p.Y, p.Z }).ToArray();
                r.X("line" + k + ".leader", ref l.Leader); r.X("line" + k, ref pts);
                if (r.Reading) { l.Pts = Enumerable.Range(0, pts.Length / 3).Select(i => new Point3d(pts[3 * i], pts[3 * i + 1], pts[3 * i + 2])).ToList(); Lines[k] = l; }
            }
            var ls = Leaders.Select(x => (double)x).ToArray(); r.X("leaders", ref ls); if (r.Reading) Leaders = ls.Select(x => (int)x).ToList();
            var hasText = Text != null; r.X("hastext", ref hasText);
            if (hasText) { if (r.Reading) Text = new MText(); var sub = Region.Sub(r, "text."); Text.Io(sub); Region.Back(r, sub, "text."); }
            r.Id("block", ref Block, ref BlockName, db => db.BlockTableId); r.X("blockposition", ref BlockPosition);
        }
    }

    /// <summary>A dimension; the Dim* values are the style's unless overridden on the dimension.</summary>
    public abstract class Dimension : Entity
    {
        ObjectId style; string styleName = "Standard"; bool dynamic; readonly Dictionary<string, double> ov = new Dictionary<string, double>();
        public virtual ObjectId DimensionStyle { get => style.IsNull ? Tables.Find(Database, db => db.DimStyleTableId, styleName) : style; set { style = value; styleName = Tables.Name(value) ?? styleName; } }
        public abstract double Measurement { get; }
        public virtual bool DynamicDimension { get => dynamic; set => dynamic = value; }
        double Get(string name, Func<DimStyleTableRecord, double> fromStyle, double def)
        {
            if (ov.TryGetValue(name, out var v)) return v;
            var id = DimensionStyle; if (id.IsNull || id.Database == null) return def;
            using (var tr = id.Database.TransactionManager.StartOpenCloseTransaction()) { var s = tr.GetObject(id, OpenMode.ForRead) as DimStyleTableRecord; tr.Commit(); return s == null ? def : fromStyle(s); }
        }
        public virtual double Dimasz { get => Get("Dimasz", s => s.Dimasz, 0.18); set => ov["Dimasz"] = value; }
        public virtual double Dimtxt { get => Get("Dimtxt", s => s.Dimtxt, 0.18); set => ov["Dimtxt"] = value; }
        public virtual double Dimexe { get => Get("Dimexe", s => s.Dimexe, 0.18); set => ov["Dimexe"] = value; }
        public virtual double Dimexo { get => Get("Dimexo", s => s.Dimexo, 0.0625); set => ov["Dimexo"] = value; }
        public virtual double Dimgap { get => Get("Dimgap", s => s.Dimgap, 0.09); set => ov["Dimgap"] = value; }
        public virtual bool Dimtih { get => Get("Dimtih", s => s.Dimtih ? 1 : 0, 1) != 0; set => ov["Dimtih"] = value ? 1 : 0; }
        public virtual int Dimtad { get => (int)Get("Dimtad", s => s.Dimtad, 0); set => ov["Dimtad"] = value; }
        public virtual int Dimdec { get => (int)Get("Dimdec", s => s.Dimdec, 4); set => ov["Dimdec"] = value; }
        public virtual double Dimaltf { get => Get("Dimaltf", s => s.Dimaltf, 25.4); set => ov["Dimaltf"] = value; }
        public virtual double Dimcen { get => Get("Dimcen", s => s.Dimcen, 0.09); set => ov["Dimcen"] = value; }
        public virtual double Dimdle { get => Get("Dimdle", s => s.Dimdle, 0); set => ov["Dimdle"] = value; }
        public virtual double Dimdli { get => Get("Dimdli", s => s.Dimdli, 0.38); set => ov["Dimdli"] = value; }
        public virtual double Dimjogang { get => Get("Dimjogang", s => s.Dimjogang, Math.PI / 4); set => ov["Dimjogang"] = value; }
        public virtual int Dimjust { get => (int)Get("Dimjust", s => s.Dimjust, 0); set => ov["Dimjust"] = value; }
        /// <summary>The dimension's lines in world coordinates, and where its text goes.</summary>
        internal abstract IEnumerable<Seg> Lines();
        internal abstract Point3d TextPoint { get; }
        internal abstract void Move(Matrix3d m);
        internal override IEnumerable<Seg> Segs() => Lines();
        internal override IEnumerable<Point3d> BoundPoints() => base.BoundPoints().Concat(new[] { TextPoint });
        protected internal override void SubTransformBy(Matrix3d m) => Move(m);
        protected internal override void SubExplode(DBObjectCollection set)
        {
            // Explode gives only the dimension and extension lines plus one MText here; AutoCAD
            // also produces the arrowheads.
            foreach (var s in Lines()) { var l = new Line(s.Start, s.End); l.SetPropertiesFrom(this); set.Add(l); }
            // The text is the bare Measurement with Dimdec decimals in invariant format, so unit
            // settings, prefixes and suffixes are ignored. An angular dimension therefore shows
            // radians here, while AutoCAD shows degrees by default.
            var t = new MText { Contents = Measurement.ToString("F" + Math.Max(0, Dimdec), System.Globalization.CultureInfo.InvariantCulture), Location = TextPoint, TextHeight = Dimtxt, Attachment = (AttachmentPoint)8 };
            t.SetPropertiesFrom(this); set.Add(t);
        }
        internal override void Io(Rec r)
        {
            base.Io(r); r.Id("dimstyle", ref style, ref styleName, db => db.DimStyleTableId); r.X("dynamic", ref dynamic);
            var keys = ov.Keys.ToArray(); r.X("overrides", ref keys);
            foreach (var k in keys) { var v = ov.TryGetValue(k, out var x) ? x : 0; r.X("dim." + k, ref v); ov[k] = v; }
        }
    }

    public class AlignedDimension : Dimension
    {
        Point3d p1, p2, dl;
        public AlignedDimension() { }
        public virtual Point3d XLine1Point { get => p1; set => p1 = value; }
        public virtual Point3d XLine2Point { get => p2; set => p2 = value; }
        public virtual Point3d DimLinePoint { get => dl; set => dl = value; }
        public override double Measurement => p1.DistanceTo(p2);
        Vector3d Off { get { var d = G.Unit(p2 - p1); var w = dl - p1; return w - d * G.Dot(w, d); } }
        internal override Point3d TextPoint => G.Mid(p1, p2) + Off;
        internal override IEnumerable<Seg> Lines()
        {
            var o = Off; var u = G.Unit(o); var ext = u * Dimexe; var gap = u * Dimexo;
            yield return Seg.Line(p1 + o, p2 + o, 1);
            if (o.Length > Dimexo) { yield return Seg.Line(p1 + gap, p1 + o + ext, 1); yield return Seg.Line(p2 + gap, p2 + o + ext, 1); }
        }
        internal override void Move(Matrix3d m) { p1 = p1.TransformBy(m); p2 = p2.TransformBy(m); dl = dl.TransformBy(m); }
        internal override void Io(Rec r) { base.Io(r); r.X("xline1", ref p1); r.X("xline2", ref p2); r.X("dimline", ref dl); }
    }

    public class Point3AngularDimension : Dimension
    {
        Point3d c, p1, p2, arc;
        public Point3AngularDimension() { }
        public virtual Point3d CenterPoint { get => c; set => c = value; }
        public virtual Point3d XLine1Point { get => p1; set => p1 = value; }
        public virtual Point3d XLine2Point { get => p2; set => p2 = value; }
        public virtual Point3d ArcPoint { get => arc; set => arc = value; }
        /// <summary>The dimension arc from the first to the second extension line, on the side of ArcPoint.</summary>
        Seg ArcSeg
        {
            get
            {
                var n = G.Cross(p1 - c, p2 - c); n = n.Length < 1e-12 ? Vector3d.ZAxis : G.Unit(n);
                var r = arc.DistanceTo(c); var a1 = G.AngleIn(n, p1 - c); var a2 = G.AngleIn(n, p2 - c); var am = G.AngleIn(n, arc - c);
                var sw = G.Norm(a2 - a1); if (G.Norm(am - a1) > sw + 1e-12) sw -= 2 * Math.PI; // the arc point lies on the other side
                return Seg.Arc(c, n, r, a1, sw, 1);
            }
        }
        public override double Measurement => Math.Abs(ArcSeg.Sw);
        internal override Point3d TextPoint => ArcSeg.At(0.5);
        internal override IEnumerable<Seg> Lines()
        {
            var a = ArcSeg; yield return a;
            foreach (var p in new[] { p1, p2 })
            {
                var u = G.Unit(p - c); var r = a.R; var rp = p.DistanceTo(c);
                if (Math.Abs(r - rp) > Dimexo) yield return Seg.Line(c + u * (rp + Math.Sign(r - rp) * Dimexo), c + u * (r + Math.Sign(r - rp) * Dimexe), 1);
            }
        }
        internal override void Move(Matrix3d m) { c = c.TransformBy(m); p1 = p1.TransformBy(m); p2 = p2.TransformBy(m); arc = arc.TransformBy(m); }
        internal override void Io(Rec r) { base.Io(r); r.X("center", ref c); r.X("xline1", ref p1); r.X("xline2", ref p2); r.X("arcpoint", ref arc); }
    }
}
