/*
 * Provides two AutoCAD commands for stamp blocks. The create command lists the stored stamps in a
 * dialog, loads the chosen one's block into the current space and asks for a point. It then
 * inserts a reference scaled by the drawing conversion factor on the current layer, fills its
 * non-constant attributes from the custom properties and writes the stamp data to the reference as
 * XData. The add command turns a picked, unrotated block reference without XData into a new stamp
 * through a creator dialog and tags that reference with XData. Both lock the document and make
 * their edits inside an OpenCloseTransaction.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using Autodesk.AutoCAD.ApplicationServices;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.EditorInput;
using Autodesk.AutoCAD.Geometry;
using Autodesk.AutoCAD.Runtime;

using SPDS.NET.Entities;
using SPDS.NET.Helpers;
using SPDS.NET.UI;

using Application = Autodesk.AutoCAD.ApplicationServices.Core.Application;

namespace SPDS.NET
{
    public static class MainBasicInscription
    {
        // ReSharper disable once InconsistentNaming
        [CommandMethod("TELRAREX", "SPDSNET_BasicInscription_Create", CommandFlags.Modal, HelpFileName="SPDSExtension.chm", NavigationId="Html\\BasicInscription")]
        public static void SPDSNET_BasicInscription_Create ()
        {
            Document doc = Application.DocumentManager.MdiActiveDocument;
            Database db = doc.Database;
            Editor ed = doc.Editor;

            // The same list fills the dialog tree, but the chosen stamp is fetched again by its
            // ID.
            List<BasicNotesClass> tmpBnList = SupportClass.GetStamps ();
            BasicInscriptionDialog dialog = new BasicInscriptionDialog { Istable = false };
            dialog.PopulateTree2 (tmpBnList);

            if (Application.ShowModalDialog (dialog) != System.Windows.Forms.DialogResult.OK)
                return;

            BasicNotesClass bnc = SupportClass.GetStampById (dialog.Selectedbn.ID);
            string blockName = SupportClass.LoadStampInCurrentSpace (doc, bnc);

            // An empty or null name means the block could not be loaded, so the command stops
            // before prompting for a point.
            if (string.IsNullOrEmpty (blockName))
                return;

            PromptPointOptions ppo = new PromptPointOptions ("") { Message = MainClass.lang.Format.PickInsertionPoint };
            PromptPointResult ppr = doc.Editor.GetPoint (ppo);
            Point3d point = ppr.Value;
            
            // Only an explicit cancel ends the command here.
            if (ppr.Status == PromptStatus.Cancel)
                return;

            List<System.Collections.DictionaryEntry> customProperties = SupportClass.GetCustomProperties ();

            // This one factor is later applied uniformly to X, Y and Z of the reference.
            double scale = DatabaseHelper.GetConversionFactor ();

            using (doc.LockDocument())
            {
                using (OpenCloseTransaction tr = db.TransactionManager.StartOpenCloseTransaction ())
                {
                    BlockTable blockTable = (BlockTable) tr.GetObject (db.BlockTableId, OpenMode.ForRead);

                    // If the name is not in the block table, nothing is inserted, but the
                    // transaction is still committed.
                    if (blockTable.Has (blockName))
                    {
                        // Find the block we want to use
                        BlockTableRecord block = (BlockTableRecord) tr.GetObject (blockTable [blockName], OpenMode.ForRead);

                        // Add a block reference for the block in model space
                        BlockReference blkRef = new BlockReference (point, blockTable [blockName]);
                        // The picked point is in the current UCS, so the reference is moved and
                        // oriented into world coordinates.
                        blkRef.TransformBy (ed.CurrentUserCoordinateSystem);
                        blkRef.LayerId = db.Clayer;

                        blkRef.ScaleFactors = new Scale3d (scale);

                        BlockTableRecord currSpace = (BlockTableRecord) tr.GetObject (db.CurrentSpaceId, OpenMode.ForRead);
                        // The current space was opened for reading, so the UpgradeOpen scope
                        // surrounds the append.
                        using (new UpgradeOpen (currSpace))
                            currSpace.AppendEntity (blkRef);

                        tr.AddNewlyCreatedDBObject (blkRef, true);

                        // Query the definition for attributes that may have been added
                        foreach (ObjectId attId in block.Cast<ObjectId> ())
                        {
                            if (!(tr.GetObject (attId, OpenMode.ForRead) is AttributeDefinition attDef))
                                continue;

                            // This tag is matched exactly. Its definition text becomes the stamp's
                            // StampId, and no attribute reference is created for it.
                            if (string.Equals (attDef.Tag, "ИДЕНТИФИКАТОР_НАДПИСИ"))
                            {
                                bnc.StampId = attDef.TextString;
                                continue;
                            }

                            // Constant attributes are shown from the definition, so they get no
                            // reference.
                            if (attDef.Constant)
                                continue;

                            using (AttributeReference attRef = new AttributeReference ())
                            {
                                //переводим в абсолютные координаты
                                attRef.SetAttributeFromBlock (attDef, blkRef.BlockTransform);
                                // The position is mapped through the block transform after copying
                                // from the definition, so the attribute follows the reference's
                                // insertion point, scale and UCS rotation.
                                attRef.Position = attDef.Position.TransformBy (blkRef.BlockTransform);

                                // The alignment point is used only for justifications other than
                                // BaseLeft, so it is transformed only then.
                                if (attDef.Justify != AttachmentPoint.BaseLeft)
                                    attRef.AlignmentPoint = attDef.AlignmentPoint.TransformBy (blkRef.BlockTransform);

                                if (attRef.IsMTextAttribute)
                                    attRef.UpdateMTextAttribute ();

                                //применить переменную
                                int index = customProperties.FindIndex (i => string.Equals (i.Key as string, attRef.Tag));
                                if (index != -1)
                                    attRef.TextString = customProperties [index].Value as string;

                                blkRef.AttributeCollection.AppendAttribute (attRef);
                                tr.AddNewlyCreatedDBObject (attRef, true);
                            }
                        }

                        // This runs after the attribute loop, so the XData includes the StampId
                        // read from the identifier attribute.
                        blkRef.XDataWrite (bnc);
                    }

                    tr.Commit ();
                }
            }
        }

        /// <summary>Добавляет атрибуты НАДПИСИ в указанный блок</summary>
        // ReSharper disable once InconsistentNaming
        [CommandMethod("TELRAREX", "SPDSNET_BasicInscription_Add", CommandFlags.Modal, HelpFileName="SPDSExtension.chm", NavigationId="BI_Add")]
        public static void SPDSNET_BasicInscription_Add ()
        {
            Document doc = Application.DocumentManager.MdiActiveDocument;
            Database db = doc.Database;
            Editor ed = doc.Editor;

            // Выбираем имеющийся
            SPDS.NET.Language.LanguageBasicInscriptionClass lang = MainClass.lang.BasicInscription;

            using (doc.LockDocument())
            {
                using (OpenCloseTransaction tr = new OpenCloseTransaction ())
                {
                    // Выбираем имеющуюся вставку блока
                    PromptEntityOptions peOptions = new PromptEntityOptions (lang.PickStamp);
                    peOptions.SetRejectMessage (lang.PickStamp);
                    peOptions.AddAllowedClass (typeof (BlockReference), true);

                    PromptEntityResult peResult = ed.GetEntity (peOptions);
                    if (peResult.Status != PromptStatus.OK)
                        return;

                    // Any existing XData on the picked reference refuses it, so a reference is
                    // never tagged twice.
                    if (peResult.ObjectId.IsEntHasAnyXData ())
                    {
                        System.Windows.Forms.MessageBox.Show (lang.NotSpds, lang.DialogName, System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Warning);
                        return;
                    }

                    BlockReference sourceBlkRef = (BlockReference) tr.GetObject (peResult.ObjectId, OpenMode.ForRead);
                    // Any nonzero rotation is refused, because the comparison is against
                    // double.Epsilon.
                    if (Math.Abs (sourceBlkRef.Rotation) > double.Epsilon)
                    {
                        System.Windows.Forms.MessageBox.Show (lang.NotRot, lang.DialogName, System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Warning);
                        return;
                    }

                    List<BasicNotesClass> tmpBnList = SupportClass.GetStamps ();

                    using (BasicNoteCreatorDialog dialog = new BasicNoteCreatorDialog (tmpBnList))
                    {
                        if (Application.ShowModalDialog (dialog) != System.Windows.Forms.DialogResult.OK)
                        {
                            // The transaction is aborted before returning. The earlier returns
                            // leave it uncommitted through disposal.
                            tr.Abort ();
                            return;
                        }

                        // The new ID is one above the highest existing ID, for example 6 for IDs
                        // 0, 3 and 5, and 0 when no stamps exist.
                        int notesId = tmpBnList.Count == 0 ? 0 : tmpBnList.Max (i => i.ID) + 1;

                        BasicNotesClass bnc = new BasicNotesClass (notesId, dialog.Cat, dialog.StampName, dialog.Side, dialog.Point);

                        // XData is written only when CreateStamp reports success. The transaction
                        // is committed either way.
                        if (SupportClass.CreateStamp (db, sourceBlkRef, bnc))
                            sourceBlkRef.XDataWrite (bnc);
                    }

                    tr.Commit ();
                }
            }

            // Refreshes the display after the commit so the changes appear.
            ed.UpdateScreen ();
        }
    }
}
