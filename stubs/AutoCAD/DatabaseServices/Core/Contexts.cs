// Stand-in for AutoCAD's database services object contexts: the per-database annotation scale collection
// ("ACDB_ANNOTATIONSCALES") whose current scale is the CANNOSCALE variable.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Autodesk.AutoCAD.Runtime;

namespace Autodesk.AutoCAD.DatabaseServices
{
    public class ObjectContext : RXObject
    {
        public virtual string Name { get; set; } = "";
        public virtual string CollectionName { get; internal set; } = "";
    }

    /// <summary>Paper units : drawing units; Scale = PaperUnits / DrawingUnits (1:100 -> 0.01).</summary>
    public class AnnotationScale : ObjectContext
    {
        public AnnotationScale() { }
        internal AnnotationScale(string name, double paperUnits, double drawingUnits) { Name = name; PaperUnits = paperUnits; DrawingUnits = drawingUnits; }
        public virtual double PaperUnits { get; set; } = 1;
        public virtual double DrawingUnits { get; set; } = 1;
        public virtual double Scale => DrawingUnits == 0 ? 0 : PaperUnits / DrawingUnits;
    }

    public class ObjectContextCollection : RXObject, IEnumerable
    {
        readonly List<ObjectContext> _items = new List<ObjectContext>();
        readonly Action<string> _changed;
        ObjectContext _current;
        internal ObjectContextCollection(string name, Action<string> changed) { Name = name; _changed = changed; }
        public virtual string Name { get; }
        internal void Add(ObjectContext c) { c.CollectionName = Name; _items.Add(c); if (_current == null) _current = c; }
        /// <summary>
        /// This lookup is internal here, whereas AutoCAD's ObjectContextCollection exposes
        /// GetContext publicly and adds scales through a public AddContext.
        /// </summary>
        internal ObjectContext GetContext(string name) => _items.FirstOrDefault(c => string.Equals(c.Name, name, StringComparison.OrdinalIgnoreCase));
        public virtual ObjectContext CurrentContext
        {
            get => _current;
            set
            {
                if (value == null || !_items.Contains(value)) throw DbError.Of("eInvalidInput");
                if (ReferenceEquals(value, _current)) return;
                _current = value;
                _changed?.Invoke(Name);
            }
        }
        public virtual IEnumerator GetEnumerator() => _items.ToList().GetEnumerator();
    }

    public class ObjectContextManager : RXObject
    {
        internal const string AnnotationScales = "ACDB_ANNOTATIONSCALES";
        readonly Dictionary<string, ObjectContextCollection> _collections = new Dictionary<string, ObjectContextCollection>(StringComparer.OrdinalIgnoreCase);
        internal ObjectContextManager(Database db)
        {
            var scales = new ObjectContextCollection(AnnotationScales, n => db.RaiseVar("CANNOSCALE"));
            foreach (var (p, d) in new[] { (1, 1), (1, 2), (1, 4), (1, 5), (1, 8), (1, 10), (1, 16), (1, 20), (1, 25), (1, 30), (1, 40), (1, 50), (1, 100), (1, 200), (1, 500), (1, 1000), (2, 1), (4, 1), (5, 1), (8, 1), (10, 1), (100, 1) })
                scales.Add(new AnnotationScale(p + ":" + d, p, d));
            _collections[AnnotationScales] = scales;
        }
        public virtual ObjectContextCollection GetContextCollection(string name) => name != null && _collections.TryGetValue(name, out var c) ? c : null;
    }
}
