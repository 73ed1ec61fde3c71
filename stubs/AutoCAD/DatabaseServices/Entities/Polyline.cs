// Stand-in for AutoCAD's database entities: Polyline, the lightweight polyline with 2d vertices in its object
// coordinate system (Normal, Elevation), a bulge and start/end widths per vertex.
using System;
using System.Collections.Generic;
using System.Linq;
using Autodesk.AutoCAD.Geometry;

namespace Autodesk.AutoCAD.DatabaseServices
{
    public class Polyline : Curve
    {
        sealed class Vx { internal Point2d P; internal double B, SW, EW; internal Vx Copy() => (Vx)MemberwiseClone(); }
        List<Vx> v = new List<Vx>();
        bool closed; double elevation; Vector3d normal = Vector3d.ZAxis;

        public Polyline() { }
        public Polyline(int vertices) { v.Capacity = Math.Max(0, vertices); }

        public virtual int NumberOfVertices => v.Count;
        public override bool Closed { get => closed; set => closed = value; }
        public virtual double Elevation { get => elevation; set => elevation = value; }
        public virtual Vector3d Normal { get => normal; set => normal = G.Unit(value); }
        public virtual double Length => TotalLength;
        public virtual double ConstantWidth
        {
            get
            {
                if (v.Count == 0) return 0;
                var w = v[0].SW;
                // Varying widths give an InvalidOperationException in this stub, while AutoCAD
                // raises its error status as an Autodesk.AutoCAD.Runtime.Exception;
                // GetLineSegmentAt and GetArcSegmentAt below throw the same .NET type where they
                // refuse a segment.
                if (v.Any(x => Math.Abs(x.SW - w) > 1e-12 || Math.Abs(x.EW - w) > 1e-12)) throw new InvalidOperationException("eNotApplicable: the widths vary");
                return w;
            }
            set { foreach (var x in v) x.SW = x.EW = value; }
        }

        /// <summary>
        /// Indices outside 0 to NumberOfVertices - 1 give an ArgumentOutOfRangeException here, and
        /// the missing segment in Piece does too, while AutoCAD reports eInvalidIndex through
        /// Autodesk.AutoCAD.Runtime.Exception, so a catch written for one type misses the other.
        /// </summary>
        Vx At(int i) => i >= 0 && i < v.Count ? v[i] : throw new ArgumentOutOfRangeException(nameof(i), "eInvalidIndex: vertex " + i + " of " + v.Count);
        public virtual void AddVertexAt(int index, Point2d pt, double bulge, double startWidth, double endWidth)
        {
            // The index may equal NumberOfVertices, which appends the vertex; larger or negative
            // values throw ArgumentOutOfRangeException here instead of AutoCAD's
            // Runtime.Exception.
            if (index < 0 || index > v.Count) throw new ArgumentOutOfRangeException(nameof(index), "eInvalidIndex");
            v.Insert(index, new Vx { P = pt, B = bulge, SW = startWidth, EW = endWidth });
        }
        public virtual void RemoveVertexAt(int index) { At(index); v.RemoveAt(index); }
        public virtual Point2d GetPoint2dAt(int index) => At(index).P;
        public virtual Point3d GetPoint3dAt(int index) { var p = At(index).P; return G.FromOcs(normal, p.X, p.Y, elevation); }
        public virtual void SetPointAt(int index, Point2d pt) => At(index).P = pt;
        public virtual double GetBulgeAt(int index) => At(index).B;
        public virtual void SetBulgeAt(int index, double bulge) => At(index).B = bulge;
        public virtual double GetStartWidthAt(int index) => At(index).SW;
        public virtual double GetEndWidthAt(int index) => At(index).EW;
        public virtual void SetStartWidthAt(int index, double w) => At(index).SW = w;
        public virtual void SetEndWidthAt(int index, double w) => At(index).EW = w;

        internal Point2d To2d(Point3d p) { var o = G.ToOcs(normal, p); return new Point2d(o.X, o.Y); }
        int Next(int i) => i + 1 < v.Count ? i + 1 : 0;
        /// <summary>The piece that starts at vertex i (the closing piece for the last vertex of a closed polyline).</summary>
        Seg Piece(int i)
        {
            At(i);
            if (i == v.Count - 1 && !closed || v.Count < 2) throw new ArgumentOutOfRangeException(nameof(i), "eInvalidIndex: no segment starts at vertex " + i);
            return Seg.Bulge(GetPoint3dAt(i), GetPoint3dAt(Next(i)), v[i].B, normal);
        }
        /// <summary>Point at the end vertex of an open polyline (no piece starts there), Coincident for a zero-length piece.</summary>
        public virtual SegmentType GetSegmentType(int index)
        {
            At(index);
            if (index == v.Count - 1 && !closed || v.Count < 2) return SegmentType.Point;
            var s = Piece(index);
            return s.Start.IsEqualTo(s.End) ? SegmentType.Coincident : s.IsArc ? SegmentType.Arc : SegmentType.Line;
        }
        public virtual LineSegment3d GetLineSegmentAt(int index)
        {
            var s = Piece(index);
            if (s.IsArc) throw new InvalidOperationException("eNotApplicable: segment " + index + " is an arc");
            return new LineSegment3d(s.Start, s.End);
        }
        public virtual CircularArc3d GetArcSegmentAt(int index)
        {
            var s = Piece(index);
            if (!s.IsArc) throw new InvalidOperationException("eNotApplicable: segment " + index + " is a line");
            return new CircularArc3d(s.Start, s.At(0.5), s.End);
        }

        public override Point3d StartPoint { get => GetPoint3dAt(0); set => SetPointAt(0, To2d(value)); }
        public override Point3d EndPoint { get => GetPoint3dAt(closed ? 0 : v.Count - 1); set => SetPointAt(closed ? 0 : v.Count - 1, To2d(value)); }
        internal override Vector3d PlaneNormal => normal;
        internal override IEnumerable<Seg> Segs()
        {
            var n = closed ? v.Count : v.Count - 1;
            for (var i = 0; i < n; i++) yield return Seg.Bulge(GetPoint3dAt(i), GetPoint3dAt(Next(i)), v[i].B, normal);
        }
        internal override IEnumerable<Point3d> BoundPoints() => v.Count == 1 ? new[] { GetPoint3dAt(0) } : base.BoundPoints();

        protected internal override void SubTransformBy(Matrix3d m)
        {
            var pts = Enumerable.Range(0, v.Count).Select(i => GetPoint3dAt(i).TransformBy(m)).ToList();
            var x = G.TV(m, G.OcsX(normal)); var y = G.TV(m, G.OcsY(normal)); var n = G.Unit(G.TV(m, normal));
            var flip = G.Dot(G.Cross(x, y), n) < 0; var scale = x.Length;
            normal = n;
            if (pts.Count > 0) elevation = G.ToOcs(normal, pts[0]).Z;
            for (var i = 0; i < v.Count; i++) { v[i].P = To2d(pts[i]); if (flip) v[i].B = -v[i].B; v[i].SW *= scale; v[i].EW *= scale; }
        }
        protected internal override void SubExplode(DBObjectCollection set)
        {
            foreach (var s in Segs())
            {
                // arcs keep the polyline's normal and run CCW, so a clockwise piece becomes the arc from its end to its start
                Curve c = !s.IsArc ? (Curve)new Line(s.Start, s.End)
                    : s.Sw > 0 ? new Arc(s.C, normal, s.R, G.AngleIn(normal, s.Start - s.C), G.AngleIn(normal, s.End - s.C))
                    : new Arc(s.C, normal, s.R, G.AngleIn(normal, s.End - s.C), G.AngleIn(normal, s.Start - s.C));
                c.SetPropertiesFrom(this); set.Add(c);
            }
        }
        public override void ReverseCurve()
        {
            var n = v.Count; if (n < 2) return;
            var old = v.Select(x => x.Copy()).ToList();
            for (var i = 0; i < n; i++)
            {
                var src = old[n - 1 - i]; var seg = closed ? (i == n - 1 ? old[n - 1] : old[n - 2 - i]) : old[Math.Max(0, n - 2 - i)];
                v[i] = new Vx { P = src.P, B = i == n - 1 && !closed ? 0 : -seg.B, SW = i == n - 1 && !closed ? 0 : seg.EW, EW = i == n - 1 && !closed ? 0 : seg.SW };
            }
        }

        internal override Curve FromPieces(List<Seg> p) { var pl = (Polyline)PiecesToPolyline(p, normal); return pl; }
        /// <summary>Offset to the right of the direction of travel for positive d; pieces are joined at their extended intersections.</summary>
        internal override IEnumerable<Curve> Offset(double d)
        {
            var segs = Segs().ToList(); var off = new List<Seg>();
            foreach (var s in segs)
            {
                if (!s.IsArc) { var w = G.Unit(G.Cross(s.End - s.Start, normal)) * d; off.Add(Seg.Line(s.Start + w, s.End + w, 1)); continue; }
                var r = s.R + d * Math.Sign(s.Sw) * Math.Sign(G.Dot(s.N, normal));
                if (r > 1e-9) off.Add(Seg.Arc(s.C, s.N, r, s.A0, s.Sw, 1));
            }
            if (off.Count == 0) yield break;
            var pts = new List<Point3d>(); var res = new List<Seg>();
            int m = off.Count, joins = closed ? m : m - 1;
            var starts = off.Select(s => s.Start).ToArray(); var ends = off.Select(s => s.End).ToArray();
            for (var k = 0; k < joins; k++)
            {
                int a = k, b = (k + 1) % m;
                if (G.Same(ends[a], starts[b])) continue;
                var xs = Seg.Intersect(off[a], true, true, off[b], true, true);
                var refp = G.Mid(ends[a], starts[b]);
                if (xs.Count > 0) { var x = xs.OrderBy(q => q.DistanceTo(refp)).First(); ends[a] = x; starts[b] = x; }
            }
            for (var k = 0; k < m; k++)
            {
                var s = off[k];
                res.Add(s.IsArc ? Trim(s, starts[k], ends[k]) : Seg.Line(starts[k], ends[k], 1));
                var nk = (k + 1) % m;
                if ((closed || k < m - 1) && !G.Same(ends[k], starts[nk])) res.Add(Seg.Line(ends[k], starts[nk], 1));
            }
            var pl = new Polyline { normal = normal, elevation = elevation, closed = closed };
            for (var i = 0; i < res.Count; i++) pl.v.Add(new Vx { P = To2d(res[i].Start), B = res[i].BulgeValue });
            if (!closed) pl.v.Add(new Vx { P = To2d(res.Last().End) });
            yield return pl;
        }
        static Seg Trim(Seg s, Point3d a, Point3d b)
        {
            var ang0 = Math.Atan2(G.Dot(a - s.C, s.Y), G.Dot(a - s.C, s.X)); var ang1 = Math.Atan2(G.Dot(b - s.C, s.Y), G.Dot(b - s.C, s.X));
            var sw = s.Sw > 0 ? G.Norm(ang1 - ang0) : -G.Norm(ang0 - ang1);
            if (Math.Abs(sw) < 1e-12 && Math.Abs(s.Sw) > Math.PI) sw = s.Sw > 0 ? 2 * Math.PI : -2 * Math.PI;
            return Seg.Arc(s.C, s.N, s.R, ang0, sw, 1);
        }

        internal override void Io(Rec r) { base.Io(r); IoShape(r); }
        internal void IoShape(Rec r)
        {
            var flat = v.SelectMany(x => new[] { x.P.X, x.P.Y, x.B, x.SW, x.EW }).ToArray();
            r.X("vertices", ref flat); r.X("closed", ref closed); r.X("elevation", ref elevation); r.X("normal", ref normal);
            if (r.Reading)
                v = Enumerable.Range(0, flat.Length / 5).Select(i => new Vx { P = new Point2d(flat[5 * i], flat[5 * i + 1]), B = flat[5 * i + 2], SW = flat[5 * i + 3], EW = flat[5 * i + 4] }).ToList();
        }
    }
}
