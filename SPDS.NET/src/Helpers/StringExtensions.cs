/*
 * Adds a string Replace that takes a StringComparison, plus an IsNullOrEmpty extension. Replace
 * returns the source unchanged when the source or oldValue is null or empty, and treats a null
 * newValue as empty.
 */
using System;
using System.Text;

namespace SPDS.NET.Helpers
{
    internal static class StringExtensions
    {
        public static string Replace(this string source, string oldValue, string newValue, StringComparison stringComparison)
        {
            if (source.IsNullOrEmpty() || oldValue.IsNullOrEmpty())
                return source;

            StringBuilder result = new StringBuilder();
            string s = source;

            int position = s.IndexOf(oldValue, stringComparison);
            while (position >= 0)
            {
                if (position > 0) {
                    result.Append(s.Substring(0, position));
                }
               
                if(!newValue.IsNullOrEmpty())
                    result.Append(newValue);

                result.Append(s.Substring(position + oldValue.Length));
                s = result.ToString();
                result.Clear();
                // The search resumes just after the inserted text, so a replacement is never
                // rescanned. For example, "aAa" with "a"→"b" and OrdinalIgnoreCase goes "bAa",
                // then "bba", then "bbb".
                position = s.IndexOf(oldValue, position + (newValue.IsNullOrEmpty() ? 0 : newValue.Length), stringComparison);
            }
            return s;
        }

        public static bool IsNullOrEmpty(this string value)
        {
            return String.IsNullOrEmpty(value);
        }

    }
}
