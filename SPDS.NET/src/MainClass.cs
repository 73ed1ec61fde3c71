/*
 * Defines the plugin's AutoCAD commands and a per-drawing cache of style collections.
 * GetStylesByDoc, SetStylesByDoc and DeleteDocStyles share one dictionary keyed by Document, which
 * fills lazily and is emptied only on explicit removal. Most commands just open a modal dialog.
 * SPDSNET_Lines loads and picks a linetype, then makes it current. SPDSNET_ExportACAD selects
 * every lightweight polyline and circle, reads each one's XData type, and builds plain replacement
 * entities with the matching builder. It appends those to the same owner and erases the original,
 * all in one transaction. Polylines that came from exploded breaking lines are regenerated only
 * after that transaction commits.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Windows.Forms;
using Autodesk.AutoCAD.ApplicationServices;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.EditorInput;
using Autodesk.AutoCAD.Runtime;
using Autodesk.AutoCAD.Windows;
using Autodesk.AutoCAD.Internal;
using SPDS.NET.Entities;
using SPDS.NET.Helpers;
using SPDS.NET.Language;
using SPDS.NET.UI;
using SPDS.NET.Styles;
using static SPDS.NET.ConstantClass;
using Application = Autodesk.AutoCAD.ApplicationServices.Application;

namespace SPDS.NET
{
    /// <summary>
    /// Static holder for command entry points and shared state; AutoCAD calls the public methods
    /// through their CommandMethod attributes, so they take no arguments and return nothing.
    /// </summary>
    public static class MainClass
    {
        /// <summary>
        /// One LanguageClass instance for the whole session; the export command reads its
        /// confirmation text and title from lang.Common.
        /// </summary>
        public static readonly LanguageClass lang = new LanguageClass();      

        /// <summary>
        /// Style collections per open document, keyed by the Document object itself; an entry lives
        /// until DeleteDocStyles removes it or SetStylesByDoc replaces it.
        /// </summary>
        private static Dictionary<Document, StyleCollectionClass> AllStyles = new Dictionary<Document, StyleCollectionClass>();
        
        /// <summary>
        /// Returns the cached collection for a document, creating and storing an empty
        /// StyleCollectionClass on the first request, so repeated calls for the same document
        /// return the same instance.
        /// </summary>
        internal static StyleCollectionClass GetStylesByDoc(Document doc = null)
        {
            // A null argument means the active document; an open document is needed here, because
            // a null dictionary key makes TryGetValue throw ArgumentNullException.
            if (doc == null) doc = Application.DocumentManager.MdiActiveDocument;
            StyleCollectionClass styles;
            // Lookup and insertion are split so that the new collection is both stored and
            // returned; later edits to it are seen by every caller.
            if (!AllStyles.TryGetValue(doc, out styles))
            {
                styles = new StyleCollectionClass();
                AllStyles.Add(doc, styles);
            }
            return styles;
        }

        /// <summary>
        /// Stores a collection for a document, adding a new entry or overwriting an existing one;
        /// the indexer is used so a second call for the same document does not throw as Add would.
        /// </summary>
        internal static void SetStylesByDoc(Document doc, StyleCollectionClass styles)
        {
            AllStyles[doc] = styles;
        }

        /// <summary>
        /// Drops the document's cached collection; removing a document that has no entry does
        /// nothing, and a later GetStylesByDoc call for it starts again from an empty collection.
        /// </summary>
        internal static void DeleteDocStyles(Document doc)
        {
            AllStyles.Remove(doc);
        }

        // запуск диалога поиска уже размещенныех объектов
        // (компоновочная схема, вид, разрез, линия связи, байонетка и тд.)
        [CommandMethod("TELRAREX", "SPDSNET_Find", null, CommandFlags.UsePickSet | CommandFlags.Redraw, null, "SPDSExtension.chm", "Html\\Find")]
        public static void SPDSNET_Find()
        {
            // The dialog is disposed as soon as the modal call returns, whether the user confirmed
            // or cancelled.
            using (FindSpdsDialog dlg = new FindSpdsDialog())
            {
                Application.ShowModalDialog(dlg);
            }
        }

        // запуск диалога выделения уже размещенныех объектов
        // (компоновочная схема, вид, разрез, линия связи, байонетка и тд.)
        [CommandMethod("TELRAREX", "SPDSNET_Select", null, CommandFlags.UsePickSet | CommandFlags.Redraw, null, "SPDSExtension.chm", "Select")]
        public static void SPDSNET_Select()
        {
            // Same pattern as the find command: modal dialog, disposed on close.
            using (SelectSpdsDialog dlg = new SelectSpdsDialog())
            {
                Application.ShowModalDialog(dlg);
            }
        }

        // запуск диалога выбора линии
        [CommandMethod("TELRAREX", "SPDSNET_Lines", null, CommandFlags.Modal, null, "SPDSExtension.chm", "page_59")]
        public static void SPDSNET_Lines()
        {
            // Works on the active document; the command is registered as Modal, so it runs in that
            // document's context.
            Document doc = Application.DocumentManager.MdiActiveDocument;
            Database db = doc.Database;

            // Path of the linetype definition file that both load attempts below read from.
            string strFilePath = FilePathsClass.LineTypeFile;
            // "*" does two jobs: it is the wildcard that loads every linetype from the file, and
            // it stays as the marker for "nothing chosen" unless the dialog returns OK.
            string strLtype = "*"; // symbol for select all lines


            // This first transaction is only used to resolve the chosen linetype's name and is
            // aborted, not committed.
            using (Transaction transact = doc.TransactionManager.StartTransaction())
            {
                // upload lines from file, in case first time call of this function
                try 
                {
                    // Any load failure is swallowed, so the dialog still opens and lists whatever
                    // linetypes the drawing already has.
                    db.LoadLineTypeFile(strLtype, strFilePath);
                }
                catch (System.Exception) {}  
    
                // Hiding the ByBlock and ByLayer entries means an OK result always names a real
                // linetype record.
                LinetypeDialog lineDlg = new LinetypeDialog 
                {
                    IncludeByBlockByLayer = false
                };

                // On Cancel or close, strLtype keeps "*" and the check after the transaction ends
                // the command.
                if (lineDlg.ShowDialog()== DialogResult.OK)
                {
                    // The dialog returns an ObjectId, so the record is opened here to read its
                    // name, which the second transaction matches against.
                    strLtype = ((LinetypeTableRecord) transact.GetObject(lineDlg.Linetype, OpenMode.ForRead)).Name;
                }
               
                // Aborting leaves the database as the read found it; only the name string survives
                // the transaction.
                transact.Abort();
            }

            // Still "*" means the dialog was cancelled, so the current linetype is left unchanged.
            if (strLtype.Equals("*")) return;        

            // открывает таблицу линий и выбирает нужный профиль
            using (Transaction transact = doc.TransactionManager.StartTransaction())
            {
                // получим линию
                LinetypeTable lineTable = (LinetypeTable) transact.GetObject(db.LinetypeTableId, OpenMode.ForRead, false, true);
                // If the chosen name is not in the table, only that one linetype is loaded from
                // the same file; a failed load is ignored and the search below then finds no
                // match.
                if (!lineTable.Has(strLtype))
                {
                    try
                    {
                        db.LoadLineTypeFile(strLtype, strFilePath);
                    }
                    catch (System.Exception) 
                    {
                    }
                }

                // call linetype table
                LinetypeTableRecord line;
                // Walks every record and compares names; erased records are skipped because
                // openErased is false, and a record on a locked layer still opens because of the
                // last argument.
                foreach(ObjectId id in lineTable)
                {
                    // The as-cast gives null for anything that is not a LinetypeTableRecord, and
                    // the null check below skips it.
                    line = transact.GetObject(id, OpenMode.ForRead, false, true) as LinetypeTableRecord;

                    // if match found
                    if (line != null && strLtype.Equals(line.Name))
                    {
                        // Making the linetype current affects entities drawn after the command,
                        // not existing ones; the loop stops at the first name match.
                        db.Celtype = id;
                        break;
                    }
                
                }

                // Committed so the loaded linetype and the new current linetype stay in the
                // drawing.
                transact.Commit();
            }
        }

        // сменить стиль
        [CommandMethod("TELRAREX", "SPDSNET_StyleEditor", null, CommandFlags.Modal, null, "SPDSExtension.chm", "Html\\StylesSystem")] 
        public static void SPDSNET_StyleEditor()
        {
            // The editor is kept so the drawing can be regenerated after the dialog closes.
            Document doc = Application.DocumentManager.MdiActiveDocument;
            Database db = doc.Database;
            Editor ed = doc.Editor;

            // create dim styles 
            // нужно для того, чтобы в новый чертеж загружались наши стили размеров в автокаде
            SupportClass.CreateDimStyles(doc);

            // Set only when the dialog returns OK; it decides whether the costly Regen runs.
            bool changed = false;
            // The transaction is handed to the dialog, so its edits to the drawing happen inside
            // it.
            using (Transaction transact = doc.TransactionManager.StartTransaction())
            {
                // запуск диалога выбора стиля графика (установа текущего стиля в файле совершается при нажатии кнопки "сохранить" 
                using (StyleManagerDialog dlg = new StyleManagerDialog(doc , transact, null))
                {
                    // ShowModalDialog is AutoCAD's modal host for a WinForms dialog; only
                    // DialogResult.OK counts as a change.
                    if (Application.ShowModalDialog(dlg) == DialogResult.OK)
                    {
                        changed = true;
                    }
                }
                // Committed whatever the dialog returned, so any edits the dialog made through
                // this transaction are kept even when it was not closed with OK.
                transact.Commit();
            }

            // для обновления текущего файла без дополнительных действий,
            // происходит вызов функции Regen
            if (changed)
            {
                // обновляем лишь в том случае, если стиль был сменен
                // т.к. если нажать CANSEL или закрыть окно , то никакие обновления не нужны
                ed.Regen();
            }
            
        }



        /// <summary>
        /// Turns every object this plugin recognises by its XData into ordinary entities and erases
        /// the originals; the result has no plugin data left, hence the confirmation prompt first.
        /// </summary>
        [CommandMethod("TELRAREX", "SPDSNET_ExportACAD", null, CommandFlags.Modal, null, "SPDSExtension.chm", "EA")]
        public static void SPDSNET_ExportACAD()
        {
            // Plain WinForms message box with Yes/No; text and caption come from the shared
            // language object.
            DialogResult rr = MessageBox.Show(
                lang.Common.ExportAcadMsg,
                lang.Common.ExportAcadTitle,
                MessageBoxButtons.YesNo,
                MessageBoxIcon.Question);

            // Any answer other than Yes, including closing the box, leaves the drawing untouched.
            if (rr != DialogResult.Yes) return;

            Document doc = Application.DocumentManager.MdiActiveDocument;
            Database db = doc.Database;
            Editor ed = doc.Editor;

            // Kus is computed once and passed to every builder below except WeldLegBuilder, so all
            // replacement geometry uses the same scale factor.
            double Kus = DatabaseHelper.GetConversionFactor();

            // Collects ObjectIds of polylines produced by exploding breaking lines; they are
            // regenerated only after the transaction commits and the lock is released.
            List<ObjectId> ListEntities = new List<ObjectId>();
            
            // The document is locked for the whole conversion because entities are added and
            // erased across model and paper space.
            using (doc.LockDocument(DocumentLockMode.ProtectedAutoWrite,null,null,false))
            {
                // One transaction covers every conversion, so they are committed together, and an
                // exception before Commit discards them all.
                using (OpenCloseTransaction transact = db.TransactionManager.StartOpenCloseTransaction())
                {
                    // Only lightweight polylines and circles are selected, because every handled
                    // object is cast to Polyline or Circle below; other entity types are never
                    // looked at.
                    List<TypedValue> vals = new List<TypedValue>()
                    {
                        new TypedValue((int)DxfCode.Operator, "<OR"),
                        new TypedValue((int)DxfCode.Start, "LWPOLYLINE"),
                        new TypedValue((int)DxfCode.Start, "CIRCLE"),
                        new TypedValue((int)DxfCode.Operator, "OR>")
                    };

                    // The OR group lets either entity type through; Start is the DXF group code
                    // for entity type.
                    SelectionFilter filter = new SelectionFilter(vals.ToArray());

                    // SelectAll runs without user input; when nothing matches, the status is not
                    // OK and the whole loop is skipped.
                    PromptSelectionResult kk = ed.SelectAll(filter);
                    if (kk.Status == PromptStatus.OK)
                    {
                        // The ids are copied out so the selection set can be disposed later while
                        // the loop still uses them.
                        ObjectId[] ids = kk.Value.GetObjectIds();

                        //запоминает состояниее переменной TILEMODE
                        short tileModel = (short) Application.GetSystemVariable("TILEMODE");

                        // Model space is looked up once so each entity's owner can be compared
                        // with it.
                        BlockTable blkTable = transact.GetObject(db.BlockTableId, OpenMode.ForRead) as BlockTable;
                        BlockTableRecord ModelSpace = transact.GetObject(blkTable[BlockTableRecord.ModelSpace], OpenMode.ForRead) as BlockTableRecord;

                        foreach (ObjectId id in ids)
                        {
                            // Opened read-only with erased objects excluded; an object on a locked
                            // layer still opens.
                            Entity en = transact.GetObject(id, OpenMode.ForRead, false, true) as Entity;
                            // Entities without a known type in their XData get None and are left
                            // as plain polylines or circles.
                            XDataTypeEnum type = XDataClass.GetXDataType(en);
                            if (type == XDataTypeEnum.None) continue;

                            // if not in current space switch to it
                            if (en.BlockId != db.CurrentSpaceId)
                            {
                                // An entity owned by model space makes the editor switch to model
                                // space; any other owner is treated as a layout.
                                if (en.BlockId == ModelSpace.Id)
                                {
                                    // switch to ModelSpace
                                    ed.SwitchToModelSpace();
                                }
                                else
                                {
                                    // The current TILEMODE is read again here because earlier
                                    // iterations may already have changed it.
                                    short tileModella = (short) Application.GetSystemVariable("TILEMODE");

                                    // TILEMODE 1 means the Model tab is active, so setting it to 0
                                    // brings up a layout.
                                    if (tileModella == 1)
                                    {
                                        // change mode
                                        Application.SetSystemVariable("TILEMODE", 0);
                                    }
                                    else
                                    {
                                        // When a layout is active, CVPORT 1 is the paper-space
                                        // viewport and any other value is a floating model
                                        // viewport; from a floating viewport the editor returns to
                                        // paper space.
                                        if ((short) Application.GetSystemVariable("CVPORT") != 1)
                                        {
                                            ed.SwitchToPaperSpace();
                                        }
                                        else
                                        {
                                            // When already in paper space, a switch to model space
                                            // is tried, and if that throws, TILEMODE is set to 1
                                            // instead. For example, TILEMODE 0 and CVPORT 1 lead
                                            // to SwitchToModelSpace, or to the Model tab if that
                                            // call fails.
                                            try
                                            {
                                                ed.SwitchToModelSpace();
                                            }
                                            catch
                                            {
                                                Application.SetSystemVariable("TILEMODE", 1);
                                            }
                                        }
                                    }
                                }
                            }


                            // open item
                            BlockTableRecord btrobj = (BlockTableRecord) transact.GetObject(en.BlockId, OpenMode.ForRead, false, true);
                            // make it writable 
                            btrobj.UpgradeOpen();

                            // The type is one value, so of all the switch blocks and if checks
                            // that follow, at most one branch runs per entity. Each branch follows
                            // the same steps: read the XData into its data object, build
                            // replacement entities from the entity's geometry with Kus, append
                            // them to the same owner, then erase the source. If the XData read
                            // fails, the entity is left as it is.
                            switch (type)
                            {
                                case XDataTypeEnum.AxisLine:
                                    // read entity date
                                    AxisLineClass axisLine;
                                    // XDataRead returns false when the entity's XData cannot be
                                    // read into this class, and then nothing is added or erased.
                                    if (XDataClass.XDataRead(en.Id, out axisLine))
                                    {
                                        AxisLineBuilder axisLineBuilder = new AxisLineBuilder(axisLine, Kus);
                                        // New entities go into btrobj, the owner of the source
                                        // entity, so they stay in the same model or layout space.
                                        BaseTransformOverrule.AppendEntities(transact, btrobj, axisLineBuilder.GetEntities((Polyline) en));
                                        // The source was opened read-only, so it is opened for
                                        // write only for the erase; the using block ends that
                                        // write open straight after.
                                        using (new UpgradeOpen(en))
                                        {
                                            en.Erase();
                                        }
                                    }
                                    // The builder casts straight to Polyline; the XData type is
                                    // relied on to match the geometry.
                                    break;
                                case XDataTypeEnum.AxisArc:
                                    AxisArcClass axisArc;
                                    if (XDataClass.XDataRead(en.Id, out axisArc))
                                    {
                                        AxisArcBuilder axisArcBuilder = new AxisArcBuilder(axisArc, Kus);
                                        BaseTransformOverrule.AppendEntities(transact, btrobj, axisArcBuilder.GetEntities((Polyline) en));
                                        using (new UpgradeOpen(en))
                                        {
                                            en.Erase();
                                        }
                                    }
                                    break;
                                case XDataTypeEnum.AxisLineGrid:
                                    AxisLineGridClass axisLineGrid;
                                    if (XDataClass.XDataRead(en.Id, out axisLineGrid))
                                    {
                                        AxisLineGridBuilder axisLineGridBuilder = new AxisLineGridBuilder(axisLineGrid, Kus);
                                        BaseTransformOverrule.AppendEntities(transact, btrobj, axisLineGridBuilder.GetEntities((Polyline) en));
                                        using (new UpgradeOpen(en))
                                        {
                                            en.Erase();
                                        }
                                    }
                                    break;
                                case XDataTypeEnum.AxisArcGrid:
                                    AxisArcGridClass axisArcGrid;
                                    if (XDataClass.XDataRead(en.Id, out axisArcGrid))
                                    {
                                        AxisArcGridBuilder axisArcGridBuilder = new AxisArcGridBuilder(axisArcGrid, Kus);
                                        BaseTransformOverrule.AppendEntities(transact, btrobj, axisArcGridBuilder.GetEntities((Polyline) en));
                                        using (new UpgradeOpen(en))
                                        {
                                            en.Erase();
                                        }
                                    }
                                    break;
                            }

                            // The leader types use the same read, build, append and erase steps;
                            // each builder gets the entity as a Polyline.
                            switch (type)
                            {
                                case XDataTypeEnum.PositionalLeader:
                                    PositionalLeaderClass posLead;
                                    if (XDataClass.XDataRead(en.Id, out posLead))
                                    {
                                        PositionalLeaderBuilder PosLead = new PositionalLeaderBuilder(posLead, Kus);
                                        BaseTransformOverrule.AppendEntities(transact, btrobj, PosLead.GetEntities((Polyline) en));
                                        using (new UpgradeOpen(en))
                                        {
                                            en.Erase();
                                        }
                                    }
                                    break;
                                case XDataTypeEnum.MultiTextLeader:
                                    MultiTextLeaderClass m_leader;
                                    if (XDataClass.XDataRead(en.Id, out m_leader))
                                    {
                                        MultiTextLeaderBuilder MltLead = new MultiTextLeaderBuilder(m_leader, Kus);
                                        BaseTransformOverrule.AppendEntities(transact, btrobj, MltLead.GetEntities((Polyline) en));
                                        using (new UpgradeOpen(en))
                                        {
                                            en.Erase();
                                        }
                                    }
                                    break;
                                case XDataTypeEnum.ConstructionLine:
                                    ConstructionMarkLineClass construline;
                                    if (XDataClass.XDataRead(en.Id, out construline))
                                    {
                                        ConstructionMarkLineBuilder consLead = new ConstructionMarkLineBuilder(construline, Kus);
                                        BaseTransformOverrule.AppendEntities(transact, btrobj, consLead.GetEntities((Polyline) en));
                                        using (new UpgradeOpen(en))
                                        {
                                            en.Erase();
                                        }
                                    }
                                    break;
                                case XDataTypeEnum.NodalLeader:
                                    NodalLeaderClass leanodal;
                                    if (XDataClass.XDataRead(en.Id, out leanodal))
                                    {
                                        NodalLeaderBuilder NodLeader = new NodalLeaderBuilder(leanodal, Kus);
                                        BaseTransformOverrule.AppendEntities(transact, btrobj, NodLeader.GetEntities((Polyline) en));
                                        using (new UpgradeOpen(en))
                                        {
                                            en.Erase();
                                        }
                                    }
                                    break;
                                case XDataTypeEnum.CrestedLeader:
                                    CrestedLeaderClass crestedLeader;
                                    if (XDataClass.XDataRead(en.Id, out crestedLeader))
                                    {
                                        CrestedLeaderBuilder crestedBuilder = new CrestedLeaderBuilder(crestedLeader, Kus);
                                        BaseTransformOverrule.AppendEntities(transact, btrobj, crestedBuilder.GetEntities((Polyline) en));
                                        using (new UpgradeOpen(en))
                                        {
                                            en.Erase();
                                        }
                                    }
                                    break;
                                case XDataTypeEnum.ChainLeader:
                                    ChainLeaderClass chlead;
                                    if (XDataClass.XDataRead(en.Id, out chlead))
                                    {
                                        ChainLeaderBuilder ChLead = new ChainLeaderBuilder(chlead, Kus);
                                        BaseTransformOverrule.AppendEntities(transact, btrobj, ChLead.GetEntities((Polyline) en));
                                        using (new UpgradeOpen(en))
                                        {
                                            en.Erase();
                                        }
                                    }
                                    break;
                                case XDataTypeEnum.NodalSecantLeader:
                                    NodalSecantLeaderClass secant;
                                    if (XDataClass.XDataRead(en.Id, out secant))
                                    {
                                        NodalSecantLeaderBuilder Secant = new NodalSecantLeaderBuilder(secant, Kus);
                                        BaseTransformOverrule.AppendEntities(transact, btrobj, Secant.GetEntities((Polyline) en));
                                        using (new UpgradeOpen(en))
                                        {
                                            en.Erase();
                                        }
                                    }
                                    break;
                            }

                            // The level marks also read their geometry from a Polyline.
                            switch (type)
                            {
                                case XDataTypeEnum.LevelMark:
                                    LevelMarkClass levelMark;
                                    if (XDataClass.XDataRead(en.Id, out levelMark))
                                    {
                                        LevelMarkBuilder levelMarkBuilder = new LevelMarkBuilder(levelMark, Kus);
                                        BaseTransformOverrule.AppendEntities(transact, btrobj, levelMarkBuilder.GetEntities((Polyline) en));
                                        using (new UpgradeOpen(en))
                                        {
                                            en.Erase();
                                        }
                                    }
                                    break;
                                case XDataTypeEnum.LevelPlanMark:
                                    LevelPlanMarkerClass levelPlanMark;
                                    if (XDataClass.XDataRead(en.Id, out levelPlanMark))
                                    {
                                        LevelPlanMarkerBuilder levelPlanMarkBuilder = new LevelPlanMarkerBuilder(levelPlanMark, Kus);
                                        BaseTransformOverrule.AppendEntities(transact, btrobj, levelPlanMarkBuilder.GetEntities((Polyline) en));
                                        using (new UpgradeOpen(en))
                                        {
                                            en.Erase();
                                        }
                                    }
                                    break;
                            }

                            // Most marks here are polyline based, but HoleFilling and
                            // PositionalMark cast the entity to Circle, which is why CIRCLE is
                            // part of the selection filter.
                            switch (type)
                            {
                                case XDataTypeEnum.NodeMark:
                                    NodeMarkClass nodeMark;
                                    if (XDataClass.XDataRead(en.Id, out nodeMark))
                                    {
                                        NodeMarkBuilder nodeMarkBuilder = new NodeMarkBuilder(nodeMark, Kus);
                                        BaseTransformOverrule.AppendEntities(transact, btrobj, nodeMarkBuilder.GetEntities((Polyline) en)); 
                                        using (new UpgradeOpen(en))
                                        {
                                            en.Erase();
                                        }
                                    }
                                    break;
                                case XDataTypeEnum.DipKey:
                                    DipKeyClass dipkey;
                                    if (XDataClass.XDataRead(en.Id, out dipkey))
                                    {
                                        DipKeyBuilder dipkeyBuilder = new DipKeyBuilder(dipkey, Kus);
                                        BaseTransformOverrule.AppendEntities(transact, btrobj, dipkeyBuilder.GetEntities((Polyline) en)); 
                                        using (new UpgradeOpen(en))
                                        {
                                            en.Erase();
                                        }
                                    }
                                    break;
                                case XDataTypeEnum.HoleFilling:
                                    HoleFillingClass holeFilling;
                                    if (XDataClass.XDataRead(en.Id, out holeFilling))
                                    {
                                        HoleFillingBuilder holeFillingBuilder = new HoleFillingBuilder(holeFilling, Kus);
                                        // Casts to Circle; a HoleFilling type stored on a polyline
                                        // would make this cast throw.
                                        BaseTransformOverrule.AppendEntities(transact, btrobj, holeFillingBuilder.GetEntities((Circle) en)); //схема отверстий и все его составляющие
                                        using (new UpgradeOpen(en))
                                        {
                                            en.Erase();
                                        }
                                    }
                                    break;
                                case XDataTypeEnum.FragmentMark:
                                    FragmentMarkClass fragmentMark;
                                    if (XDataClass.XDataRead(en.Id, out fragmentMark))
                                    {
                                        FragmentMarkBuilder fragmentMarkBuilder = new FragmentMarkBuilder(fragmentMark, Kus);
                                        BaseTransformOverrule.AppendEntities(transact, btrobj, fragmentMarkBuilder.GetEntities((Polyline) en)); 
                                        using (new UpgradeOpen(en))
                                        {
                                            en.Erase();
                                        }
                                    }
                                    break;
                                case XDataTypeEnum.AreaMark:
                                    AreaMarkerClass areaMark;
                                    if (XDataClass.XDataRead(en.Id, out areaMark))
                                    {
                                        AreaMarkerBuilder areaMarkBuilder = new AreaMarkerBuilder(areaMark, Kus);
                                        BaseTransformOverrule.AppendEntities(transact, btrobj, areaMarkBuilder.GetEntities((Polyline) en));
                                        using (new UpgradeOpen(en))
                                        {
                                            en.Erase();
                                        }
                                    }
                                    break;
                                case XDataTypeEnum.PositionalMark:
                                    PositionalMarkClass posMark;
                                    if (XDataClass.XDataRead(en.Id, out posMark))
                                    {
                                        PositionalMarkBuilder posMarkBuilder = new PositionalMarkBuilder(posMark, Kus);
                                        // Also circle based, like HoleFilling.
                                        BaseTransformOverrule.AppendEntities(transact, btrobj, posMarkBuilder.GetEntities((Circle) en)); //позиционная маркировка и все его составляющие
                                        using (new UpgradeOpen(en))
                                        {
                                            en.Erase();
                                        }
                                    }
                                    break;
                                case XDataTypeEnum.AllocationRange:
                                    AllocationRangeClass allRange;
                                    if (XDataClass.XDataRead(en.Id, out allRange))
                                    {
                                        AllocationRangeBuilder allRangeBuilder = new AllocationRangeBuilder(allRange, Kus);
                                        BaseTransformOverrule.AppendEntities(transact, btrobj, allRangeBuilder.GetEntities((Polyline) en));
                                        using (new UpgradeOpen(en))
                                        {
                                            en.Erase();
                                        }
                                    }
                                    break;
                                case XDataTypeEnum.RevisionMark:
                                    RevisionMarkClass revMark;
                                    if (XDataClass.XDataRead(en.Id, out revMark))
                                    {
                                        RevisionMarkBuilder revMarkBuilder = new RevisionMarkBuilder(revMark, Kus);
                                        BaseTransformOverrule.AppendEntities(transact, btrobj, revMarkBuilder.GetEntities((Polyline) en)); //ревизионная метка и все его составляющие
                                        using (new UpgradeOpen(en))
                                        {
                                            en.Erase();
                                        }
                                    }
                                    break;
                                case XDataTypeEnum.EndMarker:
                                    EndMarkerClass endMarker;
                                    if (XDataClass.XDataRead(en.Id, out endMarker))
                                    {
                                        EndMarkerBuilder endMarkBuilder = new EndMarkerBuilder(endMarker, Kus);
                                        BaseTransformOverrule.AppendEntities(transact, btrobj, endMarkBuilder.GetEntities((Polyline) en));
                                        using (new UpgradeOpen(en))
                                        {
                                            en.Erase();
                                        }
                                    }

                                    break;

                                case XDataTypeEnum.DeadJoint:
                                    DeadJointClass deadjointmark;
                                    if (XDataClass.XDataRead(en.Id, out deadjointmark))
                                    {
                                        DeadJointBuilder deaJointBuilder = new DeadJointBuilder(deadjointmark, Kus);
                                        BaseTransformOverrule.AppendEntities(transact, btrobj, deaJointBuilder.GetEntities((Polyline) en));
                                        using (new UpgradeOpen(en))
                                        {
                                            en.Erase();
                                        }
                                    }
                                    break;
                            }

                            // Section, view and view label marks are converted from their Polyline
                            // geometry in the same way.
                            switch (type)
                            {
                                case XDataTypeEnum.Section:
                                    SectionClass SecMark;
                                    if (XDataClass.XDataRead(en.Id, out SecMark))
                                    {
                                        SectionBuilder SecB = new SectionBuilder(SecMark, Kus);
                                        BaseTransformOverrule.AppendEntities(transact, btrobj, SecB.GetEntities((Polyline) en));
                                        using (new UpgradeOpen(en))
                                        {
                                            en.Erase();
                                        }
                                    }
                                    break;
                                case XDataTypeEnum.View:
                                    ViewClass View;
                                    if (XDataClass.XDataRead(en.Id, out View))
                                    {
                                        ViewBuilder Vb = new ViewBuilder(View, Kus);
                                        BaseTransformOverrule.AppendEntities(transact, btrobj, Vb.GetEntities((Polyline) en));
                                        using (new UpgradeOpen(en))
                                        {
                                            en.Erase();
                                        }
                                    }
                                    break;
                                case XDataTypeEnum.ViewLabel:
                                    ViewLabelClass viewLabel;
                                    if (XDataClass.XDataRead(en.Id, out viewLabel))
                                    {
                                        ViewLabelBuilder Lb = new ViewLabelBuilder(viewLabel, Kus);
                                        BaseTransformOverrule.AppendEntities(transact, btrobj, Lb.GetEntities((Polyline) en));
                                        using (new UpgradeOpen(en))
                                        {
                                            en.Erase();
                                        }
                                    }
                                    break;
                            }

                            // Handled with a plain if instead of a switch; the branch steps are
                            // the same as in the switches.
                            if (type == XDataTypeEnum.BoundingForm)
                            {
                                BoundingFormClass Form;
                                if (XDataClass.XDataRead(en.Id, out Form))
                                {
                                    BoundingFormBuilder Fm = new BoundingFormBuilder(Form, Kus);
                                    BaseTransformOverrule.AppendEntities(transact, btrobj, Fm.GetEntities((Polyline) en));
                                    using (new UpgradeOpen(en))
                                    {
                                        en.Erase();
                                    }
                                }
                            }

                            // Same steps for the format frame, with its own data class and
                            // builder.
                            if (type == XDataTypeEnum.Format)
                            {
                                FormatClass Format;
                                if (XDataClass.XDataRead(en.Id, out Format))
                                {
                                    FormatBuilder Fm = new FormatBuilder(Format, Kus);
                                    BaseTransformOverrule.AppendEntities(transact, btrobj, Fm.GetEntities((Polyline) en));
                                    using (new UpgradeOpen(en))
                                    {
                                        en.Erase();
                                    }
                                }
                            }
                            // The welding types share the pattern, but not the builder arguments.
                            switch (type)
                            {
                                case XDataTypeEnum.WeldJoint:
                                    WeldJointClass weldJoint;
                                    if (XDataClass.XDataRead(en.Id, out weldJoint))
                                    {
                                        WeldJointBuilder wJb = new WeldJointBuilder(weldJoint, Kus);
                                        BaseTransformOverrule.AppendEntities(transact, btrobj, wJb.GetEntities((Polyline) en));
                                        using (new UpgradeOpen(en))
                                        {
                                            en.Erase();
                                        }
                                    }
                                    break;
                                case XDataTypeEnum.WeldLeg:
                                    WeldLegClass weldLeg;
                                    if (XDataClass.XDataRead(en.Id, out weldLeg))
                                    {
                                        // WeldLegBuilder is built from the data alone, without
                                        // Kus, unlike every other builder here.
                                        WeldLegBuilder wLb = new WeldLegBuilder(weldLeg);
                                        BaseTransformOverrule.AppendEntities(transact, btrobj, wLb.GetEntities((Polyline) en));
                                        using (new UpgradeOpen(en))
                                        {
                                            en.Erase();
                                        }
                                    }
                                    break;
                                case XDataTypeEnum.WeldAssembly:
                                    WeldAssemblyClass weldAss;
                                    if (XDataClass.XDataRead(en.Id, out weldAss))
                                    {
                                        WeldAssemblyBuilder wAsB = new WeldAssemblyBuilder(weldAss, Kus);
                                        BaseTransformOverrule.AppendEntities(transact, btrobj, wAsB.GetEntities((Polyline) en));
                                        using (new UpgradeOpen(en))
                                        {
                                            en.Erase();
                                        }
                                    }

                                    break;
                            }

                            // Breaking lines are not rebuilt from XData. They are exploded through
                            // the shared BreakTransformOverrule, which fills dbObjColl with the
                            // pieces.
                            if (type == XDataTypeEnum.Breaking)
                            {
                                DBObjectCollection dbObjColl = new DBObjectCollection();
                                (BreakTransformOverrule.Instance).Explode(en, dbObjColl);
                                // The exploded pieces are added to the same owner before the
                                // original is erased.
                                BaseTransformOverrule.AppendEntities(transact, btrobj, dbObjColl.Cast<Entity>());
                                using (new UpgradeOpen(en))
                                {
                                    en.Erase();
                                }
                                // The polylines get their ObjectIds once appended, so their ids
                                // are read only after AppendEntities and stored for the
                                // regeneration pass.
                                foreach (object obj in dbObjColl)
                                {
                                    Polyline breakPoly = obj as Polyline;
                                    if (breakPoly != null)
                                    {
                                        ListEntities.Add(breakPoly.ObjectId);
                                    }
                                }
                            }

                            // downgrade open
                            btrobj.DowngradeOpen();
                        }

                        // restore TILEMODE if it was changed
                        if (tileModel != (short) Application.GetSystemVariable("TILEMODE"))
                        {
                            // TILEMODE is put back only if the space switching changed it,
                            // returning the user to the tab they started on.
                            Application.SetSystemVariable("TILEMODE", tileModel);
                        }
                    }

                    // Value is null when SelectAll found nothing, hence the null-conditional
                    // dispose.
                    kk.Value?.Dispose();



                    // A single commit applies every append and erase made above.
                    transact.Commit();
                }
            }

            // Runs after the commit and after the lock is released, so each id refers to an entity
            // already stored in the database.
            foreach (ObjectId lsid in ListEntities)
            {
                Utils.RegenEntity(lsid); // перерисовка байонетки (восстановить текст)
            }
        }

        //запуск диалога о программе
        [CommandMethod("TELRAREX", "SPDSNET_About", null, CommandFlags.Modal, null, "SPDSExtension.chm", "Main")] 
        public static void SPDSNET_About()
        {
            // Modal about box; the call blocks until the user closes it.
            AboutDialog ab = new AboutDialog();
            Application.ShowModalDialog(ab);
        }

        //запуск помощи
        [CommandMethod("TELRAREX", "sibHelp", null, CommandFlags.Modal, null, "SPDSExtension.chm", "Main")] 
        public static void ShowHelp()
        {
            // Topic page opened inside the compiled help file.
            string hlpId = "Main.htm";

            try
            {
                // No parent window is passed; the file name comes from
                // SupportClass.GetHelpFileName.
                Help.ShowHelp(null, SupportClass.GetHelpFileName(), HelpNavigator.Topic, hlpId);
            }
            catch
            {
                // Any failure to open help is only written to the trace output, so the command
                // never throws to AutoCAD.
                Trace.WriteLine("Error during help invocation\n");
            }
        }
    }
}
