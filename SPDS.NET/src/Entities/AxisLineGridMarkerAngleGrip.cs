/*
 * Grip on the begin or end marker of one grid axis that sets that marker's IzlomBegAngle or
 * IzlomEndAngle. The axis is found by its Id in the GridAlph or GridDigt list of the grid data
 * stored on the entity; the list depends on the axis type. When drawn, the grip arrow points along
 * the grip's base angle plus the marker's stored angle. On a hot grip it works out two points
 * beyond the chosen end of the axis and runs AxisLineMarkerAngleJig around them. The preview works
 * on a copy of the grid data, and only a finished drag writes the new angle into the stored data
 * and regenerates the entity.
 */
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.EditorInput;
using Autodesk.AutoCAD.GraphicsInterface;
using Autodesk.AutoCAD.Geometry;
using Autodesk.AutoCAD.Internal;
using System.Linq;
using Polyline = Autodesk.AutoCAD.DatabaseServices.Polyline;

namespace SPDS.NET.Entities
{
    internal class AxisLineGridMarkerAngleGrip : AxisLineGrip
    {
        public AxisMarkerSideEnum MarkerSide { get; }
        private readonly double _angle;
        private readonly int _axisId;
        private readonly AxisGridTypeEnum _axisType;

        public AxisLineGridMarkerAngleGrip(Polyline pline, int axisId, AxisGridTypeEnum axisType, AxisMarkerSideEnum markerSide, Point3d point, double angle) :
            base(pline, point, GripTypeEnum.MarkerMove)
        {
            MarkerSide = markerSide;
            _angle = angle;
            _axisId = axisId;
            _axisType = axisType;
        }

        public override bool ViewportDraw(ViewportDraw wd, ObjectId entid, DrawType type, Point3d? imageGripPoint, int gripSizeInPixels)
        {
            if (entid == ObjectId.Null) return false;
            // Grid data is read again on every draw, so the arrow follows the angle that is stored
            // now.
            if (!XDataClass.XDataRead<AxisLineGridClass>(entid, out var grid)) return false;
            var line = _axisType == AxisGridTypeEnum.Alphabetical
                ? grid.GridAlph.FirstOrDefault(i => i.Id == _axisId)
                : grid.GridDigt.FirstOrDefault(i => i.Id == _axisId);
            // If no axis has this Id in the chosen list, the grip is not drawn.
            if (line == null) return false;
            // Begin markers add IzlomBegAngle and end markers add IzlomEndAngle to the grip's own
            // angle.
            var totalAngle = _angle + (MarkerSide == AxisMarkerSideEnum.Begin ? line.IzlomBegAngle : line.IzlomEndAngle);
            // Adds π/2 radians, so the direction arrow is turned a quarter turn from the total
            // angle.
            using (var grip = GripGeometryClass.GripMoveDirection(wd, entid, gripSizeInPixels, GripPoint, totalAngle + 1.5707963267948966))
            {
                wd.SubEntityTraits.FillType = FillType.FillAlways;
                wd.Geometry.Polygon(grip);
                wd.SubEntityTraits.FillType = FillType.FillNever;
                wd.SubEntityTraits.TrueColor = ConstantClass.BorderColor;
                wd.Geometry.Polygon(grip);
            }
            return true;
        }

        public override ReturnValue OnHotGrip(ObjectId entid, Context contextFlags)
        {
            if (!XDataClass.XDataRead<AxisLineGridClass>(entid, out var grid)) return ReturnValue.Failure;
            var gridLine = _axisType == AxisGridTypeEnum.Alphabetical
                ? grid.GridAlph.FirstOrDefault(i => i.Id == _axisId)
                : grid.GridDigt.FirstOrDefault(i => i.Id == _axisId);
            if (gridLine == null) return ReturnValue.Failure;
            // Extra distance taken up by dimension rows, used only on the End side. It adds one
            // offset if chain or total dimensions are on, and one more step if both are on. For
            // example, offset 10 and step 8 with both on give 18. Begin markers always use 0.
            var step = 0.0;
            if (MarkerSide == AxisMarkerSideEnum.End)
            {
                if (_axisType == AxisGridTypeEnum.Alphabetical)
                {
                    if (grid.DimChainAlph || grid.DimTotalAlph) step += grid.DimOffsetAlph;
                    if (grid.DimChainAlph && grid.DimTotalAlph) step += grid.DimStepAlph;
                }
                else
                {
                    if (grid.DimChainDigt || grid.DimTotalDigt) step += grid.DimOffsetDigt;
                    if (grid.DimChainDigt && grid.DimTotalDigt) step += grid.DimStepDigt;
                }
            }
            var cf = Helpers.DatabaseHelper.GetConversionFactor();
            using (var axisBuilder = new AxisLineGridBuilder(grid, cf))
            {
                // Runs before gridLine's StartPoint and EndPoint are read below.
                axisBuilder.UpdateCoords(Polyline);
                using (var line = new Polyline(2))
                {
                    line.AddVertexAt(0, gridLine.StartPoint.Point3DTo2D(), 0, 0, 0);
                    line.AddVertexAt(1, gridLine.EndPoint.Point3DTo2D(), 0, 0, 0);
                    var pt0 = line.GetPoint3dAt(0).GetAsVector();
                    var pt1 = line.GetPoint3dAt(1).GetAsVector();
                    var offset = _axisType == AxisGridTypeEnum.Alphabetical
                        ? MarkerSide == AxisMarkerSideEnum.Begin ? grid.BeginOffsetAlph : grid.EndOffsetAlph
                        : MarkerSide == AxisMarkerSideEnum.Begin ? grid.BeginOffsetDigt : grid.EndOffsetDigt;
                    var izlom = _axisType == AxisGridTypeEnum.Alphabetical
                        ? MarkerSide == AxisMarkerSideEnum.Begin ? grid.BegIzlomAlph : grid.EndIzlomAlph
                        : MarkerSide == AxisMarkerSideEnum.Begin ? grid.BegIzlomDigt : grid.EndIzlomDigt;
                    // A unit vector pointing outward past the chosen end: from end to begin for a
                    // Begin marker, from begin to end for an End marker.
                    var dir = MarkerSide == AxisMarkerSideEnum.Begin ? (pt0 - pt1).GetNormal() : (pt1 - pt0).GetNormal();
                    // p0 lies past the chosen end by (offset + step) times the scale. For example,
                    // end (0,100), dir (0,1), offset 5, step 0 and scale 100 give (0,600).
                    var p0 = MarkerSide == AxisMarkerSideEnum.Begin ? (pt0 + dir * (offset + step) * axisBuilder.Scale).ToPoint() : (pt1 + dir * (offset + step) * axisBuilder.Scale).ToPoint();
                    // p1 lies further out by the izlom length, or by the axis Radius when that
                    // izlom is zero or less.
                    var p1 = (p0.GetAsVector() + dir * (izlom > 0 ? izlom : gridLine.Radius) * axisBuilder.Scale).ToPoint();
                    using (var jig = new AxisLineMarkerAngleJig(Polyline, dir, p0, p1))
                    {
                        // The preview changes only a copy of the grid data, so cancelling leaves
                        // the stored angle as it was.
                        jig.Draw = (wd, angle) =>
                        {
                            var tempAxis = new AxisLineGridClass(grid);
                            var tempMarker = _axisType == AxisGridTypeEnum.Alphabetical
                                ? tempAxis.GridAlph.FirstOrDefault(i => i.Id == _axisId)
                                : tempAxis.GridDigt.FirstOrDefault(i => i.Id == _axisId);
                            if (tempMarker != null)
                            {
                                if (MarkerSide == AxisMarkerSideEnum.Begin) tempMarker.IzlomBegAngle = angle;
                                else tempMarker.IzlomEndAngle = angle;
                                using (var lineBuilder = new AxisLineGridBuilder(tempAxis, cf))
                                {
                                    var ents = lineBuilder.GetEntities(Polyline);
                                    foreach (var ent in ents)
                                    {
                                        wd.Geometry.Draw(ent);
                                    }
                                }
                            }
                            return true;
                        };
                        var result = jig.Editor.Drag(jig);
                        // None and Other are accepted as well as OK, so these results also store
                        // the jig's angle.
                        if (result.Status == PromptStatus.OK || result.Status == PromptStatus.Other || result.Status == PromptStatus.None)
                        {
                            var angle = jig.GetAngle();
                            if (MarkerSide == AxisMarkerSideEnum.Begin) gridLine.IzlomBegAngle = angle;
                            else gridLine.IzlomEndAngle = angle;
                            // gridLine is an item of grid's own list, so the angle set above is
                            // part of the data written here.
                            XDataClass.XDataUpdate<AxisLineGridClass>(entid, grid);
                            Utils.RegenEntity(entid);
                            return ReturnValue.GetNewGripPoints;
                        }
                    }
                }
            }
            return ReturnValue.GripHotToWarm;
        }

    }
}
