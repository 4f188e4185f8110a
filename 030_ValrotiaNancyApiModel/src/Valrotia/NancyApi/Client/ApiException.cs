using System;

namespace Valrotia.NancyApi.Client
{
    /// <summary>
    /// A failed call: the HTTP status (0 when no answer came) and the server's text or the
    /// transport's error.
    /// </summary>
    public class ApiException : Exception
    {
        public ApiException() { }

        public ApiException(int errorCode, string message) : base(message)
        {
            ErrorCode = errorCode;
        }

        public ApiException(int errorCode, string message, object errorContent) : base(message)
        {
            ErrorCode = errorCode;
            ErrorContent = errorContent;
        }

        public int ErrorCode { get; set; }

        public object ErrorContent { get; private set; }
    }
}
