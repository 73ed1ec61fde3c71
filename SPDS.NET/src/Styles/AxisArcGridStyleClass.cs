/*
 * Holds the settings of an arc axis grid style and moves them between three forms: built-in
 * defaults, XML attributes, and a string of key-prefixed entries kept in drawing extended data.
 * XDataString writes every setting as a short key followed by its value and a "|" separator, and
 * Init reads such entries back. Axis and dimension styles are written as an ID or a handle and
 * turned back into names on reading, falling back to the first style found. Each constructor ends
 * with SetCorrectTrue, while Init ends with SetCorrectTrue or, on a type mismatch or any
 * exception, SetCorrectFalse.
 */
using System;
using System.ComponentModel;
using System.Globalization;
using System.Xml;
using System.Linq;
using System.Collections.Generic;
using System.Text;
using System.Xml.Schema;
using System.Xml.Serialization;
using Autodesk.AutoCAD.Colors;

using SPDS.NET.Helpers;

namespace SPDS.NET.Styles
{
	/// <summary>
	/// Стиль дуговой сетки осей
	/// </summary>
	public class AxisArcGridStyleClass : BaseStyleClass
	{
        /// <summary>
        /// Иницирующий конструктор пустого класса
        /// </summary>
		public AxisArcGridStyleClass() : base(EntityTypeEnum.AxisArcGrid)
		{
			// AxisLineStyle becomes the first axis style's name, or stays empty when no axis
			// styles exist.
			var axisList = MainClass.GetStylesByDoc(null).GetAxisStyles();
			MinDist = 3; MinAngle = 3;
			AxisLineStyle = "";
			if (axisList != null && axisList.Count > 0)
				AxisLineStyle = axisList[0].Name;
			
			// These defaults (offsets 20, steps 7) are the same values Init falls back to when
			// extended data gives neither a specific nor a shared offset or step.
			DimOffsetA = 20; DimOffsetD = 20;
			DimStepA   = 7; DimStepD   = 7;
			DimTotal   = true;
			DimChain   = true;
			DimStyleName      = ConstantClass.DimStyleName;
			DimAngularStyleName = ConstantClass.DimAngularStyleName;
			DimLayerName      = MainClass.lang.Styles.Current;
			// Colour index 256 together with ByLayer makes the dimension colour follow the layer.
			DimColor          = Color.FromColorIndex(ColorMethod.ByLayer, 256);
			Anno              = true;
			SetCorrectTrue();
		}

        /// <summary>
        /// Иницирующий конструктор класса, создающий стиль на основе
        /// параметров, записанных в xmlReader
        /// </summary>
		public AxisArcGridStyleClass(XmlReader reader) : base(reader, EntityTypeEnum.AxisArcGrid)
		{
			MinDist   = XmlReaderHelper.ReadDouble(reader, "MinDist");
			MinAngle  = XmlReaderHelper.ReadDouble(reader, "MinAngle");
			AxisLineStyle = XmlReaderHelper.ReadText (reader, "AxisLineStyle");
			DimTotal  = XmlReaderHelper.ReadBool(reader, "DimTotal");
			DimChain  = XmlReaderHelper.ReadBool(reader, "DimChain");
			DimOffsetA  = XmlReaderHelper.ReadDouble(reader, "DimOffsetA");
			DimOffsetD  = XmlReaderHelper.ReadDouble(reader, "DimOffsetD");
			DimStepA    = XmlReaderHelper.ReadDouble(reader, "DimStepA");
			DimStepD    = XmlReaderHelper.ReadDouble(reader, "DimStepD");
			DimStyleName   = XmlReaderHelper.ReadText(reader, "DimStyleName");
			DimAngularStyleName = XmlReaderHelper.ReadText(reader, "DimAngularStyleName");
			DimLayerName   = XmlReaderHelper.ReadText(reader, "DimLayerName");
			// The colour is stored as two attributes; if they are absent it defaults to ByLayer
			// with index 256.
			DimColor       = Color.FromColorIndex(
				(ColorMethod)XmlReaderHelper.ReadInt(reader,    "DimColorMethod", (int)ColorMethod.ByLayer),
				XmlReaderHelper.ReadShort(reader, "DimColorIndex", 256));
			Anno = XmlReaderHelper.ReadBool(reader, "Anno");
			SetCorrectTrue();
		}

        /// <summary>
        /// Инициализация класса на основе массива данных, прочитанных
        /// из расширенных данных базы данных чертежа
        /// </summary>
		public override void Init(string[] data)
		{
			try
			{
				// Each entry is tested first against the two-letter keys, then against the
				// three-letter keys. The three-letter keys start with "dm", "df" or "dp", which
				// are not two-letter keys, so each entry matches at most one case.
				int offset;
				// ColorMethod.None marks "no colour read", so Color and DimColor are only replaced
				// when their method entry is present; a missing index keeps 256.
				ColorMethod cm = ColorMethod.None;
				short       ci = 256;
				ColorMethod dcm = ColorMethod.None;
				short       dci = 256;
				// Dimension styles are looked up once and shared by the "dt" and "dma" cases. If
				// the list is empty, dList[0] throws and the catch marks the style invalid.
				List<DimStyle> dList = SupportClass.GetAllDimStyles();
				// NaN marks a value as not read yet, so the shared and the separate offsets and
				// steps can be told apart after the loop.
				double dimOffset = double.NaN, dimStep = double.NaN;
				DimOffsetA = double.NaN;
				DimOffsetD = double.NaN;
				DimStepA = double.NaN;
				DimStepD = double.NaN;
				
				foreach (var par in data)
				{
					// Entries of two characters or fewer carry no value, so an empty field written
					// as just its key, such as "dt" or "nm", leaves the property unchanged.
					if (par.Length <= 2) continue;
					offset = 2;

					switch (par.Substring(0, offset))
					{
						case "tp":
							StyleType = (EntityTypeEnum)Convert.ToInt32(par.Substring(offset, par.Length - offset), CultureInfo.InvariantCulture);
							// A different type stops parsing at once; properties set by earlier
							// entries keep their values.
							if (StyleType == EntityTypeEnum.AxisArcGrid) break;
							SetCorrectFalse(); return;
							
						case "id":
							SetID(Convert.ToInt64(par.Substring(offset, par.Length - offset), CultureInfo.InvariantCulture));
							break;
							
						case "nm":
							Name = par.Substring(offset, par.Length - offset);
							break;
							
						case "md":
							MinDist = Convert.ToDouble(par.Substring(offset, par.Length - offset), CultureInfo.InvariantCulture);
							break;
						case "ma":
							MinAngle = Convert.ToDouble(par.Substring(offset, par.Length - offset), CultureInfo.InvariantCulture);
							break;
						case "do":
							dimOffset = Convert.ToDouble(par.Substring(offset, par.Length - offset), CultureInfo.InvariantCulture);
							break;
						case "ds":
							dimStep = Convert.ToDouble(par.Substring(offset, par.Length - offset), CultureInfo.InvariantCulture);
							break;
						case "da":
							DimTotal = Convert.ToBoolean(Convert.ToInt32(par.Substring(offset, par.Length - offset), CultureInfo.InvariantCulture));
							break;
						case "dc":
							DimChain = Convert.ToBoolean(Convert.ToInt32(par.Substring(offset, par.Length - offset), CultureInfo.InvariantCulture));
							break;
						case "dt":
							string handle = par.Substring(offset, par.Length - offset);
							// The handle is matched against each dimension style's handle text;
							// with no match the first dimension style is used.
							DimStyleName = dList[0].Name;
							foreach (DimStyle ds in dList.Where(ds => handle.Equals(ds.Id.Handle.Value.ToString())))
							{
								DimStyleName = ds.Name;
								break;
							}
							break;
							
						case "ln":
							LayerName = par.Substring(offset, par.Length - offset);
							break;
							
						case "lc":
							Locked = Convert.ToBoolean(Convert.ToInt32(par.Substring(offset, par.Length - offset), CultureInfo.InvariantCulture));
							break;
							
						case "cm":
							cm = (ColorMethod)Convert.ToInt32(par.Substring(offset, par.Length - offset), CultureInfo.InvariantCulture);
							break;
						case "ci":
							ci = Convert.ToInt16(par.Substring(offset, par.Length - offset), CultureInfo.InvariantCulture);
							break;
							
						case "as":
							long aID = Convert.ToInt64(par.Substring(offset, par.Length - offset), CultureInfo.InvariantCulture);
							var axList = MainClass.GetStylesByDoc(null).GetAxisStyles();
							// The stored axis style ID is matched against the current axis styles;
							// with no match the first one is used, and an empty list throws into
							// the catch.
							AxisLineStyle = axList[0].Name;
							foreach (var axStyle in axList.Where(style => style.ID == aID))
							{
								AxisLineStyle = axStyle.Name;
								break;
							}
							break;
							
						case "an":
							Anno = Convert.ToBoolean(Convert.ToInt32(par.Substring(offset, par.Length - offset), CultureInfo.InvariantCulture));
							break;
							
						case "us":
							// The scale is parsed as a double, so a value written with a
							// fraction, such as "us1.5", is read in full.
							UserScale = Convert.ToDouble(par.Substring(offset, par.Length - offset), CultureInfo.InvariantCulture);
							break;
					}
					
					// Two-letter entries such as "ma3" also reach this point but match no
					// three-letter case.
					if (par.Length <= 3) continue;
					offset = 3;
					
					switch (par.Substring(0, offset))
					{
						case "dml":
							DimLayerName = par.Substring(offset, par.Length - offset);
							break;
						case "dmc":
							dcm = (ColorMethod)Convert.ToInt32(par.Substring(offset, par.Length - offset), CultureInfo.InvariantCulture);
							break;
						case "dmi":
							dci = (short)Convert.ToInt32(par.Substring(offset, par.Length - offset), CultureInfo.InvariantCulture);
							break;
						case "dma":
							string handle = par.Substring(offset, par.Length - offset);
							// Same handle lookup as "dt", but for the angular dimension style; an
							// entry holding only "dma" is skipped by the length check above.
							DimAngularStyleName = dList[0].Name;
							foreach (DimStyle dms in dList.Where(ds => ds.Id.Handle.Value.ToString() == handle))
							{
								DimAngularStyleName = dms.Name;
								break;
							}
							break;
						case "dfa":
							DimOffsetA = Convert.ToDouble(par.Substring(offset, par.Length - offset), CultureInfo.InvariantCulture);
							break;
						case "dfd":
							DimOffsetD = Convert.ToDouble(par.Substring(offset, par.Length - offset), CultureInfo.InvariantCulture);
							break;
						case "dpa":
							DimStepA = Convert.ToDouble(par.Substring(offset, par.Length - offset), CultureInfo.InvariantCulture);
							break;
						case "dpd":
							DimStepD = Convert.ToDouble(par.Substring(offset, par.Length - offset), CultureInfo.InvariantCulture);
							break;
					}
				}

				// Both colour entries are applied after the loop, so "cm" and "ci" may come in any
				// order.
				if (cm != ColorMethod.None)
				{
					Color = Autodesk.AutoCAD.Colors.Color.FromColorIndex(cm, ci);
				}
				
				if (dcm != ColorMethod.None)
				{
					DimColor = Autodesk.AutoCAD.Colors.Color.FromColorIndex(dcm, dci);
				}

				// A separate offset wins over the shared "do" value. For example, "do15" with
				// "dfa30" gives DimOffsetA 30 and DimOffsetD 15.
				if (double.IsNaN(DimOffsetA) && !double.IsNaN(dimOffset)) {
					DimOffsetA = dimOffset;
				}
				if (double.IsNaN(DimOffsetD) && !double.IsNaN(dimOffset)) {
					DimOffsetD = dimOffset;
				}

				if (double.IsNaN(DimStepA) && !double.IsNaN(dimStep)) {
					DimStepA = dimStep;
				}
				if (double.IsNaN(DimStepD) && !double.IsNaN(dimStep)) {
					DimStepD = dimStep;
				}

				// When neither the separate nor the shared value was present, the constructor
				// defaults apply: offsets 20 and steps 7.
				if (double.IsNaN(DimOffsetA)) { DimOffsetA = 20; }
				if (double.IsNaN(DimOffsetD)) { DimOffsetD = 20; }
				if (double.IsNaN(DimStepA)) { DimStepA = 7; }
				if (double.IsNaN(DimStepD)) { DimStepD = 7; }
				SetCorrectTrue();
			}
			catch
			{
				SetCorrectFalse();
			}
		}

        /// <summary>
        /// Формирование строки расширенных данных
        /// </summary>
		public override string XDataString()
		{
			var sb = new StringBuilder();
			// The type tag is written first as a fixed number, because Init reads entries in order
			// and stops at a "tp" entry whose type differs.
			sb.Append("tp" + 37.ToString(CultureInfo.InvariantCulture) + "|");
			sb.Append("id" + ID.ToString(CultureInfo.InvariantCulture) + "|");
			sb.Append("nm" + Name.ToString(CultureInfo.InvariantCulture) + "|");
			sb.Append("md" + MinDist.ToString(CultureInfo.InvariantCulture) + "|");
			sb.Append("ma" + MinAngle.ToString(CultureInfo.InvariantCulture) + "|");
			sb.Append("da" + Convert.ToInt32(DimTotal).ToString(CultureInfo.InvariantCulture) + "|");
			sb.Append("dc" + Convert.ToInt32(DimChain).ToString(CultureInfo.InvariantCulture) + "|");

			// The axis style name is turned into an ID for storage; if no style has exactly that
			// name, the default axis line style ID is written.
			long axId = MainClass.GetStylesByDoc(null).GetDefaultStyleId(EntityTypeEnum.AxisLine);
			foreach (var axis in MainClass.GetStylesByDoc(null).GetAxisStyles())
			{
				if (String.Equals(axis.Name, AxisLineStyle, StringComparison.Ordinal))
				{
					axId = axis.ID;
					break;
				}
			}
			sb.Append("as" + axId + "|");

			string handle = "";
			var dList = SupportClass.GetAllDimStyles();
			// With no dimension styles the handle stays empty, and the "dt" entry written that way
			// is ignored by Init's length check.
			if (dList.Count > 0) {
				handle = dList[0].Id.Handle.Value.ToString();
				foreach (DimStyle ds in dList.Where(ds => ds.Name == DimStyleName))
				{
					handle = ds.Id.Handle.Value.ToString();
					break;
				}
			}
			sb.Append("dt" + handle + "|");
			
			sb.Append("ln" + LayerName + "|");
			sb.Append("lc" + Convert.ToInt32(Locked).ToString(CultureInfo.InvariantCulture) + "|");
			// The colour is written as method and index, the same pair Init rebuilds with
			// FromColorIndex.
			sb.Append("cm" + ((int)Color.ColorMethod).ToString(CultureInfo.InvariantCulture) + "|");
			sb.Append("ci" + Color.ColorIndex + "|");
			
			sb.Append("an" + Convert.ToInt32(Anno).ToString(CultureInfo.InvariantCulture) + "|");
			// UserScale is written with full double text, which Init reads back as a double.
			sb.Append("us" + UserScale.ToString(CultureInfo.InvariantCulture) + "|");
			// Both separate offsets and steps are always written, so on reading they override any
			// shared "do" or "ds" value.
			sb.Append("dfa" + DimOffsetA.ToString(CultureInfo.InvariantCulture) + "|");
			sb.Append("dfd" + DimOffsetD.ToString(CultureInfo.InvariantCulture) + "|");
			sb.Append("dpa" + DimStepA.ToString(CultureInfo.InvariantCulture) + "|");
			sb.Append("dpd" + DimStepD.ToString(CultureInfo.InvariantCulture) + "|");
			sb.Append("dml" + DimLayerName + "|");
			sb.Append("dmc" + ((int)DimColor.ColorMethod).ToString(CultureInfo.InvariantCulture) + "|");
			sb.Append("dmi" + DimColor.ColorIndex.ToString(CultureInfo.InvariantCulture) + "|");

			// The handle is reset so that an empty dimension style list again yields an empty
			// "dma" entry, which Init skips.
			handle = "";
			if (dList.Count > 0) {
				handle = dList[0].Id.Handle.Value.ToString();
				foreach (DimStyle ds in dList.Where(ds => ds.Name.Equals(DimAngularStyleName, StringComparison.Ordinal)))
				{
					handle = ds.Id.Handle.Value.ToString(CultureInfo.InvariantCulture);
					break;
				}
			}
			sb.Append("dma" + handle + "|");

			return sb.ToString();
		}
		
		/// <summary>
		/// The StylePropName, StylePropCategory and converter attributes drive how each property is
		/// shown in the style editor; XmlAttribute gives the attribute name read by the XML
		/// constructor.
		/// </summary>
		[StylePropName("anno"),
		 Description(""),
		 StylePropCategory("bydef"),
		 TypeConverter(typeof(BooleanTypeConverter)),
		 XmlAttribute("Anno")]
		public bool Anno { get; set; }

		/// <summary>
		/// Defaults to 3 in the empty constructor and is read from "md" in extended data.
		/// </summary>
		[StylePropName("mindist"),
		 Description(""),
		 StylePropCategory("global"),
		 XmlAttribute("MinDist")]
		public double MinDist { get; set; }

		[StylePropName("minangle"),
		 Description(""),
		 StylePropCategory("global"),
		 XmlAttribute("MinAngle")]
		public double MinAngle { get; set; }

		/// <summary>
		/// The four dimension offset and step values share the fallback rules in Init: separate
		/// key, then shared key, then default.
		/// </summary>
		[StylePropName("dimoffseta"),
		 Description(""),
		 StylePropCategory("bydef"),
		 XmlAttribute("DimOffsetA")]
		public double DimOffsetA { get; set; }

		[StylePropName("dimoffsetd"),
		 Description(""),
		 StylePropCategory("bydef"),
		 XmlAttribute("DimOffsetD")]
		public double DimOffsetD { get; set; }

		[StylePropName("dimstepa"),
		 Description(""),
		 StylePropCategory("bydef"),
		 XmlAttribute("DimStepA")]
		public double DimStepA { get; set; }

		[StylePropName("dimstepd"),
		 Description(""),
		 StylePropCategory("bydef"),
		 XmlAttribute("DimStepD")]
		public double DimStepD { get; set; }

		/// <summary>
		/// Stored by name here, but written to extended data as the matching axis style ID.
		/// </summary>
		[StylePropName("axislinestyle"),
		 Description(""),
		 StylePropCategory("global"),
		 XmlAttribute("AxisLineStyle"),
		 TypeConverter(typeof(StyleNameGConverter))]
		public string AxisLineStyle { get; set; }

		/// <summary>
		/// Stored by name, but written to extended data as the matching dimension style handle.
		/// </summary>
		[StylePropName("dimstylename"),
		 Description(""),
		 StylePropCategory("bydef"),
		 XmlAttribute("DimStyleName"),
		 TypeConverter(typeof(DimStyleNameConverter))]
		public string DimStyleName { get; set; }

		[StylePropName("dimangstylename"),
		 Description(""),
		 StylePropCategory("bydef"),
		 XmlAttribute("DimAngularStyleName"),
		 TypeConverter(typeof(DimStyleNameConverter))]
		public string DimAngularStyleName { get; set; }

		[StylePropName("dimtotal"),
		 Description(""),
		 StylePropCategory("bydef"),
		 XmlAttribute("DimTotal"),
		 TypeConverter(typeof(BooleanTypeConverter))]
		public bool DimTotal { get; set; }

		[StylePropName("dimchain"),
		 Description(""),
		 StylePropCategory("bydef"),
		 XmlAttribute("DimChain"),
		 TypeConverter(typeof(BooleanTypeConverter))]
		public bool DimChain { get; set; }

		[StylePropName("dimlayername"),
		 Description(""),
		 StylePropCategory("bydef"),
		 TypeConverter(typeof(LayerNameConverter)),
		 XmlAttribute("DimLayerName")]
		public string DimLayerName { get; set; }

		/// <summary>
		/// Excluded from XML; DimColorIndex and DimColorMethod below carry it as two attributes
		/// instead.
		/// </summary>
		[StylePropName("dimcolor"),
		 Description(""),
		 StylePropCategory("bydef"),
		 TypeConverter(typeof(ColorConverter)),
		 Editor(typeof(ColorEditor), typeof(System.Drawing.Design.UITypeEditor)),
		 XmlIgnore]
		public Color DimColor { get; set; }
		
		[Browsable(false),
		 XmlAttribute("DimColorIndex")]
		public short DimColorIndex
		{
			// The getter exposes only the index part of DimColor.
			get { return DimColor.ColorIndex; }
			// Color is rebuilt from the current method and the new index, so the index and method
			// attributes can be set in either order without losing the other half.
			set { DimColor = Color.FromColorIndex(DimColor.ColorMethod, value); }
		}
		
		[Browsable(false),
		 XmlAttribute("DimColorMethod")]
		public int DimColorMethod
		{
			get { return (int)DimColor.ColorMethod; }
			// Mirrors DimColorIndex: the existing index is kept while the method is replaced.
			set { DimColor = Color.FromColorIndex((ColorMethod)value, DimColor.ColorIndex); }
		}
	}
}
