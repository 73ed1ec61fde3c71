// Stand-in for AutoCAD's database entities: Entity, the base of everything drawn (layer, color, linetype,
// line weight, visibility, extents, intersections, cloning). TransformBy/Explode dispatch lives in the overrule
// part of this class; the geometry is done here through SubTransformBy/SubExplode of each entity class.
using System;
using System.Collections.Generic;
using System.Linq;
using Autodesk.AutoCAD.Colors;
using Autodesk.AutoCAD.Geometry;

namespace Autodesk.AutoCAD.DatabaseServices
{
    public abstract partial class Entity : DBObject
    {
        string layer = "0"; ObjectId layerId;
        string ltName = "ByLayer"; ObjectId ltId;
        Color color = Color.FromColorIndex(ColorMethod.ByLayer, 256);
        double ltScale = 1; LineWeight lineWeight = LineWeight.ByLayer; bool visible = true; PlotStyleDescriptor plotStyle;

        public virtual string Layer
        {
            get => layerId.IsNull ? layer : (Tables.Name(layerId) ?? layer);
            // Setting a layer name that the database lacks keeps the name with no layer id in this
            // stub, while AutoCAD throws an eKeyNotFound error.
            set { layer = value; layerId = Tables.Find(Database ?? HostApplicationServices.WorkingDatabase, db => db.LayerTableId, value); }
        }
        public virtual ObjectId LayerId
        {
            get => layerId.IsNull ? Tables.Find(Database, db => db.LayerTableId, layer) : layerId;
            set { layerId = value; layer = Tables.Name(value) ?? layer; }
        }
        public virtual ObjectId LinetypeId
        {
            get => ltId.IsNull ? Tables.Find(Database, db => db.LinetypeTableId, ltName) : ltId;
            set { ltId = value; ltName = Tables.Name(value) ?? ltName; }
        }
        public virtual Color Color { get => color; set => color = value ?? Color.FromColorIndex(ColorMethod.ByLayer, 256); }
        public virtual int ColorIndex { get => color.ColorIndex; set => color = Color.FromColorIndex(value == 256 ? ColorMethod.ByLayer : value == 0 ? ColorMethod.ByBlock : ColorMethod.ByAci, (short)value); }
        public virtual EntityColor EntityColor => color.EntityColor;
        public virtual double LinetypeScale { get => ltScale; set => ltScale = value; }
        public virtual LineWeight LineWeight { get => lineWeight; set => lineWeight = value; }
        public virtual bool Visible { get => visible; set => visible = value; }
        public virtual PlotStyleDescriptor PlotStyleNameId { get => plotStyle; set => plotStyle = value; }
        public virtual ObjectId BlockId => OwnerId;

        /// <summary>The entity's outline as line and arc pieces in world coordinates (used for extents and intersections).</summary>
        internal virtual IEnumerable<Seg> Segs() => Enumerable.Empty<Seg>();
        internal virtual IEnumerable<Point3d> BoundPoints() => Segs().SelectMany(s => s.Bounds());
        /// <summary>True when the first/last pieces may be extended (open curves).</summary>
        internal virtual bool Extendable => false;
        internal virtual Vector3d PlaneNormal => Vector3d.ZAxis;

        public virtual Extents3d? Bounds { get { var e = new Extents3d(); foreach (var p in BoundPoints()) e.AddPoint(p); return e.IsSet ? e : (Extents3d?)null; } }
        /// <summary>
        /// An entity with no geometry throws InvalidOperationException here, while AutoCAD raises
        /// its own runtime exception carrying the eInvalidExtents status.
        /// </summary>
        public virtual Extents3d GeometricExtents => Bounds ?? throw new InvalidOperationException("eInvalidExtents: the entity has no geometry");
        public virtual bool IsPlanar => true;
        public virtual Plane GetPlane() => new Plane(BoundPoints().DefaultIfEmpty(Point3d.Origin).First(), PlaneNormal);

        public virtual void IntersectWith(Entity entityPointer, Intersect intersectType, Point3dCollection points, IntPtr thisGraphicSystemMarker, IntPtr otherGraphicSystemMarker)
        {
            var a = Segs().ToList(); var b = entityPointer.Segs().ToList();
            bool ea = intersectType == Intersect.ExtendBoth && Extendable;
            bool eb = (intersectType == Intersect.ExtendBoth || intersectType == Intersect.ExtendArgument) && entityPointer.Extendable;
            for (var i = 0; i < a.Count; i++)
                for (var j = 0; j < b.Count; j++)
                    foreach (var p in Seg.Intersect(a[i], ea && i == 0, ea && i == a.Count - 1, b[j], eb && j == 0, eb && j == b.Count - 1))
                    {
                        var dup = false;
                        foreach (Point3d q in points) if (G.Same(p, q)) { dup = true; break; }
                        if (!dup) points.Add(p);
                    }
        }

        public virtual void SetDatabaseDefaults()
        {
            var db = Database ?? HostApplicationServices.WorkingDatabase;
            // Color, line weight and linetype scale always go back to ByLayer, ByLayer and 1 here,
            // while AutoCAD takes them from the database's current settings (CECOLOR, CELWEIGHT,
            // CELTSCALE).
            color = Color.FromColorIndex(ColorMethod.ByLayer, 256); lineWeight = LineWeight.ByLayer; ltScale = 1; visible = true;
            if (db == null) return;
            LayerId = db.Clayer; LinetypeId = db.Celtype;
        }

        public virtual void SetPropertiesFrom(Entity entity)
        {
            layer = entity.layer; layerId = entity.layerId; ltName = entity.ltName; ltId = entity.ltId; color = entity.color;
            ltScale = entity.ltScale; lineWeight = entity.lineWeight; visible = entity.visible; plotStyle = entity.plotStyle;
        }

        /// <summary>A copy that is not in a database: the same geometry, properties and xdata.</summary>
        public override object Clone()
        {
            var e = (Entity)Activator.CreateInstance(GetType(), true);
            e.Io(Save());
            var xd = XData; if (xd != null) e.XData = xd;
            return e;
        }

        /// <summary>The entity's state as a property bag (for cloning, drawing files and undo).</summary>
        internal Rec Save() { var r = new Rec(); Io(r); r.Reading = true; return r; }
        internal void Load(Rec r) { var was = r.Reading; r.Reading = true; Io(r); r.Reading = was; }

        /// <summary>Writes (r.Reading false) or reads (true) the entity's state; each class adds its own.</summary>
        internal virtual void Io(Rec r)
        {
            r.Id("layer", ref layerId, ref layer, db => db.LayerTableId);
            r.Id("linetype", ref ltId, ref ltName, db => db.LinetypeTableId);
            r.X("color", ref color); r.X("ltscale", ref ltScale); r.X("lineweight", ref lineWeight); r.X("visible", ref visible);
            var ps = plotStyle.Name; r.X("plotstyle", ref ps); plotStyle.Name = ps;
        }

        /// <summary>Transforms a point list in place (helper for the entity classes).</summary>
        internal static Point3d T(Matrix3d m, Point3d p) => p.TransformBy(m);
    }

    /// <summary>Look-ups in the symbol tables through open-close transactions.</summary>
    internal static class Tables
    {
        internal static string Name(ObjectId id)
        {
            if (id.IsNull || id.Database == null) return null;
            using (var tr = id.Database.TransactionManager.StartOpenCloseTransaction())
            {
                var r = tr.GetObject(id, OpenMode.ForRead, true) as SymbolTableRecord;
                tr.Commit();
                return r?.Name;
            }
        }
        internal static ObjectId Find(Database db, Func<Database, ObjectId> table, string name)
        {
            if (db == null || string.IsNullOrEmpty(name)) return ObjectId.Null;
            var tid = table(db); if (tid.IsNull) return ObjectId.Null;
            using (var tr = db.TransactionManager.StartOpenCloseTransaction())
            {
                var t = (SymbolTable)tr.GetObject(tid, OpenMode.ForRead);
                var id = t.Has(name) ? t[name] : ObjectId.Null;
                tr.Commit();
                return id;
            }
        }
    }
}
