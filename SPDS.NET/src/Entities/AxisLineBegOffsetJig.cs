/*
 * Lets the user drag or type the length of the extension past the first vertex of an axis
 * polyline. While dragging it shows a rubber-band line and a read-only aligned dimension. The
 * constructor fixes the base point and the outward direction from the first two vertices, and it
 * seeds the end point from the axis's BeginOffset. Each Sampler call moves only the end point
 * along that fixed direction and refits the dimension, and WorldDraw and GetDynamicDimensionData
 * render that state. After the drag, GetOffset reports the chosen length and Dispose releases the
 * dimension collection.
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
    internal sealed class AxisLineBegOffsetJig : DrawJig, IDisposable
    {
        private readonly Point3d _basePoint;
        private readonly Vector3d _direction;
        private Point3d _endPoint;
        private readonly DynamicDimensionDataCollection _dimCollection = new DynamicDimensionDataCollection();

        private AxisLineClass _axis;
        private double _cf;
        
        public AxisLineBegOffsetJig(Polyline pline, AxisLineClass axis, double cf)
        {
            _axis = axis;
            _cf = cf*_axis.UserScale;
            if (_axis.Anno)
            {
                _cf *= SupportClass.GetOverallScale();
            }
            Vector3d p0 = pline.GetPoint3dAt(0).GetAsVector();
            Vector3d p1 = pline.GetPoint3dAt(1).GetAsVector();
            // Subtracting vertex 1 from vertex 0 makes the direction run outward past the start,
            // so vertices (0,0) and (10,0) give (-1,0).
            _direction = (p0 - p1).GetNormal();
            _basePoint = pline.GetPoint3dAt(0);
            // With BeginOffset 5 and cf 2, the first frame draws the end point at (-10,0), which
            // is 10 units beyond vertex 0.
            _endPoint = SupportClass.ToPoint(p0 + _direction * _axis.BeginOffset*cf);
            AlignedDimension dim = new AlignedDimension();
            {
                dim.DimensionStyle = pline.Database.Dimstyle;
                dim.SetDatabaseDefaults();
                dim.TransformBy(UCS);
                // With Focal and Editable set to false, the dimension is for display only and does
                // not become an input field during the drag.
                _dimCollection.Add(new DynamicDimensionData(dim, true, true) { Focal = false, Editable = false });
            }
        }

        public Editor Editor => Application.DocumentManager.MdiActiveDocument.Editor;

        public Matrix3d UCS => Application.DocumentManager.MdiActiveDocument.Editor.CurrentUserCoordinateSystem;

        
        protected override SamplerStatus Sampler(JigPrompts prompts)
        {
            JigPromptDistanceOptions opts = new JigPromptDistanceOptions(MainClass.lang.Axis.OffsetLen)
            {
                BasePoint = _basePoint,
                UseBasePoint = true,
                DefaultValue = _axis.Style.BegOffset,
                UserInputControls = UserInputControls.NullResponseAccepted |
                                    UserInputControls.NoNegativeResponseAccepted |
                                    UserInputControls.Accept3dCoordinates |
                                    UserInputControls.AcceptOtherInputString
            };
            PromptDoubleResult res = prompts.AcquireDistance(opts);

            if (res.Status == PromptStatus.Cancel || res.Status == PromptStatus.Error)
            {
                return SamplerStatus.Cancel;
            }
            // If the distance matches the current length within the point tolerance, the method
            // returns NoChange and the frame is not redrawn.
            if (Math.Abs(res.Value - _endPoint.DistanceTo(_basePoint)) < Tolerance.Global.EqualPoint)
            {
                return SamplerStatus.NoChange;
            }
            // Only the distance is used, so the end point stays on the axis line wherever the
            // cursor sits to either side.
            _endPoint = SupportClass.ToPoint(_basePoint.GetAsVector() + _direction * res.Value);
            AlignedDimension dim = (AlignedDimension) _dimCollection[0].Dimension;
            dim.XLine1Point = _basePoint;
            dim.XLine1Point.TransformBy(UCS);
            dim.XLine2Point = _endPoint;
            dim.XLine2Point.TransformBy(UCS);
            // Turning the end point by a tenth of pi (18 degrees) about the base places the
            // dimension line beside the axis instead of on top of it.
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
            _dimCollection.Dispose();
            GC.SuppressFinalize(this);
        }
    }
}
