// TEMPORARY (GI worktree only, the lead deletes it at merge): minimal stand-ins for types owned by GEOM, DBCORE, DBENT
// and APP that GI's files use, so that AutoCAD.dll builds in this worktree.
using System;
using System.Collections;
using System.Collections.Generic;
[assembly: System.Runtime.CompilerServices.InternalsVisibleTo("acad")]
namespace Autodesk.AutoCAD.Geometry
{
    public struct Point3d { public Point3d(double x, double y, double z) { X = x; Y = y; Z = z; } public double X { get; } public double Y { get; } public double Z { get; } public static Point3d Origin => new Point3d(); public static Vector3d operator -(Point3d a, Point3d b) => new Vector3d(a.X - b.X, a.Y - b.Y, a.Z - b.Z); public Point3d TransformBy(Matrix3d m) => this; }
    public struct Point2d { public Point2d(double x, double y) { X = x; Y = y; } public double X { get; } public double Y { get; } }
    public struct Vector3d { public Vector3d(double x, double y, double z) { X = x; Y = y; Z = z; } public double X { get; } public double Y { get; } public double Z { get; } public static Vector3d ZAxis => new Vector3d(0, 0, 1); }
    public struct Matrix3d { public static Matrix3d Displacement(Vector3d v) => new Matrix3d(); public static Matrix3d Rotation(double a, Vector3d ax, Point3d c) => new Matrix3d(); public static Matrix3d Mirroring(Line3d l) => new Matrix3d(); internal static Matrix3d Identity => new Matrix3d(); }
    public class Line3d { public Line3d(Point3d a, Point3d b) { } }
    public class Point3dCollection : List<Point3d> { }
    public class IntegerCollection : List<int> { }
}
namespace Autodesk.AutoCAD.Runtime
{
    public abstract class DisposableWrapper : MarshalByRefObject, IDisposable { public IntPtr UnmanagedObject { get; } public void Dispose() { } }
    public abstract class RXObject : DisposableWrapper { public virtual object Clone() => MemberwiseClone(); }
    public class RXClass : RXObject { public virtual string Name { get; } public static RXClass GetClass(Type t) => new RXClass(); }
}
namespace Autodesk.AutoCAD.DatabaseServices
{
    using Autodesk.AutoCAD.Geometry; using Autodesk.AutoCAD.Runtime;
    public enum OpenMode { ForRead, ForWrite }
    public enum LineWeight { ByLayer = -1 }
    public struct Handle { public Handle(long v) { Value = v; } public long Value { get; } }
    public struct ObjectId { public ObjectId(IntPtr p) { OldIdPtr = p; } public IntPtr OldIdPtr { get; } public static ObjectId Null => new ObjectId(); public bool IsNull => true; public bool IsErased => false; public Handle Handle => new Handle(); public Database Database => null; public DBObject GetObject(OpenMode m) => null; }
    public class Database : RXObject { public virtual TransactionManager TransactionManager { get; } public virtual bool TileMode { get; set; } public virtual ObjectId LinetypeTableId { get; } public virtual ObjectId CurrentSpaceId { get; } public virtual bool TryGetObjectId(Handle h, out ObjectId id) { id = default; return false; } }
    public static class HostApplicationServices { public static Database WorkingDatabase { get; set; } }
    public class TransactionManager : RXObject { public virtual OpenCloseTransaction StartOpenCloseTransaction() => new OpenCloseTransaction(); public virtual Transaction StartTransaction() => new Transaction(); }
    public class Transaction : DisposableWrapper { public virtual DBObject GetObject(ObjectId id, OpenMode m) => null; public virtual void Commit() { } public virtual void AddNewlyCreatedDBObject(DBObject o, bool add) { } }
    public class OpenCloseTransaction : Transaction { }
    public class DBObjectCollection : DisposableWrapper, IEnumerable { List<DBObject> l = new List<DBObject>(); public int Add(DBObject o) { l.Add(o); return 0; } public IEnumerator GetEnumerator() => l.GetEnumerator(); }
    public sealed class ResultBuffer : DisposableWrapper, IEnumerable { public IEnumerator GetEnumerator() => null; }
    public struct TypedValue { public short TypeCode { get; } public object Value { get; } }
    public abstract partial class DBObject : GraphicsInterface.Drawable { public virtual ObjectId ObjectId { get; } public virtual Database Database { get; } public virtual ResultBuffer XData { get; set; } public virtual ResultBuffer GetXDataForApplication(string n) => null; public virtual void Erase() { } public virtual void UpgradeOpen() { } }
    public abstract partial class Entity : DBObject { public virtual string Layer { get; set; } public virtual Colors.Color Color { get; set; } public virtual Extents3d? Bounds { get; } public virtual ObjectId BlockId { get; } }
    public abstract class Curve : Entity { public virtual Point3d StartPoint { get; set; } public virtual Point3d EndPoint { get; set; } public virtual bool Closed { get; set; } }
    public class Polyline : Curve { public virtual int NumberOfVertices { get; } public virtual double ConstantWidth { get; set; } public virtual Point3d GetPoint3dAt(int i) => default; public virtual Point2d GetPoint2dAt(int i) => default; public virtual double GetBulgeAt(int i) => 0; public virtual void SetPointAt(int i, Point2d p) { } }
    public class Circle : Curve { public virtual Point3d Center { get; set; } public virtual double Radius { get; set; } }
    public class Arc : Curve { public virtual double StartAngle { get; set; } public virtual double EndAngle { get; set; } }
    public class Line : Curve { }
    public class DBText : Entity { public virtual string TextString { get; set; } public virtual Point3d Position { get; set; } public virtual double Height { get; set; } }
    public class MText : Entity { public virtual string Contents { get; set; } public virtual Point3d Location { get; set; } public virtual double TextHeight { get; set; } }
    public class BlockReference : Entity { public virtual Point3d Position { get; set; } }
    public abstract class Dimension : Entity { }
    public struct Extents3d { public Point3d MinPoint { get; } public Point3d MaxPoint { get; } public void AddExtents(Extents3d e) { } }
    public abstract class SymbolTableRecord : DBObject { public virtual string Name { get; set; } }
    public abstract class SymbolTable : DBObject, IEnumerable { public IEnumerator GetEnumerator() => null; }
    public class BlockTableRecord : SymbolTableRecord, IEnumerable { public virtual ObjectId AppendEntity(Entity e) => default; public IEnumerator GetEnumerator() => null; }
    public struct IdPair { public IdPair(ObjectId k, ObjectId v, bool c, bool p, bool o) { Value = v; } public ObjectId Value { get; } }
    public class IdMapping : DisposableWrapper, IEnumerable { public void Add(IdPair p) { } public IEnumerator GetEnumerator() => null; }
}
namespace Autodesk.AutoCAD.EditorInput
{
    public enum PromptStatus { OK }
    public class SelectionSet { public Autodesk.AutoCAD.DatabaseServices.ObjectId[] GetObjectIds() => null; }
    public class PromptSelectionResult { public PromptStatus Status { get; } public SelectionSet Value { get; } }
    public sealed class Editor { public PromptSelectionResult SelectImplied() => null; public void SetImpliedSelection(Autodesk.AutoCAD.DatabaseServices.ObjectId[] ids) { } public void WriteMessage(string m) { } }
}
namespace Autodesk.AutoCAD.ApplicationServices
{
    public sealed class Document { public Autodesk.AutoCAD.DatabaseServices.Database Database { get; } public EditorInput.Editor Editor { get; } internal void OnCommandWillStart(string n) { } internal void OnCommandEnded(string n) { } public IDisposable LockDocument() => null; }
    public sealed class DocumentCollection { public Document MdiActiveDocument { get; set; } }
    public static class Application { public static DocumentCollection DocumentManager { get; } public static System.Windows.Forms.DialogResult ShowModalDialog(System.Windows.Forms.Form f) => f.ShowDialog(); }
}
