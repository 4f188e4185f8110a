using System;

namespace Valrotia.DataHub.Security
{
    public static class UriBuilderExtensions
    {

        #region Static Methods

        /// <summary>
        /// Appends the targeted query property with the desired value to the query string value of the URI.
        /// </summary>
        /// <param name="builder">UriBuilder to set the query property on.</param>
        /// <param name="name">Name of the query property to set.</param>
        /// <param name="value">Value (as an object to respect ToString() representation) of the query property value.</param>
        /// <returns>True upon success.</returns>
        public static bool SetQueryProperty(this UriBuilder builder, string name, object value)
        {
            if ((builder == null) || string.IsNullOrEmpty(name))
            {
                return false;
            }
            // UriBuilder.Query includes the leading "?", so Length > 1 means real content exists.
            // Substring(1) drops the "?" because the setter adds it back; keeping it would produce
            // "??".
            if ((builder.Query != null) && (builder.Query.Length > 1))
            {
                // Existing pairs are never replaced, so setting the same name twice gives
                // duplicates, e.g. "a=1&a=2". Name and value are not URL-encoded.
                builder.Query = builder.Query.Substring(1) + string.Format("&{0}={1}", name, value);
            }
            else
            {
                // A null value formats as empty, giving "name=".
                builder.Query = string.Format("{0}={1}", name, value);
            }
            return true;
        }

        #endregion // Static Methods
    }
}
