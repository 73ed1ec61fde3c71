/*
 * Provides the square grip that moves a view label. The square is turned to the angle of the
 * polyline's first segment, which the constructor works out once. When the grip goes hot, it reads
 * the label data and locks the active document. It then opens the polyline for write in an
 * open-close transaction and hands it to a jig. A confirmed drag is committed and asks for new
 * grip points, while any other result rolls the transaction back.
 */
using Autodesk.AutoCAD.EditorInput;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Geometry;
using Autodesk.AutoCAD.GraphicsInterface;
using SPDS.NET.Helpers;

namespace SPDS.NET.Entities
{
    public class ViewLabelMoveGrip : ViewLabelGrip
    {
        /// <summary>
        /// Angle of the segment from vertex 0 to vertex 1, used to turn the drawn square. The
        /// constructor therefore needs a polyline with at least two vertices.
        /// </summary>
        private readonly double _angle;

        public ViewLabelMoveGrip(Polyline pline, Point3d point, GripTypeEnum type = GripTypeEnum.None) : base(point, type)
        {
            using (Line line = new Line(pline.GetPoint3dAt(0), pline.GetPoint3dAt(1)))
            {
                _angle = line.Angle;
            }
        }

        public override bool ViewportDraw(ViewportDraw wd, ObjectId entid, DrawType type, Point3d? imageGripPoint,
            int gripSizeInPixels)
        {
            using (Point3dCollection square = GripGeometryClass.GripSquare(
                    wd,
                    entid,
                    gripSizeInPixels,
                    GripPoint,
                    _angle))
            {
                wd.SubEntityTraits.FillType = FillType.FillAlways;
                wd.Geometry.Polygon(square);

                wd.SubEntityTraits.FillType = FillType.FillNever;
                wd.SubEntityTraits.TrueColor = ConstantClass.BorderColor;
                wd.Geometry.Polygon(square);
            }

            return true;
        }

        public override Autodesk.AutoCAD.DatabaseServices.GripData.ReturnValue OnHotGrip(ObjectId entid, Autodesk.AutoCAD.DatabaseServices.GripData.Context contextFlags)
        {

            ViewLabelClass label;
            if (XDataClass.XDataRead(entid, out label))
            {
                // Conversion factor from the database, passed to the jig together with the grip
                // point and its PointType.
                var scale = DatabaseHelper.GetConversionFactor();
                var doc = Autodesk.AutoCAD.ApplicationServices.Core.Application.DocumentManager.MdiActiveDocument;
                using (doc.LockDocument())
                {
                    using (OpenCloseTransaction t = entid.Database.TransactionManager.StartOpenCloseTransaction())
                    {
                        // The last argument opens the polyline even on a locked layer. An id that
                        // is not a polyline makes the grip return Failure.
                        Polyline pline = t.GetObject(entid, OpenMode.ForWrite, false, true) as Polyline;
                        if (pline == null)
                        {
                            t.Abort();
                            return Autodesk.AutoCAD.DatabaseServices.GripData.ReturnValue.Failure;
                        }
                        using (ViewLabelMoveJig viewLabelMoveJig = new ViewLabelMoveJig(pline, label, scale, GripPoint, PointType))
                        {
                            PromptResult result = viewLabelMoveJig.Editor.Drag(viewLabelMoveJig);
                            // Any result other than OK aborts the transaction, which discards
                            // edits made to the polyline opened in it.
                            if (result.Status != PromptStatus.OK)
                            {
                                t.Abort();
                                return Autodesk.AutoCAD.DatabaseServices.GripData.ReturnValue.GripHotToWarm;
                            }
                            // GetNewGripPoints makes AutoCAD ask for the grips again, so they
                            // appear at the moved positions.
                            Autodesk.AutoCAD.Internal.Utils.RegenEntity(entid);
                            t.Commit();
                            return Autodesk.AutoCAD.DatabaseServices.GripData.ReturnValue.GetNewGripPoints;
                        }
                    }
                }
            }
            return Autodesk.AutoCAD.DatabaseServices.GripData.ReturnValue.GripHotToWarm;

        }
    }
}
