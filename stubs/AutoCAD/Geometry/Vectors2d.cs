// Stand-in for AutoCAD's geometry library (Autodesk.AutoCAD.Geometry): 2d points and vectors.
using System;

namespace Autodesk.AutoCAD.Geometry
{
    public partial struct Point2d : IFormattable
    {
        public Point2d(double x, double y) { X = x; Y = y; }
        public double X { get; }
        public double Y { get; }
        public double GetDistanceTo(Point2d p) => GetVectorTo(p).Length;
        public Vector2d GetVectorTo(Point2d p) => new Vector2d(p.X - X, p.Y - Y);
        public Point2d TransformBy(Matrix2d m) => m.Apply(this);
        public static Point2d operator +(Point2d p, Vector2d v) => new Point2d(p.X + v.X, p.Y + v.Y);
        public static bool operator ==(Point2d a, Point2d b) => a.GetDistanceTo(b) <= Tolerance.Global.EqualPoint;
        public static bool operator !=(Point2d a, Point2d b) => !(a == b);
        public override bool Equals(object o) => o is Point2d p && p.X == X && p.Y == Y;
        public override int GetHashCode() => X.GetHashCode() ^ (Y.GetHashCode() * 31);
        public string ToString(string format, IFormatProvider p) => "(" + X.ToString(format, p) + "," + Y.ToString(format, p) + ")";
        public override string ToString() => ToString(null, null);
    }

    public partial struct Vector2d : IFormattable
    {
        public Vector2d(double x, double y) { X = x; Y = y; }
        public double X { get; }
        public double Y { get; }
        public double Length => Math.Sqrt(X * X + Y * Y);
        public static bool operator ==(Vector2d a, Vector2d b) => new Vector2d(a.X - b.X, a.Y - b.Y).Length <= Tolerance.Global.EqualVector;
        public static bool operator !=(Vector2d a, Vector2d b) => !(a == b);
        public override bool Equals(object o) => o is Vector2d v && v.X == X && v.Y == Y;
        public override int GetHashCode() => X.GetHashCode() ^ (Y.GetHashCode() * 31);
        public string ToString(string format, IFormatProvider p) => "(" + X.ToString(format, p) + "," + Y.ToString(format, p) + ")";
        public override string ToString() => ToString(null, null);
    }
}
