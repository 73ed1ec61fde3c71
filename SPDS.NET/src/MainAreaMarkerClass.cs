/*
 * Two commands that each create an area marker, a closed polyline carrying AreaMarkerClass XData.
 * One gathers vertices through repeated jig drags. The other traces the boundary around an inner
 * point and keeps the largest polyline found. Both add the polyline in one transaction and then
 * read the XData back to open AreaMarkerDialog. OK saves the edited data and redraws the entity;
 * cancel erases the new polyline, so no half-configured marker is left behind.
 */
using System.Linq;
using Autodesk.AutoCAD.ApplicationServices;
using Autodesk.AutoCAD.ApplicationServices.Core;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.EditorInput;
using Autodesk.AutoCAD.Geometry;
using Autodesk.AutoCAD.Runtime;
using SPDS.NET.Entities;
using SPDS.NET.Helpers;
using SPDS.NET.UI.Marks;
using Application = Autodesk.AutoCAD.ApplicationServices.Application;

namespace SPDS.NET
{
    public static class MainAreaMarkerClass
    {
        /// <summary>
        /// Builds the marker outline point by point, then runs a second jig stage to place the
        /// marker.
        /// </summary>
        [CommandMethod("TELRAREX", "SPDSNET_AreaMarker_Create", CommandFlags.Modal, HelpFileName = "SPDSExtension.chm", NavigationID = "Html\\AreaMark")]
        public static void SPDSNET_AreaMarker_Create(){
var doc = Application.DocumentManager.MdiActiveDocument;
            var db = doc.Database;
            var ed = doc.Editor;

            var opt = new PromptPointOptions(MainClass.lang.AreaMarker.PickFirstPoint){AllowNone = true};
            var res = ed.GetPoint(opt);
            if (res.Status != PromptStatus.OK) return;
            // The picked point is flattened to 2D and then stored in 3D, so its Z is dropped.
            var start = res.Value.Point3DTo2D();
            var jig = new AreaMarkerJigClass(null);
            jig.Points.Add(start.Point2DTo3D());
            PromptResult res1;
            // Each OK drag appends the jig's current point; any other status ends the loop.
            do
            {
                res1 = ed.Drag(jig);
                if (res1.Status == PromptStatus.OK)
                    jig.Points.Add(jig.pnt_cur);
            } while (res1.Status == PromptStatus.OK);

            // A keyword aborts the whole command, while any other ending status goes on to the
            // vertex count check.
            if (res1.Status == PromptStatus.Keyword)
                return;
            // At least four collected points, counting the start, are needed; the start plus three
            // drags passes.
            if (jig.Points.Count < 4) return;
            jig.CurrentInput = 1;
            res1 = ed.Drag(jig);
            if (res1.Status != PromptStatus.OK)
                return;
            var start2 = jig.pnt_cur.Point3DTo2D();
            ObjectId id;
            AreaMarkerClass item;
            using (Application.DocumentManager.MdiActiveDocument.LockDocument())
            using (var tr = db.TransactionManager.StartTransaction())
            {
                var pl = new Polyline();
                foreach (var pt in jig.Points) pl.AddVertexAt(pl.NumberOfVertices, pt.Point3DTo2D(), 0, 0, 0);
                // If the last point falls within ConstantClass.Approx of the first, it is dropped
                // because Closed already adds the closing segment.
                if (pl.GetPoint3dAt(0).DistanceTo(pl.GetPoint3dAt(pl.NumberOfVertices - 1)) <= ConstantClass.Approx)
                    pl.RemoveVertexAt(pl.NumberOfVertices - 1);
                pl.Closed = true;
                pl.Color = jig.Marker.Style.Color;
                pl.SetLayer(jig.Marker.Style.LayerName);
                var btr = (BlockTableRecord) tr.GetObject(db.CurrentSpaceId, OpenMode.ForRead);
                using (new UpgradeOpen(btr)) btr.AppendEntity(pl);
                tr.AddNewlyCreatedDBObject(pl, true);
                // The ObjectId is kept so the entity can be reached again after this transaction
                // ends.
                id = pl.ObjectId;
                pl.XDataWrite(jig.Marker);
                tr.Commit();
            }

            // The marker is read back from XData to give the dialog an instance tied to the stored
            // entity.
            if (id.XDataRead(out item))
            {
                var dlg = new AreaMarkerDialog(id, item);
                if (Application.ShowModalDialog(dlg) == System.Windows.Forms.DialogResult.OK)
                {
                    // Accepted changes are written back to XData, and the entity is regenerated so
                    // the drawing reflects them.
                    id.XDataUpdate(item);
                    id.RegenEntity();
                }
                else
                {
                    // On cancel, a fresh transaction reopens the polyline and erases it.
                    using (Application.DocumentManager.MdiActiveDocument.LockDocument())
                    using (var tr = db.TransactionManager.StartTransaction())
                    {
                        var pl = tr.GetObject(id, OpenMode.ForRead) as Polyline;
                        if (pl != null)
                            using (new UpgradeOpen(pl))
                            {
                                pl.Erase(true);
                            }
                        tr.Commit();
                    }

                    return;
                }
            }
        }

        /// <summary>
        /// Builds the marker from the boundary that encloses a picked inner point.
        /// </summary>
        [CommandMethod("TELRAREX", "SPDSNET_AreaMarkerPoint_Create", CommandFlags.Modal, HelpFileName = "SPDSExtension.chm", NavigationID = "Page_31")]
        public static void SPDSNET_AreaMarkerPoint_Create()
        {
var doc = Application.DocumentManager.MdiActiveDocument;
            var db = doc.Database;
            var ed = doc.Editor;

            var optpoint = new PromptPointOptions(MainClass.lang.AreaMarker.PickInnerPoint){AllowNone = true};
            var respoint = ed.GetPoint(optpoint);
            if (respoint.Status != PromptStatus.OK) return;
            var start = respoint.Value.Point3DTo2D();
            // The false argument turns off island detection, so only the outer boundary is traced.
            var trace = ed.TraceBoundary(start.Point2DTo3D(), false);
            if (trace.Count == 1)
            {
                var r = trace[0] as Region;
                // A single Region result is converted into polylines so the filter below can find
                // them.
                if (r != null) trace = r.PolylineFromRegion();
            }
            // Non-polyline boundary pieces are ignored, and the polyline with the largest area is
            // kept.
            var acPoly = trace.Cast<Entity>().Where(i => i is Polyline).Cast<Polyline>().ToList().GetMaxArea();
            if (acPoly == null)
            {
                ed.WriteMessage(MainClass.lang.AreaMarker.BoundaryError);
                return;
            }

            try
            {
                // A usable boundary must be closed and have at least three vertices.
                if (acPoly.NumberOfVertices < 3 || !acPoly.Closed)
                {
                    ed.WriteMessage(MainClass.lang.AreaMarker.BoundaryError);
                    return;
                }

                //jig
                var polyline = (Polyline)acPoly.Clone();
                // The jig works on a clone, and that clone is what gets stored, while the traced
                // objects are disposed in finally.
                var jig = new AreaMarkerJigClass2(polyline, null);
                var res = ed.Drag(jig);
                if (res.Status != PromptStatus.OK) return;
                ObjectId id;
                AreaMarkerClass item;
                using (Application.DocumentManager.MdiActiveDocument.LockDocument())
                using (var tr = doc.Database.TransactionManager.StartTransaction())
                {
                    polyline.Color = jig.Marker.Style.Color;
                    polyline.SetLayer(jig.Marker.Style.LayerName);
                    var btr = (BlockTableRecord) tr.GetObject(db.CurrentSpaceId, OpenMode.ForRead);
                    using (new UpgradeOpen(btr)) btr.AppendEntity(polyline);
                    tr.AddNewlyCreatedDBObject(polyline, true);
                    id = polyline.ObjectId;
                    polyline.XDataWrite(jig.Marker);
                    tr.Commit();
                }

                if (id.XDataRead(out item))
                {
                    var dlg = new AreaMarkerDialog(id, item);
                    if (Application.ShowModalDialog(dlg) == System.Windows.Forms.DialogResult.OK)
                    {
                        id.XDataUpdate(item);
                        id.RegenEntity();
                    }
                    else
                    {
                        using (Application.DocumentManager.MdiActiveDocument.LockDocument())
                        using (var tr = db.TransactionManager.StartTransaction())
                        {
                            acPoly = tr.GetObject(id, OpenMode.ForRead) as Polyline;
                            if (acPoly != null)
                                using (new UpgradeOpen(acPoly))
                                {
                                    acPoly.Erase(true);
                                }
                            tr.Commit();
                        }

                        return;
                    }
                }
            }
            finally
            {
                // Every traced entity and the collection are disposed on every exit path,
                // including the early returns.
                foreach (var i in trace.Cast<Entity>()) i.Dispose();
                trace.Dispose();
                acPoly.Dispose();
            }
        }
    }
}
