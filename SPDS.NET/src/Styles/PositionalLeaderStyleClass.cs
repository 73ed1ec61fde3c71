/*
 * Holds the settings for a positional leader style, including two text heights, offsets, text
 * alignment and arrow size and type. It converts them between defaults, XML attributes and a
 * string of two-letter-coded entries, each ending in "|". XDataString writes every property under
 * a code that Init reads back, with numbers in the invariant culture and booleans and enums as
 * integers. Colour travels as a method and an index that Init collects separately and combines
 * into an AutoCAD Color. Init marks the style correct or incorrect according to whether parsing
 * succeeded and the type code matched.
 */
using Autodesk.AutoCAD.Colors;
using SPDS.NET.Helpers;
using System;
using System.ComponentModel;
using System.Globalization;
using System.Xml;
using System.Xml.Serialization;

namespace SPDS.NET.Styles
{
	public class PositionalLeaderStyleClass : BaseStyleClass
	{
		public PositionalLeaderStyleClass() : base(EntityTypeEnum.PositionalLeader)
		{
			this.TextHeight = 3.5;
			// Both text heights start at 3.5; their property labels mark TextHeight as the upper
			// text and TextHeight2 as the lower text.
			this.TextHeight2 = 3.5;
			this.TextStyle = ConstantClass.TextStyleName;
			this.Locked = false;
			this.OffsetVertical = 0.9;
			this.OffsetHorizontal = 1.5;
			this.TextAlignment = AlignmentSideEnum.Center;
			this.ArrowSize = 3.0;
			this.ArrowType = ArrowEnum.Arrow;
			this.Anno = true;
			this.SetCorrectTrue();
		}

		/// <summary>
		/// Each property this class declares is read from the attribute named in its XmlAttribute,
		/// with TextAlignment and ArrowType parsed as enum values.
		/// </summary>
		public PositionalLeaderStyleClass(XmlReader reader) : base(reader, EntityTypeEnum.PositionalLeader)
		{
			this.TextHeight = XmlReaderHelper.ReadDouble(reader, "TextHeight");
			this.TextHeight2 = XmlReaderHelper.ReadDouble(reader, "TextHeight2");
			this.TextStyle = XmlReaderHelper.ReadText(reader, "TextStyle");
			this.OffsetVertical = XmlReaderHelper.ReadDouble(reader, "OffsetVertical");
			this.OffsetHorizontal = XmlReaderHelper.ReadDouble(reader, "OffsetHorizontal");
			this.TextAlignment = XmlReaderHelper.ReadEnum<AlignmentSideEnum>(reader, "TextAlignment");
			this.ArrowSize = XmlReaderHelper.ReadDouble(reader, "ArrowSize");
			this.ArrowType = XmlReaderHelper.ReadEnum<ArrowEnum>(reader, "ArrowType");
			this.Anno = XmlReaderHelper.ReadBool(reader, "Anno");
			this.SetCorrectTrue();
		}

		/// <summary>
		/// Parses entries such as "t23.5", where the code "t2" sets TextHeight2 to 3.5. Entries of
		/// two characters or fewer are skipped. Enum codes such as "at" and "ta" take an integer
		/// that is cast straight to the enum type.
		/// </summary>
		public override void Init(string[] data)
		{
			try
			{
				// Because the method starts as None, Color keeps its current value until a "cm"
				// entry supplies another method. A "ci" entry alone only stores the index for
				// later.
				ColorMethod method = ColorMethod.None;
				short colorIndex = 256;
				foreach (string str in data)
				{
					if (str.Length > 2)
					{
						int codeSize = 2;
						string code = str.Substring(0, codeSize);
						switch (code)
						{
							case "id":
							{
								this.SetID(Convert.ToInt64(str.Substring(codeSize, str.Length - codeSize), CultureInfo.InvariantCulture));
								break;
							}
							case "nm":
							{
								this.Name = str.Substring(codeSize, str.Length - codeSize);
								break;
							}
							case "th":
							{
								this.TextHeight = Convert.ToDouble(str.Substring(codeSize, str.Length - codeSize), CultureInfo.InvariantCulture);
								break;
							}
							case "t2":
							{
								this.TextHeight2 = Convert.ToDouble(str.Substring(codeSize, str.Length - codeSize), CultureInfo.InvariantCulture);
								break;
							}
							case "ts":
							{
								this.TextStyle = str.Substring(codeSize, str.Length - codeSize);
								break;
							}
							case "ln":
							{
								this.LayerName = str.Substring(codeSize, str.Length - codeSize);
								break;
							}
							case "tp":
							{
								this.StyleType = (EntityTypeEnum)Convert.ToInt32(str.Substring(codeSize, str.Length - codeSize), CultureInfo.InvariantCulture);
								// A mismatching type code stops parsing at once. Since "tp" is
								// written first, no other property has been changed yet when
								// reading a string that XDataString produced.
								if (this.StyleType != EntityTypeEnum.PositionalLeader)
								{
									this.SetCorrectFalse();
									return;
								}
								break;
							}
							case "lc":
							{
								this.Locked = Convert.ToBoolean(Convert.ToInt32(str.Substring(codeSize, str.Length - codeSize), CultureInfo.InvariantCulture));
								break;
							}
							case "ov":
							{
								this.OffsetVertical = Convert.ToDouble(str.Substring(codeSize, str.Length - codeSize), CultureInfo.InvariantCulture);
								break;
							}
							case "oh":
							{
								this.OffsetHorizontal = Convert.ToDouble(str.Substring(codeSize, str.Length - codeSize), CultureInfo.InvariantCulture);
								break;
							}
							case "ta":
							{
								this.TextAlignment = (AlignmentSideEnum)Convert.ToInt32(str.Substring(codeSize, str.Length - codeSize), CultureInfo.InvariantCulture);
								break;
							}
							case "as":
							{
								this.ArrowSize = Convert.ToDouble(str.Substring(codeSize, str.Length - codeSize), CultureInfo.InvariantCulture);
								break;
							}
							case "at":
							{
								this.ArrowType = (ArrowEnum)Convert.ToInt32(str.Substring(codeSize, str.Length - codeSize), CultureInfo.InvariantCulture);
								break;
							}
							case "cm":
							{
								method = (ColorMethod)Convert.ToInt32(str.Substring(codeSize, str.Length - codeSize), CultureInfo.InvariantCulture);
								break;
							}
							case "ci":
							{
								// Convert.ToInt16 throws for values outside the short range, and
								// the catch below turns that into an incorrect style.
								colorIndex = Convert.ToInt16(str.Substring(codeSize, str.Length - codeSize), CultureInfo.InvariantCulture);
								break;
							}
							case "an":
							{
								this.Anno = Convert.ToBoolean(Convert.ToInt32(str.Substring(codeSize, str.Length - codeSize), CultureInfo.InvariantCulture));
								// This continue skips the colour update below for this entry, as
								// the "us" case also does.
								continue;
							}
							case "us":
							{
								this.UserScale = Convert.ToDouble(str.Substring(codeSize, str.Length - codeSize), CultureInfo.InvariantCulture);
								continue;
							}
						}
					}
					// Runs after each entry, so the final colour comes from the last method and
					// index read.
					if (method != ColorMethod.None)
					{
						this.Color = Autodesk.AutoCAD.Colors.Color.FromColorIndex(method, colorIndex);
					}
				}
				this.SetCorrectTrue();
			}
			catch
			{
				// Any parse failure lands here, and entries applied before it stay applied.
				this.SetCorrectFalse();
			}
		}

		/// <summary>
		/// Writes "tp" first and then every property in a fixed order. Each entry is its code, its
		/// invariant-culture value and a "|", with booleans and enums as integers. Colour is split
		/// into its method and index so that Init can rebuild it.
		/// </summary>
		public override string XDataString()
		{
			string str = "";
			str = string.Concat(str, "tp", Convert.ToInt32(this.StyleType).ToString(CultureInfo.InvariantCulture), "|");
			str = string.Concat(str, "id", this.ID.ToString(CultureInfo.InvariantCulture), "|");
			str = string.Concat(str, "nm", this.Name, "|");
			str = string.Concat(str, "th", this.TextHeight.ToString(CultureInfo.InvariantCulture), "|");
			str = string.Concat(str, "t2", this.TextHeight2.ToString(CultureInfo.InvariantCulture), "|");
			str = string.Concat(str, "ts", this.TextStyle, "|");
			str = string.Concat(str, "ln", this.LayerName, "|");
			str = string.Concat(str, "cm", Convert.ToInt32(this.Color.ColorMethod).ToString(CultureInfo.InvariantCulture), "|");
			str = string.Concat(str, "ci", this.Color.ColorIndex.ToString(CultureInfo.InvariantCulture), "|");
			str = string.Concat(str, "lc", Convert.ToInt32(this.Locked).ToString(CultureInfo.InvariantCulture), "|");
			str = string.Concat(str, "ov", this.OffsetVertical.ToString(CultureInfo.InvariantCulture), "|");
			str = string.Concat(str, "oh", this.OffsetHorizontal.ToString(CultureInfo.InvariantCulture), "|");
			str = string.Concat(str, "ta", Convert.ToInt32(this.TextAlignment).ToString(CultureInfo.InvariantCulture), "|");
			str = string.Concat(str, "as", this.ArrowSize.ToString(CultureInfo.InvariantCulture), "|");
			str = string.Concat(str, "at", Convert.ToInt32(this.ArrowType).ToString(CultureInfo.InvariantCulture), "|");
			str = string.Concat(str, "an", Convert.ToInt32(this.Anno).ToString(CultureInfo.InvariantCulture), "|");
			str = string.Concat(str, "us", this.UserScale.ToString(CultureInfo.InvariantCulture), "|");
			return str;
		}

		[StylePropName("anno")]
		[Description("")]
		[StylePropCategory("bydef")]
		[TypeConverter(typeof(BooleanTypeConverter))]
		[XmlAttribute("Anno")]
		public bool Anno { get; set; }

		/// <summary>
		/// Written as "th" in XData; it is paired with TextHeight2, which is written as "t2".
		/// </summary>
		[StylePropName("textheightup")]
		[Description("")]
		[StylePropCategory("bydef")]
		[XmlAttribute("TextHeight")]
		public double TextHeight { get; set; }

		[StylePropName("textheightdown")]
		[Description("")]
		[StylePropCategory("bydef")]
		[XmlAttribute("TextHeight2")]
		public double TextHeight2 { get; set; }

		[StylePropName("textstyle")]
		[Description("")]
		[StylePropCategory("bydef")]
		[TypeConverter(typeof(TextStyleNameConverter))]
		[XmlAttribute("TextStyle")]
		public string TextStyle { get; set; }

		[StylePropName("offsetvert")]
		[Description("")]
		[StylePropCategory("global")]
		[XmlAttribute("OffsetVertical")]
		public double OffsetVertical { get; set; }

		[StylePropName("offsethor")]
		[Description("")]
		[StylePropCategory("global")]
		[XmlAttribute("OffsetHorizontal")]
		public double OffsetHorizontal { get; set; }

		[StylePropName("textalign")]
		[Description("")]
		[StylePropCategory("bydef")]
		[TypeConverter(typeof(EnumTypesConverter))]
		[XmlAttribute("TextAlignment")]
		public AlignmentSideEnum TextAlignment { get; set; }

		[StylePropName("arrowsize")]
		[Description("")]
		[StylePropCategory("bydef")]
		[XmlAttribute("ArrowSize")]
		public double ArrowSize { get; set; }

		/// <summary>
		/// The label names this a symbol type, but it is stored under "ArrowType" in XML and under
		/// "at" in XData.
		/// </summary>
		[StylePropName("symboltype")]
		[Description("")]
		[StylePropCategory("bydef")]
		[TypeConverter(typeof(EnumTypesConverter))]
		[XmlAttribute("ArrowType")]
		public ArrowEnum ArrowType { get; set; }
	}
}
