/*
 * Registers AutoCAD commands that draw leader-type annotations as lightweight polylines carrying
 * their settings in extended data, and converts existing multileaders into that form. Each create
 * command shows a modal settings dialog, asks for a first point, and lets a jig preview the shape.
 * It then appends the polyline to the current space and writes its data, inside a document lock
 * and an open-close transaction. Each convert command picks a multileader, checks its kind and
 * builds a two-vertex polyline from it. It keeps that polyline and erases the multileader only
 * when the settings object built from the multileader reports Correct. Construction line marks can
 * only be created.
 */
using System.Collections;
using System.Collections.Generic;

using Autodesk.AutoCAD.ApplicationServices;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.EditorInput;
using Autodesk.AutoCAD.Geometry;
using Autodesk.AutoCAD.Runtime;

using Telrarex.Entities;
using SPDS.NET.Entities;

namespace SPDS.NET
{
    #region Positional leaders

    /// <summary>
    /// Commands for positional leaders: creation through dialog and jig, and conversion of a
    /// matching multileader into the polyline form.
    /// </summary>
    public static class MainPositionalLeaderClass
    {
        /// <summary>
        /// Registered as a modal command with a help topic. The flow is dialog, first point, jig
        /// drag, then a single write transaction.
        /// </summary>
        [CommandMethod("TELRAREX", "SPDSNET_PosLeader_Create", CommandFlags.Modal, "SPDSExtension.chm", @"Html\PositionalLeader")]
        public static void SPDSNET_PosLeader_Create()
        {
            // получаем текущие документ и БД
            Document doc = Application.DocumentManager.MdiActiveDocument;
            Database db = doc.Database;
            Editor ed = doc.Editor;
            
            //Вводим параметры создаваемой выноски
            UI.Leaders.PositionalLeaderCreateDialog createDialog =
                new UI.Leaders.PositionalLeaderCreateDialog(null);
            Application.ShowModalDialog(createDialog);
            // Any dialog result other than OK ends the command before any prompt or database
            // change.
            if (createDialog.DialogResult != System.Windows.Forms.DialogResult.OK) return;
            // The leader settings from the dialog are handed to the jig for the preview and later
            // written to the polyline as extended data.
            PositionalLeaderClass newLeader = createDialog.Leader;

            // создание выноски начинается 
            PromptPointOptions ppo = new PromptPointOptions(MainClass.lang.PositionalLeader.PickPoint1);
            // Enter is allowed but gives a None status, which fails the OK test below, so it ends
            // the command just like Escape.
            ppo.AllowNone = true;
            PromptPointResult resultPoint = ed.GetPoint(ppo);
            if (resultPoint.Status != PromptStatus.OK) return;
            
            //получаем координаты начала выноски
            Point3d pt1 = resultPoint.Value;
            
            // Делаем объект Jig для динамического создания выноски
            using (PositionalLeaderJig plineJig = new PositionalLeaderJig(newLeader, pt1))
            {
                // The jig drives the preview from the first point. Only an accepted drag leads on
                // to the database write, and the jig is disposed when the using block ends,
                // whichever way it exits.
                PromptResult resultPrompt = ed.Drag(plineJig);
                if (resultPrompt.Status != PromptStatus.OK) return;
                
                //сохраняем созданный в Jig объект в постоянном объекте Polyline
                Polyline ent1 = plineJig.Pline;
                // Vertex 1 of the jig's polyline is overwritten with the jig's Pnt22 reduced to
                // 2D, so the stored second vertex is taken from Pnt22.
                ent1.SetPointAt(1, plineJig.Pnt22.Point3DTo2D());

                // Метод постоянного добавления примитивов в базу чертежа
                using (DocumentLock docLock = doc.LockDocument(DocumentLockMode.ProtectedAutoWrite, null, null, false))
                using (OpenCloseTransaction tr = doc.Database.TransactionManager.StartOpenCloseTransaction())
                {
                    //  Присваиваем и закрываем запись в таблице для записи полилинии
                    BlockTableRecord curSpace = (BlockTableRecord)tr.GetObject(db.CurrentSpaceId, OpenMode.ForRead, false, true);
                    // The current space is opened for read and is appended to only inside the
                    // Helpers.UpgradeOpen scope.
                    using (new Helpers.UpgradeOpen(curSpace))
                    {
                        curSpace.AppendEntity(ent1);
                    }
                    // Registering the new polyline with the transaction ties it to the commit. If
                    // the transaction is disposed without commit, the append is undone.
                    tr.AddNewlyCreatedDBObject(ent1, true);

                    // Extended data is written once the polyline is in the database and before
                    // commit, so geometry and settings are committed together. An exception here
                    // leaves the commit unreached.
                    XDataClass.XDataWrite(ent1, newLeader);

                    // Подтверждаем транзакцию
                    tr.Commit();
                }
            }            
        }

        /// <summary>
        /// Converts one multileader and erases the original only on success. The transaction is
        /// committed on every path after a successful pick.
        /// </summary>
        [CommandMethod("TELRAREX", "SPDSNET_PosLeader_Convert", CommandFlags.Modal, "SPDSExtension.chm", @"Html\PositionalLeader")]
        public static void SPDSNET_PosLeader_Convert()
        {
            // получаем текущие документ и БД
            Document doc = Application.DocumentManager.MdiActiveDocument;
            Database db = doc.Database;
            Editor ed = doc.Editor;

            // The transaction is constructed directly rather than from the transaction manager,
            // and no document lock is taken here, unlike in the create commands.
            using (OpenCloseTransaction tr = new OpenCloseTransaction())
            {
                // Запрос на выбор объекта
                PromptEntityOptions eOpt = new PromptEntityOptions(MainClass.lang.PositionalLeader.SelectEntToConvert);
                eOpt.AllowNone = false;

                // Only an OK pick goes on. Any other status aborts the still-empty transaction and
                // returns.
                PromptEntityResult eRes = ed.GetEntity(eOpt);           

                if (eRes.Status != PromptStatus.OK)
                {
                    tr.Abort();
                    return;
                }

                // Opened for write, which the erase on success needs, even on a locked layer. The
                // as-cast yields null for anything that is not a multileader, and that null goes
                // to the error branch.
                MLeader ent = tr.GetObject(eRes.ObjectId, OpenMode.ForWrite, false, true) as MLeader;
                // Only multileaders passing IsEntIsTelrarex for the positional-leader name are
                // converted. Anything else just prints the error message.
                if (ent != null && ent.IsEntIsTelrarex(ConstantClass.SPDSNamesClass.PositionalLeader))
                {

                    // The wrapper exposes the underlying multileader as BaseEntity, plus its
                    // ContentsPosition, both of which the steps below read.
                    Telrarex.Entities.PositionalLeader leader = new Telrarex.Entities.PositionalLeader(ent);

                    // Leader line indexes of every leader cluster are flattened into one list in
                    // enumeration order. For example, clusters 0 and 1 with one line each give two
                    // indexes.
                    List<int> indAll = new List<int>();
                    ArrayList leaderIndexes = leader.BaseEntity.GetLeaderIndexes();
                    foreach (int leaderIndex in leaderIndexes)
                    {
                        foreach (int lineIndex in leader.BaseEntity.GetLeaderLineIndexes(leaderIndex))
                        {
                            indAll.Add(lineIndex);
                        }
                    }

                    List<Point3d> ptsAll = new List<Point3d>();
                    foreach (int indAllItem in indAll)
                    {
                        // Each entry is the first vertex of one leader line, so ptsAll holds one
                        // point per leader line, in the same order as indAll.
                        ptsAll.Add(leader.BaseEntity.GetFirstVertex(indAllItem));
                    }

                    // A multileader with no leader lines leaves nothing to build from. It goes to
                    // the error message without any polyline being created.
                    if (ptsAll.Count > 0)
                    {
                        Polyline newPolyline = new Polyline();

                        // Vertex 0 is the first leader line's first vertex and vertex 1 is the
                        // contents position, both flattened to 2D with zero bulge and width. The
                        // remaining lines' points reach the settings only through ArrowPoints
                        // below.
                        newPolyline.AddVertexAt(0, ptsAll[0].Point3DTo2D(), 0.0, 0.0, 0.0);
                        newPolyline.AddVertexAt(1, leader.ContentsPosition.Point3DTo2D(), 0.0, 0.0, 0.0);
                    
                        // Here the current space is opened straight for write. The polyline is
                        // appended and registered before the settings are checked, so the failure
                        // branch must erase it.
                        BlockTableRecord curSpace = (BlockTableRecord)tr.GetObject(db.CurrentSpaceId, OpenMode.ForWrite, false, true);
                        curSpace.AppendEntity(newPolyline);

                        tr.AddNewlyCreatedDBObject(newPolyline, true);

                        // The settings are built from the multileader wrapper, and their Correct
                        // flag decides whether the polyline is kept.
                        PositionalLeaderClass newLeader = new PositionalLeaderClass(leader);
                        if (newLeader.Correct)
                        {
                            //дополняем StartPoints
                            if (ptsAll.Count > 1)
                            {
                                // Vertex 1 is the contents position, so each extra arrow is stored
                                // as a vector from it. For example, contents at (10,5) and a
                                // second leader line starting at (2,1) give (-8,-4).
                                Point2d topArrowStartPoint = newPolyline.GetPoint2dAt(1);
                                // The loop starts at 1 because ptsAll[0] is already vertex 0 of
                                // the polyline.
                                for (int i = 1; i < ptsAll.Count; i++)
                                {
                                    newLeader.ArrowPoints.Add(topArrowStartPoint.GetVectorTo(ptsAll[i].Point3DTo2D()));
                                }
                            }

                            // Settings, including any added arrow vectors, are written before the
                            // source multileader is erased. Both changes take effect on the commit
                            // below.
                            XDataClass.XDataWrite(newPolyline, newLeader);
                            ent.Erase(true);
                            ed.WriteMessage(MainClass.lang.PositionalLeader.ConvertOK);
                        }
                        else
                        {
                            // The polyline appended above is erased again, so a failed conversion
                            // leaves the drawing with only the original multileader.
                            newPolyline.Erase(true);
                            ed.WriteMessage(MainClass.lang.PositionalLeader.ConvertError);
                        }
                    }
                    else
                    {
                        ed.WriteMessage(MainClass.lang.PositionalLeader.ConvertError);
                    }
                }
                else
                {
                    ed.WriteMessage(MainClass.lang.PositionalLeader.ConvertError);
                }
                
                // Every branch after a successful pick reaches this commit, so the erase of the
                // multileader or of the rejected polyline is committed.
                tr.Commit();
            }


        }        
    }

    #endregion

    #region Text multileaders

    /// <summary>
    /// Commands for multiline text leaders. They follow the same create and convert flow as
    /// positional leaders, with colour and layer taken from the chosen style.
    /// </summary>
    public static class MainMultiTextLeaderClass
    {
        [CommandMethod("TELRAREX", "SPDSNET_MTextLeader_Create", CommandFlags.Modal, "SPDSExtension.chm", @"Html\StageConstructionLeader")]
        public static void SPDSNET_MTextLeader_Create()
        {
            // получаем текущие документ и БД
            Document doc = Application.DocumentManager.MdiActiveDocument;
            Database db = doc.Database;
            Editor ed = doc.Editor;

            //Вводим параметры создаваемой выноски
            UI.Leaders.MultiTextLeaderCreateDialog createDialog =
                new UI.Leaders.MultiTextLeaderCreateDialog(null);
            Application.ShowModalDialog(createDialog);
            if (createDialog.DialogResult != System.Windows.Forms.DialogResult.OK) return;
            MultiTextLeaderClass newLeader = createDialog.Leader;
            
            // создание выноски начинается 
            PromptPointOptions ppo = new PromptPointOptions(MainClass.lang.MultiTextLeader.PickPoint1);
            ppo.AllowNone = true;
            PromptPointResult resultPoint = ed.GetPoint(ppo);
            // As above, Enter yields None here and ends the command with nothing drawn.
            if (resultPoint.Status != PromptStatus.OK) return;

            //получаем координаты начала выноски
            Point3d pt1 = resultPoint.Value;

            // Делаем объект Jig для динамического создания выноски
            using (MultiTextLeaderJig plineJig = new MultiTextLeaderJig(newLeader, pt1))
            {
                PromptResult resultPrompt = ed.Drag(plineJig);
                if (resultPrompt.Status != PromptStatus.OK) return;

                //сохраняем созданный в Jig объект в постоянном объекте Polyline
                Polyline ent1 = plineJig.Pline;
                // As in the positional leader, the stored vertex 1 is replaced by the jig's Pnt22.
                ent1.SetPointAt(1, plineJig.Pnt22.Point3DTo2D());

                // Метод постоянного добавления примитивов в базу чертежа
                using (DocumentLock docLock = doc.LockDocument(DocumentLockMode.ProtectedAutoWrite, null, null, false))
                using (OpenCloseTransaction tr = doc.Database.TransactionManager.StartOpenCloseTransaction())
                {
                    // Colour and layer come from the style chosen in the dialog and are set before
                    // the polyline is appended.
                    ent1.Color = newLeader.Style.Color;

                    ent1.SetLayer(newLeader.Style.LayerName);

                    //  Присваиваем и закрываем запись в таблице для записи полилинии
                    BlockTableRecord curSpace = (BlockTableRecord)tr.GetObject(db.CurrentSpaceId, OpenMode.ForRead, false, true);
                    using (new Helpers.UpgradeOpen(curSpace))
                    {
                        curSpace.AppendEntity(ent1);
                    }
                    tr.AddNewlyCreatedDBObject(ent1, true);

                    XDataClass.XDataWrite(ent1, newLeader);

                    // Подтверждаем транзакцию
                    tr.Commit();
                }
            }            
        }

        /// <summary>
        /// Mirrors the positional-leader conversion, but builds the settings from a StageLeader
        /// wrapper and adds no arrow vectors.
        /// </summary>
        [CommandMethod("TELRAREX", "SPDSNET_MTextLeader_Convert", CommandFlags.Modal, "SPDSExtension.chm", @"Html\StageConstructionLeader")]
        public static void SPDSNET_MTextLeader_Convert()
        {
            // получаем текущие документ и БД
            Document doc = Application.DocumentManager.MdiActiveDocument;
            Database db = doc.Database;
            Editor ed = doc.Editor;

            using (OpenCloseTransaction tr = new OpenCloseTransaction())
            {
                // Запрос на выбор объекта
                PromptEntityOptions eOpt = new PromptEntityOptions(MainClass.lang.MultiTextLeader.SelectEntToConvert);
                eOpt.AllowNone = false;

                PromptEntityResult eRes = ed.GetEntity(eOpt);

                if (eRes.Status != PromptStatus.OK)
                {
                    tr.Abort();
                    return;
                }

                MLeader ent = tr.GetObject(eRes.ObjectId, OpenMode.ForWrite, false, true) as MLeader;
                // Only multileaders passing the check for the multitext-leader name are converted.
                // Anything else prints the error message.
                if (ent != null && ent.IsEntIsTelrarex(ConstantClass.SPDSNamesClass.MultiTextLeader))
                {

                    StageLeader leader = new StageLeader(ent);

                    List<int> indAll = new List<int>();
                    ArrayList leaderIndexes = leader.BaseEntity.GetLeaderIndexes();
                    foreach (int leaderIndex in leaderIndexes)
                    {
                        foreach (int lineIndex in leader.BaseEntity.GetLeaderLineIndexes(leaderIndex))
                        {
                            indAll.Add(lineIndex);
                        }
                    }

                    List<Point3d> ptsAll = new List<Point3d>();
                    foreach (int indAllItem in indAll)
                    {
                        ptsAll.Add(leader.BaseEntity.GetFirstVertex(indAllItem));
                    }

                    if (ptsAll.Count > 0)
                    {
                        Polyline newPolyline = new Polyline();

                        // Vertex 0 is the first collected leader point and vertex 1 is the
                        // contents position. This conversion writes nothing further for additional
                        // leader lines.
                        newPolyline.AddVertexAt(0, ptsAll[0].Point3DTo2D(), 0.0, 0.0, 0.0);
                        newPolyline.AddVertexAt(1, leader.ContentsPosition.Point3DTo2D(), 0.0, 0.0, 0.0);

                        BlockTableRecord curSpace = (BlockTableRecord)tr.GetObject(db.CurrentSpaceId, OpenMode.ForWrite, false, true);
                        curSpace.AppendEntity(newPolyline);

                        tr.AddNewlyCreatedDBObject(newPolyline, true);

                        MultiTextLeaderClass newLeader = new MultiTextLeaderClass(leader);
                        // Correct decides between keeping the polyline with its data and erasing
                        // it again, as in the positional conversion.
                        if (newLeader.Correct)
                        {
                            XDataClass.XDataWrite(newPolyline, newLeader);
                            ent.Erase(true);
                            ed.WriteMessage(MainClass.lang.MultiTextLeader.ConvertOK);
                        }
                        else
                        {
                            newPolyline.Erase(true);
                            ed.WriteMessage(MainClass.lang.MultiTextLeader.ConvertError);
                        }
                    }
                    else
                    {
                        ed.WriteMessage(MainClass.lang.MultiTextLeader.ConvertError);
                    }
                }
                else
                {
                    ed.WriteMessage(MainClass.lang.MultiTextLeader.ConvertError);
                }

                // Committed on every path after a successful pick, as in the positional
                // conversion.
                tr.Commit();
            }


        }
    }

    #endregion

    #region Line constuction marks (creation only)
    
    /// <summary>
    /// Creates a line construction mark from the dialog settings and three picks. The picks are a
    /// start point, a second line point, and a point whose projection onto the line sets the mark's
    /// offset.
    /// </summary>
    public static class MainConstuctionLineMarkClass
    {
        [CommandMethod("TELRAREX", "SPDSNET_CLineMark_Create", CommandFlags.Modal, "SPDSExtension.chm", @"Html\LineConstructionMarking")]
        public static void SPDSNET_CLineMark_Create()
        {
            // получаем текущие документ и БД
            Document doc = Application.DocumentManager.MdiActiveDocument;
            Database db = doc.Database;
            Editor ed = doc.Editor;

            //Вводим параметры создаваемой выноски
            UI.Leaders.ConstructionMarkLineCreateDialog createDialog =
                new UI.Leaders.ConstructionMarkLineCreateDialog(null);
            Application.ShowModalDialog(createDialog);
            if (createDialog.DialogResult != System.Windows.Forms.DialogResult.OK) return;
            ConstructionMarkLineClass newMark = createDialog.Mark;

            // создание выноски начинается 
            PromptPointOptions ppo = new PromptPointOptions(MainClass.lang.CLine.PickPoint1);
            ppo.AllowNone = true;
            PromptPointResult resultPoint = ed.GetPoint(ppo);
            if (resultPoint.Status != PromptStatus.OK) return;

            //получаем координаты начала выноски
            Point3d pt1 = resultPoint.Value;

            // Делаем объект Jig для динамического создания выноски
            ConstructionMarkLineJig plineJig = new ConstructionMarkLineJig(newMark, pt1) { CurrentInput = 0 };
            
            // The first drag runs with CurrentInput 0 and yields pnt2, the line's second point.
            // Cancelling ends the command with nothing written.
            PromptResult resultPrompt = ed.Drag(plineJig);
            if (resultPrompt.Status != PromptStatus.OK) return;
            
            // next point
            Point3d pt2 = plineJig.pnt2;
            // pt2 is read before the jig is switched to its second input, which yields pnt3 on the
            // next drag.
            plineJig.CurrentInput = 1;

            resultPrompt = ed.Drag(plineJig);
            if (resultPrompt.Status != PromptStatus.OK) return;

            // создание выноски заканчивается

            using (DocumentLock docLock = doc.LockDocument(DocumentLockMode.ProtectedAutoWrite, null, null, false))
            using (OpenCloseTransaction tr = doc.Database.TransactionManager.StartOpenCloseTransaction())
            {
                // pnt3 is the point whose position along the line becomes the mark's offset.
                Point3d pt3 = plineJig.pnt3;

                // The polyline is the straight line from the first pick to pnt2, in the style's
                // colour and on its layer.
                Polyline textPline = new Polyline() { Color = newMark.Style.Color }; 
                textPline.AddVertexAt(0, pt1.Point3DTo2D(), 0.0, 0.0, 0.0);
                textPline.AddVertexAt(1, pt2.Point3DTo2D(), 0.0, 0.0, 0.0);
                textPline.SetLayer(newMark.Style.LayerName);
                
                //  Присваиваем и закрываем запись в таблице для записи полилинии
                BlockTableRecord curSpace = (BlockTableRecord)tr.GetObject(db.CurrentSpaceId, OpenMode.ForRead, false, true);
                using (new Helpers.UpgradeOpen(curSpace))
                {
                    curSpace.AppendEntity(textPline);
                }
                tr.AddNewlyCreatedDBObject(textPline, true);

                // расчет смещения
                Point3d closestPoint = SupportClass.GetClosestPointTo(textPline, pt3, true);
                // closestPoint is pnt3 passed through SupportClass.GetClosestPointTo with its flag
                // set to true. v1 and v2 point from it to the two line ends.
                Vector3d v1 = closestPoint.GetVectorTo(textPline.StartPoint);
                Vector3d v2 = closestPoint.GetVectorTo(textPline.EndPoint);

                double direction;
                // Opposite-pointing v1 and v2 mean the point lies between the ends. Same-pointing
                // vectors that also run against start-to-end mean it lies past the end. Both of
                // these give +1, and only a point before the start gives -1.
                if (!v1.IsCodirectionalTo(v2) || 
                     !v1.IsCodirectionalTo(textPline.StartPoint.GetVectorTo(textPline.EndPoint)))
                {
                    direction = 1.0;
                }
                else
                {
                    direction = -1.0;
            }

                // StartOffset is the signed distance from the start as a percentage of the length.
                // For start (0,0) and end (10,0), a projection at (4,0) gives 40, one at (14,0)
                // gives 140, and one at (-3,0) gives -30.
                newMark.StartOffset = direction * closestPoint.DistanceTo(textPline.StartPoint)/textPline.Length*100.0;
                
                // The offset is set on the settings before they are written, so it is stored with
                // the polyline in this transaction.
                XDataClass.XDataWrite(textPline, newMark);

                // Подтверждаем транзакцию
                tr.Commit();
            }
        }
    }

    #endregion

    #region Nodal Leaders

    /// <summary>
    /// Commands for nodal leaders. Their jig runs in two stages, and their conversion places the
    /// first vertex where the line leaves the node marker.
    /// </summary>
    public static class MainNodalLeaderClass
    {
        [CommandMethod("TELRAREX", "SPDSNET_NodalLeader_Create", CommandFlags.Modal, "SPDSExtension.chm", @"Html\NodalLeader")]
        public static void SPDSNET_NodalLeader_Create()
        {
            // получаем текущие документ и БД
            Document doc = Application.DocumentManager.MdiActiveDocument;
            Database db = doc.Database;
            Editor ed = doc.Editor;
			
            //Вводим параметры создаваемой выноски
            UI.Leaders.NodalLeaderCreateDialog createDialog =
                new UI.Leaders.NodalLeaderCreateDialog(null);
            Application.ShowModalDialog(createDialog);
            if (createDialog.DialogResult != System.Windows.Forms.DialogResult.OK) return;
            NodalLeaderClass newLeader = createDialog.Leader;

            // создание выноски начинается 
            PromptPointOptions ppo = new PromptPointOptions(MainClass.lang.NodalLeader.PickPoint1);
            ppo.AllowNone = true;
            PromptPointResult resultPoint = ed.GetPoint(ppo);
            if (resultPoint.Status != PromptStatus.OK) return;
            
            //получаем координаты начала выноски
            Point3d pt1 = resultPoint.Value;
            
            // Делаем объект Jig для динамического создания выноски
            using (NodalLeaderJig plineJig = new NodalLeaderJig(newLeader, pt1))
            {
                // First drag stage. Cancelling ends the command with nothing written.
                PromptResult resultPrompt = ed.Drag(plineJig);
                if (resultPrompt.Status != PromptStatus.OK) return;

                // Current is advanced so the same jig runs its next stage on the second drag.
                plineJig.Current++;
                resultPrompt = ed.Drag(plineJig);
                // The jig's pline can still be null after an accepted drag, and in that case
                // nothing is written.
                if (resultPrompt.Status != PromptStatus.OK || plineJig.pline == null) return;

                //сохраняем созданный в Jig объект в постоянном объекте Polyline
                Polyline ent1 = plineJig.pline;

                // Метод постоянного добавления примитивов в базу чертежа
                using (DocumentLock docLock = doc.LockDocument(DocumentLockMode.ProtectedAutoWrite, null, null, false))
                using (OpenCloseTransaction tr = doc.Database.TransactionManager.StartOpenCloseTransaction())
                {
                    // устанавливаем цвет и слой
                    ent1.Color = newLeader.Style.Color;
                    // Colour and layer come from the dialog's style and are set before the append.
                    ent1.SetLayer(newLeader.Style.LayerName);

                    //  Присваиваем и закрываем запись в таблице для записи полилинии
                    BlockTableRecord curSpace = (BlockTableRecord)tr.GetObject(db.CurrentSpaceId, OpenMode.ForRead, false, true);
                    using (new Helpers.UpgradeOpen(curSpace))
                    {
                        curSpace.AppendEntity(ent1);
                    }
                    tr.AddNewlyCreatedDBObject(ent1, true);

                    XDataClass.XDataWrite(ent1, newLeader);

                    // Подтверждаем транзакцию
                    tr.Commit();
                }
            }            
        }

        /// <summary>
        /// Converts one nodal multileader. Unlike the other conversions, it reads no leader-line
        /// vertices and derives vertex 0 from the node centre instead.
        /// </summary>
        [CommandMethod("TELRAREX", "SPDSNET_NodalLeader_Convert", CommandFlags.Modal, "SPDSExtension.chm", @"Html\NodalLeader")]
        public static void SPDSNET_NodalLeader_Convert()
        {
            // получаем текущие документ и БД
            Document doc = Application.DocumentManager.MdiActiveDocument;
            Database db = doc.Database;
            Editor ed = doc.Editor;

            using (OpenCloseTransaction tr = new OpenCloseTransaction())
            {
                // The current space is opened for write before the pick, so a cancelled pick
                // aborts a transaction that already holds it open.
                BlockTableRecord curSpace = (BlockTableRecord)tr.GetObject(db.CurrentSpaceId, OpenMode.ForWrite, false, true);
                // Запрос на выбор объекта
                PromptEntityOptions eOpt = new PromptEntityOptions(MainClass.lang.NodalLeader.SelectEntToConvert);
                eOpt.AllowNone = false;

                PromptEntityResult eRes = ed.GetEntity(eOpt);           

                if (eRes.Status != PromptStatus.OK)
                {
                    tr.Abort();
                    return;
                }

                MLeader ent = tr.GetObject(eRes.ObjectId, OpenMode.ForWrite, false, true) as MLeader;
                // Only multileaders passing the check for the nodal-leader name are converted.
                // Anything else prints the error message.
                if (ent != null && ent.IsEntIsTelrarex(ConstantClass.SPDSNamesClass.NodalLeader))
                {
                    Telrarex.Entities.NodalLeader leader = new Telrarex.Entities.NodalLeader(ent);
                    // The settings are built before the polyline because vertex 0 needs their
                    // RadiusH.
                    NodalLeaderClass newLeader = new NodalLeaderClass(leader);

                    // For node centre (0,0), contents (10,0), RadiusH 2 and a conversion factor of
                    // 1, vertex 0 is (2,0): the unit direction (1,0) scaled by 2 and added to the
                    // centre.
                    Polyline newPolyline = new Polyline();
                    // As the create command stores it, the start vertex is where the line from the
                    // node centre to the contents position leaves the marker. Vertex 1 is again
                    // the contents position.
                    newPolyline.AddVertexAt(0, (leader.NodeCenter + (leader.ContentsPosition - leader.NodeCenter).GetNormal() * newLeader.RadiusH * Helpers.DatabaseHelper.GetConversionFactor()).Point3DTo2D(), 0.0, 0.0, 0.0);
                    newPolyline.AddVertexAt(1, leader.ContentsPosition.Point3DTo2D(), 0.0, 0.0, 0.0);
                    // Appended and registered before Correct is checked, so the failure branch
                    // erases it again.
                    curSpace.AppendEntity(newPolyline);
                    tr.AddNewlyCreatedDBObject(newPolyline, true);



                    if (newLeader.Correct)
                    {
                        XDataClass.XDataWrite(newPolyline, newLeader);
                        // The source multileader is erased only once its data is on the new
                        // polyline.
                        ent.Erase(true);
                        ed.WriteMessage(MainClass.lang.NodalLeader.ConvertOK);
                    }
                    else
                    {
                        newPolyline.Erase(true);
                        ed.WriteMessage(MainClass.lang.NodalLeader.ConvertError);
                    }
                }
                else
                {
                    ed.WriteMessage(MainClass.lang.NodalLeader.ConvertError);
                }
                
                // Committed on every path after a successful pick, including the error branches.
                tr.Commit();
            }
        }
    }

    #endregion
}
