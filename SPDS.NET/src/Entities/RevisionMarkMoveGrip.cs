/*
 * Moves a revision mark's start point, end point or one of its arrow points. When the grip goes
 * hot, it opens the polyline for write and runs a move jig that previews the change. If the drag
 * succeeds, the same change is applied to the entity. The start and end grips move polyline
 * vertices, and an arrow grip stores a new offset from the end. Moving the end re-expresses every
 * offset, so the arrow points stay where they were.
 */
namespace SPDS.NET.Entities
{
    using Autodesk.AutoCAD.ApplicationServices;
    using Autodesk.AutoCAD.DatabaseServices;
    using Autodesk.AutoCAD.EditorInput;
    using Autodesk.AutoCAD.Geometry;
    using Autodesk.AutoCAD.GraphicsInterface;
    using Polyline = Autodesk.AutoCAD.DatabaseServices.Polyline;

    public class RevisionMarkMoveGrip : RevisionMarkGrip
    {
        /// <summary>
        /// This is the arrow point's position in the mark's point list; it stays 0 for the start
        /// and end grips.
        /// </summary>
        public readonly int Index;
        /// <summary>
        /// This is the rotation passed to the square grip shape; it is 0 unless the four-argument
        /// constructor sets it.
        /// </summary>
        private readonly double _angle;

        public RevisionMarkMoveGrip(Point3d point, GripTypeEnum type) : base(point, type)
        {
        }

        public RevisionMarkMoveGrip(Point3d point, int index, double angle, GripTypeEnum type) : base(point, type)
        {
            _angle = angle;
            Index = index;
        }

        public override bool ViewportDraw(ViewportDraw _wd, ObjectId _entid, DrawType _type, Point3d? _imageGripPoint, int _gripSizeInPixels)
        {
            using (Point3dCollection pointCollection = GripGeometryClass.GripSquare(_wd, _entid, _gripSizeInPixels, GripPoint, _angle))
            {
                _wd.SubEntityTraits.FillType = FillType.FillAlways;
                _wd.Geometry.Polygon(pointCollection);
                _wd.SubEntityTraits.FillType = FillType.FillNever;
                _wd.SubEntityTraits.TrueColor = ConstantClass.BorderColor;
                _wd.Geometry.Polygon(pointCollection);
            }

            return true;
        }

        public override ReturnValue OnHotGrip(ObjectId entid, Context contextFlags)
        {
            if (entid.XDataRead(out RevisionMarkClass rev))
            {
                double cf = Helpers.DatabaseHelper.GetConversionFactor();
                Document doc = Application.DocumentManager.MdiActiveDocument;
                using (doc.LockDocument())
                {
                    using (OpenCloseTransaction trans = entid.Database.TransactionManager.StartOpenCloseTransaction())
                    {
                        // объект для редактирования
                        Polyline pLine = trans.GetObject(entid, OpenMode.ForWrite, false, true) as Polyline;
                        // Anything other than a polyline ends the edit with Failure.
                        if (pLine == null)
                        {
                            trans.Abort();
                            return ReturnValue.Failure;
                        }

                        // The end point is saved before the drag, because the jig moves the
                        // polyline's vertices while previewing and the old end is needed to rebase
                        // the offsets.
                        Point3d endPoint = pLine.EndPoint;
                        using (RevisionMarkMoveJig rmm = new RevisionMarkMoveJig(pLine, rev, cf, GripPoint, PointType, Index))
                        {
                            PromptResult pr = rmm.Editor.Drag(rmm);
                            // The jig edits pLine during the preview, so a cancelled drag aborts
                            // the transaction rather than committing it.
                            if (pr.Status != PromptStatus.OK)
                            {
                                trans.Abort();
                                return ReturnValue.GripHotToWarm;
                            }
                            switch (this.PointType)
                            {
                                // Vertices 0 and 1 are the start and end of the two-vertex
                                // polyline that the placement jig builds.
                                case GripTypeEnum.MainStart:
                                    pLine.SetPointAt(0, rmm.Pnt1.Point3DTo2D());
                                    break;
                                case GripTypeEnum.MainMid:
                                    rev.Points[Index] = pLine.EndPoint.GetVectorTo(rmm.Pnt1);
                                    pLine.XDataUpdate(rev);
                                    break;
                                case GripTypeEnum.MainEnd:
                                    pLine.SetPointAt(1, rmm.Pnt1.Point3DTo2D());
                                    for (int i = 0; i < rev.Points.Count; i++)
                                    {
                                        // Each offset becomes an absolute point using the old end
                                        // and is then made relative to the new end. For example,
                                        // old end (10,0) with offset (0,5) gives (10,5), and with
                                        // a new end at (12,0) the offset becomes (-2,5).
                                        Point3d point = endPoint + rev.Points[i];
                                        rev.Points[i] = pLine.EndPoint.GetVectorTo(point);
                                    }
                                    pLine.XDataUpdate(rev);
                                    break;
                            }

                            entid.RegenEntity();
                            trans.Commit();
                            // GetNewGripPoints rebuilds the grips at their new positions.
                            return ReturnValue.GetNewGripPoints;
                        }
                    }
                }
            }

            // This is returned when the entity carries no mark data.
            return ReturnValue.GripHotToWarm;
        }
    }
}
