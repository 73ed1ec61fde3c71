// Stand-in for AutoCAD's geometry library (Autodesk.AutoCAD.Geometry): collections of points, doubles and integers.
using System.Collections;
using System.Collections.Generic;

namespace Autodesk.AutoCAD.Geometry
{
    public partial class Point3dCollection : Runtime.DisposableWrapper, IEnumerable<Point3d>
    {
        internal readonly List<Point3d> Items = new List<Point3d>();
        public Point3dCollection() { }
        public Point3d this[int i] { get => Items[i]; set => Items[i] = value; }
        public int Count => Items.Count;
        public int Add(Point3d p) { Items.Add(p); return Items.Count - 1; }
        public void Clear() => Items.Clear();
        public IEnumerator<Point3d> GetEnumerator() => Items.GetEnumerator();
        IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
    }

    public partial class Point2dCollection : Runtime.DisposableWrapper, IEnumerable<Point2d>
    {
        internal readonly List<Point2d> Items = new List<Point2d>();
        public Point2dCollection() { }
        public Point2d this[int i] { get => Items[i]; set => Items[i] = value; }
        public int Add(Point2d p) { Items.Add(p); return Items.Count - 1; }
        public void AddRange(Point2d[] values) => Items.AddRange(values);
        public IEnumerator<Point2d> GetEnumerator() => Items.GetEnumerator();
        IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
    }

    public partial class DoubleCollection : Runtime.DisposableWrapper, IEnumerable<double>
    {
        internal readonly List<double> Items = new List<double>();
        public DoubleCollection() { }
        public DoubleCollection(double[] v) => Items.AddRange(v);
        public double this[int i] { get => Items[i]; set => Items[i] = value; }
        public int Count => Items.Count;
        public int Add(double v) { Items.Add(v); return Items.Count - 1; }
        public void RemoveAt(int i) => Items.RemoveAt(i);
        public void AddRange(double[] values) => Items.AddRange(values);
        public IEnumerator<double> GetEnumerator() => Items.GetEnumerator();
        IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
    }

    // Filled by the rest of the stand-in through Items (the code only reads it).
    public partial class IntegerCollection : Runtime.DisposableWrapper, IEnumerable<int>
    {
        internal readonly List<int> Items = new List<int>();
        public IEnumerator<int> GetEnumerator() => Items.GetEnumerator();
        IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
    }
}
