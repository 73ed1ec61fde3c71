/*
 * Customizes grip editing for polylines that carry break xdata. GetGripPoints reads the stored
 * break object: for rectangular breaks it offers the two stored corners, the two derived opposite
 * corners and four mask grips offset by D_Hor and D_Ver, and otherwise it offers start, end and a
 * midpoint grip shifted by Point3. MoveGripPointsAt reads the same xdata again and switches on
 * each grip's PointType. Depending on the type, it either rewrites polyline vertices 0 and 1 or
 * updates the break object and writes it back with XDataUpdate. Polylines without that xdata fall
 * through to the base overrule, and BreakMoveGripClass draws each custom grip as a filled,
 * bordered square turned by its stored angle.
 */
using System.Collections.Generic;

using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.GraphicsInterface;
using Autodesk.AutoCAD.Interop.Common;
using Autodesk.AutoCAD.Runtime;


namespace SPDS.NET.Entities
{
	public class BreakGripOverruleClass : GripOverrule
	{
		/// <summary>
		/// A single static instance, so one overrule object can be shared rather than constructed
		/// per use.
		/// </summary>
		public static BreakGripOverruleClass Instance = new BreakGripOverruleClass();

		/// <summary>
		/// Builds custom grips only when the polyline has vertices and its break xdata both exists
		/// and reads successfully; any other case gets the default grips.
		/// </summary>
		public override void GetGripPoints(Entity entity, GripDataCollection grips,
			double curViewUnitSize, int gripSize, Autodesk.AutoCAD.Geometry.Vector3d curViewDir,
			GetGripPointsFlags bitFlags)
		{
			var poly = (Polyline)entity;
			var breakObj = new BreakClass();

			if (poly.NumberOfVertices > 0 &&
				XDataClass.IsEntHasXData(poly, XDataClass.XDataKeyBreak) &&
				XDataClass.XDataRead(poly, out breakObj))
			{
				var start = poly.StartPoint;
				var end = poly.EndPoint;
				// start and end are treated as opposite corners of an axis-aligned rectangle, and
				// point1 and point2 are the other two corners; e.g. start (0,0) and end (10,5)
				// give point1 (10,0) and point2 (0,5).
				var point1 = new Autodesk.AutoCAD.Geometry.Point3d(end.X, start.Y, start.Z);
				var point2 = new Autodesk.AutoCAD.Geometry.Point3d(start.X, end.Y, start.Z);
				var line = new Line(start, end);

				var mid = line.GetPointAtDist(line.Length / 2.0);
				// The midpoint grip is shifted by the vector from start to the stored Point3; with
				// no Point3 the vector is zero and the grip sits on the plain midpoint.
				var p = start.GetVectorTo(breakObj.Point3 ?? start);
				Autodesk.AutoCAD.Geometry.Point3d mid1 = SupportClass.Point3dIncrease(mid, p.X, p.Y, 0);

				breakObj.GetEntities(poly, out List<Entity> listEnts);

				if (breakObj.IsRec)
				{
					var grip1 = new BreakMoveGripClass(start, 0.0, GripTypeEnum.MainStart);
					grips.Add(grip1);

					var grip2 = new BreakMoveGripClass(end, 0.0, GripTypeEnum.MainEnd);
					grips.Add(grip2);

					var grip3 = new BreakMoveGripClass(point1, 0.0, GripTypeEnum.Point1);
					grips.Add(grip3);

					var grip4 = new BreakMoveGripClass(point2, 0.0, GripTypeEnum.Point2);
					grips.Add(grip4);

					// Each mask grip sits beyond one corner by D_Hor and D_Ver; with start (0,0),
					// end (10,5) and both distances 1, Mask1 lies at (-1,6) next to point2.
					var grip5 = new BreakMoveGripClass(SupportClass.Point3dIncrease(point2, -breakObj.D_Hor, breakObj.D_Ver, 0), 0.0, GripTypeEnum.Mask1);
					grips.Add(grip5);

					var grip6 = new BreakMoveGripClass(SupportClass.Point3dIncrease(end, breakObj.D_Hor, breakObj.D_Ver, 0), 0.0, GripTypeEnum.Mask2);
					grips.Add(grip6);

					var grip7 = new BreakMoveGripClass(SupportClass.Point3dIncrease(point1, breakObj.D_Hor, -breakObj.D_Ver, 0), 0.0, GripTypeEnum.Mask3);
					grips.Add(grip7);

					var grip8 = new BreakMoveGripClass(SupportClass.Point3dIncrease(start, -breakObj.D_Hor, -breakObj.D_Ver, 0), 0.0, GripTypeEnum.Mask4);
					grips.Add(grip8);
				}
				else
				{
					// These grips carry the line angle so their squares are drawn aligned with the
					// start-end line, while rectangular grips use angle 0.
					var grip1 = new BreakMoveGripClass(poly.StartPoint, line.Angle, GripTypeEnum.MainStart);
					grips.Add(grip1);

					var grip2 = new BreakMoveGripClass(poly.EndPoint, line.Angle, GripTypeEnum.MainEnd);
					grips.Add(grip2);

					var grip3 = new BreakMoveGripClass(mid1, line.Angle, GripTypeEnum.MainMid);
					grips.Add(grip3);
				}
			}
			else
			{
				base.GetGripPoints(entity, grips, curViewUnitSize, gripSize, curViewDir, bitFlags);
			}
		}

		/// <summary>
		/// Only the first grip's type decides between custom handling and the base overrule; after
		/// that every grip in the collection is handled by its own PointType.
		/// </summary>
		public override void MoveGripPointsAt(Entity _ent, GripDataCollection grips,
			Autodesk.AutoCAD.Geometry.Vector3d offset, MoveGripPointsFlags bitFlags)
		{
			if (grips.Count == 0)
			{
				return;
			}

			var poly = (Polyline)_ent;
			var breakObj = new BreakClass();

			var grip = grips[0] as BreakGripClass;
			if (grip != null)
			{
				if (poly.NumberOfVertices > 0 &&
					XDataClass.IsEntHasXData(poly, XDataClass.XDataKeyBreak) &&
					XDataClass.XDataRead(poly, out breakObj))
				{
					Autodesk.AutoCAD.Geometry.Point3d start = poly.StartPoint;
					Autodesk.AutoCAD.Geometry.Point3d end = poly.EndPoint;
					// point1 and point2 are computed once before the loop, so the mask checks work
					// against the corners as they were before this move.
					Autodesk.AutoCAD.Geometry.Point3d point1 = new Autodesk.AutoCAD.Geometry.Point3d(end.X, start.Y, start.Z);
					Autodesk.AutoCAD.Geometry.Point3d point2 = new Autodesk.AutoCAD.Geometry.Point3d(start.X, end.Y, start.Z);

					foreach (BreakGripClass bg in grips)
					{
						GripTypeEnum gt = bg.PointType;

						switch (gt)
						{
							case GripTypeEnum.MainStart:
								// Main grips move one stored vertex by the drag offset; the moved
								// point is flattened to 2D for the polyline.
								poly.SetPointAt(0, SupportClass.Point3dTo2d(poly.GetPoint3dAt(0) + offset));
								break;
							case GripTypeEnum.MainEnd:
								poly.SetPointAt(1, SupportClass.Point3dTo2d(poly.GetPoint3dAt(1) + offset));
								break;
							case GripTypeEnum.MainMid:
								// line2 is a unit line from start, rotated to be perpendicular to
								// the start-end line, and the dragged grip is projected onto it
								// extended. E.g. start (0,0), end (10,0), grip dragged to (5,3)
								// gives newMidPoint (0,3) and HatchHeight 3, so GetGripPoints then
								// shows the grip at (5,0)+(0,3) = (5,3).
								var line = new Line(start, end);
								var line2 = new Line(start, SupportClass.Point3dIncrease(start, 1, 0, 0));
								line2.TransformBy(Autodesk.AutoCAD.Geometry.Matrix3d.Rotation(line.Angle - System.Math.PI / 2,
									Autodesk.AutoCAD.Geometry.Vector3d.ZAxis, start));
								Autodesk.AutoCAD.Geometry.Point3d newMidPoint = line2.GetClosestPointTo(bg.GripPoint + offset, true);
								breakObj.HatchHeight = start.DistanceTo(newMidPoint);
								breakObj.Point3 = newMidPoint;
								XDataClass.XDataUpdate(ref poly, breakObj);
								break;
							case GripTypeEnum.Point1:
								// Dragging a derived corner moves both stored vertices so the
								// diagonally opposite corner stays put; start (0,0), end (10,5)
								// and offset (2,-1) move point1 to (12,-1), giving start (0,-1)
								// and end (12,5), while point2 stays at (0,5).
								Autodesk.AutoCAD.Geometry.Point3d movedPoint1 = new Autodesk.AutoCAD.Geometry.Point3d(end.X, start.Y, start.Z) + offset;
								start = new Autodesk.AutoCAD.Geometry.Point3d(start.X, movedPoint1.Y, start.Z);
								end = new Autodesk.AutoCAD.Geometry.Point3d(movedPoint1.X, end.Y, end.Z);
								poly.SetPointAt(0, SupportClass.Point3dTo2d(start));
								poly.SetPointAt(1, SupportClass.Point3dTo2d(end));
								break;
							case GripTypeEnum.Point2:
								Autodesk.AutoCAD.Geometry.Point3d movedPoint2 = new Autodesk.AutoCAD.Geometry.Point3d(start.X, end.Y, start.Z) + offset;
								start = new Autodesk.AutoCAD.Geometry.Point3d(movedPoint2.X, start.Y, start.Z);
								end = new Autodesk.AutoCAD.Geometry.Point3d(end.X, movedPoint2.Y, end.Z);
								poly.SetPointAt(0, SupportClass.Point3dTo2d(start));
								poly.SetPointAt(1, SupportClass.Point3dTo2d(end));
								break;
							case GripTypeEnum.Mask1:
								Autodesk.AutoCAD.Geometry.Point3d oldMaskPoint1 = SupportClass.Point3dIncrease(point2, -breakObj.D_Hor, breakObj.D_Ver, 0);
								// The offset's signs match this mask's corner, so dragging outward
								// grows both distances; e.g. D_Hor and D_Ver of 1 with offset
								// (-2,1) become 3 and 2.
								breakObj.D_Hor += -offset.X;
								breakObj.D_Ver += offset.Y;
								// The new distances reach the xdata only while both stay positive
								// and the dragged grip has not landed on point2; otherwise the
								// stored break is left as it was.
								if (breakObj.D_Hor > 0 && breakObj.D_Ver > 0 && point2.DistanceTo(bg.GripPoint + offset) > 0)
								{
									XDataClass.XDataUpdate(ref poly, breakObj);
								}

								break;
							// Mask2 to Mask4 follow the same rule, with signs matching their
							// corners beyond end, point1 and start.
							case GripTypeEnum.Mask2:
								Autodesk.AutoCAD.Geometry.Point3d oldMaskPoint2 = SupportClass.Point3dIncrease(end, breakObj.D_Hor, breakObj.D_Ver, 0);
								breakObj.D_Hor += offset.X;
								breakObj.D_Ver += offset.Y;
								if (breakObj.D_Hor > 0 && breakObj.D_Ver > 0 && point2.DistanceTo(bg.GripPoint + offset) > 0)
								{
									XDataClass.XDataUpdate(ref poly, breakObj);
								}

								break;
							case GripTypeEnum.Mask3:
								Autodesk.AutoCAD.Geometry.Point3d oldMaskPoint3 = SupportClass.Point3dIncrease(point1, breakObj.D_Hor, -breakObj.D_Ver, 0);
								breakObj.D_Hor += offset.X;
								breakObj.D_Ver += -offset.Y;
								if (breakObj.D_Hor > 0 && breakObj.D_Ver > 0 && point2.DistanceTo(bg.GripPoint + offset) > 0)
								{
									XDataClass.XDataUpdate(ref poly, breakObj);
								}
								break;
							case GripTypeEnum.Mask4:
								Autodesk.AutoCAD.Geometry.Point3d oldMaskPoint4 = SupportClass.Point3dIncrease(start, -breakObj.D_Hor, -breakObj.D_Ver, 0);
								breakObj.D_Hor += -offset.X;
								breakObj.D_Ver += -offset.Y;
								if (breakObj.D_Hor > 0 && breakObj.D_Ver > 0 && point2.DistanceTo(bg.GripPoint + offset) > 0)
								{
									XDataClass.XDataUpdate(ref poly, breakObj);
								}

								break;
							// These grip types are not produced for a break and are ignored here.
							case GripTypeEnum.Selector:
								break;
							case GripTypeEnum.Rotating:
								break;
							case GripTypeEnum.Text1:
								break;
							case GripTypeEnum.Text2:
								break;
							case GripTypeEnum.MainMidVert:
								break;
							default:
								break;
						}
					}
				}
			}
			else
			{
				base.MoveGripPointsAt(_ent, grips, offset, bitFlags);
			}
		}
	}


	/// <summary>
	/// Grip data that records its role as a GripTypeEnum, which MoveGripPointsAt dispatches on.
	/// </summary>
	public class BreakGripClass : GripData
	{
		public GripTypeEnum PointType { get; set; }

		public BreakGripClass(Autodesk.AutoCAD.Geometry.Point3d _point, GripTypeEnum _type = GripTypeEnum.None)
		{
			GripPoint = _point;
			PointType = _type;
		}

		/// <summary>
		/// Get the current ECS for the specified entity.
		/// </summary>
		/// <returns>The current ECS, as a CoordinateSystem3d.</returns>
		protected Autodesk.AutoCAD.Geometry.CoordinateSystem3d GetECS(ObjectId entityId)
		{
			// Defaults to the world-aligned system at the origin, which is returned unchanged when
			// the id is null or the entity is neither planar nor a wipeout.
			Autodesk.AutoCAD.Geometry.CoordinateSystem3d ecs = new Autodesk.AutoCAD.Geometry.CoordinateSystem3d(Autodesk.AutoCAD.Geometry.Point3d.Origin, Autodesk.AutoCAD.Geometry.Vector3d.XAxis, Autodesk.AutoCAD.Geometry.Vector3d.YAxis);
			if (!entityId.IsNull)
			{
				using (var tr = new OpenCloseTransaction())
				{
					var ent = (Entity)tr.GetObject(entityId, OpenMode.ForRead);

					if (ent != null)
					{
						if (ent.IsPlanar)
						{
							Autodesk.AutoCAD.Geometry.Plane pl = ent.GetPlane();
							Autodesk.AutoCAD.Geometry.Plane pl2 = new Autodesk.AutoCAD.Geometry.Plane(pl.PointOnPlane, pl.Normal);

							ecs = pl2.GetCoordinateSystem();
						}

						// For a wipeout this replaces any plane result with one built from its
						// Orientation origin and normal.
						if (ent is Wipeout)
						{
							Autodesk.AutoCAD.Geometry.CoordinateSystem3d cs = ((ent as Wipeout)).Orientation;
							Autodesk.AutoCAD.Geometry.Plane pl2 = new Autodesk.AutoCAD.Geometry.Plane(cs.Origin, cs.Zaxis.GetNormal());

							ecs = pl2.GetCoordinateSystem();
						}
					}

					// The entity is only read, so committing here just closes the opened object.
					tr.Commit();
				}
			}

			return ecs;
		}
	}


	/// <summary>
	/// A grip with a fixed drawing angle, so its square can turn to follow the geometry it belongs
	/// to.
	/// </summary>
	public class BreakMoveGripClass : BreakGripClass
	{
		private readonly double angle;

		public BreakMoveGripClass(Autodesk.AutoCAD.Geometry.Point3d _point, double _angle, GripTypeEnum _type = GripTypeEnum.None)
			: base(_point, _type)
		{
			GripPoint = _point;
			PointType = _type;
			angle = _angle;
		}

		/// <summary>
		/// Our simple custom grip draw function. All we're doing is drawing
		/// a square grip with a colored border.
		/// </summary>
		public override bool ViewportDraw(ViewportDraw _wd, ObjectId _entid, DrawType _type, Autodesk.AutoCAD.Geometry.Point3d? _imageGripPoint,
			int _gripSizeInPixels)
		{
			var sq = new Autodesk.AutoCAD.Geometry.Point3dCollection();

			sq = GripGeometryClass.GripSquare(_wd, _entid, _gripSizeInPixels, GripPoint, angle);
			_wd.SubEntityTraits.FillType = FillType.FillAlways;
			// The same square is drawn twice: first filled, then as an outline in the border
			// color.
			_wd.Geometry.Polygon(sq);
			_wd.SubEntityTraits.FillType = FillType.FillNever;
			_wd.SubEntityTraits.TrueColor = ConstantClass.BorderColor;
			_wd.Geometry.Polygon(sq);

			// Returning true reports that this method has drawn the grip.
			return true;
		}
	}
}
