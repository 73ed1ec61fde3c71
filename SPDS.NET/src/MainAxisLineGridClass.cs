/*
 * Defines the orthogonal-grid command. It shows the coordinate-grid dialog and, on OK, draws a
 * two-vertex dash-dot polyline of unit length at the insertion point. In one transaction it
 * colours and layers the polyline from the dialog's axis style, appends it to the current space
 * and writes the axis data to it as XData. Nothing is added to the drawing when the dialog is
 * dismissed.
 */
using System;
using Autodesk.AutoCAD.Runtime;
using Autodesk.AutoCAD.ApplicationServices;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.EditorInput;
using Autodesk.AutoCAD.Geometry;
using Autodesk.AutoCAD.Colors;
using SPDS.NET.Entities;

namespace SPDS.NET
{
	/// <summary>
	/// Класс для обработки команд сетки координационных осей
	/// </summary>
	public static class MainAxisLineGridClass
	{
		[Autodesk.AutoCAD.Runtime.CommandMethod("TELRAREX", "SPDSNET_AxisCoordGrid_Create", null, Autodesk.AutoCAD.Runtime.CommandFlags.Modal, null, "SPDSExtension.chm", "Html\\OrthogonalGridPlan")]
		public static void SPDSNET_AxisCoordGrid_Create()
		{
			// Получаем текущий документ и его базу данных
			Autodesk.AutoCAD.ApplicationServices.Document doc = Autodesk.AutoCAD.ApplicationServices.Core.Application.DocumentManager.MdiActiveDocument;
			Autodesk.AutoCAD.DatabaseServices.Database db = doc.Database;

			// Создание необходимых размерных стилей
			SupportClass.CreateDimStyles(doc);

			// Запрашиваем данные
			SPDS.NET.UI.AxisLineGridDialog dia = new SPDS.NET.UI.AxisLineGridDialog(doc.Editor, null, null, 0.0);
			if (Autodesk.AutoCAD.ApplicationServices.Application.ShowModalDialog(dia) != System.Windows.Forms.DialogResult.OK) return;

			// Начинаем транзакцию
			using (Autodesk.AutoCAD.DatabaseServices.OpenCloseTransaction acTrans = db.TransactionManager.StartOpenCloseTransaction())
			{
				// Обновляем стили
				SupportClass.UpdateInitStyles(db, acTrans);

				// Создаем полилинию
				Autodesk.AutoCAD.DatabaseServices.Polyline pl = new Autodesk.AutoCAD.DatabaseServices.Polyline(2);

				// The insertion point from the dialog is in UCS and is converted to world
				// coordinates first.
				Point3d ptInput = dia.InsertionPoint.TransformBy(doc.Editor.CurrentUserCoordinateSystem);
				// Rotations within the global point tolerance of zero skip the rotation and take
				// the simpler branch.
				if (Math.Abs(dia.Rotation) > Tolerance.Global.EqualPoint)
				{
					using (Autodesk.AutoCAD.DatabaseServices.Line line = new Autodesk.AutoCAD.DatabaseServices.Line(ptInput, SupportClass.Point3dIncrease(ptInput, 1.0, 0.0, 0.0)))
					{
						// Unlike the polar grid, the segment follows the rotation itself. Rotation
						// π/2 puts the second vertex at (x, y+1), while rotation 0 gives (x+1, y)
						// through the else branch.
						line.TransformBy(Matrix3d.Rotation(dia.Rotation, Vector3d.ZAxis, ptInput));
						pl.AddVertexAt(0, SupportClass.Point3DTo2D(line.StartPoint), 0.0, 0.0, 0.0);
						pl.AddVertexAt(1, SupportClass.Point3DTo2D(line.EndPoint), 0.0, 0.0, 0.0);
					}
				}
				else
				{
					pl.AddVertexAt(0, SupportClass.Point3DTo2D(ptInput), 0.0, 0.0, 0.0);
					pl.AddVertexAt(1, SupportClass.Point2dIncrease(pl.GetPoint2dAt(0), 1.0, 0.0), 0.0, 0.0, 0.0);
				}

				ObjectId idLtDashDotGrid = SupportClass.GetLineTypeId("DASHDOT_axis");
				if (!idLtDashDotGrid.IsNull) pl.LinetypeId = idLtDashDotGrid;
				pl.Color = dia.Axis.Style.Color;
				SupportClass.SetLayer(pl, dia.Axis.Style.LayerName);

				// Добавляем полилинию в чертеж
				Autodesk.AutoCAD.DatabaseServices.BlockTableRecord btrCurrentDrawing = (Autodesk.AutoCAD.DatabaseServices.BlockTableRecord)acTrans.GetObject(db.CurrentSpaceId, Autodesk.AutoCAD.DatabaseServices.OpenMode.ForRead);
				// The space record is opened for read above and appended to only inside the
				// UpgradeOpen scope.
				using (new SPDS.NET.Helpers.UpgradeOpen(btrCurrentDrawing))
				{
					btrCurrentDrawing.AppendEntity(pl);
				}
				// XData is written only after the entity is in the database and registered with
				// the transaction.
				acTrans.AddNewlyCreatedDBObject(pl, true);

				// Записываем данные XData
				SPDS.NET.XDataClass.XDataWrite(pl, dia.Axis);

				// Подтверждение транзакции
				acTrans.Commit();
			}
		}
	}
}
