/*
 * Holds the settings of a crested leader annotation and moves them between three forms. It reads
 * them from a source leader entity in the second constructor and writes them to a pipe-delimited
 * XData string in ToXDataString, which FromXDataString reads back. It also turns them into
 * drawable AutoCAD entities through CrestedLeaderBuilder. Each constructor begins with init, which
 * takes defaults from the document's default crested leader style, and every later step only
 * overwrites those values. The property block exposes the same values to a property grid, with
 * text height and text style forwarded into the TextProps object. Both constructors and
 * FromXDataString report failure by setting Correct to false, not by throwing.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Text;
using System.Globalization;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Geometry;

using SPDS.NET.Interfaces;
using SPDS.NET.Styles;

namespace SPDS.NET.Entities
{
  public class CrestedLeaderClass : BaseEntityClass, IAnnotative
  {

    /// <summary>
    /// Shared by all instances. When it is null, init takes the angle step and leader angle from
    /// the style. When it has a value, init uses that step and derives the angle from it through
    /// GetLineAngleDefault.
    /// </summary>
    public static AngleStepEnum? AngleStepDefault = null;

    /// <summary>
    /// Arrow offsets stored as vectors. ToXDataString writes one "av" entry per item,
    /// FromXDataString appends to this list, and init clears it.
    /// </summary>
    [Browsable(false)]
    public List<Vector2d> ArrowPoints { get; } = new List<Vector2d>();
    /// <summary>
    /// Filled only from "ap" entries in FromXDataString. ToXDataString does not write this list, so
    /// its points are read but not saved back.
    /// </summary>
    [Browsable(false)]
    public List<Point2d> ArrowPointsOld { get; } = new List<Point2d>();

    /// <summary>
    /// Шаблонный конструктор
    /// </summary>
    public CrestedLeaderClass()
    {
      init();
      Correct = true;
    }

    /// <summary>
    /// Order matters here. init supplies the default style's values, then a style with the same
    /// name replaces them, then the assignments below override both. As a result AngleStep always
    /// ends as Arbitrary, and TextProps as a fresh TextPropClass, whatever the style held.
    /// </summary>
    public CrestedLeaderClass(Telrarex.Entities.CrestedLeader _ent)
    {
      try
      {
        init();
        var styles = MainClass.GetStylesByDoc(null).GetCrestedLeaderStyles();
        var style = styles.FirstOrDefault(s => s.Name.Equals(_ent.StyleName));
        if (style != null)
          ChangeStyle(style);

        // Scale and arrow size come straight from the source entity and overwrite what the style
        // set.
        UserScale = _ent.OverallScale;
        Text1 = "";
        Text2 = "";
        TextProps = new TextPropClass();
        ArrowType = ArrowEnum.Arrow;
        Orientation = OrientationSideEnum.Rigth;
        TextAlignment = AlignmentSideEnum.Center;
        ArrowSize = _ent.ArrowHeadSize;
        AngleStep = AngleStepEnum.Arbitrary;

        // Alignment values not listed here keep the Center assigned above.
        switch (_ent.TextAlignment)
        {
          case TextAlignmentType.LeftAlignment:
            TextAlignment = AlignmentSideEnum.Left;
            break;
          case TextAlignmentType.CenterAlignment:
            TextAlignment = AlignmentSideEnum.Center;
            break;
          case TextAlignmentType.RightAlignment:
            TextAlignment = AlignmentSideEnum.Rigth;
            break;
        }
        // Only one full turn is removed. A rotation of 2π becomes 0 and gives Left, while any
        // value not within ConstantClass.Approx of zero, such as π, gives Rigth. A rotation of 4π
        // stays at 2π after one subtraction and also gives Rigth.
        double cr = _ent.ContentsRotation;
        if (cr >= 2 * Math.PI)
          cr -= (2 * Math.PI);
        Orientation = (Math.Abs(cr) < ConstantClass.Approx) ? OrientationSideEnum.Left
          : OrientationSideEnum.Rigth;

        Text1 = _ent.MainText;
        Text2 = _ent.SecondaryText;
        // Empty texts become null here, whereas SetText stores string.Empty. ToXDataString writes
        // nothing after the tag in both cases, so either form reloads as an empty string.
        if ((Text1 != null) && (Text1 == ""))
          Text1 = null;
        if ((Text2 != null) && (Text2 == ""))
          Text2 = null;

        // Head types not listed keep the Arrow assigned above. The XData block below may still
        // replace the result.
        switch (_ent.ArrowHeadType)
        {
          case Telrarex.Entities.ArrowHeadType.HalfArrow:
            ArrowType = ArrowEnum.HalfArrow;
            break;
          case Telrarex.Entities.ArrowHeadType.Point:
            ArrowType = ArrowEnum.Point;
            break;
          case Telrarex.Entities.ArrowHeadType.Resection:
            ArrowType = ArrowEnum.Resection;
            break;
          case Telrarex.Entities.ArrowHeadType.Angle:
            ArrowType = ArrowEnum.Angle;
            break;
          case Telrarex.Entities.ArrowHeadType.Arrow:
            ArrowType = ArrowEnum.Arrow;
            break;
          case Telrarex.Entities.ArrowHeadType.OpenArrow:
            ArrowType = ArrowEnum.OpenArrow;
            break;
          case Telrarex.Entities.ArrowHeadType.CloseArrow:
            ArrowType = ArrowEnum.CloseArrow;
            break;
        }

        // Missing XData is read as an empty list; any exception in this constructor is
        // caught below and only sets Correct to false, so fields assigned before the failure keep
        // their values.
        ResultBuffer rb = _ent.BaseEntity.XData;
        var arrows = rb?.AsArray() ?? new TypedValue[0];
        // Only an XData list of exactly eleven values is used, and its fifth value is read as an
        // arrow code. Codes 1 and 7 both give Arrow, 2 and 8 both give OpenArrow, and a code
        // outside 0 to 9 leaves the type from the switch above unchanged.
        if (arrows.Length == 11)
        {
          switch (Convert.ToInt32(arrows[4].Value))
          {
            case 0:
              ArrowType = ArrowEnum.None;
              break;
            case 1:
              ArrowType = ArrowEnum.Arrow;
              break;
            case 2:
              ArrowType = ArrowEnum.OpenArrow;
              break;
            case 3:
              ArrowType = ArrowEnum.HalfArrow;
              break;
            case 4:
              ArrowType = ArrowEnum.Point;
              break;
            case 5:
              ArrowType = ArrowEnum.Resection;
              break;
            case 6:
              ArrowType = ArrowEnum.Angle;
              break;
            case 7:
              ArrowType = ArrowEnum.Arrow;
              break;
            case 8:
              ArrowType = ArrowEnum.OpenArrow;
              break;
            case 9:
              ArrowType = ArrowEnum.CloseArrow;
              break;
          }
        }

        // Reached only if every step above succeeded.
        Correct = true;
      }
      catch
      {
        Correct = false;
      }
    }

    /// <summary>
    /// Resets the instance to the document's default crested leader style, including clearing both
    /// arrow point lists. It must run first in each constructor because later steps only overwrite
    /// what it sets.
    /// </summary>
    private void init()
    {
      EntityType = EntityTypeEnum.CrestedLeader;

      Style = (CrestedLeaderStyleClass)MainClass.GetStylesByDoc(null).GetDefaultStyle(EntityType);

      Text1 = "";
      Text2 = "";
      TextAlignment = Style.TextAlignment;
      TextProps = new TextPropClass(Style.TextHeight, 0, Style.TextStyle);
      ArrowSize = Style.ArrowSize;
      ArrowType = Style.ArrowType;
      if (!AngleStepDefault.HasValue)
      {
        AngleStep = Style.AngleStep;
        // The style keeps the angle in degrees and the instance keeps it in radians, so a style
        // value of 45 becomes π/4.
        LeaderAngle = Style.LeaderAngle * Math.PI / 180;
      }
      else
      {
        AngleStep = AngleStepDefault.Value;
        // AngleStep is assigned on the line above first because GetLineAngleDefault reads it.
        LeaderAngle = GetLineAngleDefault();
      }
      Orientation = OrientationSideEnum.Rigth;
      ArrowPoints.Clear();
      ArrowPointsOld.Clear();
      Anno = Style.Anno;
      UserScale = Style.UserScale;
    }

    /// <summary>
    /// Copies a style's values onto the instance. LeaderAngle, Orientation and both texts are left
    /// as they were. TextProps is replaced by a new object built from the style's text height and
    /// text style with zero rotation, so earlier edits to the text properties are dropped.
    /// </summary>
    public void ChangeStyle(CrestedLeaderStyleClass style)
    {
      Style = style;
      TextAlignment = style.TextAlignment;
      TextProps = new TextPropClass(style.TextHeight, 0, style.TextStyle);
      ArrowSize = style.ArrowSize;
      ArrowType = style.ArrowType;
      AngleStep = style.AngleStep;
      Anno = style.Anno;
      UserScale = style.UserScale;
    }

    /// <summary>
    /// Maps the current AngleStep to a starting leader angle in radians. The 30, 45 and 90 degree
    /// steps return that angle, and any other step returns π/12, which is 15 degrees.
    /// </summary>
    private double GetLineAngleDefault()
    {
      switch (AngleStep)
      {
        case AngleStepEnum.Angle_30:
          return Math.PI / 6;
        case AngleStepEnum.Angle_45:
          return Math.PI / 4;
        case AngleStepEnum.Angle_90:
          return Math.PI / 2;
        default:
          return Math.PI / 12;
      }
    }

    /// <summary>
    /// Splits the trimmed text on the two-character sequence backslash P. The first part goes to
    /// Text1, and the remaining parts are joined with single spaces into Text2. For example,
    /// A\PB\PC gives Text1 "A" and Text2 "B C". Blank or whitespace-only input sets both texts to
    /// string.Empty.
    /// </summary>
    public void SetText(string text)
    {
      string t = text.Trim();
      if (string.IsNullOrEmpty(t))
      {
        Text1 = string.Empty;
        Text2 = string.Empty;
        return;
      }
      var sep = new string[] {"\\P"};
      var texts = t.Split(sep, StringSplitOptions.None);
      switch (texts.Length)
      {
        case 1:
          Text1 = texts[0];
          Text2 = string.Empty;
          break;
        case 2:
          Text1 = texts[0];
          Text2 = texts[1];
          break;
        default:
          Text1 = texts[0];
          if (texts.Length > 2)
          {
            var sb = new StringBuilder();
            for (int i = 1; i < texts.Length; i++)
            {
              if (sb.Length > 0)
                sb.Append(" ");
              sb.Append(texts[i]);
            }
            Text2 = sb.ToString();
          }
          break;
      }
    }

    /// <summary>
    /// Writes each value as a short tag followed by its value, joined with "|". Numbers use the
    /// invariant culture so FromXDataString parses them the same way on any locale. The ArrowPoints
    /// entries come last, each as "av" with X and Y separated by ";", so a vector (1.5, -2) becomes
    /// "av1.5;-2".
    /// </summary>
    public override string ToXDataString(string delim = null)
    {
      StringBuilder sb = new StringBuilder();
      sb.Append("xd");
      sb.Append(Convert.ToInt32(XDataTypeEnum.CrestedLeader).ToString(CultureInfo.InvariantCulture));
      sb.Append("|");
      sb.Append("si"); sb.Append(Style.ID.ToString(CultureInfo.InvariantCulture));
      sb.Append("|");
      sb.Append("t1"); sb.Append(Text1);
      sb.Append("|");
      sb.Append("t2"); sb.Append(Text2);
      sb.Append("|");
      sb.Append("at"); sb.Append(((Int32)ArrowType).ToString(CultureInfo.InvariantCulture));
      sb.Append("|");
      sb.Append("as"); sb.Append(ArrowSize.ToString(CultureInfo.InvariantCulture));
      sb.Append("|");
      sb.Append("ls"); sb.Append(((Int32)AngleStep).ToString(CultureInfo.InvariantCulture));
      sb.Append("|");
      sb.Append("la"); sb.Append(LeaderAngle.ToString(CultureInfo.InvariantCulture));
      sb.Append("|");
      sb.Append("ta"); sb.Append(((Int32)TextAlignment).ToString(CultureInfo.InvariantCulture));
      sb.Append("|");
      sb.Append("or"); sb.Append(((Int32)Orientation).ToString(CultureInfo.InvariantCulture));
      sb.Append("|");
      // The text property tags are three letters long, and FromXDataString handles them in its
      // default branch.
      sb.Append("tph"); sb.Append((TextProps.Height).ToString(CultureInfo.InvariantCulture));
      sb.Append("|");
      sb.Append("tps"); sb.Append((TextProps.StyleHandle).ToString(CultureInfo.InvariantCulture));
      sb.Append("|");
      sb.Append("tpr"); sb.Append((TextProps.Rotation).ToString(CultureInfo.InvariantCulture));
      sb.Append("|");
      sb.Append("an"); sb.Append(Anno.ToString(CultureInfo.InvariantCulture));
      sb.Append("|");
      sb.Append("us"); sb.Append(UserScale.ToString(CultureInfo.InvariantCulture));
      foreach (var av in ArrowPoints)
      {
        sb.Append("|");
        sb.Append("av"); sb.Append(av.X.ToString(CultureInfo.InvariantCulture) + ";" +
                                   av.Y.ToString(CultureInfo.InvariantCulture));
      }
      return sb.ToString();
    }

    /// <summary>
    /// Produces the drawable entities for the given polyline by passing this instance and the
    /// database's conversion factor to CrestedLeaderBuilder.
    /// </summary>
    public void GetEntities(Polyline pline, out List<Entity> ents)
    {
      ents = new CrestedLeaderBuilder(this, Helpers.DatabaseHelper.GetConversionFactor()).GetEntities(pline);
    }

    /// <summary>
    /// Reads entries in any order. Only the two texts are reset first, so a missing or empty t1 or
    /// t2 entry leaves that text empty, while other values keep whatever they held. A parse error
    /// stops the loop and sets Correct to false, keeping the values read before it.
    /// </summary>
    public override void FromXDataString(string[] data)
    {
      try
      {
        EntityType = EntityTypeEnum.CrestedLeader;
        Text1 = "";
        Text2 = "";
        foreach (string s in data)
        {
          // An entry of two characters or fewer is a tag with no value and is skipped. This also
          // guarantees the three-character Substring in the default branch has enough characters.
          if (s.Length <= 2)
            continue;
          const int cs = 2;
          // Only the first two characters choose the case. The tags "tph", "tps" and "tpr" share
          // the prefix "tp", which matches no case and falls through to the default branch.
          string prop = s.Substring(0, cs);
          switch (prop)
          {
            case "xd":
              break;

            case "si":
              {
                long style_id = Convert.ToInt64(s.Substring(cs, s.Length - cs),
                  CultureInfo.InvariantCulture);
                // An ID the document's styles don't contain yields a new CrestedLeaderStyleClass,
                // so this entry never leaves Style null.
                Style = MainClass.GetStylesByDoc(null).GetStyle(EntityTypeEnum.CrestedLeader, style_id)
                          as CrestedLeaderStyleClass ?? new CrestedLeaderStyleClass();
                break;
              }
            case "t1":
              Text1 = s.Substring(cs, s.Length - cs);
              break;
            case "t2":
              Text2 = s.Substring(cs, s.Length - cs);
              break;
            case "ta":
              TextAlignment = (AlignmentSideEnum)Convert.ToInt32(s.Substring(cs, s.Length - cs),
                CultureInfo.InvariantCulture);
              break;
            case "or":
              Orientation = (OrientationSideEnum)Convert.ToInt32(s.Substring(cs, s.Length - cs),
                CultureInfo.InvariantCulture);
              break;
            case "at":
              ArrowType = (ArrowEnum)Convert.ToInt32(s.Substring(cs, s.Length - cs),
                CultureInfo.InvariantCulture);
              break;
            case "as":
              ArrowSize = Convert.ToDouble(s.Substring(cs, s.Length - cs),
                CultureInfo.InvariantCulture);
              break;
            case "ls":
              AngleStep = (AngleStepEnum)Convert.ToInt32(s.Substring(cs, s.Length - cs),
                CultureInfo.InvariantCulture);
              break;
            case "la":
              LeaderAngle = Convert.ToDouble(s.Substring(cs, s.Length - cs),
                CultureInfo.InvariantCulture);
              break;
            // A value that doesn't split into exactly two parts on ";" is ignored instead of
            // causing a failure.
            case "ap":
              {
                string astr = s.Substring(cs, s.Length - cs);
                string[] xy = astr.Split(new char[] { ';' });
                if (xy.Length != 2)
                  break;
                double x = Convert.ToDouble(xy[0], CultureInfo.InvariantCulture);
                double y = Convert.ToDouble(xy[1], CultureInfo.InvariantCulture);
                ArrowPointsOld.Add(new Point2d(x, y));
                break;
              }
            case "av":
              {
                string astr = s.Substring(cs, s.Length - cs);
                string[] xy = astr.Split(new char[] { ';' });
                if (xy.Length != 2)
                  break;
                double x = Convert.ToDouble(xy[0], CultureInfo.InvariantCulture);
                double y = Convert.ToDouble(xy[1], CultureInfo.InvariantCulture);
                ArrowPoints.Add(new Vector2d(x, y));
                break;
              }
            case "an":
              Anno = Convert.ToBoolean(s.Substring(cs, s.Length - cs),
                CultureInfo.InvariantCulture);
              break;
            case "us":
              UserScale = Convert.ToDouble(s.Substring(cs, s.Length - cs),
                CultureInfo.InvariantCulture);
              break;
            default:
              // "tph" высота текста
              // "tps" имя стиля текста
              // "tpr" угол поворота текста
              const int css = 3;
              string t3 = s.Substring(0, css);
              switch (t3)
              {
                case "tph":
                  TextProps.Height = Convert.ToDouble(s.Substring(css, s.Length - css),
                    CultureInfo.InvariantCulture);
                  break;
                case "tps":
                  TextProps.StyleHandle = Convert.ToInt64(s.Substring(css, s.Length - css),
                    CultureInfo.InvariantCulture);
                  // The name is looked up from the handle stored just above, so the handle must be
                  // set before this call.
                  TextProps.Name = SupportClass.GetTextStyleNameFromHandle(TextProps);
                  break;
                case "tpr":
                  TextProps.Rotation = Convert.ToDouble(s.Substring(css, s.Length - css),
                    CultureInfo.InvariantCulture);
                  break;
              }
              break;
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
    /// Backing field of AngleStep; the property adds no checks.
    /// </summary>
    private AngleStepEnum p_leaderanglestep;

    [PropName("anno"), Description(""),
    PropCategory("crestedleader"), Browsable(true),
    TypeConverter(typeof(BooleanTypeConverter))]
    public bool Anno { get; set; }

    [PropName("uscale"), Description(""),
    PropCategory("crestedleader"), Browsable(true)]
    public double UserScale { get; set; }

    [PropName("textstring1"), Description(""), Find,
    PropCategory("crestedleader"), Browsable(true)]
    public string Text1 { get; set; }

    [PropName("textstring2"), Description(""), Find,
    PropCategory("crestedleader"), Browsable(true)]
    public string Text2 { get; set; }

    [PropName("textalign"), Description(""),
    PropCategory("crestedleader"), Browsable(true),
    TypeConverter(typeof(EnumTypesConverter))]
    public AlignmentSideEnum TextAlignment { get; set; }

    [PropName("textstyle"), Description(""),
    PropCategory("crestedleader"), Browsable(true),
    TypeConverter(typeof(TextStyleNameConverter))]
    public string TextStyle
    {
      get { return TextProps.Name; }
      // Sets the name first and then looks up its handle. If the lookup fails, StyleHandle keeps
      // its previous value and only the name changes.
      set
      {
        TextProps.Name = value;
        long handle = -1;
        if (SupportClass.GetTextStylesHandle(TextProps.Name, ref handle))
        {
          TextProps.StyleHandle = handle;
        }
      }
    }

    [PropName("textheight"), Description(""),
    PropCategory("crestedleader"), Browsable(true)]
    public double TextHeight
    {
      get { return TextProps.Height; }
      set { TextProps.Height = value; }
    }

    [PropName("lineorient"), Description(""),
    PropCategory("crestedleader"), Browsable(true),
    TypeConverter(typeof(EnumTypesConverter))]
    public OrientationSideEnum Orientation { get; set; }

    [PropName("symbolstyle"), Description(""),
    PropCategory("crestedleader"), Browsable(true),
    TypeConverter(typeof(EnumTypesConverter))]
    public ArrowEnum ArrowType { get; set; }

    [PropName("arrowsize"), Description(""),
    PropCategory("crestedleader"), Browsable(true)]
    public double ArrowSize { get; set; }

    [PropName("leaderanglestep"), Description("Шаг угла наклона линии-выноски"),
    PropCategory("crestedleader"), Browsable(true),
    TypeConverter(typeof(EnumTypesConverter))]
    public AngleStepEnum AngleStep
    {
      get
      {
        return p_leaderanglestep;
      }
      set
      {
        p_leaderanglestep = value;
      }
    }

    [PropName("leaderangle"), Description("Угол наклона выноски"),
    PropCategory("crestedleader"), Browsable(true),
    TypeConverter(typeof(AngleTypeConverter))]
    public double LeaderAngle { get; set; }

    [Browsable(false)]
    public CrestedLeaderStyleClass Style { get; set; }

    /// <summary>
    /// Starts as an empty TextPropClass. init and ChangeStyle replace the whole object rather than
    /// editing it in place.
    /// </summary>
    TextPropClass p_textprops = new TextPropClass();
    [Browsable(false)]
    public TextPropClass TextProps
    {
      get
      {
        return p_textprops;
      }
      set
      {
        p_textprops = value;
      }
    }

  }
}
