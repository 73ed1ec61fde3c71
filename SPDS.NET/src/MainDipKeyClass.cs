/*
 * Two AutoCAD commands handle the medium-flow direction mark. The create command has the user pick
 * a line or polyline and resolves the picked point to one straight segment. A jig then places the
 * mark along that segment, and the jig's polyline is added to the current space with the mark's
 * settings stored in its extended data. The convert command takes a multileader tagged as this
 * mark and, when the mark is not on a plan, rebuilds it in the same polyline-plus-extended-data
 * form, then erases the multileader.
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
using SPDS.NET.UI;
using SPDS.NET.Entities;
using SPDS.NET.Helpers;
using System.Linq;
using Telrarex.Entities;

namespace SPDS.NET
{
    /// <summary>
    /// Класс команд отметки направления движения среды
    /// </summary>
    public static class MainDipKeyClass
    {
        /// <summary>
        /// Команда создания отметки направления движения среды
        /// </summary>
        [CommandMethod("TELRAREX", "SPDSNET_DipKey_Create", CommandFlags.Modal, HelpFileName = "SPDSExtension.chm", DisplayName = "Html\\DipKey")]
        public static void SPDSNET_DipKey_Create()
        {
            Document doc = Autodesk.AutoCAD.ApplicationServices.Core.Application.DocumentManager.MdiActiveDocument;
            Database db = doc.Database;
            Editor ed = doc.Editor;

            // Only lines and polylines can be picked; the same prompt text is reused as the reject
            // message for other entity types.
            PromptEntityOptions peo = new PromptEntityOptions(MainClass.lang.DipKey.SelectLine);
            // With AllowNone, pressing Enter returns a status other than OK, so the command simply
            // ends.
            peo.AllowNone = true;
            peo.SetRejectMessage(MainClass.lang.DipKey.SelectLine);
            peo.AddAllowedClass(typeof(Line), false);
            peo.AddAllowedClass(typeof(Polyline), false);
            PromptEntityResult per = ed.GetEntity(peo);
            if (per.Status != PromptStatus.OK) return;

            // The lock and the transaction are opened before the segment loop, because the loop
            // reads the picked entity and the jig result is written in the same transaction.
            using (doc.LockDocument(DocumentLockMode.ProtectedAutoWrite, null, null, false))
            using (OpenCloseTransaction otr = doc.Database.TransactionManager.StartOpenCloseTransaction())
            {
                Line line;

                // Repeats until the pick point resolves to a straight segment:
                // GetLineSegmentByPoint yields null when it cannot, and the user is asked to pick
                // again. Cancelling that prompt aborts the transaction and leaves the drawing
                // untouched.
                do
                {
                    // The last argument opens the entity even when its layer is locked, as every
                    // GetObject call in these commands does.
                    Entity ent = (Entity)otr.GetObject(per.ObjectId, OpenMode.ForRead, false, true);
                    line = SupportClass.GetLineSegmentByPoint(ent, per.PickedPoint);
                    if (line == null)
                    {
                        per = ed.GetEntity(peo);
                        if (per.Status != PromptStatus.OK)
                        {
                            otr.Abort();
                            return;
                        }
                    }
                } while (line == null);

                DipKeyClass mark = new DipKeyClass();

                // The jig works off the chosen segment; after a successful drag its pline holds
                // the finished geometry and pnt3 holds the text position.
                using (DipKeyJigClass markjig = new DipKeyJigClass(mark, line))
                {
                    PromptResult pr = ed.Drag(markjig);

                    if (pr.Status == PromptStatus.OK)
                    {
                        Polyline pline = markjig.pline;

                        // The current space is opened for read and upgraded to write only around
                        // AppendEntity.
                        BlockTableRecord curspace = (BlockTableRecord)otr.GetObject(db.CurrentSpaceId, OpenMode.ForRead, false, true);
                        using (new UpgradeOpen(curspace))
                            curspace.AppendEntity(pline);
                        otr.AddNewlyCreatedDBObject(pline, true);
                        // TextPoint is set before XDataWrite so that the stored data includes the
                        // text position chosen during the drag.
                        mark.TextPoint = markjig.pnt3;
                        XDataClass.XDataWrite(pline, mark);
                    }
                }
                // Commit also runs after a cancelled drag; nothing was added then, so it only
                // closes the objects that were read.
                otr.Commit();
            }
        }

        /// <summary>
        /// Команда конвертации отметки направления движения среды
        /// </summary>
        [CommandMethod("TELRAREX", "SPDSNET_DipKey_Convert", CommandFlags.Modal, HelpFileName = "SPDSExtension.chm", DisplayName = "Html\\DipKey")]
        public static void SPDSNET_DipKey_Convert()
        {
            Document doc = Autodesk.AutoCAD.ApplicationServices.Core.Application.DocumentManager.MdiActiveDocument;
            Database db = doc.Database;
            Editor ed = doc.Editor;

            // The current space is opened for write at once, because a new polyline may be
            // appended to it further down.
            using (OpenCloseTransaction otr = new OpenCloseTransaction())
            {
                BlockTableRecord curspace = (BlockTableRecord)otr.GetObject(db.CurrentSpaceId, OpenMode.ForWrite, false, true);

                PromptEntityOptions peo = new PromptEntityOptions(MainClass.lang.DipKey.SelectEntToConvert);
                peo.AllowNone = false;
                PromptEntityResult per = ed.GetEntity(peo);
                if (per.Status != PromptStatus.OK)
                {
                    otr.Abort();
                    return;
                }
                // Any entity that is not a multileader gives null here and falls through to the
                // error message.
                MLeader mld = otr.GetObject(per.ObjectId, OpenMode.ForWrite, false, true) as MLeader;
                if (mld != null)
                {
                    // Only multileaders whose extended data names them as this mark are converted.
                    if (XDataClass.IsEntIsTelrarex(mld, ConstantClass.SPDSNamesClass.DipKey))
                    {
                        DipKey dk = new DipKey(mld);

                        // Gathers every leader line of every leader and then takes the first
                        // vertex of each; only the first of these points is used below.
                        List<int> idx = new List<int>();
                        var ldrs = dk.BaseEntity.GetLeaderIndexes();
                        foreach (int item in ldrs)
                        { foreach (int ldr in dk.BaseEntity.GetLeaderLineIndexes(item)) idx.Add(ldr); }

                        List<Point3d> pnts = idx.Select(index => dk.BaseEntity.GetFirstVertex(index)).ToList();

                        // Only marks that are not on a plan are converted; for a mark on a plan
                        // nothing is created and no message is written.
                        if (!dk.IsOnPlan)
                        {
                            // As the create command stores it, the two vertices are the slope line:
                            // the arrow start and the projection point.
                            Polyline markleader = new Polyline();
                            markleader.AddVertexAt(0, SupportClass.Point3DTo2D(pnts.First()), 0, 0, 0);
                            markleader.AddVertexAt(1, SupportClass.Point3DTo2D(dk.ProjectionPoint), 0, 0, 0);
                            curspace.AppendEntity(markleader);
                            otr.AddNewlyCreatedDBObject(markleader, true);

                            DipKeyClass dkp = new DipKeyClass(dk);
                            // Skew is the vector from the first vertex to the second, e.g. arrow
                            // start (0,0) and projection point (30,-10) give (30,-10).
                            dkp.Skew = markleader.GetPoint2dAt(0).GetVectorTo(markleader.GetPoint2dAt(1));

                            // When the rebuilt mark is not Correct, the new polyline is erased and
                            // the multileader is kept, so only the original mark remains.
                            if (dkp.Correct)
                            {
                                XDataClass.XDataWrite(markleader, dkp);
                                mld.Erase(true);
                                ed.WriteMessage(MainClass.lang.DipKey.ConvertOK);
                            }
                            else
                            {
                                markleader.Erase(true);
                                ed.WriteMessage(MainClass.lang.DipKey.ConvertError);
                            }
                        }
                    }
                    else ed.WriteMessage(MainClass.lang.DipKey.ConvertError);
                }
                else ed.WriteMessage(MainClass.lang.DipKey.ConvertError);

                // Commit runs on every path past the selection, so the new polyline and the erased
                // multileader are saved together.
                otr.Commit();
            }

        }

    }
}
