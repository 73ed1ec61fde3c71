/*
 * Square grip that moves a whole axis grid polyline. Its drawing angle comes from the polyline's
 * first segment and is read once, at construction. On a hot grip it reads the grid data stored on
 * the entity and opens the polyline for write under a document lock. It then hands the polyline to
 * AxisLineGridMoveJig, which shifts it in place while the user drags. The transaction commits only
 * if the drag ends with OK; otherwise it is aborted, and the polyline goes back to where it was.
 */
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.EditorInput;
using Autodesk.AutoCAD.GraphicsInterface;
using Autodesk.AutoCAD.Geometry;
using Autodesk.AutoCAD.ApplicationServices;
using Autodesk.AutoCAD.Internal;
using Application = Autodesk.AutoCAD.ApplicationServices.Core.Application;
using Polyline = Autodesk.AutoCAD.DatabaseServices.Polyline;

namespace SPDS.NET.Entities
{
    internal class AxisGridMoveGrip : AxisGridGrip
    {
        private readonly double _angle;


        public AxisGridMoveGrip(Polyline pline, Point3d point) : base(pline, point)
        {
            // The temporary Line gives the angle of the segment from vertex 0 to vertex 1, so the
            // polyline must have at least two vertices.
            using (var curve = new Autodesk.AutoCAD.DatabaseServices.Line(pline.GetPoint3dAt(0), pline.GetPoint3dAt(1)))
            {
                _angle = curve.Angle;
            }
        }

        public override bool ViewportDraw(
          ViewportDraw wd,
          ObjectId entid,
          DrawType type,
          Point3d? imageGripPoint,
          int gripSizeInPixels)
        {
            // The same square is drawn twice: filled first, then as an outline in the border
            // colour.
            using (var grip = GripGeometryClass.GripSquare(wd, entid, gripSizeInPixels, GripPoint, _angle))
            {
                wd.SubEntityTraits.FillType = FillType.FillAlways;
                wd.Geometry.Polygon(grip);
                wd.SubEntityTraits.FillType = FillType.FillNever;
                wd.SubEntityTraits.TrueColor = ConstantClass.BorderColor;
                wd.Geometry.Polygon(grip);
            }
            return true;
        }

        public override ReturnValue OnHotGrip(
          ObjectId entid,
          Context contextFlags)
        {
            // If the grid data cannot be read, nothing happens and the grip just cools back to
            // warm.
            if (XDataClass.XDataRead<AxisLineGridClass>(entid, out var axis))
            {
                using (Application.DocumentManager.MdiActiveDocument.LockDocument())
                {
                    using (var tr = entid.Database.TransactionManager.StartOpenCloseTransaction())
                    {
                        // Opens the polyline even if it is on a locked layer, since the last
                        // argument is true; anything that is not a Polyline reports Failure.
                        if (!(tr.GetObject(entid, OpenMode.ForWrite, false, true) is Polyline grid)) return ReturnValue.Failure;
                        using (var jig = new AxisLineGridMoveJig(grid, axis, Helpers.DatabaseHelper.GetConversionFactor()))
                        {
                            var res = jig.Editor.Drag(jig);
                            if (res.Status != PromptStatus.OK)
                            {
                                // Aborting throws away the in-place vertex moves the jig made
                                // while previewing.
                                tr.Abort();
                                return ReturnValue.GripHotToWarm;
                            }
                            // The move is already on the polyline; GetNewGripPoints makes the host
                            // rebuild the grips at the new place.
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
