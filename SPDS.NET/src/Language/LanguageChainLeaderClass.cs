/*
 * Supplies the chain leader's point prompts and the messages of its conversion. Each is a
 * two-entry list indexed by the language chosen at construction.
 */
using System.Collections.Generic;

namespace SPDS.NET.Language
{
    /// <summary>
    /// Prompts and conversion messages of the chain leader; Russian at index 0, English at index 1.
    /// </summary>
    public class LanguageChainLeaderClass
    {
        /// <summary>
        /// Language index cast from LanguageEnum. Every getter reads its list at this index, so
        /// values other than 0 and 1 throw when a property is read.
        /// </summary>
        private readonly int p_li;
        /// <summary>
        /// Unlike LanguageCommonClass.ConvertOK, these messages name the entity in the text itself
        /// and take no format argument.
        /// </summary>
        private readonly List<string> p_converterror = new List<string> { "\nНе удалось преобразовать объект 'Цепная выноска'", "\nFailed to convert entity 'Chain Leader'" };
        private readonly List<string> p_convertok = new List<string> { "\nОбъект 'Цепная выноска' успешно преобразован.", "\nEntity 'Chain Leader' successfully converted." };
        /// <summary>
        /// PickPoint1 asks for the insertion point and PickPoint2 for each following point. The
        /// leading line break starts each prompt on a new command line.
        /// </summary>
        private readonly List<string> p_pickpoint1 = new List<string> { "\nУкажите точку вставки:", "\nPick insertion point:" };
        private readonly List<string> p_pickpoint2 = new List<string> { "\nУкажите следующую точку:", "\nPick next point:" };
        private readonly List<string> p_picktextpoint = new List<string> { "\nУкажите положение текста:", "\nPick text position:" };
        private readonly List<string> p_pickenttoconvert = new List<string> { "\nВыберите объект 'Цепная выноска':", "\nSelect 'Chain Leader' entity:" };

        public LanguageChainLeaderClass(LanguageEnum _li)
        {
            p_li = (int)_li;
        }

        internal string ConvertError => p_converterror[p_li];
        internal string ConvertOK => p_convertok[p_li];
        internal string PickPoint1 => p_pickpoint1[p_li];
        internal string PickPoint2 => p_pickpoint2[p_li];
        internal string PickTextPoint => p_picktextpoint[p_li];
        internal string SelectEntToConvert => p_pickenttoconvert[p_li];
    }
}
