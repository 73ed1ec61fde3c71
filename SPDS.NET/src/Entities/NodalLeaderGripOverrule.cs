/*
 * Replaces a leader polyline's grips with grips derived from its stored data: the marker center,
 * the corner that sets the marker size, the leader end, an edit grip at the opposite corner, and
 * mirror and alignment grips at the landing end. Geometry is rebuilt with NodalLeaderBuilder at
 * the drawing's conversion factor. Polylines without vertices or without extended data fall back
 * to the default grips.
 */
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Geometry;
using SPDS.NET.Helpers;
using SPDS.NET.UI.Leaders;
using System.Collections.Generic;

namespace SPDS.NET.Entities
{
    public class NodalLeaderGripOverrule : GripOverrule
    {
        public static NodalLeaderGripOverrule Instance = new NodalLeaderGripOverrule();

        public override void GetGripPoints(Entity entity, GripDataCollection grips, double curViewUnitSize, int gripSize,
            Vector3d curViewDir, GetGripPointsFlags bitFlags)
        {
            Polyline leader = (Polyline)entity;
            if (leader.NumberOfVertices > 0 && XDataClass.XDataRead(leader, out NodalLeaderClass nlc))
            {
                double scale = DatabaseHelper.GetConversionFactor();
                using (var nlb = new NodalLeaderBuilder(nlc, scale))
                {
                    int indx = 0;
                    List<Entity> entities1 = nlb.GetEntities(leader);
                    // When the builder yields no entities, no grips are added at all, not even the
                    // default ones.
                    if (entities1.Count == 0)
                        return;

                    indx++;

                    Point3d centerPoint = nlb.GetMarkerCenter(leader);

                    grips.Add(new NodalLeaderMoveGrip(centerPoint, 0.0, GripTypeEnum.MainStart));
                    // Radii are scaled by the conversion factor, so the grip lies on the drawn
                    // corner.
                    grips.Add(new NodalLeaderMoveGrip(new Point3d(centerPoint.X + nlc.RadiusH * scale, centerPoint.Y + nlc.RadiusV * scale, 0), 0.0, GripTypeEnum.OffsetStart));
                    grips.Add(new NodalLeaderMoveGrip(leader.EndPoint, 0.0, GripTypeEnum.MainEnd));

                    // Example: center (10,10), RadiusH 2, RadiusV 1 and factor 1 give the offset
                    // grip at (12,11) and this edit grip at (8,9).
                    grips.Add(new NodalLeaderEditGrip(new Point3d(centerPoint.X - nlc.RadiusH * scale, centerPoint.Y - nlc.RadiusV * scale, 0)));

                    indx++;

                    // The index walk relies on the builder's entity order. Index 2 must be a
                    // DBText and index 5 the landing Polyline, or the casts throw.
                    DBText txt1 = (DBText)entities1[indx];
                    double height1 = txt1.GeometricExtents.MaxPoint.Y - txt1.GeometricExtents.MinPoint.Y;
                    indx++;
                    indx++;
                    indx++;

                    Polyline landing = (Polyline)entities1[indx];
                    grips.Add(new NodalLeaderMirrorGrip(landing.EndPoint, GripTypeEnum.Mirror));
                    // The alignment grip sits above the landing end by the height of the text's
                    // extents.
                    grips.Add(new NodalLeaderAlignmentGrip(new Point3d(landing.EndPoint.X, landing.EndPoint.Y + height1, 0), GripTypeEnum.Alignment));
                    indx++;
                }
            }
            else
            {
                base.GetGripPoints(entity, grips, curViewUnitSize, gripSize, curViewDir, bitFlags);
            }
        }
    }
}
