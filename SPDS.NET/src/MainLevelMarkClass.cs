/*
 * Provides AutoCAD commands that create, align and convert level marks, each stored as a
 * lightweight polyline carrying LevelMarkClass XData. Create picks one base point, then loops: a
 * two-stage jig builds each mark's polyline, which is appended to the current space together with
 * its XData. BaseAlign and ElevAlign read the XData of a picked base mark and then change every
 * selected mark that also carries it, either moving its first vertex or rewriting its value and
 * origin. Convert turns a tagged multileader into the polyline form and erases the multileader
 * only when the conversion data is correct. Each command opens and commits its own
 * OpenCloseTransaction.
 */
namespace SPDS.NET
{
    using System.Collections.Generic;
    using System.Linq;

    using Autodesk.AutoCAD.ApplicationServices;
    using Autodesk.AutoCAD.DatabaseServices;
    using Autodesk.AutoCAD.EditorInput;
    using Autodesk.AutoCAD.Geometry;
    using Autodesk.AutoCAD.Internal;
    using Autodesk.AutoCAD.Runtime;

    using SPDS.NET.Entities;
    using SPDS.NET.Helpers;

    using Telrarex.Entities;

    using Curve = Autodesk.AutoCAD.DatabaseServices.Curve;
    using TypedValue = Autodesk.AutoCAD.DatabaseServices.TypedValue;

    public static class MainLevelMarkClass
    {
        /// <summary>
        /// Отметка уровня
        /// </summary>
        [CommandMethod("TELRAREX",
            "SPDSNET_LevelMark_Create",
            null,
            CommandFlags.Modal,
            null,
            "SPDSExtension.chm",
            "Html\\LevelMark")]
        public static void SPDSNET_LevelMark_Create()
        {
            Document doc = Application.DocumentManager.MdiActiveDocument;
            Database db = doc.Database;
            Editor ed = doc.Editor;
            
            PromptPointResult ppr;
            // AllowNone lets Enter end the prompt; its status is not OK, so the command stops
            // before any mark is drawn.
            var ppo = new PromptPointOptions(MainClass.lang.LevelMark.PickPoint0) { AllowNone = true };
            ppr = ed.GetPoint(ppo);
            if (ppr.Status != PromptStatus.OK)
            {
                return;
            }
            var pointBase = ppr.Value;
            // The lock spans the whole placement loop, so every mark committed inside it is
            // written under the same lock.
            using (doc.LockDocument())
            {
                // The loop has no exit condition; the command ends only when either drag returns a
                // status other than OK. Each accepted mark is committed before the next one
                // starts.
                for (;;)
                {
                    // A fresh LevelMarkClass is created for each mark, so the XData written for
                    // one mark is never reused by the next. All marks share pointBase as Point0.
                    var lm = new LevelMarkClass { Point0 = pointBase };
                    using (var jig = new LevelMarkJigClass(lm, pointBase))
                    {
                        PromptResult pr = ed.Drag(jig);

                        if (pr.Status != PromptStatus.OK)
                        {
                            return;
                        }

                        // Switching CurrentInput to 1 moves the same jig, still holding lm, to its
                        // second input stage before dragging again.
                        jig.CurrentInput = 1;
                        pr = ed.Drag(jig);

                        if (pr.Status != PromptStatus.OK)
                        {
                            return;
                        }

                        // The jig's polyline is not in the database yet; it is appended below.
                        var pl = jig.Pline;

                        using (OpenCloseTransaction tr = doc.Database.TransactionManager.StartOpenCloseTransaction())
                        {
                            var ms =
                                (BlockTableRecord)
                                    tr.GetObject(db.CurrentSpaceId, OpenMode.ForRead, false, true);

                            // The space is read-opened and upgraded only around AppendEntity,
                            // which needs write access.
                            using (new UpgradeOpen(ms))
                            {
                                ms.AppendEntity(pl);
                            }

                            // The new polyline is registered with the transaction after appending,
                            // so the commit closes it.
                            tr.AddNewlyCreatedDBObject(pl, true);

                            // Запись XData
                            XDataClass.XDataWrite<LevelMarkClass>(pl, lm);
                            tr.Commit();
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Выравнивание отметок по основанию
        /// </summary>
        [CommandMethod("TELRAREX",
            "SPDSNET_LevelMark_BaseAlign",
            null,
            CommandFlags.Modal,
            null,
            "SPDSExtension.chm",
            "Page_41")]
        public static void SPDSNET_LevelMark_BaseAlign()
        {

            Document doc = Application.DocumentManager.MdiActiveDocument;
            Database db = doc.Database;
            Editor ed = doc.Editor;

            using (var trans = new OpenCloseTransaction())
            {
                Polyline plineBase;
                LevelMarkClass lm;
                SelectionFilter filter;
                // The pick repeats until the object is a polyline whose LevelMarkClass XData can
                // be read. Other entities re-prompt silently, while Enter or cancel aborts the
                // transaction and ends the command.
                do
                {
                    var filterValues = new List<TypedValue>();
                    filterValues.Add(new TypedValue((int)DxfCode.Start, "LWPOLYLINE"));
                    // The filter is kept for the later selection, which then offers only
                    // LWPOLYLINE objects.
                    filter = new SelectionFilter(filterValues.ToArray());
                    var pso = new PromptEntityOptions(MainClass.lang.LevelMark.PickBase) { AllowNone = true};
                    PromptEntityResult per = ed.GetEntity(pso);
                    if (per.Status != PromptStatus.OK)
                    {
                        trans.Abort();
                        return;
                    }
                    plineBase = trans.GetObject(per.ObjectId, OpenMode.ForRead, false, true) as Polyline;
                } while (plineBase == null || !XDataClass.XDataRead<LevelMarkClass>(plineBase, out lm));

                var pss = new PromptSelectionOptions { MessageForAdding = MainClass.lang.LevelMark.PickAlign };
                var psr = ed.GetSelection(pss, filter);
                if (psr.Status != PromptStatus.OK)
                {
                    trans.Abort();
                    return;
                }
                var ids = psr.Value.GetObjectIds();
                // The selection filter allows only lightweight polylines, so the cast holds.
                // Selected polylines without level-mark XData are dropped and left unchanged.
                List<Polyline> lpolys = ids.Select(id => (Polyline)trans.GetObject(id, OpenMode.ForWrite, false, true)).Where(p => XDataClass.XDataRead<LevelMarkClass>(p, out lm)).ToList();

                // Only the start vertex's X is copied; each mark keeps its Y and other vertices.
                // Example: base starts at X=100, and a mark starting at (80, 35) moves its vertex
                // 0 to (100, 35).
                double elev = plineBase.StartPoint.X;
                foreach (var poly in lpolys)
                {
                    poly.SetPointAt(0, new Point2d(elev, poly.StartPoint.Y));
                }
                trans.Commit();
            }
        }


        /// <summary>
        /// Выравнивание отметок по высоте
        /// </summary>
        [CommandMethod("TELRAREX",
            "SPDSNET_LevelMark_ElevAlign",
            null,
            CommandFlags.Modal,
            null,
            "SPDSExtension.chm",
            "Page_42")]
        public static void SPDSNET_LevelMark_ElevAlign()
        {
            Document doc = Application.DocumentManager.MdiActiveDocument;
            Editor ed = doc.Editor;
            // lm stays null until a valid base mark is found, which is what ends the do-while
            // loop.
            LevelMarkClass lm = null;
            do
            {
                var peo = new PromptEntityOptions(MainClass.lang.LevelMark.PickBase) {AllowNone = true};
                var per = ed.GetEntity(peo);
                if (per.Status != PromptStatus.OK)
                {
                    return;
                }
                // A continue inside this block jumps to the while test with lm null, so the pick
                // repeats. The transaction is disposed without a commit.
                using (var trans = new OpenCloseTransaction())
                { 
                    var pline = trans.GetObject(per.ObjectId, OpenMode.ForRead, false, true) as Polyline;
                    if (pline == null)
                    {
                        ed.WriteMessage(MainClass.lang.LevelMark.UnablEelev);
                        continue;
                    }
                    // Marks without XData or with a NaN value are rejected. lm is reset because
                    // the read may have assigned it, and a non-null lm would end the loop.
                    if (!XDataClass.XDataRead(pline, out lm) || double.IsNaN(lm.Value))
                    {
                        ed.WriteMessage(MainClass.lang.LevelMark.UnablEelev);
                        lm = null;
                        continue;
                    }
                    trans.Commit();
                }
            } while (lm == null);
            
            // Echoes the base mark's text, using NewTextValue when it is set and otherwise the
            // value formatted by LevelMarkBuilder.
            ed.WriteMessage(!string.IsNullOrEmpty(lm.NewTextValue) ? lm.NewTextValue : LevelMarkBuilder.FormatValue(lm));
            var pss = new PromptSelectionOptions { MessageForAdding = MainClass.lang.LevelMark.PickAlign };
            var filterValues = new[] { new TypedValue((int)DxfCode.Start, "LWPOLYLINE") };
            var psr = ed.GetSelection(pss, new SelectionFilter(filterValues));
            if (psr.Status != PromptStatus.OK)
            {
                return;
            }
            var ids = new List<ObjectId>();
            ids.AddRange(psr.Value.GetObjectIds());
            foreach (var id in ids)
            {
                LevelMarkClass lmCloned;
                // Selected polylines without level-mark XData are skipped.
                if (XDataClass.XDataRead(id, out lmCloned))
                {
                    // Each mark's value is shifted by the height difference between its own origin
                    // and the base mark's, and then it adopts the base origin. Example: a mark
                    // with Point0.Y=12 and Value=3.0 against a base Point0.Y=10 gets Value=5.0.
                    lmCloned.Value += lmCloned.Point0.Y - lm.Point0.Y;
                    lmCloned.Point0 = lm.Point0;
                    XDataClass.XDataUpdate(id, lmCloned);
                    // After the XData update, the entity is passed to Utils.RegenEntity so it
                    // reflects the new values.
                    Utils.RegenEntity(id);
                }
            }
        }

        /// <summary>
        /// Конвертация объекта отметки уровня
        /// </summary>
        [CommandMethod("TELRAREX",
            "SPDSNET_LevelMark_Convert",
            null,
            CommandFlags.Modal,
            null,
            "SPDSExtension.chm",
            "Html\\LevelMark")]
        public static void SPDSNET_LevelMark_Convert()
        {
            Document doc = Application.DocumentManager.MdiActiveDocument;
            Database db = doc.Database;
            Editor ed = doc.Editor;
            using (var trans = new OpenCloseTransaction())
            {
                // The current space is opened for write before the prompt; on cancel the
                // transaction is aborted, so nothing changes.
                var curSpace =
                       (BlockTableRecord)trans.GetObject(
                           db.CurrentSpaceId,
                           OpenMode.ForWrite,
                           false,
                           true);
                var peo = new PromptEntityOptions(MainClass.lang.LevelMark.SelectEntToConvert)
                {
                    AllowNone = false
                };
                var per = ed.GetEntity(peo);
                if (per.Status != PromptStatus.OK)
                {
                    trans.Abort();
                    return;
                }
                var ml = trans.GetObject(per.ObjectId, OpenMode.ForWrite, false, true) as MLeader;
                // Only multileaders tagged as level marks are converted; other objects report the
                // conversion error.
                if (ml == null || !XDataClass.IsEntIsTelrarex(ml, ConstantClass.SPDSNamesClass.LevelMark))
                {
                    ed.WriteMessage(MainClass.lang.LevelMark.ConvertError);
                    // Nothing was modified on this path, so committing only closes the opened
                    // objects.
                    trans.Commit();
                    return;
                }

                var leader = new LevelMark(ml);
                var pli = new Polyline();
                // Vertex 0 is the leader's insertion point, and vertex 1 is the contents position
                // raised by the symbol height. Example: contents at (50, 20) with SymbolHeight 3
                // give (50, 23).
                pli.AddVertexAt(0, leader.InsertionPoint.Point3DTo2D(), 0, 0, 0);
                pli.AddVertexAt(1, new Point3d(leader.ContentsPosition.X, leader.ContentsPosition.Y + leader.SymbolHeight, 0).Point3DTo2D(), 0, 0, 0);
                // The mark's value is also stored as the polyline's elevation.
                pli.Elevation = leader.Value;
                curSpace.AppendEntity(pli);
                trans.AddNewlyCreatedDBObject(pli, true);
                // The polyline is appended before Correct is checked. If the converted data is not
                // correct, the polyline is erased in the same transaction and the multileader
                // stays.
                var lmConv =new LevelMarkClass(leader);
                if (lmConv.Correct)
                {
                    XDataClass.XDataWrite<LevelMarkClass>(pli, lmConv);
                    // The multileader is erased only after the XData has been written to its
                    // replacement.
                    ml.Erase(true);
                    ed.WriteMessage(MainClass.lang.LevelMark.ConvertOK);
                }
                else
                {
                    pli.Erase(true);
                    ed.WriteMessage(MainClass.lang.LevelMark.ConvertError);
                }
                trans.Commit();
            }
        }
    }
}
