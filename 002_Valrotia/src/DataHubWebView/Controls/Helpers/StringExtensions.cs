namespace Valrotia.DataHubWebView.Controls.Helpers
{
    using System;

    /// <summary>
    /// Returns null, not an empty string, for null input; otherwise the object's text in the
    /// invariant culture (a formattable value's, such as a number or date), else its ToString().
    /// </summary>
    public static class StringExtensions
    {
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public static String ToStringCultureInvariant(this Object value)
        {
            String s = null;

            if (value != null)
            {
                s = value is IFormattable ? ((IFormattable)value).ToString(null, System.Globalization.CultureInfo.InvariantCulture) : value.ToString();
            }

            return (s);
        }
    }
}
