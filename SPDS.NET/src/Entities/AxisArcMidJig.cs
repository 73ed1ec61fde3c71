/*
 * Drags a concentric offset of an axis arc using the grip at the middle of its length. The cursor
 * is projected onto the radius through that middle point. The signed distance from the middle
 * point moves both end vertices along their own radii by that amount. Sampler writes the new
 * vertices into the caller's polyline, and WorldDraw renders it through AxisArcBuilder. WorldDraw
 * also draws dashed rays from the center through the original start and end to mark the arc's
 * sector. The bulge is not changed, so the sweep angle stays fixed.
 */
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.EditorInput;
using Autodesk.AutoCAD.Geometry;
using System;
using SPDS.NET.Helpers;
using AcApp = Autodesk.AutoCAD.ApplicationServices.Core.Application;

namespace SPDS.NET.Entities
{
    internal class AxisArcMidJig : DrawJig
    {
        private readonly Point3d _startPoint;
        private readonly Point3d _centerPoint;
        private readonly Point3d _endPoint;
        /// <summary>
        /// Point halfway along the polyline's length at construction; it is the radial reference
        /// for the offset.
        /// </summary>
        private readonly Point3d _gripPoint;
        private readonly Polyline _pline;
        private readonly double _cf;
        private readonly AxisArcClass _axis;
        private Point3d _pnt1;
        private ObjectId _dashedId;
        private double _len;

        public AxisArcMidJig(Polyline pline, Point3d centerPoint, AxisArcClass axis, double cf)
        {
            _dashedId = SupportClass.GetLineTypeId("DASHED");
            // Halfway by length on a single arc segment is the arc's midpoint, so the
            // center-to-grip line bisects the sweep.
            _gripPoint = pline.GetPointAtDist(pline.Length / 2);
            _startPoint = pline.StartPoint;
            _centerPoint = centerPoint;
            _endPoint = pline.EndPoint;
            _pline = pline;
            _axis = axis;
            _cf = cf;
        }

        // ReSharper disable once RedundantOverridenMember
        protected override SamplerStatus Sampler(JigPrompts prompts)
        {
            // The prompt's base point is the end point, not the middle grip.
            var jppo = new JigPromptPointOptions(MainClass.lang.Axis.PickPoint)
            {
                BasePoint = _endPoint,
                UseBasePoint = true,
                UserInputControls = (UserInputControls.GovernedByOrthoMode |
                    UserInputControls.NullResponseAccepted |
                    UserInputControls.GovernedByUCSDetect |
                    UserInputControls.UseBasePointElevation)
            };
            PromptPointResult ppr = prompts.AcquirePoint(jppo);
            if (ppr.Status != PromptStatus.OK) return SamplerStatus.Cancel;
            if (_pnt1.DistanceTo(ppr.Value) < Tolerance.Global.EqualPoint)
            {
                return SamplerStatus.NoChange;
            }
            _pnt1 = ppr.Value;

            // line2 is turned to be perpendicular to the center-to-grip radius at the cursor.
            // Their extended intersection is the cursor's foot on that radius.
            using (Line line1 = new Line(_centerPoint, _gripPoint))
            using (Line line2 = new Line(_pnt1, _pnt1.Point3dIncrease(10, 0, 0)))
            {
                line2.TransformBy(Matrix3d.Rotation(line1.Angle + Math.PI * 0.5,
                    Vector3d.ZAxis, _pnt1));
                using (Point3dCollection points = line1.Intersections(line2, Intersect.ExtendBoth))
                {
                    Point3d result = points[0];
                    _len = _gripPoint.DistanceTo(result);

                    // A foot nearer the center than the grip makes the offset negative, pulling
                    // both vertices inward. Example: center (0,0), start (10,0), end (0,10) and a
                    // cursor at (9,9) put the foot about 12.73 from the center. _len is then about
                    // 2.73, and the ends move to about (12.73,0) and (0,12.73).
                    if (_centerPoint.DistanceTo(result) < _centerPoint.DistanceTo(_gripPoint))
                    {
                        _len *= -1;
                    }

                    Vector3d vs = _centerPoint.GetVectorTo(_startPoint);
                    Vector3d ve = _centerPoint.GetVectorTo(_endPoint);
                    // Offsets are applied to the start and end captured at construction, so each
                    // sample replaces the previous result.
                    _pline.SetPointAt(0, (_startPoint + vs.GetNormal() * _len).Point3DTo2D());
                    _pline.SetPointAt(1, (_endPoint + ve.GetNormal() * _len).Point3DTo2D());
                }
            }

            return SamplerStatus.OK;
        }

        protected override bool WorldDraw(Autodesk.AutoCAD.GraphicsInterface.WorldDraw draw)
        {
            if (draw.Geometry != null)
            {
                using (AxisArcBuilder axisArcBuilder = new AxisArcBuilder(_axis, _cf))
                {
                    try
                    {
                        foreach (Entity e in axisArcBuilder.GetEntities(_pline))
                        {
                            draw.Geometry.Draw(e);
                        }
                    }
                    catch
                    { }

                    if (!_dashedId.IsNull)
                    {
                        draw.SubEntityTraits.Color = 2;
                        draw.SubEntityTraits.LineType = _dashedId;
                        draw.SubEntityTraits.LineTypeScale = 0.5;

                        // Rays from the center through the original end and start points show the
                        // sector's edges.
                        draw.Geometry.Ray(_centerPoint, _endPoint);
                        draw.Geometry.Ray(_centerPoint, _startPoint);
                    }
                }
            }

            return true;
        }
    }
}
