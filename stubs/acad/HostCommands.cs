// Stand-in for AutoCAD's own editing commands (LIST, PROPERTIES, GRIPS, GRIPMOVE, MOVE, ROTATE, MIRROR, COPY, EXPLODE, ERASE):
// each acts through the entity's overrules and the registered palette properties, inside a command with its events; its
// drawing commands (LINE, ARC, CIRCLE, PLINE, TEXT) with AutoCAD's prompts, SETVAR and OPEN.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.EditorInput;
using Autodesk.AutoCAD.Geometry;
using Autodesk.AutoCAD.GraphicsInterface;
using Autodesk.AutoCAD.Interop;
using Autodesk.AutoCAD.Runtime;
using Autodesk.AutoCAD.Windows.OPM;
using Application = Autodesk.AutoCAD.ApplicationServices.Core.Application;

namespace AcadHost
{
    public partial class Host
    {
        partial void AddHostCommands(IDictionary<string, Action<string[]>> commands)
        {
            // With no handles the stub lists every entity in the current space, unlike AutoCAD's
            // LIST, which prompts for a selection.
            commands["LIST"] = a => Command("LIST", () => ForEach(a.Length == 0 ? AllIds() : a.Select(Id), OpenMode.ForRead, (tr, e) => List(e)));
            // The stub prints the enabled palette properties as text and can set one from
            // name=value words, instead of opening AutoCAD's Properties palette.
            commands["PROPERTIES"] = a => InCommand("PROPERTIES", () => Properties(Id(Arg(a, 0, "Select object: ")), a.Length > 1 ? string.Join(" ", a.Skip(1)) : null));
            commands["GRIPS"] = a => Command("GRIPS", () => ForEach(new[] { Id(Arg(a, 0, "Select object: ")) }, OpenMode.ForRead, (tr, e) =>
            {
                var grips = Grips(e);
                for (int i = 0; i < grips.Count; i++) Out.WriteLine(i + ": " + DrawRecorder.F(grips[i].GripPoint) + " " + grips[i].GetType().Name);
            }));
            commands["GRIPMOVE"] = a => Command("STRETCH", () => GripMove(Id(Arg(a, 0, "Select object: ")), int.Parse(Arg(a, 1, "Grip: ")), Vec(Arg(a, 2, "Offset: "))));
            commands["MOVE"] = a => Edit("MOVE", a, p => Matrix3d.Displacement(Vec(P(p, 0, "Displacement: "))));
            commands["ROTATE"] = a => Edit("ROTATE", a, p => Matrix3d.Rotation(Num(P(p, 1, "Rotation angle: ")) * Math.PI / 180, Vector3d.ZAxis, Pt(P(p, 0, "Base point: "))));
            // The stub mirrors the selected objects themselves; AutoCAD's MIRROR asks whether to
            // erase the source objects, keeps them by default and adds mirrored copies.
            commands["MIRROR"] = a => Edit("MIRROR", a, p =>
            {   // a reflection in the plane through the mirror line upright on XY: the objects keep their normal
                var o = Pt(P(p, 0, "First point of mirror line: ")); var d = o.GetVectorTo(Pt(P(p, 1, "Second point of mirror line: "))).GetNormal(); var n = Vector3d.ZAxis.CrossProduct(d);
                return Matrix3d.AlignCoordinateSystem(o, d, n, Vector3d.ZAxis, o, d, -n, Vector3d.ZAxis);
            });
            // One copy per object by a typed displacement; AutoCAD's COPY asks for a base point
            // and a second point instead.
            commands["COPY"] = a => Command("COPY", () =>
            {
                var (ids, p) = Split(a); var m = Matrix3d.Displacement(Vec(P(p, 0, "Displacement: ")));
                ForEach(ids, OpenMode.ForRead, (tr, e) =>
                {
                    var owner = tr.GetObject(e.BlockId, OpenMode.ForWrite);
                    var clone = (Entity)e.DeepClone(owner, new IdMapping(), true);
                    tr.AddNewlyCreatedDBObject(clone, true);
                    clone.TransformBy(m);
                    Out.WriteLine("Copied " + H(e.ObjectId) + " -> " + H(clone.ObjectId));
                });
            });
            commands["EXPLODE"] = a => Command("EXPLODE", () => ForEach(a.Select(Id), OpenMode.ForWrite, (tr, e) =>
            {
                var set = new DBObjectCollection(); e.Explode(set);
                var owner = (BlockTableRecord)tr.GetObject(e.BlockId, OpenMode.ForWrite);
                foreach (Entity part in set) { owner.AppendEntity(part); tr.AddNewlyCreatedDBObject(part, true); Out.WriteLine("Exploded " + H(e.ObjectId) + " -> " + H(part.ObjectId) + " " + part.GetType().Name); }
                // The plug-in's explode may already have erased the original.
                if (!e.IsErased) e.Erase();
            }));
            commands["ERASE"] = a => Command("ERASE", () => ForEach(a.Select(Id), OpenMode.ForWrite, (tr, e) => e.Erase()));
            // The stub offers no Undo or Close option, unlike AutoCAD's LINE.
            commands["LINE"] = a => Draw("LINE", a, (ed, add) =>
            {
                for (Point3d? p = Get(ed, "Specify first point"), q; p != null && (q = Get(ed, "Specify next point")) != null; p = q) add(new Line(p.Value, q.Value));
            });
            commands["ARC"] = a => Draw("ARC", a, (ed, add) =>
            {
                var p = new List<Point3d>();
                foreach (var m in new[] { "start", "second", "end" }) { var q = Get(ed, "Specify " + m + " point of arc"); if (q == null) return; p.Add(q.Value); }
                var turn = (p[1] - p[0]).CrossProduct(p[2] - p[0]).Z; if (turn == 0) { Out.WriteLine("Invalid arc: the points lie on a line."); return; }
                var c = new CircularArc3d(p[0], p[1], p[2]).Center; bool ccw = turn > 0;
                double A(Point3d q) => Math.Atan2(q.Y - c.Y, q.X - c.X);
                add(new Arc(c, c.DistanceTo(p[0]), A(ccw ? p[0] : p[2]), A(ccw ? p[2] : p[0])));
            });
            // Only center and radius: the stub has none of AutoCAD's 3P, 2P, Ttr or Diameter
            // options.
            commands["CIRCLE"] = a => Draw("CIRCLE", a, (ed, add) =>
            {
                var c = Get(ed, "Specify center point for circle"); if (c == null) return;
                var r = ed.GetDouble(new PromptDoubleOptions("Specify radius of circle") { AllowNegative = false, AllowZero = false });
                if (r.Status == PromptStatus.OK) add(new Circle(c.Value, Vector3d.ZAxis, r.Value));
            });
            // Straight segments of zero width and the Close keyword only; AutoCAD's PLINE also
            // offers Arc, Halfwidth, Length, Undo and Width.
            commands["PLINE"] = a => Draw("PLINE", a, (ed, add) =>
            {
                var pl = new Polyline(); var o = new PromptPointOptions("Specify start point") { AllowNone = true }; PromptPointResult r;
                while ((r = ed.GetPoint(o)).Status == PromptStatus.OK)
                {
                    var p = r.Value.TransformBy(ed.CurrentUserCoordinateSystem); pl.AddVertexAt(pl.NumberOfVertices, new Point2d(p.X, p.Y), 0, 0, 0);
                    o = new PromptPointOptions("Specify next point" + (pl.NumberOfVertices > 1 ? " or" : "")) { AllowNone = true };
                    if (pl.NumberOfVertices > 1) o.Keywords.Add("Close");
                }
                pl.Closed = r.Status == PromptStatus.Keyword;
                if (pl.NumberOfVertices > 1) add(pl);
            });
            // the text itself may hold blanks: the words after the start point, height and rotation are one answer
            commands["TEXT"] = a => Draw("TEXT", a.Length > 4 ? a.Take(3).Concat(new[] { string.Join(" ", a.Skip(3)) }).ToArray() : a, (ed, add) =>
            {
                // The stub has no Justify or Style option at the start point prompt, unlike
                // AutoCAD's TEXT.
                var p = Get(ed, "Specify start point of text"); if (p == null) return;
                // The default height is fixed at 2.5 here, whereas AutoCAD's TEXT offers the
                // current TEXTSIZE system variable.
                var h = ed.GetDouble(new PromptDoubleOptions("Specify height <2.5>") { AllowNone = true, AllowNegative = false, AllowZero = false }); if (h.Status != PromptStatus.OK && h.Status != PromptStatus.None) return;
                var r = ed.GetDouble(new PromptDoubleOptions("Specify rotation angle of text <0>") { AllowNone = true }); if (r.Status != PromptStatus.OK && r.Status != PromptStatus.None) return;
                // One line of text ends the command; AutoCAD's TEXT keeps asking for further lines
                // until an empty one.
                var text = HostIO.Ask("Enter text: ");
                if (!string.IsNullOrEmpty(text)) add(new DBText { Position = p.Value, Height = h.Status == PromptStatus.OK ? h.Value : 2.5, Rotation = r.Value * Math.PI / 180, TextString = text });
            });
            // Without a value after the name the stub only prints the variable, unlike AutoCAD's
            // SETVAR, which prompts for a new value.
            commands["SETVAR"] = a =>
            {
                var name = Arg(a, 0, "Enter variable name: ").ToUpperInvariant();
                if (a.Length > 1) Application.SetSystemVariable(name, string.Join(" ", a.Skip(1)));
                Out.WriteLine(name + " = " + Convert.ToString(Application.GetSystemVariable(name), CultureInfo.InvariantCulture));
            };
            commands["OPEN"] = a => Open(a.Length > 0 ? string.Join(" ", a) : Arg(a, 0, "Enter name of drawing to open: "));
        }

        /// <summary>Runs a host command as a command (its events, the lock; an error is reported); the pickfirst set stays.</summary>
        private void Command(string name, Action body) => InCommand(name, CommandFlags.UsePickSet | CommandFlags.Redraw, body);

        private void Edit(string name, string[] a, Func<List<string>, Matrix3d> matrix) => Command(name, () =>
        {
            var (ids, p) = Split(a); var m = matrix(p);
            ForEach(ids, OpenMode.ForWrite, (tr, e) => e.TransformBy(m));
        });

        /// <summary>A drawing command: the words after its name answer its first prompts; each object made goes to the current
        /// space with the current layer and linetype, and its handle is shown.</summary>
        private void Draw(string name, string[] a, Action<Editor, Action<Entity>> body) => Command(name, () =>
        {
            for (int i = a.Length - 1; i >= 0; i--) pending.AddFirst(a[i]);
            var db = Document.Database;
            body(Document.Editor, e =>
            {
                using (var tr = db.TransactionManager.StartTransaction())
                {
                    e.SetDatabaseDefaults();
                    ((BlockTableRecord)tr.GetObject(db.CurrentSpaceId, OpenMode.ForWrite)).AppendEntity(e);
                    tr.AddNewlyCreatedDBObject(e, true);
                    tr.Commit();
                }
                Out.WriteLine(e.GetType().Name + " " + H(e.ObjectId));
            });
        });

        /// <summary>A point in world coordinates; null for Enter or ESC.</summary>
        private static Point3d? Get(Editor ed, string message)
        {
            var r = ed.GetPoint(new PromptPointOptions(message) { AllowNone = true });
            return r.Status == PromptStatus.OK ? r.Value.TransformBy(ed.CurrentUserCoordinateSystem) : (Point3d?)null;
        }

        private void ForEach(IEnumerable<ObjectId> ids, OpenMode mode, Action<Transaction, Entity> act)
        {
            using (var tr = Document.Database.TransactionManager.StartTransaction())
            {
                foreach (var id in ids.ToList()) if (tr.GetObject(id, mode) is Entity e) act(tr, e);
                tr.Commit();
            }
        }

        private void List(Entity e)
        {
            Out.WriteLine(H(e.ObjectId) + " " + e.GetType().Name + " layer=" + e.Layer);
            Out.WriteLine("  " + Autodesk.AutoCAD.Internal.Describe.Of(e));
            if (e.XData != null) foreach (TypedValue tv in e.XData) Out.WriteLine("  xdata " + tv.TypeCode + ": " + Convert.ToString(tv.Value, CultureInfo.InvariantCulture));
            foreach (var line in DrawRecorder.Record(e)) Out.WriteLine("  | " + line);
        }

        private void Properties(ObjectId id, string assignment)
        {
            Entity e; using (var tr = Document.Database.TransactionManager.StartOpenCloseTransaction()) e = (Entity)tr.GetObject(id, OpenMode.ForRead);
            Document.Editor.SetImpliedSelection(new[] { id });   // the palette shows the pickfirst set: this one object, until the command ends
            var com = AcadEntityObject.Wrap(e);
            var props = xOPM.PropertiesFor(e.GetType()).Where(p => { p.IsPropertyEnabled(com, out int on); return on != 0; }).ToList();
            if (assignment != null)
            {
                int eq = assignment.IndexOf('='); string name = assignment.Substring(0, eq), text = assignment.Substring(eq + 1);
                var prop = props.FirstOrDefault(p => { p.GetDisplayName(out var n); return string.Equals(n, name, StringComparison.OrdinalIgnoreCase); })
                    ?? throw new ArgumentException("No property " + name);
                prop.SetCurrentValueData(com, Parse(prop, text));
            }
            foreach (var p in props)
            {
                p.GetDisplayName(out var n);
                string cat = "";
                if (p is ICategorizeProperties c) { c.MapPropertyToCategory(0, out int pc); c.GetCategoryName(pc, 0, out cat); }
                object v = null; p.GetCurrentValueData(com, ref v);
                Out.WriteLine(cat + " | " + n + " = " + Show(p, v));
            }
        }

        /// <summary>An enum property shows the name of its current value; others show the value.</summary>
        private static string Show(IDynamicProperty2 p, object v)
        {
            if (p is IDynamicEnumProperty en)
            {
                en.GetNumPropertyValues(out int count);
                for (int i = 0; i < count; i++) { object d = null; en.GetPropValueData(i, ref d); if (Equals(d, v)) { en.GetPropValueName(i, out var s); return s; } }
            }
            return v is double[] a ? string.Join(",", a.Select(DrawRecorder.F)) : Convert.ToString(v, CultureInfo.InvariantCulture);
        }

        /// <summary>Turns typed text into the property's value: an enum value's name or its VARIANT type (I2, I4, R4, R8, BSTR, BOOL).</summary>
        private static object Parse(IDynamicProperty2 p, string text)
        {
            if (p is IDynamicEnumProperty en)
            {
                en.GetNumPropertyValues(out int count);
                for (int i = 0; i < count; i++) { en.GetPropValueName(i, out var s); if (string.Equals(s, text, StringComparison.OrdinalIgnoreCase)) { object d = null; en.GetPropValueData(i, ref d); return d; } }
            }
            p.GetCurrentValueType(out ushort vt);
            switch (vt)
            {
                case 2: return short.Parse(text, CultureInfo.InvariantCulture);
                case 3: return int.Parse(text, CultureInfo.InvariantCulture);
                case 4: return float.Parse(text, CultureInfo.InvariantCulture);
                case 5: return Num(text);
                case 11: return text == "1" || string.Equals(text, "true", StringComparison.OrdinalIgnoreCase) || string.Equals(text, "yes", StringComparison.OrdinalIgnoreCase);
                default: return text;
            }
        }

        private static GripDataCollection Grips(Entity e)
        {
            var grips = new GripDataCollection();
            // The view unit size 1 and grip size 5 are fixed here; AutoCAD passes values taken
            // from the current view and the GRIPSIZE variable.
            e.GetGripPoints(grips, 1, 5, Vector3d.ZAxis, GetGripPointsFlags.None);
            return grips;
        }

        /// <summary>Clicks grip i (its OnHotGrip runs); unless the grip handles the click itself, the grip is stretched by the offset.</summary>
        private void GripMove(ObjectId id, int index, Vector3d offset)
        {
            GripDataCollection grips;
            using (var tr = Document.Database.TransactionManager.StartOpenCloseTransaction()) grips = Grips((Entity)tr.GetObject(id, OpenMode.ForRead));
            var grip = grips[index];
            var r = grip.OnHotGrip(id, GripData.Context.None);
            Out.WriteLine("Grip " + index + ": " + r);
            if (r != GripData.ReturnValue.DefaultProcessing && r != GripData.ReturnValue.NotApplicable && r != GripData.ReturnValue.Ok) return;
            ForEach(new[] { id }, OpenMode.ForWrite, (tr, e) => e.MoveGripPointsAt(new GripDataCollection { grip }, offset, MoveGripPointsFlags.None));
        }

        private IEnumerable<ObjectId> AllIds()
        {
            using (var tr = Document.Database.TransactionManager.StartOpenCloseTransaction())
                return ((IEnumerable)tr.GetObject(Document.Database.CurrentSpaceId, OpenMode.ForRead)).Cast<ObjectId>().ToList();
        }

        private ObjectId Id(string h) => Document.Database.TryGetObjectId(new Handle(Convert.ToInt64(h, 16)), out var id) ? id : throw new ArgumentException("No entity " + h);
        private static string H(ObjectId id) => id.Handle.Value.ToString("X");
        private string Arg(string[] a, int i, string prompt) { if (i < a.Length) return a[i]; Out.Write(prompt); return NextLine(); }
        /// <summary>Handles are the words before the first parameter (a point "x,y" or a number after one).</summary>
        private (List<ObjectId>, List<string>) Split(string[] a)
        {
            int k = Array.FindIndex(a, w => w.Contains(",")); if (k < 0) k = a.Length;
            return (a.Take(k).Select(Id).ToList(), a.Skip(k).ToList());
        }
        private string P(List<string> p, int i, string prompt) { while (p.Count <= i) { Out.Write(prompt); p.Add(NextLine()); } return p[i]; }
        private static double Num(string s) => double.Parse(s, CultureInfo.InvariantCulture);
        private static Point3d Pt(string s) { var v = s.Split(',').Select(Num).ToArray(); return new Point3d(v[0], v[1], v.Length > 2 ? v[2] : 0); }
        private static Vector3d Vec(string s) { var p = Pt(s); return new Vector3d(p.X, p.Y, p.Z); }
    }
}
