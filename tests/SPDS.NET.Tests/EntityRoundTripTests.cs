using System;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Geometry;
using SPDS.NET.Entities;
using SPDS.NET.Styles;
using Xunit;
using static SPDS.NET.Tests.TestHost;

namespace SPDS.NET.Tests
{
    public class EntityRoundTripTests
    {
        // Every object is stored as its xdata string and read back from it; the style comes back
        // from the document's style set by its ID, as when a drawing is opened. Its kind is found
        // under its own key (the cache cleared), and no other kind is.
        [Fact]
        public void NewEntitiesAndStylesSurviveXDataRoundTrip()
        {
            var styles = MainClass.GetStylesByDoc(TestHost.Host.Document);
            long id = 100;

            var mtl = new MultiTextLeaderClass { ArrowSize = 4.5, Orientation = OrientationSideEnum.Left };
            mtl.Texts.AddRange(new[] { "A", "", "B" });
            var lm = new LevelMarkClass { Point0 = new Point3d(1, 2, 0), Value = 3.25, Comments = "c", NewTextValue = "n" };
            var hf = new HoleFillingClass { Diameter = 12, Rotation = 0.5, Quardant2 = true, Thread = true };
            var nl = new NodalLeaderClass { RadiusH = 7, RadiusV = 3, NodeNumber = "5", SheetNumber = "2", NodeAddress = "x" };
            var nsl = new NodalSecantLeaderClass { HatchOffset = 4, LeaderLen = 9, TextAlignment = AlignmentSideEnum.Left };
            var lpm = new LevelPlanMarkerClass { Value = -1.5, BorderType = BorderTypeEnum.Bottom };
            lpm.Nodes.Add(new Vector2d(3, -4));
            var fm = new FragmentMarkClass { FragmentValue = "F1", Radius = 2, Point4 = new Vector2d(0, 3) };
            var em = new EndMarkerClass { A1 = 7.5, StartType = EndMarkerTypeEnum.Hoop };
            var dj = new DeadJointClass { Number = "" };

            foreach (BaseEntityClass e in new BaseEntityClass[] { mtl, lm, hf, nl, nsl, lpm, fm, em, dj })
            {
                BaseEntityClass back = Read((dynamic)e);
                Assert.True(back.Correct, e.GetType().Name);
                Assert.Equal(e.EntityType, back.EntityType);
                Assert.Equal(e.ToXDataString(), back.ToXDataString());
            }
            Assert.Same(styles.GetDefaultStyle(EntityTypeEnum.LevelMark), ((LevelMarkClass)Read(lm)).Style);

            foreach (BaseStyleClass s in new BaseStyleClass[] { new WeldJointStyleClass { GapLen = 3.5, WeldType = WeldTypeEnum.ButtMountingSolidInvisible },
                         new WeldLegStyleClass { CathLen = 6 }, new WeldAssemblyStyleClass { Name = "w" }, new ViewStyleClass { ArrowLenght = 12 },
                         new ViewLabelStyleClass { SmallTextHeight = 4 }, new TechnicalNotesStyleClass { TextHeight = 3 }, new DeadJointStyleClass { JointNumber = "" },
                         new AxisArcGridStyleClass { UserScale = 1.5 } })
            {
                s.ID = id++;
                var back = (BaseStyleClass)Activator.CreateInstance(s.GetType());
                back.Init(s.XDataString().Split('|'));
                Assert.True(back.Correct, s.GetType().Name);
                Assert.Equal(s.XDataString(), back.XDataString());
            }
        }

        // Written onto a polyline of the drawing with XDataWrite, read back with XDataRead after the
        // cache is cleared, as after reopening the drawing.
        static T Read<T>(T e) where T : BaseEntityClass, new()
        {
            var id = Write(e);
            Assert.True(id.IsEntHasAnyXData(e.EntityType), e.GetType().Name);
            Assert.False(id.IsEntHasAnyXData(EntityTypeEnum.AxisLine));
            var back = TestHost.Read<T>(id);
            // The carrier is no real object of that kind (a hole filling is a circle): it leaves the shared drawing.
            using (var tr = id.Database.TransactionManager.StartTransaction())
            {
                tr.GetObject(id, OpenMode.ForWrite).Erase();
                tr.Commit();
            }
            return back;
        }
    }
}
