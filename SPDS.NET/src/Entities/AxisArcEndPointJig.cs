/*
 * Lets the user fix the end of an axis arc by sweeping around a known center from a known start
 * point. An editable angular dynamic dimension is shown as well. The constructor builds that
 * dimension with both extension lines at the start point, that is, a zero angle. Each cursor
 * sample calls Update, which turns the cursor into a sweep angle and places the end on the circle
 * through the start point. Update also writes the start, bulge and end into the caller's polyline
 * and moves the dimension to match. Typing a value into the dimension locks the angle, so later
 * cursor moves no longer change it. Dispose releases the dimension and its collection.
 */
using System;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.EditorInput;
using Autodesk.AutoCAD.Geometry;
using SPDS.NET.Helpers;
using AcApp = Autodesk.AutoCAD.ApplicationServices.Core.Application;

namespace SPDS.NET.Entities
{
    internal class AxisArcEndPointJig : DrawJig, IDisposable
    {
        private readonly Point3d _centerPoint;
        private readonly Point3d _startPoint;
        private readonly AxisArcClass _axis;
        private readonly Polyline _pline;
        private readonly double _cf;

        private Point3d _pnt;
        private ObjectId _dashedId;
        private bool _angleLocked;
        private double _angle;

        public Editor Editor
        {
            get { return AcApp.DocumentManager.MdiActiveDocument.Editor; }
        }

        private Matrix3d UCS
        {
            get { return Editor.CurrentUserCoordinateSystem; }
        }

        /// <summary>
        /// True once an angle has been typed into the dynamic dimension.
        /// </summary>
        public bool Done { get { return _angleLocked; } }

        private readonly Autodesk.AutoCAD.DatabaseServices.DynamicDimensionDataCollection _dimCollection = new Autodesk.AutoCAD.DatabaseServices.DynamicDimensionDataCollection();

        public AxisArcEndPointJig(Polyline pline, AxisArcClass axis, Point3d centerPoint, Point3d startPoint, double cf)
        {
            _dashedId = SupportClass.GetLineTypeId("DASHED");
            _centerPoint = centerPoint;
            _startPoint = startPoint;
            _axis = axis;
            _pline = pline;
            _cf = cf;
            // The point starts at the center, so a first sample at the center counts as unchanged.
            _pnt = centerPoint;
            var dim = new Point3AngularDimension
            {
                CenterPoint = _centerPoint,
                XLine1Point = _startPoint,
                XLine2Point = _startPoint,
                DynamicDimension = true
            };
            {
                // The polyline's database dimension style is used only when the polyline belongs
                // to a database.
                if (pline.Database != null) dim.DimensionStyle = pline.Database.Dimstyle;
                dim.SetDatabaseDefaults();
                // The dimension is built in WCS points and then moved into the current UCS.
                dim.TransformBy(UCS);
                _dimCollection.Add(new Autodesk.AutoCAD.DatabaseServices.DynamicDimensionData(dim, true, true));
                // The single dimension takes input focus and accepts typed values, which arrive in
                // OnDimensionValueChanged.
                _dimCollection[0].Focal = true;
                _dimCollection[0].Editable = true;
            }
        }

        public Point3d Point
        {
            get { return _pnt; }
        }

        // ReSharper disable once RedundantOverridenMember
        protected override SamplerStatus Sampler(JigPrompts prompts)
        {
            var jppo = new JigPromptPointOptions(MainClass.lang.Axis.PickPoint2)
            {
                BasePoint = _centerPoint,
                UseBasePoint = true,
                UserInputControls = (UserInputControls.NullResponseAccepted |
                    UserInputControls.Accept3dCoordinates)
            };
            PromptPointResult ppr = prompts.AcquirePoint(jppo);

            // Only Cancel and Error end the jig. Other statuses, such as an empty Enter allowed by
            // NullResponseAccepted, return OK without an update.
            if (ppr.Status == PromptStatus.Cancel || ppr.Status == PromptStatus.Error)
            {
                return SamplerStatus.Cancel;
            }

            if (ppr.Status == PromptStatus.OK)
            {
                if (_pnt.DistanceTo(ppr.Value) < Tolerance.Global.EqualPoint)
                {
                    return SamplerStatus.NoChange;
                }

                _pnt = ppr.Value;

                Update();
            }

            return SamplerStatus.OK;
        }

        private void Update()
        {
            using (Line line1 = new Line(_centerPoint, _startPoint))
            using (Line line2 = new Line(_centerPoint, _pnt))
            {
                // The angle is the cursor's direction minus the start direction, both measured
                // from the center.
                if (!_angleLocked)
                {
                    _angle = line2.Angle - line1.Angle;
                }

                // The arc runs counterclockwise from the start direction by _angle. Example:
                // center (0,0), start (10,0) and cursor (0,5) give a 90° arc ending at (0,10). A
                // cursor at (0,-5) gives a 270° sweep, not a 90° clockwise one.
                using (Arc arc = new Arc(_centerPoint,
                  _centerPoint.DistanceTo(_startPoint), line1.Angle, line1.Angle + _angle))
                {
                    // The stored point snaps from the cursor to the arc end, so it always lies on
                    // the start point's circle.
                    _pnt = arc.EndPoint;

                    // A zero-length arc leaves the polyline as it was.
                    if (arc.Length > 0)
                    {
                        _pline.SetPointAt(0, _startPoint.Point3DTo2D());
                        _pline.SetBulgeAt(0, arc.GetBulge(false));
                        _pline.SetPointAt(1, _pnt.Point3DTo2D());
                    }
                }

                // A second arc at half the radius only supplies the dimension's arc point, placed
                // midway along the sweep.
                using (Arc arc2 = new Arc(_centerPoint,
                  _centerPoint.DistanceTo(_startPoint) / 2, line1.Angle, line1.Angle + _angle))
                {
                    Point3AngularDimension dim = (Point3AngularDimension)_dimCollection[0].Dimension;
                    dim.XLine2Point = _pnt;
                    dim.XLine2Point.TransformBy(UCS);
                    dim.ArcPoint = arc2.GetPointAtDist(arc2.Length / 2);
                }
            }
        }

        protected override bool WorldDraw(Autodesk.AutoCAD.GraphicsInterface.WorldDraw draw)
        {
            // Without geometry it returns false, unlike the path that draws.
            if (draw.Geometry == null)
            {
                return false;
            }

            using (AxisArcBuilder axisArcBuilder = new AxisArcBuilder(_axis, _cf))
            {
                try
                {
                    if (_pline.Length > 0)
                    {
                        foreach (Entity e in axisArcBuilder.GetEntities(_pline))
                        {
                            draw.Geometry.Draw(e);
                        }
                    }
                }
                catch (Exception)
                { }

                // Yellow dashed radius from the center to the snapped end point.
                if (!_dashedId.IsNull)
                {
                    draw.SubEntityTraits.Color = 2;
                    draw.SubEntityTraits.LineType = _dashedId;
                    draw.SubEntityTraits.LineTypeScale = 0.5;

                    draw.Geometry.WorldLine(_centerPoint, _pnt);
                }
            }

            return true;
        }

        /// <summary>
        /// The same collection instance is returned on every call, so typed values update this
        /// jig's own dimension.
        /// </summary>
        protected override Autodesk.AutoCAD.DatabaseServices.DynamicDimensionDataCollection GetDynamicDimensionData(double dimScale)
        {
            return _dimCollection;
        }


        /// <summary>
        /// A typed value replaces the cursor angle and locks it. Update then rebuilds the arc and
        /// end point from the typed angle.
        /// </summary>
        protected override void OnDimensionValueChanged(DynamicDimensionChangedEventArgs e)
        {
            _angle = e.Value;
            _angleLocked = true;
            Update();
        }

        /// <summary>
        /// Each dimension is disposed before its data entry, then the collection itself.
        /// </summary>
        public void Dispose()
        {
            foreach (var data in _dimCollection)
            {
                if (data.Dimension != null) data.Dimension.Dispose();
                data.Dispose();
            }

            _dimCollection.Dispose();
        }
    }
}
