using System;
using System.Collections.Generic;
using RestSharp;

namespace Valrotia.NancyApi.Client
{
    /// <summary>
    /// What every API class sends with its requests: the client for the server's base path, the
    /// login, extra headers and cookies, the timeout and the user agent. Values set after
    /// construction take effect from the next request on.
    /// </summary>
    public class Configuration
    {
        /// <summary>
        /// The configuration of an API class built without one: the hub on this computer.
        /// </summary>
        public static Configuration Default { get; set; } = new Configuration();

        /// <summary>
        /// Turns an answer that is no success into an ApiException: an HTTP error status with the
        /// server's text, or status 0 (no answer) with the transport's error.
        /// </summary>
        public static readonly ExceptionFactory DefaultExceptionFactory = (methodName, response) =>
        {
            int status = (int)response.StatusCode;
            if (status >= 400) {
                return new ApiException(status, string.Format("Error calling {0}: {1}", methodName, response.Content), response.Content);
            }
            if (status == 0) {
                return new ApiException(status, string.Format("Error calling {0}: {1}", methodName, response.ErrorMessage), response.ErrorMessage);
            }
            return null;
        };

        public Configuration(ApiClient apiClient = null, IDictionary<string, string> options = null, string username = null, string password = null,
            string accessToken = null, IDictionary<string, string> defaultHeaders = null, IDictionary<string, string> defaultCookies = null,
            string tempFolderPath = null, string dateTimeFormat = null, int timeout = 100000, string userAgent = "Swagger-Codegen/1.0.0/csharp")
        {
            ApiClient = apiClient ?? new ApiClient();
            Options = options ?? new Dictionary<string, string>();
            Username = username;
            Password = password;
            AccessToken = accessToken;
            DefaultHeaders = defaultHeaders ?? new Dictionary<string, string>();
            DefaultCookies = defaultCookies ?? new Dictionary<string, string>();
            TempFolderPath = tempFolderPath ?? System.IO.Path.GetTempPath();
            DateTimeFormat = dateTimeFormat ?? "o";
            Timeout = timeout;
            UserAgent = userAgent;
        }

        public ApiClient ApiClient { get; set; }

        /// <summary>
        /// Settings by name for the caller's own use; no request reads them.
        /// </summary>
        public IDictionary<string, string> Options { get; set; }

        /// <summary>
        /// With a user name, each request logs in with Basic authentication.
        /// </summary>
        public string Username { get; set; }

        public string Password { get; set; }

        /// <summary>
        /// Sent as a Bearer token when there is no user name.
        /// </summary>
        public string AccessToken { get; set; }

        public IDictionary<string, string> DefaultHeaders { get; set; }

        public IDictionary<string, string> DefaultCookies { get; set; }

        /// <summary>
        /// Where downloaded files would go; no operation here downloads one.
        /// </summary>
        public string TempFolderPath { get; set; }

        /// <summary>
        /// The format of dates in query parameters.
        /// </summary>
        public string DateTimeFormat { get; set; }

        /// <summary>
        /// Milliseconds a request may take.
        /// </summary>
        public int Timeout { get; set; }

        public string UserAgent { get; set; }
    }
}
