/*
 * Registers six AutoCAD commands that each draw a break line: the user picks a first point, a
 * BreakJigClass drag supplies the second, and a two-vertex polyline is added to the current space
 * with its BreakClass settings written as xdata. The commands differ only in how they set up
 * BreakClass. The first sets IsRec and uses one drag. The other five set FormType and FormLine and
 * use two drags on the same jig, moving CurrentInput from 0 to 1 between them. Each command reads
 * the result from the jig's pnt2 field after dragging, and commits its transaction whether or not
 * a polyline was created.
 */
using Autodesk.AutoCAD.ApplicationServices.Core;
using Autodesk.AutoCAD.ApplicationServices;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Geometry;
using Autodesk.AutoCAD.EditorInput;
using Autodesk.AutoCAD.Runtime;
using SPDS.NET.Entities;
using SPDS.NET.Helpers;
using Application = Autodesk.AutoCAD.ApplicationServices.Core.Application;

namespace SPDS.NET
{
	/// <summary>
	/// Static holder for command methods; no fields, so each command builds its own BreakClass and
	/// jig and nothing carries over between runs.
	/// </summary>
	public static class MainBreakClass
	{
		[CommandMethod("TELRAREX", "SPDSNET_BreakL_Create", CommandFlags.Modal, HelpFileName = "SPDSExtension.chm", HelpTopic = "Page_16")]
		public static void SPDSNET_BreakL_Create()
		{
			Document mdiActiveDocument = Application.DocumentManager.MdiActiveDocument;
			Database database = mdiActiveDocument.Database;
			Editor editor = mdiActiveDocument.Editor;
			
			// AllowNone lets the user press Enter, but that gives status None rather than OK, so
			// the check below ends the command exactly as Escape does.
			var pPtRes = editor.GetPoint(new PromptPointOptions(MainClass.lang.Break.PickFirstPoint) { AllowNone = true });
			if (pPtRes.Status != PromptStatus.OK) return;
			var startPoint = pPtRes.Value;
			
			
			// The lock is taken before the jig starts and released only after commit, so the drag
			// and the database writes all happen under one lock.
			using (DocumentLock documentLock = mdiActiveDocument.LockDocument(DocumentLockMode.ProtectedAutoWrite, null, null, false))
			{
				// An open-close transaction is used, and it is disposed at the end of this block
				// whether the command finishes or is cancelled.
				using (OpenCloseTransaction transactionOST = mdiActiveDocument.Database.TransactionManager.StartOpenCloseTransaction())
				{
					// Only IsRec is set here; FormType and FormLine keep whatever defaults
					// BreakClass gives them.
					BreakClass dataClass = new BreakClass
					{
						IsRec = true
					};
					// The jig gets the same BreakClass instance and start point that the polyline
					// code below uses, and it is disposed when this block ends.
					using (BreakJigClass jigClass = new BreakJigClass(dataClass, startPoint) { CurrentInput = 0})
					{
						// This command uses a single drag. When it returns OK, pnt2 holds the
						// accepted second point.
						var dragRes = editor.Drag(jigClass);
						if (dragRes.Status == PromptStatus.OK)
						{
							// The saved geometry is only the segment from startPoint to pnt2: two
							// vertices with zero bulge and zero start and end width.
							var pline = new Polyline();

							pline.AddVertexAt(0, startPoint.Point3DTo2D(), 0, 0, 0);
							pline.AddVertexAt(1,jigClass.pnt2.Point3DTo2D(), 0, 0, 0);

							// Colour and layer come from dataClass.Style, so the entity takes its
							// appearance from the same object that is stored as xdata.
							pline.Color = dataClass.Style.Color;
							pline.SetLayer(dataClass.Style.LayerName);
							
							
							// The current space (model or paper) is opened for read with erased
							// objects excluded and locked layers forced open. The UpgradeOpen
							// helper wraps only the append.
							BlockTableRecord blockTableRecord = (BlockTableRecord)transactionOST.GetObject(database.CurrentSpaceId, OpenMode.ForRead, false, true);
							using (new UpgradeOpen(blockTableRecord))
							{
								blockTableRecord.AppendEntity(pline);
							}
							// This call must follow AppendEntity so the transaction takes over the
							// new polyline; before the append the entity has no database to be
							// registered in.
							transactionOST.AddNewlyCreatedDBObject(pline, true);
							
							// Xdata is written last, once the polyline already belongs to the
							// database through the append above.
							pline.XDataWrite(dataClass);
						}
					}
					// Commit is reached whether or not the drag succeeded. After a cancel nothing
					// was appended, so the commit leaves the drawing unchanged.
					transactionOST.Commit();
				}
			}
		}
		
		/// <summary>
		/// Linear form with FormLine First. Unlike the straight command, this one collects two jig
		/// inputs before drawing.
		/// </summary>
		[CommandMethod("TELRAREX", "SPDSNET_BreakLF_Create", CommandFlags.Modal, HelpFileName = "SPDSExtension.chm", HelpTopic = "Page_15")]
		public static void SPDSNET_BreakLF_Create()
		{
			Document mdiActiveDocument = Application.DocumentManager.MdiActiveDocument;
			Database database = mdiActiveDocument.Database;
			Editor editor = mdiActiveDocument.Editor;
			
			var pPtRes = editor.GetPoint(new PromptPointOptions(MainClass.lang.Break.PickFirstPoint) { AllowNone = true });
			if (pPtRes.Status != PromptStatus.OK) return;
			var startPoint = pPtRes.Value;
			
			
			using (DocumentLock documentLock = mdiActiveDocument.LockDocument(DocumentLockMode.ProtectedAutoWrite, null, null, false))
			{
				using (OpenCloseTransaction transactionOST = mdiActiveDocument.Database.TransactionManager.StartOpenCloseTransaction())
				{
					BreakClass dataClass = new BreakClass
					{
						FormType = BreakTypeEnum.Linear,
						FormLine = BreakLinesEnum.First
					};
					using (BreakJigClass jigClass = new BreakJigClass(dataClass, startPoint) { CurrentInput = 0})
					{
						var dragRes = editor.Drag(jigClass);
						if (dragRes.Status == PromptStatus.OK)
						{
							// The same jig instance is switched to its second input stage, so what
							// it holds from the first drag, including pnt2, carries into the
							// second drag.
							jigClass.CurrentInput = 1;
							
							// A polyline is created only if both drags return OK. Cancelling here
							// discards the first drag's result without adding anything.
							var dragRes2 = editor.Drag(jigClass);
							if (dragRes2.Status == PromptStatus.OK)
								{

								
								var pline = new Polyline();

								pline.AddVertexAt(0, startPoint.Point3DTo2D(), 0, 0, 0);
								// pnt2 is read after the second drag, so the endpoint is whatever
								// the jig holds once both stages are done.
								pline.AddVertexAt(1,jigClass.pnt2.Point3DTo2D(), 0, 0, 0);
	
								pline.Color = dataClass.Style.Color;
								pline.SetLayer(dataClass.Style.LayerName);
		
								// Same append sequence as the straight command: read-open the
								// current space, append under UpgradeOpen, then register the new
								// polyline with the transaction.
								BlockTableRecord blockTableRecord = (BlockTableRecord)transactionOST.GetObject(database.CurrentSpaceId, OpenMode.ForRead, false, true);
								using (new UpgradeOpen(blockTableRecord))
								{
									blockTableRecord.AppendEntity(pline);
								}
								transactionOST.AddNewlyCreatedDBObject(pline, true);
								
								// Xdata carries FormType and FormLine as set above, which is what
								// tells this entity apart from the other break commands' output.
								pline.XDataWrite(dataClass);
							}
						}
					}
					// Reached on every path past the first point prompt, including when either
					// drag is cancelled.
					transactionOST.Commit();
				}
			}
		}
		
		/// <summary>
		/// Linear form with FormLine Both. The flow is the same as the Linear/First command; only
		/// the BreakClass settings differ.
		/// </summary>
		[CommandMethod("TELRAREX", "SPDSNET_BreakLB_Create", CommandFlags.Modal, HelpFileName = "SPDSExtension.chm", HelpTopic = "Page_17")]
		public static void SPDSNET_BreakLB_Create()
		{
			Document mdiActiveDocument = Application.DocumentManager.MdiActiveDocument;
			Database database = mdiActiveDocument.Database;
			Editor editor = mdiActiveDocument.Editor;
			
			var pPtRes = editor.GetPoint(new PromptPointOptions(MainClass.lang.Break.PickFirstPoint) { AllowNone = true });
			if (pPtRes.Status != PromptStatus.OK) return;
			var startPoint = pPtRes.Value;
			
			
			using (DocumentLock documentLock = mdiActiveDocument.LockDocument(DocumentLockMode.ProtectedAutoWrite, null, null, false))
			{
				using (OpenCloseTransaction transactionOST = mdiActiveDocument.Database.TransactionManager.StartOpenCloseTransaction())
				{
					BreakClass dataClass = new BreakClass
					{
						FormType = BreakTypeEnum.Linear,
						FormLine = BreakLinesEnum.Both
					};
					using (BreakJigClass jigClass = new BreakJigClass(dataClass, startPoint) { CurrentInput = 0})
					{
						var dragRes = editor.Drag(jigClass);
						if (dragRes.Status == PromptStatus.OK)
						{
							// Second stage of the jig; only when both stages return OK does the
							// command draw the polyline.
							jigClass.CurrentInput = 1;
							
							var dragRes2 = editor.Drag(jigClass);
							if (dragRes2.Status == PromptStatus.OK)
								{

								
								var pline = new Polyline();

								pline.AddVertexAt(0, startPoint.Point3DTo2D(), 0, 0, 0);
								pline.AddVertexAt(1,jigClass.pnt2.Point3DTo2D(), 0, 0, 0);
	
								pline.Color = dataClass.Style.Color;
								pline.SetLayer(dataClass.Style.LayerName);
		
								BlockTableRecord blockTableRecord = (BlockTableRecord)transactionOST.GetObject(database.CurrentSpaceId, OpenMode.ForRead, false, true);
								using (new UpgradeOpen(blockTableRecord))
								{
									blockTableRecord.AppendEntity(pline);
								}
								transactionOST.AddNewlyCreatedDBObject(pline, true);
								
								// The stored xdata differs from the Linear/First command only in
								// FormLine.
								pline.XDataWrite(dataClass);
							}
						}
					}
					transactionOST.Commit();
				}
			}
		}
		
		/// <summary>
		/// Curvilinear form with FormLine First, using the same two-stage drag as the linear
		/// commands.
		/// </summary>
		[CommandMethod("TELRAREX", "SPDSNET_BreakCF_Create", CommandFlags.Modal, HelpFileName = "SPDSExtension.chm", HelpTopic = "Page_19")]
		public static void SPDSNET_BreakCF_Create()
		{
			Document mdiActiveDocument = Application.DocumentManager.MdiActiveDocument;
			Database database = mdiActiveDocument.Database;
			Editor editor = mdiActiveDocument.Editor;
			
			var pPtRes = editor.GetPoint(new PromptPointOptions(MainClass.lang.Break.PickFirstPoint) { AllowNone = true });
			if (pPtRes.Status != PromptStatus.OK) return;
			var startPoint = pPtRes.Value;
			
			
			using (DocumentLock documentLock = mdiActiveDocument.LockDocument(DocumentLockMode.ProtectedAutoWrite, null, null, false))
			{
				using (OpenCloseTransaction transactionOST = mdiActiveDocument.Database.TransactionManager.StartOpenCloseTransaction())
				{
					BreakClass dataClass = new BreakClass
					{
						FormType = BreakTypeEnum.Curvilinear,
						FormLine = BreakLinesEnum.First
					};
					using (BreakJigClass jigClass = new BreakJigClass(dataClass, startPoint) { CurrentInput = 0})
					{
						var dragRes = editor.Drag(jigClass);
						if (dragRes.Status == PromptStatus.OK)
						{
							// Moving to input 1 is required before the second drag; the jig was
							// built with CurrentInput 0 for the first drag.
							jigClass.CurrentInput = 1;
							
							var dragRes2 = editor.Drag(jigClass);
							if (dragRes2.Status == PromptStatus.OK)
								{

								
								var pline = new Polyline();

								pline.AddVertexAt(0, startPoint.Point3DTo2D(), 0, 0, 0);
								pline.AddVertexAt(1,jigClass.pnt2.Point3DTo2D(), 0, 0, 0);
	
								pline.Color = dataClass.Style.Color;
								pline.SetLayer(dataClass.Style.LayerName);
		
								BlockTableRecord blockTableRecord = (BlockTableRecord)transactionOST.GetObject(database.CurrentSpaceId, OpenMode.ForRead, false, true);
								using (new UpgradeOpen(blockTableRecord))
								{
									blockTableRecord.AppendEntity(pline);
								}
								transactionOST.AddNewlyCreatedDBObject(pline, true);
								
								// FormType Curvilinear is stored here, while the polyline itself
								// still has two straight vertices with no bulge.
								pline.XDataWrite(dataClass);
							}
						}
					}
					transactionOST.Commit();
				}
			}
		}
		
		/// <summary>
		/// Curvilinear form with FormLine Both; the steps match the Curvilinear/First command.
		/// </summary>
		[CommandMethod("TELRAREX", "SPDSNET_BreakCB_Create", CommandFlags.Modal, HelpFileName = "SPDSExtension.chm", HelpTopic = "Page_18")]
		public static void SPDSNET_BreakCB_Create()
		{
			Document mdiActiveDocument = Application.DocumentManager.MdiActiveDocument;
			Database database = mdiActiveDocument.Database;
			Editor editor = mdiActiveDocument.Editor;
			
			var pPtRes = editor.GetPoint(new PromptPointOptions(MainClass.lang.Break.PickFirstPoint) { AllowNone = true });
			if (pPtRes.Status != PromptStatus.OK) return;
			var startPoint = pPtRes.Value;
			
			
			using (DocumentLock documentLock = mdiActiveDocument.LockDocument(DocumentLockMode.ProtectedAutoWrite, null, null, false))
			{
				using (OpenCloseTransaction transactionOST = mdiActiveDocument.Database.TransactionManager.StartOpenCloseTransaction())
				{
					BreakClass dataClass = new BreakClass
					{
						FormType = BreakTypeEnum.Curvilinear,
						FormLine = BreakLinesEnum.Both
					};
					using (BreakJigClass jigClass = new BreakJigClass(dataClass, startPoint) { CurrentInput = 0})
					{
						var dragRes = editor.Drag(jigClass);
						if (dragRes.Status == PromptStatus.OK)
						{
							// Same two-stage drag; if either drag is cancelled, the command
							// commits an empty transaction.
							jigClass.CurrentInput = 1;
							
							var dragRes2 = editor.Drag(jigClass);
							if (dragRes2.Status == PromptStatus.OK)
								{

								
								var pline = new Polyline();

								pline.AddVertexAt(0, startPoint.Point3DTo2D(), 0, 0, 0);
								pline.AddVertexAt(1,jigClass.pnt2.Point3DTo2D(), 0, 0, 0);
	
								pline.Color = dataClass.Style.Color;
								pline.SetLayer(dataClass.Style.LayerName);
		
								BlockTableRecord blockTableRecord = (BlockTableRecord)transactionOST.GetObject(database.CurrentSpaceId, OpenMode.ForRead, false, true);
								using (new UpgradeOpen(blockTableRecord))
								{
									blockTableRecord.AppendEntity(pline);
								}
								transactionOST.AddNewlyCreatedDBObject(pline, true);
								
								// Xdata differs from the Curvilinear/First command only in
								// FormLine.
								pline.XDataWrite(dataClass);
							}
						}
					}
					transactionOST.Commit();
				}
			}
		}
		
		/// <summary>
		/// Cylindrical form with FormLine First, following the same two-drag sequence as the other
		/// form-based commands.
		/// </summary>
		[CommandMethod("TELRAREX", "SPDSNET_BreakC_Create", CommandFlags.Modal, HelpFileName = "SPDSExtension.chm", HelpTopic = "Page_20")]
		public static void SPDSNET_BreakC_Create()
		{
			Document mdiActiveDocument = Application.DocumentManager.MdiActiveDocument;
			Database database = mdiActiveDocument.Database;
			Editor editor = mdiActiveDocument.Editor;
			
			var pPtRes = editor.GetPoint(new PromptPointOptions(MainClass.lang.Break.PickFirstPoint) { AllowNone = true });
			if (pPtRes.Status != PromptStatus.OK) return;
			var startPoint = pPtRes.Value;
			
			
			using (DocumentLock documentLock = mdiActiveDocument.LockDocument(DocumentLockMode.ProtectedAutoWrite, null, null, false))
			{
				using (OpenCloseTransaction transactionOST = mdiActiveDocument.Database.TransactionManager.StartOpenCloseTransaction())
				{
					BreakClass dataClass = new BreakClass
					{
						FormType = BreakTypeEnum.Cylindrical,
						FormLine = BreakLinesEnum.First
					};
					using (BreakJigClass jigClass = new BreakJigClass(dataClass, startPoint) { CurrentInput = 0})
					{
						var dragRes = editor.Drag(jigClass);
						if (dragRes.Status == PromptStatus.OK)
						{
							// After the first drag is accepted, the jig moves to its second input
							// on the same BreakClass and start point.
							jigClass.CurrentInput = 1;
							
							var dragRes2 = editor.Drag(jigClass);
							if (dragRes2.Status == PromptStatus.OK)
								{

								
								var pline = new Polyline();

								pline.AddVertexAt(0, startPoint.Point3DTo2D(), 0, 0, 0);
								pline.AddVertexAt(1,jigClass.pnt2.Point3DTo2D(), 0, 0, 0);
	
								pline.Color = dataClass.Style.Color;
								pline.SetLayer(dataClass.Style.LayerName);
		
								BlockTableRecord blockTableRecord = (BlockTableRecord)transactionOST.GetObject(database.CurrentSpaceId, OpenMode.ForRead, false, true);
								using (new UpgradeOpen(blockTableRecord))
								{
									blockTableRecord.AppendEntity(pline);
								}
								transactionOST.AddNewlyCreatedDBObject(pline, true);
								
								// FormType Cylindrical is stored here. The polyline's geometry is
								// built exactly as in the other commands.
								pline.XDataWrite(dataClass);
							}
						}
					}
					// Closes the transaction, as the other commands do, whether or not a polyline
					// was added.
					transactionOST.Commit();
				}
			}
		}
	}
}
