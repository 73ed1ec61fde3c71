// Stand-in for AutoCAD's database services data containers: DBDictionary (sorted, case-insensitive keys),
// Xrecord, ResultBuffer and TypedValue (group code + value, values kept in the type their DXF code implies).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using Autodesk.AutoCAD.Runtime;

namespace Autodesk.AutoCAD.DatabaseServices
{
    public struct TypedValue : IEquatable<TypedValue>
    {
        public TypedValue(int typeCode, object value) { TypeCode = (short)typeCode; Value = value; }
        public short TypeCode { get; }
        public object Value { get; }
        /// <summary>The CLR type a stored value of this group code has (null: kept as given).</summary>
        static Type StoredType(int c) =>
            (c >= 0 && c <= 9) || c == 100 || c == 102 || c == 999 || (c >= 300 && c <= 309) || (c >= 410 && c <= 419) || (c >= 470 && c <= 479) || (c >= 1000 && c <= 1003) ? typeof(string)
            : (c >= 38 && c <= 59) || (c >= 140 && c <= 149) || (c >= 460 && c <= 469) || (c >= 1040 && c <= 1042) ? typeof(double)
            : (c >= 60 && c <= 79) || (c >= 170 && c <= 179) || (c >= 270 && c <= 289) || (c >= 370 && c <= 389) || (c >= 400 && c <= 409) || c == 1070 ? typeof(short)
            : (c >= 90 && c <= 99) || (c >= 420 && c <= 429) || (c >= 440 && c <= 459) || c == 1071 ? typeof(int)
            : (c >= 160 && c <= 169) ? typeof(long) : (c >= 290 && c <= 299) ? typeof(bool) : null;
        /// <summary>The value as the database stores it (e.g. an int under 1070 comes back as a short).</summary>
        internal TypedValue Normalized()
        {
            var t = StoredType(TypeCode);
            if (t == null || Value == null || Value.GetType() == t || !(Value is IConvertible)) return this;
            try { return new TypedValue(TypeCode, Convert.ChangeType(Value is Enum ? Convert.ToInt64(Value) : Value, t, CultureInfo.InvariantCulture)); }
            catch (System.Exception e) when (e is FormatException || e is OverflowException || e is InvalidCastException) { throw DbError.Of("eInvalidInput"); }
        }
        public bool Equals(TypedValue o) => TypeCode == o.TypeCode && Equals(Value, o.Value);
        public override bool Equals(object o) => o is TypedValue t && Equals(t);
        public override int GetHashCode() => TypeCode ^ (Value?.GetHashCode() ?? 0);
        public static bool operator ==(TypedValue a, TypedValue b) => a.Equals(b);
        public static bool operator !=(TypedValue a, TypedValue b) => !a.Equals(b);
        public override string ToString() => "(" + TypeCode + "," + Convert.ToString(Value, CultureInfo.InvariantCulture) + ")";
    }

    public sealed class ResultBuffer : DisposableWrapper, IEnumerable
    {
        readonly List<TypedValue> _items = new List<TypedValue>();
        public ResultBuffer() { }
        public ResultBuffer(params TypedValue[] values) { _items.AddRange(values); }
        public void Add(TypedValue value) => _items.Add(value);
        public TypedValue[] AsArray() => _items.ToArray();
        public ResultBufferEnumerator GetEnumerator() => new ResultBufferEnumerator(_items.ToArray());
        IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
        public override string ToString() => string.Concat(_items);
    }

    public class ResultBufferEnumerator : IEnumerator
    {
        readonly TypedValue[] _items; int _i = -1;
        internal ResultBufferEnumerator(TypedValue[] items) { _items = items; }
        public TypedValue Current => _items[_i];
        object IEnumerator.Current => Current;
        public bool MoveNext() => ++_i < _items.Length;
        public void Reset() => _i = -1;
    }

    public class Xrecord : DBObject
    {
        List<TypedValue> _data;
        public Xrecord() { }
        public virtual ResultBuffer Data
        {
            get => _data == null ? null : new ResultBuffer(_data.ToArray());
            set { AssertWriteEnabled(); _data = value?.AsArray().Select(v => v.Normalized()).ToList(); }
        }
    }

    public struct DBDictionaryEntry
    {
        public DBDictionaryEntry(string key, ObjectId value) { Key = key; Value = value; }
        public string Key { get; }
        public ObjectId Value { get; }
    }

    public class DbDictionaryEnumerator : IEnumerator
    {
        readonly List<DBDictionaryEntry> _items; int _i = -1;
        internal DbDictionaryEnumerator(List<DBDictionaryEntry> items) { _items = items; }
        public DBDictionaryEntry Current => _items[_i];
        object IEnumerator.Current => Current;
        public bool MoveNext() => ++_i < _items.Count;
        public void Reset() => _i = -1;
    }

    /// <summary>Named entries owning their objects; erased entries are skipped by lookups and enumeration.</summary>
    public class DBDictionary : DBObject, IEnumerable
    {
        readonly SortedList<string, ObjectId> _items = new SortedList<string, ObjectId>(StringComparer.OrdinalIgnoreCase);
        public DBDictionary() { }
        static bool Live(ObjectId id) => id.Target is DBObject o && o.Database != null && !o.IsErased;
        public virtual bool Contains(string key) => key != null && _items.TryGetValue(key, out var id) && Live(id);
        public virtual ObjectId GetAt(string key) => Contains(key) ? _items[key] : throw DbError.Of("eKeyNotFound");
        public virtual ObjectId this[string key] => GetAt(key);
        public virtual int Count => _items.Values.Count(Live);
        /// <summary>Adds newValue to the database (owned by this dictionary) under key; an object already there is erased.</summary>
        public virtual ObjectId SetAt(string key, DBObject newValue)
        {
            if (string.IsNullOrEmpty(key) || newValue == null) throw DbError.Of("eInvalidInput");
            if (Database == null) throw DbError.Of("eNoDatabase");
            if (newValue.Database != null && newValue.Database != Database) throw DbError.Of("eWrongDatabase");
            AssertWriteEnabled();
            if (_items.TryGetValue(key, out var old) && old != newValue.ObjectId && Live(old)) old.Target.EraseWith(this);
            var id = newValue.Database == null ? Database.AddObject(newValue, ObjectId) : newValue.ObjectId;
            newValue.SetOwner(ObjectId);
            _items[key] = id;
            return id;
        }
        /// <summary>Adds an entry without the open-for-write check (used when the database builds itself).</summary>
        internal ObjectId SetAtBuild(string key, DBObject value) { var id = Database.AddObject(value, ObjectId); _items[key] = id; return id; }
        /// <summary>
        /// Returns nothing in this stub, while AutoCAD's DBDictionary.Remove(string) returns the
        /// ObjectId of the entry it removes.
        /// </summary>
        public virtual void Remove(string key)
        {
            AssertWriteEnabled();
            if (key == null || !_items.TryGetValue(key, out var id)) throw DbError.Of("eKeyNotFound");
            _items.Remove(key); id.Target?.SetOwner(ObjectId.Null);
        }
        public virtual void Remove(ObjectId id)
        {
            AssertWriteEnabled();
            int i = _items.IndexOfValue(id);
            if (i < 0) throw DbError.Of("eKeyNotFound");
            _items.RemoveAt(i); id.Target?.SetOwner(ObjectId.Null);
        }
        public virtual DbDictionaryEnumerator GetEnumerator() => new DbDictionaryEnumerator(_items.Where(p => Live(p.Value)).Select(p => new DBDictionaryEntry(p.Key, p.Value)).ToList());
        IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
        internal override void RemoveChild(ObjectId id) { base.RemoveChild(id); int i = _items.IndexOfValue(id); if (i >= 0) _items.RemoveAt(i); }
    }
}
