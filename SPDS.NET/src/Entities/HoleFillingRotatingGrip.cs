/*
 * Adds a grip that rotates a hole-filling symbol stored as XData on a circle. ViewportDraw paints
 * two arrow shapes. OnHotGrip reads the symbol data and runs HoleFillingRotateJig so the user can
 * pick a point. It then turns the drag from the grip to that point into a rotation change, writes
 * the data back and regenerates the entity. The rotation math here must match the jig's WorldDraw
 * so the preview agrees with the stored result.
 */
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.GraphicsInterface;
using Autodesk.AutoCAD.Geometry;
using Autodesk.AutoCAD.Internal;
using SPDS.NET.Helpers;
using Application = Autodesk.AutoCAD.ApplicationServices.Core.Application;
using Autodesk.AutoCAD.EditorInput;

// ReSharper disable once CheckNamespace;
namespace SPDS.NET.Entities
{
    public class HoleFillingRotatingGrip : HoleFillingGrip
    {
        private readonly double angle;
        public HoleFillingRotatingGrip(Point3d point, double _angle, GripTypeEnum type = GripTypeEnum.None) : base(point, type)
        {
            angle = _angle;
        }

        public override bool ViewportDraw(ViewportDraw wd, ObjectId entid, GripData.DrawType type, Point3d? imageGripPoint, int gripSizeInPixels)
        {
            Point3dCollection arrowPolyline1, arrowPolyline2;
            GripGeometryClass.GripRotate(wd, entid, gripSizeInPixels, GripPoint, out arrowPolyline1, out arrowPolyline2);
            // Each arrow is filled first and then outlined in ConstantClass.BorderColor over the
            // fill; the fill uses whatever color the traits hold on entry.
            wd.SubEntityTraits.FillType = FillType.FillAlways;
            wd.Geometry.Polygon(arrowPolyline1);
            wd.SubEntityTraits.FillType = FillType.FillAlways;
            wd.Geometry.Polygon(arrowPolyline2);
            wd.SubEntityTraits.FillType = FillType.FillNever;
            wd.SubEntityTraits.TrueColor = ConstantClass.BorderColor;
            wd.Geometry.Polygon(arrowPolyline1);
            wd.SubEntityTraits.FillType = FillType.FillNever;
            wd.SubEntityTraits.TrueColor = ConstantClass.BorderColor;
            wd.Geometry.Polygon(arrowPolyline2);
            // These collections come from GripGeometryClass.GripRotate and are disposed once both
            // passes are drawn.
            arrowPolyline1.Dispose();
            arrowPolyline2.Dispose();
            return true;
        }

        public override GripData.ReturnValue OnHotGrip(ObjectId entid, GripData.Context contextFlags)
        {
            HoleFillingClass hf;
            if (XDataClass.XDataRead(entid, out hf))
            {
                double cf = DatabaseHelper.GetConversionFactor();
                using (Application.DocumentManager.MdiActiveDocument.LockDocument())
                {
                    using (OpenCloseTransaction otr = entid.Database.TransactionManager.StartOpenCloseTransaction())
                    {
                        // The circle is opened read-only with forceOpenOnLockedLayer set to true;
                        // any object that is not a Circle aborts the transaction and reports
                        // Failure.
                        Circle circle = otr.GetObject(entid, OpenMode.ForRead, false, true) as Circle;
                        if (circle == null)
                        {
                            otr.Abort();
                            return GripData.ReturnValue.Failure;
                        }
                        using (HoleFillingRotateJig jig = new HoleFillingRotateJig(circle, GripPoint, hf, cf, PointType))
                        {
                            PromptResult pr = jig.Editor.Drag(jig);
                            // A cancelled or failed drag leaves the data unchanged and only cools
                            // the grip.
                            if (pr.Status != PromptStatus.OK)
                            {
                                otr.Abort();
                                return GripData.ReturnValue.GripHotToWarm;
                            }
                            // This is the drag vector from the grip to the picked point. The angle
                            // change of the rotated (-r,-r) line, once its end is shifted by this
                            // vector, is added to hf.Rotation exactly as in the jig.
                            Vector3d vect = GripPoint.GetVectorTo(jig.Pnt1);
                            using (Line line = new Line(new Point3d(0,0,0), new Point3d(-1 * circle.Radius ,-1 * circle.Radius,0)))
                            {
                                line.TransformBy(Matrix3d.Rotation(hf.Rotation, Vector3d.ZAxis, line.StartPoint));
                                double angle = line.Angle;
                                line.EndPoint = new Point3d(line.EndPoint.X + vect.X, line.EndPoint.Y + vect.Y, line.EndPoint.Z + vect.Z);
                                hf.Rotation += line.Angle - angle;
                            }
                            // The cache entry is dropped before the update; then the entity is
                            // regenerated and the transaction committed, and GetNewGripPoints asks
                            // for the grips to be rebuilt at the new rotation.
                            XDataClass.RemoveCache(entid);
                            XDataClass.XDataUpdate(circle, hf);
                            Utils.RegenEntity(entid);
                            otr.Commit();
                            return GripData.ReturnValue.GetNewGripPoints;
                        }
                    }
                }
            }
            return GripData.ReturnValue.GripHotToWarm;
        }
    }
}
