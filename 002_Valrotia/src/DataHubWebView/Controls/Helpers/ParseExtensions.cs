/*
 * Converts strings to Boolean, DateTime, Decimal, Guid and Int32 without throwing. Each type has a
 * pair of methods: one returns a caller-supplied default when parsing fails, the other returns
 * null. All of them rely on the framework TryParse methods with the current culture, so null input
 * simply fails. The Boolean pair also accepts integer text, and the DateTime pair skip parsing for
 * blank text.
 */
namespace Valrotia.DataHubWebView.Controls.Helpers
{
    using System;

    public static class ParseExtensions
    {
        /// <summary>
        /// NoInlining keeps the JIT from inlining this call; every method below carries the same
        /// attribute.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public static Boolean ParseAsBoolean(this String s, Boolean defaultValue)
        {
            var parsedValue = defaultValue;

            // Matches "true" or "false" in any case and ignores surrounding whitespace.
            if (Boolean.TryParse(s, out var booleanValue))
            {
                parsedValue = booleanValue; // the request was parsed successfully, so don't reparse as an Int32
            }
            else if (Int32.TryParse(s, out var intValue))
            {
                // Integer fallback: "0" gives false and "-3" gives true. Text that is neither,
                // such as "yes", keeps the default.
                parsedValue = intValue != 0;
            }

            return (parsedValue);
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public static Boolean? ParseAsNullableBoolean(this String s)
        {
            // Stays null when the text is neither a Boolean nor an integer.
            Boolean? nullableValue = null;

            if (Boolean.TryParse(s, out var parsedValue))
            {
                nullableValue = parsedValue;
            }
            else if (Int32.TryParse(s, out var intValue))
            {
                nullableValue = intValue != 0;
            }

            return (nullableValue);
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public static DateTime ParseAsDateTime(this String s, DateTime defaultValue)
        {
            var parsedValue = defaultValue;

            // TryParse would also fail on blank text, so this check only skips the call.
            if (!String.IsNullOrWhiteSpace(s))
            {
                // On failure TryParse overwrites parsedValue with DateTime.MinValue, so the
                // default must be put back.
                if (!DateTime.TryParse(s, out parsedValue))
                {
                    parsedValue = defaultValue;
                }
            }

            return (parsedValue);
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public static DateTime? ParseAsNullableDateTime(this String s)
        {
            DateTime? nullableValue = null;

            // Short-circuit: blank text never reaches TryParse, so the result stays null.
            if ((!String.IsNullOrWhiteSpace(s)) && (DateTime.TryParse(s, out var parsedValue)))
            {
                nullableValue = parsedValue;
            }

            return (nullableValue);
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public static Decimal ParseAsDecimal(this String s, Decimal defaultValue)
        {
            var parsedValue = defaultValue;
            // TryParse sets parsedValue to 0 on failure, hence the restore. "1,5" parses as 15 or
            // 1.5 depending on the current culture's separators.
            if (!Decimal.TryParse(s, out parsedValue))
            {
                parsedValue = defaultValue;
            }

            return (parsedValue);
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public static Decimal? ParseAsNullableDecimal(this String s)
        {
            Decimal? nullableValue = null;

            // Null, blank or malformed text all give null.
            if (Decimal.TryParse(s, out var parsedValue))
            {
                nullableValue = parsedValue;
            }

            return (nullableValue);
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public static Guid ParseAsGuid(this String s, Guid defaultValue)
        {
            var parsedValue = defaultValue;
            // A failed TryParse leaves Guid.Empty in parsedValue, so the default is restored.
            if (!Guid.TryParse(s, out parsedValue))
            {
                parsedValue = defaultValue;
            }

            return (parsedValue);
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public static Guid? ParseAsNullableGuid(this String s)
        {
            Guid? nullableValue = null;

            // Accepts the usual Guid layouts, with or without hyphens, braces or parentheses.
            if (Guid.TryParse(s, out var parsedValue))
            {
                nullableValue = parsedValue;
            }

            return (nullableValue);
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public static Int32 ParseAsInteger(this String s, Int32 defaultValue)
        {
            var parsedValue = defaultValue;
            // Out-of-range text such as "2147483648" fails, and the zero that TryParse leaves is
            // replaced by the default.
            if (!Int32.TryParse(s, out parsedValue))
            {
                parsedValue = defaultValue;
            }

            return (parsedValue);
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public static Int32? ParseAsNullableInteger(this String s)
        {
            Int32? nullableValue = null;

            // Text with a decimal point fails too, so "3.0" gives null.
            if (Int32.TryParse(s, out var parsedValue))
            {
                nullableValue = parsedValue;
            }

            return (nullableValue);
        }
    }
}
