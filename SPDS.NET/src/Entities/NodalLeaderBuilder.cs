using System;
using System.Collections.Generic;
using Autodesk.AutoCAD.ApplicationServices;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Geometry;
using SPDS.NET.Helpers;

namespace SPDS.NET.Entities
{
	/// <summary>
	/// Builds the nodal leader from its polyline: vertex 0 lies on the node marker's outline and
	/// vertex 1 is the leader end where the shelf starts. The list is, in this order: marker
	/// outline, leader line, node number, sheet number, node address, shelf (the grips rely on it).
	/// </summary>
	public class NodalLeaderBuilder : BaseEntityBuilder<NodalLeaderClass>
	{
		// The marker encloses the node on the drawing, so its radii follow the drawing units only
		// and not the annotation scale.
		private readonly double _markerCf;

		public NodalLeaderBuilder(NodalLeaderClass ent, double cf)
			: base(ent, cf)
		{
			_markerCf = cf;
			// Texts and offsets: the drawing scale times the user scale, times the overall
			// annotation scale when Anno is set.
			_cf = cf * ent.UserScale;
			if (ent.Anno)
			{
				_cf *= SupportClass.GetOverallScale();
			}
		}

		/// <summary>
		/// The marker outline around center: a closed "stadium" whose straight sides run along the
		/// longer radius and whose half-circle ends have the shorter one (equal radii give a
		/// circle). The first vertex is repeated to close it.
		/// </summary>
		public Polyline GetMarkerLine(Point3d center)
		{
			double rh = _ent.RadiusH * _markerCf;
			double rv = _ent.RadiusV * _markerCf;
			var pl = new Polyline();
			if (rh >= rv)
			{
				pl.AddVertexAt(0, new Point2d(center.X - rh + rv, center.Y - rv), -1, 0, 0);
				pl.AddVertexAt(1, new Point2d(center.X - rh + rv, center.Y + rv), 0, 0, 0);
				pl.AddVertexAt(2, new Point2d(center.X + rh - rv, center.Y + rv), -1, 0, 0);
				pl.AddVertexAt(3, new Point2d(center.X + rh - rv, center.Y - rv), 0, 0, 0);
				pl.AddVertexAt(4, new Point2d(center.X - rh + rv, center.Y - rv), 0, 0, 0);
			}
			else
			{
				pl.AddVertexAt(0, new Point2d(center.X - rh, center.Y - rv + rh), 0, 0, 0);
				pl.AddVertexAt(1, new Point2d(center.X - rh, center.Y + rv - rh), -1, 0, 0);
				pl.AddVertexAt(2, new Point2d(center.X + rh, center.Y + rv - rh), 0, 0, 0);
				pl.AddVertexAt(3, new Point2d(center.X + rh, center.Y - rv + rh), -1, 0, 0);
				pl.AddVertexAt(4, new Point2d(center.X - rh, center.Y - rv + rh), 0, 0, 0);
			}
			return pl;
		}

		/// <summary>
		/// The marker centre lies on the leader line behind vertex 0, at the distance from the
		/// centre to the outline in the leader's direction. For radii 10 and 4 and a leader going
		/// straight up from (0,4), the centre is (0,0).
		/// </summary>
		public Point3d GetMarkerCenter(Polyline pline)
		{
			Point3d start = pline.StartPoint;
			if (start.DistanceTo(pline.EndPoint) < Tolerance.Global.EqualPoint)
			{
				return start;
			}
			Vector3d u = start.GetVectorTo(pline.EndPoint).GetNormal();
			double rh = _ent.RadiusH * _markerCf;
			double rv = _ent.RadiusV * _markerCf;
			// Along the long axis the outline is a segment of half-length a swept by radius r.
			double a = Math.Abs(rh - rv);
			double r = Math.Min(rh, rv);
			double along = Math.Abs(rh >= rv ? u.X : u.Y);
			double across = Math.Abs(rh >= rv ? u.Y : u.X);
			// The ray leaves through a straight side when it meets it within the segment,
			// otherwise through the round end.
			double t = r * along <= a * across
				? r / across
				: a * along + Math.Sqrt(Math.Max(0, r * r - a * a * across * across));
			return start - u * t;
		}

		/// <summary>
		/// Moves the callout to the given side: both vertices are mirrored about the vertical
		/// through the marker centre (the marker is symmetric, so vertex 0 stays on it). Left and
		/// right text alignment swap so the text keeps its place against the shelf.
		/// </summary>
		public void ChangeOrientationSide(ObjectId id, OrientationSideEnum side)
		{
			if (_ent.Orientation == side)
			{
				return;
			}
			using (Application.DocumentManager.MdiActiveDocument.LockDocument(DocumentLockMode.ProtectedAutoWrite, null, null, false))
			{
				using (OpenCloseTransaction tr = id.Database.TransactionManager.StartOpenCloseTransaction())
				{
					Polyline pline = (Polyline)tr.GetObject(id, OpenMode.ForRead, false, true);
					Point3d center = GetMarkerCenter(pline);
					using (new UpgradeOpen(pline))
					{
						for (int i = 0; i < pline.NumberOfVertices; i++)
						{
							Point2d p = pline.GetPoint2dAt(i);
							pline.SetPointAt(i, new Point2d(2 * center.X - p.X, p.Y));
						}
					}
					tr.Commit();
				}
			}
			_ent.Orientation = side;
			if (_ent.TextAlignment != AlignmentSideEnum.Center)
			{
				_ent.TextAlignment = _ent.TextAlignment == AlignmentSideEnum.Left ? AlignmentSideEnum.Rigth : AlignmentSideEnum.Left;
			}
			XDataClass.XDataUpdate<NodalLeaderClass>(id, _ent);
		}

		public List<Entity> GetEntities(Polyline pline)
		{
			_ents.Add(GetMarkerLine(GetMarkerCenter(pline)));
			_ents.Add(new Line(pline.StartPoint, pline.EndPoint));
			AddShelf(_ents, pline.EndPoint, _ent.Orientation, _ent.TextAlignment,
				NewText(_ent.NodeNumber, _ent.TextProp1, _cf),
				NewText(_ent.SheetNumber, _ent.TextProp2, _cf),
				NewText(_ent.NodeAddress, _ent.TextProp2, _cf),
				_ent.Style.OffsetHorizontal * _cf, _ent.Style.OffsetVertical * _cf, _ent.Style.OffsetNodes * _cf);
			SetEntitiesProps(pline, _ent.Style);
			return _ents;
		}

		/// <summary>
		/// A text of the callout. An empty string becomes the placeholder "null", which keeps the
		/// list order; drawing code skips it and it takes no room on the shelf.
		/// </summary>
		internal static DBText NewText(string text, TextPropClass prop, double cf)
		{
			var t = new DBText
			{
				TextString = string.IsNullOrEmpty(text) ? "null" : text,
				Height = prop.Height * cf,
				Rotation = prop.Rotation
			};
			SupportClass.GetTextStyleIDFromHandle(prop, t);
			return t;
		}

		/// <summary>
		/// Places the texts and the shelf at the leader end (shared with the secant leader). Above
		/// the shelf: the node number and, offNodes further on, the sheet number; below it: the
		/// node address. The shelf runs from end towards the orientation side and is offH longer
		/// than the wider row at both ends. Alignment is taken on the shelf as drawn: Left puts the
		/// rows against its left end whichever side it runs to.
		/// </summary>
		internal static void AddShelf(List<Entity> ents, Point3d end, OrientationSideEnum side, AlignmentSideEnum align,
			DBText node, DBText sheet, DBText address, double offH, double offV, double offNodes)
		{
			Func<DBText, double> width = t => t.TextString == "null" ? 0 : t.GeometricExtents.MaxPoint.X - t.GeometricExtents.MinPoint.X;
			double gap = width(node) > 0 && width(sheet) > 0 ? offNodes : 0;
			double upper = width(node) + gap + width(sheet);
			double len = Math.Max(upper, width(address)) + 2 * offH;
			double left = side == OrientationSideEnum.Left ? end.X - len : end.X;
			Func<double, double> rowX = w => left + (align == AlignmentSideEnum.Left ? offH : align == AlignmentSideEnum.Center ? (len - w) / 2 : len - offH - w);

			double x = rowX(upper);
			node.Position = new Point3d(x, end.Y + offV, end.Z);
			sheet.Position = new Point3d(x + width(node) + gap, end.Y + offV, end.Z);
			double addressHeight = address.TextString == "null" ? 0 : address.GeometricExtents.MaxPoint.Y - address.GeometricExtents.MinPoint.Y;
			address.Position = new Point3d(rowX(width(address)), end.Y - offV - addressHeight, end.Z);
			ents.Add(node);
			ents.Add(sheet);
			ents.Add(address);

			var shelf = new Polyline(2);
			shelf.AddVertexAt(0, new Point2d(end.X, end.Y), 0, 0, 0);
			shelf.AddVertexAt(1, new Point2d(side == OrientationSideEnum.Left ? left : left + len, end.Y), 0, 0, 0);
			ents.Add(shelf);
		}
	}
}
