/*
 * Two view-label commands share one routine and differ only in the View2 flag of the label they
 * start with. Both labels start with the name "А". The routine lets ViewLabelDialog edit the label
 * and then drags a ViewLabelJigClass built from the dialog's result. On OK it appends the jig's
 * polyline to the current space inside a locked open-close transaction and stores the label as
 * extended data. A cancelled dialog or drag returns before anything is locked.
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
    public static class MainViewLabelClass
    {
        [CommandMethod("TELRAREX", "SPDSNET_ViewSymbol_Create", CommandFlags.Modal, HelpFileName = "SPDSExtension.chm", TopicId = "Page_28")]
        public static void SPDSNET_ViewSymbol_Create()
        {
            // The starting label has View2 set to false, which the dialog and jig receive as their
            // initial value.
            SPDSNET_ViewSymbol(new ViewLabelClass() { Name = "А", View2 = false });
        }

        [CommandMethod("TELRAREX", "SPDSNET_ViewSymbol2_Create", CommandFlags.Modal, HelpFileName = "SPDSExtension.chm", TopicId = "Page_29")]
        public static  void SPDSNET_ViewSymbol2_Create()
        {
            // This command is identical to the one above except that View2 is true.
            SPDSNET_ViewSymbol(new ViewLabelClass() { Name = "А", View2 = true });
        }

        private static void SPDSNET_ViewSymbol(ViewLabelClass vl)
        {
            // Get the current document and database
            Document doc = Autodesk.AutoCAD.ApplicationServices.Core.Application.DocumentManager.MdiActiveDocument;
            Database db = doc.Database;
            Editor ed = doc.Editor;

            // Check settings
            ViewLabelDialog vsf = new ViewLabelDialog(vl,true);
            if (Autodesk.AutoCAD.ApplicationServices.Application.ShowModalDialog(vsf) != System.Windows.Forms.DialogResult.OK)
            {
                return;
            }

            // Make section label jigger
            using (ViewLabelJigClass jig = new ViewLabelJigClass(vsf.ViewLabel))
            {
                // Jig for polyline points
                PromptResult jigRes = ed.Drag(jig);
                // A drag that does not return OK leaves before the document is locked, so nothing
                // is added.
                if (jigRes.Status != PromptStatus.OK)
                {
                    return;
                }

                // Start a transaction
                using (DocumentLock acLckDoc = doc.LockDocument(DocumentLockMode.ProtectedAutoWrite, null, null, false))
                {
                    using (OpenCloseTransaction ocTrans = doc.Database.TransactionManager.StartOpenCloseTransaction())
                    {
                        BlockTableRecord ms = (BlockTableRecord)ocTrans.GetObject(db.CurrentSpaceId, OpenMode.ForRead, false, true);
                        using (UpgradeOpen uo = new UpgradeOpen(ms))
                        {
                            ms.AppendEntity(jig.pline);
                        }
                        ocTrans.AddNewlyCreatedDBObject(jig.pline, true);
                        // The extended data holds the dialog's label, the same object the jig was
                        // built from.
                        XDataClass.XDataWrite<ViewLabelClass>(jig.pline, vsf.ViewLabel);
                        ocTrans.Commit();
                    }
                }

            }
        }
    }
}
