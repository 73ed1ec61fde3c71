// Stand-in for AutoCAD's database services symbol tables: block, layer, linetype, text style, dimension
// style and registered-application tables with their records (names are case-insensitive).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;
using Autodesk.AutoCAD.Colors;

namespace Autodesk.AutoCAD.DatabaseServices
{
    public abstract class SymbolTableRecord : DBObject
    {
        string _name = "";
        public virtual string Name
        {
            get => _name;
            set
            {
                AssertWriteEnabled();
                if (value == null) throw DbError.Of("eInvalidInput");
                if (OwnerId.Target is SymbolTable t && !string.Equals(_name, value, StringComparison.OrdinalIgnoreCase) && t.Has(value)) throw DbError.Of("eDuplicateRecordName");
                _name = value;
            }
        }
        internal void SetName(string name) => _name = name;
    }

    public abstract class SymbolTable : DBObject, IEnumerable
    {
        readonly List<ObjectId> _ids = new List<ObjectId>();
        internal abstract bool Accepts(SymbolTableRecord r);
        internal ObjectId Find(string name)
        {
            foreach (var id in _ids) if (id.Target is SymbolTableRecord r && !r.IsErased && string.Equals(r.Name, name, StringComparison.OrdinalIgnoreCase)) return id;
            return ObjectId.Null;
        }
        public virtual bool Has(string key) => key != null && !Find(key).IsNull;
        public virtual ObjectId this[string key] { get { var id = Find(key); return id.IsNull ? throw DbError.Of("eKeyNotFound") : id; } }
        public virtual ObjectId Add(SymbolTableRecord value) { AssertWriteEnabled(); return Append(value); }
        /// <summary>Adds the record without the open-for-write check (used when the database builds itself).</summary>
        internal ObjectId Append(SymbolTableRecord r)
        {
            if (r == null || !Accepts(r)) throw DbError.Of("eWrongObjectType");
            if (Database == null) throw DbError.Of("eNoDatabase");
            if (r.Database != null) throw DbError.Of("eAlreadyInDb");
            if (r.Name.Length == 2 && r.Name[0] == '*' && r is BlockTableRecord) { int n = 1; while (Has(r.Name + n)) n++; r.SetName(r.Name + n); }   // anonymous block: *U -> *U1...
            if (r.Name.Length == 0) throw DbError.Of("eInvalidInput");
            if (Has(r.Name)) throw DbError.Of("eDuplicateRecordName");
            var id = Database.AddObject(r, ObjectId);
            _ids.Add(id);
            return id;
        }
        /// <summary>Every record id, erased ones included (as the product does).</summary>
        public virtual IEnumerator GetEnumerator() => _ids.ToList().GetEnumerator();
        internal override void RemoveChild(ObjectId id) { base.RemoveChild(id); _ids.Remove(id); }
    }

    public sealed class BlockTable : SymbolTable { internal BlockTable() { } internal override bool Accepts(SymbolTableRecord r) => r is BlockTableRecord; }
    public sealed class LayerTable : SymbolTable { internal LayerTable() { } internal override bool Accepts(SymbolTableRecord r) => r is LayerTableRecord; }
    public sealed class LinetypeTable : SymbolTable { internal LinetypeTable() { } internal override bool Accepts(SymbolTableRecord r) => r is LinetypeTableRecord; }
    public sealed class TextStyleTable : SymbolTable { internal TextStyleTable() { } internal override bool Accepts(SymbolTableRecord r) => r is TextStyleTableRecord; }
    public sealed class DimStyleTable : SymbolTable { internal DimStyleTable() { } internal override bool Accepts(SymbolTableRecord r) => r is DimStyleTableRecord; }
    public sealed class RegAppTable : SymbolTable { internal RegAppTable() { } internal override bool Accepts(SymbolTableRecord r) => r is RegAppTableRecord; }

    public class BlockTableRecord : SymbolTableRecord, IEnumerable
    {
        readonly List<ObjectId> _entities = new List<ObjectId>();
        public BlockTableRecord() { }
        public static string ModelSpace => "*Model_Space";
        public static string PaperSpace => "*Paper_Space";
        public virtual ObjectId AppendEntity(Entity entity)
        {
            if (entity == null) throw DbError.Of("eNullObjectPointer");
            if (Database == null) throw DbError.Of("eNoDatabase");
            if (entity.Database != null) throw DbError.Of("eAlreadyInDb");
            AssertWriteEnabled();
            var id = Database.AddObject(entity, ObjectId);
            _entities.Add(id);
            return id;
        }
        /// <summary>The entities in drawing order, erased ones skipped.</summary>
        public virtual BlockTableRecordEnumerator GetEnumerator() => new BlockTableRecordEnumerator(_entities.Where(id => !id.IsErased).ToList());
        IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
        internal override void RemoveChild(ObjectId id) { base.RemoveChild(id); _entities.Remove(id); }
        /// <summary>The layout this space block belongs to ("Model", the paper layout), null for an ordinary block.</summary>
        internal string LayoutName => Database == null ? null : ObjectId == Database.ModelSpaceId ? "Model" : ObjectId == Database.PaperSpaceId ? Database.PaperLayout : null;
    }

    public sealed class BlockTableRecordEnumerator : IEnumerator
    {
        readonly List<ObjectId> _ids; int _i = -1;
        internal BlockTableRecordEnumerator(List<ObjectId> ids) { _ids = ids; }
        public ObjectId Current => _ids[_i];
        object IEnumerator.Current => Current;
        public bool MoveNext() => ++_i < _ids.Count;
        public void Reset() => _i = -1;
    }

    public class LayerTableRecord : SymbolTableRecord
    {
        Color _color = Color.FromColorIndex(ColorMethod.ByAci, 7);
        LineWeight _lineWeight = (LineWeight)(-3);   // ByLineWeightDefault
        bool _locked;
        public LayerTableRecord() { }
        public virtual Color Color { get => _color; set { AssertWriteEnabled(); _color = value; } }
        public virtual LineWeight LineWeight { get => _lineWeight; set { AssertWriteEnabled(); _lineWeight = value; } }
        public virtual bool IsLocked { get => _locked; set { AssertWriteEnabled(); _locked = value; } }
    }

    public class LinetypeTableRecord : SymbolTableRecord
    {
        string _description = "";
        public LinetypeTableRecord() { }
        public virtual string AsciiDescription { get => _description; set { AssertWriteEnabled(); _description = value ?? ""; } }
    }

    public class TextStyleTableRecord : SymbolTableRecord
    {
        string _file = "";
        double _xScale = 1;
        FontDescriptor _font;
        public TextStyleTableRecord() { }
        public virtual string FileName { get => _file; set { AssertWriteEnabled(); _file = value ?? ""; } }
        public virtual double XScale { get => _xScale; set { AssertWriteEnabled(); _xScale = value; } }
        public virtual FontDescriptor Font { get => _font; set { AssertWriteEnabled(); _font = value; } }
    }

    public class RegAppTableRecord : SymbolTableRecord { public RegAppTableRecord() { } }

    /// <summary>Dimension style: the Dim* variables, each with the metric default until set.</summary>
    public class DimStyleTableRecord : SymbolTableRecord
    {
        static readonly Color s_byBlock = Color.FromColorIndex(ColorMethod.ByBlock, 0);
        static readonly Dictionary<string, object> s_defaults = new Dictionary<string, object>
        {
            ["Dimscale"] = 1.0, ["Dimasz"] = 2.5, ["Dimtxt"] = 2.5, ["Dimexe"] = 1.25, ["Dimexo"] = 0.625, ["Dimgap"] = 0.625, ["Dimdec"] = 2,
            ["Dimtad"] = 1, ["Dimadec"] = 0, ["Dimalt"] = false, ["Dimaltd"] = 3, ["Dimaltf"] = 0.0393700787401575, ["Dimaltrnd"] = 0.0,
            ["Dimalttd"] = 3, ["Dimalttz"] = 0, ["Dimaltu"] = 2, ["Dimaltz"] = 0, ["Dimarcsym"] = 0, ["Dimatfit"] = 3, ["Dimaunit"] = 0,
            ["Dimazin"] = 0, ["Dimcen"] = 2.5, ["Dimclrd"] = s_byBlock, ["Dimclre"] = s_byBlock, ["Dimclrt"] = s_byBlock, ["Dimdle"] = 0.0,
            ["Dimdli"] = 3.75, ["Dimfrac"] = 0, ["Dimfxlen"] = 1.0, ["DimfxlenOn"] = false, ["Dimjogang"] = Math.PI / 4, ["Dimjust"] = 0,
            ["Dimlfac"] = 1.0, ["Dimlim"] = false, ["Dimlunit"] = 2, ["Dimlwd"] = (LineWeight)(-2), ["Dimlwe"] = (LineWeight)(-2), ["Dimrnd"] = 0.0,
            ["Dimsah"] = false, ["Dimsd1"] = false, ["Dimsd2"] = false, ["Dimse1"] = false, ["Dimse2"] = false, ["Dimsoxd"] = false, ["Dimtdec"] = 2,
            ["Dimtfac"] = 1.0, ["Dimtfill"] = 0, ["Dimtfillclr"] = s_byBlock, ["Dimtih"] = false, ["Dimtix"] = false, ["Dimtm"] = 0.0, ["Dimtmove"] = 0,
            ["Dimtofl"] = true, ["Dimtoh"] = false, ["Dimtol"] = false, ["Dimtolj"] = 0, ["Dimtp"] = 0.0, ["Dimtsz"] = 0.0, ["Dimtvp"] = 0.0,
            ["Dimtxtdirection"] = false, ["Dimtzin"] = 8, ["Dimupt"] = false, ["Dimzin"] = 8,
        };
        readonly Dictionary<string, object> _values = new Dictionary<string, object>();
        public DimStyleTableRecord() { }
        T G<T>([CallerMemberName] string n = null) => _values.TryGetValue(n, out var v) || s_defaults.TryGetValue(n, out v) ? (T)v : default;
        void S(object v, [CallerMemberName] string n = null) { AssertWriteEnabled(); _values[n] = v; }
        public virtual double Dimscale { get => G<double>(); set => S(value); }
        public virtual double Dimasz { get => G<double>(); set => S(value); }
        public virtual double Dimtxt { get => G<double>(); set => S(value); }
        public virtual double Dimexe { get => G<double>(); set => S(value); }
        public virtual double Dimexo { get => G<double>(); set => S(value); }
        public virtual double Dimgap { get => G<double>(); set => S(value); }
        public virtual ObjectId Dimblk { get => G<ObjectId>(); set => S(value); }
        public virtual ObjectId Dimblk1 { get => G<ObjectId>(); set => S(value); }
        public virtual ObjectId Dimblk2 { get => G<ObjectId>(); set => S(value); }
        public virtual ObjectId Dimldrblk { get => G<ObjectId>(); set => S(value); }
        public virtual ObjectId Dimtxsty { get => G<ObjectId>(); set => S(value); }
        public virtual int Dimdec { get => G<int>(); set => S(value); }
        public virtual int Dimtad { get => G<int>(); set => S(value); }
        public virtual int Dimadec { get => G<int>(); set => S(value); }
        public virtual bool Dimalt { get => G<bool>(); set => S(value); }
        public virtual int Dimaltd { get => G<int>(); set => S(value); }
        public virtual double Dimaltf { get => G<double>(); set => S(value); }
        public virtual double Dimaltrnd { get => G<double>(); set => S(value); }
        public virtual int Dimalttd { get => G<int>(); set => S(value); }
        public virtual int Dimalttz { get => G<int>(); set => S(value); }
        public virtual int Dimaltu { get => G<int>(); set => S(value); }
        public virtual int Dimaltz { get => G<int>(); set => S(value); }
        public virtual int Dimarcsym { get => G<int>(); set => S(value); }
        public virtual int Dimatfit { get => G<int>(); set => S(value); }
        public virtual int Dimaunit { get => G<int>(); set => S(value); }
        public virtual int Dimazin { get => G<int>(); set => S(value); }
        public virtual double Dimcen { get => G<double>(); set => S(value); }
        public virtual Color Dimclrd { get => G<Color>(); set => S(value); }
        public virtual Color Dimclre { get => G<Color>(); set => S(value); }
        public virtual Color Dimclrt { get => G<Color>(); set => S(value); }
        public virtual Color Dimtfillclr { get => G<Color>(); set => S(value); }
        public virtual double Dimdle { get => G<double>(); set => S(value); }
        public virtual double Dimdli { get => G<double>(); set => S(value); }
        public virtual int Dimfrac { get => G<int>(); set => S(value); }
        public virtual double Dimfxlen { get => G<double>(); set => S(value); }
        public virtual bool DimfxlenOn { get => G<bool>(); set => S(value); }
        public virtual double Dimjogang { get => G<double>(); set => S(value); }
        public virtual int Dimjust { get => G<int>(); set => S(value); }
        public virtual double Dimlfac { get => G<double>(); set => S(value); }
        public virtual bool Dimlim { get => G<bool>(); set => S(value); }
        public virtual int Dimlunit { get => G<int>(); set => S(value); }
        public virtual LineWeight Dimlwd { get => G<LineWeight>(); set => S(value); }
        public virtual LineWeight Dimlwe { get => G<LineWeight>(); set => S(value); }
        public virtual double Dimrnd { get => G<double>(); set => S(value); }
        public virtual bool Dimsah { get => G<bool>(); set => S(value); }
        public virtual bool Dimsd1 { get => G<bool>(); set => S(value); }
        public virtual bool Dimsd2 { get => G<bool>(); set => S(value); }
        public virtual bool Dimse1 { get => G<bool>(); set => S(value); }
        public virtual bool Dimse2 { get => G<bool>(); set => S(value); }
        public virtual bool Dimsoxd { get => G<bool>(); set => S(value); }
        public virtual int Dimtdec { get => G<int>(); set => S(value); }
        public virtual double Dimtfac { get => G<double>(); set => S(value); }
        public virtual int Dimtfill { get => G<int>(); set => S(value); }
        public virtual bool Dimtih { get => G<bool>(); set => S(value); }
        public virtual bool Dimtix { get => G<bool>(); set => S(value); }
        public virtual double Dimtm { get => G<double>(); set => S(value); }
        public virtual int Dimtmove { get => G<int>(); set => S(value); }
        public virtual bool Dimtofl { get => G<bool>(); set => S(value); }
        public virtual bool Dimtoh { get => G<bool>(); set => S(value); }
        public virtual bool Dimtol { get => G<bool>(); set => S(value); }
        public virtual int Dimtolj { get => G<int>(); set => S(value); }
        public virtual double Dimtp { get => G<double>(); set => S(value); }
        public virtual double Dimtsz { get => G<double>(); set => S(value); }
        public virtual double Dimtvp { get => G<double>(); set => S(value); }
        public virtual bool Dimtxtdirection { get => G<bool>(); set => S(value); }
        public virtual int Dimtzin { get => G<int>(); set => S(value); }
        public virtual bool Dimupt { get => G<bool>(); set => S(value); }
        public virtual int Dimzin { get => G<int>(); set => S(value); }
    }
}
