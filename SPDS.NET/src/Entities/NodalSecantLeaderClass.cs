/*
 * Holds the settings of a nodal secant leader: where along the polyline the cut ends, the hatch
 * type, the leader length, the three texts and their text props. It turns them into an xdata
 * string and back, and hands drawing to NodalSecantLeaderBuilder. Objects come from the default
 * constructor, a copy, a Telrarex import or FromXDataString, and each path ends by setting
 * Correct. Unlike the nodal leader it stores a Version, and HatchOut and OffsetLeader are read
 * from Style on each use rather than stored. Text fields use the same TextPropsXData keys as the
 * nodal leader.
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
    /// Узловая секущая выноска: штриховка поперёк линии разреза на расстоянии HatchOffset от
    /// начала полилинии, выноска длиной LeaderLen и полка с номером узла, номером листа и адресом.
    /// Version 2 keeps the leader length in LeaderLen; older records had a third vertex.
    /// </summary>
    public class NodalSecantLeaderClass : BaseEntityClass, IAnnotative
    {
        public NodalSecantLeaderClass()
        {
            init();
            Correct = true;
        }

        /// <summary>
        /// Style is shared with the source, so HatchOut and OffsetLeader match it too; this
        /// constructor does not assign Version.
        /// </summary>
        public NodalSecantLeaderClass(NodalSecantLeaderClass copy) : base(copy)
        {
            Style = copy.Style;
            HatchOffset = copy.HatchOffset;
            LeaderLen = copy.LeaderLen;
            HatchType = copy.HatchType;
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
        /// one, the overall scale and the node number.
        /// </summary>
        public NodalSecantLeaderClass(Telrarex.Entities.NodalSecantLeader ent)
        {
            // The import sets neither HatchOffset nor LeaderLen, so they keep the 0 and 10 from
            // init.
            try
            {
                init();
                var style = MainClass.GetStylesByDoc().GetNodalSecantLeaderStyles().FirstOrDefault(s => s.Name.Equals(ent.StyleName));
                if (style != null) ChangeStyle(style);
                // Assigned after ChangeStyle, so the Telrarex overall scale replaces the style's
                // user scale.
                UserScale = ent.OverallScale;
                NodeNumber = ent.NodeNumber;
                Correct = true;
            }
            catch
            {
                // Any exception, including one from init, leaves Correct false.
                Correct = false;
            }
        }

        /// <summary>
        /// The hatch starts at the polyline start and the leader is 10 long; the creation jig sets
        /// both.
        /// </summary>
        private void init()
        {
            EntityType = EntityTypeEnum.NodalSecantLeader;
            // New objects are version 2, while FromXDataString starts at 1 and raises it only when
            // a "vr" field is present.
            Version = 2;
            Style = (NodalSecantLeaderStyleClass)MainClass.GetStylesByDoc().GetDefaultStyle(EntityType);
            // With 0 the cut end coincides with the polyline start, since the builder measures
            // HatchOffset from vertex 0 along the first segment.
            HatchOffset = 0;
            LeaderLen = 10;
            // HatchType comes from the style here and again in ChangeStyle; otherwise only its
            // property or the xdata sets it.
            HatchType = Style.HatchType;
            NodeNumber = "1";
            SheetNumber = "";
            NodeAddress = "";
            Orientation = OrientationSideEnum.Rigth;
            TextAlignment = Style.TextAlignment;
            TextProp1 = new TextPropClass(Style.TextHeight, 0, Style.TextStyle);
            TextProp2 = new TextPropClass(Style.SmallTextHeight, 0, Style.TextStyle);
            Anno = Style.Anno;
            UserScale = Style.UserScale;
        }

        /// <summary>
        /// Keeps the texts, hatch offset, leader length, orientation and text rotations.
        /// </summary>
        public void ChangeStyle(NodalSecantLeaderStyleClass style)
        {
            Style = style;
            // Unlike the nodal leader, a style change also resets HatchType, so a hatch type
            // chosen for this object is replaced.
            HatchType = style.HatchType;
            TextAlignment = style.TextAlignment;
            TextProp1 = new TextPropClass(style.TextHeight, TextProp1.Rotation, style.TextStyle);
            TextProp2 = new TextPropClass(style.SmallTextHeight, TextProp2.Rotation, style.TextStyle);
            Anno = style.Anno;
            UserScale = style.UserScale;
        }

        public void GetEntities(Polyline pline, out List<Entity> ents)
        {
            // A new builder is made on each call with the database's conversion factor, which the
            // builder multiplies by UserScale and, when Anno is set, by the overall scale.
            ents = new NodalSecantLeaderBuilder(this, DatabaseHelper.GetConversionFactor()).GetEntities(pline);
        }

        public override void FromXDataString(string[] data)
        {
            try
            {
                // Only the type, version, texts and text props are reset; HatchOffset, LeaderLen,
                // HatchType, orientation, alignment, Anno, UserScale and Style keep what the
                // object held when their fields are missing.
                EntityType = EntityTypeEnum.NodalSecantLeader;
                // A record without "vr" is read as version 1, and ToXDataString writes that
                // version back unchanged, so such a record stays at 1 when saved again.
                Version = 1;
                NodeNumber = "1";
                SheetNumber = "";
                NodeAddress = "";
                TextProp1 = new TextPropClass();
                TextProp2 = new TextPropClass(2.5);
                foreach (string field in data)
                {
                    if (field.Length < 2) continue;
                    var v = field.Substring(2);
                    switch (field.Substring(0, 2))
                    {
                        case "si":
                            // An unknown ID, or a style of another class, gives a new
                            // NodalSecantLeaderStyleClass rather than null.
                            Style = MainClass.GetStylesByDoc().GetStyle(EntityTypeEnum.NodalSecantLeader, Convert.ToInt64(v, CultureInfo.InvariantCulture)) as NodalSecantLeaderStyleClass ?? new NodalSecantLeaderStyleClass();
                            break;
                        case "vr": Version = Convert.ToInt32(v, CultureInfo.InvariantCulture); break;
                        case "ho": HatchOffset = Convert.ToDouble(v, CultureInfo.InvariantCulture); break;
                        // Both lengths are written with the "R" format, so they parse back to the
                        // same double.
                        case "ll": LeaderLen = Convert.ToDouble(v, CultureInfo.InvariantCulture); break;
                        case "ht": HatchType = (HatchTypeEnum)Convert.ToInt32(v, CultureInfo.InvariantCulture); break;
                        case "nn": NodeNumber = v; break;
                        case "sn": SheetNumber = v; break;
                        case "na": NodeAddress = v; break;
                        case "or": Orientation = (OrientationSideEnum)Convert.ToInt32(v, CultureInfo.InvariantCulture); break;
                        case "ta": TextAlignment = (AlignmentSideEnum)Convert.ToInt32(v, CultureInfo.InvariantCulture); break;
                        case "an": Anno = Convert.ToBoolean(v, CultureInfo.InvariantCulture); break;
                        case "us": UserScale = Convert.ToDouble(v, CultureInfo.InvariantCulture); break;
                        // The "xd" header and the "th", "ts" and "tr" text keys go to
                        // TextPropsXData.Read, which ignores anything else.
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
            // The header is "xd" plus the type number; FromXDataString switches on each key, so
            // field order does not matter when reading.
            sb.Append("xd").Append(((int)XDataTypeEnum.NodalSecantLeader).ToString(CultureInfo.InvariantCulture));
            sb.Append("|si").Append(Style.ID.ToString(CultureInfo.InvariantCulture));
            sb.Append("|vr").Append(Version.ToString(CultureInfo.InvariantCulture));
            // Both lengths are stored raw: the builder uses HatchOffset as is and multiplies
            // LeaderLen by its scale factor at each draw.
            sb.Append("|ho").Append(HatchOffset.ToString("R", CultureInfo.InvariantCulture));
            sb.Append("|ll").Append(LeaderLen.ToString("R", CultureInfo.InvariantCulture));
            sb.Append("|ht").Append(((int)HatchType).ToString(CultureInfo.InvariantCulture));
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
        /// When true, the builder also multiplies its sizes by the overall annotation scale.
        /// </summary>
        [PropName("anno")]
        [Description("")]
        [PropCategory("nodalsecantleader")]
        [Browsable(true)]
        [TypeConverter(typeof(BooleanTypeConverter))]
        public bool Anno { get; set; }

        /// <summary>
        /// Scales the strokes, HatchOut, OffsetLeader, LeaderLen, the texts and the shelf offsets
        /// in the builder; HatchOffset is not scaled.
        /// </summary>
        [PropName("uscale")]
        [Description("")]
        [PropCategory("nodalsecantleader")]
        [Browsable(true)]
        public double UserScale { get; set; }

        [PropName("nodenumber")]
        [Description("")]
        [PropCategory("nodalsecantleader")]
        [Browsable(true)]
        [Find]
        public string NodeNumber { get; set; }

        [PropName("sheetnumber")]
        [Description("")]
        [PropCategory("nodalsecantleader")]
        [Browsable(true)]
        [Find]
        public string SheetNumber { get; set; }

        [PropName("nodeaddress")]
        [Description("")]
        [PropCategory("nodalsecantleader")]
        [Browsable(true)]
        [Find]
        public string NodeAddress { get; set; }

        /// <summary>
        /// Continuous gives one stroke along the whole cut; any other value gives two strokes of
        /// the style's HatchLength, one at each end of the cut.
        /// </summary>
        [PropName("hatchtype")]
        [Description("")]
        [PropCategory("nodalsecantleader")]
        [Browsable(true)]
        [TypeConverter(typeof(EnumTypesConverter))]
        public HatchTypeEnum HatchType { get; set; }

        /// <summary>
        /// Расстояние от начала полилинии до штриховки
        /// </summary>
        [Browsable(false)]
        public double HatchOffset { get; set; }

        /// <summary>
        /// Длина выноски от штриховки до полки, без масштаба
        /// </summary>
        [Browsable(false)]
        public double LeaderLen { get; set; }

        /// <summary>
        /// Выход штриховки за линию выноски и отступ выноски - из стиля
        /// </summary>
        [Browsable(false)]
        public double HatchOut => Style.OffsetHatch;

        /// <summary>
        /// Gap from the outer end of the stroke to the start of the leader line, scaled by the
        /// builder like HatchOut; as it is read from Style, it is not part of the xdata.
        /// </summary>
        [Browsable(false)]
        public double OffsetLeader => Style.OffsetLeader;

        [PropName("textstyle")]
        [Description("")]
        [PropCategory("nodalsecantleader")]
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
        [PropCategory("nodalsecantleader")]
        [Browsable(true)]
        public double TextHeight { get { return TextProp1.Height; } set { TextProp1.Height = value; } }

        [PropName("stextheight")]
        [Description("")]
        [PropCategory("nodalsecantleader")]
        [Browsable(true)]
        public double SmallTextHeight { get { return TextProp2.Height; } set { TextProp2.Height = value; } }

        [PropName("textalign")]
        [Description("")]
        [PropCategory("nodalsecantleader")]
        [Browsable(true)]
        [TypeConverter(typeof(EnumTypesConverter))]
        public AlignmentSideEnum TextAlignment { get; set; }

        /// <summary>
        /// The builder runs the shelf from the leader end towards this side and places the texts on
        /// that shelf.
        /// </summary>
        [PropName("lineorient")]
        [Description("")]
        [PropCategory("nodalsecantleader")]
        [Browsable(true)]
        [TypeConverter(typeof(EnumTypesConverter))]
        public OrientationSideEnum Orientation { get; set; }

        /// <summary>
        /// Upper text line (node number); replaced as a whole by ChangeStyle and FromXDataString.
        /// </summary>
        [Browsable(false)]
        public TextPropClass TextProp1 { get; set; } = new TextPropClass();

        [Browsable(false)]
        public TextPropClass TextProp2 { get; set; } = new TextPropClass();

        /// <summary>
        /// Apart from heights and alignment, it gives the builder HatchLength, HatchThin,
        /// OffsetHatch and OffsetLeader on every draw; only its ID goes into the xdata.
        /// </summary>
        [Browsable(false)]
        public NodalSecantLeaderStyleClass Style { get; set; }

        #endregion
    }
}
