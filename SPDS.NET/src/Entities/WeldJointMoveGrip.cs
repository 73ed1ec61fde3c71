/*
 * Vertex grip for weld-joint polylines, drawn as a filled square with a border. When it becomes
 * hot, it locks the document, opens the polyline for write in an open-close transaction, and runs
 * WeldJointMoveJig with its vertex index and grip type. A completed drag commits and asks for new
 * grip points. Cancelling aborts the transaction, discarding the jig's edits.
 */
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.EditorInput;
using Autodesk.AutoCAD.GraphicsInterface;
using Autodesk.AutoCAD.Geometry;
using Autodesk.AutoCAD.ApplicationServices;
using Autodesk.AutoCAD.Internal;

using SPDS.NET.Helpers;

using Polyline = Autodesk.AutoCAD.DatabaseServices.Polyline;

namespace SPDS.NET.Entities
{
    public class WeldJointMoveGrip : WeldJointGrip
    {
        private int _index;

        public WeldJointMoveGrip(int index, Point3d point, GripTypeEnum type = GripTypeEnum.None) : base(point, type)
        {
            _index = index;
        }

        public override bool ViewportDraw(ViewportDraw wd, ObjectId entid, DrawType type,
            Point3d? imageGripPoint, int gripSizeInPixels)
        {
            // An angle of zero keeps the square axis-aligned.
            double a = 0;
            using (var points = GripGeometryClass.GripSquare(wd, entid, gripSizeInPixels,GripPoint,a))
            {
                // Drawn twice: first filled, then as an outline in BorderColor.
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
            var success = XDataClass.XDataRead(entid, out WeldJointClass ent);
            if (success)
            {
                var cf = DatabaseHelper.GetConversionFactor();
                using (var documentLock = Application.DocumentManager.MdiActiveDocument.LockDocument())
                using (var tr = entid.Database.TransactionManager.StartOpenCloseTransaction())
                {
                    // Opened for write because the jig edits this object's vertices directly while
                    // dragging. Erased objects are not opened, but objects on locked layers are.
                    if (!(tr.GetObject(entid, OpenMode.ForWrite, false, true) is Polyline pl))
                    {
                        tr.Abort();
                        return ReturnValue.Failure;
                    }

                    using (WeldJointMoveJig jig = new WeldJointMoveJig(pl, _index, ent, cf, GripPoint,
                            PointType))
                    {
                        var res = jig.Editor.Drag(jig);
                        if (res.Status != PromptStatus.OK)
                        {
                            tr.Abort();
                            return ReturnValue.GripHotToWarm;
                        }

                        // Regenerates the entity so the draw overrule rebuilds its graphics from
                        // the moved vertices.
                        Utils.RegenEntity(entid);
                        tr.Commit();
                        return ReturnValue.GetNewGripPoints;
                    }
                }
            }

            // A polyline with no weld data is left unchanged.
            return ReturnValue.GripHotToWarm;
        }
    }
}
