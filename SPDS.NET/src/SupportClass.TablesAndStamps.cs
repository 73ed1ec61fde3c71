/*
 * Gathers AutoCAD helper routines: the angle of a normal to a line, the editor background colour,
 * a wider drop-down for a WinForms combo box, table cell filling, a check that an entity carries
 * extended data of a given drawing-object kind, stamp storage, and localized text for option
 * values. Stamps pass through three steps: CreateStamp copies a block's contents into a new DWG
 * and appends a record to the catalog read and written by StampXmlDataClass. GetStamps and
 * GetStampById turn catalog records back into BasicNotesClass objects, with file paths resolved
 * next to the catalog file. LoadStampInCurrentSpace then imports that DWG's model space as a block
 * definition named after the file. The string helpers read their wording from
 * MainClass.lang.Props.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Serialization;
using Autodesk.AutoCAD.ApplicationServices.Core;
using Autodesk.AutoCAD.Colors;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.EditorInput;
using Autodesk.AutoCAD.Geometry;
using Autodesk.AutoCAD.GraphicsInterface;
using Autodesk.AutoCAD.Runtime;
using SPDS.NET.Entities;
using SPDS.NET.Helpers;
using SPDS.NET.Language;
using SPDS.NET.Tables;
using System.Windows.Forms;
using System.IO;
using Application = Autodesk.AutoCAD.ApplicationServices.Core.Application;
using Document = Autodesk.AutoCAD.ApplicationServices.Document;
using Polyline = Autodesk.AutoCAD.DatabaseServices.Polyline;
using ObjectTypeEnum = SPDS.NET.Entities.ObjectTypeEnum;

namespace SPDS.NET
{
    /// <summary>
    /// Класс со статическими методами
    /// </summary>
    public static partial class SupportClass
    {
        /// <summary>
        /// Определение угла линии выноски
        /// </summary>
        public static double GetNormal(this Line line, Point3d pnt, OrientationSideEnum side = OrientationSideEnum.Rigth)
        {
            // Takes the closest point on the segment (not its extension), builds a short chord
            // 0.01 before and after it, and turns the chord a quarter turn. Example: a line of
            // length 10 with the point projecting at distance 5 gives a chord from 4.99 to 5.01.
            // The chord is clipped at the ends, so near the start it begins at the point itself,
            // and near the end it stops at the line's end.
            double  par;
            double pointDistance = 0.01;
            int sign = 1;
            if (side == OrientationSideEnum.Left)
            {
                sign = -1;
            }

            // With extend set to false the point is kept on the segment, so the distance below
            // lies between 0 and the line length.
            Point3d last = line.GetClosestPointTo(pnt, false);

            double parBase = line.GetDistAtPoint(last);

            if (parBase >= pointDistance)
            {
                par = parBase - pointDistance;
            }
            else
            {
                par = parBase;
            }

            double par2 = line.Length;

            if (parBase + pointDistance < line.Length)
            {
                par2 = parBase + pointDistance;
            }

            Point3d startPoint = line.GetPointAtDist(par);
            Point3d endPoint = line.GetPointAtDist(par2);

            // The chord is a temporary entity that is never added to a database, so the using
            // block disposes it.
            using (var perpLine = new Line(startPoint, endPoint))
            {
                // The default right side turns the chord +90° (counterclockwise) about its start,
                // and the left side turns it −90°. The returned Line.Angle is in radians in the XY
                // plane.
                var perPMatrix = Matrix3d.Rotation(sign * Math.PI / 2, Vector3d.ZAxis, startPoint);
                perpLine.TransformBy(perPMatrix);
                return perpLine.Angle;
            }
        }

        /// <summary>
        /// Определение цвета фона рисовалки
        /// </summary>
        public static EntityColor GetBackgroundColor(CommonDraw dc)
        {
            // White is the fallback when there is no drawing context, and also while a plot is
            // generated, so plots are always measured against white.
            EntityColor backgroundColor = new EntityColor(255, 255, 255);

            // When dc is null, the null-conditional makes the whole expression null and the
            // fallback is taken.
            if ((dc?.Context.Database) == null || dc.Context.IsPlotGeneration)
            {
                return backgroundColor;
            }

            return GetBackgroundColor(dc.Context.Database);
        }

        /// <summary>
        /// Определение цвета фона для базы
        /// </summary>
        public static EntityColor GetBackgroundColor(Database db)
        {
            var backgroundColor = new EntityColor(255, 255, 255);
            ACAD.AcColorSettings settings;
            // If the current editor colour settings cannot be read, the method returns white.
            if (!ACAD.acedGetCurrentColors(out settings))
            {
                return backgroundColor;
            }

            // With no database the model-space background is used.
            var isModel = true;

            if (db != null)
            {
                // TileMode is true on the Model tab. A maximized viewport on a layout
                // (VPMAXIMIZEDSTATE 1) shows model space, so the model background is used for it
                // too.
                isModel = db.TileMode;
                short tileMode = (short)Application.GetSystemVariable("VPMAXIMIZEDSTATE");
                if (tileMode == 1) isModel = true;
            }

            uint currentColor = isModel ? settings.dwGfxModelBkColor : settings.dwGfxLayoutBkColor;
            // The low byte becomes red, the next byte green and the third byte blue. Example:
            // 0x00332211 gives R=0x11, G=0x22, B=0x33.
            return new EntityColor((byte)(currentColor & 0xFF), (byte)((currentColor >> 8) & 0xFF), (byte)((currentColor >> 16) & 0xFF));
        }

        /// <summary>
        /// Вычисление ширины выпадающего списка
        /// исправление недоработки Microsoft. Функция получает на вход имя объекта ComboBox, обрамленное в скобки (класс Object),
        /// которое мы должны самостоятельно преобразовать в имя класса ComboBox; и ссылку на объект (в нашем случае, это +);
        /// и определяет ширину колонки, основываясь на наиболее длинной из строк, содержащихся в списке; после этого данная ширина присваивается свойству DropDownWidth.
        ///  Источник : http://www.codeguru.com/comment.php/c5511
        /// </summary>
        public static void DropDownWidth(ref object _cb)
        {
            // If the object is not a ComboBox, the cast below fails and the method returns,
            // leaving the argument unchanged.
            var myCombo = new ComboBox();

            //  Переводим класс Object в класс ComboBox. Сделано это переводом через блок Try/Catch так как существует вероятность того,
            //  что в качестве аргумента будет передан объект класса, приводимого к ComboBox.
            try
            {
                myCombo = (ComboBox)_cb;
            }
            catch
            {
                return;

            }

            //   Определяем ширину в пикселах объекта ComboBox для сравнения со значением, возвращаемым объектом Lable.
            //   Lable используется для того, чтобы определить ширину строки в пикселах, которую выводит данный объект.
            int width = myCombo.Width;
            // The width starts at the combo's own width, so the drop-down is never narrower than
            // the box. Example: a 120 px box with items measuring 90 and 150 px gets 150.
            int itemWidth = 0;
            // One label is reused to measure every item through PreferredWidth and is disposed
            // after the loop.
            var label1 = new Label();

            //  В цикле она сравнивает ширину ComboBox и ширину самой длинной строки в списке.
            foreach (object obj in myCombo.Items)
            {
                label1.Text = obj.ToString();
                itemWidth = label1.PreferredWidth;
                if (itemWidth > width)
                {
                    width = itemWidth;
                }
            }

            label1.Dispose();

            //  Присваиваем выпадающему списку значение требуемой ширины.
            myCombo.DropDownWidth = width;

            //  Если список содержит больше 30 значений, то присутствует полоса прокрутки, которая занимает 21 пиксел.
            //  Чтобы не обрезать текст, длина увеличивается на 21 пиксел.
            if (myCombo.Items.Count > 30)
            {
                // Example: 31 items whose widest measures 150 px give a drop-down 171 px wide.
                myCombo.DropDownWidth = myCombo.DropDownWidth + 21;
            }

            // ComboBox is a reference type, so the width change has already reached the caller's
            // control. This line only assigns the same reference back.
            _cb = myCombo;
        }

        /// <summary>
        /// Заполнение ячейки таблицы
        /// </summary>
        public static void SetAutoCadTableValue(ref Table acadtable, int row, int col, string value, double height = -1, double width = -1, CellAlignment alignment = CellAlignment.MiddleCenter)
        {
            // Null is stored as an empty string, so SetValue always receives a string.
            if (value == null)
            {
                value = "";
            }
            acadtable.Cells[row, col].SetValue(value, ParseOption.ParseOptionNone);
            // The text height is fixed at 2.5 drawing units whatever the arguments are.
            acadtable.Cells[row, col].TextHeight = 2.5;
            acadtable.Cells[row, col].Alignment = alignment;

            // The default -1 (or any value up to zero) leaves the size unchanged. A positive value
            // resizes the whole row, or below the whole column, not only this cell.
            if (height > 0)
            {
                acadtable.Rows[row].Height = height;
            }

            if (width > 0)
            {
                acadtable.Columns[col].Width = width;
            }
        }

        /// <summary>
        /// Проверка на выбранный объект
        /// </summary>
        public static bool IsEntityTableObject(Entity ent, ObjectTypeEnum type)
        {
            // Each case casts the entity to the type its kind is stored on (Circle for HoleFilling
            // and PositionalMark, Polyline otherwise) and returns whether XDataClass.XDataRead
            // succeeded. The parsed object is thrown away. The caller must pass an entity of the
            // matching type, because a direct cast to a different type throws
            // InvalidCastException.
            switch (type)
            {
                case ObjectTypeEnum.AllocationRange:
                    AllocationRangeClass argev;
                    return XDataClass.XDataRead((Polyline)ent, out argev);

                case ObjectTypeEnum.AreaMark:
                    AreaMarkerClass amarkerev;
                    return XDataClass.XDataRead((Polyline)ent, out amarkerev); 

                case ObjectTypeEnum.BoundingForm:
                    BoundingFormClass bffev;
                    return XDataClass.XDataRead((Polyline)ent, out bffev); 

                case ObjectTypeEnum.Breaking:
                    BreakClass bev;
                    return XDataClass.XDataRead((Polyline)ent, out bev); 

                case ObjectTypeEnum.ChainLeader:
                    ChainLeaderClass cdev;
                    return XDataClass.XDataRead((Polyline)ent, out cdev); 

                case ObjectTypeEnum.CrestedLeader:
                    CrestedLeaderClass cmev;
                    return XDataClass.XDataRead((Polyline)ent, out cmev); 

                case ObjectTypeEnum.DeadJoin:
                    DeadJointClass djev;
                    return XDataClass.XDataRead((Polyline)ent, out djev); 

                case ObjectTypeEnum.DipMark:
                    DipKeyClass dkev;
                    return XDataClass.XDataRead((Polyline)ent, out dkev);

                case ObjectTypeEnum.EndMarker:
                    EndMarkerClass emev;
                    return XDataClass.XDataRead((Polyline)ent, out emev); 

                case ObjectTypeEnum.Format:
                    FormatClass fev;
                    return XDataClass.XDataRead((Polyline)ent, out fev);

                case ObjectTypeEnum.FragmentMark:
                    FragmentMarkClass fmev;
                    return XDataClass.XDataRead((Polyline)ent, out fmev); 

                case ObjectTypeEnum.HoleFilling:
                    HoleFillingClass hfev;
                    return XDataClass.XDataRead((Circle)ent, out hfev);
                    
                case ObjectTypeEnum.LevelMark:
                    LevelMarkClass levmark;
                    return XDataClass.XDataRead((Polyline)ent, out levmark);
                    
                case ObjectTypeEnum.LevelMarkOnPlan:
                    LevelPlanMarkerClass lmopev;
                    return XDataClass.XDataRead((Polyline)ent, out lmopev);

                case ObjectTypeEnum.LineConstructionMark:
                    ConstructionMarkLineClass cmlev;
                    return XDataClass.XDataRead((Polyline)ent, out cmlev); 

                case ObjectTypeEnum.MultiTextLeader:
                    MultiTextLeaderClass ldrev;
                    return XDataClass.XDataRead((Polyline)ent, out ldrev);
                    
                case ObjectTypeEnum.NodalLeader:
                    NodalLeaderClass nlev;
                    return XDataClass.XDataRead((Polyline)ent, out nlev); 

                case ObjectTypeEnum.NodalSecantLeader:
                    NodalSecantLeaderClass nslev;
                    return XDataClass.XDataRead((Polyline)ent, out nslev);

                case ObjectTypeEnum.NodeMark:
                    NodeMarkClass nmev;
                    return XDataClass.XDataRead((Polyline)ent, out nmev); 

                case ObjectTypeEnum.PositionalLeader:
                    PositionalLeaderClass plev;
                    return XDataClass.XDataRead((Polyline)ent, out plev);
                    
                case ObjectTypeEnum.PositionalMark:
                    PositionalMarkClass pmev;
                    return XDataClass.XDataRead((Circle)ent, out pmev); 

                case ObjectTypeEnum.RevisionMark:
                    RevisionMarkClass remev;
                    return XDataClass.XDataRead((Polyline)ent, out remev); 

                case ObjectTypeEnum.Section:
                    SectionClass sev;
                    return XDataClass.XDataRead((Polyline)ent, out sev); 

                case ObjectTypeEnum.SeparateAxis:
                    AxisLineClass sepev;
                    // Both reads run before the result is combined: axis-line data is looked up by
                    // ObjectId and axis-arc data through the polyline. Either one is enough for
                    // true, and the Polyline cast still happens even when the first read
                    // succeeded.
                    var line = XDataClass.XDataRead(ent.Id, out sepev);
                    AxisArcClass sepev2;
                    var line2 = XDataClass.XDataRead((Polyline)ent, out sepev2);
                    return line || line2;

                case ObjectTypeEnum.View:
                    ViewClass viev;
                    return XDataClass.XDataRead((Polyline)ent, out viev); 

                case ObjectTypeEnum.ViewLabel:
                    ViewLabelClass vlev;
                    return XDataClass.XDataRead((Polyline)ent, out vlev); 

                case ObjectTypeEnum.WeldAssembly:
                    WeldAssemblyClass wpev;
                    return XDataClass.XDataRead((Polyline)ent, out wpev); 

                case ObjectTypeEnum.WeldJoint:
                    WeldJointClass wjev;
                    return XDataClass.XDataRead((Polyline)ent, out wjev); 

                case ObjectTypeEnum.WeldLeg:
                    WeldLegClass wlev;
                    return XDataClass.XDataRead((Polyline)ent, out wlev); 

                default:
                    return false; // нет в списке
            }
        }

        /// <summary>
        /// Определяем доступыне штампа и читаем количество штампов с расположением
        /// </summary>
        /// <returns></returns>
        public static List<BasicNotesClass> GetStamps()
        {
            // If the catalog file is missing, an empty list is returned rather than null.
            var stamps = new List<BasicNotesClass>();

            if (!File.Exists(ConstantClass.FilePathsClass.StampsUser))
            {
                return stamps;
            }

            var collection = StampXmlDataClass.Read();

            foreach (var stamp in collection.Stamps)
            {
                // The catalog keeps only a file name. It is resolved against the catalog's folder,
                // so stamp DWGs have to sit beside the catalog.
                var path = Path.Combine(Path.GetDirectoryName(ConstantClass.FilePathsClass.StampsUser), stamp.File);
                // The stored integers are cast to the enums without a check, so a number outside
                // the enum passes through as is.
                var bn = new BasicNotesClass(stamp.Id, stamp.Category, stamp.Name, path, (SideTypeEnum)stamp.Sidetype,
                    (SidePointTypeEnum)stamp.Sidepoint);
                stamps.Add(bn);
            }

            return stamps;
        }

        /// <summary>
        /// Добавление штампа на лист
        /// </summary>
        public static bool CreateStamp(Database db, BlockReference bref, BasicNotesClass bn)
        {
            // A null catalog is replaced by an empty one, so the first stamp starts a new catalog.
            var collection = StampXmlDataClass.Read() ?? new StampCollectionClass();

            // The ID is formatted with at least two digits: ID 7 gives ACAD_SPDS_TB_07.dwg and ID
            // 123 gives ACAD_SPDS_TB_123.dwg. The name without extension later becomes the block
            // name.
            var path = Path.Combine(Path.GetDirectoryName(ConstantClass.FilePathsClass.StampsUser), $"ACAD_SPDS_TB_{bn.ID:00}.dwg");

            // ВНИМАНИЕ!!! Копирование объектов из чертежа в чертеж нарушает индексацию чертежа!!!

            using (var ids = new ObjectIdCollection())
            {
                // Открываем блок
                using (var tr = db.TransactionManager.StartTransaction())
                {
                    // Collects the IDs of the entities inside the reference's block definition,
                    // not the reference itself.
                    var btr =
                        tr.GetObject(bref.BlockTableRecord, OpenMode.ForRead) as
                            BlockTableRecord;
                    // проходим по всем объектам в блоке и добавляем их в ObjectIdCollection
                    if (btr != null)
                    {
                        foreach (var id in btr.Cast<ObjectId>())
                        {
                            ids.Add(id);
                        }
                    }

                    // Закрываем транзакцию
                    tr.Commit();
                }

                // создаем новый динамичный блок
                using (var nb = new Database(true, true))
                {
                    // new Database(true, true) builds a default drawing with no document. It
                    // receives the copies and is saved as the stamp file.
                    using (var idmap = new IdMapping())
                    {
                        using (var tr = nb.TransactionManager.StartTransaction())
                        {
                            // The clone targets model space, so the stamp DWG holds the block
                            // contents as loose model-space entities. LoadStampInCurrentSpace
                            // reads them back from there. With DuplicateRecordCloning.Ignore,
                            // records that already exist in the target keep their own definitions.
                            var bt = (BlockTable)tr.GetObject(nb.BlockTableId, OpenMode.ForRead);

                            // копируем объекты из динамического блока в новый динамический блок
                            // после этого вызова объект idmap будет содержать список ObjectId новых образованных объектов
                            db.WblockCloneObjects(ids, bt[BlockTableRecord.ModelSpace],
                                idmap, DuplicateRecordCloning.Ignore, false);

                            // сохраняем наш новый динамический блок
                            tr.Commit();
                        }
                    }

                    // The save runs after the transaction has committed, so the cloned entities
                    // are in the file.
                    nb.SaveAs(path, DwgVersion.Newest);
                    // The caller's BasicNotesClass is updated to point at the new file.
                    bn.File = path;

                    nb.CloseInput(true);
                }
            }

            // The record stores only the file name. A record with the same Id is added next to any
            // earlier one, and GetStampById then returns the earlier one.
            collection.Stamps.Add(new StampClass
            {
                Id = bn.ID,
                Category = bn.Category,
                Name = bn.Name,
                Sidetype = (int)bn.Side,
                Sidepoint = (int)bn.Point,
                File = Path.GetFileName(bn.File)
            });

            StampXmlDataClass.Write(collection);

            // True is returned once the file and the catalog are written. Failures on the way
            // surface as exceptions, not as false.
            return true;
        }

        /// <summary>
        /// Загружаем данные по id
        /// </summary>
        public static BasicNotesClass GetStampById(int id)
        {
            // Null is returned when the catalog file is missing or has no record with this id.
            if (!File.Exists(ConstantClass.FilePathsClass.StampsUser))
            {
                return null;
            }

            var collection = StampXmlDataClass.Read();
            var stamp = collection.Stamps.FirstOrDefault(i => i.Id == id);

            if (stamp == null)
            {
                return null;
            }

            // Paths are resolved exactly as in GetStamps.
            var path = Path.Combine(Path.GetDirectoryName(ConstantClass.FilePathsClass.StampsUser), stamp.File);
            var bn = new BasicNotesClass(stamp.Id, stamp.Category, stamp.Name, path, (SideTypeEnum)stamp.Sidetype,
                (SidePointTypeEnum)stamp.Sidepoint);
            return bn;
        }

        /// <summary>
        /// Получаем имя штампа из его пути
        /// </summary>
        public static string GetStampKeyName(BasicNotesClass bn)
        {
            // Example: a file ACAD_SPDS_TB_07.dwg gives the key ACAD_SPDS_TB_07. A null bn or File
            // gives null, since Path.GetFileNameWithoutExtension returns null for null.
            return Path.GetFileNameWithoutExtension(bn?.File);
        }

        /// <summary>
        /// Поиск и загружка блока при отсутствии
        /// </summary>
        public static string LoadStampInCurrentSpace(Document doc, BasicNotesClass bn)
        {
            if (bn == null)
            {
                return null;
            }

            var db = doc.Database;
            var key = GetStampKeyName(bn);
            // A block with this name is reused as it is, so a stamp file changed on disk is not
            // reloaded while the drawing already holds the block.
            var hasblock = HasBlockTable(db, key);

            // Штамп есть в наличии
            if (hasblock)
            {
                return key;
            }

            // Файла штампа нет
            if (!File.Exists(bn.File))
            {
                return null;
            }

            // new Database(false, true) creates an empty database, which ReadDwgFile then fills
            // from the stamp file.
            using (var sourcedb = new Database(false, true))
            {
                // Читаем из файла штампов 
                sourcedb.ReadDwgFile(bn.File, FileShare.Read, true, "");
                // Everything in the stamp file's model space is collected and becomes the contents
                // of the new block.
                using (var ids = new ObjectIdCollection())
                {
                    using (var tr = sourcedb.TransactionManager.StartTransaction())
                    {
                        var bt = (BlockTable)tr.GetObject(sourcedb.BlockTableId, OpenMode.ForRead);
                        var btr = (BlockTableRecord)tr.GetObject(bt[BlockTableRecord.ModelSpace], OpenMode.ForRead);

                        foreach (var objectId in btr.Cast<ObjectId>())
                        {
                            ids.Add(objectId);
                        }

                        tr.Commit();
                    }

                    // The document is locked before its block table is changed.
                    using (doc.LockDocument())
                    {
                        using (var tr = db.TransactionManager.StartTransaction())
                        {
                            var bt = (BlockTable)tr.GetObject(db.BlockTableId, OpenMode.ForRead);

                            // The name is checked again inside the write transaction, so an
                            // existing definition is never added twice.
                            if (!bt.Has(key))
                            {
                                // The new definition keeps the default origin, so the stamp file's
                                // model-space coordinates become the block's coordinates relative
                                // to that origin.
                                var btr = new BlockTableRecord
                                {
                                    Name = key
                                };
                                using (new UpgradeOpen(bt))
                                {
                                    bt.Add(btr);
                                    // The new record is registered with the transaction so that it
                                    // is committed with it.
                                    tr.AddNewlyCreatedDBObject(btr, true);
                                }

                                using (var idmap = new IdMapping())
                                {
                                    // Cloning from the stamp database into btr copies the entities
                                    // across databases, with the new block as their owner.
                                    sourcedb.WblockCloneObjects(ids, btr.ObjectId, idmap,
                                        DuplicateRecordCloning.Ignore, false);
                                }
                            }

                            tr.Commit();
                        }
                    }
                }
            }
            // The key is returned even when the second check found the block already present.
            return key;
        }

        /// <summary>
        /// A read-only lookup of a block name in the block table, committed without changes.
        /// LoadStampInCurrentSpace uses it before doing any file work.
        /// </summary>
        public static bool HasBlockTable(Database db, string key)
        {
            bool res;
            using (var tr = db.TransactionManager.StartTransaction())
            {
                var bt = (BlockTable)tr.GetObject(db.BlockTableId, OpenMode.ForRead);
                res = bt.Has(key);
                tr.Commit();
            }

            return res;
        }

        /// <summary>
        /// Процедура для обозначения булевых значений
        /// </summary>
        public static string BoolToString(bool val)
        {
            // The localized words for false and true come from the current language properties.
            LanguagePropClass lp = MainClass.lang.Props;
            if (!val)
            {
                return lp.False;
            }

            return lp.True;
        }

        /// <summary>
        /// Процедура для обозначения типов стрелок
        /// </summary>
        public static string ArrowTypeToString(ArrowEnum val)
        {
            LanguagePropClass lp = MainClass.lang.Props;
            // Arrow types without a case here, such as values outside the enum, give an empty
            // string.
            switch (val)
            {
                case ArrowEnum.Angle:
                    return lp.Angle;
                case ArrowEnum.Arrow:
                    return lp.Arrow;
                case ArrowEnum.CloseArrow:
                    return lp.ClosedArrow;
                case ArrowEnum.HalfArrow:
                    return lp.HalfArrow;
                case ArrowEnum.None:
                    return lp.No;
                case ArrowEnum.OpenArrow:
                    return lp.OpenArrow;
                case ArrowEnum.Point:
                    return lp.Point;
                case ArrowEnum.Resection:
                    return lp.Resection;
                default:
                    return "";
            }
        }

        /// <summary>
        /// Процедура для обозначения шагов углов поворота линий выносок
        /// </summary>
        public static string AngleStepToString(AngleStepEnum val)
        {
            LanguagePropClass lp = MainClass.lang.Props;
            switch (val)
            {
                case AngleStepEnum.Arbitrary:
                    return lp.Arbitrary;
                case AngleStepEnum.Angle_15:
                    // The numeric steps are returned as plain digits, not localized text, so
                    // StringToLeaderAngleStep can parse them back.
                    return "15";
                case AngleStepEnum.Angle_30:
                    return "30";
                case AngleStepEnum.Angle_45:
                    return "45";
                case AngleStepEnum.Angle_90:
                    return "90";
                default:
                    return "";
            }
        }

        /// <summary>
        /// Reverses AngleStepToString. The localized word for arbitrary is matched ignoring case.
        /// Any other text must parse to 15, 30, 45 or 90. Example: "45" gives Angle_45, while "60"
        /// or text that is not a number gives null.
        /// </summary>
        public static AngleStepEnum? StringToLeaderAngleStep(string val)
        {
            if (string.Equals(AngleStepToString(AngleStepEnum.Arbitrary), val, StringComparison.OrdinalIgnoreCase))
            {
                return AngleStepEnum.Arbitrary;
            }

            int value;
            if (!int.TryParse(val, out value))
            {
                return null;
            }

            switch (value)
            {
                case 15:
                    return AngleStepEnum.Angle_15;
                case 30:
                    return AngleStepEnum.Angle_30;
                case 45:
                    return AngleStepEnum.Angle_45;
                case 90:
                    return AngleStepEnum.Angle_90;
            }

            return null;
        }

        /// <summary>
        /// Процедура для обозначения выравнивания текста
        /// </summary>
        public static string TextAlignmentToString(AlignmentSideEnum val)
        {
            // Values other than center, left and right give an empty string.
            LanguagePropClass lp = MainClass.lang.Props;
            switch (val)
            {
                case AlignmentSideEnum.Center:
                    return lp.Center;
                case AlignmentSideEnum.Left:
                    return lp.Left;
                case AlignmentSideEnum.Rigth:
                    return lp.Right;
                default:
                    return "";
            }
        }

        /// <summary>
        /// Процедура выбора точки
        /// </summary>
        public static void PickPoint(Editor ed, ref Point3d point)
        {
            // The prompt text comes from the axis language section.
            PromptPointOptions pr = new PromptPointOptions(MainClass.lang.Axis.PickPoint);
            PromptPointResult prp = ed.GetPoint(pr);

            // If the user cancels or the prompt fails, the caller's point is left as it was, so
            // its earlier value acts as the default.
            if (prp.Status != PromptStatus.OK)
            {
                return;
            }

            point = prp.Value;
        }

        /// <summary>
        /// Процедура выбора типа линии
        /// </summary>
        public static ObjectId GetLineTypeId(string lineTypeName)
        {
            // Works on the active document. If the type is not found, it is loaded and looked up
            // once more, and if it is still missing ObjectId.Null is returned.
            var doc = Application.DocumentManager.MdiActiveDocument;
            var res = GetLineTypeId(doc, lineTypeName);

            if (res == ObjectId.Null)
            {
                LoadLineType(doc, lineTypeName);
                res = GetLineTypeId(doc, lineTypeName);
            }

            return res;
        }
    }
}
