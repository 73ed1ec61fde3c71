/*
 * AutoCAD commands that make separate axis lines as two-vertex polylines carrying axis data in
 * extended data. The create command reads settings from a dialog and drags a jig twice to place
 * the first axis. It then repeatedly clones the last created polyline and drags a second jig,
 * giving each copy the next auto-number, until the user cancels. Two convert commands replace a
 * multileader tagged as an axis line, or a plain Line, with a new polyline carrying the same axis
 * data; the source is erased only when that data checks as correct.
 */
using Autodesk.AutoCAD.ApplicationServices;
using Autodesk.AutoCAD.Colors;
using Autodesk.AutoCAD.DatabaseServices;
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using Autodesk.AutoCAD.EditorInput;
using Autodesk.AutoCAD.Geometry;
using Autodesk.AutoCAD.PlottingServices;
using Autodesk.AutoCAD.Runtime;
using Microsoft.Win32;
using SPDS.NET.Entities;
using SPDS.NET.Helpers;
using SPDS.NET.UI.Axis;
using Application = Autodesk.AutoCAD.ApplicationServices.Application;
using Exception = Autodesk.AutoCAD.Runtime.Exception;
using AcadApp = Autodesk.AutoCAD.ApplicationServices.Application;

namespace SPDS.NET
{
    public static class MainAxisLineClass
    {
        [CommandMethod("TELRAREX",
                      "SPDSNET_AxisLine_Create", null, CommandFlags.Modal, null,
                      "SPDSExtension.chm", "Html\\SeparateAxis")]
        public static void SPDSNET_AxisLine_Create()
        {
            Document acDoc = AcadApp.DocumentManager.MdiActiveDocument;
            Database db = acDoc.Database;
            Editor editor = acDoc.Editor;

            // If the dialog is not confirmed, the command returns before the document is locked or
            // any transaction starts.
            var axisLineWindow = new FormAxisLineCreate(null);
            if (AcadApp.ShowModalDialog(axisLineWindow) != DialogResult.OK) return;
            // Holds the ids of the axes added so far; the repeat loop below uses the last entry as
            // the template for the next axis.
            var idsCreated = new List<ObjectId>();
            using (acDoc.LockDocument())
            {
                double factor = DatabaseHelper.GetConversionFactor();
                var id = SupportClass.GetLineTypeId("DASHDOT_axis");
                var axisLine = axisLineWindow.AxisLine;
                using (var tr = db.TransactionManager.StartOpenCloseTransaction())
                {
                    // Placeholder polyline from the origin to 30 units below it; the jig moves its
                    // vertices while the user drags.
                    Point2d po1 = SupportClass.Point3DTo2D(Point3d.Origin);
                    Point2d po2 = new Point2d(po1.X, po1.Y - 30);
                    var acPoly = new Polyline(2) { LinetypeId = id, Color = axisLine.Style.Color };
                    SupportClass.SetLayer(acPoly, axisLine.Style.LayerName);
                    acPoly.AddVertexAt(0, po1, 0, 0, 0);
                    acPoly.AddVertexAt(1, po2, 0, 0, 0);
                    // The same jig and polyline are dragged twice; CurrentInput switches the jig
                    // from the first prompt stage to the second.
                    using (var pl1 = new AxisLineJig(acPoly, axisLine, factor)
                    {
                        CurrentInput = 0
                    })
                    {
                        var pres1 = editor.Drag(pl1);
                        // If either drag is cancelled, the polyline is never added to the database
                        // and is disposed. idsCreated then stays empty, so the command ends at the
                        // count check.
                        if (pres1.Status == PromptStatus.OK)
                        {
                            pl1.CurrentInput = 1;
                            var pres2 = editor.Drag(pl1);
                            if (pres2.Status == PromptStatus.OK)
                            {
                                // Only the second vertex is set from the jig's Pnt22; the first
                                // vertex keeps whatever the jig left on acPoly.
                                acPoly.SetPointAt(1, SupportClass.Point3DTo2D(pl1.Pnt22));

                                // The current space is opened for read and upgraded only for the
                                // append.
                                var cs = (BlockTableRecord)tr.GetObject(db.CurrentSpaceId, OpenMode.ForRead);
                                using (new UpgradeOpen(cs)) cs.AppendEntity(acPoly);
                                tr.AddNewlyCreatedDBObject(acPoly, true);

                                // Extended data is written after the polyline is in the database,
                                // and its Id is recorded for the loop.
                                XDataClass.XDataWrite(acPoly, axisLine);
                                idsCreated.Add(acPoly.Id);
                            }
                            else acPoly.Dispose();
                        }
                        else acPoly.Dispose();
                    }
                    // Committed even after a cancel, when nothing was added.
                    tr.Commit();
                }
                if (idsCreated.Count == 0) return;
                bool next = true;
                // The numerator is seeded from the first axis name; each pass through the loop
                // takes its NextNumber.
                var an = SupportClass.GetAutoNumerator(axisLine.Text1.Name);
                while (next)
                {
                    // A fresh copy per axis, so renaming it leaves the data already written to
                    // earlier polylines unchanged.
                    axisLine = new AxisLineClass(axisLine);
                    axisLine.Text1.Name = an.NextNumber;
                    using (var tr = db.TransactionManager.StartOpenCloseTransaction())
                    {
                        // Cloning the most recent axis carries over its layer, linetype and
                        // colour. Its second vertex is the jig's base point, so each new axis is
                        // placed relative to the previous one.
                        var acPoly = (Polyline)tr.GetObject(idsCreated[idsCreated.Count - 1], OpenMode.ForRead);
                        var acPoly2 = (Polyline)acPoly.Clone();
                        var pl1 = new AxisLine2Jig(acPoly2, acPoly.GetPoint3dAt(1), axisLine, factor);
                        PromptResult pres2 = editor.Drag(pl1);
                        if (pres2.Status == PromptStatus.OK)
                        {
                            var cs = (BlockTableRecord)tr.GetObject(db.CurrentSpaceId, OpenMode.ForRead);
                            using (new UpgradeOpen(cs)) cs.AppendEntity(acPoly2);
                            tr.AddNewlyCreatedDBObject(acPoly2, true);

                            XDataClass.XDataWrite(acPoly2, axisLine);
                            idsCreated.Add(acPoly2.Id);
                        }
                        else
                        {
                            // Cancelling ends the loop; axes created earlier remain, and the
                            // transaction is still committed.
                            acPoly2.Dispose();
                            next = false;
                        }
                        tr.Commit();
                    }
                }
            }
        }
        [CommandMethod("TELRAREX",
                      "SPDSNET_AxisLine_Convert", null, CommandFlags.Modal, null,
                      "SPDSExtension.chm", "Html\\SeparateAxis")]
        public static void SPDSNET_AxisLine_Convert()
        {
            Document adoc = AcadApp.DocumentManager.MdiActiveDocument;
            Database db = adoc.Database;
            Editor ed = adoc.Editor;
            // The transaction is created directly rather than started from the database's
            // transaction manager.
            using (var tr = new OpenCloseTransaction())
            {
                // The space is opened for write before the pick, and the transaction is aborted if
                // the pick is cancelled.
                var cs = (BlockTableRecord)tr.GetObject(db.CurrentSpaceId, OpenMode.ForWrite);
                var pso = new PromptEntityOptions(MainClass.lang.Axis.PickAxis) { AllowNone = false };
                var per = ed.GetEntity(pso);
                if (per.Status != PromptStatus.OK)
                {
                    tr.Abort();
                    return;
                }
                // Opens even erased objects and objects on locked layers; the cast yields null for
                // anything that is not a multileader, which then goes to the error branch.
                var mleader = tr.GetObject(per.ObjectId, OpenMode.ForWrite, false, true) as MLeader;
                if (mleader != null && XDataClass.IsEntIsTelrarex(mleader, ConstantClass.SPDSNamesClass.AxisLine))
                {
                    // Both polyline vertices come from the axis read out of the multileader.
                    var pline = new Telrarex.Entities.SeparateAxis(mleader);
                    var polyLine = new Polyline();
                    polyLine.AddVertexAt(0, SupportClass.Point3DTo2D(pline.FirstPoint), 0, 0, 0);
                    polyLine.AddVertexAt(1, SupportClass.Point3DTo2D(pline.SecondPoint), 0, 0, 0);
                    // The polyline is added before validity is known; if the axis data is not
                    // correct it is erased again in the same transaction.
                    cs.AppendEntity(polyLine);
                    tr.AddNewlyCreatedDBObject(polyLine, true);
                    var al = new AxisLineClass(pline);
                    if (al.Correct)
                    {
                        XDataClass.XDataWrite(polyLine, al);
                        // The source multileader is removed only after the new polyline has
                        // received the axis data.
                        mleader.Erase();
                        ed.WriteMessage(string.Format(MainClass.lang.Common.ConvertOK, MainClass.lang.Props.AxisLine));
                    }
                    else
                    {
                        polyLine.Erase();
                        ed.WriteMessage(MainClass.lang.Axis.ConvertError);
                    }
                }
                else
                {
                    ed.WriteMessage(MainClass.lang.Axis.ConvertError);
                }
                tr.Commit();
            }
        }

        [CommandMethod("TELRAREX",
                      "SPDSNET_AxisLine_Convert_Entity", null, CommandFlags.Modal, null,
                      "SPDSExtension.chm", "Html\\SeparateAxis")]
        public static void SPDSNET_AxisLine_Convert_Entity()
        {
            Document adoc = AcadApp.DocumentManager.MdiActiveDocument;
            Database db = adoc.Database;
            Editor ed = adoc.Editor;
            using (var tr = new OpenCloseTransaction())
            {
                var pso = new PromptEntityOptions(MainClass.lang.Axis.PickEntToConvert);
                pso.SetRejectMessage(MainClass.lang.Axis.PickEntToConvertRej);
                // Only Line objects can be picked; passing true also accepts classes derived from
                // Line.
                pso.AddAllowedClass(typeof(Line), true);
                pso.AllowNone = false;
                var per = ed.GetEntity(pso);
                if (per.Status != PromptStatus.OK)
                {
                    tr.Abort();
                    return;
                }
                using (var pLine = (Line)tr.GetObject(per.ObjectId, OpenMode.ForWrite, false, true))
                {
                    // A default axis description is used, so no data is taken from the picked line
                    // itself; its Correct flag alone decides whether the conversion succeeds.
                    var al = new AxisLineClass();
                    var polyLine = new Polyline();
                    polyLine.AddVertexAt(0, SupportClass.Point3DTo2D(pLine.StartPoint), 0, 0, 0);
                    polyLine.AddVertexAt(1, SupportClass.Point3DTo2D(pLine.EndPoint), 0, 0, 0);
                    var cs = (BlockTableRecord)tr.GetObject(db.CurrentSpaceId, OpenMode.ForWrite);
                    cs.AppendEntity(polyLine);
                    tr.AddNewlyCreatedDBObject(polyLine, true);
                    // On failure the new polyline is erased and the original line is kept.
                    if (al.Correct)
                    {
                        XDataClass.XDataWrite(polyLine, al);
                        pLine.Erase();
                        ed.WriteMessage(string.Format(MainClass.lang.Common.ConvertOK, MainClass.lang.Props.AxisLine));
                    }
                    else
                    {
                        polyLine.Erase();
                        ed.WriteMessage(MainClass.lang.Axis.ConvertError);
                    }
                }
                tr.Commit();
            }
        }
    }
}
