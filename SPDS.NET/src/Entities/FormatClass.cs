/*
 * Holds one sheet format: paper size A0 to A5, orientation, multiplicity, the copier's name, stamp
 * offsets and four stamp border handles, plus its style. An instance is filled in one of four
 * ways: from the document's default format style, from an XML Item element with strict attribute
 * checks, from an external format entity, or from tagged extended-data entries via
 * FromXDataString. FromXDataString mirrors ToXDataString. The static GetSize turns format,
 * orientation and multiplicity into sheet dimensions, and GetPoint derives inner frame corners
 * from them. GetEntities hands the object to FormatBuilder to draw the frame at the database
 * conversion factor.
 */
#pragma warning disable SA1615 // Element return value should be documented
#pragma warning disable SA1649 // File name should match first type name

using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;
using System.Windows;
using System.Xml;
using System.Xml.Serialization;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Geometry;
using Autodesk.AutoCAD.GraphicsInterface;
using SPDS.NET.Helpers;
using SPDS.NET.Styles;
using Telrarex.Entities;

namespace SPDS.NET.Entities
{
    /// <summary>
    ///     Формат.
    /// </summary>
    public class FormatClass : BaseEntityClass
    {
        /// <summary>
        ///     Ручка объекта нижней границы штампа.
        /// </summary>
        [Browsable(false)]
        [XmlIgnore]
        public long Handle_Bottom { get; set; } = -1;

        /// <summary>
        ///     Ручка объекта верхней границы штампа.
        /// </summary>
        [Browsable(false)]
        [XmlIgnore]
        public long Handle_Top { get; set; } = -1;

        /// <summary>
        ///     Ручка объекта левой границы штампа.
        /// </summary>
        [Browsable(false)]
        [XmlIgnore]
        public long Handle_Left { get; set; } = -1;

        /// <summary>
        ///     Ручка объекта правой границы штампа.
        /// </summary>
        [Browsable(false)]
        [XmlIgnore]
        public long Handle_Right { get; set; } = -1;

        /// <summary>
        ///     Формат.
        /// </summary>
        public FormatClass()
        {
            // A new format copies format, orientation, multiplicity and copier from the document's
            // default format style. Version is fixed at 22, which FormatBuilder and GetPoint test
            // when choosing the single A4 landscape frame layout.
            EntityType = EntityTypeEnum.Format;
            // The direct cast throws InvalidCastException if the default style for this entity
            // type is not a FormatStyleClass.
            Style = (FormatStyleClass)MainClass.GetStylesByDoc().GetDefaultStyle(EntityType);
            FormatValue = Style.FormatValue;
            Orientation = Style.Orientation;
            Multi = Style.Multi;
            CopyBy = Style.CopyBy;
            Version = 22;
            Correct = true;
        }

        /// <summary>
        ///     Формат.
        /// </summary>
        /// <param name="reader">Объект XmlReader, по атрибутам которого будут заполнены свойства объекта.</param>
        public FormatClass(XmlReader reader)
        {
            // Attributes are checked one by one, and the first missing or malformed one throws
            // InvalidDataException naming it. No style attribute is read, so Style always comes
            // from the document default.
            if (reader == null)
            {
                throw new ArgumentNullException(nameof(reader));
            }

            EntityType = EntityTypeEnum.Format;
            Style = (FormatStyleClass)MainClass.GetStylesByDoc().GetDefaultStyle(EntityType);
            Name = reader.GetAttribute("Name");
            if (string.IsNullOrEmpty(Name))
            {
                throw new InvalidDataException("Invalid xml value of attribute Name");
            }

            Category = reader.GetAttribute("Category");
            if (string.IsNullOrEmpty(Category))
            {
                throw new InvalidDataException("Invalid xml value of attribute Category");
            }

            // CopyBy is not validated; a missing attribute leaves it null.
            CopyBy = reader.GetAttribute("CopyBy");
            // The value is upper-cased with the invariant culture, so "a3" and "A3" both match. A
            // missing attribute becomes null through ?. and falls to the throwing default.
            switch (reader.GetAttribute("Format")?.ToUpper(CultureInfo.InvariantCulture))
            {
                case "A5":
                    FormatValue = FormatTypeEnum.A5;
                    break;
                case "A4":
                    FormatValue = FormatTypeEnum.A4;
                    break;
                case "A3":
                    FormatValue = FormatTypeEnum.A3;
                    break;
                case "A2":
                    FormatValue = FormatTypeEnum.A2;
                    break;
                case "A1":
                    FormatValue = FormatTypeEnum.A1;
                    break;
                case "A0":
                    FormatValue = FormatTypeEnum.A0;
                    break;
                default:
                    throw new InvalidDataException("Invalid xml value of attribute Format");
            }

            // Lower-casing lets "Landscape" and "PORTRAIT" match as well.
            switch (reader.GetAttribute("Orientation")?.ToLower(CultureInfo.InvariantCulture))
            {
                case "landscape":
                    Orientation = FormatOrientationTypeEnum.landscape;
                    break;
                case "portrait":
                    Orientation = FormatOrientationTypeEnum.portrait;
                    break;
                default:
                    throw new InvalidDataException("Invalid xml value of attribute Orientation");
            }

            // Multi must parse as an integer from 1 to 9; "0", "10" and "x" all throw. The check
            // is not tied to GetMultiplies, so A0 landscape with Multi 5 passes here and GetSize
            // then returns the single-sheet A0 size.
            if (!int.TryParse(reader.GetAttribute("Multi"), out var multi) || multi is < 1 or > 9)
            {
                throw new InvalidDataException("Invalid xml value of attribute Multi");
            }

            Multi = multi;
            // Stamp offsets only need to parse as integers; any value, negative included, is
            // accepted.
            if (!int.TryParse(reader.GetAttribute("Stamp_Bottom"), out var n1))
            {
                throw new InvalidDataException("Invalid xml value of attribute Stamp_Bottom");
            }

            Stamp_Bottom = n1;
            if (!int.TryParse(reader.GetAttribute("Stamp_Top"), out var n2))
            {
                throw new InvalidDataException("Invalid xml value of attribute Stamp_Top");
            }

            Stamp_Top = n2;
            if (!int.TryParse(reader.GetAttribute("Stamp_Left"), out var n3))
            {
                throw new InvalidDataException("Invalid xml value of attribute Stamp_Left");
            }

            Stamp_Left = n3;
            if (!int.TryParse(reader.GetAttribute("Stamp_Right"), out var n4))
            {
                throw new InvalidDataException("Invalid xml value of attribute Stamp_Right");
            }

            Stamp_Right = n4;
            Version = 22;
            Correct = true;
        }

        /// <summary>
        ///     Формат.
        /// </summary>
        /// <param name="ent">Объект формата библиотеки Сибирь архитектура, по свойствам которого будут заполнены свойства объекта.</param>
        public FormatClass(Telrarex.Entities.Format ent)
        {
            // Style is replaced only when a document format style has exactly the source entity's
            // style name; otherwise this constructor leaves Style unassigned.
            var workStyles = MainClass.GetStylesByDoc().GetFormatStyles();
            // FirstOrDefault takes the first style whose name matches with ordinal, case-sensitive
            // comparison.
            var styleFormat = workStyles.FirstOrDefault(s => s.Name == ent.StyleName);
            if (styleFormat != null)
            {
                Style = styleFormat;
            }

            // An exception while reading the source entity's values is caught and marks the object
            // Correct = false instead of propagating.
            try
            {
                // A designation outside A5 to A0 matches no case, and FormatValue keeps its
                // current value.
                switch (ent.Designation)
                {
                    case FormatDesignation.A5:
                        FormatValue = FormatTypeEnum.A5;
                        break;
                    case FormatDesignation.A4:
                        FormatValue = FormatTypeEnum.A4;
                        break;
                    case FormatDesignation.A3:
                        FormatValue = FormatTypeEnum.A3;
                        break;
                    case FormatDesignation.A2:
                        FormatValue = FormatTypeEnum.A2;
                        break;
                    case FormatDesignation.A1:
                        FormatValue = FormatTypeEnum.A1;
                        break;
                    case FormatDesignation.A0:
                        FormatValue = FormatTypeEnum.A0;
                        break;
                }

                switch (ent.Orientation)
                {
                    case FormatOrientation.Landscape:
                        Orientation = FormatOrientationTypeEnum.landscape;
                        break;
                    case FormatOrientation.Portrait:
                        Orientation = FormatOrientationTypeEnum.portrait;
                        break;
                }

                // The multiplicity is copied without the 1 to 9 range check the XML constructor
                // applies.
                Multi = ent.Multiplicity;
                CopyBy = ent.Surname;
                Correct = true;
            }
            catch
            {
                Correct = false;
            }
        }

        /// <inheritdoc />
        public override string ToXDataString(string delim = null)
        {
            // Builds one string of entries joined by '|', each a two-letter tag followed directly
            // by its value, for example "|mt3" for Multi 3. FromXDataString picks fields by tag,
            // not by position, so the order here does not bind the reader.
            StringBuilder result = new StringBuilder();
            result.Append("xd");
            // The leading "xd" entry carries a fixed number, and FromXDataString skips it.
            result.Append(19.ToString(CultureInfo.InvariantCulture));
            result.Append("|si");
            result.Append(Style.ID.ToString(CultureInfo.InvariantCulture));
            result.Append("|vr");
            result.Append(Version.ToString(CultureInfo.InvariantCulture));
            result.Append("|ct");
            // A null Category, Name or CopyBy appends nothing and leaves a bare two-letter tag.
            // FromXDataString skips such entries, so the property is left untouched on reading.
            result.Append(Category);
            result.Append("|nm");
            result.Append(Name);
            result.Append("|fv");
            // Enums are stored as their integer values and cast back on reading, so renumbering
            // FormatTypeEnum or FormatOrientationTypeEnum changes the meaning of stored data.
            result.Append(((int)FormatValue).ToString(CultureInfo.InvariantCulture));
            result.Append("|or");
            result.Append(((int)Orientation).ToString(CultureInfo.InvariantCulture));
            result.Append("|mt");
            result.Append(Multi.ToString(CultureInfo.InvariantCulture));
            result.Append("|cb");
            result.Append(CopyBy);
            result.Append("|sb");
            result.Append(Stamp_Bottom.ToString(CultureInfo.InvariantCulture));
            result.Append("|st");
            result.Append(Stamp_Top.ToString(CultureInfo.InvariantCulture));
            result.Append("|sl");
            result.Append(Stamp_Left.ToString(CultureInfo.InvariantCulture));
            result.Append("|sr");
            result.Append(Stamp_Right.ToString(CultureInfo.InvariantCulture));
            result.Append("|hb");
            // Handles that were never assigned are written as -1.
            result.Append(Handle_Bottom.ToString(CultureInfo.InvariantCulture));
            result.Append("|ht");
            result.Append(Handle_Top.ToString(CultureInfo.InvariantCulture));
            result.Append("|hl");
            result.Append(Handle_Left.ToString(CultureInfo.InvariantCulture));
            result.Append("|hr");
            result.Append(Handle_Right.ToString(CultureInfo.InvariantCulture));
            return result.ToString();
        }

        public void GetEntities(Polyline pline, out List<Entity> ents)
        {
            // Each call creates a new builder, with DatabaseHelper.GetConversionFactor() as the
            // scale for every drawn offset and text height.
            ents = new FormatBuilder(this, DatabaseHelper.GetConversionFactor()).GetEntities(pline);
        }

        /// <inheritdoc />
        public override void FromXDataString(string[] data)
        {
            // Unknown tags are ignored, and each known tag overwrites its property, so a repeated
            // tag keeps its last value. A parse failure such as "mtabc" makes Convert.ToInt32
            // throw FormatException. That stops the loop and sets Correct = false, while fields
            // read before it stay assigned.
            try
            {
                foreach (var line in data)
                {
                    // An entry of two characters or fewer has no value; skipping it also keeps
                    // Substring(0, 2) from throwing on shorter strings.
                    if (line.Length <= 2)
                    {
                        continue;
                    }

                    // The tag is always the first two characters, and the value is everything
                    // after them.
                    const int n = 2;
                    switch (line.Substring(0, n))
                    {
                        case "xd":
                            break;
                        case "si":
                            {
                                var styleId = Convert.ToInt64(line.Substring(n, line.Length - n), CultureInfo.InvariantCulture);
                                // If GetStyle does not yield a FormatStyleClass, for an unknown ID
                                // or another style type, a fresh FormatStyleClass is used, so
                                // Style is not left null.
                                Style = MainClass.GetStylesByDoc().GetStyle(EntityTypeEnum.Format, styleId) as FormatStyleClass ??
                                            new FormatStyleClass();
                                break;
                            }

                        case "vr":
                            Version = Convert.ToInt32(line.Substring(n, line.Length - n), CultureInfo.InvariantCulture);
                            break;
                        case "fv":
                            // The integer is cast without a range check. A number naming no
                            // FormatTypeEnum member then matches no case in GetSize, which returns
                            // its 297 by 210 fallback.
                            FormatValue = (FormatTypeEnum)Convert.ToInt32(line.Substring(n, line.Length - n), CultureInfo.InvariantCulture);
                            break;
                        case "or":
                            Orientation = (FormatOrientationTypeEnum)Convert.ToInt32(line.Substring(n, line.Length - n), CultureInfo.InvariantCulture);
                            break;
                        case "mt":
                            Multi = Convert.ToInt32(line.Substring(n, line.Length - n), CultureInfo.InvariantCulture);
                            break;
                        case "cb":
                            CopyBy = line.Substring(n, line.Length - n);
                            break;
                        case "sb":
                            Stamp_Bottom = Convert.ToInt32(line.Substring(n, line.Length - n), CultureInfo.InvariantCulture);
                            break;
                        case "st":
                            Stamp_Top = Convert.ToInt32(line.Substring(n, line.Length - n), CultureInfo.InvariantCulture);
                            break;
                        case "sl":
                            Stamp_Left = Convert.ToInt32(line.Substring(n, line.Length - n), CultureInfo.InvariantCulture);
                            break;
                        case "sr":
                            Stamp_Right = Convert.ToInt32(line.Substring(n, line.Length - n), CultureInfo.InvariantCulture);
                            break;
                        case "hb":
                            Handle_Bottom = Convert.ToInt64(line.Substring(n, line.Length - n), CultureInfo.InvariantCulture);
                            break;
                        case "ht":
                            Handle_Top = Convert.ToInt64(line.Substring(n, line.Length - n), CultureInfo.InvariantCulture);
                            break;
                        case "hl":
                            Handle_Left = Convert.ToInt64(line.Substring(n, line.Length - n), CultureInfo.InvariantCulture);
                            break;
                        case "hr":
                            Handle_Right = Convert.ToInt64(line.Substring(n, line.Length - n), CultureInfo.InvariantCulture);
                            break;
                        case "ct":
                            Category = line.Substring(n, line.Length - n);
                            break;
                        case "nm":
                            Name = line.Substring(n, line.Length - n);
                            break;
                    }
                }

                // Correct becomes true only when every entry was parsed without an exception.
                Correct = true;
            }
            catch
            {
                Correct = false;
            }
        }

        /// <summary>
        ///     Коэффициенты кратности в зависимости от типа формата и его ориентацией.
        /// </summary>
        /// <param name="orientation">Ориентация формата.</param>
        /// <param name="formatType">Тип формата.</param>
        /// <returns>Коэффициенты кратности.</returns>
        public static List<int> GetMultiplies(FormatOrientationTypeEnum orientation, FormatTypeEnum formatType)
        {
            // Only landscape formats have multiples above 1, and each list matches the multi cases
            // GetSize handles for that format. For example, A2 gives [1, 3, 4, 5] and GetSize has
            // cases 3, 4 and 5 for A2. A new list is built on each call.
            if (orientation == FormatOrientationTypeEnum.landscape)
            {
                switch (formatType)
                {
                    case FormatTypeEnum.A0:
                        return [1, 2, 3];
                    case FormatTypeEnum.A1:
                        return [1, 3, 4];
                    case FormatTypeEnum.A2:
                        return [1, 3, 4, 5];
                    case FormatTypeEnum.A3:
                        return [1, 3, 4, 5, 6, 7];
                    case FormatTypeEnum.A4:
                        return [1, 3, 4, 5, 6, 7, 8, 9];
                    case FormatTypeEnum.A5:
                        return [1];
                }
            }

            // Reached for portrait and for a format value that matches no landscape case.
            return [1];
        }

        /// <summary>
        ///     Размер формата в зависимости от его типа, ориентации и кратности.
        /// </summary>
        /// <param name="formatType">Тип формата.</param>
        /// <param name="orientation">Ориентация формата.</param>
        /// <param name="multi">Кратность формата.</param>
        /// <returns>Размер формата.</returns>
        public static Size GetSize(FormatTypeEnum formatType, FormatOrientationTypeEnum orientation, int multi)
        {
            // 297 by 210 is kept when formatType matches no case in either branch.
            var l = 297;
            var h = 210;
            // Landscape puts the longer side in l; a multiple raises h and extends l. For example,
            // A4 landscape with Multi 3 returns Size(630, 297).
            if (orientation == FormatOrientationTypeEnum.landscape)
            {
                switch (formatType)
                {
                    case FormatTypeEnum.A0:
                        l = 1189;
                        h = 841;
                        // Multi 1, or any value not listed, keeps the single sheet; A0 with Multi
                        // 4 stays 1189 by 841.
                        switch (multi)
                        {
                            case 2:
                                h = 1189;
                                l = 1682;
                                break;
                            case 3:
                                h = 1189;
                                l = 2523;
                                break;
                        }

                        break;
                    case FormatTypeEnum.A1:
                        l = 841;
                        h = 594;
                        switch (multi)
                        {
                            case 3:
                                h = 841;
                                l = 1783;
                                break;
                            case 4:
                                h = 841;
                                l = 2378;
                                break;
                        }

                        break;
                    case FormatTypeEnum.A2:
                        l = 594;
                        h = 420;
                        switch (multi)
                        {
                            case 3:
                                h = 594;
                                l = 1261;
                                break;
                            case 4:
                                h = 594;
                                l = 1682;
                                break;
                            case 5:
                                h = 594;
                                l = 2102;
                                break;
                        }

                        break;
                    case FormatTypeEnum.A3:
                        l = 420;
                        h = 297;
                        switch (multi)
                        {
                            case 3:
                                h = 420;
                                l = 891;
                                break;
                            case 4:
                                h = 420;
                                l = 1189;
                                break;
                            case 5:
                                h = 420;
                                l = 1486;
                                break;
                            case 6:
                                h = 420;
                                l = 1783;
                                break;
                            case 7:
                                h = 420;
                                l = 2080;
                                break;
                        }

                        break;
                    case FormatTypeEnum.A4:
                        l = 297;
                        h = 210;
                        switch (multi)
                        {
                            case 3:
                                h = 297;
                                l = 630;
                                break;
                            case 4:
                                h = 297;
                                l = 841;
                                break;
                            case 5:
                                h = 297;
                                l = 1051;
                                break;
                            case 6:
                                h = 297;
                                l = 1261;
                                break;
                            case 7:
                                h = 297;
                                l = 1471;
                                break;
                            case 8:
                                h = 297;
                                l = 1682;
                                break;
                            case 9:
                                h = 297;
                                l = 1892;
                                break;
                        }

                        break;
                    // A5 has no multiples, so multi is ignored.
                    case FormatTypeEnum.A5:
                        l = 210;
                        h = 148;
                        break;
                }
            }
            else
            {
                // Portrait swaps the sides and ignores multi entirely; A3 portrait with Multi 4
                // returns Size(297, 420).
                switch (formatType)
                {
                    case FormatTypeEnum.A0:
                        h = 1189;
                        l = 841;
                        break;
                    case FormatTypeEnum.A1:
                        h = 841;
                        l = 594;
                        break;
                    case FormatTypeEnum.A2:
                        h = 594;
                        l = 420;
                        break;
                    case FormatTypeEnum.A3:
                        h = 420;
                        l = 297;
                        break;
                    case FormatTypeEnum.A4:
                        h = 297;
                        l = 210;
                        break;
                    case FormatTypeEnum.A5:
                        h = 210;
                        l = 148;
                        break;
                }
            }

            // Width holds the length l and Height the height h.
            return new Size(l, h);
        }

        /// <summary>
        ///     Размер формата.
        /// </summary>
        /// <returns>Размер формата.</returns>
        public Point2d GetSize()
        {
            // X carries the length and Y the height, which is how FormatBuilder and GetPoint read
            // them.
            var sz = GetSize(FormatValue, Orientation, Multi);
            return new Point2d(sz.Width, sz.Height);
        }

        /// <summary>
        ///     Точка формата.
        /// </summary>
        /// <param name="_insertionpoint">Точка вставки формата.</param>
        /// <param name="cf">Коэффициент масштабирования.</param>
        /// <param name="_pnt">Позиция точки.</param>
        /// <returns>Точка формата.</returns>
        public Point3d GetPoint(Point3d _insertionpoint, double cf, SidePointTypeEnum _pnt)
        {
            // Returns a corner of the inner frame, not of the sheet, at the insets FormatBuilder
            // draws, with l, h and every inset multiplied by cf. For A3 landscape at cf 1 from (0,
            // 0), BottomLeft is (20, 5) and TopRight is (415, 292).
            var sz = GetSize();
            var l = sz.X * cf;
            var h = sz.Y * cf;
            Point3d p1, p2, p3, p4;
            // Single A4 landscape from Version 22 upward uses the 5 and 20-at-top insets; every
            // other format uses 20 at the left and 5 elsewhere.
            if (FormatValue == FormatTypeEnum.A4 && Orientation == FormatOrientationTypeEnum.landscape && Multi == 1 && Version >= 22)
            {
                p1 = SupportClass.Point3dIncrease(_insertionpoint, 5.0 * cf, 5.0 * cf);
                p2 = SupportClass.Point3dIncrease(_insertionpoint, l - 5.0 * cf, 5.0 * cf);
                p3 = SupportClass.Point3dIncrease(_insertionpoint, 5.0 * cf, h - 20.0 * cf);
                p4 = SupportClass.Point3dIncrease(_insertionpoint, l - 5.0 * cf, h - 20.0 * cf);
            }
            else
            {
                p1 = SupportClass.Point3dIncrease(_insertionpoint, 20.0 * cf, 5.0 * cf);
                p2 = SupportClass.Point3dIncrease(_insertionpoint, l - 5.0 * cf, 5.0 * cf);
                p3 = SupportClass.Point3dIncrease(_insertionpoint, 20.0 * cf, h - 5.0 * cf);
                p4 = SupportClass.Point3dIncrease(_insertionpoint, l - 5.0 * cf, h - 5.0 * cf);
            }

            switch (_pnt)
            {
                case SidePointTypeEnum.BottomLeft:
                    return p1;
                case SidePointTypeEnum.BottomRight:
                    return p2;
                case SidePointTypeEnum.TopLeft:
                    return p3;
                case SidePointTypeEnum.TopRight:
                    return p4;
                // Any other side value falls back to the bottom-right corner, the same as
                // BottomRight.
                default:
                    return p2;
            }
        }

        /// <summary>
        ///     Тип формата.
        /// </summary>
        [PropName("format")]
        [Description("")]
        [PropCategory("format")]
        [Browsable(true)]
        [TypeConverter(typeof(EnumTypesConverter))]
        [XmlAttribute("Format")]
        public FormatTypeEnum FormatValue { get; set; }

        /// <summary>
        ///     Ориентация формата.
        /// </summary>
        [PropName("orientf")]
        [Description("")]
        [PropCategory("format")]
        [Browsable(true)]
        [TypeConverter(typeof(EnumTypesConverter))]
        [XmlAttribute("Orientation")]
        public FormatOrientationTypeEnum Orientation { get; set; }

        /// <summary>
        ///     Кратность формата.
        /// </summary>
        [PropName("multi")]
        [Description("")]
        [PropCategory("format")]
        [Browsable(true)]
        [XmlAttribute("Multi")]
        public int Multi { get; set; }

        /// <summary>
        ///     Копировал.
        /// </summary>
        [PropName("copyby")]
        [Description("")]
        [PropCategory("format")]
        [Browsable(true)]
        [XmlAttribute("CopyBy")]
        public string CopyBy { get; set; }

        /// <summary>
        ///     Стиль объекта.
        /// </summary>
        [Browsable(false)]
        public FormatStyleClass Style { get; set; }

        /// <summary>
        ///     Категория элемента.
        /// </summary>
        [Browsable(false)]
        [XmlAttribute("Category")]
        public string Category { get; set; }

        /// <summary>
        ///     Имя элемента.
        /// </summary>
        [Browsable(false)]
        [XmlAttribute("Name")]
        public string Name { get; set; }

        /// <summary>
        ///     Отступ нижней границы от края формата.
        /// </summary>
        [Browsable(false)]
        [XmlAttribute("Stamp_Bottom")]
        public int Stamp_Bottom { get; set; }

        /// <summary>
        ///     Отступ верхней границы от края формата.
        /// </summary>
        [Browsable(false)]
        [XmlAttribute("Stamp_Top")]
        public int Stamp_Top { get; set; }

        /// <summary>
        ///     Отступ левой границы от края формата.
        /// </summary>
        [Browsable(false)]
        [XmlAttribute("Stamp_Left")]
        public int Stamp_Left { get; set; }

        /// <summary>
        ///     Отступ правой границы от края формата.
        /// </summary>
        [Browsable(false)]
        [XmlAttribute("Stamp_Right")]
        public int Stamp_Right { get; set; }
    }
}
