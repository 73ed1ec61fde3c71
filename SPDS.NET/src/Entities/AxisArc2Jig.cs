/*
 * Drags a concentric offset of an axis arc. Each cursor sample is projected onto the radius
 * through the arc's end point. The signed distance from the end point to that projection then
 * moves both polyline vertices along their own radii. Sampler writes this geometry straight into
 * the caller's polyline. WorldDraw only renders that polyline through AxisArcBuilder, plus a
 * dashed guide from the original end point to the moved one. The bulge is never touched, so the
 * sweep angle is kept while the radius changes.
 */
using System;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.EditorInput;
using Autodesk.AutoCAD.Geometry;
using SPDS.NET.Helpers;
using AcApp = Autodesk.AutoCAD.ApplicationServices.Core.Application;

namespace SPDS.NET.Entities
{
    internal class AxisArc2Jig : DrawJig
    {
        private readonly Point3d _startPoint;
        private readonly Point3d _centerPoint;
        private readonly Point3d _endPoint;
        private readonly Polyline _pline;
        /// <summary>
        /// Conversion factor passed unchanged to every AxisArcBuilder created for the preview.
        /// </summary>
        private readonly double _cf;
        private readonly AxisArcClass _axis;
        private Point3d _pnt1;
        /// <summary>
        /// Stays null when the DASHED linetype is not found, and WorldDraw then skips the guide
        /// line.
        /// </summary>
        private ObjectId _dashedId;
        /// <summary>
        /// Signed offset: positive moves the vertices away from the center, negative moves them
        /// toward it.
        /// </summary>
        private double _len;

        public AxisArc2Jig(Polyline pline, Point3d startPoint, Point3d centerPoint, Point3d endPoint, AxisArcClass axis, double cf)
        {
            _dashedId = SupportClass.GetLineTypeId("DASHED");
            _startPoint = startPoint;
            _centerPoint = centerPoint;
            _endPoint = endPoint;
            _pline = pline;
            _axis = axis;
            _cf = cf;
        }

        // ReSharper disable once RedundantOverridenMember
        protected override SamplerStatus Sampler(JigPrompts prompts)
        {
            var jppo = new JigPromptPointOptions(MainClass.lang.Axis.PickOffset)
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
            // A sample that has not moved beyond the global point tolerance returns NoChange, so
            // no redraw is requested.
            if (_pnt1.DistanceTo(ppr.Value) < Tolerance.Global.EqualPoint)
            {
                return SamplerStatus.NoChange;
            }
            _pnt1 = ppr.Value;

            using (Line line1 = new Line(_centerPoint, _endPoint))
            using (Line line2 = new Line(_pnt1, _pnt1.Point3dIncrease(10, 0, 0)))
            {
                // line2 is a short horizontal segment at the cursor, turned about the cursor to
                // lie perpendicular to the center-to-end radius.
                line2.TransformBy(Matrix3d.Rotation(line1.Angle + Math.PI * 0.5,
                    Vector3d.ZAxis, _pnt1));

                // ExtendBoth treats both segments as infinite lines, so the result is the cursor's
                // foot on the radius line. Example: center (0,0), end (10,0), cursor (13,5) gives
                // (13,0), so _len is 3 and the radius becomes 13. A cursor at (7,2) gives (7,0),
                // which is nearer the center, so _len becomes -3.
                Point3dCollection points = line1.Intersections(line2, Intersect.ExtendBoth);

                Point3d result = points[0];
                _len = _endPoint.DistanceTo(result);

                if (_centerPoint.DistanceTo(result) < _centerPoint.DistanceTo(_endPoint))
                {
                    _len *= -1;
                }

                Vector3d vs = _centerPoint.GetVectorTo(_startPoint);
                Vector3d ve = _centerPoint.GetVectorTo(_endPoint);
                // Each vertex moves along its own unit radial vector by the same _len, which keeps
                // both ends on one new circle.
                _pline.SetPointAt(0, (_startPoint + vs.GetNormal() * _len).Point3DTo2D());
                _pline.SetPointAt(1, (_endPoint + ve.GetNormal() * _len).Point3DTo2D());
            }

            return SamplerStatus.OK;
        }

        protected override bool WorldDraw(Autodesk.AutoCAD.GraphicsInterface.WorldDraw draw)
        {
            if (draw.Geometry != null)
            {
                using (AxisArcBuilder axisArcBuilder = new AxisArcBuilder(_axis, _cf))
                {
                    if (_pline.Length > 0)
                    {
                        foreach (Entity e in axisArcBuilder.GetEntities(_pline))
                        {
                            draw.Geometry.Draw(e);
                        }
                    }

                    if (!_dashedId.IsNull)
                    {
                        draw.SubEntityTraits.Color = 2;
                        draw.SubEntityTraits.LineType = _dashedId;
                        draw.SubEntityTraits.LineTypeScale = 0.5;

                        // Yellow (color index 2) dashed line from the untouched end point to the
                        // offset end vertex, showing the offset distance.
                        draw.Geometry.WorldLine(_endPoint, _pline.GetPoint3dAt(1));
                    }
                }
            }

            return true;
        }
    }
}
