using System;
using System.Linq;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Geometry;
using SPDS.NET.Entities;
using Xunit;
using static SPDS.NET.Tests.TestHost;

namespace SPDS.NET.Tests
{
    public class BoundingFormJobTests
    {
        // The form's parts as EXPLODE leaves them, each as its type (a hatch with its pattern scale) and points (a hatch's of its loop), rounded.
        static string[] Parts(ObjectId id) => Added("EXPLODE " + Hex(id)).Select(p =>
        {
            var e = Open<Entity>(p);
            var pts = e is Hatch h ? h.GetLoopAt(0).Polyline.Select(v => v.Vertex) : e is Polyline pl ? Enumerable.Range(0, pl.NumberOfVertices).Select(pl.GetPoint2dAt)
                : new[] { ((Curve)e).StartPoint, ((Curve)e).EndPoint }.Select(q => new Point2d(q.X, q.Y));
            return (e is Hatch s ? FormattableString.Invariant($"Hatch s={Math.Round(s.PatternScale, 3)}") : e.GetType().Name) + string.Concat(pts.Select(q => FormattableString.Invariant($" ({Math.Round(q.X, 3)},{Math.Round(q.Y, 3)})")));
        }).ToArray();

        // The five commands share one flow: three picks, Enter, the side; each presets its own kind of form.
        // The side is picked above the first leg (running +X), so each form lies above it, inside the corner.
        [Theory]
        [InlineData("SPDSNET_BoundingForm_Create", BoundingFormTypeEnum.BoundingForm, "Hatch s=1 (0,2000) (100,2000) (100,2100) (96,2100) (96,2004) (0,2004) (0,2000)")]
        [InlineData("SPDSNET_WaterProffing_Create", BoundingFormTypeEnum.WaterProofing, "Hatch s=1 (3,2000) (11,2000) (11,2002) (3,2002) (3,2000)")]
        [InlineData("SPDSNET_GroundBorder_Create", BoundingFormTypeEnum.GroundBorder, "Hatch s=0.562 (0,2000) (100,2000) (100,2100) (96,2100) (96,2004) (0,2004) (0,2000)")]
        [InlineData("SPDSNET_ThermoInsulation_Create", BoundingFormTypeEnum.ThermoInsulation, "Line (4.999,2000.438) (12.499,2006.438)")]
        [InlineData("SPDSNET_HatchStrip_Create", BoundingFormTypeEnum.HatchStrip, "Line (5,2000) (5,2010)")]
        public void BoundingFormCreate(string command, BoundingFormTypeEnum type, string part)
        {
            var id = Assert.Single(Added(command, "@_button_ok", "0,2000", "100,2000", "100,2100", "", "50,2010"));
            Assert.Equal(type, Read<BoundingFormClass>(id).FormType);
            Assert.Equal(3, Open<Polyline>(id).NumberOfVertices);
            Assert.Contains(part, Parts(id));
        }

        // One point and Enter: the outline is too short, so each command ends without drawing and without an error.
        [Theory]
        [InlineData("SPDSNET_BoundingForm_Create")]
        [InlineData("SPDSNET_WaterProffing_Create")]
        [InlineData("SPDSNET_GroundBorder_Create")]
        [InlineData("SPDSNET_ThermoInsulation_Create")]
        [InlineData("SPDSNET_HatchStrip_Create")]
        public void BoundingFormCreateRefusesOnePoint(string command)
        {
            var before = ModelSpace();
            Assert.DoesNotContain("Error in", TestHost.Run(command, "@_button_ok", "0,2400", ""));
            Assert.Equal(before, ModelSpace());
        }

        // Picks that end on the first point, without closing: the insulation still draws its waves.
        [Fact]
        public void ThermoInsulationEndingOnItsStartDrawsWaves()
        {
            var id = Assert.Single(Added("SPDSNET_ThermoInsulation_Create", "@_button_ok", "0,2600", "100,2600", "100,2700", "0,2600", "", "50,2610"));
            Assert.Contains(Parts(id), p => p.StartsWith("Line "));
        }

        // A picked polyline whose end meets its start is closed (the duplicate vertex dropped) and tagged in place.
        [Fact]
        public void BoundingFormConvert()
        {
            var pl = Pline(new Point2d(0, 2200), new Point2d(100, 2200), new Point2d(100, 2300), new Point2d(0, 2200));
            TestHost.Run("SPDSNET_BoundingForm_Convert", Add(pl), "@_button_ok");
            Read<BoundingFormClass>(pl.ObjectId);
            var res = Open<Polyline>(pl.ObjectId);
            Assert.True(res.Closed);
            Assert.Equal(3, res.NumberOfVertices);
        }
    }
}
