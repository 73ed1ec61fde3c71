/*
 * A grip that flips the side of a weld joint when clicked, rewriting the joint's extended data and
 * regenerating the entity. It draws itself as two polygons from GripMirror, each filled and then
 * outlined in the border colour.
 */
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.GraphicsInterface;
using Autodesk.AutoCAD.Geometry;
using Autodesk.AutoCAD.Internal;

namespace SPDS.NET.Entities
{
    public class WeldJointMirrorGrip : WeldJointGrip
    {
        private double angle;

        public WeldJointMirrorGrip(Point3d point, double angle, GripTypeEnum type = GripTypeEnum.None) : base(point, type)
        {
            this.angle = angle;
        }

        public override ReturnValue OnHotGrip(ObjectId entid, Context contextFlags)
        {
            // A null id or a failed read skips the flip, but the grip is still reported as
            // handled.
            if(entid.IsNull==false)
                if (XDataClass.XDataRead(entid, out WeldJointClass joint))
                {
                    // Left becomes Rigth, and any other value becomes Left.
                    joint.Side = joint.Side == OrientationSideEnum.Left ? OrientationSideEnum.Rigth : OrientationSideEnum.Left;
                    // The flipped side is written back before the regeneration, so the redraw uses
                    // the new value.
                    XDataClass.XDataUpdate(entid, joint);
                    Utils.RegenEntity(entid);
                }
            return ReturnValue.GripHotOK;
        }

        public override bool ViewportDraw(ViewportDraw wd, ObjectId entid, DrawType type, Point3d? imageGripPoint, int gripSizeInPixels)
        {
            GripGeometryClass.GripMirror(wd, entid, gripSizeInPixels, GripPoint, out Point3dCollection left, out Point3dCollection right, 0d);
            // Each shape is drawn twice: first filled in the current colour, then as an outline in
            // the border colour.
            wd.SubEntityTraits.FillType = FillType.FillAlways;
            wd.Geometry.Polygon(left);
            wd.Geometry.Polygon(right);
            wd.SubEntityTraits.FillType = FillType.FillNever;
            wd.SubEntityTraits.TrueColor = ConstantClass.BorderColor;
            wd.Geometry.Polygon(left);
            wd.Geometry.Polygon(right);
            // The point collections returned by GripMirror are disposed here, after both passes.
            left?.Dispose();
            right?.Dispose();
            return true;
        }
    }
}
