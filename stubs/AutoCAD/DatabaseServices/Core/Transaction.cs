// Stand-in for AutoCAD's database services transactions: each transaction holds the objects it opened;
// the first open for write keeps a snapshot; Commit closes them (raising ObjectModified) or hands them to
// the enclosing transaction; Abort restores the snapshots and unappends the objects added in it.
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using Autodesk.AutoCAD.Runtime;

namespace Autodesk.AutoCAD.DatabaseServices
{
    public class Transaction : RXObject
    {
        internal sealed class Hold { internal Transaction Tx; internal DBObject Obj; internal OpenMode Mode; internal object[] Snap; internal bool Added; }
        sealed class RefEq : IEqualityComparer<DBObject> { public bool Equals(DBObject a, DBObject b) => ReferenceEquals(a, b); public int GetHashCode(DBObject o) => RuntimeHelpers.GetHashCode(o); }
        readonly Dictionary<DBObject, Hold> _map = new Dictionary<DBObject, Hold>(new RefEq());
        readonly List<Hold> _order = new List<Hold>();
        readonly TransactionManager _manager;
        bool _done;
        internal Transaction(TransactionManager manager) { _manager = manager; }

        public virtual DBObject GetObject(ObjectId id, OpenMode mode) => GetObject(id, mode, false, false);
        public virtual DBObject GetObject(ObjectId id, OpenMode mode, bool openErased) => GetObject(id, mode, openErased, false);
        public virtual DBObject GetObject(ObjectId id, OpenMode mode, bool openErased, bool forceOpenOnLockedLayer)
        {
            if (_done) throw DbError.Of("eTransactionEnded");
            if (id.IsNull) throw DbError.Of("eNullObjectId");
            var o = id.Target;
            if (o?.Database == null) throw DbError.Of("eInvalidObjectId");
            if (o.IsErased && !openErased) throw DbError.Of("eWasErased");
            if (mode == OpenMode.ForWrite && !forceOpenOnLockedLayer && o is Entity e && e.LayerId.Target is LayerTableRecord l && l.IsLocked) throw DbError.Of("eOnLockedLayer");
            return Open(o, mode);
        }
        internal DBObject Open(DBObject o, OpenMode mode)
        {
            if (!_map.TryGetValue(o, out var h)) { h = new Hold { Tx = this, Obj = o, Mode = OpenMode.ForRead }; _map[o] = h; _order.Add(h); o._holds.Add(h); }
            if (mode == OpenMode.ForWrite)
            {
                h.Mode = OpenMode.ForWrite;
                if (h.Snap == null && !h.Added && !o._undoOff && o.Database != null) h.Snap = o.TakeSnapshot();
                if (o.Database != null) o._modified = true;
            }
            return o;
        }
        /// <summary>Marks the object as created in this transaction (Abort unappends it).</summary>
        internal void TrackAdded(DBObject o) { Open(o, OpenMode.ForRead); var h = _map[o]; h.Mode = OpenMode.ForWrite; h.Added = true; h.Snap = null; }

        public virtual void AddNewlyCreatedDBObject(DBObject obj, bool add)
        {
            if (_done) throw DbError.Of("eTransactionEnded");
            if (add) TrackAdded(obj);
            else if (_map.TryGetValue(obj, out var h)) { _map.Remove(obj); _order.Remove(h); obj._holds.Remove(h); }
        }

        public virtual void Commit()
        {
            if (_done) throw DbError.Of("eTransactionEnded");
            var parent = Detach();
            _done = true;
            if (parent == null) { Close(true); return; }
            foreach (var h in _order)
            {
                var o = h.Obj; o._holds.Remove(h);
                if (parent._map.TryGetValue(o, out var p))
                {
                    if (h.Mode == OpenMode.ForWrite) p.Mode = OpenMode.ForWrite;
                    p.Added |= h.Added;
                    if (p.Snap == null && !p.Added) p.Snap = h.Snap;
                }
                else { h.Tx = parent; parent._map[o] = h; parent._order.Add(h); o._holds.Add(h); }
            }
            _order.Clear(); _map.Clear();
        }

        public virtual void Abort()
        {
            if (_done) return;
            Detach(true);
            _done = true;
            DBObject.s_undoing = true;
            try
            {
                for (int i = _order.Count - 1; i >= 0; i--) if (!_order[i].Added && _order[i].Snap != null) _order[i].Obj.Restore(_order[i].Snap);
                for (int i = _order.Count - 1; i >= 0; i--) if (_order[i].Added) _order[i].Obj.Database?.RemoveObject(_order[i].Obj);
            }
            finally { DBObject.s_undoing = false; }
            Close(false);
        }

        /// <summary>Leaves the manager's stack (an abort first aborts the transactions started inside it); returns the enclosing one.</summary>
        Transaction Detach(bool abort = false)
        {
            if (_manager == null) return null;
            while (abort && _manager.TopTransaction != this && _manager.Contains(this)) _manager.TopTransaction.Abort();
            if (_manager.TopTransaction != this) throw DbError.Of("eNotTopTransaction");
            _manager.Pop();
            return _manager.TopTransaction;
        }
        void Close(bool commit)
        {
            var closed = new List<(DBObject, bool)>();
            foreach (var h in _order) { h.Obj._holds.Remove(h); if (h.Obj._holds.Count == 0) closed.Add((h.Obj, commit && !h.Added)); }
            _order.Clear(); _map.Clear();
            foreach (var (o, notify) in closed) o.Closed(notify);
        }
        protected override void Dispose(bool disposing) { if (!_done) Abort(); base.Dispose(disposing); }
    }

    /// <summary>A transaction of its own, outside any transaction manager's stack; works on objects of any database.</summary>
    public class OpenCloseTransaction : Transaction
    {
        public OpenCloseTransaction() : base(null) { }
    }

    public class TransactionManager : RXObject
    {
        readonly List<Transaction> _stack = new List<Transaction>();
        internal TransactionManager(Database db) { Database = db; }
        internal Database Database { get; }
        /// <summary>
        /// TopTransaction is internal in this stub, whereas AutoCAD's TransactionManager exposes
        /// TopTransaction as a public property.
        /// </summary>
        internal Transaction TopTransaction => _stack.Count == 0 ? null : _stack[_stack.Count - 1];
        internal void Pop() => _stack.RemoveAt(_stack.Count - 1);
        internal bool Contains(Transaction t) => _stack.Contains(t);
        public virtual Transaction StartTransaction() { var t = new Transaction(this); _stack.Add(t); return t; }
        public virtual OpenCloseTransaction StartOpenCloseTransaction() => new OpenCloseTransaction();
    }
}

namespace Autodesk.AutoCAD.ApplicationServices
{
    /// <summary>The document's transaction manager: the database's own one (Database.TransactionManager is of this type).</summary>
    public class TransactionManager : Autodesk.AutoCAD.DatabaseServices.TransactionManager
    {
        internal TransactionManager(Autodesk.AutoCAD.DatabaseServices.Database db) : base(db) { }
    }
}
