// Stand-in for AutoCAD's database services drawing database (all but file I/O): objects by handle, the
// symbol tables with model/paper space, the named objects dictionary, the per-database variables and the
// object events; plus HostApplicationServices, SymbolUtilityServices and LayoutManager.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using Autodesk.AutoCAD.Geometry;
using Autodesk.AutoCAD.Runtime;

namespace Autodesk.AutoCAD.DatabaseServices
{
    public delegate void ObjectEventHandler(object sender, ObjectEventArgs e);
    public delegate void ObjectErasedEventHandler(object sender, ObjectErasedEventArgs e);
    public class ObjectEventArgs : EventArgs
    {
        internal ObjectEventArgs(DBObject obj) { DBObject = obj; }
        public virtual DBObject DBObject { get; }
    }
    public class ObjectErasedEventArgs : EventArgs
    {
        internal ObjectErasedEventArgs(DBObject obj, bool erased) { DBObject = obj; Erased = erased; }
        public virtual DBObject DBObject { get; }
        public virtual bool Erased { get; }
    }

    /// <summary>The overall paper space viewport (what PaperSpaceVportId names).</summary>
    internal sealed class PaperSpaceViewport : DBObject { }

    public partial class Database : RXObject
    {
        readonly Dictionary<long, ObjectId> _byHandle = new Dictionary<long, ObjectId>();
        readonly Dictionary<long, long> _reserved = new Dictionary<long, long>();
        long _nextHandle = 1;
        readonly ObjectId _blockTable, _layerTable, _linetypeTable, _textStyleTable, _dimStyleTable, _regAppTable, _nod, _modelSpace, _paperSpace, _psVport;
        ObjectId _clayer, _celtype, _textstyle, _dimstyle, _tablestyle;
        bool _tileMode = true;
        UnitsValue _insunits = UnitsValue.Millimeters;
        string _dimblk = "";
        double _ltscale = 1, _dimscale = 1;
        /// <summary>DBMOD: bit 1 is set by any change to the objects; cleared by file I/O or the host.</summary>
        internal int Dbmod { get => Internal.NativeDbmod.Get(this); set => Internal.NativeDbmod.Set(this, value); }
        /// <summary>Name of the one paper space layout.</summary>
        internal string PaperLayout = "Layout1";

        public Database(bool buildDefaultDrawing, bool noDocument)
        {
            TransactionManager = new ApplicationServices.TransactionManager(this);
            ObjectContextManager = new ObjectContextManager(this);
            _blockTable = AddObject(new BlockTable(), ObjectId.Null);
            _layerTable = AddObject(new LayerTable(), ObjectId.Null);
            _linetypeTable = AddObject(new LinetypeTable(), ObjectId.Null);
            _textStyleTable = AddObject(new TextStyleTable(), ObjectId.Null);
            _dimStyleTable = AddObject(new DimStyleTable(), ObjectId.Null);
            _regAppTable = AddObject(new RegAppTable(), ObjectId.Null);
            _nod = AddObject(new DBDictionary(), ObjectId.Null);
            _modelSpace = Record(_blockTable, new BlockTableRecord(), BlockTableRecord.ModelSpace);
            _paperSpace = Record(_blockTable, new BlockTableRecord(), BlockTableRecord.PaperSpace);
            _psVport = AddObject(new PaperSpaceViewport(), _paperSpace);
            if (buildDefaultDrawing)
            {
                Record(_linetypeTable, new LinetypeTableRecord(), "ByBlock");
                _celtype = Record(_linetypeTable, new LinetypeTableRecord(), "ByLayer");
                Record(_linetypeTable, new LinetypeTableRecord { AsciiDescription = "Solid line" }, "Continuous");
                _clayer = Record(_layerTable, new LayerTableRecord(), "0");
                _textstyle = Record(_textStyleTable, new TextStyleTableRecord { FileName = "txt" }, "Standard");
                _dimstyle = Record(_dimStyleTable, new DimStyleTableRecord { Dimtxsty = _textstyle }, "Standard");
                Record(_regAppTable, new RegAppTableRecord(), "ACAD");
                foreach (var name in new[] { "ACAD_GROUP", "ACAD_LAYOUT", "ACAD_MLEADERSTYLE", "ACAD_TABLESTYLE" }) ((DBDictionary)_nod.Target).SetAtBuild(name, new DBDictionary());
                _tablestyle = TableStyles.SetAtBuild("Standard", new TableStyle());
            }
            Dbmod = 0;
            if (!noDocument && HostApplicationServices.WorkingDatabase == null) HostApplicationServices.WorkingDatabase = this;
        }
        ObjectId Record(ObjectId table, SymbolTableRecord r, string name) { r.SetName(name); return ((SymbolTable)table.Target).Append(r); }

        /// <summary>Makes o database-resident, owned by owner, with the given handle (0: the next free one).
        /// The transaction that holds the owner (else the top transaction) takes it as newly created.</summary>
        internal ObjectId AddObject(DBObject o, ObjectId owner, long handle = 0)
        {
            if (o._db != null) throw DbError.Of("eAlreadyInDb");
            if (handle == 0) handle = _nextHandle;
            else if (_byHandle.ContainsKey(handle)) throw DbError.Of("eHandleInUse");
            _nextHandle = Math.Max(_nextHandle, handle + 1);
            _reserved.TryGetValue(handle, out var key); _reserved.Remove(handle);
            o._key = DBObject.Register(o, key); o._db = this; o._handle = handle; o.SetOwner(owner);
            var id = o.ObjectId;
            _byHandle[handle] = id;
            var holder = owner.Target?._holds.LastOrDefault()?.Tx ?? TransactionManager.TopTransaction;
            holder?.TrackAdded(o);
            Dbmod |= 1;
            return id;
        }
        /// <summary>Unappends o (undo of its creation): ObjectUnappended, then it leaves its owner and the registry.</summary>
        internal void RemoveObject(DBObject o)
        {
            if (o._db != this) return;
            ObjectUnappended?.Invoke(this, new ObjectEventArgs(o));
            o.OwnerId.Target?.RemoveChild(o.ObjectId);
            _byHandle.Remove(o._handle); DBObject.Unregister(o._key);
            o._key = o._handle = 0; o._db = null; o.SetOwner(ObjectId.Null);
        }
        internal void RaiseModified(DBObject o) { Dbmod |= 1; ObjectModified?.Invoke(this, new ObjectEventArgs(o)); }
        internal void RaiseErased(DBObject o, bool erased) { Dbmod |= 1; ObjectErased?.Invoke(this, new ObjectErasedEventArgs(o, erased)); }
        internal void RaiseVar(string name) => SystemVariableChanged?.Invoke(this, new ApplicationServices.SystemVariableChangedEventArgs(name));

        public event ObjectEventHandler ObjectModified;
        public event ObjectErasedEventHandler ObjectErased;
        public event ObjectEventHandler ObjectUnappended;
        public event ApplicationServices.SystemVariableChangedEventHandler SystemVariableChanged;

        public virtual TransactionManager TransactionManager { get; }
        public virtual ObjectContextManager ObjectContextManager { get; }
        public virtual ObjectId BlockTableId => _blockTable;
        public virtual ObjectId LayerTableId => _layerTable;
        public virtual ObjectId LinetypeTableId => _linetypeTable;
        public virtual ObjectId TextStyleTableId => _textStyleTable;
        public virtual ObjectId DimStyleTableId => _dimStyleTable;
        public virtual ObjectId RegAppTableId => _regAppTable;
        public virtual ObjectId NamedObjectsDictionaryId => _nod;
        internal ObjectId ModelSpaceId => _modelSpace;
        internal ObjectId PaperSpaceId => _paperSpace;
        public virtual ObjectId CurrentSpaceId => _tileMode ? _modelSpace : _paperSpace;
        public virtual ObjectId PaperSpaceVportId => _psVport;
        public virtual ObjectId Clayer { get => _clayer; set => SetId(ref _clayer, value, typeof(LayerTableRecord), "CLAYER"); }
        public virtual ObjectId Celtype { get => _celtype; set => SetId(ref _celtype, value, typeof(LinetypeTableRecord), "CELTYPE"); }
        public virtual ObjectId Textstyle { get => _textstyle; set => SetId(ref _textstyle, value, typeof(TextStyleTableRecord), "TEXTSTYLE"); }
        public virtual ObjectId Dimstyle { get => _dimstyle; set => SetId(ref _dimstyle, value, typeof(DimStyleTableRecord), "DIMSTYLE"); }
        public virtual ObjectId Tablestyle { get => _tablestyle; set => SetId(ref _tablestyle, value, typeof(DBObject), "CTABLESTYLE"); }
        public virtual bool TileMode { get => _tileMode; set => Set(ref _tileMode, value, "TILEMODE"); }
        public virtual UnitsValue Insunits { get => _insunits; set => Set(ref _insunits, value, "INSUNITS"); }
        public virtual double Ltscale { get => _ltscale; set => Set(ref _ltscale, value > 0 ? value : throw DbError.Of("eInvalidInput"), "LTSCALE"); }
        public virtual double Dimscale { get => _dimscale; set => Set(ref _dimscale, value >= 0 ? value : throw DbError.Of("eInvalidInput"), "DIMSCALE"); }
        ObjectContextCollection Scales => ObjectContextManager.GetContextCollection(ObjectContextManager.AnnotationScales);
        public virtual AnnotationScale Cannoscale { get => (AnnotationScale)Scales.CurrentContext; set => Scales.CurrentContext = value; }
        public virtual Point3d Ucsorg { get; internal set; }
        public virtual Vector3d Ucsxdir { get; internal set; } = new Vector3d(1, 0, 0);
        public virtual Vector3d Ucsydir { get; internal set; } = new Vector3d(0, 1, 0);
        public virtual Point3d Pucsorg { get; internal set; }
        public virtual Vector3d Pucsxdir { get; internal set; } = new Vector3d(1, 0, 0);
        public virtual Vector3d Pucsydir { get; internal set; } = new Vector3d(0, 1, 0);

        void Set<T>(ref T field, T value, string var) { if (EqualityComparer<T>.Default.Equals(field, value)) return; field = value; RaiseVar(var); }
        void SetId(ref ObjectId field, ObjectId value, Type type, string var)
        {
            var o = value.Target;
            if (o == null || o.Database != this || o.IsErased || !type.IsInstanceOfType(o)) throw DbError.Of("eInvalidInput");
            Set(ref field, value, var);
        }

        public virtual bool TryGetObjectId(Handle h, out ObjectId id) => _byHandle.TryGetValue(h.Value, out id);
        /// <summary>The id of the object with that handle; with createIfNotFound, an id reserved for an object added later with that handle.</summary>
        public virtual ObjectId GetObjectId(bool createIfNotFound, Handle objHandle, int identifier)
        {
            if (identifier != 0) throw DbError.Of("eInvalidInput");   // reserved, must be 0
            if (_byHandle.TryGetValue(objHandle.Value, out var id)) return id;
            if (!createIfNotFound) throw DbError.Of("eUnknownHandle");
            if (!_reserved.TryGetValue(objHandle.Value, out var key)) _reserved[objHandle.Value] = key = DBObject.NewKey();
            return new ObjectId(key);
        }

        static string NameOf(ObjectId id) => (id.Target as SymbolTableRecord)?.Name ?? "";
        ObjectId Lookup(ObjectId table, object name) => ((SymbolTable)table.Target).Find(Convert.ToString(name)) is var id && !id.IsNull ? id : throw DbError.Of("eInvalidInput");
        DBDictionary TableStyles => ((DBDictionary)_nod.Target).Contains("ACAD_TABLESTYLE") ? (DBDictionary)((DBDictionary)_nod.Target).GetAt("ACAD_TABLESTYLE").Target : null;

        /// <summary>Value of a database-held system variable; null when the name is not one.</summary>
        internal object GetVar(string name)
        {
            switch (name?.ToUpperInvariant())
            {
                case "CLAYER": return NameOf(_clayer);
                case "CELTYPE": return NameOf(_celtype);
                case "TEXTSTYLE": return NameOf(_textstyle);
                case "DIMSTYLE": return NameOf(_dimstyle);
                case "CTABLESTYLE": { var d = TableStyles; if (d != null) foreach (DBDictionaryEntry e in d) if (e.Value == _tablestyle) return e.Key; return ""; }
                case "CANNOSCALE": return Cannoscale?.Name ?? "";
                case "TILEMODE": return (short)(_tileMode ? 1 : 0);
                case "INSUNITS": return (short)_insunits;
                case "LTSCALE": return _ltscale;
                case "DIMSCALE": return _dimscale;
                case "DIMBLK": return _dimblk;
                case "DBMOD": return (short)Dbmod;
                default: return null;
            }
        }
        /// <summary>Sets a database-held system variable (raising SystemVariableChanged); false when the name is not one.</summary>
        internal bool SetVar(string name, object value)
        {
            switch (name?.ToUpperInvariant())
            {
                case "CLAYER": Clayer = Lookup(_layerTable, value); return true;
                case "CELTYPE": Celtype = Lookup(_linetypeTable, value); return true;
                case "TEXTSTYLE": Textstyle = Lookup(_textStyleTable, value); return true;
                case "DIMSTYLE": Dimstyle = Lookup(_dimStyleTable, value); return true;
                case "CTABLESTYLE": { var d = TableStyles; var key = Convert.ToString(value); Tablestyle = d != null && d.Contains(key) ? d.GetAt(key) : throw DbError.Of("eInvalidInput"); return true; }
                case "CANNOSCALE": Cannoscale = (AnnotationScale)Scales.GetContext(Convert.ToString(value)) ?? throw DbError.Of("eInvalidInput"); return true;
                case "TILEMODE": TileMode = Convert.ToInt32(value, CultureInfo.InvariantCulture) != 0; return true;
                case "INSUNITS": Insunits = (UnitsValue)Convert.ToInt32(value, CultureInfo.InvariantCulture); return true;
                case "LTSCALE": Ltscale = Convert.ToDouble(value, CultureInfo.InvariantCulture); return true;
                case "DIMSCALE": Dimscale = Convert.ToDouble(value, CultureInfo.InvariantCulture); return true;
                case "DIMBLK":
                    {
                        // An arrowhead name makes its block exist in the block table; "." or "" is the default arrow.
                        var v = Convert.ToString(value)?.Trim() ?? "";
                        if (v == ".") v = "";
                        var bt = (BlockTable)_blockTable.Target;
                        if (v.Length > 0 && !bt.Has(v)) Record(_blockTable, new BlockTableRecord(), v.ToUpperInvariant());
                        Set(ref _dimblk, v, "DIMBLK");
                        return true;
                    }
                case "DBMOD": throw DbError.Of("eIsReadOnly");
                default: return false;
            }
        }

        /// <summary>Loads the linetypes matching ltName ('*' and '?' wildcards) from a plain .lin file; throws after
        /// loading the others when one of them is already in the drawing.</summary>
        public virtual void LoadLineTypeFile(string ltName, string fileName)
        {
            if (string.IsNullOrEmpty(ltName) || string.IsNullOrEmpty(fileName)) throw DbError.Of("eInvalidInput");
            // Only the path as given or the application's base directory is tried here, whereas
            // AutoCAD looks the file up along its support file search path.
            var path = File.Exists(fileName) ? fileName : Path.Combine(AppDomain.CurrentDomain.BaseDirectory, fileName);
            if (!File.Exists(path)) throw DbError.Of("eFileNotFound");
            var match = new Regex("^" + Regex.Escape(ltName).Replace(@"\*", ".*").Replace(@"\?", ".") + "$", RegexOptions.IgnoreCase);
            var table = (LinetypeTable)_linetypeTable.Target;
            bool found = false, duplicate = false;
            string name = null, description = null;
            foreach (var raw in File.ReadAllLines(path))
            {
                var line = raw.Trim();
                if (line.Length == 0 || line.StartsWith(";")) continue;
                if (line.StartsWith("*")) { int c = line.IndexOf(','); name = (c < 0 ? line.Substring(1) : line.Substring(1, c - 1)).Trim(); description = c < 0 ? "" : line.Substring(c + 1).Trim(); continue; }
                if (name == null || !(line.StartsWith("A,", StringComparison.OrdinalIgnoreCase) || line.Equals("A", StringComparison.OrdinalIgnoreCase))) continue;
                var n = name; name = null;
                if (!match.IsMatch(n)) continue;
                found = true;
                if (table.Has(n)) { duplicate = true; continue; }
                var r = new LinetypeTableRecord { AsciiDescription = description };
                r.SetName(n);
                table.Append(r);
            }
            if (!found) throw DbError.Of("eUndefinedLineType");
            if (duplicate) throw DbError.Of("eDuplicateRecordName");
        }

        /// <summary>The database's objects leave the registry; their ids become invalid.</summary>
        protected override void Dispose(bool disposing)
        {
            foreach (var id in _byHandle.Values) DBObject.Unregister(id.Key);
            if (HostApplicationServices.WorkingDatabase == this) HostApplicationServices.WorkingDatabase = null;
            base.Dispose(disposing);
        }
    }

    public static class HostApplicationServices
    {
        public static Database WorkingDatabase { get; set; }
    }

    public static class SymbolUtilityServices
    {
        public static ObjectId GetBlockModelSpaceId(Database db) => (db ?? throw DbError.Of("eNullObjectPointer")).ModelSpaceId;
    }

    /// <summary>Layouts of the working database: "Model" (TILEMODE 1) and its one paper layout.</summary>
    public class LayoutManager : RXObject
    {
        static readonly LayoutManager s_current = new LayoutManager();
        LayoutManager() { }
        public static LayoutManager Current => s_current;
        static Database Db => HostApplicationServices.WorkingDatabase ?? throw DbError.Of("eNoDatabase");
        public virtual string CurrentLayout
        {
            get => Db.TileMode ? "Model" : Db.PaperLayout;
            set
            {
                if (string.Equals(value, "Model", StringComparison.OrdinalIgnoreCase)) Db.TileMode = true;
                else if (string.Equals(value, Db.PaperLayout, StringComparison.OrdinalIgnoreCase)) Db.TileMode = false;
                else throw DbError.Of("eKeyNotFound");
            }
        }
    }
}
