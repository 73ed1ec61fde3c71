using System.IO;
using System.Linq;
using AcadHost;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Geometry;
using SPDS.NET.Entities;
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
                    // Mono's file dialogs open on the desktop folder, which a fresh machine may lack.
                    System.Environment.SetEnvironmentVariable("XDG_DESKTOP_DIR", config);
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

        /// <summary>Runs the lines and returns the entities they added to model space (an erased one drops out).</summary>
        public static ObjectId[] Added(params string[] lines)
        {
            var before = ModelSpace();
            Run(lines);
            return ModelSpace().Except(before).ToArray();
        }

        /// <summary>Adds an entity to model space, as a user draws it before a command, and returns its handle in hex.</summary>
        public static string Add(Entity e)
        {
            var db = Host.Document.Database;
            using (var tr = db.TransactionManager.StartTransaction())
            {
                ((BlockTableRecord)tr.GetObject(SymbolUtilityServices.GetBlockModelSpaceId(db), OpenMode.ForWrite)).AppendEntity(e);
                tr.AddNewlyCreatedDBObject(e, true);
                tr.Commit();
            }
            return Hex(e.ObjectId);
        }

        public static Polyline Pline(params Point2d[] pts)
        {
            var pl = new Polyline();
            foreach (var p in pts) pl.AddVertexAt(pl.NumberOfVertices, p, 0, 0, 0);
            return pl;
        }

        public static T Open<T>(ObjectId id) where T : DBObject
        {
            using (var tr = id.Database.TransactionManager.StartOpenCloseTransaction())
                return (T)tr.GetObject(id, OpenMode.ForRead);
        }

        /// <summary>The object's data of type T, which it must have.</summary>
        public static T Read<T>(ObjectId id) where T : BaseEntityClass, new()
        {
            Assert.True(XDataClass.XDataRead(id, out T x), typeof(T).Name);
            return x;
        }

        /// <summary>Writes the data with XDataWrite onto a new polyline of the current space, then clears the cache, as after reopening the drawing.</summary>
        public static ObjectId Write<T>(T e) where T : BaseEntityClass
        {
            var db = Host.Document.Database;
            using (var tr = db.TransactionManager.StartTransaction())
            {
                var pl = Pline(new Point2d(0, 0), new Point2d(10, 0));
                var id = ((BlockTableRecord)tr.GetObject(db.CurrentSpaceId, OpenMode.ForWrite)).AppendEntity(pl);
                tr.AddNewlyCreatedDBObject(pl, true);
                pl.XDataWrite(e);
                tr.Commit();
                XDataClass.RemoveCache(id);
                return id;
            }
        }
    }
}
