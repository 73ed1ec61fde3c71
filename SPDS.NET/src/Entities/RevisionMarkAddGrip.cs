/*
 * Adds a new arrow point to a revision mark. When the grip goes hot, the user picks a point on a
 * rubber band drawn from a base point. The pick is stored in the mark's extended data as an offset
 * from the polyline's end point, and then the entity is regenerated. The grip is drawn as a filled
 * plus shape with a border.
 */
namespace SPDS.NET.Entities
{
    using Autodesk.AutoCAD.DatabaseServices;
    using Autodesk.AutoCAD.EditorInput;
    using Autodesk.AutoCAD.Geometry;
    using Autodesk.AutoCAD.GraphicsInterface;
    using Autodesk.AutoCAD.ApplicationServices;
    using Language;
    using Polyline = Autodesk.AutoCAD.DatabaseServices.Polyline;
    
    public class RevisionMarkAddGrip : RevisionMarkGrip
    {
        /// <summary>
        /// This is where the rubber band starts while picking; the grip overrule passes in the
        /// polyline's end point.
        /// </summary>
        private readonly Point3d _basePoint;

        public RevisionMarkAddGrip(Point3d point, Point3d basePoint) : base(point)
        {
            _basePoint = basePoint;
        }

        public override ReturnValue OnHotGrip(ObjectId entid, Context contextFlags)
        {
            if (!entid.IsNull)
            {
                if (entid.XDataRead(out RevisionMarkClass rev))
                {
                    LanguageClass ll = new LanguageClass();
                    PromptPointOptions options = new PromptPointOptions(ll.RevisionMark.PickInsertionPoint)
                    {
                        AllowNone = true,
                        UseBasePoint = true,
                        UseDashedLine = false,
                        BasePoint = _basePoint
                    };
                    Editor ed = Application.DocumentManager.MdiActiveDocument.Editor;
                    PromptPointResult ppr = ed.GetPoint(options);
                    // A cancel or an empty reply leaves the mark as it was and only cools the
                    // grip.
                    if (ppr.Status != PromptStatus.OK)
                    {
                        return ReturnValue.GripHotToWarm;
                    }

                    using (Application.DocumentManager.MdiActiveDocument.LockDocument(DocumentLockMode.ProtectedAutoWrite, null, null, false))
                    {
                        using (Transaction tr = Application.DocumentManager.MdiActiveDocument.TransactionManager.StartTransaction())
                        {
                            Polyline pLine = (Polyline)tr.GetObject(entid, OpenMode.ForRead);
                            // Arrow points are kept as vectors from the polyline's end point, not
                            // as absolute coordinates; for example, an end at (10,0) and a pick at
                            // (10,5) store (0,5).
                            rev.Points.Add(pLine.EndPoint.GetVectorTo(ppr.Value));
                            tr.Commit();
                        }
                    }

                    // The data is written back after the transaction closes, so the new point
                    // becomes part of the stored data the grip overrule reads.
                    entid.XDataUpdate(rev);
                    entid.RegenEntity();
                }
            }

            // GetNewGripPoints rebuilds the grip set, so the added point gets its own move and
            // remove grips. This value is also returned when the id is null or no mark data is
            // found.
            return ReturnValue.GetNewGripPoints;
        }

        public override bool ViewportDraw(ViewportDraw wd, ObjectId entid, DrawType type, Point3d? imageGripPoint, int gripSizeInPixels)
        {
            using (Point3dCollection p = GripGeometryClass.GripPlus(wd, entid, gripSizeInPixels, GripPoint))
            {
                // The first pass fills the shape, and the second draws the same outline in the
                // border colour.
                wd.SubEntityTraits.FillType = FillType.FillAlways;
                wd.Geometry.Polygon(p);
                wd.SubEntityTraits.FillType = FillType.FillNever;
                wd.SubEntityTraits.TrueColor = ConstantClass.BorderColor;
                wd.Geometry.Polygon(p);
            }

            return true;
        }
    }
}
