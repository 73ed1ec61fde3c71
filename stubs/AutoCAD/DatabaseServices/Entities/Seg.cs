// Stand-in for AutoCAD's database entities: the internal curve math (line and arc pieces, object coordinate
// systems) that the entity classes share for lengths, distances, closest points, intersections and extents.
using System;
using System.Collections.Generic;
using Autodesk.AutoCAD.Geometry;

namespace Autodesk.AutoCAD.DatabaseServices
{
    internal static class G
    {
        internal static double Dot(Vector3d a, Vector3d b) => a.DotProduct(b);
        internal static Vector3d Cross(Vector3d a, Vector3d b) => a.CrossProduct(b);
        internal static Vector3d Unit(Vector3d v) => v.GetNormal();
        internal static Vector3d V(Point3d p) => p.GetAsVector();
        internal static Point3d P(Vector3d v) => new Point3d(v.X, v.Y, v.Z);
        internal static Point3d Mid(Point3d a, Point3d b) => new Point3d((a.X + b.X) / 2, (a.Y + b.Y) / 2, (a.Z + b.Z) / 2);
        /// <summary>Transforms a direction with the linear part of m.</summary>
        internal static Vector3d TV(Matrix3d m, Vector3d v) => v.TransformBy(m);
        /// <summary>The object coordinate system of a normal (arbitrary axis algorithm): x axis.</summary>
        internal static Vector3d OcsX(Vector3d n) => n.GetPerpendicularVector();
        internal static Vector3d OcsY(Vector3d n) => Unit(Cross(Unit(n), OcsX(n)));
        internal static Point3d FromOcs(Vector3d n, double x, double y, double z) => P(OcsX(n) * x + OcsY(n) * y + Unit(n) * z);
        internal static Point3d ToOcs(Vector3d n, Point3d p) { var v = V(p); return new Point3d(Dot(v, OcsX(n)), Dot(v, OcsY(n)), Dot(v, Unit(n))); }
        /// <summary>Angle of a direction in the plane of n, measured CCW from the OCS x axis.</summary>
        internal static double AngleIn(Vector3d n, Vector3d d) => Norm(Math.Atan2(Dot(d, OcsY(n)), Dot(d, OcsX(n))));
        internal static double Norm(double a) { a %= 2 * Math.PI; return a < 0 ? a + 2 * Math.PI : a; }
        internal static Point3d Lerp(Point3d a, Point3d b, double t) => a + (b - a) * t;
        internal static bool Same(Point3d a, Point3d b, double tol = 1e-7) => a.DistanceTo(b) <= tol;
    }

    /// <summary>One piece of a curve: a straight segment or a circular arc (signed sweep).</summary>
    internal sealed class Seg
    {
        internal bool IsArc;
        internal Point3d A, B;                 // line ends
        internal Point3d C; internal Vector3d N, X; internal double R, A0, Sw; // arc: center, normal, ref axis, radius, start angle, signed sweep
        internal double PLen;                  // span of the curve parameter over this piece
        internal static Seg Line(Point3d a, Point3d b, double plen) => new Seg { A = a, B = b, PLen = plen };
        internal static Seg Arc(Point3d c, Vector3d n, double r, double a0, double sw, double plen) =>
            new Seg { IsArc = true, C = c, N = G.Unit(n), X = G.OcsX(n), R = r, A0 = a0, Sw = sw, PLen = plen };
        /// <summary>Arc through two points with a polyline bulge in the plane of n.</summary>
        internal static Seg Bulge(Point3d a, Point3d b, double bulge, Vector3d n)
        {
            if (Math.Abs(bulge) < 1e-12 || G.Same(a, b, 1e-12)) return Line(a, b, 1);
            var sw = 4 * Math.Atan(bulge); var chord = a.DistanceTo(b); var r = chord / (2 * Math.Abs(Math.Sin(sw / 2)));
            var mid = G.Mid(a, b); var d = G.Unit(b - a); var left = G.Unit(G.Cross(G.Unit(n), d));
            var h = r * Math.Cos(sw / 2) * Math.Sign(bulge); // from chord midpoint towards center (left for CCW)
            var c = mid + left * h;
            var a0 = G.AngleIn(n, a - c);
            return Arc(c, n, r, a0, sw, 1);
        }
        internal double Len => IsArc ? R * Math.Abs(Sw) : A.DistanceTo(B);
        internal Vector3d Y => G.Cross(N, X);
        internal Point3d AtAngle(double a) => C + X * (R * Math.Cos(a)) + Y * (R * Math.Sin(a));
        internal Point3d At(double t) => IsArc ? AtAngle(A0 + Sw * t) : G.Lerp(A, B, t);
        internal Point3d Start => At(0);
        internal Point3d End => At(1);
        /// <summary>Unit tangent in the direction of travel at t.</summary>
        internal Vector3d Tan(double t)
        {
            if (!IsArc) return G.Unit(B - A);
            var a = A0 + Sw * t; var d = Y * Math.Cos(a) - X * Math.Sin(a);
            return Sw < 0 ? -d : d;
        }
        internal double BulgeValue => IsArc ? Math.Tan(Sw / 4) : 0;
        /// <summary>Local parameter t (0..1 inside the piece, beyond when extended) of the point nearest to p.</summary>
        internal double Closest(Point3d p, bool extStart, bool extEnd)
        {
            double t;
            if (!IsArc)
            {
                var d = B - A; var l2 = G.Dot(d, d);
                t = l2 < 1e-300 ? 0 : G.Dot(p - A, d) / l2;
            }
            else
            {
                var v = p - C; var a = Math.Atan2(G.Dot(v, Y), G.Dot(v, X));
                t = ArcT(a, extStart || extEnd);
                if (!(extStart || extEnd) && (t < 0 || t > 1)) t = p.DistanceTo(Start) <= p.DistanceTo(End) ? 0 : 1;
                return t;
            }
            if (t < 0 && !extStart) t = 0;
            if (t > 1 && !extEnd) t = 1;
            return t;
        }
        /// <summary>Local parameter of angle a on the arc; a full circle when extended.</summary>
        internal double ArcT(double a, bool full)
        {
            if (Math.Abs(Sw) < 1e-300) return 0;
            var d = Sw > 0 ? G.Norm(a - A0) : G.Norm(A0 - a);
            var t = d / Math.Abs(Sw);
            if (t > 1 + 1e-9 && !full)
            {
                var over = (d - Math.Abs(Sw)) * R; var under = (2 * Math.PI - d) * R; // nearer end decides the sign
                if (under < over) t = -(2 * Math.PI - d) / Math.Abs(Sw);
            }
            if (Math.Abs(t - 1) < 1e-9) t = 1;
            return t;
        }
        /// <summary>Sub-piece between local parameters t0 and t1.</summary>
        internal Seg Part(double t0, double t1) => IsArc ? Arc(C, N, R, A0 + Sw * t0, Sw * (t1 - t0), PLen * (t1 - t0)) : Line(At(t0), At(t1), PLen * (t1 - t0));

        /// <summary>Intersections of two pieces; ext flags open the line ends (rays) or make arcs full circles.</summary>
        internal static List<Point3d> Intersect(Seg p, bool p0, bool p1, Seg q, bool q0, bool q1)
        {
            var res = new List<Point3d>();
            var cand = new List<Point3d>();
            if (!p.IsArc && !q.IsArc) cand.AddRange(LineLine(p, q));
            else if (p.IsArc && q.IsArc) cand.AddRange(CircleCircle(p, q));
            else cand.AddRange(p.IsArc ? LineCircle(q, p) : LineCircle(p, q));
            foreach (var x in cand)
                if (On(p, x, p0, p1) && On(q, x, q0, q1) && !res.Exists(r => G.Same(r, x))) res.Add(x);
            return res;
        }
        static bool On(Seg s, Point3d x, bool e0, bool e1)
        {
            const double tol = 1e-7;
            if (!s.IsArc)
            {
                var d = s.B - s.A; var l = d.Length; if (l < 1e-300) return G.Same(x, s.A);
                var t = G.Dot(x - s.A, d) / (l * l);
                return (e0 || t * l >= -tol) && (e1 || (t - 1) * l <= tol);
            }
            if (e0 || e1) return true;
            var v = x - s.C; var a = Math.Atan2(G.Dot(v, s.Y), G.Dot(v, s.X));
            var tt = s.ArcT(a, true);
            return tt <= 1 + tol / Math.Max(s.Len, tol) || G.Same(x, s.Start, tol) || G.Same(x, s.End, tol);
        }
        static IEnumerable<Point3d> LineLine(Seg p, Seg q)
        {
            var d1 = p.B - p.A; var d2 = q.B - q.A; var r = p.A - q.A;
            double a = G.Dot(d1, d1), e = G.Dot(d2, d2), b = G.Dot(d1, d2), c = G.Dot(d1, r), f = G.Dot(d2, r);
            var den = a * e - b * b;
            if (Math.Abs(den) <= 1e-12 * a * e || a < 1e-300 || e < 1e-300) yield break;
            var s = (b * f - c * e) / den; var t = (a * f - b * c) / den;
            var x1 = p.A + d1 * s; var x2 = q.A + d2 * t;
            if (x1.DistanceTo(x2) <= 1e-7 * Math.Max(1, Math.Sqrt(a + e))) yield return G.Mid(x1, x2);
        }
        static IEnumerable<Point3d> LineCircle(Seg l, Seg c)
        {
            var d = l.B - l.A; var dn = G.Dot(d, c.N); var off = G.Dot(l.A - c.C, c.N);
            if (Math.Abs(dn) > 1e-12 * d.Length)
            {   // the line crosses the circle's plane in one point
                var x = l.A + d * (-off / dn);
                if (Math.Abs(x.DistanceTo(c.C) - c.R) <= 1e-7 * Math.Max(1, c.R)) yield return x;
                yield break;
            }
            if (Math.Abs(off) > 1e-7) yield break;
            // A line within the equal-point tolerance of the radius from the centre touches the circle once, at its foot.
            var u = G.Unit(d); var foot = l.A - u * G.Dot(l.A - c.C, u); var h = foot.DistanceTo(c.C);
            var tol = Tolerance.Global.EqualPoint * Math.Max(1, c.R);
            if (h > c.R + tol) yield break;
            var sq = h < c.R - tol ? Math.Sqrt((c.R - h) * (c.R + h)) : 0;
            yield return foot - u * sq;
            if (sq > 0) yield return foot + u * sq;
        }
        static IEnumerable<Point3d> CircleCircle(Seg p, Seg q)
        {
            if (G.Cross(p.N, q.N).Length > 1e-9 || Math.Abs(G.Dot(q.C - p.C, p.N)) > 1e-7) yield break;
            var v = q.C - p.C; var d = v.Length;
            if (d < 1e-12 || d > p.R + q.R + 1e-9 || d < Math.Abs(p.R - q.R) - 1e-9) yield break;
            var a = (p.R * p.R - q.R * q.R + d * d) / (2 * d); var h2 = p.R * p.R - a * a; var h = h2 > 0 ? Math.Sqrt(h2) : 0;
            var u = v / d; var m = p.C + u * a; var perp = G.Unit(G.Cross(p.N, u));
            // The crossing clockwise of the line of centres comes first (the bolt lap outline starts on the left lobe there).
            yield return m - perp * h;
            if (h > 1e-12) yield return m + perp * h;
        }
        /// <summary>Points that bound the piece (ends and the arc's axis extremes).</summary>
        internal IEnumerable<Point3d> Bounds()
        {
            yield return Start; yield return End;
            if (!IsArc) yield break;
            for (var k = 0; k < 3; k++)
            {
                var ax = new Vector3d(k == 0 ? 1 : 0, k == 1 ? 1 : 0, k == 2 ? 1 : 0);
                var pr = ax - N * G.Dot(ax, N); if (pr.Length < 1e-12) continue;
                foreach (var sg in new[] { 1.0, -1.0 })
                {
                    var dir = G.Unit(pr) * sg; var a = Math.Atan2(G.Dot(dir, Y), G.Dot(dir, X));
                    var t = ArcT(a, true); if (t >= 0 && t <= 1) yield return AtAngle(a);
                }
            }
        }
    }
}
