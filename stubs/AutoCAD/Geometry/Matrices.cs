// Stand-in for AutoCAD's geometry library (Autodesk.AutoCAD.Geometry): transformation matrices, coordinate systems, scales.
using System;

namespace Autodesk.AutoCAD.Geometry
{
    // 3x3 row-major affine matrix of the plane, applied to points as M*p; a default value is the identity.
    public partial struct Matrix2d
    {
        readonly double[] m;
        Matrix2d(double[] m) { this.m = m; }
        public static Matrix2d Rotation(double angle, Point2d center)
        {
            double c = Math.Cos(angle), s = Math.Sin(angle);
            return new Matrix2d(new[] { c, -s, center.X - c * center.X + s * center.Y, s, c, center.Y - s * center.X - c * center.Y, 0, 0, 1 });
        }
        internal Point2d Apply(Point2d p) => m == null ? p : new Point2d(m[0] * p.X + m[1] * p.Y + m[2], m[3] * p.X + m[4] * p.Y + m[5]);
    }

    // 4x4 row-major affine matrix, applied to points as M*p (column vector); a default value is the identity.
    public partial struct Matrix3d
    {
        readonly double[] m;
        internal Matrix3d(double[] rowMajor16) { m = rowMajor16; }
        internal double this[int row, int col] => m == null ? (row == col ? 1 : 0) : m[row * 4 + col];
        // Matrix whose columns are the axes and the origin: maps coordinates in that system to world.
        static Matrix3d FromAxes(Point3d o, Vector3d x, Vector3d y, Vector3d z) =>
            new Matrix3d(new[] { x.X, y.X, z.X, o.X, x.Y, y.Y, z.Y, o.Y, x.Z, y.Z, z.Z, o.Z, 0, 0, 0, 1 });

        public static Matrix3d Rotation(double angle, Vector3d axis, Point3d center)
        {
            var o = Point3d.Origin; Vector3d x = Vector3d.XAxis.RotateBy(angle, axis), y = Vector3d.YAxis.RotateBy(angle, axis), z = Vector3d.ZAxis.RotateBy(angle, axis);
            return Multiply(Displacement(center.GetAsVector()), Multiply(FromAxes(o, x, y, z), Displacement(-center.GetAsVector())));
        }
        public static Matrix3d Displacement(Vector3d v) => FromAxes(new Point3d(v.X, v.Y, v.Z), Vector3d.XAxis, Vector3d.YAxis, Vector3d.ZAxis);
        public static Matrix3d Scaling(double s, Point3d center) =>
            FromAxes(center - center.GetAsVector() * s, Vector3d.XAxis * s, Vector3d.YAxis * s, Vector3d.ZAxis * s);
        // Reflection in the line: each point goes to the far side of its foot on the line (a half turn about the line).
        public static Matrix3d Mirroring(Line3d line) => Rotation(Math.PI, line.Direction, line.StartPoint);
        public static Matrix3d PlaneToWorld(Plane plane)
        {
            var cs = plane.GetCoordinateSystem();
            return FromAxes(cs.Origin, cs.Xaxis, cs.Yaxis, cs.Zaxis);
        }
        public static Matrix3d AlignCoordinateSystem(Point3d fromOrigin, Vector3d fromXAxis, Vector3d fromYAxis, Vector3d fromZAxis, Point3d toOrigin, Vector3d toXAxis, Vector3d toYAxis, Vector3d toZAxis) =>
            Multiply(FromAxes(toOrigin, toXAxis, toYAxis, toZAxis), FromAxes(fromOrigin, fromXAxis, fromYAxis, fromZAxis).Inverse());

        internal Point3d Apply(Point3d p) => m == null ? p : new Point3d(
            m[0] * p.X + m[1] * p.Y + m[2] * p.Z + m[3], m[4] * p.X + m[5] * p.Y + m[6] * p.Z + m[7], m[8] * p.X + m[9] * p.Y + m[10] * p.Z + m[11]);
        internal Vector3d Apply(Vector3d v) => m == null ? v : new Vector3d(
            m[0] * v.X + m[1] * v.Y + m[2] * v.Z, m[4] * v.X + m[5] * v.Y + m[6] * v.Z, m[8] * v.X + m[9] * v.Y + m[10] * v.Z);
        // Composition: Multiply(a, b) applies b first, then a. Internal: for the rest of the stand-in.
        internal static Matrix3d Multiply(Matrix3d a, Matrix3d b)
        {
            var r = new double[16];
            for (int i = 0; i < 4; i++) for (int j = 0; j < 4; j++) for (int k = 0; k < 4; k++) r[i * 4 + j] += a[i, k] * b[k, j];
            return new Matrix3d(r);
        }
        internal double Determinant => this[0, 0] * (this[1, 1] * this[2, 2] - this[1, 2] * this[2, 1])
            - this[0, 1] * (this[1, 0] * this[2, 2] - this[1, 2] * this[2, 0]) + this[0, 2] * (this[1, 0] * this[2, 1] - this[1, 1] * this[2, 0]);
        // Inverse of the affine matrix (inverse of the 3x3 part by cofactors, then the translation).
        public Matrix3d Inverse()
        {
            double d = Determinant; var r = new double[16];
            for (int i = 0; i < 3; i++)
                for (int j = 0; j < 3; j++)
                {
                    int i1 = (j + 1) % 3, i2 = (j + 2) % 3, j1 = (i + 1) % 3, j2 = (i + 2) % 3;
                    r[i * 4 + j] = (this[i1, j1] * this[i2, j2] - this[i1, j2] * this[i2, j1]) / d;
                }
            for (int i = 0; i < 3; i++) r[i * 4 + 3] = -(r[i * 4] * this[0, 3] + r[i * 4 + 1] * this[1, 3] + r[i * 4 + 2] * this[2, 3]);
            r[15] = 1;
            return new Matrix3d(r);
        }
    }

    public partial struct CoordinateSystem3d
    {
        public CoordinateSystem3d(Point3d origin, Vector3d xAxis, Vector3d yAxis) { Origin = origin; Xaxis = xAxis; Yaxis = yAxis; }
        public Point3d Origin { get; }
        internal Vector3d Xaxis { get; }
        internal Vector3d Yaxis { get; }
        public Vector3d Zaxis => Xaxis.CrossProduct(Yaxis).GetNormal();
    }

    public partial struct Scale3d
    {
        public Scale3d(double f) { X = Y = Z = f; }
        internal Scale3d(double x, double y, double z) { X = x; Y = y; Z = z; }
        internal double X { get; }
        internal double Y { get; }
        internal double Z { get; }
    }
}
