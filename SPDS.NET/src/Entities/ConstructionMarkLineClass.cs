/*
 * Holds the data of a construction line marking: two texts, their text properties, alignment, an
 * offset along the line in percent, an annotative flag, a user scale and a style. An instance
 * starts from the document's default style, from another instance, or from a LineConstructionMark
 * matched to a style by name. ToXDataString packs the fields into one string of prefixed parts
 * separated by '|', and FromXDataString reads such parts back. GetEntities hands the instance to
 * ConstructionMarkLineBuilder to get the texts to draw, and Correct reports whether building or
 * reading succeeded.
 */
using System;
using System.Linq;
using System.Text;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Runtime;
using Autodesk.AutoCAD.Geometry;
using Autodesk.AutoCAD.Colors;
using System.Windows;
using System.ComponentModel;
using SPDS.NET.Helpers;
using SPDS.NET.Interfaces;
using SPDS.NET.Styles;

namespace SPDS.NET.Entities
{
    /// <summary>
    /// Класс - маркировка линии конструкции
    /// </summary>
    public class ConstructionMarkLineClass : BaseEntityClass, IAnnotative
    {
        #region PRIVATE
        #region свойства

        //свойства текстов
        private TextPropClass p_textprops = new TextPropClass();

        #endregion

        #region конструкторы        
        /// <summary>
        /// конструктор по умолчанию
        /// </summary>
        public ConstructionMarkLineClass()
        {
            // init fills every field from the document's default style before Correct is set.
            init();
            Correct = true;
        }

        
        /// <summary>
        /// Copies each field; TextProps gets a new TextPropClass built from the source's text
        /// properties, while Style is the same reference.
        /// </summary>
        public ConstructionMarkLineClass(ConstructionMarkLineClass copy) : base(copy)
        {
            Style = copy.Style;
            Text1 = copy.Text1;
            Text2 = copy.Text2;          
            TextProps = new TextPropClass(copy.TextProps);
            TextAlignment = copy.TextAlignment;
            StartOffset = copy.StartOffset;
            Anno = copy.Anno;
            UserScale = copy.UserScale;
        }

        /// <summary>
        /// Builds the marking from a Telrarex construction mark. Any exception leaves Correct false
        /// instead of being passed on.
        /// </summary>
        public ConstructionMarkLineClass(Telrarex.Entities.LineConstructionMark _lc, Polyline _pl)
        {
            // init runs first so that every field has a default value before the source mark's
            // values are applied.
            try
            {
                init();

                //получим стили маркировки:
                var styles = MainClass.GetStylesByDoc(null).GetCLineMarkStyles();

                //поиск среди стилей стиля с именем равным имени стиля исходного объекта
                var _style = styles.FirstOrDefault(s => s.Name.Equals(_lc.StyleName));
                // If no style has the same name (the comparison is case-sensitive), the default
                // style set by init stays.
                if (_style != null)
                {
                    ChangeStyle(_style);
                }
                // Applied after ChangeStyle, so the source's scale replaces the one the style has
                // just set.
                UserScale = _lc.OverallScale;
                Text1 = _lc.MainText;
                Text2 = _lc.SecondaryText;
                // Rebuilt from the current style with rotation 0, replacing the text properties
                // that ChangeStyle produced.
                TextProps = new TextPropClass(Style.TextHeight, 0, Style.TextStyle);
                // Alignment types not listed here keep the style's alignment.
                switch (_lc.TextAlignment)
                {
                    case TextAlignmentType.LeftAlignment:
                        TextAlignment = AlignmentSideEnum.Left;
                        break;
                    case TextAlignmentType.CenterAlignment:
                        TextAlignment = AlignmentSideEnum.Center;
                        break;
                    case TextAlignmentType.RightAlignment:
                        TextAlignment = AlignmentSideEnum.Rigth;
                        break;
                }

                // 50 places the texts at the middle of the line, since the builder reads
                // StartOffset as a percentage of the line length.
                StartOffset = 50;
                Correct = true;
            }
            catch
            {
                // Any exception leaves the fields set so far in place and marks the object as not
                // correct.
                Correct = false;
            }
        }
        #endregion

        #endregion

        #region PUBLIC
        #region свойства
        /// <summary>
        /// Инициализация
        /// </summary>
        private void init()
        {
            // EntityType is set first because it is the key for the default style lookup on the
            // next line.
            EntityType = EntityTypeEnum.ConstructionMarkLine;
            // The returned style is cast directly, so a default style of another type throws
            // instead of giving null.
            Style = (ConstructionLineMarkStyleClass)MainClass.GetStylesByDoc(null).GetDefaultStyle(EntityType);
            Text1 = "";
            Text2 = "";
            TextProps = new TextPropClass(Style.TextHeight, 0, Style.TextStyle);
            TextAlignment = Style.TextAlignment;
            Anno = Style.Anno;
            UserScale = Style.UserScale;
        }

        /// <summary>
        /// Смена стиля
        /// </summary>
        public void ChangeStyle(ConstructionLineMarkStyleClass style)
        {
            // Takes the height and text style from the new style but keeps the current rotation;
            // alignment, annotative flag and scale are overwritten with the style's values.
            Style = style;
            TextProps = new TextPropClass(style.TextHeight, TextProps.Rotation, style.TextStyle);
            TextAlignment = style.TextAlignment;
            Anno = style.Anno;
            UserScale = style.UserScale;
        }

        /// <summary>
        /// When true, the builder also multiplies its factor by the overall scale from
        /// SupportClass.GetOverallScale.
        /// </summary>
        [PropName("anno")]
        [Description("")]
        [PropCategory("cline")]
        [Browsable(true)]
        [TypeConverter(typeof(BooleanTypeConverter))]
        public bool Anno { get; set; }
       
        /// <summary>
        /// Multiplier applied to the conversion factor in ConstructionMarkLineBuilder.
        /// </summary>
        [PropName("uscale")]
        [Description("")]
        [PropCategory("cline")]
        [Browsable(true)]
        public double UserScale { get; set; } 
        /// <summary>
        /// Первый текст
        /// </summary>
        [PropName("textstring1")]
        [Description("")]
        [PropCategory("cline")]
        [Browsable(true)]
        [Find]
        public string Text1 { get; set; }



        /// <summary>
        /// Второй  текст
        /// </summary>
        [PropName("textstring2")]
        [Description("")]
        [PropCategory("cline")]
        [Browsable(true)]
        [Find]
        public string Text2 { get; set; }



        /// <summary>
        /// Выравнивание текста
        /// </summary>
        [PropName("textalign")]
        [Description("")]
        [PropCategory("cline")]
        [Browsable(true)]
        [TypeConverter(typeof(EnumTypesConverter))]
        public AlignmentSideEnum TextAlignment { get; set; }
     
        /// <summary>
        /// Reads and writes the name held in TextProps. The setter also looks up the style's handle
        /// and stores it, but if the lookup fails, the previous StyleHandle stays alongside the new
        /// name.
        /// </summary>
        [PropName("textstyle")]
        [Description("")]
        [PropCategory("cline")]
        [Browsable(true)]
        [TypeConverter(typeof(TextStyleNameConverter))]
        public string TextStyle
        {
            get => TextProps.Name;
            set
            {
                TextProps.Name = value;
                long handle = -1; //Получаем хэндл стиля текста. 
                if (SupportClass.GetTextStylesHandle(TextProps.Name, ref handle))
                {
                    TextProps.StyleHandle = handle;
                }
            }
        }

        /// <summary>
        /// Passes straight through to TextProps.Height; the builder multiplies it by its scale for
        /// the drawn text.
        /// </summary>
        [PropName("textheight")]
        [Description("")]
        [PropCategory("cline")]
        [Browsable(true)]
        public double TextHeight
        {
            get
            {
                return TextProps.Height;
            }
            set
            {
                TextProps.Height = value;
            }
        }
        /// <summary>
        /// Стиль
        /// </summary>
        [Browsable(false)]
        public ConstructionLineMarkStyleClass Style { get; set; }



        /// <summary>
        /// Текст
        /// </summary>
        [Browsable(false)]
        public TextPropClass TextProps
        {
            get
            {
                return p_textprops;
            }
            // Replacing the object changes which TextPropClass TextStyle and TextHeight read and
            // write.
            set
            {
                p_textprops = value;
            }
        }

        /// <summary>
        /// смещение от начала
        /// </summary>
        [Browsable(false)]
        public double StartOffset { get; set; }

        #endregion

        #region методы
        /// <summary>
        ///  Перегрузка метода для записи данных в строку
        /// </summary>
        public override string ToXDataString(string delim = null)
        {
            // The result is xd5, then |si with the style ID and |t1 and |t2 with the texts, then
            // the ta, so, tph, tps, tpr, an and us parts, each a prefix followed by its value.
            // Numbers use the invariant culture, so the string reads back the same under any
            // locale.
            StringBuilder sb = new StringBuilder();
            //добавляем данные блока
            sb.Append("xd"); // 0 
            // The number 5 follows the leading xd directly; FromXDataString skips any part that
            // begins with xd.
            sb.Append(5.ToString(System.Globalization.CultureInfo.InvariantCulture));
                //Добавляем данные
                //Название стиля 
                sb.Append("|si");
                // The style is stored by ID, not by name, and FromXDataString looks it up by that
                // ID.
                sb.Append(Style.ID.ToString(System.Globalization.CultureInfo.InvariantCulture));
                sb.Append("|t1");
                sb.Append(Text1);
                sb.Append("|t2");
                // An empty Text2 yields just |t2, a two-character part that FromXDataString
                // ignores, so the text reads back empty.
                sb.Append(Text2);
                sb.Append("|ta");
                sb.Append(((int)TextAlignment).ToString(System.Globalization.CultureInfo.InvariantCulture));
                sb.Append("|so");
                sb.Append(StartOffset.ToString(System.Globalization.CultureInfo.InvariantCulture));
                sb.Append("|tph");
                sb.Append(TextProps.Height.ToString(System.Globalization.CultureInfo.InvariantCulture));
                sb.Append("|tps");
                sb.Append(TextProps.StyleHandle.ToString(System.Globalization.CultureInfo.InvariantCulture));
                sb.Append("|tpr");
                sb.Append(TextProps.Rotation.ToString(System.Globalization.CultureInfo.InvariantCulture));
                sb.Append("|an");
                // Boolean is written as True or False, which Convert.ToBoolean parses on read.
                sb.Append(Anno.ToString(System.Globalization.CultureInfo.InvariantCulture));
                sb.Append("|us");
                sb.Append(UserScale.ToString(System.Globalization.CultureInfo.InvariantCulture));



            return sb.ToString();
        }

        public void GetEntities(Polyline pline, out System.Collections.Generic.List<Entity> ents)
        {
            // A new builder is made on every call, using the database's current conversion factor.
            ents = new ConstructionMarkLineBuilder(this, DatabaseHelper.GetConversionFactor()).GetEntities(pline);
        }

        /// <summary>
        /// Takes the string already split into parts. Text1 and Text2 are cleared first, so a text
        /// missing from the input comes back empty rather than keeping its previous value; other
        /// fields keep what they had.
        /// </summary>
        public override void FromXDataString(string[] _data)
        {
            try
            {

                Text1 = "";
                Text2 = "";
                EntityType = EntityTypeEnum.ConstructionMarkLine;

                foreach (string data in _data)
                {
                    //Первые 2 символа - тип данных 
                    //Остальное - значение
                    int len;
                    // Parts of two characters or fewer carry no value and are skipped, which also
                    // keeps Substring(0, 3) below in range.
                    if (data.Length > 2)
                    {
                        len = 2;
                        // Two-letter prefixes are tried first and end with continue. A part not
                        // matched here, such as tph, falls through to the three-letter switch; no
                        // two-letter case is tp, so the text property parts are not caught early.
                        switch (data.Substring(0, len))
                        {
                            ////////////////////////////////
                            case "xd":
                                continue;

                            ////////////////////////////////
                            //Ид стиля 
                            case "si":
                                long id = Convert.ToInt64(data.Substring(len, data.Length - len), System.Globalization.CultureInfo.InvariantCulture);
                                Style = MainClass.GetStylesByDoc(null).GetStyle(EntityTypeEnum.ConstructionMarkLine, id) as ConstructionLineMarkStyleClass;

                                // An ID that matches no style gets a new
                                // ConstructionLineMarkStyleClass instead of a null Style.
                                if (Style == null)
                                {
                                    Style = new ConstructionLineMarkStyleClass();
                                }

                                continue;

                            ////////////////////////////////
                            //текст 1
                            case "t1":
                                Text1 = data.Substring(len, data.Length - len);
                                continue;

                            ////////////////////////////////
                            //текст 2
                            case "t2":
                                Text2 = data.Substring(len, data.Length - len);
                                continue;

                            ////////////////////////////////
                            //выравнивание
                            case "ta":
                                // The integer is cast to the enum as written, with no range check.
                                TextAlignment = (AlignmentSideEnum)Convert.ToInt32(data.Substring(len, data.Length - len), System.Globalization.CultureInfo.InvariantCulture);
                                continue;

                            ////////////////////////////////
                            //смщение от начала 
                            case "so":
                                StartOffset = Convert.ToDouble(data.Substring(len, data.Length - len), System.Globalization.CultureInfo.InvariantCulture);
                                continue;

                            ////////////////////////////////
                            //аннтнотативность
                            case "an":
                                Anno =  Convert.ToBoolean(data.Substring(len, data.Length - len), System.Globalization.CultureInfo.InvariantCulture);
                                continue;

                            ////////////////////////////////
                            //масштаб
                            case "us":
                                 UserScale =  Convert.ToDouble(data.Substring(len, data.Length - len), System.Globalization.CultureInfo.InvariantCulture);
                                 continue;
                        }

                        len = 3;
                        switch (data.Substring(0, len))
                        {
                            ////////////////////////////////
                            //свойства текста 
                            ////////////////////////////////
                            //Высота шрифта
                            case "tph":
                                TextProps.Height = Convert.ToDouble(data.Substring(len, data.Length - len), System.Globalization.CultureInfo.InvariantCulture);
                                // break leaves only the switch, so the loop moves on to the next
                                // part just as continue would.
                                break;

                            ////////////////////////////////
                            //Стиль шрифта
                            case "tps":
                                TextProps.StyleHandle = Convert.ToInt64(data.Substring(len, data.Length - len), System.Globalization.CultureInfo.InvariantCulture);
                                // The name is looked up after the handle is stored, since the
                                // lookup receives TextProps with the handle now in it.
                                TextProps.Name = SupportClass.GetTextStyleNameFromHandle(TextProps);
                                continue;

                            ////////////////////////////////
                            //Поворот
                            case "tpr":
                                TextProps.Rotation = Convert.ToDouble(data.Substring(len, data.Length - len), System.Globalization.CultureInfo.InvariantCulture);
                                break;
                        }
                    }
                }
                Correct = true;
            }
            catch
            {
                // A part that fails to convert stops the parsing; fields read before it keep their
                // new values and Correct becomes false.
                Correct = false;
            }
        }
       

        #endregion
        #endregion
    }
}
