/*
 * Provides two AutoCAD commands for chain leaders, which are stored as polylines with leader
 * settings in attached XData. The create command takes settings from a modal dialog and asks for a
 * first point. It then loops over ed.Drag with ChainLeaderJig, and the jig's CurrentInput stage
 * decides what each OK or Enter response means. Only the Text stage writes the jig's polyline to
 * the current space. The convert command turns a tagged MLeader into a two-vertex polyline from
 * its first leader line start to the content position, records the other leader starts as
 * distances along it, and erases the MLeader only when conversion succeeds.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using Autodesk.AutoCAD.ApplicationServices;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.EditorInput;
using Autodesk.AutoCAD.Geometry;
using Autodesk.AutoCAD.Runtime;
using Telrarex.Entities;
using SPDS.NET.Entities;
using SPDS.NET.Helpers;
using SPDS.NET.UI.Leaders;
using Application = Autodesk.AutoCAD.ApplicationServices.Application;
using Exception = Autodesk.AutoCAD.Runtime.Exception;

namespace SPDS.NET{
    public static class MainChainLeaderClass{
        [CommandMethod("TELRAREX", "SPDSNET_ChainLeader_Create", null, CommandFlags.Modal, null, "SPDSExtension.chm", "Html\\ChainLeader")]
        public static void SPDSNET_ChainLeader_Create(){
            Document doc = Application.DocumentManager.MdiActiveDocument;
            Database db = doc.Database;
            Editor ed = doc.Editor;

            ChainLeaderCreateDialog lcd = new ChainLeaderCreateDialog(null);
            // Cancelling the dialog ends the command before any point is requested.
            if (Application.ShowModalDialog(lcd) != DialogResult.OK){
                return;
            }
            ChainLeaderClass ld = lcd.Leader;
            // AllowNone lets Enter return PromptStatus.None, which is turned away below just like
            // a cancel, so a first point is required.
            PromptPointOptions pno = new PromptPointOptions(MainClass.lang.ChainLeader.PickPoint1){AllowNone = true};
            PromptPointResult ppr = ed.GetPoint(pno);
            if (ppr.Status != PromptStatus.OK){
                return;
            }
            Point3d pt1 = ppr.Value;
            PromptResult pr;
            // The jig keeps its own input stage and polyline across repeated Drag calls, and the
            // switch below advances that stage.
            ChainLeaderJig lj = new ChainLeaderJig(ld, pt1);
            do{
                pr = ed.Drag(lj);
                if (pr.Status == PromptStatus.OK){
                    switch (lj.CurrentInput){
                        // The first dragged point after pt1 is committed, and the jig moves on to
                        // collecting further points.
                        case ChainLeaderJig.InputEnum.SecondPoint:
                            lj.CommitLastPoint();
                            lj.CurrentInput = ChainLeaderJig.InputEnum.NextPoint;
                            break;
                        case ChainLeaderJig.InputEnum.NextPoint:
                            lj.CommitLastPoint();
                            break;
                        // OK at the Text stage finishes the leader: the jig's polyline is added to
                        // the current space and tagged with the dialog's settings.
                        case ChainLeaderJig.InputEnum.Text:
                            using (DocumentLock docLock = doc.LockDocument(DocumentLockMode.ProtectedAutoWrite, null, null, false)){
                                using (OpenCloseTransaction tr = doc.Database.TransactionManager.StartOpenCloseTransaction()){
                                    // The space is opened for read and is upgraded to write only
                                    // for the append, through UpgradeOpen.
                                    BlockTableRecord btr = (BlockTableRecord)tr.GetObject(doc.Database.CurrentSpaceId, OpenMode.ForRead, false, true);
                                    using (new UpgradeOpen(btr)) {
                                        btr.AppendEntity(lj.pline);
                                    }
                                    tr.AddNewlyCreatedDBObject(lj.pline, true);
                                    // The settings XData is written after the polyline has been
                                    // added to the transaction.
                                    XDataClass.XDataWrite(lj.pline, ld);
                                    tr.Commit();
                                }
                            }
                            return;
                    }
                } else if (pr.Status == PromptStatus.None){
                    // Enter before any second point ends the command without creating anything.
                    if (lj.CurrentInput == ChainLeaderJig.InputEnum.SecondPoint){
                        return;
                    }
                    // Enter while adding points switches to the text stage, and the next Drag call
                    // runs in that stage.
                    if (lj.CurrentInput == ChainLeaderJig.InputEnum.NextPoint){
                        lj.CurrentInput = ChainLeaderJig.InputEnum.Text;
                    }
                } else if (pr.Status == PromptStatus.Cancel){
                    // Cancel ends the loop, so the jig's polyline is never added to the drawing.
                    break;
                }
            }while (pr.Status != PromptStatus.Cancel && (pr.Status != PromptStatus.OK || pr.Status != PromptStatus.None));
        }

        [CommandMethod("TELRAREX", "SPDSNET_ChainLeader_Convert", null, CommandFlags.Modal, null, "SPDSExtension.chm", "Html\\ChainLeader")]
        public static void SPDSNET_ChainLeader_Convert(){
            Document doc = Application.DocumentManager.MdiActiveDocument;
            Database db = doc.Database;
            Editor ed = doc.Editor;
            using (OpenCloseTransaction tr = new OpenCloseTransaction()){
                BlockTableRecord btr = (BlockTableRecord) tr.GetObject(db.CurrentSpaceId, OpenMode.ForWrite, false, true);
                PromptEntityOptions peo = new PromptEntityOptions(MainClass.lang.ChainLeader.SelectEntToConvert){
                    AllowNone = false
                };
                PromptEntityResult per = ed.GetEntity(peo);
                if (per.Status != PromptStatus.OK){
                    tr.Abort();
                    return;
                }
                MLeader ent = tr.GetObject(per.ObjectId, OpenMode.ForWrite, false, true) as MLeader;
                // Only MLeaders whose XData marks them as chain leaders are converted; any other
                // pick just reports the conversion error.
                if (ent != null && XDataClass.IsEntIsTelrarex(ent, ConstantClass.SPDSNamesClass.ChainLeader)){
                    ChainLeader cl = new ChainLeader(ent);

                    // Gathers every leader line index across all leaders of the MLeader, in the
                    // order the API returns them.
                    List<int> gg = new List<int>();
                    ArrayList indexes = cl.BaseEntity.GetLeaderIndexes();
                    foreach (int index in indexes){
                        foreach (int lin in cl.BaseEntity.GetLeaderLineIndexes(index)){
                            gg.Add(lin);
                        }
                    }
                    // Takes the start vertex of each leader line; l[0] becomes the polyline start
                    // and the rest become arrow positions.
                    List<Point3d> l = gg.Select(index => cl.BaseEntity.GetFirstVertex(index)).ToList();
                    if (l.Count() > 0){
                        Polyline newPline = new Polyline();
                        newPline.AddVertexAt(0, SupportClass.Point3DTo2D(l[0]), 0, 0, 0);
                        // The polyline has exactly two vertices, the first leader line start and
                        // the content position, for example (0,0) and (10,0).
                        newPline.AddVertexAt(1, SupportClass.Point3DTo2D(cl.ContentsPosition), 0, 0, 0);
                        
                        // The polyline is added before the settings are checked, so the failure
                        // paths below erase it.
                        btr.AppendEntity(newPline);
                        tr.AddNewlyCreatedDBObject(newPline, true);
                        ChainLeaderClass new_dm = new ChainLeaderClass(cl);
                        try{
                            if (new_dm.Correct){
                                if (l.Count() > 1) {
                                    for (int i = 1; i < l.Count(); ++i){
                                        // Each further leader start is stored as its distance
                                        // along the polyline; with the example polyline, a start
                                        // at (4,0) gives 4. Any exception raised in this block is
                                        // handled by the catch below.
                                        double dist = newPline.GetDistAtPoint(l[i]);
                                        new_dm.ArrowPoints.Add(dist);
                                    }
                                }
                                XDataClass.XDataWrite(newPline, new_dm);
                                // The source MLeader is erased only after the new polyline carries
                                // its XData.
                                ent.Erase(true);
                                ed.WriteMessage(MainClass.lang.ChainLeader.ConvertOK);
                            } else{
                                newPline.Erase(true);
                                ed.WriteMessage(MainClass.lang.ChainLeader.ConvertError);
                            }
                        } catch{
                            // Any exception during conversion removes the new polyline and leaves
                            // the MLeader in place.
                            newPline.Erase(true);
                            ed.WriteMessage(MainClass.lang.ChainLeader.ConvertError);
                        }
                    } else{
                        ed.WriteMessage(MainClass.lang.ChainLeader.ConvertError);
                    }
                } else{
                    ed.WriteMessage(MainClass.lang.ChainLeader.ConvertError);
                }
                // Every branch that reaches this point commits, so the added polyline and any
                // erasures are saved together.
                tr.Commit();
            }
        }
    }
}
