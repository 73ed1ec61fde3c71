/*
 * Supplies the grips of a circle that carries positional mark data: a move grip at the centre, an
 * add grip and an edit grip on the outline, and for each leader point a move grip and a remove
 * grip tagged with that point's index. Circles without mark data get the default grips.
 */
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Geometry;
using SPDS.NET.Helpers;
using System.Linq;
using System;

namespace SPDS.NET.Entities
{
    public class PositionalMarkGripOverrule : GripOverrule
    {
        public static PositionalMarkGripOverrule Instance = new PositionalMarkGripOverrule();

        public override void GetGripPoints(Entity entity, GripDataCollection grips, double curViewUnitSize, int gripSize, Vector3d curViewDir, GetGripPointsFlags bitFlags)
        {
            Circle circle = (Circle)entity;
            PositionalMarkClass _ent;
            if (XDataClass.XDataRead(circle, out _ent))
            {
                grips.Add(new PositionalMarkMoveGrip(circle.Center, 0, GripTypeEnum.MainStart));
                PositionalMarkBuilder builder = new PositionalMarkBuilder(_ent, DatabaseHelper.GetConversionFactor());
                Point3d p0 = circle.Center;
                // Circle and rhomb grips sit at the left and right ends of the horizontal axis,
                // square grips at the bottom-left and bottom-right corners, each Size*Scale/2 from
                // the centre.
                switch (_ent.Shape)
                {
                    case PositionalMarkShapeEnum.Circle:
                        grips.Add(new PositionalMarkAddGrip(p0.Point3dIncrease(-_ent.Size * builder.Scale / 2, 0, 0), 0, GripTypeEnum.Add));
                        grips.Add(new PositionalMarkEditGrip(p0.Point3dIncrease(_ent.Size * builder.Scale / 2, 0, 0)));
                        break;
                    case PositionalMarkShapeEnum.Square:
                        grips.Add(new PositionalMarkAddGrip(p0.Point3dIncrease(-_ent.Size * builder.Scale / 2, -_ent.Size * builder.Scale / 2, 0), 0, GripTypeEnum.Add));
                        grips.Add(new PositionalMarkEditGrip(p0.Point3dIncrease(_ent.Size * builder.Scale / 2, -_ent.Size * builder.Scale / 2, 0)));
                        break;
                    case PositionalMarkShapeEnum.Rhomb:
                        grips.Add(new PositionalMarkAddGrip(p0.Point3dIncrease(-_ent.Size * builder.Scale / 2, 0, 0), 0, GripTypeEnum.Add));
                        grips.Add(new PositionalMarkEditGrip(p0.Point3dIncrease(_ent.Size * builder.Scale / 2, 0, 0)));
                        break;
                }
                // Index i matches the position of the offset in the entity's Points list.
                var pts0 = builder.GetMarkPoints(circle.Center).ToList();
                for (int i = 0; i < pts0.Count; i++)
                {
                    grips.Add(new PositionalMarkMoveGrip(pts0[i], 0, GripTypeEnum.MainMid) { Index = i });
                    // The remove grip is shifted left by three grip sizes in screen units, e.g.
                    // unit size 0.5 and grip size 5 give 7.5 drawing units, so its on-screen gap
                    // stays the same at any zoom.
                    grips.Add(
                        new PositionalMarkRemoveGrip(
                            pts0[i].Point3dIncrease(-curViewUnitSize * gripSize * 3, 0, 0), i, Math.PI,
                            GripTypeEnum.Remove));
                }
            }
            else
            {
                base.GetGripPoints(entity, grips, curViewUnitSize, gripSize, curViewDir, bitFlags);
            }
        }
    }
}
