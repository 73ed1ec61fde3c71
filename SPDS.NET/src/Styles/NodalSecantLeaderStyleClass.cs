/*
 * Holds the drawing settings for a nodal secant leader style and moves them between three forms:
 * built-in defaults, attributes of an XML element, and a string of entries, each made of a
 * two-letter code, a value and a trailing "|". XDataString writes every setting as its code plus
 * an invariant-culture value, and Init reads such entries back one at a time. Each code written by
 * one method must therefore map to the same property in the other. Both constructors and Init
 * finish by calling SetCorrectTrue. Init instead calls SetCorrectFalse when parsing throws or when
 * the type code names another entity type.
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
	public class NodalSecantLeaderStyleClass : BaseStyleClass
	{
		/// <summary>
		/// Fixes the type to NodalSecantLeader and gives each property this class declares a fixed
		/// starting value, along with Locked.
		/// </summary>
		public NodalSecantLeaderStyleClass() : base(EntityTypeEnum.NodalSecantLeader)
		{
			this.TextHeight = 3.5;
			this.TextStyle = ConstantClass.TextStyleName;
			this.Locked = false;
			this.OffsetVertical = 0.9;
			this.OffsetHorizontal = 1.5;
			this.OffsetHatch = 3.0;
			this.HatchLength = 10.0;
			this.OffsetNodes = 1.0;
			this.OffsetLeader = 2.0;
			this.HatchThin = 1.0;
			this.SmallTextHeight = 2.5;
			this.TextAlignment = AlignmentSideEnum.Center;
			this.HatchType = HatchTypeEnum.Intermittent;
			this.Anno = true;
			this.SetCorrectTrue();
		}

		/// <summary>
		/// Reads each setting from the attribute of the same name on the reader's current element.
		/// The exception is OffsetLeader, which is stored under the attribute "OffsetText" to match
		/// its XmlAttribute name.
		/// </summary>
		public NodalSecantLeaderStyleClass(XmlReader reader) : base(reader, EntityTypeEnum.NodalSecantLeader)
		{
			this.TextHeight = XmlReaderHelper.ReadDouble(reader, "TextHeight");
			this.TextStyle = XmlReaderHelper.ReadText(reader, "TextStyle");
			this.OffsetVertical = XmlReaderHelper.ReadDouble(reader, "OffsetVertical");
			this.OffsetHorizontal = XmlReaderHelper.ReadDouble(reader, "OffsetHorizontal");
			this.OffsetHatch = XmlReaderHelper.ReadDouble(reader, "OffsetHatch");
			this.HatchLength = XmlReaderHelper.ReadDouble(reader, "HatchLength");
			this.OffsetNodes = XmlReaderHelper.ReadDouble(reader, "OffsetNodes");
			this.OffsetLeader = XmlReaderHelper.ReadDouble(reader, "OffsetText");
			this.HatchThin = XmlReaderHelper.ReadDouble(reader, "HatchThin");
			this.SmallTextHeight = XmlReaderHelper.ReadDouble(reader, "SmallTextHeight");
			this.TextAlignment = XmlReaderHelper.ReadEnum<AlignmentSideEnum>(reader, "TextAlignment");
			this.HatchType = XmlReaderHelper.ReadEnum<HatchTypeEnum>(reader, "HatchType");
			this.Anno = XmlReaderHelper.ReadBool(reader, "Anno");
			this.SetCorrectTrue();
		}

		/// <summary>
		/// Applies a sequence of entries, each a two-letter code followed by its value; for example
		/// "th2.5" sets TextHeight to 2.5. Entries of two characters or fewer carry no value and
		/// are skipped, so an empty name written as "nm" leaves Name unchanged. Numbers are parsed
		/// with the invariant culture, so "2,5" throws. Any exception is caught and marks the style
		/// incorrect, but properties set by earlier entries keep their new values.
		/// </summary>
		public override void Init(string[] data)
		{
			try
			{
				// The colour method and index are collected across entries and combined after each
				// one. Because the method starts as ByAci, a colour is built from index 256 as
				// soon as the first entry is processed, even before any "cm" or "ci" entry is
				// read.
				ColorMethod method = ColorMethod.ByAci;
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
								// Returns at once on a mismatch. Since XDataString writes "tp"
								// first, a string for another entity type is rejected before any
								// other property here is changed.
								this.StyleType = (EntityTypeEnum)Convert.ToInt32(str.Substring(codeSize, str.Length - codeSize), CultureInfo.InvariantCulture);
								if (this.StyleType != EntityTypeEnum.NodalSecantLeader)
								{
									this.SetCorrectFalse();
									return;
								}
								break;
							}
							case "lc":
							{
								// Zero gives false and any other integer gives true, which reads
								// back the 0 or 1 that XDataString writes.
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
							case "ho":
							{
								this.OffsetHatch = Convert.ToDouble(str.Substring(codeSize, str.Length - codeSize), CultureInfo.InvariantCulture);
								break;
							}
							case "hl":
							{
								this.HatchLength = Convert.ToDouble(str.Substring(codeSize, str.Length - codeSize), CultureInfo.InvariantCulture);
								break;
							}
							case "on":
							{
								this.OffsetNodes = Convert.ToDouble(str.Substring(codeSize, str.Length - codeSize), CultureInfo.InvariantCulture);
								break;
							}
							case "ot":
							{
								this.OffsetLeader = Convert.ToDouble(str.Substring(codeSize, str.Length - codeSize), CultureInfo.InvariantCulture);
								break;
							}
							case "ht":
							{
								this.HatchThin = Convert.ToDouble(str.Substring(codeSize, str.Length - codeSize), CultureInfo.InvariantCulture);
								break;
							}
							case "ta":
							{
								this.TextAlignment = (AlignmentSideEnum)Convert.ToInt32(str.Substring(codeSize, str.Length - codeSize), CultureInfo.InvariantCulture);
								break;
							}
							case "hp":
							{
								this.HatchType = (HatchTypeEnum)Convert.ToInt32(str.Substring(codeSize, str.Length - codeSize), CultureInfo.InvariantCulture);
								break;
							}
							case "st":
							{
								this.SmallTextHeight = Convert.ToDouble(str.Substring(codeSize, str.Length - codeSize), CultureInfo.InvariantCulture);
								break;
							}
							case "cm":
							{
								method = (ColorMethod)Convert.ToInt32(str.Substring(codeSize, str.Length - codeSize), CultureInfo.InvariantCulture);
								break;
							}
							case "ci":
							{
								colorIndex = Convert.ToInt16(str.Substring(codeSize, str.Length - codeSize), CultureInfo.InvariantCulture);
								break;
							}
							case "an":
							{
								this.Anno = Convert.ToBoolean(Convert.ToInt32(str.Substring(codeSize, str.Length - codeSize), CultureInfo.InvariantCulture));
								// Unlike the other cases, "an" and "us" continue the loop, so they
								// skip the colour update that follows the switch for that entry.
								continue;
							}
							case "us":
							{
								this.UserScale = Convert.ToDouble(str.Substring(codeSize, str.Length - codeSize), CultureInfo.InvariantCulture);
								continue;
							}
						}
					}
					// Runs after each entry rather than once at the end, so Color is rebuilt from
					// the method and index read so far and ends up reflecting the last pair seen.
					if (method != ColorMethod.None)
					{
						this.Color = Autodesk.AutoCAD.Colors.Color.FromColorIndex(method, colorIndex);
					}
				}
				// Reached only when every entry parsed without throwing and no type mismatch
				// returned early.
				this.SetCorrectTrue();
			}
			catch
			{
				this.SetCorrectFalse();
			}
		}

		/// <summary>
		/// Writes each property as its two-letter code, its value formatted with the invariant
		/// culture, and a trailing "|", with booleans and enums written as integers. "tp" comes
		/// first so Init can reject a foreign type before applying anything. Colour is written as
		/// its method and index, the two parts Init recombines.
		/// </summary>
		public override string XDataString()
		{
			string str = string.Concat("tp", Convert.ToInt32(this.StyleType).ToString(CultureInfo.InvariantCulture), "|");
			str = string.Concat(str, "id", this.ID.ToString(CultureInfo.InvariantCulture), "|");
			str = string.Concat(str, "nm", this.Name, "|");
			str = string.Concat(str, "th", this.TextHeight.ToString(CultureInfo.InvariantCulture), "|");
			str = string.Concat(str, "ts", this.TextStyle, "|");
			str = string.Concat(str, "ln", this.LayerName, "|");
			str = string.Concat(str, "cm", Convert.ToInt32(this.Color.ColorMethod).ToString(CultureInfo.InvariantCulture), "|");
			str = string.Concat(str, "ci", this.Color.ColorIndex.ToString(CultureInfo.InvariantCulture), "|");
			str = string.Concat(str, "lc", Convert.ToInt32(this.Locked).ToString(CultureInfo.InvariantCulture), "|");
			str = string.Concat(str, "ov", this.OffsetVertical.ToString(CultureInfo.InvariantCulture), "|");
			str = string.Concat(str, "oh", this.OffsetHorizontal.ToString(CultureInfo.InvariantCulture), "|");
			str = string.Concat(str, "ho", this.OffsetHatch.ToString(CultureInfo.InvariantCulture), "|");
			str = string.Concat(str, "hl", this.HatchLength.ToString(CultureInfo.InvariantCulture), "|");
			str = string.Concat(str, "on", this.OffsetNodes.ToString(CultureInfo.InvariantCulture), "|");
			str = string.Concat(str, "ot", this.OffsetLeader.ToString(CultureInfo.InvariantCulture), "|");
			str = string.Concat(str, "ht", this.HatchThin.ToString(CultureInfo.InvariantCulture), "|");
			str = string.Concat(str, "ta", Convert.ToInt32(this.TextAlignment).ToString(CultureInfo.InvariantCulture), "|");
			str = string.Concat(str, "hp", Convert.ToInt32(this.HatchType).ToString(CultureInfo.InvariantCulture), "|");
			str = string.Concat(str, "st", this.SmallTextHeight.ToString(CultureInfo.InvariantCulture), "|");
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

		[StylePropName("textheight")]
		[Description("")]
		[StylePropCategory("bydef")]
		[XmlAttribute("TextHeight")]
		public double TextHeight { get; set; }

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

		[StylePropName("offsethatch")]
		[Description("")]
		[StylePropCategory("global")]
		[XmlAttribute("OffsetHatch")]
		public double OffsetHatch { get; set; }

		[StylePropName("hatchlen")]
		[Description("")]
		[StylePropCategory("global")]
		[XmlAttribute("HatchLength")]
		public double HatchLength { get; set; }

		[StylePropName("offsetnodes")]
		[Description("")]
		[StylePropCategory("global")]
		[XmlAttribute("OffsetNodes")]
		public double OffsetNodes { get; set; }

		/// <summary>
		/// Stored under the XML attribute "OffsetText" and the XData code "ot", not under a name
		/// derived from the property.
		/// </summary>
		[StylePropName("offsetleader")]
		[Description("")]
		[StylePropCategory("global")]
		[XmlAttribute("OffsetText")]
		public double OffsetLeader { get; set; }

		[StylePropName("hatchthin")]
		[Description("")]
		[StylePropCategory("global")]
		[XmlAttribute("HatchThin")]
		public double HatchThin { get; set; }

		[StylePropName("textalign")]
		[Description("")]
		[StylePropCategory("bydef")]
		[TypeConverter(typeof(EnumTypesConverter))]
		[XmlAttribute("TextAlignment")]
		public AlignmentSideEnum TextAlignment { get; set; }

		[StylePropName("stextheight")]
		[Description("")]
		[StylePropCategory("bydef")]
		[XmlAttribute("SmallTextHeight")]
		public double SmallTextHeight { get; set; }

		[StylePropName("hatchtype")]
		[Description("")]
		[StylePropCategory("bydef")]
		[TypeConverter(typeof(EnumTypesConverter))]
		[XmlAttribute("HatchType")]
		public HatchTypeEnum HatchType { get; set; }
	}
}
