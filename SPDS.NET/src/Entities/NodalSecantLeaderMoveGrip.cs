/*
 * Lets the user drag one point of a nodal secant leader and stores the result. OnHotGrip opens the
 * leader's polyline for write inside an open-close transaction and passes it to
 * NodalSecantLeaderMoveJig, which moves the polyline's vertices while previewing. Committing keeps
 * those vertex edits; aborting discards them. The jig works on its own copy of the leader data, so
 * the value it derived is copied back into the extended data here, chosen by grip type.
 * ViewportDraw draws a square grip rotated by the stored angle.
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
    public class NodalSecantLeaderMoveGrip : NodalSecantLeaderGripClass
    {
        /// <summary>
        /// Rotation passed to GripGeometryClass.GripSquare when the grip is drawn.
        /// </summary>
        private double angle;

        public NodalSecantLeaderMoveGrip(Point3d point, double _angle, GripTypeEnum type)
            : base(point, type)
        {
            angle = _angle;
        }

        public override bool ViewportDraw(ViewportDraw wd, ObjectId entid, DrawType type, Point3d? imageGripPoint, int gripSizeInPixels)
        {
            using (var grippnt = GripGeometryClass.GripSquare(wd, entid, gripSizeInPixels, GripPoint, angle))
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
                double cf = DatabaseHelper.GetConversionFactor();

                // The document lock is taken before the transaction starts, and the two are
                // released in reverse order when their using blocks end.
                using (Application.DocumentManager.MdiActiveDocument.LockDocument())
                using (var tr = entid.Database.TransactionManager.StartOpenCloseTransaction())
                {
                    // The polyline is opened even on a locked layer. An entity that is not a
                    // Polyline makes the grip fail.
                    Polyline pline = tr.GetObject(entid, OpenMode.ForWrite, false, true) as Polyline;
                    if (pline == null)
                    {
                        tr.Abort();
                        return ReturnValue.Failure;
                    }

                    using (var jig = new NodalSecantLeaderMoveJig(pline, _spds, cf, GripPoint, PointType))
                    {
                        var res = jig.Editor.Drag(jig);
                        // A cancelled drag aborts the transaction, which also undoes the vertex
                        // moves the jig made while previewing.
                        if (res.Status != PromptStatus.OK)
                        {
                            tr.Abort();
                            return ReturnValue.GripHotToWarm;
                        }

                        // MainStart and MainEnd take the new hatch offset, and Text1 takes the new
                        // leader length. For any other grip type the extended data is left as it
                        // was, and only the polyline geometry is committed.
                        switch (PointType)
                        {
                            case GripTypeEnum.MainStart:
                                _spds.HatchOffset = jig.NodalSecantLeader.HatchOffset;
                                pline.XDataUpdate(_spds);
                                break;
                            case GripTypeEnum.MainEnd:
                                _spds.HatchOffset = jig.NodalSecantLeader.HatchOffset;
                                pline.XDataUpdate(_spds);
                                break;
                            case GripTypeEnum.Text1:
                                _spds.LeaderLen = jig.NodalSecantLeader.LeaderLen;
                                pline.XDataUpdate(_spds);
                                break;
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
