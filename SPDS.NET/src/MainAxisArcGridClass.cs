/*
 * Defines a command that, once the polar-grid dialog returns OK, places a short dash-dot polyline
 * at the chosen insertion point and stores the dialog's grid data on it as XData. Dimension styles
 * are created before the dialog opens, and the initial styles are refreshed inside the
 * transaction. The polyline is appended and registered with the transaction, and only then does it
 * get its XData before the commit.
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
	/// Класс для обработки команд полярной сетки координационных осей
	/// </summary>
	public static class MainAxisArcGridClass
	{
		[Autodesk.AutoCAD.Runtime.CommandMethod("TELRAREX", "SPDSNET_AxisPolarGrid_Create", null, Autodesk.AutoCAD.Runtime.CommandFlags.Modal, null, "SPDSExtension.chm", "Html\\PolarGridPlan")]
		public static void SPDSNET_AxisPolarGrid_Create()
		{
			// Получаем текущий документ и его базу данных
			Autodesk.AutoCAD.ApplicationServices.Document doc = Autodesk.AutoCAD.ApplicationServices.Core.Application.DocumentManager.MdiActiveDocument;
			Autodesk.AutoCAD.DatabaseServices.Database db = doc.Database;

			// Создание необходимых размерных стилей
			SupportClass.CreateDimStyles(doc);

			// Запрашиваем данные
			SPDS.NET.UI.AxisArcGrid.AxisArcGridDialog dia = new SPDS.NET.UI.AxisArcGrid.AxisArcGridDialog(doc.Editor, null, null, 0.0);
			if (Autodesk.AutoCAD.ApplicationServices.Application.ShowModalDialog(dia) != System.Windows.Forms.DialogResult.OK) return;

			// Начинаем транзакцию
			using (Autodesk.AutoCAD.DatabaseServices.OpenCloseTransaction acTrans = db.TransactionManager.StartOpenCloseTransaction())
			{
				SupportClass.UpdateInitStyles(db, acTrans);
				SPDS.NET.Entities.AxisArcGridClass axisArc = dia.Axis;
				// Создаем полилинию
				Autodesk.AutoCAD.DatabaseServices.Polyline pl = new Autodesk.AutoCAD.DatabaseServices.Polyline(2);

				// The dialog's point is in the current UCS, so it is moved into world coordinates
				// before any vertex is built from it.
				Point3d ptInput = dia.InsertionPoint.TransformBy(doc.Editor.CurrentUserCoordinateSystem);
				if (Math.Abs(dia.Rotation) > Tolerance.Global.EqualPoint)
				{
					using (Autodesk.AutoCAD.DatabaseServices.Line line = new Autodesk.AutoCAD.DatabaseServices.Line(ptInput, SupportClass.Point3dIncrease(ptInput, 1.0, 0.0, 0.0)))
					{
						// Adding π turns the unit segment against the rotation. For rotation π/2
						// and insertion point (x, y), the second vertex lands at (x, y−1). The
						// non-rotated branch below likewise steps −1 in X.
						line.TransformBy(Matrix3d.Rotation(dia.Rotation + Math.PI, Vector3d.ZAxis, ptInput));
						pl.AddVertexAt(0, SupportClass.Point3DTo2D(line.StartPoint), 0.0, 0.0, 0.0);
						pl.AddVertexAt(1, SupportClass.Point3DTo2D(line.EndPoint), 0.0, 0.0, 0.0);
					}
				}
				else
				{
					pl.AddVertexAt(0, SupportClass.Point3DTo2D(ptInput), 0.0, 0.0, 0.0);
					pl.AddVertexAt(1, SupportClass.Point2dIncrease(pl.GetPoint2dAt(0), -1.0, 0.0), 0.0, 0.0, 0.0);
				}

				ObjectId idLtDashDotGrid = SupportClass.GetLineTypeId("DASHDOT_axis");
				// When the dash-dot axis linetype isn't found, the polyline keeps its default
				// linetype.
				if (!idLtDashDotGrid.IsNull) pl.LinetypeId = idLtDashDotGrid;
				pl.Color = axisArc.Style.Color;
				SupportClass.SetLayer(pl, axisArc.Style.LayerName);

				// Добавляем полилинию в чертеж
				Autodesk.AutoCAD.DatabaseServices.BlockTableRecord btrCurrentDrawing = (Autodesk.AutoCAD.DatabaseServices.BlockTableRecord)acTrans.GetObject(db.CurrentSpaceId, Autodesk.AutoCAD.DatabaseServices.OpenMode.ForRead);
				using (new SPDS.NET.Helpers.UpgradeOpen(btrCurrentDrawing))
				{
					btrCurrentDrawing.AppendEntity(pl);
				}
				// The transaction takes charge of the new entity only through this call; if an
				// exception leaves the block before Commit, disposing the transaction rolls the
				// append back.
				acTrans.AddNewlyCreatedDBObject(pl, true);

				// Записываем данные XData
				SPDS.NET.XDataClass.XDataWrite(pl, axisArc);

				// Подтверждение транзакции
				acTrans.Commit();
			}
		}
	}
}
