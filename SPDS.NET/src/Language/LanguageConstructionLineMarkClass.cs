/*
 * Holds the user-facing texts of the line construction mark commands in two languages and hands
 * out the one chosen when the object is built. Each text lives in its own two-entry list, with
 * Russian at index 0 and English at index 1. Every getter indexes its list with the integer taken
 * from the LanguageEnum argument. As a result, one instance serves a single language for its whole
 * life.
 */
namespace SPDS.NET.Language
{
    public class LanguageConstructionLineMarkClass{
        /// <summary>
        /// Integer form of the constructor's LanguageEnum, set once and never changed; it is the
        /// index every getter uses, and because each list has two entries only 0 or 1 returns a
        /// text.
        /// </summary>
        private int p_li;
        /// <summary>
        /// Filled inline rather than in the constructor, but with the same layout as the others:
        /// the Russian text first at index 0, then the English at index 1.
        /// </summary>
        private System.Collections.Generic.List<string> p_pickline = new System.Collections.Generic.List<string>() { "\nУкажите линию:",
                                                                                                           "\nPick line:"};
        private System.Collections.Generic.List<string> p_pickpoint1 = new System.Collections.Generic.List<string>();
        private System.Collections.Generic.List<string> p_pickpoint2 = new System.Collections.Generic.List<string>();
        private System.Collections.Generic.List<string> p_picktextposition = new System.Collections.Generic.List<string>();
        private System.Collections.Generic.List<string> p_entertext = new System.Collections.Generic.List<string>();
        private System.Collections.Generic.List<string> p_selectent = new System.Collections.Generic.List<string>();
        private System.Collections.Generic.List<string> p_converterror = new System.Collections.Generic.List<string>();
        private System.Collections.Generic.List<string> p_convertok = new System.Collections.Generic.List<string>();

        /// <summary>
        /// No check is made on _li here, so an enum value outside 0..1 is accepted and fails only
        /// later, when a getter's List indexer throws ArgumentOutOfRangeException.
        /// </summary>
        public LanguageConstructionLineMarkClass(LanguageEnum _li) {
            p_li = (int)_li;
            // Each Add pair goes Russian then English; swapping a pair would swap which language
            // index 0 and 1 return.
            p_pickpoint1.Add("\nУкажите первую точку:");
            p_pickpoint1.Add("\nPick first point:");
            p_pickpoint2.Add("\nУкажите вторую точку:");
            p_pickpoint2.Add("\nPick second point:");
            p_picktextposition.Add("\nУкажите положение текста:");
            p_picktextposition.Add("\nPick text position:");
            // Unlike the prompts around it, this pair has no leading newline and no trailing
            // colon.
            p_entertext.Add("Введите текст");
            p_entertext.Add("Enter text");
            p_selectent.Add("\nВведите объект \'Маркировка линейных конструкций\'");
            p_selectent.Add("\nSelect \'Line Construction Mark\' entity");
            p_converterror.Add("\nНе удалось преобразовать объект \'Маркировка линейных конструкций\'");
            p_converterror.Add("\nFailed to convert entity \'Line Construction Mark\'");
            p_convertok.Add("\nОбъект \'Маркировка линейных конструкций\' успешно преобразован.");
            p_convertok.Add("\nEntity \'Line Construction Mark\' successfully converted.");
        }

        internal string PickLine { get { return p_pickline[p_li]; } }
        internal string PickPoint1 { get { return p_pickpoint1[p_li]; } }
        internal string PickPoint2 { get { return p_pickpoint2[p_li]; } }
        internal string PickTextPosition { get { return p_picktextposition[p_li]; } }
        internal string EnterText { get { return p_entertext[p_li]; } }
        internal string SelectEnt { get { return p_selectent[p_li]; } }
        internal string ConvertError { get { return p_converterror[p_li]; } }
        internal string ConvertOK { get { return p_convertok[p_li]; } }
    }
}
