/*
 * Defines two AutoCAD commands for weld leg marks, each drawn as a triangle polyline whose
 * extended data holds a WeldLegClass. Create asks for two entities and takes from each the
 * straight segment under its pick point. It then finds where the extended segments meet and draws
 * legs of CathLen from that corner toward each pick. Convert rebuilds a polyline tagged as the
 * older Telrarex weld leg into a new polyline, carrying the old settings over through
 * WeldLegClass, and erases the old object only when the result is Correct. Create aborts its
 * transaction on every early exit.
 */
using System;
using System.Windows.Forms;

using Autodesk.AutoCAD.Runtime;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Geometry;
using Autodesk.AutoCAD.EditorInput;
using Autodesk.AutoCAD.ApplicationServices;

using SPDS.NET.UI.Joints;
using SPDS.NET.Entities;
using SPDS.NET.Helpers;

namespace SPDS.NET
{
	/// <summary>
	/// Содержит методы работы с Катетом шва
	/// </summary>
	public static class MainWeldLegClass
	{
		/// <summary>
		/// Команда создаёт новый Катет шва
		/// </summary>
		[CommandMethod("TELRAREX", "SPDSNET_WeldLeg_Create", null, CommandFlags.Modal, null, "SPDSExtension.chm", "Html\\WeldLeg")]
		public static void SPDSNET_WeldLeg_Create()
		{
			Document doc = Autodesk.AutoCAD.ApplicationServices.Core.Application.DocumentManager.MdiActiveDocument;
			Database db = doc.Database;
			Editor ed = doc.Editor;
			//
			using (DocumentLock dl = doc.LockDocument())
			{
				using (OpenCloseTransaction tr = doc.Database.TransactionManager.StartOpenCloseTransaction())
				{
					// No dialog is shown, so CathLen and Style come from whatever the
					// parameterless WeldLegClass constructor sets.
					WeldLegClass weldleg = new WeldLegClass();
					//
					PromptEntityOptions peo;
					PromptEntityResult per;
					//
					Entity curve1 = null;
					Entity curve2 = null;
					//
					Point3d pick1 = new Point3d();
					Point3d pick2 = new Point3d();
					//
					Line line1 = null;
					Line line2 = null;
					//
					while (true)
					{
						peo = new PromptEntityOptions(MainClass.lang.WeldLeg.PickFirstEnt)
						{
							AllowNone = false
						};
						per = ed.GetEntity(peo);
						if (per.Status != PromptStatus.OK)
						{
							tr.Abort();
							return;
						}
						curve1 = (Entity)tr.GetObject(per.ObjectId, OpenMode.ForWrite, false, true);
						//
						pick1 = per.PickedPoint;
						if (line1 != null)
							line1.Dispose();
						line1 = SupportClass.GetLineSegmentByPoint(curve1, pick1);
						if (line1 != null) break;
						ed.WriteMessage(MainClass.lang.WeldLeg.NoLine);
					}
					while (true)
					{
						peo = new PromptEntityOptions(MainClass.lang.WeldLeg.PickSecondEnt)
						{
							AllowNone = false
						};
						per = ed.GetEntity(peo);
						if (per.Status != PromptStatus.OK)
						{
							tr.Abort();
							return;
						}
						curve2 = (Entity)tr.GetObject(per.ObjectId, OpenMode.ForWrite, false, true);
						//
						pick2 = per.PickedPoint;
						if (line2 != null)
							line2.Dispose();
						line2 = SupportClass.GetLineSegmentByPoint(curve2, pick2);
						if (line2 != null) break;
						ed.WriteMessage(MainClass.lang.WeldLeg.NoLine);
					}
					//
					using (Point3dCollection p3dc = new Point3dCollection())
					{
						// ExtendBoth treats both segments as infinite lines, so edges that would
						// meet only beyond their ends still give a corner; parallel segments give
						// no point, and the command stops.
						line1.IntersectWith(line2, Intersect.ExtendBoth, p3dc, IntPtr.Zero, IntPtr.Zero);
						if (p3dc.Count < 1)
						{
							ed.WriteMessage(MainClass.lang.WeldLeg.CantCreate);
							tr.Abort();
							if (line1 != null) line1.Dispose();
							if (line2 != null) line2.Dispose();
							return;
						}
						// Each unit vector points from the corner to the nearest point on its own
						// segment to the pick, so the legs run along the side the user clicked.
						// For example, with the corner at (0,0), a first pick near (5,0.1) on the
						// X axis and a second near (0.1,4) on the Y axis give v1 (1,0) and v2
						// (0,1).
						Vector3d v1 = p3dc[0].GetVectorTo(line1.GetClosestPointTo(pick1, false)).GetNormal();
						Vector3d v2 = p3dc[0].GetVectorTo(line2.GetClosestPointTo(pick2, false)).GetNormal();
						//
						Polyline weldlegpolyline = new Polyline();
						// With those vectors and CathLen 3, the vertices are (0,0), (3,0), (0,3),
						// (0,0). The triangle is closed by repeating the corner, not by the Closed
						// flag.
						weldlegpolyline.AddVertexAt(0, SupportClass.Point3DTo2D(p3dc[0]), 0, 0, 0);
						weldlegpolyline.AddVertexAt(1, SupportClass.Point3DTo2D(p3dc[0] + (v1 * weldleg.CathLen)), 0, 0, 0);
						weldlegpolyline.AddVertexAt(2, SupportClass.Point3DTo2D(p3dc[0] + (v2 * weldleg.CathLen)), 0, 0, 0);
						weldlegpolyline.AddVertexAt(3, SupportClass.Point3DTo2D(p3dc[0]), 0, 0, 0);
						//
						weldlegpolyline.Color = weldleg.Style.Color;
						SupportClass.SetLayer(weldlegpolyline, weldleg.Style.LayerName);
						//
						BlockTableRecord btr = (BlockTableRecord)tr.GetObject(db.CurrentSpaceId, OpenMode.ForWrite, false, true);
						using (UpgradeOpen uo = new UpgradeOpen(btr))
						{
							btr.AppendEntity(weldlegpolyline);
						}
						tr.AddNewlyCreatedDBObject(weldlegpolyline, true);
						//
						XDataClass.XDataWrite(weldlegpolyline, weldleg);
						//
						tr.Commit();
						//
						if (line1 != null) line1.Dispose();
						if (line2 != null) line2.Dispose();
					}
				}
			}
		}
		/// <summary>
		/// Команда для конвертации старой полилинии катета шва в полилинию нового формата
		/// </summary>
		[CommandMethod("TELRAREX", "SPDSNET_WeldLeg_Convert", null, CommandFlags.Modal, null, "SPDSExtension.chm", "Html\\WeldLeg")]
		public static void SPDSNET_WeldLeg_Convert()
		{
			Document doc = Autodesk.AutoCAD.ApplicationServices.Core.Application.DocumentManager.MdiActiveDocument;
			Database db = doc.Database;
			Editor ed = doc.Editor;
			//
			PromptEntityOptions peo = new PromptEntityOptions(MainClass.lang.WeldLeg.SelectEntToConvert)
			{
				AllowNone = true
			};
			PromptEntityResult per = ed.GetEntity(peo);
			if (per.Status != PromptStatus.OK) return;
			using (DocumentLock dl = doc.LockDocument(DocumentLockMode.ProtectedAutoWrite, null, null, false))
			{
				using (OpenCloseTransaction tr = doc.Database.TransactionManager.StartOpenCloseTransaction())
				{
					Polyline leg = tr.GetObject(per.ObjectId, OpenMode.ForWrite, false, true) as Polyline;
					// Only polylines carrying the Telrarex weld leg marker are converted; anything
					// else gets the error message, and the transaction commits with no change.
					if (leg != null && XDataClass.IsEntIsTelrarex(leg, ConstantClass.SPDSNamesClass.WeldLeg))
					{
						Telrarex.Entities.WeldLeg oldLeg = new Telrarex.Entities.WeldLeg(leg);
						Polyline newPl = new Polyline();
						// The vertices are copied and the first one is appended again, so the new
						// polyline closes by repetition, like those made by the create command.
						for (int i = 0; i < leg.NumberOfVertices; i++)
						{
							newPl.AddVertexAt(newPl.NumberOfVertices, leg.GetPoint2dAt(i), 0, 0, 0);
						}
						newPl.AddVertexAt(newPl.NumberOfVertices, leg.GetPoint2dAt(0), 0, 0, 0);
						// newPl is mirrored only when its first point and the old polyline's first
						// point are apart. The axis passes through their midpoint and starts as an
						// X-direction line turned by the segment angle plus 90 degrees, making it
						// perpendicular to the segment between them.
						Point3d pnt11 = newPl.GetPoint3dAt(0);
						Point3d pnt12 = leg.GetPoint3dAt(0);
						using (Line tempLine = new Line(pnt11, pnt12))
						{
							if (tempLine.Length > 0)
							{
								Point3d p2 = tempLine.GetPointAtDist(tempLine.Length / 2.0);
								Point3d p3 = new Point3d(p2.X + 10, p2.Y, p2.Z);
								using (Line3d mirrorLine = new Line3d(p2, p3))
								{
									mirrorLine.TransformBy(Matrix3d.Rotation(tempLine.Angle + Math.PI / 2.0, Vector3d.ZAxis, p2));
									newPl.TransformBy(Matrix3d.Mirroring(mirrorLine));
								}
							}
						}
						BlockTableRecord btr = (BlockTableRecord)tr.GetObject(db.CurrentSpaceId, OpenMode.ForRead, false, true);
						using (UpgradeOpen uo = new UpgradeOpen(btr))
						{
							btr.AppendEntity(newPl);
						}
						tr.AddNewlyCreatedDBObject(newPl, true);
						WeldLegClass newLeg = new WeldLegClass(oldLeg);
						// The new polyline is already in the database, so if the converted data is
						// not Correct it is erased and the old leg stays. Otherwise the old leg is
						// erased in its place.
						if (newLeg.Correct)
						{
							XDataClass.XDataWrite(newPl, newLeg);
							leg.Erase(true);
							ed.WriteMessage(MainClass.lang.WeldLeg.ConvertOK);
						}
						else
						{
							newPl.Erase(true);
							ed.WriteMessage(MainClass.lang.WeldLeg.ConvertError);
						}
					}
					else
						ed.WriteMessage(MainClass.lang.WeldLeg.ConvertError);
					// Commit runs in every branch, so exactly one of the old and new polylines
					// remains after a conversion attempt.
					tr.Commit();
				}
			}
		}
	}
}
