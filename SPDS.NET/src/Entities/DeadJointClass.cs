/*
 * Holds the settings of a weld-joint annotation, fills them from a document style or an older
 * joint object, and saves and restores them as a '|'-separated XData string. A new object takes
 * its defaults from the document's default dead-joint style through init. ChangeStyle later
 * overwrites most settings from a chosen style, and the constructor for the older object applies
 * that object's values on top. ToXDataString writes every setting as a short key plus value, and
 * FromXDataString reads the same keys back and sets Correct to report whether parsing succeeded.
 * GetEntities passes the current settings to DeadJointBuilder to produce drawing entities along a
 * polyline.
 */
using Telrarex.Entities;
using Autodesk.AutoCAD.DatabaseServices;
using SPDS.NET.Interfaces;
using SPDS.NET.Styles;
using System;
using System.Reflection;
using System.ComponentModel;
using System.Linq;
using System.Globalization;
using System.Text;

namespace SPDS.NET.Entities
{
    /// <summary>
    /// Keeps the annotation's settings as properties for the property grid. PropName and
    /// PropCategory group them under "deadjoint". Browsable(false) keeps the style reference, the
    /// raw text props and the roughness fields out of the grid.
    /// </summary>
    public class DeadJointClass : BaseEntityClass, IAnnotative
    {
        /// <summary>
        /// Defaults come from the document's default dead-joint style. The object is marked correct
        /// at once because nothing is parsed.
        /// </summary>
        public DeadJointClass() 
        {
            init();
            Correct = true;
        }

        /// <summary>
        /// Конструктор копирования
        /// </summary>
        public DeadJointClass(DeadJointClass copy)
            : base(copy)
        {
            // Style is shared by reference with the source. Both text property objects are rebuilt
            // through new TextPropClass instances, so editing this object's text height or style
            // changes its own instances and not the source's. ObjectType is assigned through its
            // setter, so the property visibility flags are rewritten too.
            Style = copy.Style;
            ExternalSide = copy.ExternalSide;
            ObjectType = copy.ObjectType;
            Count = copy.Count;
            Number = copy.Number;
            Category = copy.Category;
            Closed = copy.Closed;
            Mounting = copy.Mounting;
            GOST = copy.GOST;
            Designation = copy.Designation;
            WeldMethod = copy.WeldMethod;
            LegSize = copy.LegSize;
            JointSize = copy.JointSize;
            JointKind = copy.JointKind;
            Step = copy.Step;
            SubSignExternal = copy.SubSignExternal;
            SubSignInternal = copy.SubSignInternal;
            RoughExternal = copy.RoughExternal;
            RoughExternalText = copy.RoughExternalText;
            RoughInternal = copy.RoughInternal;
            RoughInternalText = copy.RoughInternalText;
            ArrowType = copy.ArrowType;
            ArrowSize = copy.ArrowSize;
            TextProps1 = new TextPropClass(copy.TextProps1);
            TextProps2 = new TextPropClass(copy.TextProps2);
            Anno = copy.Anno;
            UserScale = copy.UserScale;
        }

        /// <summary>
        /// Конструктор для совместимости
        /// </summary>
        public DeadJointClass(DeadJoint _ent) 
        {
            // Everything runs inside one try. Any exception, whether from the style list, the
            // XData, a conversion or the reflected property, leaves the object with whatever was
            // set so far and marks it with Correct false.
            try
            {
                // The order matters. init sets defaults, a style whose name matches the old
                // object's style name then replaces them, and the old object's own values finally
                // override both.
                init();
                var styles = MainClass.GetStylesByDoc().GetDeadJointStyles();
                // Names are compared with Equals, so the match is exact and case-sensitive. With
                // duplicate names the first match wins, and no match keeps the default style
                // chosen by init.
                var sty = styles.FirstOrDefault(s => s.Name.Equals(_ent.StyleName));
                if (sty != null) ChangeStyle(sty);

                UserScale = _ent.OverallScale;

                ObjectType = _ent.JointType;
                TextProps1 = new TextPropClass(_ent.TextHeight, 0, _ent.TextStyleName);
                TextProps2 = new TextPropClass(_ent.TextHeightSmall, 0, _ent.TextStyleName);
                ExternalSide = true;
                Count = _ent.CountJoints;
                Closed = _ent.Circulation;
                Designation = _ent.Designation;
                LegSize = _ent.CatetLenght;
                JointSize = _ent.JointLenght;
                Step = _ent.JointStepSize;
                SubSignExternal = SupportClass.SubSymbolConvert(_ent.SubsidiarySignExternal);
                SubSignInternal = SupportClass.SubSymbolConvert(_ent.SubsidiarySignInternal);
                ArrowSize = _ent.ArrowHeadSize;
                ArrowType = SupportClass.ArrowTypeConvert(_ent.ArrowHeadType);
                GOST = _ent.StandardJoint;
                Category = _ent.ControlCategory;
                Mounting = _ent.AssemblyJoint;
                WeldMethod = _ent.Type;
                Number = _ent.IndexJoint;
                // Only ObjectType 0 reads roughness from the old object. Its old indices are
                // shifted by one, so old 0 becomes 1 and old 2 becomes 3. Every other object type
                // gets 0 and empty texts.
                if (ObjectType == 0)
                {
                    RoughExternal = _ent.RoughnessSignExternal + 1;
                    RoughInternal = _ent.RoughnessSignInternal + 1;
                    RoughExternalText = _ent.RoughnessTextExt;
                    RoughInternalText = _ent.RoughnessTextInt;
                }
                else
                {
                    RoughExternal = 0;
                    RoughInternal = 0;
                    RoughExternalText = "";
                    RoughInternalText = "";
                }
                // A KindJointSymbol value not listed here leaves JointKind at the style's value.
                switch (_ent.KindJointSymbol)
                {
                    case KindJointSymbol.NoSymbol:
                        JointKind = RoughnessSignEnum.None;
                        break;
                    case KindJointSymbol.ChainSymbol:
                        JointKind = RoughnessSignEnum.Chain;
                        break;
                    case KindJointSymbol.ToboggansSymbol:
                        JointKind = RoughnessSignEnum.Chess;
                        break;
                }
                //
                // сопоставляем остальные свойства (не отображаемые в палетте): 
                //      isExternal
                ResultBuffer rb = _ent.BaseEntity.XData;
                // When the XData buffer holds exactly 12 values, the one at index 6 replaces the
                // ObjectType taken from JointType. Any other length keeps JointType. A value that
                // Convert.ToInt32 cannot parse throws into the catch.
                var arr = rb.AsArray();
                if (arr.Length == 12)
                {
                    // оборудование
                    ObjectType = Convert.ToInt32(arr[6].Value);
                }
                // isExternal is a non-public instance property of the old type and is read by
                // reflection. If GetProperty finds none, it returns null and the next line throws
                // into the catch. A property of another type leaves ExternalSide at true.
                var fi = _ent.GetType().GetProperty("isExternal", BindingFlags.NonPublic |
                    BindingFlags.Instance);
                if (fi.PropertyType == typeof(bool))
                {
                    ExternalSide = (bool)fi.GetValue(_ent);
                }
                //Корректируем класс
                Correct = true;
            }
            catch
            {
                Correct = false;
            }
        }

        /// <summary>
        /// Backing field for ObjectType, needed because that property's setter does more than store
        /// the value.
        /// </summary>
        private int p_objecttype;
        /// <summary>
        /// Both text property objects exist before any constructor body runs. TextStyle,
        /// TextHeight, NoteHeight and the four-letter XData keys write into them and never create
        /// them.
        /// </summary>
        private TextPropClass p_textprops1 = new TextPropClass();
        private TextPropClass p_textprops2 = new TextPropClass();

        /// <summary>
        /// EntityType is set first because the default style is looked up by it. The result is cast
        /// to DeadJointStyleClass, so a default style of another type throws here. Assigning
        /// ObjectType 0 runs its setter, which writes true into all eight visibility flags. Unlike
        /// ChangeStyle, init also resets ObjectType and ExternalSide.
        /// </summary>
        private void init()
        {
            EntityType = EntityTypeEnum.DeadJoint;

            ObjectType = 0;
            Style = (DeadJointStyleClass)MainClass.GetStylesByDoc().GetDefaultStyle(EntityType);
            ExternalSide = true;
            Count = Style.JointsCount;
            Number = Style.JointNumber;
            Category = Style.ControlCategory;
            Closed = Style.ClosedWeld;
            Mounting = Style.MountingJoint;
            GOST = Style.GOST;
            Designation = Style.Symbol;
            WeldMethod = Style.WeldingType;
            LegSize = Style.CatetSize;
            JointSize = Style.JointSize;
            JointKind = Style.SizeSymbol;
            Step = Style.JointStepSize;
            SubSignExternal = Style.SubSignFace;
            SubSignInternal = Style.SubSignBack;
            ArrowType = Style.ArrowType;
            ArrowSize = Style.ArrowSize;
            TextProps1 = new TextPropClass(Style.TextHeight, 0, Style.TextStyle);
            TextProps2 = new TextPropClass(Style.SmallTextHeight, 0, Style.TextStyle);
            Anno = Style.Anno;
            UserScale = Style.UserScale;
        }
        /// <summary>
        /// Смена стиля
        /// </summary>
        public void ChangeStyle(DeadJointStyleClass style)
        {
            // Overwrites every style-driven setting, including values the user has edited.
            // ObjectType, ExternalSide and the roughness fields stay as they are. Both text
            // property objects are replaced by new ones built from the style's heights and text
            // style name with rotation 0, so any rotation loaded earlier is lost. A null style
            // throws on the first access.
            Style = style;

            TextProps1 = new TextPropClass(Style.TextHeight, 0, Style.TextStyle);
            TextProps2 = new TextPropClass(Style.SmallTextHeight, 0, Style.TextStyle);

            SubSignExternal = Style.SubSignFace;
            SubSignInternal = Style.SubSignBack;
            GOST = Style.GOST;
            Closed = Style.ClosedWeld;
            JointKind = Style.SizeSymbol;
            Category = Style.ControlCategory;
            Mounting = Style.MountingJoint;
            Number = Style.JointNumber;
            Count = Style.JointsCount;
            Designation = Style.Symbol;
            LegSize = Style.CatetSize;
            ArrowSize = Style.ArrowSize;
            ArrowType = Style.ArrowType;
            Step = Style.JointStepSize;
            JointSize = Style.JointSize;
            WeldMethod = Style.WeldingType;
            Anno = style.Anno;
            UserScale = style.UserScale;
        }

        #region Properties
        [PropName("anno")]
        [Description("")]
        [PropCategory("deadjoint")]
        [Browsable(true)]
        [TypeConverter(typeof(BooleanTypeConverter))]
        public bool Anno { get; set; }

        [PropName("uscale")]
        [Description("")]
        [PropCategory("deadjoint")]
        [Browsable(true)]
        public double UserScale { get; set; }

        /// <summary>
        /// Not shown in the grid. It comes from the old object's isExternal or from the "ex" XData
        /// key, and it is set to true by init.
        /// </summary>
        [PropName("externalside")]
        [Description("")]
        [PropCategory("deadjoint")]
        [Browsable(false)]
        [TypeConverter(typeof(BooleanTypeConverter))]
        public bool ExternalSide { get; set; }

        /// <summary>
        /// Count, Number, Category, GOST, Designation and the size fields are plain text.
        /// ToXDataString writes them unchanged and FromXDataString reads them back without any
        /// conversion.
        /// </summary>
        [PropName("jointcount")]
        [Description("")]
        [PropCategory("deadjoint")]
        [Browsable(true)]
        public string Count { get; set; }

        [PropName("jointnumber")]
        [Description("")]
        [PropCategory("deadjoint")]
        [Browsable(true)]
        public string Number { get; set; }

        [PropName("contrcat")]
        [Description("")]
        [PropCategory("deadjoint")]
        [Browsable(true)]
        public string Category { get; set; }

        [PropName("closed")]
        [Description("")]
        [PropCategory("deadjoint")]
        [Browsable(true)]
        [TypeConverter(typeof(BooleanTypeConverter))]
        public bool Closed { get; set; }

        [PropName("mounting")]
        [Description("")]
        [PropCategory("deadjoint")]
        [Browsable(true)]
        [TypeConverter(typeof(BooleanTypeConverter))]
        public bool Mounting { get; set; }

        [PropName("gost")]
        [Description("")]
        [PropCategory("deadjoint")]
        [Browsable(true)]
        public string GOST { get; set; }

        [PropName("designation")]
        [Description("")]
        [PropCategory("deadjoint")]
        [Browsable(true)]
        public string Designation { get; set; }

        [PropName("weldmet")]
        [Description("")]
        [PropCategory("deadjoint")]
        [Browsable(true)]
        public string WeldMethod { get; set; }

        [PropName("legsize")]
        [Description("")]
        [PropCategory("deadjoint")]
        [Browsable(true)]
        public string LegSize { get; set; }

        [PropName("jointsize")]
        [Description("")]
        [PropCategory("deadjoint")]
        [Browsable(true)]
        public string JointSize { get; set; }

        /// <summary>
        /// Saved in XData as its integer value under "jk". The constructor for the older object
        /// maps the old no-symbol, chain and toboggan symbols to None, Chain and Chess.
        /// </summary>
        [PropName("jointkind")]
        [Description("")]
        [PropCategory("deadjoint")]
        [Browsable(true)]
        [TypeConverter(typeof(EnumTypesConverter))]
        public RoughnessSignEnum JointKind { get; set; }

        [PropName("jointstep")]
        [Description("")]
        [PropCategory("deadjoint")]
        [Browsable(true)]
        public string Step { get; set; }

        /// <summary>
        /// Both subsidiary signs come from the style's face and back signs and are saved as
        /// integers under "se" and "sn".
        /// </summary>
        [PropName("subsignext")]
        [Description("")]
        [PropCategory("deadjoint")]
        [Browsable(true)]
        [TypeConverter(typeof(EnumTypesConverter))]
        public SubsidiarySignEnum SubSignExternal { get; set; }

        [PropName("subsignint")]
        [Description("")]
        [PropCategory("deadjoint")]
        [Browsable(true)]
        [TypeConverter(typeof(EnumTypesConverter))]
        public SubsidiarySignEnum SubSignInternal { get; set; }

        /// <summary>
        /// Reads and writes TextProps1 only. The name is always stored, but the handle changes only
        /// when GetTextStylesHandle reports success, so an unknown name keeps the previous handle.
        /// TextProps2 keeps its own style until a style change or an XData load.
        /// </summary>
        [PropName("textstyle")]
        [Description("")]
        [PropCategory("deadjoint")]
        [Browsable(true)]
        [TypeConverter(typeof(TextStyleNameConverter))]
        public string TextStyle
        {
            get { return TextProps1.Name; }
            set
            {
                TextProps1.Name = value;
                long handle = -1;
                if (SupportClass.GetTextStylesHandle(TextProps1.Name, ref handle))
                    TextProps1.StyleHandle = handle;
            }
        }

        /// <summary>
        /// Maps to TextProps1, while NoteHeight maps to TextProps2. Neither property creates new
        /// text property objects; they change the height in place.
        /// </summary>
        [PropName("textheight")]
        [Description("")]
        [PropCategory("deadjoint")]
        [Browsable(true)]
        public double TextHeight
        {
            get { return TextProps1.Height; }
            set { TextProps1.Height = value; }
        }

        [PropName("noteheight")]
        [Description("")]
        [PropCategory("deadjoint")]
        [Browsable(true)]
        public double NoteHeight
        {
            get { return TextProps2.Height; }
            set { TextProps2.Height = value; }
        }

        [PropName("arrowstyle")]
        [Description("")]
        [PropCategory("deadjoint")]
        [TypeConverter(typeof(EnumTypesConverter))]
        [Browsable(true)]
        public ArrowEnum ArrowType { get; set; }

        [PropName("arrowsize")]
        [Description("")]
        [PropCategory("deadjoint")]
        [Browsable(true)]
        public double ArrowSize { get; set; }

        // Hidden
        [Browsable(false)]
        public DeadJointStyleClass Style { get; set; }
        /// <summary>
        /// Every set writes value == 0 into the first non-public instance field of the
        /// BrowsableAttribute of eight properties: Designation, WeldMethod, LegSize, JointSize,
        /// JointKind, Step and both subsidiary signs. For example, ObjectType 0 writes true to all
        /// eight and ObjectType 2 writes false to all eight. The attributes come from
        /// TypeDescriptor.GetProperties on the type. RefreshProperties.All asks the property grid
        /// to re-read the properties after a change.
        /// </summary>
        [Browsable(false)]
        [RefreshProperties(RefreshProperties.All)]
        public int ObjectType
        {
            get { return p_objecttype; }
            set
            {
                p_objecttype = value;
                var props = TypeDescriptor.GetProperties(GetType());

                BrowsableAttribute attr = (BrowsableAttribute)props["Designation"]
                    .Attributes[typeof(BrowsableAttribute)];
                FieldInfo fi = attr.GetType().GetFields(BindingFlags.NonPublic | BindingFlags.Instance)[0];
                fi?.SetValue(attr, value == 0);

                attr = (BrowsableAttribute)props["WeldMethod"]
                    .Attributes[typeof(BrowsableAttribute)];
                fi = attr.GetType().GetFields(BindingFlags.NonPublic | BindingFlags.Instance)[0];
                fi?.SetValue(attr, value == 0);

                attr = (BrowsableAttribute)props["LegSize"]
                    .Attributes[typeof(BrowsableAttribute)];
                fi = attr.GetType().GetFields(BindingFlags.NonPublic | BindingFlags.Instance)[0];
                fi?.SetValue(attr, value == 0);

                attr = (BrowsableAttribute)props["JointSize"]
                    .Attributes[typeof(BrowsableAttribute)];
                fi = attr.GetType().GetFields(BindingFlags.NonPublic | BindingFlags.Instance)[0];
                fi?.SetValue(attr, value == 0);

                attr = (BrowsableAttribute)props["JointKind"]
                    .Attributes[typeof(BrowsableAttribute)];
                fi = attr.GetType().GetFields(BindingFlags.NonPublic | BindingFlags.Instance)[0];
                fi?.SetValue(attr, value == 0);

                attr = (BrowsableAttribute)props["Step"]
                    .Attributes[typeof(BrowsableAttribute)];
                fi = attr.GetType().GetFields(BindingFlags.NonPublic | BindingFlags.Instance)[0];
                fi?.SetValue(attr, value == 0);

                attr = (BrowsableAttribute)props["SubSignExternal"]
                    .Attributes[typeof(BrowsableAttribute)];
                fi = attr.GetType().GetFields(BindingFlags.NonPublic | BindingFlags.Instance)[0];
                fi?.SetValue(attr, value == 0);

                attr = (BrowsableAttribute)props["SubSignInternal"]
                    .Attributes[typeof(BrowsableAttribute)];
                fi = attr.GetType().GetFields(BindingFlags.NonPublic | BindingFlags.Instance)[0];
                fi?.SetValue(attr, value == 0);
            }
        }
        /// <summary>
        /// The main text props, also reached through TextStyle and TextHeight. They are saved under
        /// tph1, tps1 and tpr1. Assigning a new object replaces the stored handle and rotation as
        /// well.
        /// </summary>
        [Browsable(false)]
        public TextPropClass TextProps1
        {
            get { return p_textprops1; }
            set { p_textprops1 = value; }
        }
        /// <summary>
        /// The smaller note text props behind NoteHeight, saved under tph2, tps2 and tpr2.
        /// </summary>
        [Browsable(false)]
        public TextPropClass TextProps2
        {
            get { return p_textprops2; }
            set { p_textprops2 = value; }
        }
        /// <summary>
        /// Roughness indices and texts are set only by the constructor for the older object and by
        /// XData. That constructor gives 0 and empty text when ObjectType is not 0.
        /// </summary>
        [Browsable(false)]
        public int RoughExternal { get; set; }
        [Browsable(false)]
        public int RoughInternal { get; set; }
        [Browsable(false)]
        public string RoughExternalText { get; set; }
        [Browsable(false)]
        public string RoughInternalText { get; set; }
        #endregion

        #region Methods
        /// <summary>
        /// Builds one string of records joined by '|'. Each record is a short key followed directly
        /// by its value, and numbers use the invariant culture. For example, ObjectType 0,
        /// ExternalSide true and Count "2" produce "...|ot0|exTrue|cn2|...". Booleans appear as
        /// True or False, enums as integers, and text props by their style handle rather than by
        /// name.
        /// </summary>
        public override string ToXDataString(string delim = null)
        {
            var sb = new StringBuilder();
            // The header record always carries the fixed value 26. FromXDataString skips the xd
            // record without reading it.
            sb.Append("xd" + 26.ToString(CultureInfo.InvariantCulture));
            // Only the style's ID is stored. FromXDataString turns it back into a style object
            // through the document's style list.
            sb.Append("|si" + Style.ID.ToString(CultureInfo.InvariantCulture));
            sb.Append("|ot" + ObjectType.ToString(CultureInfo.InvariantCulture));
            sb.Append("|ex" + ExternalSide.ToString(CultureInfo.InvariantCulture));
            sb.Append("|cn" + Count);
            sb.Append("|nm" + Number);
            sb.Append("|ct" + Category);
            sb.Append("|cl" + Closed.ToString(CultureInfo.InvariantCulture));
            sb.Append("|mn" + Mounting.ToString(CultureInfo.InvariantCulture));
            sb.Append("|gs" + GOST);
            sb.Append("|ds" + Designation);
            sb.Append("|wm" + WeldMethod);
            sb.Append("|ls" + LegSize);
            sb.Append("|js" + JointSize);
            sb.Append("|jk" + ((int)JointKind).ToString(CultureInfo.InvariantCulture));
            sb.Append("|st" + Step);
            sb.Append("|se" + ((int)SubSignExternal).ToString(CultureInfo.InvariantCulture));
            sb.Append("|sn" + ((int)SubSignInternal).ToString(CultureInfo.InvariantCulture));
            sb.Append("|at" + ((int)ArrowType).ToString(CultureInfo.InvariantCulture));
            sb.Append("|as" + ArrowSize.ToString(CultureInfo.InvariantCulture));
            sb.Append("|r1" + RoughExternal.ToString(CultureInfo.InvariantCulture));
            sb.Append("|r2" + RoughExternalText);
            sb.Append("|r3" + RoughInternal.ToString(CultureInfo.InvariantCulture));
            sb.Append("|r4" + RoughInternalText);
            // Text props use four-letter keys. FromXDataString tries these only after no
            // two-letter key has matched.
            sb.Append("|tph1" + TextProps1.Height.ToString(CultureInfo.InvariantCulture));
            sb.Append("|tps1" + TextProps1.StyleHandle.ToString(CultureInfo.InvariantCulture));
            sb.Append("|tpr1" + TextProps1.Rotation.ToString(CultureInfo.InvariantCulture));
            sb.Append("|tph2" + TextProps2.Height.ToString(CultureInfo.InvariantCulture));
            sb.Append("|tps2" + TextProps2.StyleHandle.ToString(CultureInfo.InvariantCulture));
            sb.Append("|tpr2" + TextProps2.Rotation.ToString(CultureInfo.InvariantCulture));
            sb.Append("|an" + Anno.ToString(CultureInfo.InvariantCulture));
            sb.Append("|us" + UserScale.ToString(CultureInfo.InvariantCulture));
            return sb.ToString();
        }

        /// <summary>
        /// Builds the drawing entities along the given polyline with a DeadJointBuilder, passing
        /// this object and the database conversion factor. The out list is exactly what the builder
        /// returns for the current settings.
        /// </summary>
        public void GetEntities(Polyline pline, out System.Collections.Generic.List<Entity> ents)
        {
            ents = new DeadJointBuilder(this, Helpers.DatabaseHelper.GetConversionFactor()).GetEntities(pline);
        }

        /// <summary>
        /// Applies each record to the property its key names and ignores unknown keys, so settings
        /// without a record keep their current values. Records are applied in array order, so when
        /// a key appears twice the later record wins. A failed conversion stops the loop, leaves
        /// the earlier records applied and sets Correct to false. A full pass sets Correct to true.
        /// </summary>
        public override void FromXDataString(string[] _data)
        {
            try
            {
                // Each record is first tried as a two-letter key. If it is shorter than two
                // characters or no two-letter case matches, it falls through and is tried as a
                // four-letter key.
                foreach (string rec in _data)
                {
                    int keyLen = 2;
                    // A record must be at least as long as its key to be applied. A bare key such
                    // as "cn" with an empty value sets Count, Number or other text field to empty.
                    if (rec.Length >= keyLen)
                    {
                        string keyString = rec.Substring(0, keyLen);
                        switch (keyString)
                        {
                            case "xd":
                                continue;
                            // An ID that matches no style falls back to a new DeadJointStyleClass,
                            // so Style is never left null after this record.
                            case "si":
                                {
                                    long id = Convert.ToInt64(rec.Substring(keyLen, rec.Length - keyLen),
                                        CultureInfo.InvariantCulture);
                                    Style = MainClass.GetStylesByDoc().GetStyle(EntityTypeEnum.DeadJoint, id) as DeadJointStyleClass ??
                                        new DeadJointStyleClass();
                                    continue;
                                }
                            case "ot":
                                // Goes through the ObjectType setter, so the eight visibility
                                // flags follow the loaded value.
                                ObjectType = Convert.ToInt32(rec.Substring(keyLen, rec.Length - keyLen), CultureInfo.InvariantCulture);
                                continue;
                            case "ex":
                                // Convert.ToBoolean accepts the True and False that ToXDataString
                                // writes, in any letter case. Any other text throws.
                                ExternalSide = Convert.ToBoolean(rec.Substring(keyLen, rec.Length - keyLen), CultureInfo.InvariantCulture);
                                continue;
                            case "cn":
                                Count = rec.Substring(keyLen, rec.Length - keyLen);
                                continue;
                            case "nm":
                                Number = rec.Substring(keyLen, rec.Length - keyLen);
                                continue;
                            case "ct":
                                Category = rec.Substring(keyLen, rec.Length - keyLen);
                                continue;
                            case "cl":
                                Closed = Convert.ToBoolean(rec.Substring(keyLen, rec.Length - keyLen), CultureInfo.InvariantCulture);
                                continue;
                            case "mn":
                                Mounting = Convert.ToBoolean(rec.Substring(keyLen, rec.Length - keyLen), CultureInfo.InvariantCulture);
                                continue;
                            case "gs":
                                GOST = rec.Substring(keyLen, rec.Length - keyLen);
                                continue;
                            case "ds":
                                Designation = rec.Substring(keyLen, rec.Length - keyLen);
                                continue;
                            case "wm":
                                WeldMethod = rec.Substring(keyLen, rec.Length - keyLen);
                                continue;
                            case "ls":
                                LegSize = rec.Substring(keyLen, rec.Length - keyLen);
                                continue;
                            case "js":
                                JointSize = rec.Substring(keyLen, rec.Length - keyLen);
                                continue;
                            case "jk":
                                // Enums are cast back from the integers that ToXDataString wrote
                                // under jk, se, sn and at.
                                JointKind = (RoughnessSignEnum)Convert.ToInt32(rec.Substring(keyLen, rec.Length - keyLen),
                                    CultureInfo.InvariantCulture);
                                continue;
                            case "st":
                                Step = rec.Substring(keyLen, rec.Length - keyLen);
                                continue;
                            case "se":
                                SubSignExternal = (SubsidiarySignEnum)Convert.ToInt32(rec.Substring(keyLen, rec.Length - keyLen),
                                    CultureInfo.InvariantCulture);
                                continue;
                            case "sn":
                                SubSignInternal = (SubsidiarySignEnum)Convert.ToInt32(rec.Substring(keyLen, rec.Length - keyLen),
                                    CultureInfo.InvariantCulture);
                                continue;
                            case "at":
                                ArrowType = (ArrowEnum)Convert.ToInt32(rec.Substring(keyLen, rec.Length - keyLen),
                                    CultureInfo.InvariantCulture);
                                continue;
                            case "as":
                                // Doubles are parsed with the invariant culture to match the dot
                                // decimal that ToXDataString writes. For example, "as2.5" sets
                                // ArrowSize to 2.5.
                                ArrowSize = Convert.ToDouble(rec.Substring(keyLen, rec.Length - keyLen), CultureInfo.InvariantCulture);
                                continue;
                            case "r1":
                                RoughExternal = Convert.ToInt32(rec.Substring(keyLen, rec.Length - keyLen), CultureInfo.InvariantCulture);
                                continue;
                            case "r2":
                                RoughExternalText = rec.Substring(keyLen, rec.Length - keyLen);
                                continue;
                            case "r3":
                                RoughInternal = Convert.ToInt32(rec.Substring(keyLen, rec.Length - keyLen), CultureInfo.InvariantCulture);
                                continue;
                            case "r4":
                                RoughInternalText = rec.Substring(keyLen, rec.Length - keyLen);
                                continue;
                            case "an":
                                Anno = Convert.ToBoolean(rec.Substring(keyLen, rec.Length - keyLen), CultureInfo.InvariantCulture);
                                continue;
                            case "us":
                                UserScale = Convert.ToDouble(rec.Substring(keyLen, rec.Length - keyLen), CultureInfo.InvariantCulture);
                                continue;
                        }
                    }
                    // A four-letter record needs at least one value character, so a bare "tph1" is
                    // skipped. The two-letter keys apply even when their value is empty.
                    keyLen = 4;
                    if (rec.Length > keyLen)
                    {
                        string keyString = rec.Substring(0, keyLen);
                        switch (keyString)
                        {
                            case "tph1":
                                TextProps1.Height = Convert.ToDouble(rec.Substring(keyLen, rec.Length - keyLen),
                                    CultureInfo.InvariantCulture);
                                continue;
                            // After the handle is loaded, the name is looked up from it, so
                            // TextStyle reports the name that belongs to the stored handle.
                            case "tps1":
                                TextProps1.StyleHandle = Convert.ToInt64(rec.Substring(keyLen, rec.Length - keyLen),
                                    CultureInfo.InvariantCulture);
                                TextProps1.Name = SupportClass.GetTextStyleNameFromHandle(TextProps1);
                                continue;
                            case "tpr1":
                                TextProps1.Rotation = Convert.ToDouble(rec.Substring(keyLen, rec.Length - keyLen),
                                    CultureInfo.InvariantCulture);
                                continue;
                            case "tph2":
                                TextProps2.Height = Convert.ToDouble(rec.Substring(keyLen, rec.Length - keyLen),
                                    CultureInfo.InvariantCulture);
                                continue;
                            case "tps2":
                                TextProps2.StyleHandle = Convert.ToInt64(rec.Substring(keyLen, rec.Length - keyLen),
                                    CultureInfo.InvariantCulture);
                                TextProps2.Name = SupportClass.GetTextStyleNameFromHandle(TextProps2);
                                continue;
                            case "tpr2":
                                // A record with a key that is neither two nor four letters long,
                                // or that matches no case, ends its loop pass with no effect.
                                TextProps2.Rotation = Convert.ToDouble(rec.Substring(keyLen, rec.Length - keyLen),
                                    CultureInfo.InvariantCulture);
                                continue;
                        }
                    }
                }
                Correct = true;
            }
            catch
            {
                Correct = false;
            }
        }
        #endregion
    }
}
