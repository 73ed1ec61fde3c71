/*
 * Runs an interactive jig for picking the start point of an arc axis around a fixed centre,
 * previewing a dashed line from the centre to the cursor. Two dynamic dimensions track the point:
 * an angle at index 0 and a length at index 1. Typing a value into either one, or setting Angle or
 * Radius, locks that value, so later cursor moves change only the other. After every sample or
 * edit, UpdatePoint rebuilds the point in polar form from angle and length and repositions both
 * dimensions. Done reports when both values are locked, and Dispose releases the dimension data.
 */
using System;
using Autodesk.AutoCAD.ApplicationServices;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.EditorInput;
using Autodesk.AutoCAD.Geometry;
using Autodesk.AutoCAD.GraphicsInterface;

namespace SPDS.NET.Entities
{
    sealed class AxisArcStartPointJig : DrawJig, IDisposable
    {
        private readonly Point3d _centerPoint;
        private Point3d _pnt;
        readonly ObjectId _dashedId;

        public Editor Editor { get { return Application.DocumentManager.MdiActiveDocument.Editor; } }
        private Matrix3d UCS { get { return Editor.CurrentUserCoordinateSystem; } }
        private readonly DynamicDimensionDataCollection _dimCollection = new DynamicDimensionDataCollection();


        public AxisArcStartPointJig(Point3d centerPoint)
        {
            // If the DASHED linetype is absent, the id is null and WorldDraw keeps the current
            // linetype.
            _dashedId = SupportClass.GetLineTypeId("DASHED");
            _centerPoint = centerPoint;
            _pnt = centerPoint;


            {
                Point3AngularDimension dim =
                new Point3AngularDimension
                {
                    DynamicDimension = true,
                    CenterPoint = _centerPoint,
                    XLine1Point = SupportClass.Point3dIncrease(_centerPoint, 100, 0, 0),
                    XLine2Point = _pnt
                };
                dim.SetDatabaseDefaults();
                dim.TransformBy(UCS);
                // The order of the two Add calls makes index 0 the angle and index 1 the length,
                // which OnDimensionValueChanged and UpdatePoint rely on.
                _dimCollection.Add(new DynamicDimensionData(dim, true, true));
                _dimCollection[0].Editable = true;
            }

            {
                AlignedDimension dim = new AlignedDimension
                {
                    DynamicDimension = true,
                    XLine1Point = _centerPoint,
                    XLine2Point = SupportClass.Point3dIncrease(_centerPoint, 100, 0, 0)
                };
                dim.SetDatabaseDefaults();
                dim.TransformBy(UCS);
                _dimCollection.Add(new DynamicDimensionData(dim, true, true));
                _dimCollection[1].Editable = true;
            }
        }

        public Point3d Point
        {
            get { return _pnt; }
        }

        public double Angle
        {
            get { return _angle; }
            // Setting a value also locks it, so later cursor moves stop changing it, and moves the
            // point as a pick would.
            set
            {
                _angle = value;
                _angleLocked = true;
                UpdatePoint();
            }
        }

        public double Radius
        {
            get { return _length; }
            set
            {
                _length = value;
                _lengthLocked = true;
                UpdatePoint();
            }
        }

        public bool Done
        {
            get { return _angleLocked && _lengthLocked; }
        }

        /// <summary>
        /// Keyword input falls through to OK without moving the point, and Error or Cancel ends the
        /// jig. A pick within tolerance of the current point reports NoChange, so nothing is
        /// updated.
        /// </summary>
        protected override SamplerStatus Sampler(JigPrompts prompts)
        {
            JigPromptPointOptions jtmp = new JigPromptPointOptions(MainClass.lang.Axis.PickStartPoint)
            {
                UserInputControls = UserInputControls.GovernedByOrthoMode
            };
            jtmp.Keywords.Add(MainClass.lang.Common.Radius);
            jtmp.Keywords.Add(MainClass.lang.Common.Angle);
            
            PromptPointResult pr = prompts.AcquirePoint(jtmp);
            if (pr.Status == PromptStatus.Error || pr.Status == PromptStatus.Cancel)
                return SamplerStatus.Cancel;
            if (pr.Status == PromptStatus.OK)
            {
                if (_pnt.DistanceTo(pr.Value) < Tolerance.Global.EqualPoint)
                    return SamplerStatus.NoChange;
                _pnt = pr.Value;
                UpdatePoint();
            }
            return SamplerStatus.OK;
        }

        /// <summary>
        /// Unlocked values are taken from the point's offset from the centre on the world XY plane,
        /// and the point is then rebuilt from angle and length, so a locked value overrides the
        /// cursor. Example: with the centre at the origin, the angle locked at a quarter turn and
        /// the cursor at (3,4), the length becomes 5 and the point becomes (0,5).
        /// </summary>
        void UpdatePoint()
        {
            using (Plane plane = new Plane(Point3d.Origin, Vector3d.XAxis,Vector3d.YAxis))
            {
                if (!_angleLocked)
                    _angle = (_pnt-_centerPoint).AngleOnPlane(plane);
                if (!_lengthLocked)
                    _length = (_pnt - _centerPoint).Length;
                _pnt = _centerPoint + _length * Vector3d.XAxis.RotateBy(_angle, Vector3d.ZAxis);
            }

            Point3AngularDimension ad = (Point3AngularDimension)_dimCollection[0].Dimension;
            ad.XLine2Point = _pnt;
            Point3d cpr = ad.XLine2Point;
            cpr.TransformBy(UCS);
            // The angular dimension's arc point is placed halfway between the point and the
            // reference point.
            ad.ArcPoint = (cpr + ad.XLine1Point.GetAsVector()).MultiplyBy(0.5);
            cpr = ad.ArcPoint;
            cpr.TransformBy(UCS);

            AlignedDimension a = (AlignedDimension)_dimCollection[1].Dimension;
            a.XLine2Point = _pnt;
            cpr = a.XLine2Point;
            cpr.TransformBy(UCS);
            // The aligned dimension line passes through the point rotated 0.1π (18 degrees) about
            // the centre, so it stands off the dashed radius line.
            a.DimLinePoint = _pnt.RotateBy(0.1*Math.PI, Vector3d.ZAxis, _centerPoint);
            cpr = a.DimLinePoint;
            cpr.TransformBy(UCS);
        }

        protected override bool WorldDraw(WorldDraw draw)
        {
            if (draw.Geometry == null)
                return false;
            // The preview line uses colour index 2 and half the linetype scale, which spaces the
            // dashes more finely.
            draw.SubEntityTraits.Color = 2;
            draw.SubEntityTraits.LineTypeScale = 0.5;
            if (!_dashedId.IsNull)
                draw.SubEntityTraits.LineType = _dashedId;
            draw.Geometry.WorldLine(_centerPoint, _pnt);
            return true;
        }

        protected override DynamicDimensionDataCollection GetDynamicDimensionData(double dimScale)
        {
            return _dimCollection;
        }

        double _angle;
        bool _angleLocked;
        double _length = 0;
        bool _lengthLocked=false;

        /// <summary>
        /// A value typed into a dynamic dimension replaces and locks the quantity matching its
        /// index, and then the point and both dimensions are rebuilt.
        /// </summary>
        protected override void OnDimensionValueChanged(DynamicDimensionChangedEventArgs e)
        {
            switch (e.Index)
            {
                case 0:
                    _angle = e.Value;
                    _angleLocked = true;
                    break;
                case 1:
                    _length = e.Value;
                    _lengthLocked = true;
                    break;
            }
            UpdatePoint();
        }

        public void Dispose()
        {
            // Each dimension data is disposed before the collection that holds it.
            foreach (DynamicDimensionData dim in _dimCollection)
                dim.Dispose();
            _dimCollection.Dispose();
        }
    }
}
