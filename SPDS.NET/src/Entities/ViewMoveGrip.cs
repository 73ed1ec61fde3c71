/*
 * Square grip that moves part of a view entity. OnHotGrip locks the active document, opens the
 * polyline for write in an open-close transaction and runs ViewMoveJig to preview the move. On an
 * accepted drag it adds the offset from the grip point to the picked point to the ViewClass data,
 * writes that data back to extended data, regenerates the entity and commits. A cancelled drag
 * aborts the transaction. The square is rotated by the angle given at construction.
 */
namespace SPDS.NET.Entities
{
    #region Using Directives

    using Autodesk.AutoCAD.ApplicationServices;
    using Autodesk.AutoCAD.DatabaseServices;
    using Autodesk.AutoCAD.EditorInput;
    using Autodesk.AutoCAD.Geometry;
    using Autodesk.AutoCAD.GraphicsInterface;

    #endregion Using Directives

    public class ViewMoveGrip : ViewGrip
    {
        #region Fields

        /// <summary>
        /// Rotation of the drawn square, e.g. the angle of the line the grip sits on.
        /// </summary>
        private readonly double _angle;

        #endregion Fields

        #region Constructors

        public ViewMoveGrip(Point3d point, double angle, GripTypeEnum type) : base(point, type)
        {
            _angle = angle;
        }

        #endregion Constructors

        #region Methods

        public override bool ViewportDraw(ViewportDraw wd, ObjectId entid, DrawType type, Point3d? imageGripPoint, int gripSizeInPixels)
        {
            // Filled first, then drawn again unfilled in the border color as an outline.
            using (Point3dCollection ps = GripGeometryClass.GripSquare(wd, entid, gripSizeInPixels, GripPoint, _angle))
            {
                wd.SubEntityTraits.FillType = FillType.FillAlways;
                wd.Geometry.Polygon(ps);

                wd.SubEntityTraits.FillType = FillType.FillNever;
                wd.SubEntityTraits.TrueColor = ConstantClass.BorderColor;
                wd.Geometry.Polygon(ps);
            }
        
            return true;
        }

        public override ReturnValue OnHotGrip(ObjectId entid, Context contextFlags)
        {
            if (XDataClass.XDataRead(entid, out ViewClass data))
            {
                double cf = Helpers.DatabaseHelper.GetConversionFactor();

                using (Application.DocumentManager.MdiActiveDocument.LockDocument())
                {
                    using (OpenCloseTransaction tr = entid.Database.TransactionManager.StartOpenCloseTransaction())
                    {
                        // Opened with erased objects allowed; a result that is not a Polyline
                        // aborts and reports failure.
                        var pline = tr.GetObject(entid, OpenMode.ForWrite, false, true) as Polyline;

                        if (pline == null)
                        {
                            tr.Abort();
                            return ReturnValue.Failure;
                        }

                        using (var jig = new ViewMoveJig(pline, data, cf, GripPoint, PointType))
                        {
                            PromptResult res = jig.Editor.Drag(jig);

                            if (res.Status != PromptStatus.OK)
                            {
                                // Aborting discards the vertex edits the jig made on the open
                                // polyline during the preview.
                                tr.Abort();
                                return ReturnValue.GripHotToWarm;
                            }

                            // Offset of the drag, e.g. grip (10,5) and pick (13,9) give (3,4), so
                            // a Text1 grip adds 3 to X1 and 4 to Y1.
                            Vector3d v = GripPoint.GetVectorTo(jig.Pnt1);

                            // Only Text1 changes the stored data; MainStart and MainEnd moves were
                            // already applied to the polyline vertices by the jig and are kept by
                            // the commit.
                            switch (PointType)
                            {
                                case GripTypeEnum.Text1:
                                    data.X1 += v.X;
                                    data.Y1 += v.Y;
                                    break;
                            }

                            XDataClass.XDataUpdate(pline, data);

                            Autodesk.AutoCAD.Internal.Utils.RegenEntity(entid);

                            tr.Commit();

                            // Asks for the grips to be rebuilt so they appear at the new
                            // positions.
                            return ReturnValue.GetNewGripPoints;
                        }
                    }
                }
            }

            return ReturnValue.GripHotToWarm;
        }
        #endregion Methods
    }
}
