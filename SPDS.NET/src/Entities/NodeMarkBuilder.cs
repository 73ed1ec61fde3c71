/*
 * Builds the drawable geometry of a node mark around the start point of its host polyline. It
 * produces a circle, a horizontal dividing line when a sheet number is present, the node number
 * text and the sheet number text, then applies the host polyline's properties and the mark's style
 * to all of them. The drawing overrule, grip overrule and placement jig each create a new builder
 * for every call and draw or inspect the returned list.
 */
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Geometry;
using SPDS.NET.Helpers;
using System;
using System.Collections.Generic;
namespace SPDS.NET.Entities
{
	public class NodeMarkBuilder : BaseEntityBuilder<NodeMarkClass>
	{
		/// <summary>
		/// The size factor multiplies the drawing's conversion factor by the mark's user scale, and
		/// annotative marks are further multiplied by the overall scale; for example, cf 1,
		/// UserScale 2 and overall scale 50 give 100.
		/// </summary>
		public NodeMarkBuilder(NodeMarkClass ent, double cf):base (ent, cf)
		{
			_cf = cf * ent.UserScale;
			if (_ent.Anno) _cf *= SupportClass.GetOverallScale();
		}

		/// <summary>
		/// Entities are appended in a fixed order of circle, optional line, node text and sheet
		/// text, and the grip overrule relies on the circle being at index 0. Only the polyline's
		/// start point is used for placement.
		/// </summary>
		public List<Entity> GetEntities(Polyline pline)
		{
			var center = pline.StartPoint;
			Circle c = new Circle(center, Vector3d.ZAxis, _ent.Diameter / 2 * Scale);
			_ents.Add(c);
			// The line spans the full diameter through the center, splitting the circle into an
			// upper half for the node number and a lower half for the sheet number.
			if (_ent.SheetNumber.Length > 0)
			{
				Line l = new Line();
				l.StartPoint = new Point3d(center.X - _ent.Diameter/2*Scale,center.Y,center.Z);
				l.EndPoint = new Point3d(center.X + _ent.Diameter/2*Scale,center.Y,center.Z);
				_ents.Add(l);
			}

			var tpr1 = new DBText
						  {
							  TextString = _ent.NodeNumber,
							  Height = _ent.TextProp1.Height * Scale,
							  Rotation = _ent.TextProp1.Rotation
						  };
			SupportClass.GetTextStyleIDFromHandle(_ent.TextProp1, tpr1);
			var tpr2 = new DBText
				{
					TextString = _ent.SheetNumber.Length == 0 ? "null" : _ent.SheetNumber,
					Height = _ent.TextProp2.Height * Scale,
					Rotation = _ent.TextProp2.Rotation
				};
			SupportClass.GetTextStyleIDFromHandle(_ent.TextProp2,tpr2);

			// The extents are read before Position is set, so only their width and height matter;
			// these are used to centre each text horizontally on the circle.
			var tpr1Max = tpr1.GeometricExtents.MaxPoint;
			var tpr1Min = tpr1.GeometricExtents.MinPoint;
			var tpr1Dx = Math.Abs(tpr1Max.X - tpr1Min.X);
			var tpr1Dy = Math.Abs(tpr1Max.Y - tpr1Min.Y);

			var tpr2Max = tpr2.GeometricExtents.MaxPoint;
			var tpr2Min = tpr2.GeometricExtents.MinPoint;
			var tpr2Dx = Math.Abs(tpr2Max.X - tpr2Min.X);
			var tpr2Dy = Math.Abs(tpr2Max.Y - tpr2Min.Y);

			var shiftY = 0.7 * Scale;

			// With no sheet number, the node number is centred both ways. Otherwise its baseline
			// sits shiftY above the center; with Scale 1, that is 0.7 units up.
			tpr1.Position = _ent.SheetNumber.Length == 0
								? new Point3d(center.X - tpr1Dx / 2, center.Y - tpr1Dy / 2, center.Z)
								: new Point3d(center.X - tpr1Dx / 2, center.Y + shiftY, center.Z);

			// The sheet text's top edge is kept shiftY below the center by also subtracting its
			// own height, because Position is the baseline corner.
			tpr2.Position = new Point3d(center.X - tpr2Dx / 2, center.Y - shiftY - tpr2Dy, center.Z);
			
			_ents.Add(tpr1);
			_ents.Add(tpr2);

			SetEntitiesProps(pline,_ent.Style);
			return _ents;
		}
	}
}
