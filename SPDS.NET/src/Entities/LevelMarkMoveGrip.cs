/*
 * Square grip that, when made hot, runs LevelMarkMoveJig on the mark's polyline and writes the
 * result back to the polyline and its extended data. Which mark fields are copied back depends on
 * the grip's role.
 */
using Autodesk.AutoCAD.ApplicationServices.Core;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.EditorInput;
using Autodesk.AutoCAD.Geometry;
using Autodesk.AutoCAD.GraphicsInterface;
using Autodesk.AutoCAD.Internal;
using SPDS.NET.Helpers;
using AcadApp = Autodesk.AutoCAD.ApplicationServices.Core.Application;

namespace SPDS.NET.Entities
{
    internal class LevelMarkMoveGrip : LevelMarkGrip
    {
        public LevelMarkMoveGrip(Point3d point, GripTypeEnum type) : base(point, type)
        {
        }

        public override bool ViewportDraw(ViewportDraw wd, ObjectId entid, DrawType type,
            Point3d? imageGripPoint, int gripSizeInPixels)
        {
            // Draws the square twice: filled first, then outlined in the border color.
            using (var pnts = GripGeometryClass.GripSquare(wd, entid, gripSizeInPixels, GripPoint))
            {
                wd.SubEntityTraits.FillType = FillType.FillAlways;
                wd.Geometry.Polygon(pnts);
                wd.SubEntityTraits.FillType = FillType.FillNever;
                wd.SubEntityTraits.TrueColor = ConstantClass.BorderColor;
                wd.Geometry.Polygon(pnts);
            }
            return true;
        }

        public override ReturnValue OnHotGrip(ObjectId entid, Context contextFlags)
        {
            LevelMarkClass mark;
            if (XDataClass.XDataRead(entid, out mark))
            {
                var cf = DatabaseHelper.GetConversionFactor();
                // The document is locked and the polyline is opened for write, even on locked
                // layers, because the jig moves its vertices directly; the commit keeps those
                // changes.
                using (AcadApp.DocumentManager.MdiActiveDocument.LockDocument())
                using (var tr = entid.Database.TransactionManager.StartOpenCloseTransaction())
                {
                    var pline = tr.GetObject(entid, OpenMode.ForWrite, false, true) as Polyline;
                    if (pline == null)
                    {
                        tr.Abort();
                        return ReturnValue.Failure;
                    }

                    using (var jig = new LevelMarkMoveJig(pline, mark, cf, PointType, GripPoint))
                    {
                        var res = jig.Editor.Drag(jig);
                        // A cancelled drag aborts the transaction, which discards the jig's vertex
                        // edits.
                        if (res.Status != PromptStatus.OK)
                        {
                            tr.Abort();
                            return ReturnValue.GripHotToWarm;
                        }
                        // MainStart copies only the value, and MarkerSelection also copies the
                        // reference point; MainEnd copies nothing, because its change lives only
                        // in the polyline vertices.
                        switch (PointType)
                        {
                            case GripTypeEnum.MainStart:
                                mark.Value = jig.LevelMark.Value;
                                break;
                            case GripTypeEnum.MarkerSelection:
                                mark.Point0 = jig.LevelMark.Point0;
                                mark.Value = jig.LevelMark.Value;
                                break;
                        }

                        // The cache is cleared before the update so that later reads see the new
                        // data; GetNewGripPoints makes AutoCAD rebuild the grips at their new
                        // positions.
                        XDataClass.RemoveCache(entid);
                        XDataClass.XDataUpdate(pline, mark);
                        Utils.RegenEntity(entid);
                        tr.Commit();
                        return ReturnValue.GetNewGripPoints;
                    }
                }
            }
            // Without readable mark data the grip goes back to warm and nothing changes.
            return ReturnValue.GripHotToWarm;
        }
    }
}
