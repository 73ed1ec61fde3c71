/*
 * Drags a nodal secant leader through NodalSecantLeaderMoveJig, using this grip's point and type,
 * and keeps the result. OnHotGrip opens the leader's polyline for write and runs the drag. It then
 * commits, so the vertex moves the jig made are kept. No extended data is written back here, so
 * only the polyline geometry changes. ViewportDraw draws a rectangle rotated by the stored angle.
 */
using Autodesk.AutoCAD.ApplicationServices.Core;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.EditorInput;
using Autodesk.AutoCAD.Geometry;
using Autodesk.AutoCAD.GraphicsInterface;
using Autodesk.AutoCAD.Internal;
using SPDS.NET.Helpers;

namespace SPDS.NET.Entities
{
    public class NodalSecantLeaderMoveMidGrip : NodalSecantLeaderGripClass
    {
        /// <summary>
        /// Rotation passed to GripGeometryClass.GripRectangle when the grip is drawn.
        /// </summary>
        private double _angle;

        public NodalSecantLeaderMoveMidGrip(Point3d point, double angle, GripTypeEnum type)
            : base(point, type)
        {
            _angle = angle;
        }

        public override bool ViewportDraw(ViewportDraw wd, ObjectId entid, DrawType type, Point3d? imageGripPoint, int gripSizeInPixels)
        {
            using (var grippnt = GripGeometryClass.GripRectangle(wd, entid, gripSizeInPixels, GripPoint, _angle))
            {
                wd.SubEntityTraits.FillType = FillType.FillAlways;
                wd.Geometry.Polygon(grippnt);
                wd.SubEntityTraits.FillType = FillType.FillNever;
                wd.SubEntityTraits.TrueColor = ConstantClass.BorderColor;
                wd.Geometry.Polygon(grippnt);
            }
            return true;
        }

        public override ReturnValue OnHotGrip(ObjectId entid, Context contextFlags)
        {
            NodalSecantLeaderClass _spds;
            if (entid.XDataRead(out _spds))
            {
                var cf = DatabaseHelper.GetConversionFactor();

                using (Application.DocumentManager.MdiActiveDocument.LockDocument())
                using (var tr = entid.Database.TransactionManager.StartOpenCloseTransaction())
                {
                    // Opened for write so the jig can move its vertices. An entity that is not a
                    // Polyline makes the grip fail.
                    var pline = tr.GetObject(entid, OpenMode.ForWrite, false, true) as Polyline;
                    if (pline == null)
                    {
                        tr.Abort();
                        return ReturnValue.Failure;
                    }

                    using (var jig = new NodalSecantLeaderMoveJig(pline, _spds, cf, GripPoint, PointType))
                    {
                        var res = jig.Editor.Drag(jig);
                        // Cancelling aborts the transaction, which discards the jig's preview
                        // edits to the vertices.
                        if (res.Status != PromptStatus.OK)
                        {
                            tr.Abort();
                            return ReturnValue.GripHotToWarm;
                        }

                        Utils.RegenEntity(entid);
                        tr.Commit();
                        return ReturnValue.GetNewGripPoints;
                    }
                }
            }
            // Reached when the extended data cannot be read; the grip just turns warm.
            return ReturnValue.GripHotToWarm;
        }
    }
}
