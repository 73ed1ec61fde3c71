// Stand-in for the AutoCAD program's start: mono acad.exe <plug-in.dll> [script]
using System;
using System.IO;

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
            host.Load(args[0]);
            host.Run();
            host.Quit();
            return 0;
        }
    }
}
