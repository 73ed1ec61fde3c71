/*
 * Holds the data of one node mark: the style, the circle diameter, the node and sheet numbers, the
 * text settings of both lines, the annotative flag and the user scale. Defaults come from the
 * document's default node-mark style, and ChangeStyle later re-copies them from another style. The
 * state is stored as a pipe-separated string of prefixed key/value items by ToXDataString and
 * restored by FromXDataString, and Correct records whether restoring or importing succeeded.
 * GetEntities hands the data to NodeMarkBuilder to produce the geometry.
 */
using System;
using System.ComponentModel;
using System.Globalization;
using System.Linq;
using System.Text;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.EditorInput;
using Autodesk.AutoCAD.Geometry;
using SPDS.NET.Helpers;
using SPDS.NET.Interfaces;
using SPDS.NET.Styles;

namespace SPDS.NET.Entities
{
	/// <summary>
	/// Класс, описывающий выноску, указывающую на узел в геометрии конструкции
	/// </summary>
	public class NodeMarkClass : BaseEntityClass, IAnnotative
	{
		#region Properties
		/// <summary>
		/// Takes all defaults from the document's default style through init.
		/// </summary>
		public NodeMarkClass()
		{
			init();
			Correct = true;
		}

		/// <summary>
		/// The text settings are cloned so that editing the copy's text leaves the original
		/// untouched, while the style object itself is shared.
		/// </summary>
		public NodeMarkClass(NodeMarkClass copy) : base(copy)
		{
			Style = copy.Style;
			Diameter = copy.Diameter;
			NodeNumber = copy.NodeNumber;
			SheetNumber = copy.SheetNumber;
			TextProp1 = new TextPropClass(copy.TextProp1);
			TextProp2 = new TextPropClass(copy.TextProp2);
			Anno = copy.Anno;
			UserScale = copy.UserScale;
		}

		/// <summary>
		/// Each line keeps its current rotation, but its height and text style are replaced from
		/// the style. The upper line takes TextHeight and the lower line takes SmallTextHeight.
		/// </summary>
		public void ChangeStyle(NodeMarkStyleClass style)
		{
			Style = style;
			TextProp1 = new TextPropClass(Style.TextHeight, TextProp1.Rotation, Style.TextStyle);
			TextProp2 = new TextPropClass(Style.SmallTextHeight, TextProp2.Rotation, Style.TextStyle);
			Diameter = style.Diameter;
			Anno = Style.Anno;
			UserScale = Style.UserScale;
		}

		public void GetEntities(Polyline pline, out System.Collections.Generic.List<Entity> ents)
		{
			// The builder receives the drawing's unit conversion factor, which it combines with
			// the user and annotation scales.
			ents = new NodeMarkBuilder(this, DatabaseHelper.GetConversionFactor()).GetEntities(pline);
		}

		/// <summary>
		/// Text fields are reset first, so keys missing from the data keep these defaults.
		/// Diameter, Anno, UserScale and Style are not reset and keep their current values when
		/// their keys are absent. If any number fails to parse, Correct becomes false and the
		/// fields already read stay as parsed.
		/// </summary>
		public override void FromXDataString(string[] data)
		{
			try
			{
				EntityType = EntityTypeEnum.NodeMark;
				NodeNumber = "1";
				SheetNumber = "";
				TextProp1 = new TextPropClass();
				TextProp2 = new TextPropClass(2.5);
				foreach (string d in data)
				{
					// Items of two characters or fewer are ignored. Because ToXDataString writes
					// an empty sheet number as just "sn", such an item is skipped and SheetNumber
					// stays empty; the same applies to an empty "nn".
					if (d.Length > 2)
					{
						int bp = 2;
						switch (d.Substring(0, bp))
						{
							// The "xd" item only marks the data type, so it is skipped.
							case "xd":
							{
								continue;
							}
							case "si":
							{
								long id = Convert.ToInt64(d.Substring(bp, d.Length - bp),
									CultureInfo.InvariantCulture);
								// The id is looked up among this document's styles; if nothing is
								// found, a freshly constructed style is used instead.
								Style = MainClass.GetStylesByDoc().GetStyle(EntityType, id) as NodeMarkStyleClass;
								Style = Style ?? new NodeMarkStyleClass();
								continue;
							}
							case "nn":
							{
								NodeNumber = d.Substring(bp, d.Length - bp);
								continue;
							}
							case "sn":
							{
								SheetNumber = d.Substring(bp, d.Length - bp);
								continue;
							}
							case "dm":
							{
								Diameter = Convert.ToDouble(d.Substring(bp, d.Length - bp),
									CultureInfo.InvariantCulture);
								continue;
							}
							case "an":
							{
								Anno = Convert.ToBoolean(d.Substring(bp, d.Length - bp),
									CultureInfo.InvariantCulture);
								continue;
							}
							case "us":
							{
								UserScale = Convert.ToDouble(d.Substring(bp, d.Length - bp),
									CultureInfo.InvariantCulture);
								continue;
							}
						}
						// Keys that match no two-letter case fall through to the four-letter keys;
						// for example, "tph12.5" has the key "tph1" and the value 2.5. No
						// two-letter key begins with "tp", so these keys never collide.
						bp = 4;
						if (d.Length > 4)
						{
							switch (d.Substring(0, bp))
							{
								case "tph1":
								{
									TextProp1.Height = Convert.ToDouble(d.Substring(bp, d.Length - bp),
										CultureInfo.InvariantCulture);
									break;
								}
								case "tps1":
								{
									TextProp1.StyleHandle = Convert.ToInt64(d.Substring(bp, d.Length - bp),
										CultureInfo.InvariantCulture);
									// The name is resolved only after the handle has been
									// assigned, because the lookup reads the handle from the same
									// text property.
									TextProp1.Name = SupportClass.GetTextStyleNameFromHandle(TextProp1);
									break;
								}
								case "tpr1":
								{
									TextProp1.Rotation = Convert.ToDouble(d.Substring(bp, d.Length - bp),
										CultureInfo.InvariantCulture);
									break;
								}
								case "tph2":
								{
									TextProp2.Height = Convert.ToDouble(d.Substring(bp, d.Length - bp),
										CultureInfo.InvariantCulture);
									break;
								}
								case "tps2":
								{
									TextProp2.StyleHandle = Convert.ToInt64(d.Substring(bp, d.Length - bp),
										CultureInfo.InvariantCulture);
									TextProp2.Name = SupportClass.GetTextStyleNameFromHandle(TextProp2);
									break;
								}
								case "tpr2":
								{
									TextProp2.Rotation = Convert.ToDouble(d.Substring(bp, d.Length - bp),
										CultureInfo.InvariantCulture);
									break;
								}
							}
						}
					}
				}
				Correct = true;
			}
			catch
			{
				Correct = false;
			}
		}

		/// <summary>
		/// Imports a mark from a Telrarex entity. Style defaults come first, and the style is
		/// replaced only when one with the same name exists in this document.
		/// </summary>
		public NodeMarkClass(Telrarex.Entities.NodeMark ent)
		{
			// init runs first so that anything the import does not set, such as Anno, keeps the
			// default style's value. Any exception leaves Correct false.
			try
			{
				init();
				var styles = MainClass.GetStylesByDoc().GetNodeMarkStyles();
				// The name match uses string.Equals and is therefore ordinal and case-sensitive.
				var style = styles.FirstOrDefault(s => s.Name.Equals(ent.StyleName));
				if (style != null) ChangeStyle(style);
				Diameter = ent.MarkSize;
				NodeNumber = ent.NodeName;
				SheetNumber = ent.SheetName;
				// Text rotation and style come from the TextPropClass defaults, not from the style.
				TextProp1 = new TextPropClass(ent.TextHeight);
				TextProp2 = new TextPropClass(ent.TextHeightSmall);
				UserScale = ent.OverallScale;
				Correct = true;
			}
			catch
			{
				Correct = false;
			}
		}

		private void init()
		{
			EntityType = EntityTypeEnum.NodeMark;
			// The cast assumes the default style for this entity type is a node-mark style. Both
			// text lines start with a rotation of 0.
			Style = (NodeMarkStyleClass) MainClass.GetStylesByDoc().GetDefaultStyle(EntityType);
			NodeNumber = "1";
			SheetNumber = "";
			TextProp1 = new TextPropClass(Style.TextHeight, 0, Style.TextStyle);
			TextProp2 = new TextPropClass(Style.SmallTextHeight, 0, Style.TextStyle);
			Diameter = Style.Diameter;
			Anno = Style.Anno;
			UserScale = Style.UserScale;
		}

		/// <summary>
		/// Items are joined with "|" with no trailing separator, and numbers and the boolean use
		/// the invariant culture so that FromXDataString reads them the same in any locale. For
		/// example, a diameter of 10 becomes "dm10" and Anno becomes "anTrue" or "anFalse", which
		/// Convert.ToBoolean parses back.
		/// </summary>
		public override string ToXDataString(string delim = null)
		{
			StringBuilder temp = new StringBuilder();
			temp.Append("xd");
			temp.Append(Convert.ToInt32(XDataTypeEnum.NodeMark).ToString(CultureInfo.InvariantCulture));
			temp.Append("|");
			temp.Append("si");
			// Only the style id is stored, and FromXDataString looks it up again in the document's
			// styles.
			temp.Append(Style.ID.ToString(CultureInfo.InvariantCulture));
			temp.Append("|");
			temp.Append("dm");
			temp.Append(Diameter.ToString(CultureInfo.InvariantCulture));
			temp.Append("|");
			temp.Append("nn");
			// The node and sheet numbers are written as is, with no escaping.
			temp.Append(NodeNumber);
			temp.Append("|");
			temp.Append("sn");
			temp.Append(SheetNumber);
			temp.Append("|");
			temp.Append("tph1");
			temp.Append(TextProp1.Height.ToString(CultureInfo.InvariantCulture));
			temp.Append("|");
			temp.Append("tps1");
			temp.Append(TextProp1.StyleHandle.ToString(CultureInfo.InvariantCulture));
			temp.Append("|");
			temp.Append("tpr1");
			temp.Append(TextProp1.Rotation.ToString(CultureInfo.InvariantCulture));
			temp.Append("|");
			temp.Append("tph2");
			temp.Append(TextProp2.Height.ToString(CultureInfo.InvariantCulture));
			temp.Append("|");
			temp.Append("tps2");
			temp.Append(TextProp2.StyleHandle.ToString(CultureInfo.InvariantCulture));
			temp.Append("|");
			temp.Append("tpr2");
			temp.Append(TextProp2.Rotation.ToString(CultureInfo.InvariantCulture));
			temp.Append("|");
			temp.Append("an");
			temp.Append(Anno.ToString(CultureInfo.InvariantCulture));
			temp.Append("|");
			temp.Append("us");
			temp.Append(UserScale.ToString(CultureInfo.InvariantCulture));
			return temp.ToString();
		}

		#region Свойства

		/// <summary>
		/// Свойство - чекбокс для аннотативности
		/// </summary>
		[PropName("anno")]
		[Description("")]
		[PropCategory("nodemark")]
		[Browsable(true)]
		[TypeConverter(typeof(BooleanTypeConverter))]
		public bool Anno { get; set; }

		/// <summary>
		/// Свойство - пользовательский масштаб выноски
		/// </summary>
		[PropName("uscale")]
		[Description("")]
		[PropCategory("nodemark")]
		[Browsable(true)]
		public double UserScale { get; set; }

		/// <summary>
		/// Свойство - номер узла (Аннотационная выноска)
		/// Первая строка текста
		/// </summary>
		[PropName("nodenumber")]
		[Description("")]
		[PropCategory("nodemark")]
		[Browsable(true)]
		[Find]
		public string NodeNumber { get; set; }

		/// <summary>
		/// Text settings of the upper line, which shows the node number.
		/// </summary>
		[Browsable(false)]
		public TextPropClass TextProp1 { get; set; }= new TextPropClass();

		/// <summary>
		/// Text settings of the lower line, which shows the sheet number.
		/// </summary>
		[Browsable(false)]
		public TextPropClass TextProp2 { get; set; } = new TextPropClass();

		[Browsable(false)]
		public NodeMarkStyleClass Style { get; set; }


		/// <summary>
		/// Свойство - Номер листа (Аннотационная выноска)
		/// Вторая строка текста
		/// </summary>
		[PropName("sheetnumber")]
		[Description("")]
		[PropCategory("nodemark")]
		[Browsable(true)]
		[Find]
		public string SheetNumber { get; set; }

		/// <summary>
		/// Заполняем свойство "Текстовый стиль" выноски
		/// </summary>
		[PropName("textstyle")]
		[Description("")]
		[PropCategory("nodemark")]
		[Browsable(true)]
		[TypeConverter(typeof(TextStyleNameConverter))]
		public string TextStyle
		{
			// The getter reports the upper line's style name, and the setter applies the name to
			// both lines. If no handle is found for the name, the names change but both handles
			// keep their previous values.
			get { return TextProp1.Name; }
			set
			{
				TextProp1.Name = value;
				TextProp2.Name = value;
				long s = -1;
				if (!SupportClass.GetTextStylesHandle(TextProp1.Name, ref s)) return;
				TextProp1.StyleHandle = s;
				TextProp2.StyleHandle = s;
			}
		}

		/// <summary>
		/// Свойство - Высота верхней строки текста
		/// </summary>
		[PropName("textheight")]
		[Description("")]
		[PropCategory("nodemark")]
		[Browsable(true)]
		public double TextHeight
		{
			// This property maps directly onto the upper line's text settings, so it is shown in
			// the property grid without exposing TextProp1 itself.
			get { return TextProp1.Height; }
			set { TextProp1.Height = value; }
		}

		/// <summary>
		/// Свойство - высота нижней строки текста
		/// </summary>
		[PropName("stextheight")]
		[Description("")]
		[PropCategory("nodemark")]
		[Browsable(true)]
		public double SmallTextHeight {
			get { return TextProp2.Height; }
			set { TextProp2.Height = value; }
		}

		/// <summary>
		/// Свойство - Диаметр круга, в котором написано название узла
		/// </summary>
		[PropName("diameter")]
		[Description("")]
		[PropCategory("nodemark")]
		[Browsable(true)]
		public double Diameter { get; set; }
		#endregion
		#endregion Properties
	}
}
