/*
 * Holds the Russian and English wording of the room area marker's prompts, result messages,
 * property labels and choice values, and returns the one for a language chosen once at
 * construction. Each text is stored as a two-element list of strings, with the Russian entry at
 * index 0 and the English entry at index 1. Each internal read-only property indexes its own list
 * with the same stored number. Some lists are filled by collection initializers at their
 * declaration and the rest by paired Add calls in the constructor. Field initializers run before
 * the constructor body, so every list already exists when those Add calls reach it.
 */
namespace SPDS.NET.Language
{
    /// <summary>
    /// An instance holds nothing besides the language index and the text lists, and no member
    /// changes the index after construction. One instance therefore answers every lookup for a
    /// single language, and a caller that needs the other language has to create a second instance.
    /// </summary>
    public class LanguageAreaMarkerClass
    {
        /// <summary>
        /// Index into every text list, taken from the numeric value of the LanguageEnum passed to
        /// the constructor. Every list ends up with exactly two entries, so only 0 (Russian) and 1
        /// (English) select a text. Any other value, including a negative one, makes each getter
        /// throw ArgumentOutOfRangeException from the List indexer on its first read, not during
        /// construction.
        /// </summary>
        private int p_li;

        /// <summary>
        /// Stores the language index, then appends both translations of each text that has no
        /// initializer. The order inside each pair matters: the first Add lands at index 0 and must
        /// be the Russian text, and the second lands at index 1 and must be the English one.
        /// Swapping a pair returns the wrong language for that property. Dropping one entry leaves
        /// a single-element list, so reads with index 1 throw. The enum value is never checked
        /// here.
        /// </summary>
        public LanguageAreaMarkerClass(LanguageEnum _li)
        {
            // The cast keeps the enum's underlying integer, and every getter uses it directly as a
            // list position, so the numeric values of the enum members decide which slot each
            // language reads.
            this.p_li = (int) _li;
            // Prompts for interactive input begin with a newline character, so each one starts on
            // a fresh line of output. The labels and choice values added further down carry no
            // leading newline.
            this.p_useinner.Add("\nУчитывать внутренние контуры:");
            this.p_useinner.Add("\nConsider inner islands:");
            // The first-point and next-point prompts form a pair, one for the opening pick and one
            // for each pick after it, read through PickFirstPoint and PickNextPoint.
            this.p_pickfirstpoint.Add("\nУкажите первую точку:");
            this.p_pickfirstpoint.Add("\nPick first point:");
            this.p_picknextpoint.Add("\nУкажите следуюшую точку:");
            this.p_picknextpoint.Add("\nPick next point:");
            this.p_defineinnerisland.Add("\nОпределите внутренний контур:");
            this.p_defineinnerisland.Add("\nDefine inner island:");
            this.p_pickinsertionpoint.Add("\nУкажите точку вставки маркера:");
            this.p_pickinsertionpoint.Add("\nPick marker insertion point:");
            // Result messages for converting an area mark entity: the first pair is read through
            // ConvertError for failure, the second through ConvertOK for success, and both start
            // with a newline like the prompts.
            this.p_converterror.Add("\nНе удалось преобразовать объект 'Обозначение помещения'");
            this.p_converterror.Add("\nFailed to convert entity 'Area Mark'");
            this.p_convertok.Add("\nОбъект 'Обозначение помещения' успешно преобразован.");
            this.p_convertok.Add("\nEntity 'Area Mark' successfully converted.");
            this.p_addvertex.Add("\nУкажите положение новой вершины:");
            this.p_addvertex.Add("\nSpecify new vertex position:");
            // Labels for numeric settings put a short symbol and the millimetre unit in brackets,
            // such as e1 or r, in both languages. The symbol text is therefore the same whichever
            // slot is read, and only the words around it change.
            this.p_textverticaloffset.Add("Вертикальное смещение текста (e1, мм)");
            this.p_textverticaloffset.Add("Text vertical offset (e1, mm)");
            this.p_texthorizontaloffset.Add("Горизонтальное смещение текста (e2, мм)");
            this.p_texthorizontaloffset.Add("Text horizontal offset (e2, mm)");
            this.p_decimalseparator.Add("Десятичный разделитель");
            this.p_decimalseparator.Add("Decimal separator");
            this.p_radius.Add("Радиус маркера (r, мм)");
            this.p_radius.Add("Marker radius (r, mm)");
            this.p_smalltextheight.Add("Высота малого текста (h1, мм)");
            this.p_smalltextheight.Add("Small text height (h1, mm)");
            this.p_textheight.Add("Высота текста (h, мм)");
            this.p_textheight.Add("Text height (h, mm)");
            this.p_arrowsize.Add("Размер стрелки (s, мм)");
            this.p_arrowsize.Add("Arrow size (s, mm)");
            this.p_style.Add("Стиль");
            this.p_style.Add("Style");
            this.p_totalarea.Add("Общая площадь");
            this.p_totalarea.Add("Total area");
            this.p_objectnumber.Add("Номер объекта");
            this.p_objectnumber.Add("Object number");
            this.p_markertype.Add("Тип маркера помещения");
            this.p_markertype.Add("Marker type");
            this.p_objectname.Add("Название объекта");
            this.p_objectname.Add("Object name");
            this.p_textstyle.Add("Стиль текста");
            this.p_textstyle.Add("Text style");
            // A second text-height label with no symbol or unit, read through PTextHeight. It is a
            // separate list from the bracketed label read through TextHeight, so each can be
            // changed without affecting the other.
            this.p_ptextheight.Add("Высота текста");
            this.p_ptextheight.Add("Text height");
            this.p_roomtype.Add("Назначение помещения");
            this.p_roomtype.Add("Room type");
            this.p_roomcategory.Add("Категория помещения");
            this.p_roomcategory.Add("Room category");
            this.p_floortype.Add("Тип пола");
            this.p_floortype.Add("Floor type");
            // Heading for the explosion hazard category, translated normally; the eight values
            // that follow it are not translated.
            this.p_explosivetype.Add("Категория взрывопожарной опасности");
            this.p_explosivetype.Add("Explosion hazard category");
            // The explosion hazard category values hold the same Cyrillic text in both slots, so
            // ExplosiveType1 through ExplosiveType8 return identical strings whatever the language
            // index is.
            this.p_explosivetype1.Add("А");
            this.p_explosivetype1.Add("А");
            this.p_explosivetype2.Add("Б");
            this.p_explosivetype2.Add("Б");
            this.p_explosivetype3.Add("В1");
            this.p_explosivetype3.Add("В1");
            this.p_explosivetype4.Add("В2");
            this.p_explosivetype4.Add("В2");
            this.p_explosivetype5.Add("В3");
            this.p_explosivetype5.Add("В3");
            this.p_explosivetype6.Add("В4");
            this.p_explosivetype6.Add("В4");
            this.p_explosivetype7.Add("Г");
            this.p_explosivetype7.Add("Г");
            this.p_explosivetype8.Add("Д");
            this.p_explosivetype8.Add("Д");
            // Marker type choices differ between the two languages only in the word before the
            // number. The number itself is identical in both slots.
            this.p_type1.Add("Тип 1");
            this.p_type1.Add("Type 1");
            this.p_type2.Add("Тип 2");
            this.p_type2.Add("Type 2");
            this.p_type3.Add("Тип 3");
            this.p_type3.Add("Type 3");
            this.p_type4.Add("Тип 4");
            this.p_type4.Add("Type 4");
            this.p_type5.Add("Тип 5");
            this.p_type5.Add("Type 5");
            // Room purpose values are Russian in both slots, so an instance built with index 1
            // still returns the Russian words for RoomLiving, RoomDomestic, RoomOffice and
            // RoomService.
            this.p_roomliving.Add("Жилое");
            this.p_roomliving.Add("Жилое");
            this.p_roomdomestic.Add("Бытовое");
            this.p_roomdomestic.Add("Бытовое");
            this.p_roomoffice.Add("Офисное");
            this.p_roomoffice.Add("Офисное");
            this.p_roomservice.Add("Служебное");
            this.p_roomservice.Add("Служебное");
            // Room category values repeat the same eight letters as the explosion hazard values.
            // They sit in separate lists read through separate properties, so a change to one set
            // does not alter the other.
            this.p_roomcategory1.Add("А");
            this.p_roomcategory1.Add("А");
            this.p_roomcategory2.Add("Б");
            this.p_roomcategory2.Add("Б");
            this.p_roomcategory3.Add("В1");
            this.p_roomcategory3.Add("В1");
            this.p_roomcategory4.Add("В2");
            this.p_roomcategory4.Add("В2");
            this.p_roomcategory5.Add("В3");
            this.p_roomcategory5.Add("В3");
            this.p_roomcategory6.Add("В4");
            this.p_roomcategory6.Add("В4");
            this.p_roomcategory7.Add("Г");
            this.p_roomcategory7.Add("Г");
            this.p_roomcategory8.Add("Д");
            this.p_roomcategory8.Add("Д");
            // Last pair filled by the constructor. The remaining lists with two entries are given
            // them by their initializers.
            this.p_showborder.Add("Показывать контур");
            this.p_showborder.Add("Show boundary");
        }

        /// <summary>
        /// Each field from here on follows one pattern: a private list with two slots and an
        /// internal getter that returns the slot chosen by p_li. Lists declared with an empty
        /// initializer, like this one, get entries only from the constructor's Add calls.
        /// </summary>
        private System.Collections.Generic.List<string> p_useinner =
            new System.Collections.Generic.List<string>();

        internal string UseInner
        {
            // Reads the slot directly with no fallback. A list holding fewer than p_li + 1 entries
            // throws on access; for example, an empty list fails even for index 0.
            get { return this.p_useinner[this.p_li]; }
        }

        private System.Collections.Generic.List<string> p_pickfirstpoint =
            new System.Collections.Generic.List<string>();

        internal string PickFirstPoint
        {
            get { return this.p_pickfirstpoint[this.p_li]; }
        }

        /// <summary>
        /// Filled by a collection initializer instead of the constructor. The entry order still has
        /// to be Russian then English so that it lines up with p_li like every other list.
        /// </summary>
        private System.Collections.Generic.List<string> p_pickinnerpoint =
            new System.Collections.Generic.List<string>()
            {
                "\nУкажите точку внутри контура помещения:",
                "\nPick a point inside the boundary:"
            };

        /// <summary>
        /// Returns the prompt for picking a point inside a room boundary; its sibling BoundaryError
        /// holds the message for failing to get a closed contour.
        /// </summary>
        internal string PickInnerPoint
        {
            get { return this.p_pickinnerpoint[this.p_li]; }
        }

        /// <summary>
        /// Message for a boundary that could not be closed, also filled at declaration and also
        /// starting with a newline, like the other prompts and messages.
        /// </summary>
        private System.Collections.Generic.List<string> p_boundaryerror =
            new System.Collections.Generic.List<string>()
            {
                "\nНе удалось получить замкнутый контур помещения",
                "\nFailed to get a closed room contour"
            };

        internal string BoundaryError
        {
            get { return this.p_boundaryerror[this.p_li]; }
        }

        private System.Collections.Generic.List<string> p_picknextpoint =
            new System.Collections.Generic.List<string>();

        internal string PickNextPoint
        {
            get { return this.p_picknextpoint[this.p_li]; }
        }

        /// <summary>
        /// The island prompt pairs with the UseInner question filled first in the constructor; both
        /// are read through separate properties and neither depends on the other's content.
        /// </summary>
        private System.Collections.Generic.List<string> p_defineinnerisland =
            new System.Collections.Generic.List<string>();

        internal string DefineInnerIsland
        {
            get { return this.p_defineinnerisland[this.p_li]; }
        }

        /// <summary>
        /// Prompt for placing the marker, separate from the leader-position prompt read through
        /// EnterLeaderPos near the end of the class.
        /// </summary>
        private System.Collections.Generic.List<string> p_pickinsertionpoint =
            new System.Collections.Generic.List<string>();

        internal string PickInsertionPoint
        {
            get { return this.p_pickinsertionpoint[this.p_li]; }
        }

        private System.Collections.Generic.List<string> p_converterror =
            new System.Collections.Generic.List<string>();

        internal string ConvertError
        {
            get { return this.p_converterror[this.p_li]; }
        }

        private System.Collections.Generic.List<string> p_convertok =
            new System.Collections.Generic.List<string>();

        internal string ConvertOK
        {
            get { return this.p_convertok[this.p_li]; }
        }

        /// <summary>
        /// Prompt for the position of an added vertex, kept apart from the first-point and
        /// next-point prompts.
        /// </summary>
        private System.Collections.Generic.List<string> p_addvertex =
            new System.Collections.Generic.List<string>();

        internal string AddVertex
        {
            get { return this.p_addvertex[this.p_li]; }
        }

        private System.Collections.Generic.List<string> p_textverticaloffset =
            new System.Collections.Generic.List<string>();

        internal string TextVerticalOffset
        {
            get { return this.p_textverticaloffset[this.p_li]; }
        }

        private System.Collections.Generic.List<string> p_texthorizontaloffset =
            new System.Collections.Generic.List<string>();

        internal string TextHorizontalOffset
        {
            get { return this.p_texthorizontaloffset[this.p_li]; }
        }

        /// <summary>
        /// Label only; the separator character itself is not stored in this class.
        /// </summary>
        private System.Collections.Generic.List<string> p_decimalseparator =
            new System.Collections.Generic.List<string>();

        internal string DecimalSeparator
        {
            get { return this.p_decimalseparator[this.p_li]; }
        }

        private System.Collections.Generic.List<string> p_radius =
            new System.Collections.Generic.List<string>();

        internal string Radius
        {
            get { return this.p_radius[this.p_li]; }
        }

        private System.Collections.Generic.List<string> p_smalltextheight =
            new System.Collections.Generic.List<string>();

        internal string SmallTextHeight
        {
            get { return this.p_smalltextheight[this.p_li]; }
        }

        private System.Collections.Generic.List<string> p_textheight =
            new System.Collections.Generic.List<string>();

        internal string TextHeight
        {
            get { return this.p_textheight[this.p_li]; }
        }

        private System.Collections.Generic.List<string> p_arrowsize =
            new System.Collections.Generic.List<string>();

        internal string ArrowSize
        {
            get { return this.p_arrowsize[this.p_li]; }
        }

        private System.Collections.Generic.List<string> p_style =
            new System.Collections.Generic.List<string>();

        internal string Style
        {
            get { return this.p_style[this.p_li]; }
        }

        private System.Collections.Generic.List<string> p_totalarea =
            new System.Collections.Generic.List<string>();

        internal string TotalArea
        {
            get { return this.p_totalarea[this.p_li]; }
        }

        /// <summary>
        /// Label filled at declaration with a short collection initializer; the two strings must
        /// keep the Russian-then-English order.
        /// </summary>
        private System.Collections.Generic.List<string> p_textarea =
            new System.Collections.Generic.List<string> {"Текст", "Text"};

        internal string TextArea
        {
            get { return this.p_textarea[this.p_li]; }
        }

        private System.Collections.Generic.List<string> p_objectnumber =
            new System.Collections.Generic.List<string>();

        internal string ObjectNumber
        {
            get { return this.p_objectnumber[this.p_li]; }
        }

        private System.Collections.Generic.List<string> p_markertype =
            new System.Collections.Generic.List<string>();

        internal string MarkerType
        {
            get { return this.p_markertype[this.p_li]; }
        }

        private System.Collections.Generic.List<string> p_objectname =
            new System.Collections.Generic.List<string>();

        internal string ObjectName
        {
            get { return this.p_objectname[this.p_li]; }
        }

        private System.Collections.Generic.List<string> p_textstyle =
            new System.Collections.Generic.List<string>();

        internal string TextStyle
        {
            get { return this.p_textstyle[this.p_li]; }
        }

        /// <summary>
        /// Backs PTextHeight, the label without symbol or unit, as opposed to p_textheight, which
        /// backs TextHeight.
        /// </summary>
        private System.Collections.Generic.List<string> p_ptextheight =
            new System.Collections.Generic.List<string>();

        internal string PTextHeight
        {
            get { return this.p_ptextheight[this.p_li]; }
        }

        private System.Collections.Generic.List<string> p_roomtype =
            new System.Collections.Generic.List<string>();

        internal string RoomType
        {
            get { return this.p_roomtype[this.p_li]; }
        }

        private System.Collections.Generic.List<string> p_roomcategory =
            new System.Collections.Generic.List<string>();

        internal string RoomCategory
        {
            get { return this.p_roomcategory[this.p_li]; }
        }

        private System.Collections.Generic.List<string> p_floortype =
            new System.Collections.Generic.List<string>();

        internal string FloorType
        {
            get { return this.p_floortype[this.p_li]; }
        }

        /// <summary>
        /// The five marker type lists are independent, so adding a sixth type means a new list, a
        /// new pair of Add calls in the constructor and a new getter, all three kept in step.
        /// </summary>
        private System.Collections.Generic.List<string> p_type1 =
            new System.Collections.Generic.List<string>();

        internal string Type1
        {
            get { return this.p_type1[this.p_li]; }
        }

        private System.Collections.Generic.List<string> p_type2 =
            new System.Collections.Generic.List<string>();

        internal string Type2
        {
            get { return this.p_type2[this.p_li]; }
        }

        private System.Collections.Generic.List<string> p_type3 =
            new System.Collections.Generic.List<string>();

        internal string Type3
        {
            get { return this.p_type3[this.p_li]; }
        }

        private System.Collections.Generic.List<string> p_type4 =
            new System.Collections.Generic.List<string>();

        internal string Type4
        {
            get { return this.p_type4[this.p_li]; }
        }

        private System.Collections.Generic.List<string> p_type5 =
            new System.Collections.Generic.List<string>();

        internal string Type5
        {
            get { return this.p_type5[this.p_li]; }
        }

        /// <summary>
        /// Room purpose values; each of the four lists holds one word repeated in both slots.
        /// </summary>
        private System.Collections.Generic.List<string> p_roomliving =
            new System.Collections.Generic.List<string>();

        internal string RoomLiving
        {
            get { return this.p_roomliving[this.p_li]; }
        }

        private System.Collections.Generic.List<string> p_roomdomestic =
            new System.Collections.Generic.List<string>();

        internal string RoomDomestic
        {
            get { return this.p_roomdomestic[this.p_li]; }
        }

        private System.Collections.Generic.List<string> p_roomoffice =
            new System.Collections.Generic.List<string>();

        internal string RoomOffice
        {
            get { return this.p_roomoffice[this.p_li]; }
        }

        private System.Collections.Generic.List<string> p_roomservice =
            new System.Collections.Generic.List<string>();

        internal string RoomService
        {
            get { return this.p_roomservice[this.p_li]; }
        }

        /// <summary>
        /// The eight room category lists are numbered 1 to 8, while their getters are named by
        /// letter; for example, p_roomcategory3 backs RoomCategoryV1.
        /// </summary>
        private System.Collections.Generic.List<string> p_roomcategory1 =
            new System.Collections.Generic.List<string>();

        internal string RoomCategoryA
        {
            get { return this.p_roomcategory1[this.p_li]; }
        }

        private System.Collections.Generic.List<string> p_roomcategory2 =
            new System.Collections.Generic.List<string>();

        internal string RoomCategoryB
        {
            get { return this.p_roomcategory2[this.p_li]; }
        }

        private System.Collections.Generic.List<string> p_roomcategory3 =
            new System.Collections.Generic.List<string>();

        internal string RoomCategoryV1
        {
            get { return this.p_roomcategory3[this.p_li]; }
        }

        private System.Collections.Generic.List<string> p_roomcategory4 =
            new System.Collections.Generic.List<string>();

        internal string RoomCategoryV2
        {
            get { return this.p_roomcategory4[this.p_li]; }
        }

        private System.Collections.Generic.List<string> p_roomcategory5 =
            new System.Collections.Generic.List<string>();

        internal string RoomCategoryV3
        {
            get { return this.p_roomcategory5[this.p_li]; }
        }

        private System.Collections.Generic.List<string> p_roomcategory6 =
            new System.Collections.Generic.List<string>();

        internal string RoomCategoryV4
        {
            get { return this.p_roomcategory6[this.p_li]; }
        }

        private System.Collections.Generic.List<string> p_roomcategory7 =
            new System.Collections.Generic.List<string>();

        internal string RoomCategoryG
        {
            get { return this.p_roomcategory7[this.p_li]; }
        }

        private System.Collections.Generic.List<string> p_roomcategory8 =
            new System.Collections.Generic.List<string>();

        internal string RoomCategoryD
        {
            get { return this.p_roomcategory8[this.p_li]; }
        }

        private System.Collections.Generic.List<string> p_showborder =
            new System.Collections.Generic.List<string>();

        internal string ShowBorder
        {
            get { return this.p_showborder[this.p_li]; }
        }

        /// <summary>
        /// Filled at declaration. The property name BorderLayerName reads like a layer name, but
        /// the list holds the label text for that setting in each language.
        /// </summary>
        private System.Collections.Generic.List<string> p_BorderLayerName =
            new System.Collections.Generic.List<string>() {"Слой контура", "Boundary layer"};

        internal string BorderLayerName
        {
            get { return this.p_BorderLayerName[this.p_li]; }
        }

        /// <summary>
        /// Leader position prompt, filled at declaration and starting with a newline like the other
        /// prompts. The two slots are not word-for-word translations of each other.
        /// </summary>
        private System.Collections.Generic.List<string> p_enterleaderpos =
            new System.Collections.Generic.List<string>()
            {
                "\nУкажите положение выноски маркера",
                "\nPick line position"
            };

        internal string EnterLeaderPos
        {
            get { return this.p_enterleaderpos[this.p_li]; }
        }

        /// <summary>
        /// Heading text for the explosion hazard category, filled by the constructor with a proper
        /// translation in each slot.
        /// </summary>
        private System.Collections.Generic.List<string> p_explosivetype =
            new System.Collections.Generic.List<string>();

        internal string ExplosiveType
        {
            get { return this.p_explosivetype[this.p_li]; }
        }

        /// <summary>
        /// The eight explosion hazard value lists are numbered like their getters, ExplosiveType1
        /// to ExplosiveType8, unlike the room category lists, whose getters use letters.
        /// </summary>
        private System.Collections.Generic.List<string> p_explosivetype1 =
            new System.Collections.Generic.List<string>();

        internal string ExplosiveType1
        {
            get { return this.p_explosivetype1[this.p_li]; }
        }

        private System.Collections.Generic.List<string> p_explosivetype2 =
            new System.Collections.Generic.List<string>();

        internal string ExplosiveType2
        {
            get { return this.p_explosivetype2[this.p_li]; }
        }

        private System.Collections.Generic.List<string> p_explosivetype3 =
            new System.Collections.Generic.List<string>();

        internal string ExplosiveType3
        {
            get { return this.p_explosivetype3[this.p_li]; }
        }

        private System.Collections.Generic.List<string> p_explosivetype4 =
            new System.Collections.Generic.List<string>();

        internal string ExplosiveType4
        {
            get { return this.p_explosivetype4[this.p_li]; }
        }

        private System.Collections.Generic.List<string> p_explosivetype5 =
            new System.Collections.Generic.List<string>();

        internal string ExplosiveType5
        {
            get { return this.p_explosivetype5[this.p_li]; }
        }

        private System.Collections.Generic.List<string> p_explosivetype6 =
            new System.Collections.Generic.List<string>();

        internal string ExplosiveType6
        {
            get { return this.p_explosivetype6[this.p_li]; }
        }

        private System.Collections.Generic.List<string> p_explosivetype7 =
            new System.Collections.Generic.List<string>();

        internal string ExplosiveType7
        {
            get { return this.p_explosivetype7[this.p_li]; }
        }

        /// <summary>
        /// Last list of the class. Like every list filled in the constructor, it stays empty until
        /// the constructor body runs.
        /// </summary>
        private System.Collections.Generic.List<string> p_explosivetype8 =
            new System.Collections.Generic.List<string>();

        /// <summary>
        /// Returns the same text for either language index, because both slots were given identical
        /// content in the constructor.
        /// </summary>
        internal string ExplosiveType8
        {
            get { return this.p_explosivetype8[this.p_li]; }
        }

    }
}
