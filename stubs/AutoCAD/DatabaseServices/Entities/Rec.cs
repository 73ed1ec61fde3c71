// Stand-in for AutoCAD's database entities: the property bag that an entity writes its state into and reads
// it back from (Clone, WblockCloneObjects and the stand-in's plain-text drawing files share it).
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using Autodesk.AutoCAD.Colors;
using Autodesk.AutoCAD.Geometry;

namespace Autodesk.AutoCAD.DatabaseServices
{
    /// <summary>A reference to a symbol table record, kept by id and written by name.</summary>
    internal sealed class IdRef { internal ObjectId Id; internal string Name; }
    /// <summary>A value as read from a file, still in its escaped text form.</summary>
    internal sealed class Raw { internal string S; }

    internal sealed class Rec
    {
        static readonly CultureInfo Inv = CultureInfo.InvariantCulture;
        internal readonly Dictionary<string, object> V = new Dictionary<string, object>();
        internal bool Reading;
        /// <summary>The database that names are resolved in when reading from a file.</summary>
        internal Database Db;
        internal bool Has(string k) => V.ContainsKey(k);

        internal void X<T>(string k, ref T f)
        {
            if (!Reading) { V[k] = f; return; }
            if (V.TryGetValue(k, out var o)) f = (T)Conv(typeof(T), o);
        }
        internal T Get<T>(string k, T def) { var v = def; if (Reading) X(k, ref v); return v; }
        internal void Put(string k, object v) => V[k] = v;

        /// <summary>A symbol table reference: the id within one database, the record name across databases.</summary>
        internal void Id(string k, ref ObjectId id, ref string name, Func<Database, ObjectId> table)
        {
            if (!Reading) { V[k] = new IdRef { Id = id, Name = id.IsNull ? name : Tables.Name(id) ?? name }; return; }
            if (!V.TryGetValue(k, out var o)) return;
            if (o is IdRef r && (Db == null || r.Id.IsNull || r.Id.Database == Db)) { id = r.Id; name = r.Name; return; }
            name = o is IdRef rr ? rr.Name : (string)Conv(typeof(string), o);
            id = Db == null ? ObjectId.Null : Tables.Find(Db, table, name);
        }
        internal void Id(string k, ref ObjectId id, Func<Database, ObjectId> table) { string n = null; Id(k, ref id, ref n, table); }

        internal static object Conv(Type t, object o)
        {
            if (o == null || t.IsInstanceOfType(o)) return o;
            if (t.IsArray && o is Array a && !(o is string))
            {   // deep copy of arrays so that clones do not share state
                var res = Array.CreateInstance(t.GetElementType(), a.Length);
                for (var i = 0; i < a.Length; i++) res.SetValue(Conv(t.GetElementType(), a.GetValue(i)), i);
                return res;
            }
            if (!(o is Raw raw)) throw new InvalidCastException("Cannot read " + t.Name + " from " + o.GetType().Name);
            var s = raw.S;
            if (t == typeof(string)) return Unesc(s);
            if (t == typeof(object)) return s;
            if (t == typeof(double)) return double.Parse(s, Inv);
            if (t == typeof(int)) return int.Parse(s, Inv);
            if (t == typeof(short)) return short.Parse(s, Inv);
            if (t == typeof(bool)) return bool.Parse(s);
            if (t.IsEnum) return Enum.Parse(t, s);
            if (t == typeof(double[])) return s.Length == 0 ? new double[0] : s.Split(';').Select(x => double.Parse(x, Inv)).ToArray();
            if (t == typeof(string[])) return s.Length == 0 ? new string[0] : s.Split(';').Select(Unesc).ToArray();
            if (t == typeof(Color))
            {   // "method,index,red,green,blue": the first part is the method's name
                var c = s.Split(','); var m = (ColorMethod)Enum.Parse(typeof(ColorMethod), c[0]);
                return m == ColorMethod.ByAci || m == ColorMethod.ByLayer || m == ColorMethod.ByBlock
                    ? Color.FromColorIndex(m, short.Parse(c[1], Inv)) : Color.FromRgb(byte.Parse(c[2], Inv), byte.Parse(c[3], Inv), byte.Parse(c[4], Inv));
            }
            var d = s.Split(',').Select(x => x.Length == 0 ? 0 : double.Parse(x, Inv)).ToArray();
            if (t == typeof(Point3d)) return new Point3d(d[0], d[1], d[2]);
            if (t == typeof(Vector3d)) return new Vector3d(d[0], d[1], d[2]);
            if (t == typeof(Point2d)) return new Point2d(d[0], d[1]);
            throw new FormatException("Cannot read " + t.Name + " from '" + s + "'");
        }

        /// <summary>One value as file text (no blanks).</summary>
        internal static string Str(object o)
        {
            switch (o)
            {
                case null: return "";
                case string s: return Esc(s);
                case double v: return v.ToString("R", Inv);
                case IFormattable f when o is int || o is short || o is long: return f.ToString(null, Inv);
                case bool b: return b ? "True" : "False";
                case Enum e: return e.ToString();
                case Point3d p: return Num(p.X) + "," + Num(p.Y) + "," + Num(p.Z);
                case Vector3d v: return Num(v.X) + "," + Num(v.Y) + "," + Num(v.Z);
                case Point2d p: return Num(p.X) + "," + Num(p.Y);
                case double[] a: return string.Join(";", a.Select(Num));
                case string[] a: return string.Join(";", a.Select(Esc));
                case IdRef r: return Esc(r.Name ?? "");
                case ObjectId _: return ""; // ids of non-table objects do not leave their database
                case Color c:
                    var ec = c.EntityColor;
                    return c.ColorMethod + "," + c.ColorIndex + "," + ec.Red + "," + ec.Green + "," + ec.Blue;
            }
            throw new FormatException("Cannot write " + o.GetType().Name);
        }
        static string Num(double v) => v.ToString("R", Inv);
        internal static string Esc(string s) => s.Replace("%", "%25").Replace(";", "%3B").Replace(" ", "%20").Replace("\t", "%09").Replace("\r", "%0D").Replace("\n", "%0A").Replace("=", "%3D");
        internal static string Unesc(string s) => s.Replace("%3B", ";").Replace("%3D", "=").Replace("%0A", "\n").Replace("%0D", "\r").Replace("%09", "\t").Replace("%20", " ").Replace("%25", "%");

        /// <summary>"key=value key=value" as file text.</summary>
        internal string Line() => string.Join(" ", V.Select(kv => kv.Key + "=" + Str(kv.Value)));
        internal static Rec Parse(IEnumerable<string> tokens, Database db)
        {
            var r = new Rec { Reading = true, Db = db };
            foreach (var t in tokens)
            {
                var i = t.IndexOf('='); if (i <= 0) continue;
                r.V[t.Substring(0, i)] = new Raw { S = t.Substring(i + 1) };
            }
            return r;
        }
    }
}
