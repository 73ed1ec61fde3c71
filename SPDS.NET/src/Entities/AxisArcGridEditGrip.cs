/*
 * Lets the user change an arc axis grid's settings in a dialog when its grip is activated.
 * OnHotGrip reads the grid data stored with the polyline. It takes an insertion point and a
 * rotation from the line between the polyline's start and end points, and passes them with the
 * grid to AxisArcGridDialog. After OK it rewrites the polyline's vertices 0 and 1 only if the
 * position or rotation changed. It then stores the grid data back and regenerates the entity.
 */
using System;
using Autodesk.AutoCAD.ApplicationServices;
using Autodesk.AutoCAD.ApplicationServices.Core;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Geometry;
using SPDS.NET.UI.AxisArcGrid;
using Application = Autodesk.AutoCAD.ApplicationServices.Application;

namespace SPDS.NET.Entities
{
    internal class AxisArcGridEditGrip : AxisLineGridEditGrip
    {
        public AxisArcGridEditGrip(Polyline pline, Point3d point) : base(pline, point)
        {
        }

        public override ReturnValue OnHotGrip(ObjectId entid, Context contextFlags)
        {
            // A null id or missing grid data both mean the grip cannot act, reported as
            // NotApplicable.
            if (entid.IsNull) return ReturnValue.NotApplicable;
            //читаем данные
            if (!XDataClass.XDataRead<AxisArcGridClass>(entid, out var grid)) return ReturnValue.NotApplicable;
            Point3d insertionPoint;
            double rotation = 0;
            // The polyline is only read here, and this lock and transaction end before the modal
            // dialog opens.
            using (Application.DocumentManager.MdiActiveDocument.LockDocument(DocumentLockMode.ProtectedAutoWrite, null, null, false))
            using (var tr = entid.Database.TransactionManager.StartOpenCloseTransaction())
            {
                var pline = (Polyline)tr.GetObject(entid, OpenMode.ForRead, false, true);
                // Делаем прямую линию из координат полилинии
                using (var st = new Line(pline.StartPoint, pline.EndPoint)) rotation = st.Angle - Math.PI;
                // Line.Angle lies in [0, 2π), so subtracting π gives a rotation in [−π, π). A
                // polyline from (0,0) to (−5,0) has Angle π and gives rotation 0.
                insertionPoint = pline.StartPoint;
                tr.Commit();
            }
            // Cancelling the dialog returns OK with nothing written to the polyline or its data.
            using (var dialog = new AxisArcGridDialog(Application.DocumentManager.MdiActiveDocument.Editor, grid, insertionPoint, rotation))
            {
                //читаем пользовательские настройки и передаём их в окно настроек
                if (Application.ShowModalDialog(dialog) != System.Windows.Forms.DialogResult.OK) return ReturnValue.OK;
                //если координаты или ориентация изменились - меняем координаты полилинии
                if (Math.Abs(rotation - dialog.Rotation) > Tolerance.Global.EqualPoint ||
                    insertionPoint != dialog.InsertionPoint)
                    using (Application.DocumentManager.MdiActiveDocument.LockDocument(DocumentLockMode.ProtectedAutoWrite, null, null, true))
                    using (var tr = entid.Database.TransactionManager.StartOpenCloseTransaction())
                    {
                        // Vertices 0 and 1 are rebuilt from a segment starting at the insertion
                        // point. It is rotated about that point by the dialog rotation plus π,
                        // which reverses the −π taken when the rotation was read.
                        var pline = (Polyline)tr.GetObject(entid, OpenMode.ForWrite, false, true);
                        using (var st = new Line(dialog.InsertionPoint,
                            SupportClass.Point3dIncrease(dialog.InsertionPoint, 1, 0, 0)))
                        {
                            st.TransformBy(Matrix3d.Rotation(dialog.Rotation + Math.PI, Vector3d.ZAxis,
                                dialog.InsertionPoint));
                            pline.SetPointAt(0, SupportClass.Point3DTo2D(st.StartPoint));
                            pline.SetPointAt(1, SupportClass.Point3DTo2D(st.EndPoint));
                        }

                        tr.Commit();
                    }
                //обновляем данные осей и перестраиваем оси
                XDataClass.XDataUpdate<AxisArcGridClass>(entid, grid);
                // The grid data is written whenever the dialog returns OK, whether or not the
                // vertices moved. The entity is regenerated afterwards.
                Autodesk.AutoCAD.Internal.Utils.RegenEntity(entid);
                return ReturnValue.GetNewGripPoints;
            }
        }
    }

}
