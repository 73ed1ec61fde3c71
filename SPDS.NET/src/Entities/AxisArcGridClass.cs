/*
 * Models an arc axis grid as one entity with two line lists, GridAlph (AxisArcGridLine) and
 * GridDigt (AxisPolarGridLine), plus grid-wide offsets, breaks, text and dimension settings. It
 * copies those settings from an AxisArcGridStyleClass and an AxisStyleClass when the grid is
 * created or its style changes, and keeps its own copies after that. ToXDataString writes the grid
 * as '|'-separated records: one header record of '!'-separated tagged fields, then one record per
 * line. FromXDataString reads such a string back and sets Correct to show whether parsing
 * succeeded. GetEntities passes the instance to AxisArcGridBuilder, which produces the drawing
 * entities.
 */
using System;
using System.ComponentModel;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text;
using System.Windows.Forms;
using Acad = Autodesk.AutoCAD;
using Autodesk.AutoCAD.Colors;
using Autodesk.AutoCAD.DatabaseServices;
using SPDS.NET.Interfaces;
using SPDS.NET.Styles;

namespace SPDS.NET.Entities
{
  internal class AxisArcGridClass : BaseEntityClass, IAnnotative
  {
    #region Constructor

    /// <summary>
    /// Shared text settings; TextHeight and TextStyle read and write this object, so replacing it
    /// also changes what those properties return.
    /// </summary>
    [Browsable(false)]
    public TextPropClass TextProps { get; set; } = new TextPropClass();

    /// <summary>
    /// Arc lines, written after the GridDigt records in the xdata and restored in the order they
    /// were read.
    /// </summary>
    [Browsable(false)]
    public List<AxisArcGridLine> GridAlph { get; set; } = new List<AxisArcGridLine>();

    /// <summary>
    /// Polar lines, written as "spdsnetalgvg" records before the GridAlph records.
    /// </summary>
    [Browsable(false)]
    public List<AxisPolarGridLine> GridDigt { get; set; } = new List<AxisPolarGridLine>();

    /// <summary>
    /// Builds a grid from the current document's default styles; nothing is parsed here, so the
    /// instance is marked Correct straight away.
    /// </summary>
    public AxisArcGridClass()
    {
      Init();
      Correct = true;
    }

    /// <summary>
    /// Field and property initializers run before base(copy), so TextProps and both line lists
    /// start as new empty objects. Every value below is then taken from the source.
    /// </summary>
    public AxisArcGridClass(AxisArcGridClass copy)
      : base(copy)
    {
      // Style is assigned first; DimLayer below takes the source's own layer name and handle.
      Style = copy.Style;
      AxisStyle = copy.AxisStyle;
      BeginOffsetDigt = copy.BeginOffsetDigt;
      EndOffsetDigt = copy.EndOffsetDigt;
      BeginOffsetAlph = copy.BeginOffsetAlph;
      EndOffsetAlph = copy.EndOffsetAlph;
      BegIzlomDigt = copy.BegIzlomDigt;
      EndIzlomDigt = copy.EndIzlomDigt;
      BegIzlomAlph = copy.BegIzlomAlph;
      EndIzlomAlph = copy.EndIzlomAlph;
      TextHeight = copy.TextHeight;
      TextStyle = copy.TextStyle;
      // TextProps is rebuilt from the height and style name just copied, with rotation 0.
      TextProps = new TextPropClass(TextHeight, 0, TextStyle);
      // The DimStyleName and DimAngularStyleName setters look the names up again through
      // SupportClass.GetDimStyleByName instead of sharing the source's DimStyle objects.
      DimAngularStyleName = copy.DimAngularStyleName;
      DimStyleName = copy.DimStyleName;
      DimLayer = new LayerPropClass(copy.DimLayer.Name);
      DimLayer.Handle = copy.DimLayer.Handle;
      DimColor = copy.DimColor;
      DimTotalDigt = copy.DimTotalDigt;
      DimTotalAlph = copy.DimTotalAlph;
      DimChainDigt = copy.DimChainDigt;
      DimChainAlph = copy.DimChainAlph;
      DimOffsetAlph = copy.DimOffsetAlph;
      DimOffsetDigt = copy.DimOffsetDigt;
      DimStepAlph = copy.DimStepAlph;
      DimStepDigt = copy.DimStepDigt;
      // Each line is cloned with its copy constructor, so editing the copy's lines leaves the
      // source grid's lines unchanged.
      foreach (AxisArcGridLine a in copy.GridAlph)
        GridAlph.Add(new AxisArcGridLine(a));
      foreach (AxisPolarGridLine a in copy.GridDigt)
        GridDigt.Add(new AxisPolarGridLine(a));
      Anno = copy.Anno;
      UserScale = copy.UserScale;
    }

    /// <summary>
    /// Sets defaults for a new grid: EntityType first, because the default style lookup is keyed by
    /// it; then the axis style; then every offset, text and dimension value from those two styles.
    /// </summary>
    private void Init()
    {
      this.EntityType = EntityTypeEnum.AxisArcGrid;
      // Passing null to GetStylesByDoc returns the style collection used for both lookups below.
      StyleCollectionClass s = MainClass.GetStylesByDoc(null);
      this.Style = (AxisArcGridStyleClass)s.GetDefaultStyle(this.EntityType);

      // The axis style is found by matching the grid style's AxisLineStyle name against the axis
      // styles, ignoring case.
      AxisStyleClass ais = s.GetAxisStyles().FirstOrDefault(i => string.Compare(i.Name, this.Style.AxisLineStyle, StringComparison.OrdinalIgnoreCase) == 0);
      if (ais == null)
        ais = s.GetStyle(EntityTypeEnum.AxisLine, s.GetDefaultStyleId(EntityTypeEnum.AxisLine)) as AxisStyleClass ?? new AxisStyleClass();
      this.AxisStyle = ais;

      // The digit and letter chains both start from the same axis style values, and each side can
      // be edited separately afterwards.
      this.BeginOffsetDigt = this.AxisStyle.BegOffset;
      this.EndOffsetDigt = this.AxisStyle.EndOffset;
      this.BeginOffsetAlph = this.AxisStyle.BegOffset;
      this.EndOffsetAlph = this.AxisStyle.EndOffset;
      this.BegIzlomDigt = this.AxisStyle.BegIzlom;
      this.EndIzlomDigt = this.AxisStyle.EndIzlom;
      this.BegIzlomAlph = this.AxisStyle.BegIzlom;
      this.EndIzlomAlph = this.AxisStyle.EndIzlom;

      this.TextHeight = this.AxisStyle.TextHeight;
      this.TextStyle = this.AxisStyle.TextStyle;
      this.TextProps = new TextPropClass(this.TextHeight, 0, this.TextStyle);

      this.DimAngularStyleName = this.Style.DimAngularStyleName;
      this.DimStyleName = this.Style.DimStyleName;
      // DimLayer is built from the style's layer name only; no handle is assigned here.
      this.DimLayer = new LayerPropClass(this.Style.DimLayerName);
      this.DimColor = this.Style.DimColor;

      // The grid style holds one DimTotal and one DimChain flag, which are copied to both the
      // digit and the letter side.
      this.DimTotalDigt = this.Style.DimTotal;
      this.DimTotalAlph = this.Style.DimTotal;
      this.DimChainDigt = this.Style.DimChain;
      this.DimChainAlph = this.Style.DimChain;
      this.DimOffsetAlph = this.Style.DimOffsetA;
      this.DimOffsetDigt = this.Style.DimOffsetD;
      this.DimStepAlph = this.Style.DimStepA;
      this.DimStepDigt = this.Style.DimStepD;
      this.Anno = this.Style.Anno;
      this.UserScale = this.Style.UserScale;
    }

    /// <summary>
    /// Reapplies a new grid style the same way Init does, resetting every offset, break, text and
    /// dimension value. It leaves EntityType, Correct and both line lists alone.
    /// </summary>
    public void ChangeStyle(AxisArcGridStyleClass style)
    {
      this.Style = style;
      // As in Init, if AxisLineStyle names no existing axis style, the default AxisLine style or a
      // new AxisStyleClass is used.
      StyleCollectionClass s = MainClass.GetStylesByDoc(null);

      AxisStyleClass ais = s.GetAxisStyles().FirstOrDefault(i => string.Compare(i.Name, style.AxisLineStyle, StringComparison.OrdinalIgnoreCase) == 0);
      if (ais == null)
        ais = s.GetStyle(EntityTypeEnum.AxisLine, s.GetDefaultStyleId(EntityTypeEnum.AxisLine)) as AxisStyleClass ?? new AxisStyleClass();
      this.AxisStyle = ais;

      this.BeginOffsetDigt = this.AxisStyle.BegOffset;
      this.EndOffsetDigt = this.AxisStyle.EndOffset;
      this.BeginOffsetAlph = this.AxisStyle.BegOffset;
      this.EndOffsetAlph = this.AxisStyle.EndOffset;
      this.BegIzlomDigt = this.AxisStyle.BegIzlom;
      this.EndIzlomDigt = this.AxisStyle.EndIzlom;
      this.BegIzlomAlph = this.AxisStyle.BegIzlom;
      this.EndIzlomAlph = this.AxisStyle.EndIzlom;

      this.TextHeight = this.AxisStyle.TextHeight;
      this.TextStyle = this.AxisStyle.TextStyle;
      // Unlike Init, the current text rotation is carried into the rebuilt TextProps, so a style
      // change keeps the label angle.
      this.TextProps = new TextPropClass(this.TextHeight, this.TextProps.Rotation, this.TextStyle);

      this.DimAngularStyleName = this.Style.DimAngularStyleName;
      this.DimStyleName = this.Style.DimStyleName;
      // Any layer handle held before is lost because DimLayer is recreated from the style's layer
      // name.
      this.DimLayer = new LayerPropClass(this.Style.DimLayerName);
      this.DimColor = this.Style.DimColor;

      this.DimTotalDigt = this.Style.DimTotal;
      this.DimTotalAlph = this.Style.DimTotal;
      this.DimChainDigt = this.Style.DimChain;
      this.DimChainAlph = this.Style.DimChain;
      this.DimStepAlph = this.Style.DimStepA;
      this.DimStepDigt = this.Style.DimStepD;
      this.DimOffsetAlph = this.Style.DimOffsetA;
      this.DimOffsetDigt = this.Style.DimOffsetD;
      this.Anno = this.Style.Anno;
      this.UserScale = this.Style.UserScale;
    }

    #endregion

    #region Методы
    #region Методы переопределенные

    /// <summary>
    /// Writes the header as "spdsnetalgcm" followed directly by "!tagvalue" fields, all numbers in
    /// invariant culture, ended by '|'. Each line record follows as label + "!" + the line's own
    /// string + "|". For example, a grid with one polar line gives
    /// "spdsnetalgcm!ver2!xsd…|spdsnetalgvg!…|". The delim argument is not used.
    /// </summary>
    public override string ToXDataString(string delim = null)
    {
      StringBuilder sb = new StringBuilder();
      // The label is exactly 12 characters, which FromXDataStringV2 reads to pick the record type,
      // so "!" must follow it immediately.
      sb.Append("spdsnetalgcm"); // метка
      // On reading, "ver2" and the "xsd" field do not match any tag in the header switch and are
      // skipped.
      sb.Append("!ver2"); // версия
      sb.Append("!xsd");
      sb.Append(((int)XDataTypeEnum.AxisArcGrid).ToString(CultureInfo.InvariantCulture));
      sb.Append("!sti");         // Style ID
      sb.Append(this.Style.ID.ToString(CultureInfo.InvariantCulture));
      sb.Append("!asi");         // AxisStyle ID
      sb.Append(this.AxisStyle.ID.ToString(CultureInfo.InvariantCulture));
      sb.Append("!ann");         // Annotative
      sb.Append(this.Anno.ToString(CultureInfo.InvariantCulture));
      sb.Append("!uss");         // User Scale
      sb.Append(this.UserScale.ToString(CultureInfo.InvariantCulture));
      sb.Append("!dst");         // DimStyleName
      sb.Append(this.DimStyleName);
      sb.Append("!dsr");         // DimAngularStyleName
      sb.Append(this.DimAngularStyleName);
      sb.Append("!dht");         // DimTotalDigt
      sb.Append(this.DimTotalDigt.ToString(CultureInfo.InvariantCulture));
      sb.Append("!dvt");         // DimTotalAlph
      sb.Append(this.DimTotalAlph.ToString(CultureInfo.InvariantCulture));
      sb.Append("!dhc");         // DimChainDigt
      sb.Append(this.DimChainDigt.ToString(CultureInfo.InvariantCulture));
      sb.Append("!dvc");         // DimChainAlph
      sb.Append(this.DimChainAlph.ToString(CultureInfo.InvariantCulture));
      sb.Append("!tph");         // Text Height
      sb.Append(this.TextProps.Height.ToString(CultureInfo.InvariantCulture));
      sb.Append("!tps");         // Text Style ID
      // The text style is saved by handle only; the parser recovers the name from this handle.
      sb.Append(this.TextProps.StyleHandle.ToString(CultureInfo.InvariantCulture));
      sb.Append("!tpr");         // Text Rotate
      sb.Append(this.TextProps.Rotation.ToString(CultureInfo.InvariantCulture));
      sb.Append("!bod");         // Отступ начала размерной цепи цифровой
      sb.Append(this.BeginOffsetDigt.ToString(CultureInfo.InvariantCulture));
      sb.Append("!eod");         // Отступ конца размерной цепи цифровой
      sb.Append(this.EndOffsetDigt.ToString(CultureInfo.InvariantCulture));
      sb.Append("!boa");         // Отступ начала размерной цепи буквенной
      sb.Append(this.BeginOffsetAlph.ToString(CultureInfo.InvariantCulture));
      sb.Append("!eoa");         // Отступ конца размерной цепи буквенной
      sb.Append(this.EndOffsetAlph.ToString(CultureInfo.InvariantCulture));
      sb.Append("!bid");         // Начало разрыва осей цифровой
      sb.Append(this.BegIzlomDigt.ToString(CultureInfo.InvariantCulture));
      sb.Append("!eid");         // Конец разрыва осей цифровой
      sb.Append(this.EndIzlomDigt.ToString(CultureInfo.InvariantCulture));
      sb.Append("!bia");         // Начало разрыва осей буквенной
      sb.Append(this.BegIzlomAlph.ToString(CultureInfo.InvariantCulture));
      sb.Append("!eia");         // Конец разрыва осей буквенной
      sb.Append(this.EndIzlomAlph.ToString(CultureInfo.InvariantCulture));
      sb.Append("!doa");         // Смещение размера буквенной
      sb.Append(this.DimOffsetAlph.ToString(CultureInfo.InvariantCulture));
      sb.Append("!dod");         // Смещение размера цифровой
      sb.Append(this.DimOffsetDigt.ToString(CultureInfo.InvariantCulture));
      sb.Append("!dsa");         // Перемычка размера буквенной
      sb.Append(this.DimStepAlph.ToString(CultureInfo.InvariantCulture));
      sb.Append("!dsd");         // Перемычка размера цифровой
      sb.Append(this.DimStepDigt.ToString(CultureInfo.InvariantCulture));
      sb.Append("!dlh");         // DimLayer ID
      // Both handle and name are written; when reading, the handle is tried first and the name is
      // used if it differs or the handle could not be resolved.
      sb.Append(this.DimLayer.Handle.ToString(CultureInfo.InvariantCulture));
      sb.Append("!dln");         // DimLayer Name
      sb.Append(this.DimLayer.Name);
      sb.Append("!dcm"); // DimColor ColorMethod
      // The color is saved as method plus index and rebuilt with Color.FromColorIndex. Only these
      // two numbers are kept.
      sb.Append(((int)this.DimColor.ColorMethod).ToString(CultureInfo.InvariantCulture));
      sb.Append("!dci");         // DimColor ColorIndex
      sb.Append(this.DimColor.ColorIndex.ToString(CultureInfo.InvariantCulture));
      sb.Append("|");

      // All GridDigt records come before all GridAlph records; each record's first 12 characters
      // identify its type, so the order only affects the order within each list.
      foreach (AxisPolarGridLine ag in this.GridDigt)
      {
        sb.Append("spdsnetalgvg!"); // метка
        sb.Append(ag.ToXDataString("!"));
        sb.Append("|");
      }
      foreach (AxisArcGridLine ag in this.GridAlph)
      {
        sb.Append("spdsnetalghg!"); // метка
        sb.Append(ag.ToXDataString("!"));
        sb.Append("|");
      }

      return sb.ToString();
    }

    /// <summary>
    /// Delegates geometry building to AxisArcGridBuilder, passing this grid and the database
    /// conversion factor; pline is passed through unchanged.
    /// </summary>
    public void GetEntities(Polyline pline, out List<Entity> ents)
    {
      ents = new AxisArcGridBuilder(this, Helpers.DatabaseHelper.GetConversionFactor()).GetEntities(pline);
    }

    /// <summary>
    /// A null or empty array returns at once and leaves Correct as it was. Any exception during
    /// parsing sets Correct to false but keeps every field and line assigned before the failure.
    /// </summary>
    public override void
    FromXDataString(string[] data)
    {
      if (data == null || data.Length == 0) return;
      try
      {
        FromXDataStringV2(data);
        this.Correct = true;
        return;
      }
      catch (Exception)
      {
        this.Correct = false;
      }
    }

    /// <summary>
    /// Parses records made by ToXDataString. The list is not cleared first, so parsed lines are
    /// added to the lines already in GridDigt and GridAlph. Settings whose tags are absent keep
    /// their current values, which come from Init when a new instance is parsed.
    /// </summary>
    public void FromXDataStringV2(string[] data)
    {
      this.EntityType = EntityTypeEnum.AxisArcGrid;
      // These defaults mean the dimension color is changed only if a "dcm" field was read; "dci"
      // alone has no effect.
      ColorMethod dcm = ColorMethod.None;
      short dci = 256;

      StyleCollectionClass sc = MainClass.GetStylesByDoc(null);

      foreach (string s in data)
      {
        // Any string of 13 characters or fewer is skipped: a 12-character label plus "!" with
        // nothing after it holds no data.
        if (s.Length <= 13) continue;
        int lthSub = 12;
        string substr = s.Substring(0, lthSub);
        switch (substr)// тип строки xData
        {
          case "spdsnetalgcm":
            string[] parsCm = s.Split('!');
            foreach (string checkStr in parsCm)
            {
              // Fields of three characters or fewer hold a tag with no value and are skipped;
              // unknown tags fall through to default.
              if (checkStr.Length <= 3) continue;
              lthSub = 3;
              substr = checkStr.Substring(0, lthSub);
              switch (substr)
              {
                case "sti": // Style ID
                  long styleId = Convert.ToInt64(checkStr.Substring(lthSub, checkStr.Length - lthSub), CultureInfo.InvariantCulture);
                  // If no AxisArcGrid style has this ID, the current Style is kept.
                  AxisArcGridStyleClass ss = sc.GetStyle(EntityTypeEnum.AxisArcGrid, styleId) as AxisArcGridStyleClass;
                  if (ss != null) this.Style = ss;
                  break;
                case "asi": // AxisStyle ID
                  long axsStyleId = Convert.ToInt64(checkStr.Substring(lthSub, checkStr.Length - lthSub), CultureInfo.InvariantCulture);
                  // The axis style ID is looked up under EntityTypeEnum.AxisArc; if nothing is
                  // found, the current AxisStyle is kept.
                  AxisStyleClass axs = sc.GetStyle(EntityTypeEnum.AxisArc, axsStyleId) as AxisStyleClass;
                  if (axs != null) this.AxisStyle = axs;
                  break;
                case "ann": // Annotative
                  this.Anno = Convert.ToBoolean(checkStr.Substring(lthSub, checkStr.Length - lthSub), CultureInfo.InvariantCulture);
                  break;
                case "uss": // User Scale
                  this.UserScale = Convert.ToDouble(checkStr.Substring(lthSub, checkStr.Length - lthSub), CultureInfo.InvariantCulture);
                  break;
                case "dst":
                  this.DimStyleName = checkStr.Substring(lthSub, checkStr.Length - lthSub);
                  break;
                case "dsr":
                  this.DimAngularStyleName = checkStr.Substring(lthSub, checkStr.Length - lthSub);
                  break;
                case "tph":
                  // Writing TextProps.Height directly has the same effect as setting TextHeight,
                  // which proxies it.
                  this.TextProps.Height = Convert.ToDouble(checkStr.Substring(lthSub, checkStr.Length - lthSub), CultureInfo.InvariantCulture);
                  break;
                case "tps":
                  // The name is derived from the handle just read, so the handle is the only
                  // stored form of the text style.
                  this.TextProps.StyleHandle = Convert.ToInt64(checkStr.Substring(lthSub, checkStr.Length - lthSub), CultureInfo.InvariantCulture);
                  this.TextProps.Name = SupportClass.GetTextStyleNameFromHandle(this.TextProps);
                  break;
                case "tpr":
                  this.TextProps.Rotation = Convert.ToDouble(checkStr.Substring(lthSub, checkStr.Length - lthSub), CultureInfo.InvariantCulture);
                  break;
                case "dht":
                  this.DimTotalDigt = Convert.ToBoolean(checkStr.Substring(lthSub, checkStr.Length - lthSub), CultureInfo.InvariantCulture);
                  break;
                case "dvt":
                  this.DimTotalAlph = Convert.ToBoolean(checkStr.Substring(lthSub, checkStr.Length - lthSub), CultureInfo.InvariantCulture);
                  break;
                case "dhc":
                  this.DimChainDigt = Convert.ToBoolean(checkStr.Substring(lthSub, checkStr.Length - lthSub), CultureInfo.InvariantCulture);
                  break;
                case "dvc":
                  this.DimChainAlph = Convert.ToBoolean(checkStr.Substring(lthSub, checkStr.Length - lthSub), CultureInfo.InvariantCulture);
                  break;
                case "bod":
                  this.BeginOffsetDigt = Convert.ToDouble(checkStr.Substring(lthSub, checkStr.Length - lthSub), CultureInfo.InvariantCulture);
                  break;
                case "eod":
                  this.EndOffsetDigt = Convert.ToDouble(checkStr.Substring(lthSub, checkStr.Length - lthSub), CultureInfo.InvariantCulture);
                  break;
                case "boa":
                  this.BeginOffsetAlph = Convert.ToDouble(checkStr.Substring(lthSub, checkStr.Length - lthSub), CultureInfo.InvariantCulture);
                  break;
                case "eoa":
                  this.EndOffsetAlph = Convert.ToDouble(checkStr.Substring(lthSub, checkStr.Length - lthSub), CultureInfo.InvariantCulture);
                  break;
                case "bid":
                  this.BegIzlomDigt = Convert.ToDouble(checkStr.Substring(lthSub, checkStr.Length - lthSub), CultureInfo.InvariantCulture);
                  break;
                case "eid":
                  this.EndIzlomDigt = Convert.ToDouble(checkStr.Substring(lthSub, checkStr.Length - lthSub), CultureInfo.InvariantCulture);
                  break;
                case "bia":
                  this.BegIzlomAlph = Convert.ToDouble(checkStr.Substring(lthSub, checkStr.Length - lthSub), CultureInfo.InvariantCulture);
                  break;
                case "eia":
                  this.EndIzlomAlph = Convert.ToDouble(checkStr.Substring(lthSub, checkStr.Length - lthSub), CultureInfo.InvariantCulture);
                  break;
                case "doa":
                  this.DimOffsetAlph = Convert.ToDouble(checkStr.Substring(lthSub, checkStr.Length - lthSub), CultureInfo.InvariantCulture);
                  break;
                case "dod":
                  this.DimOffsetDigt = Convert.ToDouble(checkStr.Substring(lthSub, checkStr.Length - lthSub), CultureInfo.InvariantCulture);
                  break;
                case "dsa":
                  this.DimStepAlph = Convert.ToDouble(checkStr.Substring(lthSub, checkStr.Length - lthSub), CultureInfo.InvariantCulture);
                  break;
                case "dsd":
                  this.DimStepDigt = Convert.ToDouble(checkStr.Substring(lthSub, checkStr.Length - lthSub), CultureInfo.InvariantCulture);
                  break;
                case "dlh":
                  long layerId = Convert.ToInt64(checkStr.Substring(lthSub, checkStr.Length - lthSub), CultureInfo.InvariantCulture);
                  // A zero handle means no layer was recorded; the "dln" field can still set the
                  // layer by name.
                  if (layerId == 0) break;
                  // Lookup failures are swallowed, so a handle that no longer exists leaves
                  // DimLayer unchanged and parsing continues.
                  try
                  {
                    string ln = SupportClass.GetLayerNameByHandle(layerId);
                    if (!string.IsNullOrEmpty(ln))
                    {
                      this.DimLayer.Name = ln;
                      this.DimLayer.Handle = layerId;
                    }
                  }
                  catch { }
                  break;
                case "dln":
                  string lrn = checkStr.Substring(lthSub, checkStr.Length - lthSub);
                  // "dln" is written after "dlh", so this skip applies when the handle already
                  // resolved to the same name, ignoring case. For example, handle resolves to
                  // "Dims" and dln is "dims": skipped. If it resolved to "Old" and dln is "Dims",
                  // the layer is looked up by name and the handle is replaced.
                  if (this.DimLayer.Handle != 0 && this.DimLayer.Name.Equals(lrn, StringComparison.OrdinalIgnoreCase)) break;
                  try
                  {
                    ObjectId lid = SupportClass.GetLayerIdByName(lrn);
                    // A null ObjectId means the name is not in the drawing; DimLayer then keeps
                    // whatever "dlh" or Init set.
                    if (!lid.IsNull)
                    {
                      this.DimLayer.Handle = lid.Handle.Value;
                      this.DimLayer.Name = lrn;
                    }
                  }
                  catch { }
                  break;
                case "dcm": // DimColor ColorMethod
                  // The integer is cast straight to ColorMethod; it is applied only after the
                  // loop, together with the index.
                  dcm = (ColorMethod)Convert.ToInt32(checkStr.Substring(lthSub, checkStr.Length - lthSub), CultureInfo.InvariantCulture);
                  break;
                case "dci": // DimColor ColorIndex
                  dci = Convert.ToInt16(checkStr.Substring(lthSub, checkStr.Length - lthSub), CultureInfo.InvariantCulture);
                  break;
                default:
                  break;
              }
            }
            break;
          case "spdsnetalgvg":
            // The constructor argument is the list's current count.
            // AxisArcGridLine.FromXDataString overwrites Id from its "aid" field.
            AxisPolarGridLine apg = new AxisPolarGridLine(this.GridDigt.Count);
            // The whole record, label included, is split on '!'. The label does not match any line
            // tag, so it is ignored.
            apg.FromXDataString(s.Split('!'));
            this.GridDigt.Add(apg);
            break;
          case "spdsnetalghg":
            AxisArcGridLine aag = new AxisArcGridLine(this.GridAlph.Count);
            aag.FromXDataString(s.Split('!'));
            this.GridAlph.Add(aag);
            break;
        }
      }

      // Index 256 is the default used when "dci" is missing and a color method was read.
      if (dcm != ColorMethod.None)
        this.DimColor = Acad.Colors.Color.FromColorIndex(dcm, dci);
    }

    #endregion

    #region Свойства

    /// <summary>
    /// Passed through xdata as "ann" and reset from the grid style by Init and ChangeStyle.
    /// </summary>
    [PropName("anno")]
    [Description("")]
    [PropCategory("axisarcgrid")]
    [Browsable(true)]
    [TypeConverter(typeof(BooleanTypeConverter))]
    public bool Anno { get; set; }

    /// <summary>
    /// Saved in invariant culture as "uss"; parsing needs a valid double, or the whole read fails
    /// and Correct is set to false.
    /// </summary>
    [PropName("uscale")]
    [Description("")]
    [PropCategory("axisarcgrid")]
    [Browsable(true)]
    public double UserScale { get; set; }

    /// <summary>
    /// Высота шрифта
    /// </summary>
    [PropName("textheight")]
    [Description("")]
    [PropCategory("axisarcgrid")]
    [Browsable(true)]
    public double TextHeight { get { return this.TextProps.Height; } set { this.TextProps.Height = value; } }

    /// <summary>
    /// Имя текстового стиля
    /// </summary>
    [PropName("textstyle")]
    [Description("")]
    [PropCategory("axisarcgrid")]
    [Browsable(true)]
    [TypeConverter(typeof(TextStyleNameConverter))]
    public string TextStyle {
      // Reads the name held in TextProps, which FromXDataStringV2 sets from the saved handle.
      get { return this.TextProps.Name; }
      // The name is stored even if no text style with that name exists; the handle changes only
      // when GetTextStylesHandle succeeds, otherwise the old handle stays.
      set {
        this.TextProps.Name = value;
        long h = -1;
        if (SupportClass.GetTextStylesHandle(this.TextProps.Name, ref h))
          this.TextProps.StyleHandle = h;
      }
    }
    /// <summary>
    /// Отступ начала размерной цепи цифровой
    /// </summary>
    [PropName("beginoffsetd")]
    [Description("")]
    [PropCategory("axisarcgrid")]
    [Browsable(true)]
    public double BeginOffsetDigt { get; set; }

    /// <summary>
    /// Отступ конца размерной цепи цифровой
    /// </summary>
    [PropName("endoffsetd")]
    [Description("")]
    [PropCategory("axisarcgrid")]
    [Browsable(true)]
    public double EndOffsetDigt { get; set; }

    /// <summary>
    /// Отступ начала размерной цепи буквенной
    /// </summary>
    [PropName("beginoffseta")]
    [Description("")]
    [PropCategory("axisarcgrid")]
    [Browsable(true)]
    public double BeginOffsetAlph { get; set; }

    /// <summary>
    /// Отступ конца размерной цепи буквенной
    /// </summary>
    [PropName("endoffseta")]
    [Description("")]
    [PropCategory("axisarcgrid")]
    [Browsable(true)]
    public double EndOffsetAlph { get; set; }

    /// <summary>
    /// Смещение размера буквенной.
    /// </summary>
    [PropName("dimoffseta")]
    [Description("")]
    [PropCategory("axisarcgrid")]
    [Browsable(true)]
    public double DimOffsetAlph { get; set; }

    /// <summary>
    /// Смещение размера цифровой.
    /// </summary>
    [PropName("dimoffsetd")]
    [Description("")]
    [PropCategory("axisarcgrid")]
    [Browsable(true)]
    public double DimOffsetDigt { get; set; }

    /// <summary>
    /// Перемычка размера буквенной.
    /// </summary>
    [PropName("dimstepa")]
    [Description("")]
    [PropCategory("axisarcgrid")]
    [Browsable(true)]
    public double DimStepAlph { get; set; }

    /// <summary>
    /// Перемычка размера цифровой.
    /// </summary>
    [PropName("dimstepd")]
    [Description("")]
    [PropCategory("axisarcgrid")]
    [Browsable(true)]
    public double DimStepDigt { get; set; }

    /// <summary>
    /// Слой
    /// </summary>
    [PropName("dimlayername")]
    [Description("")]
    [PropCategory("axisarcgrid")]
    [Browsable(true)]
    [TypeConverter(typeof(LayerNameConverter))]
    public string DimLayerName
    {
      // Reads the name from the DimLayer object, which ChangeStyle and Init replace.
      get { return this.DimLayer.Name; }
      // As with TextStyle, the name is always stored, but the handle is updated only when
      // SupportClass finds a layer with that name.
      set
      {
        this.DimLayer.Name = value;
        long h = -1;
        if (SupportClass.GetLayerHandle(this.DimLayer.Name, ref h))
          this.DimLayer.Handle = h;
      }
    }

    /// <summary>
    /// Размерный стиль
    /// </summary>
    [PropName("dimstylename")]
    [Description("")]
    [PropCategory("axisarcgrid")]
    [Browsable(true)]
    [TypeConverter(typeof(DimStyleNameConverter))]
    public string DimStyleName { get { return this.DimStyle.Name; } set { this.DimStyle = SupportClass.GetDimStyleByName(value); } }

    /// <summary>
    /// Размерный стиль углового размера
    /// </summary>
    [PropName("dimangstylename")]
    [Description("")]
    [PropCategory("axisarcgrid")]
    [Browsable(true)]
    [TypeConverter(typeof(DimStyleNameConverter))]
    public string DimAngularStyleName { get { return this.DimAngularStyle.Name; } set { this.DimAngularStyle = SupportClass.GetDimStyleByName(value); } }

    /// <summary>
    /// Начало разрыва осей цифровой.
    /// </summary>
    [PropName("begizlomd")]
    [Description("")]
    [PropCategory("axisarcgrid")]
    [Browsable(true)]
    public double BegIzlomDigt { get; set; }

    /// <summary>
    /// Конец разрыва осей цифровой.
    /// </summary>
    [PropName("endizlomd")]
    [Description("")]
    [PropCategory("axisarcgrid")]
    [Browsable(true)]
    public double EndIzlomDigt { get; set; }

    /// <summary>
    /// Начало разрыва осей буквенной.
    /// </summary>
    [PropName("begizloma")]
    [Description("")]
    [PropCategory("axisarcgrid")]
    [Browsable(true)]
    public double BegIzlomAlph { get; set; }

    /// <summary>
    /// Конец разрыва осей буквенной.
    /// </summary>
    [PropName("endizloma")]
    [Description("")]
    [PropCategory("axisarcgrid")]
    [Browsable(true)]
    public double EndIzlomAlph { get; set; }

    /// <summary>
    /// Размерный стиль.
    /// </summary>
    [Browsable(false)]
    public DimStyle DimStyle { get; set; }

    /// <summary>
    /// Размерный стиль углового размера.
    /// </summary>
    [Browsable(false)]
    public DimStyle DimAngularStyle { get; set; }

    /// <summary>
    /// Цепной проставить общий размер цифровой.
    /// </summary>
    [Browsable(false)]
    public bool DimTotalDigt { get; set; }

    /// <summary>
    /// Цепной проставить размер между осями цифровой.
    /// </summary>
    [Browsable(false)]
    public bool DimChainDigt { get; set; }

    /// <summary>
    /// Цепной проставить общий размер буквенной.
    /// </summary>
    [Browsable(false)]
    public bool DimTotalAlph { get; set; }

    /// <summary>
    /// Цепной проставить размер между осями буквенной.
    /// </summary>
    [Browsable(false)]
    public bool DimChainAlph { get; set; }

    /// <summary>
    /// Свойства слоя размеров и выносок.
    /// </summary>
    [Browsable(false)]
    public LayerPropClass DimLayer { get; set; }

    /// <summary>
    /// Цвет размеров и выносок
    /// </summary>
    [Browsable(false)]
    public Acad.Colors.Color DimColor { get; set; }

    /// <summary>
    /// Supplies the default offsets, breaks and text values in Init and ChangeStyle; saved by ID as
    /// "asi".
    /// </summary>
    [Browsable(false)]
    public AxisStyleClass AxisStyle { get; set; }

    /// <summary>
    /// Source of the dimension style names, layer, color and chain flags; saved by ID as "sti".
    /// </summary>
    [Browsable(false)]
    public AxisArcGridStyleClass Style { get; set; }

    #endregion
    #endregion
  }

  /// <summary>
  /// Описывает дуговую ось сетки и её перемычку
  /// </summary>
  internal class AxisArcGridLine : AxisArcClass
  {
    /// <summary>
    /// Used by the parser; every other value comes from FromXDataString or the base class defaults.
    /// </summary>
    public AxisArcGridLine(int id)
    {
      this.Id = id;
    }

    /// <summary>
    /// base(copy) handles the base arc data; the label text parts, Offset and Step are copied here
    /// field by field.
    /// </summary>
    public AxisArcGridLine(AxisArcGridLine copy)
      : base(copy)
    {
      this.Id = copy.Id;
      this.Text1.Prefix = copy.Text1.Prefix;
      this.Text1.Name = copy.Text1.Name;
      this.Text1.Suffix = copy.Text1.Suffix;
      this.Offset = copy.Offset;
      this.Step = copy.Step;
    }

    /// <summary>
    /// Создает линию оси
    /// </summary>
    /// <param name="id">Id позиции линии</param>
    /// <param name="prefix">Префикс цифры</param>
    /// <param name="name">Имя</param>
    /// <param name="suffix">Суффикс цифры</param>
    /// <param name="offset">Отступ от оси</param>
    /// <param name="step">Шаг позиции (ячейки формы)</param>
    public AxisArcGridLine(int id, string prefix, string name, string suffix, double offset, double step)
    {
      // Text1 is the label shown on the axis bubble; prefix, name and suffix are joined in that
      // order by ToString.
      this.Id = id;
      this.Text1.Prefix = prefix;
      this.Text1.Name = name;
      this.Text1.Suffix = suffix;
      this.Offset = offset;
      this.Step = step;
    }

    /// <summary>
    /// Gives "aid&lt;Id&gt;!ofs&lt;Offset&gt;!stp&lt;Step&gt;!bsl&lt;base data&gt;". The base data
    /// uses '~' as its separator so the whole block stays one field when the grid splits the record
    /// on '!'. For example, Id 2, Offset 6000 and Step 3000 give "aid2!ofs6000!stp3000!bsl…". The
    /// delim argument is not used.
    /// </summary>
    public override string ToXDataString(string delim = null)
    {
      StringBuilder sb = new StringBuilder();
      sb.Append("aid" + Id.ToString(CultureInfo.InvariantCulture) + "!");// Id строки
      sb.Append("ofs" + this.Offset.ToString(CultureInfo.InvariantCulture) + "!");  // Отступ
      sb.Append("stp" + this.Step.ToString(CultureInfo.InvariantCulture) + "!");    // Перемычка

      sb.Append("bsl");
      // The base string is attached after "bsl" with no separator; FromXDataString removes the
      // three-letter tag and splits the rest on '~'.
      sb.Append(base.ToXDataString("~"));
      return sb.ToString();
    }

    /// <summary>
    /// Each field is matched on its first three characters; fields with no value, the record label
    /// and unknown tags are ignored. Fields can come in any order, because each sets a separate
    /// value.
    /// </summary>
    public override void FromXDataString(string[] data)
    {
      foreach (string s in data)
      {
        if (s.Length <= 3) continue;
        byte lthSub = 3;
        switch (s.Substring(0, lthSub))// тип строки xData
        {
          case "aid":
            Id = Convert.ToInt32(s.Substring(lthSub, s.Length - lthSub), CultureInfo.InvariantCulture);
            break;
          case "ofs":
            this.Offset = Convert.ToDouble(s.Substring(lthSub, s.Length - lthSub), CultureInfo.InvariantCulture);
            break;
          case "stp":
            this.Step = Convert.ToDouble(s.Substring(lthSub, s.Length - lthSub), CultureInfo.InvariantCulture);
            break;
          case "bsl":
            // Only this field goes to the base parser, after the tag is removed and the rest is
            // split on '~' to mirror the writer.
            base.FromXDataString(s.Substring(lthSub, s.Length - lthSub).Split('~'));
            break;
        }
      }
    }

    /// <summary>
    /// Порядковый ID в строке
    /// </summary>
    [Browsable(false)]
    public int Id { get; set; }

    /// <summary>
    /// Смещение оси от первой.
    /// </summary>
    [Browsable(false)]
    public double Offset { get; set; }

    /// <summary>
    /// Перемычка размерной цепи 
    /// </summary>
    [Browsable(false)]
    public double Step { get; set; }

    /// <summary>
    /// Builds the text for lists, using the current culture unlike the xdata. For example, name
    /// "A", empty prefix and suffix, Offset 6000 and Step 3000 give "A [6000 | 3000]".
    /// </summary>
    public override string ToString()
    {
      return this.Text1.Prefix + this.Text1.Name + this.Text1.Suffix + " [" + this.Offset.ToString() + " | " + this.Step.ToString() + "]";
    }
  }
}
