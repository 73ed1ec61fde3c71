/*
 * Draws section lines with SectionJigClass in two variants. Both open SectionDialog, with the flag
 * true for the simple one, and take a start point. Both then seed the jig's polyline with that
 * point before dragging. The full command keeps adding vertices while drags return OK and needs at
 * least three vertices. When the user ends with Enter, it drops the last vertex, then runs a
 * second drag with CurrentInput set to 1 for the pointer direction. The simple command takes one
 * drag for a second point and needs two vertices. Each variant appends the polyline to the current
 * space and writes jig.Section as extended data.
 */
using Autodesk.AutoCAD.ApplicationServices;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.EditorInput;
using Autodesk.AutoCAD.Runtime;
using SPDS.NET.Entities;
using SPDS.NET.Helpers;
using SPDS.NET.UI.Views;

namespace SPDS.NET
{
	public static class MainSectionClass
	{
        [CommandMethod("TELRAREX", "SPDSNET_Section_Create", CommandFlags.Modal, HelpFileName = "SPDSExtension.chm", TopicId = "Page_24")]
		public static void SPDSNET_Section_Create()
		{
            // Get the current document and database
            Document doc = Autodesk.AutoCAD.ApplicationServices.Core.Application.DocumentManager.MdiActiveDocument;
            Database db = doc.Database;
            Editor ed = doc.Editor;

            // Check settings
            using (SectionDialog sf = new SectionDialog(false, null))
            {
                if (Autodesk.AutoCAD.ApplicationServices.Application.ShowModalDialog(sf) != System.Windows.Forms.DialogResult.OK)
                {
                    return;
                }

                // Promt for source point
                PromptPointOptions ppr = new PromptPointOptions(MainClass.lang.Section.PickStartPoint);
                ppr.AllowNone = true;
                PromptPointResult psr = ed.GetPoint(ppr);
                if (psr.Status != PromptStatus.OK)
                {
                    return;
                }
                // The Z coordinate of the pick is dropped here, and the point is turned back into
                // 3D only when it is appended to the jig.
                Autodesk.AutoCAD.Geometry.Point2d srcPoint = new Autodesk.AutoCAD.Geometry.Point2d(psr.Value.X, psr.Value.Y);

                // The jig holds the section settings from the dialog and builds up the polyline
                // that is later appended.
                SectionJigClass jig = new SectionJigClass(sf.Section);

                // Add first polyline point
                jig.AppendPoint(SupportClass.Point2DTo3D(srcPoint));

                // Jig for polyline points
                PromptResult jigRes;
                // Each OK drag appends jig.pnt_cur, the position the jig tracked, and Enter (None)
                // or Esc (Cancel) ends the loop.
                do
                {
                    jigRes = ed.Drag(jig);
                    if (jigRes.Status == PromptStatus.OK)
                    {
                        jig.AppendPoint(jig.pnt_cur);
                    }
                } while (jigRes.Status == PromptStatus.OK);

                // Adding fail or insufficient number of vertices
                if (jigRes.Status == PromptStatus.Cancel || jig.pline == null || jig.pline.NumberOfVertices < 3)
                {
                    // The polyline was never added to the database, so it is disposed before
                    // returning.
                    if (jig.pline != null) jig.pline.Dispose();
                    return;
                }

                // Remove last vertice
                if (jigRes.Status == PromptStatus.None && jig.pline.NumberOfVertices > 2)
                {
                    // Ending with Enter drops the last vertex. For example, three vertices on
                    // Enter become two, the smallest count that can reach this point.
                    jig.pline.RemoveVertexAt(jig.pline.NumberOfVertices - 1);
                }

                // Pointer direction points
                jig.CurrentInput = 1;
                // CurrentInput = 1 switches the jig to the pointer direction input. Only Cancel
                // aborts here, so any other status still goes on to save the polyline.
                jigRes = ed.Drag(jig);
                if (jigRes.Status == PromptStatus.Cancel)
                {
                    if (jig.pline != null) jig.pline.Dispose();
                    return;
                }

                // Start a transaction
                using (DocumentLock acLckDoc = doc.LockDocument(DocumentLockMode.ProtectedAutoWrite, null, null, false))
                {
                    using (OpenCloseTransaction ocTrans = doc.Database.TransactionManager.StartOpenCloseTransaction())
                    {
                        BlockTableRecord ms = (BlockTableRecord)ocTrans.GetObject(db.CurrentSpaceId, OpenMode.ForRead, false, true);
                        using (UpgradeOpen uo = new UpgradeOpen(ms))
                        {
                            ms.AppendEntity(jig.pline);
                        }
                        ocTrans.AddNewlyCreatedDBObject(jig.pline, true);
                        XDataClass.XDataWrite<SectionClass>(jig.pline, jig.Section);
                        ocTrans.Commit();
                    }
                }
            }


		}

		/// <summary>
		/// Follows the same flow as the full section command, but with a single drag for the second
		/// point instead of a vertex loop.
		/// </summary>
		[CommandMethod("TELRAREX", "SPDSNET_SectionSimple_Create", CommandFlags.Modal, HelpFileName = "SPDSExtension.chm", TopicId = "Page_25")]
		public static void SPDSNET_SectionSimple_Create()
		{
            // Get the current document and database
            Document doc = Autodesk.AutoCAD.ApplicationServices.Core.Application.DocumentManager.MdiActiveDocument;
            Database db = doc.Database;
            Editor ed = doc.Editor;

            // Check settings
            using (SectionDialog sf = new SectionDialog(true, null))
            {
                if (Autodesk.AutoCAD.ApplicationServices.Application.ShowModalDialog(sf) != System.Windows.Forms.DialogResult.OK)
                {
                    return;
                }

                // Promt for source point
                PromptPointOptions ppr = new PromptPointOptions(MainClass.lang.Section.PickStartPoint);
                // Unlike the full command, this prompt does not set AllowNone.
                PromptPointResult psr = ed.GetPoint(ppr);
                if (psr.Status != PromptStatus.OK)
                {
                    return;
                }
                Autodesk.AutoCAD.Geometry.Point2d srcPoint = new Autodesk.AutoCAD.Geometry.Point2d(psr.Value.X, psr.Value.Y);

                // Make section jigger
                SectionJigClass jig = new SectionJigClass(sf.Section);

                // Add first polyline point
                jig.AppendPoint(SupportClass.Point2DTo3D(srcPoint));

                // Jig for polyline points
                PromptResult jigRes = ed.Drag(jig);

                // Last vertice input
                if (jigRes.Status == PromptStatus.OK)
                {
                    // Only an OK drag adds the second vertex, so any other status leaves the
                    // polyline with the start point alone.
                    jig.AppendPoint(jig.pnt_cur);
                }

                // Adding fail or insufficient number of vertices
                if (jigRes.Status == PromptStatus.Cancel || jig.pline == null || jig.pline.NumberOfVertices < 2)
                {
                    // A polyline with fewer than two vertices is discarded here. It is disposed
                    // because it was never added to the database.
                    if (jig.pline != null)
                        jig.pline.Dispose();
                    return;
                }

                // Start a transaction
                using (DocumentLock acLckDoc = doc.LockDocument(DocumentLockMode.ProtectedAutoWrite, null, null, false))
                {
                    using (OpenCloseTransaction ocTrans = doc.Database.TransactionManager.StartOpenCloseTransaction())
                    {
                        BlockTableRecord ms = (BlockTableRecord)ocTrans.GetObject(db.CurrentSpaceId, OpenMode.ForRead, false, true);
                        using (UpgradeOpen uo = new UpgradeOpen(ms))
                        {
                            ms.AppendEntity(jig.pline);
                        }
                        ocTrans.AddNewlyCreatedDBObject(jig.pline, true);
                        // The settings are taken from the jig's Section, the same object the jig
                        // used for drawing.
                        XDataClass.XDataWrite<SectionClass>(jig.pline, jig.Section);
                        ocTrans.Commit();
                    }
                }
            }

		}

	}
}
