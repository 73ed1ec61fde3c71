using System.Linq;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Geometry;
using SPDS.NET.Entities;
using Xunit;
using static SPDS.NET.Tests.TestHost;

namespace SPDS.NET.Tests
{
    public class WeldJobTests
    {
        // The seam runs through the picked points (Enter ends) and has the type chosen in the dialog.
        [Fact]
        public void WeldJointCreate()
        {
            var id = Assert.Single(Added("SPDSNET_WeldJoint_Create", "@tv_weldjoints=item_3", "@button_ok", "0,3000", "100,3000", "100,3050", ""));
            var wj = Read<WeldJointClass>(id);
            Assert.Equal((WeldTypeEnum)3, wj.JointType);
            Assert.Equal(new Point3d(100, 3050, 0), Open<Polyline>(id).EndPoint);
            // The strokes stand square to the seam.
            Assert.Contains("| Line (1,3000,0) (1,3002,0)", TestHost.Run("LIST " + TestHost.Hex(id)));
        }

        // A plain polyline is tagged in place with the chosen seam type.
        [Fact]
        public void WeldJointConvert()
        {
            var pl = Pline(new Point2d(0, 3200), new Point2d(100, 3200));
            TestHost.Run("SPDSNET_WeldJoint_Convert", Add(pl), "@tv_weldjoints=item_5", "@button_ok");
            var wj = Read<WeldJointClass>(pl.ObjectId);
            Assert.Equal((WeldTypeEnum)5, wj.JointType);
            Assert.Contains("| Line (0.25,3200,0) (1.75,3201.5,0)", TestHost.Run("LIST " + TestHost.Hex(pl.ObjectId)));
        }

        // On an arc segment (a left turn) the strokes stay on the side they take on the straight segment before it: inside the turn.
        [Fact]
        public void WeldJointStrokesKeepTheirSideOnAnArc()
        {
            var pl = Pline(new Point2d(0, 3250), new Point2d(20, 3250), new Point2d(20, 3270));
            pl.SetBulgeAt(1, 1);
            TestHost.Run("SPDSNET_WeldJoint_Convert", Add(pl), "@tv_weldjoints=item_0", "@button_ok");
            var list = TestHost.Run("LIST " + TestHost.Hex(pl.ObjectId));
            Assert.Contains("| Line (19,3250,0) (19,3252,0)", list);
            Assert.Contains("| Line (29.9749,3259.2926,0) (27.98,3259.4341,0)", list);
        }

        // A last dash shorter than one cross step (step 3 here) keeps its piece of the seam.
        [Fact]
        public void WeldJointKeepsAShortLastDash()
        {
            var pl = Pline(new Point2d(0, 3300), new Point2d(26.6, 3300));
            TestHost.Run("SPDSNET_WeldJoint_Convert", Add(pl), "@tv_weldjoints=item_5", "@button_ok");
            TestHost.Run("PROPERTIES " + TestHost.Hex(pl.ObjectId) + " " + MainClass.lang.WeldJoint.SmallCrossStep + "=3");
            Assert.Contains("| Line (24,3300,0) (26.6,3300,0)", TestHost.Run("LIST " + TestHost.Hex(pl.ObjectId)));
        }

        // Two picked lines give a triangle in their corner, its legs as long as the default style's leg length (5), towards the picks.
        [Fact]
        public void WeldLegCreate()
        {
            var h1 = Add(new Line(new Point3d(0, 3400, 0), new Point3d(100, 3400, 0)));
            var h2 = Add(new Line(new Point3d(0, 3400, 0), new Point3d(0, 3500, 0)));
            var id = Assert.Single(Added("SPDSNET_WeldLeg_Create", h1 + " 50,3400", h2 + " 0,3450"));
            Assert.Equal(5.0, Read<WeldLegClass>(id).CathLen);
            var pl = Open<Polyline>(id);
            Assert.Equal(new Point3d(5, 3400, 0), pl.GetPoint3dAt(1));
            Assert.Equal(new Point3d(0, 3405, 0), pl.GetPoint3dAt(2));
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
            var before = ModelSpace();
            var said = TestHost.Run("SPDSNET_WeldLeg_Convert", Add(old));
            Assert.True(said.Contains(MainClass.lang.WeldLeg.SelectEntToConvert) && said.Contains(MainClass.lang.WeldLeg.ConvertOK));
            var id = Assert.Single(ModelSpace().Except(before));
            Assert.True(old.ObjectId.IsErased);
            var wl = Read<WeldLegClass>(id);
            Assert.Equal(4.0, wl.CathLen);
            Assert.Equal(4, Open<Polyline>(id).NumberOfVertices);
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
