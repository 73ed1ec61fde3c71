/*
 * Supplies the grips of a section polyline: a move grip at each vertex, a remove grip beside each
 * vertex when there are more than two, and an add grip at each segment midpoint. Each shown name
 * text also gets a move grip and an edit grip. Polylines with fewer than two vertices or no
 * section data get the base grips.
 */
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Geometry;
using SPDS.NET.Helpers;

namespace SPDS.NET.Entities
{
    public class SectionGripOverrule:GripOverrule
    {
        public override void GetGripPoints(Entity entity, GripDataCollection grips, double curViewUnitSize, int gripSize, Vector3d curViewDir, GetGripPointsFlags bitFlags)
        {
            Polyline pline = (Polyline)entity;
            if(pline.NumberOfVertices > 1 && XDataClass.XDataRead(pline, out SectionClass sc))
            {
                int ind = 0;
                double mainangle = 0;
                // Grip size in drawing units. gripSize 5 with a view unit size of 0.2 gives 1, so
                // a remove grip sits 2 left of and 1 above its vertex.
                var size = gripSize * curViewUnitSize;
                using (var l = new Line(pline.GetPoint3dAt(0), pline.GetPoint3dAt(1)))
                {
                    mainangle = l.Angle;
                }

                

                for (int i = 0; i < pline.NumberOfVertices; i++)
                {
                    // Every vertex grip is typed MainStart and carries the first segment's angle.
                    grips.Add(new SectionMoveGrip(pline.GetPoint3dAt(i), mainangle, GripTypeEnum.MainStart));
                }

                if (pline.NumberOfVertices > 2)
                {
                    for (int i = 0; i < pline.NumberOfVertices; i++)
                    {
                        var pnt = new Point3d(pline.GetPoint3dAt(i).X - 2 * size, pline.GetPoint3dAt(i).Y + size, pline.GetPoint3dAt(i).Z);
                        grips.Add(new SectionRemoveGrip(pnt, i));
                    }
                }

                for (int i = 0; i < pline.NumberOfVertices - 1; i++)
                {
                    var pnt1 = pline.GetPoint3dAt(i);
                    var pnt2 = pline.GetPoint3dAt(i + 1);
                    var pnt = new Point3d((pnt1.X + pnt2.X) / 2, (pnt1.Y + pnt2.Y) / 2, (pnt1.Z + pnt2.Z) / 2);
                    grips.Add(new SectionAddGrip(pnt, GripTypeEnum.Add));
                }

                using (var sb = new SectionBuilder(sc, DatabaseHelper.GetConversionFactor()))
                {
                    var ents = sb.GetEntities(pline);

                    ind++; //ind=1
                    ind++; //ind = 2
                    ind++; //ind = 3
                    // The fourth entity is the start name text, which SectionBuilder adds after
                    // the start stroke, arrow and arrowhead hatch.
                    DBText text1 = (DBText)ents[ind];
                    if (text1.TextString != "null")
                    {
                        grips.Add(new SectionMoveGrip(text1.Position, 0, GripTypeEnum.Point1));
                        grips.Add(new SectionEditGrip(SupportClass.Point3dIncrease(text1.Position, -2 * size, -0.3 * size, 0)));
                    }
                    ind++; //ind = 4
                    ind++; //ind = 5
                    ind++; //ind = 6
                    ind++; //ind = 7
                    ind++; //ind = 8
                    // The ninth entity is the end name text, which comes after the start's second
                    // text and the end stroke, arrow and hatch.
                    DBText text3 = (DBText)ents[ind];
                    if (text3.TextString != "null")
                    {
                        grips.Add(new SectionMoveGrip(text3.Position, 0, GripTypeEnum.Point2));
                        grips.Add(new SectionEditGrip(SupportClass.Point3dIncrease(text3.Position, -2 * size, -0.3 * size, 0)));
                    }
                }
                return;
            }


            base.GetGripPoints(entity, grips, curViewUnitSize, gripSize, curViewDir, bitFlags);
        }

        public static SectionGripOverrule Instance = new SectionGripOverrule();
    }
}
