/*
 * Builds the drawn shape of a weld leg from its polyline. The shape is a solid hatch triangle with
 * its apex at the first vertex. Its two legs run toward the second and third vertices, each
 * CathLen times the scale long. The style's properties are then applied to the resulting entities.
 */
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Geometry;
using System;
using System.Collections.Generic;

namespace SPDS.NET.Entities
{
    public class WeldLegBuilder : BaseEntityBuilder<WeldLegClass>
    {
        public WeldLegBuilder(WeldLegClass ent) : base(ent, ent.UserScale)
        {
            // This same scale, also passed to the base, multiplies CathLen below.
            _cf = ent.UserScale;
        }

        public List<Entity> GetEntities(Polyline pline)
        {
            // A NaN or near-zero length, or fewer than three vertices, returns the list without a
            // hatch.
            if (Double.IsNaN(pline.Length) || Math.Abs(pline.Length)<Tolerance.Global.EqualPoint || pline.NumberOfVertices<3)
                return _ents;
            Point3d pnt1 = pline.GetPoint3dAt(0);
            Point3d pnt2 = pline.GetPoint3dAt(1);
            Point3d pnt3 = pline.GetPoint3dAt(2);
            using (Line l1 = new Line(pnt1, pnt2))
            using (Line l2 = new Line(pnt1, pnt3))
            using (Line l3 = new Line(pnt1, SupportClass.Point3dIncrease(pnt1, _ent.CathLen * _cf, 0, 0)))
            using (Line l4 = new Line(pnt1, SupportClass.Point3dIncrease(pnt1, _ent.CathLen * _cf, 0, 0)))
            {
                l3.TransformBy(Matrix3d.Rotation(l1.Angle, Vector3d.ZAxis, pnt1));
                l4.TransformBy(Matrix3d.Rotation(l2.Angle, Vector3d.ZAxis, pnt1));
                Point2dCollection point2DCollection = new Point2dCollection()
                {
                    SupportClass.Point3DTo2D(pnt1),
                    SupportClass.Point3DTo2D(l3.EndPoint),
                    SupportClass.Point3DTo2D(l4.EndPoint),
                    SupportClass.Point3DTo2D(pnt1)
                };
                // A zero bulge for each of the four vertices keeps every loop edge straight.
                DoubleCollection doubleCollection = new DoubleCollection() { 0, 0, 0, 0 };
                Hatch hatch = new Hatch
                {
                    PatternScale = 1.0
                };
                hatch.SetHatchPattern(HatchPatternType.PreDefined, "SOLID");
                // The loop closes because the point list ends by repeating the apex.
                hatch.AppendLoop(HatchLoopTypes.Default, point2DCollection, doubleCollection);
                _ents.Add(hatch);
            }
            SetEntitiesProps(pline, _ent.Style);
            return _ents;
        }
    }
}
