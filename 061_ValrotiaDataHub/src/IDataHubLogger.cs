using System;
using System.Net;

using Valrotia.DataHub.Security;

namespace Valrotia.DataHub {
    /// <summary>
    /// Powers-of-two values although the enum has no Flags attribute; combining them with '|' still
    /// produces usable masks.
    /// </summary>
    public enum DataHubLogSeverity {
        Error = 1,
        Warning = 2,
        Info = 4,
        Debug = 8,
        Trace = 16,
        Audit = 32,
        Warn = Warning,
        Information = Info
    }

    /*
     * Basic logger interface
     * 
     * Severities are supported for filtering log messages
     * 
     */
    public interface IDataHubLogger {
        // second param determines whether an prefix is prepended with timestamp and severity
        void Log( string message, bool addPrefix = true );

        // second param determines whether an prefix is prepended with timestamp and severity
        void Log( DataHubLogSeverity severity, string message, bool addPrefix = true );
    }

    /*
     * Add support for HTTPStatus code to be embedded in logs and report accordingly
     */
    public interface IHttpStatusDataHubLogger : IDataHubLogger {
        /// <summary>
        /// Overloads with a nullable status and optional data, so existing calls stay valid.
        /// </summary>
        void Log( DateTime timestamp, string message, HttpStatusCode? httpStatus = null, object data = null, bool addPrefix = true );

        void Log( DataHubLogSeverity severity, DateTime timestamp, string message, HttpStatusCode? httpStatus = null, object data = null, bool addPrefix = true );
    }

    /*
     * In-Memory logging is notoriously dangerous - need to be able to clear the log
     */
    public interface IClearableLogger {
        /// <summary>
        /// Lets callers bound memory use of a logger that keeps entries in memory.
        /// </summary>
        void Clear();
    }
}
