/*
 * Turns a two-vertex polyline and its attached leader data into the entities that draw a leader:
 * the leader segment, an arrowhead at the start point, one text per non-empty string stacked at
 * the end point, and a shelf line under each text. The constructor fixes the drawing scale once,
 * and GetEntities multiplies every size and offset by it. ChangeOrientationSide mirrors the
 * polyline's second vertex across its first, updates the stored orientation and alignment, and
 * writes that data back to the polyline. A later GetEntities call then lays the texts and shelves
 * out on the new side.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Geometry;
using Autodesk.AutoCAD.ApplicationServices;
using SPDS.NET.Helpers;
using Autodesk.AutoCAD.Internal;
using System.Drawing.Design;
using Microsoft.CSharp.RuntimeBinder;

namespace SPDS.NET.Entities
{
	public class MultiTextLeaderBuilder : BaseEntityBuilder<MultiTextLeaderClass>
	{
		/// <summary>
		/// The effective scale is cf times the entity's UserScale, multiplied again by the overall
		/// scale for annotative entities. For example, cf 1, UserScale 2 and an overall scale of 50
		/// give 100.
		/// </summary>
		public MultiTextLeaderBuilder(MultiTextLeaderClass ent, double cf)
			: base(ent, cf)
		{
			_cf = cf * ent.UserScale;
			if (ent.Anno)
			{
				_cf *= SupportClass.GetOverallScale();
			}
		}

		public void ChangeOrientationSide(ObjectId id, OrientationSideEnum side)
		{
			// When the leader already faces the requested side, nothing changes, not even the
			// stored data.
			if (_ent.Orientation == side)
			{
				return;
			}
			// The active document is locked so the polyline can be upgraded to write inside the
			// transaction.
			using (Application.DocumentManager.MdiActiveDocument.LockDocument(DocumentLockMode.ProtectedAutoWrite, null, null, false))
			{
				using (OpenCloseTransaction tr = id.Database.TransactionManager.StartOpenCloseTransaction())
				{
					Polyline pline = (Polyline)tr.GetObject(id, OpenMode.ForRead, false, true);

					Point3d start_pt = pline.StartPoint;
					Point3d end_pt = pline.EndPoint;
					using (Autodesk.AutoCAD.DatabaseServices.Line line = new Autodesk.AutoCAD.DatabaseServices.Line(start_pt, end_pt))
					{
						// Line.Angle lies in [0, 2π). Both branches map θ to its mirror across the
						// vertical through the start point: π − θ, or 3π − θ, which is the same
						// direction modulo 2π. For example, with start (0,0) and end (3,4), θ ≈
						// 0.927 and the new angle ≈ 2.214, so the end moves to (−3,4).
						double angle = line.Angle;
						if (angle < Math.PI)
						{
							angle = Math.PI - angle;
						}
						else
						{
							angle = 2 * Math.PI - (angle - Math.PI);
						}
						// Setting the end to a horizontal point at the same length and then
						// rotating it about the start gives the mirrored end and keeps the leader
						// length.
						line.EndPoint = line.StartPoint.Point3dIncrease(line.Length, 0, 0);
						line.TransformBy(Autodesk.AutoCAD.Geometry.Matrix3d.Rotation(angle, Autodesk.AutoCAD.Geometry.Vector3d.ZAxis, line.StartPoint));

						using (new UpgradeOpen(pline))
						{
							// Only vertex 1 is rewritten. On a two-vertex polyline this is the
							// point read as EndPoint, and the start vertex stays fixed.
							pline.SetPointAt(1, line.EndPoint.Point3DTo2D());
						}
					}
					tr.Commit();
				}
			}

			// Orientation flips to the side passed in. Left and right alignment swap so the
			// text stays against the shelf, and centred text stays centred.
			_ent.Orientation = _ent.Orientation == OrientationSideEnum.Left ? OrientationSideEnum.Rigth : OrientationSideEnum.Left;
			if (_ent.TextAlignment != AlignmentSideEnum.Center)
			{
				_ent.TextAlignment = _ent.TextAlignment == AlignmentSideEnum.Left ? AlignmentSideEnum.Rigth : AlignmentSideEnum.Left;
			}
			// The new orientation and alignment are stored on the polyline by its id.
			XDataClass.XDataUpdate<MultiTextLeaderClass>(id, _ent);
		}

		/// <summary>
		/// Fills _ents in draw order (leader segment, arrowhead parts, texts, then shelves) and
		/// returns that list. Only the first two vertices of pline are used.
		/// </summary>
		public List<Entity> GetEntities(Polyline pline)
		{
			double textOffset = 0;

			// aOffset and bOffset are the horizontal gaps before and after the text along the
			// shelf, and both come from OffsetHorizontal. cOffset is the gap between a shelf and
			// the text above it.
			double aOffset = _ent.Style.OffsetHorizontal * _cf;
			double bOffset = _ent.Style.OffsetHorizontal * _cf;
			double cOffset = _ent.Style.OffsetVertical * _cf;

			// direction is −1 when the leader ends below its start, which stacks text rows and
			// their shelves downward; otherwise rows stack upward.
			double direction = 1;
			if (pline.EndPoint.Y < pline.StartPoint.Y)
			{
				direction = -1;
			}

			// tw is the width of the text being handled, tX is the widest text, and Th is the
			// height of the last measured text. Th alone sets the spacing between all rows.
			double tw = 0;
			double tX = 0;
			double Th = 0;

			{
				// A copy of just the first two vertices serves as the leader segment, so extra
				// vertices on the source polyline are not drawn.
				var pl = new Polyline(2);
				pl.AddVertexAt(0, pline.GetPoint2dAt(0), 0, 0, 0);
				pl.AddVertexAt(1, pline.GetPoint2dAt(1), 0, 0, 0);

				_ents.Add(pl);

				using (var line = new Autodesk.AutoCAD.DatabaseServices.Line(pl.StartPoint, pl.EndPoint))
				{
					// Arrowheads that use this divisor have a half-width of ArrowSize / arrowRcpr,
					// scaled by _cf.
					var arrowRcpr = 5.67128181;

					// Most shapes are built as if the leader ran along +X from the start point,
					// then rotated about the start by the leader's angle so they line up with the
					// leader.
					switch (_ent.ArrowType)
					{
						case ArrowEnum.HalfArrow:
							{
								var pl2 = new Polyline();
								pl2.AddVertexAt(0, pl.StartPoint.Point3DTo2D(), 0, 0, 0);
								pl2.AddVertexAt(1, new Point2d(pl.StartPoint.X + _ent.ArrowSize * _cf, pl.StartPoint.Y + (_ent.ArrowSize / arrowRcpr) * _cf), 0, 0, 0);
								pl2.AddVertexAt(2, new Point2d(pl.StartPoint.X + _ent.ArrowSize  * _cf, pl.StartPoint.Y), 0, 0, 0);
								pl2.TransformBy(Autodesk.AutoCAD.Geometry.Matrix3d.Rotation(line.Angle, Autodesk.AutoCAD.Geometry.Vector3d.ZAxis, pl.StartPoint));

								_ents.Add(pl2);

								// The hatch boundary repeats the first vertex to close the loop.
								// Both the triangle outline and the solid hatch are added.
								var pts2d = new Point2dCollection();
								for (int i = 0; i < pl2.NumberOfVertices; i++)
								{
									pts2d.Add(pl2.GetPoint2dAt(i));
								}
								pts2d.Add(pl2.GetPoint2dAt(0));

								DoubleCollection plineBulges =
									new DoubleCollection(new double[] { 0, 0, 0 });

								//Add the new object to hatch
								Hatch hatch = new Hatch() { PatternScale = 1 };
								hatch.SetHatchPattern(HatchPatternType.PreDefined, "SOLID");
								hatch.AppendLoop(HatchLoopTypes.Outermost, pts2d, plineBulges);

								_ents.Add(hatch);
							}
							break;
						case ArrowEnum.Point:
							{
								var pl2 = new Polyline();
								pl2.AddVertexAt(0, new Point2d(pl.StartPoint.X + _ent.ArrowSize * _cf / 2, pl.StartPoint.Y), 0, 0, 0);
								pl2.AddVertexAt(1, new Point2d(pl.StartPoint.X, pl.StartPoint.Y + _ent.ArrowSize * _cf / 2), 0, 0, 0);
								pl2.AddVertexAt(2, new Point2d(pl.StartPoint.X - _ent.ArrowSize * _cf / 2, pl.StartPoint.Y), 0, 0, 0);
								pl2.AddVertexAt(3, new Point2d(pl.StartPoint.X, pl.StartPoint.Y - _ent.ArrowSize * _cf / 2), 0, 0, 0);

								_ents.Add(pl2);

								var pts2d = new Point2dCollection();
								for (int i = 0; i < pl2.NumberOfVertices; i++)
								{
									pts2d.Add(pl2.GetPoint2dAt(i));
								}
								pts2d.Add(pl2.GetPoint2dAt(0));

								// A bulge of about 0.4143 (tan 22.5°) makes each of the four
								// segments a quarter arc. The hatch loop through the four points
								// at distance ArrowSize/2 is therefore a filled circle of diameter
								// ArrowSize, which needs no rotation.
								DoubleCollection plineBulges =
									new DoubleCollection(new double[] { 0.4143, 0.4143, 0.4143, 0.4143 });

								// create the Hatch object and
								// append the loop
								Hatch hatch = new Hatch() { PatternScale = 1 };
								hatch.SetHatchPattern(HatchPatternType.PreDefined, "SOLID");
								hatch.AppendLoop(HatchLoopTypes.Outermost, pts2d, plineBulges);

								_ents.Add(hatch);
							}
							break;
						case ArrowEnum.Resection:
							{
								var pl2 = new Polyline();
								// Both ends sit ArrowSize/2 from the start point along a 45° line.
								// This gives a tick ArrowSize long, centred on the start, drawn
								// 0.30 wide and then turned to the leader's angle.
								pl2.AddVertexAt(0, new Point2d(pl.StartPoint.X + (Math.Sin(Math.PI / 4) * _ent.ArrowSize * _cf) / 2, pl.StartPoint.Y + (Math.Sin(Math.PI / 4) * _ent.ArrowSize * _cf) / 2), 0, 0, 0);
								pl2.AddVertexAt(1, new Point2d(pl.StartPoint.X - (Math.Sin(Math.PI / 4) * _ent.ArrowSize * _cf) / 2, pl.StartPoint.Y - (Math.Sin(Math.PI / 4) * _ent.ArrowSize * _cf) / 2), 0, 0, 0);
								pl2.SetStartWidthAt(0, 0.30 * _cf);
								pl2.SetEndWidthAt(0, 0.30 * _cf);
								pl2.TransformBy(Autodesk.AutoCAD.Geometry.Matrix3d.Rotation(line.Angle, Autodesk.AutoCAD.Geometry.Vector3d.ZAxis, pl.StartPoint));
								_ents.Add(pl2);
							}
							break;
						case ArrowEnum.Angle:
							{
								var pl2 = new Polyline();
								// Both arms run from the start point to points ArrowSize/2 ahead
								// and ArrowSize/2 to either side, forming an open right-angle
								// mark.
								pl2.AddVertexAt(0, new Point2d(pl.StartPoint.X + _ent.ArrowSize * _cf / 2, pl.StartPoint.Y + _ent.ArrowSize * _cf / 2), 0, 0, 0);
								pl2.AddVertexAt(1, pl.StartPoint.Point3DTo2D(), 0, 0, 0);
								pl2.AddVertexAt(2, new Point2d(pl.StartPoint.X + _ent.ArrowSize * _cf / 2, pl.StartPoint.Y - _ent.ArrowSize * _cf / 2), 0, 0, 0);
								pl2.Closed = false;
								pl2.TransformBy(Autodesk.AutoCAD.Geometry.Matrix3d.Rotation(line.Angle, Autodesk.AutoCAD.Geometry.Vector3d.ZAxis, pl.StartPoint));

								_ents.Add(pl2);
							}
							break;
						case ArrowEnum.Arrow:
							{
								// A closed triangle with its tip at the start point, also filled
								// by a solid hatch.
								var pl2 = new Polyline();
								pl2.AddVertexAt(0, pl.StartPoint.Point3DTo2D(), 0, 0, 0);
								pl2.AddVertexAt(1, new Point2d(pl.StartPoint.X + _ent.ArrowSize * _cf, pl.StartPoint.Y + (_ent.ArrowSize / arrowRcpr) * _cf), 0, 0, 0);
								pl2.AddVertexAt(2, new Point2d(pl.StartPoint.X + _ent.ArrowSize * _cf, pl.StartPoint.Y - (_ent.ArrowSize / arrowRcpr) * _cf), 0, 0, 0);
								pl2.Closed = true;
								pl2.TransformBy(Autodesk.AutoCAD.Geometry.Matrix3d.Rotation(line.Angle, Autodesk.AutoCAD.Geometry.Vector3d.ZAxis, pl.StartPoint));

								_ents.Add(pl2);

								var pts2d = new Point2dCollection();
								for (int i = 0; i < pl2.NumberOfVertices; i++)
								{
									pts2d.Add(pl2.GetPoint2dAt(i));
								}
								pts2d.Add(pl2.GetPoint2dAt(0));

								DoubleCollection plineBulges =
									new DoubleCollection(new double[] { 0, 0, 0 });

								//Add the new object to hatch
								Hatch hatch = new Hatch() { PatternScale = 1 };
								hatch.SetHatchPattern(HatchPatternType.PreDefined, "SOLID");
								hatch.AppendLoop(HatchLoopTypes.Outermost, pts2d, plineBulges);

								_ents.Add(hatch);
							}
							break;
						case ArrowEnum.OpenArrow:
							{
								var pl2 = new Polyline();
								// The same triangle as Arrow, with the tip at vertex 1, left open
								// and not hatched.
								pl2.AddVertexAt(0, new Point2d(pl.StartPoint.X + _ent.ArrowSize * _cf, pl.StartPoint.Y + (_ent.ArrowSize / arrowRcpr) * _cf), 0, 0, 0);
								pl2.AddVertexAt(1, pl.StartPoint.Point3DTo2D(), 0, 0, 0);
								pl2.AddVertexAt(2, new Point2d(pl.StartPoint.X + _ent.ArrowSize * _cf, pl.StartPoint.Y - (_ent.ArrowSize / arrowRcpr) * _cf), 0, 0, 0);
								pl2.Closed = false;
								pl2.TransformBy(Autodesk.AutoCAD.Geometry.Matrix3d.Rotation(line.Angle, Autodesk.AutoCAD.Geometry.Vector3d.ZAxis, pl.StartPoint));

								_ents.Add(pl2);
							}
							break;
						case ArrowEnum.CloseArrow:
							{
								var pl2 = new Polyline();
								// The same outline as OpenArrow, but closed, still without a
								// hatch.
								pl2.AddVertexAt(0, new Point2d(pl.StartPoint.X + _ent.ArrowSize * _cf, pl.StartPoint.Y + (_ent.ArrowSize / arrowRcpr) * _cf), 0, 0, 0);
								pl2.AddVertexAt(1, pl.StartPoint.Point3DTo2D(), 0, 0, 0);
								pl2.AddVertexAt(2, new Point2d(pl.StartPoint.X + _ent.ArrowSize * _cf, pl.StartPoint.Y - (_ent.ArrowSize / arrowRcpr) * _cf), 0, 0, 0);
								pl2.Closed = true;
								pl2.TransformBy(Autodesk.AutoCAD.Geometry.Matrix3d.Rotation(line.Angle, Autodesk.AutoCAD.Geometry.Vector3d.ZAxis, pl.StartPoint));

								_ents.Add(pl2);
							}
							break;
						case ArrowEnum.None:
							break;
					}

					// When rows stack upward, a reversed copy is used so the first string still
					// ends up on the top row, and _ent.Texts itself is not reordered. When rows
					// stack downward, list order already puts it on top.
					List<string> texts = _ent.Texts;
					if (direction > 0)
					{
						texts = _ent.Texts.ToList();
						texts.Reverse();
					}
					List<DBText> dbtexts = new List<DBText>();
					foreach (string s in texts)
					{
						// Null or empty strings get no text and no shelf, so the later rows close
						// up.
						if (!string.IsNullOrEmpty(s))
						{
							var dbtext = new DBText
							{
								TextString = s,
								Height = _ent.TextProps.Height * _cf,
								Rotation = _ent.TextProps.Rotation
							};
							// This runs before the extents are read, so any change it makes to
							// dbtext counts in the measured size.
							_ent.TextProps.GetTextStyleIDFromHandle(dbtext);
							dbtexts.Add(dbtext);

							Point3d maxPoint = dbtext.GeometricExtents.MaxPoint;
							Point3d minPoint = dbtext.GeometricExtents.MinPoint;
							tw = maxPoint.X - minPoint.X;
							Th = maxPoint.Y - minPoint.Y;

							if (tw > tX)
							{
								tX = tw;
							}
						}
					}

					// textOffset is the X shift from the leader end. For example, on the right
					// side with aOffset = bOffset = 1, tX = 10 and tw = 6: Left gives 1, Center 3
					// and Right 5, so the text spans 1–7, 3–9 or 5–11 on a shelf 12 long.
					for (int i = 0; i < dbtexts.Count; i++)
					{
						if (_ent.Orientation == OrientationSideEnum.Rigth)
						{
							switch (_ent.TextAlignment)
							{
								case AlignmentSideEnum.Left:
									textOffset = aOffset;
									break;
								case AlignmentSideEnum.Center:
									{
										Point3d maxPoint = dbtexts[i].GeometricExtents.MaxPoint;
										Point3d minPoint = dbtexts[i].GeometricExtents.MinPoint;
										tw = maxPoint.X - minPoint.X;
										textOffset = (tX - tw + aOffset + bOffset) / 2;
									}
									break;
								case AlignmentSideEnum.Rigth:
									{
										Point3d maxPoint = dbtexts[i].GeometricExtents.MaxPoint;
										Point3d minPoint = dbtexts[i].GeometricExtents.MinPoint;
										tw = maxPoint.X - minPoint.X;
										textOffset = aOffset + tX - tw;
									}
									break;
							}
						}
						else
						{
							// On the left side the offsets mirror. With the same numbers, Left
							// gives −11, Center −9 and Right −7, keeping the text inside a shelf
							// that runs to −12.
							switch (_ent.TextAlignment)
							{
								case AlignmentSideEnum.Left:
									textOffset = -bOffset - tX;
									break;
								case AlignmentSideEnum.Center:
									{
										Point3d maxPoint = dbtexts[i].GeometricExtents.MaxPoint;
										Point3d minPoint = dbtexts[i].GeometricExtents.MinPoint;
										tw = maxPoint.X - minPoint.X;
										textOffset = -(tX + aOffset + bOffset) / 2 - tw / 2;
									}
									break;
								case AlignmentSideEnum.Rigth:
									{
										Point3d maxPoint = dbtexts[i].GeometricExtents.MaxPoint;
										Point3d minPoint = dbtexts[i].GeometricExtents.MinPoint;
										tw = maxPoint.X - minPoint.X;
										textOffset = -aOffset - tw;
									}
									break;
							}
						}

						// Row i sits cOffset above its shelf, and shelves are Th + 2·cOffset
						// apart. With cOffset 0.5 and Th 2.5, row 1 of an upward leader has Y =
						// end.Y + 4.
						dbtexts[i].Position = new Point3d(pl.EndPoint.X + textOffset, pl.EndPoint.Y + cOffset + (Th + (cOffset * 2)) * direction * i, pl.EndPoint.Z);
					}

					foreach (DBText t in dbtexts)
						_ents.Add(t);

					// The first shelf is a straight line from the leader end. Each later shelf
					// runs vertically from the leader end to its row's level, then horizontally
					// for aOffset + tX + bOffset, so all shelves share one length set by the
					// widest text.
					for (int i = 0; i < dbtexts.Count; i++)
					{
						Polyline pl2 = new Polyline();
						if (_ent.Orientation == OrientationSideEnum.Rigth)
						{
							if (i == 0)
							{
								pl2.AddVertexAt(0, pl.GetPoint2dAt(1), 0, 0, 0);
								pl2.AddVertexAt(1, new Point2d(pl.GetPoint2dAt(1).X + aOffset + tX + bOffset, pl.GetPoint2dAt(1).Y), 0, 0, 0);
							}
							else
							{
								pl2.AddVertexAt(0, pl.GetPoint2dAt(1), 0, 0, 0);
								pl2.AddVertexAt(1, new Point2d(pl.GetPoint2dAt(1).X, pl.GetPoint2dAt(1).Y + (Th + (cOffset * 2)) * i * direction), 0, 0, 0);
								pl2.AddVertexAt(2, new Point2d(pl.GetPoint2dAt(1).X + aOffset + tX + bOffset, pl.GetPoint2dAt(1).Y + (Th + (cOffset * 2)) * i * direction), 0, 0, 0);
							}
						}
						else
						{
							if (i == 0)
							{
								pl2.AddVertexAt(0, pl.GetPoint2dAt(1), 0, 0, 0);
								pl2.AddVertexAt(1, new Point2d(pl.GetPoint2dAt(1).X - aOffset - tX - bOffset, pl.GetPoint2dAt(1).Y), 0, 0, 0);
							}
							else
							{
								pl2.AddVertexAt(0, pl.GetPoint2dAt(1), 0, 0, 0);
								pl2.AddVertexAt(1, new Point2d(pl.GetPoint2dAt(1).X, pl.GetPoint2dAt(1).Y + (Th + (cOffset * 2)) * i * direction), 0, 0, 0);
								pl2.AddVertexAt(2, new Point2d(pl.GetPoint2dAt(1).X - aOffset - tX - bOffset, pl.GetPoint2dAt(1).Y + (Th + (cOffset * 2)) * i * direction), 0, 0, 0);
							}
						}
						_ents.Add(pl2);
					}
				}
			}

			// This runs only after every piece has been added to _ents.
			SetEntitiesProps(pline, _ent.Style);

			return _ents;
		}
	}
}
