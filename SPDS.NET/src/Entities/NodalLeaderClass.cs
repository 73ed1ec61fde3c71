/*
 * Holds the settings of a nodal leader, turns them into an xdata string and back, and hands
 * drawing to NodalLeaderBuilder. An object comes from the default constructor (the document's
 * default style), a copy, a Telrarex import or FromXDataString, and each of these ends by setting
 * Correct, which is false only when the import or the parse threw. ToXDataString and
 * FromXDataString use the same two-letter field keys. TextPropsXData handles the six text-line
 * fields for this class and for the secant leader. TextProp1 serves the node number, and TextProp2
 * serves the sheet number and the address.
 */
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
    /// Узловая выноска: овал вокруг узла (полуоси RadiusH и RadiusV), линия-выноска и полка с
    /// номером узла, номером листа и адресом узла.
    /// </summary>
    public class NodalLeaderClass : BaseEntityClass, IAnnotative
    {
        public NodalLeaderClass()
        {
            // Nothing here catches an exception from init, so Correct is set only after init has
            // finished.
            init();
            Correct = true;
        }

        /// <summary>
        /// Style is the same object as the source's, while both text props get new TextPropClass
        /// instances, so later edits to heights or style names on the copy go to its own objects.
        /// </summary>
        public NodalLeaderClass(NodalLeaderClass copy) : base(copy)
        {
            Style = copy.Style;
            RadiusH = copy.RadiusH;
            RadiusV = copy.RadiusV;
            NodeNumber = copy.NodeNumber;
            SheetNumber = copy.SheetNumber;
            NodeAddress = copy.NodeAddress;
            Orientation = copy.Orientation;
            TextAlignment = copy.TextAlignment;
            TextProp1 = new TextPropClass(copy.TextProp1);
            TextProp2 = new TextPropClass(copy.TextProp2);
            Anno = copy.Anno;
            UserScale = copy.UserScale;
        }

        /// <summary>
        /// Imports a leader from a Telrarex entity: the style of the same name if this document has
        /// one, the overall scale, the node number and the node's radius.
        /// </summary>
        public NodalLeaderClass(Telrarex.Entities.NodalLeader ent)
        {
            try
            {
                init();
                // string.Equals(string) compares ordinally and case-sensitively; with no match the
                // default style chosen by init stays.
                var style = MainClass.GetStylesByDoc().GetNodalLeaderStyles().FirstOrDefault(s => s.Name.Equals(ent.StyleName));
                if (style != null) ChangeStyle(style);
                // UserScale is assigned after ChangeStyle, so the Telrarex overall scale replaces
                // the user scale the style has just set.
                UserScale = ent.OverallScale;
                NodeNumber = ent.NodeNumber;
                // One radius for both axes makes the builder draw the marker as a circle.
                RadiusH = RadiusV = ent.NodeRadius;
                Correct = true;
            }
            catch
            {
                // Any exception, including one from init or the style lookup, leaves Correct
                // false; properties assigned before it keep their values.
                Correct = false;
            }
        }

        /// <summary>
        /// The oval starts as a circle of radius 10; the creation jig sets both radii.
        /// </summary>
        private void init()
        {
            EntityType = EntityTypeEnum.NodalLeader;
            // EntityType must be set first because the default style is asked for by type; the
            // result is cast explicitly, so a style of another class throws.
            Style = (NodalLeaderStyleClass)MainClass.GetStylesByDoc().GetDefaultStyle(EntityType);
            RadiusH = 10;
            RadiusV = 10;
            NodeNumber = "1";
            SheetNumber = "";
            NodeAddress = "";
            Orientation = OrientationSideEnum.Rigth;
            // Alignment, both text heights, the text style, Anno and UserScale all start from the
            // style, and both rotations start at 0.
            TextAlignment = Style.TextAlignment;
            TextProp1 = new TextPropClass(Style.TextHeight, 0, Style.TextStyle);
            TextProp2 = new TextPropClass(Style.SmallTextHeight, 0, Style.TextStyle);
            Anno = Style.Anno;
            UserScale = Style.UserScale;
        }

        /// <summary>
        /// Keeps the texts, radii, orientation and text rotations.
        /// </summary>
        public void ChangeStyle(NodalLeaderStyleClass style)
        {
            Style = style;
            TextAlignment = style.TextAlignment;
            // The old rotations are read from the current props before they are replaced, so each
            // line keeps its angle while height and text style come from the new style; a text
            // style or height set by hand is overwritten.
            TextProp1 = new TextPropClass(style.TextHeight, TextProp1.Rotation, style.TextStyle);
            TextProp2 = new TextPropClass(style.SmallTextHeight, TextProp2.Rotation, style.TextStyle);
            // Anno and UserScale follow the style too, which changes Scale and the size of the
            // texts and offsets the builder draws.
            Anno = style.Anno;
            UserScale = style.UserScale;
        }

        public void GetEntities(Polyline pline, out List<Entity> ents)
        {
            // A new builder is made on each call with the database's conversion factor; the
            // builder multiplies it by UserScale and, when Anno is set, by the overall scale.
            ents = new NodalLeaderBuilder(this, DatabaseHelper.GetConversionFactor()).GetEntities(pline);
        }

        public override void FromXDataString(string[] data)
        {
            try
            {
                // Only the type, the three texts and the two text props are reset; radii,
                // orientation, alignment, Anno, UserScale and Style keep what the object already
                // held when their fields are missing.
                EntityType = EntityTypeEnum.NodalLeader;
                NodeNumber = "1";
                SheetNumber = "";
                NodeAddress = "";
                TextProp1 = new TextPropClass();
                TextProp2 = new TextPropClass(2.5);
                foreach (string field in data)
                {
                    // Each field is a two-letter key followed by its value, for example "rh12.5"
                    // sets RadiusH to 12.5; fields shorter than two characters are skipped.
                    if (field.Length < 2) continue;
                    var v = field.Substring(2);
                    switch (field.Substring(0, 2))
                    {
                        case "si":
                            // An unknown ID, or a style of another class, gives a new
                            // NodalLeaderStyleClass rather than null.
                            Style = MainClass.GetStylesByDoc().GetStyle(EntityTypeEnum.NodalLeader, Convert.ToInt64(v, CultureInfo.InvariantCulture)) as NodalLeaderStyleClass ?? new NodalLeaderStyleClass();
                            break;
                        case "rh": RadiusH = Convert.ToDouble(v, CultureInfo.InvariantCulture); break;
                        case "rv": RadiusV = Convert.ToDouble(v, CultureInfo.InvariantCulture); break;
                        case "nn": NodeNumber = v; break;
                        case "sn": SheetNumber = v; break;
                        case "na": NodeAddress = v; break;
                        case "or": Orientation = (OrientationSideEnum)Convert.ToInt32(v, CultureInfo.InvariantCulture); break;
                        case "ta": TextAlignment = (AlignmentSideEnum)Convert.ToInt32(v, CultureInfo.InvariantCulture); break;
                        // Convert.ToBoolean accepts the "True" and "False" text that ToXDataString
                        // writes.
                        case "an": Anno = Convert.ToBoolean(v, CultureInfo.InvariantCulture); break;
                        case "us": UserScale = Convert.ToDouble(v, CultureInfo.InvariantCulture); break;
                        // Every other key goes to TextPropsXData.Read, including the "xd" header,
                        // which it ignores, and the text keys "th", "ts" and "tr"; "ta" is matched
                        // above and never reaches it.
                        default: TextPropsXData.Read(field, TextProp1, TextProp2); break;
                    }
                }
                Correct = true;
            }
            catch
            {
                // A value that fails to convert ends the loop, and fields read before it stay
                // applied.
                Correct = false;
            }
        }

        /// <summary>
        /// Texts are written raw, so a "|" inside them would split the field when read.
        /// </summary>
        public override string ToXDataString(string delim = null)
        {
            var sb = new StringBuilder();
            // The header is "xd" plus the type number; the rest are "|"-joined key-value fields,
            // and since FromXDataString switches on each key, their order does not matter when
            // reading.
            sb.Append("xd").Append(((int)XDataTypeEnum.NodalLeader).ToString(CultureInfo.InvariantCulture));
            sb.Append("|si").Append(Style.ID.ToString(CultureInfo.InvariantCulture));
            // The "R" format lets the radii parse back to the same double.
            sb.Append("|rh").Append(RadiusH.ToString("R", CultureInfo.InvariantCulture));
            sb.Append("|rv").Append(RadiusV.ToString("R", CultureInfo.InvariantCulture));
            sb.Append("|nn").Append(NodeNumber);
            sb.Append("|sn").Append(SheetNumber);
            sb.Append("|na").Append(NodeAddress);
            sb.Append("|or").Append(((int)Orientation).ToString(CultureInfo.InvariantCulture));
            sb.Append("|ta").Append(((int)TextAlignment).ToString(CultureInfo.InvariantCulture));
            TextPropsXData.Write(sb, TextProp1, TextProp2);
            sb.Append("|an").Append(Anno.ToString(CultureInfo.InvariantCulture));
            sb.Append("|us").Append(UserScale.ToString(CultureInfo.InvariantCulture));
            return sb.ToString();
        }

        #region Свойства

        /// <summary>
        /// When true, the builder and Scale also multiply by the overall annotation scale.
        /// </summary>
        [PropName("anno")]
        [Description("")]
        [PropCategory("nodalleader")]
        [Browsable(true)]
        [TypeConverter(typeof(BooleanTypeConverter))]
        public bool Anno { get; set; }

        /// <summary>
        /// Multiplies the text heights and shelf offsets in the builder, but not the marker radii,
        /// which use the conversion factor only.
        /// </summary>
        [PropName("uscale")]
        [Description("")]
        [PropCategory("nodalleader")]
        [Browsable(true)]
        public double UserScale { get; set; }

        /// <summary>
        /// The first text above the shelf, drawn with TextProp1; an empty value is drawn as a
        /// placeholder that takes no room.
        /// </summary>
        [PropName("nodenumber")]
        [Description("")]
        [PropCategory("nodalleader")]
        [Browsable(true)]
        [Find]
        public string NodeNumber { get; set; }

        [PropName("sheetnumber")]
        [Description("")]
        [PropCategory("nodalleader")]
        [Browsable(true)]
        [Find]
        public string SheetNumber { get; set; }

        [PropName("nodeaddress")]
        [Description("")]
        [PropCategory("nodalleader")]
        [Browsable(true)]
        [Find]
        public string NodeAddress { get; set; }

        /// <summary>
        /// Half-width of the marker before the conversion factor; when it is at least RadiusV the
        /// outline's straight sides run horizontally, otherwise vertically.
        /// </summary>
        [PropName("radiush")]
        [Description("")]
        [PropCategory("nodalleader")]
        [Browsable(true)]
        public double RadiusH { get; set; }

        [PropName("radiusv")]
        [Description("")]
        [PropCategory("nodalleader")]
        [Browsable(true)]
        public double RadiusV { get; set; }

        [PropName("textstyle")]
        [Description("")]
        [PropCategory("nodalleader")]
        [Browsable(true)]
        [TypeConverter(typeof(TextStyleNameConverter))]
        public string TextStyle
        {
            // The getter reads only TextProp1, as the setter gives both props the same name.
            get { return TextProp1.Name; }
            set
            {
                TextProp1.Name = value;
                TextProp2.Name = value;
                long s = -1;
                // If no handle is found for the name, both names change but the two StyleHandle
                // values stay as they were, and those handles are what ToXDataString writes.
                if (!SupportClass.GetTextStylesHandle(TextProp1.Name, ref s)) return;
                TextProp1.StyleHandle = s;
                TextProp2.StyleHandle = s;
            }
        }

        /// <summary>
        /// Height of the node number; SmallTextHeight below sets the sheet number and the address.
        /// </summary>
        [PropName("textheight")]
        [Description("")]
        [PropCategory("nodalleader")]
        [Browsable(true)]
        public double TextHeight { get { return TextProp1.Height; } set { TextProp1.Height = value; } }

        [PropName("stextheight")]
        [Description("")]
        [PropCategory("nodalleader")]
        [Browsable(true)]
        public double SmallTextHeight { get { return TextProp2.Height; } set { TextProp2.Height = value; } }

        /// <summary>
        /// ChangeOrientationSide swaps Left and Right when it mirrors the leader and leaves Center
        /// as it is.
        /// </summary>
        [PropName("textalign")]
        [Description("")]
        [PropCategory("nodalleader")]
        [Browsable(true)]
        [TypeConverter(typeof(EnumTypesConverter))]
        public AlignmentSideEnum TextAlignment { get; set; }

        /// <summary>
        /// The builder runs the shelf from the leader end towards this side; ChangeOrientationSide
        /// mirrors the vertices before it changes this value.
        /// </summary>
        [PropName("lineorient")]
        [Description("")]
        [PropCategory("nodalleader")]
        [Browsable(true)]
        [TypeConverter(typeof(EnumTypesConverter))]
        public OrientationSideEnum Orientation { get; set; }

        /// <summary>
        /// Масштаб отрисовки: единицы чертежа, пользовательский и, для аннотативной, общий масштаб
        /// </summary>
        [Browsable(false)]
        public double Scale => DatabaseHelper.GetConversionFactor() * UserScale * (Anno ? SupportClass.GetOverallScale() : 1);

        /// <summary>
        /// Replaced as a whole, not edited, by ChangeStyle and FromXDataString.
        /// </summary>
        [Browsable(false)]
        public TextPropClass TextProp1 { get; set; } = new TextPropClass();

        [Browsable(false)]
        public TextPropClass TextProp2 { get; set; } = new TextPropClass();

        /// <summary>
        /// Only its ID goes into the xdata, and FromXDataString looks the style up again by that
        /// ID.
        /// </summary>
        [Browsable(false)]
        public NodalLeaderStyleClass Style { get; set; }

        #endregion
    }

    /// <summary>
    /// The xdata fields of two text lines, shared by the leaders and marks with an upper and a
    /// lower text.
    /// </summary>
    internal static class TextPropsXData
    {
        /// <summary>
        /// Reads the "th1", "ts1", "tr1" (upper text) and "th2", "ts2", "tr2" (lower text) fields
        /// written by Write; other fields are ignored.
        /// </summary>
        internal static void Read(string field, TextPropClass tp1, TextPropClass tp2)
        {
            // A field needs 't', the property letter, the line digit and at least one value
            // character, for example "tr190" sets TextProp1.Rotation to 90.
            if (field.Length < 4 || field[0] != 't') return;
            var tp = field[2] == '1' ? tp1 : field[2] == '2' ? tp2 : null;
            if (tp == null) return;
            var v = field.Substring(3);
            switch (field[1])
            {
                case 'h': tp.Height = Convert.ToDouble(v, CultureInfo.InvariantCulture); break;
                case 's':
                    // The handle is stored first and the name is then looked up from it, so the
                    // name follows the style that handle points to in this document.
                    tp.StyleHandle = Convert.ToInt64(v, CultureInfo.InvariantCulture);
                    tp.Name = SupportClass.GetTextStyleNameFromHandle(tp);
                    break;
                case 'r': tp.Rotation = Convert.ToDouble(v, CultureInfo.InvariantCulture); break;
            }
        }

        /// <summary>
        /// Writes the six keys Read accepts; none of "th", "ts" or "tr" is a key the
        /// FromXDataString switches handle themselves.
        /// </summary>
        internal static void Write(StringBuilder sb, TextPropClass tp1, TextPropClass tp2)
        {
            sb.Append("|th1").Append(tp1.Height.ToString(CultureInfo.InvariantCulture));
            sb.Append("|ts1").Append(tp1.StyleHandle.ToString(CultureInfo.InvariantCulture));
            sb.Append("|tr1").Append(tp1.Rotation.ToString(CultureInfo.InvariantCulture));
            sb.Append("|th2").Append(tp2.Height.ToString(CultureInfo.InvariantCulture));
            sb.Append("|ts2").Append(tp2.StyleHandle.ToString(CultureInfo.InvariantCulture));
            sb.Append("|tr2").Append(tp2.Rotation.ToString(CultureInfo.InvariantCulture));
        }
    }
}
