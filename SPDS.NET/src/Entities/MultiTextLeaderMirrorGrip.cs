/*
 * Draws a mirror grip for a multi-text leader. As soon as the grip is made hot, it changes the
 * leader's orientation side without showing any menu. OnHotGrip reads the leader's XData and
 * passes the entity id and a computed side to a MultiTextLeaderBuilder. It then regenerates the
 * entity and asks AutoCAD for fresh grip points.
 */
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Geometry;
using Autodesk.AutoCAD.GraphicsInterface;
using Autodesk.AutoCAD.Internal;
using SPDS.NET.Helpers;

namespace SPDS.NET.Entities
{
    public class MultiTextLeaderMirrorGrip: MultiTextLeaderGrip
    {
        public MultiTextLeaderMirrorGrip(Point3d point, GripTypeEnum type = GripTypeEnum.None) : base(point, type)
        {
            
        }

        public override bool ViewportDraw(ViewportDraw wd, ObjectId entid, GripData.DrawType type,
            Point3d? imageGripPoint, int gripSizeInPixels)
        {
            GripGeometryClass.GripMirror(wd, entid, gripSizeInPixels, GripPoint, out var points, out var pointsBorder);
            wd.SubEntityTraits.FillType = FillType.FillAlways;
            wd.Geometry.Polygon(points);
            wd.Geometry.Polygon(pointsBorder);

            wd.SubEntityTraits.FillType = FillType.FillNever;
            wd.SubEntityTraits.TrueColor = ConstantClass.BorderColor;
            wd.Geometry.Polygon(points);
            wd.Geometry.Polygon(pointsBorder);
            
            points?.Dispose();
            pointsBorder?.Dispose();
            
            return true;
        }

        public override GripData.ReturnValue OnHotGrip(ObjectId entid, GripData.Context contextFlags)
        {
            if (!entid.IsNull)
            {
                if (XDataClass.XDataRead(entid, out MultiTextLeaderClass leaderProperties))
                {
                    // Left becomes 0 and every other orientation becomes 1. The integer is cast to
                    // OrientationSideEnum on the next call, so the outcome depends on the enum's
                    // underlying values.
                    var orientation =
                        leaderProperties.Orientation == OrientationSideEnum.Left ? 0 : 1;
                    // The builder is disposed as soon as ChangeOrientationSide returns, before the
                    // entity is regenerated.
                    using (MultiTextLeaderBuilder builder = new MultiTextLeaderBuilder(leaderProperties, DatabaseHelper.GetConversionFactor()))
                    {
                        builder.ChangeOrientationSide(entid, (OrientationSideEnum)orientation);
                    }
                    Utils.RegenEntity(entid);
                }
            }

            // GetNewGripPoints makes AutoCAD query the grip positions again. This value is
            // returned even when the id is null or the XData cannot be read.
            return GripData.ReturnValue.GetNewGripPoints;
        }
        
    }
}
