/*
 * Models an axis grid made of two lists of grid lines, GridAlph and GridDigt, together with the
 * offset, text, dimension and scale settings they share. Settings come from the document's default
 * grid style and a matching axis style at construction. ChangeStyle can reapply them later, and
 * the copy constructor can take them from another instance. ToXDataString flattens everything into
 * a '|'-ended header record of '!'-separated three-letter keys, followed by one record per grid
 * line. FromXDataString reads those records back and sets Correct to report success. GetEntities
 * passes the instance to AxisLineGridBuilder to produce entities along a polyline.
 */
namespace SPDS.NET.Entities
{
	using System;
	using System.Collections.Generic;
	using System.ComponentModel;
	using System.Linq;
	using Autodesk.AutoCAD.Colors;
	using Autodesk.AutoCAD.DatabaseServices;
	using Autodesk.AutoCAD.Geometry;
	using Interfaces;
	using Styles;

	/// <summary>
	/// Correct is set true by the parameterless constructor and by a FromXDataString call that
	/// finishes without an exception; it is set false when parsing throws.
	/// </summary>
	internal class AxisLineGridClass : BaseEntityClass, IAnnotative
	{
		/// <summary>
		/// TextHeight and TextStyle read and write straight through this object, so assigning a new
		/// TextPropClass changes what both properties return.
		/// </summary>
		[Browsable(false)]
		public TextPropClass TextProps { get; set; } = new TextPropClass();
		/// <summary>
		/// Each GridAlph entry is written with the spdsnetalghg tag and read back as an
		/// Alphabetical line; GridDigt entries use spdsnetalgvg and Digital. Both lists start
		/// empty, and Init leaves them empty.
		/// </summary>
		[Browsable(false)]
		public List<AxisGridLine> GridAlph { get; set; } = new List<AxisGridLine>();
		[Browsable(false)]
		public List<AxisGridLine> GridDigt { get; set; } = new List<AxisGridLine>();

		/// <summary>
		/// Pulls every setting from the current document's styles through Init and marks the object
		/// valid; the grid line lists stay empty.
		/// </summary>
		public AxisLineGridClass()
		{
			Init();
			Correct = true;
		}
		/// <summary>
		/// DimLayer is rebuilt from copy.DimLayer's name and handle, so a dimension layer the
		/// user changed on the source is carried over. The grid lines are
		/// cloned one by one so the copy doesn't share them with the source.
		/// </summary>
		public AxisLineGridClass( AxisLineGridClass copy ) : base(copy)
		{
			Style = copy.Style;
			AxisStyle = copy.AxisStyle;
			TextHeight = copy.TextHeight;
			TextStyle = copy.TextStyle;
			// Rotation is passed as 0, so the copy's text rotation is not taken from
			// copy.TextProps.
			TextProps = new TextPropClass(TextHeight, 0, TextStyle);
			BeginOffsetDigt = copy.BeginOffsetDigt;
			EndOffsetDigt = copy.EndOffsetDigt;
			BeginOffsetAlph = copy.BeginOffsetAlph;
			EndOffsetAlph = copy.EndOffsetAlph;
			BegIzlomDigt = copy.BegIzlomDigt;
			EndIzlomDigt = copy.EndIzlomDigt;
			BegIzlomAlph = copy.BegIzlomAlph;
			EndIzlomAlph = copy.EndIzlomAlph;
			DimStyleName = copy.DimStyleName;
			DimLayer = new LayerPropClass(copy.DimLayer);
			DimColor = copy.DimColor;
			DimTotalDigt = copy.DimTotalDigt;
			DimTotalAlph = copy.DimTotalAlph;
			DimChainDigt = copy.DimChainDigt;
			DimChainAlph = copy.DimChainAlph;
			DimOffsetAlph = copy.DimOffsetAlph;
			DimOffsetDigt = copy.DimOffsetDigt;
			DimStepAlph = copy.DimStepAlph;
			DimStepDigt = copy.DimStepDigt;
			Anno = copy.Anno;
			UserScale = copy.UserScale;
			// Each source line is wrapped in a new AxisGridLine that keeps its Id and AxisType, so
			// positions and types in the copy match the source.
			foreach ( AxisGridLine grid in copy.GridAlph )
				GridAlph.Add(new AxisGridLine(grid));
			foreach ( AxisGridLine grid in copy.GridDigt )
				GridDigt.Add(new AxisGridLine(grid));
		}

		/// <summary>
		/// The Digt and Alph offsets and Izlom values receive identical AxisStyle numbers; for
		/// example, a BegOffset of 10 lands in both BeginOffsetDigt and BeginOffsetAlph. They only
		/// diverge through later edits or loaded data.
		/// </summary>
		private void Init()
		{
			EntityType = EntityTypeEnum.AxisLineGrid;
			var styles = MainClass.GetStylesByDoc();
			Style =(AxisLineGridStyleClass) styles.GetDefaultStyle(EntityType);
			// The axis style is resolved in three steps: the axis style whose name equals
			// Style.AxisLineStyle ignoring case, else the document's default AxisLine style, else
			// a fresh AxisStyleClass. AxisStyle is therefore never null after this step.
			var axisS = styles.GetAxisStyles().FirstOrDefault(i => string.Compare(i.Name, Style.AxisLineStyle, StringComparison.OrdinalIgnoreCase) == 0) ??
			styles.GetStyle(EntityTypeEnum.AxisLine, styles.GetDefaultStyleId(EntityTypeEnum.AxisLine)) as AxisStyleClass ?? new AxisStyleClass();
			AxisStyle = axisS;
			TextHeight = AxisStyle.TextHeight;
			TextStyle = AxisStyle.TextStyle;
			// Reads back the height and name just written into the old TextProps, where the
			// TextStyle setter has also looked up the handle, and builds a fresh TextPropClass
			// with rotation 0.
			TextProps = new TextPropClass(TextHeight, 0, TextStyle);
			BeginOffsetDigt = AxisStyle.BegOffset;
			EndOffsetDigt = AxisStyle.EndOffset;
			BeginOffsetAlph = AxisStyle.BegOffset;
			EndOffsetAlph = AxisStyle.EndOffset;
			BegIzlomDigt = AxisStyle.BegIzlom;
			EndIzlomDigt = AxisStyle.EndIzlom;
			BegIzlomAlph = AxisStyle.BegIzlom;
			EndIzlomAlph = AxisStyle.EndIzlom;
			DimStyleName = Style.DimStyleName;
			DimLayer = new LayerPropClass(Style.DimLayerName);
			DimColor = Style.DimColor;
			DimTotalDigt = Style.DimTotal;
			DimTotalAlph = Style.DimTotal;
			DimChainDigt = Style.DimChain;
			DimChainAlph = Style.DimChain;
			DimOffsetAlph = Style.DimOffsetA;
			DimOffsetDigt = Style.DimOffsetD;
			DimStepAlph = Style.DimStepA;
			DimStepDigt = Style.DimStepD;
			Anno = Style.Anno;
			UserScale = Style.UserScale;
		}

		/// <summary>
		/// Reapplies the same values as Init from the given grid style, but keeps the current text
		/// rotation and leaves EntityType and both grid line lists as they are.
		/// </summary>
		public void ChangeStyle( AxisLineGridStyleClass style )
		{
			Style = style;
			var styles = MainClass.GetStylesByDoc();
			var axisS = styles.GetAxisStyles().FirstOrDefault(i => string.Compare(i.Name, style.AxisLineStyle, StringComparison.OrdinalIgnoreCase) == 0) ??
			styles.GetStyle(EntityTypeEnum.AxisLine, styles.GetDefaultStyleId(EntityTypeEnum.AxisLine)) as AxisStyleClass ?? new AxisStyleClass();
			AxisStyle = axisS;
			BeginOffsetDigt = AxisStyle.BegOffset;
			EndOffsetDigt = AxisStyle.EndOffset;
			BeginOffsetAlph = AxisStyle.BegOffset;
			EndOffsetAlph = AxisStyle.EndOffset;
			BegIzlomDigt = AxisStyle.BegIzlom;
			EndIzlomDigt = AxisStyle.EndIzlom;
			BegIzlomAlph = AxisStyle.BegIzlom;
			EndIzlomAlph = AxisStyle.EndIzlom;
			TextHeight = AxisStyle.TextHeight;
			TextStyle = AxisStyle.TextStyle;
			// TextProps.Rotation is read before TextProps is replaced, so a rotation set by the
			// user survives the style change.
			TextProps = new TextPropClass(TextHeight, TextProps.Rotation, TextStyle);
			DimStyleName = style.DimStyleName;
			DimLayer = new LayerPropClass(style.DimLayerName);
			DimColor = style.DimColor;
			DimTotalDigt = style.DimTotal;
			DimTotalAlph = style.DimTotal;
			DimChainDigt = style.DimChain;
			DimChainAlph = style.DimChain;
			DimOffsetAlph = style.DimOffsetA;
			DimOffsetDigt = style.DimOffsetD;
			DimStepAlph = style.DimStepA;
			DimStepDigt = style.DimStepD;
			Anno = style.Anno;
			UserScale = style.UserScale;
		}

		/// <summary>
		/// Numbers are written with InvariantCulture because FromXDataString parses them with
		/// InvariantCulture; 2.5 is written as 2.5 rather than 2,5 under a comma culture. The
		/// header ends at the first '|', then each grid line adds its own '|'-ended record,
		/// GridAlph before GridDigt.
		/// </summary>
		public override string ToXDataString( string delim = null )
		{
			var xstr = new System.Text.StringBuilder();
			xstr.Append("spdsnetalgcm");
			xstr.Append("!xsd" + ((int)XDataTypeEnum.AxisLineGrid).ToString(System.Globalization.CultureInfo.InvariantCulture));
			xstr.Append("!sti" + Style.ID.ToString(System.Globalization.CultureInfo.InvariantCulture));
			xstr.Append("!asi" + AxisStyle.ID.ToString(System.Globalization.CultureInfo.InvariantCulture));
			xstr.Append("!ann" + Anno.ToString(System.Globalization.CultureInfo.InvariantCulture));
			xstr.Append("!uss" + UserScale.ToString(System.Globalization.CultureInfo.InvariantCulture));
			// DimStyleName, and DimLayer.Name further down, are appended unescaped, and
			// FromXDataString splits this record on '!', so the round trip holds only for names
			// without '!'.
			xstr.Append("!dst" + DimStyleName);
			xstr.Append("!dht" + DimTotalDigt.ToString(System.Globalization.CultureInfo.InvariantCulture));
			xstr.Append("!dvt" + DimTotalAlph.ToString(System.Globalization.CultureInfo.InvariantCulture));
			xstr.Append("!dhc" + DimChainDigt.ToString(System.Globalization.CultureInfo.InvariantCulture));
			xstr.Append("!dvc" + DimChainAlph.ToString(System.Globalization.CultureInfo.InvariantCulture));
			xstr.Append("!tph" + TextProps.Height.ToString(System.Globalization.CultureInfo.InvariantCulture));
			xstr.Append("!tps" + TextProps.StyleHandle.ToString(System.Globalization.CultureInfo.InvariantCulture));
			xstr.Append("!tpr" + TextProps.Rotation.ToString(System.Globalization.CultureInfo.InvariantCulture));
			xstr.Append("!bod" + BeginOffsetDigt.ToString(System.Globalization.CultureInfo.InvariantCulture));
			xstr.Append("!eod" + EndOffsetDigt.ToString(System.Globalization.CultureInfo.InvariantCulture));
			xstr.Append("!boa" + BeginOffsetAlph.ToString(System.Globalization.CultureInfo.InvariantCulture));
			xstr.Append("!eoa" + EndOffsetAlph.ToString(System.Globalization.CultureInfo.InvariantCulture));
			xstr.Append("!bid" + BegIzlomDigt.ToString(System.Globalization.CultureInfo.InvariantCulture));
			xstr.Append("!eid" + EndIzlomDigt.ToString(System.Globalization.CultureInfo.InvariantCulture));
			xstr.Append("!bia" + BegIzlomAlph.ToString(System.Globalization.CultureInfo.InvariantCulture));
			xstr.Append("!eia" + EndIzlomAlph.ToString(System.Globalization.CultureInfo.InvariantCulture));
			xstr.Append("!doa" + DimOffsetAlph.ToString(System.Globalization.CultureInfo.InvariantCulture));
			xstr.Append("!dod" + DimOffsetDigt.ToString(System.Globalization.CultureInfo.InvariantCulture));
			xstr.Append("!dsa" + DimStepAlph.ToString(System.Globalization.CultureInfo.InvariantCulture));
			xstr.Append("!dsd" + DimStepDigt.ToString(System.Globalization.CultureInfo.InvariantCulture));
			// dlh is written before dln, and the read side handles them in that order: the handle
			// is resolved first, then dln confirms or replaces it.
			xstr.Append("!dlh" + DimLayer.Handle.ToString(System.Globalization.CultureInfo.InvariantCulture));
			xstr.Append("!dln" + DimLayer.Name);
			// The color is split into its method and index so that FromXDataString can rebuild it
			// with Color.FromColorIndex once both are known.
			xstr.Append("!dcm" + ((int)DimColor.ColorMethod).ToString(System.Globalization.CultureInfo.InvariantCulture));
			xstr.Append("!dci" + DimColor.ColorIndex.ToString(System.Globalization.CultureInfo.InvariantCulture));
			xstr.Append("|");
			foreach ( AxisGridLine grid in GridAlph )
			{
				xstr.Append("spdsnetalghg!");
				// The grid line's fields are '!'-separated like the header, so the whole record
				// splits on '!' when read back.
				xstr.Append(grid.ToXDataString("!"));
				xstr.Append("|");
			}
			foreach ( AxisGridLine grid in GridDigt )
			{
				xstr.Append("spdsnetalgvg!");
				xstr.Append(grid.ToXDataString("!"));
				xstr.Append("|");
			}
			return xstr.ToString();
		}

		/// <summary>
		/// The builder receives this instance and the database conversion factor; ents is whatever
		/// the builder returns for pline.
		/// </summary>
		public void GetEntities(Polyline pline, out List<Entity> ents)
		{
			ents = new AxisLineGridBuilder(this, Helpers.DatabaseHelper.GetConversionFactor()).GetEntities(pline);
		}

		/// <summary>
		/// Expects one record per element of data, as ToXDataString writes them, and routes each
		/// record by its first 12 characters. Values are applied onto the current state, so a key
		/// missing from the data keeps its existing value. An exception stops parsing and sets
		/// Correct false, leaving everything parsed so far, including grid lines already added, in
		/// place.
		/// </summary>
		public override void FromXDataString( string[] data )
		{
			try
			{
				EntityType = EntityTypeEnum.AxisLineGrid;
				// 12 is the length of each record tag, such as spdsnetalgcm.
				var index = 12;
				var keyLength = 0;
				// The color method and index arrive as separate keys, so they are collected here
				// and combined once after the loop. None means no dcm key was seen.
				var colorMethodXdata = ColorMethod.None;
				var aciXdata = ( short ) 256;
				var styles = MainClass.GetStylesByDoc();
				foreach ( var str in data )
				{
					// Records of 13 characters or fewer are skipped, for example a bare tag
					// followed only by '!'.
					if ( str.Length <= index + 1 )
						continue;
					var prefStr = str.Substring(0, index);
					switch ( prefStr )
					{
						case "spdsnetalgcm" :
							// The first piece is the tag itself; its first three letters, spd,
							// match no key, so it falls through like any other unknown key such as
							// xsd.
							var sr1 = str.Split('!');
							for ( var i = 0; sr1.Length > i; i++ )
							{
								// Pieces of three characters or fewer carry no value and are
								// skipped. An empty DimStyleName is written as just dst, so
								// DimStyleName keeps its current value.
								if ( sr1[ i ].Length <= 3 )
									continue;
								keyLength = 3;
								switch ( sr1[ i ].Substring(0, keyLength) )
								{
									case "sti" :
										var styleId = Convert.ToInt64(sr1[ i ].Substring(keyLength, sr1[ i ].Length - keyLength), System.Globalization.CultureInfo.InvariantCulture);
										// If the ID matches no grid style, or matches a style of
										// another type, Style keeps its current value. Only the
										// reference changes; the other settings come from their
										// own keys.
										if ( styles.GetStyle(EntityTypeEnum.AxisLineGrid, styleId) is AxisLineGridStyleClass lgloc )
											Style = lgloc;
										break;
									case "asi" :
										var asId = Convert.ToInt64(sr1[ i ].Substring(keyLength, sr1[ i ].Length - keyLength), System.Globalization.CultureInfo.InvariantCulture);
										if ( styles.GetStyle(EntityTypeEnum.AxisLine, asId) is AxisStyleClass lsloc )
											AxisStyle = lsloc;
										break;
									case "ann" :
										Anno = Convert.ToBoolean(sr1[ i ].Substring(keyLength, sr1[ i ].Length - keyLength), System.Globalization.CultureInfo.InvariantCulture);
										break;
									case "uss" :
										UserScale = Convert.ToDouble(sr1[ i ].Substring(keyLength, sr1[ i ].Length - keyLength), System.Globalization.CultureInfo.InvariantCulture);
										break;
									case "dst" :
										DimStyleName = sr1[ i ].Substring(keyLength, sr1[ i ].Length - keyLength);
										break;
									case "tph" :
										TextProps.Height = Convert.ToDouble(sr1[ i ].Substring(keyLength, sr1[ i ].Length - keyLength), System.Globalization.CultureInfo.InvariantCulture);
										break;
									case "tps" :
										TextProps.StyleHandle = Convert.ToInt64(sr1[ i ].Substring(keyLength, sr1[ i ].Length - keyLength), System.Globalization.CultureInfo.InvariantCulture);
										// TextProps.Name is derived from the handle just parsed
										// rather than stored in the record.
										TextProps.Name = SupportClass.GetTextStyleNameFromHandle(TextProps);
										break;
									case "tpr" :
										TextProps.Rotation = Convert.ToDouble(sr1[ i ].Substring(keyLength, sr1[ i ].Length - keyLength), System.Globalization.CultureInfo.InvariantCulture);
										break;
									case "dht" :
										DimTotalDigt = Convert.ToBoolean(sr1[ i ].Substring(keyLength, sr1[ i ].Length - keyLength), System.Globalization.CultureInfo.InvariantCulture);
										break;
									case "dvt" :
										DimTotalAlph = Convert.ToBoolean(sr1[ i ].Substring(keyLength, sr1[ i ].Length - keyLength), System.Globalization.CultureInfo.InvariantCulture);
										break;
									case "dhc" :
										DimChainDigt = Convert.ToBoolean(sr1[ i ].Substring(keyLength, sr1[ i ].Length - keyLength), System.Globalization.CultureInfo.InvariantCulture);
										break;
									case "dvc" :
										DimChainAlph = Convert.ToBoolean(sr1[ i ].Substring(keyLength, sr1[ i ].Length - keyLength), System.Globalization.CultureInfo.InvariantCulture);
										break;
									case "bod" :
										BeginOffsetDigt = Convert.ToDouble(sr1[ i ].Substring(keyLength, sr1[ i ].Length - keyLength), System.Globalization.CultureInfo.InvariantCulture);
										break;
									case "eod" :
										EndOffsetDigt = Convert.ToDouble(sr1[ i ].Substring(keyLength, sr1[ i ].Length - keyLength), System.Globalization.CultureInfo.InvariantCulture);
										break;
									case "boa" :
										BeginOffsetAlph = Convert.ToDouble(sr1[ i ].Substring(keyLength, sr1[ i ].Length - keyLength), System.Globalization.CultureInfo.InvariantCulture);
										break;
									case "eoa" :
										EndOffsetAlph = Convert.ToDouble(sr1[ i ].Substring(keyLength, sr1[ i ].Length - keyLength), System.Globalization.CultureInfo.InvariantCulture);
										break;
									case "bid" :
										BegIzlomDigt = Convert.ToDouble(sr1[ i ].Substring(keyLength, sr1[ i ].Length - keyLength), System.Globalization.CultureInfo.InvariantCulture);
										break;
									case "eid" :
										EndIzlomDigt = Convert.ToDouble(sr1[ i ].Substring(keyLength, sr1[ i ].Length - keyLength), System.Globalization.CultureInfo.InvariantCulture);
										break;
									case "bia" :
										BegIzlomAlph = Convert.ToDouble(sr1[ i ].Substring(keyLength, sr1[ i ].Length - keyLength), System.Globalization.CultureInfo.InvariantCulture);
										break;
									case "eia" :
										EndIzlomAlph = Convert.ToDouble(sr1[ i ].Substring(keyLength, sr1[ i ].Length - keyLength), System.Globalization.CultureInfo.InvariantCulture);
										break;
									case "doa" :
										DimOffsetAlph = Convert.ToDouble(sr1[i].Substring( keyLength, sr1[i].Length - keyLength ), System.Globalization.CultureInfo.InvariantCulture);
										break;
									case "dod" :
										DimOffsetDigt = Convert.ToDouble(sr1[i].Substring( keyLength, sr1[i].Length - keyLength ), System.Globalization.CultureInfo.InvariantCulture);
										break;
									case "dsa" :
										DimStepAlph = Convert.ToDouble(sr1[i].Substring( keyLength, sr1[i].Length - keyLength ), System.Globalization.CultureInfo.InvariantCulture);
										break;
									case "dsd" :
										DimStepDigt = Convert.ToDouble(sr1[i].Substring( keyLength, sr1[i].Length - keyLength ), System.Globalization.CultureInfo.InvariantCulture);
										break;
									case "dlh" :
										var dlh = Convert.ToInt64(sr1[i].Substring( keyLength, sr1[i].Length - keyLength ), System.Globalization.CultureInfo.InvariantCulture);
										// A zero handle means none was stored, so the layer stays
										// as it is and dln alone decides.
										if ( dlh == 0 )
											break;
										try
										{
											// A failed lookup, whether it throws or returns an
											// empty name, leaves DimLayer as it was.
											var diml = SupportClass.GetLayerNameByHandle(dlh);
											if ( !string.IsNullOrEmpty(diml) )
											{
												DimLayer.Name = diml;
												DimLayer.Handle = dlh;
											}
										}
										catch
										{
											// ignored
										}
										break;
									case "dln" :
										var dln = sr1[i].Substring( keyLength, sr1[i].Length - keyLength );
										// Skips the name lookup when dlh already resolved a
										// nonzero handle to this same name, ignoring case. If the
										// names differ and a layer named dln exists, its handle
										// and name replace what dlh set, so dln wins.
										if ( DimLayer.Handle != 0 && DimLayer.Name.Equals(dln, StringComparison.OrdinalIgnoreCase) )
											break;
										try
										{
											var dlId = SupportClass.GetLayerIdByName(dln);
											if ( !dlId.IsNull )
											{
												DimLayer.Handle = dlId.Handle.Value;
												DimLayer.Name = dln;
											}
										}
										catch
										{
											// ignored
										}
										break;
									case "dcm" :
										colorMethodXdata = ( ColorMethod ) Convert.ToInt32(sr1[ i ].Substring(keyLength, sr1[ i ].Length - keyLength), System.Globalization.CultureInfo.InvariantCulture);
										break;
									case "dci" :
										aciXdata = Convert.ToInt16(sr1[ i ].Substring(keyLength, sr1[ i ].Length - keyLength), System.Globalization.CultureInfo.InvariantCulture);
										break;
								}
							}
							break;
						case "spdsnetalghg" :
							// The new line's Id defaults to its position in the list (0 for the
							// first line) and is overwritten if the record holds an aid key. The
							// type comes only from the tag.
							var grid = new AxisGridLine(GridAlph.Count, AxisGridTypeEnum.Alphabetical);
							grid.FromXDataString(str.Split('!'));
							GridAlph.Add(grid);
							break;
						case "spdsnetalgvg" :
							var grid2 = new AxisGridLine(GridDigt.Count, AxisGridTypeEnum.Digital);
							grid2.FromXDataString(str.Split('!'));
							GridDigt.Add(grid2);
							break;
					}
				}
				// Without a dcm key, DimColor keeps its current value. With a dcm key but no dci
				// key, the index stays at its default of 256.
				if ( colorMethodXdata != ColorMethod.None )
					DimColor = Color.FromColorIndex(colorMethodXdata, aciXdata);
				// Reached only after every record parsed without an exception.
				Correct = true;
			}
			catch ( Exception )
			{
				Correct = false;
			}
		}

		/// <summary>
		/// Serialized as ann with bool formatting, which gives True or False, and parsed back with
		/// Convert.ToBoolean.
		/// </summary>
		[PropName("anno")]
		[Description("")]
		[PropCategory("axislinegrid")]
		[Browsable(true)]
		[TypeConverter(typeof(BooleanTypeConverter))]
		public bool Anno { get; set; }

		[PropName("uscale")]
		[Description("")]
		[PropCategory("axislinegrid")]
		[Browsable(true)]
		public double UserScale { get; set; }

		[PropName("beginoffsetd")]
		[Description("")]
		[PropCategory("axislinegrid")]
		[Browsable(true)]
		public double BeginOffsetDigt { get; set; }

		[PropName("endoffsetd")]
		[Description("")]
		[PropCategory("axislinegrid")]
		[Browsable(true)]
		public double EndOffsetDigt { get; set; }

		[PropName("beginoffseta")]
		[Description("")]
		[PropCategory("axislinegrid")]
		[Browsable(true)]
		public double BeginOffsetAlph { get; set; }

		[PropName("endoffseta")]
		[Description("")]
		[PropCategory("axislinegrid")]
		[Browsable(true)]
		public double EndOffsetAlph { get; set; }

		[PropName("dimoffseta")]
		[Description("")]
		[PropCategory("axislinegrid")]
		[Browsable(true)]
		public double DimOffsetAlph { get; set; }

		[PropName("dimoffsetd")]
		[Description("")]
		[PropCategory("axislinegrid")]
		[Browsable(true)]
		public double DimOffsetDigt { get; set; }

		[PropName("dimstepa")]
		[Description("")]
		[PropCategory("axislinegrid")]
		[Browsable(true)]
		public double DimStepAlph { get; set; }

		[PropName("dimstepd")]
		[Description("")]
		[PropCategory("axislinegrid")]
		[Browsable(true)]
		public double DimStepDigt { get; set; }

		/// <summary>
		/// Name and handle pair, written as dlh and dln.
		/// </summary>
		[PropName("dimlayername")]
		[Description("")]
		[PropCategory("axislinegrid")]
		[Browsable(true)]
		[TypeConverter(typeof(LayerNameConverter))]
		public string DimLayerName
		{
			get => DimLayer.Name;
			set
			{
				DimLayer.Name = value;
				long h = -1;
				if ( SupportClass.GetLayerHandle(DimLayer.Name, ref h) )
					DimLayer.Handle = h;
			}
		}

		[PropName("dimstylename")]
		[Description("")]
		[PropCategory("axislinegrid")]
		[Browsable(true)]
		[TypeConverter(typeof(DimStyleNameConverter))]
		public string DimStyleName
		{
			// Reads through DimStyle, so DimStyle must be non-null before this getter runs; Init
			// and ChangeStyle set it through the setter below.
			get => DimStyle.Name;

			set => DimStyle = SupportClass.GetDimStyleByName(value);
		}
		[PropName("begizlomd")]
		[Description("")]
		[PropCategory("axislinegrid")]
		[Browsable(true)]
		public double BegIzlomDigt { get; set; }

		[PropName("endizlomd")]
		[Description("")]
		[PropCategory("axislinegrid")]
		[Browsable(true)]
		public double EndIzlomDigt { get; set; }

		[PropName("begizloma")]
		[Description("")]
		[PropCategory("axislinegrid")]
		[Browsable(true)]
		public double BegIzlomAlph { get; set; }

		[PropName("endizloma")]
		[Description("")]
		[PropCategory("axislinegrid")]
		[Browsable(true)]
		public double EndIzlomAlph { get; set; }

		/// <summary>
		/// Stored in TextProps.Height, so it is serialized as tph and follows any replacement of
		/// TextProps.
		/// </summary>
		[PropName("textheight")]
		[Description("")]
		[PropCategory("axislinegrid")]
		[Browsable(true)]
		public double TextHeight
		{
			get => TextProps.Height;
			set => TextProps.Height = value;
		}

		[PropName("textstyle")]
		[Description("")]
		[PropCategory("axislinegrid")]
		[Browsable(true)]
		[TypeConverter(typeof(TextStyleNameConverter))]
		public string TextStyle
		{ 
			get => TextProps.Name;
			// As with DimLayerName, the name is always stored, and StyleHandle changes only when
			// GetTextStylesHandle returns true.
			set
			{
				TextProps.Name = value;
				long h = -1;
				if ( SupportClass.GetTextStylesHandle(TextProps.Name, ref h) )
					TextProps.StyleHandle = h;
			}
		}

		/// <summary>
		/// Set through DimStyleName via SupportClass.GetDimStyleByName; only its name is
		/// serialized.
		/// </summary>
		[Browsable(false)]
		public DimStyle DimStyle { get; set; }
		/// <summary>
		/// The Digt flags are written as dht and dhc, and the Alph flags as dvt and dvc.
		/// </summary>
		[Browsable(false)]
		public bool DimTotalDigt { get; set; }
		[Browsable(false)]
		public bool DimChainDigt { get; set; }
		[Browsable(false)]
		public bool DimTotalAlph { get; set; }
		[Browsable(false)]
		public bool DimChainAlph { get; set; }
		[Browsable(false)]
		public LayerPropClass DimLayer { get; set; }
		/// <summary>
		/// Rebuilt by FromXDataString only when a dcm key is present.
		/// </summary>
		[Browsable(false)]
		public Color DimColor { get; set; }
		/// <summary>
		/// Only Style.ID is serialized. Loading restores the reference but does not re-derive any
		/// settings from it.
		/// </summary>
		[Browsable(false)]
		public AxisLineGridStyleClass Style { get; set; }
		[Browsable(false)]
		public AxisStyleClass AxisStyle { get; set; }

		/// <summary>
		/// A single grid line that extends AxisLineClass with an Id, Offset and Step. Its
		/// base-class fields are nested inside one bsl field so they survive the outer '!' split.
		/// </summary>
		internal class AxisGridLine : AxisLineClass
		{
			/// <summary>
			/// Being readonly, the type is fixed at construction and is not among the serialized
			/// fields; loading restores it from the record tag.
			/// </summary>
			public readonly AxisGridTypeEnum AxisType;

			/// <summary>
			/// Used when loading; the remaining fields are filled in afterwards by FromXDataString.
			/// </summary>
			public AxisGridLine( int id, AxisGridTypeEnum typeEnum )
			{
				Id = id;
				AxisType = typeEnum;
			}
			/// <summary>
			/// Point3d is a value type, so StartPoint and EndPoint do not share state with the
			/// source.
			/// </summary>
			public AxisGridLine( AxisGridLine copy ) : base(copy)
			{
				Id = copy.Id;
				Text1.Prefix = copy.Text1.Prefix;
				Text1.Name = copy.Text1.Name;
				Text1.Suffix = copy.Text1.Suffix;
				Offset = copy.Offset;
				Step = copy.Step;
				StartPoint = copy.StartPoint;
				EndPoint = copy.EndPoint;
				AxisType = copy.AxisType;
			}
			public AxisGridLine( int id, AxisGridTypeEnum typeEnum, string prefix, string name, string suffix, double offset, double step, Point3d startpoint, Point3d endpoint )
			{
				Id = id;
				Text1.Prefix = prefix;
				Text1.Name = name;
				Text1.Suffix = suffix;
				Offset = offset;
				Step = step;
				StartPoint = startpoint;
				EndPoint = endpoint;
				AxisType = typeEnum;
			}

			public override string ToXDataString( string delim = null )
			{
				var xstr = new System.Text.StringBuilder();
				xstr.Append("aid" + Id.ToString(System.Globalization.CultureInfo.InvariantCulture));
				xstr.Append("!ofs" + Offset.ToString(System.Globalization.CultureInfo.InvariantCulture));
				xstr.Append("!stp" + Step.ToString(System.Globalization.CultureInfo.InvariantCulture));
				// The base output uses '~' as its separator, and FromXDataString splits the bsl
				// value on '~'. Because the outer record is split on '!', the nested text must not
				// contain '!'.
				xstr.Append("!bsl" + base.ToXDataString("~"));
				return xstr.ToString();
			}

			/// <summary>
			/// Unknown keys, including the tag piece whose first three letters are spd, are
			/// ignored, and missing keys leave the values set by the constructor.
			/// </summary>
			public override void FromXDataString( string[] data )
			{
				foreach ( var grStr in data )
				{
					if ( grStr.Length <= 3 )
						continue;
					var index = 3;
					switch ( grStr.Substring(0, index) )
					{
						case "aid" :
							Id = Convert.ToInt32(grStr.Substring(index, grStr.Length - index), System.Globalization.CultureInfo.InvariantCulture);
							break;
						case "ofs" :
							Offset = Convert.ToDouble(grStr.Substring(index, grStr.Length - index), System.Globalization.CultureInfo.InvariantCulture);
							break;
						case "stp" :
							Step = Convert.ToDouble(grStr.Substring(index, grStr.Length - index), System.Globalization.CultureInfo.InvariantCulture);
							break;
						case "bsl" :
							base.FromXDataString(grStr.Substring(index, grStr.Length - index).Split('~'));
							break;
					}
				}
			}

			/// <summary>
			/// Defaults to the line's position within its list and is replaced by the aid value on
			/// load.
			/// </summary>
			[Browsable(false)]
			public int Id { get; set; }
			[Browsable(false)]
			public double Offset { get; set; }
			[Browsable(false)]
			public double Step { get; set; }

			/// <summary>
			/// String concatenation formats Step and Offset with the current culture. For example,
			/// an empty prefix, name A, empty suffix, step 6000 and offset 0 give "A [6000 | 0]".
			/// </summary>
			public override string ToString()
			{
				return Text1.Prefix + Text1.Name + Text1.Suffix + " [" + Step + " | " + Offset + "]";
			}
		}
	}
}
