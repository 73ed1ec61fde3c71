/*
 * Replaces the default grips of a polyline that carries revision mark data. It adds move grips at
 * both ends, an edit grip beside the shelf and an add grip near the end point. Each arrow point
 * also gets a move grip and a remove grip. Polylines with no vertices or no such data keep the
 * default grips.
 */
namespace SPDS.NET.Entities
{
    using Autodesk.AutoCAD.DatabaseServices;
    using Autodesk.AutoCAD.Geometry;
    using System.Collections.Generic;
    using System.Linq;
    
    public class RevisionMarkGripOverrule : GripOverrule
    {
        public static RevisionMarkGripOverrule Instance = new RevisionMarkGripOverrule();

        public override void GetGripPoints(Entity entity, GripDataCollection grips, double curViewUnitSize, int gripSize, Vector3d curViewDir, GetGripPointsFlags bitFlags)
        {
            // The cast throws if the overrule is applied to anything other than a Polyline.
            Polyline polyLine = (Polyline)entity;

            if (polyLine.NumberOfVertices > 0 && polyLine.XDataRead(out RevisionMarkClass rm))
            {
                grips.Add(new RevisionMarkMoveGrip(polyLine.StartPoint, GripTypeEnum.MainStart));
                grips.Add(new RevisionMarkMoveGrip(polyLine.EndPoint, GripTypeEnum.MainEnd));

                double cf = Helpers.DatabaseHelper.GetConversionFactor();
                using (RevisionMarkBuilder rmb = new RevisionMarkBuilder(rm, cf))
                {
                    List<Entity> parts = rmb.GetEntities(polyLine);
                    // The builder's last entity is taken to be the shelf polyline. The edit grip
                    // sits 2 times the X part of the unit shelf direction off the shelf end and
                    // 0.3 below it, for example (2, -0.3) for a shelf pointing along +X. The add
                    // grip sits three grip sizes from the polyline end, against that direction.
                    Polyline pl = parts[parts.Count - 1] as Polyline;
                    // точка начала полки
                    Point3d point0 = pl.GetPoint3dAt(0);
                    // точка окончания полки
                    Point3d point1 = pl.GetPoint3dAt(1);
                    // вектор до точки окончания полки
                    Vector3d vec = point0.GetVectorTo(point1).GetNormal();
                    // изменение значения полки
                    grips.Add(new RevisionMarkEditGrip(point1.Point3dIncrease((vec * 2).X, -0.3, 0)));
                    // добавление новой точки
                    grips.Add(new RevisionMarkAddGrip(polyLine.EndPoint.Point3dIncrease(-(vec * curViewUnitSize * gripSize * 3).X, 0, 0), polyLine.EndPoint));
                    // генерация точек дополнительных для редактирования
                    List<Point3d> pnts = rmb.GetArrowPoints(polyLine).ToList();
                    for (int i = 0; i < pnts.Count; i++)
                    {
                        grips.Add(new RevisionMarkMoveGrip(pnts[i], i, 0, GripTypeEnum.MainMid));
                        // curViewUnitSize * gripSize is one grip size in drawing units, so the
                        // remove grip sits three grip sizes to the right; for example, 0.5 × 5 × 3
                        // gives 7.5 units. Index i ties both grips to the same stored point.
                        grips.Add(new RevisionMarkRemoveGrip(pnts[i].Point3dIncrease(curViewUnitSize * gripSize * 3, 0, 0), i));
                    }
                }
            }
            else
            {
                base.GetGripPoints(entity, grips, curViewUnitSize, gripSize, curViewDir, bitFlags);
            }
        }
    }
}
