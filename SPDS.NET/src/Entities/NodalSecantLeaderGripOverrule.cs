using System.Collections.Generic;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Geometry;
using SPDS.NET.Helpers;

namespace SPDS.NET.Entities
{
    /// <summary>
    /// Grip layout: cut start and cut end (move), cut middle (slides the cut sideways), leader end
    /// (leader length), and mirror and alignment grips at the shelf end. The older
    /// NodalSecantLeaderGripOverruleClass expects the three-vertex polyline of version 1.
    /// </summary>
    public class NodalSecantLeaderGripOverrule : GripOverrule
    {
        public static NodalSecantLeaderGripOverrule Instance = new NodalSecantLeaderGripOverrule();

        public override void GetGripPoints(Entity entity, GripDataCollection grips, double curViewUnitSize, int gripSize,
            Vector3d curViewDir, GetGripPointsFlags bitFlags)
        {
            Polyline leader = (Polyline)entity;
            if (leader.NumberOfVertices > 1 && XDataClass.XDataRead(leader, out NodalSecantLeaderClass nsl))
            {
                using (var builder = new NodalSecantLeaderBuilder(nsl, DatabaseHelper.GetConversionFactor()))
                {
                    List<Entity> entities = builder.GetEntities(leader);
                    Vector3d dir = leader.StartPoint.GetVectorTo(leader.EndPoint).GetNormal();
                    double angle = System.Math.Atan2(dir.Y, dir.X);
                    Point3d cutEnd = leader.StartPoint + dir * nsl.HatchOffset;

                    grips.Add(new NodalSecantLeaderMoveGrip(leader.StartPoint, angle, GripTypeEnum.MainStart));
                    grips.Add(new NodalSecantLeaderMoveGrip(cutEnd, angle, GripTypeEnum.MainEnd));
                    grips.Add(new NodalSecantLeaderMoveMidGrip(leader.StartPoint + dir * (nsl.HatchOffset / 2), angle + System.Math.PI / 2, GripTypeEnum.MarkerMove));

                    // The list ends with leader line, node number, sheet number, address, shelf.
                    Line line = (Line)entities[entities.Count - 5];
                    DBText node = (DBText)entities[entities.Count - 4];
                    Polyline shelf = (Polyline)entities[entities.Count - 1];
                    grips.Add(new NodalSecantLeaderMoveGrip(line.EndPoint, angle, GripTypeEnum.Text1));
                    grips.Add(new NodalSecantLeaderMirrorGrip(shelf.EndPoint, GripTypeEnum.Mirror));
                    // One text height above the mirror grip, so the two do not overlap.
                    double height = node.GeometricExtents.MaxPoint.Y - node.GeometricExtents.MinPoint.Y;
                    grips.Add(new NodalSecantLeaderAlignmentGrip(new Point3d(shelf.EndPoint.X, shelf.EndPoint.Y + height, 0), 0, GripTypeEnum.Alignment));
                }
            }
            else
            {
                base.GetGripPoints(entity, grips, curViewUnitSize, gripSize, curViewDir, bitFlags);
            }
        }
    }
}
