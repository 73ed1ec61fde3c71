/*
 * Provides a grip that turns one marker of an arc axis grid by an angle. The creator supplies the
 * GetAngle and SetAngle delegates, which read and write an angle of the axis with id _axisId, so
 * the grip itself does not fix which angle setting it edits. ViewportDraw draws a direction-shaped
 * grip oriented from the currently stored angle. OnHotGrip runs AxisLineMarkerAngleJig with a live
 * preview of the rebuilt grid, then saves the picked angle into the entity's data.
 */
using System;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.GraphicsInterface;
using Autodesk.AutoCAD.ApplicationServices;
using Autodesk.AutoCAD.Geometry;
using Autodesk.AutoCAD.EditorInput;
using SPDS.NET.Helpers;
using Autodesk.AutoCAD.Internal;
using Polyline = Autodesk.AutoCAD.DatabaseServices.Polyline;

namespace SPDS.NET.Entities
{
    internal class AxisArcGridMarkerAngleGrip : AxisLineGrip
    {
        /// <summary>
        /// Both delegates must be assigned before ViewportDraw or OnHotGrip runs, because those
        /// methods call them without a null check.
        /// </summary>
        public delegate double GetAngleAspectDelegate(AxisArcGridClass grid, int id);
        public delegate void SetAngleAspectDelegate(AxisArcGridClass grid, int id, double angle);

        private readonly Vector3d _dir;
        private readonly Point3d _bp;
        private readonly Point3d _cp;
        /// <summary>
        /// _angle is a base angle added to the value from GetAngle when drawing; _dir, _bp and _cp
        /// are only handed on to the jig.
        /// </summary>
        private readonly double _angle;
        private readonly int _axisId;
        public GetAngleAspectDelegate GetAngle;
        public SetAngleAspectDelegate SetAngle;

        public AxisArcGridMarkerAngleGrip(Polyline pline, int axisId, Point3d gripPoint, Vector3d dir, Point3d bp, Point3d cp, double angle)
            : base(pline, gripPoint, GripTypeEnum.MarkerMove)
        {
            _angle = angle;
            _axisId = axisId;
            _dir = dir;
            _bp = bp;
            _cp = cp;
        }

        public override bool ViewportDraw(ViewportDraw wd, ObjectId entid, DrawType type, Point3d? imageGripPoint, int gripSizeInPixels)
        {
            if (entid == ObjectId.Null) return false;
            if (!XDataClass.XDataRead<AxisArcGridClass>(entid, out var ag)) return false;
            // The angle is read again from the entity data on every draw, and the grip shape is
            // turned a further π/2 from it.
            var angle = _angle + GetAngle(ag, _axisId);
            using (var gripPnt = GripGeometryClass.GripMoveDirection(wd, entid, gripSizeInPixels, GripPoint, angle + Math.PI / 2))
            {
                // The same polygon is drawn twice: filled first, then unfilled in BorderColor to
                // form the outline.
                wd.SubEntityTraits.FillType = FillType.FillAlways;
                wd.Geometry.Polygon(gripPnt);
                wd.SubEntityTraits.FillType = FillType.FillNever;
                wd.SubEntityTraits.TrueColor = ConstantClass.BorderColor;
                wd.Geometry.Polygon(gripPnt);
            }

            return true;
        }

        public override ReturnValue OnHotGrip(ObjectId entid, Context contextFlags)
        {
            //берём данные из осей
            if (!XDataClass.XDataRead<AxisArcGridClass>(entid, out var grid)) return ReturnValue.NotApplicable;

            using (var jig = new AxisLineMarkerAngleJig(Polyline, _dir, _bp, _cp))
            {
                //отрисовываем оси на лету
                var cf = DatabaseHelper.GetConversionFactor();
                // Each preview frame builds a new AxisArcGridClass from grid and applies the jig
                // angle to that new object rather than to grid.
                jig.Draw = (wd, angle) =>
                {
                    var grid1 = new AxisArcGridClass(grid);
                    SetAngle(grid1, _axisId, angle);
                    using (var ag = new AxisArcGridBuilder(grid1, cf))
                    {
                        foreach (var e in ag.GetEntities(Polyline)) wd.Geometry.Draw(e);
                        return true;
                    }
                };
                var ppr = jig.Editor.Drag(jig);
                // OK, Other and None all count as acceptance. Any other status, such as a cancel,
                // falls through to return OK and writes nothing.
                if (ppr.Status == PromptStatus.OK || ppr.Status == PromptStatus.Other || ppr.Status == PromptStatus.None)
                {
                    var angle = jig.GetAngle();
                    SetAngle(grid, _axisId, angle);
                    XDataClass.XDataUpdate<AxisArcGridClass>(entid, grid);
                    Autodesk.AutoCAD.Internal.Utils.RegenEntity(entid);
                    return ReturnValue.GetNewGripPoints;
                }
            }

            return ReturnValue.OK;
        }
    }
}
