using System.Linq;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Geometry;
using SPDS.NET.Entities;
using Xunit;

namespace SPDS.NET.Tests
{
    public class WeldJobTests
    {
        static Database Db => TestHost.Host.Document.Database;

        /// <summary>Adds an entity to model space and returns its handle in hex.</summary>
        static string Add(Entity e)
        {
            using (var tr = Db.TransactionManager.StartTransaction())
            {
                ((BlockTableRecord)tr.GetObject(SymbolUtilityServices.GetBlockModelSpaceId(Db), OpenMode.ForWrite)).AppendEntity(e);
                tr.AddNewlyCreatedDBObject(e, true);
                tr.Commit();
            }
            return TestHost.Hex(e.ObjectId);
        }

        static Polyline Pline(params Point2d[] pts)
        {
            var pl = new Polyline();
            foreach (var p in pts) pl.AddVertexAt(pl.NumberOfVertices, p, 0, 0, 0);
            return pl;
        }

        static ObjectId[] Added(params string[] lines)
        {
            var before = TestHost.ModelSpace();
            TestHost.Run(lines);
            return TestHost.ModelSpace().Except(before).ToArray();
        }

        static Polyline Open(ObjectId id)
        {
            using (var tr = Db.TransactionManager.StartOpenCloseTransaction()) return (Polyline)tr.GetObject(id, OpenMode.ForRead);
        }

        // The seam runs through the picked points (Enter ends) and has the type chosen in the dialog.
        [Fact]
        public void WeldJointCreate()
        {
            var id = Assert.Single(Added("SPDSNET_WeldJoint_Create", "@tv_weldjoints=item_3", "@button_ok", "0,3000", "100,3000", "100,3050", ""));
            Assert.True(XDataClass.XDataRead(id, out WeldJointClass wj));
            Assert.Equal((WeldTypeEnum)3, wj.JointType);
            Assert.Equal(new Point3d(100, 3050, 0), Open(id).EndPoint);
        }

        // A plain polyline is tagged in place with the chosen seam type.
        [Fact]
        public void WeldJointConvert()
        {
            var pl = Pline(new Point2d(0, 3200), new Point2d(100, 3200));
            TestHost.Run("SPDSNET_WeldJoint_Convert", Add(pl), "@tv_weldjoints=item_5", "@button_ok");
            Assert.True(XDataClass.XDataRead(pl.ObjectId, out WeldJointClass wj));
            Assert.Equal((WeldTypeEnum)5, wj.JointType);
        }

        // Two picked lines give a triangle in their corner, its legs as long as the leg length, towards the picks.
        [Fact]
        public void WeldLegCreate()
        {
            var h1 = Add(new Line(new Point3d(0, 3400, 0), new Point3d(100, 3400, 0)));
            var h2 = Add(new Line(new Point3d(0, 3400, 0), new Point3d(0, 3500, 0)));
            var id = Assert.Single(Added("SPDSNET_WeldLeg_Create", h1 + " 50,3400", h2 + " 0,3450"));
            Assert.True(XDataClass.XDataRead(id, out WeldLegClass wl));
            var pl = Open(id);
            Assert.Equal(new Point3d(wl.CathLen, 3400, 0), pl.GetPoint3dAt(1));
            Assert.Equal(new Point3d(0, 3400 + wl.CathLen, 0), pl.GetPoint3dAt(2));
        }

        /// <summary>A weld leg of the older product: Telrarex xdata (kind, style, scale, then the leg length).</summary>
        static Polyline OldLeg(double y, params TypedValue[] own)
        {
            var pl = Pline(new Point2d(0, y), new Point2d(4, y), new Point2d(0, y + 4));
            pl.XData = new ResultBuffer(new[] { new TypedValue(1001, "Telrarex"), new TypedValue(1000, "WeldLeg"), new TypedValue(1000, "none"), new TypedValue(1040, 1.0) }.Concat(own).ToArray());
            return pl;
        }

        // The old leg is replaced by a new closed outline that keeps its leg length.
        [Fact]
        public void WeldLegConvert()
        {
            var old = OldLeg(3600, new TypedValue(1040, 4.0));
            var id = Assert.Single(Added("SPDSNET_WeldLeg_Convert", Add(old)));
            Assert.True(old.ObjectId.IsErased);
            Assert.True(XDataClass.XDataRead(id, out WeldLegClass wl));
            Assert.Equal(4.0, wl.CathLen);
            Assert.Equal(4, Open(id).NumberOfVertices);
        }

        // An old leg whose record lacks the leg length is not converted: it stays and nothing is added.
        [Fact]
        public void WeldLegConvertBrokenRecord()
        {
            var old = OldLeg(3700);
            Assert.Empty(Added("SPDSNET_WeldLeg_Convert", Add(old)));
            Assert.False(old.ObjectId.IsErased);
        }
    }
}
