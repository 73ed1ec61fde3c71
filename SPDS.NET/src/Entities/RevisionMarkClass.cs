/*
 * Holds the data of one revision mark and moves it between three forms: the document's revision
 * mark style, a converted mark of the older product, and a '|'-separated XData string. The
 * parameterless constructor, the converter constructor and FromXDataString first run init, which
 * loads the default style, text heights, angular step and scale. Each then overwrites what its
 * source supplies. The converter constructor and FromXDataString set Correct to report whether
 * reading got through. Drawing goes to RevisionMarkBuilder, which reads TextProp, NoteProp, Style
 * and the arrow points and may move PointsOld into Points as offsets from the leader end.
 */
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Geometry;
using SPDS.NET.Interfaces;
using SPDS.NET.Styles;
using Telrarex.Entities;
using System;
using System.Collections.Generic;
using System.Linq;
using System.ComponentModel;
using System.Text;
using System.Globalization;

namespace SPDS.NET.Entities
{
    /// <summary>
    /// Класс отметки о ревизии
    /// принадлежит атрибуту revisionmark
    /// </summary>
    public class RevisionMarkClass : BaseEntityClass, IAnnotative
    {
        /// <summary>
        /// Класс надписи номера ревизии
        /// </summary>
        [Browsable(false)]
        public TextPropClass TextProp { get; set; } = new TextPropClass();

        /// <summary>
        /// Класс надписи примечания
        /// </summary>
        [Browsable(false)]
        public TextPropClass NoteProp  { get; set; } = new TextPropClass();

        /// <summary>
        /// Коллекция точек
        /// </summary>
        [Browsable(false)]
        public List<Vector3d> Points { get;  set; } = new List<Vector3d>();

        /// <summary>
        /// Коллекция точек
        /// </summary>
        [Browsable(false)]
        public List<Point3d> PointsOld { get; set; } = new List<Point3d>();

        /// <summary>
        /// Конструктор простого класса
        /// </summary>
        public RevisionMarkClass()
        {
            // Fills every style-derived field from the document's default revision mark style; no
            // catch surrounds this call, so an exception from the style lookup or the cast in init
            // reaches the caller instead of setting Correct to false.
            init();
            Correct = true;
        }

        /// <summary>
        /// Конструктор класса копированиия
        /// </summary>
        /// <param name="copy"></param>
        public RevisionMarkClass(RevisionMarkClass copy) : base(copy)
        {
            // Style is shared by reference with the source, while TextProp, NoteProp and Points
            // get new instances so edits to the copy leave the source alone; TextProp and NoteProp
            // are replaced after TextStyle is assigned, so their names and handles end up as
            // copies of the source's.
            Style = copy.Style;
            VertexIndex = copy.VertexIndex;
            TextStyle = copy.TextStyle;
            TextValue = copy.TextValue;
            TextProp = new TextPropClass(copy.TextProp);
            NoteProp = new TextPropClass(copy.NoteProp);
            Points = new List<Vector3d>(copy.Points);
            AngularStep = copy.AngularStep;
            Note = copy.Note;
            Anno = copy.Anno;
            UserScale = copy.UserScale;
        }


        /// <summary>
        /// Конструктор класса из конвертора
        /// </summary>
        /// <param name="_ent"></param>
        public RevisionMarkClass(RevisionMark _ent)
        {
            try
            {
                init();


                // Looks for a revision mark style whose Name equals the converted mark's text
                // style name; if none matches, the defaults from init stay and only text, note,
                // points, scale and step below are taken over.
                var markStyles = MainClass.GetStylesByDoc().GetRevisionMarkStyles();
                var markStyle = markStyles.FirstOrDefault(s => s.Name.Equals(_ent.TextStyleName));
                if (markStyle != null)
                    ChangeStyle(markStyle);

                TextValue = _ent.MainText;
                Note = _ent.CommentText;
                // Leader points arrive as absolute positions in PointsOld; GetArrowPoints later
                // turns them into offsets from the leader end and empties this list.
                PointsOld = SupportClass.GetLeaderPoints(_ent.BaseEntity);

                // The source's overall scale replaces the user scale that ChangeStyle may have
                // just set.
                UserScale = _ent.OverallScale;

                // A step value not listed in this switch keeps the step taken from init or from
                // the matched style.
                switch (_ent.AngularStep)
                {

                    case RevisionMarkAngularStep.Arbitrary:
                        AngularStep = AngleStepEnum.Arbitrary;
                        break;

                    case RevisionMarkAngularStep.RevisionMarkAngle15:
                        AngularStep = AngleStepEnum.Angle_15;
                        break;

                    case RevisionMarkAngularStep.RevisionMarkAngle30:
                        AngularStep = AngleStepEnum.Angle_30;
                        break;

                    case RevisionMarkAngularStep.RevisionMarkAngle45:
                        AngularStep = AngleStepEnum.Angle_45;
                        break;

                    case RevisionMarkAngularStep.RevisionMarkAngle90:
                        AngularStep = AngleStepEnum.Angle_90;
                        break;
                }

                Correct = true;

            }
            catch
            {
                // Any exception while reading the source leaves the fields as far as they got and
                // marks the mark as not correct.
                Correct = false;
            }

        }

        /// <summary>
        /// Метод инициализации
        /// и проверки корректности
        /// </summary>
        private void init()
        {

            // Resets type, style, anchor vertex, both text properties, angular step and scale;
            // both labels start with rotation 0 and share the style's text style, the revision
            // number at TextHeight and the note at SmallTextHeight.
            EntityType = EntityTypeEnum.RevisionMark;
            Style = (RevisionMarkStyleClass)MainClass.GetStylesByDoc().GetDefaultStyle(EntityType);
            VertexIndex = 1;

            TextProp = new TextPropClass(Style.TextHeight, 0, Style.TextStyle);
            NoteProp = new TextPropClass(Style.SmallTextHeight, 0, Style.TextStyle);

            AngularStep = Style.AngularStep;

            Anno = Style.Anno;
            UserScale = Style.UserScale;

        }

        /// <summary>
        /// Смена стиля
        /// </summary>
        /// <param name="style"></param>
        public void ChangeStyle(RevisionMarkStyleClass style)
        {
            // Replaces the heights and text style of both labels from the new style but keeps
            // their current rotations; TextValue, Note and the points are left as they are.
            Style = style;

            TextProp = new TextPropClass(style.TextHeight, TextProp.Rotation, style.TextStyle);
            NoteProp = new TextPropClass(style.SmallTextHeight, NoteProp.Rotation, style.TextStyle);

            AngularStep = style.AngularStep;

            Anno = style.Anno;
            UserScale = style.UserScale;

        }

        /// <summary>
        /// Формирование XData
        /// </summary>
        /// <returns></returns>
        public override string ToXDataString(string delim = null)
        {

            // Writes key-value pairs joined by '|', each key two or three letters directly
            // followed by its value; all numbers use the invariant culture, so '.' is the decimal
            // separator whatever the system locale.
            StringBuilder sb = new StringBuilder();

            sb.Append("xd");
            sb.Append(Convert.ToInt32(XDataTypeEnum.RevisionMark).ToString(CultureInfo.InvariantCulture));

            sb.Append("|si");
            sb.Append(Style.ID.ToString(CultureInfo.InvariantCulture));

            sb.Append("|ts");
            // Only the name is written here; the handle follows under ps1 and, on reading,
            // overrides the handle found by this name.
            sb.Append(TextStyle);

            sb.Append("|tv");
            sb.Append(TextValue);

            sb.Append("|nt");
            sb.Append(Note);

            sb.Append("|at");
            sb.Append(((int)AngularStep).ToString(CultureInfo.InvariantCulture));

            sb.Append("|vi");
            sb.Append(VertexIndex.ToString(CultureInfo.InvariantCulture));

            // ph1
            sb.Append("|ph1");
            // The suffix 1 marks the revision number label and 2 the note label; FromXDataString
            // reads these keys in its three-letter switch.
            sb.Append(TextProp.Height.ToString(CultureInfo.InvariantCulture));

            // ps1
            sb.Append("|ps1");
            sb.Append(TextProp.StyleHandle.ToString(CultureInfo.InvariantCulture));
           
            // pr1
            sb.Append("|pr1");
            sb.Append(TextProp.Rotation.ToString(CultureInfo.InvariantCulture));


            // ph2
            sb.Append("|ph2");
            sb.Append(NoteProp.Height.ToString(CultureInfo.InvariantCulture));

            // ps2
            sb.Append("|ps2");
            sb.Append(NoteProp.StyleHandle.ToString(CultureInfo.InvariantCulture));
            
            // pr2
            sb.Append("|pr2");
            sb.Append(NoteProp.Rotation.ToString(CultureInfo.InvariantCulture));

            

            sb.Append("|an");
            // Written as True or False, which Convert.ToBoolean reads back.
            sb.Append(Anno.ToString(CultureInfo.InvariantCulture));

            sb.Append("|us");
            sb.Append(UserScale.ToString(CultureInfo.InvariantCulture));

            // Each arrow offset becomes one av entry with X and Y only; Z is dropped and read back
            // as 0. For example an offset of (10, -2.5, 0) is written as |av10;-2.5.
            foreach (var point in Points)
            {
                sb.Append("|av");
                sb.Append(point.X.ToString(CultureInfo.InvariantCulture));
                sb.Append(";");
                sb.Append(point.Y.ToString(CultureInfo.InvariantCulture));
            }

            return sb.ToString();
        }

        public void GetEntities(Polyline pline, out List<Entity> ents)
        {
            // Builds new drawing entities for the leader polyline; as a side effect the builder
            // may fill Points from PointsOld.
            ents = new RevisionMarkBuilder(this, Helpers.DatabaseHelper.GetConversionFactor()).GetEntities(pline);
        }

        /// <summary>
        /// Заполнение полей класса из XData строк
        /// </summary>
        /// <param name="data"></param>
        /// <returns></returns>
        public override void FromXDataString(string[] data)
        {
            try
            {

                // Defaults from init stand for any key missing from data; Points and PointsOld are
                // not cleared here, so entries read below are appended to whatever the lists
                // already hold.
                init();
                EntityType = EntityTypeEnum.RevisionMark;

                foreach (var str in data)
                {

                    // Entries of two characters or fewer carry no value and are skipped.
                    if (str.Length <= 2)
                        continue;

                    // Keys are first tried as two letters; an entry that matches none of them
                    // falls through to the three-letter switch below.
                    int i = 2;

                    var key = str.Substring(0, i);

                    switch (key)
                    {
                        // The type marker itself is not checked.
                        case "xd":
                            continue;

                        // стиль отметки
                        case "si":

                            // An ID that matches no style of the document yields a new blank
                            // RevisionMarkStyleClass rather than null, so later Style accesses
                            // still have an object.
                            var value = Convert.ToInt64(str.Substring(i, str.Length - i), CultureInfo.InvariantCulture);
                            Style = MainClass.GetStylesByDoc().GetStyle(EntityTypeEnum.RevisionMark, value) as RevisionMarkStyleClass ?? new RevisionMarkStyleClass();
                            continue;

                        // Имя текстового стиля
                        case "ts":
                            // Goes through the TextStyle setter, which writes the name into both
                            // labels and looks up its handle.
                            TextStyle = str.Substring(i, str.Length - i);
                            continue;

                        // Текст номера ревизии
                        case "tv":
                            TextValue = str.Substring(i, str.Length - i);
                            continue;

                        // Текст примечания
                        case "nt":
                            Note = str.Substring(i, str.Length - i);
                            continue;

                        // Шаг угла
                        case "at":
                            AngularStep = (AngleStepEnum)Convert.ToInt32(str.Substring(i, str.Length - i), CultureInfo.InvariantCulture);
                            continue;

                        case "vi":
                            VertexIndex = Convert.ToInt32(str.Substring(i, str.Length - i), CultureInfo.InvariantCulture);
                            continue;

                        // точки
                        case "ap":

                            // ap entries hold absolute coordinates as 'x;y' and go to PointsOld;
                            // ToXDataString never writes this key, so once the points have been
                            // converted and saved only av offsets remain. A value without exactly
                            // one ';' is skipped, while a non-numeric part throws.
                            var apvalue = str.Substring(i, str.Length - i);
                            var aparr = apvalue.Split(';');

                            if (aparr.Length != 2)
                                continue;

                            var apx = Convert.ToDouble(aparr[0], CultureInfo.InvariantCulture);
                            var apy = Convert.ToDouble(aparr[1], CultureInfo.InvariantCulture);

                            PointsOld.Add(new Point3d(apx, apy, 0));

                            continue;

                        // точки
                        case "av":

                            // av entries hold offsets from the leader end in the same 'x;y' form
                            // and are used directly as arrow vectors.
                            var avvalue = str.Substring(i, str.Length - i);
                            var avarr = avvalue.Split(';');

                            if (avarr.Length != 2)
                                continue;

                            var avx = Convert.ToDouble(avarr[0], CultureInfo.InvariantCulture);
                            var avy = Convert.ToDouble(avarr[1], CultureInfo.InvariantCulture);

                            Points.Add(new Vector3d(avx, avy, 0));

                            continue;

                        // аннотативность
                        case "an":
                            Anno = Convert.ToBoolean(str.Substring(i, str.Length - i), CultureInfo.InvariantCulture);
                            continue;

                        // масштаб пользователя
                        case "us":
                            UserScale = Convert.ToDouble(str.Substring(i, str.Length - i), CultureInfo.InvariantCulture);
                            continue;
                    }

                    // Reached only when the two-letter key matched nothing, e.g. 'ph1' is first
                    // tried as 'ph'; the three-letter key then sets height, style handle or
                    // rotation of the revision number (suffix 1) or of the note (suffix 2).
                    // Entries matching neither switch are ignored.
                    i = 3;

                    key = str.Substring(0, i);

                    switch (key)
                    {

                        // ----------- номер ревизии
                        case "ph1":
                            TextProp.Height = Convert.ToDouble(str.Substring(i, str.Length - i), CultureInfo.InvariantCulture);
                            continue;

                        case "ps1":
                            // The handle read here replaces the one found from the ts name, and
                            // the name is then derived again from this handle, so where both
                            // disagree the handle wins.
                            TextProp.StyleHandle = Convert.ToInt64(str.Substring(i, str.Length - i), CultureInfo.InvariantCulture);
                            TextProp.Name = SupportClass.GetTextStyleNameFromHandle(TextProp);
                            continue;

                        case "pr1":
                            TextProp.Rotation = Convert.ToDouble(str.Substring(i, str.Length - i), CultureInfo.InvariantCulture);
                            continue;

                        // ----------- примечание
                        case "ph2":
                            NoteProp.Height = Convert.ToDouble(str.Substring(i, str.Length - i), CultureInfo.InvariantCulture);
                            continue;

                        case "ps2":
                            NoteProp.StyleHandle = Convert.ToInt64(str.Substring(i, str.Length - i), CultureInfo.InvariantCulture);
                            NoteProp.Name = SupportClass.GetTextStyleNameFromHandle(NoteProp);

                            continue;

                        case "pr2":
                            NoteProp.Rotation = Convert.ToDouble(str.Substring(i, str.Length - i), CultureInfo.InvariantCulture);
                            continue;

                    }

                }

                // Reached only if every entry parsed; a malformed number or boolean anywhere
                // aborts the loop.
                Correct = true;

            }
            catch
            {
                // Fields read before the failing entry keep their new values; the rest stay at the
                // init defaults.
                Correct = false;
            }

        }


        /// <summary>
        /// Аннотативность
        /// </summary>
        [PropName("anno")]
        [Description("")]
        [PropCategory("revisionmark")]
        [Browsable(true)]
        [TypeConverter(typeof(BooleanTypeConverter))]
        public bool Anno { get; set; }

        /// <summary>
        /// Масштаб пользователя
        /// </summary>
        [PropName("uscale")]
        [Description("")]
        [PropCategory("revisionmark")]
        [Browsable(true)]
        public double UserScale { get; set; }

        /// <summary>
        /// Имя текстового стиля
        /// </summary>
        [PropName("textstyle")]
        [Description("")]
        [PropCategory("revisionmark")]
        [Browsable(true)]
        [TypeConverter(typeof(TextStyleNameConverter))]
        public string TextStyle { 
            
            // Both labels share one text style: the getter reports TextProp's name, the setter
            // writes the name into both and, only when the name resolves to a handle, sets that
            // handle on both; otherwise the old handles stay.
            get => TextProp.Name;
            set 
            { 
                TextProp.Name = value;
                NoteProp.Name = value;

                long handle = -1;
                if (SupportClass.GetTextStylesHandle(TextProp.Name, ref handle))
                {
                    TextProp.StyleHandle = handle;
                    NoteProp.StyleHandle = handle;
                }
            }
        }

        /// <summary>
        /// Строчка текста
        /// </summary>
        [PropName("textvalue")]
        [Description("")]
        [PropCategory("revisionmark")]
        [Browsable(true)]
        [Find]
        public string TextValue { get; set; }

        /// <summary>
        /// Высота текста
        /// </summary>
        [PropName("textheight")]
        [Description("")]
        [PropCategory("revisionmark")]
        [Browsable(true)]
        public double TextHeight
        {
            // TextHeight and SmallTextHeight forward to TextProp and NoteProp, so ChangeStyle,
            // which replaces those objects, overwrites both heights with the style's values.
            get => TextProp.Height;
            set { TextProp.Height = value; }

        }

        /// <summary>
        /// Высота текста примечания
        /// </summary>
        [PropName("stextheight")]
        [Description("")]
        [PropCategory("revisionmark")]
        [Browsable(true)]
        public double SmallTextHeight
        {
            get => NoteProp.Height;
            set { NoteProp.Height = value; }

        }

        /// <summary>
        /// Примечание
        /// </summary>
        [PropName("note")]
        [Description("")]
        [PropCategory("revisionmark")]
        [Browsable(true)]
        public string Note { get; set; }

        /// <summary>
        /// Шаг углов
        /// </summary>
        [PropName("astep")]
        [Description("Шаг угла")]
        [PropCategory("revisionmark")]
        [Browsable(true)]
        [TypeConverter(typeof(EnumTypesConverter))]
        public AngleStepEnum AngularStep { get; set; }


        /// <summary>
        /// Стиль отметки
        /// </summary>
        [Browsable(false)]
        public RevisionMarkStyleClass Style { get; set;} 

        /// <summary>
        /// Индекс вершины привязки
        /// </summary>
        [Browsable(false)]
        public int VertexIndex { get; set; }



    }


}
