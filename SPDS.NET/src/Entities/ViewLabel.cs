/*
 * Defines a view label that is stored as a polyline carrying extended data, and turns it into text
 * entities for display, placement and grip editing. ViewLabelClass holds the label's prefix,
 * symbol, sheet, two text parameter sets, the style and the scale flags, and writes them to or
 * reads them from a "|"-separated tagged string. ViewLabelBuilder turns one label into DBText
 * objects centred on the polyline's start point. The placement jig, the draw overrule, the grip
 * overrule and the move jig all run the same builder over a polyline and draw its result, skipping
 * the "null" placeholder text. Both jigs subscribe to the editor's PointMonitor when constructed
 * and must be disposed to unsubscribe.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Globalization;
using System.Linq;
using System.Text;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.EditorInput;
using Autodesk.AutoCAD.GraphicsInterface;
using Autodesk.AutoCAD.Runtime;
using SPDS.NET.Helpers;
using SPDS.NET.Interfaces;
using SPDS.NET.Styles;
using Telrarex.Entities;

namespace SPDS.NET.Entities
{
    //New viewlabel
    /// <summary>
    /// Класс для представления обозначения вида
    /// </summary>
    public class ViewLabelClass : BaseEntityClass, IAnnotative
    {
        /// <summary>
        /// Parameters for text
        /// </summary>
        private TextPropClass p_textprops1 = new TextPropClass();

        /// <summary>
        /// Parameters for text
        /// </summary>
        private TextPropClass p_textprops2 = new TextPropClass();

        /// <summary>
        /// Конструктор по умолчанию
        /// </summary>
        public ViewLabelClass()
        {
            // Loads the current document's default view label style before marking the object
            // valid, so Style and both text parameter sets are never null after this constructor.
            init();
            Correct = true;
        }

        /// <summary>
        /// Конструктор копирования
        /// </summary>
        /// <param name="copy"> Исходный объект </param>
        public ViewLabelClass(ViewLabelClass copy)
        {
            // Style and the strings are shared by reference, but both text parameter sets get new
            // TextPropClass instances, so changing heights or rotations on the copy leaves the
            // source unchanged.
            EntityType = copy.EntityType;
            Style = copy.Style;
            TextProps1 = new TextPropClass(copy.TextProps1);
            TextProps2 = new TextPropClass(copy.TextProps2);
            View2 = copy.View2;
            NamePrefix = copy.NamePrefix;
            Name = copy.Name;
            Sheet = copy.Sheet;
            Anno = copy.Anno;
            UserScale = copy.UserScale;
            Correct = copy.Correct;
        }

        /// <summary>
        /// Builds a label from a ViewLabel entity: defaults come first, then the style whose Name
        /// matches the entity's StyleName, then the entity's own values, which override the style's
        /// heights and scale.
        /// </summary>
        public ViewLabelClass(ViewLabel _ent)
        {
            try
            {
                // Called first so that a missing style name, or a failure partway through, still
                // leaves the default-style values in place.
                init();
                var viewlabelstyles = MainClass.GetStylesByDoc(null).GetViewLabelStyles();
                var style = viewlabelstyles.FirstOrDefault(s => s.Name.Equals(_ent.StyleName));
                if (style != null)
                {
                    ChangeStyle(style);
                }
                // Number becomes the symbol and SheetNumber becomes the sheet, and IsSectionLabel
                // is mapped to View2, the flag that doubles the symbol in the builder.
                NamePrefix = _ent.Prefix;
                Name = _ent.Number;
                Sheet = _ent.SheetNumber;
                // Both text sets share the entity's single text style name, and their rotations
                // are reset to 0.
                TextProps1 = new TextPropClass(_ent.TextHeight, 0, _ent.TextStyleName);
                TextProps2 = new TextPropClass(_ent.TextHeightSmall, 0, _ent.TextStyleName);
                View2 = _ent.IsSectionLabel;
                UserScale = _ent.OverallScale;
                Correct = true;
            }
            catch
            {
                // Any exception, including one from the style lookup, only clears Correct; fields
                // assigned before the failure keep their new values.
                Correct = false;
            }
        }

        /// <summary>
        /// Инициализация с параметрами по умолчанию
        /// </summary>
        private void init()
        {
            // Every value here comes from the document's default style for
            // EntityTypeEnum.ViewLabel, and View2 starts false, so a new label shows a single
            // symbol.
            EntityType = EntityTypeEnum.ViewLabel;
            Style = (ViewLabelStyleClass)MainClass.GetStylesByDoc(null).GetDefaultStyle(EntityType);
            TextProps1 = new TextPropClass(Style.TextHeight, 0, Style.TextStyle);
            TextProps2 = new TextPropClass(Style.SmallTextHeight, 0, Style.TextStyle);
            View2 = false;
            Anno = Style.Anno;
            UserScale = Style.UserScale;
        }

        /// <summary>
        /// Выбор нового типа (стиля) обозначения вида
        /// </summary>
        /// <param name="style"> Новый тип обозначения вида </param>
        public void ChangeStyle(ViewLabelStyleClass style)
        {
            // Replaces the heights, text style, annotative flag and user scale with the style's
            // values, but keeps the current rotation of each text set.
            Style = style;
            TextProps1 = new TextPropClass(style.TextHeight, TextProps1.Rotation, style.TextStyle);
            TextProps2 = new TextPropClass(style.SmallTextHeight, TextProps2.Rotation, style.TextStyle);
            Anno = style.Anno;
            UserScale = style.UserScale;
        }

        /// <summary>
        /// Перобразование в строку с расширенными данными
        /// </summary>
        /// <param name="delim"> Разделитель </param>
        /// <returns> Строка с данными </returns>
        public override string ToXDataString(string delim = null)
        {
            // Produces tagged fields such as
            // "xd<type>|siID|prPrefix|smA|sh3|th12.5|...|v21|anTrue|us1", with all numbers in
            // invariant culture; FromXDataString reads the same two- and three-letter tags back.
            var sb = new StringBuilder();
            sb.Append("xd");
            sb.Append(((int) EntityTypeEnum.ViewLabel).ToString(CultureInfo.InvariantCulture));
            sb.Append("|si");
            sb.Append(Style.ID.ToString(CultureInfo.InvariantCulture));
            sb.Append("|pr");
            // Prefix, symbol and sheet are written without escaping, so a value containing "|"
            // would split into extra fields when the string is split on that separator.
            sb.Append(NamePrefix);
            sb.Append("|sm");
            sb.Append(Name);
            sb.Append("|sh");
            sb.Append(Sheet);
            sb.Append("|th1");
            sb.Append(TextProps1.Height.ToString(CultureInfo.InvariantCulture));
            sb.Append("|ts1");
            sb.Append(TextProps1.StyleHandle.ToString(CultureInfo.InvariantCulture));
            sb.Append("|tr1");
            sb.Append(TextProps1.Rotation.ToString(CultureInfo.InvariantCulture));
            sb.Append("|th2");
            sb.Append(TextProps2.Height.ToString(CultureInfo.InvariantCulture));
            sb.Append("|ts2");
            sb.Append(TextProps2.StyleHandle.ToString(CultureInfo.InvariantCulture));
            sb.Append("|tr2");
            sb.Append(TextProps2.Rotation.ToString(CultureInfo.InvariantCulture));
            sb.Append("|v2");
            // View2 is written as 0 or 1, while Anno below is written as bool.ToString
            // ("True"/"False"); the reader parses each form to match.
            sb.Append(Convert.ToInt32(View2).ToString(CultureInfo.InvariantCulture));
            sb.Append("|an");
            sb.Append(Anno.ToString(CultureInfo.InvariantCulture));
            sb.Append("|us");
            sb.Append(UserScale.ToString(CultureInfo.InvariantCulture));

            return sb.ToString();
        }

        /// <summary>
        /// Wraps the builder for callers that hold a ViewLabelClass; the conversion factor is read
        /// again on every call.
        /// </summary>
        public void GetEntities(Polyline pline, out List<Entity> ents)
        {
            ents = new ViewLabelBuilder(this, DatabaseHelper.GetConversionFactor()).GetEntities(pline);
        }

        /// <summary>
        /// Получение информации из расширенных данных
        /// </summary>
        /// <param name="data"> Строка с данными </param>
        public override void FromXDataString(string[] data)
        {
            // sx, sy and sz collect the values of the "sx", "sy" and "sz" fields when those are
            // present.
            double sx = double.NaN;
            double sy = double.NaN;
            double sz = double.NaN;

            try
            {
                // Defaults are applied before parsing because an empty prefix, symbol or sheet is
                // written as a bare two-letter tag, which the length check below skips; an empty
                // symbol therefore comes back as "A".
                NamePrefix = "";
                Name = "A";
                Sheet = "";
                EntityType = EntityTypeEnum.ViewLabel;

                foreach (var element in data)
                {
                    // Elements of two characters or fewer hold a tag with no value, so they are
                    // ignored rather than parsed.
                    if (element.Length <= 2) continue;
                    var p = 2;
                    // The two-letter tags are tried first; the three-letter text tags ("th1",
                    // "ts2" and so on) do not match any case here and fall through to the second
                    // switch.
                    switch (element.Substring(0, p))
                    {
                        case "xd":
                            continue;
                        case "si":
                        {
                            // The "si" value is the style ID written by ToXDataString; if the
                            // document has no view label style with that ID, a new
                            // ViewLabelStyleClass is used instead of leaving Style null.
                            var styleHandle = Convert.ToInt64(element.Substring(p, element.Length - p),
                                CultureInfo.InvariantCulture);
                            Style = MainClass.GetStylesByDoc(null).GetStyle(EntityTypeEnum.ViewLabel, styleHandle) as ViewLabelStyleClass ??
                                    new ViewLabelStyleClass();
                            continue;
                        }
                        case "pr":
                            NamePrefix = element.Substring(p, element.Length - p);
                            continue;
                        case "sm":
                            Name = element.Substring(p, element.Length - p);
                            continue;
                        case "sh":
                            Sheet = element.Substring(p, element.Length - p);
                            continue;
                        case "v2":
                            // "v21" gives 1, which becomes true; any nonzero number is also read
                            // as true.
                            View2 = Convert.ToBoolean(Convert.ToInt32(
                                element.Substring(p, element.Length - p),
                                CultureInfo.InvariantCulture));
                            continue;
                        case "sx":
                            sx = Convert.ToDouble(element.Substring(p, element.Length - p), CultureInfo.InvariantCulture);
                            continue;
                        case "sy":
                            sy = Convert.ToDouble(element.Substring(p, element.Length - p), CultureInfo.InvariantCulture);
                            continue;
                        case "sz":
                            sz = Convert.ToDouble(element.Substring(p, element.Length - p), CultureInfo.InvariantCulture);
                            continue;
                        case "an":
                            // Convert.ToBoolean on a string accepts "True" or "False" in any
                            // letter case, which matches what bool.ToString writes.
                            Anno = Convert.ToBoolean(element.Substring(p, element.Length - p),
                                CultureInfo.InvariantCulture);
                            continue;
                        case "us":
                            UserScale = Convert.ToDouble(element.Substring(p, element.Length - p), CultureInfo.InvariantCulture);
                            continue;
                    }
                    // Any element long enough for the two-letter switch is also at least three
                    // characters long, so this Substring cannot go out of range; unknown tags
                    // match neither switch and are ignored.
                    p = 3;
                    switch (element.Substring(0, p))
                    {
                        case "th1":
                            TextProps1.Height = Convert.ToDouble(element.Substring(p, element.Length - p),
                                CultureInfo.InvariantCulture);
                            continue;
                        case "ts1":
                            // Once the handle is stored, the text style name is refreshed from it,
                            // so the name follows the handle instead of any name saved earlier.
                            TextProps1.StyleHandle = Convert.ToInt64(element.Substring(p, element.Length - p),
                                CultureInfo.InvariantCulture);
                            TextProps1.Name = SupportClass.GetTextStyleNameFromHandle(TextProps1);
                            continue;
                        case "tr1":
                            TextProps1.Rotation = Convert.ToDouble(element.Substring(p, element.Length - p),
                                CultureInfo.InvariantCulture);
                            continue;
                        case "th2":
                            TextProps2.Height = Convert.ToDouble(element.Substring(p, element.Length - p),
                                CultureInfo.InvariantCulture);
                            continue;
                        case "ts2":
                            TextProps2.StyleHandle = Convert.ToInt64(element.Substring(p, element.Length - p),
                                CultureInfo.InvariantCulture);
                            TextProps2.Name = SupportClass.GetTextStyleNameFromHandle(TextProps2);
                            continue;
                        case "tr2":
                            TextProps2.Rotation = Convert.ToDouble(element.Substring(p, element.Length - p),
                                CultureInfo.InvariantCulture);
                            continue;
                    }
                }

                // Correct is set only after every element has parsed; a malformed number anywhere
                // throws, sets Correct to false, and keeps whatever fields were already read.
                Correct = true;
            }
            catch
            {
                Correct = false;
            }
        }

        #region Properties

        /// <summary>
        /// The public properties below carry PropName, PropCategory and TypeConverter attributes
        /// for display in a property list; Style and the two TextPropClass sets are hidden with
        /// Browsable(false).
        /// </summary>
        [PropName("anno")]
        [Description("")]
        [PropCategory("viewlabel")]
        [Browsable(true)]
        [TypeConverter(typeof (BooleanTypeConverter))]
        public bool Anno { get; set; }


        /// <summary>
        /// Multiplies the conversion factor in ViewLabelBuilder, together with the overall scale
        /// when Anno is true.
        /// </summary>
        [PropName("uscale")]
        [Description("")]
        [PropCategory("viewlabel")]
        [Browsable(true)]
        public double UserScale { get; set; }

        [PropName("prefix")]
        [Description("")]
        [PropCategory("viewlabel")]
        [Browsable(true)]
        public string NamePrefix { get; set; }

        /// <summary>
        /// The symbol; when View2 is true the builder shows it twice, joined by a hyphen.
        /// </summary>
        [PropName("symbol")]
        [Description("")]
        [PropCategory("viewlabel")]
        [Browsable(true)]
        public string Name { get; set; }

        /// <summary>
        /// When empty, the builder adds no sheet text at all.
        /// </summary>
        [PropName("sheetnumber")]
        [Description("")]
        [PropCategory("viewlabel")]
        [Browsable(true)]
        public string Sheet { get; set; }

        [PropName("view2")]
        [Description("")]
        [PropCategory("viewlabel")]
        [Browsable(true)]
        [TypeConverter(typeof (BooleanTypeConverter))]
        public bool View2 { get; set; }

        [PropName("textstyle")]
        [Description("")]
        [PropCategory("viewlabel")]
        [Browsable(true)]
        [TypeConverter(typeof(TextStyleNameConverter))]
        public string TextStyle
        {
            // Reads only the first text set; the setter keeps both sets on the same style name.
            get { return TextProps1.Name; }
            set
            {
                // Names are assigned before the handle lookup, so if GetTextStylesHandle fails
                // both sets keep their old handles while showing the new name.
                TextProps1.Name = value;
                TextProps2.Name = value;
                long handle = -1;
                if (SupportClass.GetTextStylesHandle(TextProps1.Name, ref handle))
                {
                    TextProps1.StyleHandle = handle;
                    TextProps2.StyleHandle = handle;
                }
            }
        }

        [PropName("textheight")]
        [Description("")]
        [PropCategory("viewlabel")]
        [Browsable(true)]
        public double TextHeight
        {
            // Height of the main symbol text.
            get { return TextProps1.Height; }
            set { TextProps1.Height = value; }
        }

        [PropName("stextheight")]
        [Description("")]
        [PropCategory("viewlabel")]
        [Browsable(true)]
        public double SmallTextHeight
        {
            // Height of the sheet text " (sheet)", which is drawn beside the main symbol.
            get { return TextProps2.Height; }
            set { TextProps2.Height = value; }
        }

        [Browsable(false)]
        public ViewLabelStyleClass Style { get; set; }

        [Browsable(false)]
        public TextPropClass TextProps1
        {
            get { return p_textprops1; }
            set { p_textprops1 = value; }
        }

        [Browsable(false)]
        public TextPropClass TextProps2
        {
            get { return p_textprops2; }
            set { p_textprops2 = value; }
        }

        #endregion
    }

    /// <summary>
    /// Builds the drawable entities for one label from a base polyline, using a scale factor that
    /// includes the label's own scale.
    /// </summary>
    public class ViewLabelBuilder : BaseEntityBuilder<ViewLabelClass>
    {

        public ViewLabelBuilder(ViewLabelClass ent, double cf) : base(ent, cf)
        {
            // Replaces the factor set by the base constructor: for example cf 1, UserScale 2 and,
            // for an annotative label, overall scale 50 give 1 × 2 × 50 = 100.
            _cf = cf*ent.UserScale;
            if (ent.Anno)
            {
                _cf *= SupportClass.GetOverallScale();
            }
        }
        /// <summary>
        /// Перобразование в набор геометрических элементов
        /// </summary>
        /// <param name="pline"> Полилиния-основа </param>
        /// <returns> Набор геометрических элементов </returns>
        public List<Entity> GetEntities(Polyline pline)
        {
            // The text is measured before it is placed, so its extents give its size and nothing
            // else.
            var dbtext = new DBText();

            if (_ent.View2)
            {
                // With View2 and prefix "", symbol "A" the text is "A-A"; without it the text is
                // just "A".
                dbtext.TextString = _ent.NamePrefix + _ent.Name + "-" + _ent.Name;
            }
            else
            {
                dbtext.TextString = _ent.NamePrefix + _ent.Name;
            }

            // An empty string is replaced with the placeholder "null" so the DBText keeps some
            // size; every caller in this file skips a DBText with that text when drawing.
            if (string.IsNullOrEmpty(dbtext.TextString)) dbtext.TextString = "null";

            // The text style is applied before the extents are read, because the style affects the
            // measured width and height.
            dbtext.Height = _ent.TextProps1.Height * Scale;
            SupportClass.GetTextStyleIDFromHandle(_ent.TextProps1, dbtext);
            var dbTextMax = dbtext.GeometricExtents.MaxPoint;
            var dbTextMin = dbtext.GeometricExtents.MinPoint;
            var width = Math.Abs(dbTextMax.X - dbTextMin.X);
            var height = Math.Abs(dbTextMax.Y - dbTextMin.Y);
            // Centres the main text on the polyline's start point: start (10,10) with text 6 wide
            // and 4 high gives position (7,8).
            var position = SupportClass.Point3dIncrease(pline.StartPoint, -width/2, -height/2, 0);
            dbtext.Position = position;
            _ents.Add(dbtext);

            if (!string.IsNullOrEmpty(_ent.Sheet))
            {
                // The sheet text starts at the right edge of the main text, on the same baseline,
                // and uses the second text set's height and style.
                var t = new DBText
                {
                    TextString = @" (" + _ent.Sheet + ")",
                    Height = _ent.TextProps2.Height * Scale,
                    Position = new Autodesk.AutoCAD.Geometry.Point3d(position.X + width, position.Y, 0)
                };
                SupportClass.GetTextStyleIDFromHandle(_ent.TextProps2, t);
                _ents.Add(t);
            }

            // The style's common settings are applied to the polyline and the generated entities
            // before they are returned.
            SetEntitiesProps(pline, _ent.Style);

            return _ents;
        }
    }

    /// <summary>
    /// Interactive placement of a new label: each sampled point rebuilds a two-vertex polyline and
    /// previews the label's text there.
    /// </summary>
    public class ViewLabelJigClass : DrawJig, IDisposable
    {
        private Autodesk.AutoCAD.Geometry.Point3d pnt1;
        /// <summary>
        /// Holds the editor's computed point from PointMonitor at the time of the last accepted
        /// sample.
        /// </summary>
        internal Autodesk.AutoCAD.Geometry.Point3d pnt11;

        private readonly ViewLabelClass _vl;
        /// <summary>
        /// Created on the first WorldDraw and then reused, so after the jig ends it holds the
        /// placed polyline.
        /// </summary>
        internal Polyline pline;

        private Editor _ed;
        private Autodesk.AutoCAD.Geometry.Point3d _position;

        private readonly double _cf;

        public ViewLabelJigClass(ViewLabelClass vl)
        {
            _vl = vl;
            _cf = DatabaseHelper.GetConversionFactor();

            #region Add monitor for Jig

            _ed = Autodesk.AutoCAD.ApplicationServices.Core.Application.DocumentManager.MdiActiveDocument.Editor;
            // This subscription lasts until Dispose, so the jig must be disposed after Drag, or
            // the handler stays attached to the editor.
            _ed.PointMonitor += ed_PointMonitor;

            #endregion
        }

        void ed_PointMonitor(object sender, PointMonitorEventArgs e)
        {
            _position = e.Context.ComputedPoint;
        }

        protected override SamplerStatus Sampler(JigPrompts prompts)
        {
            var opts = new JigPromptPointOptions(MainClass.lang.View.PickPoint);
            // Null input (Enter) is accepted, and the picked point follows ortho mode.
            opts.UserInputControls = (UserInputControls.GovernedByOrthoMode |
                                      UserInputControls.NullResponseAccepted);

            var PP = prompts.AcquirePoint(opts);

            if (PP.Status == PromptStatus.OK)
            {
                // A point within the global equal-point tolerance of the previous one returns
                // NoChange, so no redraw is triggered for it.
                if (pnt1.DistanceTo(PP.Value) < Autodesk.AutoCAD.Geometry.Tolerance.Global.EqualPoint)
                    return SamplerStatus.NoChange;

                pnt1 = PP.Value;
                pnt11 = _position;
            }
            return SamplerStatus.OK;
        }

        protected override bool WorldDraw(WorldDraw draw)
        {
            if (draw.Geometry != null)
            {
                if (pline == null)
                {
                    // The polyline's second vertex is 2 units to the right of the first; the text
                    // is centred on the first vertex only.
                    pline = new Polyline(2) { Color = _vl.Style.Color };
                    SupportClass.SetLayer(pline, _vl.Style.LayerName);
                    pline.AddVertexAt(0, SupportClass.Point3DTo2D(pnt1), 0, 0, 0);
                    pline.AddVertexAt(1, new Autodesk.AutoCAD.Geometry.Point2d(pnt1.X + 2, pnt1.Y), 0, 0, 0);
                }
                else
                {
                    pline.SetPointAt(0, SupportClass.Point3DTo2D(pnt1));
                    pline.SetPointAt(1, new Autodesk.AutoCAD.Geometry.Point2d(pnt1.X + 2, pnt1.Y));
                }

                // A new builder is made on every redraw, so entities built for earlier frames are
                // not reused.
                using (var b = new ViewLabelBuilder(_vl, _cf))
                {
                    var ents = b.GetEntities(pline);
                    // Drawing stops early if the graphics system asks to abort the regeneration.
                    for (var i = 0; !draw.RegenAbort && i < ents.Count; i++)
                    {
                        if (ents[i] is DBText && ((DBText)ents[i]).TextString.Equals("null")) continue;
                        draw.Geometry.Draw(ents[i]);
                    }
                }
            }

            return true;
        }

        public void Dispose()
        {
            _ed.PointMonitor -= ed_PointMonitor;
        }
    }


    /// <summary>
    /// Draws a view label over its polyline in a viewport, using either the entity being dragged or
    /// the label read from the polyline's extended data.
    /// </summary>
    public static class ViewLabelDrawOverrule
    {

        public static void ViewportDraw(Drawable d, Autodesk.AutoCAD.GraphicsInterface.ViewportDraw vd)
        {
            var pline = d as Polyline;

            // Only readable polylines are handled; any other drawable is left to other code.
            if (pline == null || !pline.IsReadEnabled)
                return;

            ViewLabelClass _spds = null;
            if (vd.IsDragging)
            {
                // During a drag the shared dragging entity is preferred, so the preview shows its
                // current values rather than those stored on the polyline.
                _spds = BaseDrawOverrule.DraggingEntity as ViewLabelClass;
            }
            // If there is neither a dragging label nor extended data that can be read as one, no
            // label geometry is drawn.
            if (_spds == null && !XDataClass.XDataRead(d.Id, out _spds))
            {
                return;
            }

            using (var b = new ViewLabelBuilder(_spds, DatabaseHelper.GetConversionFactor()))
            {
                var ents = b.GetEntities(pline);
                for (var i = 0; !vd.RegenAbort && i < ents.Count; i++)
                {
                    if (ents[i] is DBText && ((DBText)ents[i]).TextString.Equals("null")) continue;
                    vd.Geometry.Draw(ents[i]);
                }
            }

        }
    }

    /// <summary>
    /// Supplies grips for label polylines: a move grip at the centre of the main text and an edit
    /// grip at the text's insertion point.
    /// </summary>
    public class ViewLabelGripOverrule : GripOverrule
    {
        /// <summary>
        /// Single shared instance for registration.
        /// </summary>
        public static ViewLabelGripOverrule Instance = new ViewLabelGripOverrule();

        public override void GetGripPoints(
            Entity entity,
            GripDataCollection grips,
            double curViewUnitSize,
            int gripSize,
            Autodesk.AutoCAD.Geometry.Vector3d curViewDir,
            GetGripPointsFlags bitFlags)
        {
            var pline = (Polyline)entity;
            ViewLabelClass spds;
            // Polylines with one vertex or fewer, or whose extended data does not give a label,
            // get the base grips instead.
            if (pline.NumberOfVertices > 1 && XDataClass.XDataRead(pline, out spds))
            {
                using (var ovl = new ViewLabelBuilder(spds, DatabaseHelper.GetConversionFactor()))
                {
                    var ents = ovl.GetEntities(pline);
                    // The first built entity is always the main symbol text, since the builder
                    // adds it before the optional sheet text.
                    var ent = (DBText)ents[0];
                    var ovlMax = ent.GeometricExtents.MaxPoint;
                    var ovlMin = ent.GeometricExtents.MinPoint;
                    var width = Math.Abs(ovlMax.X - ovlMin.X);
                    var height = Math.Abs(ovlMax.Y - ovlMin.Y);
                    // The text's insertion point plus half its width and height is its centre,
                    // which the builder placed on the polyline's start point.
                    grips.Add(new ViewLabelMoveGrip(pline,
                        SupportClass.Point3dIncrease(ent.Position, width / 2, height / 2, 0),
                        GripTypeEnum.Text1));

                    grips.Add(new ViewLabelEditGrip(ent.Position));
                }
            }
            else
            {
                // Nothing to do except call the base class
                // implementation
                base.GetGripPoints(entity, grips, curViewUnitSize, gripSize, curViewDir, bitFlags);
            }
        }
    }

    /// <summary>
    /// Grip at a fixed point, tagged with a GripTypeEnum value so a handler can tell which part of
    /// the label it moves.
    /// </summary>
    public class ViewLabelGrip : GripData
    {
        public ViewLabelGrip(Autodesk.AutoCAD.Geometry.Point3d point, GripTypeEnum type = GripTypeEnum.None)
        {
            GripPoint = point;
            PointType = type;
        }

        public GripTypeEnum PointType { get; set; }
    }

    /// <summary>
    /// Drag preview for moving a label by a grip: vertices are placed relative to where they were
    /// when the jig started, and the label is rebuilt at each step.
    /// </summary>
    internal class ViewLabelMoveJig : DrawJig, IDisposable
    {
        private Autodesk.AutoCAD.Geometry.Point3d _pnt1;
        /// <summary>
        /// Last sampled point, which WorldDraw uses as the end of the move vector.
        /// </summary>
        internal Autodesk.AutoCAD.Geometry.Point3d Pnt1;
        private readonly Polyline _pline;
        private Autodesk.AutoCAD.Geometry.Point3d _position;
        private readonly Editor _ed;
        private readonly double _cf;
        private readonly ViewLabelClass _spds;
        private Autodesk.AutoCAD.Geometry.Point3d _basePoint;
        /// <summary>
        /// Start and end vertices are captured once in the constructor and serve as the fixed
        /// origin of every move offset.
        /// </summary>
        private readonly Autodesk.AutoCAD.Geometry.Point3d _startPoint;
        private readonly Autodesk.AutoCAD.Geometry.Point3d _endPoint;
        private readonly GripTypeEnum _gripType;

        public ViewLabelMoveJig(Polyline pline, ViewLabelClass spds, double cf,
            Autodesk.AutoCAD.Geometry.Point3d basePoint, GripTypeEnum gripType)
        {
            _pline = pline;
            _basePoint = basePoint;
            _gripType = gripType;
            _spds = spds;
            _cf = cf;
            _startPoint = pline.StartPoint;
            _endPoint = pline.EndPoint;

            _ed = Autodesk.AutoCAD.ApplicationServices.Core.Application.DocumentManager.MdiActiveDocument.Editor;
            // Like the placement jig, the subscription is removed only by Dispose.
            _ed.PointMonitor += ed_PointMonitor;
        }

        public Editor Editor
        {
            get { return _ed; }
        }

        protected override SamplerStatus Sampler(JigPrompts prompts)
        {
            // Unlike the placement jig, null input is not accepted here; only ortho mode is
            // applied.
            var opts = new JigPromptPointOptions(MainClass.lang.Common.PickNewPoint)
                {
                    UserInputControls = UserInputControls.GovernedByOrthoMode
                };

            var pp = prompts.AcquirePoint(opts);
            if (pp.Status == PromptStatus.OK)
            {
                if (_pnt1.DistanceTo(pp.Value) < Autodesk.AutoCAD.Geometry.Tolerance.Global.EqualPoint)
                    return SamplerStatus.NoChange;

                _pnt1 = pp.Value;
                Pnt1 = pp.Value;
            }
            return SamplerStatus.OK;
        }

        protected override bool WorldDraw(WorldDraw draw)
        {
            if (draw.Geometry != null)
            {
                // The builder works on a copy of the label, so the label passed to the jig is not
                // handed to the builder directly.
                var sp = new ViewLabelClass(_spds);
                using (var b = new ViewLabelBuilder(sp, _cf))
                {
                    // The offset is measured from the grip's base point to the sampled point,
                    // and both polyline vertices are moved by it from where they were when the jig
                    // started, so moves do not add up across redraws.
                    var distVector = _basePoint.GetVectorTo(Pnt1);
                    // Only the Text1 grip type moves the vertices; for any other type the polyline
                    // keeps its position and the label is only redrawn.
                    switch (_gripType)
                    {
                        case GripTypeEnum.Text1:
                            _pline.SetPointAt(0, SupportClass.Point3DTo2D(_startPoint + distVector));
                            _pline.SetPointAt(1, SupportClass.Point3DTo2D(_endPoint + distVector));
                            break;
                    }

                    // The "null" placeholder text is filtered out here, the same way the other
                    // drawers skip it.
                    foreach (var ent in b.GetEntities(_pline).Where(i => !(i is DBText && ((DBText)i).TextString.Equals("null"))))
                    {
                        draw.Geometry.Draw(ent);
                    }
                }
            }
            return true;
        }

        void ed_PointMonitor(object sender, PointMonitorEventArgs e)
        {
            _position = e.Context.ComputedPoint;
        }

        public void Dispose()
        {
            // Detaches the handler attached in the constructor; calling this is required so the
            // editor stops calling into the jig.
            _ed.PointMonitor -= ed_PointMonitor;
        }
    }
}
