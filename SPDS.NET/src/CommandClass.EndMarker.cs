/*
 * Turns a picked line or polyline into an end marker. The user picks the entity first and confirms
 * the settings dialog second, and only after both succeed is the document locked and changed. A
 * Line is replaced by a new two-vertex Polyline. Because only exact Line and Polyline classes can
 * be picked, the entity that gets styled and receives the marker settings as extended data is
 * always a Polyline. All edits happen in one open-close transaction.
 */
using Autodesk.AutoCAD.ApplicationServices;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.EditorInput;
using Autodesk.AutoCAD.Runtime;

using SPDS.NET.Entities;
using SPDS.NET.Helpers;
using SPDS.NET.UI.Marks;

namespace SPDS.NET
{
    public static class MainEndMarkerClass
    {
        [CommandMethod("TELRAREX", "SPDSNET_EndMarker_Create", CommandFlags.Modal, HelpFileName = "SPDSExtension.chm", TopicId = @"Html\FinalMarkers")]
        public static void SPDSNET_EndMarker_Create()
        {
            // Get the current document and editor
            Document doc = Autodesk.AutoCAD.ApplicationServices.Core.Application.DocumentManager.MdiActiveDocument;
            Editor ed = doc.Editor;

            // Promt for line or polyline
            PromptEntityOptions peo = new PromptEntityOptions(MainClass.lang.EndMark.SelectEnt) { AllowNone = true };
            peo.SetRejectMessage(MainClass.lang.EndMark.SelectEnt);
            // Passing true requires an exact class match, so entities of derived classes are
            // rejected by the prompt.
            peo.AddAllowedClass(typeof(Line), true);
            peo.AddAllowedClass(typeof(Polyline), true);
            PromptEntityResult per = ed.GetEntity(peo);
            if (per.Status != PromptStatus.OK)
            {
                return;
            }

            // Check settings
            EndMarkerDialog emf = new EndMarkerDialog(null);
            if (Autodesk.AutoCAD.ApplicationServices.Application.ShowModalDialog(emf) != System.Windows.Forms.DialogResult.OK)
            {
                return;
            }

            // Start a transaction
            using (DocumentLock acLckDoc = doc.LockDocument(DocumentLockMode.ProtectedAutoWrite, null, null, false))
            {
                using (OpenCloseTransaction ocTrans = doc.Database.TransactionManager.StartOpenCloseTransaction())
                {
                    // The last argument forces the entity open for write even when it sits on a
                    // locked layer.
                    Entity ent = ocTrans.GetObject(per.ObjectId, OpenMode.ForWrite, false, true) as Entity;

                    // Replace line with polyline
                    if (ent is Line)
                    {
                        Line line = (Line)ent;
                        Polyline pline = new Polyline()
                        {
                            LineWeight = ent.LineWeight,
                            LinetypeId = ent.LinetypeId,
                            LinetypeScale = ent.LinetypeScale
                        };
                        // Two vertices at indices 0 and 1 with zero bulge and zero widths
                        // reproduce the line's single straight segment.
                        pline.AddVertexAt(0, SupportClass.Point3DTo2D(line.StartPoint), 0, 0, 0);
                        pline.AddVertexAt(1, SupportClass.Point3DTo2D(line.EndPoint), 0, 0, 0);
                        // The original line is erased, and ent is pointed at the new polyline so
                        // the color, layer and extended data below land on it.
                        ent.Erase(true);
                        ent = pline;

                        // The current space is opened for read and only upgraded around the
                        // append, through the UpgradeOpen wrapper.
                        BlockTableRecord ms = (BlockTableRecord)ocTrans.GetObject(doc.Database.CurrentSpaceId, OpenMode.ForRead, false, true);
                        using (UpgradeOpen uo = new UpgradeOpen(ms))
                        {
                            ms.AppendEntity(pline);
                        }
                        // Registering the new polyline with the transaction lets the commit close
                        // it together with the other opened objects.
                        ocTrans.AddNewlyCreatedDBObject(pline, true);
                    }

                    ent.Color = emf.EndMarker.Style.Color;
                    SupportClass.SetLayer(ent, emf.EndMarker.Style.LayerName);
                    XDataClass.XDataWrite<EndMarkerClass>(ent, emf.EndMarker);
                    ocTrans.Commit();
                }
            }
        }
    }
}
