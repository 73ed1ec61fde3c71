/*
 * Holds the Russian and English prompts and messages for the section command. The constructor
 * stores the language index and fills six two-entry lists, Russian first and English second. A
 * seventh list is filled inline with a name-entry template. Each getter returns the entry at the
 * stored index.
 */
using System.Collections.Generic;

namespace SPDS.NET.Language
{
    public class LanguageSectionClass
    {
        private int p_li;

        private List<string> p_pickstartpoint = new List<string>();
        private List<string> p_picknextpoint = new List<string>();
        private List<string> p_pickendpoint = new List<string>();
        private List<string> p_picknewpoint = new List<string>();
        private List<string> p_converterror = new List<string>();
        private List<string> p_convertok = new List<string>();

        /// <summary>
        /// Filled at field initialization, before the constructor body runs, with the same
        /// Russian-then-English order as the other lists; {0} is a composite-format placeholder, so
        /// string.Format(EnterName, "Name") in English yields: Enter value for "Name".
        /// </summary>
        private List<string> p_entername = new List<string>() { "Заполните поле \"{0}\"", "Enter value for \"{0}\"" };

        public LanguageSectionClass(LanguageEnum _li)
        {
            // Not range-checked; only 0 or 1 index all seven lists without an
            // ArgumentOutOfRangeException when a getter runs.
            p_li = (int)_li;

            p_pickstartpoint.Add("\nУкажите первую точку контура:");
            p_pickstartpoint.Add("\nPick first point:");

            p_picknextpoint.Add("\nУкажите следующую точку контура:");
            p_picknextpoint.Add("\nPick next point:");

            p_pickendpoint.Add("\nУкажите конечную точку контура:");
            p_pickendpoint.Add("\nPick end point:");

            p_picknewpoint.Add("\nУкажите положение новой точки:");
            p_picknewpoint.Add("\nPick new point position:");

            p_converterror.Add("\nНе удалось преобразовать объект 'Разрез'");
            p_converterror.Add("\nFailed to convert entity 'Section'");

            p_convertok.Add("\nОбъект 'Разрез' успешно преобразован.");
            p_convertok.Add("\nEntity 'Section' successfully converted.");
        }

        /// <summary>
        /// The four point prompts cover the first, next, end and repositioned point of a contour.
        /// </summary>
        internal string PickStartPoint => p_pickstartpoint[p_li];
        internal string PickNextPoint => p_picknextpoint[p_li];
        internal string PickEndPoint => p_pickendpoint[p_li];
        internal string PickNewPoint => p_picknewpoint[p_li];
        internal string ConvertError => p_converterror[p_li];
        internal string ConvertOK => p_convertok[p_li];

        /// <summary>
        /// Returns the raw template with {0} still in it; the caller must format it.
        /// </summary>
        internal string EnterName => p_entername[p_li];
    }
}
