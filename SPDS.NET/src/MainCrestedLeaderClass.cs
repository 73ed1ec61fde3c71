/*
 * Provides create and convert commands for crested leaders, which are kept as polylines with
 * leader settings in attached XData. Creation takes settings from a modal dialog and then loops
 * over ed.Drag with CrestedLeaderJig. The jig's CurrentInput stage decides what OK or Enter means,
 * and an angle-step keyword can change the step during the command. Conversion builds a polyline
 * for a tagged MLeader that runs from the first leader line start, through a 45-degree knee, to
 * the content position. It stores the other leader starts as offsets from the first and erases the
 * MLeader only when the settings are valid.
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
    public static class MainCrestedLeaderClass{

        [CommandMethod("TELRAREX", "SPDSNET_CrestedLeader_Create", null, CommandFlags.Modal, null, "SPDSExtension.chm", "Html\\CrestedLeader")]
        public static void SPDSNET_CrestedLeader_Create(){
            Document doc = Application.DocumentManager.MdiActiveDocument;
            Editor ed = doc.Editor;
            CrestedLeaderCreateDialog lcd = new CrestedLeaderCreateDialog(null);
            if (Application.ShowModalDialog(lcd) != DialogResult.OK){
                return;
            }
            CrestedLeaderClass ld = lcd.Leader;
            PromptResult pr;
            // The jig holds the input stage and polyline across Drag calls; no start point is
            // asked for separately, because the first Drag supplies it.
            CrestedLeaderJig cl = new CrestedLeaderJig(ld);
            do {
                pr = ed.Drag(cl);
                // The keyword is answered with a second prompt whose result replaces pr, so
                // cancelling that prompt also ends the loop.
                if (pr.Status == PromptStatus.Keyword) {
                    if (pr.StringResult == MainClass.lang.CrestedLeader.AngleStep){
                        // The choices are offered in this order: arbitrary, then 15, 30, 45 and 90
                        // degree steps; the current step is the default.
                        List<string> keywordsList = new List<string>{
                            SupportClass.AngleStepToString(AngleStepEnum.Arbitrary),
                            SupportClass.AngleStepToString(AngleStepEnum.Angle_15),
                            SupportClass.AngleStepToString(AngleStepEnum.Angle_30),
                            SupportClass.AngleStepToString(AngleStepEnum.Angle_45),
                            SupportClass.AngleStepToString(AngleStepEnum.Angle_90)
                        };

                        PromptHelper ph = new PromptHelper(doc.Editor);
                        pr = ph.PromptForKeywordSelection(MainClass.lang.CrestedLeader.EnterLineAngleStep,
                            keywordsList, false, SupportClass.AngleStepToString(ld.AngleStep));

                        if (pr.Status == PromptStatus.OK){
                            // A string that maps to no step leaves the current step unchanged.
                            AngleStepEnum? es = SupportClass.StringToLeaderAngleStep(pr.StringResult);
                            if (es != null){
                                ld.AngleStep = (AngleStepEnum)es;
                                // The step is also stored in the static default, so later crested
                                // leaders start with the chosen step.
                                CrestedLeaderClass.AngleStepDefault = ld.AngleStep;
                            }
                        }
                    }
                } else if (pr.Status == PromptStatus.OK){
                    switch (cl.CurrentInput){
                        case CrestedLeaderJig.CrestedLeaderJigInputEnum.FirstPoint:
                            cl.CurrentInput = CrestedLeaderJig.CrestedLeaderJigInputEnum.SecondPoint;
                            break;
                        case CrestedLeaderJig.CrestedLeaderJigInputEnum.SecondPoint:
                            // The arrow stage is entered only once the jig has built a polyline;
                            // otherwise OK stays at the second-point stage.
                            if (cl.pline != null){
                                cl.CurrentInput = CrestedLeaderJig.CrestedLeaderJigInputEnum.Arrrows;
                            }
                            break;
                        case CrestedLeaderJig.CrestedLeaderJigInputEnum.Arrrows:
                            // Each OK in the arrow stage commits one more arrow point.
                            cl.CommitLastPoint();
                            break;
                    }
                } else if (pr.Status == PromptStatus.None){
                    // Enter before the first point ends the command with nothing drawn; Enter at
                    // the second-point stage does nothing and dragging continues.
                    if (cl.CurrentInput == CrestedLeaderJig.CrestedLeaderJigInputEnum.FirstPoint){
                        return;
                    }
                    if (cl.CurrentInput == CrestedLeaderJig.CrestedLeaderJigInputEnum.Arrrows){
                        // Commit(null) finalizes the jig before its polyline is styled and added.
                        cl.Commit(null);
                        using (DocumentLock docLock = doc.LockDocument(DocumentLockMode.ProtectedAutoWrite, null, null, false)){
                            using (OpenCloseTransaction tr = doc.Database.TransactionManager.StartOpenCloseTransaction()) {
                                // Colour and layer come from the dialog's style and are applied
                                // before the polyline joins the current space.
                                cl.pline.Color = ld.Style.Color;
                                SupportClass.SetLayer(cl.pline, ld.Style.LayerName);
                                // The space is opened for read and switched to write only for the
                                // append, through UpgradeOpen.
                                BlockTableRecord btr = (BlockTableRecord) tr.GetObject(doc.Database.CurrentSpaceId, OpenMode.ForRead, false, true);
                                using (new UpgradeOpen(btr)) {
                                    btr.AppendEntity(cl.pline);
                                }

                                tr.AddNewlyCreatedDBObject(cl.pline, true);
                                // The settings XData is written once the polyline is part of the
                                // transaction.
                                XDataClass.XDataWrite(cl.pline, ld);
                                tr.Commit();
                            }
                        }
                        return;
                    }
                }
            }while (pr.Status != PromptStatus.Cancel && (pr.Status != PromptStatus.OK || pr.Status != PromptStatus.None));
        }



        [CommandMethod("TELRAREX", "SPDSNET_CrestedLeader_Convert", null, CommandFlags.Modal, null, "SPDSExtension.chm", "Html\\CrestedLeader")]
        public static void SPDSNET_CrestedLeader_Convert(){
            Document doc = Application.DocumentManager.MdiActiveDocument;
            Database db = doc.Database;
            Editor ed = doc.Editor;
            using (OpenCloseTransaction tr = new OpenCloseTransaction()){
                BlockTableRecord btr = (BlockTableRecord) tr.GetObject(db.CurrentSpaceId, OpenMode.ForWrite, false, true);
                PromptEntityOptions peo = new PromptEntityOptions(MainClass.lang.CrestedLeader.SelectEntToConvert){AllowNone = false};
                PromptEntityResult per = ed.GetEntity(peo);
                if (per.Status != PromptStatus.OK){
                    tr.Abort();
                    return;
                }

                // A pick that is not an MLeader gives null, and the transaction is aborted so
                // nothing changes.
                MLeader ent = tr.GetObject(per.ObjectId, OpenMode.ForWrite, false, true) as MLeader;
                if (ent == null){
                    ed.WriteMessage(MainClass.lang.CrestedLeader.ConvertError);
                    tr.Abort();
                    return;
                }

                if (XDataClass.IsEntIsTelrarex(ent, ConstantClass.SPDSNamesClass.CrestedLeader)){
                    CrestedLeader cr = new CrestedLeader(ent);
                    // The settings are built from the MLeader before any geometry, and their
                    // Correct flag decides the outcome below.
                    CrestedLeaderClass new_dm = new CrestedLeaderClass(cr);
                    // Gathers every leader line index across all leaders of the MLeader.
                    List<int> gg = new List<int>();
                    ArrayList indexes = cr.BaseEntity.GetLeaderIndexes();
                    foreach (int index in indexes){
                        foreach (int lin in cr.BaseEntity.GetLeaderLineIndexes(index)){
                            gg.Add(lin);
                        }
                    }

                    // Takes the start vertex of each leader line; l[0] anchors the new polyline
                    // and the offsets.
                    List<Point3d> l = gg.Select(index => cr.BaseEntity.GetFirstVertex(index)).ToList();
                    if (l.Count() > 0) {
                        // A temporary horizontal line from l[0] is rotated 45 degrees
                        // counterclockwise about l[0] to give the sloped part; it is never added
                        // to the database.
                        using (Line ln1 = new Line(l[0], new Point3d(l[0].X + 10, l[0].Y, 0))){
                            ln1.TransformBy(Matrix3d.Rotation(Math.PI / 4, Vector3d.ZAxis, l[0]));
                            Point3d pt2 = cr.ContentsPosition;
                            // A temporary horizontal line through the content position forms the
                            // shelf.
                            using (Line ln2 = new Line(pt2, new Point3d(pt2.X + 10, pt2.Y, 0))){
                                using (Point3dCollection colp = new Point3dCollection()){
                                    // Both lines are extended, so the crossing is found beyond
                                    // their 10-unit lengths; for l[0]=(0,0) and content at (5,3),
                                    // y=x meets y=3 at (3,3).
                                    ln1.IntersectWith(ln2, Intersect.ExtendBoth, colp, IntPtr.Zero, IntPtr.Zero);
                                    Point3d pt3 = pt2;
                                    // If no intersection comes back, the knee falls back to the
                                    // content position.
                                    if (colp.Count > 0) {
                                        pt3 = colp[0];
                                    }
                                    Polyline newPline = new Polyline();
                                    newPline.AddVertexAt(0, SupportClass.Point3DTo2D(l[0]), 0, 0, 0);
                                    newPline.AddVertexAt(1, SupportClass.Point3DTo2D(pt3), 0, 0, 0);
                                    // The vertices are the first leader start, the knee and the
                                    // content position; in the example these are (0,0), (3,3) and
                                    // (5,3).
                                    newPline.AddVertexAt(2, SupportClass.Point3DTo2D(pt2), 0, 0, 0);
                                    // The polyline is appended before Correct is checked, so the
                                    // invalid branch erases it.
                                    btr.AppendEntity(newPline);
                                    tr.AddNewlyCreatedDBObject(newPline, true);
                                    if (new_dm.Correct){
                                        if (l.Count() > 1) {
                                            for (int i = 1; i < l.Count(); ++i){
                                                // Further leader starts are stored as 2D offsets
                                                // from the first, with Z dropped; l[1]=(2,-1) and
                                                // l[0]=(0,0) give (2,-1).
                                                Vector3d vec = l[0].GetVectorTo(l[i]);
                                                new_dm.ArrowPoints.Add(new Vector2d(vec.X, vec.Y));
                                            }
                                        }
                                        XDataClass.XDataWrite(newPline, new_dm);
                                        // The MLeader is erased only after the new polyline
                                        // carries the XData.
                                        ent.Erase(true);
                                        ed.WriteMessage(MainClass.lang.CrestedLeader.ConvertOK);
                                    } else{
                                        newPline.Erase(true);
                                        ed.WriteMessage(MainClass.lang.CrestedLeader.ConvertError);
                                    }
                                }
                            }
                        }
                    } else{
                        ed.WriteMessage(MainClass.lang.CrestedLeader.ConvertError);
                    }
                } else{
                    ed.WriteMessage(MainClass.lang.CrestedLeader.ConvertError);
                }

                // Every branch that reaches this point commits, including those that only erased
                // the new polyline or reported an error.
                tr.Commit();
            }
        }
    }
}
