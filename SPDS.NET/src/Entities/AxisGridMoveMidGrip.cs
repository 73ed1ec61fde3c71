/*
 * Rectangle grip at a middle point of one grid axis, known by an axis Id and a grip kind; it
 * carries no polyline of its own. On a hot grip it opens the entity's polyline for write and
 * passes it, with the stored grid data, the Id and the grip point, to AxisLineGridMoveMidJig. If
 * the drag is accepted, the first two vertices are copied from the jig's line and the jig's
 * updated grid data is written back. The entity is then regenerated and the transaction committed.
 * A cancelled drag aborts the transaction instead.
 */
using Autodesk.AutoCAD.ApplicationServices.Core;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.EditorInput;
using Autodesk.AutoCAD.Geometry;
using Autodesk.AutoCAD.GraphicsInterface;
using Autodesk.AutoCAD.Internal;
using Application = Autodesk.AutoCAD.ApplicationServices.Core.Application;
using Polyline = Autodesk.AutoCAD.DatabaseServices.Polyline;

namespace SPDS.NET.Entities
{
    internal class AxisGridMoveMidGrip : AxisGridGrip
    {
        private readonly double _angle;
        /// <summary>
        /// Identifies the axis this grip moves; the jig uses it to choose the line to work on.
        /// </summary>
        public readonly int Id;
        public AxisGridMoveMidGrip(int id, double angle, Point3d point, GripTypeEnum type) : base(point, type)
        {
            Id = id;
            _angle = angle;
        }

        public override bool ViewportDraw(ViewportDraw wd, ObjectId entid, DrawType type, Point3d? imageGripPoint, int gripSizeInPixels)
        {
            // With a null entity id there is nothing to draw on, so the grip is not drawn.
            if (entid.IsNull) return false;
            using (var grip = GripGeometryClass.GripRectangle(wd, entid, gripSizeInPixels, GripPoint, _angle))
            {
                wd.SubEntityTraits.FillType = FillType.FillAlways;
                wd.Geometry.Polygon(grip);
                wd.SubEntityTraits.FillType = FillType.FillNever;
                wd.SubEntityTraits.TrueColor = ConstantClass.BorderColor;
                wd.Geometry.Polygon(grip);
            }
            return true;
        }

        public override ReturnValue OnHotGrip(ObjectId entid, Context contextFlags)
        {
            if (XDataClass.XDataRead<AxisLineGridClass>(entid, out var axis))
            {
                using (Application.DocumentManager.MdiActiveDocument.LockDocument())
                {
                    using (var tr = entid.Database.TransactionManager.StartOpenCloseTransaction())
                    {
                        // Opens the polyline even on a locked layer; an entity that is not a
                        // Polyline gives Failure.
                        if (!(tr.GetObject(entid, OpenMode.ForWrite, false, true) is Polyline grid)) return ReturnValue.Failure;
                        using (var jig = new AxisLineGridMoveMidJig(grid, PointType, axis, Id, GripPoint, Helpers.DatabaseHelper.GetConversionFactor()))
                        {
                            var res = jig.Editor.Drag(jig);
                            if (res.Status != PromptStatus.OK)
                            {
                                // Aborting leaves both the vertices and the stored data as they
                                // were before the drag.
                                tr.Abort();
                                return ReturnValue.GripHotToWarm;
                            }
                            // Only vertices 0 and 1 are copied from the jig's line; any other
                            // vertex keeps its position.
                            grid.SetPointAt(0, jig.JigLine.GetPoint2dAt(0));
                            grid.SetPointAt(1, jig.JigLine.GetPoint2dAt(1));
                            // The cached entry for this object is cleared before the jig's data is
                            // stored, so the cache and the data are updated together.
                            XDataClass.RemoveCache(grid.ObjectId);
                            XDataClass.XDataUpdate(grid, jig.JigAxis);
                            Utils.RegenEntity(entid);
                            tr.Commit();
                            return ReturnValue.GetNewGripPoints;
                        }
                    }
                }
            }
            return ReturnValue.GripHotToWarm;
        }
    }
}
