/*
 * Supplies the grips for an allocation range polyline: a square move grip on each of its first
 * three vertices. Each grip is tagged with the vertex it sits on, so the hot-grip handler knows
 * whether to move an edge end or the whole shape. Polylines without allocation range data get the
 * default grips.
 */
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Geometry;

namespace SPDS.NET.Entities
{
    public class AllocationRangeGripOverrule : GripOverrule
    {
	    public static readonly AllocationRangeGripOverrule Instance = new AllocationRangeGripOverrule();

	    public override void GetGripPoints(Entity entity, GripDataCollection grips, double curViewUnitSize, int gripSize, Vector3d curViewDir, GetGripPointsFlags bitFlags)
	    {
		    var polyline = (Polyline) entity;

		    if (polyline.NumberOfVertices > 0 && XDataClass.XDataRead(polyline, out AllocationRangeClass _))
		    {
			    var pnt0 = polyline.GetPoint3dAt(0);
			    var pnt1 = polyline.GetPoint3dAt(1);
			    var pnt2 = polyline.GetPoint3dAt(2);

			    // All three grips take the angle of the segment from vertex 1 to vertex 2, so
			    // their squares are drawn turned to that edge.
			    using (var line = new Line(pnt1, pnt2))
			    {
				    grips.Add(new AllocationRangeMoveGrip(pnt0, line.Angle, GripTypeEnum.MainStart));
				    grips.Add(new AllocationRangeMoveGrip(pnt1, line.Angle, GripTypeEnum.MainMid));
				    grips.Add(new AllocationRangeMoveGrip(pnt2, line.Angle, GripTypeEnum.MainEnd));
			    }

			    return;
		    }

		    base.GetGripPoints(entity, grips, curViewUnitSize, gripSize, curViewDir, bitFlags);
	    }
    }

    public class AllocationRangeGrip : GripData
    {
        public AllocationRangeGrip(Point3d point, GripTypeEnum type = GripTypeEnum.None)
        {
            GripPoint = point;
            PointType = type;
        }

        public GripTypeEnum PointType { get; set; }
    }
}
