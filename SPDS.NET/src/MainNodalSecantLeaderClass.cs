/*
 * Provides two AutoCAD commands for nodal secant leaders stored as polylines carrying
 * NodalSecantLeaderClass XData. Create takes settings from a modal dialog, then a base point and a
 * two-stage jig, and appends the jig's polyline with the settings as XData. Convert replaces a
 * tagged multileader with a two-vertex polyline: it takes the first vertex of each leader line,
 * points a unit-length segment from the first vertex toward the second, and stores the distance
 * between them as HatchOffset.
 */
namespace SPDS.NET
{
    using System.Collections.Generic;
    using System.Linq;

    using Autodesk.AutoCAD.ApplicationServices;
    using Autodesk.AutoCAD.DatabaseServices;
    using Autodesk.AutoCAD.EditorInput;
    using Autodesk.AutoCAD.Geometry;
    using Autodesk.AutoCAD.Runtime;

    using SPDS.NET.Entities;
    using SPDS.NET.Helpers;
    using SPDS.NET.UI.Leaders;

    using Telrarex.Entities;

    using DialogResult = System.Windows.Forms.DialogResult;
    using TypedValue = Autodesk.AutoCAD.DatabaseServices.TypedValue;

    public static class MainNodalSecantLeaderClass
    {
        /// <summary>
        /// Вставка узловой секущей выноски
        /// </summary>
        [CommandMethod("TELRAREX",
            "SPDSNET_NodalSecantLeader_Create",
            null,
            CommandFlags.Modal,
            null,
            "SPDSExtension.chm",
            "Html\\NodalSecantLeader")]
        public static void SPDSNET_NodalSecantLeader_Create()
        {
            Document doc = Application.DocumentManager.MdiActiveDocument;
            Database db = doc.Database;
            Editor ed = doc.Editor;
            // The dialog is built with no existing leader; its Leader property is read only after
            // it returns OK.
            var lsCreate = new NodalSecantLeaderCreateDialog(null);
            var dr = Application.ShowModalDialog(lsCreate);
            if (dr != DialogResult.OK)
            {
                return;
            }

            NodalSecantLeaderClass ls = lsCreate.Leader;
            PromptPointResult ppr;
            // Enter or cancel at the point prompt ends the command before the jig starts.
            var ppo = new PromptPointOptions(MainClass.lang.NodalSecantLeader.PickPoint1) { AllowNone = true };
            ppr = ed.GetPoint(ppo);
            if (ppr.Status != PromptStatus.OK)
            {
                return;
            }

            var pointBase = ppr.Value;

            using (var jig = new NodalSecantLeaderJigClass(ls, pointBase))
            {
                var jigResult = ed.Drag(jig);

                if (jigResult.Status != PromptStatus.OK)
                {
                    return;
                }

                // Advancing Current moves the same jig to its next input stage for the second
                // drag.
                jig.Current = jig.Current + 1;
                jigResult = ed.Drag(jig);

                // A second drag that succeeds without producing a polyline also ends the command,
                // with nothing added.
                if (jigResult.Status != PromptStatus.OK || jig.Pline == null)
                {
                    return;
                }

                var pl = jig.Pline;

                // The document lock is taken only for the database write, after both interactive
                // drags have finished.
                using (doc.LockDocument())
                {
                    using (OpenCloseTransaction tr = doc.Database.TransactionManager.StartOpenCloseTransaction())
                    {
                        var ms = (BlockTableRecord)tr.GetObject(db.CurrentSpaceId, OpenMode.ForRead, false, true);
                        // The current space is read-opened and upgraded just for the append.
                        using (new UpgradeOpen(ms))
                        {
                            ms.AppendEntity(pl);
                        }
                        tr.AddNewlyCreatedDBObject(pl, true);
                        // Запись XData в полилинию
                        XDataClass.XDataWrite<NodalSecantLeaderClass>(pl,  ls);
                        tr.Commit();
                    }
                }
            }
        }

        /// <summary>
        /// Конвертация объекта узловой секущей выноски
        /// </summary>
        [CommandMethod("TELRAREX",
            "SPDSNET_NodalSecantLeader_Convert",
            null,
            CommandFlags.Modal,
            null,
            "SPDSExtension.chm",
            "Html\\NodalSecantLeader")]
        public static void SPDSNET_NodalSecantLeader_Convert()
        {
            Document doc = Application.DocumentManager.MdiActiveDocument;
            Database db = doc.Database;
            Editor ed = doc.Editor;

            // Here the lock covers the prompt as well as the write, and the current space is
            // opened for write before the user picks.
            using (doc.LockDocument())
            {

                using (var trans = doc.Database.TransactionManager.StartOpenCloseTransaction())
                {
                    var ms =
                        (BlockTableRecord)trans.GetObject(
                            db.CurrentSpaceId,
                            OpenMode.ForWrite,
                            false,
                            true);

                    var peo = new PromptEntityOptions(MainClass.lang.NodalSecantLeader.SelectEntToConvert)
                    {
                        AllowNone = true
                    };
                    var per = ed.GetEntity(peo);
                    if (per.Status != PromptStatus.OK)
                    {
                        trans.Abort();
                        return;
                    }

                    var ml = trans.GetObject(per.ObjectId, OpenMode.ForWrite, false, true) as MLeader;

                    // Only multileaders tagged as nodal secant leaders are converted; anything
                    // else reports the error without changes.
                    if (ml == null || !XDataClass.IsEntIsTelrarex(ml, ConstantClass.SPDSNamesClass.NodalSecantLeader))
                    {
                        ed.WriteMessage(MainClass.lang.NodalSecantLeader.ConvertError);
                        trans.Commit();
                        return;
                    }
                    var leader = new NodalSecantLeader(ml);
                    var listleaderIndexes = new List<int>();
                    // Line indexes are gathered leader by leader, so the resulting point order
                    // follows leader order and then line order.
                    foreach (int index in leader.BaseEntity.GetLeaderIndexes())
                    {
                        listleaderIndexes.AddRange(leader.BaseEntity.GetLeaderLineIndexes(index).Cast<int>());
                    }

                    // Each leader line contributes its first vertex. At least two points are
                    // needed to derive a direction, otherwise conversion stops unchanged.
                    var polypoints = listleaderIndexes.Select(index => leader.BaseEntity.GetFirstVertex(index)).ToList();
                    if (polypoints.Count < 2)
                    {
                        ed.WriteMessage(MainClass.lang.NodalSecantLeader.ConvertError);
                        trans.Commit();
                        return;
                    }

                    // The settings are validated before any geometry is created, so an incorrect
                    // leader leaves the drawing untouched.
                    var lsConv = new NodalSecantLeaderClass(leader);
                    if (!lsConv.Correct)
                    {
                        ed.WriteMessage(MainClass.lang.NodalSecantLeader.ConvertError);
                        trans.Commit();
                        return;
                    }
                    // The direction runs from the first point to the second and is normalised to
                    // length 1. Example: points (0,0) and (3,4) give a second vertex at (0.6, 0.8)
                    // and HatchOffset 5.
                    Vector3d vecBase = polypoints[0].GetVectorTo(polypoints[1]);
                    Vector3d vecNormal = vecBase.GetNormal();
                    // The color and layer come from the converted leader's style.
                    var pl = new Polyline(2) { Color = lsConv.Style.Color };
                    SupportClass.SetLayer(pl, lsConv.Style.LayerName);
                    pl.AddVertexAt(0, polypoints[0].Point3DTo2D(), 0, 0, 0);
                    pl.AddVertexAt(1, (polypoints[0] + vecNormal).Point3DTo2D(), 0, 0, 0);
                    ms.AppendEntity(pl);
                    trans.AddNewlyCreatedDBObject(pl, true);
                    //Расстояние до штриховки
                    lsConv.HatchOffset = vecBase.Length;
                    XDataClass.XDataWrite<NodalSecantLeaderClass>(pl, lsConv);
                    // The multileader is erased only after the polyline and its XData exist, all
                    // inside one committed transaction.
                    ml.Erase(true);
                    ed.WriteMessage(MainClass.lang.NodalSecantLeader.ConvertOK);
                    trans.Commit();
                }
            }
        }

    }

}
