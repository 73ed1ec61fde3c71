/*
 * Gives an axis line's marker a grip that changes the marker's angle by dragging. ViewportDraw
 * draws the grip as an arrow across the line from the base point to the grip point. OnHotGrip runs
 * a jig whose preview applies the candidate angle, through the Angle delegate, to a copy of the
 * axis data. Once the drag is accepted, the delegate applies the final angle to the stored data,
 * which is then saved and redrawn.
 */
using System;
using Autodesk.AutoCAD.ApplicationServices;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.EditorInput;
using Autodesk.AutoCAD.GraphicsInterface;
using Autodesk.AutoCAD.Geometry;
using Autodesk.AutoCAD.Internal;
using SPDS.NET.Helpers;
using SPDS.NET.UI.Axis;
using Color = Autodesk.AutoCAD.Colors.Color;
using Polyline = Autodesk.AutoCAD.DatabaseServices.Polyline;

namespace SPDS.NET.Entities
{
    class AxisLineMarkerAngleGrip : AxisLineGrip
    {
        /// <summary>
        /// Pivot of the angle: ViewportDraw and the jig both measure from this point to the grip
        /// point.
        /// </summary>
        private readonly Point3d _basePoint;
        private readonly Vector3d _baseDirection;
        
        /// <summary>
        /// The caller supplies this to write an angle into an axis. It must be set before OnHotGrip
        /// runs, because it is called without a null check.
        /// </summary>
        public delegate void AngleAspectDelegate(AxisLineClass axis, double angle);
        public AngleAspectDelegate Angle;
        
        public AxisLineMarkerAngleGrip(Polyline pline, Point3d basePoint, Vector3d baseDirection, Point3d gripPoint)
            : base(pline, gripPoint, GripTypeEnum.MarkerMove)
        {
            _basePoint = basePoint;
            _baseDirection = baseDirection;
        }

        public override bool ViewportDraw(ViewportDraw wd, ObjectId entid, GripData.DrawType type, Point3d? imageGripPoint, int gripSizeInPixels)
        {
            if (entid == ObjectId.Null)
                return false;

            if (!XDataClass.XDataRead<AxisLineClass>(entid, out var axis))
                return false;

            double angle;
            using (var line = new Line(_basePoint, GripPoint))
                angle = line.Angle;

            // The arrow is turned a quarter turn from the base-to-grip direction. With the base at
            // (0,0) and the grip at (10,0), the angle is 0 and the arrow points along π/2.
            using (var collection = GripGeometryClass.GripMoveDirection(wd, entid, gripSizeInPixels, GripPoint, angle + Math.PI / 2))
            {
                // The polygon is drawn twice: first filled, then as an outline in the border
                // color.
                wd.SubEntityTraits.FillType = FillType.FillAlways;
                wd.Geometry.Polygon(collection);
                wd.SubEntityTraits.FillType = FillType.FillNever;
                wd.SubEntityTraits.TrueColor = ConstantClass.BorderColor;
                wd.Geometry.Polygon(collection);
            }
            
            return true;
        }

        public override GripData.ReturnValue OnHotGrip(ObjectId entid, GripData.Context contextFlags)
        {
            if (!XDataClass.XDataRead<AxisLineClass>(entid, out var axis))
                return GripData.ReturnValue.Failure;

            // Read once before the drag, so every preview frame reuses the same factor.
            var cf = DatabaseHelper.GetConversionFactor();
            using (var jig = new AxisLineMarkerAngleJig(Polyline, _baseDirection, _basePoint, GripPoint))
            {
                jig.Draw = (wd, angle) =>
                {
                    // The preview edits a copy, so a cancelled drag leaves the stored axis data
                    // untouched.
                    var clone = new AxisLineClass(axis);
                    Angle(clone, angle);
                    using (var builder = new AxisLineBuilder(clone, cf))
                        foreach (var entity in builder.GetEntities(Polyline))
                            wd.Geometry.Draw(entity);
                    return true;
                };

                var res = jig.Editor.Drag(jig);
                // None and Other are accepted as well as OK, so those results also commit the
                // angle.
                if (res.Status == PromptStatus.OK || res.Status == PromptStatus.None || res.Status == PromptStatus.Other)
                {
                    Angle(axis, jig.GetAngle());
                    XDataClass.XDataUpdate(entid, axis);
                    Utils.RegenEntity(entid);
                    // Asks AutoCAD to rebuild the grips at the marker's new position.
                    return GripData.ReturnValue.GetNewGripPoints;
                }
            }
            
            return GripData.ReturnValue.GripHotToWarm;
        }
    }
}
