using System.Linq;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Geometry;
using SPDS.NET.Entities;
using Xunit;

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
            var before = TestHost.ModelSpace();
            TestHost.Run(command, "@_button_ok", "0,2000", "100,2000", "100,2100", "", "50,2010");
            var id = Assert.Single(TestHost.ModelSpace().Except(before));
            Assert.True(XDataClass.XDataRead(id, out BoundingFormClass bf));
            Assert.Equal(type, bf.FormType);
            if (type == BoundingFormTypeEnum.HatchStrip) Assert.Contains("| Polyline (0,2010,0) (90,2010,0) (90,2100,0)", TestHost.Run("LIST", TestHost.Hex(id)));
            using (var tr = TestHost.Host.Document.Database.TransactionManager.StartOpenCloseTransaction())
                Assert.Equal(3, ((Polyline)tr.GetObject(id, OpenMode.ForRead)).NumberOfVertices);
        }

        // A picked polyline whose end meets its start is closed (the duplicate vertex dropped) and tagged in place.
        [Fact]
        public void BoundingFormConvert()
        {
            var db = TestHost.Host.Document.Database;
            var pl = new Polyline();
            foreach (var p in new[] { new Point2d(0, 2200), new Point2d(100, 2200), new Point2d(100, 2300), new Point2d(0, 2200) })
                pl.AddVertexAt(pl.NumberOfVertices, p, 0, 0, 0);
            using (var tr = db.TransactionManager.StartTransaction())
            {
                ((BlockTableRecord)tr.GetObject(SymbolUtilityServices.GetBlockModelSpaceId(db), OpenMode.ForWrite)).AppendEntity(pl);
                tr.AddNewlyCreatedDBObject(pl, true);
                tr.Commit();
            }
            TestHost.Run("SPDSNET_BoundingForm_Convert", TestHost.Hex(pl.ObjectId), "@_button_ok");
            Assert.True(XDataClass.XDataRead(pl.ObjectId, out BoundingFormClass bf));
            using (var tr = db.TransactionManager.StartOpenCloseTransaction())
            {
                var res = (Polyline)tr.GetObject(pl.ObjectId, OpenMode.ForRead);
                Assert.True(res.Closed);
                Assert.Equal(3, res.NumberOfVertices);
            }
        }
    }
}
