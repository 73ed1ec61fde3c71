// Stand-in for AutoCAD's geometry library (Autodesk.AutoCAD.Geometry): 3d geometric entities (lines, segments, arcs, planes).
using System;

namespace Autodesk.AutoCAD.Geometry
{
    public abstract partial class Entity3d : Runtime.RXObject
    {
        // Transforms the entity in place and returns it.
        public virtual Entity3d TransformBy(Matrix3d m) { Transform(m); return this; }
        private protected abstract void Transform(Matrix3d m);
    }

    public abstract partial class Curve3d : Entity3d
    {
        public virtual Point3d StartPoint => GetStartPoint();
        public virtual Point3d EndPoint => GetEndPoint();
        private protected abstract Point3d GetStartPoint();
        private protected abstract Point3d GetEndPoint();
    }

    // A line through two points; bounded to them when it is a segment.
    public abstract partial class LinearEntity3d : Curve3d
    {
        private protected Point3d p1, p2;
        private protected LinearEntity3d(Point3d p1, Point3d p2) { this.p1 = p1; this.p2 = p2; }
        private protected abstract bool Bounded { get; }
        private protected override Point3d GetStartPoint() => p1;
        private protected override Point3d GetEndPoint() => p2;
        private protected override void Transform(Matrix3d m) { p1 = p1.TransformBy(m); p2 = p2.TransformBy(m); }
        public virtual Vector3d Direction => (p2 - p1).GetNormal();
        // The crossing of the two lines (within t.EqualPoint, inside both when they are segments); none when parallel or apart.
        public virtual Point3d[] IntersectWith(LinearEntity3d line, Tolerance t)
        {
            Vector3d u = p2 - p1, v = line.p2 - line.p1, w = p1 - line.p1;
            double a = u.DotProduct(u), b = u.DotProduct(v), c = v.DotProduct(v), d = u.DotProduct(w), e = v.DotProduct(w), den = a * c - b * b;
            if (a == 0 || c == 0 || den <= Tolerance.Global.EqualVector * a * c) return new Point3d[0];
            double s = (b * e - c * d) / den, r = (a * e - b * d) / den;
            Point3d q1 = p1 + u * s, q2 = line.p1 + v * r;
            if (q1.DistanceTo(q2) > t.EqualPoint || !Within(s, Math.Sqrt(a), t) || !line.Within(r, Math.Sqrt(c), t)) return new Point3d[0];
            return new[] { q1 };
        }
        bool Within(double s, double len, Tolerance t) => !Bounded || (s * len >= -t.EqualPoint && (s - 1) * len <= t.EqualPoint);
    }

    public partial class Line3d : LinearEntity3d
    {
        public Line3d(Point3d p1, Point3d p2) : base(p1, p2) { }
        private protected override bool Bounded => false;
    }

    public partial class LineSegment3d : LinearEntity3d
    {
        public LineSegment3d(Point3d p1, Point3d p2) : base(p1, p2) { }
        private protected override bool Bounded => true;
        public virtual Point3d MidPoint => p1 + (p2 - p1) / 2;
        public virtual double Length => p1.DistanceTo(p2);
    }

    // Arc of a circle: points at angle a are Center + Radius*(cos a*ReferenceVector + sin a*(Normal x ReferenceVector)), a from StartAngle to EndAngle.
    public partial class CircularArc3d : Curve3d
    {
        Point3d center; Vector3d normal, refVec; double radius, startAngle, endAngle;
        // Arc from p1 through p2 to p3: the reference vector points at p1, StartAngle is 0.
        public CircularArc3d(Point3d p1, Point3d p2, Point3d p3)
        {
            Vector3d a = p2 - p1, b = p3 - p1, n = a.CrossProduct(b);
            double n2 = n.DotProduct(n);
            center = p1 + (n.CrossProduct(a) * b.DotProduct(b) + b.CrossProduct(n) * a.DotProduct(a)) / (2 * n2);
            normal = n.GetNormal(); refVec = (p1 - center).GetNormal(); radius = p1.DistanceTo(center);
            startAngle = 0; endAngle = AngleOf(p3);
        }
        public CircularArc3d(Point3d center, Vector3d normal, Vector3d refVec, double radius, double startAngle, double endAngle)
        {
            this.center = center; this.normal = normal.GetNormal(); this.radius = radius; this.startAngle = startAngle; this.endAngle = endAngle;
            this.refVec = (refVec - this.normal * refVec.DotProduct(this.normal)).GetNormal();
        }
        public virtual Point3d Center => center;
        public virtual double Radius => radius;
        public virtual Vector3d Normal => normal;
        public virtual Vector3d ReferenceVector => refVec;
        public virtual double StartAngle => startAngle;
        public virtual double EndAngle => endAngle;
        Vector3d Yref => normal.CrossProduct(refVec);
        Point3d PointAt(double a) => center + refVec * (radius * Math.Cos(a)) + Yref * (radius * Math.Sin(a));
        double AngleOf(Point3d p) { var d = p - center; double a = Math.Atan2(d.DotProduct(Yref), d.DotProduct(refVec)); return a < 0 ? a + 2 * Math.PI : a; }
        private protected override Point3d GetStartPoint() => PointAt(startAngle);
        private protected override Point3d GetEndPoint() => PointAt(endAngle);
        // Tangent line at the point of the circle nearest to p, directed the way the angle grows.
        public virtual Line3d GetTangent(Point3d p)
        {
            var q = PointAt(AngleOf(p));
            return new Line3d(q, q + normal.CrossProduct(q - center).GetNormal());
        }
        private protected override void Transform(Matrix3d m)
        {
            Vector3d x = m.Apply(refVec), y = m.Apply(Yref);
            center = center.TransformBy(m); radius *= x.Length; refVec = x.GetNormal(); normal = x.CrossProduct(y).GetNormal();
        }
    }

    public abstract partial class Surface : Entity3d { }

    // A plane with its own coordinate system: origin, X axis, Y axis (unit, perpendicular).
    public partial class PlanarEntity : Surface
    {
        private protected Point3d origin; private protected Vector3d xAxis, yAxis;
        private protected PlanarEntity() { }
        public virtual Vector3d Normal => xAxis.CrossProduct(yAxis).GetNormal();
        public virtual Point3d PointOnPlane => origin;
        public virtual CoordinateSystem3d GetCoordinateSystem() => new CoordinateSystem3d(origin, xAxis, yAxis);
        private protected override void Transform(Matrix3d m) => Set(origin.TransformBy(m), m.Apply(xAxis), m.Apply(yAxis));
        private protected void Set(Point3d o, Vector3d u, Vector3d v)
        {
            var n = u.CrossProduct(v).GetNormal();
            origin = o; xAxis = u.GetNormal(); yAxis = n.CrossProduct(xAxis);
        }
    }

    public partial class Plane : PlanarEntity
    {
        // The X axis follows the arbitrary axis rule for the normal (world X for +Z).
        public Plane(Point3d origin, Vector3d normal) { var n = normal.GetNormal(); Set(origin, n.GetPerpendicularVector(), n.CrossProduct(n.GetPerpendicularVector())); }
        public Plane(Point3d origin, Vector3d uAxis, Vector3d vAxis) => Set(origin, uAxis, vAxis);
    }
}
