using Valrotia.DataHubWebView.Diagnostics;

namespace Valrotia.DataHubWebView
{
    /// <summary>
    /// This class was developed for the "WebViewControl Multi-Threaded Scripting"
    /// project.  The intent of this class is to create global trace access points
    /// different portions of the system.  These Trace helpers may be used to enable
    /// and disable tracing changes made to different portions of the DataHubWebViewControl
    /// software (multi-threaded) and different portions of the DataHubSystem software (multi-threaded).
    /// Individual portions of the system can be enabled or disabled based on the
    /// needs of a particular incident.
    /// </summary>
    internal static class AsyncReadQueueTraceHelper
    {
        /// <summary>
        /// Support singleton access to the ReadQueue Trace Helper.
        /// </summary>
        public static ManagedTrace Instance { get; private set; }

        /// <summary>
        /// Initialize the different portions of the Trace Helper.
        /// </summary>
        static AsyncReadQueueTraceHelper()
        {
				// Only warnings and errors are written, to both the trace and the output. Verbose
				// and information messages are suppressed.
				Instance = new ManagedTrace()
				{
					WriteVerboseToTrace = false,
					WriteVerboseToOutput = false,
					WriteInformationToTrace = false,
					WriteInformationToOutput = false,
					WriteWarningToTrace = true,
					WriteWarningToOutput = true,
					WriteErrorToTrace = true,
					WriteErrorToOutput = true

				};
        }
    }
}
