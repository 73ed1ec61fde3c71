/*
 * Holds the data of a room-area marker entity and converts it to and from a '|'-separated XData
 * string. An instance is filled in one of three ways: the default constructor applies the
 * document's default area-marker style through init, the copy constructor clones another marker,
 * and a third constructor maps a Telrarex AreaMark onto a style found by name. ToXDataString
 * writes each field after a short prefix, and FromXDataString reads those prefixes back in any
 * order. Both the Telrarex constructor and FromXDataString set Correct to false when an exception
 * occurs. GetEntities hands the filled instance and a polyline to AreaMarkerBuilder to produce the
 * drawable entities.
 */
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Geometry;
using SPDS.NET.Interfaces;
using SPDS.NET.Styles;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing.Design;
using System.Globalization;
using System.Linq;
using System.Text;

namespace SPDS.NET.Entities
{
    /// <summary>
    /// Класс описывает выноску экспликации помещений
    /// </summary>
    public class AreaMarkerClass : BaseEntityClass, IAnnotative
    {
        /// <summary>
        /// Конструктор, инициализирующий текущий экземпляр класса значениями по умолчанию
        /// </summary>
        public AreaMarkerClass()
        {
            // init must run first because every style-derived field it sets reads Style, which
            // init itself assigns.
            init();
            // Correct marks the instance as usable; only the Telrarex constructor and
            // FromXDataString can leave it false.
            Correct = true;
        }

        /// <summary>
        /// Конструктор, инициализирующий текущий экземпляр класса значениями указанного экземпляра
        /// </summary>
        public AreaMarkerClass(AreaMarkerClass copy)
            : base(copy)
        {
            // Style is shared by reference with the copy, while the text and layer property
            // objects below are rebuilt so that edits to this instance do not reach the source.
            Style = copy.Style;
            ObjectNumber = copy.ObjectNumber;
            RoomMarkerType = copy.RoomMarkerType;
            ObjectName = copy.ObjectName;
            // TextProp1 and TextProp2 are rebuilt through the TextPropClass copy constructor
            // rather than assigned, because TextStyle and TextHeight change these objects in
            // place.
            TextProp1 = new TextPropClass(copy.TextProp1);
            TextProp2 = new TextPropClass(copy.TextProp2);
            RoomType = copy.RoomType;
            RoomCategory = copy.RoomCategory;
            FloorType = copy.FloorType;
            ShowBorder = copy.ShowBorder;
            BorderLayer = new LayerPropClass(copy.BorderLayer);
            MeasurementScale = copy.MeasurementScale;
            MarkLeader = copy.MarkLeader;
            MarkOffset = copy.MarkOffset;
            // The null-conditional keeps a null Points list null, and ToList gives this instance
            // its own list, so later Add calls do not change the source marker's points.
            Points = copy.Points?.ToList();
            Anno = copy.Anno;
            UserScale = copy.UserScale;
            TextValue = copy.TextValue;
            TotalArea = copy.TotalArea;
            Precision = copy.Precision;
        }

        /// <summary>
        /// Конструктор, инициализирующий текущий экземпляр класса значениями экземпляра из типобиблиотеки
        /// </summary>
        public AreaMarkerClass(Telrarex.Entities.AreaMark ent)
        {
            // If the style lookup or any conversion below throws, Correct becomes false and the
            // fields already assigned keep their values.
            try
            {
                // init runs first so that any field the Telrarex entity does not supply keeps the
                // default style's value.
                init();
                //ищем наш стиль по имени из сущности
                var src = MainClass.GetStylesByDoc(null);
                var styles = src.GetAreaMarkerStyles();
                // The name match is ordinal and case-sensitive, so "Style1" does not match
                // "style1"; if no style matches, the default style set by init stays in place.
                AreaMarkerStyleClass style = styles.FirstOrDefault(s => s.Name.Equals(ent.StyleName, StringComparison.Ordinal));

                if (style != null)
                {
                    // ChangeStyle copies heights, layer, precision, border, marker type and scale
                    // settings from the matched style; several of them are then overwritten from
                    // the entity below.
                    ChangeStyle(style);
                }
                ObjectNumber = ent.Number;
                RoomMarkerType = SupportClass.RoomMarkerTypeConvert(ent.Type);
                ObjectName = ent.ObjectNomination;
                // This replaces the TextProp1 that ChangeStyle built, so the entity's text height
                // and style name win over the style's values and the rotation goes back to 0;
                // TextProp2 keeps the style's small text height.
                TextProp1 = new TextPropClass(ent.TextHeight, 0d, ent.TextStyleName);
                RoomType = SupportClass.RoomTypeConvert(ent.RoomAssignment);
                RoomCategory = SupportClass.ExplosiveCoefficientConvert(ent.Explosibility);
                FloorType = ent.FloorType;
                MeasurementScale = ent.MeasurementScale;
                UserScale = ent.OverallScale;
                // Correct is set only after every assignment has succeeded.
                Correct = true;
            }
            catch
            {
                Correct = false;
            }
        }

        /// <summary>
        /// Shared by the default and Telrarex constructors: sets EntityType, takes the default
        /// style for that type, and fills every field either from that style or from fixed starting
        /// values.
        /// </summary>
        private void init()
        {
            EntityType = EntityTypeEnum.AreaMark;
            // The cast assumes the default style stored for AreaMark is an AreaMarkerStyleClass;
            // any other type would throw InvalidCastException here.
            Style = (AreaMarkerStyleClass)MainClass.GetStylesByDoc(null).GetDefaultStyle(EntityType);
            ObjectNumber = "1";
            RoomMarkerType = Style.RoomMarkerType;
            ObjectName = "Помещение";
            // Both text property sets share the style's text style, but TextProp1 uses TextHeight
            // and TextProp2 uses SmallTextHeight.
            TextProp1 = new TextPropClass(Style.TextHeight, 0d, Style.TextStyle);
            TextProp2 = new TextPropClass(Style.SmallTextHeight, 0d, Style.TextStyle);
            RoomType = RoomTypeEnum.Living;
            RoomCategory = RoomCategoryEnum.A;
            FloorType = "4";
            ShowBorder = Style.ShowBorder;
            BorderLayer = new LayerPropClass(Style.BorderLayerName);
            MeasurementScale = 1d;
            Anno = Style.Anno;
            UserScale = Style.UserScale;
            Precision = Style.Precision;
            // New instances are version 2, whereas FromXDataString sets Version to 1 when a record
            // has no "vr" field.
            Version = 2;
        }

        /// <summary>
        /// Applies a style to an existing marker: heights, text style and layer come from the
        /// style, while the current text rotations are kept, so a rotated label stays rotated after
        /// the style changes.
        /// </summary>
        public void ChangeStyle(AreaMarkerStyleClass style)
        {
            Style = style;
            // TextProp1 is read before it is replaced; it is never null here because the backing
            // field starts with a new TextPropClass.
            TextProp1 = new TextPropClass(style.TextHeight, TextProp1.Rotation, style.TextStyle);
            TextProp2 = new TextPropClass(style.SmallTextHeight, TextProp2.Rotation, style.TextStyle);
            BorderLayer = new LayerPropClass(style.BorderLayerName);
            Precision = style.Precision;
            ShowBorder = style.ShowBorder;
            RoomMarkerType = style.RoomMarkerType;
            Anno = style.Anno;
            UserScale = style.UserScale;
        }

        /// <summary>
        /// Возвращает строку, содержащую XData текущего объекта
        /// </summary>
        public override string ToXDataString(string delim = null)
        {
            // Each field is written as a short prefix followed by its value, and fields are
            // separated by '|'; FromXDataString relies on these exact prefixes.
            StringBuilder line = new StringBuilder();
            line.Append("xd");
            // The first item is "xd" followed by the numeric XData type code; the reader accepts
            // this item and takes nothing from it.
            line.Append(((int)XDataTypeEnum.AreaMark).ToString(CultureInfo.InvariantCulture));
            line.Append("|si");
            // Only the style ID is stored, and the reader resolves it back to a style object
            // through the document's styles.
            line.Append(Style.ID.ToString(CultureInfo.InvariantCulture));
            line.Append("|tv");
            // String values such as TextValue, ObjectName and FloorType are appended as they are,
            // with no escaping.
            line.Append(TextValue);
            line.Append("|on");
            line.Append(ObjectNumber);
            line.Append("|rm");
            line.Append(((int)RoomMarkerType).ToString(CultureInfo.InvariantCulture));
            line.Append("|nn");
            line.Append(ObjectName);
            line.Append("|ts");
            // "ts" and "th" repeat the data of TextProp1; when reading, the later "ph1" and "ps1"
            // items overwrite what "ts" and "th" set for TextProp1.
            line.Append(TextStyle);
            line.Append("|th");
            line.Append(TextHeight.ToString(CultureInfo.InvariantCulture));
            line.Append("|rt");
            line.Append(((int)RoomType).ToString(CultureInfo.InvariantCulture));
            line.Append("|et");
            line.Append(((int)RoomCategory).ToString(CultureInfo.InvariantCulture));
            line.Append("|ft");
            line.Append(FloorType);
            line.Append("|ms");
            // InvariantCulture makes numbers use '.' whatever the machine locale, so 2.5 is
            // written "2.5" and not "2,5"; the reader parses with the same culture.
            line.Append(MeasurementScale.ToString(CultureInfo.InvariantCulture));
            line.Append("|sb");
            // bool.ToString writes "True" or "False", which Convert.ToBoolean reads back on load.
            line.Append(ShowBorder.ToString(CultureInfo.InvariantCulture));
            line.Append("|ph1");
            line.Append(TextProp1.Height.ToString(CultureInfo.InvariantCulture));
            line.Append("|ps1");
            line.Append(TextProp1.StyleHandle.ToString(CultureInfo.InvariantCulture));
            line.Append("|pr1");
            line.Append(TextProp1.Rotation.ToString(CultureInfo.InvariantCulture));
            line.Append("|ph2");
            line.Append(TextProp2.Height.ToString(CultureInfo.InvariantCulture));
            line.Append("|ps2");
            line.Append(TextProp2.StyleHandle.ToString(CultureInfo.InvariantCulture));
            line.Append("|pr2");
            line.Append(TextProp2.Rotation.ToString(CultureInfo.InvariantCulture));
            line.Append("|blh");
            // The layer is stored both by handle ("blh") and by name ("bln"); the reader tries the
            // handle first and then falls back to the name.
            line.Append(BorderLayer.Handle.ToString(CultureInfo.InvariantCulture));
            line.Append("|bln");
            line.Append(BorderLayer.Name);
            line.Append("|an");
            line.Append(Anno.ToString(CultureInfo.InvariantCulture));
            line.Append("|us");
            line.Append(UserScale.ToString(CultureInfo.InvariantCulture));
            line.Append("|pc");
            line.Append(Precision.ToString(CultureInfo.InvariantCulture));
            line.Append("|mv");
            // Vectors are written as ';'-separated parts: MarkOffset as "x;y;z" and MarkLeader as
            // "x;y".
            line.Append(MarkOffset.X.ToString(CultureInfo.InvariantCulture) + ";" + MarkOffset.Y.ToString(CultureInfo.InvariantCulture) + ";" + MarkOffset.Z.ToString(CultureInfo.InvariantCulture));
            line.Append("|ml");
            line.Append(MarkLeader.X.ToString(CultureInfo.InvariantCulture) + ";" + MarkLeader.Y.ToString(CultureInfo.InvariantCulture));
            line.Append("|vr");
            // Writing "vr" lets the reader tell these records apart from ones without a version,
            // which it treats as version 1.
            line.Append(Version.ToString(CultureInfo.InvariantCulture));
            return line.ToString();
        }
        /// <summary>
        /// Passes this marker and the database's conversion factor to AreaMarkerBuilder, which
        /// turns the polyline into the list of entities returned through ents.
        /// </summary>
        public void GetEntities(Polyline pline, out List<Entity> ents)
        {
            ents = new AreaMarkerBuilder(this, Helpers.DatabaseHelper.GetConversionFactor()).GetEntities(pline);
        }

        /// <summary>
        /// Получает из строки XData данные и заполняет ими текущий экземпляр класса
        /// </summary>
        public override void FromXDataString(string[] data)
        {
            // Any exception while parsing stops the loop and sets Correct to false, and the fields
            // read before it keep their new values.
            try
            {
                EntityType = EntityTypeEnum.AreaMark;
                int prefixLength;

                double x;
                double y;
                double z;

                // Becomes true only when a "vr" item is read, and is used to tell older records
                // apart after the loop.
                bool isversion = false;
                foreach (var d in data)
                {
                    // Items of two characters or fewer hold no value and are skipped; for example,
                    // "tv" with an empty text is dropped, so TextValue keeps its previous value.
                    if (d.Length <= 2)
                    {
                        continue;
                    }

                    prefixLength = 2;//префикс 2 символа
                    // Two-letter prefixes are tried first; "ph1" and other three-letter prefixes
                    // match no two-letter case and fall through to default.
                    switch (d.Substring(0, prefixLength))
                    {
                        case "xd":
                            //XData всегда есть                            
                            break;
                        case "si":
                            {
                                var styleId = Convert.ToInt64(d.Substring(prefixLength, d.Length - prefixLength), CultureInfo.InvariantCulture);
                                // The ID is looked up among the document's AreaMark styles, and
                                // the result is cast to AreaMarkerStyleClass.
                                var style = (AreaMarkerStyleClass)MainClass.GetStylesByDoc(null).GetStyle(EntityTypeEnum.AreaMark, styleId);
                                Style = style;
                                break;
                            }
                        case "tv":
                            TextValue = d.Substring(prefixLength, d.Length - prefixLength);
                            break;
                        case "on":
                            ObjectNumber = d.Substring(prefixLength, d.Length - prefixLength);
                            break;
                        case "rm":
                            RoomMarkerType = (RoomMarkerTypeEnum)Convert.ToInt32(d.Substring(prefixLength, d.Length - prefixLength), CultureInfo.InvariantCulture);
                            break;
                        case "nn":
                            ObjectName = d.Substring(prefixLength, d.Length - prefixLength);
                            break;
                        case "ts":
                            TextStyle = d.Substring(prefixLength, d.Length - prefixLength);
                            break;
                        case "th":
                            TextHeight = Convert.ToDouble(d.Substring(prefixLength, d.Length - prefixLength), CultureInfo.InvariantCulture);
                            break;
                        case "rt":
                            RoomType = (RoomTypeEnum)Convert.ToInt32(d.Substring(prefixLength, d.Length - prefixLength), CultureInfo.InvariantCulture);
                            break;
                        case "et":
                            RoomCategory = (RoomCategoryEnum)Convert.ToInt32(d.Substring(prefixLength, d.Length - prefixLength), CultureInfo.InvariantCulture);
                            break;
                        case "ft":
                            FloorType = d.Substring(prefixLength, d.Length - prefixLength);
                            break;
                        case "ms":
                            MeasurementScale = Convert.ToDouble(d.Substring(prefixLength, d.Length - prefixLength), CultureInfo.InvariantCulture);
                            break;
                        case "sb":
                            ShowBorder = Convert.ToBoolean(d.Substring(prefixLength, d.Length - prefixLength), CultureInfo.InvariantCulture);
                            break;
                        case "ap":
                            // "ap" items are not written by ToXDataString; each one in the input
                            // adds a point to Points, which is created when it is first needed.
                            string[] rd2 = d.Substring(prefixLength, d.Length - prefixLength).Split(';');
                            // Only pairs of the form "x;y" are accepted; anything else is skipped
                            // without an error. For example, "ap10;20" adds (10, 20, 0).
                            if (rd2.Length == 2)
                            {
                                x = Convert.ToDouble(rd2[0], CultureInfo.InvariantCulture);
                                y = Convert.ToDouble(rd2[1], CultureInfo.InvariantCulture);
                                if (Points == null)
                                {
                                    Points = new List<Point3d>();
                                }
                                Points.Add(new Point3d(x, y, 0d));
                            }
                            break;
                        case "mv":
                            string[] rd = d.Substring(prefixLength, d.Length - prefixLength).Split(';');
                            x = Convert.ToDouble(rd[0], CultureInfo.InvariantCulture);
                            y = Convert.ToDouble(rd[1], CultureInfo.InvariantCulture);
                            // Older records hold only "x;y"; then z is set to 0, e.g. "3;4"
                            // gives (3, 4, 0).
                            z = rd.Length > 2 ? Convert.ToDouble(rd[2], CultureInfo.InvariantCulture) : 0d;
                            MarkOffset = new Vector3d(x, y, z);
                            break;
                        // MarkLeader needs both parts; "ml5" alone gives a one-item array, so
                        // reading rd[1] throws and Correct becomes false.
                        case "ml":
                            rd = d.Substring(prefixLength, d.Length - prefixLength).Split(';');
                            x = Convert.ToDouble(rd[0], CultureInfo.InvariantCulture);
                            y = Convert.ToDouble(rd[1], CultureInfo.InvariantCulture);
                            MarkLeader = new Vector2d(x, y);
                            break;
                        case "an":
                            Anno = Convert.ToBoolean(d.Substring(prefixLength, d.Length - prefixLength), CultureInfo.InvariantCulture);
                            break;
                        case "us":
                            UserScale = Convert.ToDouble(d.Substring(prefixLength, d.Length - prefixLength), CultureInfo.InvariantCulture);
                            break;
                        case "pc":
                            Precision = Convert.ToInt32(d.Substring(prefixLength, d.Length - prefixLength), CultureInfo.InvariantCulture);
                            break;
                        case "vr":
                            Version = Convert.ToInt32(d.Substring(prefixLength, d.Length - prefixLength), CultureInfo.InvariantCulture);
                            // The flag stops the version from being reset to 1 after the loop.
                            isversion = true;
                            break;
                        default:
                            // Three-letter prefixes are checked here, and an item matching none of
                            // them is ignored; because items reaching this point are at least
                            // three characters long, Substring cannot go out of range.
                            prefixLength = 3;
                            switch (d.Substring(0, prefixLength))
                            {
                                case "ph1":
                                    TextProp1.Height = Convert.ToDouble(d.Substring(prefixLength, d.Length - prefixLength), CultureInfo.InvariantCulture);
                                    break;
                                case "ps1":
                                    TextProp1.StyleHandle = Convert.ToInt64(d.Substring(prefixLength, d.Length - prefixLength), CultureInfo.InvariantCulture);
                                    // After the handle is set, the style name is taken from that
                                    // handle so that Name and StyleHandle match.
                                    TextProp1.Name = SupportClass.GetTextStyleNameFromHandle(TextProp1);
                                    break;
                                case "pr1":
                                    TextProp1.Rotation = Convert.ToDouble(d.Substring(prefixLength, d.Length - prefixLength), CultureInfo.InvariantCulture);
                                    break;
                                case "ph2":
                                    TextProp2.Height = Convert.ToDouble(d.Substring(prefixLength, d.Length - prefixLength), CultureInfo.InvariantCulture);
                                    break;
                                case "ps2":
                                    TextProp2.StyleHandle = Convert.ToInt64(d.Substring(prefixLength, d.Length - prefixLength), CultureInfo.InvariantCulture);
                                    TextProp2.Name = SupportClass.GetTextStyleNameFromHandle(TextProp2);
                                    break;
                                case "pr2":
                                    TextProp2.Rotation = Convert.ToDouble(d.Substring(prefixLength, d.Length - prefixLength), CultureInfo.InvariantCulture);
                                    break;
                                case "blh":
                                    long hLay = Convert.ToInt64(d.Substring(prefixLength, d.Length - prefixLength), CultureInfo.InvariantCulture);
                                    // A handle of 0 means no layer is set and is skipped; lookup
                                    // failures and exceptions leave BorderLayer unchanged so that
                                    // "bln" can still resolve the layer.
                                    if (hLay != 0)
                                    {
                                        try
                                        {
                                            var lay = SupportClass.GetLayerNameByHandle(hLay);
                                            if (!string.IsNullOrEmpty(lay))
                                            {
                                                BorderLayer.Name = lay;
                                                BorderLayer.Handle = hLay;
                                            }
                                        }
                                        catch
                                        {
                                        }
                                    }
                                    break;
                                case "bln":
                                    string layername = d.Substring(prefixLength, d.Length - prefixLength);
                                    // The name is resolved only when no handle is known or the
                                    // name read from the handle differs, for example after a layer
                                    // was renamed; when "blh" already resolved the same name, that
                                    // handle is kept.
                                    if (BorderLayer.Handle == 0 || !BorderLayer.Name.Equals(layername, StringComparison.OrdinalIgnoreCase))
                                    {
                                        try
                                        {
                                            ObjectId id = SupportClass.GetLayerIdByName(layername);
                                            // A null ObjectId means there is no layer with this
                                            // name, and BorderLayer is then left as it was.
                                            if (!id.IsNull)
                                            {
                                                BorderLayer.Handle = id.Handle.Value;
                                                BorderLayer.Name = layername;
                                            }
                                        }
                                        catch
                                        {
                                        }
                                    }
                                    break;
                            }
                            break;
                    }
                }

                // Records without "vr" come from before versioning and are marked as version 1.
                if (!isversion)
                {
                    Version = 1;
                }

                // Correct is set only when every item has been parsed without an exception.
                Correct = true;
            }
            catch
            {
                Correct = false;
            }
        }

        /// <summary>
        /// Общая площадь замера
        /// </summary>
        [PropName("totalarea"), Description(""), PropCategory("areamark"), ReadOnly(true), Browsable(true), Find]
        public string TotalArea { get; set; }
        /// <summary>
        /// Текст 1 строки выноски
        /// </summary>
        [PropName("textarea"), Description(""), PropCategory("areamark"), Browsable(true), Find]
        public string TextValue { get; set; }
        /// <summary>
        /// Номер объекта
        /// </summary>
        [PropName("objectnumber"), Description(""), PropCategory("areamark"), Browsable(true), Find]
        public string ObjectNumber { get; set; }
        /// <summary>
        /// Тип выноски помещений
        /// </summary>
        [PropName("roommarkertype"), Description(""), PropCategory("areamark"), Browsable(true), TypeConverter(typeof(EnumTypesConverter))]
        public RoomMarkerTypeEnum RoomMarkerType { get; set; }
        /// <summary>
        /// Наименование объекта
        /// </summary>
        [PropName("objectname"), Description(""), PropCategory("areamark"), Browsable(true), Find]
        public string ObjectName { get; set; }
        /// <summary>
        /// Имя текстового стиля текста выноски и текста значений
        /// </summary>
        [PropName("textstyle"), Description(""), PropCategory("areamark"), Browsable(true), TypeConverter(typeof(TextStyleNameConverter))]
        public string TextStyle
        {
            // Returns TextProp1's name only; the setter keeps TextProp1 and TextProp2 the same.
            get => TextProp1.Name;
            set
            {
                // Both names are set before the lookup, so if the style is not found the names
                // change while both handles keep their old values.
                TextProp1.Name = value;
                TextProp2.Name = value;
                long l = -1;
                // The handle is written only when the lookup succeeds; the -1 starting value is
                // never stored.
                if (SupportClass.GetTextStylesHandle(TextProp1.Name, ref l))
                {
                    TextProp1.StyleHandle = l;
                    TextProp2.StyleHandle = l;
                }
            }
        }
        /// <summary>
        /// Высота текста выноски
        /// </summary>
        [PropName("textheight"), Description(""), PropCategory("areamark"), Browsable(true)]
        public double TextHeight
        {
            // Changes only TextProp1.Height; the height of the value text in TextProp2 is not
            // affected.
            get => TextProp1.Height;
            set => TextProp1.Height = value;
        }
        /// <summary>
        /// Назначение помещения
        /// </summary>
        [PropName("roomtype"), Description(""), PropCategory("areamark"), Browsable(true), TypeConverter(typeof(EnumTypesConverter))]
        public RoomTypeEnum RoomType { get; set; }
        /// <summary>
        /// Категория помещения
        /// </summary>
        [PropName("roomcategory"), Description(""), PropCategory("areamark"), Browsable(true), TypeConverter(typeof(EnumTypesConverter))]
        public RoomCategoryEnum RoomCategory { get; set; }
        /// <summary>
        /// Обозначение перекрытия помещения
        /// </summary>
        [PropName("floortype"), Description(""), PropCategory("areamark"), Browsable(true), Find]
        public string FloorType { get; set; }
        /// <summary>
        /// Масштаб измерения
        /// </summary>
        [PropName("measurementscale"), Description(""), PropCategory("areamark"), Browsable(true)]
        public double MeasurementScale { get; set; }
        /// <summary>
        /// Флаг, отображать ли бордюр выноски
        /// </summary>
        [PropName("showborder"), Description(""), PropCategory("areamark"), Browsable(true), TypeConverter(typeof(BooleanTypeConverter))]
        public bool ShowBorder { get; set; }
        /// <summary>
        /// Имя слоя в котором будет нарисован бордюр
        /// </summary>
        [PropName("borderlayername"), Description(""), PropCategory("areamark"), Browsable(true), TypeConverter(typeof(LayerNameConverter))]
        public string BorderLayerName
        {
            // The name is always stored, and the handle is updated only when GetLayerHandle finds
            // the layer; otherwise the old handle stays.
            get => BorderLayer.Name;
            set
            {
                BorderLayer.Name = value;
                long l = -1;
                if (SupportClass.GetLayerHandle(BorderLayer.Name, ref l))
                {
                    BorderLayer.Handle = l;
                }
            }
        }
        /// <summary>
        /// Флаг, объект является аннотативным
        /// </summary>
        [PropName("anno"), Description(""), PropCategory("areamark"), Browsable(true), TypeConverter(typeof(BooleanTypeConverter))]
        public bool Anno { get; set; }
        /// <summary>
        /// Пользовательский масштаб аннотативного объекта
        /// </summary>
        [PropName("uscale"), Description(""), PropCategory("areamark"), Browsable(true)]
        public double UserScale { get; set; }
        /// <summary>
        /// Точность площади
        /// </summary>
        [PropName("prec"), Description(""), PropCategory("areamark"), Browsable(true)]
        public int Precision { get; set; }

        /// <summary>
        /// Cвойства слоя в котором будет нарисован бордюр
        /// </summary>
        [Browsable(false)]
        public LayerPropClass BorderLayer { get; set; }
        /// <summary>
        /// Стиль выноски
        /// </summary>
        [Browsable(false)]
        public AreaMarkerStyleClass Style { get; set; }

        /// <summary>
        /// Starts with an empty TextPropClass so that TextProp1 is never null before init or a copy
        /// replaces it; ChangeStyle and FromXDataString change it in place.
        /// </summary>
        private TextPropClass p_textprop1 = new TextPropClass();
        /// <summary>
        /// Свойства текста выноски
        /// </summary>
        [Browsable(false)]
        public TextPropClass TextProp1
        {
            get => p_textprop1;
            set => p_textprop1 = value;
        }

        /// <summary>
        /// Starts with an empty TextPropClass for the same reason as TextProp1; it holds the height
        /// used for the marker's value text.
        /// </summary>
        private TextPropClass p_textprop2 = new TextPropClass();
        /// <summary>
        /// Свойства текста значений выноски
        /// </summary>
        [Browsable(false)]
        public TextPropClass TextProp2
        {
            get => p_textprop2;
            set => p_textprop2 = value;
        }

        /// <summary>
        /// Координаты границ фигуры
        /// </summary>
        [Browsable(false)]
        public List<Point3d> Points { get; set; }
        /// <summary>
        /// Вектор смещения выноски
        /// </summary>
        [Browsable(false)]
        public Vector3d MarkOffset { get; set; }
        /// <summary>
        /// Координаты излома выноски
        /// </summary>
        [Browsable(false)]
        public Vector2d MarkLeader { get; set; }
    }
}
