/*
 * Two commands handle the level mark on a plan. The create command takes the mark's settings from
 * a dialog and lets a jig place the mark. Only after a successful drag does it lock the document,
 * append the jig's polyline to the current space and write the settings into the polyline's
 * extended data. The convert command replaces a multileader tagged as this mark with a zero-length
 * polyline at the content position, whose extended data records the offset to each leader arrow.
 */
using Autodesk.AutoCAD.ApplicationServices;
using Autodesk.AutoCAD.Runtime;
using System.Windows.Forms;
using System.Collections.Generic;

using Autodesk.AutoCAD.EditorInput;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Geometry;
using Autodesk.AutoCAD.Colors;
using Telrarex;

using AcadApp = Autodesk.AutoCAD.ApplicationServices.Application;
using SPDS.NET.Entities;
using SPDS.NET.UI;
using SPDS.NET.UI.Marks;
using SPDS.NET.Helpers;
using Telrarex.Entities;
using System.Linq;

namespace SPDS.NET
{
    public static class MainLevelPlanMarkClass
    {
        /// <summary>
        /// Команда создания отметки уровня на плане
        /// </summary>
        [CommandMethod("TELRAREX", "SPDSNET_LevelPlanMark_Create", CommandFlags.Modal, HelpFileName = "SPDSExtension.chm", DisplayName = "Html\\LevelMarkOnPlan")]
        public static void SPDSNET_LevelPlanMark_Create()
        {
            Document doc = Autodesk.AutoCAD.ApplicationServices.Core.Application.DocumentManager.MdiActiveDocument;
            Database db = doc.Database;
            Editor ed = doc.Editor;

            // The dialog receives null, so it starts without an existing mark; any result other
            // than OK ends the command before the drawing is touched.
            LevelPlanMarkDialog lg = new LevelPlanMarkDialog(null);
            if (AcadApp.ShowModalDialog(lg) != System.Windows.Forms.DialogResult.OK) return;
            LevelPlanMarkerClass mark = lg.Mark;
            using (LevelPlanMarkerJigClass markjig = new LevelPlanMarkerJigClass(mark))
            {
                // The drag runs before the document is locked; a cancelled drag returns with
                // nothing written.
                PromptResult pr = ed.Drag(markjig);

                if (pr.Status != PromptStatus.OK) return;
                Polyline pline = markjig.pline;

                using (doc.LockDocument(DocumentLockMode.ProtectedAutoWrite, null, null, false))
                using (Transaction tr = doc.Database.TransactionManager.StartOpenCloseTransaction())
                {
                    BlockTableRecord curspace = (BlockTableRecord)tr.GetObject(db.CurrentSpaceId, OpenMode.ForRead, false, true);
                    // Write access to the current space is taken only for the append.
                    using (new UpgradeOpen(curspace))
                        curspace.AppendEntity(pline);
                    tr.AddNewlyCreatedDBObject(pline, true);

                    // The extended data is written once the polyline is in the database, inside
                    // the same transaction.
                    XDataClass.XDataWrite(pline, mark);

                    tr.Commit();
                }
            }
        }

        /// <summary>
        /// Команда конвертации отметки уровня на плане
        /// </summary>
        [CommandMethod("TELRAREX", "SPDSNET_LevelPlanMark_Convert", CommandFlags.Modal, HelpFileName = "SPDSExtension.chm", DisplayName = "Html\\LevelMarkOnPlan")]
        public static void SPDSNET_LevelPlanMark_Convert()
        {
            Document doc = Autodesk.AutoCAD.ApplicationServices.Core.Application.DocumentManager.MdiActiveDocument;
            Database db = doc.Database;
            Editor ed = doc.Editor;

            using (OpenCloseTransaction otr = new OpenCloseTransaction())
            {
                // The current space is opened for write before the prompt, because the replacement
                // polyline is appended to it.
                BlockTableRecord curspace = (BlockTableRecord)otr.GetObject(db.CurrentSpaceId, OpenMode.ForWrite, false, true);

                PromptEntityOptions peo = new PromptEntityOptions(MainClass.lang.LevelPlanMark.SelectEntToConvert);
                peo.AllowNone = false;
                PromptEntityResult per = ed.GetEntity(peo);
                if (per.Status != PromptStatus.OK)
                {
                    otr.Abort();
                    return;
                }
                // Any entity that is not a multileader gives null here and ends in the error
                // message.
                MLeader mld = otr.GetObject(per.ObjectId, OpenMode.ForWrite, false, true) as MLeader;
                if (mld != null)
                {
                    if (XDataClass.IsEntIsTelrarex(mld, ConstantClass.SPDSNamesClass.LevelPlanMark))
                    {
                        LevelMarkOnPlan lpm = new LevelMarkOnPlan(mld);

                        // Collects the first vertex of every leader line across all leaders; these
                        // points are the arrow starts.
                        List<int> idx = new List<int>();
                        var ldrs = lpm.BaseEntity.GetLeaderIndexes();
                        foreach (int item in ldrs)
                        { foreach (int ldr in lpm.BaseEntity.GetLeaderLineIndexes(item)) idx.Add(ldr); }

                        List<Point3d> pnts = idx.Select(index => lpm.BaseEntity.GetFirstVertex(index)).ToList();

                        // A multileader with no leader lines has no arrows to record and is
                        // reported as an error.
                        if (pnts.Count > 0)
                        {
                            // Both vertices lie at ContentsPosition, so the polyline has zero
                            // length and only marks where the content sits.
                            Polyline markleader = new Polyline();
                            markleader.AddVertexAt(0, SupportClass.Point3DTo2D(lpm.ContentsPosition), 0, 0, 0);
                            markleader.AddVertexAt(1, new Point2d(lpm.ContentsPosition.X, lpm.ContentsPosition.Y), 0, 0, 0);
                            curspace.AppendEntity(markleader);
                            otr.AddNewlyCreatedDBObject(markleader, true);

                            // The marker is built from the multileader's own properties; when it
                            // is not Correct, the polyline is erased and the multileader is kept.
                            LevelPlanMarkerClass lg = new LevelPlanMarkerClass(lpm);

                            if (lg.Correct)
                            {
                                // The offset to each arrow start is stored as a node, also when
                                // there is a single leader line.
                                for (int i = 0; i < pnts.Count; i++)
                                {
                                    // Each node is the vector from the content position to one
                                    // arrow start, e.g. content at (10,5) and an arrow at (4,2)
                                    // give (-6,-3).
                                    lg.Nodes.Add(markleader.GetPoint2dAt(0).GetVectorTo(SupportClass.Point3DTo2D(pnts[i])));
                                }
                                XDataClass.XDataWrite(markleader, lg);
                                // The multileader is erased only after the replacement polyline
                                // holds the mark's data.
                                mld.Erase(true);
                                ed.WriteMessage(MainClass.lang.LevelPlanMark.ConvertOK);
                            }
                            else
                            {
                                markleader.Erase(true);
                                ed.WriteMessage(MainClass.lang.LevelPlanMark.ConvertError);
                            }
                        }
                        else ed.WriteMessage(MainClass.lang.LevelPlanMark.ConvertError);
                    }
                    else ed.WriteMessage(MainClass.lang.LevelPlanMark.ConvertError);
                }
                else ed.WriteMessage(MainClass.lang.LevelPlanMark.ConvertError);

                // Commit runs on every path past the selection, saving the new polyline together
                // with the erasure.
                otr.Commit();
            }
        }
    }
}
