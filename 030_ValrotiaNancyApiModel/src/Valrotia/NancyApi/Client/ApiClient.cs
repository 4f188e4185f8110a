/*
 * Holds the contract that each API interface extends (configuration, base path, exception factory)
 * and the HTTP transport those calls go through. CallApi and CallApiAsync both build the request
 * in PrepareRequest and then run it on the one RestClient. PrepareRequest applies the
 * configuration passed for that call. Deserialize turns the response back into the requested type.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Globalization;
using System.Text;
using System.Threading.Tasks;
using System.Dynamic;
using System.Xml.Serialization;
using Newtonsoft.Json;
using Newtonsoft.Json.Serialization;
using RestSharp;

namespace Valrotia.NancyApi.Client
{
    /// <summary>
    /// Given the calling method's name and the raw response, returns the Exception that describes
    /// that call's failure.
    /// </summary>
    public delegate Exception ExceptionFactory(string methodName, IRestResponse response);

    public interface IApiAccessor
    {
        Configuration Configuration { get; set; }
        String GetBasePath();
        ExceptionFactory ExceptionFactory
        {
            get;
            set;
        }
    }

    /// <summary>
    /// Sends the API's requests to the server's base path (e.g. http://host:80/config/) over
    /// RestSharp: the path relative to it, the query parameters, the body as JSON, and the
    /// configuration's login, headers, cookies, timeout and user agent; reads the answers' JSON.
    /// </summary>
    public class ApiClient
    {
        /// <summary>
        /// RestSharp resolves each request's relative path against this base, so a path of
        /// "opcua/config" lands under /config/.
        /// </summary>
        public ApiClient(string basePath = "http://localhost/config/")
        {
            RestClient = new RestClient(basePath);
        }

        public RestClient RestClient { get; set; }

        public IRestResponse CallApi(Configuration configuration, Method method, string path, object body, IEnumerable<KeyValuePair<string, object>> query)
        {
            return RestClient.Execute(PrepareRequest(configuration, method, path, body, query));
        }

        public Task<IRestResponse> CallApiAsync(Configuration configuration, Method method, string path, object body, IEnumerable<KeyValuePair<string, object>> query)
        {
            return RestClient.ExecuteAsync(PrepareRequest(configuration, method, path, body, query));
        }

        RestRequest PrepareRequest(Configuration configuration, Method method, string path, object body, IEnumerable<KeyValuePair<string, object>> query)
        {
            // RestSharp reads the configuration's Timeout in milliseconds.
            var request = new RestRequest(path, method) { Timeout = configuration.Timeout };
            request.AddHeader("Accept", "application/json");
            // Values are turned into text by ParameterToString, so true is sent as "true" and not
            // as "True".
            foreach (var parameter in query) {
                request.AddQueryParameter(parameter.Key, ParameterToString(configuration, parameter.Value));
            }
            foreach (var header in configuration.DefaultHeaders) {
                request.AddHeader(header.Key, header.Value);
            }
            foreach (var cookie in configuration.DefaultCookies) {
                request.AddCookie(cookie.Key, cookie.Value);
            }
            // A username takes precedence over an access token, and only one Authorization header
            // is added. For example, user "a" with password "b" encodes "a:b" as "YTpi".
            if (!string.IsNullOrEmpty(configuration.Username)) {
                string login = configuration.Username + ":" + configuration.Password;
                request.AddHeader("Authorization", "Basic " + Convert.ToBase64String(Encoding.UTF8.GetBytes(login)));
            } else if (!string.IsNullOrEmpty(configuration.AccessToken)) {
                request.AddHeader("Authorization", "Bearer " + configuration.AccessToken);
            }
            // A null body adds no request body. Enums marked with StringEnumConverter are written
            // by name.
            if (body != null) {
                request.AddParameter("application/json", Serialize(body), ParameterType.RequestBody);
            }
            // The user agent is stored on the client itself rather than on the request, so the
            // client keeps the value from the most recently prepared call.
            RestClient.UserAgent = configuration.UserAgent;
            return request;
        }

        /// <summary>
        /// Booleans as true/false, dates in the configuration's format, the rest as invariant text.
        /// </summary>
        public string ParameterToString(Configuration configuration, object value)
        {
            // This test comes before Convert.ToString, which would otherwise produce "True" or
            // "False".
            if (value is bool) {
                return (bool)value ? "true" : "false";
            }
            if (value is DateTime) {
                return ((DateTime)value).ToString(configuration.DateTimeFormat, CultureInfo.InvariantCulture);
            }
            return Convert.ToString(value, CultureInfo.InvariantCulture);
        }

        public string Serialize(object obj)
        {
            return JsonConvert.SerializeObject(obj);
        }

        /// <summary>
        /// Text that is not JSON is taken as it is for a string (an empty one too); otherwise an empty
        /// body gives null.
        /// </summary>
        public object Deserialize(IRestResponse response, Type type)
        {
            // For example, a text/plain body "ok" returns "ok". A JSON-typed body "\"ok\"" is
            // instead parsed below, which also yields ok.
            if (type == typeof(string) && (response.ContentType == null || response.ContentType.IndexOf("json", StringComparison.OrdinalIgnoreCase) < 0)) {
                return response.Content;
            }
            // An object target yields null even when content exists, which is how the void-style
            // calls such as RunScript end up.
            if (string.IsNullOrEmpty(response.Content) || type == typeof(object)) {
                return null;
            }
            return JsonConvert.DeserializeObject(response.Content, type);
        }
    }
}
