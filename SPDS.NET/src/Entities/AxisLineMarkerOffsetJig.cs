/*
 * Lets the user drag or type the length of a segment that starts where the current offset ends, at
 * one end of an axis polyline chosen by the marker side. The constructor places the base point at
 * the end of the offset beyond vertex 0 or vertex 1, and the end point a further Izlom beyond it,
 * both scaled by _cf. Sampler then moves only the end point along the fixed outward direction and
 * refits a read-only aligned dimension. Once dragging ends, GetOffset returns the chosen length,
 * measured from the base point.
 */
using System;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.EditorInput;
using Autodesk.AutoCAD.Geometry;
using Autodesk.AutoCAD.GraphicsInterface;
using SPDS.NET.Helpers;
using Application = Autodesk.AutoCAD.ApplicationServices.Core.Application;

namespace SPDS.NET.Entities
{
    internal class AxisLineMarkerOffsetJig : DrawJig, IDisposable
    {
        private readonly Point3d _basePoint;
        private readonly Vector3d _direction;
        private Point3d _endPoint;
        private readonly DynamicDimensionDataCollection _dimCollection = new DynamicDimensionDataCollection();
        private readonly AxisMarkerSideEnum _markerSide;

        private AxisLineClass _axis;
        private double _cf;
        
        public AxisLineMarkerOffsetJig(Polyline pline, AxisLineClass axis, AxisMarkerSideEnum markerSide,double cf)
        {
            _axis = axis;
            _markerSide = markerSide;
            _cf = cf;
            if (_axis.Anno)
            {
                double scf = SupportClass.GetOverallScale();
                // For annotative axes the factor also takes the overall scale and the axis's user
                // scale, so cf 1, overall scale 50 and user scale 2 give 100.
                _cf *= scf*_axis.UserScale;
            }
            Vector3d p0 = pline.GetPoint3dAt(0).GetAsVector();
            Vector3d p1 = pline.GetPoint3dAt(1).GetAsVector();
            // Begin measures outward past vertex 0, and any other side measures outward past
            // vertex 1.
            if (markerSide == AxisMarkerSideEnum.Begin)
            {
                _direction = (p0 - p1).GetNormal();
                _basePoint = SupportClass.ToPoint(p0 + _direction * _axis.BeginOffset * _cf);
                // The starting length is the matching Izlom value times the scale factor, e.g. offset 5, Izlom
                // 3, scale factor 2 puts the base 10 out and the end 16 out.
                _endPoint = SupportClass.ToPoint(p0 + _direction * (_axis.BeginOffset + _axis.BegIzlom) * _cf);
            }
            else
            {
                _direction = (p1 - p0).GetNormal();
                _basePoint = SupportClass.ToPoint(p1 + _direction * _axis.EndOffset * _cf);
                // With EndOffset 4, EndIzlom 2 and _cf 1.5, the base lies 6 units out from vertex
                // 1 and the end lies 9 units out.
                _endPoint = SupportClass.ToPoint(p1 + _direction * (_axis.EndOffset + _axis.EndIzlom) * _cf);
            }
            AlignedDimension dim = new AlignedDimension();
            {
                dim.DimensionStyle = pline.Database.Dimstyle;
                dim.SetDatabaseDefaults();
                dim.TransformBy(UCS);
                _dimCollection.Add(new DynamicDimensionData(dim, true, true) { Focal = false, Editable = false });
            }
        }

        public Editor Editor => Application.DocumentManager.MdiActiveDocument.Editor;

        public Matrix3d UCS => Application.DocumentManager.MdiActiveDocument.Editor.CurrentUserCoordinateSystem;

        protected override SamplerStatus Sampler(JigPrompts prompts)
        {
            // This prompt sets no input controls, so the prompt's default controls apply.
            JigPromptDistanceOptions opts = new JigPromptDistanceOptions(MainClass.lang.Axis.MarkerOffset)
            {
                BasePoint = _basePoint,
                DefaultValue = _axis.Style.EndOffset,
                UseBasePoint = true
            };
            PromptDoubleResult res = prompts.AcquireDistance(opts);

            if (res.Status == PromptStatus.Cancel || res.Status == PromptStatus.Error)
            {
                return SamplerStatus.Cancel;
            }
            // NoChange is returned when the distance matches the current length within the point
            // tolerance.
            if (Math.Abs(res.Value - _endPoint.DistanceTo(_basePoint)) < Tolerance.Global.EqualPoint)
            {
                return SamplerStatus.NoChange;
            }
            // The new end point is the base point plus the distance along the direction, so the
            // result is measured from the base and not from the vertex.
            _endPoint = SupportClass.ToPoint(_basePoint.GetAsVector() + _direction * res.Value);
            AlignedDimension dim = (AlignedDimension)_dimCollection[0].Dimension;
            dim.XLine1Point = _basePoint;
            dim.XLine1Point.TransformBy(UCS);
            dim.XLine2Point = _endPoint;
            dim.XLine2Point.TransformBy(UCS);
            // Turning the end point 18 degrees about the base sets where the dimension line sits
            // beside the segment.
            dim.DimLinePoint = _endPoint.RotateBy(Math.PI / 10, Vector3d.ZAxis, _basePoint);
            dim.DimLinePoint.TransformBy(UCS);
            return SamplerStatus.OK;
        }

        public double GetOffset()
        {
            return _endPoint.DistanceTo(_basePoint);
        }

        protected override bool WorldDraw(WorldDraw draw)
        {
            using (Line pline = new Line(_basePoint, _endPoint))
            {
                draw.Geometry.Draw(pline);
            }
            return true;
        }

        protected override DynamicDimensionDataCollection GetDynamicDimensionData(double dimScale)
        {
            return _dimCollection;
        }

        public void Dispose()
        {
            // Disposing the collection releases the aligned dimension.
            _dimCollection.Dispose();
            GC.SuppressFinalize(this);
        }
    }
}
