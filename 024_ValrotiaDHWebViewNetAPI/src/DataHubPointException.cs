using System;

namespace Valrotia.DHWebViewNetAPI
{
    /// <summary>
    /// The exception that is thrown when there is an error involving a DataHubPoint
    /// </summary>
    public class DataHubPointException : Exception
    {
        /// <summary>
        /// The DataHubPoint associated with the exception
        /// </summary>
        public DataHubPoint Point;

        /// <summary>
        /// Constructors are internal, so only this library raises the exception.
        /// </summary>
        internal DataHubPointException()
            : base()
        { }

        internal DataHubPointException(string message, Exception innerException)
            : base(message, innerException)
        { }

        /// <summary>
        /// Attaches the point that caused the error; the other constructors leave Point null.
        /// </summary>
        internal DataHubPointException(string message, Exception innerException, DataHubPoint point)
            : this(message, innerException)
        { Point = point; }
    }
}
