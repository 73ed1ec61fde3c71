/*
 * Creates a view marker. ViewDialog is opened with a help page name, and then a start point is
 * picked. A ViewJigClass built from the dialog's view and that point produces a polyline in a
 * single drag. If the drag returns OK and a polyline exists, it is appended to the current space
 * and the dialog's view settings are stored on it as extended data. Every early return leaves the
 * drawing unchanged, and the dialog and jig are both disposed by their using blocks.
 */
using Autodesk.AutoCAD.ApplicationServices;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.EditorInput;
using Autodesk.AutoCAD.Runtime;

using SPDS.NET.Entities;
using SPDS.NET.Helpers;
using SPDS.NET.UI.Views;

namespace SPDS.NET
{
	public static class MainViewClass
	{
        [CommandMethod("TELRAREX", "SPDSNET_View_Create", CommandFlags.Modal, HelpFileName = "SPDSExtension.chm", TopicId = "Page_26")]
		public static void SPDSNET_View_Create()
		{
            // Get the current document and database
            Document doc = Autodesk.AutoCAD.ApplicationServices.Core.Application.DocumentManager.MdiActiveDocument;
            Database db = doc.Database;
            Editor ed = doc.Editor;

            // Check settings
            using (ViewDialog vf = new ViewDialog("Page_26.htm", null))
            {
                if (Autodesk.AutoCAD.ApplicationServices.Application.ShowModalDialog(vf) != System.Windows.Forms.DialogResult.OK)
                {
                    return;
                }
                // Promt for source point
                PromptPointOptions ppr = new PromptPointOptions(MainClass.lang.View.PickStartPoint);
                // With AllowNone, pressing Enter returns None, which ends the command like a
                // cancel.
                ppr.AllowNone = true;
                PromptPointResult psr = ed.GetPoint(ppr);
                if (psr.Status != PromptStatus.OK)
                {
                    return;
                }
                Autodesk.AutoCAD.Geometry.Point3d basePoint = psr.Value;


                // Make view jigger
                using (ViewJigClass jig = new ViewJigClass(vf.View, basePoint))
                {
                    // Jig for polyline points
                    PromptResult jigRes = ed.Drag(jig);

                    // Jig fail
                    if (jigRes.Status != PromptStatus.OK || jig.pline == null)
                    {
                        // Nothing is added when the drag does not return OK or the jig produced no
                        // polyline.
                        return;
                    }

                    // The polyline is taken from the jig and appended while the jig's using block
                    // is still open.
                    Polyline pline = jig.pline;

                    // Start a transaction
                    using (DocumentLock acLckDoc = doc.LockDocument(DocumentLockMode.ProtectedAutoWrite, null, null, false))
                    {
                        using (OpenCloseTransaction ocTrans = doc.Database.TransactionManager.StartOpenCloseTransaction())
                        {
                            BlockTableRecord ms = (BlockTableRecord)ocTrans.GetObject(db.CurrentSpaceId, OpenMode.ForRead, false, true);
                            using (UpgradeOpen uo = new UpgradeOpen(ms))
                            {
                                ms.AppendEntity(pline);
                            }
                            ocTrans.AddNewlyCreatedDBObject(pline, true);
                            // The stored settings come from the dialog's View object, the same one
                            // the jig was built from.
                            XDataClass.XDataWrite<ViewClass>(pline, vf.View);
                            ocTrans.Commit();
                        }
                    }
                }
            }

		}
	}
}
