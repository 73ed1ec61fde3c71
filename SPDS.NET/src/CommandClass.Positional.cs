/*
 * Places positional marks one after another with automatic numbering. The settings dialog runs
 * once, and the text value of its mark seeds an auto-numerator. Each pass of the loop builds a jig
 * from the current mark and drags it. It then appends the jig's entity to the current space in its
 * own locked transaction and stores the mark as extended data. After that, the loop moves on to a
 * copy of the mark that carries the next number. The loop stops only when a drag returns something
 * other than OK.
 */
using Autodesk.AutoCAD.ApplicationServices;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.EditorInput;
using Autodesk.AutoCAD.Runtime;
using Autodesk.AutoCAD.Geometry;
using Autodesk.AutoCAD.Colors;

using SPDS.NET.Entities;
using SPDS.NET.Helpers;
using SPDS.NET.UI.Marks;

namespace SPDS.NET
{
	public static class MainPositionalMarkClass
	{
		[CommandMethod("TELRAREX", "SPDSNET_PositionalMark_Create", CommandFlags.Modal, HelpFileName = "SPDSExtension.chm", TopicId = @"Html\PositionalKey")]
		public static void SPDSNET_PositionalMark_Create()
		{
            // Get the current document and database
            Document doc = Autodesk.AutoCAD.ApplicationServices.Core.Application.DocumentManager.MdiActiveDocument;
            Database db = doc.Database;
            Editor ed = doc.Editor;

            // Check settings
            PositionalMarkDialog psf = new PositionalMarkDialog(null);
            if (Autodesk.AutoCAD.ApplicationServices.Application.ShowModalDialog(psf) != System.Windows.Forms.DialogResult.OK)
            {
                return;
            }

            PositionalMarkClass pmc = psf.Mark;

            // The numerator is created from the value typed in the dialog, so later marks continue
            // from it.
            IAutoNumerator an = SupportClass.GetAutoNumerator(pmc.TextValue);

            while (true)
            {
                // A fresh jig is built on every pass from the mark that holds the current number.
                using (PositionalMarkJigClass jig = new PositionalMarkJigClass(pmc))
                {
                    PromptResult jigRes = ed.Drag(jig);
                    if (jigRes.Status != PromptStatus.OK)
                    {
                        // The jig's entity was never added to the database, so it is disposed here
                        // before leaving the loop.
                        if (jig.c != null) jig.c.Dispose();
                        break;
                    }

                    // Start a transaction
                    using (DocumentLock acLckDoc = doc.LockDocument(DocumentLockMode.ProtectedAutoWrite, null, null, false))
                    {
                        using (OpenCloseTransaction ocTrans = doc.Database.TransactionManager.StartOpenCloseTransaction())
                        {
                            BlockTableRecord ms = (BlockTableRecord)ocTrans.GetObject(db.CurrentSpaceId, OpenMode.ForRead, false, true);
                            using (UpgradeOpen uo = new UpgradeOpen(ms))
                            {
                                ms.AppendEntity(jig.c);
                            }
                            ocTrans.AddNewlyCreatedDBObject(jig.c, true);
                            // The mark object for this pass is stored on the entity just added to
                            // the transaction.
                            XDataClass.XDataWrite<PositionalMarkClass>(jig.c, pmc);
                            ocTrans.Commit();
                        }
                    }
                }

                // Next number
                pmc = new PositionalMarkClass(pmc);
                // The copy made above keeps the mark already written untouched, and only the copy
                // receives the numerator's next value.
                pmc.TextValue = an.NextNumber;
            }
		}
	}
}
