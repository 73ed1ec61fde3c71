using System.Collections.Generic;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Geometry;

namespace SPDS.NET.Entities
{
	/// <summary>
	/// Builds the nodal secant leader. The polyline keeps the cut start (vertex 0) and a unit step
	/// along the cut (vertex 1); the cut ends HatchOffset further on. The cut is marked by thick
	/// strokes reaching HatchOut past both ends: two strokes of the style's HatchLength
	/// (intermittent) or one along the whole cut (continuous). The leader goes on in the same
	/// direction, OffsetLeader past the stroke, to LeaderLen from the cut end, where the shelf with
	/// the texts starts (as on the nodal leader). The list ends with the leader line, the three
	/// texts and the shelf.
	/// </summary>
	public class NodalSecantLeaderBuilder : BaseEntityBuilder<NodalSecantLeaderClass>
	{
		public NodalSecantLeaderBuilder(NodalSecantLeaderClass ent, double cf)
			: base(ent, cf)
		{
			// Sizes are stored unscaled: the drawing scale times the user scale, times the overall
			// annotation scale when Anno is set, turns them into model units.
			_cf = cf * ent.UserScale;
			if (ent.Anno)
			{
				_cf *= SupportClass.GetOverallScale();
			}
		}

		public List<Entity> GetEntities(Polyline pline)
		{
			Point3d start = pline.StartPoint;
			Vector3d dir = start.GetVectorTo(pline.EndPoint).GetNormal();
			// HatchOffset is a drawing distance, not a size, so it is not scaled.
			Point3d cutEnd = start + dir * _ent.HatchOffset;
			double hatchOut = _ent.HatchOut * _cf;
			double hatchLen = _ent.Style.HatchLength * _cf;
			double hatchThin = _ent.Style.HatchThin * _cf;

			if (_ent.HatchType == HatchTypeEnum.Continuous)
			{
				_ents.Add(Stroke(start - dir * hatchOut, cutEnd + dir * hatchOut, hatchThin));
			}
			else
			{
				_ents.Add(Stroke(start - dir * hatchOut, start + dir * (hatchLen - hatchOut), hatchThin));
				_ents.Add(Stroke(cutEnd - dir * (hatchLen - hatchOut), cutEnd + dir * hatchOut, hatchThin));
			}

			Point3d end = cutEnd + dir * (_ent.LeaderLen * _cf);
			_ents.Add(new Line(cutEnd + dir * (hatchOut + _ent.OffsetLeader * _cf), end));
			NodalLeaderBuilder.AddShelf(_ents, end, _ent.Orientation, _ent.TextAlignment,
				NodalLeaderBuilder.NewText(_ent.NodeNumber, _ent.TextProp1, _cf),
				NodalLeaderBuilder.NewText(_ent.SheetNumber, _ent.TextProp2, _cf),
				NodalLeaderBuilder.NewText(_ent.NodeAddress, _ent.TextProp2, _cf),
				_ent.Style.OffsetHorizontal * _cf, _ent.Style.OffsetVertical * _cf, _ent.Style.OffsetNodes * _cf);
			SetEntitiesProps(pline, _ent.Style);
			return _ents;
		}

		private static Polyline Stroke(Point3d from, Point3d to, double width)
		{
			var pl = new Polyline(2);
			pl.AddVertexAt(0, new Point2d(from.X, from.Y), 0, width, width);
			pl.AddVertexAt(1, new Point2d(to.X, to.Y), 0, width, width);
			return pl;
		}
	}
}
