/*
 * Replaces the grips of node-mark polylines with two grips: a move grip at the circle center and
 * an edit grip at the circle's lowest point. Polylines without vertices or without readable
 * node-mark data get the default grips.
 */
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Geometry;
using SPDS.NET.Helpers;

namespace SPDS.NET.Entities
{
	/// <summary>
	/// Класс переопределения грипов выноски
	/// </summary>
	public class NodeMarkGripOverrule : GripOverrule
	{
		/// <summary>
		/// Определение точек грипов
		/// </summary>
		public override void GetGripPoints(Entity entity, GripDataCollection grips, double curViewUnitSize, int gripSize, Vector3d curViewDir, GetGripPointsFlags bitFlags)
		{
			var pline = (Polyline) entity;
			NodeMarkClass nm;
			if (pline.NumberOfVertices > 0 && XDataClass.XDataRead(pline, out nm))
			{
				var cf = DatabaseHelper.GetConversionFactor();
				int i = 0;
				using (var nmb = new NodeMarkBuilder(nm,cf))
				{
					var ents = nmb.GetEntities(pline);
					// The builder always adds the circle first, so index 0 holds the circle.
					var cir = (Circle)ents[i];
					grips.Add(new NodeMarkMoveGrip(cir.Center,0,GripTypeEnum.MainStart));
					// The edit grip is offset by one radius down the Y axis; for example, a center
					// of (0,0,0) and a radius of 5 give (0,-5,0).
					grips.Add(new NodeMarkEditGrip(SupportClass.Point3dIncrease(cir.Center, 0, -cir.Radius, 0)));
				}

			}
			else
				base.GetGripPoints(entity, grips, curViewUnitSize, gripSize, curViewDir, bitFlags);
		}
		/// <summary>
		/// A single shared instance registered as the overrule.
		/// </summary>
		public static NodeMarkGripOverrule Instance = new NodeMarkGripOverrule();
	}
}
