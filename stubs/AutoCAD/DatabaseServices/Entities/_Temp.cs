// TEMPORARY (delete at merge): compile-only declarations of other owners' types (DBCORE, GI, GEOM) that the
// stand-in's database entities use, so that stubs/AutoCAD/DatabaseServices/Entities compiles alone.
using System;
using System.Collections;
using System.Collections.Generic;
namespace Autodesk.AutoCAD.Runtime
{
    public abstract class DisposableWrapper : MarshalByRefObject, IDisposable { public void Dispose() { } public bool IsDisposed => false; }
    public class RXObject : DisposableWrapper { public virtual object Clone() => MemberwiseClone(); }
}
namespace Autodesk.AutoCAD.GraphicsInterface { public abstract partial class Drawable : Runtime.RXObject { } }
namespace Autodesk.AutoCAD.Colors
{
    public enum ColorMethod { ByLayer, ByBlock, ByAci, None }
    public struct EntityColor { public byte Red => 0; public byte Green => 0; public byte Blue => 0; }
    public sealed class Color : Runtime.RXObject
    {
        public static Color FromColorIndex(ColorMethod m, short i) => null; public static Color FromRgb(byte r, byte g, byte b) => null;
        public short ColorIndex => 0; public ColorMethod ColorMethod => 0; public EntityColor EntityColor => default;
    }
}
namespace Autodesk.AutoCAD.Geometry
{
    public struct Point3d
    {
        public Point3d(double x, double y, double z) { X = x; Y = y; Z = z; }
        public double X { get; } public double Y { get; } public double Z { get; }
        public static Point3d Origin => default;
        public double DistanceTo(Point3d p) => 0; public Point3d TransformBy(Matrix3d m) => this;
        public static Point3d operator +(Point3d p, Vector3d v) => p; public static Point3d operator -(Point3d p, Vector3d v) => p;
        public static Vector3d operator -(Point3d p, Point3d q) => default;
        public static bool operator ==(Point3d a, Point3d b) => true; public static bool operator !=(Point3d a, Point3d b) => false;
        public override bool Equals(object o) => false; public override int GetHashCode() => 0;
    }
    public struct Vector3d
    {
        public Vector3d(double x, double y, double z) { X = x; Y = y; Z = z; }
        public double X { get; } public double Y { get; } public double Z { get; } public double Length => 0;
        public static Vector3d XAxis => default; public static Vector3d YAxis => default; public static Vector3d ZAxis => default;
        public static Vector3d operator +(Vector3d a, Vector3d b) => a; public static Vector3d operator -(Vector3d a, Vector3d b) => a;
        public static Vector3d operator -(Vector3d a) => a; public static Vector3d operator *(Vector3d v, double d) => v;
        public static Vector3d operator *(double d, Vector3d v) => v; public static Vector3d operator /(Vector3d v, double d) => v;
    }
    public struct Point2d
    {
        public Point2d(double x, double y) { X = x; Y = y; }
        public double X { get; } public double Y { get; }
        public static bool operator ==(Point2d a, Point2d b) => true; public static bool operator !=(Point2d a, Point2d b) => false;
        public override bool Equals(object o) => false; public override int GetHashCode() => 0;
    }
    public struct Scale3d { public Scale3d(double f) { X = Y = Z = f; } public Scale3d(double x, double y, double z) { X = x; Y = y; Z = z; } public double X { get; } public double Y { get; } public double Z { get; } }
    public struct Matrix3d { public static Matrix3d AlignCoordinateSystem(Point3d a, Vector3d b, Vector3d c, Vector3d d, Point3d e, Vector3d f, Vector3d g, Vector3d h) => default; }
    public struct CoordinateSystem3d { public CoordinateSystem3d(Point3d o, Vector3d x, Vector3d y) { } public Point3d Origin => default; public Vector3d Zaxis => default; }
    public class Plane : Runtime.RXObject { public Plane(Point3d o, Vector3d n) { } }
    public class LineSegment3d : Runtime.RXObject { public LineSegment3d(Point3d a, Point3d b) { } }
    public class CircularArc3d : Runtime.RXObject { public CircularArc3d(Point3d a, Point3d b, Point3d c) { } }
    public class Point3dCollection : Runtime.DisposableWrapper, IEnumerable<Point3d> { public int Add(Point3d p) => 0; public IEnumerator<Point3d> GetEnumerator() => null; IEnumerator IEnumerable.GetEnumerator() => null; }
    public class Point2dCollection : Runtime.DisposableWrapper, IEnumerable<Point2d> { public IEnumerator<Point2d> GetEnumerator() => null; IEnumerator IEnumerable.GetEnumerator() => null; }
    public class DoubleCollection : Runtime.DisposableWrapper, IEnumerable<double> { public int Count => 0; public double this[int i] => 0; public IEnumerator<double> GetEnumerator() => null; IEnumerator IEnumerable.GetEnumerator() => null; }
}
namespace Autodesk.AutoCAD.DatabaseServices
{
    using Autodesk.AutoCAD.Geometry;
    public enum OpenMode { ForRead, ForWrite }
    public enum DwgVersion { Newest }
    public enum DuplicateRecordCloning { Ignore }
    public struct ObjectId
    {
        public static ObjectId Null => default; public bool IsNull => true; public Database Database => null;
        public static bool operator ==(ObjectId a, ObjectId b) => true; public static bool operator !=(ObjectId a, ObjectId b) => false;
        public override bool Equals(object o) => false; public override int GetHashCode() => 0;
    }
    public abstract partial class DBObject : GraphicsInterface.Drawable
    {
        public virtual ObjectId ObjectId => default; public virtual ObjectId OwnerId => default; public virtual Database Database => null;
        public virtual ResultBuffer XData { get => null; set { } } public virtual ObjectId ExtensionDictionary => default;
        public virtual void CreateExtensionDictionary() { } public virtual void UpgradeOpen() { }
    }
    public abstract partial class Entity
    {
        protected internal virtual void SubTransformBy(Matrix3d m) { }
        protected internal virtual void SubExplode(DBObjectCollection set) { }
    }
    public partial class Database : Runtime.RXObject
    {
        public virtual TransactionManager TransactionManager => null;
        public virtual ObjectId BlockTableId => default; public virtual ObjectId LinetypeTableId => default; public virtual ObjectId TextStyleTableId => default;
        public virtual ObjectId DimStyleTableId => default; public virtual ObjectId RegAppTableId => default; public virtual ObjectId LayerTableId => default;
        public virtual ObjectId Clayer { get => default; set { } } public virtual ObjectId Celtype { get => default; set { } }
        internal ObjectId AddObject(DBObject o, ObjectId owner) => default;
    }
    public static class HostApplicationServices { public static Database WorkingDatabase { get; set; } }
    public class TransactionManager : Runtime.RXObject { public virtual Transaction StartTransaction() => null; public virtual OpenCloseTransaction StartOpenCloseTransaction() => null; }
    public class Transaction : Runtime.RXObject
    {
        public virtual DBObject GetObject(ObjectId id, OpenMode m) => null; public virtual DBObject GetObject(ObjectId id, OpenMode m, bool e) => null;
        public virtual DBObject GetObject(ObjectId id, OpenMode m, bool e, bool f) => null;
        public virtual void AddNewlyCreatedDBObject(DBObject o, bool add) { } public virtual void Commit() { }
    }
    public class OpenCloseTransaction : Transaction { }
    public abstract class SymbolTable : DBObject, IEnumerable { public virtual bool Has(string k) => false; public virtual ObjectId this[string k] => default; public virtual ObjectId Add(SymbolTableRecord r) => default; public virtual IEnumerator GetEnumerator() => null; }
    public abstract class SymbolTableRecord : DBObject { public virtual string Name { get; set; } }
    public sealed class BlockTable : SymbolTable { }
    public sealed class RegAppTable : SymbolTable { }
    public class RegAppTableRecord : SymbolTableRecord { }
    public class BlockTableRecord : SymbolTableRecord, IEnumerable { public virtual ObjectId AppendEntity(Entity e) => default; public IEnumerator GetEnumerator() => null; }
    public class DimStyleTableRecord : SymbolTableRecord
    {
        public double Dimasz, Dimtxt, Dimexe, Dimexo, Dimgap, Dimaltf, Dimcen, Dimdle, Dimdli, Dimjogang; public bool Dimtih; public int Dimtad, Dimdec, Dimjust;
    }
    public class DBDictionary : DBObject, IEnumerable
    {
        public virtual bool Contains(string k) => false; public virtual ObjectId GetAt(string k) => default; public virtual ObjectId SetAt(string k, DBObject o) => default;
        public IEnumerator GetEnumerator() => null;
    }
    public struct DBDictionaryEntry { public string Key => null; public ObjectId Value => default; }
    public class Xrecord : DBObject { public virtual ResultBuffer Data { get; set; } }
    public struct TypedValue { public TypedValue(int c, object v) { } public short TypeCode => 0; public object Value => null; }
    public sealed class ResultBuffer : Runtime.DisposableWrapper, IEnumerable { public void Add(TypedValue v) { } public TypedValue[] AsArray() => null; public IEnumerator GetEnumerator() => null; }
    public class DBObjectCollection : Runtime.DisposableWrapper, IEnumerable { public virtual int Add(DBObject o) => 0; public IEnumerator GetEnumerator() => null; }
    public sealed class ObjectIdCollection : Runtime.DisposableWrapper, IEnumerable<ObjectId> { public IEnumerator<ObjectId> GetEnumerator() => null; IEnumerator IEnumerable.GetEnumerator() => null; }
    public class IdMapping : Runtime.DisposableWrapper { internal void Add(ObjectId key, ObjectId value) { } }
}
