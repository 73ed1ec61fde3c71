using System.Linq;
using System.Reflection;
using Autodesk.AutoCAD.DatabaseServices;
using SPDS.NET.Entities;
using Xunit;
using static SPDS.NET.Tests.TestHost;

namespace SPDS.NET.Tests
{
    /// <summary>Utilities (find, select, linetypes, style editor, export to plain entities, about), run through the host as a user types them.</summary>
    public class UtilityJobTests
    {
        static ObjectId NodalLeader(string address, string x) =>
            Added("SPDSNET_NodalLeader_Create", "@_txtNode=1", "@_txtSheet=2", "@_txtAddress=" + address, "@_button_ok", x + ",2000", x + "0,2010", x + "5,2010").Single();

        [Fact]
        public void Find_ReplacesTextInSpdsObjects()
        {
            var id = NodalLeader("QX-3", "1");
            TestHost.Run("SPDSNET_Find", "@_cmb_whatfind=QX", "@_cmb_replace=ZW", "@button_replaceall", "@OK", "@button_done");
            Assert.Equal("ZW-3", Read<NodalLeaderClass>(id).NodeAddress);
        }

        // Without "match case" the search ignores case; "whole words" skips a longer word. Replace All searches so too.
        [Fact]
        public void Find_ReplaceAllFollowsMatchCaseAndWholeWords()
        {
            var beam = NodalLeader("Beam-4", "9");
            var beams = NodalLeader("Beams-5", "11");
            TestHost.Run("SPDSNET_Find", "@check_wholewords=true", "@_cmb_whatfind=beam", "@_cmb_replace=Girder", "@button_replaceall", "@OK", "@button_done");
            Assert.Equal(("Girder-4", "Beams-5"), (Read<NodalLeaderClass>(beam).NodeAddress, Read<NodalLeaderClass>(beams).NodeAddress));
        }

        // A replacement that is no valid pattern ("C++") still reaches the leader's saved lines.
        [Fact]
        public void Find_ReplaceInALeaderLineIsSaved()
        {
            var id = Assert.Single(Added("SPDSNET_MTextLeader_Create", "@dgv_texts=0,0=Pipe ZQ", "@_button_ok", "0,4000", "10,4010"));
            TestHost.Run("SPDSNET_Find", "@_cmb_whatfind=ZQ", "@_cmb_replace=C++", "@button_replaceall", "@OK", "@button_done");
            XDataClass.RemoveCache(id);
            Assert.Equal(new[] { "Pipe C++" }, Read<MultiTextLeaderClass>(id).Texts);
        }

        // With the list hidden, a new text after "Find Next" searches again.
        [Fact]
        public void Find_NewTextAfterFindNextSearchesAgain()
        {
            NodalLeader("NX-1", "13");
            NodalLeader("NX-2", "15");
            var o = TestHost.Run("SPDSNET_Find", "@check_results=false", "@_cmb_whatfind=NX-", "@button_find", "@_cmb_whatfind=NX-1", "@button_find", "@OK", "@button_done");
            Assert.Contains("Найдено объектов: 1", o);
        }

        [Fact]
        public void Select_SelectsTheObjectsWhosePropertyMatches()
        {
            NodalLeader("SEL-1", "3");
            var id = NodalLeader("SEL-2", "5");
            TestHost.Run("SPDSNET_Select", "@_cmb_objtype=Узловая выноска", "@_lst_properties=Адрес узла", "@_cmb_operator== Равно", "@_txt_value=SEL-2", "@button_ok");
            Assert.Equal(new[] { id }, TestHost.Host.Document.Editor.SelectImplied().Value.GetObjectIds());
        }

        // "Select All" takes every object of the type, though the hidden value box holds no number.
        [Fact]
        public void Select_SelectAllNeedsNoValue()
        {
            var a = NodalLeader("ALL-1", "17");
            var b = NodalLeader("ALL-2", "19");
            TestHost.Run("SPDSNET_Select", "@_cmb_applyto=Ко всему чертежу", "@_cmb_objtype=Узловая выноска", "@_lst_properties=Радиус горизонтальный", "@_cmb_operator=Выбрать все", "@button_ok");
            Assert.Empty(new[] { a, b }.Except(TestHost.Host.Document.Editor.SelectImplied().Value.GetObjectIds()));
        }

        [Fact]
        public void Lines_MakesTheChosenLinetypeCurrent()
        {
            TestHost.Run("SPDSNET_Lines", "@linetypes=DASHED", "@ok");
            Assert.Equal("DASHED", Open<LinetypeTableRecord>(TestHost.Host.Document.Database.Celtype).Name);
        }

        [Fact]
        public void StyleEditor_SavesANewStyleToTheDrawing()
        {
            int before = MainClass.GetStylesByDoc(null).GetAxisStyles().Count;
            var o = TestHost.Run("SPDSNET_StyleEditor", "@tv_styles=Отдельная ось", "@tsb_newstyle", "@pg_style=Radius=6.5", "@button_ok");
            var styles = MainClass.GetStylesByDoc(null).GetAxisStyles();
            Assert.Equal((before + 1, 6.5), (styles.Count, styles.Last().Radius));
            // OK saves without asking whether to leave unsaved.
            Assert.DoesNotContain("[message", o);
        }

        // A style that only a level mark on plan uses is kept when the user deletes it.
        [Fact]
        public void StyleEditor_KeepsAStyleALevelPlanMarkUses()
        {
            const string folder = "Отметка уровня на плане";
            string Default() => MainClass.GetStylesByDoc(null).GetStyle(EntityTypeEnum.LevelPlanMark, MainClass.GetStylesByDoc(null).GetDefaultStyleId(EntityTypeEnum.LevelPlanMark)).Name;
            string old = Default();
            TestHost.Run("SPDSNET_StyleEditor", "@tv_styles=" + folder, "@tsb_newstyle", "@tsb_bydef", "@button_ok");
            string used = Default();
            TestHost.Run("SPDSNET_LevelPlanMark_Create", "@_button_ok", "100,6000");
            TestHost.Run("SPDSNET_StyleEditor", "@tv_styles=" + folder + "\\" + old, "@tsb_bydef", "@tv_styles=" + folder + "\\" + used, "@tsb_deletestyle", "@OK", "@button_ok");
            Assert.Contains(MainClass.GetStylesByDoc(null).Items, s => s.StyleType == EntityTypeEnum.LevelPlanMark && s.Name == used);
        }

        // A grid style with a fractional user scale is read back from the drawing.
        [Fact]
        public void StyleEditor_SavesAFractionalGridScale()
        {
            TestHost.Run("SPDSNET_StyleEditor", "@tv_styles=Массив координационных осей", "@tsb_newstyle", "@pg_style=UserScale=2.5", "@button_ok");
            var db = TestHost.Host.Document.Database;
            using (var tr = db.TransactionManager.StartOpenCloseTransaction())
                Assert.Contains(XDataClass.Styles.ReadAllStyles(db, tr).GetAxisLineGridStyles(), s => s.UserScale == 2.5);
        }

        [Fact]
        public void ExportACAD_TurnsSpdsObjectsIntoPlainEntities()
        {
            var id = NodalLeader("EXP-1", "7");
            var added = Added("SPDSNET_ExportACAD", "@Yes");
            Assert.True(id.IsErased);
            Assert.Contains(added, a => Open<DBObject>(a) is DBText t && t.TextString == "EXP-1");
        }

        // The dialog shows the plug-in's name, its assembly's version and its description in the plug-in's language.
        [Fact]
        public void About_ShowsNameVersionAndDescription()
        {
            string[] shown = null;
            // Read while the dialog is open, as the user sees it.
            System.EventHandler look = (s, e) => shown = System.Windows.Forms.Application.OpenForms["AboutDialog"]?.Controls.Cast<System.Windows.Forms.Control>().Select(c => c.Text).ToArray() ?? shown;
            System.Windows.Forms.Application.Idle += look;
            try { Assert.Contains("[dialog AboutDialog: О программе]", TestHost.Run("SPDSNET_About", "@button_ok")); }
            finally { System.Windows.Forms.Application.Idle -= look; }
            Assert.Equal(new[] { "Модуль СПДС", typeof(MainClass).Assembly.GetCustomAttribute<AssemblyFileVersionAttribute>().Version }, shown.Take(2));
            Assert.StartsWith("Модуль СПДС Extension для AutoCAD", shown[2]);
        }
    }
}
