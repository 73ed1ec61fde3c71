/*
 * Lets the user pick an entity and builds a normal to it at the picked point. It intersects that
 * normal with the entity to find a start point, then runs a two-stage jig to place both edges of
 * the range. The finished polyline goes into the current space with an AllocationRangeClass record
 * in its XData, holding the normal's angle and the two edge distances.
 */
using System.Linq;
using Autodesk.AutoCAD.ApplicationServices;
using Autodesk.AutoCAD.ApplicationServices.Core;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.EditorInput;
using Autodesk.AutoCAD.Geometry;
using Autodesk.AutoCAD.Runtime;
using SPDS.NET.Helpers;
using SPDS.NET.Entities;
using Application = Autodesk.AutoCAD.ApplicationServices.Core.Application;
using Exception = System.Exception;
using Line = Autodesk.AutoCAD.DatabaseServices.Line;

namespace SPDS.NET
{
    public static class MainAllocationRangeClass
    {
        [CommandMethod("TELRAREX", "SPDSNET_AllocationRange_Create", CommandFlags.Modal,
            HelpFileName = "SPDSExtension.chm", NavigationID = "Html\\AllocationRange")]
        public static void SPDSNET_AllocationRange_Create()
        {
            var doc = Application.DocumentManager.MdiActiveDocument;
            var db = doc.Database;
            var ed = doc.Editor;
            // AllowNone lets Enter end the prompt with a non-OK status, so the command simply
            // exits.
            var opt = new PromptEntityOptions(MainClass.lang.AllocationRange.SelectEnt) {AllowNone = true};
            var res = ed.GetEntity(opt);
            if (res.Status != PromptStatus.OK) return;
            using (doc.LockDocument())
            using (var tr = doc.Database.TransactionManager.StartOpenCloseTransaction())
            {
                // The third argument (false) skips erased objects; the fourth (true) allows
                // opening an entity on a locked layer.
                var em = ((Entity)tr.GetObject(res.ObjectId, OpenMode.ForRead, false, true));
                var normal = em.GetNormalToEnt(res.PickedPoint);

                if (normal == null)
                {
                    tr.Commit();
                    return;
                }

                // Both edges start at zero and are only filled in after the second drag succeeds.
                var item = new AllocationRangeClass {Direction = normal.Angle, FirstEdge = 0, SecondEdge = 0};

                // ExtendBoth extends both the normal and the entity, so several intersection
                // points can come back.
                var pts = em.Intersections(normal, Intersect.ExtendBoth);
                if (pts == null || pts.Count == 0)
                {
                    normal.Dispose();
                    tr.Commit();
                    return;
                }

                // With several hits the one nearest the pick wins, e.g. hits 2 and 8 units away
                // give the 2-unit point.
                var pt_start = pts.Count > 1
                    ? pts.Cast<Point3d>().OrderBy(pt => pt.DistanceTo(res.PickedPoint)).First()
                    : pts[0];
                using (var jig = new AllocationRangeJigClass(pt_start, item, normal))
                {
                    var res1 = ed.Drag(jig);
                    if (res1.Status == PromptStatus.OK)
                    {
                        // Switching CurrentInput to 1 moves the same jig to its second stage
                        // before dragging again.
                        jig.CurrentInput = 1;
                        var res2 = ed.Drag(jig);
                        if (res2.Status == PromptStatus.OK)
                        {
                            var pl = jig.pline;
                            // Vertex 2 is overwritten with the final second-edge point, flattened
                            // to 2D, before the polyline is stored.
                            pl.SetPointAt(2, jig.pnt22.Point3DTo2D());

                            var btr = (BlockTableRecord) tr.GetObject(db.CurrentSpaceId, OpenMode.ForRead);
                            using (new UpgradeOpen(btr)) btr.AppendEntity(pl);
                            tr.AddNewlyCreatedDBObject(pl, true);
                            // Edges are stored as distances from the start point, not as
                            // coordinates.
                            item.FirstEdge = pt_start.DistanceTo(jig.pnt11);
                            item.SecondEdge = pt_start.DistanceTo(jig.pnt22);
                            pl.XDataWrite(item);
                        }
                    }
                }

                tr.Commit();
                // The normal is never added to the database, so it is disposed by hand here.
                normal.Dispose();
            }
        }
    }
}
