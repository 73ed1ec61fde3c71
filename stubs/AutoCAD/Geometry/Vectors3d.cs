// Stand-in for AutoCAD's geometry library (Autodesk.AutoCAD.Geometry): 3d points and vectors.
using System;

namespace Autodesk.AutoCAD.Geometry
{
    public partial struct Point3d : IFormattable
    {
        public Point3d(double x, double y, double z) { X = x; Y = y; Z = z; }
        public static Point3d Origin => new Point3d(0, 0, 0);
        public double X { get; }
        public double Y { get; }
        public double Z { get; }
        public Point3d Add(Vector3d v) => this + v;
        public double DistanceTo(Point3d p) => GetVectorTo(p).Length;
        public Vector3d GetVectorTo(Point3d p) => new Vector3d(p.X - X, p.Y - Y, p.Z - Z);
        public Vector3d GetAsVector() => new Vector3d(X, Y, Z);
        public bool IsEqualTo(Point3d p) => DistanceTo(p) <= Tolerance.Global.EqualPoint;
        public Point3d TransformBy(Matrix3d m) => m.Apply(this);
        public Point3d RotateBy(double angle, Vector3d axis, Point3d center) => center + (this - center).RotateBy(angle, axis);
        // Coordinates of the point (projected along the normal) in the plane's coordinate system.
        public Point2d Convert2d(Plane plane)
        {
            var cs = plane.GetCoordinateSystem(); var d = this - cs.Origin;
            return new Point2d(d.DotProduct(cs.Xaxis), d.DotProduct(cs.Yaxis));
        }
        public Point3d MultiplyBy(double v) => new Point3d(X * v, Y * v, Z * v);
        public static Point3d operator +(Point3d p, Vector3d v) => new Point3d(p.X + v.X, p.Y + v.Y, p.Z + v.Z);
        public static Point3d operator -(Point3d p, Vector3d v) => new Point3d(p.X - v.X, p.Y - v.Y, p.Z - v.Z);
        public static Vector3d operator -(Point3d p, Point3d q) => new Vector3d(p.X - q.X, p.Y - q.Y, p.Z - q.Z);
        public static Point3d operator *(double d, Point3d p) => p.MultiplyBy(d);
        public static bool operator ==(Point3d a, Point3d b) => a.IsEqualTo(b);
        public static bool operator !=(Point3d a, Point3d b) => !a.IsEqualTo(b);
        public override bool Equals(object o) => o is Point3d p && p.X == X && p.Y == Y && p.Z == Z;
        public override int GetHashCode() => X.GetHashCode() ^ (Y.GetHashCode() * 31) ^ (Z.GetHashCode() * 961);
        public string ToString(string format, IFormatProvider p) => "(" + X.ToString(format, p) + "," + Y.ToString(format, p) + "," + Z.ToString(format, p) + ")";
        public override string ToString() => ToString(null, null);
    }

    public partial struct Vector3d : IFormattable
    {
        public Vector3d(double x, double y, double z) { X = x; Y = y; Z = z; }
        public static Vector3d XAxis => new Vector3d(1, 0, 0);
        public static Vector3d YAxis => new Vector3d(0, 1, 0);
        public static Vector3d ZAxis => new Vector3d(0, 0, 1);
        public double X { get; }
        public double Y { get; }
        public double Z { get; }
        public double Length => Math.Sqrt(X * X + Y * Y + Z * Z);
        public bool IsZeroLength() => Length <= Tolerance.Global.EqualVector;
        // A zero vector has no direction and is returned as it is.
        public Vector3d GetNormal() { double l = Length; return l > 0 ? this / l : this; }
        public Vector3d CrossProduct(Vector3d v) => new Vector3d(Y * v.Z - Z * v.Y, Z * v.X - X * v.Z, X * v.Y - Y * v.X);
        public double DotProduct(Vector3d v) => X * v.X + Y * v.Y + Z * v.Z;
        // Unsigned angle between the vectors, 0..pi.
        public double GetAngleTo(Vector3d v) => Math.Atan2(CrossProduct(v).Length, DotProduct(v));
        // Angle of the vector's projection onto the plane, from the plane's X axis counterclockwise about its normal, 0..2pi.
        public double AngleOnPlane(Plane plane)
        {
            var cs = plane.GetCoordinateSystem(); double a = Math.Atan2(DotProduct(cs.Yaxis), DotProduct(cs.Xaxis));
            return a < 0 ? a + 2 * Math.PI : a;
        }
        // The X axis that the arbitrary axis rule gives for this vector taken as a Z axis.
        public Vector3d GetPerpendicularVector()
        {
            var n = GetNormal();
            return (Math.Abs(n.X) < 1.0 / 64 && Math.Abs(n.Y) < 1.0 / 64 ? YAxis.CrossProduct(n) : ZAxis.CrossProduct(n)).GetNormal();
        }
        // Counterclockwise about the axis by the right-hand rule (Rodrigues' formula).
        public Vector3d RotateBy(double angle, Vector3d axis)
        {
            var k = axis.GetNormal(); double c = Math.Cos(angle), s = Math.Sin(angle);
            return this * c + k.CrossProduct(this) * s + k * (k.DotProduct(this) * (1 - c));
        }
        public bool IsCodirectionalTo(Vector3d v) => (GetNormal() - v.GetNormal()).Length <= Tolerance.Global.EqualVector;
        public Vector3d TransformBy(Matrix3d m) => m.Apply(this);
        public static Vector3d operator +(Vector3d a, Vector3d b) => new Vector3d(a.X + b.X, a.Y + b.Y, a.Z + b.Z);
        public static Vector3d operator -(Vector3d a, Vector3d b) => new Vector3d(a.X - b.X, a.Y - b.Y, a.Z - b.Z);
        public static Vector3d operator -(Vector3d a) => new Vector3d(-a.X, -a.Y, -a.Z);
        public static Vector3d operator *(double d, Vector3d v) => new Vector3d(v.X * d, v.Y * d, v.Z * d);
        public static Vector3d operator *(Vector3d v, double d) => d * v;
        public static Vector3d operator /(Vector3d v, double d) => new Vector3d(v.X / d, v.Y / d, v.Z / d);
        public override bool Equals(object o) => o is Vector3d v && v.X == X && v.Y == Y && v.Z == Z;
        public override int GetHashCode() => X.GetHashCode() ^ (Y.GetHashCode() * 31) ^ (Z.GetHashCode() * 961);
        public string ToString(string format, IFormatProvider p) => "(" + X.ToString(format, p) + "," + Y.ToString(format, p) + "," + Z.ToString(format, p) + ")";
        public override string ToString() => ToString(null, null);
    }
}
