/*
 * Holds the keys for diagnostic commands. These cover outputting command mappings, checking
 * permissions, configuring the trace filter, mouse throttle metrics, trace logging and its
 * listeners and filters, and the script debug window. The values carry no Diagnostics_ segment and
 * sit directly after COMMAND_. They must therefore stay distinct from the keys of every other
 * class here.
 */
namespace Valrotia.DataHubWebView.Literals.UI.Commands
{
    public static class Diagnostics
    {
        public const string OutputCommandMappings = "COMMAND_OutputCommandMappings";
        public const string CheckCommandPermissions = "COMMAND_CheckCommandPermissions";
        public const string ConfigureTraceFilter = "COMMAND_ConfigureTraceFilter";
        public const string OutputMouseThrottleMetrics = "COMMAND_OutputMouseThrottleMetrics";
        public const string ResetMouseThrottleMetrics = "COMMAND_ResetMouseThrottleMetrics";
        public const string ToggleTraceLogging = "COMMAND_ToggleTraceLogging";
        public const string ToggleSaveToolTipsAsApplicationStatusMessages = "COMMAND_ToggleSaveToolTipsAsApplicationStatusMessages";

        /// <summary>
        /// There is one listener key per trace category. The same six category names recur in the
        /// filter keys below, so a listener key and its filter key differ only in the word Listener
        /// or Filter, as in ToggleTraceListener_Warning and ToggleTraceFilter_Warning.
        /// </summary>
        public const string ToggleTraceListener_ApplicationStatus = "COMMAND_ToggleTraceListener_ApplicationStatus";
        public const string ToggleTraceListener_ConnectionStatus = "COMMAND_ToggleTraceListener_ConnectionStatus";
        public const string ToggleTraceListener_Verbose = "COMMAND_ToggleTraceListener_Verbose";
        public const string ToggleTraceListener_Information = "COMMAND_ToggleTraceListener_Information";
        public const string ToggleTraceListener_Warning = "COMMAND_ToggleTraceListener_Warning";
        public const string ToggleTraceListener_Error = "COMMAND_ToggleTraceListener_Error";

        /// <summary>
        /// The filter set adds ContainsText, which has no listener counterpart.
        /// </summary>
        public const string ToggleTraceFilter_ApplicationStatus = "COMMAND_ToggleTraceFilter_ApplicationStatus";
        public const string ToggleTraceFilter_ConnectionStatus = "COMMAND_ToggleTraceFilter_ConnectionStatus";
        public const string ToggleTraceFilter_Verbose = "COMMAND_ToggleTraceFilter_Verbose";
        public const string ToggleTraceFilter_Information = "COMMAND_ToggleTraceFilter_Information";
        public const string ToggleTraceFilter_Warning = "COMMAND_ToggleTraceFilter_Warning";
        public const string ToggleTraceFilter_Error = "COMMAND_ToggleTraceFilter_Error";
        public const string ToggleTraceFilter_ContainsText = "COMMAND_ToggleTraceFilter_ContainsText";

        public const string ToggleScriptDebugWindow = "COMMAND_ToggleScriptDebugWindow";
    }
}
