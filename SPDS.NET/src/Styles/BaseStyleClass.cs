/*
 * Defines the abstract base of all drawing styles. It holds the settings every style shares: name,
 * layer, color, scale, lock flag, type and numeric ID, plus a validity flag. A style can be built
 * with defaults, read from an XmlReader by named values, or filled later by a subclass's Init from
 * XData items. Subclasses build their XData text in XDataString and read the same keys back in
 * Init, then call SetCorrectTrue or SetCorrectFalse to record whether that worked. Color is kept
 * out of XML and travels as two attributes, ColorIndex and ColorMethodId.
 */
using Autodesk.AutoCAD.Colors;
using System;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Drawing.Design;
using System.Xml;
using System.Xml.Serialization;
using SPDS.NET.Helpers;

namespace SPDS.NET.Styles
{
    // XmlInclude tells XmlSerializer about each listed subclass, so a style typed as this abstract
    // base can be written and read back as its concrete class.
    [XmlInclude(typeof(AllocationRangeStyleClass))]
    [XmlInclude(typeof(AreaMarkerStyleClass))]
    [XmlInclude(typeof(AxisStyleClass))]
    [XmlInclude(typeof(AxisLineGridStyleClass))]
    [XmlInclude(typeof(AxisArcGridStyleClass))]
    [XmlInclude(typeof(BasicInscriptionStyleClass))]
    [XmlInclude(typeof(BoundingFormStyleClass))]
    [XmlInclude(typeof(BreakStyleClass))]
    [XmlInclude(typeof(ChainLeaderStyleClass))]
    [XmlInclude(typeof(ConstructionLineMarkStyleClass))]
    [XmlInclude(typeof(CrestedLeaderStyleClass))]
    [XmlInclude(typeof(DeadJointStyleClass))]
    [XmlInclude(typeof(DipKeyStyleClass))]
    [XmlInclude(typeof(EndMarkerStyleClass))]
    [XmlInclude(typeof(FormatStyleClass))]
    [XmlInclude(typeof(FragmentMarkStyleClass))]
    [XmlInclude(typeof(HoleFillingStyleClass))]
    [XmlInclude(typeof(LevelMarkStyleClass))]
    [XmlInclude(typeof(LevelPlanMarkStyleClass))]
    [XmlInclude(typeof(MultiTextLeaderStyleClass))]
    [XmlInclude(typeof(NodalLeaderStyleClass))]
    [XmlInclude(typeof(NodalSecantLeaderStyleClass))]
    [XmlInclude(typeof(NodeMarkStyleClass))]
    [XmlInclude(typeof(PositionalLeaderStyleClass))]
    [XmlInclude(typeof(PositionalMarkStyleClass))]
    [XmlInclude(typeof(RevisionMarkStyleClass))]
    [XmlInclude(typeof(SectionStyleClass))]
    [XmlInclude(typeof(TechnicalNotesStyleClass))]
    [XmlInclude(typeof(ViewStyleClass))]
    [XmlInclude(typeof(ViewLabelStyleClass))]
    [XmlInclude(typeof(WeldAssemblyStyleClass))]
    [XmlInclude(typeof(WeldJointStyleClass))]
    [XmlInclude(typeof(WeldLegStyleClass))]

    public abstract class BaseStyleClass : ICloneable
    {
        /// <summary>
        /// Стиль по умолчанию
        /// </summary>
        protected BaseStyleClass()
        {
            Name = "";
            LayerName = MainClass.lang.Styles.Current;
            // Index 256 with ColorMethod.ByLayer is AutoCAD's ByLayer color, so a new style takes
            // the color of its layer.
            Color = Color.FromColorIndex(ColorMethod.ByLayer, 256);
            StyleType = EntityTypeEnum.None;
            // ID stays -1 until SetID is called or the reader constructor loads a stored ID.
            SetID(-1);
            UserScale = 1;
            Locked = false;
            UserDef = false;
        }

        /// <summary>
        /// Класс стиля по умолчанию
        /// </summary>
        /// <param name="styleType">Тип стиля (XData ID)</param>
        protected BaseStyleClass(EntityTypeEnum styleType = EntityTypeEnum.None)
        {
            Name = "";
            LayerName = MainClass.lang.Styles.Current;
            Color = Color.FromColorIndex(ColorMethod.ByLayer, 256);
            // This matches the parameterless constructor except that the caller chooses the style
            // type.
            StyleType = styleType;
            SetID(-1);
            Locked = false;
            UserDef = false;
            UserScale = 1;
        }

        /// <summary>
        /// Загрузка стиля из чертежа
        /// </summary>
        /// <param name="reader">XmlReader</param>
        /// <param name="styleType">Тип стиля (XData ID)</param>
        protected BaseStyleClass(XmlReader reader, EntityTypeEnum styleType)
        {
            // The style type comes from the caller, not from the stream, and a loaded style always
            // starts with UserDef false.
            StyleType = styleType;
            UserDef = false;
            Name = reader.ReadText("Name");
            LayerName = reader.ReadText("LayerName");
            // Color has no XML attribute of its own, so it is rebuilt from the stored method and
            // index pair.
            Color = Color.FromColorIndex((ColorMethod)reader.ReadInt("ColorMethod"), reader.ReadShort("ColorIndex"));

            SetID(reader.ReadLong("ID"));

            Locked = reader.ReadBool("Locked");
            UserScale = reader.ReadDouble("UserScale");
        }

        /// <summary>
        /// Инициализиция стиля по XData
        /// </summary>
        public abstract void Init(string[] data);

        [StylePropName("userscale")]
        [Description("")]
        [StylePropCategory("bydef")]
        [XmlAttribute("UserScale")]
        public double UserScale { get; set; }

        [StylePropName("name")]
        [Description("")]
        [StylePropCategory("global")]
        [XmlAttribute("Name")]
        [ReadOnly(false)]
        public string Name { get; set; }

        [StylePropName("layername")]
        [Description("")]
        [StylePropCategory("bydef")]
        [TypeConverter(typeof(LayerNameConverter))]
        [XmlAttribute("LayerName")]
        public string LayerName { get; set; }

        // This property is left out of XML; ColorIndex and ColorMethodId below carry its value.
        [StylePropName("color")]
        [Description("")]
        [StylePropCategory("bydef")]
        [TypeConverter(typeof(ColorConverter))]
        [Editor(typeof(ColorEditor), typeof(UITypeEditor))]
        [XmlIgnore]
        public Color Color { get; set; }

        [Browsable(false)]
        [XmlIgnore]
        public bool UserDef { get; set; }

        // The setter rebuilds Color from the new index and the current method. Because
        // ColorMethodId does the reverse, the final pair is the same whichever attribute the
        // serializer applies first.
        [Browsable(false)]
        [XmlAttribute("ColorIndex")]
        public short ColorIndex
        {
            get
            {
                return Color.ColorIndex;
            }
            set
            {
                Color = Color.FromColorIndex(Color.ColorMethod, value);
            }
        }

        // The method is stored as an int; the setter keeps the current index, so setting index 7
        // and then method ByAci gives (ByAci, 7).
        [Browsable(false)]
        [XmlAttribute("ColorMethod")]
        public int ColorMethodId
        {
            get
            {
                return (int)Color.ColorMethod;
            }
            set
            {
                Color = Color.FromColorIndex((ColorMethod)value, Color.ColorIndex);
            }
        }

        [Browsable(false)]
        [XmlAttribute("StyleType")]
        public EntityTypeEnum StyleType { get; set; }

        [Browsable(false)]
        [XmlAttribute("ID")]
        public long ID { get; set; }

        // Left out of XML and starts at -1.
        [Browsable(false)]
        [XmlIgnore]
        public long UserId { get; set; } = -1;

        // Only SetCorrectTrue and SetCorrectFalse change this flag. Correct has a getter and no
        // setter, so XmlSerializer does not write it.
        private bool _correct;
        [Browsable(false)]
        public bool Correct
        {
            get
            {
                return _correct;
            }
        }

        [Browsable(false)]
        [XmlAttribute("Locked")]
        public bool Locked { get; set; }

        public void SetID(long id)
        {
            ID = id;
        }

        public void SetCorrectTrue()
        {
            _correct = true;
        }

        public void SetCorrectFalse()
        {
            _correct = false;
        }

        // The base returns an empty string. Subclasses return "|"-terminated items, each a
        // two-letter key followed by its value, and their Init reads those keys back.
        public virtual string XDataString()
        {
            return "";
        }

        // For example, ID 5, type BasicNotes and name "A" give "[5 : BasicNotes] A".
        public override string ToString()
        {
            return "[" + ID + " : " + StyleType + "] " + Name;
        }

        // MemberwiseClone gives a shallow copy: the clone shares the Name, LayerName and Color
        // references, and the setters replace these rather than change them in place.
        public object Clone()
        {
            return MemberwiseClone();
        }
    }
}
