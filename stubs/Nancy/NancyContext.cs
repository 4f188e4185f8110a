// Stand-in for Nancy 1.x (Nancy.dll): the request context, the request with its URL, query and
// headers, the response, and the user identity of Nancy.Security.
using System;
using System.Collections.Generic;
using System.Dynamic;
using System.IO;
using System.Linq;
using System.Text;
using System.Web;
using Nancy.Security;

namespace Nancy
{
    public class NancyContext
    {
        public Request Request { get; set; }

        /// <summary>
        /// Set by authentication; null for an anonymous request.
        /// </summary>
        public IUserIdentity CurrentUser { get; set; }

        public Response Response { get; set; }
    }

    public class Url
    {
        public string Scheme { get; set; }

        /// <summary>
        /// The host name the client addressed (its Host header).
        /// </summary>
        public string HostName { get; set; }

        public int? Port { get; set; }

        public string Path { get; set; }

        /// <summary>
        /// The query string with its leading "?", or empty.
        /// </summary>
        public string Query { get; set; }

        public override string ToString()
        {
            return Scheme + "://" + HostName + (Port.HasValue ? ":" + Port : "") + Path + Query;
        }
    }

    public class Request
    {
        public Request(string method, Url url, Stream body = null, IDictionary<string, IEnumerable<string>> headers = null, string ip = null)
        {
            Method = method;
            Url = url;
            Body = body ?? new MemoryStream();
            Headers = new RequestHeaders(headers ?? new Dictionary<string, IEnumerable<string>>());
            UserHostAddress = ip;
            DynamicDictionary query = new DynamicDictionary();
            var pairs = HttpUtility.ParseQueryString(url.Query ?? string.Empty);
            foreach (string key in pairs.AllKeys.Where(k => k != null)) {
                query[key] = pairs[key];
            }
            Query = query;
        }

        public string Method { get; private set; }

        public Url Url { get; private set; }

        public string Path
        {
            get { return Url.Path; }
        }

        /// <summary>
        /// The query values by name (case-insensitive), as a DynamicDictionary.
        /// </summary>
        public dynamic Query { get; private set; }

        public RequestHeaders Headers { get; private set; }

        public Stream Body { get; private set; }

        public string UserHostAddress { get; private set; }
    }

    public class RequestHeaders
    {
        readonly Dictionary<string, IEnumerable<string>> headers;

        public RequestHeaders(IDictionary<string, IEnumerable<string>> headers)
        {
            this.headers = new Dictionary<string, IEnumerable<string>>(headers, StringComparer.OrdinalIgnoreCase);
        }

        public IEnumerable<string> this[string name]
        {
            get
            {
                IEnumerable<string> values;
                return headers.TryGetValue(name, out values) ? values : Enumerable.Empty<string>();
            }
        }

        public string Authorization
        {
            get { return this["Authorization"].FirstOrDefault() ?? string.Empty; }
        }

        public string ContentType
        {
            get { return this["Content-Type"].FirstOrDefault() ?? string.Empty; }
        }

        public string Accept
        {
            get { return string.Join(",", this["Accept"]); }
        }
    }

    /// <summary>
    /// Values by name, without case; a missing name gives a value with no HasValue.
    /// </summary>
    public class DynamicDictionary : DynamicObject
    {
        readonly Dictionary<string, object> values = new Dictionary<string, object>(StringComparer.OrdinalIgnoreCase);

        public dynamic this[string name]
        {
            get
            {
                object value;
                return new DynamicDictionaryValue(values.TryGetValue(name, out value) ? value : null);
            }
            set { values[name] = value is DynamicDictionaryValue ? ((DynamicDictionaryValue)value).Value : value; }
        }

        public override bool TryGetMember(GetMemberBinder binder, out object result)
        {
            result = this[binder.Name];
            return true;
        }

        public override bool TrySetMember(SetMemberBinder binder, object value)
        {
            this[binder.Name] = value;
            return true;
        }

        public override IEnumerable<string> GetDynamicMemberNames()
        {
            return values.Keys;
        }
    }

    public class DynamicDictionaryValue
    {
        public DynamicDictionaryValue(object value)
        {
            Value = value;
        }

        public bool HasValue
        {
            get { return Value != null; }
        }

        public object Value { get; private set; }

        public override string ToString()
        {
            return Value == null ? null : Convert.ToString(Value, System.Globalization.CultureInfo.InvariantCulture);
        }
    }

    public enum HttpStatusCode
    {
        OK = 200,
        BadRequest = 400,
        Unauthorized = 401,
        Forbidden = 403,
        NotFound = 404,
        InternalServerError = 500
    }

    public class Response
    {
        public Response()
        {
            StatusCode = HttpStatusCode.OK;
            ContentType = "text/html";
            Headers = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
            Contents = stream => { };
        }

        public HttpStatusCode StatusCode { get; set; }

        public string ContentType { get; set; }

        public IDictionary<string, string> Headers { get; set; }

        /// <summary>
        /// Writes the body to the response stream.
        /// </summary>
        public Action<Stream> Contents { get; set; }

        public static implicit operator Response(HttpStatusCode statusCode)
        {
            return new Response { StatusCode = statusCode };
        }

        public static implicit operator Response(string contents)
        {
            return Text(contents, "text/html");
        }

        internal static Response Text(string contents, string contentType, HttpStatusCode statusCode = HttpStatusCode.OK)
        {
            byte[] bytes = Encoding.UTF8.GetBytes(contents ?? string.Empty);
            return new Response { StatusCode = statusCode, ContentType = contentType, Contents = stream => stream.Write(bytes, 0, bytes.Length) };
        }
    }
}

namespace Nancy.Security
{
    /// <summary>
    /// The authenticated user of a request.
    /// </summary>
    public interface IUserIdentity
    {
        string UserName { get; }

        IEnumerable<string> Claims { get; }
    }
}
