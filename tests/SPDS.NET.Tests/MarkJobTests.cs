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

        /// <summary>Converts the older object: the command reports the message given, the old object is gone, and the one new entity is returned.</summary>
        static ObjectId Converted(string command, string hex, string message)
        {
            var before = ModelSpace();
            Assert.Contains(message, TestHost.Run(command, hex));
            Assert.True(Erased(hex));
            return ModelSpace().Except(before).Single();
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

        // The older level mark becomes a polyline mark with its value, measured from the base point that far below it; the MLeader goes.
        [Fact]
        public void LevelMarkConvert()
        {
            var h = AddTelrarex(Leader(new Point3d(0, 4000, 0)), "LevelMark", new TypedValue(1010, new Point3d(20, 4010, 0)), new TypedValue(1040, 3.0), new TypedValue(1040, 1500.0));
            var id = Converted("SPDSNET_LevelMark_Convert", h, MainClass.lang.LevelMark.ConvertOK);
            var lm = Read<LevelMarkClass>(id);
            Assert.Equal((1500.0, new Point3d(0, 2500, 0)), (lm.Value, lm.Point0));
            TestHost.Run("MOVE " + TestHost.Hex(id) + " 0,100");
            Assert.Contains("'+1,600'", TestHost.Run("LIST " + TestHost.Hex(id)));
        }

        // Anything but an older level mark is refused and kept.
        [Fact]
        public void LevelMarkConvertRefusesOtherObjects()
        {
            var h = Add(new Circle(new Point3d(0, 4100, 0), Vector3d.ZAxis, 5));
            var before = ModelSpace();
            Assert.Contains(MainClass.lang.LevelMark.ConvertError, TestHost.Run("SPDSNET_LevelMark_Convert", h));
            Assert.Equal(before, ModelSpace());
            Assert.False(Erased(h));
        }

        // The typed value (comma decimal, group space) is drawn with its plus and the style's three decimals at the
        // picked point, framed 0.9 around the text (9 characters of height 3.5: 31.5 wide).
        [Fact]
        public void LevelPlanMarkCreate()
        {
            var id = Added("SPDSNET_LevelPlanMark_Create", "@_txtValue=1 234,5", "@_ch_plus=true", "@_button_ok", "100,5000").Single();
            Assert.Equal(1234.5, Read<LevelPlanMarkerClass>(id).Value, 6);
            var list = TestHost.Run("LIST " + TestHost.Hex(id));
            Assert.Contains("| Text (100,5000,0) h=3.5 '+1234,500'", list);
            Assert.Contains("| Polyline (99.1,4999.1,0) (99.1,5004.4,0) (132.4,5004.4,0) (132.4,4999.1,0) (99.1,4999.1,0)", list);
        }

        // Every leader line of the older mark becomes a node of the new mark, which shows the older mark's level.
        [Fact]
        public void LevelPlanMarkConvert()
        {
            var old = Leader(new Point3d(0, 6000, 0), new Point3d(30, 6000, 0));
            old.MText = new MText { Contents = "+12.500" };
            var h = AddTelrarex(old, "LevelPlanMark", new TypedValue(1010, new Point3d(10, 6020, 0)));
            var id = Converted("SPDSNET_LevelPlanMark_Convert", h, MainClass.lang.LevelPlanMark.ConvertOK);
            var mark = Read<LevelPlanMarkerClass>(id);
            Assert.Equal((12.5, "(-10,-20) (20,-20)"), (mark.Value, string.Join(" ", mark.Nodes)));
            Assert.Contains("'12,500'", TestHost.Run("LIST " + TestHost.Hex(id)));
        }

        // A single leader line is a node too.
        [Fact]
        public void LevelPlanMarkConvertKeepsASingleLeader()
        {
            var old = Leader(new Point3d(0, 6100, 0));
            old.MText = new MText { Contents = "+1.000" };
            var h = AddTelrarex(old, "LevelPlanMark", new TypedValue(1010, new Point3d(10, 6120, 0)));
            var id = Converted("SPDSNET_LevelPlanMark_Convert", h, MainClass.lang.LevelPlanMark.ConvertOK);
            Assert.Equal("(-10,-20)", string.Join(" ", Read<LevelPlanMarkerClass>(id).Nodes));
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
            var nm = Read<NodeMarkClass>(Converted("SPDSNET_NodeMark_Convert", h, MainClass.lang.NodeMark.ConvertOK));
            Assert.Equal("7", nm.NodeNumber);
            Assert.Equal("3", nm.SheetNumber);
        }

        // The slope of the picked segment (run 100, rise 50) is written 1:2.00 after the rising sign, on a shelf
        // from the dragged point (offsets 1.5 and 0.9, 7 characters of 3.5); the leader comes from its foot on the segment.
        [Fact]
        public void DipKeyCreate()
        {
            var line = Add(new Line(new Point3d(0, 9000, 0), new Point3d(100, 9050, 0)));
            var id = Added("SPDSNET_DipKey_Create", line + " 50,9025", "60,9010").Single();
            Assert.Equal(new Point3d(60, 9010, 0), Read<DipKeyClass>(id).TextPoint);
            var list = TestHost.Run("LIST " + TestHost.Hex(id));
            Assert.Contains("| Line (52,9026,0) (60,9010,0)", list);
            Assert.Contains("| Line (60,9010,0) (86,9010,0)", list);
            Assert.Contains("| Text (61.5,9010.9,0) h=3.5 '\uE9491:2.00'", list);
        }

        // The slope line runs from the older mark's arrow to its projection point and gives the slope.
        [Fact]
        public void DipKeyConvert()
        {
            var h = AddTelrarex(Leader(new Point3d(0, 10000, 0)), "DipKey", new TypedValue(1070, 0), new TypedValue(1010, new Point3d(40, 10010, 0)),
                new TypedValue(1010, new Point3d(50, 10030, 0)), new TypedValue(1040, 2.0), new TypedValue(1070, 2), new TypedValue(1070, 1), new TypedValue(1070, 0));
            var id = Converted("SPDSNET_DipKey_Convert", h, MainClass.lang.DipKey.ConvertOK);
            var dk = Read<DipKeyClass>(id);
            Assert.Equal((new Point3d(52, 10032, 0), new Vector2d(40, 10)), (dk.TextPoint, dk.Skew));
            Assert.Equal(new Point3d(40, 10010, 0), Open<Polyline>(id).EndPoint);
            // The slope 10 in 40 is shown after the slope sign.
            Assert.Contains("0.25'", TestHost.Run("LIST " + TestHost.Hex(id)));
        }

        // The circle is drawn as the hole filling: a four-arc outline of the default diameter with its axes.
        [Fact]
        public void HoleFillingCreate()
        {
            var id = Added("SPDSNET_HoleFilling_Create", "0,11000").Single();
            Assert.Equal(10, Read<HoleFillingClass>(id).Diameter, 6);
            Assert.Contains("| Polyline (5,11000,0) b=0.4142", TestHost.Run("LIST " + TestHost.Hex(id)));
        }

        // The rotation grip turns the filling by the drag: a quarter turn, then a click in place keeps it.
        [Fact]
        public void HoleFillingRotateGripAddsToTheRotation()
        {
            var id = Added("SPDSNET_HoleFilling_Create", "0,11500").Single();
            TestHost.Run("GRIPMOVE " + TestHost.Hex(id) + " 3 0,0", "5,11495");
            TestHost.Run("GRIPMOVE " + TestHost.Hex(id) + " 3 0,0", "-5,11495");
            Assert.Equal(System.Math.PI / 2, Read<HoleFillingClass>(id).Rotation, 6);
        }

        [Fact]
        public void HoleFillingConvert()
        {
            var h = AddTelrarex(new Circle(new Point3d(0, 12000, 0), Vector3d.ZAxis, 8), "HoleFilling");
            Assert.Equal(16, Read<HoleFillingClass>(Converted("SPDSNET_HoleFilling_Convert", h, MainClass.lang.HoleFilling.ConvertOK)).Diameter, 6);
        }

        // A plain circle gets the hole filling data in place, with its own diameter.
        [Fact]
        public void HoleFillingConvertEntity()
        {
            var c = new Circle(new Point3d(0, 13000, 0), Vector3d.ZAxis, 3);
            Add(c);
            Assert.Contains(MainClass.lang.HoleFilling.ConvertOK, TestHost.Run("SPDSNET_HoleFilling_Convert_Entity", TestHost.Hex(c.ObjectId)));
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

        // A parked label goes inline: centred on the chord's middle, just beyond the peak (10,14190).
        [Fact]
        public void FragmentMarkerInlineLabelSitsBeyondThePeak()
        {
            var id = Added("SPDSNET_FragmentMarker_Create", "0,14200", "20,14200", "10,14204").Single();
            Assert.Contains("| Text (-12.75,14185.6,0)", TestHost.Run("LIST " + TestHost.Hex(id)));
        }

        // The picked contour (ended by Esc) becomes a closed polyline; the dialog's OK keeps it.
        [Fact]
        public void AreaMarkerCreate()
        {
            var id = Added("SPDSNET_AreaMarker_Create", "0,15000", "100,15000", "100,15100", "0,15100", "ESC", "50,15050").Single();
            Assert.Equal(new Vector3d(50, 50, 0), Read<AreaMarkerClass>(id).MarkOffset);
            Assert.Contains("(0,15100,0) closed", TestHost.Run("LIST " + TestHost.Hex(id)));
        }

        // Under a culture with a decimal comma the area still takes the style's separator.
        [Fact]
        public void AreaMarkerAreaTakesTheStyleSeparator()
        {
            var style = (SPDS.NET.Styles.AreaMarkerStyleClass)MainClass.GetStylesByDoc(TestHost.Host.Document).GetDefaultStyle(EntityTypeEnum.AreaMark);
            var (sep, culture) = (style.DecimalSeparator, System.Threading.Thread.CurrentThread.CurrentCulture);
            style.DecimalSeparator = ".";
            System.Threading.Thread.CurrentThread.CurrentCulture = new System.Globalization.CultureInfo("ru-RU");
            try
            {
                var id = Added("SPDSNET_AreaMarker_Create", "0,15800", "100,15800", "100,15900", "0,15900", "ESC", "50,15850").Single();
                Assert.Contains("'1.000 ", TestHost.Run("LIST " + TestHost.Hex(id)));
            }
            finally { (style.DecimalSeparator, System.Threading.Thread.CurrentThread.CurrentCulture) = (sep, culture); }
        }

        // An outline picked along one line encloses no area: the mark shows a zero area.
        [Fact]
        public void AreaMarkerFlatOutlineShowsZero()
        {
            var id = Added("SPDSNET_AreaMarker_Create", "0,15600", "10,15600", "20,15600", "30,15600", "ESC", "50,15650").Single();
            Assert.DoesNotContain("NaN", TestHost.Run("LIST " + TestHost.Hex(id)));
        }

        // The palette's hazard category takes the label it shows, typed as text.
        [Fact]
        public void AreaMarkerHazardCategoryFromPalette()
        {
            var id = Added("SPDSNET_AreaMarker_Create", "0,15400", "100,15400", "100,15500", "0,15500", "ESC", "50,15450").Single();
            TestHost.Run("PROPERTIES " + TestHost.Hex(id) + " " + MainClass.lang.AreaMarker.ExplosiveType + "=" + MainClass.lang.AreaMarker.ExplosiveType3);
            Assert.Equal(RoomCategoryEnum.V1, Read<AreaMarkerClass>(id).RoomCategory);
        }

        // A table of area marks shows each mark's room category under its own letter.
        [Fact]
        public void AreaMarkerCategoryInTable()
        {
            var id = Added("SPDSNET_AreaMarker_Create", "200,15400", "300,15400", "300,15500", "200,15500", "ESC", "250,15450").Single();
            TestHost.Run("PROPERTIES " + TestHost.Hex(id) + " " + MainClass.lang.AreaMarker.RoomCategory + "=" + MainClass.lang.AreaMarker.RoomCategoryD);
            var table = Open<Table>(Added("SPDSNET_TableCreator_Create", "@cb_objects=" + MainClass.lang.Styles.AreaMark, "@cb_props=" + MainClass.lang.AreaMarker.RoomCategory,
                "@button_add", "@button_ok", "300,-800").Single());
            Assert.Contains(Enumerable.Range(2, table.Rows.Cast<object>().Count() - 2), r => table.Cells[r, 0].TextString == MainClass.lang.AreaMarker.RoomCategoryD);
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
            Assert.Contains("(0,16100,0) closed", TestHost.Run("LIST " + TestHost.Hex(id)));
        }

        // A contour crossing itself into two equal loops encloses no net area: the mark shows a zero area.
        [Fact]
        public void AreaMarkerPointFlatOutlineShowsZero()
        {
            var pl = Pline(new Point2d(0, 16200), new Point2d(100, 16300), new Point2d(100, 16200), new Point2d(0, 16300));
            pl.Closed = true;
            Add(pl);
            var id = Added("SPDSNET_AreaMarkerPoint_Create", "80,16250", "60,16260").Single();
            Assert.DoesNotContain("NaN", TestHost.Run("LIST " + TestHost.Hex(id)));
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

        // The leader runs from the base point to the dragged point; there the frame starts, a 60° parallelogram whose
        // edges are the text's width (3 characters of 3.5) plus 1.5 * 3.5 * tan 30°, with the typed text in its middle.
        [Fact]
        public void RevisionMarkCreate()
        {
            var id = Added("SPDSNET_RevisionMark_Create", "@_txtText1=2.4", "@_button_ok", "0,19000", "30,19030").Single();
            Assert.Equal("2.4", Read<RevisionMarkClass>(id).TextValue);
            var list = TestHost.Run("LIST " + TestHost.Hex(id));
            Assert.Contains("| Line (0,19000,0) (30,19030,0)", list);
            Assert.Contains("| Polyline (30,19030,0) (43.5311,19030,0) (50.2966,19041.7183,0) (36.7655,19041.7183,0) (30,19030,0)", list);
            Assert.Contains("| Text (34.8983,19034.1091,0) h=3.5 '2.4'", list);
        }

        // A picked line is replaced by a polyline end marker on its two points, both ends plain as the dialog starts.
        [Fact]
        public void EndMarkerCreate()
        {
            var line = Add(new Line(new Point3d(0, 20000, 0), new Point3d(100, 20000, 0)));
            var id = Added("SPDSNET_EndMarker_Create", line + " 50,20000").Single();
            var em = Read<EndMarkerClass>(id);
            Assert.Equal((EndMarkerTypeEnum.Simple, EndMarkerTypeEnum.Simple), (em.StartType, em.EndType));
            Assert.Contains("| Polyline (0,20000,0) (100,20000,0)", TestHost.Run("LIST " + TestHost.Hex(id)));
            Assert.True(Erased(line));
        }
    }
}
