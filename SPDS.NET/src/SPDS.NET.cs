/*
 * Defines three commands for arc coordination axes. The create command takes axis settings from a
 * dialog, then a first point, then a second point set by dragging or by typed radius and angle. It
 * drags the first arc polyline and keeps dragging clones of the last placed polyline, each with
 * the next auto-number, until a drag is not OK; every placed polyline gets AxisArcClass XData in
 * its own committed transaction. The two convert commands rebuild either a tagged axis polyline,
 * read through SeparateAxis, or a plain Arc as a two-vertex bulged polyline, keeping it only when
 * the new axis data reports Correct.
 */
using System;
using System.Collections.Generic;
using SPDS.NET.Entities;

namespace SPDS.NET
{
	/// <summary>
	/// Класс для обработки команд дуговых осей
	/// </summary>
	public static class MainAxisArcClass
	{
		[Autodesk.AutoCAD.Runtime.CommandMethod("TELRAREX", "SPDSNET_AxisArc_Create", null, Autodesk.AutoCAD.Runtime.CommandFlags.Modal, null, "SPDSExtension.chm", "Page_39")]
		public static void SPDSNET_AxisArc_Create()
		{
			Autodesk.AutoCAD.ApplicationServices.Document doc = Autodesk.AutoCAD.ApplicationServices.Core.Application.DocumentManager.MdiActiveDocument;
			Autodesk.AutoCAD.DatabaseServices.Database db = doc.Database;
			Autodesk.AutoCAD.EditorInput.Editor ed = doc.Editor;

			SPDS.NET.UI.AxisArc.FormAxisArcCreate dia = new UI.AxisArc.FormAxisArcCreate(null);
			// Cancelling the settings dialog ends the command before any point is asked for.
			if (Autodesk.AutoCAD.ApplicationServices.Application.ShowModalDialog(dia) != System.Windows.Forms.DialogResult.OK) return;

			// The conversion factor is read once and passed to the end-point jig and to every
			// side-axis jig.
			double factor = SPDS.NET.Helpers.DatabaseHelper.GetConversionFactor();

			// Ввод первой точки
			Autodesk.AutoCAD.EditorInput.PromptPointOptions ppo1 = new Autodesk.AutoCAD.EditorInput.PromptPointOptions(MainClass.lang.Axis.PickCenter);
			ppo1.AllowNone = false;
			// The picked point becomes ptStart, which is handed to all three jigs below.
			Autodesk.AutoCAD.EditorInput.PromptPointResult ppr1 = ed.GetPoint(ppo1);
			if (ppr1.Status != Autodesk.AutoCAD.EditorInput.PromptStatus.OK) return;
			Autodesk.AutoCAD.Geometry.Point3d ptStart = ppr1.Value;

			Autodesk.AutoCAD.Geometry.Point3d ptEnd;

			// Ввод второй точки
			using (SPDS.NET.Entities.AxisArcStartPointJig jig = new Entities.AxisArcStartPointJig(ptStart))
			{
				Autodesk.AutoCAD.EditorInput.PromptResult pr;
				do
				{
					// Keyword replies set the jig's radius or angle, which moves its point at once,
					// and loop back to dragging until both are set.
					pr = ed.Drag(jig);
					switch (pr.Status)
					{
						case Autodesk.AutoCAD.EditorInput.PromptStatus.Keyword:
							// Keyword replies are compared with the localized words, so a reply
							// matching neither Radius nor Angle simply loops back to dragging.
							if (pr.StringResult.Equals(MainClass.lang.Common.Radius))
							{
								Autodesk.AutoCAD.EditorInput.PromptDoubleOptions pdo1 = new Autodesk.AutoCAD.EditorInput.PromptDoubleOptions(MainClass.lang.Axis.EnterRadius);
								// Zero and negative radii are refused by the prompt; a cancelled
								// prompt leaves the jig's radius unchanged.
								pdo1.AllowNegative = false;
								pdo1.AllowNone = false;
								pdo1.AllowZero = false;
								Autodesk.AutoCAD.EditorInput.PromptDoubleResult pdr1 = ed.GetDouble(pdo1);
								if (pdr1.Status == Autodesk.AutoCAD.EditorInput.PromptStatus.OK)
								{
									jig.Radius = pdr1.Value;
								}
							}
							else if (pr.StringResult.Equals(MainClass.lang.Common.Angle))
							{
								Autodesk.AutoCAD.EditorInput.PromptDoubleOptions pdo1 = new Autodesk.AutoCAD.EditorInput.PromptDoubleOptions(MainClass.lang.Axis.EnterAngle);
								pdo1.AllowNegative = false;
								pdo1.AllowNone = false;
								pdo1.AllowZero = false;
								Autodesk.AutoCAD.EditorInput.PromptDoubleResult pdr1 = ed.GetDouble(pdo1);
								if (pdr1.Status == Autodesk.AutoCAD.EditorInput.PromptStatus.OK)
								{
									// The typed value passes through ToRadian before reaching the
									// jig; a cancelled prompt leaves the angle unchanged.
									jig.Angle = SupportClass.ToRadian(pdr1.Value);
								}
							}

							break;
					}
				}
				while (!jig.Done && (pr.Status == Autodesk.AutoCAD.EditorInput.PromptStatus.Other || pr.Status == Autodesk.AutoCAD.EditorInput.PromptStatus.Keyword));

				// A jig reporting Done is accepted whatever the last status was; otherwise only an
				// OK drag yields a point, and any other status ends the command.
				if (!jig.Done && pr.Status != Autodesk.AutoCAD.EditorInput.PromptStatus.OK) return;
				ptEnd = jig.Point;
			}

			List<Autodesk.AutoCAD.DatabaseServices.ObjectId> plIDList = new List<Autodesk.AutoCAD.DatabaseServices.ObjectId>();
			// Every database write from here on happens under this document lock, released when
			// the using block ends.
			using (Autodesk.AutoCAD.ApplicationServices.DocumentLock docLock = doc.LockDocument(Autodesk.AutoCAD.ApplicationServices.DocumentLockMode.ProtectedAutoWrite, null, null, false))
			{
				Autodesk.AutoCAD.DatabaseServices.ObjectId idLtDashDotGrid = SupportClass.GetLineTypeId("DASHDOT_axis");
				SPDS.NET.Entities.AxisArcClass axisArc = dia.AxisArc;

				// Сначала рисуем начальную линию
				using (Autodesk.AutoCAD.DatabaseServices.OpenCloseTransaction acTrans = db.TransactionManager.StartOpenCloseTransaction())
				{
					// Создаем полилинию
					Autodesk.AutoCAD.DatabaseServices.Polyline pl = new Autodesk.AutoCAD.DatabaseServices.Polyline(2);
					pl.LinetypeId = idLtDashDotGrid;
					pl.Color = axisArc.Style.Color;
					SupportClass.SetLayer(pl, axisArc.Style.LayerName);
					// Both vertices start at ptEnd, giving a zero-length polyline that is handed
					// to the end-point jig with the centre and start point.
					pl.AddVertexAt(0, SupportClass.Point3DTo2D(ptEnd), 0.0, 0.0, 0.0);
					pl.AddVertexAt(1, SupportClass.Point3DTo2D(ptEnd), 0.0, 0.0, 0.0);

					Autodesk.AutoCAD.EditorInput.PromptResult pr;
					using (SPDS.NET.Entities.AxisArcEndPointJig jig = new Entities.AxisArcEndPointJig(pl, axisArc, ptStart, ptEnd, factor))
					{
						pr = ed.Drag(jig);
					}

					// Other, as well as OK, keeps the first axis. Any other status disposes the
					// unused polyline and leaves plIDList empty, so the command returns right
					// after this commit.
					if (pr.Status == Autodesk.AutoCAD.EditorInput.PromptStatus.OK || pr.Status == Autodesk.AutoCAD.EditorInput.PromptStatus.Other)
					{
						// Добавляем полилинию в чертеж
						Autodesk.AutoCAD.DatabaseServices.BlockTableRecord btrCurrentDrawing = (Autodesk.AutoCAD.DatabaseServices.BlockTableRecord)acTrans.GetObject(db.CurrentSpaceId, Autodesk.AutoCAD.DatabaseServices.OpenMode.ForRead);
						using (new SPDS.NET.Helpers.UpgradeOpen(btrCurrentDrawing))
						{
							btrCurrentDrawing.AppendEntity(pl);
						}
						acTrans.AddNewlyCreatedDBObject(pl, true);

						// Записываем данные
						XDataClass.XDataWrite(pl, axisArc);
						plIDList.Add(pl.Id);
					}
					else
					{
						// Удаляем полилинию из памяти
						pl.Dispose();
					}
					// Committing here lets the next transaction open the first polyline by its id
					// and clone it.
					acTrans.Commit();
				}

				// Проверяем результат
				if (plIDList.Count == 0) return;

				// Теперь рисуем боковые линии
				bool diaclose = true;
				// The numerator is chosen from the first axis's Text1 name and supplies the name
				// for each later axis.
				SPDS.NET.Helpers.IAutoNumerator autoNum = SupportClass.GetAutoNumerator(axisArc.Text1.Name);
				while (diaclose)
				{
					using (Autodesk.AutoCAD.DatabaseServices.OpenCloseTransaction acTrans = db.TransactionManager.StartOpenCloseTransaction())
					{
						// Клонируем последнюю полилинию
						Autodesk.AutoCAD.DatabaseServices.Polyline plOriginal = (Autodesk.AutoCAD.DatabaseServices.Polyline)acTrans.GetObject(plIDList[plIDList.Count - 1], Autodesk.AutoCAD.DatabaseServices.OpenMode.ForRead);
						// Each new axis starts as a clone of the most recently placed polyline, so
						// its geometry and properties carry over from the previous axis.
						Autodesk.AutoCAD.DatabaseServices.Polyline pl = (Autodesk.AutoCAD.DatabaseServices.Polyline)plOriginal.Clone();

						// Создаем новые данные
						axisArc = new AxisArcClass(axisArc);
						axisArc.Text1.Name = autoNum.NextNumber;

						// И рисуем	полилинию
						AxisArc2Jig jig = new AxisArc2Jig(pl, pl.StartPoint, ptStart, pl.EndPoint, axisArc, factor);
						Autodesk.AutoCAD.EditorInput.PromptResult pr = ed.Drag(jig);
						// Only OK places the axis here. Any other status, including Other,
						// disposes the clone and ends the loop, while earlier axes stay in the
						// drawing.
						if (pr.Status == Autodesk.AutoCAD.EditorInput.PromptStatus.OK)
						{
							// Добавляем полилинию в чертеж
							Autodesk.AutoCAD.DatabaseServices.BlockTableRecord btrCurrentDrawing = (Autodesk.AutoCAD.DatabaseServices.BlockTableRecord)acTrans.GetObject(db.CurrentSpaceId, Autodesk.AutoCAD.DatabaseServices.OpenMode.ForRead);
							using (new SPDS.NET.Helpers.UpgradeOpen(btrCurrentDrawing))
							{
								btrCurrentDrawing.AppendEntity(pl);
							}
							acTrans.AddNewlyCreatedDBObject(pl, true);

							// Записываем данные
							XDataClass.XDataWrite(pl, axisArc);
							plIDList.Add(pl.Id);
						}
						else
						{
							// Удаляем полилинию из памяти
							pl.Dispose();
							diaclose = false;
						}
						// Each axis is committed in its own transaction, so leaving the loop does
						// not undo axes already placed.
						acTrans.Commit();
					}
				}
			}
		}

		[Autodesk.AutoCAD.Runtime.CommandMethod("TELRAREX", "SPDSNET_AxisArc_Convert", null, Autodesk.AutoCAD.Runtime.CommandFlags.Modal, null, "SPDSExtension.chm", "Page_39")]
		public static void SPDSNET_AxisArc_Convert()
		{
			// Получаем текущий документ и его базу данных
			Autodesk.AutoCAD.ApplicationServices.Document doc = Autodesk.AutoCAD.ApplicationServices.Core.Application.DocumentManager.MdiActiveDocument;
			Autodesk.AutoCAD.DatabaseServices.Database db = doc.Database;
			Autodesk.AutoCAD.EditorInput.Editor ed = doc.Editor;

			// Начинаем транзакцию
			using (Autodesk.AutoCAD.DatabaseServices.OpenCloseTransaction acTrans = new Autodesk.AutoCAD.DatabaseServices.OpenCloseTransaction())
			{
				// Запрашиваем выбор компонентов
				Autodesk.AutoCAD.EditorInput.PromptEntityOptions peo = new Autodesk.AutoCAD.EditorInput.PromptEntityOptions(MainClass.lang.Axis.PickAxis);

				peo.AllowNone = false;

				Autodesk.AutoCAD.EditorInput.PromptEntityResult per = ed.GetEntity(peo);

				if (per.Status != Autodesk.AutoCAD.EditorInput.PromptStatus.OK)
				{
					// Aborting before the return leaves the drawing untouched when the pick is
					// cancelled.
					acTrans.Abort();
					return;
				}

				// The entity is opened for write because it is erased on success; the as-cast
				// yields null for non-polylines, which falls into the error branch.
				Autodesk.AutoCAD.DatabaseServices.Polyline plOld = acTrans.GetObject(per.ObjectId, Autodesk.AutoCAD.DatabaseServices.OpenMode.ForWrite) as Autodesk.AutoCAD.DatabaseServices.Polyline;
				// Only polylines carrying this program's arc-axis XData are converted; anything
				// else just prints the error, and the unchanged transaction is committed.
				if (plOld != null && XDataClass.IsEntIsTelrarex(plOld, ConstantClass.SPDSNamesClass.AxisArc))
				{
					// Создаем объект Сибири
					Telrarex.Entities.SeparateAxis sxPl = new Telrarex.Entities.SeparateAxis(plOld);

					// Создаем полилинию
					Autodesk.AutoCAD.DatabaseServices.Polyline pl = new Autodesk.AutoCAD.DatabaseServices.Polyline();
					pl.AddVertexAt(0, SupportClass.Point3DTo2D(sxPl.FirstPoint), 0.0, 0.0, 0.0);
					pl.AddVertexAt(1, SupportClass.Point3DTo2D(sxPl.SecondPoint), 0.0, 0.0, 0.0);
					// SeparateAxis supplies the two end points and the bulge, so the arc is
					// rebuilt as a single bulged segment from vertex 0 to vertex 1.
					pl.SetBulgeAt(0, sxPl.Bulge);

					// Добавляем полилинию в чертеж
					Autodesk.AutoCAD.DatabaseServices.BlockTableRecord btrCurrentDrawing = (Autodesk.AutoCAD.DatabaseServices.BlockTableRecord)acTrans.GetObject(db.CurrentSpaceId, Autodesk.AutoCAD.DatabaseServices.OpenMode.ForWrite);
					// The new polyline is appended before its data is checked, so an invalid
					// result is removed again by erasing it below.
					btrCurrentDrawing.AppendEntity(pl);
					acTrans.AddNewlyCreatedDBObject(pl, true);

					// Создаем XData
					SPDS.NET.Entities.AxisArcClass axisArc = new SPDS.NET.Entities.AxisArcClass(sxPl);

					// Создаем данные XData
					if (axisArc.Correct)
					{
						// Записываем XData
						XDataClass.XDataWrite(pl, axisArc);

						// Удаляем полилинию
						plOld.Erase(true);

						// The old entity is erased only after XData is on the replacement, and
						// only when the data is Correct.
						ed.WriteMessage(string.Format(MainClass.lang.Common.ConvertOK, MainClass.lang.Props.AxisArc));
					}
					else
					{
						pl.Erase(true);
						ed.WriteMessage(MainClass.lang.Axis.ConvertError);
					}
				}
				else
				{
					ed.WriteMessage(MainClass.lang.Axis.ConvertError);
				}

				// Сохранение изменений
				acTrans.Commit();
			}
		}

		[Autodesk.AutoCAD.Runtime.CommandMethod("TELRAREX", "SPDSNET_AxisArc_Convert_Entity", null, Autodesk.AutoCAD.Runtime.CommandFlags.Modal, null, "SPDSExtension.chm", "Page_39")]
		public static void SPDSNET_AxisArc_Convert_Entity()
		{
			// Получаем текущий документ и его базу данных
			Autodesk.AutoCAD.ApplicationServices.Document doc = Autodesk.AutoCAD.ApplicationServices.Core.Application.DocumentManager.MdiActiveDocument;
			Autodesk.AutoCAD.DatabaseServices.Database db = doc.Database;
			Autodesk.AutoCAD.EditorInput.Editor ed = doc.Editor;

			// Начинаем транзакцию
			using (Autodesk.AutoCAD.DatabaseServices.OpenCloseTransaction acTrans = new Autodesk.AutoCAD.DatabaseServices.OpenCloseTransaction())
			{
				Autodesk.AutoCAD.DatabaseServices.TextStyleTable acTextStyleTbl = acTrans.GetObject(db.TextStyleTableId, Autodesk.AutoCAD.DatabaseServices.OpenMode.ForRead) as Autodesk.AutoCAD.DatabaseServices.TextStyleTable;

				// Запрашиваем выбор компонентов
				Autodesk.AutoCAD.EditorInput.PromptEntityOptions peo = new Autodesk.AutoCAD.EditorInput.PromptEntityOptions(MainClass.lang.Axis.PickEntToConvert2);
				peo.SetRejectMessage(MainClass.lang.Axis.PickEntToConvertRej2);
				// Passing true requests exact class matching, so only Arc entities are accepted
				// and other picks get the reject message.
				peo.AddAllowedClass(typeof(Autodesk.AutoCAD.DatabaseServices.Arc), true);
				peo.AllowNone = false;

				Autodesk.AutoCAD.EditorInput.PromptEntityResult per = ed.GetEntity(peo);

				if (per.Status != Autodesk.AutoCAD.EditorInput.PromptStatus.OK)
				{
					acTrans.Abort();
					return;
				}

				Autodesk.AutoCAD.DatabaseServices.Arc arc = (Autodesk.AutoCAD.DatabaseServices.Arc)acTrans.GetObject(per.ObjectId, Autodesk.AutoCAD.DatabaseServices.OpenMode.ForWrite);

				// Создаем XData
				SPDS.NET.Entities.AxisArcClass axisArc = new SPDS.NET.Entities.AxisArcClass();

				// Создаем полилинию
				Autodesk.AutoCAD.DatabaseServices.Polyline pl = new Autodesk.AutoCAD.DatabaseServices.Polyline();
				pl.AddVertexAt(0, SupportClass.Point3DTo2D(arc.StartPoint), 0.0, 0.0, 0.0);
				pl.AddVertexAt(1, SupportClass.Point3DTo2D(arc.EndPoint), 0.0, 0.0, 0.0);
				// This is measured before the bulge is set, while pl is still a straight chord.
				// height is the sagitta, the distance between the arc's midpoint and the chord's
				// midpoint.
				double height = arc.GetPointAtDist(arc.Length / 2.0).DistanceTo(pl.GetPointAtDist(pl.Length / 2.0));
				double dist = arc.StartPoint.DistanceTo(arc.EndPoint);
				// The bulge is twice the sagitta over the chord, which equals tan of a quarter of
				// the included angle. A semicircle of radius 1 has chord 2 and sagitta 1, giving
				// bulge 1.
				pl.SetBulgeAt(0, 2.0 * height / dist);

				// Добавляем полилинию в чертеж
				Autodesk.AutoCAD.DatabaseServices.BlockTableRecord btrCurrentDrawing = (Autodesk.AutoCAD.DatabaseServices.BlockTableRecord)acTrans.GetObject(db.CurrentSpaceId, Autodesk.AutoCAD.DatabaseServices.OpenMode.ForWrite);
				btrCurrentDrawing.AppendEntity(pl);
				acTrans.AddNewlyCreatedDBObject(pl, true);

				// Создаем данные XData
				if (axisArc.Correct)
				{
					// Записываем XData
					XDataClass.XDataWrite(pl, axisArc);

					// Удаляем дугу
					arc.Erase(true);

					ed.WriteMessage(string.Format(MainClass.lang.Common.ConvertOK, MainClass.lang.Props.AxisArc));
				}
				else
				{
					// An incorrect result removes the new polyline and leaves the arc in place.
					pl.Erase(true);
					ed.WriteMessage(MainClass.lang.Axis.ConvertError);
				}

				// Сохранение изменений
				acTrans.Commit();
			}
		}
	}
}
