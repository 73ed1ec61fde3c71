/*
 * Supplies the Russian and English prompts, option names and labels used by the crested leader
 * commands, one language per instance. The field initializer fills p_lineangle, and the
 * constructor fills every other list, always Russian first at index 0 and English second at index
 * 1. The constructor also stores the LanguageEnum value as the lookup index. Each internal getter
 * then reads its list at that index, so the texts returned depend only on the language fixed at
 * construction.
 */
namespace SPDS.NET.Language
{
    public class LanguageCrestedLeaderClass{
        /// <summary>
        /// Index shared by all getters, taken from the enum's integer value; every list here holds
        /// exactly two entries, so 0 selects the Russian slot, 1 the English slot, and anything
        /// else throws on read.
        /// </summary>
        private int p_li;
        /// <summary>
        /// Plain label with no newline or colon, filled inline; field initializers run before the
        /// constructor body, so it is already complete when the constructor fills the remaining
        /// lists.
        /// </summary>
        private System.Collections.Generic.List<string> p_lineangle = new System.Collections.Generic.List<string>() { "Угол линии выноски",
                                                                                                          "Leader line angle" };
        /// <summary>
        /// Declared empty and filled in the constructor, where the order of the two Add calls
        /// decides which index each language gets; a third language would need a third Add in the
        /// same position for every list.
        /// </summary>
        private System.Collections.Generic.List<string> p_pickleader = new System.Collections.Generic.List<string>();
        private System.Collections.Generic.List<string> p_enterlineangle = new System.Collections.Generic.List<string>();
        private System.Collections.Generic.List<string> p_enterlineanglestep = new System.Collections.Generic.List<string>();
        private System.Collections.Generic.List<string> p_pickpoint1 = new System.Collections.Generic.List<string>();
        private System.Collections.Generic.List<string> p_pickpoint2 = new System.Collections.Generic.List<string>();
        private System.Collections.Generic.List<string> p_pickpoint3 = new System.Collections.Generic.List<string>();
        private System.Collections.Generic.List<string> p_entertext1 = new System.Collections.Generic.List<string>();
        private System.Collections.Generic.List<string> p_pickenttoconvert = new System.Collections.Generic.List<string>();
        private System.Collections.Generic.List<string> p_converterror = new System.Collections.Generic.List<string>();
        private System.Collections.Generic.List<string> p_convertok = new System.Collections.Generic.List<string>();
        private System.Collections.Generic.List<string> p_entertextvalue = new System.Collections.Generic.List<string>();
        private System.Collections.Generic.List<string> p_halfarrow = new System.Collections.Generic.List<string>();
        private System.Collections.Generic.List<string> p_point = new System.Collections.Generic.List<string>();
        private System.Collections.Generic.List<string> p_resection = new System.Collections.Generic.List<string>();
        private System.Collections.Generic.List<string> p_angle = new System.Collections.Generic.List<string>();
        private System.Collections.Generic.List<string> p_arrow = new System.Collections.Generic.List<string>();
        private System.Collections.Generic.List<string> p_openarrow = new System.Collections.Generic.List<string>();
        private System.Collections.Generic.List<string> p_closedarrow = new System.Collections.Generic.List<string>();
        private System.Collections.Generic.List<string> p_pickarrow = new System.Collections.Generic.List<string>();
        private System.Collections.Generic.List<string> p_addarrow = new System.Collections.Generic.List<string>();
        private System.Collections.Generic.List<string> p_lineanglestep = new System.Collections.Generic.List<string>();
        private System.Collections.Generic.List<string> p_anglestep = new System.Collections.Generic.List<string>();
        private System.Collections.Generic.List<string> p_alignleft = new System.Collections.Generic.List<string>();
        private System.Collections.Generic.List<string> p_aligncenter = new System.Collections.Generic.List<string>();
        private System.Collections.Generic.List<string> p_alignright = new System.Collections.Generic.List<string>();

        public LanguageCrestedLeaderClass(LanguageEnum _li) {
            p_li = (int)_li;
            // Prompt pairs start with a newline, which puts each one on a fresh line when printed,
            // and end with a colon.
            p_pickpoint1.Add("\nУкажите местоположение первой стрелки выноски:");
            p_pickpoint1.Add("\nPick first insertion point:");
            // A single prompt asks for both the leader angle and the text position, in both
            // languages.
            p_pickpoint2.Add("\nУкажите угол наклона и местоположение полки текста:");
            p_pickpoint2.Add("\nEnter angle for leaders and pick text position:");
            // Three separate arrow prompts follow: one for an additional arrow, one for a new
            // arrow point and one for moving an arrow, read through PickArrow, AddArrow and
            // PickPoint3 respectively.
            p_pickarrow.Add("\nУкажите местоположение дополнительной стрелки:");
            p_pickarrow.Add("\nPick point for additional arrow:");
            p_addarrow.Add("\nУкажите положение новой стрелки:");
            p_addarrow.Add("\nPick new arrow point:");
            p_pickpoint3.Add("\nУкажите новое местоположение стрелки:");
            p_pickpoint3.Add("\nPick new point for arrow:");
            p_pickenttoconvert.Add("\nВыберите объект \'Гребенчатая выноска\':");
            p_pickenttoconvert.Add("\nSelect \'Crested Leader\' entity:");
            p_converterror.Add("\nНе удалось преобразовать объект \'Гребенчатая выноска\'");
            p_converterror.Add("\nFailed to convert entity \'Crested Leader\'");
            p_convertok.Add("\nОбъект \'Гребенчатая выноска\' успешно преобразован.");
            p_convertok.Add("\nEntity \'Crested Leader\' successfully converted.");
            // EnterText1 is the prompt form with a newline and colon; EnterTextValue just below
            // holds the same words without them.
            p_entertext1.Add("\nВведите текст:");
            p_entertext1.Add("\nEnter text:");
            p_entertextvalue.Add("Введите текст");
            p_entertextvalue.Add("Enter text");
            p_enterlineanglestep.Add("\nВведите шаг угла наклона линий выносок");
            p_enterlineanglestep.Add("\nEnter line angle step");
            p_enterlineangle.Add("\nВведите угол наклона линий выносок");
            p_enterlineangle.Add("\nEnter angle of lines");
            p_pickleader.Add("\nУкажите положение полки:");
            p_pickleader.Add("\nPick leader position:");
            // From here on the texts carry no leading newline or colon, so they read as names or
            // labels rather than as prompts.
            p_halfarrow.Add("Полустрелка");
            p_halfarrow.Add("Half arrow");
            p_point.Add("Точка");
            p_point.Add("Point");
            p_resection.Add("Засечка");
            p_resection.Add("Resection");
            p_angle.Add("Угол");
            p_angle.Add("Angle");
            // The angle-step name is a single word in both languages, whereas LineAngleStep
            // further down is a full phrase.
            p_anglestep.Add("ШагУгла");
            p_anglestep.Add("AngularStep");
            p_arrow.Add("Стрелка");
            p_arrow.Add("Arrow");
            p_openarrow.Add("Открытая стрелка");
            p_openarrow.Add("Open arrow");
            p_closedarrow.Add("Закрытая стрелка");
            p_closedarrow.Add("Closed arrow");
            p_alignleft.Add("По левому краю");
            p_alignleft.Add("To the left");
            p_aligncenter.Add("По центру");
            p_aligncenter.Add("To the center");
            p_alignright.Add("По правому краю");
            p_alignright.Add("To the right");
            p_lineanglestep.Add("Шаг угла наклона линии выноски");
            p_lineanglestep.Add("Leader line angle step");
        }
        /// <summary>
        /// Getters do no bounds check on p_li, so an out-of-range language value surfaces here as
        /// ArgumentOutOfRangeException on the first read, not in the constructor.
        /// </summary>
        internal string LineAngle { get { return p_lineangle[p_li]; } }
        internal string PickLeader { get { return p_pickleader[p_li]; } }
        internal string EnterLineAngle { get { return p_enterlineangle[p_li]; } }
        internal string EnterLineAngleStep { get { return p_enterlineanglestep[p_li]; } }
        internal string PickPoint1 { get { return p_pickpoint1[p_li]; } }
        internal string PickPoint2 { get { return p_pickpoint2[p_li]; } }
        internal string PickPoint3 { get { return p_pickpoint3[p_li]; } }
        internal string EnterText1 { get { return p_entertext1[p_li]; } }
        /// <summary>
        /// Reads p_pickenttoconvert although the property name differs; search by the field name
        /// when editing this text.
        /// </summary>
        internal string SelectEntToConvert { get { return p_pickenttoconvert[p_li]; } }
        internal string ConvertError { get { return p_converterror[p_li]; } }
        internal string ConvertOK { get { return p_convertok[p_li]; } }
        internal string EnterTextValue { get { return p_entertextvalue[p_li]; } }
        internal string HalfArrow { get { return p_halfarrow[p_li]; } }
        internal string Point { get { return p_point[p_li]; } }
        internal string Resection { get { return p_resection[p_li]; } }
        internal string Angle { get { return p_angle[p_li]; } }
        internal string Arrow { get { return p_arrow[p_li]; } }
        internal string OpenArrow { get { return p_openarrow[p_li]; } }
        internal string ClosedArrow { get { return p_closedarrow[p_li]; } }
        internal string PickArrow { get { return p_pickarrow[p_li]; } }
        internal string AddArrow { get { return p_addarrow[p_li]; } }
        internal string LineAngleStep { get { return p_lineanglestep[p_li]; } }
        internal string AngleStep { get { return p_anglestep[p_li]; } }
        internal string AlignLeft { get { return p_alignleft[p_li]; } }
        internal string AlignCenter { get { return p_aligncenter[p_li]; } }
        internal string AlignRight { get { return p_alignright[p_li]; } }
    }
}
