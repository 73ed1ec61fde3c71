using System.Linq;
using Autodesk.AutoCAD.DatabaseServices;
using SPDS.NET.Entities;
using Xunit;
using static SPDS.NET.Tests.TestHost;

namespace SPDS.NET.Tests
{
    public class OverruleTests
    {
        // The palette sets an axis's text height through its property class, and the end stretch grip
        // (through BaseGripOverrule) sets how far the axis runs on past its end.
        [Fact]
        public void PaletteAndGripChangeAnAxisLine()
        {
            var id = Added("SPDSNET_AxisLine_Create", "0,0", "0,100", "ESC").Single();
            TestHost.Run("PROPERTIES " + TestHost.Hex(id) + " " + MainClass.lang.Props.TextHeight + "=5");
            TestHost.Run("GRIPMOVE " + TestHost.Hex(id) + " 4 0,5", "0,115");
            var axis = Read<AxisLineClass>(id);
            Assert.Equal((5.0, 15.0), (axis.TextProps.Height, axis.EndOffset));
        }

        // The palette sets a grid's Z (its polyline's elevation) and an axis's markers count, and both
        // are drawn as set: the grid's markers at Z 30, the axis with its third marker.
        [Fact]
        public void PaletteSetsGridZAndAxisMarkersCount()
        {
            var grid = TestHost.Hex(Added("SPDSNET_AxisCoordGrid_Create", "500,500").Single());
            var axis = TestHost.Hex(Added("SPDSNET_AxisLine_Create", "0,0", "0,100", "ESC").Single());
            TestHost.Run("PROPERTIES " + grid + " " + MainClass.lang.Props.OriginZ + "=30");
            TestHost.Run("PROPERTIES " + axis + " " + MainClass.lang.Props.MarkerCount + "=3");
            Assert.Contains("| Circle (448,500,30) r=5", TestHost.Run("LIST " + grid));
            Assert.Contains("| Circle (0,145,0) r=5", TestHost.Run("LIST " + axis));
        }

        // On a locked layer the palette still offers the third name of an axis with three markers.
        [Fact]
        public void PaletteOffersTheThirdNameOnALockedLayer()
        {
            var id = Added("SPDSNET_AxisLine_Create", "0,0", "0,100", "ESC").Single();
            TestHost.Run("PROPERTIES " + TestHost.Hex(id) + " " + MainClass.lang.Props.MarkerCount + "=3");
            var db = TestHost.Host.Document.Database;
            using (var tr = db.TransactionManager.StartTransaction())
            {
                var layer = new LayerTableRecord { Name = "AxisLocked" };
                ((LayerTable)tr.GetObject(db.LayerTableId, OpenMode.ForWrite)).Add(layer);
                tr.AddNewlyCreatedDBObject(layer, true);
                ((Entity)tr.GetObject(id, OpenMode.ForWrite)).LayerId = layer.ObjectId;
                layer.IsLocked = true;
                tr.Commit();
            }
            Assert.Contains(MainClass.lang.Props.Index3 + " =", TestHost.Run("PROPERTIES " + TestHost.Hex(id)));
        }

        // A fragment mark's first grip (FragmentMoveGrip, given by FragmentGripOverrule) moves its first point.
        [Fact]
        public void FragmentMoveGripMovesTheMark()
        {
            var h = TestHost.Hex(Added("SPDSNET_FragmentMarker_Create", "100,0", "110,10", "120,10").Single());
            TestHost.Run("GRIPMOVE " + h + " 0 5,0");
            Assert.Contains("Polyline (105,0,0) (110,10,0)", TestHost.Run("LIST " + h));
        }

        // The label grip of a mark whose inline label is turned along an upright chord sits on the label's centre.
        [Fact]
        public void FragmentTextGripSitsOnTheTurnedLabel()
        {
            var h = TestHost.Hex(Added("SPDSNET_FragmentMarker_Create", "200,0", "200,20", "211,10").Single());
            Assert.Contains("3: (212.65,10,0) FragmentMoveGrip", TestHost.Run("GRIPS " + h));
        }
    }
}
