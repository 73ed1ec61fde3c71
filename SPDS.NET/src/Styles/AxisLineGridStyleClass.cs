/*
 * Holds the settings of an axis-line grid style and converts them between three forms: defaults
 * built from the current document, attributes read through an XmlReader, and tagged text items.
 * Init reads an array of items, each a two- or three-letter tag followed by its value. XDataString
 * writes the same tags, joined and ended by '|'. Both map the axis line style and the dimension
 * style between a name (kept here) and an ID or handle (kept in the text), using the styles of the
 * current document. Every loaded style ends marked valid or invalid through SetCorrectTrue or
 * SetCorrectFalse.
 */
using Autodesk.AutoCAD.Colors;
using SPDS.NET.Helpers;
using System;
using System.ComponentModel;
using System.Drawing.Design;
using System.Globalization;
using System.Linq;
using System.Text;
using System.Xml;
using System.Xml.Serialization;

namespace SPDS.NET.Styles
{
	public class AxisLineGridStyleClass : BaseStyleClass
	{
		/// <summary>
		/// Hidden from the property grid and carried only by the "mo" tag in the text form. The
		/// XmlReader constructor does not read it, so a style loaded that way keeps 3.
		/// </summary>
		[Browsable(false)]
		public double MinMarkersDist { get; set; } = 3d;

		public AxisLineGridStyleClass()
		: base(EntityTypeEnum.AxisLineGrid)
		{
			// The first axis style found becomes the default. If there are none, AxisLineStyle
			// stays the empty string set below.
			var axisStyles = MainClass.GetStylesByDoc(null).GetAxisStyles();

			MinDist = 3d;
			AxisLineStyle = "";
			if (axisStyles != null && axisStyles.Count > 0)
			{
				AxisLineStyle = axisStyles[0].Name;
			}
			DimOffsetA = 20;
			DimOffsetD = 20;
			DimStepA = 7;
			DimStepD = 7;
			DimTotal = true;
			DimChain = true;
			DimStyleName = ConstantClass.DimStyleName;
			DimLayerName = MainClass.lang.Styles.Current;
			// Index 256 is the AutoCAD color index for ByLayer, so the dimension color follows its
			// layer by default.
			DimColor = Color.FromColorIndex(ColorMethod.ByLayer, 256);

			Anno = true;

			SetCorrectTrue();
		}

		public AxisLineGridStyleClass(XmlReader reader)
		: base(reader, EntityTypeEnum.AxisLineGrid)
		{
			MinDist = reader.ReadDouble("MinDist");
			AxisLineStyle = reader.ReadText("AxisLineStyle");
			DimTotal = reader.ReadBool("DimTotal");
			DimChain = reader.ReadBool("DimChain");
			DimOffsetA = reader.ReadDouble("DimOffsetA");
			DimOffsetD = reader.ReadDouble("DimOffsetD");
			DimStepA = reader.ReadDouble("DimStepA");
			DimStepD = reader.ReadDouble("DimStepD");
			DimStyleName = reader.ReadText("DimStyleName");
			DimLayerName = reader.ReadText("DimLayerName");
			// 192 is the numeric value of ColorMethod.ByLayer; together with 256 it gives the same
			// color as the default constructor.
			DimColor = Color.FromColorIndex((ColorMethod)reader.ReadInt("DimColorMethod", 192), reader.ReadShort("DimColorIndex", 256));

			Anno = reader.ReadBool("Anno");

			SetCorrectTrue();
		}

		[StylePropName("anno")]
		[Description("")]
		[StylePropCategory("bydef")]
		[TypeConverter(typeof(BooleanTypeConverter))]
		[XmlAttribute("Anno")]
		public bool Anno { get; set; }

		[StylePropName("mindist")]
		[Description("")]
		[StylePropCategory("global")]
		[XmlAttribute("MinDist")]
		public double MinDist { get; set; }

		[StylePropName("axislinestyle")]
		[Description("")]
		[StylePropCategory("global")]
		[XmlAttribute("AxisLineStyle")]
		[TypeConverter(typeof(StyleNameGConverter))]
		public string AxisLineStyle { get; set; }

		[StylePropName("dimtotal")]
		[Description("")]
		[StylePropCategory("bydef")]
		[XmlAttribute("DimTotal")]
		[TypeConverter(typeof(BooleanTypeConverter))]
		public bool DimTotal { get; set; }

		[StylePropName("dimchain")]
		[Description("")]
		[StylePropCategory("bydef")]
		[XmlAttribute("DimChain")]
		[TypeConverter(typeof(BooleanTypeConverter))]
		public bool DimChain { get; set; }

		[StylePropName("dimoffseta")]
		[Description("")]
		[StylePropCategory("bydef")]
		[XmlAttribute("DimOffsetA")]
		public double DimOffsetA { get; set; }

		[StylePropName("dimoffsetd")]
		[Description("")]
		[StylePropCategory("bydef")]
		[XmlAttribute("DimOffsetD")]
		public double DimOffsetD { get; set; }

		[StylePropName("dimstepa")]
		[Description("")]
		[StylePropCategory("bydef")]
		[XmlAttribute("DimStepA")]
		public double DimStepA { get; set; }

		[StylePropName("dimstepd")]
		[Description("")]
		[StylePropCategory("bydef")]
		[XmlAttribute("DimStepD")]
		public double DimStepD { get; set; }

		[StylePropName("dimstylename")]
		[Description("")]
		[StylePropCategory("bydef")]
		[XmlAttribute("DimStyleName")]
		[TypeConverter(typeof(DimStyleNameConverter))]
		public string DimStyleName { get; set; }

		[StylePropName("dimlayername")]
		[Description("")]
		[StylePropCategory("bydef")]
		[TypeConverter(typeof(LayerNameConverter))]
		[XmlAttribute("DimLayerName")]
		public string DimLayerName { get; set; }

		[StylePropName("dimcolor")]
		[Description("")]
		[StylePropCategory("bydef")]
		[TypeConverter(typeof(ColorConverter))]
		[Editor(typeof(ColorEditor), typeof(UITypeEditor))]
		[XmlIgnore]
		public Color DimColor { get; set; }

		/// <summary>
		/// DimColor is XmlIgnore, so XML serialization stores the color through this attribute and
		/// DimColorMethod. The setter keeps the current method, so the two attributes can be
		/// applied in either order.
		/// </summary>
		[Browsable(false)]
		[XmlAttribute("DimColorIndex")]
		public short DimColorIndex
		{
			get { return DimColor.ColorIndex; }
			set
			{
				DimColor = Color.FromColorIndex(DimColor.ColorMethod, value);
			}
		}

		[Browsable(false)]
		[XmlAttribute("DimColorMethod")]
		public int DimColorMethod
		{
			get { return (int)DimColor.ColorMethod; }
			set
			{
				// Rebuilds the color with the new method and the existing index, keeping
				// DimColorIndex unchanged.
				DimColor = Color.FromColorIndex((ColorMethod)value, DimColor.ColorIndex);
			}
		}

		/// <summary>
		/// Any exception while parsing, including a malformed number or an item shorter than two
		/// characters, lands in the catch and marks the style invalid. Properties assigned before
		/// the failure keep their new values.
		/// </summary>
		public override void Init(string[] data)
		{
			try
			{
				int firstchar;
				// ColorMethod.None marks "tag not seen", so a color is applied only when its
				// method tag was present.
				ColorMethod colormet = ColorMethod.None;
				short colorind = 256;
				ColorMethod colormetDim = ColorMethod.None;
				short colorindDim = 256;

				var dimList = SupportClass.GetAllDimStyles();
				// odo and osd hold the single offset and step from the "do" and "ds" tags. The
				// four dimension values are reset to NaN so the code below can tell whether their
				// own three-letter tags appeared.
				double odo = double.NaN;
				double osd = double.NaN;
				DimOffsetA = double.NaN;
				DimOffsetD = double.NaN;
				DimStepA = double.NaN;
				DimStepD = double.NaN;
				foreach (var item in data.Where(s => !string.IsNullOrEmpty(s)))
				{
					firstchar = 2;

					// The three-letter tags begin with "dm", "dp" or "df". No two-letter case
					// matches these prefixes, so such tags reach the default branch. A new
					// two-letter case with one of these prefixes would take them over.
					string code = item.Substring(0, firstchar);
					switch (code)
					{
						case "id":
							SetID(Convert.ToInt64(item.Substring(firstchar, item.Length - firstchar),
							CultureInfo.InvariantCulture));
							break;

						case "tp":
							StyleType = (EntityTypeEnum)Convert.ToInt32(item.Substring(firstchar, item.Length - firstchar), CultureInfo.InvariantCulture);
							// A different type stops parsing at once. Later items are skipped and
							// the fallbacks below are not applied.
							if (StyleType != EntityTypeEnum.AxisLineGrid)
							{
								SetCorrectFalse();
								return;
							}
							break;

						case "nm":
							Name = item.Substring(firstchar, item.Length - firstchar);
							break;

						case "do":
							odo = Convert.ToDouble(item.Substring(firstchar, item.Length - firstchar), CultureInfo.InvariantCulture);
							break;

						case "md":
							MinDist = Convert.ToDouble(item.Substring(firstchar, item.Length - firstchar), CultureInfo.InvariantCulture);
							break;

						case "mo":
							MinMarkersDist = Convert.ToDouble(item.Substring(firstchar, item.Length - firstchar), CultureInfo.InvariantCulture);
							break;

						case "ds":
							osd = Convert.ToDouble(item.Substring(firstchar, item.Length - firstchar), CultureInfo.InvariantCulture);
							break;

						case "da":
							DimTotal = Convert.ToBoolean(Convert.ToInt32(item.Substring(firstchar, item.Length - firstchar), CultureInfo.InvariantCulture));
							break;

						case "dc":
							DimChain = Convert.ToBoolean(Convert.ToInt32(item.Substring(firstchar, item.Length - firstchar), CultureInfo.InvariantCulture));
							break;

						case "dt":
							var i2 = item.Substring(firstchar, item.Length - firstchar);
							// The first dimension style is the fallback when no handle matches.
							// Handles are compared as invariant decimal strings, the same form
							// XDataString writes. An empty style list makes this index throw,
							// which is caught as an invalid style.
							DimStyleName = dimList[0].Name;
							foreach (var ds in dimList.Where(ds => ds.Id.Handle.Value.ToString(CultureInfo.InvariantCulture) == i2))
							{
								DimStyleName = ds.Name;
								break;
							}
							break;

						case "ln":
							LayerName = item.Substring(firstchar, item.Length - firstchar);
							break;

						case "lc":
							Locked = Convert.ToBoolean(Convert.ToInt32(item.Substring(firstchar, item.Length - firstchar), CultureInfo.InvariantCulture));
							break;

						case "cm":
							colormet = (ColorMethod)Convert.ToInt32(item.Substring(firstchar, item.Length - firstchar), CultureInfo.InvariantCulture);
							break;

						case "ci":
							colorind = (short)Convert.ToInt32(item.Substring(firstchar, item.Length - firstchar), CultureInfo.InvariantCulture);
							break;

						case "as":
							var axlineid = Convert.ToInt64(item.Substring(firstchar, item.Length - firstchar), CultureInfo.InvariantCulture);
							// If no axis style has this ID, the name is left empty.
							AxisLineStyle = "";
							foreach (var axstyle in MainClass.GetStylesByDoc(null).GetAxisStyles())
							{
								if (axstyle.ID == axlineid)
								{
									AxisLineStyle = axstyle.Name;
									break;
								}
							}
							break;

						case "an":
							Anno = Convert.ToBoolean(Convert.ToInt32(item.Substring(firstchar, item.Length - firstchar), CultureInfo.InvariantCulture));
							break;

						case "us":
							UserScale = Convert.ToDouble(item.Substring(firstchar, item.Length - firstchar), CultureInfo.InvariantCulture);
							break;

						default:
							// A three-letter tag with no value (length 3) and any unknown tag are
							// ignored.
							if (item.Length > 3)
							{
								firstchar = 3;
								string code1 = item.Substring(0, firstchar);
								switch (code1)
								{
									case "dmi":
										colorindDim = (short)Convert.ToInt32(item.Substring(firstchar, item.Length - firstchar), CultureInfo.InvariantCulture);
										break;

									case "dpd":
										DimStepD = Convert.ToDouble(item.Substring(firstchar, item.Length - firstchar), CultureInfo.InvariantCulture);
										break;

									case "dfa":
										DimOffsetA = Convert.ToDouble(item.Substring(firstchar, item.Length - firstchar), CultureInfo.InvariantCulture);
										break;

									case "dmc":
										colormetDim = (ColorMethod)Convert.ToInt32(item.Substring(firstchar, item.Length - firstchar), CultureInfo.InvariantCulture);
										break;

									case "dpa":
										DimStepA = Convert.ToDouble(item.Substring(firstchar, item.Length - firstchar), CultureInfo.InvariantCulture);
										break;

									case "dfd":
										DimOffsetD = Convert.ToDouble(item.Substring(firstchar, item.Length - firstchar), CultureInfo.InvariantCulture);
										break;

									case "dml":
										DimLayerName = item.Substring(firstchar, item.Length - firstchar);
										break;
								}
							}
							break;
					}
				}

				//цвет
				if (colormet != ColorMethod.None)
				{
					// A "ci" item without "cm" has no effect, because the color is built only when
					// a method was read.
					Color = Color.FromColorIndex(colormet, colorind);
				}
				if (colormetDim != ColorMethod.None)
				{
					DimColor = Color.FromColorIndex(colormetDim, colorindDim);
				}

				//размерные настройки
				if (double.IsNaN(DimOffsetA) && !double.IsNaN(odo))
				{
					DimOffsetA = odo;
				}
				if (double.IsNaN(DimOffsetD) && !double.IsNaN(odo))
				{
					DimOffsetD = odo;
				}
				if (double.IsNaN(DimOffsetA))
				{
					DimOffsetA = 20;
				}
				if (double.IsNaN(DimOffsetD))
				{
					DimOffsetD = 20;
				}
				// Steps follow the same rule, with the shared "ds" value and a fallback of 7. With
				// "ds5" and no "dpa" or "dpd", both steps become 5.
				if (double.IsNaN(DimStepA) && !double.IsNaN(osd))
				{
					DimStepA = osd;
				}
				if (double.IsNaN(DimStepD) && !double.IsNaN(osd))
				{
					DimStepD = osd;
				}
				if (double.IsNaN(DimStepA))
				{
					DimStepA = 7;
				}
				if (double.IsNaN(DimStepD))
				{
					DimStepD = 7;
				}

				// Marks the style valid only after every item is read and all fallbacks are
				// filled.
				SetCorrectTrue();
			}
			catch (Exception)
			{
				SetCorrectFalse();
			}
		}

		/// <summary>
		/// Writes tp, id, nm, md, mo, da, dc, as, dt, ln, lc, cm, ci, an, us and the seven
		/// three-letter dimension tags. Each item ends with '|', so the string has a trailing
		/// separator. The shared "do" and "ds" tags are never written, so on reading back each
		/// offset and step comes from its own tag.
		/// </summary>
		public override string XDataString()
		{
			var sb = new StringBuilder();
			// The type is written as AxisLineGrid, so Init accepts the string on reading back.
			sb.Append("tp" + ((int)EntityTypeEnum.AxisLineGrid).ToString(CultureInfo.InvariantCulture) + "|");
			sb.Append("id" + ID.ToString(CultureInfo.InvariantCulture) + "|");
			sb.Append("nm" + Name.ToString(CultureInfo.InvariantCulture) + "|");
			sb.Append("md" + MinDist.ToString(CultureInfo.InvariantCulture) + "|");
			sb.Append("mo" + MinMarkersDist.ToString(CultureInfo.InvariantCulture) + "|");
			// Booleans are written as 0 or 1, matching Init, which converts them through an
			// integer.
			sb.Append("da" + Convert.ToInt32(DimTotal).ToString(CultureInfo.InvariantCulture) + "|");
			sb.Append("dc" + Convert.ToInt32(DimChain).ToString(CultureInfo.InvariantCulture) + "|");
			// If no axis style has the stored name, the ID of the document's default AxisLine
			// style is written instead.
			var id = MainClass.GetStylesByDoc(null).GetDefaultStyleId(EntityTypeEnum.AxisLine).ToString(CultureInfo.InvariantCulture);
			foreach (var ls in MainClass.GetStylesByDoc(null).GetAxisStyles())
			{
				if (string.Equals(ls.Name, AxisLineStyle, StringComparison.Ordinal))
				{
					id = ls.ID.ToString(CultureInfo.InvariantCulture);
					break;
				}
			}
			sb.Append("as" + id + "|");
			// Holds the dimension style handle as an invariant decimal string. It falls back to
			// the first style's handle and stays empty when the document has no dimension styles.
			var textstyleid = "";
			var dims = SupportClass.GetAllDimStyles();
			if (dims.Count > 0)
			{
				textstyleid = dims[0].Id.Handle.Value.ToString(CultureInfo.InvariantCulture);
				foreach (var ts in dims)
				{
					if (ts.Name.Equals(DimStyleName, StringComparison.Ordinal))
					{
						textstyleid = ts.Id.Handle.Value.ToString(CultureInfo.InvariantCulture);
						break;
					}
				}
			}
			sb.Append("dt" + textstyleid + "|");
			sb.Append("ln" + LayerName + "|");
			sb.Append("lc" + Convert.ToInt32(Locked).ToString(CultureInfo.InvariantCulture) + "|");
			sb.Append("cm" + ((int)Color.ColorMethod).ToString(CultureInfo.InvariantCulture) + "|");
			sb.Append("ci" + Color.ColorIndex.ToString(CultureInfo.InvariantCulture) + "|");
			sb.Append("an" + Convert.ToInt32(Anno).ToString(CultureInfo.InvariantCulture) + "|");
			sb.Append("us" + UserScale.ToString(CultureInfo.InvariantCulture) + "|");
			// Three-letter dimension tags come after the two-letter ones. Init does not depend on
			// item order, apart from "tp", which ends parsing early when it names another type.
			sb.Append("dml" + DimLayerName + "|");
			sb.Append("dmc" + ((int)DimColor.ColorMethod).ToString(CultureInfo.InvariantCulture) + "|");
			sb.Append("dmi" + DimColor.ColorIndex.ToString(CultureInfo.InvariantCulture) + "|");
			sb.Append("dfa" + DimOffsetA.ToString(CultureInfo.InvariantCulture) + "|");
			sb.Append("dfd" + DimOffsetD.ToString(CultureInfo.InvariantCulture) + "|");
			sb.Append("dpa" + DimStepA.ToString(CultureInfo.InvariantCulture) + "|");
			sb.Append("dpd" + DimStepD.ToString(CultureInfo.InvariantCulture) + "|");
			return sb.ToString();
		}
	}
}
