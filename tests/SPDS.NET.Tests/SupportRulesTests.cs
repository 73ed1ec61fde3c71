using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Geometry;
using SPDS.NET.Entities;
using Xunit;

namespace SPDS.NET.Tests
{
    public class SupportRulesTests
    {
        // Sides are taken in the direction of the line or of the polyline's nearest segment, the
        // right one counter-clockwise (as GetNormal turns the right normal); builders and jigs
        // place marks, hatches and welds by them.
        [Fact]
        public void SideMidpointAndPointOnPolyline()
        {
            using (var line = new Line(new Point3d(0, 0, 0), new Point3d(10, 0, 0)))
            using (var pl = new Polyline())
            {
                Assert.Equal(OrientationSideEnum.Rigth, SupportClass.GetSide(new Point3d(5, 1, 0), line));
                Assert.Equal(OrientationSideEnum.Left, SupportClass.GetSide(new Point3d(5, -1, 0), line));
                Assert.Equal(new Point3d(5, 0, 0), SupportClass.GetMidPoint3D(line));
                Assert.Equal(new Point2d(5, 0), SupportClass.GetMidPoint2D(line));

                pl.AddVertexAt(0, new Point2d(0, 0), 0, 0, 0);
                pl.AddVertexAt(1, new Point2d(10, 0), 0, 0, 0);
                pl.AddVertexAt(2, new Point2d(10, 10), 0, 0, 0);
                // Beside the second segment (going up), x < 10 is its right side.
                Assert.Equal(OrientationSideEnum.Left, new Point3d(12, 5, 0).GetSide(pl));
                Assert.Equal(OrientationSideEnum.Rigth, new Point3d(8, 5, 0).GetSide(pl));
                Assert.True(SupportClass.IsPointOnPline(pl, new Point3d(10, 4, 0)));
                Assert.False(SupportClass.IsPointOnPline(pl, new Point3d(9, 4, 0)));
            }
        }

        // Two bolts with a small gap between them, as the bolt-bolt weld accepts, get the same
        // outline as touching bolts: seven vertices, from one bolt's point on the center line round
        // both sides and back.
        [Fact]
        public void BoltWeldOutlineBridgesASmallGap()
        {
            using (var c1 = new Circle(new Point3d(0, 0, 0), Vector3d.ZAxis, 10))
            using (var c2 = new Circle(new Point3d(22.5, 0, 0), Vector3d.ZAxis, 12))
            using (var pl = SupportClass.GetPlineForWeldAssembly1(c1, c2))
            {
                Assert.NotNull(pl);
                Assert.Equal(7, pl.NumberOfVertices);
                Assert.Equal(new Point3d(10.5, 0, 0), pl.GetPoint3dAt(0));
                Assert.Equal(new Point3d(10, 0, 0), pl.GetPoint3dAt(3));
            }
        }

        // Axis names continue from the last one: letters step through the axis alphabet and
        // carry over.
        [Fact]
        public void AutoNumeratorContinuesNames()
        {
            Assert.Equal("Б", SupportClass.GetAutoNumerator("А").NextNumber);
            Assert.Equal("АА", SupportClass.GetAutoNumerator("Я").NextNumber);
        }
    }
}
