/*
 * Two commands handle the node callout. The create command reads the settings from a dialog and
 * places one mark with a jig. If that succeeds, it keeps offering further placements, each
 * numbered by an auto-numerator seeded from the first mark's number, until the user cancels a
 * drag. Every placement runs in its own transaction, so each mark is committed before the next
 * drag starts. The convert command replaces a multileader tagged as a node mark with a short
 * polyline at the mark position whose extended data carries the mark's settings.
 */
using Autodesk.AutoCAD.ApplicationServices;
using Autodesk.AutoCAD.Runtime;
using System.Windows.Forms;

using Autodesk.AutoCAD.EditorInput;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Geometry;
using Autodesk.AutoCAD.Colors;
using Telrarex;

using AcadApp = Autodesk.AutoCAD.ApplicationServices.Application;
using SPDS.NET.Helpers;
using SPDS.NET.UI;
using SPDS.NET.Entities;
using SPDS.NET.UI.Marks;
using Telrarex.Entities;

namespace SPDS.NET
{
    public static class MainNodeMarkClass
    {
        /// <summary>
        /// Команда создания узловой выноски
        /// </summary>
        [CommandMethod("TELRAREX", "SPDSNET_NodeMark_Create", CommandFlags.Modal, HelpFileName = "SPDSExtension.chm", DisplayName = "Html\\NodeKey")]
        public static void SPDSNET_NodeMark_Create()
        {
            Document doc = Autodesk.AutoCAD.ApplicationServices.Core.Application.DocumentManager.MdiActiveDocument;
            Database db = doc.Database;
            Editor ed = doc.Editor;

            NodeMarkDialog nm = new NodeMarkDialog(null);
            if (AcadApp.ShowModalDialog(nm) != System.Windows.Forms.DialogResult.OK) return;
            // Set only when the first placement succeeds; it keeps the repeat loop running until a
            // drag is cancelled.
            bool isCreated = false;
            // The lock spans the first placement and the whole repeat loop.
            using (doc.LockDocument(DocumentLockMode.ProtectedAutoWrite, null, null, false))
            {
                NodeMarkClass mark = nm.Mark;
                using (OpenCloseTransaction otr = doc.Database.TransactionManager.StartOpenCloseTransaction())
                {

                    using (NodeMarkJigClass markjig = new NodeMarkJigClass(mark))
                    {
                        PromptResult pr = ed.Drag(markjig);

                        if (pr.Status == PromptStatus.OK)
                        {
                            Polyline pline = markjig.pline;

                            BlockTableRecord curspace = (BlockTableRecord)otr.GetObject(db.CurrentSpaceId, OpenMode.ForRead, false, true);
                            using (new UpgradeOpen(curspace))
                                curspace.AppendEntity(pline);
                            otr.AddNewlyCreatedDBObject(pline, true);
                            XDataClass.XDataWrite(pline, mark);
                            isCreated = true;
                        }
                        else
                        {
                            // After a cancelled drag, the jig's polyline was never added to the
                            // database, so it is disposed here.
                            markjig.pline?.Dispose();
                        }
                    }

                    otr.Commit();
                }

                // The numerator is seeded from the first mark's number and supplies the number for
                // each further mark.
                IAutoNumerator an = SupportClass.GetAutoNumerator(mark.NodeNumber);
                while (isCreated)
                {
                    using (OpenCloseTransaction otr = db.TransactionManager.StartOpenCloseTransaction())
                    {
                        // Each further mark starts from the previous mark's settings and receives
                        // the next number.
                        mark = new NodeMarkClass(mark);
                        mark.NodeNumber = an.NextNumber;
                        using (NodeMarkJigClass markjig = new NodeMarkJigClass(mark))
                        {
                            PromptResult pr = ed.Drag(markjig);

                            if (pr.Status == PromptStatus.OK)
                            {
                                Polyline pline = markjig.pline;

                                BlockTableRecord curspace = (BlockTableRecord)otr.GetObject(db.CurrentSpaceId, OpenMode.ForRead, false, true);
                                using (new UpgradeOpen(curspace))
                                    curspace.AppendEntity(pline);
                                otr.AddNewlyCreatedDBObject(pline, true);
                                XDataClass.XDataWrite(pline, mark);
                            }
                            else
                            {
                                markjig.pline?.Dispose();
                                // Cancelling any later drag ends the loop; the marks already
                                // placed stay committed.
                                isCreated = false;
                            }
                        }
                        // Committing on every iteration saves each mark as soon as it is placed.
                        otr.Commit();
                    }
                }
            }
        }

        /// <summary>
        /// Команда конвертации узловой выноски
        /// </summary>
        [CommandMethod("TELRAREX", "SPDSNET_NodeMark_Convert", CommandFlags.Modal, HelpFileName = "SPDSExtension.chm", DisplayName = "Html\\NodeKey")]
        public static void SPDSNET_NodeMark_Convert()
        {
            Document doc = Autodesk.AutoCAD.ApplicationServices.Core.Application.DocumentManager.MdiActiveDocument;
            Database db = doc.Database;
            Editor ed = doc.Editor;

            using (OpenCloseTransaction otr = new OpenCloseTransaction())
            {
                PromptEntityOptions peo = new PromptEntityOptions(MainClass.lang.NodeMark.SelectEntToConvert);
                peo.AllowNone = false;
                PromptEntityResult per = ed.GetEntity(peo);
                if (per.Status != PromptStatus.OK)
                {
                    otr.Abort();
                    return;
                }
                // Any entity that is not a multileader gives null here and leads to the error
                // message.
                MLeader mld = otr.GetObject(per.ObjectId, OpenMode.ForWrite, false, true) as MLeader;
                if (mld != null)
                {
                    if (XDataClass.IsEntIsTelrarex(mld, ConstantClass.SPDSNamesClass.NodeMark))
                    {
                        NodeMark nm = new NodeMark(mld);

                        Point2d nmPos = SupportClass.Point3DTo2D(nm.MarkPosition);
                        Polyline markleader = new Polyline();
                        markleader.AddVertexAt(0, nmPos, 0, 0, 0);
                        // The polyline runs from the mark position to a point half the mark size
                        // to the right, e.g. position (100,50) and size 10 put the second vertex
                        // at (105,50).
                        markleader.AddVertexAt(1, new Point2d(nmPos.X + nm.MarkSize / 2, nmPos.Y), 0, 0, 0);
                        BlockTableRecord curspace = (BlockTableRecord)otr.GetObject(db.CurrentSpaceId, OpenMode.ForRead, false, true);
                        using (new UpgradeOpen(curspace))
                            curspace.AppendEntity(markleader);
                        otr.AddNewlyCreatedDBObject(markleader, true);

                        // Built from the multileader's properties; Correct decides whether the
                        // multileader is replaced or the new polyline is erased.
                        NodeMarkClass nmp = new NodeMarkClass(nm);

                        if (nmp.Correct)
                        {
                            XDataClass.XDataWrite(markleader, nmp);
                            mld.Erase(true);
                            ed.WriteMessage(MainClass.lang.NodeMark.ConvertOK);
                        }
                        else
                        {
                            markleader.Erase(true);
                            ed.WriteMessage(MainClass.lang.NodeMark.ConvertError);
                        }
                    }
                    else ed.WriteMessage(MainClass.lang.NodeMark.ConvertError);
                }
                else ed.WriteMessage(MainClass.lang.NodeMark.ConvertError);
                // Commit runs on every path past the selection, saving the new polyline and the
                // erased multileader together.
                otr.Commit();
            }
        }
    }
}
