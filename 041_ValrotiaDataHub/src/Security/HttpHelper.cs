using System;
using System.Collections.Generic;
using System.Text;

using System.Web;

using Plugin_AspHost;
using Valrotia.DataHub.CloudServiceConfiguration;

namespace Valrotia.DataHub.Security
{
    public static class HttpHelper
    {
        public static string GetCallingIpAddress(AspHostRequest request)
        {
            if (!request.HttpParams.ContainsKey("REMOTE_ADDR"))
            {
                return "unknown";
            }

            return request.HttpParams["REMOTE_ADDR"];
        }

        public static string GetClientIpAddress(AspHostRequest request)
        {
            string address = null;
            // Only a proxy on this machine is trusted to name the client; any other caller could
            // send the header with an address of its own choosing.
            System.Net.IPAddress peer;
            if (request.HttpParams.ContainsKey("X-Forwarded-For") && request.SafeHttpParams("REMOTE_ADDR").TryParseIpAddress(out peer) && System.Net.IPAddress.IsLoopback(peer))
            {
                address = request.HttpParams["X-Forwarded-For"];
            }
            else if (request.HttpParams.ContainsKey("REMOTE_ADDR"))
            {
                address = request.HttpParams["REMOTE_ADDR"];
            }
            else
            {
                address = "unknown";
            }

            // take the last address in the list
            string[] terms = address.Split(new char[] { ',', ';', ' ', '\n', '\r', '\t', '\f' }, StringSplitOptions.RemoveEmptyEntries);
            address = terms[terms.Length - 1];

            return address;
        }

        /// <summary>
        /// Create a Uri suitable for making a recursive request to the configured security plugin subdomain.
        /// </summary>
        /// <param name="request"></param>
        /// <param name="rootPath"></param>
        /// <param name="methodName"></param>
        /// <param name="query"></param>
        /// <returns></returns>
        public static Uri CreateRequestUriForThisHost(AspHostRequest request, string rootPath, string methodName, string query = null)
        {
            string host = string.IsNullOrEmpty(request.SafeHttpParams("HOST")) ?
                string.Format("{0}.{1}", "security", CloudServiceConfiguration.ServiceManager.ServiceDomain) :
                request.SafeHttpParams("HOST").Split(new char[] { ',' })[0];

            return new UriBuilder("https", host, -1) { Path = $"{rootPath}/{methodName}.dhreq", Query = query }.Uri;
        }

        /// <summary>
        /// Create a Uri suitable for making a recursive request to the configured certificate authentication plugin subdomain.
        /// </summary>
        /// <param name="methodName"></param>
        /// <param name="query"></param>
        /// <returns></returns>
        public static Uri CreateRequestUriForCertificateAuthentication(string methodName, string query = null)
        {
            return CreateRequestUri("auth", 8000, "/Authentication", methodName, query);
        }

        /// <summary>
        /// Create a Uri suitable for making a recursive request to the configured URQUi authentication plugin subdomain.
        /// </summary>
        /// <param name="methodName"></param>
        /// <param name="query"></param>
        /// <returns></returns>
        public static Uri CreateRequestUriForUrquiAuthentication(string methodName, string query = null)
        {
            return CreateRequestUri("security", 443, "/Authentication", methodName, query);
        }

        private static Uri CreateRequestUri(string subdomain, int port, string rootPath, string methodName, string query = null)
        {
            string host = $"{subdomain}.{CloudServiceConfiguration.ServiceManager.ServiceDomain}";

            string path = $"{rootPath}/{methodName}.dhreq";

            if (query != null)
            {
                query = query.Trim();
                if (query.Length > 0)
                {
                    if (query[0] != '?')
                    {
                        query = "?" + query;
                    }
                }
            }
            
            if (port == 80 || port == 443)
            {
                port = -1;
            }

            return new UriBuilder("https", host, port, path, query).Uri;
        }

        public static string CreateQueryString(List<KeyValuePair<string, string>> queryParameters, bool includeLeadingQuestionMark = true)
        {
            // The query component is indicated by the first question
            // mark ("?") character and terminated by a number sign ("#") character
            // or by the end of the URI.
            StringBuilder queryString = new StringBuilder();
            foreach (KeyValuePair<string, string> pair in queryParameters)
            {
                if (!string.IsNullOrWhiteSpace(pair.Key) && !string.IsNullOrEmpty(pair.Value))
                {
                    string separator = queryString.Length > 0 ? "&" : includeLeadingQuestionMark ? "?" : "";
                    queryString.AppendFormat("{0}{1}={2}", separator, pair.Key, HttpUtility.UrlEncode(pair.Value));
                }
            }

            return queryString.ToString();
        }
    }
}
