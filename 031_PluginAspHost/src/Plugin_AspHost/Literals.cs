/*
 * Collects string constants shared across the plugin: URL schemes, HTTP verbs, request-variable
 * and header names, request parameter keys, two WebContent names, and text fragments for
 * user-specific aliases.
 */
namespace Plugin_AspHost
{
    public static class Literals
    {
        public const string Http = "http";
        public const string Https = "https";

        public const string Get = "GET";
        public const string Post = "POST";

        /// <summary>
        /// Most of these are CGI-style variable names; SessionId and ProxiedRemoteAddr are HTTP
        /// header names.
        /// </summary>
        public const string SessionId = "X-Session-ID";
        public const string Method = "REQUEST_METHOD";
        public const string Scheme = "SCHEME";
        public const string QueryString = "QUERY_STRING";
        public const string RequestUri = "REQUEST_URI";
        public const string RemoteAddr = "REMOTE_ADDR";
        public const string HttpRoot = "SERVER_ROOT";
        public const string Host = "HOST";
        public const string ProxiedRemoteAddr = "X-Forwarded-For";

        public const string Action = "action";
        /// <summary>
        /// The Filename key is the parameter name "url".
        /// </summary>
        public const string Filename = "url";
        public const string Content = "content";

        public const string Read = "WebContent_Read";
        public const string Write = "WebContent_UploadHtml";

        public const string UserNamePlaceHolder = "{UserName}";
        /// <summary>
        /// The trailing space belongs to the prefix, so it can be joined to a name with no
        /// separator.
        /// </summary>
        public const string PersonalAliasPrefix = "My ";
    }



}
