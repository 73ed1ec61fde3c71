// Stand-in for AutoCAD's database entities: the drawing files of the stand-in (ReadDwgFile, SaveAs,
// CloseInput, WblockCloneObjects). A drawing is plain text, one line per object:
//   STANDIN-DRAWING 1
//   BLOCK <name>                      a block table record; the entities below belong to it
//   ENT <Type> key=value ...          an entity with its properties (values escaped: %20 blank, %3D =, %3B ;)
//   XDATA code:kind:value ...         xdata of the object above (kind s string, d double, h short, i int, l long, p point)
//   EXT <path> code:kind:value ...    an Xrecord in the extension dictionary of the entity above (path a/b for nested dictionaries)
//   ATT <Type> key=value ...          an attribute of the block reference above (XDATA/EXT lines may follow it too)
// WblockCloneObjects writes the objects in the same form (with their referenced blocks) and reads them into the target.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using Autodesk.AutoCAD.Geometry;

namespace Autodesk.AutoCAD.DatabaseServices
{
    public partial class Database
    {
        const string Magic = "STANDIN-DRAWING 1";
        const string OwnerMark = "\u0001owner";
        string inputFile;

        public virtual void ReadDwgFile(string fileName, FileShare share, bool allowCPConversion, string password)
        {
            var lines = File.ReadAllLines(fileName);
            if (lines.Length == 0 || lines[0] != Magic) throw new InvalidDataException("eBadDwgHeader: " + fileName + " is not a drawing of this stand-in");
            FileIO.Load(this, lines.Skip(1), ObjectId.Null);
            inputFile = fileName;
        }

        public virtual void SaveAs(string fileName, DwgVersion version)
        {
            var res = new List<string> { Magic };
            using (var tr = TransactionManager.StartOpenCloseTransaction())
            {
                var bt = (BlockTable)tr.GetObject(BlockTableId, OpenMode.ForRead);
                foreach (ObjectId bid in bt)
                {
                    var btr = (BlockTableRecord)tr.GetObject(bid, OpenMode.ForRead);
                    res.Add("BLOCK " + Rec.Esc(btr.Name));
                    foreach (ObjectId id in btr) FileIO.Emit(tr, id, "ENT", res);
                }
                tr.Commit();
            }
            File.WriteAllLines(fileName, res);
        }

        /// <summary>Detaches the database from the file it was read from (the stand-in reads files whole, so nothing stays open).</summary>
        public virtual void CloseInput(bool closeFile) { if (closeFile) inputFile = null; }

        /// <summary>Copies entities of this database into a block table record of another (or the same) database; blocks they
        /// reference come along unless the target has a non-empty block of that name (DuplicateRecordCloning.Ignore).</summary>
        public virtual void WblockCloneObjects(ObjectIdCollection ids, ObjectId owner, IdMapping idMap, DuplicateRecordCloning drc, bool deferTranslation)
        {
            var lines = new List<string>(); var written = new List<ObjectId>();
            using (var tr = TransactionManager.StartOpenCloseTransaction())
            {
                var blocks = new List<ObjectId>();
                foreach (ObjectId id in ids) FileIO.Blocks(tr, id, blocks);
                foreach (var b in blocks)
                {
                    var btr = (BlockTableRecord)tr.GetObject(b, OpenMode.ForRead);
                    lines.Add("BLOCK " + Rec.Esc(btr.Name));
                    foreach (ObjectId id in btr) FileIO.Emit(tr, id, "ENT", lines);
                }
                lines.Add("BLOCK " + OwnerMark);
                foreach (ObjectId id in ids) if (FileIO.Emit(tr, id, "ENT", lines)) written.Add(id);
                tr.Commit();
            }
            var made = FileIO.Load(owner.Database, lines, owner);
            for (var i = 0; i < written.Count && i < made.Count; i++) idMap.Add(written[i], made[i]);
        }
    }

    internal static class FileIO
    {
        static readonly CultureInfo Inv = CultureInfo.InvariantCulture;
        const string OwnerMark = "\u0001owner";

        /// <summary>Writes one entity (with its xdata, extension dictionary and attributes); false when id is no entity.</summary>
        internal static bool Emit(Transaction tr, ObjectId id, string tag, List<string> res)
        {
            if (!(tr.GetObject(id, OpenMode.ForRead, false, true) is Entity e)) return false;
            res.Add(tag + " " + e.GetType().Name + " " + e.Save().Line());
            var xd = e.XData; if (xd != null) res.Add("XDATA " + Values(xd));
            if (!e.ExtensionDictionary.IsNull) Dict(tr, e.ExtensionDictionary, "", res);
            if (e is BlockReference br && !(e is Table)) foreach (ObjectId a in br.AttributeCollection) Emit(tr, a, "ATT", res);
            return true;
        }
        static void Dict(Transaction tr, ObjectId dictId, string path, List<string> res)
        {
            var d = (DBDictionary)tr.GetObject(dictId, OpenMode.ForRead);
            foreach (DBDictionaryEntry en in d)
            {
                var o = tr.GetObject(en.Value, OpenMode.ForRead);
                if (o is DBDictionary) Dict(tr, en.Value, path + en.Key + "/", res);
                else if (o is Xrecord x) res.Add("EXT " + Rec.Esc(path + en.Key).Replace("/", "%2F") + " " + (x.Data == null ? "" : Values(x.Data)));
            }
        }
        /// <summary>The block records that an entity needs, inner blocks first.</summary>
        internal static void Blocks(Transaction tr, ObjectId id, List<ObjectId> acc)
        {
            var e = tr.GetObject(id, OpenMode.ForRead, false, true);
            var b = e is Table ? ObjectId.Null : e is BlockReference br ? br.BlockTableRecord : e is MLeader ml ? ml.Block : ObjectId.Null;
            if (b.IsNull || acc.Contains(b)) return;
            if (tr.GetObject(b, OpenMode.ForRead) is BlockTableRecord btr) foreach (ObjectId inner in btr) Blocks(tr, inner, acc);
            if (!acc.Contains(b)) acc.Add(b);
        }
        static string Values(ResultBuffer rb) => string.Join(" ", rb.AsArray().Select(Value));
        static string Value(TypedValue tv)
        {
            var v = tv.Value;
            var kind = v is string ? "s" : v is double ? "d" : v is short ? "h" : v is int ? "i" : v is long ? "l" : v is Point3d ? "p" : v == null ? "n" : "s";
            var text = v is Point3d p ? Rec.Str(p) : v is IFormattable f ? f.ToString(v is double ? "R" : null, Inv) : Convert.ToString(v, Inv) ?? "";
            return tv.TypeCode + ":" + kind + ":" + Rec.Esc(text);
        }
        static TypedValue Parse(string tok)
        {
            var a = tok.Split(new[] { ':' }, 3); var code = int.Parse(a[0], Inv); var s = Rec.Unesc(a[2]);
            object v;
            switch (a[1])
            {
                case "d": v = double.Parse(s, Inv); break;
                case "h": v = short.Parse(s, Inv); break;
                case "i": v = int.Parse(s, Inv); break;
                case "l": v = long.Parse(s, Inv); break;
                case "p": v = Rec.Conv(typeof(Point3d), new Raw { S = s }); break;
                case "n": v = null; break;
                default: v = s; break;
            }
            return new TypedValue(code, v);
        }
        static ResultBuffer Buffer(IEnumerable<string> toks) { var rb = new ResultBuffer(); foreach (var t in toks) rb.Add(Parse(t)); return rb; }

        /// <summary>Reads drawing lines into db; entities of the owner section go to owner. Returns the ids made there.</summary>
        internal static List<ObjectId> Load(Database db, IEnumerable<string> lines, ObjectId owner)
        {
            var made = new List<ObjectId>();
            using (var tr = db.TransactionManager.StartOpenCloseTransaction())
            {
                var bt = (BlockTable)tr.GetObject(db.BlockTableId, OpenMode.ForRead);
                BlockTableRecord btr = null; bool skip = false, isOwner = false; DBObject last = null; BlockReference lastRef = null;
                foreach (var line in lines)
                {
                    if (line.Length == 0) continue;
                    var tok = line.Split(' '); var rest = tok.Skip(1);
                    switch (tok[0])
                    {
                        case "BLOCK":
                            var name = Rec.Unesc(tok[1]); isOwner = name == OwnerMark;
                            if (isOwner) { btr = (BlockTableRecord)tr.GetObject(owner, OpenMode.ForWrite); skip = false; break; }
                            if (bt.Has(name))
                            {
                                btr = (BlockTableRecord)tr.GetObject(bt[name], OpenMode.ForWrite);
                                skip = btr.Cast<ObjectId>().Any(); // a block that is already filled is kept as it is
                            }
                            else
                            {
                                btr = new BlockTableRecord { Name = name };
                                bt.UpgradeOpen(); bt.Add(btr); tr.AddNewlyCreatedDBObject(btr, true); skip = false;
                            }
                            break;
                        case "ENT":
                        case "ATT":
                            if (skip || btr == null) { last = null; break; }
                            var e = Make(db, tok[1], rest.Skip(1));
                            if (tok[0] == "ENT")
                            {
                                btr.AppendEntity(e); tr.AddNewlyCreatedDBObject(e, true);
                                if (isOwner) made.Add(e.ObjectId);
                                lastRef = e as BlockReference;
                            }
                            else if (lastRef != null) { lastRef.AttributeCollection.AppendAttribute((AttributeReference)e); tr.AddNewlyCreatedDBObject(e, true); }
                            last = e;
                            break;
                        case "XDATA":
                            if (last == null) break;
                            var rb = Buffer(rest);
                            foreach (var tv in rb.AsArray().Where(v => v.TypeCode == 1001)) RegApp(tr, db, (string)tv.Value);
                            last.XData = rb;
                            break;
                        case "EXT":
                            if (last == null) break;
                            if (last.ExtensionDictionary.IsNull) last.CreateExtensionDictionary();
                            var path = Rec.Unesc(tok[1].Replace("%2F", "/")).Split('/');
                            var dict = (DBDictionary)tr.GetObject(last.ExtensionDictionary, OpenMode.ForWrite);
                            for (var i = 0; i + 1 < path.Length; i++)
                            {
                                if (dict.Contains(path[i])) { dict = (DBDictionary)tr.GetObject(dict.GetAt(path[i]), OpenMode.ForWrite); continue; }
                                var sub = new DBDictionary(); dict.SetAt(path[i], sub); tr.AddNewlyCreatedDBObject(sub, true); dict = sub;
                            }
                            var xr = new Xrecord { Data = Buffer(tok.Skip(2).Where(t => t.Length > 0)) };
                            dict.SetAt(path.Last(), xr); tr.AddNewlyCreatedDBObject(xr, true);
                            break;
                    }
                }
                tr.Commit();
            }
            return made;
        }
        static Entity Make(Database db, string type, IEnumerable<string> props)
        {
            var t = typeof(Entity).Assembly.GetType("Autodesk.AutoCAD.DatabaseServices." + type);
            if (t == null || !typeof(Entity).IsAssignableFrom(t) || t.IsAbstract) throw new InvalidDataException("eUnknownEntityType: " + type);
            var e = (Entity)Activator.CreateInstance(t, true);
            e.Load(Rec.Parse(props, db));
            return e;
        }
        static void RegApp(Transaction tr, Database db, string app)
        {
            var t = (RegAppTable)tr.GetObject(db.RegAppTableId, OpenMode.ForRead);
            if (t.Has(app)) return;
            t.UpgradeOpen(); var r = new RegAppTableRecord { Name = app }; t.Add(r); tr.AddNewlyCreatedDBObject(r, true);
        }
    }
}
