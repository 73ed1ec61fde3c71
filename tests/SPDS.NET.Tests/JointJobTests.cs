using System.Linq;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Geometry;
using SPDS.NET.Entities;
using Xunit;
using static SPDS.NET.Tests.TestHost;

namespace SPDS.NET.Tests
{
    public class JointJobTests
    {
        // Draws the bolts and plates in model space, as a user would before the command, and returns their handles.
        static string[] Add(params Entity[] ents) => ents.Select(TestHost.Add).ToArray();

        static Circle Bolt(double x, double y, double r) => new Circle(new Point3d(x, y, 0), Vector3d.ZAxis, r);

        static Polyline Plate(double x0, double y0, double x1, double y1)
        {
            var p = Pline(new Point2d(x0, y0), new Point2d(x1, y0), new Point2d(x1, y1), new Point2d(x0, y1));
            p.Closed = true;
            return p;
        }

        // Runs the command and returns the one weld assembly it added with its outline.
        static (WeldAssemblyClass, Point2d[]) Weld(params string[] lines)
        {
            var id = Assert.Single(Added(lines));
            var p = Open<Polyline>(id);
            return (Read<WeldAssemblyClass>(id), Enumerable.Range(0, p.NumberOfVertices).Select(p.GetPoint2dAt).ToArray());
        }

        static bool Has(Point2d[] pts, double x, double y) => pts.Any(p => p.GetDistanceTo(new Point2d(x, y)) < 1e-3);

        [Fact]
        public void LapBoltBoltMarksTheTouchPointOnThePickedSide()
        {
            var a = Add(Bolt(0, 0, 10), Bolt(20, 0, 10));
            var (w, pts) = Weld("SPDSNET_WeldAssembly1_Create", a[0], a[1], "10,10");
            Assert.Equal((WeldAssemblyTypeEnum.LapBoltBolt, false, true), (w.WeldType, w.LeftSide, w.RightSide));
            Assert.True(Has(pts, 10, 0));
        }

        [Fact]
        public void LapBoltBoltRefusesBoltsThatDoNotTouch()
        {
            var a = Add(Bolt(1000, 0, 10), Bolt(1030, 0, 10));
            var before = TestHost.ModelSpace().Length;
            var o = TestHost.Run("SPDSNET_WeldAssembly1_Create", a[0], a[1]);
            Assert.Contains(MainClass.lang.WeldAssembly.CantCreate.Trim(), o);
            Assert.Equal(before, TestHost.ModelSpace().Length);
        }

        [Fact]
        public void LapBoltPlateStoresTheTangentPoint()
        {
            var a = Add(Bolt(100, 0, 10), Plate(110, -20, 140, 20));
            var (w, pts) = Weld("SPDSNET_WeldAssembly2_Create", a[0], a[1]);
            Assert.Equal((WeldAssemblyTypeEnum.LapBoltPlate, new Point3d(100, 0, 0), new Point3d(110, 0, 0)), (w.WeldType, w.Plate1Start, w.Plate1End));
            Assert.Equal(7, pts.Length);
        }

        [Fact]
        public void LapPlatePlateFillsTheCrossingNearerThePickedSide()
        {
            var a = Add(Plate(200, 0, 240, 20), Plate(230, 10, 270, 30));
            var (w, pts) = Weld("SPDSNET_WeldAssembly3_Create", a[0], a[1], "232,18");
            Assert.Equal(WeldAssemblyTypeEnum.LapPlatePlate, w.WeldType);
            Assert.True(Has(pts, 230, 20) && !Has(pts, 240, 10));
        }

        // Butt joints: the mark sits in the gap between the plates (x = 341), on the picked side (above).
        // The palette names the form, and a form chosen there is the one stored (one palette for the four: the first row).
        [Theory]
        [InlineData("41", WeldAssemblyFormEnum.OneSideBevel, 351, 10, "Односторонний со скосом", true)]
        [InlineData("42", WeldAssemblyFormEnum.TwoSideBevel, 346, 0, "Двусторонний со скосом")]
        [InlineData("43", WeldAssemblyFormEnum.OneSideNoBevel, 345.14, 10, "Односторонний без скоса")]
        [InlineData("44", WeldAssemblyFormEnum.TwoSideNoBevel, 343.07, 0, "Двусторонний без скоса")]
        public void ButtPlatePlateMarksTheGap(string n, WeldAssemblyFormEnum form, double x, double y, string formName, bool choose = false)
        {
            var a = Add(Plate(300, 0, 340, 10), Plate(342, 0, 382, 10));
            var (w, pts) = Weld("SPDSNET_WeldAssembly" + n + "_Create", a[0], a[1], "341,20");
            Assert.Equal((WeldAssemblyTypeEnum.ButtPlatePlate, form), (w.WeldType, w.WeldPPType));
            Assert.True(Has(pts, x, y));
            var id = TestHost.ModelSpace().Last();
            Assert.Contains(MainClass.lang.WeldAssembly.WeldForm + " = " + formName, TestHost.Run("PROPERTIES " + TestHost.Hex(id)));
            if (!choose) return;
            TestHost.Run("PROPERTIES " + TestHost.Hex(id) + " " + MainClass.lang.WeldAssembly.WeldForm + "=" + MainClass.lang.WeldAssembly.TwoSideBevel);
            Assert.Equal(WeldAssemblyFormEnum.TwoSideBevel, Read<WeldAssemblyClass>(id).WeldPPType);
        }

        // A joint line running rightward (y = 41): a side picked below it puts the mark below, not above.
        [Fact]
        public void ButtPlatePlateMarksTheSidePickedBelowTheJoint()
        {
            var a = Add(Plate(800, 0, 810, 40), Plate(800, 42, 810, 82));
            var (_, pts) = Weld("SPDSNET_WeldAssembly41_Create", a[0], a[1], "812,37");
            Assert.True(Has(pts, 810, 31) && !Has(pts, 810, 51));
        }

        [Fact]
        public void TeePlatePlateKeepsOnlyThePickedSide()
        {
            var a = Add(Plate(400, 0, 460, 10), Plate(420, 10, 430, 40));
            var (w, pts) = Weld("SPDSNET_WeldAssembly5_Create", a[0], a[1], "410,20");
            Assert.Equal((WeldAssemblyTypeEnum.TavrPlatePlate, true, false), (w.WeldType, w.LeftSide, w.RightSide));
            Assert.True(Has(pts, 420, 10) && Has(pts, 430, 10));
            // The fill lies at the picked (left) foot: out to 416 and not past the web's right face.
            var fill = Open<Hatch>(Assert.Single(Added("EXPLODE " + TestHost.Hex(TestHost.ModelSpace().Last())))).GetLoopAt(0).Polyline.Cast<BulgeVertex>().Select(v => v.Vertex).ToArray();
            Assert.True(Has(fill, 416, 10) && fill.All(p => p.X <= 430));
        }

        [Fact]
        public void CornerPlatePlateFillsTheInnerCornerOnThePickedSide()
        {
            var a = Add(Plate(500, 0, 540, 10), Plate(540, 10, 550, 50));
            var (w, pts) = Weld("SPDSNET_WeldAssembly6_Create", a[0], a[1], "520,30");
            Assert.Equal(WeldAssemblyTypeEnum.AngularPlatePlateNoBevel, w.WeldType);
            Assert.True(Has(pts, 530, 10) && Has(pts, 540, 20));
        }

        [Fact]
        public void CornerBothSidesNeedsNoSide()
        {
            var a = Add(Plate(600, 0, 640, 10), Plate(630, 10, 640, 50));
            var (w, pts) = Weld("SPDSNET_WeldAssembly7_Create", a[0], a[1]);
            Assert.Equal(WeldAssemblyTypeEnum.AngularPlatePlateNoBevel, w.WeldType);
            Assert.True(Has(pts, 640, 10));
        }

        // The lower plate's side shared with the upper plate runs leftward (a plate drawn counterclockwise).
        [Fact]
        public void CornerFindsTheJointOnASideDrawnLeftward()
        {
            var a = Add(Plate(730, -40, 740, 0), Plate(700, 0, 740, 10));
            var (_, pts) = Weld("SPDSNET_WeldAssembly7_Create", a[0], a[1]);
            Assert.True(Has(pts, 730, 0) && Has(pts, 740, 0));
        }

        // The six permanent joints differ only by their kind: the dialog's values and the two points reach the leader.
        // In the first row the designation chosen outlives switching the side there and back (one dialog for the six).
        [Theory]
        [InlineData(1, 0, "@button_side_int", "@button_side_ext")]
        [InlineData(2, 1)]
        [InlineData(3, 2)]
        [InlineData(4, 3)]
        [InlineData(5, 4)]
        [InlineData(6, 5)]
        public void DeadJointCarriesTheDialogValues(int n, int kind, params string[] side)
        {
            var id = Assert.Single(Added(new[] { "SPDSNET_DeadJoint" + n + "_Create", "@tb_index=7", "@tb_gostname_external=ГОСТ 5264-80", "@cb_designation_external=Т1" }
                .Concat(side).Concat(new[] { "@button_ok", "700," + n * 30, "720," + (n * 30 + 10) }).ToArray()));
            var dj = Read<DeadJointClass>(id);
            Assert.Equal((kind, "7", "ГОСТ 5264-80", "Т1"), (dj.ObjectType, dj.Number, dj.GOST, dj.Designation));
            Assert.Contains("(720," + (n * 30 + 10) + ",0)", TestHost.Run("LIST " + TestHost.Hex(id)));
        }

        // A kind chosen in the palette is the one stored.
        [Fact]
        public void DeadJointKindChosenInThePaletteIsStored()
        {
            var id = Assert.Single(Added("SPDSNET_DeadJoint1_Create", "@tb_index=7", "@tb_gostname_external=ГОСТ 5264-80", "@button_ok", "700,300", "720,310"));
            TestHost.Run("PROPERTIES " + TestHost.Hex(id) + " " + MainClass.lang.DeadJoint.JointKind + "=" + MainClass.lang.Props.ChainSign);
            Assert.Equal(RoughnessSignEnum.Chain, Read<DeadJointClass>(id).JointKind);
        }

        [Fact]
        public void DeadJointDialogKeepsAskingForTheGost()
        {
            var before = TestHost.ModelSpace().Length;
            var o = TestHost.Run("SPDSNET_DeadJoint1_Create", "@tb_index=7", "@tb_gostname_external=", "@button_ok", "@OK", "ESC");
            Assert.Contains("Не заполнен номер ГОСТа", o);
            Assert.Equal(before, TestHost.ModelSpace().Length);
        }
    }
}
