/*
 * Draws a polyline carrying node-mark data as the builder's circle, line and texts instead of the
 * polyline itself. While dragging, it uses the entity being dragged rather than rereading the
 * stored data.
 */
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.GraphicsInterface;
using SPDS.NET.Helpers;
using Polyline = Autodesk.AutoCAD.DatabaseServices.Polyline;

namespace SPDS.NET.Entities
{
	/// <summary>
	/// Класс для перерисовки выноски после изменения свойств
	/// </summary>
	public class NodeMarkDrawOverrule
	{
		public static void ViewportDraw(Drawable d, ViewportDraw vd)
		{
			var nm = d as Polyline;
			if (nm == null || !nm.IsReadEnabled) return;
			NodeMarkClass nmc = null;
			// During a drag the stored data is stale, so the in-memory entity is preferred; stored
			// data is read only when none is available.
			if (vd.IsDragging) nmc = BaseDrawOverrule.DraggingEntity as NodeMarkClass;
			if (nmc == null && !XDataClass.XDataRead(d.Id, out nmc)) return;
			using(var nmb = new NodeMarkBuilder(nmc, DatabaseHelper.GetConversionFactor()))
			{
				var ents = nmb.GetEntities(nm);
				// The RegenAbort check stops drawing as soon as the viewport cancels the
				// regeneration.
				for (var i = 0; !vd.RegenAbort && i < ents.Count; i++)
				{
					// Skips the "null" placeholder text that the builder creates when there is no
					// sheet number.
					if (ents[i] is DBText && ((DBText) ents[i]).TextString.Equals("null")) continue;

					vd.Geometry.Draw(ents[i]);

				}
			}
		}
	}
}
