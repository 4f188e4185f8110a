using System;

namespace IO.Swagger.Client
{
    /// <summary>
    /// An error of the configuration API, with its error code.
    /// </summary>
    public class ApiException : Exception
    {
        public ApiException(int errorCode, string message) : base(message)
        {
            ErrorCode = errorCode;
        }

        public int ErrorCode { get; private set; }
    }
}
