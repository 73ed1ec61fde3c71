/*
 * Square grips on the start and end vertices of a joint polyline that let the user drag that
 * vertex. Making the grip hot locks the document and opens the polyline for write in an open-close
 * transaction. It then runs DeadJointMoveJig, which moves the vertex chosen by PointType while
 * previewing.
 */
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.EditorInput;
using Autodesk.AutoCAD.Geometry;
using Autodesk.AutoCAD.GraphicsInterface;

namespace SPDS.NET.Entities
{
    public class DeadJointMoveGrip : DeadJointGrip
    {
        private readonly double _angle;
        public DeadJointMoveGrip(Point3d point, double angle, GripTypeEnum type) : base(point, type)
        {
            _angle = angle;
        }

        public override bool ViewportDraw(ViewportDraw wd, ObjectId entid, DrawType type, Point3d? imageGripPoint, int gripSizeInPixels)
        {
            // The square is filled first and then outlined in BorderColor; the using disposes the
            // point collection after drawing.
            using (Point3dCollection pnts = GripGeometryClass.GripSquare(wd, entid, gripSizeInPixels, GripPoint, _angle))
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
            if (XDataClass.XDataRead(entid, out DeadJointClass dj))
            {
                var _cf = Helpers.DatabaseHelper.GetConversionFactor();
                // The lock allows writing to the database from a grip callback. The jig edits the
                // opened polyline directly, so aborting the transaction on a cancelled drag
                // discards the moved vertex.
                using (var doclock = Autodesk.AutoCAD.ApplicationServices.Core.Application.DocumentManager.MdiActiveDocument.LockDocument())
                using (var trans = entid.Database.TransactionManager.StartOpenCloseTransaction())
                {
                    // Anything other than a Polyline under this id ends the grip with Failure.
                    if (!(trans.GetObject(entid, OpenMode.ForWrite, false, true) is Polyline pl))
                    {
                        trans.Abort();
                        return ReturnValue.Failure;
                    }
                    using (var jig = new DeadJointMoveJig(pl, dj, _cf, PointType))
                    {
                        var rez = jig.Editor.Drag(jig);
                        if (rez.Status != PromptStatus.OK)
                        {
                            trans.Abort();
                            return ReturnValue.GripHotToWarm;
                        }
                        Autodesk.AutoCAD.Internal.Utils.RegenEntity(entid);
                        trans.Commit();
                        // GetNewGripPoints makes the grips be requested again, so they follow the
                        // moved vertex.
                        return ReturnValue.GetNewGripPoints;
                    }
                }
            }
            return ReturnValue.GripHotToWarm;
        }
    }
}
