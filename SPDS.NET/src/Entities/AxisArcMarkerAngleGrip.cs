/*
 * Grip that turns a marker of an arc axis around a fixed base point. ViewportDraw paints a
 * direction symbol set across the base-to-grip line. OnHotGrip runs an angle jig whose preview
 * rebuilds the axis from a copy on each frame, and on acceptance it applies the final angle to the
 * stored XData. The Angle delegate decides which axis field takes the angle, and the creator must
 * assign it before the grip is used, because both the preview and the commit call it.
 */
using System;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.EditorInput;
using Autodesk.AutoCAD.Geometry;
using Autodesk.AutoCAD.GraphicsInterface;
using SPDS.NET.Helpers;
using MainClass = SPDS.NET.MainClass;
using GripTypeEnum = SPDS.NET.GripTypeEnum;
using Polyline = Autodesk.AutoCAD.DatabaseServices.Polyline;

namespace SPDS.NET.Entities
{
    class AxisArcMarkerAngleGrip : AxisLineGrip
    {
        private readonly Point3d _basePoint;
        private readonly Vector3d _baseDirection;

        public AngleAspectDelegate Angle;

        public delegate void AngleAspectDelegate(AxisArcClass axis, double angle);

        public AxisArcMarkerAngleGrip(Polyline pline, Point3d basePoint, Vector3d baseDirection, Point3d gripPoint)
            : base(pline, gripPoint, GripTypeEnum.MarkerMove)
        {
            _basePoint = basePoint;
            _baseDirection = baseDirection;
        }

        public override bool ViewportDraw(ViewportDraw wd, ObjectId entid, DrawType type, Point3d? imageGripPoint, int gripSizeInPixels)
        {
            if (entid == ObjectId.Null)
            {
                return false;
            }
            if (!XDataClass.XDataRead(entid, out AxisArcClass _))
            {
                return false;
            }
            // A temporary Line is built only to read the direction angle from the base to the
            // grip; adding π/2 turns the symbol across that direction.
            double angle;
            using (var ent = new Line(_basePoint, GripPoint))
            {
                angle = ent.Angle;
            }
            using (var pts = GripGeometryClass.GripMoveDirection(wd, entid, gripSizeInPixels, GripPoint, angle + Math.PI / 2))
            {
                // The same polygon is drawn twice: first filled, then unfilled in the border color
                // as an outline.
                wd.SubEntityTraits.FillType = FillType.FillAlways;
                wd.Geometry.Polygon(pts);
                wd.SubEntityTraits.FillType = FillType.FillNever;
                wd.SubEntityTraits.TrueColor = ConstantClass.BorderColor;
                wd.Geometry.Polygon(pts);
            }

            return true;
        }

        public override ReturnValue OnHotGrip(ObjectId entid, Context contextFlags)
        {
            if (!XDataClass.XDataRead(entid, out AxisArcClass axis))
            {
                return ReturnValue.Failure;
            }

            var scale = DatabaseHelper.GetConversionFactor();

            using (var jig = new AxisLineMarkerAngleJig(Polyline, _baseDirection, _basePoint, GripPoint))
            {
                jig.Draw = (wd, angle) =>
                {
                    // Each frame works on a copy, so the preview never changes the axis that is
                    // committed afterwards.
                    var newAxis = new AxisArcClass(axis);
                    Angle(newAxis, angle);

                    using (var builder = new AxisArcBuilder(newAxis, scale))
                    {
                        foreach (var ent in builder.GetEntities(Polyline))
                        {
                            wd.Geometry.Draw(ent);
                        }
                    }

                    return true;
                };

                var promptResults = jig.Editor.Drag(jig);

                // OK, Other and None all commit the last jig angle; any other status leaves the
                // XData unchanged and the grip returns to warm.
                if (promptResults.Status == PromptStatus.OK ||
                    promptResults.Status == PromptStatus.Other ||
                    promptResults.Status == PromptStatus.None)
                {
                    Angle(axis, jig.GetAngle());
                    XDataClass.XDataUpdate(entid, axis);

                    Autodesk.AutoCAD.Internal.Utils.RegenEntity(entid);
                    // GetNewGripPoints asks for fresh grip positions, since the marker has moved.
                    return ReturnValue.GetNewGripPoints;
                }
            }

            return ReturnValue.GripHotToWarm;
        }
    }
}
