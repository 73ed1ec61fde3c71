// Stand-in for the AutoCAD program's start: mono acad.exe <plug-in.dll> [script]
using System;
using System.IO;
using System.Windows.Forms;

namespace AcadHost
{
    static class Program
    {
        [STAThread]
        static int Main(string[] args)
        {
            if (args.Length < 1 || args.Length > 2) { Console.Error.WriteLine("usage: mono acad.exe <plug-in.dll> [script]"); return 2; }
            var host = new Host(Console.Out);
            host.Input = args.Length > 1 ? File.OpenText(args[1]) : Console.In;
            Autodesk.AutoCAD.Runtime.HostIO.Echo = args.Length > 1 || Console.IsInputRedirected;
            // Mono's ShowDialog makes the active form (under Xvfb often an earlier, closed dialog) the dialog's Owner for good; at
            // exit both are finalized, and a dialog that hands itself back to an owner whose fonts are gone throws (exit code 255).
            Application.Idle += (s, e) => { foreach (Form f in Application.OpenForms) { f.FormClosed -= DropOwner; f.FormClosed += DropOwner; } };
            host.Load(args[0]);
            host.Run();
            host.Quit();
            return 0;
        }

        static void DropOwner(object sender, FormClosedEventArgs e) => ((Form)sender).Owner = null;
    }
}
