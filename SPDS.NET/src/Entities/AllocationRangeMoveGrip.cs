/*
 * Move grip for one allocation range vertex. It paints itself as a square turned to the range's
 * edge angle. When made hot, it opens the polyline for write, runs the move jig on it, and on
 * success stores the new edge lengths in the polyline's extended data. The jig moves the vertices
 * of the open polyline directly, so committing or aborting the transaction decides whether those
 * moves are kept.
 */
using Autodesk.AutoCAD.ApplicationServices.Core;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.EditorInput;
using Autodesk.AutoCAD.GraphicsInterface;
using Autodesk.AutoCAD.Geometry;
using SPDS.NET.Helpers;
using Exception = Autodesk.AutoCAD.Runtime.Exception;

namespace SPDS.NET.Entities
{
    public class AllocationRangeMoveGrip : AllocationRangeGrip
    {
        private double _angle;

        public AllocationRangeMoveGrip(Point3d point, double angle, GripTypeEnum type) : base(point, type)
        {
            _angle = angle;
        }

        public override bool ViewportDraw(ViewportDraw wd, ObjectId entid, DrawType type, Point3d? imageGripPoint, int gripSizeInPixels)
        {
            using (var points = GripGeometryClass.GripSquare(wd, entid, gripSizeInPixels, GripPoint, _angle))
            {
                // Fills first with the current color, then outlines in the border color so the
                // edge shows over the fill.
                wd.SubEntityTraits.FillType = FillType.FillAlways;
                wd.Geometry.Polygon(points);
                wd.SubEntityTraits.FillType = FillType.FillNever;
                wd.SubEntityTraits.TrueColor = ConstantClass.BorderColor;
                wd.Geometry.Polygon(points);
            }

            return true;
        }

        public override ReturnValue OnHotGrip(ObjectId entid, Context contextFlags)
        {
            if (XDataClass.XDataRead(entid, out AllocationRangeClass ar))
            {
                double cf = DatabaseHelper.GetConversionFactor();
                using (var lockDoc = Application.DocumentManager.MdiActiveDocument.LockDocument())
                {
                    using (var tr = entid.Database.TransactionManager.StartOpenCloseTransaction())
                    {
	                    // Opened for write, with forceOpenOnLockedLayer set, because the jig
	                    // writes vertices into this same object.
	                    if (!(tr.GetObject(entid, OpenMode.ForWrite, false, true) is Polyline pline))
	                    {
		                    tr.Abort();
		                    return ReturnValue.Failure;
	                    }

	                    using (var jig = new AllocationRangeMoveJig(pline, ar, cf, GripPoint, PointType))
	                    {
		                    var res = jig.Editor.Drag(jig);

		                    if (res.Status != PromptStatus.OK)
		                    {
			                    // Aborting rolls back any vertex moves the jig made during the
			                    // preview.
			                    tr.Abort();
			                    return ReturnValue.GripHotToWarm;
		                    }

		                    var p0 = pline.GetPoint3dAt(0);
		                    var p1 = pline.GetPoint3dAt(1);
		                    var p2 = pline.GetPoint3dAt(2);
		                    // A MainMid move shifts all vertices together, so edge lengths stay
		                    // the same and the extended data is left untouched.
		                    switch (PointType)
		                    {
			                    case GripTypeEnum.MainStart:
				                    // Example: vertex 1 at (0,0) and vertex 0 dragged to (7,0)
				                    // store FirstEdge 7.
				                    ar.FirstEdge = p1.DistanceTo(p0);
				                    XDataClass.XDataUpdate(pline, ar);
				                    break;
			                    case GripTypeEnum.MainEnd:
				                    ar.SecondEdge = p1.DistanceTo(p2);
				                    XDataClass.XDataUpdate(pline, ar);
				                    break;
		                    }

		                    Autodesk.AutoCAD.Internal.Utils.RegenEntity(entid);
		                    tr.Commit();

		                    // Requesting new grip points rebuilds the grips at the moved vertices.
		                    return ReturnValue.GetNewGripPoints;
	                    }
	                }
                }
            }

            return ReturnValue.GripHotToWarm;
        }
    }
}
