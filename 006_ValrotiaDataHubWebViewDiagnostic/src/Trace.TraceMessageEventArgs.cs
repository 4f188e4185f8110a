/*
 * Defines the trace message record, its type and severity enums, the quota event delegate, and the
 * static state shared by the logging timers. Messages queue in traceLogList. The writer appends
 * the items past lastItemWritten to the file at logFilename, and the archiver trims written items
 * from the front and shifts that index to match.
 */
using System;
using System.Collections.Generic;
using System.Threading;

namespace Valrotia.DataHubWebView.Diagnostics
{
    public static partial class Trace
    {
        public enum TraceMessageType
        {
            General = 0,
            ApplicationStatus = 1,
            ConnectionStatus = 2,
            Trace = 3,
            Administration = 4
        }


        public enum TraceMessageSeverity
        {
            /// <summary>
            /// Values rise with importance. The flush compares the integer value against Warning,
            /// so reordering these members changes what is written under low space.
            /// </summary>
            Verbose = 0,
            Information = 1,
            Warning = 2,
            Error = 3
        }


        public delegate void IsolatedStorageQuotaIncreaseEventHandler();


        public partial class TraceMessageEventArgs : EventArgs
        {
            /// <summary>
            /// Captured when the message is created, not when it is written to file; archiving uses
            /// it to judge an item's age.
            /// </summary>
            public readonly DateTime Timestamp;

            public string Message;
            public TraceMessageType Type;
            public TraceMessageSeverity Severity;

            public TraceMessageEventArgs(string message, TraceMessageType type, TraceMessageSeverity severity)
            {
                Timestamp = DateTime.Now;
                Message = message;
                Type = type;
                Severity = severity;
            }

            #region Public methods (overrides)

            public override string ToString()
            {
                // Produces one log line as "Type Severity: message [timestamp to milliseconds]",
                // for example "Trace Warning: text [...]".
                return string.Format("{0} {1}: {2} [{3}]",
                                     Type.ToString(),
                                     Severity.ToString(),
                                     Message,
                                     Timestamp.ToString("yyyy-MM-dd HH:mm:ss.fff"));
            }
            #endregion
        }

        #region Private static fields (threads and quotas)

        /// <summary>
        /// Each flag is set to 1 through Interlocked.CompareExchange while a flush or archive pass
        /// runs. A timer tick that finds its flag already set skips that pass.
        /// </summary>
        private static int m_FlushTraceLogLock;
        private static int m_ArchiveTraceLogLock;

        #endregion

        #region Private static fields

        private static List<TraceMessageEventArgs> traceLogList;
        /// <summary>
        /// Index of the last list item written to file. A value of -1 means nothing has been
        /// written, so the next flush starts at index 0.
        /// </summary>
        private static int lastItemWritten;
        private static long countItemsArchived;
        private static string logFilename;
        private static DateTime logFileCreateDate;
        private static bool logEnabled;
        private static bool logEnabledAtUserRequest;
        private static Timer logWriterTimer;
        private static Timer logArchiveTimer;
        private static bool traceLogInitialized;
        private static bool quotaIncreaseRequired;
        private static bool freespaceVeryLow;
        private static bool freespaceCriticallyLow;
        private static bool autoPurgeLogFiles;

        #endregion
    }
}
