using System.Linq;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Geometry;
using SPDS.NET.Entities;
using Xunit;
using static SPDS.NET.Tests.TestHost;

namespace SPDS.NET.Tests
{
    public class MarkJobTests
    {
        /// <summary>An object of the older product: its Telrarex xdata (kind, style, scale, then the kind's own values).</summary>
        static string AddTelrarex(Entity e, string kind, params TypedValue[] values)
        {
            e.XData = new ResultBuffer(new[] { new TypedValue(1001, "Telrarex"), new TypedValue(1000, kind), new TypedValue(1000, "none"), new TypedValue(1040, 1.0) }.Concat(values).ToArray());
            return Add(e);
        }

        static MLeader Leader(params Point3d[] starts)
        {
            var ml = new MLeader();
            foreach (var p in starts) ml.AddLeaderLine(0, new[] { p, p + new Vector3d(5, 5, 0) });
            return ml;
        }

        static bool Erased(string hex)
        {
            var db = TestHost.Host.Document.Database;
            return db.GetObjectId(false, new Handle(System.Convert.ToInt64(hex, 16)), 0).IsErased;
        }

        // Each pass of two drags places one mark from the shared base point; its value is the height above it.
        [Fact]
        public void LevelMarkCreate()
        {
            var ids = Added("SPDSNET_LevelMark_Create", "0,1000", "10,1250", "20,1250", "10,1300", "20,1300", "ESC");
            Assert.Equal(2, ids.Length);
            Assert.Equal(250, Read<LevelMarkClass>(ids[0]).Value, 6);
            Assert.Equal(300, Read<LevelMarkClass>(ids[1]).Value, 6);
        }

        // The selected marks take the X of the base mark's first vertex and keep their Y.
        [Fact]
        public void LevelMarkBaseAlign()
        {
            var ids = Added("SPDSNET_LevelMark_Create", "0,2000", "10,2010", "20,2010", "40,2050", "50,2050", "ESC");
            TestHost.Run("SPDSNET_LevelMark_BaseAlign", TestHost.Hex(ids[0]), TestHost.Hex(ids[1]), "");
            Assert.Equal(new Point3d(10, 2050, 0), Open<Polyline>(ids[1]).StartPoint);
        }

        // A mark aligned to a base mark is re-valued by the offset between their base points.
        [Fact]
        public void LevelMarkElevAlign()
        {
            var a = Added("SPDSNET_LevelMark_Create", "0,3000", "10,3010", "20,3010", "ESC")[0];
            var b = Added("SPDSNET_LevelMark_Create", "0,3100", "10,3130", "20,3130", "ESC")[0];
            TestHost.Run("SPDSNET_LevelMark_ElevAlign", TestHost.Hex(a), TestHost.Hex(b), "");
            var lm = Read<LevelMarkClass>(b);
            Assert.Equal(130, lm.Value, 6);
            Assert.Equal(new Point3d(0, 3000, 0), lm.Point0);
        }

        // The older level mark becomes a polyline mark with its value; the MLeader goes.
        [Fact]
        public void LevelMarkConvert()
        {
            var h = AddTelrarex(Leader(new Point3d(0, 4000, 0)), "LevelMark", new TypedValue(1010, new Point3d(20, 4010, 0)), new TypedValue(1040, 3.0), new TypedValue(1040, 1.5));
            var ids = Added("SPDSNET_LevelMark_Convert", h);
            Assert.Single(ids);
            Assert.Equal(1.5, Read<LevelMarkClass>(ids[0]).Value, 6);
            Assert.True(Erased(h));
        }

        // Anything but an older level mark is refused and kept.
        [Fact]
        public void LevelMarkConvertRefusesOtherObjects()
        {
            var h = Add(new Circle(new Point3d(0, 4100, 0), Vector3d.ZAxis, 5));
            Assert.Empty(Added("SPDSNET_LevelMark_Convert", h));
            Assert.False(Erased(h));
        }

        [Fact]
        public void LevelPlanMarkCreate()
        {
            var ids = Added("SPDSNET_LevelPlanMark_Create", "100,5000");
            Assert.Single(ids);
            Read<LevelPlanMarkerClass>(ids[0]);
            Assert.Contains("'0,000'", TestHost.Run("LIST", TestHost.Hex(ids[0])));
        }

        // Every leader line of the older mark becomes a node of the new mark.
        [Fact]
        public void LevelPlanMarkConvert()
        {
            var h = AddTelrarex(Leader(new Point3d(0, 6000, 0), new Point3d(30, 6000, 0)), "LevelPlanMark", new TypedValue(1010, new Point3d(10, 6020, 0)));
            var ids = Added("SPDSNET_LevelPlanMark_Convert", h);
            Assert.Equal(new[] { new Vector2d(-10, -20), new Vector2d(20, -20) }, Read<LevelPlanMarkerClass>(ids.Single()).Nodes);
            Assert.True(Erased(h));
        }

        // Marks are placed until cancelled, numbered on from the dialog's number.
        [Fact]
        public void NodeMarkCreate()
        {
            var ids = Added("SPDSNET_NodeMark_Create", "0,7000", "20,7000", "ESC");
            Assert.Equal(new[] { "1", "2" }, ids.Select(i => Read<NodeMarkClass>(i).NodeNumber));
        }

        [Fact]
        public void NodeMarkConvert()
        {
            var h = AddTelrarex(Leader(new Point3d(0, 8000, 0)), "NodeMark", new TypedValue(1010, new Point3d(10, 8010, 0)), new TypedValue(1040, 12.0),
                new TypedValue(1000, "7"), new TypedValue(1000, "3"), new TypedValue(1040, 3.5), new TypedValue(1040, 2.5));
            var nm = Read<NodeMarkClass>(Added("SPDSNET_NodeMark_Convert", h).Single());
            Assert.Equal("7", nm.NodeNumber);
            Assert.Equal("3", nm.SheetNumber);
            Assert.True(Erased(h));
        }

        // The slope mark is put on the picked line segment.
        [Fact]
        public void DipKeyCreate()
        {
            var line = Add(new Line(new Point3d(0, 9000, 0), new Point3d(100, 9050, 0)));
            var ids = Added("SPDSNET_DipKey_Create", line + " 50,9025", "50,9040");
            Assert.Single(ids);
            Read<DipKeyClass>(ids[0]);
        }

        [Fact]
        public void DipKeyConvert()
        {
            var h = AddTelrarex(Leader(new Point3d(0, 10000, 0)), "DipKey", new TypedValue(1070, 0), new TypedValue(1010, new Point3d(20, 10000, 0)),
                new TypedValue(1010, new Point3d(30, 10010, 0)), new TypedValue(1040, 2.0), new TypedValue(1070, 2), new TypedValue(1070, 1), new TypedValue(1070, 0));
            var dk = Read<DipKeyClass>(Added("SPDSNET_DipKey_Convert", h).Single());
            Assert.Equal(new Point3d(32, 10012, 0), dk.TextPoint);
            Assert.True(Erased(h));
        }

        // The circle is drawn as the hole filling: a four-arc outline of the default diameter with its axes.
        [Fact]
        public void HoleFillingCreate()
        {
            var id = Added("SPDSNET_HoleFilling_Create", "0,11000").Single();
            Assert.Equal(10, Read<HoleFillingClass>(id).Diameter, 6);
            Assert.Contains("| Polyline (5,11000,0) b=0.4142", TestHost.Run("LIST", TestHost.Hex(id)));
        }

        [Fact]
        public void HoleFillingConvert()
        {
            var h = AddTelrarex(new Circle(new Point3d(0, 12000, 0), Vector3d.ZAxis, 8), "HoleFilling");
            Assert.Equal(16, Read<HoleFillingClass>(Added("SPDSNET_HoleFilling_Convert", h).Single()).Diameter, 6);
            Assert.True(Erased(h));
        }

        // A plain circle gets the hole filling data in place, with its own diameter.
        [Fact]
        public void HoleFillingConvertEntity()
        {
            var c = new Circle(new Point3d(0, 13000, 0), Vector3d.ZAxis, 3);
            Add(c);
            TestHost.Run("SPDSNET_HoleFilling_Convert_Entity", TestHost.Hex(c.ObjectId));
            Assert.Equal(6, Read<HoleFillingClass>(c.ObjectId).Diameter, 6);
        }

        // The label point, far enough from the chord, is kept as the label offset from the chord's middle.
        [Fact]
        public void FragmentMarkerCreate()
        {
            var id = Added("SPDSNET_FragmentMarker_Create", "0,14000", "20,14000", "10,14030").Single();
            Assert.Equal(new Vector2d(0, 30), Read<FragmentMarkClass>(id).Point4);
            // A label picked within two radii of the chord stays parked below the chord's middle.
            id = Added("SPDSNET_FragmentMarker_Create", "0,14100", "20,14100", "10,14104").Single();
            Assert.True(Read<FragmentMarkClass>(id).Point4 == new Vector2d(0, -10.9));
        }

        // The picked contour (ended by Esc) becomes a closed polyline; the dialog's OK keeps it.
        [Fact]
        public void AreaMarkerCreate()
        {
            var id = Added("SPDSNET_AreaMarker_Create", "0,15000", "100,15000", "100,15100", "0,15100", "ESC", "50,15050").Single();
            Assert.Equal(new Vector3d(50, 50, 0), Read<AreaMarkerClass>(id).MarkOffset);
            Assert.Contains("(0,15100,0) closed", TestHost.Run("LIST", TestHost.Hex(id)));
        }

        // Cancelling the dialog takes the new mark away again.
        [Fact]
        public void AreaMarkerDialogCancelLeavesNothing()
        {
            Assert.Empty(Added("SPDSNET_AreaMarker_Create", "0,15200", "100,15200", "100,15300", "0,15300", "ESC", "50,15250", "ESC"));
        }

        // The contour is traced around the inner point from what is drawn there.
        [Fact]
        public void AreaMarkerPointCreate()
        {
            var pl = Pline(new Point2d(0, 16000), new Point2d(200, 16000), new Point2d(200, 16100), new Point2d(0, 16100));
            pl.Closed = true;
            Add(pl);
            var id = Added("SPDSNET_AreaMarkerPoint_Create", "50,16050", "60,16060").Single();
            Read<AreaMarkerClass>(id);
            Assert.Contains("(0,16100,0) closed", TestHost.Run("LIST", TestHost.Hex(id)));
        }

        // Circles are placed until cancelled, numbered on from the dialog's number.
        [Fact]
        public void PositionalMarkCreate()
        {
            var ids = Added("SPDSNET_PositionalMark_Create", "0,17000", "20,17000", "ESC");
            Assert.Equal(new[] { "1", "2" }, ids.Select(i => Read<PositionalMarkClass>(i).TextValue));
        }

        // The range is laid along the normal of the picked line; its edges are the dragged distances.
        [Fact]
        public void AllocationRangeCreate()
        {
            var line = Add(new Line(new Point3d(0, 18000, 0), new Point3d(100, 18000, 0)));
            var ar = Read<AllocationRangeClass>(Added("SPDSNET_AllocationRange_Create", line + " 50,18000", "50,18020", "50,18050").Single());
            Assert.Equal(20, ar.FirstEdge, 6);
            Assert.Equal(50, ar.SecondEdge, 6);
        }

        [Fact]
        public void RevisionMarkCreate()
        {
            var id = Added("SPDSNET_RevisionMark_Create", "0,19000", "30,19030").Single();
            Read<RevisionMarkClass>(id);
        }

        // A picked line is replaced by a polyline end marker.
        [Fact]
        public void EndMarkerCreate()
        {
            var line = Add(new Line(new Point3d(0, 20000, 0), new Point3d(100, 20000, 0)));
            var id = Added("SPDSNET_EndMarker_Create", line + " 50,20000").Single();
            Read<EndMarkerClass>(id);
            Assert.True(Erased(line));
        }
    }
}
