/*
 * Provides the Russian and English texts for the dead joint commands: point prompts, conversion
 * messages, six dialog titles, and the headings, labels and option phrases those dialogs show.
 * Some lists are filled by field initializers and the rest by the constructor. Either way, each
 * ends with the Russian text at index 0 and the English at index 1. The constructor stores the
 * LanguageEnum value as that index, and every internal getter returns its list's entry there, so
 * the language is fixed per instance.
 */
namespace SPDS.NET.Language
{
    public class LanguageDeadJointClass{
        /// <summary>
        /// Lookup index set once from the enum's integer value; with two entries per list, only 0
        /// and 1 yield a text, and other values throw when a getter is read.
        /// </summary>
        private int p_li;
        private System.Collections.Generic.List<string> p_pickfirstpoint = new System.Collections.Generic.List<string>();
        private System.Collections.Generic.List<string> p_picksecondpoint = new System.Collections.Generic.List<string>();
        private System.Collections.Generic.List<string> p_converterror = new System.Collections.Generic.List<string>();
        private System.Collections.Generic.List<string> p_convertok = new System.Collections.Generic.List<string>();
        /// <summary>
        /// Six dialog titles start here; their Russian texts differ by joint type, but index 1 of
        /// all six holds the same English text, so under index 1 DialogName, DialogSoldering,
        /// DialogGlue, DialogStitch, DialogBrackets and DialogCorner return equal strings.
        /// </summary>
        private System.Collections.Generic.List<string> p_dialogname = new System.Collections.Generic.List<string>() { "Обозначение сварного соединения",
                                                                                                            "Dead Joint"};
        private System.Collections.Generic.List<string> p_dialogsoldering = new System.Collections.Generic.List<string>() { "Обозначение соединения пайкой",
                                                                                                               "Dead Joint"};
        private System.Collections.Generic.List<string> p_dialogglue = new System.Collections.Generic.List<string>() { "Обозначение клееного соединения",
                                                                                                           "Dead Joint"};
        private System.Collections.Generic.List<string> p_dialogstitch = new System.Collections.Generic.List<string>() { "Обозначение соединения сшиванием",
                                                                                                             "Dead Joint"};
        private System.Collections.Generic.List<string> p_dialogbrackets = new System.Collections.Generic.List<string>() { "Обозначение соединения скобами", 
                                                                                                              "Dead Joint"};
        private System.Collections.Generic.List<string> p_dialogcorner = new System.Collections.Generic.List<string>() { "Обозначение соединения уголками", 
                                                                                                           "Dead Joint"};
        /// <summary>
        /// Section headings and a reset label, filled inline; they carry no newline or colon,
        /// unlike the point prompts added in the constructor.
        /// </summary>
        private System.Collections.Generic.List<string> p_edition = new System.Collections.Generic.List<string>() { "Редакция",
                                                                                                     "Edition" };
        private System.Collections.Generic.List<string> p_parameters = new System.Collections.Generic.List<string>() { "Параметры",
                                                                                                         "Parameters"};
        private System.Collections.Generic.List<string> p_side = new System.Collections.Generic.List<string>() { "Сторона",
                                                                                                   "Side"};
        private System.Collections.Generic.List<string> p_requirements = new System.Collections.Generic.List<string>() { "Требования",
                                                                                                         "Requirements"};
        private System.Collections.Generic.List<string> p_clear = new System.Collections.Generic.List<string>() { "Сбросить",
                                                                                                    "Clear"};
        /// <summary>
        /// Declared empty and given its pair in the constructor, while External and Internal just
        /// below are filled inline; the three are separate lists, so editing one leaves the others
        /// unchanged.
        /// </summary>
        private System.Collections.Generic.List<string> p_externalside = new System.Collections.Generic.List<string>();
        private System.Collections.Generic.List<string> p_external = new System.Collections.Generic.List<string>() { "Внешняя",
                                                                                                     "External"};
        private System.Collections.Generic.List<string> p_internal = new System.Collections.Generic.List<string>() { "Внутренняя",
                                                                                                     "Internal"};
        /// <summary>
        /// This group of labels is declared empty and each list receives its two texts in the
        /// constructor, Russian first, so a list's order depends on the Add calls rather than on
        /// the declaration.
        /// </summary>
        private System.Collections.Generic.List<string> p_count = new System.Collections.Generic.List<string>();
        private System.Collections.Generic.List<string> p_number = new System.Collections.Generic.List<string>();
        private System.Collections.Generic.List<string> p_category = new System.Collections.Generic.List<string>();
        private System.Collections.Generic.List<string> p_closed = new System.Collections.Generic.List<string>();
        private System.Collections.Generic.List<string> p_mounting = new System.Collections.Generic.List<string>();
        private System.Collections.Generic.List<string> p_gost = new System.Collections.Generic.List<string>();
        private System.Collections.Generic.List<string> p_designation = new System.Collections.Generic.List<string>();
        private System.Collections.Generic.List<string> p_method = new System.Collections.Generic.List<string>();
        private System.Collections.Generic.List<string> p_catetsize = new System.Collections.Generic.List<string>();
        private System.Collections.Generic.List<string> p_jointsize = new System.Collections.Generic.List<string>();
        private System.Collections.Generic.List<string> p_jointkind = new System.Collections.Generic.List<string>();
        private System.Collections.Generic.List<string> p_step = new System.Collections.Generic.List<string>();
        private System.Collections.Generic.List<string> p_subsignexternal = new System.Collections.Generic.List<string>();
        private System.Collections.Generic.List<string> p_subsigninternal = new System.Collections.Generic.List<string>();
        private System.Collections.Generic.List<string> p_noteheight = new System.Collections.Generic.List<string>();
        /// <summary>
        /// The remaining choices are filled inline with one descriptive phrase per language,
        /// Russian at index 0 and English at index 1, matching every list above.
        /// </summary>
        private System.Collections.Generic.List<string> p_RoughnessSimple = new System.Collections.Generic.List<string>() { "Поверхность не регламентируется", 
                                                                                                              "Simple roughness"};
        private System.Collections.Generic.List<string> p_RoughnessDeleteLayer = new System.Collections.Generic.List<string>() { "С удалением поверхностного слоя", 
                                                                                                                 "Roughness without layer"};
        private System.Collections.Generic.List<string> p_RoughnessSaveLayer = new System.Collections.Generic.List<string>() { "Без удаления поверхностного слоя", 
                                                                                                               "Roughness with layer"};
        private System.Collections.Generic.List<string> p_CutEnforcement = new System.Collections.Generic.List<string>() { "Усиление шва снять", 
                                                                                                         "Cut enforcement"};
        private System.Collections.Generic.List<string> p_NoClosedContour = new System.Collections.Generic.List<string>() { "Шов по незамкнутой линии", 
                                                                                                            "No closed contour"};
        private System.Collections.Generic.List<string> p_SmoothTransition = new System.Collections.Generic.List<string>() { "Обработать с плавным переходом", 
                                                                                                             "Smooth transition"};
        private System.Collections.Generic.List<string> p_ChainArrangement = new System.Collections.Generic.List<string>() { "Шов с цепным расположением", 
                                                                                                             "With chain arrangement"};
        private System.Collections.Generic.List<string> p_StaggeredArrangement = new System.Collections.Generic.List<string>() { "Шов с шахматным расположением", 
                                                                                                                 "With staggered arrangement"};    
        
        /// <summary>
        /// Stores the language index without validation, then appends the two entries to each list
        /// declared empty; lists with inline initializers are left untouched, so each list ends
        /// with exactly two entries.
        /// </summary>
        public LanguageDeadJointClass(LanguageEnum _li) {
            p_li = (int)_li;
            // Only the first and second point prompts begin with a newline and end in a colon;
            // every label added after the conversion messages has neither.
            p_pickfirstpoint.Add("\nУкажите первую точку:");
            p_pickfirstpoint.Add("\nPick first point:");
            p_picksecondpoint.Add("\nУкажите вторую точку:");
            p_picksecondpoint.Add("\nPick second point:");
            // The conversion messages come as a pair read through ConvertError and ConvertOK; both
            // begin with a newline so they start on their own line when printed.
            p_converterror.Add("\nНе удалось преобразовать объект \'Обозначение неразъемного соединения\'");
            p_converterror.Add("\nFailed to convert entity \'Dead Joint\'");
            p_convertok.Add("\nОбъект \'Обозначение неразъемного соединения\' успешно преобразован.");
            p_convertok.Add("\nEntity \'Dead Joint\' successfully converted.");
            // Labels from here to the end of the constructor feed the getters from ExternalSide
            // through NoteHeight; each pair must stay Russian then English, or the two languages
            // would swap.
            p_externalside.Add("Лиценвая сторона");
            p_externalside.Add("External _side");
            p_count.Add("Общее количество швов");
            p_count.Add("Joints count");
            p_number.Add("Номер шва");
            p_number.Add("Joint number");
            p_category.Add("Категория контроля");
            p_category.Add("Control category");
            p_closed.Add("Замкнутый шов");
            p_closed.Add("Closed");
            p_mounting.Add("Монтажный шов");
            p_mounting.Add("Mounting");
            // Both slots hold the name of the GOST standards, written in Cyrillic at index 0 and
            // in Latin letters at index 1.
            p_gost.Add("ГОСТ");
            p_gost.Add("GOST");
            p_designation.Add("Обозначение");
            p_designation.Add("Designation");
            p_method.Add("Способ сварки");
            p_method.Add("Weld method");
            p_catetsize.Add("Размер катета");
            p_catetsize.Add("Leg size");
            p_jointsize.Add("Размер шва");
            p_jointsize.Add("Joint size");
            p_jointkind.Add("Знак размера");
            p_jointkind.Add("Joint kind");
            p_step.Add("Размер шага шва");
            p_step.Add("Joint step");
            // The two subsidiary-sign labels are separate lists, so changing the text for one side
            // touches only its own two Add calls.
            p_subsignexternal.Add("Вспомогательный знак лицевой");
            p_subsignexternal.Add("Subsidiary sign external");
            p_subsigninternal.Add("Вспомогательный знак оборотный");
            p_subsigninternal.Add("Subsidiary sign internal");
            p_noteheight.Add("Высота примечания");
            p_noteheight.Add("Note height");
        }
        /// <summary>
        /// Getters read their lists at p_li with no bounds check; an index outside 0..1 throws
        /// ArgumentOutOfRangeException at the first read, not at construction.
        /// </summary>
        internal string PickFirstPoint { get { return p_pickfirstpoint[p_li]; } }
        internal string PickSecondPoint { get { return p_picksecondpoint[p_li]; } }
        internal string ConvertError { get { return p_converterror[p_li]; } }
        internal string ConvertOK { get { return p_convertok[p_li]; } }
        /// <summary>
        /// Under index 1 these six dialog getters return the same text, because their lists share
        /// one English entry.
        /// </summary>
        internal string DialogName { get { return p_dialogname[p_li]; } }
        internal string DialogSoldering { get { return p_dialogsoldering[p_li]; } }
        internal string DialogGlue { get { return p_dialogglue[p_li]; } }
        internal string DialogStitch { get { return p_dialogstitch[p_li]; } }
        internal string DialogBrackets { get { return p_dialogbrackets[p_li]; } }
        internal string DialogCorner { get { return p_dialogcorner[p_li]; } }
        internal string Edition { get { return p_edition[p_li]; } }
        internal string Parameters { get { return p_parameters[p_li]; } }
        internal string Side { get { return p_side[p_li]; } }
        internal string Requirements { get { return p_requirements[p_li]; } }
        internal string Clear { get { return p_clear[p_li]; } }
        /// <summary>
        /// ExternalSide comes from a constructor-filled list, while External and Internal come from
        /// lists filled inline; all three resolve with the same index.
        /// </summary>
        internal string ExternalSide { get { return p_externalside[p_li]; } }
        internal string External { get { return p_external[p_li]; } }
        internal string Internal { get { return p_internal[p_li]; } }
        internal string Count { get { return p_count[p_li]; } }
        internal string Number { get { return p_number[p_li]; } }
        internal string Category { get { return p_category[p_li]; } }
        internal string Closed { get { return p_closed[p_li]; } }
        internal string Mounting { get { return p_mounting[p_li]; } }
        internal string GOST { get { return p_gost[p_li]; } }
        internal string Designation { get { return p_designation[p_li]; } }
        internal string Method { get { return p_method[p_li]; } }
        internal string Catetsize { get { return p_catetsize[p_li]; } }
        internal string JointSize { get { return p_jointsize[p_li]; } }
        internal string JointKind { get { return p_jointkind[p_li]; } }
        internal string Step { get { return p_step[p_li]; } }
        internal string SubSignExternal { get { return p_subsignexternal[p_li]; } }
        internal string SubSignInternal { get { return p_subsigninternal[p_li]; } }
        internal string NoteHeight { get { return p_noteheight[p_li]; } }
        /// <summary>
        /// These getters return the inline-filled phrases declared last among the fields; adding
        /// another such phrase needs both a two-entry list and a getter that indexes it with p_li.
        /// </summary>
        internal string RoughnessSimple { get { return p_RoughnessSimple[p_li]; } }
        internal string RoughnessDeleteLayer { get { return p_RoughnessDeleteLayer[p_li]; } }
        internal string RoughnessSaveLayer { get { return p_RoughnessSaveLayer[p_li]; } }
        internal string CutEnforcement { get { return p_CutEnforcement[p_li]; } }
        internal string NoClosedContour { get { return p_NoClosedContour[p_li]; } }
        internal string SmoothTransition { get { return p_SmoothTransition[p_li]; } }
        internal string ChainArrangement { get { return p_ChainArrangement[p_li]; } }
        internal string StaggeredArrangement { get { return p_StaggeredArrangement[p_li]; } }
    }
}
