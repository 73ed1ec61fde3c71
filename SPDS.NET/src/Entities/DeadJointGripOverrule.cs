/*
 * Replaces the grips of joint polylines with a square move grip on each of the first two vertices
 * and an edit grip offset from the start point. A polyline without vertices or without readable
 * joint data gets the default grips instead.
 */
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Geometry;
using SPDS.NET.Helpers;

namespace SPDS.NET.Entities
{
    public class DeadJointGripOverrule : GripOverrule
    {
        public static DeadJointGripOverrule Instance = new DeadJointGripOverrule();
        public override void GetGripPoints(Entity entity, GripDataCollection grips,
            double curViewUnitSize, int gripSize, Vector3d curViewDir, GetGripPointsFlags bitFlags)
        {

            var pl = (Polyline)entity;
            // Converts the grip size from pixels to drawing units, so the edit grip's offset of 3
            // and -0.25 grip sizes keeps the same on-screen distance at any zoom.
            var siz = gripSize * curViewUnitSize;
            if (pl.NumberOfVertices > 0 && XDataClass.XDataRead(pl, out DeadJointClass dj))
            {
                Point3d pnt1 = pl.GetPoint3dAt(0);
                Point3d pnt2 = pl.GetPoint3dAt(1);
                grips.Add(new DeadJointMoveGrip(pnt1, 0, GripTypeEnum.MainStart));
                grips.Add(new DeadJointMoveGrip(pnt2, 0, GripTypeEnum.MainEnd));
                grips.Add(new DeadJointEditGrip(pnt1.Point3dIncrease(3 * siz, -0.25 * siz), 0));
            }
            else
            {
                base.GetGripPoints(entity, grips, curViewUnitSize, gripSize, curViewDir, bitFlags);
            }
        }
    }
}
