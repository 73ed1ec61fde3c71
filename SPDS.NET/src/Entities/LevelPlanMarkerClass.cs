/*
 * Holds the data of a level plan mark and converts it to and from the pipe-separated xdata string
 * kept on its polyline. A new mark takes its settings from the document's default style, and an
 * imported mark takes the style with the matching name. ChangeStyle reapplies a style while
 * keeping the value, nodes and rotation. Parsing and import report failure through Correct instead
 * of throwing. The copy constructor duplicates the node lists and text properties, so a jig can
 * edit a copy while the stored mark stays as it was.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Globalization;
using System.Linq;
using System.Text;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Geometry;
using SPDS.NET.Helpers;
using SPDS.NET.Interfaces;
using SPDS.NET.Styles;

namespace SPDS.NET.Entities
{
    /// <summary>
    /// Отметка уровня на плане: значение в рамке (или с подчёркиванием) у начала полилинии и
    /// выноски к узлам. Version 2 keeps the nodes as vectors from vertex 0 (Nodes); version 1
    /// records kept absolute points, read into OldNodes and converted on load.
    /// </summary>
    public class LevelPlanMarkerClass : BaseEntityClass, IAnnotative
    {
        /// <summary>
        /// A new mark is always Correct; all its settings come from init.
        /// </summary>
        public LevelPlanMarkerClass()
        {
            init();
            Correct = true;
        }

        /// <summary>
        /// Style is shared with the source. The node lists and TextProp are new objects, so editing
        /// the copy's nodes leaves the source's nodes unchanged.
        /// </summary>
        public LevelPlanMarkerClass(LevelPlanMarkerClass copy) : base(copy)
        {
            Style = copy.Style;
            Value = copy.Value;
            Precision = copy.Precision;
            ShowPlus = copy.ShowPlus;
            Mask = copy.Mask;
            BorderType = copy.BorderType;
            Nodes = copy.Nodes.ToList();
            OldNodes = copy.OldNodes.ToList();
            TextProp = new TextPropClass(copy.TextProp);
            Anno = copy.Anno;
            UserScale = copy.UserScale;
        }

        /// <summary>
        /// Imports a mark from a Telrarex entity: the style of the same name if this document has
        /// one, the overall scale and its value. The caller adds the nodes.
        /// </summary>
        public LevelPlanMarkerClass(Telrarex.Entities.LevelMarkOnPlan ent)
        {
            // If the default-style lookup, the name search or a value copy throws, the mark is
            // left with Correct false.
            try
            {
                init();
                var style = MainClass.GetStylesByDoc().GetLevelPlanMarkStyles().FirstOrDefault(s => s.Name.Equals(ent.StyleName));
                // Without a style of that name, the document default set by init stays.
                if (style != null) ChangeStyle(style);
                UserScale = ent.OverallScale;
                Value = ent.Value;
                Correct = true;
            }
            catch
            {
                Correct = false;
            }
        }

        /// <summary>
        /// Version 2 means nodes are stored as vectors in Nodes. The text starts with rotation 0
        /// and the style's height and text style.
        /// </summary>
        private void init()
        {
            EntityType = EntityTypeEnum.LevelPlanMark;
            Version = 2;
            Style = (LevelPlanMarkStyleClass)MainClass.GetStylesByDoc().GetDefaultStyle(EntityType);
            Value = 0;
            Nodes = new List<Vector2d>();
            OldNodes = new List<Point2d>();
            TextProp = new TextPropClass(Style.TextHeight, 0, Style.TextStyle);
            SetStyleValues(Style);
        }

        /// <summary>
        /// Copies the per-mark settings the style supplies. Callers set the style reference and the
        /// text properties themselves.
        /// </summary>
        private void SetStyleValues(LevelPlanMarkStyleClass style)
        {
            Precision = style.Precision;
            ShowPlus = style.ShowPlus;
            Mask = style.Mask;
            BorderType = style.BorderType;
            Anno = style.Anno;
            UserScale = style.UserScale;
        }

        /// <summary>
        /// Keeps the value, the nodes and the text rotation.
        /// </summary>
        public void ChangeStyle(LevelPlanMarkStyleClass style)
        {
            Style = style;
            // Height and text style come from the new style, while the current rotation is kept.
            TextProp = new TextPropClass(style.TextHeight, TextProp.Rotation, style.TextStyle);
            SetStyleValues(style);
        }

        public void GetEntities(Polyline pline, out List<Entity> ents)
        {
            // Uses the current document's conversion factor. The builder multiplies in the mark's
            // own scale.
            ents = new LevelPlanMarkerBuilder(this, DatabaseHelper.GetConversionFactor()).GetEntities(pline);
        }

        /// <summary>
        /// "nd" fields are node vectors "x;y" (version 2), "on" fields absolute node points "x;y"
        /// (version 1); each field adds one node in order.
        /// </summary>
        public override void FromXDataString(string[] data)
        {
            // Version starts at 1, so data with no "vr" field is read as version 1. Fields missing
            // from the data keep the values this object already had, except the node lists and
            // TextProp, which are reset here.
            try
            {
                EntityType = EntityTypeEnum.LevelPlanMark;
                Version = 1;
                Nodes = new List<Vector2d>();
                OldNodes = new List<Point2d>();
                TextProp = new TextPropClass();
                foreach (string field in data)
                {
                    // Each field is a two-letter key followed by its value, such as "vl1.5" or
                    // "nd2.5;-1". Fields of two characters or fewer carry no value and are
                    // skipped, and unknown keys are ignored.
                    if (field.Length <= 2) continue;
                    var v = field.Substring(2);
                    switch (field.Substring(0, 2))
                    {
                        case "si":
                            // A style ID that is not found, or that belongs to a style of another
                            // type, yields a fresh default-constructed style.
                            Style = MainClass.GetStylesByDoc().GetStyle(EntityTypeEnum.LevelPlanMark, Convert.ToInt64(v, CultureInfo.InvariantCulture)) as LevelPlanMarkStyleClass ?? new LevelPlanMarkStyleClass();
                            break;
                        case "vr": Version = Convert.ToInt32(v, CultureInfo.InvariantCulture); break;
                        case "vl": Value = Convert.ToDouble(v, CultureInfo.InvariantCulture); break;
                        case "pr": Precision = Convert.ToInt32(v, CultureInfo.InvariantCulture); break;
                        case "sp": ShowPlus = Convert.ToBoolean(v, CultureInfo.InvariantCulture); break;
                        case "mk": Mask = Convert.ToBoolean(v, CultureInfo.InvariantCulture); break;
                        case "bt": BorderType = (BorderTypeEnum)Convert.ToInt32(v, CultureInfo.InvariantCulture); break;
                        case "nd":
                        {
                            // A node value without ';' makes xy[1] throw. The catch then marks the
                            // whole mark as not Correct.
                            var xy = v.Split(';');
                            Nodes.Add(new Vector2d(Convert.ToDouble(xy[0], CultureInfo.InvariantCulture), Convert.ToDouble(xy[1], CultureInfo.InvariantCulture)));
                            break;
                        }
                        case "on":
                        {
                            var xy = v.Split(';');
                            OldNodes.Add(new Point2d(Convert.ToDouble(xy[0], CultureInfo.InvariantCulture), Convert.ToDouble(xy[1], CultureInfo.InvariantCulture)));
                            break;
                        }
                        case "an": Anno = Convert.ToBoolean(v, CultureInfo.InvariantCulture); break;
                        case "us": UserScale = Convert.ToDouble(v, CultureInfo.InvariantCulture); break;
                        // Text properties use a three-letter key: "tp" followed by h for height, s
                        // for style handle or r for rotation.
                        case "tp":
                            if (field.Length <= 3) break;
                            v = field.Substring(3);
                            switch (field[2])
                            {
                                case 'h': TextProp.Height = Convert.ToDouble(v, CultureInfo.InvariantCulture); break;
                                case 's':
                                    TextProp.StyleHandle = Convert.ToInt64(v, CultureInfo.InvariantCulture);
                                    // The name is looked up from the handle just read, so the name
                                    // follows the stored handle.
                                    TextProp.Name = SupportClass.GetTextStyleNameFromHandle(TextProp);
                                    break;
                                case 'r': TextProp.Rotation = Convert.ToDouble(v, CultureInfo.InvariantCulture); break;
                            }
                            break;
                    }
                }
                Correct = true;
            }
            catch
            {
                // Values parsed before the failing field stay set.
                Correct = false;
            }
        }

        /// <summary>
        /// Writes every field with the invariant culture, so the decimal separator is a point in
        /// any locale. The value and node coordinates use "R" so they parse back to the same
        /// double. Booleans are written as True or False, which Convert.ToBoolean reads back. Each
        /// node adds its own field; a node (2.5, -1) gives "|nd2.5;-1".
        /// </summary>
        public override string ToXDataString(string delim = null)
        {
            var sb = new StringBuilder();
            sb.Append("xd").Append(((int)XDataTypeEnum.LevelPlanMark).ToString(CultureInfo.InvariantCulture));
            // Style is dereferenced here, so a style must be set before writing.
            sb.Append("|si").Append(Style.ID.ToString(CultureInfo.InvariantCulture));
            sb.Append("|vr").Append(Version.ToString(CultureInfo.InvariantCulture));
            sb.Append("|vl").Append(Value.ToString("R", CultureInfo.InvariantCulture));
            sb.Append("|pr").Append(Precision.ToString(CultureInfo.InvariantCulture));
            sb.Append("|sp").Append(ShowPlus.ToString(CultureInfo.InvariantCulture));
            sb.Append("|mk").Append(Mask.ToString(CultureInfo.InvariantCulture));
            sb.Append("|bt").Append(((int)BorderType).ToString(CultureInfo.InvariantCulture));
            sb.Append("|tph").Append(TextProp.Height.ToString(CultureInfo.InvariantCulture));
            sb.Append("|tps").Append(TextProp.StyleHandle.ToString(CultureInfo.InvariantCulture));
            sb.Append("|tpr").Append(TextProp.Rotation.ToString(CultureInfo.InvariantCulture));
            sb.Append("|an").Append(Anno.ToString(CultureInfo.InvariantCulture));
            sb.Append("|us").Append(UserScale.ToString(CultureInfo.InvariantCulture));
            foreach (var n in Nodes)
                sb.Append("|nd").Append(n.X.ToString("R", CultureInfo.InvariantCulture)).Append(';').Append(n.Y.ToString("R", CultureInfo.InvariantCulture));
            foreach (var n in OldNodes)
                sb.Append("|on").Append(n.X.ToString("R", CultureInfo.InvariantCulture)).Append(';').Append(n.Y.ToString("R", CultureInfo.InvariantCulture));
            return sb.ToString();
        }

        #region Свойства

        /// <summary>
        /// When true, the builder also multiplies its scale by the overall scale.
        /// </summary>
        [PropName("anno")]
        [Description("")]
        [PropCategory("levelplanmark")]
        [Browsable(true)]
        [TypeConverter(typeof(BooleanTypeConverter))]
        public bool Anno { get; set; }

        /// <summary>
        /// Extra factor the builder multiplies into its conversion factor.
        /// </summary>
        [PropName("uscale")]
        [Description("")]
        [PropCategory("levelplanmark")]
        [Browsable(true)]
        public double UserScale { get; set; }

        /// <summary>
        /// The level that is shown, formatted by LevelPlanMarkerBuilder.FormatValue.
        /// </summary>
        [PropName("value")]
        [Description("")]
        [PropCategory("levelplanmark")]
        [Browsable(true)]
        [Find]
        public double Value { get; set; }

        /// <summary>
        /// Number of decimal places; 0 or less shows a whole number.
        /// </summary>
        [PropName("prec")]
        [Description("")]
        [PropCategory("levelplanmark")]
        [Browsable(true)]
        public int Precision { get; set; }

        [PropName("showplus")]
        [Description("")]
        [PropCategory("levelplanmark")]
        [Browsable(true)]
        [TypeConverter(typeof(BooleanTypeConverter))]
        public bool ShowPlus { get; set; }

        /// <summary>
        /// When true, the draw overrule fills the area around the text with the background colour.
        /// </summary>
        [PropName("mask")]
        [Description("")]
        [PropCategory("levelplanmark")]
        [Browsable(true)]
        [TypeConverter(typeof(BooleanTypeConverter))]
        public bool Mask { get; set; }

        /// <summary>
        /// None, Bottom or Frame. Any other value draws neither a border nor node leaders.
        /// </summary>
        [PropName("bordertype")]
        [Description("")]
        [PropCategory("levelplanmark")]
        [Browsable(true)]
        [TypeConverter(typeof(EnumTypesConverter))]
        public BorderTypeEnum BorderType { get; set; }

        [PropName("textstyle")]
        [Description("")]
        [PropCategory("levelplanmark")]
        [Browsable(true)]
        [TypeConverter(typeof(TextStyleNameConverter))]
        public string TextStyle
        {
            get { return TextProp.Name; }
            set
            {
                TextProp.Name = value;
                long id = -1;
                if (SupportClass.GetTextStylesHandle(TextProp.Name, ref id))
                    TextProp.StyleHandle = id;
            }
        }

        [PropName("textheight")]
        [Description("")]
        [PropCategory("levelplanmark")]
        [Browsable(true)]
        public double TextHeight { get { return TextProp.Height; } set { TextProp.Height = value; } }

        /// <summary>
        /// Узлы - векторы от первой вершины полилинии
        /// </summary>
        [Browsable(false)]
        public List<Vector2d> Nodes { get; set; } = new List<Vector2d>();

        /// <summary>
        /// Узлы записей версии 1 - абсолютные точки
        /// </summary>
        [Browsable(false)]
        public List<Point2d> OldNodes { get; set; } = new List<Point2d>();

        [Browsable(false)]
        public TextPropClass TextProp { get; set; } = new TextPropClass();

        [Browsable(false)]
        public LevelPlanMarkStyleClass Style { get; set; }

        #endregion
    }
}
