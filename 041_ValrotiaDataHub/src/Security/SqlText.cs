using System;
using System.Globalization;

namespace Valrotia.DataHub.Security
{
    /// <summary>
    /// Makes values safe to place inside SQL statement text.
    /// </summary>
    internal static class SqlText
    {
        /// <summary>
        /// Doubles single quotes so the value can sit inside a quoted SQL literal.
        /// </summary>
        /// <param name="value"></param>
        /// <returns>System.String</returns>
        public static String Quote(String value)
        {
            // Null passes through unchanged; "O'Brien" becomes "O''Brien".
            return value?.Replace("'", "''");
        }

        /// <summary>
        /// Answers the value as an integer literal, or an empty string when it is not an integer.
        /// </summary>
        /// <param name="value"></param>
        /// <returns>System.String</returns>
        public static String Number(String value)
        {
            Int64 number;
            // Leading and trailing spaces and a sign are accepted: " 42 " gives "42", while "4.2"
            // or null gives "".
            if (Int64.TryParse(value, NumberStyles.Integer, CultureInfo.InvariantCulture, out number))
            {
                // Invariant formatting keeps culture-specific separators and signs out of the SQL
                // text.
                return number.ToString(CultureInfo.InvariantCulture);
            }
            return String.Empty;
        }
    }
}
