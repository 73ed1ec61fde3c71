/*
 * Holds the settings and geometry of a weld assembly and converts them to and from a
 * pipe-delimited extended-data string. An instance starts from init defaults, from a copy, or from
 * an imported WeldAssembly whose style name and type are matched against this program's styles and
 * WeldAssemblyTypeEnum. ToXDataString writes one key-prefixed token per value, and FromXDataString
 * reads those tokens back and rebuilds the six points from their X and Y. Setting WeldType also
 * switches which side and bevel options the property grid shows. Correct records whether building
 * or parsing finished without an exception.
 */
using Autodesk.AutoCAD.Geometry;
using Telrarex.Entities;
using SPDS.NET.Styles;
using System.ComponentModel;
using System;
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.Text;

namespace SPDS.NET.Entities
{
    public class WeldAssemblyClass : BaseEntityClass
    {
        /// <summary>
        /// Backing field of WeldType. It is written only in the setter, so every change also
        /// updates the browsable flags.
        /// </summary>
        private WeldAssemblyTypeEnum p_weldtyle;

        /// <summary>
        /// Default instance: init supplies the document's default style, the LapBoltBolt type and
        /// points at the origin. The four flags and both radii stay false and zero.
        /// </summary>
        public WeldAssemblyClass()
        {
            init();
            Correct = true;
        }

        /// <summary>
        /// Copies every property declared here on top of what the base copy constructor copies.
        /// Style is shared by reference, and assigning WeldType re-runs the browsable switch in its
        /// setter.
        /// </summary>
        public WeldAssemblyClass(WeldAssemblyClass copy) : base(copy)
        {
            Style = copy.Style;
            WeldType = copy.WeldType;
            WeldPPType = copy.WeldPPType;
            Circle1Center = copy.Circle1Center;
            Circle2Center = copy.Circle2Center;
            Circle1Radius = copy.Circle1Radius;
            Circle2Radius = copy.Circle2Radius;
            Plate1Start = copy.Plate1Start;
            Plate1End = copy.Plate1End;
            Plate2Start = copy.Plate2Start;
            Plate2End = copy.Plate2End;
            LeftSide = copy.LeftSide;
            RightSide = copy.RightSide;
            OppositeSide = copy.OppositeSide;
            Bevel = copy.Bevel;
            Crosseds = copy.Crosseds;
        }

        /// <summary>
        /// Builds from an imported WeldAssembly. Because init runs first, a style name with no
        /// match keeps the default style and an unmapped type keeps LapBoltBolt.
        /// </summary>
        public WeldAssemblyClass(WeldAssembly _ent)
        {
            try
            {
                init();
                var weldassemblystyles = MainClass.GetStylesByDoc(null).GetWeldAssemblyStyles();
                // Exact, case-sensitive name comparison; the first style with a matching name
                // wins.
                var defaultStyle = weldassemblystyles.FirstOrDefault(s => s.Name.Equals(_ent.StyleName));
                if (defaultStyle != null)
                    Style = defaultStyle;

                // Several source variants collapse into one value and the variant itself is not
                // kept. The Zero, One, Two and Three butt variants all become ButtPlatePlate, the
                // three LapPlateBolt variants become LapBoltPlate, and the four TavrPlatePlate
                // variants become TavrPlatePlate.
                switch (_ent.Type)
                {
                    case Telrarex.Entities.WeldAssemblyType.AngularPlatePlateBevel:
                        WeldType = WeldAssemblyTypeEnum.AngularPlatePlateBevel;
                        break;
                    case Telrarex.Entities.WeldAssemblyType.AngularPlatePlateNoBevel:
                        WeldType = WeldAssemblyTypeEnum.AngularPlatePlateNoBevel;
                        break;
                    case Telrarex.Entities.WeldAssemblyType.ButtPlatePlateOne:
                        WeldType = WeldAssemblyTypeEnum.ButtPlatePlate;
                        break;
                    case Telrarex.Entities.WeldAssemblyType.ButtPlatePlateThree:
                        WeldType = WeldAssemblyTypeEnum.ButtPlatePlate;
                        break;
                    case Telrarex.Entities.WeldAssemblyType.ButtPlatePlateTwo:
                        WeldType = WeldAssemblyTypeEnum.ButtPlatePlate;
                        break;
                    case Telrarex.Entities.WeldAssemblyType.ButtPlatePlateZero:
                        WeldType = WeldAssemblyTypeEnum.ButtPlatePlate;
                        break;
                    case Telrarex.Entities.WeldAssemblyType.LapBoltBolt:
                        WeldType = WeldAssemblyTypeEnum.LapBoltBolt;
                        break;
                    case Telrarex.Entities.WeldAssemblyType.LapPlatePlate:
                        WeldType = WeldAssemblyTypeEnum.LapPlatePlate;
                        break;
                    case Telrarex.Entities.WeldAssemblyType.LapPlateBoltTwo:
                        WeldType = WeldAssemblyTypeEnum.LapBoltPlate;
                        break;
                    case Telrarex.Entities.WeldAssemblyType.LapPlateBoltThree:
                        WeldType = WeldAssemblyTypeEnum.LapBoltPlate;
                        break;
                    case Telrarex.Entities.WeldAssemblyType.LapPlateBoltOne:
                        WeldType = WeldAssemblyTypeEnum.LapBoltPlate;
                        break;
                    case Telrarex.Entities.WeldAssemblyType.TavrPlatePlateOne:
                        WeldType = WeldAssemblyTypeEnum.TavrPlatePlate;
                        break;
                    case Telrarex.Entities.WeldAssemblyType.TavrPlatePlateThree:
                        WeldType = WeldAssemblyTypeEnum.TavrPlatePlate;
                        break;
                    case Telrarex.Entities.WeldAssemblyType.TavrPlatePlateTwo:
                        WeldType = WeldAssemblyTypeEnum.TavrPlatePlate;
                        break;
                    case Telrarex.Entities.WeldAssemblyType.TavrPlatePlateZero:
                        WeldType = WeldAssemblyTypeEnum.TavrPlatePlate;
                        break;
                    default:
                        break;
                }
                Correct = true;
            }
            catch
            {
                // Values already set by init or the switch stay in place; only the flag shows that
                // the import did not finish.
                Correct = false;
            }
        }

        /// <summary>
        /// Sets the starting values used by the parameterless and import constructors.
        /// </summary>
        private void init()
        {
            EntityType = EntityTypeEnum.WeldAssembly;
            // GetStylesByDoc is called with null here and in the other style lookups. The cast
            // throws if the default style for this entity type is not a WeldAssemblyStyleClass.
            Style = (WeldAssemblyStyleClass)MainClass.GetStylesByDoc(null).GetDefaultStyle(EntityType);
            Style.ID = Style.ID;
            // Assigning through the property also applies the LapBoltBolt visibility rules.
            WeldType = WeldAssemblyTypeEnum.LapBoltBolt;
            Circle1Center = new Point3d();
            Circle2Center = new Point3d();
            Plate1Start = new Point3d();
            Plate1End = new Point3d();
            Plate2Start = new Point3d();
            Plate2End = new Point3d();

        }

        public void ChangeStyle(WeldAssemblyStyleClass style)
        {
            Style = style;
        }

        /// <summary>
        /// Each value becomes a fixed key followed by its text in invariant culture, and the tokens
        /// are joined by a pipe. Booleans become 1 or 0, enums their integer value, and points only
        /// X and Y. For example, with style id 3, only LeftSide set and zero radius, the text
        /// continues "|si3|tp…|sl1|sr0|op0|bv0|cr0|c1r10|…", where "c1r1" is the key and "0" the
        /// value.
        /// </summary>
        public override string ToXDataString(string delim = null)
        {
            StringBuilder sb = new StringBuilder();
            sb.Append("xd");
            // The first token carries the constant 25 after "xd". FromXDataString matches the "xd"
            // key and ignores its value.
            sb.Append(25.ToString(CultureInfo.InvariantCulture));
            sb.Append("|si");
            sb.Append(Style.ID.ToString(CultureInfo.InvariantCulture));
            sb.Append("|tp");
            sb.Append(((int)WeldType).ToString(CultureInfo.InvariantCulture));
            sb.Append("|sl");
            sb.Append(Convert.ToInt32(LeftSide).ToString(CultureInfo.InvariantCulture));
            sb.Append("|sr");
            sb.Append(Convert.ToInt32(RightSide).ToString(CultureInfo.InvariantCulture));
            sb.Append("|op");
            sb.Append(Convert.ToInt32(OppositeSide).ToString(CultureInfo.InvariantCulture));
            sb.Append("|bv");
            sb.Append(Convert.ToInt32(Bevel).ToString(CultureInfo.InvariantCulture));
            sb.Append("|cr");
            sb.Append(Convert.ToInt32(Crosseds).ToString(CultureInfo.InvariantCulture));
            // Radius and coordinate keys are four characters long, and FromXDataString reads them
            // in its second switch.
            sb.Append("|c1r1");
            sb.Append(Circle1Radius.ToString(CultureInfo.InvariantCulture));
            sb.Append("|c2r2");
            sb.Append(Circle2Radius.ToString(CultureInfo.InvariantCulture));
            sb.Append("|c1x1");
            sb.Append(Circle1Center.X.ToString(CultureInfo.InvariantCulture));
            sb.Append("|c1y1");
            sb.Append(Circle1Center.Y.ToString(CultureInfo.InvariantCulture));
            sb.Append("|c2x2");
            sb.Append(Circle2Center.X.ToString(CultureInfo.InvariantCulture));
            sb.Append("|c2y2");
            sb.Append(Circle2Center.Y.ToString(CultureInfo.InvariantCulture));
            sb.Append("|p1x1");
            sb.Append(Plate1Start.X.ToString(CultureInfo.InvariantCulture));
            sb.Append("|p1y1");
            sb.Append(Plate1Start.Y.ToString(CultureInfo.InvariantCulture));
            sb.Append("|p1x2");
            sb.Append(Plate1End.X.ToString(CultureInfo.InvariantCulture));
            sb.Append("|p1y2");
            sb.Append(Plate1End.Y.ToString(CultureInfo.InvariantCulture));
            sb.Append("|p2x1");
            sb.Append(Plate2Start.X.ToString(CultureInfo.InvariantCulture));
            sb.Append("|p2y1");
            sb.Append(Plate2Start.Y.ToString(CultureInfo.InvariantCulture));
            sb.Append("|p2x2");
            sb.Append(Plate2End.X.ToString(CultureInfo.InvariantCulture));
            sb.Append("|p2y2");
            sb.Append(Plate2End.Y.ToString(CultureInfo.InvariantCulture));
            sb.Append("|wt");
            // WeldPPType comes last under "wt". The reader matches tokens by key, so their order
            // does not matter to it.
            sb.Append(((int)WeldPPType).ToString(CultureInfo.InvariantCulture));
            return sb.ToString();
        }

        /// <summary>
        /// Hands this object and the database conversion factor to WeldAssemblyBuilder, which
        /// builds the entities for the given polyline.
        /// </summary>
        public void GetEntities(Autodesk.AutoCAD.DatabaseServices.Polyline pline, out System.Collections.Generic.List<Autodesk.AutoCAD.DatabaseServices.Entity> ents)
        {
            ents = new WeldAssemblyBuilder(this, Helpers.DatabaseHelper.GetConversionFactor()).GetEntities(pline);
        }

        /// <summary>
        /// Parses tokens in the form ToXDataString writes, already split by the caller. Points are
        /// reset to the origin first and built from the collected coordinates only after the loop.
        /// A missing coordinate therefore reads as 0, and an exception leaves all six points at the
        /// origin.
        /// </summary>
        public override void FromXDataString(string[] data)
        {
            var c1x1 = 0.0;
            var c1y1 = 0.0;
            var c2x2 = 0.0;
            var c2y2 = 0.0;
            var p1x1 = 0.0;
            var p1y1 = 0.0;
            var p1x2 = 0.0;
            var p1y2 = 0.0;
            var p2x1 = 0.0;
            var p2y1 = 0.0;
            var p2x2 = 0.0;
            var p2y2 = 0.0;
            Circle1Center = new Point3d();
            Circle2Center = new Point3d();
            Plate1Start = new Point3d();
            Plate1End = new Point3d();
            Plate2Start = new Point3d();
            Plate2End = new Point3d();
            try
            {
                EntityType = EntityTypeEnum.WeldAssembly;
                foreach (string s in data)
                {
                    int iend;
                    // A token needs at least one character after its two-character key, so a bare
                    // key such as "sl" is skipped.
                    if (s.Length > 2)
                        switch (s.Substring(0, iend = 2))
                        {
                            case "xd":
                                break;
                            case "si":
                                Int64 styleId = Convert.ToInt64((s.Substring(iend, s.Length - iend)), CultureInfo.InvariantCulture);
                                // A style id that matches no style falls back to a new
                                // WeldAssemblyStyleClass, not to the document default.
                                Style = MainClass.GetStylesByDoc(null).GetStyle(EntityTypeEnum.WeldAssembly, styleId) as WeldAssemblyStyleClass ?? new WeldAssemblyStyleClass();
                                break;
                            case "tp":
                                // The cast accepts any integer. A number outside the named values
                                // lands in the setter's default branch, which hides all four
                                // options.
                                WeldType = (WeldAssemblyTypeEnum)Convert.ToInt32(s.Substring(iend, s.Length - iend), CultureInfo.InvariantCulture);
                                break;
                            case "sl":
                                // Any non-zero integer reads as true, so "sl2" also sets LeftSide.
                                LeftSide = Convert.ToBoolean(Convert.ToInt32(s.Substring(iend, s.Length - iend), CultureInfo.InvariantCulture));
                                break;
                            case "sr":
                                RightSide = Convert.ToBoolean(Convert.ToInt32(s.Substring(iend, s.Length - iend), CultureInfo.InvariantCulture));
                                break;
                            case "op":
                                OppositeSide = Convert.ToBoolean(Convert.ToInt32(s.Substring(iend, s.Length - iend), CultureInfo.InvariantCulture));
                                break;
                            case "bv":
                                Bevel = Convert.ToBoolean(Convert.ToInt32(s.Substring(iend, s.Length - iend), CultureInfo.InvariantCulture));
                                break;
                            case "cr":
                                Crosseds = Convert.ToBoolean(Convert.ToInt32(s.Substring(iend, s.Length - iend), CultureInfo.InvariantCulture));
                                break;
                            case "wt":
                                WeldPPType = (WeldAssemblyFormEnum)Convert.ToInt32(s.Substring(iend, s.Length - iend), CultureInfo.InvariantCulture);
                                break;

                        }
                    // Every token is tried against both switches. Two-character keys such as "sl1"
                    // match no case here, and keys starting with "c1", "c2", "p1" or "p2" match
                    // none in the first switch, so no token is handled twice.
                    if (s.Length > 4)
                        switch (s.Substring(0, iend = 4))
                        {
                            case "c1r1":
                                Circle1Radius = Convert.ToDouble(s.Substring(iend, s.Length - iend), CultureInfo.InvariantCulture);
                                break;
                            case "c2r2":
                                Circle2Radius = Convert.ToDouble(s.Substring(iend, s.Length - iend), CultureInfo.InvariantCulture);
                                break;
                            case "c1x1":
                                c1x1 = Convert.ToDouble(s.Substring(iend, s.Length - iend), CultureInfo.InvariantCulture);
                                break;
                            case "c1y1":
                                c1y1 = Convert.ToDouble(s.Substring(iend, s.Length - iend), CultureInfo.InvariantCulture);
                                break;
                            case "c2x2":
                                c2x2 = Convert.ToDouble(s.Substring(iend, s.Length - iend), CultureInfo.InvariantCulture);
                                break;
                            case "c2y2":
                                c2y2 = Convert.ToDouble(s.Substring(iend, s.Length - iend), CultureInfo.InvariantCulture);
                                break;
                            case "p1x1":
                                p1x1 = Convert.ToDouble(s.Substring(iend, s.Length - iend), CultureInfo.InvariantCulture);
                                break;
                            case "p1y1":
                                p1y1 = Convert.ToDouble(s.Substring(iend, s.Length - iend), CultureInfo.InvariantCulture);
                                break;
                            case "p1x2":
                                p1x2 = Convert.ToDouble(s.Substring(iend, s.Length - iend), CultureInfo.InvariantCulture);
                                break;
                            case "p1y2":
                                p1y2 = Convert.ToDouble(s.Substring(iend, s.Length - iend), CultureInfo.InvariantCulture);
                                break;
                            case "p2x1":
                                p2x1 = Convert.ToDouble(s.Substring(iend, s.Length - iend), CultureInfo.InvariantCulture);
                                break;
                            case "p2y1":
                                p2y1 = Convert.ToDouble(s.Substring(iend, s.Length - iend), CultureInfo.InvariantCulture);
                                break;
                            case "p2x2":
                                p2x2 = Convert.ToDouble(s.Substring(iend, s.Length - iend), CultureInfo.InvariantCulture);
                                break;
                            case "p2y2":
                                p2y2 = Convert.ToDouble(s.Substring(iend, s.Length - iend), CultureInfo.InvariantCulture);
                                break;
                        }
                }
                // Z is always 0, since only X and Y are ever written.
                Circle1Center = new Point3d(c1x1, c1y1, 0.0);
                Circle2Center = new Point3d(c2x2, c2y2, 0.0);
                Plate1Start = new Point3d(p1x1, p1y1, 0.0);
                Plate1End = new Point3d(p1x2, p1y2, 0.0);
                Plate2Start = new Point3d(p2x1, p2y1, 0.0);
                Plate2End = new Point3d(p2x2, p2y2, 0.0);
                // Reached only if every token converted; a value that is not a number in invariant
                // format jumps to the catch instead.
                Correct = true;
            }
            catch
            {
                // Properties set from tokens before the failing one keep their new values, and
                // later ones keep what they held before the call.
                Correct = false;
            }
        }

        /// <summary>
        /// Shown in the grid but read-only, so the value changes only from code, and the setter
        /// then switches the four option properties on or off.
        /// </summary>
        [PropName("weldtype")]
        [Description("")]
        [PropCategory("weldass")]
        [Browsable(true)]
        [ReadOnly(true)]
        [TypeConverter(typeof(EnumTypesConverter))]
        [RefreshProperties(RefreshProperties.All)]
        public WeldAssemblyTypeEnum WeldType
        {
            get { return p_weldtyle; }
            set
            {
                p_weldtyle = value;

                // The descriptors and their BrowsableAttribute objects are looked up from the
                // type, not this instance, so the flags set below are not limited to this object.
                PropertyDescriptor leftSideProp = TypeDescriptor.GetProperties(GetType())["LeftSide"];
                PropertyDescriptor rightSideProp = TypeDescriptor.GetProperties(GetType())["RightSide"];
                PropertyDescriptor oppositeSideProp = TypeDescriptor.GetProperties(GetType())["OppositeSide"];
                PropertyDescriptor bevelProp = TypeDescriptor.GetProperties(GetType())["Bevel"];

                BrowsableAttribute leftSideBrowsable = (BrowsableAttribute)leftSideProp.Attributes[typeof(BrowsableAttribute)];
                BrowsableAttribute rightSideBrowsable = (BrowsableAttribute)rightSideProp.Attributes[typeof(BrowsableAttribute)];
                BrowsableAttribute oppositeSideBrowsable = (BrowsableAttribute)oppositeSideProp.Attributes[typeof(BrowsableAttribute)];
                BrowsableAttribute bevelBrowsable = (BrowsableAttribute)bevelProp.Attributes[typeof(BrowsableAttribute)];


                // The value is changed through reflection by taking the first non-public instance
                // field of BrowsableAttribute, which this code treats as its browsable flag.
                FieldInfo leftSideBrowsableField = leftSideBrowsable.GetType().GetFields(BindingFlags.Instance | BindingFlags.NonPublic)[0];
                FieldInfo rightSideBrowsableField = rightSideBrowsable.GetType().GetFields(BindingFlags.Instance | BindingFlags.NonPublic)[0];
                FieldInfo oppositeSideBrowsableField = oppositeSideBrowsable.GetType().GetFields(BindingFlags.Instance | BindingFlags.NonPublic)[0];
                FieldInfo bevelBrowsableField = bevelBrowsable.GetType().GetFields(BindingFlags.Instance | BindingFlags.NonPublic)[0];
                // LapBoltBolt shows LeftSide and RightSide, LapPlatePlate shows OppositeSide, and
                // TavrPlatePlate shows LeftSide, RightSide and Bevel. Every other type, including
                // ButtPlatePlate, LapBoltPlate and both angular types, hides all four.
                switch (p_weldtyle)
                {
                    case WeldAssemblyTypeEnum.LapBoltBolt:
                        {
                            leftSideBrowsableField.SetValue(leftSideBrowsable, true);//LeftSide
                            rightSideBrowsableField.SetValue(rightSideBrowsable, true); //RightSide
                            oppositeSideBrowsableField.SetValue(oppositeSideBrowsable, false); //OppositeSide
                            bevelBrowsableField.SetValue(bevelBrowsable, false); //Bevel
                        }
                        break;
                    case WeldAssemblyTypeEnum.LapPlatePlate:
                        {
                            leftSideBrowsableField.SetValue(leftSideBrowsable, false);//LeftSide
                            rightSideBrowsableField.SetValue(rightSideBrowsable, false); //RightSide
                            oppositeSideBrowsableField.SetValue(oppositeSideBrowsable, true); //OppositeSide
                            bevelBrowsableField.SetValue(bevelBrowsable, false); //Bevel
                        }
                        break;
                    case WeldAssemblyTypeEnum.TavrPlatePlate:
                        {
                            leftSideBrowsableField.SetValue(leftSideBrowsable, true);//LeftSide
                            rightSideBrowsableField.SetValue(rightSideBrowsable, true); //RightSide
                            oppositeSideBrowsableField.SetValue(oppositeSideBrowsable, false); //OppositeSide
                            bevelBrowsableField.SetValue(bevelBrowsable, true); //Bevel
                        }
                        break;
                    default:
                        {
                            leftSideBrowsableField.SetValue(leftSideBrowsable, false);//LeftSide
                            rightSideBrowsableField.SetValue(rightSideBrowsable, false); //RightSide
                            oppositeSideBrowsableField.SetValue(oppositeSideBrowsable, false); //OppositeSide
                            bevelBrowsableField.SetValue(bevelBrowsable, false); //Bevel
                        }
                        break;
                }
            }
        }

        /// <summary>
        /// Hidden by default, like RightSide, OppositeSide and Bevel; only the WeldType setter
        /// makes it visible.
        /// </summary>
        [PropName("left")]
        [Description("")]
        [PropCategory("weldass")]
        [Browsable(false)]
        [TypeConverter(typeof(BooleanTypeConverter))]
        public bool LeftSide { get; set; }

        [PropName("right")]
        [Description("")]
        [PropCategory("weldass")]
        [Browsable(false)]
        [TypeConverter(typeof(BooleanTypeConverter))]
        public bool RightSide { get; set; }

        [PropName("opposite")]
        [Description("")]
        [PropCategory("weldass")]
        [Browsable(false)]
        [TypeConverter(typeof(BooleanTypeConverter))]
        public bool OppositeSide { get; set; }

        /// <summary>
        /// Stays visible whatever WeldType is, unlike the four options the setter controls; saved
        /// under "wt".
        /// </summary>
        [PropName("pptype")]
        [Description("")]
        [PropCategory("weldass")]
        [Browsable(true)]
        public WeldAssemblyFormEnum WeldPPType { get; set; }

        [PropName("bevel")]
        [Description("")]
        [PropCategory("weldass")]
        [Browsable(false)]
        [TypeConverter(typeof(BooleanTypeConverter))]
        public bool Bevel { get; set; }

        /// <summary>
        /// ToXDataString reads Style.ID, so Style must be set before saving. init and the fallback
        /// in FromXDataString both set it.
        /// </summary>
        [Browsable(false)]
        public WeldAssemblyStyleClass Style { get; set; }
        /// <summary>
        /// The circle and plate geometry is kept out of the grid, and the points keep only X and Y
        /// after a save and reload.
        /// </summary>
        [Browsable(false)]
        public double Circle1Radius { get; set; }
        [Browsable(false)]
        public Point3d Circle1Center { get; set; }
        [Browsable(false)]
        public double Circle2Radius { get; set; }
        [Browsable(false)]
        public Point3d Circle2Center { get; set; }
        [Browsable(false)]
        public Point3d Plate1Start { get; set; }
        [Browsable(false)]
        public Point3d Plate1End { get; set; }
        [Browsable(false)]
        public Point3d Plate2Start { get; set; }
        [Browsable(false)]
        public Point3d Plate2End { get; set; }
        /// <summary>
        /// Saved under "cr" but never shown in the grid, since the WeldType setter does not switch
        /// it on.
        /// </summary>
        [Browsable(false)]
        public bool Crosseds { get; set; }
    }
}
