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
        // The five commands share one flow: three picks, Enter, the side; each presets its own kind of form.
        // The side is picked above the first leg (running +X), so the strip lies above it, inside the corner.
        [Theory]
        [InlineData("SPDSNET_BoundingForm_Create", BoundingFormTypeEnum.BoundingForm)]
        [InlineData("SPDSNET_WaterProffing_Create", BoundingFormTypeEnum.WaterProofing)]
        [InlineData("SPDSNET_GroundBorder_Create", BoundingFormTypeEnum.GroundBorder)]
        [InlineData("SPDSNET_ThermoInsulation_Create", BoundingFormTypeEnum.ThermoInsulation)]
        [InlineData("SPDSNET_HatchStrip_Create", BoundingFormTypeEnum.HatchStrip)]
        public void BoundingFormCreate(string command, BoundingFormTypeEnum type)
        {
            var id = Assert.Single(Added(command, "@_button_ok", "0,2000", "100,2000", "100,2100", "", "50,2010"));
            Assert.Equal(type, Read<BoundingFormClass>(id).FormType);
            if (type == BoundingFormTypeEnum.HatchStrip) Assert.Contains("| Polyline (0,2010,0) (90,2010,0) (90,2100,0)", TestHost.Run("LIST", TestHost.Hex(id)));
            Assert.Equal(3, Open<Polyline>(id).NumberOfVertices);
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
