// TEMPORARY placeholders (APP worktree only) for types owned by DBCORE/DBENT/GEOM/GI, so that the APP part builds
// before the merge. The lead deletes this file when merging.
using System;
using System.Collections;
using System.Collections.Generic;
namespace Autodesk.AutoCAD.Runtime
{
    public abstract class DisposableWrapper : MarshalByRefObject, IDisposable { public bool IsDisposed { get; private set; } public IntPtr UnmanagedObject => IntPtr.Zero; public void Dispose() { IsDisposed = true; } }
    public abstract class RXObject : DisposableWrapper { }
}
namespace Autodesk.AutoCAD.Geometry
{
    public struct Vector3d { public Vector3d(double x, double y, double z) { X = x; Y = y; Z = z; } public double X { get; } public double Y { get; } public double Z { get; } public double Length => Math.Sqrt(X * X + Y * Y + Z * Z); }
    public struct Point2d { public Point2d(double x, double y) { X = x; Y = y; } public double X { get; } public double Y { get; } public double GetDistanceTo(Point2d p) => Math.Sqrt((p.X - X) * (p.X - X) + (p.Y - Y) * (p.Y - Y)); }
    public struct Matrix3d { internal Vector3d T; public static Matrix3d Displacement(Vector3d v) => new Matrix3d { T = v }; }
    public struct Point3d
    {
        public Point3d(double x, double y, double z) { X = x; Y = y; Z = z; }
        public double X { get; } public double Y { get; } public double Z { get; }
        public Point3d TransformBy(Matrix3d m) => new Point3d(X + m.T.X, Y + m.T.Y, Z + m.T.Z);
        public Vector3d GetVectorTo(Point3d p) => new Vector3d(p.X - X, p.Y - Y, p.Z - Z);
        public double DistanceTo(Point3d p) => GetVectorTo(p).Length;
        public override string ToString() => "(" + X + "," + Y + "," + Z + ")";
    }
}
namespace Autodesk.AutoCAD.GraphicsInterface
{
    public abstract class Drawable : Runtime.RXObject { }
    public abstract class WorldDraw { }
    public class DrawRecorder { public static List<string> Record(Drawable d) => new List<string> { d.GetType().Name }; public static List<string> Record(Func<WorldDraw, bool> draw) { var l = new List<string>(); draw(null); l.Add("drawn"); return l; } }
}
namespace Autodesk.AutoCAD.Windows { public class Window : Runtime.DisposableWrapper { } }
namespace Autodesk.AutoCAD.DatabaseServices
{
    using Autodesk.AutoCAD.Geometry;
    public enum OpenMode { ForRead, ForWrite }
    public struct Handle { public Handle(long v) { Value = v; } public long Value { get; } }
    public struct ObjectId
    {
        internal DBObject O;
        public static ObjectId Null => default;
        public bool IsNull => O == null; public bool IsErased => O != null && O.IsErased;
        public static bool operator ==(ObjectId a, ObjectId b) => a.O == b.O; public static bool operator !=(ObjectId a, ObjectId b) => a.O != b.O;
        public override bool Equals(object o) => o is ObjectId i && i == this; public override int GetHashCode() => O?.GetHashCode() ?? 0;
    }
    public struct TypedValue { public TypedValue(int c, object v) { TypeCode = (short)c; Value = v; } public short TypeCode { get; } public object Value { get; } }
    public abstract class DBObject : GraphicsInterface.Drawable { public ObjectId ObjectId => new ObjectId { O = this }; public bool IsErased { get; set; } internal ObjectId Owner; internal long H; }
    public abstract class Entity : DBObject { public string Layer { get; set; } = "0"; public ObjectId BlockId => Owner; public Extents3d GeometricExtents => new Extents3d(); }
    public struct Extents3d { public Point3d MinPoint { get; } public Point3d MaxPoint { get; } }
    public abstract class Curve : Entity { public virtual bool Closed { get; set; } }
    public class Polyline : Curve
    {
        readonly List<(Point2d p, double b)> v = new List<(Point2d, double)>();
        public int NumberOfVertices => v.Count;
        public void AddVertexAt(int i, Point2d p, double b, double s, double e) => v.Insert(i, (p, b));
        public Point2d GetPoint2dAt(int i) => v[i].p; public double GetBulgeAt(int i) => v[i].b;
    }
    public class Circle : Curve { public Point3d Center { get; set; } public double Radius { get; set; } }
    public class DBObjectCollection : IEnumerable { readonly List<DBObject> l = new List<DBObject>(); public int Add(DBObject o) { l.Add(o); return l.Count - 1; } public int Count => l.Count; public DBObject this[int i] => l[i]; public IEnumerator GetEnumerator() => l.GetEnumerator(); }
    public class BlockTableRecord : DBObject, IEnumerable { public static string ModelSpace => "*Model_Space"; public string Name { get; set; } internal List<DBObject> Items = new List<DBObject>(); public IEnumerator GetEnumerator() { foreach (var o in Items) yield return o.ObjectId; } }
    public class BlockTable : DBObject, IEnumerable { internal List<BlockTableRecord> R = new List<BlockTableRecord>(); public ObjectId this[string n] => R.Find(r => r.Name == n).ObjectId; public IEnumerator GetEnumerator() { foreach (var o in R) yield return o.ObjectId; } }
    public class Transaction : IDisposable { public DBObject GetObject(ObjectId id, OpenMode m) => id.O; public void Commit() { } public void Dispose() { } }
    public class OpenCloseTransaction : Transaction { }
    public class TransactionManager : Runtime.RXObject { public OpenCloseTransaction StartOpenCloseTransaction() => new OpenCloseTransaction(); public Transaction StartTransaction() => new Transaction(); }
    public class LayoutManager { public static LayoutManager Current { get; } = new LayoutManager(); public string CurrentLayout { get; set; } = "Model"; }
    public static class HostApplicationServices { public static Database WorkingDatabase { get; set; } }
    public class DynamicDimensionDataCollection { }
    public class DynamicDimensionChangedEventArgs : EventArgs { }
    public class Database
    {
        internal BlockTable BT = new BlockTable(); long next = 0x20; readonly Dictionary<long, DBObject> byH = new Dictionary<long, DBObject>();
        public Database(bool b, bool n) { BT.R.Add(new BlockTableRecord { Name = "*Model_Space" }); }
        public ObjectId BlockTableId => BT.ObjectId; public ObjectId CurrentSpaceId => BT.R[0].ObjectId; public ObjectId PaperSpaceVportId => ObjectId.Null;
        public TransactionManager TransactionManager { get; } = new ApplicationServices.TransactionManager();
        public bool TryGetObjectId(Handle h, out ObjectId id) { id = byH.TryGetValue(h.Value, out var o) ? o.ObjectId : ObjectId.Null; return !id.IsNull; }
        internal object GetVar(string name) => null; internal bool SetVar(string name, object value) => false;
        public long AddToModel(Entity e) { e.Owner = BT.R[0].ObjectId; e.H = next++; BT.R[0].Items.Add(e); byH[e.H] = e; return e.H; }
    }
}
namespace Autodesk.AutoCAD.ApplicationServices { public class TransactionManager : DatabaseServices.TransactionManager { } }
