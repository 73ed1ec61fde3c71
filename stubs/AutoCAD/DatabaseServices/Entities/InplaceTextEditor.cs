// Stand-in for AutoCAD's in-place MText editor. The edited text is one line of the host's input ("\P" breaks a
// paragraph); ESC closes the editor with the text unchanged and, as the editor window would, hands an Escape key
// press to the WinForms message filters the caller installed.
using System;
using System.Collections;
using System.Reflection;
using System.Text.RegularExpressions;
using System.Windows.Forms;
using Autodesk.AutoCAD.Runtime;

namespace Autodesk.AutoCAD.DatabaseServices
{
    public class InplaceTextEditorSettings
    {
        [Flags] public enum EditFlags { None = 0, SelectAll = 1 }
        public virtual EditFlags Flags { get; set; }
        public virtual bool SimpleMText { get; set; }
        public virtual bool TabSupported { get; set; }
    }

    public static class InplaceTextEditor
    {
        public static void Invoke(MText mtext, InplaceTextEditorSettings settings)
        {
            var cancelled = HostIO.Cancelled;
            var line = HostIO.Ask("Text <" + mtext.Contents + ">: ");
            HostIO.Cancelled = cancelled;
            if (line == null) { Escape(); return; }
            if (!settings.TabSupported) line = line.Replace('\t', ' ');
            // A simple editor has no formatting: braces and backslashes other than paragraph breaks are literal text.
            if (settings.SimpleMText) line = Regex.Replace(line, @"\\(?!P)|[{}]", m => "\\" + m.Value);
            // With SelectAll the typed text replaces the selected contents, otherwise it is typed at the end.
            mtext.Contents = (settings.Flags & InplaceTextEditorSettings.EditFlags.SelectAll) != 0 ? line : mtext.Contents + line;
        }

        static void Escape()
        {
            var msg = Message.Create(IntPtr.Zero, 0x0100, (IntPtr)(int)Keys.Escape, IntPtr.Zero);
            var filters = typeof(System.Windows.Forms.Application).GetField("message_filters", BindingFlags.NonPublic | BindingFlags.Static)?.GetValue(null) as IList;
            if (filters != null) foreach (IMessageFilter f in new ArrayList(filters)) f.PreFilterMessage(ref msg);
        }
    }
}
