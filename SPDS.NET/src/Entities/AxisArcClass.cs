/*
 * Holds the settings of an arc-shaped axis annotation, seeds them from an AxisStyleClass, and
 * exposes the editable ones to a property grid through the attributes on each property. An
 * instance is built from the document's default axis style, copied from another instance, or
 * converted from a SeparateAxis, and each path sets Correct. ToXDataString writes the settings as
 * key-prefixed tokens joined by a delimiter, and FromXDataString reads such tokens back, choosing
 * the V2 or V1 parser by a leading "ver2" token. GetEntities passes the settings to AxisArcBuilder
 * to produce drawing entities for a polyline.
 */
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Geometry;
using Telrarex.Entities;
using SPDS.NET.Interfaces;
using SPDS.NET.Styles;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Globalization;
using System.Linq;
using System.Windows.Forms;

namespace SPDS.NET.Entities
{
    /// <summary>
    /// Properties marked Browsable(false) still take part in copying, serialization and drawing;
    /// they are only kept out of the property grid.
    /// </summary>
    internal class AxisArcClass : BaseEntityClass, IAnnotative
    {
        #region Props
        /// <summary>
        /// Text of marker 1, the only marker text shown in the grid from the start; init gives it
        /// the name "1".
        /// </summary>
        [PropName("text1")]
        [Description("")]
        [PropCategory("axisarc")]
        [TypeConverter(typeof(ExpandableObjectConverter))]
        [Browsable(true)]
        public MarkerName1Class Text1 { get; set; } = new MarkerName1Class();
        
        /// <summary>
        /// Text2 and Text3 stay hidden in the grid but are filled from a SeparateAxis or from XData
        /// and are written out like the other texts.
        /// </summary>
        [PropName("text2")]
        [Description("")]
        [PropCategory("axisarc")]
        [TypeConverter(typeof(ExpandableObjectConverter))]
        [Browsable(false)]
        public MarkerName2Class Text2 { get; set; } = new MarkerName2Class();
        
        [PropName("text3")]
        [Description("")]
        [PropCategory("axisarc")]
        [TypeConverter(typeof(ExpandableObjectConverter))]
        [Browsable(false)]
        public MarkerName3Class Text3 { get; set; } = new MarkerName3Class();
        
        /// <summary>
        /// Text0 starts hidden; the Marker0 setter shows or hides it together with Marker0Type and
        /// Marker0Side.
        /// </summary>
        [PropName("text0")]
        [Description("")]
        [PropCategory("axisarc")]
        [TypeConverter(typeof(ExpandableObjectConverter))]
        [Browsable(false)]
        public MarkerName0Class Text0 { get; set; } = new MarkerName0Class();

        [PropName("anno")]
        [Description("")]
        [PropCategory("axisarc")]
        [Browsable(true)]
        [TypeConverter(typeof(BooleanTypeConverter))]
        public bool Anno { get; set; }

        /// <summary>
        /// Taken from the style by init and ChangeStyle, and from OverallScale when converting a
        /// SeparateAxis.
        /// </summary>
        [PropName("uscale")]
        [Description("")]
        [PropCategory("axisarc")]
        [Browsable(true)]
        public double UserScale { get; set; }

        /// <summary>
        /// Backed by TextProps; reading returns TextProps.Name, so replacing TextProps also changes
        /// what this property shows.
        /// </summary>
        [PropName("textstyle")]
        [Description("")]
        [PropCategory("axisarc")]
        [Browsable(true)]
        [TypeConverter(typeof(TextStyleNameConverter))]
        public string TextStyle
        {
            get { return TextProps.Name; }
            set
            {
                // The name is stored even when no text style with that name is found; StyleHandle
                // is then left unchanged and is only replaced when GetTextStylesHandle returns
                // true.
                TextProps.Name = value;
                long tsHandle = -1;
                if (SupportClass.GetTextStylesHandle(TextProps.Name, ref tsHandle))
                    TextProps.StyleHandle = tsHandle;
            }
        }

        /// <summary>
        /// TextHeight reads and writes TextProps.Height directly, so a later ChangeStyle, which
        /// replaces TextProps, discards a height entered here.
        /// </summary>
        [PropName("textheight")]
        [Description("")]
        [PropCategory("axisarc")]
        [Browsable(true)]
        public double TextHeight
        {
            get { return TextProps.Height; }
            set { TextProps.Height = value; }
        }

        /// <summary>
        /// Backing field for Marker0, kept separately because the setter does more than store the
        /// value.
        /// </summary>
        private bool p_marker0 = false;
        [PropName("marker0")]
        [Description("")]
        [PropCategory("axisarc")]
        [TypeConverter(typeof(BooleanTypeConverter))]
        [RefreshProperties(RefreshProperties.All)]
        [Browsable(true)]
        public bool Marker0
        {
            get { return p_marker0; }
            set
            {
                p_marker0 = value;
                // Descriptors are looked up by property name strings; renaming Text0, Marker0Type
                // or Marker0Side without updating these strings makes the lookup return null and
                // the next lines throw. The descriptors are those of the type, obtained with
                // GetType(), not of this object.
                PropertyDescriptor propt0 = TypeDescriptor.GetProperties(GetType())["Text0"];
                PropertyDescriptor propt4 = TypeDescriptor.GetProperties(GetType())["Marker0Type"];
                PropertyDescriptor propt5 = TypeDescriptor.GetProperties(GetType())["Marker0Side"];
                BrowsableAttribute attr = (BrowsableAttribute)propt0.Attributes[typeof(BrowsableAttribute)];
                BrowsableAttribute attr4 = (BrowsableAttribute)propt4.Attributes[typeof(BrowsableAttribute)];
                BrowsableAttribute attr5 = (BrowsableAttribute)propt5.Attributes[typeof(BrowsableAttribute)];
                // BrowsableAttribute has no public setter, so its one private field (named
                // "browsable" on .NET Framework, a backing field on Mono) is overwritten through
                // reflection.
                System.Reflection.FieldInfo fld = attr.GetType().GetFields(System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance)[0];
                System.Reflection.FieldInfo fld4 = attr4.GetType().GetFields(System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance)[0];
                System.Reflection.FieldInfo fld5 = attr5.GetType().GetFields(System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance)[0];
                // All three flags follow p_marker0: turning Marker0 on shows Text0, Marker0Type
                // and Marker0Side, and turning it off hides them again.
                fld.SetValue(attr, p_marker0);
                fld4.SetValue(attr4, p_marker0);
                fld5.SetValue(attr5, p_marker0);
            }
        }
        /// <summary>
        /// Stored in XData as its integer value under the key "ms0".
        /// </summary>
        [PropName("marker0side")]
        [Description("")]
        [PropCategory("axisarc")]
        [TypeConverter(typeof(EnumTypesConverter))]
        [Browsable(true)]
        public OrientationSideEnum Marker0Side { get; set; }

        [PropName("type0")]
        [Description("")]
        [PropCategory("axisarc")]
        [TypeConverter(typeof(EnumTypesConverter))]
        [Browsable(false)]
        public MarkerTypeEnum Marker0Type
        {
            get
            {
                switch (Type0)
                {
                    case 0:
                        return MarkerTypeEnum.Type1;
                    default:
                        return MarkerTypeEnum.Type2;
                }
            }
            set
            {
                if (value == MarkerTypeEnum.Type1)
                    Type0 = 0;
                else
                    Type0 = 1;
            }
        }

        /// <summary>
        /// Same mapping as Marker0Type, applied to Type1; Marker2Type and Marker3Type below do the
        /// same for Type2 and Type3.
        /// </summary>
        [PropName("type1")]
        [Description("")]
        [PropCategory("axisarc")]
        [TypeConverter(typeof(EnumTypesConverter))]
        [Browsable(true)]
        public MarkerTypeEnum Marker1Type { get { switch (Type1) { case 0: return MarkerTypeEnum.Type1; default: return MarkerTypeEnum.Type2; } } set { if (value == MarkerTypeEnum.Type1) Type1 = 0; else Type1 = 1; } }
        
        [PropName("type2")]
        [Description("")]
        [PropCategory("axisarc")]
        [TypeConverter(typeof(EnumTypesConverter))]
        [Browsable(false)]
        public MarkerTypeEnum Marker2Type { get { switch (Type2) { case 0: return MarkerTypeEnum.Type1; default: return MarkerTypeEnum.Type2; } } set { if (value == MarkerTypeEnum.Type1) Type2 = 0; else Type2 = 1; } }
        
        [PropName("type3")]
        [Description("")]
        [PropCategory("axisarc")]
        [TypeConverter(typeof(EnumTypesConverter))]
        [Browsable(false)]
        public MarkerTypeEnum Marker3Type { get { switch (Type3) { case 0: return MarkerTypeEnum.Type1; default: return MarkerTypeEnum.Type2; } } set { if (value == MarkerTypeEnum.Type1) Type3 = 0; else Type3 = 1; } }

        /// <summary>
        /// Seeded from the style's BegOffset and EndOffset; serialized under "so" and "eo".
        /// </summary>
        [PropName("beginoffset")]
        [Description("")]
        [PropCategory("axisarc")]
        [Browsable(true)]
        public double BeginOffset { get; set; }

        [PropName("endoffset")]
        [Description("")]
        [PropCategory("axisarc")]
        [Browsable(true)]
        public double EndOffset { get; set; }

        /// <summary>
        /// Seeded from the style's BegIzlom and EndIzlom; serialized under "ib" and "ie".
        /// </summary>
        [PropName("begizlom")]
        [Description("")]
        [PropCategory("axisarc")]
        [Browsable(true)]
        public double BegIzlom { get; set; }

        [PropName("endizlom")]
        [Description("")]
        [PropCategory("axisarc")]
        [Browsable(true)]
        public double EndIzlom { get; set; }

        /// <summary>
        /// init sets this to false and ChangeStyle leaves it alone; serialized under "mb".
        /// </summary>
        [PropName("markerdblside")]
        [Description("")]
        [PropCategory("axisarc")]
        [Browsable(true)]
        [TypeConverter(typeof(BooleanTypeConverter))]
        public bool MarkersDblSide { get; set; }

        /// <summary>
        /// Comes from the style's Offset0, or in the SeparateAxis constructor from
        /// OrientationMarkerOffsetSecond, whose sign there also decides Marker0.
        /// </summary>
        [PropName("marker0offset")]
        [Description("")]
        [PropCategory("axisarc")]
        [Browsable(true)]
        public double Marker0Offset { get; set; }

        /// <summary>
        /// Held in radians: init converts the style's value with SupportClass.ToRadian, and
        /// ToXDataString and FromXDataStringV2 write and read this radian value without converting
        /// it again.
        /// </summary>
        [PropName("izlombegangle")]
        [Description("")]
        [PropCategory("axisarc")]
        [Browsable(true)]
        [TypeConverter(typeof(AngleTypeConverter))]
        public double IzlomBegAngle { get; set; }

        [PropName("izlomendangle")]
        [Description("")]
        [PropCategory("axisarc")]
        [Browsable(true)]
        [TypeConverter(typeof(AngleTypeConverter))]
        public double IzlomEndAngle { get; set; }

        /// <summary>
        /// Must be non-null before Radius or ArrowSize are read without an own value, and before
        /// ToXDataString, which reads Style.ID. The XData readers replace it when they meet an "si"
        /// token.
        /// </summary>
        [Browsable(false)]
        public AxisStyleClass Style { get; set; }

        /// <summary>
        /// Raw marker-type codes; the MarkerNType properties map them to MarkerTypeEnum. These
        /// integers, not the enums, are serialized under "t0" to "t3".
        /// </summary>
        [Browsable(false)]
        public int Type0 { get; set; }

        [Browsable(false)]
        public int Type1 { get; set; }

        [Browsable(false)]
        public int Type2 { get; set; }

        [Browsable(false)]
        public int Type3 { get; set; }

        /// <summary>
        /// Which of markers 1 to 3 are drawn; init turns on only Marker1.
        /// </summary>
        [Browsable(false)]
        public bool Marker1 { get; set; }
        
        [Browsable(false)]
        public bool Marker2 { get; set; }
        
        [Browsable(false)]
        public bool Marker3 { get; set; }

        /// <summary>
        /// StartPoint, EndPoint and Bulge are set by the SeparateAxis constructor and are not among
        /// the tokens ToXDataString writes.
        /// </summary>
        [Browsable(false)]
        public Point3d StartPoint { get; set; }

        [Browsable(false)]
        public Point3d EndPoint { get; set; }

        [Browsable(false)]
        public double Bulge { get; set; }

        /// <summary>
        /// Replaced by a new object in init, ChangeStyle, the copy constructor and the SeparateAxis
        /// constructor, so a reference kept to an earlier TextProps no longer reflects this entity.
        /// </summary>
        [Browsable(false)]
        public TextPropClass TextProps { get; set; } = new TextPropClass();

        /// <summary>
        /// NaN marks "no own value", and the getter then falls back to Style.Radius; assigning NaN
        /// restores the fallback. Example: with _radius NaN and Style.Radius 4, Radius reads 4;
        /// after Radius = 6 it reads 6 whatever the style holds.
        /// </summary>
        private double _radius = Double.NaN;
        [Browsable(false)]
        public double Radius
        {
            get { return double.IsNaN(_radius) ? Style.Radius : _radius; }
            set { _radius = value; }
        }
        
        /// <summary>
        /// Same fallback as Radius: NaN means ArrowSize is read from Style.ArrowSize.
        /// </summary>
        private double _arrowSize = Double.NaN;
        [Browsable(false)]
        public double ArrowSize
        {
            get { return double.IsNaN(_arrowSize) ? Style.ArrowSize : _arrowSize; }
            set { _arrowSize = value; }
        }

        #endregion

        /// <summary>
        /// Text of one marker as prefix, name and suffix. The four MarkerName classes have the same
        /// shape and differ in the PropName on Name, "name0" to "name3".
        /// </summary>
        internal class MarkerName0Class : IMarkerName
        {
            public MarkerName0Class()
            {
            }

            public MarkerName0Class(string prefix, string name, string suffix)
            {
                this.Prefix = prefix;
                this.Name = name;
                this.Suffix = suffix;
            }

            /// <summary>
            /// Copies the three strings; the copy can then be edited without changing the source.
            /// </summary>
            public MarkerName0Class(MarkerName0Class copy)
            {
                this.Prefix = copy.Prefix;
                this.Name = copy.Name;
                this.Suffix = copy.Suffix;
            }

            public string Prefix { get; set; }
            [PropName("name0")]
            [Description("")]
            public string Name { get; set; }
            public string Suffix { get; set; }
            [Browsable(false)]
            public bool IsEmpty { get { return string.IsNullOrEmpty(Prefix) && string.IsNullOrEmpty(Name) && string.IsNullOrEmpty(Suffix); } }
            [Browsable(false)]
            public override string ToString()
            {
                // Null parts concatenate as empty strings: Prefix null, Name "2" and Suffix "a"
                // give "2a".
                return Prefix + Name + Suffix;
            }

        }
        /// <summary>
        /// Text of marker 1, shaped like MarkerName0Class; init starts it with the name "1".
        /// </summary>
        internal class MarkerName1Class : IMarkerName
        {
            public MarkerName1Class()
            {
            }

            public MarkerName1Class(MarkerName1Class copy)
            {
                this.Prefix = copy.Prefix;
                this.Name = copy.Name;
                this.Suffix = copy.Suffix;
            }

            public MarkerName1Class(string prefix, string name, string suffix)
            {
                this.Prefix = prefix;
                this.Name = name;
                this.Suffix = suffix;
            }
            public string Prefix { get; set; }
            [PropName("name1")]
            [Description("")]
            public string Name { get; set; }
            public string Suffix { get; set; }
            [Browsable(false)]
            public bool IsEmpty { get { return string.IsNullOrEmpty(Prefix) && string.IsNullOrEmpty(Name) && string.IsNullOrEmpty(Suffix); } }
            [Browsable(false)]
            public override string ToString()
            {
                return Prefix + Name + Suffix;
            }
        }
        /// <summary>
        /// Text of marker 2, shaped like MarkerName0Class.
        /// </summary>
        internal class MarkerName2Class : IMarkerName
        {
            public MarkerName2Class()
            {
            }

            public MarkerName2Class(MarkerName2Class copy)
            {
                this.Prefix = copy.Prefix;
                this.Name = copy.Name;
                this.Suffix = copy.Suffix;
            }

            public MarkerName2Class(string _prefix, string _name, string _suffix)
            {
                this.Prefix = _prefix;
                this.Name = _name;
                this.Suffix = _suffix;
            }
            public string Prefix { get; set; }
            [PropName("name2")]
            [Description("")]
            public string Name { get; set; }
            public string Suffix { get; set; }
            [Browsable(false)]
            public bool IsEmpty { get { return string.IsNullOrEmpty(Prefix) && string.IsNullOrEmpty(Name) && string.IsNullOrEmpty(Suffix); } }
            [Browsable(false)]
            public override string ToString()
            {
                return Prefix + Name + Suffix;
            }
        }
        /// <summary>
        /// Text of marker 3, shaped like MarkerName0Class.
        /// </summary>
        internal class MarkerName3Class : IMarkerName
        {
            public MarkerName3Class()
            {
            }

            public MarkerName3Class(MarkerName3Class copy)
            {
                this.Prefix = copy.Prefix;
                this.Name = copy.Name;
                this.Suffix = copy.Suffix;
            }

            public MarkerName3Class(string prefix, string name, string suffix)
            {
                this.Prefix = prefix;
                this.Name = name;
                this.Suffix = suffix;
            }
            public string Prefix { get; set; }
            [PropName("name3")]
            [Description("")]
            public string Name { get; set; }
            public string Suffix { get; set; }
            [Browsable(false)]
            public bool IsEmpty { get { return string.IsNullOrEmpty(Prefix) && string.IsNullOrEmpty(Name) && string.IsNullOrEmpty(Suffix); } }
            [Browsable(false)]
            public override string ToString()
            {
                return Prefix + Name + Suffix;
            }
        }
        /// <summary>
        /// init fills every setting from the default style, and Correct is set once init has
        /// returned, since nothing here is parsed.
        /// </summary>
        public AxisArcClass()
        {
            init();
            this.Correct = true;
        }

        /// <summary>
        /// base(copy) runs first. Text objects and TextProps are rebuilt so that editing the copy's
        /// texts leaves the source alone, while Style is the same object as the source's. _radius
        /// and _arrowSize are not copied, so the copy's Radius and ArrowSize fall back to that
        /// shared Style. Marker0 is assigned through its property, which reapplies the visibility
        /// switch.
        /// </summary>
        public AxisArcClass(AxisArcClass copy) : base(copy)
        {
            this.Style = copy.Style;
            this.BeginOffset = copy.BeginOffset;
            this.EndOffset = copy.EndOffset;
            this.Marker0Offset = copy.Marker0Offset;
            this.BegIzlom = copy.BegIzlom;
            this.EndIzlom = copy.EndIzlom;
            this.IzlomBegAngle = copy.IzlomBegAngle;
            this.IzlomEndAngle = copy.IzlomEndAngle;
            TextProps = new TextPropClass(copy.TextProps);
            this.Text0 = new MarkerName0Class(copy.Text0);
            this.Text1 = new MarkerName1Class(copy.Text1);
            this.Text2 = new MarkerName2Class(copy.Text2);
            this.Text3 = new MarkerName3Class(copy.Text3);
            this.Marker0 = copy.Marker0;
            this.Marker1 = copy.Marker1;
            this.Marker2 = copy.Marker2;
            this.Marker3 = copy.Marker3;
            this.MarkersDblSide = copy.MarkersDblSide;
            this.Type0 = copy.Type0;
            this.Type1 = copy.Type1;
            this.Type2 = copy.Type2;
            this.Type3 = copy.Type3;
            this.Marker0Side = copy.Marker0Side;
            this.Anno = copy.Anno;
            this.UserScale = copy.UserScale;
        }

        /// <summary>
        /// Starts from the defaults of init, then switches to the document axis style whose Name
        /// equals the source's StyleName, keeping the default style when none matches. Any
        /// exception leaves whatever was set so far and makes Correct false, so callers must check
        /// Correct.
        /// </summary>
        public AxisArcClass(SeparateAxis _s)
        {
            try
            {
                init();
                List<AxisStyleClass> ass = MainClass.GetStylesByDoc(null).GetAxisStyles();
                // Name.Equals is an exact, case-sensitive comparison, and the first matching style
                // wins.
                AxisStyleClass ns = ass.FirstOrDefault(s => s.Name.Equals(_s.StyleName));
                if (ns != null)
                    this.ChangeStyle(ns);

                // Counts other than 1 to 3 leave the three flags as init set them: Marker1 on,
                // Marker2 and Marker3 off.
                switch (_s.NumberOfMarkers)
                {
                    case 1:
                        this.Marker1 = true;
                        this.Marker2 = false;
                        this.Marker3 = false;
                        break;
                    case 2:
                        this.Marker1 = true;
                        this.Marker2 = true;
                        this.Marker3 = false;
                        break;
                    case 3:
                        this.Marker1 = true;
                        this.Marker2 = true;
                        this.Marker3 = true;
                        break;
                }
                // Marker0 is turned on only for a strictly positive offset; zero or a negative
                // offset keeps it off. Assigning through the property also runs the visibility
                // switch.
                this.Marker0 = _s.OrientationMarkerOffsetSecond > 0;
                this.Text0 = new MarkerName0Class(_s.OrientationMarkerPrefixSecond, _s.OrientationMarkerNameSecond, _s.OrientationMarkerSuffixSecond);
                this.Text1 = new MarkerName1Class(_s.AxisPrefix1, _s.AxisName1, _s.AxisSuffix1);
                this.Text2 = new MarkerName2Class(_s.AxisPrefix2, _s.AxisName2, _s.AxisSuffix2);
                this.Text3 = new MarkerName3Class(_s.AxisPrefix3, _s.AxisName3, _s.AxisSuffix3);
                // Replaces the TextProps that init or ChangeStyle built with one created from the
                // source's text style name alone.
                this.TextProps = new TextPropClass(_s.TextStyleName);
                // The decoration codes are stored raw; Marker0Type and its siblings read 0 as
                // Type1 and any other code as Type2.
                this.Type0 = _s.MarkerDecorationOrientation2;
                this.Type1 = _s.MarkerDecoration1;
                this.Type2 = _s.MarkerDecoration2;
                this.Type3 = _s.MarkerDecoration3;
                this.Marker0Offset = _s.OrientationMarkerOffsetSecond;
                this.StartPoint = _s.FirstPoint;
                this.EndPoint = _s.SecondPoint;
                this.Bulge = _s.Bulge;
                // Overrides the style scale that init or ChangeStyle set earlier.
                this.UserScale = _s.OverallScale;
                this.Correct = true;
            }
            catch
            {
                this.Correct = false;
            }
        }

        /// <summary>
        /// Resets every setting to the document's default axis style plus fixed marker defaults:
        /// one marker named "1", all type codes 0, the orientation marker off on side Rigth. The
        /// cast uses as, so if the default style is not an AxisStyleClass, Style becomes null and
        /// the next line throws NullReferenceException.
        /// </summary>
        private void init()
        {
            this.EntityType = EntityTypeEnum.AxisArc;
            this.Style = MainClass.GetStylesByDoc(null).GetDefaultStyle(this.EntityType) as AxisStyleClass;
            this.BeginOffset = this.Style.BegOffset;
            this.EndOffset = this.Style.EndOffset;
            this.Marker0Offset = this.Style.Offset0;
            this.BegIzlom = this.Style.BegIzlom;
            this.EndIzlom = this.Style.EndIzlom;
            // The style's angles are converted to radians here, and the two properties hold
            // radians from this point on.
            this.IzlomBegAngle = SupportClass.ToRadian(this.Style.IzlomBegAngle);
            this.IzlomEndAngle = SupportClass.ToRadian(this.Style.IzlomEndAngle);
            // Text rotation starts at 0; only ChangeStyle carries an existing rotation over.
            this.TextProps = new TextPropClass(this.Style.TextHeight, 0, this.Style.TextStyle);
            this.Text0 = new MarkerName0Class("", "", "");
            this.Text1 = new MarkerName1Class("", "1", "");
            this.Text2 = new MarkerName2Class("", "", "");
            this.Text3 = new MarkerName3Class("", "", "");
            // Assigning false through the property also hides Text0, Marker0Type and Marker0Side
            // in the grid.
            this.Marker0 = false;
            this.Marker1 = true;
            this.Marker2 = false;
            this.Marker3 = false;
            this.MarkersDblSide = false;
            this.Type0 = 0;
            this.Type1 = 0;
            this.Type2 = 0;
            this.Type3 = 0;
            this.Marker0Side = OrientationSideEnum.Rigth;
            this.Anno = this.Style.Anno;
            this.UserScale = this.Style.UserScale;
        }

        /// <summary>
        /// Copies the style's offsets, text height, text style, Anno and UserScale; marker texts,
        /// flags, type codes, Marker0Side and the two angle properties keep their current values.
        /// Radius and ArrowSize follow the new style only while they have no own value.
        /// </summary>
        public void ChangeStyle(AxisStyleClass style)
        {
            this.Style = style;
            this.BeginOffset = style.BegOffset;
            this.EndOffset = style.EndOffset;
            this.Marker0Offset = style.Offset0;
            this.BegIzlom = style.BegIzlom;
            this.EndIzlom = style.EndIzlom;
            // A new TextProps takes height and text style from the style but keeps the current
            // rotation, so this line needs TextProps to be non-null beforehand.
            this.TextProps = new TextPropClass(style.TextHeight, this.TextProps.Rotation, style.TextStyle);
            this.Anno = style.Anno;
            this.UserScale = style.UserScale;
        }

        /// <summary>
        /// Each token is a fixed key followed by its value, with numbers and booleans formatted in
        /// invariant culture so that text written under one locale parses under another. Keys have
        /// 2 or 3 characters, and no 3-character key begins with a 2-character key, which
        /// FromXDataStringV2 relies on. Example: Text1 with an empty prefix and name "1" writes
        /// "tp1" and "tn11".
        /// </summary>
        public override string ToXDataString(string delim = null)
        {
            // Null selects "|" as the separator; code that splits the result for FromXDataString
            // must use the same separator.
            if (delim == null) delim = "|";
            // The first token "ver2" is what makes FromXDataString choose the V2 parser. Radius
            // and ArrowSize are written through their getters, so with no own value the style's
            // figure is written instead of NaN.
            string[] st = { "ver2", "xd" + ((int)XDataTypeEnum.AxisArc).ToString(CultureInfo.InvariantCulture),
                                            "si" + this.Style.ID.ToString(CultureInfo.InvariantCulture),
                                            "r0" + this.Radius.ToString(CultureInfo.InvariantCulture),
                                            "as" + this.ArrowSize.ToString(CultureInfo.InvariantCulture),
                                            "tp0" + this.Text0.Prefix ,
                                            "tp1" + this.Text1.Prefix ,
                                            "tp2" + this.Text2.Prefix ,
                                            "tp3" + this.Text3.Prefix ,
                                            "tn0" + this.Text0.Name ,
                                            "tn1" + this.Text1.Name ,
                                            "tn2" + this.Text2.Name ,
                                            "tn3" + this.Text3.Name ,
                                            "ts0" + this.Text0.Suffix ,
                                            "ts1" + this.Text1.Suffix ,
                                            "ts2" + this.Text2.Suffix ,
                                            "ts3" + this.Text3.Suffix ,
                                            "tph" + this.TextProps.Height.ToString(CultureInfo.InvariantCulture),
                                            "tps" + this.TextProps.StyleHandle.ToString(CultureInfo.InvariantCulture),
                                            "tpr" + this.TextProps.Rotation.ToString(CultureInfo.InvariantCulture),
                                            "m0" + this.Marker0.ToString(CultureInfo.InvariantCulture),
                                            "m1" + this.Marker1.ToString(CultureInfo.InvariantCulture),
                                            "m2" + this.Marker2.ToString(CultureInfo.InvariantCulture),
                                            "m3" + this.Marker3.ToString(CultureInfo.InvariantCulture),
                                            "mb" + this.MarkersDblSide.ToString(CultureInfo.InvariantCulture),
                                            "ms0" + ((int)this.Marker0Side).ToString(CultureInfo.InvariantCulture),
                                            "t0" + this.Type0.ToString(CultureInfo.InvariantCulture),
                                            "t1" + this.Type1.ToString(CultureInfo.InvariantCulture),
                                            "t2" + this.Type2.ToString(CultureInfo.InvariantCulture),
                                            "t3" + this.Type3.ToString(CultureInfo.InvariantCulture),
                                            "so" + this.BeginOffset.ToString(CultureInfo.InvariantCulture),
                                            "eo" + this.EndOffset.ToString(CultureInfo.InvariantCulture),
                                            "o0" + this.Marker0Offset.ToString(CultureInfo.InvariantCulture),
                                            "ib" + this.BegIzlom.ToString(CultureInfo.InvariantCulture),
                                            "ie" + this.EndIzlom.ToString(CultureInfo.InvariantCulture),
                                            "mab" + this.IzlomBegAngle.ToString(CultureInfo.InvariantCulture),
                                            "mae" + this.IzlomEndAngle.ToString(CultureInfo.InvariantCulture),
                                            "an" + this.Anno.ToString(CultureInfo.InvariantCulture),
                                            "us" + this.UserScale.ToString(CultureInfo.InvariantCulture)};
            return String.Join(delim, st);
        }

        public void GetEntities(Polyline pline, out List<Entity> ents)
        {
            // The builder receives this entity together with the database's conversion factor, and
            // ents receives the list it returns.
            ents = new AxisArcBuilder(this, Helpers.DatabaseHelper.GetConversionFactor()).GetEntities(pline);
        }

        /// <summary>
        /// Null or empty input returns at once and leaves Correct unchanged. A first token of
        /// "ver2" selects V2, anything else V1. A bad value, such as "t1x" making Convert.ToInt32
        /// throw FormatException, stops reading, keeps the values applied before that token and
        /// sets Correct false.
        /// </summary>
        public override void FromXDataString(string[] data)
        {
            if (data == null || data.Length == 0) return;
            try
            {
                if (data[0] == "ver2")
                    FromXDataStringV2(data);
                else
                    FromXDataStringV1(data);

                this.Correct = true;
            }
            catch (Exception)
            {
                this.Correct = false;
            }
                
        }

        /// <summary>
        /// Scans every token, the first one included, and tests each against 2-character and
        /// 3-character keys in a series of switches. A token matching no key is ignored, and the
        /// property it would set keeps the value already on the object.
        /// </summary>
        public void FromXDataStringV1(string[] data)
        {
            this.EntityType = EntityTypeEnum.AxisArc;
            int sublen;
            foreach (string sd in data)
            {
                // Length above 2 guarantees the three characters that Substring(0, 3) below needs.
                if (sd.Length > 2)
                {
                    sublen = 2;
                    string prefix = sd.Substring(0, sublen);
                    switch (prefix)
                    {
                        case "si":
                            // The style ID is parsed as Int64; an unknown ID yields a fresh
                            // AxisStyleClass, so later reads of Style do not meet null.
                            long sID = Convert.ToInt64(sd.Substring(sublen, sd.Length - sublen), CultureInfo.InvariantCulture);
                            this.Style = MainClass.GetStylesByDoc(null).GetStyle(EntityTypeEnum.AxisArc, sID) as AxisStyleClass;
                            if (this.Style == null) this.Style = new AxisStyleClass();
                            break;
                        default:
                            break;
                    }
                    
                    sublen = 2;
                    sublen = 3;
                    string prefix3 = sd.Substring(0, sublen);
                    switch (prefix3)
                    {
                        case "tp0":
                            this.Text0.Prefix = sd.Substring(sublen, sd.Length - sublen); break;
                        case "tp1":
                            this.Text1.Prefix = sd.Substring(sublen, sd.Length - sublen); break;
                        case "tp2":
                            this.Text2.Prefix = sd.Substring(sublen, sd.Length - sublen); break;
                        case "tp3":
                            this.Text3.Prefix = sd.Substring(sublen, sd.Length - sublen); break;
                        default:
                            break;
                    }

                    sublen = 3;
                    switch (prefix3)
                    {
                        case "tn0":
                            this.Text0.Name = sd.Substring(sublen, sd.Length - sublen); break;
                        case "tn1":
                            this.Text1.Name = sd.Substring(sublen, sd.Length - sublen); break;
                        case "tn2":
                            this.Text2.Name = sd.Substring(sublen, sd.Length - sublen); break;
                        case "tn3":
                            this.Text3.Name = sd.Substring(sublen, sd.Length - sublen); break;
                        default:
                            break;
                    }

                    sublen = 3;
                    switch (prefix3)
                    {
                        case "ts0":
                            this.Text0.Suffix = sd.Substring(sublen, sd.Length - sublen); break;
                        case "ts1":
                            this.Text1.Suffix = sd.Substring(sublen, sd.Length - sublen); break;
                        case "ts2":
                            this.Text2.Suffix = sd.Substring(sublen, sd.Length - sublen); break;
                        case "ts3":
                            this.Text3.Suffix = sd.Substring(sublen, sd.Length - sublen); break;
                        default:
                            break;
                    }

                    sublen = 3;
                    switch (prefix3)
                    {
                        case "tph":
                            this.TextProps.Height = Convert.ToDouble(sd.Substring(sublen, sd.Length - sublen), CultureInfo.InvariantCulture); break;
                        case "tps":
                            // The handle must be stored before the name lookup, because
                            // GetTextStyleNameFromHandle reads it from TextProps.
                            this.TextProps.StyleHandle = Convert.ToInt64(sd.Substring(sublen, sd.Length - sublen), CultureInfo.InvariantCulture);
                            this.TextProps.Name = SupportClass.GetTextStyleNameFromHandle(this.TextProps);
                            break;
                        case "tpr":
                            this.TextProps.Rotation = Convert.ToDouble(sd.Substring(sublen, sd.Length - sublen), CultureInfo.InvariantCulture); break;
                        default:
                            break;
                    }

                    sublen = 2;
                    switch (prefix)
                    {
                        case "m0":
                            // Convert.ToBoolean accepts "True" and "False" as ToXDataString writes
                            // them; any other text throws and ends the parse.
                            this.Marker0 = Convert.ToBoolean(sd.Substring(sublen, sd.Length - sublen), CultureInfo.InvariantCulture); break;
                        case "m1":
                            this.Marker1 = Convert.ToBoolean(sd.Substring(sublen, sd.Length - sublen), CultureInfo.InvariantCulture); break;
                        case "m2":
                            this.Marker2 = Convert.ToBoolean(sd.Substring(sublen, sd.Length - sublen), CultureInfo.InvariantCulture); break;
                        case "m3":
                            this.Marker3 = Convert.ToBoolean(sd.Substring(sublen, sd.Length - sublen), CultureInfo.InvariantCulture); break;
                        default:
                            break;
                    }

                    sublen = 3;
                    switch (prefix3)
                    {
                        case "ms0":
                            // The integer is cast without a range check, so an out-of-range number
                            // becomes an undefined enum value rather than an error.
                            this.Marker0Side = (OrientationSideEnum)Convert.ToInt32(sd.Substring(sublen, sd.Length - sublen), CultureInfo.InvariantCulture); break;
                        default:
                            break;
                    }

                    sublen = 2;
                    switch (prefix)
                    {
                        case "t0":
                            // Codes are stored raw; the MarkerNType properties interpret them.
                            this.Type0 = Convert.ToInt32(sd.Substring(sublen, sd.Length - sublen), CultureInfo.InvariantCulture); break;
                        case "t1":
                            this.Type1 = Convert.ToInt32(sd.Substring(sublen, sd.Length - sublen), CultureInfo.InvariantCulture); break;
                        case "t2":
                            this.Type2 = Convert.ToInt32(sd.Substring(sublen, sd.Length - sublen), CultureInfo.InvariantCulture); break;
                        case "t3":
                            this.Type3 = Convert.ToInt32(sd.Substring(sublen, sd.Length - sublen), CultureInfo.InvariantCulture); break;
                        default:
                            break;
                    }

                    sublen = 2;
                    switch (prefix)
                    {
                        case "so":
                            this.BeginOffset = Convert.ToDouble(sd.Substring(sublen, sd.Length - sublen), CultureInfo.InvariantCulture); break;
                        case "eo":
                            this.EndOffset = Convert.ToDouble(sd.Substring(sublen, sd.Length - sublen), CultureInfo.InvariantCulture); break;
                        case "o0":
                            this.Marker0Offset = Convert.ToDouble(sd.Substring(sublen, sd.Length - sublen), CultureInfo.InvariantCulture); break;
                        default:
                            break;
                    }
                    sublen = 2;
                    switch (prefix)
                    {
                        case "an":
                            this.Anno = Convert.ToBoolean(sd.Substring(sublen, sd.Length - sublen), CultureInfo.InvariantCulture); break;
                        case "us":
                            this.UserScale = Convert.ToDouble(sd.Substring(sublen, sd.Length - sublen), CultureInfo.InvariantCulture); break;
                        default:
                            break;
                    }
                }//endif
            }//next
        }

        /// <summary>
        /// Starts at index 1 to skip "ver2". Each token is matched first against the 2-character
        /// keys, then against the 3-character keys, and continue moves to the next token once a key
        /// has been handled. Tokens matching neither, such as "r0" and "as", are skipped.
        /// </summary>
        public void FromXDataStringV2(string[] data)
        {
            this.EntityType = EntityTypeEnum.AxisArc;

            int sublen;
            string sd;

            for (int i = 1; i < data.Length; i++)
            {
                sd = data[i];
                // Text keys have three characters, so an empty text still arrives as a token like
                // "tp0" and passes this check with an empty value.
                if (sd.Length < 3)
                    continue;

                sublen = 2;
                string prefix2 = sd.Substring(0, sublen);
                switch (prefix2)
                {
                    // This token carries the entity type code, which is not read back; EntityType
                    // is fixed above instead.
                    case "xd": continue;
                    case "si":
                        long sID = Convert.ToInt64(sd.Substring(sublen, sd.Length - sublen), CultureInfo.InvariantCulture);
                        this.Style = MainClass.GetStylesByDoc(null).GetStyle(EntityTypeEnum.AxisArc, sID) as AxisStyleClass;
                        if (this.Style == null) this.Style = new AxisStyleClass();
                        continue;
                    // Assigning through the Marker0 property also shows or hides the orientation
                    // marker's properties in the grid.
                    case "m0":
                        this.Marker0 = Convert.ToBoolean(sd.Substring(sublen, sd.Length - sublen), CultureInfo.InvariantCulture); continue;
                    case "m1":
                        this.Marker1 = Convert.ToBoolean(sd.Substring(sublen, sd.Length - sublen), CultureInfo.InvariantCulture); continue;
                    case "m2":
                        this.Marker2 = Convert.ToBoolean(sd.Substring(sublen, sd.Length - sublen), CultureInfo.InvariantCulture); continue;
                    case "m3":
                        this.Marker3 = Convert.ToBoolean(sd.Substring(sublen, sd.Length - sublen), CultureInfo.InvariantCulture); continue;
                    case "mb":
                        this.MarkersDblSide = Convert.ToBoolean(sd.Substring(sublen, sd.Length - sublen), CultureInfo.InvariantCulture); continue;
                    case "t0":
                        this.Type0 = Convert.ToInt32(sd.Substring(sublen, sd.Length - sublen), CultureInfo.InvariantCulture); continue;
                    case "t1":
                        this.Type1 = Convert.ToInt32(sd.Substring(sublen, sd.Length - sublen), CultureInfo.InvariantCulture); continue;
                    case "t2":
                        this.Type2 = Convert.ToInt32(sd.Substring(sublen, sd.Length - sublen), CultureInfo.InvariantCulture); continue;
                    case "t3":
                        this.Type3 = Convert.ToInt32(sd.Substring(sublen, sd.Length - sublen), CultureInfo.InvariantCulture); continue;
                    case "so":
                        this.BeginOffset = Convert.ToDouble(sd.Substring(sublen, sd.Length - sublen), CultureInfo.InvariantCulture); continue;
                    case "eo":
                        this.EndOffset = Convert.ToDouble(sd.Substring(sublen, sd.Length - sublen), CultureInfo.InvariantCulture); continue;
                    case "o0":
                        this.Marker0Offset = Convert.ToDouble(sd.Substring(sublen, sd.Length - sublen), CultureInfo.InvariantCulture); continue;
                    case "ib":
                        this.BegIzlom = Convert.ToDouble(sd.Substring(sublen, sd.Length - sublen), CultureInfo.InvariantCulture); continue;
                    case "ie":
                        this.EndIzlom = Convert.ToDouble(sd.Substring(sublen, sd.Length - sublen), CultureInfo.InvariantCulture); continue;
                    case "an":
                        this.Anno = Convert.ToBoolean(sd.Substring(sublen, sd.Length - sublen), CultureInfo.InvariantCulture); continue;
                    case "us":
                        this.UserScale = Convert.ToDouble(sd.Substring(sublen, sd.Length - sublen), CultureInfo.InvariantCulture); continue;
                    default:
                        // Only tokens whose first two characters are no 2-character key reach the
                        // 3-character switch below.
                        break;
                }

                sublen = 3;
                // Example: "ms01" has prefix2 "ms", which matches nothing above, so here prefix3
                // "ms0" sets Marker0Side to (OrientationSideEnum)1.
                string prefix3 = sd.Substring(0, sublen);
                switch (prefix3)
                {
                    case "tp0":
                        this.Text0.Prefix = sd.Substring(sublen, sd.Length - sublen); continue;
                    case "tp1":
                        this.Text1.Prefix = sd.Substring(sublen, sd.Length - sublen); continue;
                    case "tp2":
                        this.Text2.Prefix = sd.Substring(sublen, sd.Length - sublen); continue;
                    case "tp3":
                        this.Text3.Prefix = sd.Substring(sublen, sd.Length - sublen); continue;
                    case "tn0":
                        this.Text0.Name = sd.Substring(sublen, sd.Length - sublen); continue;
                    case "tn1":
                        this.Text1.Name = sd.Substring(sublen, sd.Length - sublen); continue;
                    case "tn2":
                        this.Text2.Name = sd.Substring(sublen, sd.Length - sublen); continue;
                    case "tn3":
                        this.Text3.Name = sd.Substring(sublen, sd.Length - sublen); continue;
                    case "ts0":
                        this.Text0.Suffix = sd.Substring(sublen, sd.Length - sublen); continue;
                    case "ts1":
                        this.Text1.Suffix = sd.Substring(sublen, sd.Length - sublen); continue;
                    case "ts2":
                        this.Text2.Suffix = sd.Substring(sublen, sd.Length - sublen); continue;
                    case "ts3":
                        this.Text3.Suffix = sd.Substring(sublen, sd.Length - sublen); continue;
                    case "tph":
                        this.TextProps.Height = Convert.ToDouble(sd.Substring(sublen, sd.Length - sublen), CultureInfo.InvariantCulture); continue;
                    case "tps":
                        // As in V1, the handle is stored first because the name is looked up from
                        // TextProps.
                        this.TextProps.StyleHandle = Convert.ToInt64(sd.Substring(sublen, sd.Length - sublen), CultureInfo.InvariantCulture);
                        this.TextProps.Name = SupportClass.GetTextStyleNameFromHandle(this.TextProps);
                        continue;
                    case "tpr":
                        this.TextProps.Rotation = Convert.ToDouble(sd.Substring(sublen, sd.Length - sublen), CultureInfo.InvariantCulture); continue;
                    case "ms0":
                        this.Marker0Side = (OrientationSideEnum)Convert.ToInt32(sd.Substring(sublen, sd.Length - sublen), CultureInfo.InvariantCulture); continue;
                    // The value is taken as radians, unchanged, matching what ToXDataString wrote
                    // from the property.
                    case "mab":
                        this.IzlomBegAngle = Convert.ToDouble(sd.Substring(sublen, sd.Length - sublen), CultureInfo.InvariantCulture); continue;
                    case "mae":
                        this.IzlomEndAngle = Convert.ToDouble(sd.Substring(sublen, sd.Length - sublen), CultureInfo.InvariantCulture); continue;
                    default:
                        break;
                }
                
            }//next
        }

    }
}
