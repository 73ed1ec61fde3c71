/*
 * Defines two AutoCAD commands for weld joints; each stores the joint type picked in a dialog as
 * extended data on a polyline. Create takes a start point, then repeated jig drags whose positions
 * become vertices, and adds a new polyline with the joint style's color and layer to the current
 * space. Convert tags an existing polyline that has no extended data yet. In both commands the
 * dialog index is cast straight to WeldTypeEnum, the side is fixed to Left, and all writes happen
 * inside a document lock and an open-close transaction.
 */
using System.Windows.Forms;

using Autodesk.AutoCAD.Runtime;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Geometry;
using Autodesk.AutoCAD.EditorInput;
using Autodesk.AutoCAD.ApplicationServices;

using SPDS.NET.UI.Joints;
using SPDS.NET.Entities;
using SPDS.NET.Helpers;

using Application = Autodesk.AutoCAD.ApplicationServices.Application;

namespace SPDS.NET
{
	/// <summary>
	/// Содержит методы работы со Сварными соединениями
	/// </summary>
	public static class MainWeldJointClass
	{
		/// <summary>
		/// Команда создаёт новое сварное соединение
		/// </summary>
		[CommandMethod("TELRAREX", "SPDSNET_WeldJoint_Create", null, CommandFlags.Modal, null, "SPDSExtension.chm", "Html\\WeldJoint")]
		public static void SPDSNET_WeldJoint_Create()
		{
			Document doc = Autodesk.AutoCAD.ApplicationServices.Core.Application.DocumentManager.MdiActiveDocument;
			Database db = doc.Database;
			Editor ed = doc.Editor;
			//
			using (WeldJointTypeDialog wjDialog = new WeldJointTypeDialog())
			{
				// Closing the dialog with anything but OK ends the command before any prompt or
				// drawing change.
				if (Application.ShowModalDialog(wjDialog) != DialogResult.OK) return;
				int iType = wjDialog.selecteditem;
				WeldJointClass weldjoint = new WeldJointClass()
				{
					JointType = (WeldTypeEnum)iType,
					Side = OrientationSideEnum.Left
				};
				//
				PromptPointOptions ppo = new PromptPointOptions(MainClass.lang.WeldJoint.PickStartPoint)
				{
					AllowNone = true
				};
				PromptPointResult ppr = ed.GetPoint(ppo);
				if (ppr.Status != PromptStatus.OK)
					return;
				//
				Point2d pt1 = new Point2d(ppr.Value.X, ppr.Value.Y);
				//
				using (WeldJointJigClass jig = new WeldJointJigClass(weldjoint))
				{
					// The picked start point becomes the jig's first vertex, and each accepted
					// drag appends its current position after it.
					jig.AppendPoint(SupportClass.Point2DTo3D(pt1));
					PromptResult dr;
					// Dragging repeats while the user accepts points. Cancel discards everything,
					// and any other non-OK status ends input but keeps the points gathered so far.
					do
					{
						dr = ed.Drag(jig);
						if (dr.Status == PromptStatus.OK)
							jig.AppendPoint(jig.Position);
					}
					while (dr.Status == PromptStatus.OK);
					if (dr.Status == PromptStatus.Cancel) return;
					// If the jig reports fewer than three vertices, the command ends without
					// drawing anything.
					if (jig.NumberOfVertices < 3) return;
					//
					using (DocumentLock dl = doc.LockDocument(DocumentLockMode.ProtectedAutoWrite, null, null, false))
					{
						using (OpenCloseTransaction tr = doc.Database.TransactionManager.StartOpenCloseTransaction())
						{
							Polyline curve = new Polyline()
							{
								Color = weldjoint.Style.Color
							};
							SupportClass.SetLayer(curve, weldjoint.Style.LayerName);
							//
							foreach (Point3d pnt in jig.Pnts)
								curve.AddVertexAt(curve.NumberOfVertices, SupportClass.Point3DTo2D(pnt), 0, 0, 0);
							//
							BlockTableRecord btr = (BlockTableRecord)tr.GetObject(db.CurrentSpaceId, OpenMode.ForRead, false, true);
							using (UpgradeOpen uo = new UpgradeOpen(btr))
							{
								btr.AppendEntity(curve);
							}
							// The curve is registered with the transaction before its extended
							// data is written, so the data goes onto an entity already in the
							// database.
							tr.AddNewlyCreatedDBObject(curve, true);
							//
							XDataClass.XDataWrite(curve, weldjoint);
							//
							tr.Commit();
						}
					}
				}
			}
		}
		/// <summary>
		/// Команда для конвертации полилиний сварных соединений, созданных
		/// в ранних версиях, в новый формат
		/// </summary>
		[CommandMethod("TELRAREX", "SPDSNET_WeldJoint_Convert", null, CommandFlags.Modal, null, "SPDSExtension.chm", "Html\\WeldJoint")]
		public static void SPDSNET_WeldJoint_Convert()
		{
			Document doc = Autodesk.AutoCAD.ApplicationServices.Core.Application.DocumentManager.MdiActiveDocument;
			Editor ed = doc.Editor;
			//
			PromptEntityResult per = null;
			PromptEntityOptions peo = new PromptEntityOptions(MainClass.lang.WeldJoint.SelectPline);
			peo.SetRejectMessage(MainClass.lang.WeldJoint.SelectPline);
			peo.AddAllowedClass(typeof(Polyline), true);
			// Selection repeats until the picked polyline has no extended data, so a polyline that
			// is already tagged is re-prompted rather than overwritten.
			do
			{
				per = ed.GetEntity(peo);
				if (per.Status != PromptStatus.OK) return;
			}
			while (XDataClass.IsEntHasAnyXData(per.ObjectId, null));
			//
			using (WeldJointTypeDialog wjDialog = new WeldJointTypeDialog())
			{
				if (Application.ShowModalDialog(wjDialog) != DialogResult.OK) return;
				WeldJointClass weldjoint = new WeldJointClass()
				{
					JointType = (WeldTypeEnum)wjDialog.selecteditem,
					Side = OrientationSideEnum.Left
				};
				//
				using (DocumentLock dl = doc.LockDocument(DocumentLockMode.ProtectedAutoWrite, null, null, false))
				{
					using (OpenCloseTransaction tr = doc.Database.TransactionManager.StartOpenCloseTransaction())
					{
						// If the object does not open as an entity, nothing is written, but the
						// transaction still commits.
						Entity curve = tr.GetObject(per.ObjectId, OpenMode.ForRead, false, true) as Entity;
						if (curve != null)
						{
							XDataClass.XDataWrite(curve, weldjoint);
						}
						tr.Commit();
					}
				}
			}
		}
	}
}
