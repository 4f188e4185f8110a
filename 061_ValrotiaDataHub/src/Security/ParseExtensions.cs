using System;
using System.Reflection;

namespace Valrotia.DataHub.Security
{
    /// <summary>
    /// Lenient parsing helpers. Empty, whitespace-only or unparseable input never throws; it yields
    /// the supplied default, or null for the nullable variants.
    /// </summary>
    public static class ParseExtensions
    {

        #region Static Methods

        /// <summary>
        /// Attempts to parse a string as the underling primitive or value types.
        /// String, Numeric and Boolean .Parse methods are special cased, others are attempted to be invoked
        /// using reflection.
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="value">String to attempt to parse; may contain white space which is ignored (trailing/leading).</param>
        /// <param name="defaultValue">Default value to return if unable to perform conversion.</param>
        /// <returns>Parsed value or default if unable to parse.</returns>
        public static T Parse<T>(string value, T defaultValue = default(T))
        {
            // Any exception below, including one thrown by a reflected Parse, is swallowed so the
            // caller always gets defaultValue instead.
            try
            {
                // Strings are returned unchanged, with no trimming, and a null input stays null.
                if (typeof(T).Equals(typeof(string)))
                {  
                    // The cast through object is needed because T is generic. At runtime T is
                    // string, so this is only a reference conversion.
                    return (T)(object)value;
                }
                if (typeof(T).Equals(typeof(bool)))
                {
                    return (T)(object)ParseAsBoolean(value, (bool)(object)defaultValue);
                }
                // Nullable types need their own branches. Nullable<X> has no static Parse(string),
                // so the reflection fallback would only ever return defaultValue for them.
                if (typeof(T).Equals(typeof(bool?)))
                {
                    return (T)(object)ParseAsNullableBoolean(value);
                }
                if (typeof(T).Equals(typeof(DateTime)))
                {
                    return (T)(object)ParseAsDateTime(value, (DateTime)(object)defaultValue);
                }
                if (typeof(T).Equals(typeof(DateTime?)))
                {
                    return (T)(object)ParseAsNullableDateTime(value);
                }
                if (typeof(T).Equals(typeof(decimal)))
                {
                    return (T)(object)ParseAsDecimal(value, (decimal)(object)defaultValue);
                }
                if (typeof(T).Equals(typeof(decimal?)))
                {
                    return (T)(object)ParseAsNullableDecimal(value);
                }
                if (typeof(T).Equals(typeof(Guid)))
                {
                    return (T)(object)ParseAsGuid(value, (Guid)(object)defaultValue);
                }
                if (typeof(T).Equals(typeof(Guid?)))
                {
                    return (T)(object)ParseAsNullableGuid(value);
                }
                if (typeof(T).Equals(typeof(int)))
                {
                    return (T)(object)ParseAsInteger(value, (int)(object)defaultValue);
                }
                if (typeof(T).Equals(typeof(int?)))
                {
                    return (T)(object)ParseAsNullableInteger(value);
                }
                // Fallback for any other type exposing a public static Parse(string), such as long
                // or TimeSpan. If no such method exists, control falls through to defaultValue.
                var methodInfo = typeof(T).GetMethod("Parse", new Type[] { typeof(string) });
                if (methodInfo != null)
                {
                    // A failure inside the reflected Parse surfaces as TargetInvocationException,
                    // which the catch below absorbs.
                    return (T)methodInfo.Invoke(null, new object[] { value });
                }
            }
            catch
            {
                // Intentionally left blank
            }
            return defaultValue;
        }

        /// <summary>
        /// Tries to parse a string as a boolean primitive type.
        /// Special cases "true" vs "false" strings matching bool.Parse() logic, but also supports numerics (0 vs anything else) and whitespace handling.
        /// </summary>
        /// <param name="s">String to attempt to parse; may contain white space which is ignored (trailing/leading).</param>
        /// <param name="defaultValue">Default value to return if unable to perform conversion.</param>
        /// <returns>Parsed value or default if unable to convert.</returns>
        public static bool ParseAsBoolean(this string s, bool defaultValue)
        {
            if (string.IsNullOrWhiteSpace(s))
            {
                return defaultValue;
            }
            bool parseValue;
            // bool.TryParse accepts "true" or "false" in any letter case, with surrounding
            // whitespace, so " TRUE " is true.
            if (!bool.TryParse(s, out parseValue))
            {
                int parseInt;
                // Numeric fallback: "0" gives false, while "1", "-5" or " 42 " give true. Text
                // such as "yes", or a number outside Int32 range such as "99999999999", yields the
                // default.
                if (!int.TryParse(s, out parseInt))
                {
                    return defaultValue;
                }
                return parseInt != 0;
            }
            return parseValue;
        }

        /// <summary>
        /// Tries to parse a string as a boolean primitive type.
        /// Special cases "true" vs "false" strings matching bool.Parse() logic, but also supports numerics (0 vs anything else) and whitespace handling.
        /// </summary>
        /// <param name="s">String to attempt to parse; may contain white space which is ignored (trailing/leading).</param>
        /// <returns>Parsed value or null if unable to convert.</returns>
        public static bool? ParseAsNullableBoolean(this string s)
        {
            if (string.IsNullOrWhiteSpace(s))
            {
                return null;
            }
            bool parseValue;
            // Same rules as ParseAsBoolean, but with null standing in for the default.
            if (!bool.TryParse(s, out parseValue))
            {
                int parseInt;
                if (!int.TryParse(s, out parseInt))
                {
                    return null;
                }
                return parseInt != 0;
            }
            return parseValue;
        }

        /// <summary>
        /// Tries to parse a string as a date time value.
        /// Special cases the .Net standards (i.e. similar to DateTime.Parse() logic) as well as whitespace handling.
        /// </summary>
        /// <param name="s">String to attempt to parse; may contain white space which is ignored (trailing/leading).</param>
        /// <param name="defaultValue">Default value to return if unable to perform conversion.</param>
        /// <returns>Parsed value or default if unable to convert.</returns>
        public static System.DateTime ParseAsDateTime(this string s, System.DateTime defaultValue)
        {
            if (string.IsNullOrWhiteSpace(s))
            {
                return defaultValue;
            }
            System.DateTime parseValue;
            // Uses the current culture's date formats, so "03/04/2020" may read as March or April
            // depending on the machine.
            if (!System.DateTime.TryParse(s, out parseValue))
            {
                return defaultValue;
            }
            return parseValue;
        }

        /// <summary>
        /// Tries to parse a string as a date time value.
        /// Special cases the .Net standards (i.e. similar to DateTime.Parse() logic) as well as whitespace handling.
        /// </summary>
        /// <param name="s">String to attempt to parse; may contain white space which is ignored (trailing/leading).</param>
        /// <returns>Parsed value or null if unable to convert.</returns>
        public static DateTime? ParseAsNullableDateTime(this string s)
        {
            if (string.IsNullOrWhiteSpace(s))
            {
                return null;
            }
            DateTime parseValue;
            if (!DateTime.TryParse(s, out parseValue))
            {
                return null;
            }
            return parseValue;
        }

        /// <summary>
        /// Tries to parse a string as a decimal value.
        /// Special cases the .Net standards (i.e. similar to decimal.Parse() logic) as well as whitespace handling.
        /// </summary>
        /// <param name="s">String to attempt to parse; may contain white space which is ignored (trailing/leading).</param>
        /// <param name="defaultValue">Default value to return if unable to perform conversion.</param>
        /// <returns>Parsed value or default if unable to convert.</returns>
        public static decimal ParseAsDecimal(this string s, decimal defaultValue)
        {
            if (string.IsNullOrWhiteSpace(s))
            {
                return defaultValue;
            }
            decimal parseValue;
            // Uses the current culture, so "1,5" is 1.5 under a comma-decimal culture and 15 under
            // a comma-grouping one.
            if (!decimal.TryParse(s, out parseValue))
            {
                return defaultValue;
            }
            return parseValue;
        }

        /// <summary>
        /// Tries to parse a string as a decimal value.
        /// Special cases the .Net standards (i.e. similar to decimal.Parse() logic) as well as whitespace handling.
        /// </summary>
        /// <param name="s">String to attempt to parse; may contain white space which is ignored (trailing/leading).</param>
        /// <returns>Parsed value or null if unable to convert.</returns>
        public static decimal? ParseAsNullableDecimal(this string s)
        {
            if (string.IsNullOrWhiteSpace(s))
            {
                return null;
            }
            decimal parseValue;
            if (!decimal.TryParse(s, out parseValue))
            {
                return null;
            }
            return parseValue;
        }

        /// <summary>
        /// Tries to parse a string as a Guid.
        /// Special cases the .Net standards (i.e. similar to GUID.Parse() logic) as well as whitespace handling.
        /// </summary>
        /// <param name="s">String to attempt to parse; may contain white space which is ignored (trailing/leading).</param>
        /// <param name="defaultValue">Default value to return if unable to perform conversion.</param>
        /// <returns>Parsed value or default if unable to convert.</returns>
        public static Guid ParseAsGuid(this string s, Guid defaultValue)
        {
            if (string.IsNullOrWhiteSpace(s))
            {
                return defaultValue;
            }
            Guid parseValue;
            // Accepts the standard Guid text forms (digits, hyphenated, braced, parenthesised).
            // Anything else returns the default.
            if (!Guid.TryParse(s, out parseValue))
            {
                return defaultValue;
            }
            return parseValue;
        }

        /// <summary>
        /// Tries to parse a string as a Guid.
        /// Special cases the .Net standards (i.e. similar to GUID.Parse() logic) as well as whitespace handling.
        /// </summary>
        /// <param name="s">String to attempt to parse; may contain white space which is ignored (trailing/leading).</param>
        /// <returns>Parsed value or null if unable to convert.</returns>
        public static Guid? ParseAsNullableGuid(this string s)
        {
            if (string.IsNullOrWhiteSpace(s))
            {
                return null;
            }
            Guid parseValue;
            if (!Guid.TryParse(s, out parseValue))
            {
                return null;
            }
            return parseValue;
        }

        /// <summary>
        /// Tries to parse a string as an integer.
        /// Special cases the "standards" (i.e. similar to C# int.Parse() logic) as well as whitespace handling.
        /// </summary>
        /// <param name="s">String to attempt to parse; may contain white space which is ignored (trailing/leading).</param>
        /// <param name="defaultValue">Default value to return if unable to perform conversion.</param>
        /// <returns>Parsed value or default if unable to convert.</returns>
        public static int ParseAsInteger(this string s, int defaultValue)
        {
            if (string.IsNullOrWhiteSpace(s))
            {
                return defaultValue;
            }
            int parseValue;
            // Values outside Int32 range, or with a fractional part such as "1.5", fail and return
            // the default.
            if (!int.TryParse(s, out parseValue))
            {
                return defaultValue;
            }
            return parseValue;
        }

        /// <summary>
        /// Tries to parse a string as an integer.
        /// Special cases the "standards" (i.e. similar to C# int.Parse() logic) as well as whitespace handling.
        /// </summary>
        /// <param name="s">String to attempt to parse; may contain white space which is ignored (trailing/leading).</param>
        /// <returns>Parsed value or null if unable to convert.</returns>
        public static int? ParseAsNullableInteger(this string s)
        {
            if (string.IsNullOrWhiteSpace(s))
            {
                return null;
            }
            int parseValue;
            if (!int.TryParse(s, out parseValue))
            {
                return null;
            }
            return parseValue;
        }

        #endregion // Static Methods
    }
}
