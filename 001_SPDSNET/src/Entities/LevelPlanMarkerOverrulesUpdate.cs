using Autodesk.AutoCAD.ApplicationServices;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Geometry;
using Autodesk.AutoCAD.GraphicsInterface;
using Autodesk.AutoCAD.Runtime;
using SPDS.NET.Helpers;
using Polyline = Autodesk.AutoCAD.DatabaseServices.Polyline;

namespace SPDS.NET.Entities
{
    //
    // GRIP
    //
    public class LevelPlanMarkerGripOverrule : GripOverrule
    {
        public static LevelPlanMarkerGripOverrule Instance = new LevelPlanMarkerGripOverrule();
        public override void GetGripPoints(Entity entity, GripDataCollection grips, double curViewUnitSize, int gripSize, Vector3d curViewDir, GetGripPointsFlags bitFlags)
        {
            const double distX = 1;
            const double distY = 1;

            var pline = (Polyline)entity;

            // Grips are built only for polylines with vertices and readable mark data; any other
            // polyline gets the default grips.
            if (pline.NumberOfVertices > 0 && XDataClass.XDataRead(pline, out LevelPlanMarkerClass lvlPlMark))
            {
                var textIndex = 0;

                // The remove grip is offset by three grip sizes in view units, so it keeps a fixed
                // distance on screen at any zoom.
                var factor = 3 * gripSize * curViewUnitSize;

                using (LevelPlanMarkerBuilder builder = new LevelPlanMarkerBuilder(lvlPlMark, DatabaseHelper.GetConversionFactor()))
                {
                    var ents = builder.GetEntities(pline);

                    // The builder always puts the text first.
                    var textField = (DBText)ents[textIndex];
                    var maxPoint = textField.GeometricExtents.MaxPoint;
                    var minPoint = textField.GeometricExtents.MinPoint;
                    var fieldHeight = System.Math.Abs(minPoint.Y - maxPoint.Y);

                    // Index -1 marks the move grip for the whole mark; node grips carry their node
                    // index.
                    grips.Add(new LevelPlanMarkerMoveGrip(textField.Position, 0, GripTypeEnum.MainStart, -1));
                    // The edit grip sits at the right end of the text, found from the text width.
                    grips.Add(new LevelPlanMarkEditGrip(SupportClass.Point3dIncrease(textField.Position, System.Math.Abs(minPoint.X - maxPoint.X), 0, 0)));
                    textIndex++;

                    if (lvlPlMark.BorderType == BorderTypeEnum.Bottom || lvlPlMark.BorderType == BorderTypeEnum.Frame) 
                        textIndex++;

                    // The add grip sits one drawing unit left of the text and one unit above its
                    // top.
                    grips.Add(new LevelPlanMarkerAddGrip(new Point3d(textField.Position.X - distX, textField.Position.Y + fieldHeight + distY, textField.Position.Z), GripTypeEnum.Add));

                    for (int i = 0; i < lvlPlMark.Nodes.Count; i++)
                    {
                        var v = pline.GetPoint2dAt(0) + lvlPlMark.Nodes[i];
                        grips.Add(new LevelPlanMarkerMoveGrip((pline.GetPoint2dAt(0) + lvlPlMark.Nodes[i]).Point2DTo3D(), 0, GripTypeEnum.MainMid, i));
                        grips.Add(new LevelPlanMarkerRemoveGrip(i, new Point3d(v.X  + factor, v.Y  - factor,0), GripTypeEnum.MainMid));

                        textIndex++;
                    }
                    
                }
                return;
            }

            base.GetGripPoints(entity, grips, curViewUnitSize, gripSize, curViewDir, bitFlags);
        }
    }


    public class LevelPlanMarkerGrip : GripData
    {
        public LevelPlanMarkerGrip(Point3d point, GripTypeEnum type = GripTypeEnum.None)
        {
            this.GripPoint = point;
            this.PointType = type;
        }
        public GripTypeEnum PointType { get; set; }
    }
}
