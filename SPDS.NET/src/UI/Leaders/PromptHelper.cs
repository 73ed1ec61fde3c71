using System.Collections.Generic;
using Autodesk.AutoCAD.EditorInput;

namespace SPDS.NET.UI.Leaders
{
    /// <summary>
    /// Command-line prompts that the leader commands share.
    /// </summary>
    public class PromptHelper
    {
        private readonly Editor _ed;

        public PromptHelper(Editor ed)
        {
            _ed = ed;
        }

        /// <summary>
        /// Asks for one of the keywords; defaultKeyword (when it is one of them) is taken on
        /// Enter. With allowNone false an empty answer is not accepted.
        /// </summary>
        public PromptResult PromptForKeywordSelection(string message, List<string> keywords, bool allowNone, string defaultKeyword)
        {
            var opts = new PromptKeywordOptions(message) { AllowNone = allowNone };
            foreach (var k in keywords) opts.Keywords.Add(k);
            if (!string.IsNullOrEmpty(defaultKeyword) && keywords.Contains(defaultKeyword)) opts.Keywords.Default = defaultKeyword;
            return _ed.GetKeywords(opts);
        }
    }
}
