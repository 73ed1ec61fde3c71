// Stand-in for AutoCAD's database entities: Curve and the simple curves (Line, Circle, Arc, Xline, Spline,
// Polyline2d). A curve is walked as its line/arc pieces; the parameter is the distance on a Line, the angle
// on a Circle/Arc and the vertex index (plus fraction) on polylines.
using System;
using System.Collections.Generic;
using System.Linq;
using Autodesk.AutoCAD.Geometry;

namespace Autodesk.AutoCAD.DatabaseServices
{
    public abstract partial class Curve : Entity
    {
        internal virtual double StartParam => 0;
        internal override bool Extendable => !Closed;
        List<Seg> S => Segs().ToList();

        public virtual Point3d StartPoint { get => S.First().Start; set => throw new InvalidOperationException("eNotApplicable: " + GetType().Name + ".StartPoint is derived"); }
        public virtual Point3d EndPoint { get => S.Last().End; set => throw new InvalidOperationException("eNotApplicable: " + GetType().Name + ".EndPoint is derived"); }
        public virtual bool Closed { get => false; set => throw new InvalidOperationException("eNotApplicable: " + GetType().Name + ".Closed cannot be set"); }
        internal double TotalLength => Segs().Sum(s => s.Len);

        public virtual double Area
        {
            get
            {
                var n = PlaneNormal; double a = 0; var segs = S; if (segs.Count == 0) return 0;
                var o = segs[0].Start;
                foreach (var s in segs)
                {
                    a += G.Dot(G.Cross(s.Start - o, s.End - o), n) / 2;
                    if (s.IsArc) a += Math.Sign(G.Dot(s.N, n)) * s.R * s.R / 2 * (s.Sw - Math.Sin(s.Sw));
                }
                return Math.Abs(a);
            }
        }

        /// <summary>Piece index and local parameter of the point nearest to p.</summary>
        internal (int i, double t, Point3d p) Nearest(Point3d p, bool extend)
        {
            var segs = S; var best = (i: 0, t: 0.0, p: p); var bd = double.MaxValue;
            bool inf = Infinite, ext = extend && Extendable;
            for (var i = 0; i < segs.Count; i++)
            {
                var t = segs[i].Closest(p, inf || ext && i == 0, inf || ext && i == segs.Count - 1);
                var q = segs[i].At(t); var d = q.DistanceTo(p);
                if (d < bd - 1e-12) { bd = d; best = (i, t, q); }
            }
            if (bd == double.MaxValue) throw new InvalidOperationException("eDegenerateGeometry: the curve is empty");
            return best;
        }
        internal double ParamOf(int i, double t) { var segs = S; double p = StartParam; for (var k = 0; k < i; k++) p += segs[k].PLen; return p + t * segs[i].PLen; }
        internal (int i, double t) Locate(double param)
        {
            var segs = S; var p = param - StartParam;
            for (var i = 0; i < segs.Count; i++)
            {
                if (p <= segs[i].PLen + 1e-12 || i == segs.Count - 1) return (i, segs[i].PLen == 0 ? 0 : p / segs[i].PLen);
                p -= segs[i].PLen;
            }
            throw new ArgumentException("eInvalidInput: parameter " + param + " is off the curve");
        }
        internal double DistOf(int i, double t) { var segs = S; double d = 0; for (var k = 0; k < i; k++) d += segs[k].Len; return d + t * segs[i].Len; }

        public virtual Point3d GetClosestPointTo(Point3d givenPoint, bool extend) => Nearest(givenPoint, extend).p;
        public virtual double GetParameterAtPoint(Point3d point) { var n = Nearest(point, false); return ParamOf(n.i, n.t); }
        public virtual double GetDistanceAtParameter(double value) { var l = Locate(value); return DistOf(l.i, l.t); }
        public virtual double GetDistAtPoint(Point3d point) { var n = Nearest(point, false); return DistOf(n.i, n.t); }
        public virtual Point3d GetPointAtDist(double value)
        {
            var segs = S; var total = segs.Sum(s => s.Len);
            if (segs.Count == 0 || value < -1e-8 || value > total + 1e-8 && !Infinite) throw new ArgumentException("eInvalidInput: distance " + value + " is off the curve (length " + total + ")");
            var d = value;
            for (var i = 0; i < segs.Count; i++)
            {
                var l = segs[i].Len;
                if (d <= l || i == segs.Count - 1) return segs[i].At(l == 0 ? 0 : Math.Max(0, d) / l);
                d -= l;
            }
            return segs.Last().End;
        }

        public virtual DBObjectCollection GetOffsetCurves(double offsetDist) { var c = new DBObjectCollection(); foreach (var e in Offset(offsetDist)) { e.SetPropertiesFrom(this); c.Add(e); } return c; }
        internal abstract IEnumerable<Curve> Offset(double d);

        public virtual DBObjectCollection GetSplitCurves(Point3dCollection points)
        {
            var segs = S; var res = new DBObjectCollection();
            var total = segs.Sum(s => s.PLen); var p0 = StartParam; var p1 = p0 + total;
            var ps = new List<double>();
            foreach (Point3d p in points)
            {
                var n = Nearest(p, false); var q = ParamOf(n.i, n.t);
                if (!ps.Any(x => Math.Abs(x - q) < 1e-9)) ps.Add(q);
            }
            ps.Sort();
            var cuts = new List<double>();
            if (Closed)
            {
                if (ps.Count == 0) return res;
                cuts.AddRange(ps); cuts.Add(ps[0] + total);
            }
            else
            {
                cuts.Add(p0); cuts.AddRange(ps.Where(x => x > p0 + 1e-9 && x < p1 - 1e-9)); cuts.Add(p1);
                if (cuts.Count == 2 && ps.Count == 0) return res;
            }
            for (var k = 0; k + 1 < cuts.Count; k++)
            {
                var c = FromPieces(Pieces(segs, cuts[k] - p0, cuts[k + 1] - p0, total));
                c.SetPropertiesFrom(this); res.Add(c);
            }
            return res;
        }
        /// <summary>The pieces between two parameters (relative to the start; the second may wrap past the end).</summary>
        static List<Seg> Pieces(List<Seg> segs, double a, double b, double total)
        {
            var res = new List<Seg>(); double off = 0;
            for (var round = 0; round < 2; round++)
                foreach (var s in segs)
                {
                    double s0 = off, s1 = off + s.PLen; off = s1;
                    var lo = Math.Max(a, s0); var hi = Math.Min(b, s1);
                    if (hi - lo > 1e-12 && s.PLen > 0) res.Add(s.Part((lo - s0) / s.PLen, (hi - s0) / s.PLen));
                }
            return res;
        }
        internal abstract Curve FromPieces(List<Seg> pieces);
        public abstract void ReverseCurve();
        internal static Curve PiecesToPolyline(List<Seg> pieces, Vector3d n)
        {
            var pl = new Polyline(); pl.Normal = n; pl.Elevation = G.ToOcs(n, pieces[0].Start).Z;
            for (var i = 0; i < pieces.Count; i++) pl.AddVertexAt(i, pl.To2d(pieces[i].Start), pieces[i].BulgeValue, 0, 0);
            pl.AddVertexAt(pieces.Count, pl.To2d(pieces.Last().End), 0, 0, 0);
            return pl;
        }
        internal virtual bool Infinite => false;
    }

    public class Line : Curve
    {
        Point3d s, e; Vector3d n = Vector3d.ZAxis;
        public Line() { }
        public Line(Point3d pointer1, Point3d pointer2) { s = pointer1; e = pointer2; }
        public override Point3d StartPoint { get => s; set => s = value; }
        public override Point3d EndPoint { get => e; set => e = value; }
        public virtual double Length => s.DistanceTo(e);
        public virtual double Angle => G.AngleIn(n, e - s);
        internal override Vector3d PlaneNormal => n;
        internal override IEnumerable<Seg> Segs() { yield return Seg.Line(s, e, Length); }
        protected internal override void SubTransformBy(Matrix3d m) { s = s.TransformBy(m); e = e.TransformBy(m); n = G.Unit(G.TV(m, n)); }
        internal override IEnumerable<Curve> Offset(double d) { var v = G.Unit(G.Cross(e - s, n)) * d; yield return new Line(s + v, e + v); }
        internal override Curve FromPieces(List<Seg> p) => new Line(p[0].Start, p.Last().End);
        public override void ReverseCurve() { var t = s; s = e; e = t; }
        internal override void Io(Rec r) { base.Io(r); r.X("start", ref s); r.X("end", ref e); r.X("normal", ref n); }
    }

    public class Circle : Curve
    {
        Point3d c; Vector3d n = Vector3d.ZAxis; double rad;
        public Circle() { }
        public Circle(Point3d center, Vector3d normal, double radius) { c = center; n = G.Unit(normal); rad = radius; }
        public virtual Point3d Center { get => c; set => c = value; }
        public virtual double Radius { get => rad; set => rad = value > 0 ? value : throw new ArgumentException("eInvalidInput: radius must be positive"); }
        public virtual double Diameter { get => 2 * rad; set => Radius = value / 2; }
        internal Vector3d Normal => n;
        public override bool Closed { get => true; set => base.Closed = value; }
        internal override Vector3d PlaneNormal => n;
        internal override IEnumerable<Seg> Segs() { yield return Seg.Arc(c, n, rad, 0, 2 * Math.PI, 2 * Math.PI); }
        protected internal override void SubTransformBy(Matrix3d m) { var p = c + G.OcsX(n) * rad; c = c.TransformBy(m); rad = p.TransformBy(m).DistanceTo(c); n = G.Unit(G.TV(m, n)); }
        internal override IEnumerable<Curve> Offset(double d) { if (rad + d > 1e-12) yield return new Circle(c, n, rad + d); }
        internal override Curve FromPieces(List<Seg> p) => new Arc(c, n, rad, p[0].A0, p[0].A0 + p.Sum(x => x.Sw));
        public override void ReverseCurve() => n = -n;
        internal override void Io(Rec r) { base.Io(r); r.X("center", ref c); r.X("normal", ref n); r.X("radius", ref rad); }
    }

    public class Arc : Curve
    {
        Point3d c; Vector3d n = Vector3d.ZAxis; double rad, a0, a1;
        public Arc() { }
        public Arc(Point3d center, double radius, double startAngle, double endAngle) : this(center, Vector3d.ZAxis, radius, startAngle, endAngle) { }
        public Arc(Point3d center, Vector3d normal, double radius, double startAngle, double endAngle) { c = center; n = G.Unit(normal); rad = radius; a0 = G.Norm(startAngle); a1 = G.Norm(endAngle); }
        public virtual Point3d Center { get => c; set => c = value; }
        public virtual double Radius { get => rad; set => rad = value; }
        public virtual double StartAngle { get => a0; set => a0 = G.Norm(value); }
        public virtual double EndAngle { get => a1; set => a1 = G.Norm(value); }
        internal Vector3d Normal => n;
        double Sweep => G.Norm(a1 - a0);
        public virtual double Length => rad * Sweep;
        internal override double StartParam => a0;
        internal override Vector3d PlaneNormal => n;
        internal override IEnumerable<Seg> Segs() { yield return Seg.Arc(c, n, rad, a0, Sweep, Sweep); }
        protected internal override void SubTransformBy(Matrix3d m)
        {
            var seg = Seg.Arc(c, n, rad, a0, Sweep, Sweep); var sp = seg.Start.TransformBy(m); var ep = seg.End.TransformBy(m);
            var x = G.TV(m, seg.X); var y = G.TV(m, seg.Y); var nn = G.Unit(G.TV(m, n));
            if (G.Dot(G.Cross(x, y), nn) < 0) { var t = sp; sp = ep; ep = t; }
            c = c.TransformBy(m); n = nn; rad = sp.DistanceTo(c); a0 = G.AngleIn(n, sp - c); a1 = G.AngleIn(n, ep - c);
        }
        internal override IEnumerable<Curve> Offset(double d) { if (rad + d > 1e-12) yield return new Arc(c, n, rad + d, a0, a1); }
        internal override Curve FromPieces(List<Seg> p) => new Arc(c, n, rad, p[0].A0, p[0].A0 + p.Sum(x => x.Sw));
        public override void ReverseCurve()
        {
            var seg = Segs().First(); var sp = seg.Start; var ep = seg.End;
            n = -n; a0 = G.AngleIn(n, ep - c); a1 = G.AngleIn(n, sp - c);
        }
        internal override void Io(Rec r) { base.Io(r); r.X("center", ref c); r.X("normal", ref n); r.X("radius", ref rad); r.X("start", ref a0); r.X("end", ref a1); }
    }

    /// <summary>An infinite construction line through BasePoint and SecondPoint; the parameter is the distance from BasePoint.</summary>
    public class Xline : Curve
    {
        Point3d b; Vector3d dir = Vector3d.XAxis;
        public Xline() { }
        public virtual Point3d BasePoint { get => b; set => b = value; }
        public virtual Point3d SecondPoint { get => b + dir; set => dir = G.Unit(value - b); }
        internal override bool Infinite => true;
        internal override bool Extendable => true;
        internal override IEnumerable<Seg> Segs() { yield return Seg.Line(b, b + dir, 1); }
        protected internal override void SubTransformBy(Matrix3d m) { var s = SecondPoint.TransformBy(m); b = b.TransformBy(m); dir = G.Unit(s - b); }
        internal override IEnumerable<Curve> Offset(double d) { var v = G.Unit(G.Cross(dir, Vector3d.ZAxis)) * d; yield return new Xline { b = b + v, dir = dir }; }
        internal override Curve FromPieces(List<Seg> p) => new Line(p[0].Start, p.Last().End);
        public override void ReverseCurve() => dir = -dir;
        internal override void Io(Rec r) { base.Io(r); r.X("base", ref b); r.X("direction", ref dir); }
    }

    /// <summary>A spline, kept as its fit points and walked along the chords between them.</summary>
    public class Spline : Curve
    {
        internal double[] Fit = new double[0]; // x,y,z triples
        bool closed;
        public Spline() { }
        Point3d F(int i) => new Point3d(Fit[3 * i], Fit[3 * i + 1], Fit[3 * i + 2]);
        int Count => Fit.Length / 3;
        public override bool Closed { get => closed; set => closed = value; }
        internal override IEnumerable<Seg> Segs()
        {
            // Each chord has a parameter length of one, so on this stub a spline's parameter is
            // the fit-point index plus a fraction. Length, GetPointAtDist and GetClosestPointTo
            // therefore follow the straight chords between fit points, where AutoCAD follows the
            // smooth curve through them.
            for (var i = 0; i + 1 < Count; i++) yield return Seg.Line(F(i), F(i + 1), 1);
            if (closed && Count > 2) yield return Seg.Line(F(Count - 1), F(0), 1);
        }
        void Set(IEnumerable<Point3d> pts) => Fit = pts.SelectMany(p => new[] { p.X, p.Y, p.Z }).ToArray();
        protected internal override void SubTransformBy(Matrix3d m) => Set(Enumerable.Range(0, Count).Select(i => F(i).TransformBy(m)));
        internal override IEnumerable<Curve> Offset(double d) { var segs = Segs().ToList(); if (segs.Count > 0) foreach (var c in PiecesToPolyline(segs, Vector3d.ZAxis).Offset(d)) yield return c; }
        internal override Curve FromPieces(List<Seg> p) { var s = new Spline(); s.Set(p.Select(x => x.Start).Concat(new[] { p.Last().End })); return s; }
        public override void ReverseCurve() => Set(Enumerable.Range(0, Count).Select(i => F(Count - 1 - i)));
        protected internal override void SubExplode(DBObjectCollection set) { foreach (var s in Segs()) { var l = new Line(s.Start, s.End); l.SetPropertiesFrom(this); set.Add(l); } }
        internal override void Io(Rec r) { base.Io(r); r.X("fit", ref Fit); r.X("closed", ref closed); }
    }

    /// <summary>An old-style 2d polyline; its vertices and bulges are kept like those of a lightweight Polyline.</summary>
    public class Polyline2d : Curve
    {
        internal Polyline P = new Polyline();
        public Polyline2d() { }
        public virtual double Length => P.Length;
        public override bool Closed { get => P.Closed; set => P.Closed = value; }
        public override Point3d StartPoint { get => P.StartPoint; set => P.StartPoint = value; }
        public override Point3d EndPoint { get => P.EndPoint; set => P.EndPoint = value; }
        internal override Vector3d PlaneNormal => P.Normal;
        internal override IEnumerable<Seg> Segs() => P.Segs();
        protected internal override void SubTransformBy(Matrix3d m) => P.SubTransformBy(m);
        protected internal override void SubExplode(DBObjectCollection set) { var tmp = new DBObjectCollection(); P.SubExplode(tmp); foreach (Entity e in tmp) { e.SetPropertiesFrom(this); set.Add(e); } }
        internal override IEnumerable<Curve> Offset(double d) => P.Offset(d);
        internal override Curve FromPieces(List<Seg> p) => new Polyline2d { P = (Polyline)PiecesToPolyline(p, P.Normal) };
        public override void ReverseCurve() => P.ReverseCurve();
        internal override void Io(Rec r) { base.Io(r); P.IoShape(r); }
    }
}
