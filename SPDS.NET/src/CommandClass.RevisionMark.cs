/*
 * Creates a revision mark. The settings dialog comes first, then a base point, and then a jig
 * built from the dialog's mark and that point is dragged. Unlike the other commands here, the lock
 * and transaction are opened before the drag. If the drag ends with OK, the jig's polyline is
 * appended to the current space and the mark is stored as extended data. The transaction commits
 * in every case, and when nothing was added the commit leaves the drawing unchanged.
 */
using Autodesk.AutoCAD.ApplicationServices;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.EditorInput;
using Autodesk.AutoCAD.Runtime;
using Autodesk.AutoCAD.Geometry;

using SPDS.NET.Entities;
using SPDS.NET.Helpers;
using SPDS.NET.UI.Marks;

namespace SPDS.NET
{
    public static class MainRevisionMarkClass
    {
        [CommandMethod("TELRAREX", "SPDSNET_RevisionMark_Create", CommandFlags.Modal, HelpFileName = "SPDSExtension.chm", TopicId = @"Html\RevisionMarker")]
        public static void SPDSNET_RevisionMark_Create()
        {
            // Get the current document and database
            Document doc = Autodesk.AutoCAD.ApplicationServices.Core.Application.DocumentManager.MdiActiveDocument;
            Database db = doc.Database;
            Editor ed = doc.Editor;

            // Check settings
            RevisionMarkDialog pf = new RevisionMarkDialog(null);
            if (Autodesk.AutoCAD.ApplicationServices.Application.ShowModalDialog(pf) != System.Windows.Forms.DialogResult.OK)
            {
                return;
            }

            // Promt for source point
            PromptPointOptions ppr = new PromptPointOptions(MainClass.lang.RevisionMark.PickInsertionPoint);
            // With AllowNone, pressing Enter returns None, which the status check below treats as
            // a cancel.
            ppr.AllowNone = true;
            PromptPointResult psr = ed.GetPoint(ppr);
            if (psr.Status != PromptStatus.OK)
            {
                return;
            }
            Point3d basePoint = psr.Value;

            // Start a transaction
            using (DocumentLock acLckDoc = doc.LockDocument(DocumentLockMode.ProtectedAutoWrite, null, null, false))
            {
                // The drag runs inside this transaction, so the append below can use it directly.
                using (OpenCloseTransaction ocTrans = doc.Database.TransactionManager.StartOpenCloseTransaction())
                {
                    using (RevisionMarkJigClass jig = new RevisionMarkJigClass(pf.Mark, basePoint))
                    {
                        PromptResult jigRes = ed.Drag(jig);
                        // Only an OK drag adds the polyline; any other status skips straight to
                        // the commit.
                        if (jigRes.Status == PromptStatus.OK)
                        {
                            BlockTableRecord ms = (BlockTableRecord)ocTrans.GetObject(db.CurrentSpaceId, OpenMode.ForRead, false, true);
                            using (UpgradeOpen uo = new UpgradeOpen(ms))
                            {
                                ms.AppendEntity(jig.Pline);
                            }
                            ocTrans.AddNewlyCreatedDBObject(jig.Pline, true);
                            // The extended data comes from the dialog's mark object, not from the
                            // jig.
                            XDataClass.XDataWrite<RevisionMarkClass>(jig.Pline, pf.Mark);
                        }
                    }
                    // This commit also runs after a cancelled drag, and it adds nothing in that
                    // case.
                    ocTrans.Commit();
                }
            }
        }
    }
}
