// Stand-in for Autodesk.AutoCAD.Interop(.Common): the COM-style entity interfaces the palette passes to properties,
// and the wrapper objects the host makes for an entity.
using System;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Geometry;
using Autodesk.AutoCAD.Runtime;

namespace Autodesk.AutoCAD.Interop.Common
{
    public interface IAcadObject { long ObjectID { get; } }
    public interface IAcadEntity : IAcadObject { string EntityName { get; } }
    public interface IAcadLWPolyline : IAcadEntity { ComIndexedProperty Coordinate { get; } }
    public interface IAcadCircle : IAcadEntity { }
    public interface AcadEntity : IAcadEntity { }
    public interface AcadLWPolyline : IAcadLWPolyline, AcadEntity { }
    public interface AcadCircle : IAcadCircle, AcadEntity { }

    /// <summary>An indexed COM property (e.g. Coordinate[i]).</summary>
    public class ComIndexedProperty
    {
        private readonly Func<int, object> get; private readonly Action<int, object> set;
        public ComIndexedProperty(Func<int, object> get, Action<int, object> set) { this.get = get; this.set = set; }
        public object this[int i] { get => get(i); set => set(i, value); }
    }
}

namespace Autodesk.AutoCAD.Interop
{
    using Autodesk.AutoCAD.Interop.Common;

    /// <summary>The COM wrapper of a database entity, as the host hands it to palette properties.</summary>
    public class AcadEntityObject : AcadEntity
    {
        protected readonly ObjectId Id;
        protected AcadEntityObject(ObjectId id) { Id = id; }
        public long ObjectID => Id.OldIdPtr.ToInt64();
        public string EntityName { get; private set; }
        /// <summary>Makes the wrapper of the entity's class (polyline, circle or plain entity).</summary>
        public static AcadEntity Wrap(Entity e)
        {
            var w = e is Polyline ? new AcadLWPolylineObject(e.ObjectId) : e is Circle ? new AcadCircleObject(e.ObjectId) : new AcadEntityObject(e.ObjectId);
            w.EntityName = ClassName(e.GetType());
            return w;
        }
        internal static string ClassName(Type t) { var n = RXClass.GetClass(t).Name; return n.StartsWith("AcDb") ? n : "AcDb" + t.Name.Replace("DB", ""); }
    }

    public class AcadCircleObject : AcadEntityObject, AcadCircle { internal AcadCircleObject(ObjectId id) : base(id) { } }

    public class AcadLWPolylineObject : AcadEntityObject, AcadLWPolyline
    {
        internal AcadLWPolylineObject(ObjectId id) : base(id) { }
        /// <summary>Vertex i as {x, y}; setting it moves that vertex.</summary>
        public ComIndexedProperty Coordinate => new ComIndexedProperty(
            i => { using (var tr = Id.Database.TransactionManager.StartOpenCloseTransaction()) { var p = ((Polyline)tr.GetObject(Id, OpenMode.ForRead)).GetPoint2dAt(i); return new[] { p.X, p.Y }; } },
            (i, v) => { var a = (double[])v; using (var tr = Id.Database.TransactionManager.StartOpenCloseTransaction()) { ((Polyline)tr.GetObject(Id, OpenMode.ForWrite)).SetPointAt(i, new Point2d(a[0], a[1])); tr.Commit(); } });
    }
}
