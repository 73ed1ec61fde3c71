/*
 * Registers AutoCAD commands that add content to the current space of the active drawing: a sheet
 * frame with stamp blocks, a table cloned from a template drawing, a table built from a dialog, a
 * table recognized from selected lines and text, and a technical-note MText. A further command
 * only opens an editor dialog. The insert commands share one pattern: collect input through a
 * modal dialog or point prompt, lock the document, open an open-close transaction on the current
 * space, build entities in UCS terms, move them by the current UCS and commit. The frame command
 * also writes the stamp handles into the frame's extended data, so the frame knows which block
 * references belong to it.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.IO;
using System.Windows.Forms;

using Autodesk.AutoCAD.Runtime;
using Autodesk.AutoCAD.ApplicationServices;
using Autodesk.AutoCAD.ApplicationServices.Core;
using Autodesk.AutoCAD.Colors;
using Autodesk.AutoCAD.Geometry;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.EditorInput;

using SPDS.NET.Entities;
using SPDS.NET.UI.Tables;
using SPDS.NET.UI;
using SPDS.NET.Helpers;
using SPDS.NET.Styles;

namespace SPDS.NET
{
    /// <summary>
    /// Holds only static command handlers; none of them keeps state between calls.
    /// </summary>
    public static class MainFormatClass
    {
        /// <summary>
        /// Creates a rectangular sheet frame of the format chosen in the dialog and inserts up to
        /// four stamp block references around it, one per side whose stamp id is not -1.
        /// </summary>
        [CommandMethod("TELRAREX", "SPDSNET_FormatBase_Create", null, CommandFlags.Modal, null, "SPDSExtension.chm", @"Html\Format")]
        public static void SPDSNET_FormatBase_Create()
        {
            Document acDoc = Autodesk.AutoCAD.ApplicationServices.Core.Application.DocumentManager.MdiActiveDocument;
            Database acCurDb = acDoc.Database;
            Editor acDocEd = acDoc.Editor;

            SheetFormatsDialog dialog = new SheetFormatsDialog();
            // Anything other than OK, including closing the dialog, ends the command before any
            // prompt or drawing change.
            if(Autodesk.AutoCAD.ApplicationServices.Application.ShowModalDialog(dialog) != DialogResult.OK)
                return;           

            PromptPointOptions p = new PromptPointOptions(MainClass.lang.Format.PickInsertionPoint);
            // With AllowNone set, pressing Enter returns status None, which the check below treats
            // like Cancel.
            p.AllowNone = true;
            PromptPointResult result = acDoc.Editor.GetPoint(p);
            // The point is converted before the status is checked; on Cancel or None the early
            // return discards it.
            Point2d insertionPoint = SupportClass.Point3DTo2D(result.Value);

            if (result.Status == PromptStatus.Cancel || result.Status == PromptStatus.None)
                return;

            //Загрузить штампы
            Cursor tmpcur = Cursor.Current;
            // The stamp blocks are loaded before the transaction below, which later looks them up
            // in the block table by key name.
            try
            {
                Cursor.Current = Cursors.WaitCursor;
                foreach (BasicNotesClass stmp in SupportClass.GetStamps())
                    SupportClass.LoadStampInCurrentSpace(acDoc, stmp);
            }
            finally
            {
                // The previous cursor is restored in finally, so an exception while loading stamps
                // does not leave the wait cursor showing.
                Cursor.Current = tmpcur;
            }

            //Получить формат
            FormatClass format = dialog.selectedformat;
            //Получить штампы
            Dictionary<int, BasicNotesClass> stamps = new Dictionary<int, BasicNotesClass>();
            // Maps a stamp id to the setter that stores the inserted reference's handle into the
            // matching Handle_* property of the format.
            Dictionary<int, Action<long>> stampHandles = new Dictionary<int, Action<long>>();
            // Sides whose stamp id is -1 are dropped, so a format with no stamps yields an empty
            // list and only the frame is drawn.
            List<Tuple<int, Action<long>>> lids = new[]
            {
                new Tuple<int, Action<Int64>>(format.Stamp_Left,   handle => format.Handle_Left   = handle),
                new Tuple<int, Action<Int64>>(format.Stamp_Top,    handle => format.Handle_Top    = handle),
                new Tuple<int, Action<Int64>>(format.Stamp_Right,  handle => format.Handle_Right  = handle),
                new Tuple<int, Action<Int64>>(format.Stamp_Bottom, handle => format.Handle_Bottom = handle),
            }.Where(i => i.Item1 != -1).ToList();
            // When two sides name the same stamp id, the dictionaries hold one entry, so one
            // reference is inserted and only the first side's handle setter is kept.
            foreach (Tuple<int, Action<Int64>> lid in lids)
            {
                stamps[lid.Item1] = SupportClass.GetStampById(lid.Item1);
                if(!stampHandles.ContainsKey(lid.Item1))
                    stampHandles.Add(lid.Item1, lid.Item2);
            }

            //Создать формат рамки
            using (acDoc.LockDocument(DocumentLockMode.ProtectedAutoWrite, null, null, false))
            {
                // One open-close transaction covers the frame, every stamp reference and its
                // attributes, so they are committed together or not at all.
                using (OpenCloseTransaction tr = acDoc.Database.TransactionManager.StartOpenCloseTransaction())
                {
                    // Every size and stamp scale below is multiplied by this factor; for example a
                    // factor of 1 keeps the format size as is, 10 makes it ten times larger.
                    double overallScale = DatabaseHelper.GetConversionFactor();
                    // X of the size is taken as the width and Y as the height of the frame.
                    Point2d size = format.GetSize();
                    double
                        scaledHeight = size.Y,
                        scaledWidth = size.X;

                    // The frame colour comes from the format style and is reused below as the
                    // colour of each stamp reference.
                    Polyline line = new Polyline
                    {
                        Color = format.Style.Color
                    };
                    // Five vertices trace the rectangle and return to the start: with insertion
                    // (0,0), size (420,297) and factor 1 they are (0,0), (0,297), (420,297),
                    // (420,0), (0,0).
                    line.AddVertexAt(0, insertionPoint, 0, 0, 0);
                    line.AddVertexAt(1, SupportClass.Point2dIncrease(insertionPoint, 0, scaledHeight * overallScale), 0, 0, 0);
                    line.AddVertexAt(2, SupportClass.Point2dIncrease(insertionPoint, scaledWidth * overallScale, scaledHeight * overallScale), 0, 0, 0);
                    line.AddVertexAt(3, SupportClass.Point2dIncrease(insertionPoint, scaledWidth * overallScale, 0), 0, 0, 0);
                    line.AddVertexAt(4, insertionPoint, 0, 0, 0);
                    SupportClass.SetLayer(line, format.Style.LayerName);
                    // The rectangle is built in UCS coordinates and then moved to WCS. The stamp
                    // points are therefore taken from vertex 0 brought back to UCS and then
                    // transformed in the same way.
                    line.TransformBy(acDocEd.CurrentUserCoordinateSystem);

                    // The frame goes into whichever space is current, model or a layout.
                    BlockTableRecord block = (BlockTableRecord)tr.GetObject(acCurDb.CurrentSpaceId, OpenMode.ForWrite);
                    block.AppendEntity(line);
                    tr.AddNewlyCreatedDBObject(line, true);

                    // Vertex 0 is taken back into UCS so that the stamp insertion points are
                    // computed in the same coordinates as the rectangle before each reference is
                    // moved by the UCS.
                    Point3d pt = line.GetPoint3dAt(0).TransformBy(acDocEd.CurrentUserCoordinateSystem.Inverse());

                    BlockTable bt = (BlockTable)tr.GetObject(acCurDb.BlockTableId,
                                              OpenMode.ForRead);
                    // This opens the same current-space record again; the stamp references are
                    // appended through it.
                    BlockTableRecord ms =
                        (BlockTableRecord)tr.GetObject(acCurDb.CurrentSpaceId,
                                                                OpenMode.ForWrite);
                    // Loaded once, then used to fill every non-constant attribute whose tag
                    // matches a property key.
                    List<System.Collections.DictionaryEntry> customProperties = SupportClass.GetCustomProperties();
                    foreach (KeyValuePair<int, BasicNotesClass> kvp in stamps)
                    {
                        BasicNotesClass stamp = kvp.Value;
                        string stampKeyName = SupportClass.GetStampKeyName(stamp);
                        // A stamp without a key name is skipped, and its side's handle is not set.
                        if (string.IsNullOrEmpty(stampKeyName))
                            continue;

                        Point3d ipt;
                        // The left stamp of a single-sheet A4 landscape format with version 22 or
                        // higher is anchored at the top-left corner; every other stamp uses its
                        // own anchor point. The same condition is repeated for the reference and
                        // attribute rotations below and all three must be changed together.
                        if (stamp.Side == SideTypeEnum.Left && format.FormatValue==FormatTypeEnum.A4 && format.Orientation==FormatOrientationTypeEnum.landscape && format.Multi==1 && format.Version>=22)
                        {
                            ipt = format.GetPoint(pt, overallScale, SidePointTypeEnum.TopLeft);
                        }
                        else
                        {
                            ipt = format.GetPoint(pt, overallScale, stamp.Point);
                        }

                        // A missing block definition is reported and skipped, so that side gets no
                        // reference and no handle.
                        if (!bt.Has(stampKeyName))
                        {
                            acDocEd.WriteMessage("\nBlock " + stampKeyName + " does not exist.");
                            continue;
                        }

                        // Create a block reference
                        BlockReference br = new BlockReference(ipt, bt[stampKeyName])
                        {
                            LayerId = line.LayerId, 
                            Color = line.Color,
                            ScaleFactors = new Scale3d(overallScale)
                        };

                        // Only left-side stamps get a rotation set here; the others keep the
                        // default rotation of a new reference.
                        if (stamp.Side == SideTypeEnum.Left)
                        {
                            if (format.FormatValue==FormatTypeEnum.A4 && format.Orientation==FormatOrientationTypeEnum.landscape && format.Multi==1 && format.Version>=22)
                            {
                                // Rotates the reference a quarter turn clockwise, so the stamp
                                // runs down the left edge from the top-left anchor.
                                br.Rotation = -Math.PI / 2d;
                            }
                            else
                            {
                                br.Rotation = 0;
                            }
                        }
                        // The reference is built at a UCS point and then moved into WCS, matching
                        // what was done to the frame.
                        br.TransformBy(acDocEd.CurrentUserCoordinateSystem);
                        // The handle is known only once the reference is appended, so it is passed
                        // to the side's setter here, before the format is written to the frame's
                        // extended data.
                        stampHandles[kvp.Key](ms.AppendEntity(br).Handle.Value);
                        tr.AddNewlyCreatedDBObject(br, true);

                        // Attribute references are built from the definitions in the block record,
                        // because a new BlockReference has none of its own.
                        BlockTableRecord btr = (BlockTableRecord)tr.GetObject(bt[stampKeyName],  OpenMode.ForRead);
                        foreach (ObjectId objectId in btr.Cast<ObjectId>())
                        {
                            AttributeDefinition attDef = tr.GetObject(objectId, OpenMode.ForRead) as AttributeDefinition;

                            if (attDef == null)
                                continue;

                            // The identifier attribute is not added to the reference; its text is
                            // copied into the stamp and stored later through its extended data. It
                            // is checked before the constant test, so a constant definition still
                            // supplies the id.
                            if (string.Equals(attDef.Tag, "ИДЕНТИФИКАТОР_НАДПИСИ"))
                            {
                                stamp.StampId = attDef.TextString;
                                continue;
                            }

                            // Constant attributes are not given references; their text stays in
                            // the block definition.
                            if (attDef.Constant)
                                continue;

                            using (AttributeReference attRef = new AttributeReference())
                            {
                                // The position set from the block is then overwritten with the
                                // definition position moved by the reference's transform, which
                                // includes the scale and rotation set above.
                                attRef.SetAttributeFromBlock(attDef, br.BlockTransform);
                                //Получить правильные координаты
                                attRef.Position = attDef.Position.TransformBy(br.BlockTransform);
                                if (stamp.Side == SideTypeEnum.Left)
                                {
                                    if (format.FormatValue==FormatTypeEnum.A4 && format.Orientation==FormatOrientationTypeEnum.landscape && format.Multi==1 && format.Version>=22)
                                    {
                                        // In the rotated A4 case the attributes keep rotation 0,
                                        // while the other left stamps, whose reference is not
                                        // rotated, turn their attributes a quarter turn.
                                        attRef.Rotation = 0;
                                    }
                                    else
                                    {
                                        attRef.Rotation = Math.PI / 2d;
                                    }
                                }
                                // Text justified other than base-left is placed by its alignment
                                // point, so that point must be moved by the same transform as the
                                // position.
                                if (attDef.Justify != AttachmentPoint.BaseLeft)
                                {
                                    attRef.AlignmentPoint = attDef.AlignmentPoint.TransformBy(br.BlockTransform);
                                }
                                // Multiline attributes have their text layout refreshed after the
                                // position and rotation change.
                                if (attRef.IsMTextAttribute)
                                {
                                    attRef.UpdateMTextAttribute();
                                }

                                // Tags are matched exactly, case included; the first matching
                                // property wins, and a value that is not a string sets the text to
                                // null.
                                int index = customProperties.FindIndex(i => string.Equals(i.Key as string, attRef.Tag, StringComparison.Ordinal));
                                if (index != -1)
                                {
                                    attRef.TextString = customProperties[index].Value as string;
                                }

                                // Add the attributes reference to the block
                                br.AttributeCollection.AppendAttribute(attRef);
                                // Each attribute reference is registered with the transaction
                                // right after being added to the reference.
                                tr.AddNewlyCreatedDBObject(attRef, true);
                            }
                        }
                        // Writes the stamp data, including any id read from the identifier
                        // attribute, onto its reference.
                        XDataClass.XDataWrite(br, stamp);
                    }
                    // Runs after the loop, so the frame's extended data carries the handles set
                    // for every inserted stamp.
                    XDataClass.XDataWrite(line, format);

                    // The flag is raised only while Commit runs and is cleared in finally even if
                    // Commit throws.
                    try
                    {
                        ImplementClass.FormatCreating = true;
                        tr.Commit();
                    }
                    finally
                    {
                        ImplementClass.FormatCreating = false;
                    }
                }
            }
        }
        
        /// <summary>
        /// Inserts the first table found in the template drawing next to the assembly into the
        /// current space, at a picked point, scaled and moved by the UCS.
        /// </summary>
        [CommandMethod("TELRAREX", "SPDSNET_Tables_Create", null, CommandFlags.Modal, null, "SPDSExtension.chm", @"Html\AdditionalTables")]
        public static void SPDSNET_Tables_Create()
        {
            Document doc = Autodesk.AutoCAD.ApplicationServices.Core.Application.DocumentManager.MdiActiveDocument;
            Database acCurDb = doc.Database;
            Editor acDocEd = doc.Editor;

            double overallScale = SupportClass.GetOverallScale(acCurDb);

            string assemblyPath = Assembly.GetExecutingAssembly().Location;
            // The template is looked for in a Template folder beside the loaded assembly.
            string path = Path.GetDirectoryName(assemblyPath) + @"\Template\TableNotes.dwg";
            if (!File.Exists(path))
            {
                // Without the template file, the command shows this dialog in table mode instead
                // and returns without changing the drawing.
                BasicInscriptionDialog dlg = new BasicInscriptionDialog{Istable = true};
                Autodesk.AutoCAD.ApplicationServices.Application.ShowModalDialog(dlg);
                return;
            }

            using (doc.LockDocument(DocumentLockMode.ProtectedAutoWrite, null, null, false))
            {
                using (OpenCloseTransaction tr = acCurDb.TransactionManager.StartOpenCloseTransaction())
                {
                    // The template is read into a separate database that is not tied to a
                    // document.
                    Database sdb = new Database(false, true);
                    sdb.ReadDwgFile(path, FileShare.Read, true, "");

                    Autodesk.AutoCAD.DatabaseServices.TransactionManager tm = sdb.TransactionManager;

                    // This transaction only reads the template database and is always aborted at
                    // the end; the cloned table lives in the current drawing.
                    using (Transaction myT = tm.StartTransaction())
                    {
                        // Open the current space
                        BlockTableRecord currSpc = (BlockTableRecord)myT.GetObject(sdb.CurrentSpaceId, OpenMode.ForWrite, false, true);

                        // Find the table in the current space
                        string pf;

                        // A null id means no table was found; then nothing is inserted and the
                        // empty outer transaction is still committed.
                        ObjectId dataTable = SupportClass.GetTable(currSpc, myT, out pf);

                        if (!dataTable.IsNull)
                        {
                            PromptPointOptions p = new PromptPointOptions(MainClass.lang.Format.PickInsertionPoint);
                            // Enter is not accepted; any result other than a picked point aborts
                            // both transactions.
                            p.AllowNone = false;
                            PromptPointResult result = acDocEd.GetPoint(p);
                            if (result.Status != PromptStatus.OK)
                            {
                                tr.Abort();
                                myT.Abort();
                                return;
                            }
                            Point3d point = result.Value;
                            using (IdMapping acIdMap = new IdMapping())
                            {
                                using (ObjectIdCollection dataTables = new ObjectIdCollection{dataTable})
                                {
                                    // The table is cloned straight into the current space; records
                                    // that already exist in the drawing are kept and the
                                    // template's copies ignored.
                                    sdb.WblockCloneObjects(dataTables, acCurDb.CurrentSpaceId, acIdMap, DuplicateRecordCloning.Ignore, false);

                                    // The id map gives the id of the clone created for the
                                    // template table.
                                    IdPair tbPair = acIdMap.Lookup(dataTable);
                                    ObjectId newTableId = tbPair.Value;

                                    // The clone belongs to the current drawing, so it is opened
                                    // through the outer transaction.
                                    Entity entity = (Entity)tr.GetObject(newTableId, OpenMode.ForWrite);

                                    // The clone is moved to the current layer whatever layer it
                                    // had in the template.
                                    entity.LayerId = acCurDb.Clayer;

                                    Autodesk.AutoCAD.DatabaseServices.Table blockReference = (Autodesk.AutoCAD.DatabaseServices.Table)entity;
                                    blockReference.Position = point;
                            
                                    // Scaling about the picked point keeps that point fixed; the
                                    // UCS move that follows mirrors the frame command.
                                    blockReference.TransformBy(Matrix3d.Scaling(overallScale, point));
                                    blockReference.TransformBy(acDocEd.CurrentUserCoordinateSystem);
                                }
                            }
                        }
                        myT.Abort();
                    }
                    // The template database is released before the outer commit; nothing from it
                    // is used after cloning.
                    sdb.Dispose();
                    tr.Commit();
                }
            }
            acDocEd.UpdateScreen();
        }

        /// <summary>
        /// Shows the table builder dialog and inserts the table it creates at a picked point,
        /// scaled and moved by the UCS.
        /// </summary>
        [CommandMethod("TELRAREX", "SPDSNET_TableCreator_Create", null, CommandFlags.Modal, null, "SPDSExtension.chm", @"TableCreate")]
        public static void SPDSNET_TableCreator_Create()
        {
            Document doc = Autodesk.AutoCAD.ApplicationServices.Core.Application.DocumentManager.MdiActiveDocument;
            Database acCurDb = doc.Database;
            Editor acDocEd = doc.Editor;

            using (doc.LockDocument(DocumentLockMode.ProtectedAutoWrite, null, null, false))
            {
                using (OpenCloseTransaction tr = doc.Database.TransactionManager.StartOpenCloseTransaction())
                {
                    using (TableCreatorDialog dg = new TableCreatorDialog(acDocEd))
                    {
                        // The dialog runs inside the lock and the open transaction; if it is not
                        // confirmed, the empty transaction is committed.
                        if (Autodesk.AutoCAD.ApplicationServices.Application.ShowModalDialog(dg) == DialogResult.OK)
                        {
                            PromptPointOptions p = new PromptPointOptions(MainClass.lang.TableCreator.PickPoint);
                            PromptPointResult result = acDocEd.GetPoint(p);

                            // A cancelled pick aborts the transaction, discarding anything the
                            // dialog may have added to it.
                            if (result.Status != PromptStatus.OK)
                            {
                                tr.Abort();
                                return;
                            }

                            Point3d insertionPoint = result.Value;
                            // The table is created through the dialog's table builder, which
                            // receives the transaction and editor.
                            Autodesk.AutoCAD.DatabaseServices.Table table = dg.tc.CreateTable(tr, acDocEd, insertionPoint);
                            table.TransformBy(Matrix3d.Scaling(SupportClass.GetOverallScale(acCurDb), insertionPoint));
                            table.TransformBy(acDocEd.CurrentUserCoordinateSystem);

                            // The current space is opened for read, and the append is made inside
                            // an UpgradeOpen scope around the record.
                            BlockTableRecord ms = (BlockTableRecord)tr.GetObject(acCurDb.CurrentSpaceId, OpenMode.ForRead);
                            using (new UpgradeOpen(ms))
                            {
                                ms.AppendEntity(table);
                            }

                            tr.AddNewlyCreatedDBObject(table, true);
                        }
                    }
                    tr.Commit();                    
                }
            }
        }

        /// <summary>
        /// Builds a table object from lines, polylines, MText and single-line text the user
        /// selects, using the current table style.
        /// </summary>
        [CommandMethod("TELRAREX", "SPDSNET_ConvertToTable_Create", null, CommandFlags.Modal, null, "SPDSExtension.chm", @"Html\TableRecognition")]
        public static void SPDSNET_ConvertToTable_Create()
        {
            Document doc = Autodesk.AutoCAD.ApplicationServices.Core.Application.DocumentManager.MdiActiveDocument;
            Database acCurDb = doc.Database;
            Editor ed = doc.Editor;
            using (doc.LockDocument(DocumentLockMode.ProtectedAutoWrite, null, null, false))
            {
                using (OpenCloseTransaction tr = doc.Database.TransactionManager.StartOpenCloseTransaction())
                {
                    // Opened for write up front, because the recognized table is appended to this
                    // record at the end.
                    BlockTableRecord block = (BlockTableRecord)tr.GetObject(acCurDb.CurrentSpaceId, OpenMode.ForWrite);
                    PromptSelectionOptions options = new PromptSelectionOptions
                    {
                        MessageForAdding = MainClass.lang.BasicInscription.SelectTableArea
                    };
                    PromptSelectionResult sel = ed.GetSelection(options);

                    // A cancelled or empty selection aborts the transaction so the drawing is left
                    // as it was.
                    if (sel.Status != PromptStatus.OK)
                    {
                        tr.Abort();
                        return;
                    }

                    SelectionSet selSet = sel.Value;
                    if (selSet.Count == 0)
                    {
                        tr.Abort();
                        return;
                    }

                    Autodesk.AutoCAD.DatabaseServices.Table resultTable = new Autodesk.AutoCAD.DatabaseServices.Table();

                    TableRecognitionEngineClass tableRecognizer = new TableRecognitionEngineClass();

                    foreach (SelectedObject so in selSet)
                    {
                        ObjectId objId = so.ObjectId;

                        // Entities of types not tested below pass through the loop without effect.
                        Entity keyEnt = (Entity)tr.GetObject(objId, OpenMode.ForRead);
                        if (keyEnt == null)
                            continue;

                        Line line = keyEnt as Line;
                        if (line != null)
                        {
                            tableRecognizer.AppendLine(line);
                            continue;
                        }

                        Polyline polyline = keyEnt as Polyline;
                        if (polyline != null)
                        {
                            // A polyline is exploded into separate segments; only pieces that come
                            // out as lines are used, so arc segments are dropped.
                            using (DBObjectCollection exploded = new DBObjectCollection())
                            {
                                // The exploded pieces are new in-memory objects and are not added
                                // to the drawing.
                                keyEnt.Explode(exploded);
                                foreach (DBObject dbObject in exploded)
                                {
                                    line = dbObject as Line;
                                    if (line != null)
                                    {
                                        tableRecognizer.AppendLine(line);
                                    }
                                }
                            }
                            continue;
                        }

                        MText mText = keyEnt as MText;
                        if (mText != null)
                        {
                            tableRecognizer.AppendMText(mText);
                            continue;
                        }

                        DBText dbText = keyEnt as DBText;
                        if (dbText != null)
                        {
                            tableRecognizer.AppendDBText(dbText);
                        }
                    }
                    // Replaces the empty table made above with the one built from the collected
                    // lines and text.
                    resultTable = tableRecognizer.CreateTable(acCurDb.Tablestyle);

                    // Add the result into the current space

                    if (resultTable == null)
                    {
                        tr.Abort();
                        return;
                    }

                    // The table is appended as built, without a UCS move or scaling.
                    block.AppendEntity(resultTable);
                    tr.AddNewlyCreatedDBObject(resultTable, true);
                    tr.Commit();
                }
            }
        }

        /// <summary>
        /// Shows the technical-note dialog and places its text as an MText at a picked corner using
        /// the default technical-note style.
        /// </summary>
        [CommandMethod("TELRAREX", "SPDSNET_InsertTechNote_Create", null, CommandFlags.Modal, null, "SPDSExtension.chm", @"Html\TechnicalNotes")]
        public static void SPDSNET_InsertTechNote_Create()
        {
            Document acDoc = Autodesk.AutoCAD.ApplicationServices.Core.Application.DocumentManager.MdiActiveDocument;
            Database acCurDb = acDoc.Database;
            Editor acDocEd = acDoc.Editor;

            using (OpenCloseTransaction acTrans = acCurDb.TransactionManager.StartOpenCloseTransaction())
            {
                TechnicalSpecDialog dg = new TechnicalSpecDialog();
                if (Autodesk.AutoCAD.ApplicationServices.Application.ShowModalDialog(dg) == DialogResult.OK)
                {
                    PromptPointOptions ptO = new PromptPointOptions(MainClass.lang.TechnicalSpec.PickInsertionPoint) { AllowNone = false };
                    PromptPointResult pr = acDocEd.GetCorner(ptO);

                    // Empty dialog text or a cancelled pick adds nothing, but the transaction is
                    // still committed.
                    if (pr.Status == PromptStatus.OK && !string.IsNullOrEmpty(dg.textvalue))
                    {
                        double overallScale = SupportClass.GetOverallScale(acCurDb);

                        TechnicalNotesStyleClass style = (TechnicalNotesStyleClass)MainClass.GetStylesByDoc().GetDefaultStyle(EntityTypeEnum.TechnicalNotes);

                        // The frame width and height are 100 by 50 drawing units times the overall
                        // scale, for example 1000 by 500 at a scale of 10.
                        MText text = new MText
                        {
                            Width = 100 * overallScale,
                            Height = 50 * overallScale,
                            Contents = dg.textvalue,
                            Location = pr.Value,
                            Annotative = style.Anno ? AnnotativeStates.True : AnnotativeStates.False
                        };

                        ObjectId styleId = SupportClass.GetTextStyleId(style.TextStyle);
                        // A style that cannot be resolved to an id leaves the MText on the
                        // drawing's default text style.
                        if (styleId != ObjectId.Null)
                        {
                            text.TextStyleId = styleId;
                        }
                        SupportClass.SetLayer(text, style.LayerName);
                        // Text height is the style height times the conversion factor, the user
                        // scale and the overall scale; for example 2.5 × 1 × 1 × 100 gives 250.
                        text.TextHeight = style.TextHeight*DatabaseHelper.GetConversionFactor()*style.UserScale*overallScale;
                        // A ByLayer style colour is replaced by the current layer's colour, not
                        // left as ByLayer.
                        if (style.Color.ColorMethod == ColorMethod.ByLayer)
                        {
                            text.Color = SupportClass.GetCurrentLayerColor();
                        }
                        else
                        {
                            text.Color = style.Color;
                        }

                        // The note goes into the current space and is committed by the commit
                        // below.
                        BlockTableRecord currSpc = (BlockTableRecord)acTrans.GetObject(acCurDb.CurrentSpaceId, OpenMode.ForWrite);
                        currSpc.AppendEntity(text);
                        acTrans.AddNewlyCreatedDBObject(text, true);
                    }
                }
                acTrans.Commit();
            }
        }

        /// <summary>
        /// Only opens the technical-note editor dialog; its result is not read and the drawing is
        /// not touched here.
        /// </summary>
        [CommandMethod("TELRAREX", "SPDSNET_EditTechNote_Create", null, CommandFlags.Modal, null, "SPDSExtension.chm", @"Html\EditDictionary")]
        public static void SPDSNET_EditTechNote_Create()
        {
            TechnicalSpecEditorDialog dlg = new TechnicalSpecEditorDialog();
            Autodesk.AutoCAD.ApplicationServices.Application.ShowModalDialog(dlg);
        }
    }
}
