// Stand-in for AutoCAD's database services object root (DBObject, DBObjectCollection): identity in the
// process-wide id registry, open state per transaction, xdata, extension dictionary, snapshots for Abort.
using System;
using System.Collections;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;
using Autodesk.AutoCAD.GraphicsInterface;
using Autodesk.AutoCAD.Runtime;

namespace Autodesk.AutoCAD.DatabaseServices
{
    public abstract partial class DBObject : Drawable
    {
        static readonly Dictionary<long, DBObject> s_registry = new Dictionary<long, DBObject>();
        static long s_nextKey;
        [ThreadStatic] internal static bool s_undoing;
        internal static DBObject Lookup(long key) { lock (s_registry) return s_registry.TryGetValue(key, out var o) ? o : null; }
        internal static long NewKey() { lock (s_registry) return ++s_nextKey; }
        internal static long Register(DBObject o, long key) { lock (s_registry) { if (key == 0) key = ++s_nextKey; s_registry[key] = o; return key; } }
        internal static void Unregister(long key) { lock (s_registry) s_registry.Remove(key); }

        // Identity and open state: not part of a snapshot, so an Abort leaves them alone.
        internal long _key, _handle;
        internal Database _db;
        internal List<Transaction.Hold> _holds = new List<Transaction.Hold>();
        internal bool _modified, _notifying, _notifyWrite, _undoOff, _graphicsModified;
        static readonly HashSet<string> s_kept = new HashSet<string> { nameof(_key), nameof(_handle), nameof(_db), nameof(_holds), nameof(_modified), nameof(_notifying), nameof(_notifyWrite), nameof(_undoOff), nameof(_graphicsModified) };
        // Data: snapshotted on first open for write, restored by Abort.
        ObjectId _owner, _extDict;
        bool _erased;
        List<TypedValue> _xdata;
        AnnotativeStates _annotative = AnnotativeStates.NotApplicable;

        protected DBObject() { }
        public virtual ObjectId ObjectId => _db == null ? ObjectId.Null : new ObjectId(_key);
        public override ObjectId Id => ObjectId;
        public virtual ObjectId OwnerId => _owner;
        internal void SetOwner(ObjectId owner) => _owner = owner;
        public virtual Database Database => _db;
        public virtual Handle Handle => new Handle(_handle);
        public virtual bool IsErased => _erased;
        public virtual bool IsWriteEnabled => _db == null ? !IsDisposed : _notifyWrite || _holds.Exists(h => h.Mode == OpenMode.ForWrite);
        public virtual bool IsReadEnabled => _db == null ? !IsDisposed : _notifying || _holds.Count > 0;
        public virtual bool IsNotifyEnabled => _notifying;
        public virtual bool IsNewObject => _db == null || _holds.Exists(h => h.Added);
        public virtual bool IsModified => _modified;
        public virtual bool IsUndoing => s_undoing;
        public virtual AnnotativeStates Annotative { get => _annotative; set { AssertWriteEnabled(); _annotative = value; } }
        public virtual ObjectId ExtensionDictionary => _extDict;
        public virtual bool HasFields => _extDict.Target is DBDictionary d && !d.IsErased && d.Contains("ACAD_FIELD");

        /// <summary>Throws unless the object is open for write; marks it modified. Mutators call it.</summary>
        protected internal void AssertWriteEnabled() { if (!IsWriteEnabled) throw DbError.Of("eNotOpenForWrite"); if (_db != null) _modified = true; }

        public virtual ResultBuffer XData
        {
            get => _xdata == null || _xdata.Count == 0 ? null : new ResultBuffer(_xdata.ToArray());
            set
            {
                AssertWriteEnabled();
                if (value == null) return;
                var items = value.AsArray();
                if (items.Length > 0 && items[0].TypeCode != (short)DxfCode.ExtendedDataRegAppName) throw DbError.Of("eBadDxfSequence");
                var groups = Groups(_xdata);
                foreach (var g in Groups(items))
                {
                    int i = groups.FindIndex(x => AppOf(x).Equals(AppOf(g), StringComparison.OrdinalIgnoreCase));
                    if (g.Count == 1) { if (i >= 0) groups.RemoveAt(i); }   // the bare name removes that application's data
                    else if (i >= 0) groups[i] = g; else groups.Add(g);
                }
                _xdata = groups.SelectMany(g => g).ToList();
            }
        }
        public virtual ResultBuffer GetXDataForApplication(string regAppName)
        {
            var g = Groups(_xdata).FirstOrDefault(x => AppOf(x).Equals(regAppName, StringComparison.OrdinalIgnoreCase));
            return g == null ? null : new ResultBuffer(g.ToArray());
        }
        static string AppOf(List<TypedValue> g) => Convert.ToString(g[0].Value) ?? "";
        static List<List<TypedValue>> Groups(IEnumerable<TypedValue> items)
        {
            var r = new List<List<TypedValue>>();
            foreach (var tv in items ?? Enumerable.Empty<TypedValue>())
            {
                if (tv.TypeCode == (short)DxfCode.ExtendedDataRegAppName) r.Add(new List<TypedValue>());
                else if (r.Count == 0 || tv.TypeCode < 1000) throw DbError.Of("eBadDxfSequence");
                r[r.Count - 1].Add(tv.Normalized());
            }
            return r;
        }

        public virtual void CreateExtensionDictionary()
        {
            if (_extDict.Target is DBDictionary d && !d.IsErased) return;
            if (_db == null) throw DbError.Of("eNoDatabase");
            AssertWriteEnabled();
            _extDict = _db.AddObject(new DBDictionary(), ObjectId);
        }

        public virtual void UpgradeOpen()
        {
            if (IsWriteEnabled) throw DbError.Of("eWasOpenedForWrite");
            if (_holds.Count > 0) { var h = _holds[_holds.Count - 1]; h.Tx.Open(this, OpenMode.ForWrite); }
            else if (_notifying) _notifyWrite = true;
            else throw DbError.Of("eNotOpenForRead");
        }
        public virtual void DowngradeOpen()
        {
            var h = _holds.LastOrDefault(x => x.Mode == OpenMode.ForWrite);
            if (h != null) h.Mode = OpenMode.ForRead; else _notifyWrite = false;
        }
        public virtual void Erase() => Erase(true);
        public virtual void Erase(bool erasing)
        {
            if (_db == null) throw DbError.Of("eNoDatabase");
            if (_erased == erasing) throw DbError.Of(erasing ? "eWasErased" : "eWasNotErased");
            AssertWriteEnabled();
            _erased = erasing;
            _db.RaiseErased(this, erasing);
        }
        /// <summary>Erases this object, opened for write in the transaction that holds <paramref name="holder"/> (if any).</summary>
        internal void EraseWith(DBObject holder)
        {
            var h = holder._holds.LastOrDefault();
            if (h != null) h.Tx.Open(this, OpenMode.ForWrite);
            if (IsWriteEnabled) Erase(true); else if (!_erased) { _erased = true; _db.RaiseErased(this, true); }
        }
        /// <summary>Flags (or clears) a pending redraw; draw overrules call it while the object is only open for read.</summary>
        public virtual void RecordGraphicsModified(bool set) => _graphicsModified = set;
        /// <summary>With undo recording off, opening for write takes no snapshot, so Abort cannot restore the object.</summary>
        public virtual void DisableUndoRecording(bool disable) => _undoOff = disable;

        /// <summary>Called by the database when a child object owned by this one is unappended.</summary>
        internal virtual void RemoveChild(ObjectId id) { if (_extDict == id) _extDict = ObjectId.Null; }

        /// <summary>The last holder closed it: raise ObjectModified once when committed and changed.</summary>
        internal void Closed(bool notify)
        {
            bool fire = notify && _modified && _db != null && !_notifying;
            _modified = false;
            if (!fire) return;
            _notifying = true;
            try { _db.RaiseModified(this); } finally { _notifying = false; _notifyWrite = false; }
        }

        /// <summary>A non-database-resident copy: data fields copied deeply, no id, no owner, no extension dictionary.</summary>
        public override object Clone()
        {
            var c = (DBObject)base.Clone();
            foreach (var f in StateFields(GetType())) f.SetValue(c, Copier.Copy(f.GetValue(this)));
            c._key = c._handle = 0; c._db = null; c._holds = new List<Transaction.Hold>();
            c._modified = c._notifying = c._notifyWrite = c._graphicsModified = false;
            c._owner = c._extDict = ObjectId.Null; c._erased = false;
            return c;
        }
        /// <summary>A database-resident object stays alive: disposing its wrapper releases nothing.</summary>
        protected override void Dispose(bool disposing) { if (_db == null) base.Dispose(disposing); }

        static readonly ConcurrentDictionary<Type, FieldInfo[]> s_fields = new ConcurrentDictionary<Type, FieldInfo[]>();
        /// <summary>Instance fields from the object's class up to DBObject, less the identity/open-state ones.</summary>
        static FieldInfo[] StateFields(Type t) => s_fields.GetOrAdd(t, x =>
        {
            var r = new List<FieldInfo>();
            for (var ty = x; ty != null && ty != typeof(Drawable); ty = ty.BaseType)
                r.AddRange(ty.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly).Where(f => ty != typeof(DBObject) || !s_kept.Contains(f.Name)));
            return r.ToArray();
        });
        internal object[] TakeSnapshot() => StateFields(GetType()).Select(f => Copier.Copy(f.GetValue(this))).ToArray();
        internal void Restore(object[] snap) { var fs = StateFields(GetType()); for (int i = 0; i < fs.Length; i++) fs[i].SetValue(this, snap[i]); }
    }

    /// <summary>Deep copy of plain data (lists, arrays, value objects); database objects, databases and delegates are shared.</summary>
    internal static class Copier
    {
        static readonly MethodInfo s_clone = typeof(object).GetMethod("MemberwiseClone", BindingFlags.Instance | BindingFlags.NonPublic);
        static readonly ConcurrentDictionary<Type, bool> s_plain = new ConcurrentDictionary<Type, bool>();
        sealed class RefEq : IEqualityComparer<object> { public new bool Equals(object a, object b) => ReferenceEquals(a, b); public int GetHashCode(object o) => RuntimeHelpers.GetHashCode(o); }
        const BindingFlags All = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
        static bool Plain(Type t) => s_plain.GetOrAdd(t, x => x.IsPrimitive || x.IsEnum || x == typeof(string) || x == typeof(decimal) || x.IsPointer
            || (x.IsValueType && x.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic).All(f => f.FieldType != x && Plain(f.FieldType))));
        static bool Shared(object v) => v is DBObject || v is Database || v is Transaction || v is TransactionManager || v is RXClass || v is ObjectContext || v is ObjectContextCollection || v is ObjectContextManager || v is Delegate
            || v is MemberInfo || v is WeakReference || v is System.Runtime.ConstrainedExecution.CriticalFinalizerObject || (v is MarshalByRefObject && !(v is DisposableWrapper));
        internal static object Copy(object v) => Copy(v, new Dictionary<object, object>(new RefEq()));
        static object Copy(object v, Dictionary<object, object> seen)
        {
            if (v == null || Plain(v.GetType()) || Shared(v)) return v;
            if (seen.TryGetValue(v, out var done)) return done;
            if (v is Array a)
            {
                var b = (Array)a.Clone(); seen[v] = b;
                if (a.Rank == 1 && !Plain(a.GetType().GetElementType())) for (int i = 0; i < a.Length; i++) b.SetValue(Copy(a.GetValue(i), seen), i);
                return b;
            }
            var c = s_clone.Invoke(v, null); seen[v] = c;
            for (var t = v.GetType(); t != null; t = t.BaseType)
                foreach (var f in t.GetFields(All)) if (!Plain(f.FieldType)) f.SetValue(c, Copy(f.GetValue(v), seen));
            return c;
        }
    }

    public class DBObjectCollection : DisposableWrapper, IEnumerable
    {
        readonly List<DBObject> _items = new List<DBObject>();
        public DBObjectCollection() { }
        public virtual DBObject this[int index] { get => _items[index]; set => _items[index] = value; }
        public virtual int Count => _items.Count;
        public virtual int Add(DBObject o) { _items.Add(o); return _items.Count - 1; }
        public virtual void Remove(DBObject o) => _items.Remove(o);
        public virtual void Clear() => _items.Clear();
        public virtual bool Contains(DBObject o) => _items.Contains(o);
        public virtual IEnumerator GetEnumerator() => _items.GetEnumerator();
    }
}
