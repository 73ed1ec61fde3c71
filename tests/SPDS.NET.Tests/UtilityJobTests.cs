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

        [Fact]
        public void Select_SelectsTheObjectsWhosePropertyMatches()
        {
            NodalLeader("SEL-1", "3");
            var id = NodalLeader("SEL-2", "5");
            TestHost.Run("SPDSNET_Select", "@_cmb_objtype=Узловая выноска", "@_lst_properties=Адрес узла", "@_cmb_operator== Равно", "@_txt_value=SEL-2", "@button_ok");
            Assert.Equal(new[] { id }, TestHost.Host.Document.Editor.SelectImplied().Value.GetObjectIds());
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
