// Stand-in for AutoCAD's Autodesk.AutoCAD.ApplicationServices.Application and .Core.Application: the open
// documents, the system variables and modal forms (driven by the host's "@Name=value" / "@Name" input lines).
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using Autodesk.AutoCAD.Runtime;

namespace Autodesk.AutoCAD.ApplicationServices.Core
{
    public static class Application
    {
        /// <summary>The release whose libraries (acdb24, accore) the plug-in imports: 24.3.</summary>
        static readonly Version release = new Version(24, 3);
        static Windows.Window mainWindow;

        // The variables that belong to the session, not to a drawing; database variables go to the active Database.
        static readonly Dictionary<string, object> vars = new Dictionary<string, object>(StringComparer.OrdinalIgnoreCase)
        {
            ["CVPORT"] = (short)2, ["VPMAXIMIZEDSTATE"] = (short)0, ["DBMOD"] = (short)0, ["TILEMODE"] = (short)1, ["DIMBLK"] = "",
            ["PICKFIRST"] = (short)1, ["CMDECHO"] = (short)1, ["ORTHOMODE"] = (short)0,
        };

        public static DocumentCollection DocumentManager { get; } = new DocumentCollection();
        public static Windows.Window MainWindow => mainWindow ?? (mainWindow = new Windows.Window());
        public static Version Version => release;

        public static object GetSystemVariable(string name)
        {
            var db = DocumentManager.MdiActiveDocument?.Database;
            var v = db?.GetVar(name);
            if (v != null) return v;
            if (name.Equals("CVPORT", StringComparison.OrdinalIgnoreCase) && Convert.ToInt32(GetSystemVariable("TILEMODE")) == 1) return (short)2;
            if (vars.TryGetValue(name, out v)) return v;
            throw new Runtime.Exception(ErrorStatus.InvalidInput, "Unknown system variable " + name);
        }

        public static void SetSystemVariable(string name, object value)
        {
            var db = DocumentManager.MdiActiveDocument?.Database;
            if (db == null || !db.SetVar(name, value))
            {
                if (!vars.TryGetValue(name, out var old)) throw new Runtime.Exception(ErrorStatus.InvalidInput, "Unknown system variable " + name);
                vars[name] = old is string ? Convert.ToString(value, CultureInfo.InvariantCulture) : Convert.ChangeType(value, old.GetType(), CultureInfo.InvariantCulture);
            }
            // Leaving the model tab puts the user in paper space; returning makes the model viewport current.
            if (name.Equals("TILEMODE", StringComparison.OrdinalIgnoreCase)) vars["CVPORT"] = Convert.ToInt32(value) == 1 ? (short)2 : (short)1;
        }

        public static void UpdateScreen() => System.Windows.Forms.Application.DoEvents();

        /// <summary>Shows the form modally; the host drives it as every other modal form (see DriveModalForms).</summary>
        public static DialogResult ShowModalDialog(Form form)
        {
            DriveModalForms();
            form.StartPosition = FormStartPosition.CenterScreen;
            return form.ShowDialog();
        }

        static readonly HashSet<Form> driven = new HashSet<Form>();

        /// <summary>
        /// From now on every modal form (ShowModalDialog, a plain Form.ShowDialog, MessageBox.Show) is driven by the input
        /// lines: once its modal loop is idle, each next line "@Name=value" sets the control named Name and "@Name" clicks
        /// it (a control without that name: the button with that text, e.g. "@OK", "@Yes"); at the first other line the
        /// form is closed as its AcceptButton would (ESC: as Cancel).
        /// </summary>
        internal static void DriveModalForms()
        {
            System.Windows.Forms.Application.Idle -= FindModalForms;
            System.Windows.Forms.Application.Idle += FindModalForms;
        }

        static void FindModalForms(object sender, EventArgs e)
        {
            foreach (var form in System.Windows.Forms.Application.OpenForms.Cast<Form>().Where(f => f.Modal && Open(f) && driven.Add(f)).ToList())
            {
                var text = Message(form);
                HostIO.Out.WriteLine(text == null ? "[dialog " + form.Name + ": " + form.Text + "]" : "[message " + form.Text + ": " + text + "]");
                form.FormClosed -= Closed;
                form.FormClosed += Closed;
                form.BeginInvoke((Action)(() => Drive(form)));
            }
        }

        static void Closed(object sender, FormClosedEventArgs e)
        {
            var form = (Form)sender;
            driven.Remove(form);
            // Mono's ShowDialog makes the active form (often an earlier, closed dialog) the Owner for good; at exit both are
            // finalized, and a dialog that hands itself back to an owner whose fonts are gone throws (exit code 255).
            form.Owner = null;
            // A message box keeps its result to itself (the clicked button shows it).
            HostIO.Out.WriteLine(Message(form) == null ? "[dialog " + form.Name + " closed: " + form.DialogResult + "]" : "[message closed]");
        }

        /// <summary>The text of a message box, which draws it itself; Mono keeps it in a field of the box.</summary>
        static string Message(Form form) => form.GetType().GetField("msgbox_text", BindingFlags.NonPublic | BindingFlags.Instance)?.GetValue(form) as string;

        static bool Open(Form f) => !f.IsDisposed && f.Visible && f.DialogResult == DialogResult.None;

        static void Drive(Form form)
        {
            if (!Open(form)) return;
            var next = HostIO.PeekLine();
            if (next != null && next.StartsWith("@"))
            {
                HostIO.ReadLine();
                HostIO.Out.WriteLine(next);
                try { Act(form, next.Substring(1)); }
                catch (System.Exception ex) { HostIO.Out.WriteLine("  " + (ex.InnerException ?? ex).Message); }
                // The next line waits for the form's idle time, as a user's next click does (Idle handlers update the form).
                EventHandler idle = null;
                idle = (s, e) => { System.Windows.Forms.Application.Idle -= idle; if (Open(form)) form.BeginInvoke((Action)(() => Drive(form))); };
                if (Open(form)) System.Windows.Forms.Application.Idle += idle;
                return;
            }
            if (next != null && next.Trim().Equals("ESC", StringComparison.OrdinalIgnoreCase))
            {
                HostIO.ReadLine();
                if (form.CancelButton != null) form.CancelButton.PerformClick();
                if (Open(form)) form.DialogResult = DialogResult.Cancel;
                return;
            }
            if (form.AcceptButton != null) form.AcceptButton.PerformClick();
            else form.DialogResult = DialogResult.OK;
            // A form whose accept handler keeps it open (a failed check) would wait for a user that is not there.
            if (Open(form)) form.BeginInvoke((Action)(() => { if (Open(form)) { HostIO.Out.WriteLine("  the dialog stays open: cancelled"); form.DialogResult = DialogResult.Cancel; } }));
        }

        static void Act(Form form, string cmd)
        {
            int eq = cmd.IndexOf('=');
            string name = eq < 0 ? cmd.Trim() : cmd.Substring(0, eq).Trim(), value = eq < 0 ? null : cmd.Substring(eq + 1);
            var found = form.Controls.Find(name, true);
            if (found.Length == 0) found = All(form).Where(x => x is IButtonControl && x.Text.Replace("&", "").Equals(name, StringComparison.OrdinalIgnoreCase)).ToArray();
            // An unnamed box (as in the file dialogs) is found by its caption: the label with that text (':' ignored) on its left.
            var caption = found.Length == 0 && value != null ? All(form).OfType<Label>().FirstOrDefault(l => l.Text.TrimEnd(':').Trim().Equals(name, StringComparison.OrdinalIgnoreCase)) : null;
            if (caption != null) found = caption.Parent.Controls.Cast<Control>().Where(x => !(x is Label) && x.Left > caption.Left && Math.Abs(x.Top - caption.Top) < x.Height).OrderBy(x => x.Left).Take(1).ToArray();
            // A tool strip button is an item of its strip, not a control; so is an item of an open context menu.
            var item = found.Length == 0 && value == null ? All(form).OfType<ToolStrip>().SelectMany(t => t.Items.Find(name, true)).FirstOrDefault() : null;
            if (found.Length == 0) item = item ?? MenuItem(name, value);
            if (item != null) { Click(item); return; }
            if (found.Length == 0) throw new ArgumentException("no control named " + name + " in " + form.Name);
            var c = found[0];
            if (value == null)
            {
                if (c is IButtonControl b) b.PerformClick();
                else if (c is RadioButton rb) rb.PerformClick();
                else if (c is CheckBox cb) cb.Checked = !cb.Checked;
                else throw new ArgumentException(name + " is not a button");
                return;
            }
            switch (c)
            {
                case CheckBox cb: cb.Checked = Bool(value); break;
                case RadioButton rb: rb.Checked = Bool(value); break;
                case NumericUpDown nu: nu.Value = decimal.Parse(value, CultureInfo.InvariantCulture); break;
                case TrackBar tb: tb.Value = int.Parse(value, CultureInfo.InvariantCulture); break;
                case ComboBox co:
                    int i = Find(co.Items, x => ItemText(co, x), value);
                    if (i >= 0) co.SelectedIndex = i;
                    else if (co.DropDownStyle != ComboBoxStyle.DropDownList) co.Text = value;
                    else throw new ArgumentException("no item " + value + " in " + name);
                    break;
                case ListBox lb:
                    int j = Find(lb.Items, x => ItemText(lb, x), value);
                    if (j < 0) throw new ArgumentException("no item " + value + " in " + name);
                    lb.SelectedIndex = j; break;
                // "row,column" alone clicks that cell, as a user's click raises CellClick.
                case DataGridView g when value.IndexOf('=') < 0:
                    var cell = value.Split(',').Select(x => int.Parse(x.Trim(), CultureInfo.InvariantCulture)).ToArray();
                    g.CurrentCell = g.Rows[cell[0]].Cells[cell[1]];
                    typeof(DataGridView).GetMethod("OnCellClick", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(g, new object[] { new DataGridViewCellEventArgs(cell[1], cell[0]) }); break;
                case DataGridView g:
                    // "row,column=text": the cell of that row in the column with that Name (or index).
                    int k = value.IndexOf('='); var rc = value.Substring(0, k).Split(','); var row = g.Rows[int.Parse(rc[0], CultureInfo.InvariantCulture)];
                    (int.TryParse(rc[1], out int ci) ? row.Cells[ci] : row.Cells[rc[1].Trim()]).Value = value.Substring(k + 1); break;
                // "Property=text": the row of that property (its name as the grid shows it, or its own) takes the text as typed:
                // the property's converter parses it and the grid raises PropertyValueChanged (Mono: GridEntry.SetValue).
                case PropertyGrid pg:
                    int q = value.IndexOf('='); string prop = q < 0 ? value : value.Substring(0, q).Trim();
                    var root = pg.SelectedGridItem; while (root?.Parent != null) root = root.Parent;
                    var gi = (root == null ? Enumerable.Empty<GridItem>() : GridItems(root)).FirstOrDefault(x => x.PropertyDescriptor != null && (x.Label == prop || x.PropertyDescriptor.Name == prop)) ?? throw new ArgumentException("no property " + prop + " in " + name);
                    pg.SelectedGridItem = gi;
                    var args = new object[] { q < 0 ? "" : value.Substring(q + 1), null };
                    if (!(bool)gi.GetType().GetMethod("SetValue", new[] { typeof(object), typeof(string).MakeByRefType() }).Invoke(gi, args)) throw new ArgumentException((string)args[1] ?? prop + " is read-only");
                    break;
                case TreeView tv:
                    tv.SelectedNode = Nodes(tv.Nodes).FirstOrDefault(n => n.Name == value || n.FullPath == value || n.Text == value) ?? throw new ArgumentException("no node " + value + " in " + name); break;
                default: c.Text = value; break;
            }
        }

        /// <summary>
        /// An item of an open context menu (shown by a form, or by a grip from the command prompt): "Menu=item" names the
        /// menu and its item by text or position from 0 (image-only items), "Item" alone an item of any open menu by its text.
        /// </summary>
        static ToolStripItem MenuItem(string name, string value)
        {
            // Mono keeps every tool strip in a list of weak references; an open menu is a visible drop-down of its own (the newest first).
            var menus = ((List<WeakReference>)typeof(ToolStripManager).GetField("toolstrips", BindingFlags.NonPublic | BindingFlags.Static).GetValue(null))
                .Select(w => w.Target).OfType<ToolStripDropDown>().Where(m => m.Visible && m.OwnerItem == null).Reverse().ToList();
            if (value != null) menus = menus.Where(m => m.Name == name).ToList();
            if (value != null && menus.Count > 0 && int.TryParse(value, out int i)) return menus[0].Items[i];
            return menus.SelectMany(m => Items(m.Items)).FirstOrDefault(x => x.Text.Replace("&", "").Equals(value ?? name, StringComparison.OrdinalIgnoreCase));
        }

        /// <summary>From the command prompt: "@Item" or "@Menu=item" clicks an item of an open context menu.</summary>
        internal static void ClickMenuItem(string cmd)
        {
            int eq = cmd.IndexOf('=');
            var item = eq < 0 ? MenuItem(cmd.Trim(), null) : MenuItem(cmd.Substring(0, eq).Trim(), cmd.Substring(eq + 1));
            if (item == null) HostIO.Out.WriteLine("  no open menu item " + cmd);
            else Click(item);
        }

        /// <summary>A user's click on an item: its strip raises ItemClicked, then the item its Click (a menu closes).</summary>
        static void Click(ToolStripItem item)
        {
            if (!item.Enabled) { HostIO.Out.WriteLine("  " + item.Text + " is disabled"); return; }
            typeof(ToolStrip).GetMethod("OnItemClicked", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(item.Owner, new object[] { new ToolStripItemClickedEventArgs(item) });
            item.PerformClick();
        }

        static IEnumerable<ToolStripItem> Items(ToolStripItemCollection items) =>
            items.Cast<ToolStripItem>().SelectMany(x => (x is ToolStripDropDownItem d && d.HasDropDownItems ? Items(d.DropDownItems) : Enumerable.Empty<ToolStripItem>()).Prepend(x));

        static IEnumerable<GridItem> GridItems(GridItem g) => g.GridItems.Cast<GridItem>().SelectMany(x => GridItems(x).Prepend(x));

        static IEnumerable<TreeNode> Nodes(TreeNodeCollection ns) => ns.Cast<TreeNode>().SelectMany(n => Nodes(n.Nodes).Prepend(n));

        static IEnumerable<Control> All(Control c) => c.Controls.Cast<Control>().SelectMany(x => All(x).Prepend(x));

        /// <summary>An item's text as the list shows it; Mono reads DisplayMember through the first item's type, so items of other types are read through their own.</summary>
        static string ItemText(ListControl c, object item)
        {
            try { return c.GetItemText(item); }
            catch (TargetInvocationException) { return Convert.ToString(System.ComponentModel.TypeDescriptor.GetProperties(item).Find(c.DisplayMember, true)?.GetValue(item), CultureInfo.CurrentCulture); }
        }

        static int Find(System.Collections.IList items, Func<object, string> text, string value)
        {
            for (int i = 0; i < items.Count; i++) if (text(items[i]) == value) return i;
            return -1;
        }

        static bool Bool(string v) => v.Trim() == "1" || v.Trim().Equals("true", StringComparison.OrdinalIgnoreCase) || v.Trim().Equals("yes", StringComparison.OrdinalIgnoreCase);
    }
}

namespace Autodesk.AutoCAD.ApplicationServices
{
    /// <summary>The same application as Core.Application, under the name most of the code uses.</summary>
    public static class Application
    {
        public static DocumentCollection DocumentManager => Core.Application.DocumentManager;
        public static Version Version => Core.Application.Version;
        public static object GetSystemVariable(string name) => Core.Application.GetSystemVariable(name);
        public static void SetSystemVariable(string name, object value) => Core.Application.SetSystemVariable(name, value);
        public static DialogResult ShowModalDialog(Form form) => Core.Application.ShowModalDialog(form);
    }
}
