namespace Valrotia.DataHubWebView.Controls.Helpers
{
    using System;

    /// <summary>
    /// Returns null, not an empty string, for null input; otherwise the object's parameterless
    /// ToString() result.
    /// </summary>
    public static class StringExtensions
    {
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public static String ToStringCultureInvariant(this Object value)
        {
            String s = null;

            if (value != null)
            {
                s = value.ToString();
            }

            return (s);
        }
    }
}
