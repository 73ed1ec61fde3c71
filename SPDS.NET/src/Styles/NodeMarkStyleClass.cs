/*
 * Holds the settings for a node mark style (text heights, text style name, diameter and annotative
 * flag) and converts them to and from XML attributes and a string of two-letter-coded entries,
 * each ending in "|". XDataString and Init share the same codes, so a code changed in one must be
 * changed in the other. Init marks the style correct only when every entry parsed and the type
 * code matched.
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
	public class NodeMarkStyleClass : BaseStyleClass
	{
		public NodeMarkStyleClass() : base(EntityTypeEnum.NodeMark)
		{
			this.TextHeight = 3.5;
			this.TextStyle = ConstantClass.TextStyleName;
			this.Locked = false;
			// 12 is the same value the XML constructor falls back to when the Diameter attribute
			// is absent.
			this.Diameter = 12.0;
			this.SmallTextHeight = 2.5;
			this.Anno = true;
			this.SetCorrectTrue();
		}

		public NodeMarkStyleClass(XmlReader reader) : base(reader, EntityTypeEnum.NodeMark)
		{
			this.TextHeight = XmlReaderHelper.ReadDouble(reader, "TextHeight");
			this.TextStyle = XmlReaderHelper.ReadText(reader, "TextStyle");
			this.SmallTextHeight = XmlReaderHelper.ReadDouble(reader, "SmallTextHeight");
			this.Anno = XmlReaderHelper.ReadBool(reader, "Anno");
			// When the Diameter attribute is missing or empty, the value falls back to 12 instead
			// of being read, so the helper is never asked to parse an empty value.
			this.Diameter = (!string.IsNullOrEmpty(reader.GetAttribute("Diameter")) ? XmlReaderHelper.ReadDouble(reader, "Diameter") : 12);
			this.SetCorrectTrue();
		}

		/// <summary>
		/// Uses the same entry format as XDataString: a code plus a value, so "dm12" sets Diameter
		/// to 12. Entries of two characters or fewer are skipped, and a thrown parse error marks
		/// the style incorrect while leaving earlier assignments in place.
		/// </summary>
		public override void Init(string[] data)
		{
			try
			{
				// Because the method starts as None, Color is left untouched until a "cm" entry
				// supplies another method. A "ci" entry read earlier only stores the index until
				// then.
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
								// A mismatching type code stops parsing immediately and leaves the
								// style marked incorrect.
								if (this.StyleType != EntityTypeEnum.NodeMark)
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
							case "sh":
							{
								this.SmallTextHeight = Convert.ToDouble(str.Substring(codeSize, str.Length - codeSize), CultureInfo.InvariantCulture);
								break;
							}
							case "dm":
							{
								this.Diameter = Convert.ToDouble(str.Substring(codeSize, str.Length - codeSize), CultureInfo.InvariantCulture);
								break;
							}
							case "cm":
							{
								method = (ColorMethod)Convert.ToInt32(str.Substring(codeSize, str.Length - codeSize), CultureInfo.InvariantCulture);
								break;
							}
							case "ci":
							{
								// The value is parsed as an int and then narrowed by a cast rather
								// than by Convert.ToInt16, so a number outside the short range is
								// not rejected by Convert.
								colorIndex = (short)Convert.ToInt32(str.Substring(codeSize, str.Length - codeSize), CultureInfo.InvariantCulture);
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
					// Runs after each entry, so the colour is rebuilt every time from the method
					// and index gathered so far.
					if (method != ColorMethod.None)
					{
						this.Color = Autodesk.AutoCAD.Colors.Color.FromColorIndex(method, colorIndex);
					}
				}
				this.SetCorrectTrue();
			}
			catch
			{
				this.SetCorrectFalse();
			}
		}

		/// <summary>
		/// Emits "tp" first, then the remaining properties in a fixed order. Putting the type first
		/// lets Init reject a foreign type before anything else is applied. Booleans are written as
		/// 1 or 0, and Init reads any nonzero value as true.
		/// </summary>
		public override string XDataString()
		{
			string str = "";
			str = string.Concat(str, "tp", Convert.ToInt32(this.StyleType).ToString(CultureInfo.InvariantCulture), "|");
			str = string.Concat(str, "id", this.ID.ToString(CultureInfo.InvariantCulture), "|");
			str = string.Concat(str, "nm", this.Name, "|");
			str = string.Concat(str, "th", this.TextHeight.ToString(CultureInfo.InvariantCulture), "|");
			str = string.Concat(str, "ts", this.TextStyle, "|");
			str = string.Concat(str, "ln", this.LayerName, "|");
			str = string.Concat(str, "cm", Convert.ToInt32(this.Color.ColorMethod).ToString(CultureInfo.InvariantCulture), "|");
			str = string.Concat(str, "ci", this.Color.ColorIndex.ToString(CultureInfo.InvariantCulture), "|");
			str = string.Concat(str, "lc", Convert.ToInt32(this.Locked).ToString(CultureInfo.InvariantCulture), "|");
			str = string.Concat(str, "sh", this.SmallTextHeight.ToString(CultureInfo.InvariantCulture), "|");
			str = string.Concat(str, "dm", this.Diameter.ToString(CultureInfo.InvariantCulture), "|");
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

		[StylePropName("stextheight")]
		[Description("")]
		[StylePropCategory("bydef")]
		[XmlAttribute("SmallTextHeight")]
		public double SmallTextHeight { get; set; }

		[StylePropName("diameter")]
		[Description("")]
		[StylePropCategory("bydef")]
		[XmlAttribute("Diameter")]
		public double Diameter { get; set; }
	}
}
