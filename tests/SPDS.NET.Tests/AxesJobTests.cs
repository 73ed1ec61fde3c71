/*
 * Drives the host's axis and grid commands through TestHost, passing each command its dialog
 * fields, picks and keywords as strings. Added returns the ids a run leaves new in the drawing,
 * Read decodes an entity's stored axis object and Open gives its geometry, so each test checks
 * both the stored values and the drawn polyline. The convert tests first place an entity carrying
 * the older xdata built by OldAxis, then check that the command replaces it and erases it. Tests
 * that change a system variable or an entity's colour set it directly, and the variable changes
 * are undone in finally blocks.
 */
using System;
using System.IO;
using System.Linq;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Geometry;
using SPDS.NET.Entities;
using Xunit;
using static SPDS.NET.Tests.TestHost;

namespace SPDS.NET.Tests
{
    /// <summary>
    /// Every test adds to the same drawing that ModelSpace reads, so a test finds its own entities
    /// by the ids a run adds or by a model-space difference.
    /// </summary>
    public class AxesJobTests
    {
        // Xdata of an axis of the older product: kind, style, scale, markers, orientation marker, three names, text style, decorations.
        static TypedValue[] OldAxis(string kind, string name) => new[]
        {
            new TypedValue(1001, "Telrarex"), new TypedValue(1000, kind), new TypedValue(1000, "x"), new TypedValue(1040, 1.0),
            new TypedValue(1070, (short)1), new TypedValue(1040, 0.0), new TypedValue(1000, ""), new TypedValue(1000, ""), new TypedValue(1000, ""),
            new TypedValue(1000, ""), new TypedValue(1000, name), new TypedValue(1000, ""), new TypedValue(1000, ""), new TypedValue(1000, ""),
            new TypedValue(1000, ""), new TypedValue(1000, ""), new TypedValue(1000, ""), new TypedValue(1000, ""), new TypedValue(1000, "Standard"),
            new TypedValue(1070, (short)0), new TypedValue(1070, (short)0), new TypedValue(1070, (short)0), new TypedValue(1070, (short)0),
        };

        [Fact]
        public void AxisLineCreateNumbersEachFurtherAxis()
        {
            // The dialog sets the first marker name to 5. The picks (0,0) and (0,100) draw one
            // axis, the pick (100,0) makes a further axis, and ESC ends the loop, so two ids come
            // back.
            var ids = Added("SPDSNET_AxisLine_Create", "@_txtMarkerName=5", "@_button_ok", "0,0", "0,100", "100,0", "ESC");
            // Each further axis takes the next number, so 5 is followed by 6.
            Assert.Equal(new[] { "5", "6" }, ids.Select(id => Read<AxisLineClass>(id).Text1.Name));
            // The second axis ends at the third pick, which becomes its vertex 1.
            Assert.Equal(new Point3d(100, 0, 0), Open<Polyline>(ids[1]).GetPoint3dAt(1));
        }

        // The marker form shows the end offset and bend in full, so OK on them as shown keeps 12.6 and 13.4.
        [Fact]
        public void AxisLineMarkerFormKeepsFractionalOffsets()
        {
            // The axis is placed at x 2000, away from the axes the other tests draw near the
            // origin.
            var id = Added("SPDSNET_AxisLine_Create", "@_button_ok", "2000,0", "2000,100", "ESC").Single();
            // The same grip command opens the edit menu twice: once to type the offsets, and once
            // to reopen the form and accept it unchanged.
            var edit = "GRIPMOVE " + Hex(id) + " 7 0,0";
            // The second OK, with no edits, checks that the values the form shows are taken back
            // as 12.6 and 13.4 and not rounded.
            TestHost.Run(edit, "@" + MainClass.lang.Common.EditMenu, "@_txtOffset=12.6", "@_txtBend=13.4", "@_button_ok", edit, "@" + MainClass.lang.Common.EditMenu, "@_button_ok");
            var axis = Read<AxisLineClass>(id);
            Assert.Equal((12.6, 13.4), (axis.EndOffset, axis.EndIzlom));
        }

        [Fact]
        public void AxisArcCreateDrawsTheArcAroundTheCentre()
        {
            // The picks are the centre (0,0), the start (100,0), (0,100) for the end direction,
            // and (0,150) for the next axis.
            var ids = Added("SPDSNET_AxisArc_Create", "@_txtMarkerName=7", "@_button_ok", "0,0", "100,0", "0,100", "0,150", "ESC");
            Assert.Equal(new[] { "7", "8" }, ids.Select(id => Read<AxisArcClass>(id).Text1.Name));
            // A quarter arc sweeps π/2, and a polyline bulge is the tangent of a quarter of the
            // sweep, so tan(π/8) ≈ 0.4142, compared to six places.
            Assert.Equal(Math.Tan(Math.PI / 8), Open<Polyline>(ids[0]).GetBulgeAt(0), 6);
            // The next axis is concentric with radius 150, so its end lands on (0,150).
            Assert.True(Open<Polyline>(ids[1]).GetPoint3dAt(1).IsEqualTo(new Point3d(0, 150, 0)));
            // A typed radius and angle (in degrees) place the start point without a pick.
            var typed = Added("SPDSNET_AxisArc_Create", "@_button_ok", "100,200", MainClass.lang.Common.Radius, "50", MainClass.lang.Common.Angle, "90", "50,200", "ESC");
            // Centre (100,200), radius 50 and 90° give (100 + 50·cos 90°, 200 + 50·sin 90°) =
            // (100,250) as vertex 0.
            Assert.True(Open<Polyline>(typed.Single()).GetPoint3dAt(0).IsEqualTo(new Point3d(100, 250, 0)));
        }

        // A new arc axis and the next one made from it draw one marker each, and the palette counts it.
        [Fact]
        public void AxisArcCreateCountsTheFirstMarker()
        {
            // The second axis is made from the first by the pick (0,1050).
            var ids = Added("SPDSNET_AxisArc_Create", "@_button_ok", "0,900", "100,900", "0,1000", "0,1050", "ESC");
            // The properties dump of each axis must show a marker count of 1, the first axis
            // included.
            Assert.All(ids, id => Assert.Contains(MainClass.lang.Props.MarkerCount + " = 1", TestHost.Run("PROPERTIES " + Hex(id))));
        }

        [Fact]
        public void CoordGridCreatePlacesTheGridAtThePickedPoint()
        {
            // The only input is the insertion pick, so the grid comes out with its default axes.
            var id = Added("SPDSNET_AxisCoordGrid_Create", "500,500").Single();
            Assert.True(Read<AxisLineGridClass>(id).GridAlph.Count > 1);
            Assert.Equal(new Point3d(500, 500, 0), Open<Polyline>(id).GetPoint3dAt(0));
            // A bad X stays refused after a good Y; OK takes the point once X is corrected.
            var before = ModelSpace();
            // With pick-point off, the point comes from the text boxes. The first OK meets X "abc"
            // and must refuse it; X is then set to 700, and the second OK accepts.
            var o = TestHost.Run("SPDSNET_AxisCoordGrid_Create", "@chb_pickpoint=false", "@tb_x=abc", "@tb_y=520", "@button_ok", "@tb_x=700", "@button_ok");
            // "Input string" begins the .NET FormatException message, so its absence shows the bad
            // X was refused without a parse error reaching the output.
            Assert.DoesNotContain("Input string", o);
            Assert.Equal(new Point3d(700, 520, 0), Open<Polyline>(ModelSpace().Except(before).Single()).GetPoint3dAt(0));
        }

        // Dragging a middle axis moves it alone: the next axis stays, so its step shrinks; the dimension layer set stays.
        [Fact]
        public void CoordGridMidGripMovesOneAxis()
        {
            var id = Added("SPDSNET_AxisCoordGrid_Create", "500,500").Single();
            var h = TestHost.Hex(id);
            // The dimension layer is set to "0" through the palette before the drag, so the
            // assertion can tell whether the drag resets it.
            TestHost.Run("PROPERTIES " + h + " " + MainClass.lang.Styles.DimLayerName + "=0");
            // Grip 10 is dragged to (525,560), which lies 60 above the grid's base at y 500. That
            // is the step the moved axis gets, while the next axis keeps its place.
            TestHost.Run("GRIPMOVE " + h + " 10 0,0", "525,560");
            var grid = Read<AxisLineGridClass>(id);
            Assert.Equal((60.0, 40.0, "0"), (grid.GridAlph[1].Step, grid.GridAlph[2].Step, grid.DimLayer.Name));
        }

        // Exploded, a grid with its own dimension colour keeps it on the dimensions; the other parts take the grid's colour.
        [Fact]
        public void CoordGridExplodeKeepsTheDimensionColour()
        {
            var id = Added("SPDSNET_AxisCoordGrid_Create", "500,800").Single();
            var grid = Read<AxisLineGridClass>(id);
            // Gives the grid its own dimension colour, ACI 1, and writes it back into the entity
            // with XDataUpdate before the entity colour is touched.
            grid.DimColor = Autodesk.AutoCAD.Colors.Color.FromColorIndex(Autodesk.AutoCAD.Colors.ColorMethod.ByAci, 1);
            id.XDataUpdate(grid);
            // The entity itself takes ACI 3 in a separate committed transaction, so the exploded
            // parts have two colours to tell apart.
            using (var tr = id.Database.TransactionManager.StartTransaction()) { ((Entity)tr.GetObject(id, OpenMode.ForWrite)).ColorIndex = 3; tr.Commit(); }
            // EXPLODE adds the parts as new entities, and each is opened as an Entity to check its
            // type and colour.
            var parts = Added("EXPLODE " + Hex(id)).Select(Open<Entity>).ToList();
            Assert.Contains(parts, p => p is Dimension);
            Assert.All(parts, p => Assert.Equal(p is Dimension ? 1 : 3, p.ColorIndex));
        }

        // At 1:100 a grid leaves the arrowhead variable as it found it (empty: the default arrow), and its dimensions keep the 45° jog angle.
        [Fact]
        public void CoordGridKeepsDimblkAndJogAngle()
        {
            // The annotation scale is set to 1:100 before creating; the finally block sets 1:1
            // back so later tests run at that scale.
            TestHost.Run("SETVAR CANNOSCALE 1:100");
            try
            {
                var id = Added("SPDSNET_AxisCoordGrid_Create", "500,1100").Single();
                // The grid must leave DIMBLK at the empty value it found.
                Assert.Equal("", Autodesk.AutoCAD.ApplicationServices.Core.Application.GetSystemVariable("DIMBLK"));
                // Jog angles are rounded to 12 places so that tiny floating differences do not
                // make Distinct return more than one value.
                var jogs = Added("EXPLODE " + Hex(id)).Select(Open<Entity>).OfType<Dimension>().Select(d => Math.Round(d.Dimjogang, 12));
                // Every exploded dimension must have π/4, which is 45°.
                Assert.Equal(new[] { Math.Round(Math.PI / 4, 12) }, jogs.Distinct());
            }
            finally { TestHost.Run("SETVAR CANNOSCALE 1:1"); }
        }

        [Fact]
        public void PolarGridCreatePlacesTheGridAtThePickedPoint()
        {
            // Same check as for the coordinate grid, but for the polar command picked at
            // (1000,1000); the GridDigt list must hold more than one entry.
            var id = Added("SPDSNET_AxisPolarGrid_Create", "1000,1000").Single();
            Assert.True(Read<AxisArcGridClass>(id).GridDigt.Count > 1);
            Assert.Equal(new Point3d(1000, 1000, 0), Open<Polyline>(id).GetPoint3dAt(0));
            var before = ModelSpace();
            // The same refuse-then-correct entry as for the coordinate grid: X "abc" fails, then X
            // 1200 with Y 1020 is accepted.
            var o = TestHost.Run("SPDSNET_AxisPolarGrid_Create", "@chb_pickpoint=false", "@tb_x=abc", "@tb_y=1020", "@button_ok", "@tb_x=1200", "@button_ok");
            Assert.DoesNotContain("Input string", o);
            Assert.Equal(new Point3d(1200, 1020, 0), Open<Polyline>(ModelSpace().Except(before).Single()).GetPoint3dAt(0));
        }

        // Dragging a middle arc moves it alone: the next arc stays, so its step shrinks.
        [Fact]
        public void PolarGridMidGripMovesOneArc()
        {
            var id = Added("SPDSNET_AxisPolarGrid_Create", "7000,1000").Single();
            // Grip 10 is dragged to (6880,1000), 120 left of the grid's point at x 7000.
            TestHost.Run("GRIPMOVE " + TestHost.Hex(id) + " 10 0,0", "6880,1000");
            var grid = Read<AxisArcGridClass>(id);
            // The moved arc's offset is 7000 − 6880 = 120, and the two steps show that only that
            // arc moved.
            Assert.Equal((120.0, 70.0, 30.0), (grid.GridAlph[1].Offset, grid.GridAlph[1].Step, grid.GridAlph[2].Step));
        }

        // An axis whose marker has no name leaves the grips of the axes after it.
        [Fact]
        public void PolarGridUnnamedAxesKeepTheOtherGrips()
        {
            var id = Added("SPDSNET_AxisPolarGrid_Create", "5000,1000").Single();
            // The grip count is the number of lines GRIPS prints, taken before any name is
            // cleared.
            var grips = TestHost.Run("GRIPS " + TestHost.Hex(id)).Split('\n').Length;
            var grid = Read<AxisArcGridClass>(id);
            // Clears the marker name of the first axis in both lists, then writes the grid back.
            grid.GridAlph[0].Text1.Name = grid.GridDigt[0].Text1.Name = "";
            id.XDataUpdate(grid);
            // The count must not change, so the unnamed axes do not cost the later axes their
            // grips.
            Assert.Equal(grips, TestHost.Run("GRIPS " + TestHost.Hex(id)).Split('\n').Length);
        }

        // With every marker of a radial axis shown, its first marker's menu offers deleting the last one.
        [Fact]
        public void PolarGridMarkerMenuDeletesTheAddedMarker()
        {
            var id = Added("SPDSNET_AxisPolarGrid_Create", "3000,1000").Single();
            // The same grip opens the menu three times in a row: add a marker, show marker 0, then
            // delete the last marker.
            var grip = "GRIPMOVE " + TestHost.Hex(id) + " 44 0,0";
            var o = TestHost.Run(grip, "@" + MainClass.lang.Axis.AddMarker, grip, "@" + MainClass.lang.Axis.Marker0Show, grip, "@" + MainClass.lang.Axis.DeleteLastMarker);
            Assert.DoesNotContain("Error", o);
            // After the delete, no radial axis still has Marker2 set.
            Assert.DoesNotContain(Read<AxisArcGridClass>(id).GridDigt, a => a.Marker2);
        }

        [Fact]
        public void AxisLineConvertReplacesTheOldLeader()
        {
            // An MLeader gets its leader lines only from a drawing file here, so the old axis is copied in from one.
            var file = Path.GetTempFileName();
            // The MLeader's two leader lines start at (0,-200) and (0,-100); the new axis must
            // span these two starts.
            File.WriteAllLines(file, new[] { "STANDIN-DRAWING 1", "BLOCK *Model_Space",
                "ENT MLeader lines=0;1 line0.leader=0 line0=0;-200;0;5;-200;0 line1.leader=0 line1=0;-100;0;5;-100;0 leaders=0" });
            var db = TestHost.Host.Document.Database;
            var before = TestHost.ModelSpace();
            // A side database built without a default drawing reads the file, so its model space
            // holds only what the file lists.
            using (var side = new Database(false, true))
            {
                side.ReadDwgFile(file, FileShare.Read, true, null);
                var ids = new ObjectIdCollection();
                // The open-close transaction only reads, collecting every model-space id of the
                // side database for cloning.
                using (var tr = side.TransactionManager.StartOpenCloseTransaction())
                    foreach (ObjectId i in (BlockTableRecord)tr.GetObject(SymbolUtilityServices.GetBlockModelSpaceId(side), OpenMode.ForRead)) ids.Add(i);
                // WblockCloneObjects copies those ids into the current drawing's model space.
                // DuplicateRecordCloning.Ignore keeps the drawing's own records when names clash.
                side.WblockCloneObjects(ids, SymbolUtilityServices.GetBlockModelSpaceId(db), new IdMapping(), DuplicateRecordCloning.Ignore, false);
            }
            // The one new id in model space is the copied MLeader.
            var oldId = TestHost.ModelSpace().Except(before).Single();
            using (var tr = db.TransactionManager.StartOpenCloseTransaction())
            {
                // Replaces the MLeader's xdata with an old axis record named Г, which the convert
                // command reads.
                tr.GetObject(oldId, OpenMode.ForWrite).XData = new ResultBuffer(OldAxis("AxisLine", "Г"));
                tr.Commit();
            }
            var made = Added("SPDSNET_AxisLine_Convert", TestHost.Hex(oldId));
            var pl = Open<Polyline>(made.Single());
            // The new polyline runs from the first leader line's start to the second's.
            Assert.Equal((new Point3d(0, -200, 0), new Point3d(0, -100, 0)), (pl.GetPoint3dAt(0), pl.GetPoint3dAt(1)));
            Assert.Equal("Г", Read<AxisLineClass>(pl.ObjectId).Text1.Name);
            Assert.True(oldId.IsErased);
        }

        [Fact]
        public void AxisArcConvertReplacesTheOldPolyline()
        {
            // An old arc axis drawn as a two-vertex polyline with bulge 0.5 on its only segment.
            var old = new Polyline();
            old.AddVertexAt(0, new Point2d(300, 0), 0.5, 0, 0);
            old.AddVertexAt(1, new Point2d(400, 0), 0, 0, 0);
            old.XData = new ResultBuffer(OldAxis("AxisArc", "Д"));
            var pl = Open<Polyline>(Added("SPDSNET_AxisArc_Convert", Add(old)).Single());
            // The convert must keep the bulge and take the name Д from the xdata.
            Assert.Equal((0.5, "Д"), (pl.GetBulgeAt(0), Read<AxisArcClass>(pl.ObjectId).Text1.Name));
            Assert.True(old.ObjectId.IsErased);
        }

        // The older axis names a style of the drawing: its offsets come with it, not the default style's.
        [Fact]
        public void AxisArcConvertTakesTheNamedStylesOffsets()
        {
            // Adds a style named Ось-7 with BegOffset 7 to the list GetStylesByDoc(null) returns,
            // so the convert has a non-default offset to find.
            MainClass.GetStylesByDoc(null).Items.Add(new SPDS.NET.Styles.AxisStyleClass { Name = "Ось-7", BegOffset = 7 });
            var old = new Polyline();
            old.AddVertexAt(0, new Point2d(500, 0), 0.5, 0, 0);
            old.AddVertexAt(1, new Point2d(600, 0), 0, 0, 0);
            var xd = OldAxis("AxisArc", "Е");
            // Index 2 is the style field of the OldAxis record; here it is pointed at the new
            // style.
            xd[2] = new TypedValue(1000, "Ось-7");
            old.XData = new ResultBuffer(xd);
            var pl = Open<Polyline>(Added("SPDSNET_AxisArc_Convert", Add(old)).Single());
            // The value 7 can only come from the named style.
            Assert.Equal(7.0, Read<AxisArcClass>(pl.ObjectId).BeginOffset);
        }

        [Fact]
        public void AxisLineConvertEntityReplacesTheLine()
        {
            var line = new Line(new Point3d(0, 300, 0), new Point3d(50, 300, 0));
            var pl = Open<Polyline>(Added("SPDSNET_AxisLine_Convert_Entity", Add(line)).Single());
            Assert.True(Read<AxisLineClass>(pl.ObjectId).Correct);
            Assert.Equal(new Point3d(50, 300, 0), pl.GetPoint3dAt(1));
            Assert.True(line.ObjectId.IsErased);
        }

        [Fact]
        public void AxisArcConvertEntityReplacesTheArc()
        {
            // An arc with centre (0,400), radius 10, from 0 to π: a half circle.
            var arc = new Arc(new Point3d(0, 400, 0), 10, 0, Math.PI);
            var pl = Open<Polyline>(Added("SPDSNET_AxisArc_Convert_Entity", Add(arc)).Single());
            Assert.True(Read<AxisArcClass>(pl.ObjectId).Correct);
            // A sweep of π gives a bulge of tan(π/4) = 1.
            Assert.Equal(1.0, pl.GetBulgeAt(0), 6);
            Assert.True(arc.ObjectId.IsErased);
        }
    }
}
