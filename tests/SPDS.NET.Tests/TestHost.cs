using System.IO;
using System.Linq;
using AcadHost;
using Autodesk.AutoCAD.DatabaseServices;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace SPDS.NET.Tests
{
    /// <summary>One host for all tests: the AutoCAD stand-in keeps one application, so the plug-in is loaded once.</summary>
    public static class TestHost
    {
        static readonly StringWriter output = new StringWriter();
        static Host host;

        public static Host Host
        {
            get
            {
                if (host == null)
                {
                    // A fresh user folder, so the plug-in copies its shipped files as on a first start.
                    var config = Path.Combine(Path.GetTempPath(), "spds-tests-" + System.Guid.NewGuid().ToString("N"));
                    System.Environment.SetEnvironmentVariable("XDG_CONFIG_HOME", config);
                    host = new Host(output);
                    host.Load(typeof(SPDS.NET.Properties.Resources).Assembly.Location);
                }
                return host;
            }
        }

        /// <summary>Runs the lines as typed at the command line and returns what the host printed for them.</summary>
        public static string Run(params string[] lines)
        {
            var h = Host;
            output.GetStringBuilder().Clear();
            h.Run(lines);
            return output.ToString();
        }

        /// <summary>The entities of model space, oldest first.</summary>
        public static ObjectId[] ModelSpace()
        {
            var db = Host.Document.Database;
            using (var tr = db.TransactionManager.StartOpenCloseTransaction())
            {
                var ms = (BlockTableRecord)tr.GetObject(SymbolUtilityServices.GetBlockModelSpaceId(db), OpenMode.ForRead);
                return ms.Cast<ObjectId>().ToArray();
            }
        }

        public static string Hex(ObjectId id) => id.Handle.Value.ToString("X");
    }
}
