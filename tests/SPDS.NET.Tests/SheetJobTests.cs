/*
 * Drives the plug-in's sheet, stamp, table, technical-note and field commands through the shared
 * host, feeding typed lines and "@control=value" dialog answers in the order a user would give
 * them. Each test then reads back what the command left behind: the entities it added to model
 * space, their extended data, the stamp list, the user dictionary file or the drawing's custom
 * properties. All tests share one drawing and one user folder. So the tests that change the UCS,
 * the thread culture or the user dictionary file put them back in finally blocks, and later tests
 * see the defaults.
 */
using System.Linq;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Geometry;
using SPDS.NET.Entities;
using Xunit;
using static SPDS.NET.Tests.TestHost;

namespace SPDS.NET.Tests
{
    /// <summary>Sheets, stamps, tables and notes, run through the host as a user types them.</summary>
    public class SheetJobTests
    {
        [Fact]
        public void FormatBase_DrawsTheChosenSheetAndKeepsItsStampHandles()
        {
            // The answers pick the template in the combo box, press OK and then give the insertion
            // point 1000,0. Added returns the frame and its stamp block references together.
            var ids = Added("SPDSNET_FormatBase_Create", "@cb_template=Чертежи - A3 альбомный", "@button_ok", "1000,0");
            // The frame is the only added entity that carries FormatClass data. Single fails if
            // none or more than one carries it.
            var frame = ids.Single(id => XDataClass.XDataRead(id, out FormatClass _));
            var format = Read<FormatClass>(frame);
            Assert.Equal(FormatTypeEnum.A3, format.FormatValue);
            // Vertex 2 is the far corner. An A3 landscape sheet is 420 by 297, so from the picked
            // corner 1000,0 it lands at 1420,297.
            Assert.Equal(new Point3d(1420, 297, 0), Open<Polyline>(frame).GetPoint3dAt(2));
            // Handle_Bottom holds a stamp's handle as a raw number, so it is looked for among the
            // Handle.Value of each added block reference.
            Assert.Contains(format.Handle_Bottom, ids.Where(id => Open<DBObject>(id) is BlockReference).Select(id => id.Handle.Value));
        }

        // Under a moved UCS the point is picked in it: the stamps sit on the frame, and a frame resized in the
        // palette keeps its corner.
        [Fact]
        public void FormatBase_UnderAMovedUcsKeepsStampsAndCornerOnTheFrame()
        {
            var ed = TestHost.Host.Document.Editor;
            // With the UCS moved by 100,50, a point typed as 0,0 is read in that UCS and lands at
            // world 100,50.
            ed.CurrentUserCoordinateSystem = Matrix3d.Displacement(new Vector3d(100, 50, 0));
            try
            {
                var ids = Added("SPDSNET_FormatBase_Create", "@cb_template=Чертежи - A3 альбомный", "@button_ok", "0,0");
                var frame = ids.Single(id => XDataClass.XDataRead(id, out FormatClass _));
                // The left stamp at 120,55 sits 20,5 from the frame's world corner 100,50, so its
                // offset was added after the UCS shift, not before.
                Assert.Equal(new Point3d(120, 55, 0), Open<BlockReference>(ids.Single(id => id.Handle.Value == Read<FormatClass>(frame).Handle_Left)).Position);
                var lang = MainClass.lang.Format;
                // Each change alters the multiplier, the orientation or the format in turn. After
                // every one, vertex 0 must still be the world corner 100,50.
                foreach (var change in new[] { lang.Multiply + "=3", lang.Orientation + "=" + lang.Portrait, lang.Format + "=A2" })
                {
                    TestHost.Run("PROPERTIES " + TestHost.Hex(frame) + " " + change);
                    Assert.Equal(new Point3d(100, 50, 0), Open<Polyline>(frame).GetPoint3dAt(0));
                }
            }
            finally { ed.CurrentUserCoordinateSystem = Matrix3d.Displacement(new Vector3d(0, 0, 0)); }
        }

        [Fact]
        public void BasicInscription_PlacesTheChosenStamp()
        {
            // The tree pick chooses the stamp form, OK confirms it and 0,-100 is the insertion
            // point.
            var id = Added("SPDSNET_BasicInscription_Create", "@tv_bi=Форма 3. Чертежи, первый лист", "@button_ok", "0,-100").Single();
            var stamp = Read<BasicNotesClass>(id);
            Assert.Equal((0, "SPDS_TB_00"), (stamp.ID, stamp.StampId));
            // The reference sits exactly at the picked point, with no base-point shift.
            Assert.Equal(new Point3d(0, -100, 0), Open<BlockReference>(id).Position);
        }

        // A plain block becomes the stamp numbered one past the last, with the category, name, side and corner
        // chosen, saved with its drawing; the block reference is tagged with it.
        [Fact]
        public void BasicInscriptionAdd_RegistersAPlainBlockAsStamp()
        {
            var db = TestHost.Host.Document.Database;
            ObjectId brId;
            // Builds a block OWNSTAMP holding one line from the origin to 50,20 and inserts it at
            // 0,-300, as a block the user made.
            using (var tr = db.TransactionManager.StartTransaction())
            {
                var bt = (BlockTable)tr.GetObject(db.BlockTableId, OpenMode.ForWrite);
                var def = new BlockTableRecord { Name = "OWNSTAMP" };
                bt.Add(def);
                tr.AddNewlyCreatedDBObject(def, true);
                var line = new Line(Point3d.Origin, new Point3d(50, 20, 0));
                def.AppendEntity(line);
                tr.AddNewlyCreatedDBObject(line, true);
                var ms = (BlockTableRecord)tr.GetObject(SymbolUtilityServices.GetBlockModelSpaceId(db), OpenMode.ForWrite);
                brId = ms.AppendEntity(new BlockReference(new Point3d(0, -300, 0), def.ObjectId));
                // The reference was appended without a local variable, so it is fetched back by id
                // to register it as newly created.
                tr.AddNewlyCreatedDBObject(Open<BlockReference>(brId), true);
                tr.Commit();
            }
            // Read before the command runs, since the new stamp must take one past the highest
            // existing ID. For example, if the largest is 12, the new one is 13.
            int next = SupportClass.GetStamps().Max(s => s.ID) + 1;
            // The hex handle answers the object prompt. Category, name, the right-side radio
            // button and the corner follow, then OK.
            TestHost.Run("SPDSNET_BasicInscription_Add", TestHost.Hex(brId), "@cb_cat=Свои", "@tb_name=Мой штамп", "@rb_side_right", "@cb_point=Сверху справа", "@button_ok");
            var stamp = Read<BasicNotesClass>(brId);
            Assert.Equal((next, SideTypeEnum.Right, SidePointTypeEnum.TopRight), (stamp.ID, stamp.Side, stamp.Point));
            Assert.Contains(SupportClass.GetStamps(), s => s.ID == next && s.Name == "Мой штамп" && s.Category == "Свои" && s.Point == SidePointTypeEnum.TopRight);
            // The stamp's drawing holds the block's line.
            using (var saved = new Database(false, true))
            {
                // stamp.File names the drawing the command wrote for the stamp. It is read with
                // code-page conversion allowed and no password.
                saved.ReadDwgFile(stamp.File, System.IO.FileShare.Read, true, null);
                using (var tr = saved.TransactionManager.StartOpenCloseTransaction())
                {
                    // Model space of the saved drawing must hold exactly one object, the block's
                    // line. So the block's contents became that drawing's model space.
                    var line = (Line)tr.GetObject(((BlockTableRecord)tr.GetObject(SymbolUtilityServices.GetBlockModelSpaceId(saved), OpenMode.ForRead)).Cast<ObjectId>().Single(), OpenMode.ForRead);
                    Assert.Equal((Point3d.Origin, new Point3d(50, 20, 0)), (line.StartPoint, line.EndPoint));
                }
            }
        }

        [Fact]
        public void Tables_ClonesTheChosenTemplateTable()
        {
            // The picked template table is placed at 100,-500.
            var table = Open<Table>(Added("SPDSNET_Tables_Create", "@tv_bi=Ведомость ссылочных и прилагаемых документов", "@button_ok", "100,-500").Single());
            Assert.Equal(new Point3d(100, -500, 0), table.Position);
            // The first column's width of 60 and the text of cell 0,0 must both come from the
            // template.
            Assert.Equal((60.0, "Обозначение"), (table.Columns[0].Width, table.Cells[0, 0].TextString));
        }

        [Fact]
        public void TableCreator_BuildsTheDesignedTable()
        {
            var table = Open<Table>(Added("SPDSNET_TableCreator_Create", "@button_add", "@tb_name=Ведомость осей", "@button_ok", "300,-500").Single());
            Assert.Equal(new Point3d(300, -500, 0), table.Position);
            // The title may sit on any row, so every row of column 0 is scanned rather than a
            // fixed one.
            Assert.Contains(Enumerable.Range(0, table.Rows.Cast<object>().Count()), r => table.Cells[r, 0].TextString == "Ведомость осей");
        }

        // A numeric column sorts by value: 9 before 12 before 100.
        [Fact]
        public void TableCreator_SortsNumbersByValue()
        {
            // Three hole fillings get diameters 100, 9 and 12 in that order. Text order would give
            // 100, 12, 9, so only sorting by value passes.
            foreach (var d in new[] { "100", "9", "12" })
                TestHost.Run("PROPERTIES " + TestHost.Hex(Added("SPDSNET_HoleFilling_Create", "0,-2000").Single()) + " " + MainClass.lang.Props.Diameter + "=" + d);
            // The answers choose the object type and its Diameter property, add them, set a grid
            // cell to the ascending sort option and confirm.
            var table = Open<Table>(Added("SPDSNET_TableCreator_Create", "@cb_objects=" + MainClass.lang.Styles.HoleFilling, "@cb_props=" + MainClass.lang.Props.Diameter,
                "@button_add", "@dgv_data=5,0=" + MainClass.lang.TableCreator.SortAsc, "@button_ok", "300,-600").Single());
            // Rows from 2 on are read as data, the first two being skipped. The values only have
            // to equal their sorted copy, so the check holds for any number of rows.
            var values = Enumerable.Range(2, table.Rows.Cast<object>().Count() - 2).Select(r => double.Parse(table.Cells[r, 0].TextString)).ToArray();
            Assert.Equal(values.OrderBy(v => v), values);
        }

        // Under a culture with a decimal comma a width typed with either separator is read as typed.
        [Fact]
        public void TableCreator_ReadsTheTypedWidthUnderADecimalComma()
        {
            var culture = System.Threading.Thread.CurrentThread.CurrentCulture;
            // ru-RU uses a decimal comma. The saved culture is put back in finally so that later
            // tests parse numbers as before.
            System.Threading.Thread.CurrentThread.CurrentCulture = new System.Globalization.CultureInfo("ru-RU");
            try
            {
                // Both "12,5" and "12.5" must give 12.5, though a parse under this culture alone
                // would not accept the dot.
                foreach (var typed in new[] { "12,5", "12.5" })
                    Assert.Equal(12.5, Open<Table>(Added("SPDSNET_TableCreator_Create", "@button_add", "@dgv_data=4,0=" + typed, "@button_ok", "300,-700").Single()).Columns[0].Width);
            }
            finally { System.Threading.Thread.CurrentThread.CurrentCulture = culture; }
        }

        [Fact]
        public void ConvertToTable_RecognisesGridAndTexts()
        {
            // Six lines form a 40 by 20 rectangle split at y=-790 and x=20, giving 2 by 2 cells of
            // 20 by 10. A at 5,-786 falls in the top-left cell and D at 25,-796 in the
            // bottom-right one.
            var parts = new Entity[]
            {
                new Line(new Point3d(0, -800, 0), new Point3d(40, -800, 0)), new Line(new Point3d(0, -790, 0), new Point3d(40, -790, 0)),
                new Line(new Point3d(0, -780, 0), new Point3d(40, -780, 0)), new Line(new Point3d(0, -800, 0), new Point3d(0, -780, 0)),
                new Line(new Point3d(20, -800, 0), new Point3d(20, -780, 0)), new Line(new Point3d(40, -800, 0), new Point3d(40, -780, 0)),
                new DBText { TextString = "A", Position = new Point3d(5, -786, 0), Height = 2.5 },
                new DBText { TextString = "D", Position = new Point3d(25, -796, 0), Height = 2.5 },
            };
            // Each entity is added and its hex handle is joined with spaces to answer the
            // selection prompt. The empty line ends the selection.
            var table = Open<Table>(Added("SPDSNET_ConvertToTable_Create", string.Join(" ", parts.Select(Add)), "").Single());
            Assert.Equal((2, 2), (table.Rows.Cast<object>().Count(), table.Columns.Cast<object>().Count()));
            // Row 0 is the upper band, so A maps to cell 0,0 and D to cell 1,1.
            Assert.Equal(("A", "D"), (table.Cells[0, 0].TextString, table.Cells[1, 1].TextString));
        }

        // A border drawn in two overlapping pieces still parts the cells it runs between.
        [Fact]
        public void ConvertToTable_JoinsOverlappingPiecesOfABorder()
        {
            // The middle border is drawn as 0–15 and 10–40, overlapping on 10–15. It must still
            // split A (at -886) and C (at -896) into two rows of column 0.
            var parts = new Entity[]
            {
                new Line(new Point3d(0, -900, 0), new Point3d(40, -900, 0)), new Line(new Point3d(0, -890, 0), new Point3d(15, -890, 0)),
                new Line(new Point3d(10, -890, 0), new Point3d(40, -890, 0)), new Line(new Point3d(0, -880, 0), new Point3d(40, -880, 0)),
                new Line(new Point3d(0, -900, 0), new Point3d(0, -880, 0)), new Line(new Point3d(20, -900, 0), new Point3d(20, -880, 0)),
                new Line(new Point3d(40, -900, 0), new Point3d(40, -880, 0)),
                new DBText { TextString = "A", Position = new Point3d(5, -886, 0), Height = 2.5 },
                new DBText { TextString = "C", Position = new Point3d(5, -896, 0), Height = 2.5 },
            };
            var table = Open<Table>(Added("SPDSNET_ConvertToTable_Create", string.Join(" ", parts.Select(Add)), "").Single());
            // The rows are checked in column 0 only.
            Assert.Equal(("A", "C"), (table.Cells[0, 0].TextString, table.Cells[1, 0].TextString));
        }

        [Fact]
        public void InsertTechNote_WritesTheChosenNote()
        {
            // The chosen note is written as MText at the picked point, with a leading "* " and a
            // closing period.
            var text = Open<MText>(Added("SPDSNET_InsertTechNote_Create", "@tv_notes=Размеры для справок", "@button_ok", "0,-1000").Single());
            Assert.Equal(("* Размеры для справок.", new Point3d(0, -1000, 0)), (text.Contents, text.Location));
        }

        [Fact]
        public void EditTechNote_SavesANewNoteToTheUserDictionary()
        {
            // A text node named and filled in is added under the folder. The trailing empty line
            // ends the command.
            TestHost.Run("SPDSNET_EditTechNote_Create", "@tv_folders=Технические требования", "@tsb_textadd", "@tb_name=Моя запись", "@tb_text=Текст записи", "@button_ok", "");
            // The dictionary is loaded from disk, so the note must have been saved to the file.
            var dic = TechnicalDictionary.LoadDictionary(ConstantClass.FilePathsClass.TechNotesUser);
            Assert.Contains(dic.NodeList, n => n.Text?.DisplayText == "Моя запись" && n.Text.MTextContent == "Текст записи");
        }

        // Without a user dictionary the editor asks for one and copies the picked file in. The editor, open behind
        // the question and the file dialog, takes every other line.
        [Fact]
        public void EditTechNote_CopiesThePickedDictionaryWhenTheUserOneIsMissing()
        {
            _ = TestHost.Host; // it sets the user folder that the paths are made of
            // ApplicationData is the folder the host redirected through XDG_CONFIG_HOME.
            var user = System.IO.Path.Combine(System.Environment.GetFolderPath(System.Environment.SpecialFolder.ApplicationData), "Autodesk", "SPDS Extension", "dictionaryNET.xml");
            var shipped = System.IO.Path.Combine(System.IO.Path.GetDirectoryName(typeof(MainClass).Assembly.Location), "Template", "dictionaryNET.xml");
            // Moving the file aside makes it missing. Finally deletes the copy made by the test
            // and puts the original back.
            System.IO.File.Move(user, user + ".bak");
            try
            {
                // OK answers the question, and File name and Open fill in and confirm the file
                // dialog.
                TestHost.Run("SPDSNET_EditTechNote_Create", "@tv_folders", "@OK", "@File name=" + shipped, "@tv_folders", "@Open", "");
                // Equal text shows the picked file was copied in unchanged.
                Assert.Equal(System.IO.File.ReadAllText(shipped), System.IO.File.ReadAllText(user));
            }
            finally
            {
                System.IO.File.Delete(user);
                System.IO.File.Move(user + ".bak", user);
            }
        }

        // A dictionary of the older layout, whose folders take ids from 3, keeps each note under its folder.
        [Fact]
        public void TechNotes_OlderDictionaryKeepsNotesUnderTheirFolders()
        {
            // Builds one node element of the older layout from its id, parent id, name and type.
            string Node(int id, int parent, string name, string type) =>
                $"<Node>\n<ID>{id}</ID>\n<ParentID>{parent}</ParentID>\n<Name>{name}</Name>\n<Type>{type}</Type>\n</Node>\n";
            var file = System.IO.Path.GetTempFileName();
            // Two roots take ids 1 and 2, folder 3 sits under root 1 and note 4 under folder 3,
            // with the next id 5.
            System.IO.File.WriteAllText(file, "<TechnicalDictionary>\n<NodeList>\n" + Node(1, 0, "ТТ", "TechnicalSpecificationsRoot") + Node(2, 0, "ТУ", "TechnicalConditionsRoot")
                + Node(3, 1, "Папка", "GenericNode") + Node(4, 3, "Запись", "TextNode") + "</NodeList>\n<NextNodeID>5</NextNodeID>\n</TechnicalDictionary>");
            var dic = TechnicalDictionary.LoadDictionary(file);
            // The file is deleted at once, so everything checked comes from what was loaded.
            System.IO.File.Delete(file);
            // Loading must leave no two nodes with the same id.
            Assert.Equal(dic.NodeList.Count, dic.NodeList.Select(n => n.ID).Distinct().Count());
            // The note's Parent must resolve to the folder, not to a root.
            Assert.Equal("Папка", dic.NodeList.Single(n => n.Name == "Запись").Parent.Name);
        }

        [Fact]
        public void Fields_SavesTheRowsTheStampsFillIn()
        {
            // Adds a row and fills in its name, code and value cells, then confirms.
            TestHost.Run("SPDSNET_Fields_Start", "@button_add", "@dgv_fields=0,c_name=Обозначение", "@dgv_fields=0,c_code=ОБОЗНАЧЕНИЕ_ДОКУМЕНТА", "@dgv_fields=0,c_value=ДОК-1", "@button_ok");
            // The row is saved as a custom property of the drawing, keyed by its code and holding
            // its value.
            Assert.Contains(SupportClass.GetCustomProperties(), p => (string)p.Key == "ОБОЗНАЧЕНИЕ_ДОКУМЕНТА" && (string)p.Value == "ДОК-1");
        }
    }
}
