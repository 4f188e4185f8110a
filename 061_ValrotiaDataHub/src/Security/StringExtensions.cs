using System;
using System.Text;

namespace Valrotia.DataHub.Security
{
    public static class StringExtensions
    {

        #region Static Methods

        /// <summary>
        /// Converts the string provided to a correct proper string.
        /// </summary>
        /// <id>DHP20366</id>
        /// <param name="s">i.e. convert a string of "thIs is mY StRing" to a nicely formatted capitalized string of "This Is My String".</param>
        /// <returns></returns>
        public static string ToProper(this string s)
        {
            return ToProper_Worker(s, false);
        }

        /// <summary>
        /// Converts the string provided to a correct proper string, perferoming the lowercase and capitalization
        /// within the InvariantCulture.
        /// </summary>
        /// <id>DHP20366</id>
        /// <param name="s">i.e. convert a string of "thIs is mY StRing" to a nicely formatted capitalized string of "This Is My String".</param>
        /// <returns></returns>
        public static string ToProperInvariant(this string s)
        {
            return ToProper_Worker(s, true);
        }

        /// <summary>
        /// Splits only on whitespace. Punctuation does not start a new word, so "jean-paul o'neil"
        /// becomes "Jean-paul O'neil".
        /// </summary>
        private static string ToProper_Worker(string s, bool useInvariantCulture)
        {
            // Null, empty or whitespace-only input is returned as-is, never as an empty string.
            if (string.IsNullOrWhiteSpace(s))
            {
                return s;
            }
            StringBuilder pc = new StringBuilder();
            Boolean needUpperCase = true;
            for (Int32 i = 0; i < s.Length; i++)
            {
                if (char.IsWhiteSpace(s[i]))
                {
                    pc.Append(s[i]);
                    // Every whitespace character is kept and re-arms capitalisation, so runs of
                    // spaces and tabs survive unchanged.
                    needUpperCase = true;
                    continue;
                }
                // The non-invariant branch uses the current culture, which matters for letters
                // such as the Turkish dotted and dotless i.
                if (needUpperCase) pc.Append(useInvariantCulture ? char.ToUpperInvariant(s[i]) : char.ToUpper(s[i]));
                else pc.Append(useInvariantCulture ? char.ToLowerInvariant(s[i]) : char.ToLower(s[i]));
                needUpperCase = false;
            }
            return pc.ToString();
        }

        #endregion // Static Methods
    }
}
