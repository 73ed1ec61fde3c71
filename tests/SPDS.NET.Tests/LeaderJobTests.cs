/*
 * Runs each leader command through TestHost and checks both what it stores and what it draws.
 * Create tests type dialog fields, picks and keywords; Read then decodes the stored leader object
 * and Vertices lists the polyline's points. Grip, palette (PROPERTIES) and LIST runs check edits
 * and drawn parts. Convert tests build an MLeader with OldLeader, whose arrows and xdata act as
 * the older leader, and Convert checks that the command erases it and adds exactly one entity. Two
 * tests switch INSUNITS to metres and set millimetres back in finally.
 */
using System.Linq;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Geometry;
using SPDS.NET.Entities;
using Xunit;
using static SPDS.NET.Tests.TestHost;

namespace SPDS.NET.Tests
{
    /// <summary>The leader jobs: each create command run as typed, each convert command on an older-product MLeader.</summary>
    public class LeaderJobTests
    {
        /// <summary>
        /// Returns the leader polyline's points in vertex order as 2D points, used to compare the
        /// drawn line.
        /// </summary>
        static Point2d[] Vertices(ObjectId id)
        {
            var pl = Open<Polyline>(id);
            return Enumerable.Range(0, pl.NumberOfVertices).Select(pl.GetPoint2dAt).ToArray();
        }

        /// <summary>An MLeader of the older product: one leader line per arrow, its text, and its "Telrarex" xdata
        /// ([1] kind, [2] style name, [3] overall scale 2, then the kind's own values).</summary>
        static ObjectId OldLeader(string kind, string text, Point3d[] arrows, params TypedValue[] own)
        {
            var ml = new MLeader();
            // One leader holds every leader line.
            int leader = ml.AddLeader();
            foreach (var p in arrows)
            {
                // Each arrow gets its own leader line from the arrow point p to p + (5,5), so the
                // first vertex of each line is the arrow.
                int line = ml.AddLeaderLine(leader);
                ml.AddFirstVertex(line, p);
                ml.AddLastVertex(line, p + new Vector3d(5, 5, 0));
            }
            ml.MText = new MText { Contents = text };
            // The four header values come first, followed by the kind's own values in the order
            // given.
            ml.XData = new ResultBuffer(new[] { new TypedValue(1001, "Telrarex"), new TypedValue(1000, kind), new TypedValue(1000, "old"), new TypedValue(1040, 2.0) }.Concat(own).ToArray());
            // Add puts the MLeader into the drawing, which gives it the ObjectId returned.
            Add(ml);
            return ml.ObjectId;
        }

        /// <summary>Converts the MLeader and returns the one new entity; the MLeader is gone.</summary>
        static ObjectId Convert(string command, ObjectId old)
        {
            // The MLeader is passed to the command by its handle.
            var made = Added(command, TestHost.Hex(old));
            // The erase is checked before Single, so a missing erase is reported as such.
            Assert.True(old.IsErased);
            // Assert.Single fails unless exactly one entity was added.
            return Assert.Single(made);
        }

        /// <summary>
        /// Group code 1010 is an xdata point; only X and Y are given, and Z is 0.
        /// </summary>
        static TypedValue Pt(double x, double y) => new TypedValue(1010, new Point3d(x, y, 0));

        [Fact]
        public void PosLeaderCreateStoresDialogTexts()
        {
            // Both dialog texts are typed before the two picks.
            var id = Assert.Single(Added("SPDSNET_PosLeader_Create", "@_txtText1=П1", "@_txtText2=2 шт.", "0,0", "10,10"));
            var ld = Read<PositionalLeaderClass>(id);
            Assert.Equal(("П1", "2 шт."), (ld.Text1, ld.Text2));
            Assert.Equal(new[] { new Point2d(0, 0), new Point2d(10, 10) }, Vertices(id));
        }

        [Fact]
        public void PosLeaderGripMenuSetsTheTick()
        {
            var id = Assert.Single(Added("SPDSNET_PosLeader_Create", "@_txtText1=П2", "0,0", "10,10"));
            // Grip 2 opens a menu where the tick item is chosen; LIST then dumps the drawn parts.
            var list = Run("GRIPMOVE " + TestHost.Hex(id) + " 2 0,0", "@Засечка", "LIST " + TestHost.Hex(id));
            Assert.Equal(ArrowEnum.Resection, Read<PositionalLeaderClass>(id).ArrowType);
            // The tick is a polyline from (0,1.5) to (0,-1.5) with width 0.3 on its segment.
            Assert.Contains("| Polyline (0,1.5,0) w=0.3..0.3 (0,-1.5,0) w=0..0", list);
        }

        [Fact]
        public void PosLeaderConvertKeepsTextAndExtraArrows()
        {
            // The arrows are at (0,0) and (4,0), and the own values end with the point (10,10).
            var old = OldLeader("PositionalLeader", "П7", new[] { new Point3d(0, 0, 0), new Point3d(4, 0, 0) },
                new TypedValue(1070, 0), new TypedValue(1040, 0.0), new TypedValue(1040, 5.0), new TypedValue(1040, 2.5),
                new TypedValue(1070, 1), new TypedValue(1000, "П7"), new TypedValue(1000, ""), Pt(10, 10));
            var id = Convert("SPDSNET_PosLeader_Convert", old);
            var ld = Read<PositionalLeaderClass>(id);
            // UserScale 2 comes from the overall scale in the xdata header.
            Assert.Equal(("П7", 2.0), (ld.Text1, ld.UserScale));
            // The extra arrow is stored relative to (10,10): (4,0) − (10,10) = (−6,−10). The first
            // arrow gets no entry.
            Assert.Equal(new Vector2d(-6, -10), Assert.Single(ld.ArrowPoints));
        }

        [Fact]
        public void MTextLeaderCreateRunsFromPointToText()
        {
            // The first cell of the texts grid holds the text; the picks are the arrow and the
            // text position.
            var id = Assert.Single(Added("SPDSNET_MTextLeader_Create", "@dgv_texts=0,0=Этаж 2", "@_button_ok", "0,0", "10,10"));
            Assert.Equal(new[] { "Этаж 2" }, Read<MultiTextLeaderClass>(id).Texts);
            Assert.Equal(new[] { new Point2d(0, 0), new Point2d(10, 10) }, Vertices(id));
        }

        // OK with every row emptied keeps the dialog open; Cancel then leaves the leader's lines as they were.
        [Fact]
        public void MTextLeaderEditCancelKeepsTexts()
        {
            var id = Assert.Single(Added("SPDSNET_MTextLeader_Create", "@dgv_texts=0,0=Этаж 3", "@_button_ok", "0,100", "10,110"));
            // The edit item of the grip 2 menu opens the dialog, where the row is emptied, OK is
            // pressed, and then Cancel.
            Run("GRIPMOVE " + TestHost.Hex(id) + " 2 0,0", "@Редактировать...", "@dgv_texts=0,0=", "@_button_ok", "@_button_cancel");
            Assert.Equal(new[] { "Этаж 3" }, Read<MultiTextLeaderClass>(id).Texts);
        }

        // The mirror grip turns the leader line about its arrow tip along with the shelf.
        [Fact]
        public void MTextLeaderMirrorGripTurnsTheLine()
        {
            var id = Assert.Single(Added("SPDSNET_MTextLeader_Create", "@dgv_texts=0,0=Этаж 4", "@_button_ok", "0,200", "10,210"));
            // Grip 4 is run with no further pick.
            Run("GRIPMOVE " + TestHost.Hex(id) + " 4 0,0");
            Assert.Equal(OrientationSideEnum.Left, Read<MultiTextLeaderClass>(id).Orientation);
            // Mirrored about the tip at x 0, the point (10,210) goes to (−10,210).
            Assert.True(Vertices(id)[1].GetDistanceTo(new Point2d(-10, 210)) < 1e-9);
        }

        [Fact]
        public void MTextLeaderConvertTakesTextsContentsPositionAndScale()
        {
            // "\P" in MText contents is a paragraph break, so the old text splits into two lines.
            // The arrow (1,2) and the point (30,20) become the polyline's ends.
            var id = Convert("SPDSNET_MTextLeader_Convert", OldLeader("MultiTextLeader", "LAYER-ONE\\PLAYER-TWO", new[] { new Point3d(1, 2, 0) }, Pt(30, 20)));
            var ld = Read<MultiTextLeaderClass>(id);
            Assert.Equal((2.0, "LAYER-ONE|LAYER-TWO"), (ld.UserScale, string.Join("|", ld.Texts)));
            Assert.Equal(new[] { new Point2d(1, 2), new Point2d(30, 20) }, Vertices(id));
        }

        [Fact]
        public void CLineMarkCreateComputesStartOffset()
        {
            // The third pick (50,5) sets the offset along the 200-long line, and the stored value
            // must be 25.
            var id = Assert.Single(Added("SPDSNET_CLineMark_Create", "@_txtText1=КМ-1", "0,0", "200,0", "50,5"));
            var mark = Read<ConstructionMarkLineClass>(id);
            Assert.Equal(("КМ-1", 25.0), (mark.Text1, mark.StartOffset));
        }

        [Fact]
        public void NodalLeaderCreateStoresDialogValues()
        {
            // Node, sheet and address are typed before OK, and three picks follow.
            var id = Assert.Single(Added("SPDSNET_NodalLeader_Create", "@_txtNode=7", "@_txtSheet=12", "@_txtAddress=A-3", "@_button_ok", "0,0", "10,10", "20,10"));
            var leader = Read<NodalLeaderClass>(id);
            Assert.Equal(("7", "12", "A-3"), (leader.NodeNumber, leader.SheetNumber, leader.NodeAddress));
        }

        // Created in a drawing in metres, the marker radii are stored in millimetres as dragged.
        [Fact]
        public void NodalLeaderCreateInMetres()
        {
            // INSUNITS 6 is metres; the finally block sets 4, millimetres, back.
            TestHost.Run("SETVAR INSUNITS 6");
            try
            {
                // The second pick lies 0.008 by 0.004 metres from the first.
                var ld = Read<NodalLeaderClass>(Assert.Single(Added("SPDSNET_NodalLeader_Create", "@_button_ok", "0,0", "0.008,0.004", "0.02,0.01")));
                // The stored radii are 8 and 4, the pick's offsets times 1000; rounding to 9
                // places removes floating noise.
                Assert.Equal((8.0, 4.0), (System.Math.Round(ld.RadiusH, 9), System.Math.Round(ld.RadiusV, 9)));
            }
            finally
            {
                TestHost.Run("SETVAR INSUNITS 4");
            }
        }

        // In a drawing in metres the marker radii stay millimetres: the size grip sits on the drawn corner, and dragging it
        // stores millimetres again.
        [Fact]
        public void NodalLeaderSizeGripInMetres()
        {
            TestHost.Run("SETVAR INSUNITS 6");
            try
            {
                // Write stores a leader with radii 5 and 3 millimetres.
                var id = Write(new NodalLeaderClass { RadiusH = 5, RadiusV = 3 });
                // Grip 1 is drawn at y 0.003, which is the 3 millimetre vertical radius in metres.
                Assert.Contains("1: (0,0.003,0) NodalLeaderMoveGrip", TestHost.Run("GRIPS " + TestHost.Hex(id)));
                // The cursor is on the grip when it is clicked (a point entered, no polyline made).
                TestHost.Run("PLINE 0,0.003", "", "GRIPMOVE " + TestHost.Hex(id) + " 1 0,0", "0.003,0.004");
                var ld = Read<NodalLeaderClass>(id);
                // After the drag to (0.003,0.004), the radii are again stored as 8 and 4
                // millimetres, not as metre values.
                Assert.Equal((8.0, 4.0), (System.Math.Round(ld.RadiusH, 9), System.Math.Round(ld.RadiusV, 9)));
            }
            finally
            {
                TestHost.Run("SETVAR INSUNITS 4");
            }
        }

        [Fact]
        public void NodalLeaderConvertKeepsNodeCentreRadiusAndNumber()
        {
            // The old leader starts on the node's circle of radius 5 around (100,10).
            var id = Convert("SPDSNET_NodalLeader_Convert", OldLeader("NodalLeader", "N4", new[] { new Point3d(105, 10, 0) }, Pt(100, 10), Pt(130, 25)));
            var ld = Read<NodalLeaderClass>(id);
            // Both radii come out as 5, the distance from the centre to the arrow.
            Assert.Equal((2.0, "N4", 5.0, 5.0), (ld.UserScale, ld.NodeNumber, ld.RadiusH, ld.RadiusV));
            // The marker is drawn around the old centre, the leader runs from its outline to the label.
            var list = TestHost.Run("LIST " + TestHost.Hex(id));
            // The marker is a half-circle polyline from (100,5) to (100,15), bulge −1, radius 5
            // around the centre.
            Assert.Contains("| Polyline (100,5,0) b=-1 (100,15,0)", list);
            // The line starts where the ray toward (130,25) leaves the circle. The direction
            // (30,15), normalised to about (0.894,0.447) and scaled by 5, added to the centre
            // gives (104.4721,12.2361).
            Assert.Contains("| Line (104.4721,12.2361,0) (130,25,0)", list);
        }

        [Fact]
        public void CrestedLeaderCreateKeepsExtraArrows()
        {
            // The picks are the first arrow (0,0), then (10,10), then an extra arrow (5,0); Enter
            // ends the arrows.
            var id = Assert.Single(Added("SPDSNET_CrestedLeader_Create", "@_txtText1=Г1", "0,0", "10,10", "5,0", ""));
            var ld = Read<CrestedLeaderClass>(id);
            Assert.Equal("Г1", ld.Text1);
            Assert.Single(ld.ArrowPoints);
        }

        [Fact]
        public void CrestedLeaderConvertBuildsCrest()
        {
            // The arrows are (0,0) and (3,−2), and the own values end with the label point (20,5).
            var old = OldLeader("CrestedLeader", "Г2", new[] { new Point3d(0, 0, 0), new Point3d(3, -2, 0) },
                new TypedValue(1070, 1), new TypedValue(1040, 0.0), new TypedValue(1040, 3.0), new TypedValue(1070, 1),
                new TypedValue(1000, "Г2"), new TypedValue(1000, ""), Pt(20, 5));
            var id = Convert("SPDSNET_CrestedLeader_Convert", old);
            var crest = Vertices(id);
            // The crest has three vertices: the middle one at (5,5) and the last at the label
            // point (20,5).
            Assert.True(crest.Length == 3 && crest[1].GetDistanceTo(new Point2d(5, 5)) < 1e-9 && crest[2] == new Point2d(20, 5));
            var ld = Read<CrestedLeaderClass>(id);
            // The second arrow is kept as (3,−2), its offset from the first arrow at the origin.
            Assert.Equal(("Г2", new Vector2d(3, -2)), (ld.Text1, Assert.Single(ld.ArrowPoints)));
        }

        // With two extra arrows, dragging one and then removing the other rebuild the leader that carries the crest.
        [Fact]
        public void CrestedLeaderArrowGripsKeepTheCrest()
        {
            var id = Assert.Single(Added("SPDSNET_CrestedLeader_Create", "@_txtText1=Г3", "0,0", "10,10", "5,0", "3,-2", ""));
            // The drag of grip 7 to (8,−1) must show Cancel in the output, and the arrow list then
            // holds (3,−2) and (8,−1).
            Assert.Contains("Grip 7: Cancel", Run("GRIPMOVE " + TestHost.Hex(id) + " 7 0,0", "8,-1"));
            Assert.Equal(new[] { new Vector2d(3, -2), new Vector2d(8, -1) }, Read<CrestedLeaderClass>(id).ArrowPoints);
            // Grip 4, run without a pick, removes an arrow and leaves only (8,−1).
            Assert.Contains("Grip 4: GetNewGripPoints", Run("GRIPMOVE " + TestHost.Hex(id) + " 4 0,0"));
            Assert.Equal(new Vector2d(8, -1), Assert.Single(Read<CrestedLeaderClass>(id).ArrowPoints));
            var crest = Vertices(id);
            Assert.True(crest.Length == 3 && crest[2].GetDistanceTo(new Point2d(19, 10)) < 1e-9);
        }

        // A new line angle or angle step from the palette rebuilds the leader that carries the crest.
        [Fact]
        public void CrestedLeaderPaletteAngleAndStepTurnTheLine()
        {
            var id = Assert.Single(Added("SPDSNET_CrestedLeader_Create", "@_txtText1=Г4", "0,0", "10,10", "5,0", "3,-2", ""));
            // The palette sets the line angle to 60°.
            TestHost.Run("PROPERTIES " + TestHost.Hex(id) + " " + MainClass.lang.CrestedLeader.LineAngle + "=60");
            // Rising 10 from the arrow at the origin at 60° puts vertex 1 at x = 10/tan 60° =
            // 10/√3.
            Assert.True(Vertices(id)[1].GetDistanceTo(new Point2d(10 / System.Math.Sqrt(3), 10)) < 1e-6);
            // An angle step of 90° snaps the line to vertical, so vertex 1 moves to (0,10).
            TestHost.Run("PROPERTIES " + TestHost.Hex(id) + " " + MainClass.lang.CrestedLeader.LineAngleStep + "=90");
            Assert.True(Vertices(id)[1].GetDistanceTo(new Point2d(0, 10)) < 1e-6);
        }

        [Fact]
        public void ChainLeaderCreateAddsArrowsAlongTheLine()
        {
            // The picks are (0,0), (10,0), an extra arrow at (14,0), Enter, then the label point
            // (25,5).
            var id = Assert.Single(Added("SPDSNET_ChainLeader_Create", "@_txtText1=Ц1", "0,0", "10,0", "14,0", "", "25,5"));
            var ld = Read<ChainLeaderClass>(id);
            // The arrows are stored as distances along the line: 10 and 14.
            Assert.Equal(("Ц1", "10 14"), (ld.Text1, string.Join(" ", ld.ArrowPoints)));
        }

        // Picking in the palette the side the leader already has leaves it on that side.
        [Fact]
        public void ChainLeaderPaletteKeepsTheChosenSide()
        {
            var id = Assert.Single(Added("SPDSNET_ChainLeader_Create", "@_txtText1=Ц3", "0,0", "10,0", "", "25,5"));
            var line = Vertices(id);
            // The palette's Right2 label is chosen; the stored enum value is spelled Rigth.
            TestHost.Run("PROPERTIES " + TestHost.Hex(id) + " " + MainClass.lang.Props.LineOrientation + "=" + MainClass.lang.Props.Right2);
            Assert.Equal(OrientationSideEnum.Rigth, Read<ChainLeaderClass>(id).Orientation);
            // No vertex may move.
            Assert.Equal(line, Vertices(id));
        }

        [Fact]
        public void ChainLeaderConvertStoresArrowDistances()
        {
            var old = OldLeader("ChainLeader", "Ц2", new[] { new Point3d(0, 0, 0), new Point3d(4, 0, 0) },
                new TypedValue(1070, 1), new TypedValue(1040, 0.0), new TypedValue(1040, 3.0), new TypedValue(1070, 1),
                new TypedValue(1000, "Ц2"), new TypedValue(1000, ""), Pt(10, 0));
            var ld = Read<ChainLeaderClass>(Convert("SPDSNET_ChainLeader_Convert", old));
            // The second arrow at (4,0) is stored as its distance 4 from the first.
            Assert.Equal(("Ц2", 4.0), (ld.Text1, Assert.Single(ld.ArrowPoints)));
        }

        [Fact]
        public void NodalSecantLeaderCreateStoresCutLength()
        {
            // The picks are (0,0), (10,0) and then (30,5).
            var id = Assert.Single(Added("SPDSNET_NodalSecantLeader_Create", "@_txtNode=5", "0,0", "10,0", "30,5"));
            var ld = Read<NodalSecantLeaderClass>(id);
            // HatchOffset 10 is the length between the first two picks.
            Assert.Equal(("5", 10.0), (ld.NodeNumber, ld.HatchOffset));
        }

        [Fact]
        public void NodalSecantLeaderConvertStoresCutLength()
        {
            // The arrows are at (0,0) and (0,12), with no own values after the header.
            var old = OldLeader("NodalSecantLeader", "6", new[] { new Point3d(0, 0, 0), new Point3d(0, 12, 0) });
            var id = Convert("SPDSNET_NodalSecantLeader_Convert", old);
            var ld = Read<NodalSecantLeaderClass>(id);
            // The cut length 12 is the distance between the two arrows.
            Assert.Equal((12.0, "6"), (ld.HatchOffset, ld.NodeNumber));
            Assert.Equal(new[] { new Point2d(0, 0), new Point2d(0, 1) }, Vertices(id));
        }
    }
}
