using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Globalization;
using System.Linq;
using System.Text;
using Autodesk.AutoCAD.DatabaseServices;
using SPDS.NET.Helpers;
using SPDS.NET.Interfaces;
using SPDS.NET.Styles;

namespace SPDS.NET.Entities
{
    /// <summary>
    /// Многострочная выноска: стрелка на конце полилинии и стопка строк текста, каждая на своей полке.
    /// </summary>
    public class MultiTextLeaderClass : BaseEntityClass, IAnnotative
    {
        public MultiTextLeaderClass()
        {
            init();
            Correct = true;
        }

        /// <summary>
        /// The text list and text settings are copied, so editing the copy never changes the
        /// source; the style object is shared.
        /// </summary>
        public MultiTextLeaderClass(MultiTextLeaderClass copy) : base(copy)
        {
            Style = copy.Style;
            Texts = copy.Texts.ToList();
            TextProps = new TextPropClass(copy.TextProps);
            TextAlignment = copy.TextAlignment;
            Orientation = copy.Orientation;
            ArrowSize = copy.ArrowSize;
            ArrowType = copy.ArrowType;
            Anno = copy.Anno;
            UserScale = copy.UserScale;
        }

        /// <summary>
        /// Imports a leader from a Telrarex entity: style defaults first, then the style of the same
        /// name if this document has one, the overall scale, and its texts, one a line of its content.
        /// </summary>
        public MultiTextLeaderClass(Telrarex.Entities.StageLeader ent)
        {
            try
            {
                init();
                var style = MainClass.GetStylesByDoc().GetMTextLeadStyles().FirstOrDefault(s => s.Name.Equals(ent.StyleName));
                if (style != null) ChangeStyle(style);
                UserScale = ent.OverallScale;
                Texts = ent.Texts.ToList();
                Correct = true;
            }
            catch
            {
                Correct = false;
            }
        }

        private void init()
        {
            EntityType = EntityTypeEnum.MultiTextLeader;
            Style = (MultiTextLeaderStyleClass)MainClass.GetStylesByDoc().GetDefaultStyle(EntityType);
            Texts = new List<string>();
            Orientation = OrientationSideEnum.Rigth;
            TextProps = new TextPropClass(Style.TextHeight, 0.0, Style.TextStyle);
            TextAlignment = Style.TextAlignment;
            ArrowSize = Style.ArrowSize;
            ArrowType = Style.ArrowType;
            Anno = Style.Anno;
            UserScale = Style.UserScale;
        }

        /// <summary>
        /// Keeps the texts, the orientation and the text rotation; every style-driven value is
        /// overwritten.
        /// </summary>
        public void ChangeStyle(MultiTextLeaderStyleClass style)
        {
            Style = style;
            TextProps = new TextPropClass(style.TextHeight, TextProps.Rotation, style.TextStyle);
            TextAlignment = style.TextAlignment;
            ArrowSize = style.ArrowSize;
            ArrowType = style.ArrowType;
            Anno = style.Anno;
            UserScale = style.UserScale;
        }

        /// <summary>
        /// The entities are handed to the caller, who disposes them; the builder is not disposed
        /// for that reason.
        /// </summary>
        public void GetEntities(Polyline pline, out List<Entity> ents)
        {
            ents = new MultiTextLeaderBuilder(this, DatabaseHelper.GetConversionFactor()).GetEntities(pline);
        }

        /// <summary>
        /// Reads the "|" fields written by ToXDataString. Each "tx" field appends one line of text
        /// in order; unknown keys are skipped.
        /// </summary>
        public override void FromXDataString(string[] data)
        {
            try
            {
                EntityType = EntityTypeEnum.MultiTextLeader;
                Texts = new List<string>();
                foreach (string field in data)
                {
                    if (field.Length < 2) continue;
                    var v = field.Substring(2);
                    switch (field.Substring(0, 2))
                    {
                        case "si":
                            Style = MainClass.GetStylesByDoc().GetStyle(EntityTypeEnum.MultiTextLeader, Convert.ToInt64(v, CultureInfo.InvariantCulture)) as MultiTextLeaderStyleClass ?? new MultiTextLeaderStyleClass();
                            break;
                        // An empty line is kept, so the text stack keeps its gaps.
                        case "tx": Texts.Add(v); break;
                        case "ta": TextAlignment = (AlignmentSideEnum)Convert.ToInt32(v, CultureInfo.InvariantCulture); break;
                        case "or": Orientation = (OrientationSideEnum)Convert.ToInt32(v, CultureInfo.InvariantCulture); break;
                        case "at": ArrowType = (ArrowEnum)Convert.ToInt32(v, CultureInfo.InvariantCulture); break;
                        case "as": ArrowSize = Convert.ToDouble(v, CultureInfo.InvariantCulture); break;
                        case "an": Anno = Convert.ToBoolean(v, CultureInfo.InvariantCulture); break;
                        case "us": UserScale = Convert.ToDouble(v, CultureInfo.InvariantCulture); break;
                        case "tp":
                            if (field.Length < 3) break;
                            v = field.Substring(3);
                            switch (field[2])
                            {
                                case 'h': TextProps.Height = Convert.ToDouble(v, CultureInfo.InvariantCulture); break;
                                case 's':
                                    TextProps.StyleHandle = Convert.ToInt64(v, CultureInfo.InvariantCulture);
                                    TextProps.Name = SupportClass.GetTextStyleNameFromHandle(TextProps);
                                    break;
                                case 'r': TextProps.Rotation = Convert.ToDouble(v, CultureInfo.InvariantCulture); break;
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
        /// "xd" and the type code come first and the style ID second, since the style conversion on
        /// load looks for the first field starting with "si". Texts are written raw, so a "|" inside
        /// a line would split it when read.
        /// </summary>
        public override string ToXDataString(string delim = null)
        {
            var sb = new StringBuilder();
            sb.Append("xd").Append(((int)XDataTypeEnum.MultiTextLeader).ToString(CultureInfo.InvariantCulture));
            sb.Append("|si").Append(Style.ID.ToString(CultureInfo.InvariantCulture));
            sb.Append("|ta").Append(((int)TextAlignment).ToString(CultureInfo.InvariantCulture));
            sb.Append("|or").Append(((int)Orientation).ToString(CultureInfo.InvariantCulture));
            sb.Append("|at").Append(((int)ArrowType).ToString(CultureInfo.InvariantCulture));
            sb.Append("|as").Append(ArrowSize.ToString(CultureInfo.InvariantCulture));
            sb.Append("|tph").Append(TextProps.Height.ToString(CultureInfo.InvariantCulture));
            sb.Append("|tps").Append(TextProps.StyleHandle.ToString(CultureInfo.InvariantCulture));
            sb.Append("|tpr").Append(TextProps.Rotation.ToString(CultureInfo.InvariantCulture));
            sb.Append("|an").Append(Anno.ToString(CultureInfo.InvariantCulture));
            sb.Append("|us").Append(UserScale.ToString(CultureInfo.InvariantCulture));
            foreach (var text in Texts)
                sb.Append("|tx").Append(text);
            return sb.ToString();
        }

        #region Свойства

        [PropName("anno")]
        [Description("")]
        [PropCategory("mtextleader")]
        [Browsable(true)]
        [TypeConverter(typeof(BooleanTypeConverter))]
        public bool Anno { get; set; }

        [PropName("uscale")]
        [Description("")]
        [PropCategory("mtextleader")]
        [Browsable(true)]
        public double UserScale { get; set; }

        /// <summary>
        /// Строки текста сверху вниз
        /// </summary>
        [PropName("strings")]
        [Description("")]
        [PropCategory("mtextleader")]
        [Browsable(true)]
        [Find]
        public List<string> Texts { get; set; } = new List<string>();

        [PropName("textstyle")]
        [Description("")]
        [PropCategory("mtextleader")]
        [Browsable(true)]
        [TypeConverter(typeof(TextStyleNameConverter))]
        public string TextStyle
        {
            get { return TextProps.Name; }
            set
            {
                TextProps.Name = value;
                long id = -1;
                if (SupportClass.GetTextStylesHandle(TextProps.Name, ref id))
                    TextProps.StyleHandle = id;
            }
        }

        [PropName("textheight")]
        [Description("")]
        [PropCategory("mtextleader")]
        [Browsable(true)]
        public double TextHeight { get { return TextProps.Height; } set { TextProps.Height = value; } }

        [PropName("textalign")]
        [Description("")]
        [PropCategory("mtextleader")]
        [Browsable(true)]
        [TypeConverter(typeof(EnumTypesConverter))]
        public AlignmentSideEnum TextAlignment { get; set; }

        [PropName("lineorient")]
        [Description("")]
        [PropCategory("mtextleader")]
        [Browsable(true)]
        [TypeConverter(typeof(EnumTypesConverter))]
        public OrientationSideEnum Orientation { get; set; }

        [PropName("arrowstyle")]
        [Description("")]
        [PropCategory("mtextleader")]
        [Browsable(true)]
        [TypeConverter(typeof(EnumTypesConverter))]
        public ArrowEnum ArrowType { get; set; }

        [PropName("arrowsize")]
        [Description("")]
        [PropCategory("mtextleader")]
        [Browsable(true)]
        public double ArrowSize { get; set; }

        [Browsable(false)]
        public MultiTextLeaderStyleClass Style { get; set; }

        [Browsable(false)]
        public TextPropClass TextProps { get; set; } = new TextPropClass();

        #endregion
    }
}
