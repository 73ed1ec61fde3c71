// Stand-in for AutoCAD's database services identifiers: an ObjectId wraps a key into one process-wide
// id -> object registry (DBObject.Lookup); a Handle is a database-unique number shown in hex.
using System;
using System.Collections;
using System.Collections.Generic;
using Autodesk.AutoCAD.Runtime;

namespace Autodesk.AutoCAD.DatabaseServices
{
    public enum OpenMode { ForRead = 0, ForWrite = 1, ForNotify = 2 }
    public enum AnnotativeStates { False = 0, True = 1, NotApplicable = 2 }
    public enum DuplicateRecordCloning { NotApplicable = 0, Ignore = 1, Replace = 2, XrefMangleName = 3, MangleName = 4 }
    public enum DwgVersion { AC1015 = 23, AC1018 = 25, AC1021 = 27, AC1024 = 29, AC1027 = 31, AC1032 = 33, Current = 33, Newest = 33 }
    public enum UnitsValue { Undefined = 0, Inches = 1, Feet = 2, Miles = 3, Millimeters = 4, Centimeters = 5, Meters = 6, Kilometers = 7, MicroInches = 8, Mils = 9, Yards = 10, Angstroms = 11, Nanometers = 12, Microns = 13, Decimeters = 14, Dekameters = 15, Hectometers = 16, Gigameters = 17, Astronomical = 18, LightYears = 19, Parsecs = 20 }
    /// <summary>DXF group codes (the values are the codes themselves).</summary>
    public enum DxfCode
    {
        Operator = -4, Start = 0, Text = 1, Int32 = 90, LayoutName = 410,
        ExtendedDataAsciiString = 1000, ExtendedDataRegAppName = 1001, ExtendedDataControlString = 1002, ExtendedDataLayerName = 1003,
        ExtendedDataBinaryChunk = 1004, ExtendedDataHandle = 1005, ExtendedDataXCoordinate = 1010, ExtendedDataReal = 1040,
        ExtendedDataDist = 1041, ExtendedDataScale = 1042, ExtendedDataInteger16 = 1070, ExtendedDataInteger32 = 1071,
    }

    /// <summary>Errors of the stand-in database (one place, so the exception type can be changed at once).</summary>
    internal static class DbError
    {
        internal static System.Exception Of(string status) => new Runtime.Exception((Runtime.ErrorStatus)Enum.Parse(typeof(Runtime.ErrorStatus), status.Substring(1)));
    }

    public struct Handle : IEquatable<Handle>
    {
        public Handle(long value) { Value = value; }
        public long Value { get; }
        public bool Equals(Handle o) => Value == o.Value;
        public override bool Equals(object o) => o is Handle h && Equals(h);
        public override int GetHashCode() => Value.GetHashCode();
        public static bool operator ==(Handle a, Handle b) => a.Value == b.Value;
        public static bool operator !=(Handle a, Handle b) => a.Value != b.Value;
        public override string ToString() => Value.ToString("X");
    }

    public struct ObjectId : IComparable<ObjectId>, IEquatable<ObjectId>
    {
        readonly long _key;
        public ObjectId(IntPtr oldId) { _key = oldId.ToInt64(); }
        public ObjectId(long oldId) { _key = oldId; }
        internal long Key => _key;
        /// <summary>The key as a pointer: what a COM ObjectID carries (new ObjectId((IntPtr)x.ObjectID) gives the id back).</summary>
        internal IntPtr OldIdPtr => new IntPtr(_key);
        /// <summary>
        /// Resolves the id by looking its number up in the stub's process-wide registry, while an
        /// AutoCAD ObjectId carries the address of a native object stub.
        /// </summary>
        internal DBObject Target => _key == 0 ? null : DBObject.Lookup(_key);
        public static ObjectId Null => default;
        public bool IsNull => _key == 0;
        public bool IsValid => Target?.Database != null;
        public bool IsErased => Target?.IsErased ?? false;
        public Handle Handle => Target?.Handle ?? default;
        public Database Database => Target?.Database;
        public RXClass ObjectClass => Target == null ? null : RXClass.GetClass(Target.GetType());
        /// <summary>Opens the object in the top transaction of its database.</summary>
        public DBObject GetObject(OpenMode mode)
        {
            var db = Database ?? throw DbError.Of(IsNull ? "eNullObjectId" : "eInvalidObjectId");
            var tr = db.TransactionManager.TopTransaction ?? throw DbError.Of("eNoActiveTransactions");
            return tr.GetObject(this, mode);
        }
        public int CompareTo(ObjectId other) => _key.CompareTo(other._key);
        public bool Equals(ObjectId o) => _key == o._key;
        public override bool Equals(object o) => o is ObjectId i && i._key == _key;
        public override int GetHashCode() => _key.GetHashCode();
        public static bool operator ==(ObjectId a, ObjectId b) => a._key == b._key;
        public static bool operator !=(ObjectId a, ObjectId b) => a._key != b._key;
        public override string ToString() => "(" + _key + ")";
    }

    public sealed class ObjectIdCollection : DisposableWrapper, IEnumerable<ObjectId>
    {
        readonly List<ObjectId> _ids = new List<ObjectId>();
        public ObjectIdCollection() { }
        public int Add(ObjectId id) { _ids.Add(id); return _ids.Count - 1; }
        public int Count => _ids.Count;
        public ObjectId this[int index] { get => _ids[index]; set => _ids[index] = value; }
        public bool Contains(ObjectId id) => _ids.Contains(id);
        public IEnumerator<ObjectId> GetEnumerator() => _ids.GetEnumerator();
        IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
    }

    public struct IdPair
    {
        internal IdPair(ObjectId key, ObjectId value, bool isCloned) { Key = key; Value = value; IsCloned = isCloned; }
        public ObjectId Key { get; }
        public ObjectId Value { get; }
        public bool IsCloned { get; }
    }

    /// <summary>Source id -> clone id map filled by deep/wblock cloning (Add).</summary>
    public class IdMapping : DisposableWrapper, IEnumerable
    {
        readonly Dictionary<ObjectId, IdPair> _map = new Dictionary<ObjectId, IdPair>();
        public IdMapping() { }
        internal void Add(IdPair pair) => _map[pair.Key] = pair;
        internal void Add(ObjectId key, ObjectId value) => Add(new IdPair(key, value, true));
        public virtual IdPair Lookup(ObjectId key) => _map.TryGetValue(key, out var p) ? p : throw DbError.Of("eKeyNotFound");
        public virtual IEnumerator GetEnumerator() => _map.Values.GetEnumerator();
    }
}
