using System;
using System.Collections.Generic;
using System.Windows;
using Valrotia.DataHubWebView.Controls.Helpers;

namespace Valrotia.DataHubWebView.Controls.Helpers
{
    /// <summary>
    /// Provides support for embedding structured data as page args.
    /// </summary>
    public static class PageDataHelper
    {
        
        private const string PAGE_URL_ARGS_SEPARATOR = "?"; // page arg separator in urls

        /// <summary>
        /// Creates a page url from a page name and page data.
        /// </summary>
        /// <param name="pageName">Name of page (file path).</param>
        /// <param name="pageData">Page data (encoded as url args).</param>
        /// <returns>Url for the page.</returns>
        public static string CreatePageUrlFromPageNameAndPageData(string pageName, string pageData)
        {
            string pageDataUrlArgs = UrlEncodePageData(pageData);
            // The "?" is added only when encoding produced text, so empty page data returns the
            // page name unchanged.
            return pageName + (!string.IsNullOrEmpty(pageDataUrlArgs) ? PAGE_URL_ARGS_SEPARATOR : "") + pageDataUrlArgs;
        }

        /// <summary>
        /// Parses page name from a page url.
        /// </summary>
        /// <param name="pageUrl">Url for the page.</param>
        /// <returns>Name of the page (file path).</returns>
        public static string GetPageNameFromPageUrl(string pageUrl)
        {
            // Splits at the first "?". Without one, the whole url is the page name.
            int pageArgSeperatorStart = pageUrl.IndexOf(PAGE_URL_ARGS_SEPARATOR);
            return pageArgSeperatorStart < 0 ? pageUrl : pageUrl.Substring(0, pageArgSeperatorStart);
        }

        /// <summary>
        /// Parses page data from a page url.
        /// </summary>
        /// <param name="pageUrl">Url for the page.</param>
        /// <returns>Page data (encoded as url args).</returns>
        public static string GetPageDataFromPageUrl(string pageUrl)
        {
            int pageArgSeperatorStart = pageUrl.IndexOf(PAGE_URL_ARGS_SEPARATOR);
            // Everything after the first "?" is page data. Without a separator, null is passed on
            // to decoding.
            string urlEncodedPageData = pageArgSeperatorStart >= 0 ? pageUrl.Substring(pageArgSeperatorStart + PAGE_URL_ARGS_SEPARATOR.Length) : null;
            return UrlDecodePageData(urlEncodedPageData);
        }
        
        /// <summary>
        /// Parses the plain key-value text into a dictionary and then writes it back out through
        /// the url-encoding converter. Malformed pairs throw from the first converter.
        /// </summary>
        private static string UrlEncodePageData(string pageData)
        {
            if (string.IsNullOrEmpty(pageData))
                return null;
            
            KeyValuePairStringToIDictionaryConverter converter = new KeyValuePairStringToIDictionaryConverter();
            IDictionary<string, string> pageDataArgs = converter.Convert(pageData, typeof(IDictionary<string, string>), null, null) as IDictionary<string, string>;

            UrlEncodedKeyValuePairStringToIDictionaryConverter urlEncodedConverter = new UrlEncodedKeyValuePairStringToIDictionaryConverter();
            return urlEncodedConverter.ConvertBack(pageDataArgs, typeof(string), null, null) as string;
        }

        /// <summary>
        /// Reverses UrlEncodePageData. A null argument passes through both converters and comes
        /// back as null.
        /// </summary>
        private static string UrlDecodePageData(string pageData)
        {
            UrlEncodedKeyValuePairStringToIDictionaryConverter urlEncodedConverter = new UrlEncodedKeyValuePairStringToIDictionaryConverter();
            IDictionary<string, string> pageDataArgs = urlEncodedConverter.Convert(pageData, typeof(IDictionary<string, string>), null, null) as IDictionary<string, string>;

            KeyValuePairStringToIDictionaryConverter converter = new KeyValuePairStringToIDictionaryConverter();
            return converter.ConvertBack(pageDataArgs, typeof(string), null, null) as string;
        }
    }
}
