// Stand-in for Autodesk.AutoCAD.Windows: the host's window and the linetype dialog as a plain WinForms form.
using System;
using System.Linq;
using System.Windows.Forms;
using Application = Autodesk.AutoCAD.ApplicationServices.Application;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Runtime;

namespace Autodesk.AutoCAD.Windows
{
    public class Window : DisposableWrapper
    {
        public enum State { Normal, Minimized, Maximized }
        public virtual State WindowState { get; set; }
        public virtual System.Windows.Point DeviceIndependentLocation { get; set; }
        internal System.Drawing.Size Size = new System.Drawing.Size(1024, 768);
    }

    public static class WindowExtension
    {
        /// <summary>The window's size; a maximized window fills the screen.</summary>
        public static System.Drawing.Size GetSize(Window w) => w.WindowState == Window.State.Maximized ? Screen.PrimaryScreen.Bounds.Size : w.Size;
    }

    /// <summary>Lists the active drawing's linetypes (optionally with ByBlock/ByLayer); Linetype is the chosen record.</summary>
    public class LinetypeDialog
    {
        public virtual ObjectId Linetype { get; set; }
        public virtual bool IncludeByBlockByLayer { get; set; }
        public virtual DialogResult ShowDialog()
        {
            var db = Application.DocumentManager.MdiActiveDocument.Database;
            using (var form = new Form { Name = "LinetypeDialog", Text = "Select Linetype", Width = 320, Height = 300 })
            using (var tr = db.TransactionManager.StartOpenCloseTransaction())
            {
                var list = new ListBox { Name = "linetypes", Dock = DockStyle.Fill };
                var ids = ((SymbolTable)tr.GetObject(db.LinetypeTableId, OpenMode.ForRead)).Cast<ObjectId>()
                    .Where(id => IncludeByBlockByLayer || !new[] { "BYBLOCK", "BYLAYER" }.Contains(((SymbolTableRecord)tr.GetObject(id, OpenMode.ForRead)).Name.ToUpperInvariant())).ToList();
                foreach (var id in ids) list.Items.Add(((SymbolTableRecord)tr.GetObject(id, OpenMode.ForRead)).Name);
                list.SelectedIndex = ids.IndexOf(Linetype);
                var ok = new Button { Name = "ok", Text = "OK", DialogResult = DialogResult.OK, Dock = DockStyle.Bottom };
                var cancel = new Button { Name = "cancel", Text = "Cancel", DialogResult = DialogResult.Cancel, Dock = DockStyle.Bottom };
                form.Controls.AddRange(new Control[] { list, ok, cancel });
                form.AcceptButton = ok; form.CancelButton = cancel;
                var r = Application.ShowModalDialog(form);
                // OK with no linetype highlighted chooses nothing.
                if (r == DialogResult.OK && list.SelectedIndex < 0) r = DialogResult.Cancel;
                if (r == DialogResult.OK) Linetype = ids[list.SelectedIndex];
                return r;
            }
        }
    }
}
