/*
 * Builds the AutoCAD geometry for an arc-shaped axis designation: a dash-dot arc copied from a
 * one-segment polyline, straight tangent extensions at both ends, and a chain of marker circles
 * with centred labels beyond the end, plus an optional side marker joined by a leader and a solid
 * arrow. Settings come first from the document's default axis style in init, then optionally from
 * prefixed string tokens parsed by the array constructor, which records success in Correct.
 * GetEntities reads those settings and the polyline on each call and returns newly created
 * entities, refreshing Scale when Anno is set. The nested name classes supply each marker's label
 * text.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Globalization;

using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Geometry;

using SPDS.NET.Styles;

namespace SPDS.NET.Entities.Ver2019
{
	class AxisArcClass : BaseEntityClass
	{
		#region - Fields -

		/// <summary>
		/// Last marker count accepted by the MarkerCount setter (1 to 3); stays 0 until a valid
		/// count is set, and its pattern is re-applied when a later value is out of range.
		/// </summary>
		private int p_markercount = 0;
		private bool p_marker0 = false;

		/// <summary>
		/// Backs Correct: set true only at the end of a constructor that ran without exception.
		/// </summary>
		private bool p_correct = false;

		#region → Text Fields →

		/// <summary>
		/// Placeholders that init replaces; if init throws inside the array constructor these
		/// remain, with null parts whose ToString gives an empty string.
		/// </summary>
		private AxisName1Class p_text1 = new AxisName1Class();
		private AxisName2Class p_text2 = new AxisName2Class();
		private AxisName3Class p_text3 = new AxisName3Class();
		private AxisName0Class p_text0 = new AxisName0Class();
		private TextPropClass p_textprops = new TextPropClass();

		#endregion

		#endregion

		#region - Constructors -

		/// <summary>
		/// Builds an instance purely from style defaults; an exception from init propagates here
		/// instead of clearing Correct.
		/// </summary>
		public AxisArcClass()
		{
			init();
			p_correct = true;
		}

		/// <summary>
		/// Each token is a two- or three-character key followed by its value, e.g. "tn1A" sets
		/// Text1.Name to "A" and "m2True" turns on Marker2. init runs first, so absent keys keep
		/// their defaults; any parse or lookup failure jumps to the catch, keeping the values read
		/// so far and leaving Correct false.
		/// </summary>
		public AxisArcClass(string[] data)
		{
			try
			{
				init();

				this.EntityType = EntityTypeEnum.AxisArc;

				int l;
				foreach (var d in data)
				{
					// Tokens of two characters or fewer carry no value and are skipped; this also
					// keeps the three-character Substring calls below in range.
					if (d.Length <= 2) continue;
					l = 2;

					#region Read Style
					// Every key block below is tested against every token; no two-character key is
					// the start of a three-character key (tp, tn, ts and ms are not keys), so a
					// token matches at most one block.
					if (d.Substring(0, l) == "si")
					{
						long styleid = Convert.ToInt64(d.Substring(l, d.Length - l), CultureInfo.InvariantCulture);
						// An id not found in the document's styles, or not an axis style, falls
						// back to a fresh AxisStyleClass instead of failing.
						this.Style = MainClass.GetStylesByDoc().GetStyle(EntityTypeEnum.AxisArc, styleid) as AxisStyleClass ?? new AxisStyleClass();
					}
					#endregion

					//Читаем радиусы
					#region Read Radius
					l = 2;
					// Numbers are parsed with the invariant culture, so a dot is the decimal
					// separator whatever the user's locale.
					switch (d.Substring(0, l))
					{
						case "r0":
							this.Radius0 = Convert.ToDouble(d.Substring(l, d.Length - l), CultureInfo.InvariantCulture);
							break;
						case "r1":
							this.Radius1 = Convert.ToDouble(d.Substring(l, d.Length - l), CultureInfo.InvariantCulture);
							break;
						case "r2":
							this.Radius2 = Convert.ToDouble(d.Substring(l, d.Length - l), CultureInfo.InvariantCulture);
							break;
						case "r3":
							this.Radius3 = Convert.ToDouble(d.Substring(l, d.Length - l), CultureInfo.InvariantCulture);
							break;
						case "as":
							this.ArrowSize = Convert.ToDouble(d.Substring(l, d.Length - l), CultureInfo.InvariantCulture);
							break;
					}
					#endregion

					//Читаем префиксы
					#region Read Prefix
					l = 3;
					switch (d.Substring(0, l))
					{
						case "tp0":
							this.Text0.Prefix = d.Substring(l, d.Length - l);
							break;
						case "tp1":
							this.Text1.Prefix = d.Substring(l, d.Length - l);
							break;
						case "tp2":
							this.Text2.Prefix = d.Substring(l, d.Length - l);
							break;
						case "tp3":
							this.Text3.Prefix = d.Substring(l, d.Length - l);
							break;
					}
					#endregion

					//Читаем имена
					#region Read Name
					l = 3;
					switch (d.Substring(0, l))
					{
						case "tn0":
							this.Text0.Name = d.Substring(l, d.Length - l);
							break;
						case "tn1":
							this.Text1.Name = d.Substring(l, d.Length - l);
							break;
						case "tn2":
							this.Text2.Name = d.Substring(l, d.Length - l);
							break;
						case "tn3":
							this.Text3.Name = d.Substring(l, d.Length - l);
							break;
					}
					#endregion

					//Читаем окончания
					#region Read Sufix
					l = 3;
					switch (d.Substring(0, l))
					{
						case "ts0":
							this.Text0.Suffix = d.Substring(l, d.Length - l);
							break;
						case "ts1":
							this.Text1.Suffix = d.Substring(l, d.Length - l);
							break;
						case "ts2":
							this.Text2.Suffix = d.Substring(l, d.Length - l);
							break;
						case "ts3":
							this.Text3.Suffix = d.Substring(l, d.Length - l);
							break;
					}
					#endregion

					//Читаем настройки текста
					#region Read TextProperties
					l = 3;
					switch (d.Substring(0, l))
					{
						case "tph":
							this.TextProps.Height = Convert.ToDouble(d.Substring(l, d.Length - l), CultureInfo.InvariantCulture);
							break;
						case "tps":
							// The handle is stored first because the style name is then looked up
							// from it.
							this.TextProps.StyleHandle = Convert.ToInt64(d.Substring(l, d.Length - l), CultureInfo.InvariantCulture);
							this.TextProps.Name = SupportClass.GetTextStyleNameFromHandle(this.TextProps);
							break;
						case "tpr":
							this.TextProps.Rotation = Convert.ToDouble(d.Substring(l, d.Length - l), CultureInfo.InvariantCulture);
							break;
					}
					#endregion

					//Читаем маркеры
					#region Read Marker
					l = 2;
					switch (d.Substring(0, l))
					{
						case "m0":
							// Convert.ToBoolean accepts only "True" or "False" (case-insensitive);
							// anything else throws and marks the entity incorrect.
							this.Marker0 = Convert.ToBoolean(d.Substring(l, d.Length - l), CultureInfo.InvariantCulture);
							break;
						case "m1":
							this.Marker1 = Convert.ToBoolean(d.Substring(l, d.Length - l), CultureInfo.InvariantCulture);
							break;
						case "m2":
							this.Marker2 = Convert.ToBoolean(d.Substring(l, d.Length - l), CultureInfo.InvariantCulture);
							break;
						case "m3":
							this.Marker3 = Convert.ToBoolean(d.Substring(l, d.Length - l), CultureInfo.InvariantCulture);
							break;
					}
					#endregion

					//Стороны для маркера
					#region Read Marker0Side
					l = 3;
					if (d.Substring(0, l) == "ms0")
					{
						// The integer is cast without a range check; in GetEntities only Left
						// changes the drawing side, every other value draws the zero marker on the
						// positive side.
						this.Marker0Side = ((OrientationSideEnum)Convert.ToInt32(d.Substring(l, d.Length - l), CultureInfo.InvariantCulture));
					}
					#endregion

					//Заполненные маркеры
					#region Read Type
					l = 2;
					switch (d.Substring(0, l))
					{
						case "t0":
							// 0 draws a single circle; 1 makes GetEntities add an inner concentric
							// circle.
							this.Type0 = Convert.ToInt32(d.Substring(l, d.Length - l), CultureInfo.InvariantCulture);
							break;
						case "t1":
							this.Type1 = Convert.ToInt32(d.Substring(l, d.Length - l), CultureInfo.InvariantCulture);
							break;
						case "t2":
							this.Type2 = Convert.ToInt32(d.Substring(l, d.Length - l), CultureInfo.InvariantCulture);
							break;
						case "t3":
							this.Type3 = Convert.ToInt32(d.Substring(l, d.Length - l), CultureInfo.InvariantCulture);
							break;
					}
					#endregion

					#region Offsets
					l = 2;
					switch (d.Substring(0, l))
					{
						case "so":
							this.StartOffset = Convert.ToDouble(d.Substring(l, d.Length - l), CultureInfo.InvariantCulture);
							break;
						case "eo":
							this.EndOffset = Convert.ToDouble(d.Substring(l, d.Length - l), CultureInfo.InvariantCulture);
							break;
						case "o0":
							this.Offset0 = Convert.ToDouble(d.Substring(l, d.Length - l), CultureInfo.InvariantCulture);
							break;
					}
					#endregion

					#region Read Anno and Scales
					l = 2;
					switch (d.Substring(0, l))
					{
						case "an":
							this.Anno = Convert.ToBoolean(d.Substring(l, d.Length - l), CultureInfo.InvariantCulture);
							break;
						case "sc":
							this.Scale = Convert.ToDouble(d.Substring(l, d.Length - l), CultureInfo.InvariantCulture);
							break;
						case "us":
							this.UserScale = Convert.ToDouble(d.Substring(l, d.Length - l), CultureInfo.InvariantCulture);
							break;
					}
					#endregion
				}

				// Runs after all tokens, using the style chosen by si if one was given, so the
				// style's radius, Offset0 and ArrowSize replace any values parsed from r0 to r3,
				// o0 and as above.
				this.Radius0 = this.Style.Radius;
				this.Radius1 = this.Style.Radius;
				this.Radius2 = this.Style.Radius;
				this.Radius3 = this.Style.Radius;
				this.Offset0 = this.Style.Offset0;
				this.ArrowSize = this.Style.ArrowSize;

				p_correct = true;
			}
			catch
			{
				p_correct = false;
			}
		}

		/// <summary>
		/// Resets every drawing setting from the document's default axis style and fixed values:
		/// only marker 1 on, labelled "1", start and end offsets 3 and 10 before scaling,
		/// annotative scaling on. The cast throws if the default style is not an AxisStyleClass.
		/// </summary>
		private void init()
		{
			this.EntityType = EntityTypeEnum.AxisArc;

			this.Style = (AxisStyleClass)MainClass.GetStylesByDoc().GetDefaultStyle(this.EntityType);

			this.Radius0 = this.Style.Radius;
			this.Radius1 = this.Style.Radius;
			this.Radius2 = this.Style.Radius;
			this.Radius3 = this.Style.Radius;

			this.TextProps = new TextPropClass(this.Style.TextHeight, 0, this.Style.TextStyle);

			this.Offset0 = this.Style.Offset0;
			this.ArrowSize = this.Style.ArrowSize;

			this.Text0 = new AxisName0Class("", "", "");
			this.Text1 = new AxisName1Class("", "1", "");
			this.Text2 = new AxisName2Class("", "", "");
			this.Text3 = new AxisName3Class("", "", "");

			this.Marker0 = false;
			this.Marker1 = true;
			this.Marker2 = false;
			this.Marker3 = false;

			this.Type0 = 0;
			this.Type1 = 0;
			this.Type2 = 0;
			this.Type3 = 0;
			this.Marker0Side = OrientationSideEnum.Rigth;

			this.StartOffset = 3;
			this.EndOffset = 10;
			this.Anno = true;
			// Captures the overall scale once; GetEntities recomputes it whenever Anno is true.
			this.Scale = SupportClass.GetOverallScale();
			this.UserScale = 1;
		}
		#endregion

		#region - Arc Creation -

		/// <summary>
		/// Expects a polyline whose first two vertices form the arc, with the bulge read at vertex
		/// 0; later vertices are ignored. Entities are returned in order: axis arc, start and end
		/// extensions, marker 1 with its label, then markers 2 and 3 and the zero-marker group when
		/// enabled. A zero or NaN length yields an empty list.
		/// </summary>
		public List<Autodesk.AutoCAD.DatabaseServices.Entity> GetEntities(Autodesk.AutoCAD.DatabaseServices.Polyline _pline)
		{
			// Annotative entities follow the drawing's overall scale times UserScale, e.g. overall
			// 100 and UserScale 2 give Scale 200; otherwise the stored Scale is kept and UserScale
			// is applied only to the local value, so Scale 50 with UserScale 2 draws at 100
			// without changing the property.
			if (this.Anno)
			{
				this.Scale = SupportClass.GetOverallScale() * this.UserScale;
			}

			double Scale = this.Anno ? this.Scale : this.Scale * this.UserScale;

			List<Autodesk.AutoCAD.DatabaseServices.Entity> ents = new List<Entity>();

			if (Double.IsNaN(_pline.Length) || _pline.Length == 0) return ents;

			Point3d minpoint; //Для масштабирования текста
			Point3d maxpoint; //Для масштабирования текста

			// Fits a circular arc through the start point, the point halfway along the length and
			// the end point, matching the polyline's bulge segment.
			CircularArc3d cc3d = new CircularArc3d(_pline.StartPoint, _pline.GetPointAtDist(_pline.Length / 2), _pline.EndPoint);
			// StartAngle and EndAngle are measured from the arc's ReferenceVector; adding that
			// vector's own angle in the arc plane turns them into angles of the end radii measured
			// from the plane's axis, which every rotation below relies on.
			double angle = cc3d.ReferenceVector.AngleOnPlane(new Plane(cc3d.Center, cc3d.Normal));
			double newstartangle = cc3d.StartAngle + angle;
			double newendangle = cc3d.EndAngle + angle;
			// The bulge sign gives the direction: negative means clockwise from start to end,
			// which sets side to -1.
			double bulge = _pline.GetBulgeAt(0);

			//Осевая линия
			#region Center Line
			ObjectId ltype = SupportClass.GetLineTypeId("DASHDOT_axis");

			Autodesk.AutoCAD.DatabaseServices.Polyline pl = new Autodesk.AutoCAD.DatabaseServices.Polyline();
			pl.LinetypeId = ltype;
			// LinetypeScale follows Scale so the dash pattern grows with the annotation scale.
			pl.LinetypeScale = Scale;
			pl.AddVertexAt(0, _pline.GetPoint2dAt(0), bulge, 0, 0);
			pl.AddVertexAt(1, _pline.GetPoint2dAt(1), 0, 0, 0);
			ents.Add(pl);
			#endregion

			int side = 1;

			#region Start/End Offset Lines
			if (bulge < 0)
			{
				side = -1;
			}

			Point3d pt1 = _pline.StartPoint;
			// Each extension is first laid along +X from its arc end, offset times Scale long,
			// then rotated about that end onto the tangent, pointing away from the arc.
			Point3d pt2 = new Point3d(_pline.StartPoint.X + StartOffset * Scale, _pline.StartPoint.Y, _pline.StartPoint.Z);
			Line line1 = new Line(pt1, pt2);
			line1.LinetypeId = ltype;

			Point3d pt3 = _pline.EndPoint;
			Point3d pt4 = new Point3d(_pline.EndPoint.X + EndOffset * Scale, _pline.EndPoint.Y, _pline.EndPoint.Z);
			Line line2 = new Line(pt3, pt4);
			line2.LinetypeId = ltype;

			// Counter-clockwise case (side is 1). Example with ReferenceVector along +X, arc
			// centred at the origin from (1,0) to (0,1): start rotation 0 minus π/2 turns the
			// start line downward from (1,0), end rotation π/2 plus π/2 turns the end line toward
			// -X from (0,1), both continuing the arc past its ends.
			if (Math.Abs(side - 1) < Tolerance.Global.EqualPoint)
			{
				line1.TransformBy(Matrix3d.Rotation(newstartangle - (0.5 * Math.PI), Vector3d.ZAxis, pt1));
				line2.TransformBy(Matrix3d.Rotation(newendangle + (0.5 * Math.PI), Vector3d.ZAxis, pt3));
			}
			else
			{
				// Clockwise arcs use the mirrored formula π/2 minus the angle at both ends; every
				// marker below repeats this same pair of rotations.
				line1.TransformBy(Matrix3d.Rotation((0.5 * Math.PI) - newstartangle, Vector3d.ZAxis, pt1));
				line2.TransformBy(Matrix3d.Rotation((0.5 * Math.PI) - newendangle, Vector3d.ZAxis, pt3));
			}

			ents.Add(line1);
			ents.Add(line2);
			#endregion

			#region Create First Marker
			// The first marker is drawn regardless of Marker1. Its centre starts EndOffset +
			// Radius1 along +X from the end point and gets the end extension's rotation, so the
			// circle touches the extension's tip: EndOffset 10, Radius1 4, Scale 1 put the centre
			// 14 from the end and the near edge at 10.
			Point3d p1_m1 = new Point3d(_pline.EndPoint.X, _pline.EndPoint.Y, _pline.EndPoint.Z);
			Point3d p1_m2 = new Point3d(_pline.EndPoint.X + (EndOffset + Radius1) * Scale, _pline.EndPoint.Y, _pline.EndPoint.Z);
			Circle markcir1 = new Circle(p1_m2, Vector3d.ZAxis, Radius1 * Scale);
			markcir1.LinetypeId = SupportClass.GetLineTypeId("Continuous");
			if (Math.Abs(side - 1) < Tolerance.Global.EqualPoint)
			{
				markcir1.TransformBy(Matrix3d.Rotation(newendangle + (0.5 * Math.PI), Vector3d.ZAxis, p1_m1));
			}
			else
			{
				markcir1.TransformBy(Matrix3d.Rotation((0.5 * Math.PI) - newendangle, Vector3d.ZAxis, p1_m1));
			}

			ents.Add(markcir1);

			// Type 1 adds a second circle 1 unit (times Scale) smaller, concentric with the
			// marker.
			if (Type1 == 1) //Если надо залить
			{
				ents.Add(new Circle(markcir1.Center, Vector3d.ZAxis, (Radius1 - 1) * Scale));
			}

			// Text failures are swallowed so the marker circle still appears without a label.
			try
			{
				//Текст
				DBText markcir1_text = new DBText();
				// An empty label is written as the literal text "null".
				markcir1_text.TextString = (Text1.ToString().Length == 0) ? "null" : Text1.ToString();
				markcir1_text.Height = TextProps.Height * Scale;
				markcir1_text.Rotation = TextProps.Rotation;
				SupportClass.GetTextStyleIDFromHandle(TextProps, markcir1_text);

				// Extents are read while the text is still at its default position; half the width
				// and height are then subtracted from the circle centre so the label box sits
				// roughly centred.
				maxpoint = markcir1_text.GeometricExtents.MaxPoint;
				minpoint = markcir1_text.GeometricExtents.MinPoint;

				markcir1_text.Position = new Point3d(markcir1.Center.X - ((maxpoint.X - minpoint.X) / 2), markcir1.Center.Y - ((maxpoint.Y - minpoint.Y) / 2), markcir1.Center.Z);

				ents.Add(markcir1_text);
			}
			catch
			{
			}
			#endregion

			#region Create Second Marker
			if (Marker2)
			{
				p1_m1 = new Point3d(_pline.EndPoint.X, _pline.EndPoint.Y, _pline.EndPoint.Z);
				// Marker 2 sits just beyond marker 1 with its centre at EndOffset + 2·Radius1 +
				// Radius2, e.g. 10 + 8 + 4 = 22 from the end point, so the two circles touch.
				p1_m2 = new Point3d(_pline.EndPoint.X + (EndOffset + (Radius1 * 2) + Radius2) * Scale, _pline.EndPoint.Y, _pline.EndPoint.Z);
				Circle markcir2 = new Circle(p1_m2, Vector3d.ZAxis, Radius2 * Scale);
				markcir2.LinetypeId = SupportClass.GetLineTypeId("Continuous");
				if (Math.Abs(side - 1) < Tolerance.Global.EqualPoint)
				{
					markcir2.TransformBy(Matrix3d.Rotation(newendangle + (0.5 * Math.PI), Vector3d.ZAxis, p1_m1));
				}
				else
				{
					markcir2.TransformBy(Matrix3d.Rotation((0.5 * Math.PI) - newendangle, Vector3d.ZAxis, p1_m1));
				}

				ents.Add(markcir2);

				if (Type2 == 1) //Если надо залить
				{
					ents.Add(new Circle(markcir2.Center, Vector3d.ZAxis, (Radius2 - 1) * Scale));
				}

				try
				{
					//Текст
					DBText markcir2_text = new DBText();
					markcir2_text.TextString = (Text2.ToString().Length == 0) ? "null" : Text2.ToString();
					markcir2_text.Height = TextProps.Height * Scale;
					markcir2_text.Rotation = TextProps.Rotation;
					SupportClass.GetTextStyleIDFromHandle(TextProps, markcir2_text);

					maxpoint = markcir2_text.GeometricExtents.MaxPoint;
					minpoint = markcir2_text.GeometricExtents.MinPoint;

					markcir2_text.Position = new Point3d(markcir2.Center.X - ((maxpoint.X - minpoint.X) / 2), markcir2.Center.Y - ((maxpoint.Y - minpoint.Y) / 2), markcir2.Center.Z);

					ents.Add(markcir2_text);
				}
				catch
				{
				}
			}
			#endregion

			#region Create Third Marker
			if (Marker3)
			{
				//Маркер 3
				p1_m1 = new Point3d(_pline.EndPoint.X, _pline.EndPoint.Y, _pline.EndPoint.Z);
				// Marker 3 follows at EndOffset + 2·Radius1 + 2·Radius2 + Radius3; its position
				// does not depend on Marker2, so with Marker2 off a gap is left where marker 2
				// would be.
				p1_m2 = new Point3d(_pline.EndPoint.X + (EndOffset + (Radius1 * 2) + (Radius2 * 2) + Radius3) * Scale, _pline.EndPoint.Y, _pline.EndPoint.Z);
				Circle markcir3 = new Circle(p1_m2, Vector3d.ZAxis, Radius3 * Scale);
				markcir3.LinetypeId = SupportClass.GetLineTypeId("Continuous");
				if (Math.Abs(side - 1) < Tolerance.Global.EqualPoint)
				{
					markcir3.TransformBy(Matrix3d.Rotation(newendangle + (0.5 * Math.PI), Vector3d.ZAxis, p1_m1));
				}
				else
				{
					markcir3.TransformBy(Matrix3d.Rotation((0.5 * Math.PI) - newendangle, Vector3d.ZAxis, p1_m1));
				}

				ents.Add(markcir3);

				if (Type3 == 1) //Если надо залить
				{
					ents.Add(new Circle(markcir3.Center, Vector3d.ZAxis, (Radius3 - 1) * Scale));
				}

				try
				{
					//Текст
					DBText markcir3_text = new DBText();
					markcir3_text.TextString = (Text3.ToString().Length == 0) ? "null" : Text3.ToString();
					markcir3_text.Height = TextProps.Height * Scale;
					markcir3_text.Rotation = TextProps.Rotation;
					SupportClass.GetTextStyleIDFromHandle(TextProps, markcir3_text);

					maxpoint = markcir3_text.GeometricExtents.MaxPoint;
					minpoint = markcir3_text.GeometricExtents.MinPoint;

					markcir3_text.Position = new Point3d(markcir3.Center.X - ((maxpoint.X - minpoint.X) / 2), markcir3.Center.Y - ((maxpoint.Y - minpoint.Y) / 2), markcir3.Center.Z);

					ents.Add(markcir3_text);
				}
				catch
				{
				}
			}
			#endregion

			#region Create Zero Marker
			if (Marker0)
			{
				// Left puts the zero marker on the -Y side of marker 1 before rotation; any other
				// side uses +Y.
				int side2 = 1;
				if (Marker0Side == OrientationSideEnum.Left)
				{
					side2 = -1;
				}

				p1_m1 = new Point3d(_pline.EndPoint.X, _pline.EndPoint.Y, _pline.EndPoint.Z);
				// The zero marker centre lies beside marker 1, displaced by Radius1 + Offset0 +
				// Radius0; the leader runs from marker 1's edge at Radius1 to Radius1 + Offset0,
				// the zero circle's near edge. Example: Radius1 4, Offset0 6, Radius0 4 give a
				// leader from 4 to 10 and a centre at 14.
				p1_m2 = new Point3d(_pline.EndPoint.X + (EndOffset + Radius1) * Scale, _pline.EndPoint.Y + ((Radius1 + Offset0 + Radius0) * side2) * Scale, _pline.EndPoint.Z);

				Point3d p2_m1 = new Point3d(_pline.EndPoint.X + (EndOffset + Radius1) * Scale, _pline.EndPoint.Y + ((Radius1) * side2) * Scale, _pline.EndPoint.Z);
				Point3d p2_m2 = new Point3d(_pline.EndPoint.X + (EndOffset + Radius1) * Scale, _pline.EndPoint.Y + ((Radius1 + Offset0) * side2) * Scale, _pline.EndPoint.Z);
				Line zero_line = new Line(p2_m1, p2_m2);

				if (Math.Abs(side - 1) < Tolerance.Global.EqualPoint)
				{
					zero_line.TransformBy(Matrix3d.Rotation(newendangle + (0.5 * Math.PI), Vector3d.ZAxis, p1_m1));
				}
				else
				{
					zero_line.TransformBy(Matrix3d.Rotation((0.5 * Math.PI) - newendangle, Vector3d.ZAxis, p1_m1));
				}

				ents.Add(zero_line);

				//Стрелка
				Autodesk.AutoCAD.DatabaseServices.Polyline zero_arrow = new Autodesk.AutoCAD.DatabaseServices.Polyline();
				zero_arrow.AddVertexAt(0, SupportClass.Point3DTo2D(p2_m2), 0, 0, 0);
				// The arrow tip is the leader's far end; its base lies ArrowSize back toward
				// marker 1 and is 1 unit wide (±0.5 times Scale). All three vertices are built
				// unrotated, then given the leader's rotation.
				zero_arrow.AddVertexAt(1, new Point2d(p1_m2.X + 0.5 * Scale, p2_m2.Y - (ArrowSize * side2) * Scale), 0, 0, 0);
				zero_arrow.AddVertexAt(2, new Point2d(p1_m2.X - 0.5 * Scale, p2_m2.Y - (ArrowSize * side2) * Scale), 0, 0, 0);

				if (Math.Abs(side - 1) < Tolerance.Global.EqualPoint) zero_arrow.TransformBy(Matrix3d.Rotation(newendangle + (0.5 * Math.PI), Vector3d.ZAxis, p1_m1));
				else zero_arrow.TransformBy(Matrix3d.Rotation((0.5 * Math.PI) - newendangle, Vector3d.ZAxis, p1_m1));

				ents.Add(zero_arrow);

				//Штриховка - вталкивания
				Point2dCollection ext = new Point2dCollection();
				// The hatch boundary is taken from the already rotated arrow vertices and closed
				// by repeating the first point.
				for (int f = 0; f < zero_arrow.NumberOfVertices; f++)
				{
					ext.Add(zero_arrow.GetPoint2dAt(f));
				}
				ext.Add(zero_arrow.GetPoint2dAt(0));

				// One zero bulge per boundary edge: four points make three straight edges.
				DoubleCollection ddirs = new DoubleCollection();
				ddirs.Add(0.0);
				ddirs.Add(0.0);
				ddirs.Add(0.0);

				Hatch hatch = new Hatch();
				hatch.PatternScale = 1.0;
				hatch.SetHatchPattern(HatchPatternType.PreDefined, "SOLID");
				hatch.AppendLoop(HatchLoopTypes.Default, ext, ddirs);

				ents.Add(hatch);

				// p1_m2 now holds the zero marker centre computed above, not marker 1's.
				Circle markcir0 = new Circle(p1_m2, Vector3d.ZAxis, Radius0 * Scale);
				markcir0.LinetypeId = SupportClass.GetLineTypeId("Continuous");
				if (Math.Abs(side - 1) < Tolerance.Global.EqualPoint)
				{
					markcir0.TransformBy(Matrix3d.Rotation(newendangle + (0.5 * Math.PI), Vector3d.ZAxis, p1_m1));
				}
				else
				{
					markcir0.TransformBy(Matrix3d.Rotation((0.5 * Math.PI) - newendangle, Vector3d.ZAxis, p1_m1));
				}

				ents.Add(markcir0);

				if (Type0 == 1) //Если надо залить
				{
					ents.Add(new Circle(markcir0.Center, Vector3d.ZAxis, (Radius0 - 1) * Scale));
				}

				try
				{	//Текст
					DBText markcir0_text = new DBText();
					markcir0_text.TextString = (Text0.ToString().Length == 0) ? "null" : Text0.ToString();
					markcir0_text.Height = TextProps.Height * Scale;
					markcir0_text.Rotation = TextProps.Rotation;
					SupportClass.GetTextStyleIDFromHandle(TextProps, markcir0_text);

					maxpoint = markcir0_text.GeometricExtents.MaxPoint;
					minpoint = markcir0_text.GeometricExtents.MinPoint;

					markcir0_text.Position = new Point3d(markcir0.Center.X - ((maxpoint.X - minpoint.X) / 2), markcir0.Center.Y - ((maxpoint.Y - minpoint.Y) / 2), markcir0.Center.Z);

					ents.Add(markcir0_text);
				}
				catch
				{
				}
			}
			#endregion

			// Colour is applied to all entities at once, after every one is created, from the
			// source polyline's colour and the style's colour.
			SupportClass.SetColor(ents, _pline.Color, this.Style.Color);

			return ents;
		}
		#endregion

		#region - Properties -

		/// <summary>
		/// When true, GetEntities refreshes Scale from the drawing's overall scale before drawing.
		/// </summary>
		public bool Anno { get; set; }

		public double UserScale { get; set; }

		/// <summary>
		/// Количество активных маркеров
		/// </summary>
		public int MarkerCount
		{
			// Counts markers 1 to 3 and writes the count back through the setter, which normalises
			// them to a leading run: Marker2 alone on becomes Marker1 on and Marker2 off. With
			// none on, the setter keeps the previous count and re-applies its pattern while 0 is
			// still returned.
			get
			{
				int tmp = 0;
				if (this.Marker1) tmp++;
				if (this.Marker2) tmp++;
				if (this.Marker3) tmp++;

				this.MarkerCount = tmp;
				return tmp;
			}
			// Values outside 1 to 3 are not stored, yet the stored count's pattern is still
			// re-applied; Marker0 is never touched.
			set
			{
				if (value > 0 && value < 4)
				{
					p_markercount = value;
				}

				if (p_markercount == 1)
				{
					this.Marker1 = true;
					this.Marker2 = false;
					this.Marker3 = false;
				}

				if (p_markercount == 2)
				{
					this.Marker1 = true;
					this.Marker2 = true;
					this.Marker3 = false;
				}

				if (p_markercount == 3)
				{
					this.Marker1 = true;
					this.Marker2 = true;
					this.Marker3 = true;
				}
			}
		}

		public AxisName1Class Text1
		{
			get { return p_text1; }
			set { p_text1 = value; }
		}
		public AxisName2Class Text2
		{
			get { return p_text2; }
			set { p_text2 = value; }
		}
		public AxisName3Class Text3
		{
			get { return p_text3; }
			set { p_text3 = value; }
		}
		public string TextStyle
		{
			get { return TextProps.Name; }
			// If no handle is found for the new name, Name changes while StyleHandle keeps its
			// previous value.
			set
			{
				TextProps.Name = value;
				long style = -1;
				if (SupportClass.GetTextStylesHandle(TextProps.Name, ref style))
				{
					TextProps.StyleHandle = style;
				}
			}
		}
		public double TextHeight
		{
			get { return TextProps.Height; }
			set { TextProps.Height = value; }
		}
		public bool Marker0
		{
			get { return p_marker0; }
			set { p_marker0 = value; }
		}
		public AxisName0Class Text0
		{
			get { return p_text0; }
			set { p_text0 = value; }
		}
		public OrientationSideEnum Marker0Side { get; set; }
		public double StartOffset { get; set; }

		/// <summary>
		/// Type0 0 maps to Type1 and any other value to Type2; the setter writes only 0 or 1.
		/// Markers 1 to 3 below use the same mapping.
		/// </summary>
		public MarkerTypeEnum Marker0Type
		{
			get
			{
				if (this.Type0 == 0) return MarkerTypeEnum.Type1;
				else return MarkerTypeEnum.Type2;
			}
			set
			{
				if (value == MarkerTypeEnum.Type1) this.Type0 = 0;
				else this.Type0 = 1;
			}
		}
		public MarkerTypeEnum Marker1Type
		{
			get
			{
				if (this.Type1 == 0) return MarkerTypeEnum.Type1;
				else return MarkerTypeEnum.Type2;
			}
			set
			{
				if (value == MarkerTypeEnum.Type1) this.Type1 = 0;
				else this.Type1 = 1;
			}
		}
		public MarkerTypeEnum Marker2Type
		{
			get
			{
				if (this.Type2 == 0) return MarkerTypeEnum.Type1;
				else return MarkerTypeEnum.Type2;
			}
			set
			{
				if (value == MarkerTypeEnum.Type1) this.Type2 = 0;
				else this.Type2 = 1;
			}
		}
		public MarkerTypeEnum Marker3Type
		{
			get
			{
				if (this.Type3 == 0) return MarkerTypeEnum.Type1;
				else return MarkerTypeEnum.Type2;
			}
			set
			{
				if (value == MarkerTypeEnum.Type1) this.Type3 = 0;
				else this.Type3 = 1;
			}
		}
		public AxisStyleClass Style { get; set; }
		public TextPropClass TextProps
		{
			get { return p_textprops; }
			set { p_textprops = value; }
		}
		public int Type0 { get; set; }
		public int Type1 { get; set; }
		public int Type2 { get; set; }
		public int Type3 { get; set; }
		public double Radius0 { get; set; }
		public double Radius1 { get; set; }
		public double Radius2 { get; set; }
		public double Radius3 { get; set; }
		public bool Marker1 { get; set; }
		public bool Marker2 { get; set; }
		public bool Marker3 { get; set; }
		/// <summary>
		/// True after the default constructor or a fully parsed token array; false if parsing
		/// threw.
		/// </summary>
		public bool Correct { get { return p_correct; } }
		public double EndOffset { get; set; }
		public double Offset0 { get; set; }
		public double ArrowSize { get; set; }

		//Точки дуги (формат Polyline)
		public Point3d StartPoint { get; set; }
		public Point3d EndPoint { get; set; }
		public double Bulge { get; set; }
		#endregion

		#region - Sections -

		//Основные классы
		internal class AxisName0Class
		{
			/// <summary>
			/// Leaves Prefix, Name and Suffix null; ToString then yields an empty string because
			/// string concatenation treats null as empty.
			/// </summary>
			public AxisName0Class() { }

			public AxisName0Class(string _prefix, string _name, string _suffix)
			{
				Prefix = _prefix;
				Name = _name;
				Suffix = _suffix;
			}

			public string Prefix { get; set; }
			public string Name { get; set; }
			public string Suffix { get; set; }

			[Browsable(false)]
			public override string ToString()
			{
				// The drawn label is the plain concatenation, e.g. prefix "A", name "1", empty
				// suffix gives "A1".
				return this.Prefix + this.Name + this.Suffix;
			}
		}

		/// <summary>
		/// Same shape as AxisName0Class; supplies the label of the always-drawn first marker.
		/// </summary>
		internal class AxisName1Class
		{
			public AxisName1Class() { }

			public AxisName1Class(string _prefix, string _name, string _suffix)
			{
				Prefix = _prefix;
				Name = _name;
				Suffix = _suffix;
			}

			public string Prefix { get; set; }
			public string Name { get; set; }
			public string Suffix { get; set; }

			[Browsable(false)]
			public override string ToString()
			{
				return this.Prefix + this.Name + this.Suffix;
			}
		}

		/// <summary>
		/// Same shape as AxisName0Class; supplies marker 2's label.
		/// </summary>
		internal class AxisName2Class
		{
			public AxisName2Class() { }

			public AxisName2Class(string _prefix, string _name, string _suffix)
			{
				Prefix = _prefix;
				Name = _name;
				Suffix = _suffix;
			}

			public string Prefix { get; set; }
			public string Name { get; set; }
			public string Suffix { get; set; }

			[Browsable(false)]
			public override string ToString()
			{
				return this.Prefix + this.Name + this.Suffix;
			}
		}

		/// <summary>
		/// Same shape as AxisName0Class; supplies marker 3's label.
		/// </summary>
		internal class AxisName3Class
		{
			public AxisName3Class() { }

			public AxisName3Class(string _prefix, string _name, string _suffix)
			{
				Prefix = _prefix;
				Name = _name;
				Suffix = _suffix;
			}

			public string Prefix { get; set; }
			public string Name { get; set; }
			public string Suffix { get; set; }

			[Browsable(false)]
			public override string ToString()
			{
				return this.Prefix + this.Name + this.Suffix;
			}
		}
		#endregion
	}
}
